/*
 * Offline scanning screen: the user picks an operation type and scans serial numbers, and each
 * Enter keypress passes an operation code, a batch label and the scanned text to
 * Win32Api.SaveOffLineOperateTypeAndSerialNumber. The batch label defaults to the current local
 * time and is reset whenever the type changes. The two bag-number types show an extra bag field,
 * and focus is steered back to it while it is empty. Load starts a background thread that waits on
 * Win32Api.mQuitEvent and closes the form on the UI thread once the event is signalled. Escape
 * closes the form directly, and F11 or F12 toggles the soft input panel.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Threading;

namespace CALMEVIA
{
    public class OffLineOperateForm : System.Windows.Forms.Form
    {
        #region 窗体设计器生成的代码

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.MainMenu mainMenu1;
        private System.Windows.Forms.PictureBox pBOffLineOperate;
        private System.Windows.Forms.TextBox tBSerialNumbers;
        private System.Windows.Forms.PictureBox pbOperateTypeDown;
        private System.Windows.Forms.ComboBox cbOperateType;
        private System.Windows.Forms.TextBox tBBatchNumber;
        private System.Windows.Forms.PictureBox pbEnterBatchNo;
        private System.Windows.Forms.TextBox tBBatchNumbers;

        public OffLineOperateForm()
        {
            InitializeComponent();
        }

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
            this.tBSerialNumbers = new System.Windows.Forms.TextBox();
            this.cbOperateType = new System.Windows.Forms.ComboBox();
            this.tBBatchNumber = new System.Windows.Forms.TextBox();
            this.tBBatchNumbers = new System.Windows.Forms.TextBox();
            this.pbEnterBatchNo = new System.Windows.Forms.PictureBox();
            this.pbOperateTypeDown = new System.Windows.Forms.PictureBox();
            this.pBOffLineOperate = new System.Windows.Forms.PictureBox();
            this.SuspendLayout();
            // 
            // tBSerialNumbers
            // 
            this.tBSerialNumbers.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.tBSerialNumbers.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Bold);
            this.tBSerialNumbers.ForeColor = System.Drawing.Color.Red;
            this.tBSerialNumbers.Location = new System.Drawing.Point(14, 155);
            this.tBSerialNumbers.Name = "tBSerialNumbers";
            this.tBSerialNumbers.Size = new System.Drawing.Size(213, 29);
            this.tBSerialNumbers.TabIndex = 1;
            this.tBSerialNumbers.GotFocus += new System.EventHandler(this.tBSerialNumbers_GotFocus);
            // 
            // cbOperateType
            // 
            this.cbOperateType.Font = new System.Drawing.Font("Microsoft Sans Serif", 16F, System.Drawing.FontStyle.Bold);
            this.cbOperateType.ForeColor = System.Drawing.Color.FromArgb(2, 51, 143);
            this.cbOperateType.Items.Add("请选择操作类型");
            this.cbOperateType.Items.Add("提货扫描");
            this.cbOperateType.Items.Add("库房入库");
            this.cbOperateType.Items.Add("库房出库");
            this.cbOperateType.Items.Add("理货扫描");
            this.cbOperateType.Items.Add("分站到货");
            this.cbOperateType.Items.Add("领货扫描");
            this.cbOperateType.Items.Add("退货出站");
            this.cbOperateType.Items.Add("中转出站");
            this.cbOperateType.Items.Add("退货入库");
            this.cbOperateType.Items.Add("退货再投");
            this.cbOperateType.Items.Add("中转入库");
            this.cbOperateType.Items.Add("中转出库");
            this.cbOperateType.Items.Add("退供应商出库");
            this.cbOperateType.Items.Add("供应商拒收返库");
            this.cbOperateType.Items.Add("库对库出库");
            this.cbOperateType.Items.Add("退货站出站");
            this.cbOperateType.Items.Add("库房出库(包号)");
            this.cbOperateType.Items.Add("分站到货(包号)");
            this.cbOperateType.Location = new System.Drawing.Point(12, 40);
            this.cbOperateType.Name = "cbOperateType";
            this.cbOperateType.Size = new System.Drawing.Size(215, 31);
            this.cbOperateType.TabIndex = 45;
            this.cbOperateType.SelectedIndexChanged += new System.EventHandler(this.cbOperateType_SelectedIndexChanged);
            this.cbOperateType.GotFocus += new System.EventHandler(this.cbOperateType_GotFocus);
            // 
            // tBBatchNumber
            // 
            this.tBBatchNumber.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.tBBatchNumber.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Bold);
            this.tBBatchNumber.ForeColor = System.Drawing.Color.Black;
            this.tBBatchNumber.Location = new System.Drawing.Point(14, 251);
            this.tBBatchNumber.Name = "tBBatchNumber";
            this.tBBatchNumber.Size = new System.Drawing.Size(213, 29);
            this.tBBatchNumber.TabIndex = 47;
            // 
            // tBBatchNumbers
            // 
            this.tBBatchNumbers.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.tBBatchNumbers.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Bold);
            this.tBBatchNumbers.ForeColor = System.Drawing.Color.Red;
            this.tBBatchNumbers.Location = new System.Drawing.Point(14, 103);
            this.tBBatchNumbers.Name = "tBBatchNumbers";
            this.tBBatchNumbers.Size = new System.Drawing.Size(213, 29);
            this.tBBatchNumbers.TabIndex = 52;
            this.tBBatchNumbers.Visible = false;
            this.tBBatchNumbers.TextChanged += new System.EventHandler(this.tBBatchNumbers_TextChanged);
            // 
            // pbEnterBatchNo
            // 
            this.pbEnterBatchNo.Location = new System.Drawing.Point(0, 75);
            this.pbEnterBatchNo.Name = "pbEnterBatchNo";
            this.pbEnterBatchNo.Size = new System.Drawing.Size(240, 52);
            this.pbEnterBatchNo.Visible = false;
            // 
            // pbOperateTypeDown
            // 
            this.pbOperateTypeDown.Location = new System.Drawing.Point(192, 40);
            this.pbOperateTypeDown.Name = "pbOperateTypeDown";
            this.pbOperateTypeDown.Size = new System.Drawing.Size(37, 26);
            this.pbOperateTypeDown.Click += new System.EventHandler(this.pbOperateTypeDown_Click);
            // 
            // pBOffLineOperate
            // 
            this.pBOffLineOperate.Location = new System.Drawing.Point(0, 0);
            this.pBOffLineOperate.Name = "pBOffLineOperate";
            this.pBOffLineOperate.Size = new System.Drawing.Size(240, 320);
            // 
            // OffLineOperateForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(240, 320);
            this.Controls.Add(this.tBBatchNumbers);
            this.Controls.Add(this.pbEnterBatchNo);
            this.Controls.Add(this.tBBatchNumber);
            this.Controls.Add(this.pbOperateTypeDown);
            this.Controls.Add(this.cbOperateType);
            this.Controls.Add(this.tBSerialNumbers);
            this.Controls.Add(this.pBOffLineOperate);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "OffLineOperateForm";
            this.Text = "脱机操作";
            this.Load += new System.EventHandler(this.OffLineOperateForm_Load);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.OffLineOperateForm_KeyDown);
            this.ResumeLayout(false);
        }

        #endregion

        /// <summary>
        /// Quit-watcher thread created in Load; the Escape handler aborts it before closing the
        /// form itself.
        /// </summary>
        Thread thTRDQuit;
        private void OffLineOperateForm_Load(object sender, System.EventArgs e)
        {
            pbOperateTypeDown.Image = Properties.Resources.calmevia_import_down;
            pBOffLineOperate.Image = Properties.Resources.calmevia_bg_off_line_operate;
            pbEnterBatchNo.Image = Properties.Resources.calmevia_bg_off_line_operate_enter_batch_no;
            // Index 0 is the prompt entry, and Enter refuses to save while it is selected;
            // changing the index here also runs cbOperateType_SelectedIndexChanged, which stamps
            // the batch field with the current time.
            this.cbOperateType.SelectedIndex = 0;
            thTRDQuit = new Thread(new ThreadStart(QuitThread));
            // As a background thread it does not keep the process alive while it is still blocked
            // on the event.
            thTRDQuit.IsBackground = true;
            thTRDQuit.Start();
        }


        private void QuitThread()
        {
            // Blocks for as long as Win32Api.mQuitEvent stays unsignalled; nothing else in this
            // form ends the wait.
            Win32Api.mQuitEvent.WaitOne();
            this.safeQuit();
        }
        private void safeQuit()
        {
            // Called from the quit thread, so InvokeRequired is true and Close is marshalled onto
            // the UI thread that owns the form; the else branch covers a call made on the UI
            // thread.
            if (this.InvokeRequired == true)
            {
                this.Invoke(new _SafeQuitCall(() =>
                {
                    this.Close();
                }));
            }
            else
            {
                this.Close();
            }
        }

        private delegate void _SafeQuitCall();

        private void OffLineOperateForm_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            string   OperateType = "";
            switch(e.KeyCode) 
            {
                case System.Windows.Forms.Keys.Enter:
                {
                    
                    // Index 0 is the prompt text, not a real operation, so nothing is saved until
                    // a type is chosen.
                    if (cbOperateType.SelectedIndex == 0)
                    {
                        MessageErrorInfoForm m_MessageErrorInfoForm = new MessageErrorInfoForm(
                            "请选择操作类型",
                            "",
                            "确定",
                            "");
                        m_MessageErrorInfoForm.Location = new System.Drawing.Point(20, 89);
                        m_MessageErrorInfoForm.ShowDialog();
                        break;
                    }
                    // An empty batch label falls back to the current local time string, so every
                    // saved record carries a label.
                    if (tBBatchNumber.Text == "")
                    {
                        tBBatchNumber.Text = System.DateTime.Now.ToLocalTime().ToString();
                    }
                    // The bag-number types need both a bag number and a serial; every other type
                    // needs only a serial.
                    if (cbOperateType.Items[cbOperateType.SelectedIndex].ToString() == "库房出库(包号)" || cbOperateType.Items[cbOperateType.SelectedIndex].ToString() == "分站到货(包号)")
                    {

                        //如果出库包号栏为空
                        if (this.tBBatchNumbers.Text == "")
                        {
                            // Without a bag number the scanned serial is dropped and focus returns
                            // to the bag field.
                            this.tBBatchNumbers.Focus();
                            this.tBSerialNumbers.Text = "";
                        }
                       
                        else
                        {
                            // The -1 default survives a failed parse, so text that is not a number
                            // gets past the zero check below; only a literal 0 is rejected here.
                            int iBagnum = -1;
                            try
                            {
                                iBagnum = int.Parse(this.tBBatchNumbers.Text);
                            }
                            catch (System.Exception err)
                            {
                                err.ToString();
                            }
                            //包号不允许为0
                            if (iBagnum == 0)
                            {
                                MessageErrorInfoForm m_MessageErrorInfoForm99 = new MessageErrorInfoForm(
                               "包号不能为0",
                               "",
                               "确定",
                               "");
                                m_MessageErrorInfoForm99.Location = new System.Drawing.Point(20, 89);
                                m_MessageErrorInfoForm99.ShowDialog();
                                return;
                            }

                            //如果出库执行的字段栏不为空
                            if (this.tBSerialNumbers.Text != "")
                            {
                                // Only the two bag-number items reach this switch, giving P3B or
                                // P5B.
                                switch (cbOperateType.Items[cbOperateType.SelectedIndex].ToString())
                                {
                                    case "库房出库(包号)":
                                        OperateType = "P3B";
                                        break;
                                    case "分站到货(包号)":
                                        OperateType = "P5B";
                                        break;
                                }
                                // The serial and bag number are joined with a pipe, e.g. serial
                                // "A123" and bag "5" are saved as "A123|5".
                                Win32Api.SaveOffLineOperateTypeAndSerialNumber(OperateType, this.tBBatchNumber.Text, this.tBSerialNumbers.Text + "|" + this.tBBatchNumbers.Text);
                                // Clearing only the serial keeps the bag number and batch label,
                                // so several serials can be scanned into the same bag in a row.
                                this.tBSerialNumbers.Text = "";
                            }
                            else
                            {
                                // A bag number without a serial just moves focus to the serial
                                // field for the next scan.
                                this.tBSerialNumbers.Focus();
                            }
                        }
                    }
                    else
                    {
                        // Enter with an empty serial field saves nothing and leaves focus where it
                        // is.
                        if (this.tBSerialNumbers.Text != "")
                        {
                            // Maps the displayed item text to the operation code passed to the
                            // save call, e.g. 库房出库 gives P03 and 退货站出站 gives P21.
                            switch (cbOperateType.Items[cbOperateType.SelectedIndex].ToString())
                            {
                                case "提货扫描":
                                    OperateType = "P01";
                                    break;
                                case "库房入库":
                                    OperateType = "P02";
                                    break;
                                case "库房出库":
                                    OperateType = "P03";
                                    break;
                                case "理货扫描":
                                    OperateType = "P04";
                                    break;
                                case "分站到货":
                                    OperateType = "P05";
                                    break;
                                case "领货扫描":
                                    OperateType = "P06";
                                    break;
                                case "小件员反馈":
                                    OperateType = "P07";
                                    break;
                                case "退货出站":
                                    OperateType = "P09";
                                    break;
                                case "中转出站":
                                    OperateType = "P10";
                                    break;
                                case "退货入库":
                                    OperateType = "P11";
                                    break;
                                case "退货再投":
                                    OperateType = "P12";
                                    break;
                                case "中转入库":
                                    OperateType = "P13";
                                    break;
                                case "中转出库":
                                    OperateType = "P14";
                                    break;
                                case "库存盘点":
                                    OperateType = "P15";
                                    break;
                                case "订单查询":
                                    OperateType = "P16";
                                    break;
                                case "退供应商出库":
                                    OperateType = "P18";
                                    break;
                                case "供应商拒收返库":
                                    OperateType = "P19";
                                    break;
                                case "库对库出库":
                                    OperateType = "P20";
                                    break;
                                case "退货站出站":
                                    OperateType = "P21";
                                    break;

                            } 
                            // The batch label is left unchanged, so all scans made under one
                            // operation type share it until the type changes.
                            Win32Api.SaveOffLineOperateTypeAndSerialNumber(OperateType, this.tBBatchNumber.Text, this.tBSerialNumbers.Text );
                     
                            this.tBSerialNumbers.Text = "";

                        }
                    }
                    break;
                }
                case System.Windows.Forms.Keys.Escape: 
                {
                    // The watcher thread is aborted first, so it is no longer waiting on the quit
                    // event once this form closes.
                    thTRDQuit.Abort();
                    this.Close();
                    break;
                }
                case System.Windows.Forms.Keys.F11:
                case System.Windows.Forms.Keys.F12:
                    {
                        // Win32Api.bSIP records whether this screen last showed or hid the input
                        // panel, so each F11 or F12 press flips it.
                        if (Win32Api.bSIP == false)
                        {
                            Win32Api.SipShowIM(Win32Api.SIPF_ON);
                            Win32Api.bSIP = true;
                        }
                        else
                        {
                            Win32Api.SipShowIM(Win32Api.SIPF_OFF);
                            Win32Api.bSIP = false;
                        }
                    }
                    break;
            }		
        }

        private void cbOperateType_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            // Every type change starts a new batch label from the current local time, overwriting
            // any text typed into it.
            this.tBBatchNumber.Text = System.DateTime.Now.ToLocalTime().ToString();
            if (cbOperateType.Items[cbOperateType.SelectedIndex].ToString() == "库房出库(包号)" || cbOperateType.Items[cbOperateType.SelectedIndex].ToString() == "分站到货(包号)")
            {
                // Both entry fields are cleared in either branch so values from the previous type
                // are not saved under the new one.
                this.tBBatchNumbers.Text = "";
                this.tBSerialNumbers.Text = "";
                tBBatchNumbers.Focus();
                // The bag-number image and field appear only for the two bag types; focus goes to
                // the bag field first because a serial is not saved without it.
                this.pbEnterBatchNo.Visible = true;
                this.tBBatchNumbers.Visible = true;
            } 
            else
            {
                this.tBBatchNumbers.Text = "";
                this.tBSerialNumbers.Text = "";
                tBSerialNumbers.Focus();
                this.pbEnterBatchNo.Visible = false;
                this.tBBatchNumbers.Visible = false;
            }
        }

        private void cbOperateType_GotFocus(object sender, System.EventArgs e)
        {
        }

        private void pbOperateTypeDown_Click(object sender, System.EventArgs e)
        {
            // Clicking the arrow image sends a message with wParam 1 to the combo box's native
            // handle.
            Win32Api.SendMessage(this.cbOperateType.Handle, 335, 1, 0);
        }
        
        /// <summary>
        /// Redirects focus to the bag field if it is still empty in a bag-number mode, so a serial
        /// cannot be typed before its bag.
        /// </summary>
        private void tBSerialNumbers_GotFocus(object sender, System.EventArgs e)
        {
            //如果是出库或分站到货
            if (cbOperateType.Items[cbOperateType.SelectedIndex].ToString() == "库房出库(包号)" || cbOperateType.Items[cbOperateType.SelectedIndex].ToString() == "分站到货(包号)")
            {
                //如果出库包号栏为空
                if (this.tBBatchNumbers.Text == "")
                {
                    this.tBBatchNumbers.Focus();
                }
            }
        }

        private void tBBatchNumbers_TextChanged(object sender, EventArgs e)
        {
            
        }
    }
}
