/*
 * Runs a handheld scan screen: pressing Enter takes the number typed or scanned into
 * tbSerialNumber and either submits it at once and parses the XML reply, or queues it for later
 * upload. The choice rests on bSync, which the sync and async icons change and which an empty
 * reply plus a failed network probe also switches to async. A successful reply updates the labels
 * and the success counter and can play a voice file. An error reply shows its message in red with
 * a sound and a dialog. Load sets the starting icons and starts two background threads: one
 * refreshes the clock, WiFi and input-mode icons about once a second through Invoke, and the other
 * waits on Win32Api.mQuitEvent and then closes the form.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Data;
using System.Windows.Forms;
using System.Threading;
using System.Xml;
using System.Media;

namespace CALMEVIA
{
    public partial class WareHouseScanCwbBranchSubmit : Form
    {
        /// <summary>
        /// Login values from the constructor. strAuthToken goes with every submit and wav download.
        /// The other three fields are read only when the offline-data form is opened; the header
        /// label is built from the constructor parameters.
        /// </summary>
        private string strUserName;
        private string strAuthToken;
        private string strRealName;
        private string strBranchName;
        /// <summary>
        /// Stays false unless the registry value SelectPlaySound equals 1 when the form loads.
        /// Every sound path below checks it before it downloads or plays anything.
        /// </summary>
        private bool bPlaySound;
        /// <summary>
        /// Number of successful submits since this form was created; it is never reset. It is
        /// written into lbStatisticsInfo, which the designer creates hidden.
        /// </summary>
        private int iSuccess;
        /// <summary>
        /// Aborted both by safeQuit and by the Escape key; otherwise its loop never ends.
        /// </summary>
        private Thread thTRDWifi; //取得WiFiRSSIThread
        /// <summary>
        /// Aborted only on the Escape path, because safeQuit itself runs on this thread after the
        /// wait returns.
        /// </summary>
        private Thread thTRDQuit; //接收WiFi设置、虚拟键盘回传事件中的退出事件的Thread
        /// <summary>
        /// Input-mode toggle for the "SEUIC" device type: false means the next icon click selects
        /// input method index 2, true means it selects number input. It changes only after the
        /// device call returns without throwing.
        /// </summary>
        private bool bIM;
        /// <summary>
        /// Copy of Win32Api.CapsLock, refreshed once per poll pass through safeClickButton. It is
        /// read only when the current input method is the combined one, to pick the uppercase or
        /// lowercase icon.
        /// </summary>
        private bool bCP;
        /// <summary>
        /// true means Enter submits online; false means Enter queues the scan. It starts true to
        /// match the images set in Load.
        /// </summary>
        private bool bSync = true;

        /// <summary>
        /// Stores the login values and builds the footer text from the company info, branch name
        /// and real name, separated by spaces. For example, branch "B" and name "N" give
        /// "&lt;company&gt; B N".
        /// </summary>
        public WareHouseScanCwbBranchSubmit(string strUName, string strAToken, 
            string strRName, string strBName)
        {
            InitializeComponent();
            strUserName = strUName;
            strAuthToken = strAToken;
            strRealName = strRName;
            strBranchName = strBName;

            lbNameAndBranch.Text = Win32Api.strCompanyInfo + " " + strBName + " " + strRName;  

            // Focus is requested while the form is still being built. KeyPreview is on, so the
            // form's KeyDown sees Enter first even while the text box has focus.
            tbSerialNumber.Focus();
        }

        /// <summary>
        /// Sets the starting icons for sync mode and reads the radio and keyboard state of the
        /// device type. It then loads the sound setting and starts both worker threads last.
        /// </summary>
        private void WareHouseScanCwbBranchSubmit_Load(object sender, EventArgs e)
        {
            // These images match bSync = true: sync lit and async dimmed. The designer places
            // pBLoadOfflineData (visible) and pBCheckAsyncUD (hidden) at the same spot, so only
            // one of them shows at a time.
            pBAsync.Image = CALMEVIA.Properties.Resources.calmevia_button_async_disable;
            pBSync.Image = CALMEVIA.Properties.Resources.calmevia_button_sync_enable;
            pBCheckAsyncUD.Image = CALMEVIA.Properties.Resources.calmevia_check_async_upload_data;
            pBLoadOfflineData.Image = CALMEVIA.Properties.Resources.calmevia_load_offline_data;
            // Only the "UROVO" and "SEUIC" device types get starting status icons. Any other value
            // leaves the WiFi, Bluetooth and input-mode icons without images, and the poll loop
            // does not fill them in later either.
            switch (Win32Api.strDeviceType)
            {
                #region 优跑电脑
                case "UROVO":
                    try
                    {
                        //判断 wifi 是否打开
                        int iPowerStatus = Urovo.Device.GetWlanPowerStatus();
                        // Only a power status of 1 counts as on; any other value shows the closed
                        // wireless icon.
                        if (iPowerStatus == 1)
                        {
                            pBWiFi.Image = CALMEVIA.Properties.Resources.calmevia_button_wireless;
                        }
                        else
                        {
                            pBWiFi.Image = CALMEVIA.Properties.Resources.calmevia_button_wireless_closed;
                        }
                        //判断蓝牙模块是否已经开启 
                        iPowerStatus = Urovo.Device.GetBthPowerStatus();
                        if (iPowerStatus == 1)
                        {
                            // With Bluetooth on, the result of jq_printer_open decides the icon:
                            // true shows the open icon, false the closed one.
                            if (!JQSDK_ZH.JQSDK_JPL.jq_printer_open(8, 115200u))
                            {
                                pBBT.Image = CALMEVIA.Properties.Resources.calmevia_button_bt_closed;
                            }
                            else
                            {
                                pBBT.Image = CALMEVIA.Properties.Resources.calmevia_button_bt;
                            }
                        }
                        else //使能
                        {
                            //如果蓝牙模块没有开启，则开启蓝牙模块
                            bool _bEnable = Urovo.Device.EnableBthModule();
                            // On this path the module had to be enabled, and the icon is set to
                            // closed whether or not that worked. Only a failure also shows a
                            // dialog, and the printer is not opened here.
                            if (!_bEnable)
                            {
                                pBBT.Image = CALMEVIA.Properties.Resources.calmevia_button_bt_closed;
                                // Every error dialog in this form is placed at (20, 89) and shown
                                // with ShowDialog, so the UI thread waits until it is dismissed.
                                // Here that happens before the worker threads start, so the clock
                                // stays blank meanwhile.
                                MessageErrorInfoForm messageErrorInfo = new MessageErrorInfoForm("打开蓝牙模块失败", "", "确定", "");
                                messageErrorInfo.Location = new Point(20, 89);
                                messageErrorInfo.ShowDialog();
                            }
                            else
                            {
                                pBBT.Image = CALMEVIA.Properties.Resources.calmevia_button_bt_closed;
                            }
                        }
                    }
                    catch (System.Exception)
                    {
                        // Any exception from the device calls above falls back to closed icons for
                        // both WiFi and Bluetooth, so Load goes on to the input-mode and registry
                        // steps.
                        pBWiFi.Image = CALMEVIA.Properties.Resources.calmevia_button_wireless_closed;
                        pBBT.Image = CALMEVIA.Properties.Resources.calmevia_button_bt_closed;
                    }

                    // Keyboard modes 0, 1 and 2 map to the number, combined and letter icons.
                    // Unknown values and exceptions both show the number icon.
                    try
                    {
                        //获取输入法
                        switch (Urovo.Device.GetKeyboardMode())
                        {
                            case 0://数字输入法
                                pBInputMode.Image = CALMEVIA.Properties.Resources.calmevia_button_input_123;
                                break;
                            case 1://合体输入法
                                pBInputMode.Image = CALMEVIA.Properties.Resources.calmevia_button_input_abc;
                                break;
                            case 2://全字母输入法
                                pBInputMode.Image = CALMEVIA.Properties.Resources.calmevia_button_input_A;
                                break;
                            default://数字输入法
                                pBInputMode.Image = CALMEVIA.Properties.Resources.calmevia_button_input_123;
                                break;
                        }
                    }
                    catch (System.Exception)
                    {
                        pBInputMode.Image = CALMEVIA.Properties.Resources.calmevia_button_input_123;
                    }
                    break;
                #endregion
                #region SEUIC计算机
                case "SEUIC":
                    try
                    {
                        // Same steps as the "UROVO" case, but the WiFi status comes back as a bool
                        // and Bluetooth counts as on only when BTGetStatus returns 1.
                        if (SEUIC.D300CS.D300SysUI.GetWifiStatus())
                        {
                            pBWiFi.Image = CALMEVIA.Properties.Resources.calmevia_button_wireless;
                        }
                        else
                        {
                            pBWiFi.Image = CALMEVIA.Properties.Resources.calmevia_button_wireless_closed;
                        }
                        if (SEUIC.D300CS.D300SysUI.BTGetStatus() == 1)
                        {
                            if (!JQSDK_ZH.JQSDK_JPL.jq_printer_open(8, 115200u))
                            {
                                pBBT.Image = CALMEVIA.Properties.Resources.calmevia_button_bt_closed;
                            }
                            else
                            {
                                pBBT.Image = CALMEVIA.Properties.Resources.calmevia_button_bt;
                            }
                        }
                        else
                        {
                            // If BTEnable fails, a dialog is shown. If it succeeds, the icon still
                            // stays closed because the printer is not opened on this path.
                            if (!SEUIC.D300CS.D300SysUI.BTEnable())
                            {
                                pBBT.Image = CALMEVIA.Properties.Resources.calmevia_button_bt_closed;
                                MessageErrorInfoForm messageErrorInfo = new MessageErrorInfoForm("打开蓝牙模块失败", "", "确定", "");
                                messageErrorInfo.Location = new Point(20, 89);
                                messageErrorInfo.ShowDialog();
                            }
                            else
                            {
                                pBBT.Image = CALMEVIA.Properties.Resources.calmevia_button_bt_closed;
                            }
                        }
                    }
                    catch (System.Exception)
                    {
                        pBWiFi.Image = CALMEVIA.Properties.Resources.calmevia_button_wireless_closed;
                        pBBT.Image = CALMEVIA.Properties.Resources.calmevia_button_bt_closed;
                    }
                    break;
                #endregion
                default:
                    break;
            }

            // The background picture box is added to Controls last in the designer, so it sits
            // behind every other control; it covers the whole 240x320 client area.
            pBWareHouseScanCwbBranchSubmit.Image = CALMEVIA.Properties.Resources.calmevia_bg_ware_house_scan_cwb_branch_submit;

            // This assumes the CALMEVIA30 key and the SelectPlaySound DWORD both exist. A missing key
            // or value throws here, before the worker threads start.
            using (Microsoft.Win32.RegistryKey rk = Microsoft.Win32.Registry.LocalMachine.OpenSubKey("Software\\CALMEVIA30", true))
            {
                // Any stored value other than 1 leaves bPlaySound false, so sounds stay off by
                // default.
                object obj = rk.GetValue("SelectPlaySound");
                if ((int)obj == 1)
                {
                    bPlaySound = true;
                }
            }
            // Both threads are background threads, so they do not keep the process alive if the
            // form goes away without them being aborted.
            thTRDWifi = new Thread(WifiRSSIThread); //wifi RSSI值Thread
            thTRDWifi.IsBackground = true;
            thTRDWifi.Start();
            thTRDQuit = new Thread(QuitThread);
            thTRDQuit.IsBackground = true;
            thTRDQuit.Start();
        }
        /// <summary>
        /// Blocks until Win32Api.mQuitEvent is signalled, then runs safeQuit once on this thread
        /// and returns, which ends the thread.
        /// </summary>
        private void QuitThread()
        {
            Win32Api.mQuitEvent.WaitOne();
            safeQuit();
        }
        private delegate void _SafeQuitCall();
        /// <summary>
        /// Aborts the poll thread first, so it stops sending label and icon updates to a form that
        /// is closing. It then closes the form on the UI thread.
        /// </summary>
        private void safeQuit()
        {
            thTRDWifi.Abort();
            // When called from QuitThread, InvokeRequired is true, so Close is run on the UI
            // thread; Invoke waits until that has finished.
            if (this.InvokeRequired == true)
            {
                _SafeQuitCall StInvoke = delegate ()
                {
                    this.Close();
                };
                this.Invoke(StInvoke);
            }
            else
            {
                this.Close();
            }
        }
        /// <summary>
        /// Loops forever and ends only through Thread.Abort. Each pass sleeps about one second,
        /// updates the clock for every device type, and then refreshes the WiFi, caps lock and
        /// input-mode state for the current device type. All UI changes go through the Invoke
        /// helpers below.
        /// </summary>
        private void WifiRSSIThread()
        {
            while (true)
            {
                Thread.Sleep(1000);
                //实时更新时间
                DateTime _dt = DateTime.Now;
                // "t" is the short time pattern of the current culture, with no seconds, so the
                // text changes only once a minute even though it is set every pass.
                string strTime = _dt.ToString("t");
                safeSetTimeText(strTime);

                // Device types other than the two below get only the clock update.
                switch (Win32Api.strDeviceType)
                {
                    #region SEUIC计算机
                    case "SEUIC":
                        int iSSID;
                        try
                        {
                            //判断 Wifi 是否打开
                            if (SEUIC.D300CS.D300SysUI.GetWifiStatus())
                            {
                                if (SEUIC.D300CS.D300SysUI.CheckNetworkStatus())
                                {
                                    // Strength levels 1 and 2 show the bad icon, 3 the middle
                                    // icon, and 4 or any other value the good icon; for example, 3
                                    // shows middle. Exceptions here are swallowed, so the loop
                                    // still goes on to the caps lock and input-mode steps.
                                    iSSID = SEUIC.D300CS.D300SysUI.GetWifiStrength();
                                    if (iSSID == 1) //无信号
                                    {
                                        safeSetWifiPicture(CALMEVIA.Properties.Resources.calmevia_button_wireless_rssi_bad);
                                    }
                                    else if (iSSID == 2) //无信号
                                    {
                                        safeSetWifiPicture(CALMEVIA.Properties.Resources.calmevia_button_wireless_rssi_bad);
                                    }
                                    else if (iSSID == 3) //弱信号
                                    {
                                        safeSetWifiPicture(CALMEVIA.Properties.Resources.calmevia_button_wireless_rssi_middle);
                                    }
                                    else if (iSSID == 4) //强信号
                                    {
                                        safeSetWifiPicture(CALMEVIA.Properties.Resources.calmevia_button_wireless_rssi_good);
                                    }
                                    else //强信号
                                    {
                                        safeSetWifiPicture(CALMEVIA.Properties.Resources.calmevia_button_wireless_rssi_good);
                                    }
                                }
                                else //wifi没有连接
                                {
                                    safeSetWifiPicture(CALMEVIA.Properties.Resources.calmevia_button_wireless_disconnected);
                                }
                            }
                        }
                        catch (System.Exception)
                        {

                        }


                        //更新大写锁定状态
                        safeClickButton();
                        // bCP has just been refreshed by safeClickButton, so the combined-mode
                        // case below uses this pass's caps lock state.
                        try
                        {
                            //获取输入法
                            int iInputModeVal = SEUIC.D300CS.D300SysUI.GetCurrentIM();
                            switch (iInputModeVal)
                            {
                                case 1://数字输入法
                                    safeSetInputModePicture(CALMEVIA.Properties.Resources.calmevia_button_input_123);
                                    break;
                                case 2://全字母输入法
                                    safeSetInputModePicture(CALMEVIA.Properties.Resources.calmevia_button_input_A);
                                    break;
                                case 3://合体输入法
                                    // In combined input mode the icon follows caps lock: bCP true
                                    // shows the uppercase icon, false the lowercase one.
                                    if (bCP)
                                    {
                                        safeSetInputModePicture(CALMEVIA.Properties.Resources.calmevia_button_input_A);
                                    }
                                    else
                                    {
                                        safeSetInputModePicture(CALMEVIA.Properties.Resources.calmevia_button_input_abc);
                                    }
                                    break;
                                case 4://手写输入法
                                    safeSetInputModePicture(CALMEVIA.Properties.Resources.calmevia_button_input_handwrite);
                                    break;
                                default://数字输入法
                                    safeSetInputModePicture(CALMEVIA.Properties.Resources.calmevia_button_input_123);
                                    break;
                            }
                        }
                        catch (System.Exception)
                        {
                            // An exception from reading the input method falls back to the number
                            // icon, the same as an unknown value.
                            safeSetInputModePicture(CALMEVIA.Properties.Resources.calmevia_button_input_123);
                        }
                        break;
                    #endregion
                    #region Urovo计算机
                    case "UROVO":
                        try
                        {
                            //判断 Wifi 是否打开
                            int iPowerStatusVal = Urovo.Device.GetWlanPowerStatus();
                            // Only a power status of 1 leads to reading the signal; otherwise the
                            // WiFi icon keeps its previous image.
                            if (iPowerStatusVal == 1)
                            {
                                // 0 shows disconnected, above -55 shows good, -55 to -75 inclusive
                                // shows middle, and anything lower shows bad. For example, -40 is
                                // good, -60 is middle and -80 is bad.
                                iSSID = Urovo.Device.GetWlanSignalStrength();
                                if (iSSID == 0) //无信号
                                {
                                    safeSetWifiPicture(CALMEVIA.Properties.Resources.calmevia_button_wireless_disconnected);
                                }
                                else if (iSSID > -55) //强信号
                                {
                                    safeSetWifiPicture(CALMEVIA.Properties.Resources.calmevia_button_wireless_rssi_good);
                                }
                                else if ((iSSID <= -55) && (iSSID >= -75)) //正常信号
                                {
                                    safeSetWifiPicture(CALMEVIA.Properties.Resources.calmevia_button_wireless_rssi_middle);
                                }
                                else //弱信号
                                {
                                    safeSetWifiPicture(CALMEVIA.Properties.Resources.calmevia_button_wireless_rssi_bad);
                                }
                            }
                        }
                        catch (System.Exception)
                        {
                        }
                        // Same mapping as in Load; caps lock is not taken into account for this
                        // device type.
                        try
                        {
                            //获取输入法
                            switch (Urovo.Device.GetKeyboardMode())
                            {
                                case 0://数字输入法
                                    safeSetInputModePicture(CALMEVIA.Properties.Resources.calmevia_button_input_123);
                                    break;
                                case 1://合体输入法
                                    safeSetInputModePicture(CALMEVIA.Properties.Resources.calmevia_button_input_abc);
                                    break;
                                case 2://全字母输入法
                                    safeSetInputModePicture(CALMEVIA.Properties.Resources.calmevia_button_input_A);
                                    break;
                                default://数字输入法
                                    safeSetInputModePicture(CALMEVIA.Properties.Resources.calmevia_button_input_123);
                                    break;
                            }
                        }
                        catch (System.Exception)
                        {
                            safeSetInputModePicture(CALMEVIA.Properties.Resources.calmevia_button_input_123);
                        }
                        break;
                    #endregion
                    default:
                        break;
                }
            }
        }
        private delegate void _SafeSetInputModePictureCall(Bitmap bmpFile);
        /// <summary>
        /// Sets the input-mode image on the UI thread. From the poll thread it passes the bitmap
        /// through Invoke in an object array and waits for the update; on the UI thread it sets the
        /// image directly.
        /// </summary>
        private void safeSetInputModePicture(Bitmap bmpFile)
        {
            if (this.pBInputMode.InvokeRequired == true)
            {
                _SafeSetInputModePictureCall StInvoke = delegate (Bitmap bmpfile)
                {
                    pBInputMode.Image = bmpfile;
                };
                this.pBInputMode.Invoke(StInvoke, new object[] { bmpFile });
            }
            else
            {
                pBInputMode.Image = bmpFile;
            }
        }
        private delegate void _SafeSetWifiPictureCall(Bitmap bmpFile);
        /// <summary>
        /// Same pattern as safeSetInputModePicture, but for the WiFi icon: it uses Invoke from the
        /// worker thread and a direct assignment otherwise.
        /// </summary>
        private void safeSetWifiPicture(Bitmap bmpFile)
        {
            if (this.pBWiFi.InvokeRequired == true)
            {
                _SafeSetWifiPictureCall StInvoke = delegate (Bitmap bmpfile)
                {
                    pBWiFi.Image = bmpfile;
                };
                this.pBWiFi.Invoke(StInvoke, new object[] { bmpFile });
            }
            else
            {
                pBWiFi.Image = bmpFile;
            }
        }
        private delegate void _SafeSetTimeTextCall(string strText);
        /// <summary>
        /// Same pattern for the clock label text; it is called on every poll pass.
        /// </summary>
        private void safeSetTimeText(string strText)
        {
            if (this.lbTime.InvokeRequired == true)
            {
                _SafeSetTimeTextCall StInvoke = delegate (string strtext)
                {
                    lbTime.Text = strtext;

                };
                this.lbTime.Invoke(StInvoke, new object[] { strText });
            }
            else
            {
                lbTime.Text = strText;
            }
        }
        
        /// <summary>
        /// Enter submits or queues the scan, Escape stops both threads and closes the form, and F11
        /// or F12 toggles the soft input panel. The string locals receive the reply fields through
        /// the ref parameters of HandleSubmitSuccess.
        /// </summary>
        private void WareHouseScanCwbBranchSubmit_KeyDown(object sender, KeyEventArgs e)
        {
            XmlDocument xmldoc = null;
            XmlNodeList xnList = null;
            string strParam;
            string strRequestparam = @"&requestparam=";
            string strCwbEqual = @"&cwb=";
            string strErrorCode = "";
            string strErrorInfo = "";
            string strResult = "";
            string strCwb = "";
            string strBranchName = "";
            string strBranchNameWav = "";
            string strDeliverName = "";
            string strDeliverNameWav = "";
            string strReceivableFee = "";
            string strNowBranchType = "";
            switch (e.KeyCode)
            {
                //enter键响应
                case Keys.Enter:
                    string str = tbSerialNumber.Text;
                    // An empty box does nothing: nothing is sent, nothing is queued and no message
                    // is shown.
                    if (str == "")
                    {
                        return;
                    }

                    // Always "0_0_0_P04". The same value is the request type for the submit, the
                    // key in Win32Api.hst and the type stored with a queued scan.
                    string strType = "0" + "_" + "0" + "_" + "0" + "_" + "P04";

                    // Scanning "ABC123" gives
                    // "&requestparam=warehouse_scancwbbranch_submit&cwb=ABC123".
                    strParam = strRequestparam + "warehouse_scancwbbranch_submit" + strCwbEqual + str;
                    if (bSync)
                    {
                        // An empty string from the submit is taken as failure; any other reply is
                        // parsed as XML below.
                        strResult = Win32Api.HttpSubmitRequest(
                        strType, strAuthToken, strParam, 10000,true);
                        // An empty reply from the submit is treated as a possible network loss, so
                        // connectivity is probed again with a 5 s timeout. Only if that probe is
                        // also empty does the scan switch to async mode and get queued. If the
                        // probe answers, an error is shown and the scanned text is kept for a
                        // retry.
                        if (strResult.Length == 0) //提交过程出现异常，检查网络是否断开
                        {
                            strResult = Win32Api.HttpSubmitRequestTime(5000, true);
                            if (strResult.Length == 0)
                            {
                                MessageErrorInfoForm messageErrorInfo = new MessageErrorInfoForm("网络断开,进入异步模式!", "", "确定", "");
                                messageErrorInfo.Location = new Point(20, 89);
                                messageErrorInfo.ShowDialog();
                                // Switches the screen to async mode (bSync false), so later scans
                                // are queued straight away without trying the network, until the
                                // sync icon is tapped.
                                safeClickAsyncButton();
                                // The scanned text is stored with the same request type, token and
                                // parameter string that the online submit used, under operation
                                // P04.
                                string strOperateOK = Win32Api.SaveAsyncOperateTypeAndSerialNumber("P04", str, strType, strAuthToken, strParam);
                                // A non-empty return is an error message and is shown in a dialog.
                                // An empty return counts as queued and is confirmed in
                                // lbOrderNumber.
                                if (strOperateOK != "")
                                {
                                    MessageErrorInfoForm messageerrorinfo = new MessageErrorInfoForm(strOperateOK, "", "确定", "");
                                    messageerrorinfo.Location = new Point(20, 89);
                                    messageerrorinfo.ShowDialog();
                                }
                                else
                                {
                                    lbOrderNumber.ForeColor = Color.Black;
                                    lbOrderNumber.Text = "单号：" + str + "已提交后台异步提交";
                                }
                            }
                            else
                            {
                                MessageErrorInfoForm messageErrorInfo = new MessageErrorInfoForm("提交失败,请重试!", "", "确定", "");
                                messageErrorInfo.Location = new Point(20, 89);
                                messageErrorInfo.ShowDialog();
                                return;
                            }
                            // The input box is cleared after the scan is queued, so the
                            // operator can scan the next waybill without deleting the old one.
                            tbSerialNumber.Text = "";
                            return;
                        }
                        // Malformed XML and any exception from the handlers land in the catch
                        // below. The text box is still cleared afterwards, because control falls
                        // through to the clearing line after this block.
                        try
                        {
                            xmldoc = new XmlDocument();
                            xmldoc.LoadXml(strResult);
                            // If the reply has several statuscode elements the last one wins. With
                            // none, strErrorCode stays "" and the error path runs.
                            xnList = xmldoc.GetElementsByTagName("statuscode");
                            foreach (XmlNode xn in xnList)
                            {
                                strErrorCode = xn.InnerText;
                            }
                            // A non-empty batch number replaces any earlier value stored under
                            // this request type in Win32Api.hst, so the table keeps one entry per
                            // type. Empty values are skipped.
                            xnList = xmldoc.GetElementsByTagName("responsebatchno");
                            foreach (XmlNode xn in xnList)
                            {
                                string strResponsebatchno = xn.InnerText;
                                if (strResponsebatchno != "")
                                {
                                    if (Win32Api.hst.Contains(strType))
                                    {
                                        Win32Api.hst.Remove(strType);
                                    }
                                    Win32Api.hst.Add(strType, strResponsebatchno);
                                }
                            }
                            // Both labels are cleared first, so fields that are missing from the
                            // reply, or a branch type the handlers do not cover, leave them blank.
                            lbOrderNumber.Text = "";
                            lbNextStation.Text = "";
                            // Only "000000" counts as success; any other code, including a missing
                            // one, is passed to HandleSubmitError with the typed text.
                            if (strErrorCode == "000000")
                            {
                                HandleSubmitSuccess(ref strCwb, ref strBranchName, ref strBranchNameWav,
                                   ref strDeliverName, ref strDeliverNameWav, ref strReceivableFee, ref strNowBranchType,
                                   xmldoc, ref xnList);
                            }
                            else
                            {
                                HandleSubmitError(str, ref strErrorInfo, xmldoc, ref xnList);
                            }
                        }
                        catch (System.Exception ex)
                        {
                            if (ex.Message.ToString() != "ThreadAbortException")
                            {
                                // The message becomes the dialog text, and the message plus stack
                                // trace are passed as the second argument.
                                MessageErrorInfoForm messageerrorinfo = new MessageErrorInfoForm(ex.Message.ToString(), ex.Message + "\r\n" + ex.StackTrace + "\r\n", "确定", "");
                                messageerrorinfo.Location = new Point(20, 89);
                                messageerrorinfo.ShowDialog();
                            }
                        }
                    }
                    else //异步处理
                    {
                        // Async mode queues the scan without any network call, with the same
                        // success and error display as the fallback above.
                        string strOperateOK = Win32Api.SaveAsyncOperateTypeAndSerialNumber("P04", str, strType, strAuthToken, strParam);
                        if (strOperateOK != "")
                        {
                            MessageErrorInfoForm messageerrorinfo = new MessageErrorInfoForm(strOperateOK, "", "确定", "");
                            messageerrorinfo.Location = new Point(20, 89);
                            messageerrorinfo.ShowDialog();
                        }
                        else
                        {
                            lbOrderNumber.ForeColor = Color.Black;
                            lbOrderNumber.Text = "单号：" + str + "已提交后台异步提交";
                        }
                    }
                    // Cleared after every sync outcome that reaches here (success, error reply or
                    // exception) and after queueing. Only empty input and the "submit failed"
                    // branch return early and keep the text.
                    tbSerialNumber.Text = "";
                    break;
                //ESC返回退出，关闭窗体
                case Keys.Escape:
                    // Both threads are aborted before Close, so QuitThread will not go on to run
                    // safeQuit later for this form.
                    thTRDQuit.Abort();
                    thTRDWifi.Abort();
                    this.Close();
                    break;
                case Keys.F11:
                case Keys.F12:
                    // F11 and F12 act the same way. Win32Api.bSIP records whether the panel is
                    // shown, and pBWiFi_Click also sets it to true, so the next F11 or F12 press
                    // hides the panel again.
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
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Counts the success, reads each reply field into the caller's ref variables and shows the
        /// result. For each tag the last element wins, and a missing tag leaves the caller's ""
        /// unchanged. It then picks a sound based on nowbranchtype.
        /// </summary>
        private void HandleSubmitSuccess(ref string strCWB, ref string strCWBBranchName, ref string strCWBBranchNameWav,
            ref string strCWBDeliverName, ref string strCWBDeliverNameWav, ref string strCWBReceivableFee, ref string strCWBNowBranchType,
            XmlDocument xmldoc, ref XmlNodeList xnList)
        {
            iSuccess++;
            lbStatisticsInfo.Text = "成功扫描 " + iSuccess.ToString();
            lbOrderNumber.ForeColor = Color.Black;
            // The label shows the number from the reply, not the typed text. If the reply has no
            // cwb element, the label stays empty.
            xnList = xmldoc.GetElementsByTagName("cwb");
            foreach (XmlNode xn in xnList)
            {
                strCWB = xn.InnerText;
                lbOrderNumber.Text = strCWB + "(成功扫描)";
            }
            xnList = xmldoc.GetElementsByTagName("cwbbranchname");
            foreach (XmlNode xn in xnList)
            {
                strCWBBranchName = xn.InnerText;
            }
            xnList = xmldoc.GetElementsByTagName("cwbbranchnamewav");
            foreach (XmlNode xn in xnList)
            {
                strCWBBranchNameWav = xn.InnerText;
            }
            xnList = xmldoc.GetElementsByTagName("cwbdelivername");
            foreach (XmlNode xn in xnList)
            {
                strCWBDeliverName = xn.InnerText;
            }
            xnList = xmldoc.GetElementsByTagName("cwbdelivernamewav");
            foreach (XmlNode xn in xnList)
            {
                strCWBDeliverNameWav = xn.InnerText;
            }
            xnList = xmldoc.GetElementsByTagName("cwbreceivablefee");
            foreach (XmlNode xn in xnList)
            {
                strCWBReceivableFee = xn.InnerText;
            }
            xnList = xmldoc.GetElementsByTagName("nowbranchtype");
            foreach (XmlNode xn in xnList)
            {
                strCWBNowBranchType = xn.InnerText;
            }
            // Types "1" and "2" differ only in which name drives the sound: the branch name for
            // "1", the deliver name for "2". Any other type shows no next-station text and plays
            // nothing.
            if (strCWBNowBranchType == "1") //配送室内理货
            {
                //送货分站
                lbNextStation.Text = strCWBBranchName + "_" + strCWBDeliverName;

                // A non-empty name with a wav address downloads and plays that file. A non-empty
                // name without one, or an empty name, plays success.wav. If the download fails,
                // nothing is played.
                if (strCWBBranchName.Length > 0)
                {
                    if (strCWBBranchNameWav.Length > 0)
                    {
                        if (bPlaySound)
                        {
                            string strFileName = "";
                            if (Win32Api.DownloadWavFile(strCWBBranchNameWav, @"\ResidentFlash\CALMEVIA30\", strAuthToken, ref strFileName, false))
                            {
                                try
                                {
                                    // SoundPlayer.Play plays without waiting. Errors from a
                                    // missing or invalid file are swallowed, so the scan result
                                    // stays on screen.
                                    SoundPlayer sp = new SoundPlayer(@"\ResidentFlash\CALMEVIA30\" + strFileName);
                                    sp.Play();
                                }
                                catch (System.Exception)
                                {
                                }
                            }
                        }
                    }
                    else
                    {
                        if (bPlaySound)
                        {
                            try
                            {
                                SoundPlayer sp = new SoundPlayer(@"\ResidentFlash\CALMEVIA30\success.wav");
                                sp.Play();
                            }
                            catch (System.Exception)
                            {
                            }
                        }
                    }
                }
                else
                {
                    if (bPlaySound)
                    {
                        try
                        {
                            SoundPlayer sp = new SoundPlayer(@"\ResidentFlash\CALMEVIA30\success.wav");
                            sp.Play();
                        }
                        catch (System.Exception)
                        {
                        }
                    }
                }
            }
            else if (strCWBNowBranchType == "2") //配送员
            {
                //详细配送员
                lbNextStation.Text = strCWBBranchName + "_" + strCWBDeliverName;

                // Same sound choice as type "1", driven by the deliver name and its wav address.
                if (strCWBDeliverName.Length > 0)
                {
                    if (strCWBDeliverNameWav.Length > 0)
                    {
                        if (bPlaySound)
                        {
                            string strFileName = "";
                            if (Win32Api.DownloadWavFile(strCWBDeliverNameWav, @"\ResidentFlash\CALMEVIA30\", strAuthToken, ref strFileName, false))
                            {
                                try
                                {
                                    SoundPlayer sp = new SoundPlayer(@"\ResidentFlash\CALMEVIA30\" + strFileName);
                                    sp.Play();
                                }
                                catch (System.Exception)
                                {
                                }
                            }
                        }
                    }
                    else
                    {
                        if (bPlaySound)
                        {
                            try
                            {
                                SoundPlayer sp = new SoundPlayer(@"\ResidentFlash\CALMEVIA30\success.wav");
                                sp.Play();
                            }
                            catch (System.Exception)
                            {
                            }
                        }
                    }
                }
                else
                {
                    if (bPlaySound)
                    {
                        try
                        {
                            SoundPlayer sp = new SoundPlayer(@"\ResidentFlash\CALMEVIA30\success.wav");
                            sp.Play();
                        }
                        catch (System.Exception)
                        {
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Marks the scan as failed, using the typed text (strcwbsumbit) rather than any number
        /// from the reply, and plays a sound. The dialog comes last, so the sound has already
        /// started when it appears.
        /// </summary>
        private void HandleSubmitError(string strcwbsumbit, ref string strErrorInfo, XmlDocument xmldoc, ref XmlNodeList xnList)
        {
            // The last errorinfo element wins; if there is none, strErrorInfo stays "" and the
            // dialog shows an empty message.
            xnList = xmldoc.GetElementsByTagName("errorinfo");
            foreach (XmlNode xn in xnList)
            {
                strErrorInfo = "" + xn.InnerText;
            }
            lbOrderNumber.ForeColor = Color.Red;
            lbOrderNumber.Text = strcwbsumbit + "(异常扫描)";

            string strCwbErrorUrl = "";
            xnList = xmldoc.GetElementsByTagName("errorinfovediurl");
            foreach (XmlNode xn in xnList)
            {
                strCwbErrorUrl = xn.InnerText;
            }

            // A non-empty errorinfovediurl value is downloaded and played; if the download fails,
            // nothing plays. Without that value, fail.wav is played instead.
            if (strCwbErrorUrl != "")
            {
                if (bPlaySound)
                {
                    string strFileName = "";
                    if (Win32Api.DownloadWavFile(strCwbErrorUrl, @"\ResidentFlash\CALMEVIA30\", strAuthToken, ref strFileName, false))
                    {
                        try
                        {
                            SoundPlayer sp = new SoundPlayer(@"\ResidentFlash\CALMEVIA30\" + strFileName);
                            sp.Play();
                        }
                        catch (System.Exception)
                        {
                        }
                    }
                }
            }
            else
            {
                if (bPlaySound)
                {
                    try
                    {
                        SoundPlayer sp = new SoundPlayer(@"\ResidentFlash\CALMEVIA30\fail.wav");
                        sp.Play();
                    }
                    catch (System.Exception)
                    {
                    }
                }
            }

            MessageErrorInfoForm messageerrorinfo = new MessageErrorInfoForm(strErrorInfo, "", "确定", "");
            messageerrorinfo.Location = new Point(20, 89);
            messageerrorinfo.ShowDialog();
        }

        /// <summary>
        /// Opens the Bluetooth setup form modally. When it returns, bConnected decides the icon; if
        /// it is false, jq_printer_open is tried again and its result sets the icon. Exceptions are
        /// ignored and leave the icon as it was.
        /// </summary>
        private void pBBT_Click(object sender, EventArgs e)
        {
            //蓝牙配置页面
            BTPrinterCfgForm btForm = new BTPrinterCfgForm();
            btForm.ShowDialog();

            try
            {
                //判断蓝牙连接状态
                if (btForm.bConnected)
                {
                    //蓝牙开启状态
                    pBBT.Image = CALMEVIA.Properties.Resources.calmevia_button_bt;
                }
                else
                {
                    if (!JQSDK_ZH.JQSDK_JPL.jq_printer_open(8, 115200u))
                    {
                        pBBT.Image = CALMEVIA.Properties.Resources.calmevia_button_bt_closed;
                    }
                    else
                    {
                        pBBT.Image = CALMEVIA.Properties.Resources.calmevia_button_bt;
                    }
                }
            }
            catch (System.Exception)
            {
            }
        }

        /// <summary>
        /// Shows the soft input panel and records that in Win32Api.bSIP, so F11 or F12 hides it
        /// next. It then posts a fixed message to every top-level window through HWND_BROADCAST.
        /// </summary>
        private void pBWiFi_Click(object sender, EventArgs e)
        {
            //弹出虚拟键盘和系统设置界面
            Win32Api.SipShowIM(Win32Api.SIPF_ON);
            Win32Api.bSIP = true;
            Win32Api.PostMessage((IntPtr)Win32Api.HWND_BROADCAST, 0x8064, 1, (IntPtr)0x203);
        }

        private delegate void _SafeClickButtonCall();
        /// <summary>
        /// Runs pBCaps_Click on the UI thread, waiting through Invoke when called from the poll
        /// thread. The null arguments are fine because pBCaps_Click does not read them.
        /// </summary>
        private void safeClickButton()
        {
            if (this.InvokeRequired == true)
            {
                _SafeClickButtonCall StInvoke = delegate ()
                {
                    pBCaps_Click(null, null);
                };
                this.Invoke(StInvoke);
            }
            else
            {
                pBCaps_Click(null, null);
            }
        }

        /// <summary>
        /// pBCaps is created hidden and is not made visible in this form, so these calls come from
        /// safeClickButton. It only copies the current Win32Api.CapsLock value into bCP.
        /// </summary>
        private void pBCaps_Click(object sender, EventArgs e)
        {
            if (Win32Api.CapsLock == true)
            {
                bCP = true;
            }
            else
            {
                bCP = false;
            }
        }

        /// <summary>
        /// 英文、数字输入法互切
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void pBInputMode_Click(object sender, EventArgs e)
        {

            // Only the "SEUIC" device type toggles; on other types the click does nothing. If a
            // device call throws, bIM keeps its value, so the next click tries the same switch
            // again.
            if (Win32Api.strDeviceType == "SEUIC")
            {
                try
                {
                    //将输入法设置为数字输入法！
                    if (bIM)
                    {
                        SEUIC.D300CS.D300SysUI.SetNumberIM();
                        bIM = false;
                    }
                    else//英文输入法
                    {
                        SEUIC.D300CS.D300SysUI.SetCurrentIMByIndex(2);
                        bIM = true;
                    }
                }
                catch (System.Exception)
                {

                }
            }
        }
        /// <summary>
        /// Does something only while in async mode: it swaps the icons back, shows the offline-load
        /// button in place of the async-data button and clears the order label. Tapping it again in
        /// sync mode changes nothing.
        /// </summary>
        private void pBSync_Click(object sender, EventArgs e)
        {
            if (bSync == false)
            {
                pBAsync.Image = CALMEVIA.Properties.Resources.calmevia_button_async_disable;
                pBSync.Image = CALMEVIA.Properties.Resources.calmevia_button_sync_enable;
                pBCheckAsyncUD.Visible = false;
                pBLoadOfflineData.Visible = true;
                lbOrderNumber.Text = "";
                bSync = true;
            }
            return;
        }
        /// <summary>
        /// Mirror of pBSync_Click for entering async mode. It is also run by safeClickAsyncButton
        /// when the online submit falls back to queueing.
        /// </summary>
        private void pBAsync_Click(object sender, EventArgs e)
        {
            if (bSync)
            {
                pBAsync.Image = CALMEVIA.Properties.Resources.calmevia_button_async_enable;
                pBSync.Image = CALMEVIA.Properties.Resources.calmevia_button_sync_disable;
                pBCheckAsyncUD.Visible = true;
                pBLoadOfflineData.Visible = false;
                lbOrderNumber.Text = "";
                bSync = false;
            }
            return;
        }
        private void pBLoadOfflineData_Click(object sender, EventArgs e)
        {
            // Uses the same operation "P04", type string and request name as the Enter path, but
            // strParam stops at "&cwb=" with no scanned number after it.
            string strParam = "";
            string strRequestparam = @"&requestparam=";
            string strCwbEqual = @"&cwb=";
            string strType = "0" + "_" + "0" + "_" + "0" + "_" + "P04";
            strParam = strRequestparam + "warehouse_scancwbbranch_submit" + strCwbEqual;
            LoadOffLineDataForm loadOffLineDataForm = new LoadOffLineDataForm("P04", strUserName, strAuthToken, strRealName,strBranchName, 
                "理货扫描-脱机版", strType, strParam);
            loadOffLineDataForm.ShowDialog();
        }
        private void pBCheckAsyncUD_Click(object sender, EventArgs e)
        {
            // Opens a modal view of the async data stored for operation P04.
            CheckUploadDataForm checkUploadDataForm = new CheckUploadDataForm("P04","理货扫描-查看异步数据");
            checkUploadDataForm.ShowDialog();
        }
        private delegate void _SafeClickAsyncButtonCall();
        /// <summary>
        /// Its only caller here is KeyDown, which runs on the UI thread, so the direct call is
        /// taken. The Invoke branch covers calls from any other thread.
        /// </summary>
        private void safeClickAsyncButton()
        {
            if (this.InvokeRequired == true)
            {
                _SafeClickAsyncButtonCall StInvoke = delegate ()
                {
                    pBAsync_Click(null, null);
                };
                this.Invoke(StInvoke);
            }
            else
            {
                pBAsync_Click(null, null);
            }
        }
    }
}
