using System;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;

namespace CALMEVIA
{
    partial class BranchTransExportForm
    {
        /// <summary>
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows 窗体设计器生成的代码

        /// <summary>
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.tBSerialNumber = new System.Windows.Forms.TextBox();
            this.cbTrans = new System.Windows.Forms.ComboBox();
            this.lbOrderNumber = new System.Windows.Forms.Label();
            this.cbTruck = new System.Windows.Forms.ComboBox();
            this.cbDriver = new System.Windows.Forms.ComboBox();
            this.pbTruckDown = new System.Windows.Forms.PictureBox();
            this.pbDriverDown = new System.Windows.Forms.PictureBox();
            this.pbTransDown = new System.Windows.Forms.PictureBox();
            this.pbBranchTransExport = new System.Windows.Forms.PictureBox();
            this.lbNameAndBranch = new System.Windows.Forms.Label();
            this.lbTime = new System.Windows.Forms.Label();
            this.pBBT = new System.Windows.Forms.PictureBox();
            this.pBWiFi = new System.Windows.Forms.PictureBox();
            this.pbBranchTransExportDetail = new System.Windows.Forms.PictureBox();
            this.lbSuccessCwbNum = new System.Windows.Forms.Label();
            this.pBBranchFinishTransExportSubmit = new System.Windows.Forms.PictureBox();
            this.pBInputMode = new System.Windows.Forms.PictureBox();
            this.pBCaps = new System.Windows.Forms.PictureBox();
            this.pBAsync = new System.Windows.Forms.PictureBox();
            this.pBSync = new System.Windows.Forms.PictureBox();
            this.pBCheckAsyncUD = new System.Windows.Forms.PictureBox();
            this.pBLoadOfflineData = new System.Windows.Forms.PictureBox();
            this.SuspendLayout();
            // 
            // tBSerialNumber
            // 
            this.tBSerialNumber.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.tBSerialNumber.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Bold);
            this.tBSerialNumber.Location = new System.Drawing.Point(9, 162);
            this.tBSerialNumber.Name = "tBSerialNumber";
            this.tBSerialNumber.Size = new System.Drawing.Size(137, 26);
            this.tBSerialNumber.TabIndex = 42;
            // 
            // cbTrans
            // 
            this.cbTrans.Font = new System.Drawing.Font("Microsoft Sans Serif", 16F, System.Drawing.FontStyle.Bold);
            this.cbTrans.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(2)))), ((int)(((byte)(51)))), ((int)(((byte)(143)))));
            this.cbTrans.Items.Add("中转原因");
            this.cbTrans.Location = new System.Drawing.Point(72, 65);
            this.cbTrans.Name = "cbTrans";
            this.cbTrans.Size = new System.Drawing.Size(140, 31);
            this.cbTrans.TabIndex = 41;
            this.cbTrans.SelectedIndexChanged += new System.EventHandler(this.cbTrans_SelectedIndexChanged);
            this.cbTrans.GotFocus += new System.EventHandler(this.cbTrans_GotFocus);
            // 
            // lbOrderNumber
            // 
            this.lbOrderNumber.BackColor = System.Drawing.Color.White;
            this.lbOrderNumber.Font = new System.Drawing.Font("NSimSun", 10F, System.Drawing.FontStyle.Regular);
            this.lbOrderNumber.Location = new System.Drawing.Point(9, 198);
            this.lbOrderNumber.Name = "lbOrderNumber";
            this.lbOrderNumber.Size = new System.Drawing.Size(220, 48);
            // 
            // cbTruck
            // 
            this.cbTruck.Font = new System.Drawing.Font("Microsoft Sans Serif", 16F, System.Drawing.FontStyle.Bold);
            this.cbTruck.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(2)))), ((int)(((byte)(51)))), ((int)(((byte)(143)))));
            this.cbTruck.Items.Add("班车");
            this.cbTruck.Location = new System.Drawing.Point(72, 123);
            this.cbTruck.Name = "cbTruck";
            this.cbTruck.Size = new System.Drawing.Size(140, 31);
            this.cbTruck.TabIndex = 50;
            this.cbTruck.SelectedIndexChanged += new System.EventHandler(this.cbTruck_SelectedIndexChanged);
            this.cbTruck.GotFocus += new System.EventHandler(this.cbTruck_GotFocus);
            // 
            // cbDriver
            // 
            this.cbDriver.Font = new System.Drawing.Font("Microsoft Sans Serif", 16F, System.Drawing.FontStyle.Bold);
            this.cbDriver.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(2)))), ((int)(((byte)(51)))), ((int)(((byte)(143)))));
            this.cbDriver.Items.Add("司机");
            this.cbDriver.Location = new System.Drawing.Point(72, 94);
            this.cbDriver.Name = "cbDriver";
            this.cbDriver.Size = new System.Drawing.Size(140, 31);
            this.cbDriver.TabIndex = 48;
            this.cbDriver.SelectedIndexChanged += new System.EventHandler(this.cbDriver_SelectedIndexChanged);
            this.cbDriver.GotFocus += new System.EventHandler(this.cbDriver_GotFocus);
            // 
            // pbTruckDown
            // 
            this.pbTruckDown.Location = new System.Drawing.Point(189, 123);
            this.pbTruckDown.Name = "pbTruckDown";
            this.pbTruckDown.Size = new System.Drawing.Size(37, 26);
            this.pbTruckDown.Click += new System.EventHandler(this.pbTruckDown_Click);
            // 
            // pbDriverDown
            // 
            this.pbDriverDown.Location = new System.Drawing.Point(189, 94);
            this.pbDriverDown.Name = "pbDriverDown";
            this.pbDriverDown.Size = new System.Drawing.Size(37, 26);
            this.pbDriverDown.Click += new System.EventHandler(this.pbDriverDown_Click);
            // 
            // pbTransDown
            // 
            this.pbTransDown.Location = new System.Drawing.Point(189, 65);
            this.pbTransDown.Name = "pbTransDown";
            this.pbTransDown.Size = new System.Drawing.Size(37, 26);
            this.pbTransDown.Click += new System.EventHandler(this.pbTransDown_Click);
            // 
            // pbBranchTransExport
            // 
            this.pbBranchTransExport.Location = new System.Drawing.Point(0, 0);
            this.pbBranchTransExport.Name = "pbBranchTransExport";
            this.pbBranchTransExport.Size = new System.Drawing.Size(240, 320);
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
            // pbBranchTransExportDetail
            // 
            this.pbBranchTransExportDetail.Location = new System.Drawing.Point(0, 258);
            this.pbBranchTransExportDetail.Name = "pbBranchTransExportDetail";
            this.pbBranchTransExportDetail.Size = new System.Drawing.Size(240, 36);
            // 
            // lbSuccessCwbNum
            // 
            this.lbSuccessCwbNum.BackColor = System.Drawing.Color.White;
            this.lbSuccessCwbNum.Font = new System.Drawing.Font("NSimSun", 12F, System.Drawing.FontStyle.Regular);
            this.lbSuccessCwbNum.Location = new System.Drawing.Point(95, 265);
            this.lbSuccessCwbNum.Name = "lbSuccessCwbNum";
            this.lbSuccessCwbNum.Size = new System.Drawing.Size(134, 19);
            this.lbSuccessCwbNum.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // pBBranchFinishTransExportSubmit
            // 
            this.pBBranchFinishTransExportSubmit.Location = new System.Drawing.Point(9, 258);
            this.pBBranchFinishTransExportSubmit.Name = "pBBranchFinishTransExportSubmit";
            this.pBBranchFinishTransExportSubmit.Size = new System.Drawing.Size(81, 29);
            this.pBBranchFinishTransExportSubmit.Click += new System.EventHandler(this.pBBranchFinishTransExportSubmit_Click);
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
            this.pBCheckAsyncUD.Location = new System.Drawing.Point(153, 157);
            this.pBCheckAsyncUD.Name = "pBCheckAsyncUD";
            this.pBCheckAsyncUD.Size = new System.Drawing.Size(79, 28);
            this.pBCheckAsyncUD.Visible = false;
            this.pBCheckAsyncUD.Click += new System.EventHandler(this.pBCheckAsyncUD_Click);
            // 
            // pBLoadOfflineData
            // 
            this.pBLoadOfflineData.Location = new System.Drawing.Point(153, 157);
            this.pBLoadOfflineData.Name = "pBLoadOfflineData";
            this.pBLoadOfflineData.Size = new System.Drawing.Size(79, 28);
            this.pBLoadOfflineData.Click += new System.EventHandler(this.pBLoadOfflineData_Click);
            // 
            // BranchTransExportForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(238, 295);
            this.Controls.Add(this.pBLoadOfflineData);
            this.Controls.Add(this.pBCheckAsyncUD);
            this.Controls.Add(this.pBAsync);
            this.Controls.Add(this.pBSync);
            this.Controls.Add(this.pBCaps);
            this.Controls.Add(this.pBInputMode);
            this.Controls.Add(this.lbSuccessCwbNum);
            this.Controls.Add(this.pBBranchFinishTransExportSubmit);
            this.Controls.Add(this.pbBranchTransExportDetail);
            this.Controls.Add(this.lbTime);
            this.Controls.Add(this.pBBT);
            this.Controls.Add(this.pBWiFi);
            this.Controls.Add(this.lbNameAndBranch);
            this.Controls.Add(this.pbTruckDown);
            this.Controls.Add(this.pbDriverDown);
            this.Controls.Add(this.cbTruck);
            this.Controls.Add(this.cbDriver);
            this.Controls.Add(this.lbOrderNumber);
            this.Controls.Add(this.tBSerialNumber);
            this.Controls.Add(this.pbTransDown);
            this.Controls.Add(this.cbTrans);
            this.Controls.Add(this.pbBranchTransExport);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "BranchTransExportForm";
            this.Text = "分站中转";
            this.Load += new System.EventHandler(this.BranchTransExportForm_Load);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.BranchTransExportForm_KeyDown);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.MainMenu mainMenu1;
        private System.Windows.Forms.PictureBox pbBranchTransExport;
        private System.Windows.Forms.TextBox tBSerialNumber;
        private System.Windows.Forms.PictureBox pbTransDown;
        private System.Windows.Forms.ComboBox cbTrans;
        private System.Windows.Forms.Label lbOrderNumber;
        private System.Windows.Forms.PictureBox pbTruckDown;
        private System.Windows.Forms.PictureBox pbDriverDown;
        private System.Windows.Forms.ComboBox cbTruck;
        private System.Windows.Forms.ComboBox cbDriver;
        private System.Windows.Forms.Label lbNameAndBranch;
        private System.Windows.Forms.Label lbTime;
        private System.Windows.Forms.PictureBox pBBT;
        private System.Windows.Forms.PictureBox pBWiFi;
        private System.Windows.Forms.PictureBox pbBranchTransExportDetail;
        private System.Windows.Forms.Label lbSuccessCwbNum;
        private System.Windows.Forms.PictureBox pBBranchFinishTransExportSubmit;
        private System.Windows.Forms.PictureBox pBInputMode;
        private System.Windows.Forms.PictureBox pBCaps;
        private System.Windows.Forms.PictureBox pBAsync;
        private System.Windows.Forms.PictureBox pBSync;
        private System.Windows.Forms.PictureBox pBCheckAsyncUD;
        private System.Windows.Forms.PictureBox pBLoadOfflineData;

        private string strParam;
        private string strUserName;
        private string strAuthToken;
        private string strRealName;
        private string strBranchName;

        private System.Threading.Thread thTRDWifi;
        private System.Threading.Thread thTRDQuit;
        private bool bScanOrder;

        private string strR = "&requestparam=";
        private string strN = "&cwb=";
        private string strHttpResponse = "";
        private bool bSync = true;

        private void QuitThread()
        {
             Win32Api.mQuitEvent.WaitOne();
             safeQuit();
        }

        delegate void _SafeQuitCall();
       
        private void safeQuit()
        {
            thTRDWifi.Abort();
            if (this.InvokeRequired)
            {
                _SafeQuitCall sqc = null;
                sqc = new _SafeQuitCall(() => { this.Close(); });
                this.Invoke(sqc);
            }
            else this.Close();
        }

        private void WifiRSSIThread()
        {
            while (true)
            {
                System.Threading.Thread.Sleep(1000);
                int iRSSI;
                safeSetTimeText(DateTime.Now.ToString("t"));
                if (Win32Api.strDeviceType == "SEUIC")
                {
                    try
                    {
                        if (SEUIC.D300CS.D300SysUI.GetWifiStatus())
                        {
                            if (SEUIC.D300CS.D300SysUI.CheckNetworkStatus())
                            {
                                iRSSI = SEUIC.D300CS.D300SysUI.GetWifiStrength();
                                if (iRSSI == 1 || iRSSI == 2)
                                {
                                    safeSetWifiPicture(Properties.Resources.calmevia_button_wireless_rssi_bad);
                                }
                                else if (iRSSI == 3)
                                {
                                    safeSetWifiPicture(Properties.Resources.calmevia_button_wireless_rssi_middle);
                                }
                                else safeSetWifiPicture(Properties.Resources.calmevia_button_wireless_rssi_good);
                            }
                            else safeSetWifiPicture(Properties.Resources.calmevia_button_wireless_disconnected);
                        }
                    }
                    catch (System.Exception) { }

                    safeClickButton();
                    try
                    {
                        switch (SEUIC.D300CS.D300SysUI.GetCurrentIM())
                        {
                            case 1:
                                safeSetInputModePicture(Properties.Resources.calmevia_button_input_123);
                                break;
                            case 2:
                                safeSetInputModePicture(Properties.Resources.calmevia_button_input_A);
                                break;
                            case 3:
                                if (bCP)
                                {
                                    safeSetInputModePicture(Properties.Resources.calmevia_button_input_A);
                                }
                                else safeSetInputModePicture(Properties.Resources.calmevia_button_input_abc);
                                break;
                            case 4:
                                safeSetInputModePicture(Properties.Resources.calmevia_button_input_handwrite);
                                break;
                            default:
                                safeSetInputModePicture(Properties.Resources.calmevia_button_input_123);
                                break;
                        }
                    }
                    catch (System.Exception)
                    {
                        safeSetInputModePicture(Properties.Resources.calmevia_button_input_123);
                    }
                }
                else if (Win32Api.strDeviceType == "UROVO")
                {
                    try
                    {
                        if (Urovo.Device.GetWlanPowerStatus() == 1)
                        {
                            iRSSI = Urovo.Device.GetWlanSignalStrength();
                            if (iRSSI == 0)
                            {
                                safeSetWifiPicture(Properties.Resources.calmevia_button_wireless_disconnected);
                            }
                            else if (iRSSI > -55)
                            {
                                safeSetWifiPicture(Properties.Resources.calmevia_button_wireless_rssi_good);
                            }
                            else if (iRSSI <= -55 && iRSSI >= -75)
                            {
                                safeSetWifiPicture(Properties.Resources.calmevia_button_wireless_rssi_middle);
                            }
                            else safeSetWifiPicture(Properties.Resources.calmevia_button_wireless_rssi_bad);
                        }
                    }
                    catch (System.Exception) { }

                    try
                    {
                        switch (Urovo.Device.GetKeyboardMode())
                        {
                            case 0:
                                safeSetInputModePicture(Properties.Resources.calmevia_button_input_123);
                                break;
                            case 1:
                                safeSetInputModePicture(Properties.Resources.calmevia_button_input_abc);
                                break;
                            case 2:
                                safeSetInputModePicture(Properties.Resources.calmevia_button_input_A);
                                break;
                            default:
                                safeSetInputModePicture(Properties.Resources.calmevia_button_input_123);
                                break;
                        }
                    }
                    catch (System.Exception)
                    {
                        safeSetInputModePicture(Properties.Resources.calmevia_button_input_123);
                    }
                }
            }
        }

        delegate void _SafeSetWifiPictureCall(Bitmap bmpFile);
        private void safeSetWifiPicture(Bitmap bmpFile)
        {
            if (this.pBWiFi.InvokeRequired)
            {
                _SafeSetWifiPictureCall sswpc = null;
                sswpc = new _SafeSetWifiPictureCall((bmpfile)=>{this.pBWiFi.Image = bmpfile;});
                this.pBWiFi.Invoke(sswpc, new object[] { bmpFile });
            }
            else this.pBWiFi.Image = bmpFile;
        }

        delegate void _SafeSetTimeTextCall(string strText);
        private void safeSetTimeText(string strText)
        {
            if (this.lbTime.InvokeRequired)
            {
                _SafeSetTimeTextCall ssttc = null;
                ssttc = new _SafeSetTimeTextCall((strtext) => { this.lbTime.Text = strtext; });
                this.lbTime.Invoke(ssttc, new object[] { strText });
            }
            else this.lbTime.Text = strText;
        }

        private void BranchTransExportForm_KeyDown(object sender, KeyEventArgs e)
        {
            XmlDocument xmlDoc = null;
            XmlNodeList xnList = null;

            string strErrorInfo = "";
            string strPrintInfo = "";
            string strShouldShock = "";
            string strWavPath = "";

            string strR1 = "&reasonid=";

            switch (e.KeyCode)
            {
                case Keys.Enter:
                    #region 提交数据到后台
                    {
                        string strCwb,strTransID,strDriveridOPID,strTruckID;

                        strCwb = this.tBSerialNumber.Text;
                        if (strCwb == "") return;

                        if (this.cbTrans.SelectedIndex == 0)
                        {
                            MessageErrorInfoForm MF = new MessageErrorInfoForm("请选择中转原因！", "", "确定","");
                            MF.Location = new Point(20, 89);
                            MF.ShowDialog();
                            return;
                        }
                        strTransID = this.pstrTransReasonID[this.cbTrans.SelectedIndex - 1];

                        if (this.cbTruck.SelectedIndex == 0)
                        {
                            strTruckID = "";
                        }
                        else strTruckID = this.pstrTruckID[this.cbTruck.SelectedIndex - 1];
                        string strCwbOPID;
                        strCwbOPID = "";
                        if (this.cbDriver.SelectedIndex == 0)
                        {
                            strDriveridOPID = "-1";
                            strCwbOPID = "0_0_0_P10";
                        }
                        else
                        {
                            strDriveridOPID = this.pstrDriverID[this.cbDriver.SelectedIndex - 1];
                            strCwbOPID = "0_0_"+strDriveridOPID+"_P10";
                        }
                        string strD1 = "&driverid=";
                        string strT1 = "&truckid=";
                        this.strParam = strR + "branchtransexport_submit" + strN + strCwb
                            + strR1 + strTransID + strD1 + strDriveridOPID + strT1 + strTruckID;
                        if (bSync)
                        {
                            this.strHttpResponse = Win32Api.HttpSubmitRequest(strCwbOPID, this.strAuthToken, this.strParam, 10000, true, true);
                            if (this.strHttpResponse.Length == 0)
                            {
                                //提交失败时检查网络，网络断开则切换到异步模式并保存到异步队列。
                                string strHttpResponseTime = Win32Api.HttpSubmitRequestTime(5000, true);

                                if (strHttpResponseTime.Length == 0)
                                {
                                    MessageErrorInfoForm mInfo = new MessageErrorInfoForm("网络断开,进入异步模式!", "", "确定", "");
                                    mInfo.Location = new Point(20, 89);
                                    mInfo.ShowDialog();
                                    safeClickAsyncButton();
                                    string strErr = Win32Api.SaveAsyncOperateTypeAndSerialNumber("P10", strCwb, strCwbOPID, this.strAuthToken, this.strParam);
                                    if (strErr != "")
                                    {
                                        MessageErrorInfoForm mInfo1 = new MessageErrorInfoForm(strErr, "", "确定", "");
                                        mInfo1.Location = new Point(20, 89);
                                        mInfo1.ShowDialog();
                                    }
                                    else this.safeSetOrderNumberText("单号：" + strCwb + "已提交后台异步提交");
                                }
                                else
                                {
                                    MessageErrorInfoForm mInfo2 = new MessageErrorInfoForm("提交失败,请重试!", "", "确定", "");
                                    mInfo2.Location = new Point(20, 89);
                                    mInfo2.ShowDialog();
                                    return;
                                }
                                this.tBSerialNumber.Text = "";
                                return;
                            }

                            try
                            {
                                xmlDoc = new XmlDocument();
                                xmlDoc.LoadXml(this.strHttpResponse);
                                xnList = xmlDoc.GetElementsByTagName("statuscode");
                                foreach (XmlNode xn in xnList)
                                {
                                    this.strStatusCode = xn.InnerText;
                                }
                                this.lbOrderNumber.Text = "";
                                if (this.strStatusCode == "000000")
                                {
                                    Win32Api.SetHandledSerialNum("P10", Win32Api.GetHandledSerialNum("P10") + 1);
                                    this.lbSuccessCwbNum.Text = Win32Api.GetHandledSerialNum("P10").ToString();
                                }
                                HandleSubmitSuccess(ref strErrorInfo, ref strPrintInfo, ref strShouldShock, ref strWavPath, xmlDoc, ref xnList);
                            }
                            catch (System.Exception ex)
                            {
                                if (ex.Message != "ThreadAbortException")
                                {
                                    MessageErrorInfoForm MF = new MessageErrorInfoForm(ex.Message.ToString(), ex.Message + "\r\n" + ex.StackTrace + "\r\n", "确定", "");
                                    MF.Location = new Point(20, 89);
                                    MF.ShowDialog();
                                }
                            }
                        }
                        else
                        {
                            string strErr = Win32Api.SaveAsyncOperateTypeAndSerialNumber("P10", strCwb, strCwbOPID, this.strAuthToken, this.strParam);
                            if (strErr != "")
                            {
                                MessageErrorInfoForm mInfo1 = new MessageErrorInfoForm(strErr, "", "确定", "");
                                mInfo1.Location = new Point(20, 89);
                                mInfo1.ShowDialog();
                            }
                            else this.safeSetOrderNumberText("单号：" + strCwb + "已提交后台异步提交");
                        }
                        this.tBSerialNumber.Text = "";
                    }
                    #endregion
                    return;
                case Keys.Escape:
                    thTRDQuit.Abort();
                    thTRDWifi.Abort();
                    this.Close();
                    return;
                case Keys.F11:
                case Keys.F12:
                #region 软件盘
                     if (!Win32Api.bSIP)
                     {
                         Win32Api.SipShowIM(Win32Api.SIPF_ON);
                         Win32Api.bSIP = true;
                     }
                     else
                     {
                         Win32Api.SipShowIM(Win32Api.SIPF_OFF);
                         Win32Api.bSIP = false;
                     }
                     return;
                #endregion
            }
        }

        private void HttpSubmitRequestThread(string strUrl)
        {
            XmlDocument xmlDoc = null;
            XmlNodeList xnList = null;

            string strErrorInfo = "";
            string strPrintInfo = "";
            string strShouldShock = "";
            string strWavPath = "";
            
            string strResponse = Win32Api.HttpSubmitRequestURL(strUrl, this.strAuthToken, 10000);
            string strCode = "";

            if (strResponse.Length == 0) { return; }

            try
            {
                xmlDoc = new XmlDocument();
                xmlDoc.LoadXml(strResponse);
                xnList = xmlDoc.GetElementsByTagName("statuscode");
                foreach (XmlNode xn in xnList)
                {
                    strCode = xn.InnerText;
                }
                safeSetOrderNumberText("");
                if (strCode == "000000")
                {
                    Win32Api.SetHandledSerialNum("P10", Win32Api.GetHandledSerialNum("P10") + 1);
                    safeSetFinishSubmitInfoText(Win32Api.GetHandledSerialNum("P10").ToString());
                }
                HandleSubmitSuccess(ref strErrorInfo, ref strPrintInfo, ref strShouldShock, ref strWavPath, xmlDoc, ref xnList);
            }
            catch (System.Exception ex)
            {
                if (ex.Message != "ThreadAbortException")
                {
                    MessageErrorInfoForm MF = new MessageErrorInfoForm(ex.Message.ToString(), ex.Message + "\r\n" + ex.StackTrace + "\r\n", "确定", "");
                    MF.Location = new Point(20, 89);
                    MF.ShowDialog();
                }
            }
        }

        private void HandleSubmitSuccess(ref string strErrorInfo, ref string strPrintInfo, ref string strShouldShock, ref string strWavPath, XmlDocument xmldoc, ref XmlNodeList xnList)
        {
            string cancelText = "";
            string cancelUrl = "";
            string okText = "";
            string okUrl = "";
            string text = "";

            xnList = xmldoc.GetElementsByTagName("errorinfo");
            foreach (XmlNode xn in xnList)
            {
                strErrorInfo = xn.InnerText;
                safeSetOrderNumberColor(Color.Black);
                this.safeSetOrderNumberText(strErrorInfo);
            }
            
            xnList = xmldoc.GetElementsByTagName("printinfo");
            foreach (XmlNode xn in xnList)
            {
                strPrintInfo = xn.InnerText;
                if (strPrintInfo != "" && bPrint)
                {
                    Win32Api.PrintInfomation(strPrintInfo, "");
                }
            }

            xnList = xmldoc.GetElementsByTagName("shouldShock");
            foreach (XmlNode xn in xnList)
            {
                strShouldShock = xn.InnerText;
                if (strShouldShock == "true")
                {
                    System.Threading.Thread trd = new System.Threading.Thread(new System.Threading.ThreadStart(Win32Api.VibrateDevice));
                    trd.IsBackground = true;
                    trd.Start();
                }
            }

            xnList = xmldoc.GetElementsByTagName("wavPath");
            foreach (XmlNode xn in xnList)
            {
                strWavPath = xn.InnerText;
                if (bPlaySound)
                {
                    string strFileName = "";
                    if (Win32Api.DownloadWavFile(strWavPath,
                                                   "\\ResidentFlash\\CALMEVIA30\\",
                                                   this.strAuthToken,
                                                   ref strFileName, false))
                    {
                        try
                        {
                            System.Media.SoundPlayer sndPlayer = new System.Media.SoundPlayer("\\ResidentFlash\\CALMEVIA30\\" + strFileName);
                            sndPlayer.Play();
                        }
                        catch (System.Exception) { }
                    }
                }
            }

            xnList = xmldoc.GetElementsByTagName("popupConfig");
            if (xnList.Count != 0)
            {
                xnList = xmldoc.GetElementsByTagName("cancelText");
                foreach (XmlNode xn in xnList)
                {
                    cancelText = xn.InnerText;
                }
                xnList = xmldoc.GetElementsByTagName("cancelUrl");
                foreach (XmlNode xn in xnList)
                {
                    cancelUrl = xn.InnerText;
                }
                xnList = xmldoc.GetElementsByTagName("okText");
                foreach (XmlNode xn in xnList)
                {
                    okText = xn.InnerText;
                }
                xnList = xmldoc.GetElementsByTagName("okUrl");
                foreach (XmlNode xn in xnList)
                {
                    okUrl = xn.InnerText;
                }
                xnList = xmldoc.GetElementsByTagName("text");
                foreach (XmlNode xn in xnList)
                {
                    text = xn.InnerText;
                }
                MessageErrorInfoForm MF = new MessageErrorInfoForm(text, "", okText, cancelText);
                MF.Location = new Point(20, 89);
                MF.ShowDialog();
                if (MF.bOK)
                {
                    if (okUrl != "")
                    {
                        System.Threading.Thread trd = null;
                        trd = new System.Threading.Thread(new System.Threading.ThreadStart(() => HttpSubmitRequestThread(okUrl)));
                        trd.IsBackground = true;
                        trd.Start();
                    }
                }
                else
                {
                    if (cancelUrl != "")
                    {
                        System.Threading.Thread trd = null;
                        trd = new System.Threading.Thread(new System.Threading.ThreadStart(() => HttpSubmitRequestThread(cancelUrl)));
                        trd.IsBackground = true;
                        trd.Start();
                    }
                }
            }
        }

        delegate void _SafeSetOrderNumberColorCall(Color CLR);
        private void safeSetOrderNumberColor(Color CLR)
        {
            if (this.lbOrderNumber.InvokeRequired)
            {
                _SafeSetOrderNumberColorCall sspwnc = null;
                sspwnc = new _SafeSetOrderNumberColorCall((clr) => { this.lbOrderNumber.ForeColor = clr; });
                this.lbOrderNumber.Invoke(sspwnc, new object[] { CLR });
            }
            else this.lbOrderNumber.ForeColor = CLR;
        }
        delegate void _SafeSetOrderNumberTextCall(string strText);
        private void safeSetOrderNumberText(string strText)
        {
            if (this.lbOrderNumber.InvokeRequired)
            {
                _SafeSetOrderNumberTextCall sspwnc = null;
                sspwnc = new _SafeSetOrderNumberTextCall((strtext) => { this.lbOrderNumber.Text = strtext; });
                this.lbOrderNumber.Invoke(sspwnc, new object[] { strText });
            }
            else this.lbOrderNumber.Text = strText;
        }

        #region 下拉列表框部分
        private string[] pstrDriverID;
        private string[] pstrTruckID;

        private bool bDriverListReady = false;
        private bool bTruckListReady = false;
        private void cbTrans_GotFocus(object sender, EventArgs e)
        {
            if (!bTransReasonListReady)
            {
                if (GetTransReasonList()) { bTransReasonListReady = true; };
            }
        }

        private void pbTransDown_Click(object sender, EventArgs e)
        {
            if (!bTransReasonListReady)
            {
                if (GetTransReasonList()) { bTransReasonListReady = true; };
            }

            Win32Api.SendMessage(cbTrans.Handle, 0x014F, 1, 0);
        }

        private string strStatusCode;
        private string strErrorInfo;

        private string[] pstrTransReasonID;
        private bool bTransReasonListReady = false;

        private bool bPlaySound = false;
        private bool bPrint = false;
        private int iSuccess = 0;

        private bool GetTransReasonList()
        {
            XmlDocument xmlDoc = null;
            XmlNodeList xnList = null;
            XmlDocument xmlDocForReason = null;
            XmlNodeList xnListForReason = null;

            string strCwbOPID;
            strCwbOPID = "0_0_0_P10";
            this.strParam = this.strR + "selecttransreasonlist_fortransexport";
            this.strHttpResponse = Win32Api.HttpSubmitRequest(strCwbOPID, this.strAuthToken, this.strParam, 10000, true, true);
            if (this.strHttpResponse.Length == 0)
            {
                return false;
            }

            try
            {
                xmlDoc = new XmlDocument();
                xmlDoc.LoadXml(this.strHttpResponse);
                int i = 0;

                xnList = xmlDoc.GetElementsByTagName("reason");
                this.pstrTransReasonID = new string[xnList.Count];
                foreach (XmlNode xnode in xnList)
                {
                    xmlDocForReason = new XmlDocument();
                    xmlDocForReason.LoadXml(xnode.OuterXml);
                    xnListForReason = xmlDocForReason.GetElementsByTagName("reasonid");
                    if (xnListForReason.Count != 0)
                    {
                        foreach (XmlNode xn in xnListForReason)
                        {
                            this.pstrTransReasonID[i] = xn.InnerText;
                        }
                        xnListForReason = xmlDocForReason.GetElementsByTagName("reasoncontent");
                        if (xnListForReason.Count == 0)
                        {
                            this.cbTrans.Items.Add("空");
                        }
                        else foreach (XmlNode xn in xnListForReason)
                        {
                            this.cbTrans.Items.Add(xn.InnerText);
                        }
                        i++;
                    }
                }

                return true;
            }
            catch (System.Exception)
            {
                return false;
            }
        }

        private void cbTrans_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.tBSerialNumber.Focus();
        }

        private bool GetTruckList()
        {
            XmlDocument xmlDoc = null;
            XmlNodeList xnList = null;
            XmlDocument xmlDocForTruck = null;
            XmlNodeList xnListForTruck = null;
            string strCwbOPID;
            strCwbOPID = "0_0_0_P10";
            this.strParam = this.strR + "selecttrucklist";
            this.strHttpResponse = Win32Api.HttpSubmitRequest(strCwbOPID, this.strAuthToken, this.strParam, 10000, true, true);
            if (this.strHttpResponse.Length == 0)
            {
                return false;
            }

            try
            {
                xmlDoc = new XmlDocument();
                xmlDoc.LoadXml(this.strHttpResponse);
                int i = 0;

                xnList = xmlDoc.GetElementsByTagName("truck");
                this.pstrTruckID = new string[xnList.Count];
                foreach (XmlNode xnode in xnList)
                {
                    xmlDocForTruck = new XmlDocument();
                    xmlDocForTruck.LoadXml(xnode.OuterXml);
                    xnListForTruck = xmlDocForTruck.GetElementsByTagName("truckid");
                    if (xnListForTruck.Count != 0)
                    {
                        foreach (XmlNode xn in xnListForTruck)
                        {
                            this.pstrTruckID[i] = xn.InnerText;
                        }
                        xnListForTruck = xmlDocForTruck.GetElementsByTagName("truckno");
                        if (xnListForTruck.Count == 0)
                        {
                            this.cbTruck.Items.Add("空");
                        }
                        else foreach (XmlNode xn in xnListForTruck)
                        {
                            this.cbTruck.Items.Add(xn.InnerText);
                        }
                        i++;
                    }
                }

                return true;
            }
            catch (System.Exception)
            {
                return false;
            }
        }

        private bool GetDriverList()
        {
            XmlDocument xmlDoc = null;
            XmlNodeList xnList = null;
            XmlDocument xmlDocForDriver = null;
            XmlNodeList xnListForDriver = null;
            string strCwbOPID;
            strCwbOPID = "0_0_0_P10";
            this.strParam = this.strR + "selectdriverlist";
            this.strHttpResponse = Win32Api.HttpSubmitRequest(strCwbOPID, this.strAuthToken, this.strParam, 10000, true, true);
            if (this.strHttpResponse.Length == 0)
            {
                return false;
            }

            try
            {
                xmlDoc = new XmlDocument();
                xmlDoc.LoadXml(this.strHttpResponse);
                int i = 0;

                xnList = xmlDoc.GetElementsByTagName("user");
                this.pstrDriverID = new string[xnList.Count];
                foreach (XmlNode xnode in xnList)
                {
                    xmlDocForDriver = new XmlDocument();
                    xmlDocForDriver.LoadXml(xnode.OuterXml);
                    xnListForDriver = xmlDocForDriver.GetElementsByTagName("userid");
                    if (xnListForDriver.Count != 0)
                    {
                        foreach (XmlNode xn in xnListForDriver)
                        {
                            this.pstrDriverID[i] = xn.InnerText;
                        }
                        xnListForDriver = xmlDocForDriver.GetElementsByTagName("username");
                        if (xnListForDriver.Count == 0)
                        {
                            this.cbDriver.Items.Add("空");
                        }
                        else foreach (XmlNode xn in xnListForDriver)
                        {
                            this.cbDriver.Items.Add(xn.InnerText);
                        }
                        i++;
                    }
                }

                return true;
            }
            catch (System.Exception)
            {
                return false;
            }
        }

        private void pbTruckDown_Click(object sender, EventArgs e)
        {
            if (!bTruckListReady)
            {
                if (GetTruckList()) { bTruckListReady = true; };
            }

            Win32Api.SendMessage(cbTruck.Handle, 0x014F, 1, 0);
        }

        private void pbDriverDown_Click(object sender, EventArgs e)
        {
            if (!bDriverListReady)
            {
                if (GetDriverList()) { bDriverListReady = true; };
            }

            Win32Api.SendMessage(cbDriver.Handle, 0x014F, 1, 0);
        }

        private void cbTruck_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.tBSerialNumber.Focus();
        }

        private void cbTruck_GotFocus(object sender, EventArgs e)
        {
            if (!bTruckListReady)
            {
                if (GetTruckList()) { bTruckListReady = true; };
            }
        }

        private void cbDriver_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.tBSerialNumber.Focus();
        }

        private void cbDriver_GotFocus(object sender, EventArgs e)
        {
            if (!bDriverListReady)
            {
                if (GetDriverList()) { bDriverListReady = true; };
            }
        }
        #endregion

        private void pBBranchFinishTransExportSubmit_Click(object sender, EventArgs e)
        {
            Win32Api.SetHandledSerialNum("P10", 0);
            this.lbSuccessCwbNum.Text = "0";
        }

        delegate void _SafeSetFinishSubmitInfoTextCall(string strText);
        private void safeSetFinishSubmitInfoText(string strText)
        {
            if (this.lbSuccessCwbNum.InvokeRequired)
            {
                _SafeSetFinishSubmitInfoTextCall ssfsit = null;
                ssfsit = new _SafeSetFinishSubmitInfoTextCall((strtext) => { this.lbSuccessCwbNum.Text = strtext; });
                this.lbSuccessCwbNum.Invoke(ssfsit, new object[] { strText });
            }
            else this.lbSuccessCwbNum.Text = strText;
        }

        private void pBBT_Click(object sender, EventArgs e)
        {
            BTPrinterCfgForm BTF = new BTPrinterCfgForm();
            BTF.ShowDialog();
            try
            {
                if (BTF.bConnected)
                {
                    this.pBBT.Image = Properties.Resources.calmevia_button_bt;
                }
                else if (JQSDK_ZH.JQSDK_JPL.jq_printer_open(8, 115200u))
                {
                    this.pBBT.Image = Properties.Resources.calmevia_button_bt;
                }
                else this.pBBT.Image = Properties.Resources.calmevia_button_bt_closed;
            }
            catch (Exception) { }
        }

        private void pBWiFi_Click(object sender, EventArgs e)
        {
                Win32Api.SipShowIM(Win32Api.SIPF_ON);
                Win32Api.bSIP = true;
                Win32Api.PostMessage((IntPtr)Win32Api.HWND_BROADCAST, 0x8064, 1, (IntPtr)0x203);
        }
        delegate void _SafeSetInputModePictureCall(Bitmap bmpFile);
        private void safeSetInputModePicture(Bitmap bmpFile)
        {
            if (this.pBInputMode.InvokeRequired)
            {
                _SafeSetInputModePictureCall ssimpc = null;
                ssimpc = new _SafeSetInputModePictureCall((bmpfile) => { this.pBInputMode.Image = bmpfile; });
                this.pBInputMode.Invoke(ssimpc, new object[] { bmpFile });
            }
            else this.pBInputMode.Image = bmpFile;
        }

        delegate void _SafeClickButtonCall();
        private void safeClickButton()
        {
            if (this.InvokeRequired)
            {
                _SafeClickButtonCall scbc = null;
                scbc = new _SafeClickButtonCall(() => { this.pBCaps_Click(null, null); });
                this.Invoke(scbc);
            }
            else this.pBCaps_Click(null, null);
        }

        private bool bCP;
        private void pBCaps_Click(object sender, EventArgs e)
        {
            if (Win32Api.CapsLock)
            {
                this.bCP = true;
            }
            else
            {
                this.bCP = false; ;
            }
        }
        private bool bIM;
        private void pBInputMode_Click(object sender, EventArgs e)
        {
            if (Win32Api.strDeviceType == "SEUIC")
            {
                try
                {
                    if (this.bIM)
                    {
                        SEUIC.D300CS.D300SysUI.SetNumberIM();
                        this.bIM = false;
                    }
                    else
                    {
                        SEUIC.D300CS.D300SysUI.SetCurrentIMByIndex(2);
                        this.bIM = true;
                    }
                }catch(System.Exception){}
            }
        }

        private void pBSync_Click(object sender, EventArgs e)
        {
            if (!bSync)
            {
                this.pBAsync.Image = Properties.Resources.calmevia_button_async_disable;
                this.pBSync.Image = Properties.Resources.calmevia_button_sync_enable;
                this.pBCheckAsyncUD.Visible = false;
                this.pBLoadOfflineData.Visible = true;
                lbOrderNumber.Text = "";
                bSync = true;
            }
        }
        private void pBAsync_Click(object sender, EventArgs e)
        {
            if (bSync)
            {
                this.pBAsync.Image = Properties.Resources.calmevia_button_async_enable;
                this.pBSync.Image = Properties.Resources.calmevia_button_sync_disable;
                this.pBCheckAsyncUD.Visible = true;
                this.pBLoadOfflineData.Visible = false;
                lbOrderNumber.Text = "";
                bSync = false;
            }
        }

        private void pBLoadOfflineData_Click(object sender, EventArgs e)
        {
            string strURL = "";
            if (this.cbTrans.SelectedIndex == 0)
            {
                MessageErrorInfoForm MF = new MessageErrorInfoForm("请选择中转原因！", "", "确定", "");
                MF.Location = new Point(20, 89);
                MF.ShowDialog();
                return;
            }
            string strTransID = this.pstrTransReasonID[this.cbTrans.SelectedIndex - 1];

            string strTruckID;
            if (this.cbTruck.SelectedIndex == 0)
            {
                strTruckID = "";
            }
            else strTruckID = this.pstrTruckID[this.cbTruck.SelectedIndex - 1];

            string strDriveridOPID;
            strDriveridOPID = "";
            string strCwbOPID;
            strCwbOPID = "";
            if (this.cbDriver.SelectedIndex == 0)
            {
                strDriveridOPID = "-1";
                strCwbOPID = "0_0_0_P10";
            }
            else
            {
                strDriveridOPID = this.pstrDriverID[this.cbDriver.SelectedIndex - 1];
                strCwbOPID = "0_0_" + strDriveridOPID + "_P10";
            }
            string strD1 = "&driverid=";
            string strT1 = "&truckid=";
            {
                string strR1 = "&reasonid=";
                strURL = this.strR + "branchtransexport_submit" + strR1 + strTransID + strD1 + strDriveridOPID + strT1 + strTruckID + this.strN;
                LoadOffLineDataForm Off = new LoadOffLineDataForm("P10", this.strUserName, this.strAuthToken, this.strRealName, this.strBranchName,"分站中转-脱机版", strCwbOPID,strURL);
                Off.ShowDialog();
            }
        }

        private void pBCheckAsyncUD_Click(object sender, EventArgs e)
        {
            CheckUploadDataForm UpLoad = new CheckUploadDataForm("P10","分站中转-查看异步数据");
            UpLoad.ShowDialog();
        }

        delegate void _SafeClickAsyncButtonCall();
        private void safeClickAsyncButton()
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new _SafeClickAsyncButtonCall(() => { this.pBAsync_Click(null, null); }));
            }
            else this.pBAsync_Click(null, null);
        }
    }
}
