namespace CALMEVIA
{
    partial class BranchImportSecond
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.MainMenu mainMenu1;
        private System.Windows.Forms.Label lbNameAndBranch;
        private System.Windows.Forms.PictureBox pBBranchTransImportSecond;
        private System.Windows.Forms.PictureBox pBBranchBackImportSecond;
        private System.Windows.Forms.PictureBox pBBranchImportSecondSubmit;
        private System.Windows.Forms.MainMenu mainMenu2;
        private System.Windows.Forms.PictureBox pBBranchImportSecond;
        private System.Windows.Forms.Label lbTime;
        private System.Windows.Forms.PictureBox pBBT;
        private System.Windows.Forms.PictureBox pBWiFi;
        private System.Windows.Forms.PictureBox pBInputMode;
        private System.Windows.Forms.PictureBox pBCaps;
        private System.Windows.Forms.PictureBox pBBranchImportBatchSubmit;
        private System.Windows.Forms.PictureBox pBBranchImportBaleSubmit;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.lbNameAndBranch = new System.Windows.Forms.Label();
            this.mainMenu2 = new System.Windows.Forms.MainMenu();
            this.pBBranchTransImportSecond = new System.Windows.Forms.PictureBox();
            this.pBBranchBackImportSecond = new System.Windows.Forms.PictureBox();
            this.pBBranchImportSecondSubmit = new System.Windows.Forms.PictureBox();
            this.pBBranchImportSecond = new System.Windows.Forms.PictureBox();
            this.lbTime = new System.Windows.Forms.Label();
            this.pBBT = new System.Windows.Forms.PictureBox();
            this.pBWiFi = new System.Windows.Forms.PictureBox();
            this.pBInputMode = new System.Windows.Forms.PictureBox();
            this.pBCaps = new System.Windows.Forms.PictureBox();
            this.pBBranchImportBatchSubmit = new System.Windows.Forms.PictureBox();
            this.pBBranchImportBaleSubmit = new System.Windows.Forms.PictureBox();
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
            // pBBranchTransImportSecond
            // 
            this.pBBranchTransImportSecond.Location = new System.Drawing.Point(160, 30);
            this.pBBranchTransImportSecond.Name = "pBBranchTransImportSecond";
            this.pBBranchTransImportSecond.Size = new System.Drawing.Size(75, 83);
            this.pBBranchTransImportSecond.Click += new System.EventHandler(this.pBBranchTransImportSecond_Click);
            // 
            // pBBranchBackImportSecond
            // 
            this.pBBranchBackImportSecond.Location = new System.Drawing.Point(82, 30);
            this.pBBranchBackImportSecond.Name = "pBBranchBackImportSecond";
            this.pBBranchBackImportSecond.Size = new System.Drawing.Size(75, 83);
            this.pBBranchBackImportSecond.Click += new System.EventHandler(this.pBBranchBackImportSecond_Click);
            // 
            // pBBranchImportSecondSubmit
            // 
            this.pBBranchImportSecondSubmit.Location = new System.Drawing.Point(4, 30);
            this.pBBranchImportSecondSubmit.Name = "pBBranchImportSecondSubmit";
            this.pBBranchImportSecondSubmit.Size = new System.Drawing.Size(75, 83);
            this.pBBranchImportSecondSubmit.Click += new System.EventHandler(this.pBBranchImportSecondSubmit_Click);
            // 
            // pBBranchImportSecond
            // 
            this.pBBranchImportSecond.Location = new System.Drawing.Point(0, 0);
            this.pBBranchImportSecond.Name = "pBBranchImportSecond";
            this.pBBranchImportSecond.Size = new System.Drawing.Size(240, 320);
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
            // pBInputMode
            // 
            this.pBInputMode.Location = new System.Drawing.Point(154, 0);
            this.pBInputMode.Name = "pBInputMode";
            this.pBInputMode.Size = new System.Drawing.Size(13, 26);
            this.pBInputMode.Click += new System.EventHandler(this.pBInputMode_Click);
            // 
            // pBCaps
            // 
            this.pBCaps.Location = new System.Drawing.Point(135, 0);
            this.pBCaps.Name = "pBCaps";
            this.pBCaps.Size = new System.Drawing.Size(13, 26);
            this.pBCaps.Visible = false;
            this.pBCaps.Click += new System.EventHandler(this.pBCaps_Click);
            // 
            // pBBranchImportBatchSubmit
            // 
            this.pBBranchImportBatchSubmit.Location = new System.Drawing.Point(4, 116);
            this.pBBranchImportBatchSubmit.Name = "pBBranchImportBatchSubmit";
            this.pBBranchImportBatchSubmit.Size = new System.Drawing.Size(75, 83);
            this.pBBranchImportBatchSubmit.Click += new System.EventHandler(this.pBBranchImportBatchSubmit_Click);
            // 
            // pBBranchImportBaleSubmit
            // 
            this.pBBranchImportBaleSubmit.Location = new System.Drawing.Point(82, 116);
            this.pBBranchImportBaleSubmit.Name = "pBBranchImportBaleSubmit";
            this.pBBranchImportBaleSubmit.Size = new System.Drawing.Size(75, 83);
            this.pBBranchImportBaleSubmit.Click += new System.EventHandler(this.pBBranchImportBaleSubmit_Click);
            // 
            // BranchImportSecond
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(238, 295);
            this.Controls.Add(this.pBBranchImportBaleSubmit);
            this.Controls.Add(this.pBBranchImportBatchSubmit);
            this.Controls.Add(this.pBCaps);
            this.Controls.Add(this.pBInputMode);
            this.Controls.Add(this.lbTime);
            this.Controls.Add(this.pBBT);
            this.Controls.Add(this.pBWiFi);
            this.Controls.Add(this.lbNameAndBranch);
            this.Controls.Add(this.pBBranchTransImportSecond);
            this.Controls.Add(this.pBBranchBackImportSecond);
            this.Controls.Add(this.pBBranchImportSecondSubmit);
            this.Controls.Add(this.pBBranchImportSecond);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "BranchImportSecond";
            this.Text = "到货扫描二级";
            this.Load += new System.EventHandler(this.BranchImportSecond_Load);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.BranchImportSecond_KeyDown);
            this.ResumeLayout(false);

        }
    }
}
