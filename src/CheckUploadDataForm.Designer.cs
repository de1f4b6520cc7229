namespace CALMEVIA
{
    partial class CheckUploadDataForm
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
            this.cbUploadDataState = new System.Windows.Forms.ComboBox();
            this.lBCheckUploadDataTitle = new System.Windows.Forms.Label();
            this.lbReturnCode3 = new System.Windows.Forms.Label();
            this.lbReturnCode2 = new System.Windows.Forms.Label();
            this.lbReturnCode1 = new System.Windows.Forms.Label();
            this.lbOrder3 = new System.Windows.Forms.Label();
            this.lbOrder2 = new System.Windows.Forms.Label();
            this.lbOrder1 = new System.Windows.Forms.Label();
            this.lbAllOrderNumber = new System.Windows.Forms.Label();
            this.lbPageNumber = new System.Windows.Forms.Label();
            this.btnPageU = new System.Windows.Forms.Button();
            this.btnPageD = new System.Windows.Forms.Button();
            this.bState1 = new System.Windows.Forms.Button();
            this.bState2 = new System.Windows.Forms.Button();
            this.bState3 = new System.Windows.Forms.Button();
            this.tbTime1 = new System.Windows.Forms.TextBox();
            this.tbTime2 = new System.Windows.Forms.TextBox();
            this.tbTime3 = new System.Windows.Forms.TextBox();
            this.lBCheckAsyncDataTitle = new System.Windows.Forms.Label();
            this.tBSearchOrder = new System.Windows.Forms.TextBox();
            this.pBAllOrder = new System.Windows.Forms.PictureBox();
            this.pBSearchOrder = new System.Windows.Forms.PictureBox();
            this.pbUploadDataDown = new System.Windows.Forms.PictureBox();
            this.pBCheckUploadDataForm = new System.Windows.Forms.PictureBox();
            this.SuspendLayout();
            // 
            // cbUploadDataState
            // 
            this.cbUploadDataState.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
            this.cbUploadDataState.ForeColor = System.Drawing.Color.FromArgb(2, 51, 143);
            this.cbUploadDataState.Items.Add("全部扫描记录");
            this.cbUploadDataState.Items.Add("成功");
            this.cbUploadDataState.Items.Add("失败");
            this.cbUploadDataState.Items.Add("未上传");
            this.cbUploadDataState.Location = new System.Drawing.Point(79, 34);
            this.cbUploadDataState.Name = "cbUploadDataState";
            this.cbUploadDataState.Size = new System.Drawing.Size(153, 26);
            this.cbUploadDataState.TabIndex = 11;
            this.cbUploadDataState.SelectedIndexChanged += new System.EventHandler(this.cbUploadDataState_SelectedIndexChanged);
            this.cbUploadDataState.GotFocus += new System.EventHandler(this.cbUploadDataState_GotFocus);
            // 
            // lBCheckUploadDataTitle
            // 
            this.lBCheckUploadDataTitle.BackColor = System.Drawing.Color.FromArgb(0, 153, 255);
            this.lBCheckUploadDataTitle.Font = new System.Drawing.Font("NSimSun", 10F, System.Drawing.FontStyle.Bold);
            this.lBCheckUploadDataTitle.ForeColor = System.Drawing.Color.White;
            this.lBCheckUploadDataTitle.Location = new System.Drawing.Point(61, 6);
            this.lBCheckUploadDataTitle.Name = "lBCheckUploadDataTitle";
            this.lBCheckUploadDataTitle.Size = new System.Drawing.Size(179, 18);
            this.lBCheckUploadDataTitle.Text = "    查看上传数据";
            // 
            // lbReturnCode3
            // 
            this.lbReturnCode3.BackColor = System.Drawing.Color.White;
            this.lbReturnCode3.Location = new System.Drawing.Point(0, 245);
            this.lbReturnCode3.Name = "lbReturnCode3";
            this.lbReturnCode3.Size = new System.Drawing.Size(240, 20);
            // 
            // lbReturnCode2
            // 
            this.lbReturnCode2.BackColor = System.Drawing.Color.White;
            this.lbReturnCode2.Location = new System.Drawing.Point(0, 195);
            this.lbReturnCode2.Name = "lbReturnCode2";
            this.lbReturnCode2.Size = new System.Drawing.Size(240, 20);
            // 
            // lbReturnCode1
            // 
            this.lbReturnCode1.BackColor = System.Drawing.Color.White;
            this.lbReturnCode1.Location = new System.Drawing.Point(0, 145);
            this.lbReturnCode1.Name = "lbReturnCode1";
            this.lbReturnCode1.Size = new System.Drawing.Size(240, 20);
            // 
            // lbOrder3
            // 
            this.lbOrder3.BackColor = System.Drawing.Color.White;
            this.lbOrder3.Location = new System.Drawing.Point(0, 220);
            this.lbOrder3.Name = "lbOrder3";
            this.lbOrder3.Size = new System.Drawing.Size(120, 20);
            // 
            // lbOrder2
            // 
            this.lbOrder2.BackColor = System.Drawing.Color.White;
            this.lbOrder2.Location = new System.Drawing.Point(0, 170);
            this.lbOrder2.Name = "lbOrder2";
            this.lbOrder2.Size = new System.Drawing.Size(120, 20);
            // 
            // lbOrder1
            // 
            this.lbOrder1.BackColor = System.Drawing.Color.White;
            this.lbOrder1.Location = new System.Drawing.Point(0, 120);
            this.lbOrder1.Name = "lbOrder1";
            this.lbOrder1.Size = new System.Drawing.Size(120, 20);
            // 
            // lbAllOrderNumber
            // 
            this.lbAllOrderNumber.BackColor = System.Drawing.Color.FromArgb(235, 244, 251);
            this.lbAllOrderNumber.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
            this.lbAllOrderNumber.Location = new System.Drawing.Point(0, 269);
            this.lbAllOrderNumber.Name = "lbAllOrderNumber";
            this.lbAllOrderNumber.Size = new System.Drawing.Size(240, 25);
            this.lbAllOrderNumber.Text = "合计:";
            // 
            // lbPageNumber
            // 
            this.lbPageNumber.BackColor = System.Drawing.Color.FromArgb(0, 126, 210);
            this.lbPageNumber.Font = new System.Drawing.Font("NSimSun", 11F, System.Drawing.FontStyle.Regular);
            this.lbPageNumber.ForeColor = System.Drawing.Color.White;
            this.lbPageNumber.Location = new System.Drawing.Point(80, 300);
            this.lbPageNumber.Name = "lbPageNumber";
            this.lbPageNumber.Size = new System.Drawing.Size(80, 20);
            this.lbPageNumber.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // btnPageU
            // 
            this.btnPageU.BackColor = System.Drawing.Color.FromArgb(0, 126, 210);
            this.btnPageU.Enabled = false;
            this.btnPageU.Location = new System.Drawing.Point(0, 294);
            this.btnPageU.Name = "btnPageU";
            this.btnPageU.Size = new System.Drawing.Size(80, 26);
            this.btnPageU.TabIndex = 75;
            this.btnPageU.Text = "上一页";
            this.btnPageU.Click += new System.EventHandler(this.btnPageU_Click);
            // 
            // btnPageD
            // 
            this.btnPageD.BackColor = System.Drawing.Color.FromArgb(0, 126, 210);
            this.btnPageD.Enabled = false;
            this.btnPageD.Location = new System.Drawing.Point(160, 294);
            this.btnPageD.Name = "btnPageD";
            this.btnPageD.Size = new System.Drawing.Size(80, 26);
            this.btnPageD.TabIndex = 76;
            this.btnPageD.Text = "下一页";
            this.btnPageD.Click += new System.EventHandler(this.btnPageD_Click);
            // 
            // bState1
            // 
            this.bState1.BackColor = System.Drawing.Color.White;
            this.bState1.Location = new System.Drawing.Point(120, 117);
            this.bState1.Name = "bState1";
            this.bState1.Size = new System.Drawing.Size(120, 25);
            this.bState1.TabIndex = 103;
            this.bState1.Click += new System.EventHandler(this.bState1_Click);
            // 
            // bState2
            // 
            this.bState2.BackColor = System.Drawing.Color.White;
            this.bState2.Location = new System.Drawing.Point(120, 167);
            this.bState2.Name = "bState2";
            this.bState2.Size = new System.Drawing.Size(120, 25);
            this.bState2.TabIndex = 104;
            this.bState2.Click += new System.EventHandler(this.bState2_Click);
            // 
            // bState3
            // 
            this.bState3.BackColor = System.Drawing.Color.White;
            this.bState3.Location = new System.Drawing.Point(120, 217);
            this.bState3.Name = "bState3";
            this.bState3.Size = new System.Drawing.Size(120, 25);
            this.bState3.TabIndex = 105;
            this.bState3.Click += new System.EventHandler(this.bState3_Click);
            // 
            // tbTime1
            // 
            this.tbTime1.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.tbTime1.Location = new System.Drawing.Point(0, 120);
            this.tbTime1.Name = "tbTime1";
            this.tbTime1.Size = new System.Drawing.Size(35, 23);
            this.tbTime1.TabIndex = 129;
            this.tbTime1.Visible = false;
            // 
            // tbTime2
            // 
            this.tbTime2.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.tbTime2.Location = new System.Drawing.Point(0, 170);
            this.tbTime2.Name = "tbTime2";
            this.tbTime2.Size = new System.Drawing.Size(35, 23);
            this.tbTime2.TabIndex = 130;
            this.tbTime2.Visible = false;
            // 
            // tbTime3
            // 
            this.tbTime3.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.tbTime3.Location = new System.Drawing.Point(0, 220);
            this.tbTime3.Name = "tbTime3";
            this.tbTime3.Size = new System.Drawing.Size(35, 23);
            this.tbTime3.TabIndex = 131;
            this.tbTime3.Visible = false;
            // 
            // lBCheckAsyncDataTitle
            // 
            this.lBCheckAsyncDataTitle.BackColor = System.Drawing.Color.FromArgb(0, 153, 255);
            this.lBCheckAsyncDataTitle.Font = new System.Drawing.Font("NSimSun", 10F, System.Drawing.FontStyle.Bold);
            this.lBCheckAsyncDataTitle.ForeColor = System.Drawing.Color.White;
            this.lBCheckAsyncDataTitle.Location = new System.Drawing.Point(61, 6);
            this.lBCheckAsyncDataTitle.Name = "lBCheckAsyncDataTitle";
            this.lBCheckAsyncDataTitle.Size = new System.Drawing.Size(179, 18);
            this.lBCheckAsyncDataTitle.Text = "查看异步数据";
            // 
            // tBSearchOrder
            // 
            this.tBSearchOrder.Location = new System.Drawing.Point(10, 65);
            this.tBSearchOrder.Name = "tBSearchOrder";
            this.tBSearchOrder.Size = new System.Drawing.Size(110, 23);
            this.tBSearchOrder.TabIndex = 155;
            // 
            // pBAllOrder
            // 
            this.pBAllOrder.Location = new System.Drawing.Point(182, 65);
            this.pBAllOrder.Name = "pBAllOrder";
            this.pBAllOrder.Size = new System.Drawing.Size(48, 23);
            this.pBAllOrder.Visible = false;
            this.pBAllOrder.Click += new System.EventHandler(this.pBAllOrder_Click);
            // 
            // pBSearchOrder
            // 
            this.pBSearchOrder.Location = new System.Drawing.Point(126, 65);
            this.pBSearchOrder.Name = "pBSearchOrder";
            this.pBSearchOrder.Size = new System.Drawing.Size(48, 23);
            this.pBSearchOrder.Visible = false;
            this.pBSearchOrder.Click += new System.EventHandler(this.pBSearchOrder_Click);
            // 
            // pbUploadDataDown
            // 
            this.pbUploadDataDown.Location = new System.Drawing.Point(193, 34);
            this.pbUploadDataDown.Name = "pbUploadDataDown";
            this.pbUploadDataDown.Size = new System.Drawing.Size(37, 26);
            this.pbUploadDataDown.Click += new System.EventHandler(this.pbUploadDataDown_Click);
            // 
            // pBCheckUploadDataForm
            // 
            this.pBCheckUploadDataForm.BackColor = System.Drawing.Color.Transparent;
            this.pBCheckUploadDataForm.Location = new System.Drawing.Point(0, 0);
            this.pBCheckUploadDataForm.Name = "pBCheckUploadDataForm";
            this.pBCheckUploadDataForm.Size = new System.Drawing.Size(240, 320);
            // 
            // CheckUploadDataForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(240, 320);
            this.Controls.Add(this.pBAllOrder);
            this.Controls.Add(this.pBSearchOrder);
            this.Controls.Add(this.tBSearchOrder);
            this.Controls.Add(this.lBCheckAsyncDataTitle);
            this.Controls.Add(this.tbTime3);
            this.Controls.Add(this.tbTime2);
            this.Controls.Add(this.tbTime1);
            this.Controls.Add(this.bState3);
            this.Controls.Add(this.bState2);
            this.Controls.Add(this.bState1);
            this.Controls.Add(this.btnPageD);
            this.Controls.Add(this.btnPageU);
            this.Controls.Add(this.lbPageNumber);
            this.Controls.Add(this.lbAllOrderNumber);
            this.Controls.Add(this.lbReturnCode3);
            this.Controls.Add(this.lbReturnCode2);
            this.Controls.Add(this.lbReturnCode1);
            this.Controls.Add(this.lbOrder3);
            this.Controls.Add(this.lbOrder2);
            this.Controls.Add(this.lbOrder1);
            this.Controls.Add(this.pbUploadDataDown);
            this.Controls.Add(this.cbUploadDataState);
            this.Controls.Add(this.lBCheckUploadDataTitle);
            this.Controls.Add(this.pBCheckUploadDataForm);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "CheckUploadDataForm";
            this.Text = "查看上传数据";
            this.Load += new System.EventHandler(this.CheckUploadDataForm_Load);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.CheckUploadDataForm_KeyDown);
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.MainMenu mainMenu1;
        private System.Windows.Forms.PictureBox pBCheckUploadDataForm;
        private System.Windows.Forms.PictureBox pbUploadDataDown;
        private System.Windows.Forms.ComboBox cbUploadDataState;
        private System.Windows.Forms.Label lBCheckUploadDataTitle;
        private System.Windows.Forms.Label lbReturnCode3;
        private System.Windows.Forms.Label lbReturnCode2;
        private System.Windows.Forms.Label lbReturnCode1;
        private System.Windows.Forms.Label lbOrder3;
        private System.Windows.Forms.Label lbOrder2;
        private System.Windows.Forms.Label lbOrder1;
        private System.Windows.Forms.Label lbAllOrderNumber;
        private System.Windows.Forms.Label lbPageNumber;
        private System.Windows.Forms.Button btnPageU;
        private System.Windows.Forms.Button btnPageD;
        private System.Windows.Forms.Button bState1;
        private System.Windows.Forms.Button bState2;
        private System.Windows.Forms.Button bState3;
        private System.Windows.Forms.TextBox tbTime1;
        private System.Windows.Forms.TextBox tbTime2;
        private System.Windows.Forms.TextBox tbTime3;
        private System.Windows.Forms.Label lBCheckAsyncDataTitle;
        private System.Windows.Forms.TextBox tBSearchOrder;
        private System.Windows.Forms.PictureBox pBSearchOrder;
        private System.Windows.Forms.PictureBox pBAllOrder;
    }
}
