namespace CALMEVIA
{
    partial class WarehouseExportBaleForm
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
            this.pBAsync = new System.Windows.Forms.PictureBox();
            this.pBSync = new System.Windows.Forms.PictureBox();
            this.pBCaps = new System.Windows.Forms.PictureBox();
            this.tbBaleNo = new System.Windows.Forms.TextBox();
            this.pBInputMode = new System.Windows.Forms.PictureBox();
            this.lbSuccessCwbNum = new System.Windows.Forms.Label();
            this.pBWareHouseFinishExportSubmit = new System.Windows.Forms.PictureBox();
            this.pbWarehouseExportDetail = new System.Windows.Forms.PictureBox();
            this.lbTime = new System.Windows.Forms.Label();
            this.pBBT = new System.Windows.Forms.PictureBox();
            this.pBWiFi = new System.Windows.Forms.PictureBox();
            this.lbNameAndBranch = new System.Windows.Forms.Label();
            this.lbOrderNumber = new System.Windows.Forms.Label();
            this.pbTruckDown = new System.Windows.Forms.PictureBox();
            this.pbDriverDown = new System.Windows.Forms.PictureBox();
            this.pbDestStationDown = new System.Windows.Forms.PictureBox();
            this.cbTruck = new System.Windows.Forms.ComboBox();
            this.cbDriver = new System.Windows.Forms.ComboBox();
            this.cbDestStation = new System.Windows.Forms.ComboBox();
            this.pbWarehouseBaleExport = new System.Windows.Forms.PictureBox();
            this.pbWarehouseBaleEnterSerial = new System.Windows.Forms.PictureBox();
            this.tBSerialNumber = new System.Windows.Forms.TextBox();
            this.pBLoadOfflineData = new System.Windows.Forms.PictureBox();
            this.pBCheckAsyncUD = new System.Windows.Forms.PictureBox();
            this.SuspendLayout();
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
            // tbBaleNo
            // 
            this.tbBaleNo.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.tbBaleNo.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Bold);
            this.tbBaleNo.Location = new System.Drawing.Point(74, 159);
            this.tbBaleNo.Name = "tbBaleNo";
            this.tbBaleNo.Size = new System.Drawing.Size(138, 26);
            this.tbBaleNo.TabIndex = 65;
            this.tbBaleNo.TextChanged += new System.EventHandler(this.tbBaleNo_TextChanged);
            // 
            // pBInputMode
            // 
            this.pBInputMode.Location = new System.Drawing.Point(154, 0);
            this.pBInputMode.Name = "pBInputMode";
            this.pBInputMode.Size = new System.Drawing.Size(13, 26);
            this.pBInputMode.Click += new System.EventHandler(this.pBInputMode_Click);
            // 
            // lbSuccessCwbNum
            // 
            this.lbSuccessCwbNum.BackColor = System.Drawing.Color.White;
            this.lbSuccessCwbNum.Font = new System.Drawing.Font("NSimSun", 12F, System.Drawing.FontStyle.Regular);
            this.lbSuccessCwbNum.Location = new System.Drawing.Point(108, 265);
            this.lbSuccessCwbNum.Name = "lbSuccessCwbNum";
            this.lbSuccessCwbNum.Size = new System.Drawing.Size(121, 19);
            // 
            // pBWareHouseFinishExportSubmit
            // 
            this.pBWareHouseFinishExportSubmit.Location = new System.Drawing.Point(7, 259);
            this.pBWareHouseFinishExportSubmit.Name = "pBWareHouseFinishExportSubmit";
            this.pBWareHouseFinishExportSubmit.Size = new System.Drawing.Size(81, 29);
            this.pBWareHouseFinishExportSubmit.Click += new System.EventHandler(this.pBWareHouseFinishExportSubmit_Click);
            // 
            // pbWarehouseExportDetail
            // 
            this.pbWarehouseExportDetail.Location = new System.Drawing.Point(0, 259);
            this.pbWarehouseExportDetail.Name = "pbWarehouseExportDetail";
            this.pbWarehouseExportDetail.Size = new System.Drawing.Size(240, 35);
            // 
            // lbTime
            // 
            this.lbTime.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(154)))), ((int)(((byte)(255)))));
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
            // lbNameAndBranch
            // 
            this.lbNameAndBranch.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(126)))), ((int)(((byte)(210)))));
            this.lbNameAndBranch.Font = new System.Drawing.Font("NSimSun", 11F, System.Drawing.FontStyle.Regular);
            this.lbNameAndBranch.ForeColor = System.Drawing.Color.White;
            this.lbNameAndBranch.Location = new System.Drawing.Point(0, 300);
            this.lbNameAndBranch.Name = "lbNameAndBranch";
            this.lbNameAndBranch.Size = new System.Drawing.Size(240, 20);
            this.lbNameAndBranch.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // lbOrderNumber
            // 
            this.lbOrderNumber.BackColor = System.Drawing.Color.White;
            this.lbOrderNumber.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
            this.lbOrderNumber.Location = new System.Drawing.Point(9, 225);
            this.lbOrderNumber.Name = "lbOrderNumber";
            this.lbOrderNumber.Size = new System.Drawing.Size(220, 26);
            // 
            // pbTruckDown
            // 
            this.pbTruckDown.Location = new System.Drawing.Point(189, 123);
            this.pbTruckDown.Name = "pbTruckDown";
            this.pbTruckDown.Size = new System.Drawing.Size(37, 25);
            this.pbTruckDown.Click += new System.EventHandler(this.pbTruckDown_Click);
            // 
            // pbDriverDown
            // 
            this.pbDriverDown.Location = new System.Drawing.Point(189, 94);
            this.pbDriverDown.Name = "pbDriverDown";
            this.pbDriverDown.Size = new System.Drawing.Size(37, 25);
            this.pbDriverDown.Click += new System.EventHandler(this.pbDriverDown_Click);
            // 
            // pbDestStationDown
            // 
            this.pbDestStationDown.Location = new System.Drawing.Point(189, 65);
            this.pbDestStationDown.Name = "pbDestStationDown";
            this.pbDestStationDown.Size = new System.Drawing.Size(37, 26);
            this.pbDestStationDown.Click += new System.EventHandler(this.pbDestStationDown_Click);
            // 
            // cbTruck
            // 
            this.cbTruck.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbTruck.Font = new System.Drawing.Font("Microsoft Sans Serif", 16F, System.Drawing.FontStyle.Bold);
            this.cbTruck.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(2)))), ((int)(((byte)(51)))), ((int)(((byte)(143)))));
            this.cbTruck.Items.Add("班车");
            this.cbTruck.Location = new System.Drawing.Point(72, 123);
            this.cbTruck.Name = "cbTruck";
            this.cbTruck.Size = new System.Drawing.Size(140, 31);
            this.cbTruck.TabIndex = 63;
            this.cbTruck.SelectedIndexChanged += new System.EventHandler(this.cbTruck_SelectedIndexChanged);
            this.cbTruck.GotFocus += new System.EventHandler(this.cbTruck_GotFocus);
            // 
            // cbDriver
            // 
            this.cbDriver.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbDriver.Font = new System.Drawing.Font("Microsoft Sans Serif", 16F, System.Drawing.FontStyle.Bold);
            this.cbDriver.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(2)))), ((int)(((byte)(51)))), ((int)(((byte)(143)))));
            this.cbDriver.Items.Add("司机");
            this.cbDriver.Location = new System.Drawing.Point(72, 94);
            this.cbDriver.Name = "cbDriver";
            this.cbDriver.Size = new System.Drawing.Size(140, 31);
            this.cbDriver.TabIndex = 62;
            this.cbDriver.SelectedIndexChanged += new System.EventHandler(this.cbDriver_SelectedIndexChanged);
            this.cbDriver.GotFocus += new System.EventHandler(this.cbDriver_GotFocus);
            // 
            // cbDestStation
            // 
            this.cbDestStation.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbDestStation.Font = new System.Drawing.Font("Microsoft Sans Serif", 16F, System.Drawing.FontStyle.Bold);
            this.cbDestStation.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(2)))), ((int)(((byte)(51)))), ((int)(((byte)(143)))));
            this.cbDestStation.Items.Add("目的站");
            this.cbDestStation.Location = new System.Drawing.Point(72, 65);
            this.cbDestStation.Name = "cbDestStation";
            this.cbDestStation.Size = new System.Drawing.Size(140, 31);
            this.cbDestStation.TabIndex = 61;
            this.cbDestStation.SelectedIndexChanged += new System.EventHandler(this.cbDestStation_SelectedIndexChanged);
            this.cbDestStation.GotFocus += new System.EventHandler(this.cbDestStation_GotFocus);
            // 
            // pbWarehouseBaleExport
            // 
            this.pbWarehouseBaleExport.Location = new System.Drawing.Point(0, 0);
            this.pbWarehouseBaleExport.Name = "pbWarehouseBaleExport";
            this.pbWarehouseBaleExport.Size = new System.Drawing.Size(240, 320);
            // 
            // pbWarehouseBaleEnterSerial
            // 
            this.pbWarehouseBaleEnterSerial.Location = new System.Drawing.Point(0, 189);
            this.pbWarehouseBaleEnterSerial.Name = "pbWarehouseBaleEnterSerial";
            this.pbWarehouseBaleEnterSerial.Size = new System.Drawing.Size(240, 28);
            this.pbWarehouseBaleEnterSerial.Visible = false;
            // 
            // tBSerialNumber
            // 
            this.tBSerialNumber.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.tBSerialNumber.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Bold);
            this.tBSerialNumber.Location = new System.Drawing.Point(9, 192);
            this.tBSerialNumber.Name = "tBSerialNumber";
            this.tBSerialNumber.Size = new System.Drawing.Size(137, 26);
            this.tBSerialNumber.TabIndex = 80;
            this.tBSerialNumber.Visible = false;
            // 
            // pBLoadOfflineData
            // 
            this.pBLoadOfflineData.Location = new System.Drawing.Point(153, 189);
            this.pBLoadOfflineData.Name = "pBLoadOfflineData";
            this.pBLoadOfflineData.Size = new System.Drawing.Size(79, 28);
            this.pBLoadOfflineData.Click += new System.EventHandler(this.pBLoadOfflineData_Click);
            // 
            // pBCheckAsyncUD
            // 
            this.pBCheckAsyncUD.Location = new System.Drawing.Point(153, 189);
            this.pBCheckAsyncUD.Name = "pBCheckAsyncUD";
            this.pBCheckAsyncUD.Size = new System.Drawing.Size(79, 28);
            this.pBCheckAsyncUD.Visible = false;
            this.pBCheckAsyncUD.Click += new System.EventHandler(this.pBCheckAsyncUD_Click);
            // 
            // WarehouseExportBaleForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(240, 320);
            this.Controls.Add(this.pBLoadOfflineData);
            this.Controls.Add(this.pBCheckAsyncUD);
            this.Controls.Add(this.tBSerialNumber);
            this.Controls.Add(this.pbWarehouseBaleEnterSerial);
            this.Controls.Add(this.pBAsync);
            this.Controls.Add(this.pBSync);
            this.Controls.Add(this.pBCaps);
            this.Controls.Add(this.tbBaleNo);
            this.Controls.Add(this.pBInputMode);
            this.Controls.Add(this.lbSuccessCwbNum);
            this.Controls.Add(this.pBWareHouseFinishExportSubmit);
            this.Controls.Add(this.pbWarehouseExportDetail);
            this.Controls.Add(this.lbTime);
            this.Controls.Add(this.pBBT);
            this.Controls.Add(this.pBWiFi);
            this.Controls.Add(this.lbNameAndBranch);
            this.Controls.Add(this.lbOrderNumber);
            this.Controls.Add(this.pbTruckDown);
            this.Controls.Add(this.pbDriverDown);
            this.Controls.Add(this.pbDestStationDown);
            this.Controls.Add(this.cbTruck);
            this.Controls.Add(this.cbDriver);
            this.Controls.Add(this.cbDestStation);
            this.Controls.Add(this.pbWarehouseBaleExport);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "WarehouseExportBaleForm";
            this.Text = "出库封包";
            this.Load += new System.EventHandler(this.WarehouseExportBaleForm_Load);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.WarehouseExportBaleForm_KeyDown);
            this.ResumeLayout(false);

        }

        private System.Windows.Forms.PictureBox pBAsync;
        private System.Windows.Forms.PictureBox pBSync;
        private System.Windows.Forms.PictureBox pBCaps;
        private System.Windows.Forms.TextBox tbBaleNo;
        private System.Windows.Forms.PictureBox pBInputMode;
        private System.Windows.Forms.Label lbSuccessCwbNum;
        private System.Windows.Forms.PictureBox pBWareHouseFinishExportSubmit;
        private System.Windows.Forms.PictureBox pbWarehouseExportDetail;
        private System.Windows.Forms.Label lbTime;
        private System.Windows.Forms.PictureBox pBBT;
        private System.Windows.Forms.PictureBox pBWiFi;
        private System.Windows.Forms.Label lbNameAndBranch;
        private System.Windows.Forms.Label lbOrderNumber;
        private System.Windows.Forms.PictureBox pbTruckDown;
        private System.Windows.Forms.PictureBox pbDriverDown;
        private System.Windows.Forms.PictureBox pbDestStationDown;
        private System.Windows.Forms.ComboBox cbTruck;
        private System.Windows.Forms.ComboBox cbDriver;
        private System.Windows.Forms.ComboBox cbDestStation;
        private System.Windows.Forms.PictureBox pbWarehouseBaleExport;
        private System.Windows.Forms.PictureBox pbWarehouseBaleEnterSerial;
        private System.Windows.Forms.TextBox tBSerialNumber;
        private System.Windows.Forms.PictureBox pBLoadOfflineData;
        private System.Windows.Forms.PictureBox pBCheckAsyncUD;
    }
}
