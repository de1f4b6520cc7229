namespace CALMEVIA
{
    partial class BackToCustomerExportSubmit
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.MainMenu mainMenu1;
        private System.Windows.Forms.PictureBox pBBackToCustomerExport;
        private System.Windows.Forms.Label lbTime;
        private System.Windows.Forms.PictureBox pBBT;
        private System.Windows.Forms.PictureBox pBWiFi;
        private System.Windows.Forms.Label lbNameAndBranch;
        private System.Windows.Forms.Label lbOrderNumber;
        private System.Windows.Forms.TextBox tBSerialNumber;
        private System.Windows.Forms.PictureBox pbCustomerDown;
        private System.Windows.Forms.ComboBox cbCustomer;
        private System.Windows.Forms.PictureBox pBInputMode;
        private System.Windows.Forms.PictureBox pBCaps;
        private System.Windows.Forms.PictureBox pBAsync;
        private System.Windows.Forms.PictureBox pBSync;
        private System.Windows.Forms.PictureBox pBCheckAsyncUD;
        private System.Windows.Forms.PictureBox pBLoadOfflineData;

        private void InitializeComponent()
        {
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.lbTime = new System.Windows.Forms.Label();
            this.lbNameAndBranch = new System.Windows.Forms.Label();
            this.lbOrderNumber = new System.Windows.Forms.Label();
            this.tBSerialNumber = new System.Windows.Forms.TextBox();
            this.cbCustomer = new System.Windows.Forms.ComboBox();
            this.pbCustomerDown = new System.Windows.Forms.PictureBox();
            this.pBBT = new System.Windows.Forms.PictureBox();
            this.pBWiFi = new System.Windows.Forms.PictureBox();
            this.pBBackToCustomerExport = new System.Windows.Forms.PictureBox();
            this.pBInputMode = new System.Windows.Forms.PictureBox();
            this.pBCaps = new System.Windows.Forms.PictureBox();
            this.pBAsync = new System.Windows.Forms.PictureBox();
            this.pBSync = new System.Windows.Forms.PictureBox();
            this.pBCheckAsyncUD = new System.Windows.Forms.PictureBox();
            this.pBLoadOfflineData = new System.Windows.Forms.PictureBox();
            this.SuspendLayout();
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
            // lbOrderNumber
            // 
            this.lbOrderNumber.BackColor = System.Drawing.Color.White;
            this.lbOrderNumber.Font = new System.Drawing.Font("NSimSun", 10F, System.Drawing.FontStyle.Regular);
            this.lbOrderNumber.Location = new System.Drawing.Point(14, 145);
            this.lbOrderNumber.Name = "lbOrderNumber";
            this.lbOrderNumber.Size = new System.Drawing.Size(212, 50);
            // 
            // tBSerialNumber
            // 
            this.tBSerialNumber.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.tBSerialNumber.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Bold);
            this.tBSerialNumber.Location = new System.Drawing.Point(14, 108);
            this.tBSerialNumber.Name = "tBSerialNumber";
            this.tBSerialNumber.Size = new System.Drawing.Size(129, 26);
            this.tBSerialNumber.TabIndex = 46;
            // 
            // cbCustomer
            // 
            this.cbCustomer.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbCustomer.Font = new System.Drawing.Font("Microsoft Sans Serif", 16F, System.Drawing.FontStyle.Bold);
            this.cbCustomer.ForeColor = System.Drawing.Color.FromArgb(2, 51, 143);
            this.cbCustomer.Items.Add("退货供应商");
            this.cbCustomer.Location = new System.Drawing.Point(76, 68);
            this.cbCustomer.Name = "cbCustomer";
            this.cbCustomer.Size = new System.Drawing.Size(150, 31);
            this.cbCustomer.TabIndex = 48;
            this.cbCustomer.SelectedIndexChanged += new System.EventHandler(this.cbCustomer_SelectedIndexChanged);
            this.cbCustomer.GotFocus += new System.EventHandler(this.cbCustomer_GotFocus);
            // 
            // pbCustomerDown
            // 
            this.pbCustomerDown.Location = new System.Drawing.Point(191, 68);
            this.pbCustomerDown.Name = "pbCustomerDown";
            this.pbCustomerDown.Size = new System.Drawing.Size(37, 26);
            this.pbCustomerDown.Click += new System.EventHandler(this.pbCustomerDown_Click);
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
            // pBBackToCustomerExport
            // 
            this.pBBackToCustomerExport.Location = new System.Drawing.Point(0, 0);
            this.pBBackToCustomerExport.Name = "pBBackToCustomerExport";
            this.pBBackToCustomerExport.Size = new System.Drawing.Size(240, 320);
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
            // BackToCustomerExportSubmit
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
            this.Controls.Add(this.pbCustomerDown);
            this.Controls.Add(this.cbCustomer);
            this.Controls.Add(this.lbTime);
            this.Controls.Add(this.pBBT);
            this.Controls.Add(this.pBWiFi);
            this.Controls.Add(this.lbNameAndBranch);
            this.Controls.Add(this.lbOrderNumber);
            this.Controls.Add(this.tBSerialNumber);
            this.Controls.Add(this.pBBackToCustomerExport);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "BackToCustomerExportSubmit";
            this.Text = "退供应商出库";
            this.Load += new System.EventHandler(this.BackToCustomerExportSubmit_Load);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.BackToCustomerExportSubmit_KeyDown);
            this.ResumeLayout(false);
        }
    }
}
