namespace CALMEVIA
{
    partial class BackBranchImportSubmit
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.MainMenu mainMenu1;
        private System.Windows.Forms.PictureBox pBBackBranchImportSubmit;
        private System.Windows.Forms.TextBox tbSerialNumber;
        private System.Windows.Forms.PictureBox pbDriverDown;
        private System.Windows.Forms.ComboBox cbDriver;
        private System.Windows.Forms.Label lbTime;
        private System.Windows.Forms.PictureBox pBBT;
        private System.Windows.Forms.PictureBox pBWiFi;
        private System.Windows.Forms.Label lbNameAndBranch;
        private System.Windows.Forms.PictureBox pBBackBranchImportSubmitDetail;
        private System.Windows.Forms.Label lbLessCwbNum;
        private System.Windows.Forms.Label lbMoreCwbNum;
        private System.Windows.Forms.Label lbSuccessCwbNum;
        private System.Windows.Forms.PictureBox pBBackBranchFinishImportSubmit;
        private System.Windows.Forms.Label lbOrderNumber;
        private System.Windows.Forms.PictureBox pBInputMode;
        private System.Windows.Forms.PictureBox pBCaps;
        private System.Windows.Forms.PictureBox pBAsync;
        private System.Windows.Forms.PictureBox pBSync;
        private System.Windows.Forms.PictureBox pBCheckAsyncUD;
        private System.Windows.Forms.PictureBox pBLoadOfflineData;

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
            this.cbDriver = new System.Windows.Forms.ComboBox();
            this.lbTime = new System.Windows.Forms.Label();
            this.lbNameAndBranch = new System.Windows.Forms.Label();
            this.lbLessCwbNum = new System.Windows.Forms.Label();
            this.lbMoreCwbNum = new System.Windows.Forms.Label();
            this.lbSuccessCwbNum = new System.Windows.Forms.Label();
            this.lbOrderNumber = new System.Windows.Forms.Label();
            this.pBAsync = new System.Windows.Forms.PictureBox();
            this.pBSync = new System.Windows.Forms.PictureBox();
            this.pBCaps = new System.Windows.Forms.PictureBox();
            this.pBInputMode = new System.Windows.Forms.PictureBox();
            this.pBBackBranchFinishImportSubmit = new System.Windows.Forms.PictureBox();
            this.pBBackBranchImportSubmitDetail = new System.Windows.Forms.PictureBox();
            this.pBBT = new System.Windows.Forms.PictureBox();
            this.pBWiFi = new System.Windows.Forms.PictureBox();
            this.pbDriverDown = new System.Windows.Forms.PictureBox();
            this.pBBackBranchImportSubmit = new System.Windows.Forms.PictureBox();
            this.pBCheckAsyncUD = new System.Windows.Forms.PictureBox();
            this.pBLoadOfflineData = new System.Windows.Forms.PictureBox();
            this.SuspendLayout();
            // 
            // tbSerialNumber
            // 
            this.tbSerialNumber.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.tbSerialNumber.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Bold);
            this.tbSerialNumber.Location = new System.Drawing.Point(14, 108);
            this.tbSerialNumber.Name = "tbSerialNumber";
            this.tbSerialNumber.Size = new System.Drawing.Size(129, 26);
            this.tbSerialNumber.TabIndex = 53;
            // 
            // cbDriver
            // 
            this.cbDriver.Font = new System.Drawing.Font("Microsoft Sans Serif", 16F, System.Drawing.FontStyle.Bold);
            this.cbDriver.ForeColor = System.Drawing.Color.FromArgb(2, 51, 143);
            this.cbDriver.Items.Add("司机");
            this.cbDriver.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbDriver.Location = new System.Drawing.Point(75, 69);
            this.cbDriver.Name = "cbDriver";
            this.cbDriver.Size = new System.Drawing.Size(135, 31);
            this.cbDriver.TabIndex = 52;
            this.cbDriver.SelectedIndexChanged += new System.EventHandler(this.cbDriver_SelectedIndexChanged);
            this.cbDriver.GotFocus += new System.EventHandler(this.cbDriver_GotFocus);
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
            // lbLessCwbNum
            // 
            this.lbLessCwbNum.BackColor = System.Drawing.Color.White;
            this.lbLessCwbNum.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Bold);
            this.lbLessCwbNum.Location = new System.Drawing.Point(86, 256);
            this.lbLessCwbNum.Name = "lbLessCwbNum";
            this.lbLessCwbNum.Size = new System.Drawing.Size(141, 21);
            this.lbLessCwbNum.Visible = false;
            // 
            // lbMoreCwbNum
            // 
            this.lbMoreCwbNum.BackColor = System.Drawing.Color.White;
            this.lbMoreCwbNum.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Bold);
            this.lbMoreCwbNum.Location = new System.Drawing.Point(86, 256);
            this.lbMoreCwbNum.Name = "lbMoreCwbNum";
            this.lbMoreCwbNum.Size = new System.Drawing.Size(141, 21);
            this.lbMoreCwbNum.Visible = false;
            // 
            // lbSuccessCwbNum
            // 
            this.lbSuccessCwbNum.BackColor = System.Drawing.Color.White;
            this.lbSuccessCwbNum.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Bold);
            this.lbSuccessCwbNum.Location = new System.Drawing.Point(86, 243);
            this.lbSuccessCwbNum.Name = "lbSuccessCwbNum";
            this.lbSuccessCwbNum.Size = new System.Drawing.Size(141, 21);
            // 
            // lbOrderNumber
            // 
            this.lbOrderNumber.BackColor = System.Drawing.Color.White;
            this.lbOrderNumber.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
            this.lbOrderNumber.Location = new System.Drawing.Point(14, 145);
            this.lbOrderNumber.Name = "lbOrderNumber";
            this.lbOrderNumber.Size = new System.Drawing.Size(212, 50);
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
            // 
            // pBBackBranchFinishImportSubmit
            // 
            this.pBBackBranchFinishImportSubmit.Location = new System.Drawing.Point(77, 205);
            this.pBBackBranchFinishImportSubmit.Name = "pBBackBranchFinishImportSubmit";
            this.pBBackBranchFinishImportSubmit.Size = new System.Drawing.Size(81, 29);
            this.pBBackBranchFinishImportSubmit.Click += new System.EventHandler(this.pBBackBranchFinishImportSubmit_Click);
            // 
            // pBBackBranchImportSubmitDetail
            // 
            this.pBBackBranchImportSubmitDetail.Location = new System.Drawing.Point(0, 203);
            this.pBBackBranchImportSubmitDetail.Name = "pBBackBranchImportSubmitDetail";
            this.pBBackBranchImportSubmitDetail.Size = new System.Drawing.Size(240, 82);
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
            // pbDriverDown
            // 
            this.pbDriverDown.Location = new System.Drawing.Point(190, 69);
            this.pbDriverDown.Name = "pbDriverDown";
            this.pbDriverDown.Size = new System.Drawing.Size(37, 26);
            this.pbDriverDown.Click += new System.EventHandler(this.pbDriverDown_Click);
            // 
            // pBBackBranchImportSubmit
            // 
            this.pBBackBranchImportSubmit.Location = new System.Drawing.Point(0, 0);
            this.pBBackBranchImportSubmit.Name = "pBBackBranchImportSubmit";
            this.pBBackBranchImportSubmit.Size = new System.Drawing.Size(240, 320);
            // 
            // pBCheckAsyncUD
            // 
            this.pBCheckAsyncUD.Location = new System.Drawing.Point(149, 104);
            this.pBCheckAsyncUD.Name = "pBCheckAsyncUD";
            this.pBCheckAsyncUD.Size = new System.Drawing.Size(79, 28);
            this.pBCheckAsyncUD.Visible = false;
            this.pBCheckAsyncUD.Click += new System.EventHandler(this.pBCheckAsyncUD_Click);
            // 
            // pBLoadOfflineData
            // 
            this.pBLoadOfflineData.Location = new System.Drawing.Point(149, 104);
            this.pBLoadOfflineData.Name = "pBLoadOfflineData";
            this.pBLoadOfflineData.Size = new System.Drawing.Size(79, 28);
            this.pBLoadOfflineData.Click += new System.EventHandler(this.pBLoadOfflineData_Click);
            // 
            // BackBranchImportSubmit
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
            this.Controls.Add(this.pBInputMode);
            this.Controls.Add(this.lbLessCwbNum);
            this.Controls.Add(this.lbMoreCwbNum);
            this.Controls.Add(this.lbSuccessCwbNum);
            this.Controls.Add(this.pBBackBranchFinishImportSubmit);
            this.Controls.Add(this.lbOrderNumber);
            this.Controls.Add(this.pBBackBranchImportSubmitDetail);
            this.Controls.Add(this.lbTime);
            this.Controls.Add(this.pBBT);
            this.Controls.Add(this.pBWiFi);
            this.Controls.Add(this.lbNameAndBranch);
            this.Controls.Add(this.tbSerialNumber);
            this.Controls.Add(this.pbDriverDown);
            this.Controls.Add(this.cbDriver);
            this.Controls.Add(this.pBBackBranchImportSubmit);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "BackBranchImportSubmit";
            this.Text = "退货入库";
            this.Load += new System.EventHandler(this.BackBranchImportSubmit_Load);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.BackBranchImportSubmit_KeyDown);
            this.ResumeLayout(false);
        }
    }
}
