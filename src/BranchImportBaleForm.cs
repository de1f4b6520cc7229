/*
 * Runs the bale-arrival screen of a handheld scanner. The user enters a bale number, may pick a
 * driver, then scans waybills one at a time, and each Enter submits a branchimport_submit request
 * built from query-string fragments. In sync mode the reply XML is parsed and status 000000 raises
 * the counter that Win32Api keeps under "P5B". HandleSubmitSuccess then handles display, printing,
 * vibration, sound and optional popups, and a popup's chosen URL is sent again on a background
 * thread. In async mode, or after a failed network probe, the waybill is queued through Win32Api
 * for later upload. Two background threads started in Load refresh the clock, Wi-Fi and input
 * icons each second and wait for a global quit event, and they change controls only through the
 * Invoke-based setters.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Diagnostics;
using System.Windows.Forms;
using System.Threading;

using System.Media;
using Microsoft.Win32;
using System.Xml;
namespace CALMEVIA
{
    public class BranchImportBaleForm : Form
    {
        #region Private Member Variable and Method
        /// <summary>
        /// Login details from the constructor. The token goes with every request, and all four
        /// values are handed on to the offline-data form.
        /// </summary>
        private string strUserName, strAuthToken, strRealName, strBranchName;
        /// <summary>
        /// Query-string fragments that are joined by concatenating each key with its value; e.g.
        /// strR + "branchimport_submit" + strN + "A1" gives
        /// "&amp;requestparam=branchimport_submit&amp;cwb=A1".
        /// </summary>
        private string strR = "&requestparam="; //请求参数功能描述string
        private string strN = "&cwb=";  //订单号string
        private string strD = "&driverid=";   //司机IDstring
        private string strC = "&customerid=";  //客户IDstring

        private string strBN = "&baleno=";  //包号string

        /// <summary>
        /// Set at load from the registry values SelectPlaySound and SelectPrint; each becomes true
        /// only when its value is 1.
        /// </summary>
        private bool bPlaySound;
        private bool bPrint;
        /// <summary>
        /// Holds the last synchronous reply from the Enter handler; the popup resubmit thread uses
        /// its own local of the same name instead.
        /// </summary>
        private string strHttpResponse = "";  //提交请求返回的XMLstring
        private string strStatusCode;
        private string strErrorInfo; //提交系统中设置好的供用户查看的数据string
        /// <summary>
        /// Filled by GetDriverList. Combo index n (n ≥ 1) maps to element n - 1, because combo item
        /// 0 is the placeholder.
        /// </summary>
        private string[] pstrDriverID = null;  //司机ID列表
        /// <summary>
        /// Set on each submit; "-1" is sent when the placeholder (no driver) is selected.
        /// </summary>
        private string strDriverIDsubmit; //提交的司机ID
        private int iSuccess = 0;
        private int iNoDocument = 0;
        private int iFailed = 0;
        /// <summary>
        /// Becomes true only after a successful download, so a failed load is tried again on the
        /// next focus or arrow click.
        /// </summary>
        private bool bDriverListReady;  //司机列表是否准备完成
        /// <summary>
        /// Started in Load; aborted on Escape and by the quit path before the form closes.
        /// </summary>
        private Thread thTRDWifi;
        private Thread thTRDQuit;
        private bool bScanOrder;
        /// <summary>
        /// Records which SEUIC input method pBInputMode_Click switched to last, so each click
        /// alternates between the two.
        /// </summary>
        private bool bIM;
        /// <summary>
        /// Copy of Win32Api.CapsLock, refreshed every second by the status thread; it decides
        /// whether letter mode shows the upper-case icon.
        /// </summary>
        private bool bCP;
        /// <summary>
        /// True on entry, so submits go out at once until the user, or a failed network probe,
        /// switches to async.
        /// </summary>
        private bool bSync = true; //表示同步、异步状态

        /// <summary>
        /// Background thread body: blocks until the shared quit event in Win32Api is signalled,
        /// then closes this form.
        /// </summary>
        private void QuitThread()
        {
            Win32Api.mQuitEvent.WaitOne();
            safeQuit();
        }
        /// <summary>
        /// Aborts the status thread first, then closes. Off the UI thread, Close is marshalled
        /// through Invoke because WinForms controls may only be touched from the thread that
        /// created them.
        /// </summary>
        private void safeQuit()
        {
            if (this.InvokeRequired)
            {
                _SafeQuitCall g = delegate()
                {
                    this.Close();
                };
                thTRDWifi.Abort();
                this.Invoke(g);
            }
            else
            {
                thTRDWifi.Abort();
                this.Close();
            }
        }
        /// <summary>
        /// Loops on a background thread once per second. It shows the short time (format "t", e.g.
        /// 14:05), then updates the Wi-Fi and input-mode icons for the current device type. Each
        /// hardware query sits in its own try/catch so one failure does not end the loop; an
        /// unrecognised device type only updates the clock.
        /// </summary>
        private void WifiRSSIThread()
        {
            int iRssi;
            while (true)
            {
                System.Threading.Thread.Sleep(1000);

                DateTime CurrentTime = new DateTime();
                CurrentTime = System.DateTime.Now;
                string strT = CurrentTime.ToString("t");
                safeSetTimeText(strT);
                switch (Win32Api.strDeviceType)
                {
                    case "SEUIC":
                        //获取wifi信号强度
                        try
                        {
                            // If Wi-Fi is off the icon is left as it was.
                            if (SEUIC.D300CS.D300SysUI.GetWifiStatus())
                            {
                                if (SEUIC.D300CS.D300SysUI.CheckNetworkStatus())
                                {
                                    // Strength levels: 1 and 2 show bad, 3 middle, and 4 or any
                                    // other value good.
                                    iRssi = SEUIC.D300CS.D300SysUI.GetWifiStrength();
                                    if (iRssi == 1) safeSetWifiPicture(Properties.Resources.calmevia_button_wireless_rssi_bad);
                                    else if (iRssi == 2) safeSetWifiPicture(Properties.Resources.calmevia_button_wireless_rssi_bad);
                                    else if (iRssi == 3) safeSetWifiPicture(Properties.Resources.calmevia_button_wireless_rssi_middle);
                                    else if (iRssi == 4) safeSetWifiPicture(Properties.Resources.calmevia_button_wireless_rssi_good);
                                    else safeSetWifiPicture(Properties.Resources.calmevia_button_wireless_rssi_good);
                                }
                                else
                                {
                                    safeSetWifiPicture(Properties.Resources.calmevia_button_wireless_disconnected);
                                }
                            }
                        }
                        catch (Exception) { }
                        // Refreshes bCP before the input method is read, so case 3 below sees the
                        // current Caps Lock state.
                        safeClickButton();
                        //改写CAPS按键对应的图片 ，和输入法状态
                        try
                        {
                            int iIM = SEUIC.D300CS.D300SysUI.GetCurrentIM();

                            switch (iIM)
                            {
                                case 1:
                                    safeSetInputModePicture(Properties.Resources.calmevia_button_input_123);
                                    break;
                                case 2:
                                    safeSetInputModePicture(Properties.Resources.calmevia_button_input_A);
                                    break;
                                case 3:  //abc
                                    // Letter mode shows the upper-case icon while Caps Lock is on,
                                    // otherwise the lower-case one.
                                    if (bCP) safeSetInputModePicture(Properties.Resources.calmevia_button_input_A);
                                    else safeSetInputModePicture(Properties.Resources.calmevia_button_input_abc);
                                    break;
                                case 4:  //手写模式
                                    safeSetInputModePicture(Properties.Resources.calmevia_button_input_handwrite);
                                    break;
                                default:
                                    safeSetInputModePicture(Properties.Resources.calmevia_button_input_123);
                                    break;
                            }
                        }
                        catch (Exception)
                        {
                            // Any failure reading the input method falls back to the numeric icon.
                            safeSetInputModePicture(Properties.Resources.calmevia_button_input_123);
                        }
                        break;
                    case "UROVO":
                        //获取wifi信号强度
                        try
                        {
                            // If WLAN power is not on, the icon is left unchanged.
                            if (Urovo.Device.GetWlanPowerStatus() == 1)
                            {
                                // Signal bands: 0 shows disconnected, above -55 good, -55 through
                                // -75 middle, anything lower bad; e.g. -60 shows middle and -80
                                // shows bad.
                                iRssi = Urovo.Device.GetWlanSignalStrength();
                                if (iRssi == 0)
                                    safeSetWifiPicture(Properties.Resources.calmevia_button_wireless_disconnected);
                                else if (iRssi > -55)
                                    safeSetWifiPicture(Properties.Resources.calmevia_button_wireless_rssi_good);
                                else if (iRssi <= -55 && iRssi >= -75)
                                    safeSetWifiPicture(Properties.Resources.calmevia_button_wireless_rssi_middle);
                                else
                                    safeSetWifiPicture(Properties.Resources.calmevia_button_wireless_rssi_bad);
                            }
                        }
                        catch (Exception) { }
                        //改写CAPS按键对应的图片
                        try
                        {
                            // Keyboard modes 0, 1 and 2 select the numeric, lower-case and
                            // upper-case icons; any other value falls back to numeric.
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
                        catch (Exception)
                        {
                            safeSetInputModePicture(Properties.Resources.calmevia_button_input_123);
                        }
                        break;
                }
            }
        }
        /// <summary>
        /// Sets the Wi-Fi icon directly on the UI thread, or through Invoke when called from the
        /// status thread; the other safeSet helpers follow the same pattern for their own control.
        /// </summary>
        private void safeSetWifiPicture(Bitmap bmpFile)
        {
            if (this.pBWiFi.InvokeRequired)
            {
                _SafeSetWifiPictureCall g = delegate(Bitmap bmpfile)
                {
                    pBWiFi.Image = bmpfile;
                };
                this.Invoke(g, new object[] { bmpFile });
            }
            else
            {
                pBWiFi.Image = bmpFile;
            }
        }
        /// <summary>
        /// Called by the status thread each second; Invoke is synchronous, so that thread waits
        /// until the label has been updated.
        /// </summary>
        private void safeSetTimeText(string strText)
        {
            if (this.lbTime.InvokeRequired)
            {
                _SafeSetTimeTextCall g = delegate(string strtext)
                {
                    this.lbTime.Text = strtext;
                };
                this.Invoke(g, new object[] { strText });
            }
            else
            {
                this.lbTime.Text = strText;
            }
        }
        /// <summary>
        /// Runs on a background thread for the follow-up URL chosen in a server popup, passed in as
        /// strUrl. It handles the reply with the same HandleSubmitSuccess, so a reply that
        /// carries another popupConfig can chain further requests.
        /// </summary>
        private void HttpSubmitRequestThread(string strUrl)
        {
            XmlDocument xmldoc = null;
            XmlNodeList xnList = null;

            // These locals hide the same-named fields, so this thread leaves the form's
            // strErrorInfo, strStatusCode and strHttpResponse as they were.
            string strErrorInfo = "";
            string strPrintInfo = "";
            string strShouldShock = "";
            string strWavPath = "";
            string strStatusCode = "";
            // Uses the same token and the same 10000 timeout argument as the Enter path.
            string strHttpResponse = Win32Api.HttpSubmitRequestURL(strUrl,
                                                      strAuthToken,
                                                      10000);
            if (strHttpResponse.Length == 0)//通讯失败
            {
                return;
            }

            try
            {
                xmldoc = new XmlDocument();
                xmldoc.LoadXml(strHttpResponse);
                xnList = xmldoc.GetElementsByTagName("statuscode");
                foreach (XmlNode xn in xnList)
                {
                    // If several statuscode elements exist, the last one wins.
                    strStatusCode = xn.InnerText;
                }
                // This runs on a background thread, so the label and counter change through the
                // Invoke helpers rather than directly as in the Enter handler.
                safeSetOrderNumberText("");
                if (strStatusCode == "000000")
                {
                    // Status 000000 counts the waybill as done: the P5B counter is read,
                    // incremented, written back, then read again for display.
                    Win32Api.SetHandledSerialNum("P5B", Win32Api.GetHandledSerialNum("P5B") + 1);
                    safeSetFinishSubmitInfoText(Win32Api.GetHandledSerialNum("P5B").ToString()); 
                }
                HandleSubmitSuccess(ref strErrorInfo,
                                        ref strPrintInfo,
                                        ref strShouldShock,
                                        ref strWavPath,
                                        xmldoc,
                                        ref xnList);
            }
            catch (Exception ex)
            {
                // Any load or handling error opens a dialog with the message and stack trace,
                // unless the message text equals that exact string.
                if (ex.Message != "ThreadAbortException")
                {
                    MessageErrorInfoForm mf = new MessageErrorInfoForm(ex.Message.ToString(), ex.Message + "\r\n" + ex.StackTrace + "\r\n", "确定", "");
                    mf.Location = new Point(20, 89);
                    mf.ShowDialog();
                }

            }
        }
        /// <summary>
        /// Applies a reply XML for both the Enter handler and the popup resubmit thread.
        /// GetElementsByTagName searches the whole document, and each loop keeps the last node's
        /// text, which is also returned through the ref parameters. The steps run in order:
        /// errorinfo shown in black, printinfo printed, shouldShock vibration, wavPath sound, then
        /// the popupConfig dialog. Its OK or Cancel URL starts HttpSubmitRequestThread, which calls
        /// back here, so replies can chain further popups.
        /// </summary>
        private void HandleSubmitSuccess(ref string strErrorInfo,
                                        ref string strPrintInfo,
                                        ref string strShouldShock,
                                        ref string strWavPath,
                                        XmlDocument xmldoc,
                                        ref XmlNodeList xnList)
        {
            string strCancelText = "", strCancelUrl = "", strOKText = "", strOKUrl = "", strText = "";
            xnList = xmldoc.GetElementsByTagName("errorinfo");
            foreach (XmlNode xn in xnList)
            {
                strErrorInfo = xn.InnerText;
                // The colour is set to black for each message; nothing in this form sets any other
                // colour.
                safeSetOrderNumberColor(Color.Black);
                safeSetOrderNumberText(strErrorInfo);
            }
            xnList = xmldoc.GetElementsByTagName("printinfo");
            foreach (XmlNode xn in xnList)
            {
                strPrintInfo = xn.InnerText;
                // Empty print text, or printing switched off in the registry, skips the printer.
                if (strPrintInfo != "" && bPrint)
                {
                    Win32Api.PrintInfomation(strPrintInfo, "");
                }

            }
            xnList = xmldoc.GetElementsByTagName("shouldShock");
            foreach (XmlNode xn in xnList)
            {
                strShouldShock = xn.InnerText;
                if (strShouldShock == "true")//判断是否需要手机振动，如果需要振动才调用系统振动函数
                {
                    // Vibration runs on its own background thread so this method does not wait for
                    // it.
                    Thread Th = new Thread(Win32Api.VibrateDevice);
                    Th.IsBackground = true;
                    Th.Start();

                }

            }

            xnList = xmldoc.GetElementsByTagName("wavPath");
            foreach (XmlNode xn in xnList)
            {
                strWavPath = xn.InnerText;
                if (bPlaySound)
                {
                    string strLocalPath = "";
                    // Only downloads when sound is enabled. On success strLocalPath holds a name
                    // relative to the device folder, which is joined back to that folder for
                    // playback.
                    if (Win32Api.DownloadWavFile(strWavPath, "\\ResidentFlash\\CALMEVIA30\\", strAuthToken, ref strLocalPath, false))
                    {
                        try
                        {
                            SoundPlayer wavPlayer = new SoundPlayer("\\ResidentFlash\\CALMEVIA30\\" + strLocalPath);
                            // SoundPlayer.Play does not block; an unplayable file is ignored by
                            // the empty catch.
                            wavPlayer.Play();
                        }
                        catch (System.Exception ex)
                        {

                        }

                    }

                }

            }
            xnList = xmldoc.GetElementsByTagName("popupConfig");
            // Popup fields are read only when a popupConfig element exists. Missing fields stay
            // empty, and an empty URL means that button sends nothing.
            if (xnList.Count != 0)
            {
                xnList = xmldoc.GetElementsByTagName("cancelText");
                foreach (XmlNode xn in xnList)
                {
                    strCancelText = xn.InnerText;
                }
                xnList = xmldoc.GetElementsByTagName("cancelUrl");
                foreach (XmlNode xn in xnList)
                {
                    strCancelUrl = xn.InnerText;
                }
                xnList = xmldoc.GetElementsByTagName("okText");
                foreach (XmlNode xn in xnList)
                {
                    strOKText = xn.InnerText;
                }
                xnList = xmldoc.GetElementsByTagName("okUrl");
                foreach (XmlNode xn in xnList)
                {
                    strOKUrl = xn.InnerText;
                }
                xnList = xmldoc.GetElementsByTagName("text");
                foreach (XmlNode xn in xnList)
                {
                    strText = xn.InnerText;
                }
                // The dialog is modal, so the calling thread waits for the user's answer before
                // any follow-up request starts.
                MessageErrorInfoForm m_e = new MessageErrorInfoForm(strText, "", strOKText, strCancelText);
                m_e.Location = new Point(20, 89);
                m_e.ShowDialog();
                if (m_e.bOK)
                {
                    if (strOKUrl != "")
                    {

                        Thread m_Th = null;

                        // The lambda captures the chosen URL, and the reply is handled on the new
                        // thread by HttpSubmitRequestThread.
                        m_Th = new Thread(() => HttpSubmitRequestThread(strOKUrl));
                        m_Th.IsBackground = true;
                        m_Th.Start();


                    }
                }
                else
                {
                    if (strCancelUrl != "")
                    {

                        Thread m_Th = null;

                        m_Th = new Thread(() => HttpSubmitRequestThread(strCancelUrl));
                        m_Th.IsBackground = true;
                        m_Th.Start();

                    }
                }

            }

        }
        private void safeSetOrderNumberColor(Color CLR)
        {
            if (this.lbOrderNumber.InvokeRequired)
            {
                _SafeSetOrderNumberColorCall g = delegate(Color clr)
                {
                    this.lbOrderNumber.ForeColor = clr;
                };
                this.Invoke(g, new object[] { CLR });
            }
            else
            {
                this.lbOrderNumber.ForeColor = CLR;
            }
        }
        /// <summary>
        /// Called both from the UI thread and from the resubmit thread; InvokeRequired chooses
        /// between direct assignment and Invoke.
        /// </summary>
        private void safeSetOrderNumberText(string strText)
        {
            if (this.lbOrderNumber.InvokeRequired)
            {
                _SafeSetOrderNumberTextCall g = delegate(string strtext)
                {
                    this.lbOrderNumber.Text = strtext;
                };
                this.Invoke(g, new object[] { strText });
            }
            else
            {
                this.lbOrderNumber.Text = strText;
            }
        }




        #endregion

        #region Method

        #region Constructor Method
        /// <summary>
        /// Stores the login details and shows company info, branch and real name in the footer
        /// label. No network call happens until the driver list or a submit is requested.
        /// </summary>
        public BranchImportBaleForm(string strUName, string strAToken, string strRName, string strBName)
        {
            InitializeComponent();
            strUserName = strUName;
            strAuthToken = strAToken;
            strRealName = strRName;
            strBranchName = strBName;

            this.lbNameAndBranch.Text = Win32Api.strCompanyInfo + " " + strBName + " " + strRName;
        }
        #endregion

        #region Form Load and Close
        /// <summary>
        /// Sets the artwork, reads device state for the Wi-Fi and Bluetooth icons, selects the
        /// driver placeholder, loads the registry options, starts the two background threads and
        /// offers to resume the P5B counter.
        /// </summary>
        private void BranchImportBaleForm_Load(object sender, EventArgs e)
        {
            pbBranchImport.Image = CALMEVIA.Properties.Resources.calmevia_bg_branch_import_bale;
            pbBranchImportBaleEnterSerialNumber.Image = CALMEVIA.Properties.Resources.calmevia_bg_branch_import_bale_enter_serial_number;
            pbBranchImportDetail.Image = CALMEVIA.Properties.Resources.calmevia_bg_back_branch_import_submit_detail;
            pbDriverDown.Image = CALMEVIA.Properties.Resources.calmevia_import_down;

            pBAsync.Image = CALMEVIA.Properties.Resources.calmevia_button_async_disable;
            pBSync.Image = CALMEVIA.Properties.Resources.calmevia_button_sync_enable;
            pBCheckAsyncUD.Image = CALMEVIA.Properties.Resources.calmevia_check_async_upload_data;
            pBLoadOfflineData.Image = CALMEVIA.Properties.Resources.calmevia_load_offline_data;
            switch (Win32Api.strDeviceType)
            {
                case "SEUIC":
                    try
                    {
                        if (SEUIC.D300CS.D300SysUI.GetWifiStatus())
                        {
                            pBWiFi.Image = Properties.Resources.calmevia_button_wireless;
                        }
                        else
                        {
                            pBWiFi.Image = Properties.Resources.calmevia_button_wireless_closed;
                        }
                        // When Bluetooth is on, the printer is opened at once, and the icon shows
                        // connected only if the open succeeds.
                        if (SEUIC.D300CS.D300SysUI.BTGetStatus() == 1)//获取
                        {
                            if (!JQSDK_ZH.JQSDK_JPL.jq_printer_open(8, 115200))
                            {
                                pBBT.Image = Properties.Resources.calmevia_button_bt_closed;
                            }
                            else
                            {
                                pBBT.Image = Properties.Resources.calmevia_button_bt;//注意 第一个参数UART_STRUCT   533 = 8 ， 26 = 4
                            }
                        }
                        else
                        {
                            // When Bluetooth is off it is switched on, but the icon stays closed
                            // either way because no printer is opened here; only a failed
                            // switch-on shows the error dialog.
                            if (!SEUIC.D300CS.D300SysUI.BTEnable())
                            {
                                pBBT.Image = Properties.Resources.calmevia_button_bt_closed;
                                MessageErrorInfoForm m_e = new MessageErrorInfoForm("打开蓝牙模块失败", "", "确定", "");
                                m_e.Location = new Point(20, 89);
                                m_e.ShowDialog();
                            }
                            else
                            {
                                pBBT.Image = Properties.Resources.calmevia_button_bt_closed;
                            }
                        }
                    }
                    catch (Exception)
                    {
                        // Any device error leaves both icons in the closed state.
                        pBWiFi.Image = Properties.Resources.calmevia_button_wireless_closed;
                        pBBT.Image = Properties.Resources.calmevia_button_bt_closed;

                    }
                    break;

                case "UROVO":
                    try
                    {
                        if (Urovo.Device.GetWlanPowerStatus() == 1)
                        {
                            pBWiFi.Image = Properties.Resources.calmevia_button_wireless;
                        }
                        else
                        {
                            pBWiFi.Image = Properties.Resources.calmevia_button_wireless_closed;
                        }
                        if (Urovo.Device.GetBthPowerStatus() == 1)
                        {
                            if (!JQSDK_ZH.JQSDK_JPL.jq_printer_open(8, 115200))
                            {
                                pBBT.Image = Properties.Resources.calmevia_button_bt_closed;
                            }
                            else
                            {
                                pBBT.Image = Properties.Resources.calmevia_button_bt;//注意 第一个参数UART_STRUCT   533 = 8 ， 26 = 4
                            }
                        }
                        else
                        {
                            if (!Urovo.Device.EnableBthModule())
                            {
                                pBBT.Image = Properties.Resources.calmevia_button_bt_closed;
                                MessageErrorInfoForm m_e = new MessageErrorInfoForm("打开蓝牙模块失败", "", "确定", "");
                                m_e.Location = new Point(20, 89);
                                m_e.ShowDialog();
                            }
                            else
                            {
                                pBBT.Image = Properties.Resources.calmevia_button_bt_closed;
                            }
                        }
                    }
                    catch (Exception)
                    {
                        pBWiFi.Image = Properties.Resources.calmevia_button_wireless_closed;
                        pBBT.Image = Properties.Resources.calmevia_button_bt_closed;

                    }

                    // Only this device type sets the input icon at load; on SEUIC it first appears
                    // when the status thread runs about a second later.
                    try
                    {
                        switch (Urovo.Device.GetKeyboardMode())
                        {
                            case 0:
                                pBInputMode.Image = Properties.Resources.calmevia_button_input_123;
                                break;
                            case 1:
                                pBInputMode.Image = Properties.Resources.calmevia_button_input_abc;
                                break;
                            case 2:
                                pBInputMode.Image = Properties.Resources.calmevia_button_input_A;
                                break;
                            default:
                                pBInputMode.Image = Properties.Resources.calmevia_button_input_123;
                                break;
                        }
                    }
                    catch (Exception)
                    {
                        pBInputMode.Image = Properties.Resources.calmevia_button_input_123;
                    }
                    break;
            }
            pBBranchFinishImportSubmit.Image = CALMEVIA.Properties.Resources.calmevia_branch_finishimport_submit;
            // Index 0 is the placeholder driver item, which submits driver id -1.
            cbDriver.SelectedIndex = 0;
            try
            {
                // The key is opened with write access. If the key or either value is missing, the
                // access or cast throws and the outer catch swallows it, which also skips starting
                // the threads and restoring the counter below.
                RegistryKey m_rk = Registry.LocalMachine.OpenSubKey("Software\\CALMEVIA30", true);
                if ((int)m_rk.GetValue("SelectPlaySound") == 1)
                {
                    bPlaySound = true;
                }
                if ((int)m_rk.GetValue("SelectPrint") == 1)
                {
                    bPrint = true;
                }

                // Both threads are marked as background threads, so they do not keep the process
                // alive.
                thTRDWifi = new System.Threading.Thread(WifiRSSIThread);
                thTRDWifi.IsBackground = true;
                thTRDWifi.Start();

                thTRDQuit = new System.Threading.Thread(QuitThread);
                thTRDQuit.IsBackground = true;
                thTRDQuit.Start();

                this.tbBaleNo.Focus();
                try
                {
                    // A non-zero P5B counter is left from an earlier session. Yes keeps and shows
                    // it, No resets it to 0; e.g. a stored 7 answered with Yes shows 7.
                    int iHandledSerialNum = Win32Api.GetHandledSerialNum("P5B"); ;
                    if (iHandledSerialNum > 0)
                    {
                        //询问是否继续未完成的工作
                        MessageErrorInfoForm m_e = new MessageErrorInfoForm("上次操作未完成，是否继续？", "", "是", "否");
                        m_e.Location = new Point(20, 89);
                        m_e.ShowDialog();
                        if (m_e.bOK)
                        {
                            lbSuccessCwbNum.Text = iHandledSerialNum.ToString();
                        }
                        else
                        {
                            Win32Api.SetHandledSerialNum("P5B", 0);
                            lbSuccessCwbNum.Text = "0";
                        }
                    }
                    else
                    {
                        lbSuccessCwbNum.Text = iHandledSerialNum.ToString();
                    }
                }
                catch (System.Exception ex)
                {

                }

            }
            catch (Exception ex)
            {
            }
        }
        /// <summary>
        /// Handled at form level because KeyPreview is on, so keys arrive before the focused text
        /// box sees them. Enter works in two steps: with a bale number but no waybill it locks the
        /// bale box and shows the waybill box; with both filled it submits the waybill.
        /// </summary>
        private void BranchImportBaleForm_KeyDown(object sender, KeyEventArgs e)
        {
            XmlDocument xmldoc = null;
            XmlNodeList xnList = null;
            string strErrorInfo = "";
            string strPrintInfo = "";
            string strShouldShock = "";
            string strWavPath = "";
            switch (e.KeyCode)
            {
                case Keys.Enter:
                    if (tbBaleNo.Text != "")
                    {

                        int iBaleNum = -1;
                        try
                        {
                            // Non-numeric text leaves iBaleNum at -1 and passes the check below;
                            // only text that parses to zero, such as "0" or "000", is rejected.
                            iBaleNum = Int32.Parse(tbBaleNo.Text);
                        }
                        catch (System.Exception ex)
                        {

                        }
                        if (iBaleNum == 0)
                        {
                            MessageErrorInfoForm m_e = new MessageErrorInfoForm("包号不能为0", "", "确定", "");
                            m_e.Location = new Point(20, 89);
                            m_e.ShowDialog();
                            return;
                        }

                        //校验单号
                        if (tbSerialNumber.Text != "")
                        {
                            string strCwb = this.tbSerialNumber.Text;
                            string strData;
                            // Item 0 is the placeholder, so combo index n uses pstrDriverID[n -
                            // 1]; e.g. index 2 takes the second driver and gives strData
                            // "0_0_<id>_P5B".
                            if (cbDriver.SelectedIndex == 0)
                            {
                                strDriverIDsubmit = "-1";
                                strData = "0_0_0_P5B";
                            }
                            else
                            {
                                strDriverIDsubmit = pstrDriverID[cbDriver.SelectedIndex - 1];
                                strData = "0_0_" + strDriverIDsubmit + "_P5B";
                            }
                            // E.g. waybill A1, no driver and bale 12 give
                            // "&requestparam=branchimport_submit&cwb=A1&driverid=-1&baleno=12".
                            string strParams = strR + "branchimport_submit" + strN + strCwb + strD + strDriverIDsubmit + strBN + tbBaleNo.Text;

                            if (bSync)
                            {
                                //发送网络请求
                                strHttpResponse = Win32Api.HttpSubmitRequest(strData,
                                                                         strAuthToken,
                                                                         strParams,
                                                                         10000,
                                                                         true);
                                // An empty response is treated as a communication failure. A
                                // second 5-second probe then decides what to do. If the probe also
                                // returns nothing, the form switches to async mode and queues this
                                // waybill under "P5B". If the probe answers, an error is shown and
                                // the waybill is kept for a retry.
                                if (strHttpResponse.Length == 0)//通讯失败
                                {
                                    //查看是否超时
                                    if (Win32Api.HttpSubmitRequestTime(5000, true).Length == 0)
                                    {
                                        MessageErrorInfoForm m_e = new MessageErrorInfoForm("网络断开,进入异步模式!", "", "确定", "");
                                        m_e.Location = new Point(20, 89);
                                        m_e.ShowDialog();
                                        safeClickAsyncButton();
                                        // safeClickAsyncButton above has already set bSync false,
                                        // so later waybills go straight to the queue without a
                                        // network try.
                                        string strReturn = Win32Api.SaveAsyncOperateTypeAndSerialNumber("P5B", strCwb, strData, strAuthToken, strParams);
                                        if (strReturn != "")
                                        {
                                            MessageErrorInfoForm merr = new MessageErrorInfoForm(strReturn, "", "确定", "");
                                            merr.Location = new Point(20, 89);
                                            merr.ShowDialog();
                                        }
                                        else
                                        {
                                            safeSetOrderNumberText("单号：" + strCwb + "已提交后台异步提交");
                                        }

                                    }
                                    else
                                    {
                                        MessageErrorInfoForm retryForm = new MessageErrorInfoForm("提交失败,请重试!", "", "确定", "");
                                        retryForm.Location = new Point(20, 89);
                                        retryForm.ShowDialog();
                                        return;
                                    }
                                    // The waybill field is cleared once the waybill is queued or
                                    // queueing failed, so the next scan starts empty.
                                    this.tbSerialNumber.Text = "";
                                    return;

                                }
                                try
                                {


                                    xmldoc = new XmlDocument();
                                    xmldoc.LoadXml(strHttpResponse);
                                    xnList = xmldoc.GetElementsByTagName("statuscode");
                                    foreach (XmlNode xn in xnList)
                                    {
                                        // strStatusCode here is the form field, unlike the local
                                        // in the resubmit thread.
                                        strStatusCode = xn.InnerText;
                                    }
                                    lbOrderNumber.Text = "";
                                    // Same success rule as the resubmit thread, but the label is
                                    // set directly because this runs on the UI thread.
                                    if (strStatusCode == "000000")
                                    {
                                        Win32Api.SetHandledSerialNum("P5B", Win32Api.GetHandledSerialNum("P5B") + 1);
                                        lbSuccessCwbNum.Text = Win32Api.GetHandledSerialNum("P5B").ToString();
                                       }
                                    // Called on the UI thread here, so any popup appears modally
                                    // over this form.
                                    HandleSubmitSuccess(ref strErrorInfo,
                                                            ref strPrintInfo,
                                                            ref strShouldShock,
                                                            ref strWavPath,
                                                            xmldoc,
                                                            ref xnList);
                                }
                                catch (System.Exception ex)
                                {
                                    if (ex.Message != "ThreadAbortException")
                                    {
                                        MessageErrorInfoForm m_e = new MessageErrorInfoForm(ex.Message.ToString(), ex.Message + "\r\n" + ex.StackTrace + "\r\n", "确定", "");
                                        m_e.Location = new Point(20, 89);
                                        m_e.ShowDialog();
                                    }

                                }
                            }
                            else
                            {
                                //保存异步数据到文件
                                string strReturn = Win32Api.SaveAsyncOperateTypeAndSerialNumber("P5B", strCwb, strData, strAuthToken, strParams);
                                // An empty return is taken as success; any other text is shown as
                                // the error.
                                if (strReturn != "")
                                {
                                    MessageErrorInfoForm merr = new MessageErrorInfoForm(strReturn, "", "确定", "");
                                    merr.Location = new Point(20, 89);
                                    merr.ShowDialog();
                                }
                                else
                                {
                                    safeSetOrderNumberText("单号：" + strCwb + "已提交后台异步提交");
                                }

                            }


                            // Cleared after every submit that gets this far, ready for the next
                            // scan. The bale number stays, so a whole bale can be scanned against
                            // it.
                            this.tbSerialNumber.Text = "";
                        }
                        else
                        {
                            // First Enter after a bale number: the bale box is locked so every
                            // following waybill uses the same bale until the finish button unlocks
                            // it.
                            this.tbBaleNo.Enabled = false;
                            this.pbBranchImportBaleEnterSerialNumber.Visible = true;
                            this.tbSerialNumber.Visible = true;
                            this.tbSerialNumber.Focus();
                            // The side button matches the mode: offline loading in sync mode, the
                            // queued-data view in async mode.
                            if (bSync)
                                pBLoadOfflineData.Visible = true;
                            else
                                pBCheckAsyncUD.Visible = true;

                        }
                    }
                    else//包号为空的情况，聚焦到包号
                    {
                        // Enter with no bale number clears any waybill text and returns focus to
                        // the bale box.
                        this.tbSerialNumber.Text = "";
                        this.tbBaleNo.Focus();
                    }

                    
                    break;
                case Keys.Escape:
                    // Escape stops both background threads, then closes the form.
                    thTRDQuit.Abort();
                    thTRDWifi.Abort();
                    this.Close();
                    break;
                case Keys.F11:
                case Keys.F12:
                    // F11 and F12 toggle the soft input panel; Win32Api.bSIP is shared state that
                    // pBWiFi_Click also sets.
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
                    break;

            }
        }
        #endregion

        #region Get Driver List

        /// <summary>
        /// Requests the driver list synchronously and fills pstrDriverID and cbDriver together.
        /// Each user element is parsed again on its own, so its userid and username are looked up
        /// only inside it. Users without a userid are skipped and leave unused slots at the end of
        /// the array, and a user without a username is listed as "空". Returns false on an empty
        /// reply or any XML error, leaving in the combo whatever was added before the error.
        /// </summary>
        private bool GetDriverList()
        {
            XmlDocument xmldoc = null;
            XmlNodeList xnList = null;
            XmlDocument xmldoc2 = null;
            XmlNodeList xnList2 = null;

            string strAdminCommand = strR + "selectdriverlist";
            string strLocalHttpResponse = Win32Api.HttpSubmitRequest("0_0_0_P5B",
                                                        strAuthToken,
                                                        strAdminCommand,
                                                        10000,
                                                        true);
            if (strLocalHttpResponse.Length == 0)
            {
                return false;
            }

            try
            {
                xmldoc = new XmlDocument();
                xmldoc.LoadXml(strLocalHttpResponse);
                int i = 0;
                xnList = xmldoc.GetElementsByTagName("user");
                pstrDriverID = new string[xnList.Count];
                foreach (XmlNode xn in xnList)
                {
                    xmldoc2 = new XmlDocument();
                    xmldoc2.LoadXml(xn.OuterXml);
                    xnList2 = xmldoc2.GetElementsByTagName("userid");
                    if (xnList2.Count != 0)
                    {
                        foreach (XmlNode xnEx in xnList2)
                        {
                            // If a user has several userid elements, the last one is kept.
                            pstrDriverID[i] = xnEx.InnerText;
                        }
                        xnList2 = xmldoc2.GetElementsByTagName("username");
                        if (xnList2.Count == 0) cbDriver.Items.Add("空");
                        else
                        {
                            foreach (XmlNode xnEx in xnList2)
                            {
                                cbDriver.Items.Add(xnEx.InnerText);
                            }
                        }



                        i++;
                    }

                }

                return true;

            }
            catch (Exception ex)
            {

                return false;
            }


        }
        /// <summary>
        /// Loads the drivers on first use, then sends CB_SHOWDROPDOWN with 1 to open the list
        /// without the user touching the combo.
        /// </summary>
        private void pbDriverDown_Click(object sender, EventArgs e)
        {
            if (!bDriverListReady)
            {
                if (GetDriverList())
                {
                    bDriverListReady = true;
                }
            }
            Win32Api.SendMessage(this.cbDriver.Handle, Win32Api.CB_SHOWDROPDOWN, 1, 0);
        }
        /// <summary>
        /// After a driver is picked, focus goes to the waybill box if a bale number is present,
        /// otherwise to the bale box.
        /// </summary>
        private void cbDriver_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (tbBaleNo.Text != "")
                this.tbSerialNumber.Focus();
            else
                this.tbBaleNo.Focus();
        }
        /// <summary>
        /// Same one-time lazy load as the arrow button, so the list is fetched whenever the combo
        /// gets focus before a successful load.
        /// </summary>
        private void cbDriver_GotFocus(object sender, EventArgs e)
        {
            if (!bDriverListReady)
            {
                if (GetDriverList())
                {
                    bDriverListReady = true;
                }
            }
        }
        #endregion

        /// <summary>
        /// Ends a bale: resets the P5B counter and reopens bale entry. Enabled is set before Focus
        /// because a disabled box cannot take focus. Clearing tbBaleNo fires tbBaleNo_TextChanged,
        /// which hides the waybill prompt image.
        /// </summary>
        private void pBBranchFinishImportSubmit_Click(object sender, EventArgs e)
        {
            Win32Api.SetHandledSerialNum("P5B", 0);
            lbSuccessCwbNum.Text = "0";

            this.tbBaleNo.Enabled = true;
            this.tbBaleNo.Focus();
            this.tbBaleNo.Text = "";
            this.lbOrderNumber.Text = "";
            this.tbSerialNumber.Text = "";
            this.tbSerialNumber.Visible = false;
        }


        /// <summary>
        /// After the printer settings dialog, the icon follows the dialog's result, or a fresh
        /// attempt to open the printer when the dialog did not connect.
        /// </summary>
        private void pBBT_Click(object sender, EventArgs e)
        {
            BTPrinterCfgForm BTPCF = new BTPrinterCfgForm();
            BTPCF.ShowDialog();
            try
            {
                if (BTPCF.bConnected)
                    pBBT.Image = Properties.Resources.calmevia_button_bt;
                else
                {
                    if (!JQSDK_ZH.JQSDK_JPL.jq_printer_open(8, 115200))
                    {
                        pBBT.Image = Properties.Resources.calmevia_button_bt_closed;
                    }
                    else
                    {
                        pBBT.Image = Properties.Resources.calmevia_button_bt;//注意 第一个参数UART_STRUCT   533 = 8 ， 26 = 4
                    }
                }
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Shows the soft keyboard and broadcasts a window message to all top-level windows through
        /// HWND_BROADCAST.
        /// </summary>
        private void pBWiFi_Click(object sender, EventArgs e)
        {
            Win32Api.SipShowIM(Win32Api.SIPF_ON);
            Win32Api.bSIP = true;
            Win32Api.PostMessage((IntPtr)Win32Api.HWND_BROADCAST, 0x8064, 1, (IntPtr)0x203);
        }
        private void safeSetInputModePicture(Bitmap bmpFile)
        {
            if (this.pBInputMode.InvokeRequired)
            {
                _SafeSetInputModePictureCall g = delegate(Bitmap bmpfile)
                {
                    pBInputMode.Image = bmpfile;
                };
                this.Invoke(g, new object[] { bmpFile });
            }
            else
            {
                pBInputMode.Image = bmpFile;
            }
        }
        /// <summary>
        /// Runs pBCaps_Click on the UI thread; the status thread calls this every second to refresh
        /// bCP.
        /// </summary>
        private void safeClickButton()
        {
            if (this.InvokeRequired)
            {
                _SafeClickButtonCall g = delegate()
                {
                    pBCaps_Click(null, null);
                   
                };
                this.Invoke( g);
            }
            else
            {
                pBCaps_Click(null, null);
            }
        }
        /// <summary>
        /// Also used without a real click: pBCaps is hidden, and safeClickButton calls this with
        /// null arguments.
        /// </summary>
        private void pBCaps_Click(object sender, EventArgs e)
        {
            if (Win32Api.CapsLock)
            {
                bCP = true;
            }
            else
            {
                bCP = false;
            }

        }
        /// <summary>
        /// On SEUIC devices each click alternates between the numeric input method and the one at
        /// index 2; on other device types the click does nothing.
        /// </summary>
        private void pBInputMode_Click(object sender, EventArgs e)
        {
            switch (Win32Api.strDeviceType)
            {
                case "SEUIC":
                    try
                    {
                        if (bIM)
                        {
                            SEUIC.D300CS.D300SysUI.SetNumberIM();
                            bIM = false;
                        }
                        else
                        {
                            SEUIC.D300CS.D300SysUI.SetCurrentIMByIndex(2);
                            bIM = true;
                        }
                    }
                    catch (System.Exception ex)
                    {

                    }
                    break;
            }
        }
        /// <summary>
        /// Updates the success counter label; the resubmit thread reaches it through Invoke.
        /// </summary>
        private void safeSetFinishSubmitInfoText(string strText)
        {
            if (this.lbSuccessCwbNum.InvokeRequired)
            {
                _SafeSetFinishSubmitInfoTextCall g = delegate(string strtext)
                {
                    this.lbSuccessCwbNum.Text = strtext;
                };
                this.Invoke(g, new object[] { strText });
            }
            else
            {
                this.lbSuccessCwbNum.Text = strText;
            }
        }


        #region 异步同步状态切换事件
        /// <summary>
        /// Switching to sync shows the offline-data button and hides the async viewer; a click
        /// while already in sync does nothing.
        /// </summary>
        private void pBSync_Click(object sender, EventArgs e)
        {
            if (bSync == false)
            {
                pBAsync.Image = Properties.Resources.calmevia_button_async_disable;
                pBSync.Image = Properties.Resources.calmevia_button_sync_enable;
                this.pBCheckAsyncUD.Visible = false;
                this.pBLoadOfflineData.Visible = true;
                this.lbOrderNumber.Text = "";
                bSync = true;

            }
        }

        /// <summary>
        /// Switching to async hides offline loading, and the async viewer appears only once a bale
        /// number is present, matching the Enter handler. safeClickAsyncButton also calls this when
        /// the network probe fails.
        /// </summary>
        private void pBAsync_Click(object sender, EventArgs e)
        {
            if (bSync == true)
            {
                pBAsync.Image = Properties.Resources.calmevia_button_async_enable;
                pBSync.Image = Properties.Resources.calmevia_button_sync_disable;
                if (this.tbBaleNo.Text == "")
                {
                    this.pBCheckAsyncUD.Visible = false;
                    this.pBLoadOfflineData.Visible = false;
                }
                else
                {
                    this.pBCheckAsyncUD.Visible = true;
                    this.pBLoadOfflineData.Visible = false;
                }
                this.lbOrderNumber.Text = "";
                bSync = false;
            }
        }
        #endregion

        #region 加载脱机数据，不需要校验单号对应状态
        /// <summary>
        /// Opens the offline loader for the current driver. Unlike the Enter path, the parameter
        /// string ends with the waybill key and no value, and has no bale number; e.g.
        /// "&amp;requestparam=branchimport_submit&amp;driverid=-1&amp;cwb=".
        /// </summary>
        private void pBLoadOfflineData_Click(object sender, EventArgs e)
        {
            string strParams = "", strPost = "";
            if (cbDriver.SelectedIndex == 0)
            {
                strDriverIDsubmit = "-1";
                strPost = "0_0_0_P5B";
            }
            else
            {
                strDriverIDsubmit = pstrDriverID[cbDriver.SelectedIndex - 1];
                strPost = "0_0_" + strDriverIDsubmit + "_P5B";
            }
            strParams = strR + "branchimport_submit" + strD + strDriverIDsubmit + strN;
            LoadOffLineDataForm LOLDF = new LoadOffLineDataForm("P5B", strUserName, strAuthToken, strRealName, strBranchName, "包号到货-脱机版", strPost, strParams);
            LOLDF.ShowDialog();
        }
        #endregion
        #region 异步数据查看
        private void pBCheckAsyncUD_Click(object sender, EventArgs e)
        {
            // Shows the waybills queued under P5B.
            CheckUploadDataForm CUD = new CheckUploadDataForm("P5B", "包号到货-查看异步数据");
            CUD.ShowDialog();
        }
        #endregion

        /// <summary>
        /// Runs pBAsync_Click on the UI thread; from the Enter handler it is already there and
        /// calls it directly.
        /// </summary>
        private void safeClickAsyncButton()
        {
            if (this.InvokeRequired)
            {
                _SafeClickAsyncButtonCall g = delegate()
                {
                    pBAsync_Click(null, null);
                };
                this.Invoke(g);
            }
            else
            {
                pBAsync_Click(null, null);
            }
        }

        /// <summary>
        /// Clearing the bale number hides the waybill prompt, the waybill box and the async viewer.
        /// In async mode the offline button is hidden too, while in sync mode it keeps its current
        /// visibility.
        /// </summary>
        private void tbBaleNo_TextChanged(object sender, EventArgs e)
        {
            if (tbBaleNo.Text == "")
            {
                if (bSync)
                {
                    this.pbBranchImportBaleEnterSerialNumber.Visible = false;
                    this.tbSerialNumber.Visible = false;
                    this.pBCheckAsyncUD.Visible = false;
                }
                else
                {
                    this.pbBranchImportBaleEnterSerialNumber.Visible = false;
                    this.tbSerialNumber.Visible = false;
                    pBCheckAsyncUD.Visible = false;
                    this.pBLoadOfflineData.Visible = false;
                }
            }

        }

        #endregion

        /// <summary>
        /// Delegate types passed to Invoke by the marshalling helpers above, one for each
        /// signature.
        /// </summary>
        private delegate void _SafeClickAsyncButtonCall();
        private delegate void _SafeClickButtonCall();
        private delegate void _SafeQuitCall();
        private delegate void _SafeSetFinishSubmitInfoTextCall(string strText);
        private delegate void _SafeSetInputModePictureCall(Bitmap bmpFile);
        private delegate void _SafeSetOrderNumberColorCall(Color CLR);
        private delegate void _SafeSetOrderNumberTextCall(string strText);
        private delegate void _SafeSetTimeTextCall(string strText);
        private delegate void _SafeSetWifiPictureCall(Bitmap bmpFile);

        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Disposes the designer's components container, then the base form.
        /// </summary>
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
        /// Designer layout for a 240 by 320 screen. KeyPreview is on so the form receives keys
        /// first. cbDriver starts with a placeholder item that shifts driver indexes by one. The
        /// waybill box, its prompt image, pBCaps and the two extra count labels start hidden.
        /// </summary>
        private void InitializeComponent()
        {
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.pBAsync = new System.Windows.Forms.PictureBox();
            this.pBSync = new System.Windows.Forms.PictureBox();
            this.pBCaps = new System.Windows.Forms.PictureBox();
            this.pBInputMode = new System.Windows.Forms.PictureBox();
            this.lbLessCwbNum = new System.Windows.Forms.Label();
            this.lbMoreCwbNum = new System.Windows.Forms.Label();
            this.lbSuccessCwbNum = new System.Windows.Forms.Label();
            this.pBBranchFinishImportSubmit = new System.Windows.Forms.PictureBox();
            this.pbBranchImportDetail = new System.Windows.Forms.PictureBox();
            this.lbTime = new System.Windows.Forms.Label();
            this.pBBT = new System.Windows.Forms.PictureBox();
            this.pBWiFi = new System.Windows.Forms.PictureBox();
            this.pbDriverDown = new System.Windows.Forms.PictureBox();
            this.cbDriver = new System.Windows.Forms.ComboBox();
            this.lbOrderNumber = new System.Windows.Forms.Label();
            this.lbNameAndBranch = new System.Windows.Forms.Label();
            this.pbBranchImport = new System.Windows.Forms.PictureBox();
            this.pbBranchImportBaleEnterSerialNumber = new System.Windows.Forms.PictureBox();
            this.pBLoadOfflineData = new System.Windows.Forms.PictureBox();
            this.pBCheckAsyncUD = new System.Windows.Forms.PictureBox();
            this.tbSerialNumber = new System.Windows.Forms.TextBox();
            this.tbBaleNo = new System.Windows.Forms.TextBox();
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
            // pBInputMode
            // 
            this.pBInputMode.Location = new System.Drawing.Point(154, 0);
            this.pBInputMode.Name = "pBInputMode";
            this.pBInputMode.Size = new System.Drawing.Size(13, 26);
            this.pBInputMode.Click += new System.EventHandler(this.pBInputMode_Click);
            // 
            // lbLessCwbNum
            // 
            this.lbLessCwbNum.BackColor = System.Drawing.Color.White;
            this.lbLessCwbNum.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Bold);
            this.lbLessCwbNum.Location = new System.Drawing.Point(86, 265);
            this.lbLessCwbNum.Name = "lbLessCwbNum";
            this.lbLessCwbNum.Size = new System.Drawing.Size(141, 21);
            this.lbLessCwbNum.Visible = false;
            // 
            // lbMoreCwbNum
            // 
            this.lbMoreCwbNum.BackColor = System.Drawing.Color.White;
            this.lbMoreCwbNum.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Bold);
            this.lbMoreCwbNum.Location = new System.Drawing.Point(86, 265);
            this.lbMoreCwbNum.Name = "lbMoreCwbNum";
            this.lbMoreCwbNum.Size = new System.Drawing.Size(141, 21);
            this.lbMoreCwbNum.Visible = false;
            // 
            // lbSuccessCwbNum
            // 
            this.lbSuccessCwbNum.BackColor = System.Drawing.Color.White;
            this.lbSuccessCwbNum.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Bold);
            this.lbSuccessCwbNum.Location = new System.Drawing.Point(86, 254);
            this.lbSuccessCwbNum.Name = "lbSuccessCwbNum";
            this.lbSuccessCwbNum.Size = new System.Drawing.Size(141, 21);
            // 
            // pBBranchFinishImportSubmit
            // 
            this.pBBranchFinishImportSubmit.Location = new System.Drawing.Point(77, 216);
            this.pBBranchFinishImportSubmit.Name = "pBBranchFinishImportSubmit";
            this.pBBranchFinishImportSubmit.Size = new System.Drawing.Size(81, 29);
            this.pBBranchFinishImportSubmit.Click += new System.EventHandler(this.pBBranchFinishImportSubmit_Click);
            // 
            // pbBranchImportDetail
            // 
            this.pbBranchImportDetail.Location = new System.Drawing.Point(0, 213);
            this.pbBranchImportDetail.Name = "pbBranchImportDetail";
            this.pbBranchImportDetail.Size = new System.Drawing.Size(240, 82);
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
            this.pbDriverDown.Location = new System.Drawing.Point(191, 66);
            this.pbDriverDown.Name = "pbDriverDown";
            this.pbDriverDown.Size = new System.Drawing.Size(37, 26);
            this.pbDriverDown.Click += new System.EventHandler(this.pbDriverDown_Click);
            // 
            // cbDriver
            // 
            this.cbDriver.Font = new System.Drawing.Font("Microsoft Sans Serif", 16F, System.Drawing.FontStyle.Bold);
            this.cbDriver.ForeColor = System.Drawing.Color.FromArgb(2, 51, 143);
            this.cbDriver.Items.Add("司机");
            this.cbDriver.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbDriver.Location = new System.Drawing.Point(75, 67);
            this.cbDriver.Name = "cbDriver";
            this.cbDriver.Size = new System.Drawing.Size(135, 31);
            this.cbDriver.TabIndex = 61;
            this.cbDriver.SelectedIndexChanged += new System.EventHandler(this.cbDriver_SelectedIndexChanged);
            this.cbDriver.GotFocus += new System.EventHandler(this.cbDriver_GotFocus);
            // 
            // lbOrderNumber
            // 
            this.lbOrderNumber.BackColor = System.Drawing.Color.White;
            this.lbOrderNumber.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
            this.lbOrderNumber.Location = new System.Drawing.Point(14, 171);
            this.lbOrderNumber.Name = "lbOrderNumber";
            this.lbOrderNumber.Size = new System.Drawing.Size(212, 38);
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
            // pbBranchImport
            // 
            this.pbBranchImport.Location = new System.Drawing.Point(0, 0);
            this.pbBranchImport.Name = "pbBranchImport";
            this.pbBranchImport.Size = new System.Drawing.Size(240, 320);
            // 
            // pbBranchImportBaleEnterSerialNumber
            // 
            this.pbBranchImportBaleEnterSerialNumber.Location = new System.Drawing.Point(0, 131);
            this.pbBranchImportBaleEnterSerialNumber.Name = "pbBranchImportBaleEnterSerialNumber";
            this.pbBranchImportBaleEnterSerialNumber.Size = new System.Drawing.Size(240, 28);
            this.pbBranchImportBaleEnterSerialNumber.Visible = false;
            // 
            // pBLoadOfflineData
            // 
            this.pBLoadOfflineData.Location = new System.Drawing.Point(149, 131);
            this.pBLoadOfflineData.Name = "pBLoadOfflineData";
            this.pBLoadOfflineData.Size = new System.Drawing.Size(79, 28);
            this.pBLoadOfflineData.Click += new System.EventHandler(this.pBLoadOfflineData_Click);
            // 
            // pBCheckAsyncUD
            // 
            this.pBCheckAsyncUD.Location = new System.Drawing.Point(149, 131);
            this.pBCheckAsyncUD.Name = "pBCheckAsyncUD";
            this.pBCheckAsyncUD.Size = new System.Drawing.Size(79, 28);
            this.pBCheckAsyncUD.Visible = false;
            this.pBCheckAsyncUD.Click += new System.EventHandler(this.pBCheckAsyncUD_Click);
            // 
            // tbSerialNumber
            // 
            this.tbSerialNumber.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.tbSerialNumber.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Bold);
            this.tbSerialNumber.Location = new System.Drawing.Point(14, 136);
            this.tbSerialNumber.Name = "tbSerialNumber";
            this.tbSerialNumber.Size = new System.Drawing.Size(129, 26);
            this.tbSerialNumber.TabIndex = 68;
            this.tbSerialNumber.Visible = false;
            // 
            // tbBaleNo
            // 
            this.tbBaleNo.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.tbBaleNo.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Bold);
            this.tbBaleNo.Location = new System.Drawing.Point(75, 101);
            this.tbBaleNo.Name = "tbBaleNo";
            this.tbBaleNo.Size = new System.Drawing.Size(149, 26);
            this.tbBaleNo.TabIndex = 71;
            this.tbBaleNo.TextChanged += new System.EventHandler(this.tbBaleNo_TextChanged);
            // 
            // BranchImportBaleForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(240, 320);
            this.Controls.Add(this.tbBaleNo);
            this.Controls.Add(this.pBLoadOfflineData);
            this.Controls.Add(this.pBCheckAsyncUD);
            this.Controls.Add(this.tbSerialNumber);
            this.Controls.Add(this.pbBranchImportBaleEnterSerialNumber);
            this.Controls.Add(this.pBAsync);
            this.Controls.Add(this.pBSync);
            this.Controls.Add(this.pBCaps);
            this.Controls.Add(this.pBInputMode);
            this.Controls.Add(this.lbLessCwbNum);
            this.Controls.Add(this.lbMoreCwbNum);
            this.Controls.Add(this.lbSuccessCwbNum);
            this.Controls.Add(this.pBBranchFinishImportSubmit);
            this.Controls.Add(this.pbBranchImportDetail);
            this.Controls.Add(this.lbTime);
            this.Controls.Add(this.pBBT);
            this.Controls.Add(this.pBWiFi);
            this.Controls.Add(this.pbDriverDown);
            this.Controls.Add(this.cbDriver);
            this.Controls.Add(this.lbOrderNumber);
            this.Controls.Add(this.lbNameAndBranch);
            this.Controls.Add(this.pbBranchImport);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "BranchImportBaleForm";
            this.Text = "包号到货";
            this.Load += new System.EventHandler(this.BranchImportBaleForm_Load);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.BranchImportBaleForm_KeyDown);
            this.ResumeLayout(false);

        }
        #endregion

        private System.Windows.Forms.MainMenu mainMenu1;
        private System.Windows.Forms.PictureBox pBAsync;
        private System.Windows.Forms.PictureBox pBSync;
        /// <summary>
        /// Hidden; its click handler only refreshes bCP.
        /// </summary>
        private System.Windows.Forms.PictureBox pBCaps;
        private System.Windows.Forms.PictureBox pBInputMode;
        private System.Windows.Forms.Label lbLessCwbNum;
        private System.Windows.Forms.Label lbMoreCwbNum;
        /// <summary>
        /// Shows the P5B counter of waybills submitted with status 000000.
        /// </summary>
        private System.Windows.Forms.Label lbSuccessCwbNum;
        private System.Windows.Forms.PictureBox pBBranchFinishImportSubmit;
        private System.Windows.Forms.PictureBox pbBranchImportDetail;
        private System.Windows.Forms.Label lbTime;
        private System.Windows.Forms.PictureBox pBBT;
        private System.Windows.Forms.PictureBox pBWiFi;
        private System.Windows.Forms.PictureBox pbDriverDown;
        /// <summary>
        /// Item 0 is the placeholder; later items come from GetDriverList.
        /// </summary>
        private System.Windows.Forms.ComboBox cbDriver;
        private System.Windows.Forms.Label lbOrderNumber;
        private System.Windows.Forms.Label lbNameAndBranch;
        private System.Windows.Forms.PictureBox pbBranchImport;
        private System.Windows.Forms.PictureBox pbBranchImportBaleEnterSerialNumber;
        private System.Windows.Forms.PictureBox pBLoadOfflineData;
        private System.Windows.Forms.PictureBox pBCheckAsyncUD;
        /// <summary>
        /// Waybill entry; shown only after a bale number has been confirmed with Enter.
        /// </summary>
        private System.Windows.Forms.TextBox tbSerialNumber;
        /// <summary>
        /// Bale number entry; disabled while waybills are scanned and enabled again by the finish
        /// button.
        /// </summary>
        private System.Windows.Forms.TextBox tbBaleNo;
    }
}
