namespace CALMEVIA
{
    partial class SelectAndSubmitForm
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.MainMenu mainMenu1;
        private System.Windows.Forms.PictureBox pbSelectAndSubmit;
        private System.Windows.Forms.PictureBox pbInfoCancel;
        private System.Windows.Forms.PictureBox pbInfoOK;
        private System.Windows.Forms.Label lbErrorInfo;
        private System.Windows.Forms.ComboBox cbCustomer;
        private System.Windows.Forms.PictureBox pbCustomerDown;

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
            this.lbErrorInfo = new System.Windows.Forms.Label();
            this.cbCustomer = new System.Windows.Forms.ComboBox();
            this.pbCustomerDown = new System.Windows.Forms.PictureBox();
            this.pbInfoCancel = new System.Windows.Forms.PictureBox();
            this.pbInfoOK = new System.Windows.Forms.PictureBox();
            this.pbSelectAndSubmit = new System.Windows.Forms.PictureBox();
            this.SuspendLayout();
            // 
            // lbErrorInfo
            // 
            this.lbErrorInfo.BackColor = System.Drawing.Color.White;
            this.lbErrorInfo.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Bold);
            this.lbErrorInfo.ForeColor = System.Drawing.Color.Red;
            this.lbErrorInfo.Location = new System.Drawing.Point(0, 28);
            this.lbErrorInfo.Name = "lbErrorInfo";
            this.lbErrorInfo.Size = new System.Drawing.Size(199, 41);
            this.lbErrorInfo.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // cbCustomer
            // 
            this.cbCustomer.Font = new System.Drawing.Font("Microsoft Sans Serif", 14F, System.Drawing.FontStyle.Bold);
            this.cbCustomer.ForeColor = System.Drawing.Color.FromArgb(2, 51, 143);
            this.cbCustomer.Items.Add("供应商");
            this.cbCustomer.Location = new System.Drawing.Point(24, 72);
            this.cbCustomer.Name = "cbCustomer";
            this.cbCustomer.Size = new System.Drawing.Size(151, 28);
            this.cbCustomer.TabIndex = 7;
            this.cbCustomer.GotFocus += new System.EventHandler(this.cbCustomer_GotFocus);
            // 
            // pbCustomerDown
            // 
            this.pbCustomerDown.Location = new System.Drawing.Point(152, 72);
            this.pbCustomerDown.Name = "pbCustomerDown";
            this.pbCustomerDown.Size = new System.Drawing.Size(23, 25);
            this.pbCustomerDown.Click += new System.EventHandler(this.pbCustomerDown_Click);
            // 
            // pbInfoCancel
            // 
            this.pbInfoCancel.Location = new System.Drawing.Point(110, 106);
            this.pbInfoCancel.Name = "pbInfoCancel";
            this.pbInfoCancel.Size = new System.Drawing.Size(65, 30);
            this.pbInfoCancel.Click += new System.EventHandler(this.pbInfoCancel_Click);
            // 
            // pbInfoOK
            // 
            this.pbInfoOK.Location = new System.Drawing.Point(24, 106);
            this.pbInfoOK.Name = "pbInfoOK";
            this.pbInfoOK.Size = new System.Drawing.Size(65, 30);
            this.pbInfoOK.Click += new System.EventHandler(this.pbInfoOK_Click);
            // 
            // pbSelectAndSubmit
            // 
            this.pbSelectAndSubmit.Location = new System.Drawing.Point(0, 0);
            this.pbSelectAndSubmit.Name = "pbSelectAndSubmit";
            this.pbSelectAndSubmit.Size = new System.Drawing.Size(199, 142);
            // 
            // SelectAndSubmitForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(197, 117);
            this.Controls.Add(this.pbCustomerDown);
            this.Controls.Add(this.cbCustomer);
            this.Controls.Add(this.pbInfoCancel);
            this.Controls.Add(this.pbInfoOK);
            this.Controls.Add(this.lbErrorInfo);
            this.Controls.Add(this.pbSelectAndSubmit);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SelectAndSubmitForm";
            this.Text = "SelectAndSubmitForm";
            this.Load += new System.EventHandler(this.SelectAndSubmitForm_Load);
            this.Closing += new System.ComponentModel.CancelEventHandler(this.SelectAndSubmitForm_Closing);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.SelectAndSubmitForm_KeyDown);
            this.ResumeLayout(false);
        }
    }
}
