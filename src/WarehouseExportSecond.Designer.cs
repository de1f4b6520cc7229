namespace CALMEVIA
{
    partial class WarehouseExportSecond
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.MainMenu mainMenu1;
        private System.Windows.Forms.PictureBox pBWareHouseExportSecondBG;
        private System.Windows.Forms.PictureBox pBWareHouseExportSecond;
        private System.Windows.Forms.PictureBox pBBranchBackExportSubmitSecond;
        private System.Windows.Forms.PictureBox pBTransBranchExportSubmitSecond;
        private System.Windows.Forms.PictureBox pBBackBranchExportSecond;
        private System.Windows.Forms.PictureBox pBBackToCustomerExportSubmitSecond;
        private System.Windows.Forms.Label lbNameAndBranch;
        private System.Windows.Forms.PictureBox pBBranchTransExportSecond;
        private System.Windows.Forms.Label lbTime;
        private System.Windows.Forms.PictureBox pBBT;
        private System.Windows.Forms.PictureBox pBWiFi;
        private System.Windows.Forms.PictureBox pBInputMode;
        private System.Windows.Forms.PictureBox pBCaps;
        private System.Windows.Forms.PictureBox pBWareHouseExportUrgent;
        private System.Windows.Forms.PictureBox pBWareHouseExportBale;
        private System.Windows.Forms.PictureBox pBWareHouseExportKDK;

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
            this.pBWareHouseExportBale = new System.Windows.Forms.PictureBox();
            this.pBWareHouseExportUrgent = new System.Windows.Forms.PictureBox();
            this.pBCaps = new System.Windows.Forms.PictureBox();
            this.pBInputMode = new System.Windows.Forms.PictureBox();
            this.pBBT = new System.Windows.Forms.PictureBox();
            this.pBWiFi = new System.Windows.Forms.PictureBox();
            this.pBBranchTransExportSecond = new System.Windows.Forms.PictureBox();
            this.pBBackToCustomerExportSubmitSecond = new System.Windows.Forms.PictureBox();
            this.pBBackBranchExportSecond = new System.Windows.Forms.PictureBox();
            this.pBTransBranchExportSubmitSecond = new System.Windows.Forms.PictureBox();
            this.pBBranchBackExportSubmitSecond = new System.Windows.Forms.PictureBox();
            this.pBWareHouseExportSecond = new System.Windows.Forms.PictureBox();
            this.pBWareHouseExportSecondBG = new System.Windows.Forms.PictureBox();
            this.pBWareHouseExportKDK = new System.Windows.Forms.PictureBox();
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
            this.lbNameAndBranch.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // lbTime
            // 
            this.lbTime.BackColor = System.Drawing.Color.FromArgb(0, 154, 255);
            this.lbTime.ForeColor = System.Drawing.Color.White;
            this.lbTime.Location = new System.Drawing.Point(200, 5);
            this.lbTime.Name = "lbTime";
            this.lbTime.Size = new System.Drawing.Size(40, 14);
            this.lbTime.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // pBWareHouseExportBale
            // 
            this.pBWareHouseExportBale.Location = new System.Drawing.Point(82, 203);
            this.pBWareHouseExportBale.Name = "pBWareHouseExportBale";
            this.pBWareHouseExportBale.Size = new System.Drawing.Size(75, 83);
            this.pBWareHouseExportBale.Click += new System.EventHandler(this.pBWareHouseExportBale_Click);
            // 
            // pBWareHouseExportUrgent
            // 
            this.pBWareHouseExportUrgent.Location = new System.Drawing.Point(82, 30);
            this.pBWareHouseExportUrgent.Name = "pBWareHouseExportUrgent";
            this.pBWareHouseExportUrgent.Size = new System.Drawing.Size(75, 83);
            this.pBWareHouseExportUrgent.Click += new System.EventHandler(this.pBWareHouseExportUrgent_Click);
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
            // pBBranchTransExportSecond
            // 
            this.pBBranchTransExportSecond.Location = new System.Drawing.Point(4, 203);
            this.pBBranchTransExportSecond.Name = "pBBranchTransExportSecond";
            this.pBBranchTransExportSecond.Size = new System.Drawing.Size(75, 83);
            this.pBBranchTransExportSecond.Click += new System.EventHandler(this.pBBranchTransExportSecond_Click);
            // 
            // pBBackToCustomerExportSubmitSecond
            // 
            this.pBBackToCustomerExportSubmitSecond.Location = new System.Drawing.Point(160, 116);
            this.pBBackToCustomerExportSubmitSecond.Name = "pBBackToCustomerExportSubmitSecond";
            this.pBBackToCustomerExportSubmitSecond.Size = new System.Drawing.Size(75, 83);
            this.pBBackToCustomerExportSubmitSecond.Click += new System.EventHandler(this.pBBackToCustomerExportSubmitSecond_Click);
            // 
            // pBBackBranchExportSecond
            // 
            this.pBBackBranchExportSecond.Location = new System.Drawing.Point(82, 116);
            this.pBBackBranchExportSecond.Name = "pBBackBranchExportSecond";
            this.pBBackBranchExportSecond.Size = new System.Drawing.Size(75, 83);
            this.pBBackBranchExportSecond.Click += new System.EventHandler(this.pBBackBranchExportSecond_Click);
            // 
            // pBTransBranchExportSubmitSecond
            // 
            this.pBTransBranchExportSubmitSecond.Location = new System.Drawing.Point(4, 116);
            this.pBTransBranchExportSubmitSecond.Name = "pBTransBranchExportSubmitSecond";
            this.pBTransBranchExportSubmitSecond.Size = new System.Drawing.Size(75, 83);
            this.pBTransBranchExportSubmitSecond.Click += new System.EventHandler(this.pBTransBranchExportSubmitSecond_Click);
            // 
            // pBBranchBackExportSubmitSecond
            // 
            this.pBBranchBackExportSubmitSecond.Location = new System.Drawing.Point(160, 30);
            this.pBBranchBackExportSubmitSecond.Name = "pBBranchBackExportSubmitSecond";
            this.pBBranchBackExportSubmitSecond.Size = new System.Drawing.Size(75, 83);
            this.pBBranchBackExportSubmitSecond.Click += new System.EventHandler(this.pBBranchBackExportSubmitSecond_Click);
            // 
            // pBWareHouseExportSecond
            // 
            this.pBWareHouseExportSecond.Location = new System.Drawing.Point(4, 30);
            this.pBWareHouseExportSecond.Name = "pBWareHouseExportSecond";
            this.pBWareHouseExportSecond.Size = new System.Drawing.Size(75, 83);
            this.pBWareHouseExportSecond.Click += new System.EventHandler(this.pBWareHouseExportSecond_Click);
            // 
            // pBWareHouseExportSecondBG
            // 
            this.pBWareHouseExportSecondBG.Location = new System.Drawing.Point(0, 0);
            this.pBWareHouseExportSecondBG.Name = "pBWareHouseExportSecondBG";
            this.pBWareHouseExportSecondBG.Size = new System.Drawing.Size(240, 320);
            // 
            // pBWareHouseExportKDK
            // 
            this.pBWareHouseExportKDK.Location = new System.Drawing.Point(160, 203);
            this.pBWareHouseExportKDK.Name = "pBWareHouseExportKDK";
            this.pBWareHouseExportKDK.Size = new System.Drawing.Size(75, 83);
            this.pBWareHouseExportKDK.Click += new System.EventHandler(this.pBWareHouseExportKDK_Click);
            // 
            // WarehouseExportSecond
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(238, 295);
            this.Controls.Add(this.pBWareHouseExportKDK);
            this.Controls.Add(this.pBWareHouseExportBale);
            this.Controls.Add(this.pBWareHouseExportUrgent);
            this.Controls.Add(this.pBCaps);
            this.Controls.Add(this.pBInputMode);
            this.Controls.Add(this.lbTime);
            this.Controls.Add(this.pBBT);
            this.Controls.Add(this.pBWiFi);
            this.Controls.Add(this.lbNameAndBranch);
            this.Controls.Add(this.pBBranchTransExportSecond);
            this.Controls.Add(this.pBBackToCustomerExportSubmitSecond);
            this.Controls.Add(this.pBBackBranchExportSecond);
            this.Controls.Add(this.pBTransBranchExportSubmitSecond);
            this.Controls.Add(this.pBBranchBackExportSubmitSecond);
            this.Controls.Add(this.pBWareHouseExportSecond);
            this.Controls.Add(this.pBWareHouseExportSecondBG);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "WarehouseExportSecond";
            this.Text = "出库扫描二级";
            this.Load += new System.EventHandler(this.WarehouseExportSecond_Load);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.WarehouseExportSecond_KeyDown);
            this.ResumeLayout(false);

        }

        #endregion
    }
}
