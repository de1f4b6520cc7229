namespace CALMEVIA
{
    partial class BranchDeliverSecond
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.MainMenu mainMenu1;
        private System.Windows.Forms.PictureBox pBBranchDeliverSecond;
        private System.Windows.Forms.PictureBox pBCaps;
        private System.Windows.Forms.PictureBox pBInputMode;
        private System.Windows.Forms.Label lbTime;
        private System.Windows.Forms.PictureBox pBBT;
        private System.Windows.Forms.PictureBox pBWiFi;
        private System.Windows.Forms.Label lbNameAndBranch;
        private System.Windows.Forms.PictureBox pBBranchDeliverBatchSubmit;
        private System.Windows.Forms.PictureBox pBBranchDeliverSecondSubmit;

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
            this.pBBranchDeliverSecond = new System.Windows.Forms.PictureBox();
            this.pBCaps = new System.Windows.Forms.PictureBox();
            this.pBInputMode = new System.Windows.Forms.PictureBox();
            this.lbTime = new System.Windows.Forms.Label();
            this.pBBT = new System.Windows.Forms.PictureBox();
            this.pBWiFi = new System.Windows.Forms.PictureBox();
            this.lbNameAndBranch = new System.Windows.Forms.Label();
            this.pBBranchDeliverBatchSubmit = new System.Windows.Forms.PictureBox();
            this.pBBranchDeliverSecondSubmit = new System.Windows.Forms.PictureBox();
            this.SuspendLayout();
            // 
            // pBBranchDeliverSecond
            // 
            this.pBBranchDeliverSecond.Location = new System.Drawing.Point(0, 0);
            this.pBBranchDeliverSecond.Name = "pBBranchDeliverSecond";
            this.pBBranchDeliverSecond.Size = new System.Drawing.Size(240, 320);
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
            // lbTime
            // 
            this.lbTime.BackColor = System.Drawing.Color.FromArgb(0, 154, 255);
            this.lbTime.ForeColor = System.Drawing.Color.White;
            this.lbTime.Location = new System.Drawing.Point(200, 5);
            this.lbTime.Name = "lbTime";
            this.lbTime.Size = new System.Drawing.Size(40, 14);
            this.lbTime.TextAlign = System.Drawing.ContentAlignment.TopCenter;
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
            // pBBranchDeliverBatchSubmit
            // 
            this.pBBranchDeliverBatchSubmit.Location = new System.Drawing.Point(82, 30);
            this.pBBranchDeliverBatchSubmit.Name = "pBBranchDeliverBatchSubmit";
            this.pBBranchDeliverBatchSubmit.Size = new System.Drawing.Size(75, 83);
            this.pBBranchDeliverBatchSubmit.Click += new System.EventHandler(this.pBBranchDeliverBatchSubmit_Click);
            // 
            // pBBranchDeliverSecondSubmit
            // 
            this.pBBranchDeliverSecondSubmit.Location = new System.Drawing.Point(4, 30);
            this.pBBranchDeliverSecondSubmit.Name = "pBBranchDeliverSecondSubmit";
            this.pBBranchDeliverSecondSubmit.Size = new System.Drawing.Size(75, 83);
            this.pBBranchDeliverSecondSubmit.Click += new System.EventHandler(this.pBBranchDeliverSecondSubmit_Click);
            // 
            // BranchDeliverSecond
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
            this.Controls.Add(this.pBBranchDeliverBatchSubmit);
            this.Controls.Add(this.pBBranchDeliverSecondSubmit);
            this.Controls.Add(this.pBBranchDeliverSecond);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "BranchDeliverSecond";
            this.Text = "分站领货二级";
            this.Load += new System.EventHandler(this.BranchDeliverSecond_Load);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.BranchDeliverSecond_KeyDown);
            this.ResumeLayout(false);
        }
    }
}
