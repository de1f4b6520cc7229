namespace CALMEVIA
{
    partial class DeliverPodForquerySecond
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.MainMenu mainMenu1;
        private System.Windows.Forms.PictureBox pBDeliverPodForquerySecond;
        private System.Windows.Forms.PictureBox pBDeliverPod;
        private System.Windows.Forms.PictureBox pBDeliverPodBatch;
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

        private void InitializeComponent()
        {
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.pBDeliverPodForquerySecond = new System.Windows.Forms.PictureBox();
            this.pBDeliverPod = new System.Windows.Forms.PictureBox();
            this.pBDeliverPodBatch = new System.Windows.Forms.PictureBox();
            this.lbNameAndBranch = new System.Windows.Forms.Label();
            this.lbTime = new System.Windows.Forms.Label();
            this.pBBT = new System.Windows.Forms.PictureBox();
            this.pBWiFi = new System.Windows.Forms.PictureBox();
            this.pBInputMode = new System.Windows.Forms.PictureBox();
            this.pBCaps = new System.Windows.Forms.PictureBox();
            this.SuspendLayout();
            // 
            // pBDeliverPodForquerySecond
            // 
            this.pBDeliverPodForquerySecond.Location = new System.Drawing.Point(0, 0);
            this.pBDeliverPodForquerySecond.Name = "pBDeliverPodForquerySecond";
            this.pBDeliverPodForquerySecond.Size = new System.Drawing.Size(240, 320);
            // 
            // pBDeliverPod
            // 
            this.pBDeliverPod.Location = new System.Drawing.Point(4, 30);
            this.pBDeliverPod.Name = "pBDeliverPod";
            this.pBDeliverPod.Size = new System.Drawing.Size(75, 83);
            this.pBDeliverPod.Click += new System.EventHandler(this.pBDeliverPod_Click);
            // 
            // pBDeliverPodBatch
            // 
            this.pBDeliverPodBatch.Location = new System.Drawing.Point(85, 30);
            this.pBDeliverPodBatch.Name = "pBDeliverPodBatch";
            this.pBDeliverPodBatch.Size = new System.Drawing.Size(75, 83);
            this.pBDeliverPodBatch.Click += new System.EventHandler(this.pBDeliverPodBatch_Click);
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
            // DeliverPodForquerySecond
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
            this.Controls.Add(this.pBDeliverPodBatch);
            this.Controls.Add(this.pBDeliverPod);
            this.Controls.Add(this.pBDeliverPodForquerySecond);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DeliverPodForquerySecond";
            this.Text = "反馈扫描";
            this.Load += new System.EventHandler(this.DeliverPodForquerySecond_Load);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.DeliverPodForquerySecond_KeyDown);
            this.ResumeLayout(false);
        }
    }
}
