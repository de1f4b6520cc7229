namespace CALMEVIA
{
    partial class CwbTrackForm
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.MainMenu mainMenu1;
        private System.Windows.Forms.PictureBox pbCwbTrack;
        private System.Windows.Forms.TextBox tbSerialNumber;
        private System.Windows.Forms.Label lbTrackDateTime;
        private System.Windows.Forms.Label lbTrackEvent;
        private System.Windows.Forms.Label lbTrackBranchName;
        private System.Windows.Forms.Label lbOrderNumber;
        private System.Windows.Forms.Label lbNameAndBranch;
        private System.Windows.Forms.Label lbTime;
        private System.Windows.Forms.PictureBox pBBT;
        private System.Windows.Forms.PictureBox pBWiFi;
        private System.Windows.Forms.PictureBox pBInputMode;
        private System.Windows.Forms.PictureBox pBCaps;
        private System.Windows.Forms.TextBox tbOrderFlow;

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
            this.tbSerialNumber = new System.Windows.Forms.TextBox();
            this.lbTrackDateTime = new System.Windows.Forms.Label();
            this.lbTrackEvent = new System.Windows.Forms.Label();
            this.lbTrackBranchName = new System.Windows.Forms.Label();
            this.lbOrderNumber = new System.Windows.Forms.Label();
            this.lbNameAndBranch = new System.Windows.Forms.Label();
            this.lbTime = new System.Windows.Forms.Label();
            this.pBCaps = new System.Windows.Forms.PictureBox();
            this.pBInputMode = new System.Windows.Forms.PictureBox();
            this.pBBT = new System.Windows.Forms.PictureBox();
            this.pBWiFi = new System.Windows.Forms.PictureBox();
            this.pbCwbTrack = new System.Windows.Forms.PictureBox();
            this.tbOrderFlow = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // tbSerialNumber
            // 
            this.tbSerialNumber.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.tbSerialNumber.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Bold);
            this.tbSerialNumber.Location = new System.Drawing.Point(14, 41);
            this.tbSerialNumber.Name = "tbSerialNumber";
            this.tbSerialNumber.Size = new System.Drawing.Size(212, 26);
            this.tbSerialNumber.TabIndex = 40;
            // 
            // lbTrackDateTime
            // 
            this.lbTrackDateTime.BackColor = System.Drawing.Color.White;
            this.lbTrackDateTime.Font = new System.Drawing.Font("NSimSun", 12F, System.Drawing.FontStyle.Bold);
            this.lbTrackDateTime.Location = new System.Drawing.Point(14, 104);
            this.lbTrackDateTime.Name = "lbTrackDateTime";
            this.lbTrackDateTime.Size = new System.Drawing.Size(212, 20);
            this.lbTrackDateTime.Visible = false;
            // 
            // lbTrackEvent
            // 
            this.lbTrackEvent.BackColor = System.Drawing.Color.White;
            this.lbTrackEvent.Font = new System.Drawing.Font("NSimSun", 12F, System.Drawing.FontStyle.Bold);
            this.lbTrackEvent.Location = new System.Drawing.Point(14, 158);
            this.lbTrackEvent.Name = "lbTrackEvent";
            this.lbTrackEvent.Size = new System.Drawing.Size(212, 20);
            this.lbTrackEvent.Visible = false;
            // 
            // lbTrackBranchName
            // 
            this.lbTrackBranchName.BackColor = System.Drawing.Color.White;
            this.lbTrackBranchName.Font = new System.Drawing.Font("NSimSun", 12F, System.Drawing.FontStyle.Bold);
            this.lbTrackBranchName.Location = new System.Drawing.Point(14, 131);
            this.lbTrackBranchName.Name = "lbTrackBranchName";
            this.lbTrackBranchName.Size = new System.Drawing.Size(212, 20);
            this.lbTrackBranchName.Visible = false;
            // 
            // lbOrderNumber
            // 
            this.lbOrderNumber.BackColor = System.Drawing.Color.White;
            this.lbOrderNumber.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Bold);
            this.lbOrderNumber.Location = new System.Drawing.Point(14, 71);
            this.lbOrderNumber.Name = "lbOrderNumber";
            this.lbOrderNumber.Size = new System.Drawing.Size(212, 23);
            this.lbOrderNumber.Visible = false;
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
            // pbCwbTrack
            // 
            this.pbCwbTrack.Location = new System.Drawing.Point(0, 0);
            this.pbCwbTrack.Name = "pbCwbTrack";
            this.pbCwbTrack.Size = new System.Drawing.Size(240, 320);
            // 
            // tbOrderFlow
            // 
            this.tbOrderFlow.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.tbOrderFlow.Font = new System.Drawing.Font("NSimSun", 11F, System.Drawing.FontStyle.Regular);
            this.tbOrderFlow.Location = new System.Drawing.Point(14, 71);
            this.tbOrderFlow.Multiline = true;
            this.tbOrderFlow.Name = "tbOrderFlow";
            this.tbOrderFlow.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.tbOrderFlow.Size = new System.Drawing.Size(212, 215);
            this.tbOrderFlow.TabIndex = 42;
            this.tbOrderFlow.GotFocus += new System.EventHandler(this.tbOrderFlow_GotFocus);
            // 
            // CwbTrackForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(240, 320);
            this.Controls.Add(this.tbOrderFlow);
            this.Controls.Add(this.pBCaps);
            this.Controls.Add(this.pBInputMode);
            this.Controls.Add(this.lbTime);
            this.Controls.Add(this.pBBT);
            this.Controls.Add(this.pBWiFi);
            this.Controls.Add(this.lbNameAndBranch);
            this.Controls.Add(this.lbOrderNumber);
            this.Controls.Add(this.lbTrackBranchName);
            this.Controls.Add(this.lbTrackEvent);
            this.Controls.Add(this.lbTrackDateTime);
            this.Controls.Add(this.tbSerialNumber);
            this.Controls.Add(this.pbCwbTrack);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "CwbTrackForm";
            this.Text = "订单查询";
            this.Load += new System.EventHandler(this.CwbTrackForm_Load);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.CwbTrackForm_KeyDown);
            this.ResumeLayout(false);
        }
    }
}
