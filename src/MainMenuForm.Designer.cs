namespace CALMEVIA
{
    partial class MainMenuForm
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.MainMenu mainMenu1;
        private System.Windows.Forms.PictureBox pBImportSubmit;
        private System.Windows.Forms.PictureBox pBBranchImport;
        private System.Windows.Forms.PictureBox pBWarehouseExport;
        private System.Windows.Forms.PictureBox pBBranchDeliver;
        private System.Windows.Forms.PictureBox pBSystemConfig;
        private System.Windows.Forms.PictureBox pBPrintBarSubmit;
        private System.Windows.Forms.PictureBox pBDeliverPodForquery;
        private System.Windows.Forms.PictureBox pBDeliverPodStatistics;
        private System.Windows.Forms.PictureBox pBStockScanQuery;
        private System.Windows.Forms.PictureBox pBMainMenuBg;
        private System.Windows.Forms.Label lbNameAndBranch;
        private System.Windows.Forms.Label lbTime;
        private System.Windows.Forms.PictureBox pBBT;
        private System.Windows.Forms.PictureBox pBWiFi;
        private System.Windows.Forms.PictureBox pBInputMode;
        private System.Windows.Forms.PictureBox pBCaps;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.lbNameAndBranch = new System.Windows.Forms.Label();
            this.lbTime = new System.Windows.Forms.Label();
            this.pBCaps = new System.Windows.Forms.PictureBox();
            this.pBInputMode = new System.Windows.Forms.PictureBox();
            this.pBBT = new System.Windows.Forms.PictureBox();
            this.pBWiFi = new System.Windows.Forms.PictureBox();
            this.pBStockScanQuery = new System.Windows.Forms.PictureBox();
            this.pBDeliverPodStatistics = new System.Windows.Forms.PictureBox();
            this.pBDeliverPodForquery = new System.Windows.Forms.PictureBox();
            this.pBPrintBarSubmit = new System.Windows.Forms.PictureBox();
            this.pBSystemConfig = new System.Windows.Forms.PictureBox();
            this.pBBranchDeliver = new System.Windows.Forms.PictureBox();
            this.pBWarehouseExport = new System.Windows.Forms.PictureBox();
            this.pBBranchImport = new System.Windows.Forms.PictureBox();
            this.pBImportSubmit = new System.Windows.Forms.PictureBox();
            this.pBMainMenuBg = new System.Windows.Forms.PictureBox();
            this.SuspendLayout();
            // 
            // lbNameAndBranch
            // 
            this.lbNameAndBranch.BackColor = System.Drawing.Color.FromArgb(0, 126, 210);
            this.lbNameAndBranch.Font = new System.Drawing.Font("NSimSun", 11F, System.Drawing.FontStyle.Regular);
            this.lbNameAndBranch.ForeColor = System.Drawing.Color.White;
            this.lbNameAndBranch.Location = new System.Drawing.Point(0, 300);
            this.lbNameAndBranch.Name = "lbNameAndBranch";
            this.lbNameAndBranch.Size = new System.Drawing.Size(240, 20);
            this.lbNameAndBranch.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // lbTime
            // 
            this.lbTime.BackColor = System.Drawing.Color.FromArgb(0, 154, 255);
            this.lbTime.ForeColor = System.Drawing.Color.White;
            this.lbTime.Location = new System.Drawing.Point(200, 5);
            this.lbTime.Name = "lbTime";
            this.lbTime.Size = new System.Drawing.Size(40, 14);
            this.lbTime.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // pBCaps
            // 
            this.pBCaps.Location = new System.Drawing.Point(135, 0);
            this.pBCaps.Name = "pBCaps";
            this.pBCaps.Size = new System.Drawing.Size(13, 26);
            this.pBCaps.Visible = false;
            this.pBCaps.Click += new System.EventHandler(this.pBCaps_Click);
            // 
            // pBInputMode
            // 
            this.pBInputMode.Location = new System.Drawing.Point(154, 0);
            this.pBInputMode.Name = "pBInputMode";
            this.pBInputMode.Size = new System.Drawing.Size(13, 26);
            this.pBInputMode.Click += new System.EventHandler(this.pBInputMode_Click);
            // 
            // pBBT
            // 
            this.pBBT.Location = new System.Drawing.Point(184, 0);
            this.pBBT.Name = "pBBT";
            this.pBBT.Size = new System.Drawing.Size(16, 26);
            this.pBBT.Click += new System.EventHandler(this.pBBT_Click);
            // 
            // pBWiFi
            // 
            this.pBWiFi.Location = new System.Drawing.Point(167, 0);
            this.pBWiFi.Name = "pBWiFi";
            this.pBWiFi.Size = new System.Drawing.Size(17, 26);
            this.pBWiFi.Click += new System.EventHandler(this.pBWiFi_Click);
            // 
            // pBStockScanQuery
            // 
            this.pBStockScanQuery.Location = new System.Drawing.Point(82, 203);
            this.pBStockScanQuery.Name = "pBStockScanQuery";
            this.pBStockScanQuery.Size = new System.Drawing.Size(75, 83);
            this.pBStockScanQuery.Click += new System.EventHandler(this.pBStockScanQuery_Click);
            // 
            // pBDeliverPodStatistics
            // 
            this.pBDeliverPodStatistics.Location = new System.Drawing.Point(4, 203);
            this.pBDeliverPodStatistics.Name = "pBDeliverPodStatistics";
            this.pBDeliverPodStatistics.Size = new System.Drawing.Size(75, 83);
            this.pBDeliverPodStatistics.Click += new System.EventHandler(this.pBDeliverPodStatistics_Click);
            // 
            // pBDeliverPodForquery
            // 
            this.pBDeliverPodForquery.Location = new System.Drawing.Point(160, 116);
            this.pBDeliverPodForquery.Name = "pBDeliverPodForquery";
            this.pBDeliverPodForquery.Size = new System.Drawing.Size(75, 83);
            this.pBDeliverPodForquery.Click += new System.EventHandler(this.pBDeliverPodForquery_Click);
            // 
            // pBPrintBarSubmit
            // 
            this.pBPrintBarSubmit.Location = new System.Drawing.Point(160, 30);
            this.pBPrintBarSubmit.Name = "pBPrintBarSubmit";
            this.pBPrintBarSubmit.Size = new System.Drawing.Size(75, 83);
            this.pBPrintBarSubmit.Click += new System.EventHandler(this.pBPrintBarSubmit_Click);
            // 
            // pBSystemConfig
            // 
            this.pBSystemConfig.Location = new System.Drawing.Point(160, 203);
            this.pBSystemConfig.Name = "pBSystemConfig";
            this.pBSystemConfig.Size = new System.Drawing.Size(75, 83);
            this.pBSystemConfig.Click += new System.EventHandler(this.pBSystemConfig_Click);
            // 
            // pBBranchDeliver
            // 
            this.pBBranchDeliver.Location = new System.Drawing.Point(82, 116);
            this.pBBranchDeliver.Name = "pBBranchDeliver";
            this.pBBranchDeliver.Size = new System.Drawing.Size(75, 83);
            this.pBBranchDeliver.Click += new System.EventHandler(this.pBBranchDeliver_Click);
            // 
            // pBWarehouseExport
            // 
            this.pBWarehouseExport.Location = new System.Drawing.Point(82, 30);
            this.pBWarehouseExport.Name = "pBWarehouseExport";
            this.pBWarehouseExport.Size = new System.Drawing.Size(75, 83);
            this.pBWarehouseExport.Click += new System.EventHandler(this.pBWarehouseExport_Click);
            // 
            // pBBranchImport
            // 
            this.pBBranchImport.Location = new System.Drawing.Point(4, 116);
            this.pBBranchImport.Name = "pBBranchImport";
            this.pBBranchImport.Size = new System.Drawing.Size(75, 83);
            this.pBBranchImport.Click += new System.EventHandler(this.pBBranchImport_Click);
            // 
            // pBImportSubmit
            // 
            this.pBImportSubmit.Location = new System.Drawing.Point(4, 30);
            this.pBImportSubmit.Name = "pBImportSubmit";
            this.pBImportSubmit.Size = new System.Drawing.Size(75, 83);
            this.pBImportSubmit.Click += new System.EventHandler(this.pBImportSubmit_Click);
            // 
            // pBMainMenuBg
            // 
            this.pBMainMenuBg.Location = new System.Drawing.Point(0, 0);
            this.pBMainMenuBg.Name = "pBMainMenuBg";
            this.pBMainMenuBg.Size = new System.Drawing.Size(240, 320);
            // 
            // MainMenuForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(238, 295);
            this.Controls.Add(this.pBCaps);
            this.Controls.Add(this.pBInputMode);
            this.Controls.Add(this.lbTime);
            this.Controls.Add(this.pBBT);
            this.Controls.Add(this.pBWiFi);
            this.Controls.Add(this.lbNameAndBranch);
            this.Controls.Add(this.pBStockScanQuery);
            this.Controls.Add(this.pBDeliverPodStatistics);
            this.Controls.Add(this.pBDeliverPodForquery);
            this.Controls.Add(this.pBPrintBarSubmit);
            this.Controls.Add(this.pBSystemConfig);
            this.Controls.Add(this.pBBranchDeliver);
            this.Controls.Add(this.pBWarehouseExport);
            this.Controls.Add(this.pBBranchImport);
            this.Controls.Add(this.pBImportSubmit);
            this.Controls.Add(this.pBMainMenuBg);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "MainMenuForm";
            this.Text = "主菜单";
            this.Load += new System.EventHandler(this.MainMenuForm_Load);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.MainMenuForm_KeyDown);
            this.ResumeLayout(false);

        }

        #endregion
    }
}
