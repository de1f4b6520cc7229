namespace CALMEVIA
{
    partial class BranchDeliverForm
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.MainMenu mainMenu1;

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
            this.cbDeliver = new System.Windows.Forms.ComboBox();
            this.tBSerialNumber = new System.Windows.Forms.TextBox();
            this.lbOrderNumber = new System.Windows.Forms.Label();
            this.lbDeliver = new System.Windows.Forms.Label();
            this.lbNameAndBranch = new System.Windows.Forms.Label();
            this.lbTime = new System.Windows.Forms.Label();
            this.lbStatisticsInfo = new System.Windows.Forms.Label();
            this.lbSendNumScanNum = new System.Windows.Forms.Label();
            this.pBAsync = new System.Windows.Forms.PictureBox();
            this.pBSync = new System.Windows.Forms.PictureBox();
            this.pBCaps = new System.Windows.Forms.PictureBox();
            this.pBInputMode = new System.Windows.Forms.PictureBox();
            this.pBBT = new System.Windows.Forms.PictureBox();
            this.pBWiFi = new System.Windows.Forms.PictureBox();
            this.pbDeliverDown = new System.Windows.Forms.PictureBox();
            this.pbBranchDeliver = new System.Windows.Forms.PictureBox();
            this.pBCheckAsyncUD = new System.Windows.Forms.PictureBox();
            this.pBLoadOfflineData = new System.Windows.Forms.PictureBox();
            this.SuspendLayout();
            // 
            // cbDeliver
            // 
            this.cbDeliver.Font = new System.Drawing.Font("Microsoft Sans Serif", 16F, System.Drawing.FontStyle.Bold);
            this.cbDeliver.ForeColor = System.Drawing.Color.FromArgb(2, 51, 143);
            this.cbDeliver.Items.Add("小件员");
            this.cbDeliver.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbDeliver.Location = new System.Drawing.Point(75, 69);
            this.cbDeliver.Name = "cbDeliver";
            this.cbDeliver.Size = new System.Drawing.Size(135, 31);
            this.cbDeliver.TabIndex = 36;
            this.cbDeliver.SelectedIndexChanged += new System.EventHandler(this.cbDeliver_SelectedIndexChanged);
            this.cbDeliver.GotFocus += new System.EventHandler(this.cbDeliver_GotFocus);
            // 
            // tBSerialNumber
            // 
            this.tBSerialNumber.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.tBSerialNumber.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Bold);
            this.tBSerialNumber.Location = new System.Drawing.Point(14, 108);
            this.tBSerialNumber.Name = "tBSerialNumber";
            this.tBSerialNumber.Size = new System.Drawing.Size(129, 26);
            this.tBSerialNumber.TabIndex = 38;
            // 
            // lbOrderNumber
            // 
            this.lbOrderNumber.BackColor = System.Drawing.Color.White;
            this.lbOrderNumber.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
            this.lbOrderNumber.Location = new System.Drawing.Point(14, 149);
            this.lbOrderNumber.Name = "lbOrderNumber";
            this.lbOrderNumber.Size = new System.Drawing.Size(212, 19);
            // 
            // lbDeliver
            // 
            this.lbDeliver.BackColor = System.Drawing.Color.White;
            this.lbDeliver.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
            this.lbDeliver.ForeColor = System.Drawing.Color.Black;
            this.lbDeliver.Location = new System.Drawing.Point(14, 178);
            this.lbDeliver.Name = "lbDeliver";
            this.lbDeliver.Size = new System.Drawing.Size(212, 19);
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
            // lbStatisticsInfo
            // 
            this.lbStatisticsInfo.BackColor = System.Drawing.Color.White;
            this.lbStatisticsInfo.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
            this.lbStatisticsInfo.ForeColor = System.Drawing.Color.Black;
            this.lbStatisticsInfo.Location = new System.Drawing.Point(14, 244);
            this.lbStatisticsInfo.Name = "lbStatisticsInfo";
            this.lbStatisticsInfo.Size = new System.Drawing.Size(212, 19);
            // 
            // lbSendNumScanNum
            // 
            this.lbSendNumScanNum.BackColor = System.Drawing.Color.White;
            this.lbSendNumScanNum.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
            this.lbSendNumScanNum.ForeColor = System.Drawing.Color.Black;
            this.lbSendNumScanNum.Location = new System.Drawing.Point(14, 208);
            this.lbSendNumScanNum.Name = "lbSendNumScanNum";
            this.lbSendNumScanNum.Size = new System.Drawing.Size(212, 19);
            // 
            // pBAsync
            // 
            this.pBAsync.Location = new System.Drawing.Point(65, 32);
            this.pBAsync.Name = "pBAsync";
            this.pBAsync.Size = new System.Drawing.Size(51, 28);
            this.pBAsync.Click += new System.EventHandler(this.pBAsync_Click);
            // 
            // pBSync
            // 
            this.pBSync.Location = new System.Drawing.Point(10, 32);
            this.pBSync.Name = "pBSync";
            this.pBSync.Size = new System.Drawing.Size(51, 28);
            this.pBSync.Click += new System.EventHandler(this.pBSync_Click);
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
            // pbDeliverDown
            // 
            this.pbDeliverDown.Location = new System.Drawing.Point(190, 69);
            this.pbDeliverDown.Name = "pbDeliverDown";
            this.pbDeliverDown.Size = new System.Drawing.Size(37, 26);
            this.pbDeliverDown.Click += new System.EventHandler(this.pbDeliverDown_Click);
            // 
            // pbBranchDeliver
            // 
            this.pbBranchDeliver.Location = new System.Drawing.Point(0, 0);
            this.pbBranchDeliver.Name = "pbBranchDeliver";
            this.pbBranchDeliver.Size = new System.Drawing.Size(240, 320);
            // 
            // pBCheckAsyncUD
            // 
            this.pBCheckAsyncUD.Location = new System.Drawing.Point(149, 105);
            this.pBCheckAsyncUD.Name = "pBCheckAsyncUD";
            this.pBCheckAsyncUD.Size = new System.Drawing.Size(79, 28);
            this.pBCheckAsyncUD.Visible = false;
            this.pBCheckAsyncUD.Click += new System.EventHandler(this.pBCheckAsyncUD_Click);
            // 
            // pBLoadOfflineData
            // 
            this.pBLoadOfflineData.Location = new System.Drawing.Point(149, 105);
            this.pBLoadOfflineData.Name = "pBLoadOfflineData";
            this.pBLoadOfflineData.Size = new System.Drawing.Size(79, 28);
            this.pBLoadOfflineData.Click += new System.EventHandler(this.pBLoadOfflineData_Click);
            // 
            // BranchDeliverForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(240, 320);
            this.Controls.Add(this.pBLoadOfflineData);
            this.Controls.Add(this.pBCheckAsyncUD);
            this.Controls.Add(this.pBAsync);
            this.Controls.Add(this.pBSync);
            this.Controls.Add(this.pBCaps);
            this.Controls.Add(this.lbSendNumScanNum);
            this.Controls.Add(this.pBInputMode);
            this.Controls.Add(this.lbStatisticsInfo);
            this.Controls.Add(this.lbTime);
            this.Controls.Add(this.pBBT);
            this.Controls.Add(this.pBWiFi);
            this.Controls.Add(this.lbNameAndBranch);
            this.Controls.Add(this.lbDeliver);
            this.Controls.Add(this.lbOrderNumber);
            this.Controls.Add(this.tBSerialNumber);
            this.Controls.Add(this.pbDeliverDown);
            this.Controls.Add(this.cbDeliver);
            this.Controls.Add(this.pbBranchDeliver);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "BranchDeliverForm";
            this.Text = "分站派送";
            this.Load += new System.EventHandler(this.BranchDeliverForm_Load);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.BranchDeliverForm_KeyDown);
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.PictureBox pbBranchDeliver;
        private System.Windows.Forms.PictureBox pbDeliverDown;
        private System.Windows.Forms.ComboBox cbDeliver;
        private System.Windows.Forms.TextBox tBSerialNumber;
        private System.Windows.Forms.Label lbOrderNumber;
        private System.Windows.Forms.Label lbDeliver;
        private System.Windows.Forms.Label lbNameAndBranch;
        private System.Windows.Forms.Label lbTime;
        private System.Windows.Forms.PictureBox pBBT;
        private System.Windows.Forms.PictureBox pBWiFi;
        private System.Windows.Forms.Label lbStatisticsInfo;
        private System.Windows.Forms.PictureBox pBInputMode;
        private System.Windows.Forms.Label lbSendNumScanNum;
        private System.Windows.Forms.PictureBox pBCaps;
        private System.Windows.Forms.PictureBox pBAsync;
        private System.Windows.Forms.PictureBox pBSync;
        private System.Windows.Forms.PictureBox pBCheckAsyncUD;
        private System.Windows.Forms.PictureBox pBLoadOfflineData;
    }
}
