namespace CALMEVIA
{
    partial class DeliverPodForqueryBatchDetail
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.pbDeliverPodForqueryBatchDetail = new System.Windows.Forms.PictureBox();
            this.lbNameAndBranch = new System.Windows.Forms.Label();
            this.pBInputMode = new System.Windows.Forms.PictureBox();
            this.lbTime = new System.Windows.Forms.Label();
            this.pBBT = new System.Windows.Forms.PictureBox();
            this.pBWiFi = new System.Windows.Forms.PictureBox();
            this.tbPodForqueryBatchDetail = new System.Windows.Forms.TextBox();
            this.pBCaps = new System.Windows.Forms.PictureBox();
            this.SuspendLayout();
            // 
            // pbDeliverPodForqueryBatchDetail
            // 
            this.pbDeliverPodForqueryBatchDetail.Location = new System.Drawing.Point(0, 0);
            this.pbDeliverPodForqueryBatchDetail.Name = "pbDeliverPodForqueryBatchDetail";
            this.pbDeliverPodForqueryBatchDetail.Size = new System.Drawing.Size(240, 320);
            // 
            // lbNameAndBranch
            // 
            this.lbNameAndBranch.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(126)))), ((int)(((byte)(210)))));
            this.lbNameAndBranch.Font = new System.Drawing.Font("NSimSun", 11F, System.Drawing.FontStyle.Regular);
            this.lbNameAndBranch.ForeColor = System.Drawing.Color.White;
            this.lbNameAndBranch.Location = new System.Drawing.Point(0, 300);
            this.lbNameAndBranch.Name = "lbNameAndBranch";
            this.lbNameAndBranch.Size = new System.Drawing.Size(240, 20);
            this.lbNameAndBranch.TextAlign = System.Drawing.ContentAlignment.TopCenter;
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
            this.lbTime.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(154)))), ((int)(((byte)(255)))));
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
            // tbPodForqueryBatchDetail
            // 
            this.tbPodForqueryBatchDetail.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.tbPodForqueryBatchDetail.Location = new System.Drawing.Point(15, 37);
            this.tbPodForqueryBatchDetail.Multiline = true;
            this.tbPodForqueryBatchDetail.Name = "tbPodForqueryBatchDetail";
            this.tbPodForqueryBatchDetail.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.tbPodForqueryBatchDetail.Size = new System.Drawing.Size(210, 244);
            this.tbPodForqueryBatchDetail.TabIndex = 7;
            // 
            // pBCaps
            // 
            this.pBCaps.Location = new System.Drawing.Point(135, 0);
            this.pBCaps.Name = "pBCaps";
            this.pBCaps.Size = new System.Drawing.Size(13, 26);
            this.pBCaps.Visible = false;
            this.pBCaps.Click += new System.EventHandler(this.pBCaps_Click);
            // 
            // DeliverPodForqueryBatchDetail
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(240, 320);
            this.Controls.Add(this.pBCaps);
            this.Controls.Add(this.tbPodForqueryBatchDetail);
            this.Controls.Add(this.pBInputMode);
            this.Controls.Add(this.lbTime);
            this.Controls.Add(this.pBBT);
            this.Controls.Add(this.pBWiFi);
            this.Controls.Add(this.lbNameAndBranch);
            this.Controls.Add(this.pbDeliverPodForqueryBatchDetail);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DeliverPodForqueryBatchDetail";
            this.Text = "批量反馈详情";
            this.Load += new System.EventHandler(this.DeliverPodForqueryBatchDetail_Load);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.DeliverPodForqueryBatchDetail_KeyDown);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.MainMenu mainMenu1;
        private System.Windows.Forms.PictureBox pbDeliverPodForqueryBatchDetail;
        private System.Windows.Forms.Label lbNameAndBranch;
        private System.Windows.Forms.PictureBox pBInputMode;
        private System.Windows.Forms.Label lbTime;
        private System.Windows.Forms.PictureBox pBBT;
        private System.Windows.Forms.PictureBox pBWiFi;
        private System.Windows.Forms.TextBox tbPodForqueryBatchDetail;
        private System.Windows.Forms.PictureBox pBCaps;
    }
}
