namespace CALMEVIA
{
    partial class BranchBackExportForm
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
            this.tBSerialNumber = new System.Windows.Forms.TextBox();
            this.cbTruck = new System.Windows.Forms.ComboBox();
            this.cbDriver = new System.Windows.Forms.ComboBox();
            this.lbNameAndBranch = new System.Windows.Forms.Label();
            this.lbTime = new System.Windows.Forms.Label();
            this.lbSuccessCwbNum = new System.Windows.Forms.Label();
            this.lbOrderNumber = new System.Windows.Forms.Label();
            this.pBAsync = new System.Windows.Forms.PictureBox();
            this.pBSync = new System.Windows.Forms.PictureBox();
            this.pBCaps = new System.Windows.Forms.PictureBox();
            this.pBInputMode = new System.Windows.Forms.PictureBox();
            this.pBBranchFinishBackExportSubmit = new System.Windows.Forms.PictureBox();
            this.pbBranchBackExportDetail = new System.Windows.Forms.PictureBox();
            this.pBBT = new System.Windows.Forms.PictureBox();
            this.pBWiFi = new System.Windows.Forms.PictureBox();
            this.pbTruckDown = new System.Windows.Forms.PictureBox();
            this.pbDriverDown = new System.Windows.Forms.PictureBox();
            this.pbBranchBackExport = new System.Windows.Forms.PictureBox();
            this.pBCheckAsyncUD = new System.Windows.Forms.PictureBox();
            this.pBLoadOfflineData = new System.Windows.Forms.PictureBox();
            this.SuspendLayout();
            // 
            // tBSerialNumber
            // 
            this.tBSerialNumber.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.tBSerialNumber.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Bold);
            this.tBSerialNumber.Location = new System.Drawing.Point(10, 133);
            this.tBSerialNumber.Name = "tBSerialNumber";
            this.tBSerialNumber.Size = new System.Drawing.Size(133, 26);
            this.tBSerialNumber.TabIndex = 39;
            // 
            // cbTruck
            // 
            this.cbTruck.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbTruck.Font = new System.Drawing.Font("Microsoft Sans Serif", 16F, System.Drawing.FontStyle.Bold);
            this.cbTruck.ForeColor = System.Drawing.Color.FromArgb(2, 51, 143);
            this.cbTruck.Items.Add("班车");
            this.cbTruck.Location = new System.Drawing.Point(73, 96);
            this.cbTruck.Name = "cbTruck";
            this.cbTruck.Size = new System.Drawing.Size(154, 31);
            this.cbTruck.TabIndex = 46;
            this.cbTruck.SelectedIndexChanged += new System.EventHandler(this.cbTruck_SelectedIndexChanged);
            this.cbTruck.GotFocus += new System.EventHandler(this.cbTruck_GotFocus);
            // 
            // cbDriver
            // 
            this.cbDriver.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbDriver.Font = new System.Drawing.Font("Microsoft Sans Serif", 16F, System.Drawing.FontStyle.Bold);
            this.cbDriver.ForeColor = System.Drawing.Color.FromArgb(2, 51, 143);
            this.cbDriver.Items.Add("司机");
            this.cbDriver.Location = new System.Drawing.Point(73, 65);
            this.cbDriver.Name = "cbDriver";
            this.cbDriver.Size = new System.Drawing.Size(154, 31);
            this.cbDriver.TabIndex = 45;
            this.cbDriver.SelectedIndexChanged += new System.EventHandler(this.cbDriver_SelectedIndexChanged);
            this.cbDriver.GotFocus += new System.EventHandler(this.cbDriver_GotFocus);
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
            // lbSuccessCwbNum
            // 
            this.lbSuccessCwbNum.BackColor = System.Drawing.Color.White;
            this.lbSuccessCwbNum.Font = new System.Drawing.Font("NSimSun", 12F, System.Drawing.FontStyle.Regular);
            this.lbSuccessCwbNum.Location = new System.Drawing.Point(98, 247);
            this.lbSuccessCwbNum.Name = "lbSuccessCwbNum";
            this.lbSuccessCwbNum.Size = new System.Drawing.Size(130, 19);
            // 
            // lbOrderNumber
            // 
            this.lbOrderNumber.BackColor = System.Drawing.Color.White;
            this.lbOrderNumber.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
            this.lbOrderNumber.Location = new System.Drawing.Point(10, 170);
            this.lbOrderNumber.Name = "lbOrderNumber";
            this.lbOrderNumber.Size = new System.Drawing.Size(216, 60);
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
            // pBBranchFinishBackExportSubmit
            // 
            this.pBBranchFinishBackExportSubmit.Location = new System.Drawing.Point(8, 244);
            this.pBBranchFinishBackExportSubmit.Name = "pBBranchFinishBackExportSubmit";
            this.pBBranchFinishBackExportSubmit.Size = new System.Drawing.Size(81, 29);
            this.pBBranchFinishBackExportSubmit.Click += new System.EventHandler(this.pBBranchFinishBackExportSubmit_Click);
            // 
            // pbBranchBackExportDetail
            // 
            this.pbBranchBackExportDetail.Location = new System.Drawing.Point(0, 243);
            this.pbBranchBackExportDetail.Name = "pbBranchBackExportDetail";
            this.pbBranchBackExportDetail.Size = new System.Drawing.Size(240, 51);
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
            // pbTruckDown
            // 
            this.pbTruckDown.Location = new System.Drawing.Point(190, 96);
            this.pbTruckDown.Name = "pbTruckDown";
            this.pbTruckDown.Size = new System.Drawing.Size(37, 26);
            this.pbTruckDown.Click += new System.EventHandler(this.pbTruckDown_Click);
            // 
            // pbDriverDown
            // 
            this.pbDriverDown.Location = new System.Drawing.Point(190, 65);
            this.pbDriverDown.Name = "pbDriverDown";
            this.pbDriverDown.Size = new System.Drawing.Size(37, 26);
            this.pbDriverDown.Click += new System.EventHandler(this.pbDriverDown_Click);
            // 
            // pbBranchBackExport
            // 
            this.pbBranchBackExport.Location = new System.Drawing.Point(0, 0);
            this.pbBranchBackExport.Name = "pbBranchBackExport";
            this.pbBranchBackExport.Size = new System.Drawing.Size(240, 320);
            // 
            // pBCheckAsyncUD
            // 
            this.pBCheckAsyncUD.Location = new System.Drawing.Point(154, 129);
            this.pBCheckAsyncUD.Name = "pBCheckAsyncUD";
            this.pBCheckAsyncUD.Size = new System.Drawing.Size(79, 28);
            this.pBCheckAsyncUD.Visible = false;
            this.pBCheckAsyncUD.Click += new System.EventHandler(this.pBCheckAsyncUD_Click);
            // 
            // pBLoadOfflineData
            // 
            this.pBLoadOfflineData.Location = new System.Drawing.Point(154, 129);
            this.pBLoadOfflineData.Name = "pBLoadOfflineData";
            this.pBLoadOfflineData.Size = new System.Drawing.Size(79, 28);
            this.pBLoadOfflineData.Click += new System.EventHandler(this.pBLoadOfflineData_Click);
            // 
            // BranchBackExportForm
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
            this.Controls.Add(this.lbSuccessCwbNum);
            this.Controls.Add(this.pBBranchFinishBackExportSubmit);
            this.Controls.Add(this.lbOrderNumber);
            this.Controls.Add(this.pbBranchBackExportDetail);
            this.Controls.Add(this.lbTime);
            this.Controls.Add(this.pBBT);
            this.Controls.Add(this.pBWiFi);
            this.Controls.Add(this.lbNameAndBranch);
            this.Controls.Add(this.pbTruckDown);
            this.Controls.Add(this.pbDriverDown);
            this.Controls.Add(this.cbTruck);
            this.Controls.Add(this.cbDriver);
            this.Controls.Add(this.tBSerialNumber);
            this.Controls.Add(this.pbBranchBackExport);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "BranchBackExportForm";
            this.Text = "分站退货";
            this.Load += new System.EventHandler(this.BranchBackExportForm_Load);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.BranchBackExportForm_KeyDown);
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.PictureBox pbBranchBackExport;
        private System.Windows.Forms.TextBox tBSerialNumber;
        private System.Windows.Forms.PictureBox pbTruckDown;
        private System.Windows.Forms.PictureBox pbDriverDown;
        private System.Windows.Forms.ComboBox cbTruck;
        private System.Windows.Forms.ComboBox cbDriver;
        private System.Windows.Forms.Label lbNameAndBranch;
        private System.Windows.Forms.Label lbTime;
        private System.Windows.Forms.PictureBox pBBT;
        private System.Windows.Forms.PictureBox pBWiFi;
        private System.Windows.Forms.PictureBox pbBranchBackExportDetail;
        private System.Windows.Forms.Label lbSuccessCwbNum;
        private System.Windows.Forms.PictureBox pBBranchFinishBackExportSubmit;
        private System.Windows.Forms.Label lbOrderNumber;
        private System.Windows.Forms.PictureBox pBInputMode;
        private System.Windows.Forms.PictureBox pBCaps;
        private System.Windows.Forms.PictureBox pBAsync;
        private System.Windows.Forms.PictureBox pBSync;
        private System.Windows.Forms.PictureBox pBCheckAsyncUD;
        private System.Windows.Forms.PictureBox pBLoadOfflineData;
    }
}
