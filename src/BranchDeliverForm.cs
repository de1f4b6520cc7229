/*
 * A scanning screen that ties each scanned number to a courier picked from a list the server
 * supplies, and sends it either at once over HTTP or into a local queue for later upload. The
 * courier list is fetched on first use into two parallel stores: the combo box holds the names and
 * pstrDeliverID holds the ids, shifted by one because combo item 0 is a placeholder. Pressing
 * Enter builds a request string; in sync mode it is posted and the XML reply goes to
 * HandleSubmitSuccess or HandleSubmitError, and in async mode it is saved through Win32Api. If the
 * network is found unreachable, the screen switches itself to async mode. Two background threads
 * run alongside: one refreshes the clock, Wi-Fi and input-mode icons every second, and the other
 * waits for a global quit event and then closes the form. Label and image updates go through the
 * safe* helpers, which use Invoke to move the work onto the UI thread when needed.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.Xml;
using System.Threading;
using Microsoft.Win32;

namespace CALMEVIA
{
    public partial class BranchDeliverForm : Form
    {
        /// <summary>
        /// Query-string pieces joined into strParam. With scan "123" and courier id "45", the
        /// submit string is
        /// "&amp;requestparam=branchdeliver_submit&amp;cwb=123&amp;deliverid=45&amp;confirmflag=0".
        /// </summary>
        private string strR = "&requestparam=";
        private string strN = "&cwb=";
        private string strI = "&deliverid=";
        private string strF = "&confirmflag=";
        /// <summary>
        /// Holds the last request built. GetDeliverList overwrites it, so the Enter handler
        /// rebuilds it before every submit instead of reusing an older value.
        /// </summary>
        private string strParam;
        private string strUserName;
        private string strAuthToken;
        private string strRealName;
        private string strBranchName;
        /// <summary>
        /// Set from the last statuscode element of the latest reply. It is shared by
        /// GetDeliverList, the Enter handler and HttpSubmitRequestThread, so it is only meaningful
        /// just after a parse.
        /// </summary>
        private string strStatusCode;
        /// <summary>
        /// Filled from errorinfo elements. If a reply has none, it keeps the text from an earlier
        /// reply, and that older text is what HandleSubmitError then shows.
        /// </summary>
        private string strErrorInfo;
        /// <summary>
        /// Courier ids in list order. Combo index k maps to element k-1 because combo item 0 is the
        /// placeholder added in the designer. It stays null until GetDeliverList succeeds.
        /// </summary>
        private string[] pstrDeliverID;

        /// <summary>
        /// The scanned number of the current submit. It is kept as a field because
        /// HandleSubmitError shows it on the order label after the reply is parsed.
        /// </summary>
        private string strcwbsumbit = "";
        /// <summary>
        /// Raw reply text of the last HTTP request; an empty string means no reply was received.
        /// </summary>
        private string strHttpResponse = "";
        private string strDeliverIDsubmit = "";

        /// <summary>
        /// Key under which Win32Api.hst stores the batch number returned by the server. It is
        /// passed along with every submit and queued entry.
        /// </summary>
        private string strBatchNoKey = "";
        /// <summary>
        /// Set only after GetDeliverList returns true, so a failed fetch is tried again on the next
        /// focus or arrow click.
        /// </summary>
        private bool bDeliverListReady;

        /// <summary>
        /// True only when the registry value SelectPlaySound is 1. Every SoundPlayer call in the
        /// file checks it first.
        /// </summary>
        private bool bPlaySound;
        /// <summary>
        /// Count of scans treated as successful: replies with code 000000 or 200029. It is shown in
        /// lbStatisticsInfo.
        /// </summary>
        private int iSuccess;

        private System.Threading.Thread thTRDWifi;   //Wifi信号强度线程
        /// <summary>
        /// Blocks on Win32Api.mQuitEvent and closes the form when that event is set.
        /// </summary>
        private System.Threading.Thread thTRDQuit;

        /// <summary>
        /// Toggle used by pBInputMode_Click to switch between the number input method and the one
        /// at index 2.
        /// </summary>
        private bool bIM = false;
        /// <summary>
        /// Mirror of Win32Api.CapsLock, refreshed each second by safeClickButton. The icon loop
        /// reads it to choose the upper-case or lower-case letter icon.
        /// </summary>
        private bool bCP = false;
        /// <summary>
        /// True selects immediate HTTP submit on Enter; false queues the scan. pBSync_Click and
        /// pBAsync_Click flip it, and so does the automatic switch when the network is found down.
        /// </summary>
        private bool bSync = true;



        /// <summary>
        /// Stores the login details used in later requests and dialogs, and fills the footer label.
        /// iSuccess is still 0 here, so the counter starts at "0".
        /// </summary>
        public BranchDeliverForm(string strUName, string strAToken, string strRName, string strBName)
        {
            InitializeComponent();

            strUserName = strUName;
            strAuthToken = strAToken;
            strRealName = strRName;
            strBranchName = strBName;
            lbNameAndBranch.Text = Win32Api.strCompanyInfo + " " + strBName + " " + strRName;
            lbStatisticsInfo.Text = "成功扫描 " + iSuccess.ToString();

            // Puts the cursor in the scan box so a scanner's keystrokes land there first.
            tBSerialNumber.Focus();
        }

        /// <summary>
        /// Downward arrow beside the courier box. It loads the list if it is not loaded yet, then
        /// opens the drop-down.
        /// </summary>
        private void pbDeliverDown_Click(object sender, EventArgs e)
        {
            if (bDeliverListReady == false)
            {
                if (GetDeliverList())
                {
                    bDeliverListReady = true;
                }
            }
            // Sends CB_SHOWDROPDOWN to the combo box handle to open its list. This happens even
            // when the fetch failed, in which case only the placeholder item is shown.
            Win32Api.SendMessage(this.cbDeliver.Handle, Win32Api.CB_SHOWDROPDOWN, Win32Api.TRUE, Win32Api.FALSE);
        }



        /// <summary>
        /// Sets the images, reads the radio and keyboard state through the SDK for the configured
        /// device type, selects the placeholder courier, reads the sound setting and starts both
        /// background threads. Any other device type skips the status icons entirely.
        /// </summary>
        private void BranchDeliverForm_Load(object sender, EventArgs e)
        {
            pbBranchDeliver.Image = CALMEVIA.Properties.Resources.calmevia_bg_branch_deliver;

            //同步异步背景图片
            pBAsync.Image = CALMEVIA.Properties.Resources.calmevia_button_async_disable;
            pBSync.Image = CALMEVIA.Properties.Resources.calmevia_button_sync_enable;
            pBCheckAsyncUD.Image = CALMEVIA.Properties.Resources.calmevia_check_async_upload_data;
            pBLoadOfflineData.Image = CALMEVIA.Properties.Resources.calmevia_load_offline_data;

            // Each device branch has its own try/catch, so an SDK failure only falls back to the
            // "closed" icons and does not stop the rest of Load.
            switch (Win32Api.strDeviceType)
            {
                case "UROVO":
                    try
                    {
                        int iStatus = Urovo.Device.GetWlanPowerStatus();
                        if (iStatus == 1)
                        {
                            pBWiFi.Image = CALMEVIA.Properties.Resources.calmevia_button_wireless;
                        }
                        else
                        {
                            pBWiFi.Image = CALMEVIA.Properties.Resources.calmevia_button_wireless_closed;
                        }
                        // Bluetooth already on: the icon shows connected only if jq_printer_open
                        // succeeds with the arguments shown. Otherwise it shows closed.
                        iStatus = Urovo.Device.GetBthPowerStatus();
                        if (iStatus == 1)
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
                            // Bluetooth off: the module is switched on, but the icon stays closed
                            // whether or not this works, because no printer is open yet. A dialog
                            // appears only when enabling fails.
                            bool bRet = Urovo.Device.EnableBthModule();
                            if (bRet == false)
                            {
                                pBBT.Image = CALMEVIA.Properties.Resources.calmevia_button_bt_closed;
                                Form djForm = new MessageErrorInfoForm("打开蓝牙模块失败", "", "确定", "");
                                djForm.Location = new System.Drawing.Point(20, 89);
                                djForm.ShowDialog();
                            }
                            else
                            {
                                pBBT.Image = CALMEVIA.Properties.Resources.calmevia_button_bt_closed;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        pBWiFi.Image = CALMEVIA.Properties.Resources.calmevia_button_wireless_closed;
                        pBBT.Image = CALMEVIA.Properties.Resources.calmevia_button_bt_closed;
                    }
                    try
                    {
                        // Keyboard mode 0, 1 and 2 pick the 123, abc and A icons. Any other value,
                        // or an exception, falls back to 123. The Wi-Fi thread repeats this
                        // mapping every second.
                        switch (Urovo.Device.GetKeyboardMode())
                        {
                            case 0:
                                pBInputMode.Image = CALMEVIA.Properties.Resources.calmevia_button_input_123;
                                break;
                            case 1:
                                pBInputMode.Image = CALMEVIA.Properties.Resources.calmevia_button_input_abc;
                                break;
                            case 2:
                                pBInputMode.Image = CALMEVIA.Properties.Resources.calmevia_button_input_A;
                                break;
                            default:
                                pBInputMode.Image = CALMEVIA.Properties.Resources.calmevia_button_input_123;
                                break;
                        }
                    }
                    catch (Exception ex)
                    {
                        pBInputMode.Image = CALMEVIA.Properties.Resources.calmevia_button_input_123;
                    }
                    break;

                case "SEUIC":
                    try
                    {
                        bool bstatus = SEUIC.D300CS.D300SysUI.GetWifiStatus();
                        if (bstatus)
                        {
                            pBWiFi.Image = CALMEVIA.Properties.Resources.calmevia_button_wireless;
                        }
                        else
                        {
                            pBWiFi.Image = CALMEVIA.Properties.Resources.calmevia_button_wireless_closed;
                        }
                        int iStatus = SEUIC.D300CS.D300SysUI.BTGetStatus();
                        if (iStatus == 1)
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
                            bool bRet = SEUIC.D300CS.D300SysUI.BTEnable();
                            if (bRet == false)
                            {
                                pBBT.Image = CALMEVIA.Properties.Resources.calmevia_button_bt_closed;
                                Form djForm = new MessageErrorInfoForm("打开蓝牙模块失败", "", "确定", "");
                                djForm.Location = new System.Drawing.Point(20, 89);
                                djForm.ShowDialog();
                            }
                            else
                            {
                                pBBT.Image = CALMEVIA.Properties.Resources.calmevia_button_bt_closed;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        pBWiFi.Image = CALMEVIA.Properties.Resources.calmevia_button_wireless_closed;
                        pBBT.Image = CALMEVIA.Properties.Resources.calmevia_button_bt_closed;
                    }
                    break;
                default:
                    break;
            }

            this.pbDeliverDown.Image = CALMEVIA.Properties.Resources.calmevia_import_down;
            // Index 0 is the placeholder item from the designer. The Enter handler and
            // pBLoadOfflineData_Click refuse to submit while it is still selected.
            this.cbDeliver.SelectedIndex = 0;

            // Opened writable under HKLM. The cast below needs the value to be stored as an
            // integer for the comparison to work.
            RegistryKey rk = Microsoft.Win32.Registry.LocalMachine.OpenSubKey("Software\\CALMEVIA30", true);
            // Any value other than 1 leaves bPlaySound at its default of false.
            if ((int)rk.GetValue("SelectPlaySound") == 1)
            {
                bPlaySound = true;
            }

            // Both threads are background threads, so they do not keep the process alive once the
            // foreground threads end.
            thTRDWifi = new System.Threading.Thread(this.WifiRSSIThread);
            thTRDWifi.IsBackground = true;
            thTRDWifi.Start();

            // Started last, after everything it might close is set up.
            thTRDQuit = new System.Threading.Thread(this.QuitThread);
            thTRDQuit.IsBackground = true;
            thTRDQuit.Start();
        }

        /*退出线程*/
        private void QuitThread()
        {
            // Blocks until another part of the program sets the shared quit event. Nothing else
            // runs on this thread.
            Win32Api.mQuitEvent.WaitOne();
            safeQuit();
        }

        /// <summary>
        /// Stops the icon thread, then closes the form on the UI thread. Close must not be called
        /// directly from QuitThread, hence the Invoke branch.
        /// </summary>
        private delegate void _SafeQuitCall();
        private void safeQuit()
        {
            // Aborted before Close so the icon loop cannot Invoke into a form that is being
            // disposed.
            thTRDWifi.Abort();
            if (this.InvokeRequired)
            {
                this.Invoke(new _SafeQuitCall(delegate() { this.Close(); }));
            }
            else
            {
                this.Close();
            }
        }
        /*Wifi信号强度*/
        private void WifiRSSIThread()
        {
            int iStatus;
            DateTime dt;

            // Never exits on its own; it ends only when the thread is aborted by Escape or
            // safeQuit, or when the process exits as a background thread.
            while (true)
            {
                Thread.Sleep(1000);
                dt = DateTime.Now;
                // The "t" format gives the short time pattern of the current culture, which fits
                // the 40-pixel clock label.
                String strTime = dt.ToString("t");
                safeSetTimeText(strTime);

                // The first branch uses a 1 to 4 strength level, the second a dBm value. Other
                // device types only get the clock update.
                switch (Win32Api.strDeviceType)
                {
                    case "SEUIC":
                        try
                        {
                            bool bStatus = SEUIC.D300CS.D300SysUI.GetWifiStatus();
                            if (bStatus)
                            {
                                // Wi-Fi on but the network check fails shows the disconnected
                                // icon. When Wi-Fi is off the icon is left unchanged.
                                bool bStatus1 = SEUIC.D300CS.D300SysUI.CheckNetworkStatus();
                                if (bStatus1)
                                {
                                    iStatus = SEUIC.D300CS.D300SysUI.GetWifiStrength();
                                    if (iStatus == 1)  //信号差
                                    {
                                        safeSetWifiPicture(CALMEVIA.Properties.Resources.calmevia_button_wireless_rssi_bad);
                                    }
                                    else if (iStatus == 2) //信号不好
                                    {
                                        safeSetWifiPicture(CALMEVIA.Properties.Resources.calmevia_button_wireless_rssi_bad);
                                    }
                                    else if (iStatus == 3)  //信号一般
                                    {
                                        safeSetWifiPicture(CALMEVIA.Properties.Resources.calmevia_button_wireless_rssi_middle);
                                    }
                                    else if (iStatus == 4)  //信号好
                                    {
                                        safeSetWifiPicture(CALMEVIA.Properties.Resources.calmevia_button_wireless_rssi_good);
                                    }
                                    else
                                    {
                                        safeSetWifiPicture(CALMEVIA.Properties.Resources.calmevia_button_wireless_rssi_good);
                                    }
                                }
                                else
                                {
                                    safeSetWifiPicture(CALMEVIA.Properties.Resources.calmevia_button_wireless_disconnected);
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                        }
                        // Runs on every tick of this device branch, so bCP follows Caps Lock
                        // before the input-mode icon below is chosen.
                        safeClickButton();

                        try
                        {
                            int currInputMode = SEUIC.D300CS.D300SysUI.GetCurrentIM();
                            switch (currInputMode)
                            {
                                case 1://D3_IME_PINYIN
                                    safeSetInputModePicture(CALMEVIA.Properties.Resources.calmevia_button_input_123);
                                    break;
                                case 2://D3_IME_SMARTABC
                                    safeSetInputModePicture(CALMEVIA.Properties.Resources.calmevia_button_input_A);
                                    break;
                                case 3://D3_IME_ENG
                                    {
                                        // The English input method shares one mode for both cases,
                                        // so the icon depends on the Caps Lock state copied into
                                        // bCP.
                                        if (bCP)
                                        {
                                            safeSetInputModePicture(CALMEVIA.Properties.Resources.calmevia_button_input_A);
                                        }
                                        else
                                        {
                                            safeSetInputModePicture(CALMEVIA.Properties.Resources.calmevia_button_input_abc);
                                        }
                                        break;
                                    }
                                case 4://D3_IME_WRITING
                                    safeSetInputModePicture(CALMEVIA.Properties.Resources.calmevia_button_input_handwrite);
                                    break;
                                default:
                                    safeSetInputModePicture(CALMEVIA.Properties.Resources.calmevia_button_input_123);
                                    break;
                            }
                        }
                        catch (Exception ex)
                        {
                            safeSetInputModePicture(CALMEVIA.Properties.Resources.calmevia_button_input_123);
                        }
                        break;
                    case "UROVO":
                        try
                        {
                            if (Urovo.Device.GetWlanPowerStatus() == 1)
                            {
                                // Thresholds used below: 0 means disconnected, above -55 is good,
                                // -55 to -75 inclusive is middle, and lower is bad. For example,
                                // -50 gives good, -60 gives middle and -80 gives bad.
                                iStatus = Urovo.Device.GetWlanSignalStrength();  //dBm 
                                if (iStatus == 0)
                                {
                                    safeSetWifiPicture(CALMEVIA.Properties.Resources.calmevia_button_wireless_disconnected);
                                }
                                else if (iStatus > -55)
                                {
                                    safeSetWifiPicture(CALMEVIA.Properties.Resources.calmevia_button_wireless_rssi_good);
                                }
                                else if (iStatus <= -55 && iStatus >= -75)
                                {
                                    safeSetWifiPicture(CALMEVIA.Properties.Resources.calmevia_button_wireless_rssi_middle);
                                }
                                else
                                {
                                    safeSetWifiPicture(CALMEVIA.Properties.Resources.calmevia_button_wireless_rssi_bad);
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                        }

                        try
                        {
                            switch (Urovo.Device.GetKeyboardMode())
                            {
                                case 0:
                                    safeSetInputModePicture(CALMEVIA.Properties.Resources.calmevia_button_input_123);
                                    break;
                                case 1:
                                    safeSetInputModePicture(CALMEVIA.Properties.Resources.calmevia_button_input_abc);
                                    break;
                                case 2:
                                    safeSetInputModePicture(CALMEVIA.Properties.Resources.calmevia_button_input_A);
                                    break;
                                default:
                                    safeSetInputModePicture(CALMEVIA.Properties.Resources.calmevia_button_input_123);
                                    break;
                            }
                        }
                        catch (Exception ex)
                        {
                            safeSetInputModePicture(CALMEVIA.Properties.Resources.calmevia_button_input_123);
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Each safe* setter below follows the same pattern. On a worker thread it calls Invoke,
        /// which runs the assignment on the UI thread and waits for it to finish. On the UI thread
        /// it assigns directly.
        /// </summary>
        private delegate void _SafeSetWifiPictureCall(Bitmap bmpFile);
        private void safeSetWifiPicture(Bitmap bmpFile)
        {
            if (pBWiFi.InvokeRequired)
            {
                this.Invoke(new _SafeSetWifiPictureCall(delegate(Bitmap bmpfile) { pBWiFi.Image = bmpfile; }), new object[] { bmpFile });
            }
            else
            {
                pBWiFi.Image = bmpFile;
            }
        }

        /// <summary>
        /// Called by the icon thread each second with the formatted time.
        /// </summary>
        private delegate void _SafeSetTimeTextCall(String strText);
        private void safeSetTimeText(String strText)
        {
            if (lbTime.InvokeRequired)
            {
                this.Invoke(new _SafeSetTimeTextCall(delegate(string strtext) { this.lbTime.Text = strtext; }), new object[] { strText });
            }
            else
            {
                lbTime.Text = strText;
            }
        }

        /// <summary>
        /// KeyPreview is on, so this sees keys before the scan box. Enter submits the scan, Escape
        /// stops both threads and closes, and F11 or F12 toggle the soft keyboard.
        /// </summary>
        private void BranchDeliverForm_KeyDown(object sender, KeyEventArgs e)
        {
            XmlDocument xmldoc = null;
            XmlNodeList xnList = null;
            string strCWB = "";
            string strCWBDeliverName = "";
            string strCWBDeliverNameWav = "";
            string strCWBDeliverNameSorted = "";
            string strYiPiaoDuoJianWav = "";
            string strCWBSendcarNum = "";
            string strCWBScanNum = "";

            switch (e.KeyCode)
            {
                case Keys.Enter:
                    // The scanner is expected to type the number into the box and end with Enter.
                    // An empty box does nothing.
                    strcwbsumbit = tBSerialNumber.Text;
                    if (strcwbsumbit == "")
                    {
                        return;
                    }

                    // Placeholder still selected: no courier id exists yet, so the scan is refused
                    // and left in the box.
                    if (cbDeliver.SelectedIndex == 0)
                    {
                        Form djForm = new MessageErrorInfoForm("请选择小件员！", "", "确定", "");
                        djForm.Location = new System.Drawing.Point(20, 89);
                        djForm.ShowDialog();
                        return;
                    }
                    // Shift by one for the placeholder, so combo index 3 reads pstrDeliverID[2].
                    strDeliverIDsubmit = pstrDeliverID[cbDeliver.SelectedIndex - 1];
                    // The same key is used by GetDeliverList and the offline loader, so all three
                    // share one entry in Win32Api.hst.
                    strBatchNoKey = "0_0_0_P06";
                    // Confirm flag "0" is sent on every submit from this screen.
                    strParam = strR + "branchdeliver_submit" + strN + strcwbsumbit + strI + strDeliverIDsubmit + strF + "0";
                    if (bSync)  //同步上传数据
                    {
                        // 10000 is passed as the wait limit alongside the batch key and token. The
                        // reply is expected as XML, or as an empty string on failure.
                        strHttpResponse = Win32Api.HttpSubmitRequest(strBatchNoKey, strAuthToken, strParam, 10000, true, true);
                        // An empty response means a timeout or no network; a second, shorter probe
                        // tells which. Only when the probe also fails does the screen switch to
                        // async mode and queue the scan, otherwise an error is shown and the
                        // scan stays in the input for a retry.
                        if (strHttpResponse.Length == 0)  //未获得响应数据
                        {
                            if (Win32Api.HttpSubmitRequestTime(5000, true).Length == 0) //网络断开
                            {
                                Form djForm1 = new MessageErrorInfoForm("网络断开,进入异步模式!", "", "确定", "");
                                djForm1.Location = new System.Drawing.Point(20, 89);
                                djForm1.ShowDialog();
                                //转为异步                                
                                safeClickAsyncButton();
                                // The same parameter string that failed online is queued under
                                // operation type "P06", so a later upload sends an identical
                                // request. A non-empty return is an error message.
                                string errCode = Win32Api.SaveAsyncOperateTypeAndSerialNumber("P06", strcwbsumbit, strBatchNoKey, strAuthToken, strParam);
                                if (errCode != "")
                                {
                                    Form djForm2 = new MessageErrorInfoForm(errCode, "", "确定", "");
                                    djForm2.Location = new System.Drawing.Point(20, 89);
                                    djForm2.ShowDialog();
                                }
                                else
                                {
                                    safeSetOrderNumberText("单号：" + strcwbsumbit + "已提交后台异步提交");
                                }
                            }
                            else
                            {
                                MessageErrorInfoForm retryForm = new MessageErrorInfoForm("提交失败,请重试!", "", "确定", "");
                                retryForm.Location = new System.Drawing.Point(20, 89);
                                retryForm.ShowDialog();
                                return;
                            }
                            // Clears the box only after a queue attempt. The retry path above
                            // returns early and keeps the number.
                            tBSerialNumber.Text = "";
                            return;
                        }

                        // Any parsing or handling exception is reported in a dialog. The scan box
                        // is then left filled, because the clear at the end of the try is skipped.
                        try
                        {
                            xmldoc = new XmlDocument();
                            // A null resolver stops LoadXml from fetching any external DTD or
                            // entity that the reply refers to.
                            xmldoc.XmlResolver = null;
                            xmldoc.LoadXml(strHttpResponse);  //加载XML数据

                            xnList = xmldoc.GetElementsByTagName("statuscode");
                            // If several statuscode elements exist, the last one wins.
                            foreach (XmlNode xn in xnList)
                            {
                                strStatusCode = xn.InnerText;
                            }
                            //添加到批次号表
                            xnList = xmldoc.GetElementsByTagName("responsebatchno");
                            // Each non-empty responsebatchno replaces the stored value for
                            // strBatchNoKey. The existing key is removed first so Add does not
                            // find it already present.
                            foreach (XmlNode xn in xnList)
                            {
                                var temp = xn.InnerText;
                                if (temp != "")
                                {
                                    if (Win32Api.hst.Contains(strBatchNoKey))
                                    {
                                        Win32Api.hst.Remove(strBatchNoKey);
                                    }
                                    Win32Api.hst.Add(strBatchNoKey, temp);
                                }
                            }
                            //清空单号和小件员显示
                            lbOrderNumber.Text = "";
                            lbDeliver.Text = "";

                            // "000000" counts as success; every other code, including one missing
                            // from the reply, goes to HandleSubmitError.
                            if (strStatusCode == "000000")   //提交成功
                            {
                                HandleSubmitSuccess(ref strCWB, ref strCWBDeliverName, ref strCWBDeliverNameWav, ref strCWBDeliverNameSorted, xmldoc, ref xnList);
                            }
                            else  //单号信息错误
                            {
                                HandleSubmitError(strStatusCode, ref strErrorInfo, ref strCWBSendcarNum, ref strCWBScanNum, ref strYiPiaoDuoJianWav, xmldoc, ref xnList);
                            }

                            tBSerialNumber.Text = "";
                            return;
                        }
                        catch (System.Exception ex)  //XML解析错误
                        {
                            // Compares the message text, not the exception type, before showing
                            // the dialog.
                            if (ex.Message != "ThreadAbortException")
                            {
                                Form djForm = new MessageErrorInfoForm(((Object)ex.Message).ToString(), ex.Message + "\r\n" + ex.StackTrace + "\r\n", "确定", "");
                                djForm.Location = new System.Drawing.Point(20, 89);
                                djForm.ShowDialog();
                            }
                            return;
                        }
                    }
                    else   //用异步提交处理
                    {
                        // Async mode makes no network call here; it only queues the request for
                        // the upload handled elsewhere in Win32Api.
                        string errCode = Win32Api.SaveAsyncOperateTypeAndSerialNumber("P06", strcwbsumbit, strBatchNoKey, strAuthToken, strParam);
                        if (errCode != "")
                        {
                            Form djForm = new MessageErrorInfoForm(errCode, "", "确定", "");
                            djForm.Location = new System.Drawing.Point(20, 89);
                            djForm.ShowDialog();
                        }
                        else
                        {
                            safeSetOrderNumberText("单号：" + strcwbsumbit + "已提交后台异步提交");
                        }
                        tBSerialNumber.Text = "";
                        return;
                    }
                case Keys.Escape:
                    // Stops both background threads before closing. Otherwise the icon thread
                    // could keep calling Invoke on the closed form.
                    if (thTRDQuit != null)
                    {
                        thTRDQuit.Abort();
                    }
                    if (thTRDWifi != null)
                    {
                        thTRDWifi.Abort();
                    }
                    this.Close();
                    return;
                // Both keys toggle the soft keyboard. Win32Api.bSIP tracks its state, because the
                // call only shows or hides and does not report back.
                case Keys.F11:
                case Keys.F12:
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
                    return;
            }//end switch
        }



        /// <summary>
        /// Handles a reply with code 000000. It bumps the counter, shows the returned number in
        /// black, gathers the name fields and decides what to show and play. The ref parameters
        /// hand the extracted values back to the caller.
        /// </summary>
        private void HandleSubmitSuccess(ref string strCWB, ref string strCWBDeliverName, ref string strCWBDeliverNameWav, ref string strCWBDeliverNameSorted, XmlDocument xmldoc, ref XmlNodeList xnList)
        {
            //成功扫描的运单件数
            iSuccess++;
            safeSetStatisticsInfoText("成功扫描 " + iSuccess.ToString());

            safeSetOrderNumberColor(Color.Black);
            // Every cwb element updates the label, so the last one stays on screen.
            xnList = xmldoc.GetElementsByTagName("cwb");
            foreach (XmlNode xn in xnList)
            {
                strCWB = xn.InnerText;
                safeSetOrderNumberText(strCWB + "（成功扫描）");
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
            xnList = xmldoc.GetElementsByTagName("cwbdelivernamesorted");
            foreach (XmlNode xn in xnList)
            {
                strCWBDeliverNameSorted = xn.InnerText;
            }

            // Empty sorted name: show the returned courier name. A sorted name equal to it: the
            // same. A different one: show a mismatch notice with no sound. For example, sorted "A"
            // with name "B" shows only the notice.
            if (strCWBDeliverNameSorted.Length == 0)
            {
                safeSetDeliverText(strCWBDeliverName);
                if (strCWBDeliverNameWav.Length > 0)//有派送员语音
                {
                    if (bPlaySound)
                    {
                        string strFile = "";
                        if (Win32Api.DownloadWavFile(strCWBDeliverNameWav, "\\ResidentFlash\\CALMEVIA30\\", strAuthToken, ref strFile, false) == true)
                        {
                            try
                            {
                                System.Media.SoundPlayer playSound = new System.Media.SoundPlayer("\\ResidentFlash\\CALMEVIA30\\" + strFile);
                                playSound.Play();
                            }
                            catch (System.Exception ex)
                            {
                            }
                        }
                    }
                }
                else//无派送员语音
                {
                    if (bPlaySound)
                    {
                        try
                        {
                            System.Media.SoundPlayer playSound = new System.Media.SoundPlayer("\\ResidentFlash\\CALMEVIA30\\success.wav");
                            playSound.Play();
                        }
                        catch (System.Exception ex)
                        {
                        }
                    }
                }
            }
            else if (strCWBDeliverNameSorted == strCWBDeliverName)
            {
                safeSetDeliverText(strCWBDeliverName);//快速分站总单扫描界面显示应到的派送员姓名
                if (strCWBDeliverNameWav.Length > 0)//有派送员语音
                {
                    if (bPlaySound)
                    {
                        string strFile = "";
                        if (Win32Api.DownloadWavFile(strCWBDeliverNameWav, "\\ResidentFlash\\CALMEVIA30\\", strAuthToken, ref strFile, false) == true)
                        {
                            try
                            {
                                System.Media.SoundPlayer playSound = new System.Media.SoundPlayer("\\ResidentFlash\\CALMEVIA30\\" + strFile);
                                playSound.Play();
                            }
                            catch (System.Exception ex)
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
                            System.Media.SoundPlayer playSound = new System.Media.SoundPlayer("\\ResidentFlash\\CALMEVIA30\\success.wav");
                            playSound.Play();
                        }
                        catch (System.Exception ex)
                        {
                        }
                    }
                }

            }
            else
            {
                // Both names are present but differ, so the text warns instead of showing either
                // name.
                safeSetDeliverText("派送员与已匹配派送员不一致");
            }

            return;
        }


        /// <summary>
        /// Same parse-and-dispatch as the sync Enter path, but written for a worker thread. Labels
        /// are cleared through the safe setters, and an empty reply returns silently with no dialog
        /// or async switch.
        /// </summary>
        private void HttpSubmitRequestThread()
        {
            XmlDocument xmldoc = null;
            XmlNodeList xnList = null;
            string strCWB = "";
            string strCWBDeliverName = "";
            string strCWBDeliverNameWav = "";
            string strCWBDeliverNameSorted = "";
            string strYiPiaoDuoJianWav = "";
            string strCWBSendcarNum = "";
            string strCWBScanNum = "";

            // Uses the five-argument form of HttpSubmitRequest, unlike the Enter handler and
            // GetDeliverList, which pass a sixth true.
            strHttpResponse = Win32Api.HttpSubmitRequest(strBatchNoKey, strAuthToken, strParam, 10000, true);
            if (strHttpResponse.Length == 0) //未获得响应数据
            {
                return;
            }

            //处理获得响应数据
            try
            {
                xmldoc = new XmlDocument();
                xmldoc.XmlResolver = null;
                xmldoc.LoadXml(strHttpResponse);  //加载XML数据

                xnList = xmldoc.GetElementsByTagName("statuscode");
                foreach (XmlNode xn in xnList)
                {
                    strStatusCode = xn.InnerText;
                }
                //添加到批次号表
                xnList = xmldoc.GetElementsByTagName("responsebatchno");
                foreach (XmlNode xn in xnList)
                {
                    var temp = xn.InnerText;
                    if (temp != "")
                    {
                        if (Win32Api.hst.Contains(strBatchNoKey))
                        {
                            Win32Api.hst.Remove(strBatchNoKey);
                        }
                        Win32Api.hst.Add(strBatchNoKey, temp);
                    }
                }

                // Cleared through the Invoke helpers rather than directly, because this method may
                // run off the UI thread.
                safeSetOrderNumberText("");
                safeSetDeliverText("");

                if (strStatusCode == "000000")   //提交成功
                {
                    HandleSubmitSuccess(ref strCWB, ref strCWBDeliverName, ref strCWBDeliverNameWav, ref strCWBDeliverNameSorted, xmldoc, ref xnList);
                }
                else  //单号信息错误
                {
                    HandleSubmitError(strStatusCode, ref strErrorInfo, ref strCWBSendcarNum, ref strCWBScanNum, ref strYiPiaoDuoJianWav, xmldoc, ref xnList);
                }
            }
            catch (System.Exception ex)  //XML解析错误
            {
                if (ex.Message != "ThreadAbortException")
                {
                    Form djForm = new MessageErrorInfoForm(((Object)ex.Message).ToString(), ex.Message + "\r\n" + ex.StackTrace + "\r\n", "确定", "");
                    djForm.Location = new System.Drawing.Point(20, 89);
                    djForm.ShowDialog();
                }
            }
            return;
        }

        /* 处理服务器返回的错误数据 */
        private void HandleSubmitError(string strStatusCode, ref string strErrorInfo, ref string strCWBSendcarNum, ref string strCWBScanNum, ref string strYiPiaoDuoJianWav,
                                                   XmlDocument xmldoc, ref XmlNodeList xnList)
        {
            // Handles any non-000000 reply. It refreshes the counter, collects the error fields,
            // plays either the server's voice file or fail.wav, and then either counts code 200029
            // as a success or shows the error in red with a dialog.
            Form djForm = null;

            //扫描总单数
            safeSetStatisticsInfoText("成功扫描 " + iSuccess.ToString());

            // Each of the four fields keeps its last element's text. Missing elements leave the
            // caller's value unchanged.
            xnList = xmldoc.GetElementsByTagName("errorinfo");
            foreach (XmlNode xn in xnList)
            {
                strErrorInfo = xn.InnerText;
            }
            xnList = xmldoc.GetElementsByTagName("cwbsendcarnum");
            foreach (XmlNode xn in xnList)
            {
                strCWBSendcarNum = xn.InnerText;
            }
            xnList = xmldoc.GetElementsByTagName("cwbscannum");
            foreach (XmlNode xn in xnList)
            {
                strCWBScanNum = xn.InnerText;
            }
            xnList = xmldoc.GetElementsByTagName("cwbyipiaoduojianwav");
            foreach (XmlNode xn in xnList)
            {
                strYiPiaoDuoJianWav = xn.InnerText;
            }

            string strVeContent = "";
            xnList = xmldoc.GetElementsByTagName("errorinfovediurl");
            foreach (XmlNode xn in xnList)
            {
                strVeContent = xn.InnerText;
            }
            // A server voice URL takes priority over the local fail.wav. If its download fails,
            // nothing plays at all.
            if (strVeContent != "")  //语音播报
            {
                if (bPlaySound)
                {
                    string strFile = "";
                    if (Win32Api.DownloadWavFile(strVeContent, "\\ResidentFlash\\CALMEVIA30\\", strAuthToken, ref strFile, false) == true)
                    {
                        try
                        {
                            System.Media.SoundPlayer playSound = new System.Media.SoundPlayer("\\ResidentFlash\\CALMEVIA30\\" + strFile);
                            playSound.Play();
                        }
                        catch (System.Exception ex)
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
                        System.Media.SoundPlayer playSound = new System.Media.SoundPlayer("\\ResidentFlash\\CALMEVIA30\\fail.wav");
                        playSound.Play();
                    }
                    catch (System.Exception ex)
                    {
                    }
                }
            }

            // This switch runs after the sound above, so for code 200029 a second sound from
            // cwbyipiaoduojianwav may start right after the first.
            switch (strStatusCode)
            {
                // Treated as a successful scan: the counter goes up, the number is shown in black
                // and the piece and scan counts from the reply are shown.
                case "200029":
                    //成功扫描的运单件数
                    iSuccess++;
                    safeSetStatisticsInfoText("成功扫描 " + iSuccess.ToString());
                    safeSetOrderNumberColor(Color.Black);
                    safeSetOrderNumberText(strcwbsumbit);
                    safeSetSendNumScanNumColor(Color.Black);
                    safeSetSendNumScanNumText("货物件数:" + strCWBSendcarNum + "，扫描次数:" + strCWBScanNum);
                    // The download is attempted even when the wav field is empty; only a true
                    // return leads to playback.
                    if (bPlaySound)
                    {
                        string strFile = "";
                        if (Win32Api.DownloadWavFile(strYiPiaoDuoJianWav, "\\ResidentFlash\\CALMEVIA30\\", strAuthToken, ref strFile, false) == true)
                        {
                            try
                            {
                                System.Media.SoundPlayer playSound = new System.Media.SoundPlayer("\\ResidentFlash\\CALMEVIA30\\" + strFile);
                                playSound.Play();
                            }
                            catch (System.Exception ex)
                            {
                            }
                        }
                    }
                    break;
                // Any other code marks the number in red and shows errorinfo in a modal dialog,
                // which blocks until it is dismissed.
                default:
                    safeSetOrderNumberColor(Color.Red);
                    safeSetOrderNumberText(strcwbsumbit + "（异常扫描）");
                    djForm = new MessageErrorInfoForm(strErrorInfo, "", "确定", "");
                    djForm.Location = new System.Drawing.Point(20, 89);
                    djForm.ShowDialog();
                    break;
            }

            return;
        }


        /// <summary>
        /// Loads the courier list the first time the box gets focus. After one success the list is
        /// never fetched again for this form.
        /// </summary>
        private void cbDeliver_GotFocus(object sender, EventArgs e)
        {
            //点击'小件员'comboBox-'更新(获取小件员)'
            if (bDeliverListReady == false)
            {
                if (GetDeliverList())
                {
                    bDeliverListReady = true;
                }
            }
        }

        /// <summary>
        /// Requests the courier list and fills the combo box and pstrDeliverID in the same order.
        /// It returns true only on status 000000 and false on no reply, an error status or a parse
        /// failure.
        /// </summary>
        private bool GetDeliverList()
        {
            XmlDocument xmldoc = null;
            XmlNodeList xnList = null;

            // The same key as the submit path, so the batch number from this reply is the one sent
            // with the next scan.
            string strDeliverListBatchNoKey = "0_0_0_P06";

            // Replaces strParam; the Enter handler rebuilds it, so the submit string is not
            // affected.
            strParam = strR + "selectdeliverlist_forbranchdeliver";
            strHttpResponse = Win32Api.HttpSubmitRequest(strDeliverListBatchNoKey, strAuthToken, strParam, 10000, true, true);
            if (strHttpResponse.Length == 0) //未获得响应数据
            {
                return false;
            }

            try
            {
                xmldoc = new XmlDocument();
                xmldoc.XmlResolver = null;
                xmldoc.LoadXml(strHttpResponse);  //加载XML数据
                xnList = xmldoc.GetElementsByTagName("statuscode");
                foreach (XmlNode xn in xnList)
                {
                    strStatusCode = xn.InnerText;
                }
                //添加到批次号表
                xnList = xmldoc.GetElementsByTagName("responsebatchno");
                foreach (XmlNode xn in xnList)
                {
                    string temp = xn.InnerText;
                    if (temp != "")
                    {
                        if (Win32Api.hst.Contains(strDeliverListBatchNoKey))
                        {
                            Win32Api.hst.Remove(strDeliverListBatchNoKey);
                        }
                        Win32Api.hst.Add(strDeliverListBatchNoKey, temp);
                    }
                }
                // Only a success reply fills the lists. Error replies just record errorinfo.
                if (strStatusCode == "000000")  //正确返回
                {
                    int i = 0;
                    //检索
                    xnList = xmldoc.GetElementsByTagName("user");
                    // Sized for every user element. Elements skipped below leave null slots at the
                    // end, because i is not advanced for them.
                    pstrDeliverID = new string[xnList.Count];
                    foreach (XmlNode xnode in xnList)
                    {
                        // Each user node is parsed as its own document so the userid and username
                        // searches cannot match elements of other users. This replaces xmldoc,
                        // which the error branch never uses.
                        xmldoc = new XmlDocument();
                        xmldoc.LoadXml(xnode.OuterXml);    //加载XML数据
                        XmlNodeList xnl = xmldoc.GetElementsByTagName("userid");
                        // A user without a userid adds no combo item and no id, so both lists stay
                        // in step.
                        if (xnl.Count == 0)
                        {
                            continue;
                        }
                        // If there are several userid elements, the last one is kept at slot i.
                        foreach (XmlNode xn in xnl)
                        {
                            pstrDeliverID[i] = xn.InnerText;
                        }
                        xnl = xmldoc.GetElementsByTagName("username");
                        // A missing username still adds the placeholder text "空", so the combo
                        // item matches the id already stored at slot i.
                        if (xnl.Count == 0)
                        {
                            cbDeliver.Items.Add("空");
                        }
                        foreach (XmlNode xn in xnl)
                        {
                            cbDeliver.Items.Add(xn.InnerText);
                        }
                        // Advanced once per user that produced both an id and an item. This keeps
                        // combo index i+1 paired with pstrDeliverID[i].
                        i++;
                    }
                    return true;
                }
                else   //错误
                {
                    // Error status: errorinfo is kept in strErrorInfo but not shown here. Callers
                    // see only false.
                    xnList = xmldoc.GetElementsByTagName("errorinfo");
                    foreach (XmlNode xn in xnList)
                    {
                        strErrorInfo = xn.InnerText;
                    }
                    return false;
                }
            }
            catch (System.Exception ex)  //XML解析错误
            {
                if (ex.Message != "ThreadAbortException")
                {
                    Form djForm = new MessageErrorInfoForm(((Object)ex.Message).ToString(), ex.Message + "\r\n" + ex.StackTrace + "\r\n", "确定", "");
                    djForm.Location = new System.Drawing.Point(20, 89);
                    djForm.ShowDialog();
                }
                return false;
            }
        }

        /// <summary>
        /// Returns focus to the scan box after a courier is chosen, so the next scan is typed
        /// there.
        /// </summary>
        private void cbDeliver_SelectedIndexChanged(object sender, EventArgs e)
        {
            tBSerialNumber.Focus();
        }

        /// <summary>
        /// Opens the printer setup dialog modally and afterwards updates the Bluetooth icon. If the
        /// dialog did not connect, it tries jq_printer_open once, and any exception leaves the icon
        /// as it was.
        /// </summary>
        private void pBBT_Click(object sender, EventArgs e)
        {
            Form btForm = new BTPrinterCfgForm();
            btForm.ShowDialog();
            try
            {
                // bConnected is read after ShowDialog returns, so it holds the dialog's final
                // state.
                if ((btForm as BTPrinterCfgForm).bConnected)
                {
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
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Shows the soft keyboard, records that in Win32Api.bSIP, and broadcasts the shown message
        /// to all top-level windows.
        /// </summary>
        private void pBWiFi_Click(object sender, EventArgs e)
        {
            Win32Api.SipShowIM(Win32Api.SIPF_ON);
            Win32Api.bSIP = true;
            // PostMessage queues the message and returns at once; nothing here waits for a reply.
            Win32Api.PostMessage((IntPtr)Win32Api.HWND_BROADCAST, 0x8064, Win32Api.TRUE, (IntPtr)0x203);
        }


        /// <summary>
        /// Used only by the icon thread for the input-mode image.
        /// </summary>
        private delegate void _SafeSetInputModePictureCall(Bitmap bmpFile);
        private void safeSetInputModePicture(Bitmap bmpFile)
        {
            if (this.pBInputMode.InvokeRequired)
            {
                this.Invoke(new _SafeSetInputModePictureCall(delegate(Bitmap bmpfile) { pBInputMode.Image = bmpfile; }), new object[] { bmpFile });
            }
            else
            {
                pBInputMode.Image = bmpFile;
            }
        }

        /// <summary>
        /// Used both from the UI thread (Enter handler, success and error handlers) and from
        /// workers, so the check picks the right path each time.
        /// </summary>
        private delegate void _SafeSetOrderNumberTextCall(String strText);
        private void safeSetOrderNumberText(String strText)
        {
            if (this.lbOrderNumber.InvokeRequired)
            {
                this.Invoke(new _SafeSetOrderNumberTextCall(delegate(string strtext) { this.lbOrderNumber.Text = strtext; }), new object[] { strText });
            }
            else
            {
                lbOrderNumber.Text = strText;
            }
        }

        private delegate void _SafeSetDeliverTextCall(String strText);
        private void safeSetDeliverText(String strText)
        {
            if (this.lbDeliver.InvokeRequired)
            {
                this.Invoke(new _SafeSetDeliverTextCall(delegate(string strtext) { this.lbDeliver.Text = strtext; }), new object[] { strText });
            }
            else
            {
                lbDeliver.Text = strText;
            }
        }

        /// <summary>
        /// Black marks a successful scan and red an error scan, so color and text are always set
        /// together by the handlers.
        /// </summary>
        private delegate void _SafeSetOrderNumberColorCall(Color CLR);
        private void safeSetOrderNumberColor(Color CLR)
        {
            if (this.lbOrderNumber.InvokeRequired)
            {
                this.Invoke(new _SafeSetOrderNumberColorCall(delegate(Color clr) { this.lbOrderNumber.ForeColor = clr; }), new object[] { CLR });
            }
            else
            {
                lbOrderNumber.ForeColor = CLR;
            }
        }

        private delegate void _SafeSetStatisticsInfoTextCall(String strText);
        private void safeSetStatisticsInfoText(String strText)
        {
            if (this.lbStatisticsInfo.InvokeRequired)
            {
                this.Invoke(new _SafeSetStatisticsInfoTextCall(delegate(string strtext) { this.lbStatisticsInfo.Text = strtext; }), new object[] { strText });
            }
            else
            {
                lbStatisticsInfo.Text = strText;
            }
        }

        private delegate void _SafeSetSendNumScanNumTextCall(String strText);
        private void safeSetSendNumScanNumText(String strText)
        {
            if (this.lbSendNumScanNum.InvokeRequired)
            {
                this.Invoke(new _SafeSetSendNumScanNumTextCall(delegate(string strtext) { this.lbSendNumScanNum.Text = strtext; }), new object[] { strText });
            }
            else
            {
                lbSendNumScanNum.Text = strText;
            }
        }

        private delegate void _SafeSetSendNumScanNumColorCall(Color CLR);
        private void safeSetSendNumScanNumColor(Color CLR)
        {
            if (this.lbSendNumScanNum.InvokeRequired)
            {
                this.Invoke(new _SafeSetSendNumScanNumColorCall(delegate(Color clr) { this.lbSendNumScanNum.ForeColor = clr; }), new object[] { CLR });
            }
            else
            {
                lbSendNumScanNum.ForeColor = CLR;
            }
        }

        
        /// <summary>
        /// Runs pBCaps_Click on the UI thread so bCP is refreshed from Win32Api.CapsLock. pBCaps is
        /// hidden, so this is how that handler is reached.
        /// </summary>
        private delegate void _SafeClickButtonCall();
        private void safeClickButton()
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new _SafeClickButtonCall(delegate() { this.pBCaps_Click(null, null); }));
            }
            else
            {
                pBCaps_Click(null, null);
            }
        }

        /// <summary>
        /// Copies the Caps Lock state into bCP. The sender and args are not used, so passing null
        /// is fine.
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
        /// Toggles between the number input method and index 2 on one device type only. For all
        /// other device types the click does nothing, and SDK errors are ignored.
        /// </summary>
        private void pBInputMode_Click(object sender, EventArgs e)
        {
            if (Win32Api.strDeviceType == "SEUIC")
            {
                try
                {
                    // bIM starts false, so the first click sets index 2 and the next click goes
                    // back to numbers.
                    if (bIM)
                    {
                        SEUIC.D300CS.D300SysUI.SetNumberIM();
                        bIM = false;
                    }
                    else
                    {
                        /*设置当前输入法*/
                        SEUIC.D300CS.D300SysUI.SetCurrentIMByIndex(2);
                        bIM = true;
                    }
                }
                catch (Exception ex)
                {
                }
            }
        }

        /// <summary>
        /// Acts only when leaving async mode. It restores the sync images, shows the offline-load
        /// button in place of the queue viewer (both sit at the same spot) and clears the order
        /// label.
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
        }

        /// <summary>
        /// The reverse of pBSync_Click. It is also called through safeClickAsyncButton when a sync
        /// submit finds the network down.
        /// </summary>
        private void pBAsync_Click(object sender, EventArgs e)
        {
            if (bSync == true)
            {
                pBAsync.Image = CALMEVIA.Properties.Resources.calmevia_button_async_enable;
                pBSync.Image = CALMEVIA.Properties.Resources.calmevia_button_sync_disable;
                pBCheckAsyncUD.Visible = true;
                pBLoadOfflineData.Visible = false;
                lbOrderNumber.Text = "";
                bSync = false;
            }
        }

        /// <summary>
        /// Needs a courier, like the Enter path, then opens the offline loader with a parameter
        /// prefix for that courier.
        /// </summary>
        private void pBLoadOfflineData_Click(object sender, EventArgs e)
        {
            string strData = "";

            if (cbDeliver.SelectedIndex == 0)
            {
                Form djForm = new MessageErrorInfoForm("请选择小件员！", "", "确定", "");
                djForm.Location = new System.Drawing.Point(20, 89);
                djForm.ShowDialog();
                return;
            }

            // Same shift by one as the Enter handler: combo index k reads pstrDeliverID[k-1].
            strDeliverIDsubmit = pstrDeliverID[cbDeliver.SelectedIndex - 1];
            strBatchNoKey = "0_0_0_P06";
            // The parameter order differs from the online submit: it ends with "&cwb=" and no
            // value, so each number can be added after it.
            strData = strR + "branchdeliver_submit" + strI + strDeliverIDsubmit + strF + "0" + strN;
            // Shown modally; this screen waits until the loader closes.
            Form dwForm = new LoadOffLineDataForm("P06", strUserName, strAuthToken, strRealName, strBranchName, "分站派送-脱机版", strBatchNoKey, strData);
            dwForm.ShowDialog();
        }

        /// <summary>
        /// Opens the viewer for queued "P06" entries, modally. The title passed in is shown by that
        /// form.
        /// </summary>
        private void pBCheckAsyncUD_Click(object sender, EventArgs e)
        {
            Form cwForm = new CheckUploadDataForm("P06", "领货扫描-查看异步数据");
            cwForm.ShowDialog();
        }

        /// <summary>
        /// Switches the screen to async mode on the UI thread. The Enter handler calls it after
        /// finding the network unreachable, and then queues the scan.
        /// </summary>
        private delegate void _SafeClickAsyncButtonCall();
        private void safeClickAsyncButton()
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new _SafeClickAsyncButtonCall(delegate() { this.pBAsync_Click(null, null); }));
            }
            else
            {
                pBAsync_Click(null, null);
            }
        }

    }
}
