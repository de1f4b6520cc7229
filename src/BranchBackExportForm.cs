/*
 * Lets a handheld operator scan serial numbers and submit each one, with an optional driver and
 * truck, as a "branchbackexport_submit" request. In sync mode a scan is posted at once and the XML
 * reply is interpreted by HandleSubmitSuccess. That step can show text, print, vibrate, play a
 * sound or open a popup whose follow-up URL runs on a worker thread. In async mode, or when the
 * network proves unreachable, the scan is queued through
 * Win32Api.SaveAsyncOperateTypeAndSerialNumber instead. A success counter kept by Win32Api under
 * "P09" survives between sessions and is shown on the form. Two background threads run alongside
 * the UI: one refreshes the clock, Wi-Fi and input-mode icons every second, and one waits for the
 * shared quit event. Their updates reach controls only through the safeSet… helpers, which marshal
 * onto the UI thread.
 */
using System;
using System.Threading;
using System.Diagnostics;
using System.Drawing;
using System.Data;
using System.Runtime.InteropServices;
using System.Media;
using Microsoft.Win32;
using System.Windows.Forms;
using System.Xml;

namespace CALMEVIA
{
    public partial class BranchBackExportForm : Form
    {
        /// <summary>
        /// Lets QuitThread run Close on the UI thread through Invoke.
        /// </summary>
        private delegate void _SafeQuitCall();

        /// <summary>
        /// Every request parameter built here starts with strR followed by the request name; strN
        /// introduces the scanned number.
        /// </summary>
        private string strR = "&requestparam=";
        private string strN = "&cwb=";

        /// <summary>
        /// Session values from the caller; strAuthToken goes with every HTTP request, async save
        /// and offline-data form opened from here.
        /// </summary>
        private string strUserName;
        private string strAuthToken;
        private string strRealName;
        private string strBranchName;
        /// <summary>
        /// Shared scratch field: the Enter handler, GetTruckList and GetDriverList all overwrite
        /// it, while pBLoadOfflineData_Click builds its own local copy.
        /// </summary>
        private string strParam = "";

        /// <summary>
        /// Hold the last sync submit's status code and raw reply; HandleSubmitSuccess and the
        /// worker thread use locals of the same names instead.
        /// </summary>
        private string strStatusCode = "";
        private string strErrorInfo = "";
        private string strHttpResponse = "";

        /// <summary>
        /// Parallel to the combo items but offset by one, because index 0 is the placeholder added
        /// in the designer. Selecting combo index 2, for example, reads pstrDriverID[1]. They stay
        /// null until the matching list is fetched, which is also the only way items past index 0
        /// appear.
        /// </summary>
        private string[] pstrDriverID;
        private string[] pstrTruckID;

        /// <summary>
        /// Set only after a fetch succeeds, so a failed fetch is retried on the next focus or
        /// dropdown click.
        /// </summary>
        private bool bDriverListReady = false;
        private bool bTruckListReady = false;
        /// <summary>
        /// Read from the registry at load. bPrint gates printing of printinfo and bPlaySound gates
        /// the wav download and playback.
        /// </summary>
        private bool bPlaySound = false;
        private bool bPrint = false;
        /// <summary>
        /// True submits each scan immediately; false queues it. The sync and async buttons toggle
        /// it, and a failed network probe forces it to false.
        /// </summary>
        private bool bSync = true;

        private int iSuccess = 0;

        /// <summary>
        /// thTRDWifi is created only outside virtual-machine debug mode, so every Abort of it is
        /// guarded by the same flag.
        /// </summary>
        private Thread thTRDWifi;
        private Thread thTRDQuit;

        /// <summary>
        /// bIM records which input method pBInputMode_Click set last. bCP mirrors Caps Lock,
        /// refreshed each second, and picks between two icons when the SEUIC input mode is 3.
        /// </summary>
        private bool bScanOrder = false;
        private bool bIM = false;
        private bool bCP = false;

        /// <summary>
        /// The footer label joins company info, branch name and real name with single spaces.
        /// </summary>
        public BranchBackExportForm(string strUName, string strAToken, string strRName,string strBName)
        {
            InitializeComponent();
            this.strUserName = strUName;
            this.strAuthToken = strAToken;
            this.strRealName = strRName;
            this.strBranchName = strBName;

            lbNameAndBranch.Text = Win32Api.strCompanyInfo + " " + strBName + " " + strRName;
        }

        /// <summary>
        /// Runs in a fixed order: layout images, device radio and printer probes, placeholder
        /// selection, registry flags, background threads, then the offer to resume the saved
        /// counter.
        /// </summary>
        private void BranchBackExportForm_Load(object sender, EventArgs e)
        {
            //load layout picture
            this.pbBranchBackExport.Image = global::CALMEVIA.Properties.Resources.calmevia_bg_branch_back_export;
            this.pbBranchBackExportDetail.Image = global::CALMEVIA.Properties.Resources.calmevia_bg_branch_back_export_detail;
            this.pbDriverDown.Image = global::CALMEVIA.Properties.Resources.calmevia_import_down;
            this.pbTruckDown.Image = global::CALMEVIA.Properties.Resources.calmevia_import_down;
            this.pBBranchFinishBackExportSubmit.Image = global::CALMEVIA.Properties.Resources.calmevia_branch_finishimport_submit;
            this.pBAsync.Image = global::CALMEVIA.Properties.Resources.calmevia_button_async_disable;
            this.pBSync.Image = global::CALMEVIA.Properties.Resources.calmevia_button_sync_enable;
            this.pBCheckAsyncUD.Image = global::CALMEVIA.Properties.Resources.calmevia_check_async_upload_data;
            this.pBLoadOfflineData.Image = global::CALMEVIA.Properties.Resources.calmevia_load_offline_data;
            

            // Only the SEUIC and UROVO branches set the Wi-Fi, Bluetooth and input-mode icons; any
            // other device type leaves them without images.
            switch (Win32Api.strDeviceType)
            {
                case "SEUIC":
                    try
                    {
                        if (SEUIC.D300CS.D300SysUI.GetWifiStatus())
                        {
                            this.pBWiFi.Image = global::CALMEVIA.Properties.Resources.calmevia_button_wireless;
                        }
                        else
                        {
                            this.pBWiFi.Image = global::CALMEVIA.Properties.Resources.calmevia_button_wireless_closed;
                        }

                        // With Bluetooth on, the icon shows whether the printer opened. With it
                        // off, the module is switched on but the icon stays closed either way;
                        // only a failure brings up a message.
                        if (SEUIC.D300CS.D300SysUI.BTGetStatus() == 1)
                        {
                            if (!JQSDK_ZH.JQSDK_JPL.jq_printer_open(8,
                                                                    115200u))
                            {
                                this.pBBT.Image = global::CALMEVIA.Properties.Resources.calmevia_button_bt_closed;
                            }
                            else
                            {
                                this.pBBT.Image = global::CALMEVIA.Properties.Resources.calmevia_button_bt;
                            }
                        }
                        else
                        {
                            if (!SEUIC.D300CS.D300SysUI.BTEnable())
                            {
                                this.pBBT.Image = global::CALMEVIA.Properties.Resources.calmevia_button_bt_closed;
                                MessageErrorInfoForm BTInfoEnable = new MessageErrorInfoForm("打开蓝牙模块失败", "", "确定", "")
                                                                         {
                                                                             Location = new Point(20, 89)
                                                                         };
                                BTInfoEnable.ShowDialog();
                            }
                            else
                            {
                                this.pBBT.Image = global::CALMEVIA.Properties.Resources.calmevia_button_bt_closed;
                            }
                        }
                    }
                    catch (System.Exception ex)
                    {
                        // Any exception from the device SDK leaves both icons in the closed state.
                        this.pBWiFi.Image = global::CALMEVIA.Properties.Resources.calmevia_button_wireless_closed;
                        this.pBBT.Image = global::CALMEVIA.Properties.Resources.calmevia_button_bt_closed;
                    }
                    break;
                case "UROVO":
                    try
                    {
                        if (Urovo.Device.GetWlanPowerStatus() == 1)
                        {
                            this.pBWiFi.Image = global::CALMEVIA.Properties.Resources.calmevia_button_wireless;
                        }
                        else
                        {
                            this.pBWiFi.Image = global::CALMEVIA.Properties.Resources.calmevia_button_wireless_closed;
                        }

                        if (Urovo.Device.GetBthPowerStatus() == 1)
                        {
                            if (!JQSDK_ZH.JQSDK_JPL.jq_printer_open(8,
                                                                    115200u))
                            {
                                this.pBBT.Image = global::CALMEVIA.Properties.Resources.calmevia_button_bt_closed;
                            }
                            else
                            {
                                this.pBBT.Image = global::CALMEVIA.Properties.Resources.calmevia_button_bt;
                            }
                        }
                        else
                        {
                            if (!Urovo.Device.EnableBthModule())
                            {
                                this.pBBT.Image = global::CALMEVIA.Properties.Resources.calmevia_button_bt_closed;
                                MessageErrorInfoForm BTInfoEnable = new MessageErrorInfoForm("打开蓝牙模块失败", "", "确定", "")
                                                                         {
                                                                             Location = new Point(20, 89)
                                                                         };
                                BTInfoEnable.ShowDialog();
                            }
                            else
                            {
                                this.pBBT.Image = global::CALMEVIA.Properties.Resources.calmevia_button_bt_closed;
                            }
                        }
                    }
                    catch (System.Exception ex)
                    {
                        this.pBWiFi.Image = global::CALMEVIA.Properties.Resources.calmevia_button_wireless_closed;
                        this.pBBT.Image = global::CALMEVIA.Properties.Resources.calmevia_button_bt_closed;
                    }

                    try
                    {
                        // Keyboard modes 0, 1 and 2 map to three icons; any other value or an
                        // exception falls back to the 123 icon.
                        int mode = Urovo.Device.GetKeyboardMode();
                        switch (mode)
                        {
                            case 0:
                                this.pBInputMode.Image = global::CALMEVIA.Properties.Resources.calmevia_button_input_123;
                                break;
                            case 1:
                                this.pBInputMode.Image = global::CALMEVIA.Properties.Resources.calmevia_button_input_abc;
                                break;
                            case 2:
                                this.pBInputMode.Image = global::CALMEVIA.Properties.Resources.calmevia_button_input_A;
                                break;
                            default:
                                this.pBInputMode.Image = global::CALMEVIA.Properties.Resources.calmevia_button_input_123;
                                break;
                        }
                    }
                    catch (System.Exception ex)
                    {
                        this.pBInputMode.Image = global::CALMEVIA.Properties.Resources.calmevia_button_input_123;
                    }
                    break;
                default:
                    break;
            }

            // Index 0 is the placeholder meaning no driver or truck, which the Enter handler turns
            // into driver ID -1 and an empty truck ID. Setting it raises SelectedIndexChanged,
            // which moves focus to the serial box.
            cbDriver.SelectedIndex = 0;
            cbTruck.SelectedIndex = 0;

            // Opened with write access; both values are cast straight to Int32, so they must be
            // stored as DWORDs.
            RegistryKey key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"Software\CALMEVIA30", true);
            if ((Int32)key.GetValue("SelectPlaySound") == 1)
            {
                this.bPlaySound = true;
            }
            if ((Int32)key.GetValue("SelectPrint") == 1)
            {
                this.bPrint = true;
            }

            // Without this thread the clock, Wi-Fi and input-mode icons are never refreshed.
            if (false == Win32Api.bVirtualMachineDebug)
            {
                thTRDWifi = new Thread(WifiRSSIThread); //线程启动时起到的是RSSIThread方法里的作用
                thTRDWifi.IsBackground = true;
                thTRDWifi.Start();
            }

            // Always started, so the shared quit event can close this form whatever the debug
            // mode.
            thTRDQuit = new Thread(QuitThread);
            thTRDQuit.IsBackground = true;
            thTRDQuit.Start();

            tBSerialNumber.Focus();

            // The count is kept by Win32Api, not by the form, so a positive value means earlier
            // successes were never cleared. Answering yes shows that count; answering no resets
            // both the stored value and the label to 0.
            int iHandledSerialNum = Win32Api.GetHandledSerialNum("P09");
            if (iHandledSerialNum > 0)
            {
                MessageErrorInfoForm MsgForm = new MessageErrorInfoForm("上次操作未完成，是否继续？", "", "是", "否")
                                                    {Location = new Point(20, 89)};
                MsgForm.ShowDialog();

                if (MsgForm.bOK)
                {
                    this.lbSuccessCwbNum.Text = iHandledSerialNum.ToString();
                }
                else
                {
                    Win32Api.SetHandledSerialNum("P09", 0);
                    this.lbSuccessCwbNum.Text = "0";
                }
            }
            else
            {
                this.lbSuccessCwbNum.Text = iHandledSerialNum.ToString();
            }
        }

        /// <summary>
        /// Blocks until Win32Api.mQuitEvent is signalled, then closes the form through safeQuit.
        /// </summary>
        private void QuitThread()
        {
            Win32Api.mQuitEvent.WaitOne();
            safeQuit();
        }

        /// <summary>
        /// Runs on QuitThread, so Close has to be marshalled to the UI thread.
        /// </summary>
        private void safeQuit()
        {
            if (false == Win32Api.bVirtualMachineDebug)
            {
                thTRDWifi.Abort();
            }

            if (this.InvokeRequired)
            {
                _SafeQuitCall D = () => { this.Close(); };
                this.Invoke(D);
            }
            else
            {
                this.Close();
            }
        }

        /// <summary>
        /// Loops forever. It ends only through Abort or process exit, which IsBackground allows.
        /// Each pass waits one second, then refreshes the clock, Wi-Fi icon, Caps Lock state and
        /// input-mode icon.
        /// </summary>
        private void WifiRSSIThread()
        {
            int iWifiStrength = 0;
            DateTime d = new DateTime();

            while (true)
            {
                Thread.Sleep(1000);

                d = DateTime.Now;
                // "t" is the short-time pattern of the current culture.
                string strTime = d.ToString("t");
                safeSetTimeText(strTime);

                switch (Win32Api.strDeviceType)
                {
                    case "SEUIC":
                        try
                        {
                            // When Wi-Fi is off this branch leaves the icon as it was; the closed
                            // icon is set only at load.
                            if (SEUIC.D300CS.D300SysUI.GetWifiStatus())
                            {

                                if (SEUIC.D300CS.D300SysUI.CheckNetworkStatus())
                                {
                                    iWifiStrength = SEUIC.D300CS.D300SysUI.GetWifiStrength();
                                    // SEUIC levels 1 and 2 show bad, 3 middle, and 4 or any other
                                    // value good.
                                    if (iWifiStrength == 1)
                                    {
                                        safeSetWifiPicture(global::CALMEVIA.Properties.Resources.calmevia_button_wireless_rssi_bad);
                                    }
                                    else if (iWifiStrength == 2)
                                    {
                                        safeSetWifiPicture(global::CALMEVIA.Properties.Resources.calmevia_button_wireless_rssi_bad);
                                    }
                                    else if (iWifiStrength == 3)
                                    {
                                        safeSetWifiPicture(global::CALMEVIA.Properties.Resources.calmevia_button_wireless_rssi_middle);
                                    }
                                    else if (iWifiStrength == 4)
                                    {
                                        safeSetWifiPicture(global::CALMEVIA.Properties.Resources.calmevia_button_wireless_rssi_good);
                                    }
                                    else
                                    {
                                        safeSetWifiPicture(global::CALMEVIA.Properties.Resources.calmevia_button_wireless_rssi_good);
                                    }
                                }
                                else
                                {
                                    // Wi-Fi powered but the network check failing shows the
                                    // disconnected icon.
                                    safeSetWifiPicture(global::CALMEVIA.Properties.Resources.calmevia_button_wireless_disconnected);
                                }
                            }
                        }
                        catch (System.Exception ex)
                        {
                        }

                        // Refreshes bCP before the input mode is read, so mode 3 picks the A or
                        // abc icon from the current Caps Lock state.
                        safeClickButton();
                        try
                        {
                            int mode = SEUIC.D300CS.D300SysUI.GetCurrentIM();
                            switch (mode)
                            {
                                case 1:
                                    safeSetInputModePicture(global::CALMEVIA.Properties.Resources.calmevia_button_input_123);
                                    break;
                                case 2:
                                    safeSetInputModePicture(global::CALMEVIA.Properties.Resources.calmevia_button_input_A);
                                    break;
                                case 3:
                                    if (bCP == true)
                                    {
                                        safeSetInputModePicture(global::CALMEVIA.Properties.Resources.calmevia_button_input_A);
                                    }
                                    else
                                    {
                                        safeSetInputModePicture(global::CALMEVIA.Properties.Resources.calmevia_button_input_abc);
                                    }
                                    break;
                                case 4:
                                    safeSetInputModePicture(global::CALMEVIA.Properties.Resources.calmevia_button_input_handwrite);
                                    break;
                                default:
                                    safeSetInputModePicture(global::CALMEVIA.Properties.Resources.calmevia_button_input_123);
                                    break;
                            }
                        }
                        catch (System.Exception ex)
                        {
                            safeSetInputModePicture(global::CALMEVIA.Properties.Resources.calmevia_button_input_123);
                        }
                        break;
                    case "UROVO":
                        try
                        {
                            if (Urovo.Device.GetWlanPowerStatus() == 1)
                            {

                                iWifiStrength = Urovo.Device.GetWlanSignalStrength();
                                // Urovo readings: 0 means disconnected, above -55 is good, -55 to
                                // -75 inclusive is middle, and lower is bad. For example, -60
                                // shows middle and -80 shows bad.
                                if (iWifiStrength == 0)
                                {
                                    safeSetWifiPicture(global::CALMEVIA.Properties.Resources.calmevia_button_wireless_disconnected);
                                }
                                else if (iWifiStrength > -55)
                                {
                                    safeSetWifiPicture(global::CALMEVIA.Properties.Resources.calmevia_button_wireless_rssi_good);
                                }
                                else if (iWifiStrength <= -55 && iWifiStrength >= -75)
                                {
                                    safeSetWifiPicture(global::CALMEVIA.Properties.Resources.calmevia_button_wireless_rssi_middle);
                                }
                                else
                                {
                                    safeSetWifiPicture(global::CALMEVIA.Properties.Resources.calmevia_button_wireless_rssi_bad);
                                }
                            }
                        }
                        catch (System.Exception ex)
                        {
                        }

                        try
                        {
                            int mode = Urovo.Device.GetKeyboardMode();
                            switch (mode)
                            {
                                case 0:
                                    safeSetInputModePicture(global::CALMEVIA.Properties.Resources.calmevia_button_input_123);
                                    break;
                                case 1:
                                    safeSetInputModePicture(global::CALMEVIA.Properties.Resources.calmevia_button_input_abc);
                                    break;
                                case 2:
                                    safeSetInputModePicture(global::CALMEVIA.Properties.Resources.calmevia_button_input_A);
                                    break;
                                default:
                                    safeSetInputModePicture(global::CALMEVIA.Properties.Resources.calmevia_button_input_123);
                                    break;
                            }
                        }
                        catch (System.Exception ex)
                        {
                            safeSetInputModePicture(global::CALMEVIA.Properties.Resources.calmevia_button_input_123);
                        }
                        break;
                    default:
                        break;
                }
            }
        }

        private delegate void _SafeSetWifiPictureCall(Bitmap bmpFile);

        /// <summary>
        /// Called from the polling thread; Invoke is synchronous, so that thread waits until the UI
        /// thread has set the image.
        /// </summary>
        private void safeSetWifiPicture(Bitmap bmpFile)
        {
           if (this.pBWiFi.InvokeRequired)
            {
                _SafeSetWifiPictureCall D = (bmpfile) => { this.pBWiFi.Image = bmpfile; };
                this.pBWiFi.Invoke(D, new object[] { bmpFile });
            }
            else
            {
                this.pBWiFi.Image = bmpFile;
            }
        }

        private delegate void _SafeSetTimeTextCall(string strText);

        /// <summary>
        /// Same marshalling pattern as safeSetWifiPicture, applied to the clock label.
        /// </summary>
        private void safeSetTimeText(string strText)
        {
            if (this.lbTime.InvokeRequired)
            {
                _SafeSetTimeTextCall D = (strtext) => { this.lbTime.Text = strtext; };
                this.lbTime.Invoke(D, new object[] { strText });
            }
            else
            {
                this.lbTime.Text = strText;
            }
        }

        /// <summary>
        /// KeyPreview is on, so these keys reach the form even while the serial text box has focus.
        /// </summary>
        private void BranchBackExportForm_KeyDown(object sender, KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                case (Keys.Enter):
                    {
                        string strCwb = tBSerialNumber.Text;

                        // An Enter with an empty box does nothing.
                        if (strCwb=="")
                        {
                            return;
                        }

                        string strTruckID;
                        // Truck placeholder at index 0 sends an empty truckid; any other index is
                        // mapped through pstrTruckID.
                        if (cbTruck.SelectedIndex == 0)
                        {
                            strTruckID = "";
                        }
                        else
                        {
                            strTruckID = pstrTruckID[cbTruck.SelectedIndex - 1];
                        }

                        string strDriverID;
                        string strWifiMacAddress = "";
                        // The first HttpSubmitRequest argument is built from the driver. For
                        // example, driver ID "17" gives "0_0_17_P09", and no driver gives
                        // "0_0_0_P09".
                        if (cbDriver.SelectedIndex == 0)
                        {
                            strDriverID = "-1";
                            strWifiMacAddress = "0_0_0_" + "P09";
                        }
                        else
                        {
                            strDriverID = pstrDriverID[cbDriver.SelectedIndex - 1];
                            strWifiMacAddress = "0_0_" + strDriverID + "_" + "P09";
                        }

                        string strD = "&driverid=";
                        string strT = "&truckid=";
                        // For scan "A1", driver "17" and no truck this yields
                        // "&requestparam=branchbackexport_submit&cwb=A1&driverid=17&truckid=". The
                        // same string is what gets queued if the scan goes async.
                        strParam = strR + "branchbackexport_submit" + strN + strCwb + strD + strDriverID + strT +
                                   strTruckID;
                        if (true == bSync)
                        {
                             /* 同步模式 */
                            strHttpResponse = Win32Api.HttpSubmitRequest(strWifiMacAddress, strAuthToken,
                                                            strParam, 10000, true);

                            // An empty response means the submit got no reply. A second, shorter
                            // probe then decides whether the network is really down. The entry is
                            // queued for later upload only if that probe is empty too. If the
                            // probe does answer, an error is shown and the scan stays in the box.
                            if (strHttpResponse.Length == 0)
                            {
                                //检查网络状态
                                if (Win32Api.HttpSubmitRequestTime(5000, true).Length == 0)
                                {
                                    // Flips the form into async mode, then queues this scan so it
                                    // is not lost.
                                    MessageErrorInfoForm MsgForm = new MessageErrorInfoForm("网络断开,进入异步模式!",
                                                                                            "", "确定", "")
                                                                            {Location = new Point(20, 89)};
                                    MsgForm.ShowDialog();
                                    //进入异步模式
                                    safeClickAsyncButton();
                                    string strRetInfo = Win32Api.SaveAsyncOperateTypeAndSerialNumber("P09", strCwb,
                                                                                strWifiMacAddress, strAuthToken, strParam);
                                    // A non-empty return is error text for the user; an empty one
                                    // means the scan was queued.
                                    if (strRetInfo != "")
                                    {
                                        MessageErrorInfoForm Msg = new MessageErrorInfoForm(strRetInfo, "", "确定", "")
                                                                {Location = new Point(20, 89)};
                                        Msg.ShowDialog();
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
                                // Clears the box and leaves the switch early, so the empty reply
                                // is never parsed as XML.
                                tBSerialNumber.Text = "";
                                break;
                            }

                            try
                            {
                                XmlDocument xmldoc = new XmlDocument();
                                // With no resolver, external DTDs and entities in the server reply
                                // are not fetched during parsing.
                                xmldoc.XmlResolver = null;
                                xmldoc.LoadXml(strHttpResponse);

                                string strErrorInfo = "";
                                string strPrintInfo = "";
                                string strShouldShock = "";
                                string strWavPath = "";

                                XmlNodeList xnList = null;

                                // If several statuscode elements exist, the last one wins.
                                xnList = xmldoc.GetElementsByTagName("statuscode");
                                foreach (XmlNode xn in xnList)
                                {
                                    strStatusCode = xn.InnerText;
                                }

                                // Cleared first so HandleSubmitSuccess can fill it with errorinfo
                                // from this reply.
                                lbOrderNumber.Text = "";
                                // "000000" counts as a success: the stored counter is incremented,
                                // then read back for the label.
                                if (strStatusCode == "000000")
                                {
                                    Win32Api.SetHandledSerialNum("P09",
                                                                 Win32Api.GetHandledSerialNum(
                                                                     "P09") + 1);
                                    lbSuccessCwbNum.Text =
                                        Win32Api.GetHandledSerialNum("P09").ToString();
                                }

                                // Runs for every parsed reply, success or not, so error text,
                                // printing, vibration, sound and popups come from the server in
                                // both cases.
                                HandleSubmitSuccess(ref strErrorInfo, ref strPrintInfo, ref strShouldShock,
                                                    ref strWavPath,
                                                    xmldoc, ref xnList);
                            }
                            catch (Exception ex)
                            {
                                // Parse or handling errors show the message, with the stack trace
                                // as the detail text.
                                if (ex.Message != "ThreadAbortException")
                                {
                                    MessageErrorInfoForm Msg = new MessageErrorInfoForm(ex.Message.ToString(), ex.Message + "\r\n" + ex.StackTrace + "\r\n", "确定", "")
                                                                    {Location = new Point(20, 89)};
                                    Msg.ShowDialog();
                                }
                            }
                        }
                        else
                        {
                             /* 异步模式 */
                            string strRetInfo = Win32Api.SaveAsyncOperateTypeAndSerialNumber("P09", strCwb,
                                                                        strWifiMacAddress, strAuthToken, strParam);
                            // Async mode sends nothing now; only the save result is reported.
                            if (strRetInfo != "")
                            {
                                MessageErrorInfoForm Msg = new MessageErrorInfoForm(strRetInfo, "", "确定", "")
                                                        {Location = new Point(20, 89)};
                                Msg.ShowDialog();
                            }
                            else
                            {
                                safeSetOrderNumberText("单号：" + strCwb + "已提交后台异步提交");
                            }
                        }

                        // Reached after a sync reply is handled or an async save, leaving the box
                        // empty for the next scan.
                        tBSerialNumber.Text = "";
                    }
                    break;
                // Aborts both threads before closing, so QuitThread cannot also call Close later.
                case (Keys.Escape):        // 退出
                    {
                        if (false == Win32Api.bVirtualMachineDebug)
                        {
                            thTRDWifi.Abort();
                        }
                        thTRDQuit.Abort();
                        this.Close();
                    }
                    break;
                //弹出输入面板
                case (Keys.F11):
                // Both keys toggle the soft input panel and record its state in the shared
                // Win32Api.bSIP.
                case (Keys.F12):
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

        /// <summary>
        /// Runs on a worker thread started by a popup choice, so label updates go through the safe
        /// setters. A "000000" reply is counted just as in the sync Enter path.
        /// </summary>
        private void HttpSubmitRequestThread(string strUrl)
        {
            XmlDocument xmldoc = null;
            XmlNodeList xnList = null;
            string strStatusCode = "";

            // This path posts strUrl, which HandleSubmitSuccess passes when starting the
            // thread. An empty reply is dropped without any message.
            string strHttpResponse = Win32Api.HttpSubmitRequestURL(strUrl, strAuthToken, 10000);
            if (strHttpResponse.Length == 0)
            {
                return;
            }

            try
            {
                xmldoc = new XmlDocument();
                xmldoc.XmlResolver = null;
                xmldoc.LoadXml(strHttpResponse);

                string strErrorInfo = "";
                string strPrintInfo = "";
                string strShouldShock = "";
                string strWavPath = "";

                xnList = xmldoc.GetElementsByTagName("statuscode");
                foreach (XmlNode xn in xnList)
                {
                    strStatusCode = xn.InnerText;
                }

                // Not on the UI thread, hence the marshalled setter instead of setting
                // lbOrderNumber.Text directly.
                safeSetOrderNumberText("");
                if (strStatusCode == "000000")
                {
                    Win32Api.SetHandledSerialNum("P09",Win32Api.GetHandledSerialNum("P09") + 1);
                    safeSetFinishSubmitInfoText(Win32Api.GetHandledSerialNum(
                                                    "P09").ToString());
                }

                HandleSubmitSuccess(ref strErrorInfo, ref strPrintInfo, ref strShouldShock, ref strWavPath,
                                    xmldoc,
                                    ref xnList);
            }
            catch (Exception ex)
            {
                if (ex.Message!="ThreadAbortException")
                {
                    MessageErrorInfoForm Msg = new MessageErrorInfoForm(ex.Message.ToString(), ex.Message+"\r\n"+ex.StackTrace+"\r\n","确定","")
                                                    {Location = new Point(20, 89)};
                    Msg.ShowDialog();
                }
            }
        }

        /// <summary>
        /// Reads reply elements in a fixed order. errorinfo goes to the label in black. Non-empty
        /// printinfo is printed if enabled. shouldShock "true" vibrates. wavPath is downloaded and
        /// played if sound is on. A popupConfig element opens a dialog. The ref parameters end
        /// holding the last value seen for each tag.
        /// </summary>
        private void HandleSubmitSuccess(ref string strErrorInfo, ref string strPrintInfo, 
                                         ref string strShouldShock,
                                         ref string strWavPath, 
                                         XmlDocument xmldoc, ref XmlNodeList xnList)
        {
            string strConfirmMsg = "";
            string strCancelUrl = "";
            string strConfirmUrl = "";
            string strConfirmBtn = "";
            string strCancelBtn = "";
            string strFileName = "";

            xnList = xmldoc.GetElementsByTagName("errorinfo");
            foreach (XmlNode xn in xnList)
            {
                // With several errorinfo elements each overwrites the label, so the last is what
                // remains.
                strErrorInfo = xn.InnerText;

                safeSetOrderNumberColor(Color.Black);
                safeSetOrderNumberText(strErrorInfo);
            }

            xnList = xmldoc.GetElementsByTagName("printinfo");
            foreach (XmlNode xn in xnList)
            {
                strPrintInfo = xn.InnerText;
                if (strPrintInfo != "")
                {
                    if (bPrint)
                    {
                        Win32Api.PrintInfomation(strPrintInfo, "");
                    }
                }
            }

            xnList = xmldoc.GetElementsByTagName("shouldShock");
            foreach (XmlNode xn in xnList)
            {
                strShouldShock = xn.InnerText;
                if (strShouldShock == "true")
                {
                    // Vibration runs on its own background thread so this method does not wait for
                    // it.
                    var VibrateThread = new Thread(new ThreadStart(Win32Api.VibrateDevice));
                    VibrateThread.IsBackground = true;
                    VibrateThread.Start();
                }
            }

            xnList = xmldoc.GetElementsByTagName("wavPath");

            foreach (XmlNode xn in xnList)
            {
                strWavPath = xn.InnerText;
                if (bPlaySound)
                {
                    strFileName = "";
                    // DownloadWavFile reports the saved name through strFileName; playback uses
                    // that name under the same folder, and playback errors are ignored.
                    if (true ==
                        Win32Api.DownloadWavFile(strWavPath, @"\ResidentFlash\CALMEVIA30\", strAuthToken, ref strFileName, false))
                    {
                        try
                        {
                            var myPlayer = new SoundPlayer(@"\ResidentFlash\CALMEVIA30\" + strFileName);
                            myPlayer.Play();
                        }
                        catch (System.Exception ex)
                        {
                        }
                    }
                }
            }

            xnList = xmldoc.GetElementsByTagName("popupConfig");
            // Only the presence of popupConfig is checked. The child tags below are searched
            // across the whole document, not just inside popupConfig.
            if (xnList.Count != 0)
            {
                // The names are crossed: cancelText and cancelUrl fill strConfirmBtn and
                // strConfirmUrl, while okText and okUrl fill strCancelBtn and strCancelUrl. As a
                // result the first dialog button shows okText and leads to okUrl.
                xnList = xmldoc.GetElementsByTagName("cancelText");
                foreach (XmlNode xn in xnList)
                {
                    strConfirmBtn = xn.InnerText;
                }

                xnList = xmldoc.GetElementsByTagName("cancelUrl");
                foreach (XmlNode xn in xnList)
                {
                    strConfirmUrl = xn.InnerText;
                }

                xnList = xmldoc.GetElementsByTagName("okText");
                foreach (XmlNode xn in xnList)
                {
                    strCancelBtn = xn.InnerText;
                }

                xnList = xmldoc.GetElementsByTagName("okUrl");
                foreach (XmlNode xn in xnList)
                {
                    strCancelUrl = xn.InnerText;
                }

                xnList = xmldoc.GetElementsByTagName("text");
                foreach (XmlNode xn in xnList)
                {
                    strConfirmMsg = xn.InnerText;
                }

                // The third argument labels the button that sets bOK, and the fourth labels the
                // other one.
                MessageErrorInfoForm MsgForm = new MessageErrorInfoForm(strConfirmMsg, "", strCancelBtn, strConfirmBtn)
                                                        {Location = new Point(20, 89)};
                MsgForm.ShowDialog();

                // bOK follows the okUrl value and the other button follows cancelUrl. An empty URL
                // ends the exchange with nothing sent.
                if (MsgForm.bOK)
                {
                    if (strCancelUrl != "")
                    {
                        Thread TRDSubmitCancelRequest = null;
                        // The follow-up URL is passed to HttpSubmitRequestThread, which sends it
                        // as it stands. That thread's response runs back through
                        // HandleSubmitSuccess, so the server can chain further popups.
                        TRDSubmitCancelRequest = new Thread(() => HttpSubmitRequestThread(strCancelUrl));
                        TRDSubmitCancelRequest.IsBackground = true;
                        TRDSubmitCancelRequest.Start();
                        return;
                    }
                }
                else
                {
                    if (strConfirmUrl != "")
                    {
                        Thread TRDSubmitConfirmRequest = null;
                        TRDSubmitConfirmRequest = new Thread(() => HttpSubmitRequestThread(strConfirmUrl));
                        TRDSubmitConfirmRequest.IsBackground = true;
                        TRDSubmitConfirmRequest.Start();
                        return;
                    }
                }
            }
        }

        private delegate void _SafeSetOrderNumberColorCall(System.Drawing.Color CLR);

        private void safeSetOrderNumberColor(System.Drawing.Color CLR)
        {
            // Same marshalling pattern; HandleSubmitSuccess may run on a worker thread.
            if (this.lbOrderNumber.InvokeRequired)
            {
                _SafeSetOrderNumberColorCall D = (clr) => { this.lbOrderNumber.ForeColor = clr; };
                this.lbOrderNumber.Invoke(D, new object[] { CLR });
            }
            else
            {
                this.lbOrderNumber.ForeColor = CLR;
            }
        }


        private delegate void _SafeSetOrderNumberTextCall(string strText);

        private void safeSetOrderNumberText(string strText)
        {
            if (this.lbOrderNumber.InvokeRequired)
            {
                _SafeSetOrderNumberTextCall D = (strtext) => { this.lbOrderNumber.Text = strtext; };
                this.lbOrderNumber.Invoke(D, new object[] { strText });
            }
            else
            {
                this.lbOrderNumber.Text = strText;
            }
        }

        /// <summary>
        /// Clears the stored counter and the label to 0; nothing is sent to the server.
        /// </summary>
        private void pBBranchFinishBackExportSubmit_Click(object sender, EventArgs e)
        {
            Win32Api.SetHandledSerialNum("P09", 0);
            lbSuccessCwbNum.Text = "0";
        }
        //获取车次列表
        private bool GetTruckList()
        {
            // Asks for "selecttrucklist" as "0_0_0_P09" and overwrites the shared strParam and
            // strHttpResponse. Each truck element with a truckid appends one combo item, keeping
            // item index i+1 paired with pstrTruckID[i]. An empty reply or a parse error returns
            // false.
            XmlDocument xmldoc = null;
            XmlNodeList xnList = null;

            XmlDocument xmldocTruck = null;
            XmlNodeList xnListTruck = null;

            string strOperateMode = "0_0_0_" + "P09";
            strParam = strR + "selecttrucklist";
            strHttpResponse = Win32Api.HttpSubmitRequest(strOperateMode, strAuthToken, strParam, 10000, true);

            if (strHttpResponse.Length == 0)
            {
                return false;
            }

            try
            {
                xmldoc = new XmlDocument();
                xmldoc.XmlResolver = null;
                xmldoc.LoadXml(strHttpResponse);

                int i = 0;
                xnList = xmldoc.GetElementsByTagName("truck");
                // Sized by every truck element, so slots stay null for trucks that lack a truckid.
                pstrTruckID = new string[xnList.Count];

                foreach (XmlNode xn in xnList)
                {
                    xmldocTruck = new XmlDocument();
                    // Reloads each element as its own document so the tag searches below see only
                    // that truck.
                    xmldocTruck.LoadXml(xn.OuterXml);

                    xnListTruck = xmldocTruck.GetElementsByTagName("truckid");
                    if (xnListTruck.Count != 0)
                    {
                        foreach (XmlNode xnTruck in xnListTruck)
                        {
                            // Several truckid tags in one truck leave the last one in the slot.
                            pstrTruckID[i] = xnTruck.InnerText;
                        }
                        xnListTruck = xmldocTruck.GetElementsByTagName("truckno");
                        if (xnListTruck.Count == 0)
                        {
                            // Adds a placeholder name so the combo stays aligned with the ID array
                            // even without a truckno.
                            cbTruck.Items.Add("空");
                        }
                        else
                        {
                            foreach (XmlNode xnTruck in xnListTruck)
                            {
                                cbTruck.Items.Add(xnTruck.InnerText);
                            }
                        }

                        // Advances only when an ID was stored and an item added, which keeps both
                        // indexes in step.
                        i++;
                    }
                }
                return true;
            }
            catch (System.Exception ex)
            {
                return false;
            }
        }


        /// <summary>
        /// Same flow as GetTruckList, using "selectdriverlist", user elements, userid for
        /// pstrDriverID and username for the combo text.
        /// </summary>
        private bool GetDriverList()
        {
            XmlDocument xmldoc = null;
            XmlNodeList xnList = null;

            XmlDocument xmldocDriver = null;
            XmlNodeList xnListDriver = null;

            string strOperateMode = "0_0_0_" + "P09";
            strParam = strR + "selectdriverlist";
            strHttpResponse = Win32Api.HttpSubmitRequest(strOperateMode, strAuthToken, strParam, 10000, true);

            if (strHttpResponse.Length == 0)
            {
                return false;
            }

            try
            {
                xmldoc = new XmlDocument();
                xmldoc.XmlResolver = null;
                xmldoc.LoadXml(strHttpResponse);

                int i = 0;
                xnList = xmldoc.GetElementsByTagName("user");
                pstrDriverID = new string[xnList.Count];

                foreach (XmlNode xn in xnList)
                {
                    xmldocDriver = new XmlDocument();
                    xmldocDriver.LoadXml(xn.OuterXml);

                    xnListDriver = xmldocDriver.GetElementsByTagName("userid");
                    if (xnListDriver.Count != 0)
                    {
                        foreach (XmlNode xnDriver in xnListDriver)
                        {
                            pstrDriverID[i] = xnDriver.InnerText;
                        }
                        xnListDriver = xmldocDriver.GetElementsByTagName("username");
                        if (xnListDriver.Count == 0)
                        {
                            cbDriver.Items.Add("空");
                        }
                        else
                        {
                            foreach (XmlNode xnDriver in xnListDriver)
                            {
                                cbDriver.Items.Add(xnDriver.InnerText);
                            }
                        }

                        i++;
                    }
                }
                return true;
            }
            catch (System.Exception ex)
            {
                return false;
            }
        }

        private void cbTruck_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Returns focus to the serial box so the next scan lands there.
            tBSerialNumber.Focus();
        }

        private void cbDriver_SelectedIndexChanged(object sender, EventArgs e)
        {
            tBSerialNumber.Focus();
        }

        private void cbDriver_GotFocus(object sender, EventArgs e)
        {
            // The driver list loads on first focus and is kept after one successful fetch.
            if (bDriverListReady == false)
            {
                if (this.GetDriverList())
                {
                    bDriverListReady = true;
                }
            }
        }

        private void cbTruck_GotFocus(object sender, EventArgs e)
        {
            if (bTruckListReady == false)
            {
                if (this.GetTruckList())
                {
                    bTruckListReady = true;
                }
            }
        }

        private void pbDriverDown_Click(object sender, EventArgs e)
        {
            // Fetches the list first if needed, so the message sent next acts on a filled combo
            // box.
            if (bDriverListReady == false)
            {
                if (this.GetDriverList())
                {
                    bDriverListReady = true;
                }
            }
            Win32Api.SendMessage(cbDriver.Handle, 0x14F, 1, 0);
        }

        private void pbTruckDown_Click(object sender, EventArgs e)
        {
            if (bTruckListReady == false)
            {
                if (this.GetTruckList())
                {
                    bTruckListReady = true;
                }
            }
            Win32Api.SendMessage(cbTruck.Handle, 0x14F, 1, 0);
        }


        /// <summary>
        /// When the config dialog reports no connection, tries opening the printer with the same
        /// arguments used at load. Exceptions leave the icon unchanged.
        /// </summary>
        private void pBBT_Click(object sender, EventArgs e)
        {
            BTPrinterCfgForm btForm = new BTPrinterCfgForm();
            btForm.ShowDialog();
            try
            {
                if (btForm.bConnected)
                {
                    this.pBBT.Image = global::CALMEVIA.Properties.Resources.calmevia_button_bt;
                }
                else
                {
                    if (!JQSDK_ZH.JQSDK_JPL.jq_printer_open(8,
                                                            115200u))
                    {
                        this.pBBT.Image = global::CALMEVIA.Properties.Resources.calmevia_button_bt_closed;
                    }
                    else
                    {
                        this.pBBT.Image = global::CALMEVIA.Properties.Resources.calmevia_button_bt;
                    }
                }
            }
            catch (System.Exception ex)
            {
            }
        }

        private void pBWiFi_Click(object sender, EventArgs e)
        {
            // Marks the panel as shown, so the next F11 or F12 hides it.
            Win32Api.SipShowIM(Win32Api.SIPF_ON);
            Win32Api.bSIP = true;
            Win32Api.PostMessage((IntPtr)Win32Api.HWND_BROADCAST, 0x8064u, 1, new IntPtr(0x203));
        }

        private delegate void _SafeSetInputModePictureCall(Bitmap bmpFile);

        private void safeSetInputModePicture(Bitmap bmpFile)
        {
            // Same marshalling pattern, used by the polling thread.
            if (this.pBInputMode.InvokeRequired)
            {
                _SafeSetInputModePictureCall D = (bmpfile) => { this.pBInputMode.Image = bmpfile; };
                this.pBInputMode.Invoke(D, new object[] { bmpFile });
            }
            else
            {
                this.pBInputMode.Image = bmpFile;
            }
        }

        private delegate void _SafeClickButtonCall();

        /// <summary>
        /// pBCaps is hidden, so this call from the polling thread is how bCP gets refreshed, on the
        /// UI thread.
        /// </summary>
        private void safeClickButton()
        {
            if (this.InvokeRequired)
            {
                _SafeClickButtonCall D = () => pBCaps_Click(null, null);
                this.Invoke(D);
            }
            else
            {
                pBCaps_Click(null, null);
            }
        }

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
        /// SEUIC only. bIM starts false, so the first tap selects index 2 and the next returns to
        /// the number input method. If the SDK throws, bIM is left unchanged.
        /// </summary>
        private void pBInputMode_Click(object sender, EventArgs e)
        {
            if (Win32Api.strDeviceType == "SEUIC")
            {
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
            }
        }

        private delegate void _SafeSetFinishSubmitInfoTextCall(string strText);

        private void safeSetFinishSubmitInfoText(string strText)
        {
            // Worker-thread route for updating the success count.
            if (this.lbSuccessCwbNum.InvokeRequired)
            {
                _SafeSetFinishSubmitInfoTextCall D = (strtext) => { this.lbSuccessCwbNum.Text = strtext; };
                this.lbSuccessCwbNum.Invoke(D, new object[] { strText });
            }
            else
            {
                this.lbSuccessCwbNum.Text = strText;
            }
        }

        /// <summary>
        /// Does nothing if already in sync mode. Otherwise it swaps the icons, shows the
        /// offline-data button in place of the async-check button at the same spot, and clears the
        /// label.
        /// </summary>
        private void pBSync_Click(object sender, EventArgs e)
        {
            if (!bSync)
            {
                this.pBAsync.Image = global::CALMEVIA.Properties.Resources.calmevia_button_async_disable;
                this.pBSync.Image = global::CALMEVIA.Properties.Resources.calmevia_button_sync_enable;

                this.pBCheckAsyncUD.Visible = false;
                this.pBLoadOfflineData.Visible = true;

                this.lbOrderNumber.Text = "";
                bSync = true;
            }
        }

        /// <summary>
        /// Reverse of pBSync_Click; also reached through safeClickAsyncButton when the network
        /// probe fails.
        /// </summary>
        private void pBAsync_Click(object sender, EventArgs e)
        {
            if (bSync)
            {
                this.pBAsync.Image = global::CALMEVIA.Properties.Resources.calmevia_button_async_enable;
                this.pBSync.Image = global::CALMEVIA.Properties.Resources.calmevia_button_sync_disable;

                this.pBCheckAsyncUD.Visible = true;
                this.pBLoadOfflineData.Visible = false;

                this.lbOrderNumber.Text = "";
                bSync = false;
            }
        }

        private void pBLoadOfflineData_Click(object sender, EventArgs e)
        {
            string strParam = "";
            string strTruckID;
            if (cbTruck.SelectedIndex == 0)
            {
                strTruckID = "";
            }
            else
            {
                strTruckID = pstrTruckID[cbTruck.SelectedIndex - 1];
            }

            string strDriverID;
            string strWifiMacAddress = "";
            if (cbDriver.SelectedIndex == 0)
            {
                strDriverID = "-1";
                strWifiMacAddress = "0_0_0_" + "P09";
            }
            else
            {
                strDriverID = pstrDriverID[cbDriver.SelectedIndex - 1];
                strWifiMacAddress = "0_0_" + strDriverID + "_" + "P09";
            }

            string strD = "&driverid=";
            string strT = "&truckid=";
            // Unlike the Enter path, the order is driver, truck, then cwb with no value. With both
            // placeholders it reads
            // "&requestparam=branchbackexport_submit&driverid=-1&truckid=&cwb=".
            strParam = strR + "branchbackexport_submit" + strD + strDriverID + strT + strTruckID + strN;

            // Hands the offline form the "P09" code, the session values and the prefix built
            // above.
            LoadOffLineDataForm LoadOffLineDataFormInstance = new LoadOffLineDataForm("P09", strUserName, strAuthToken, strRealName, strBranchName, "分站退货-脱机版",
                                                       strWifiMacAddress, strParam);
            LoadOffLineDataFormInstance.ShowDialog();
        }

        private void pBCheckAsyncUD_Click(object sender, EventArgs e)
        {
            // Opens the viewer for entries queued under "P09".
            CheckUploadDataForm CheckUploadDataFormInstance = new CheckUploadDataForm("P09", "分站退货-查看异步数据");
            CheckUploadDataFormInstance.ShowDialog();
        }

        private delegate void _SafeClickAsyncButtonCall();

        /// <summary>
        /// Normally reached from the Enter handler on the UI thread; the InvokeRequired check also
        /// allows a call from another thread.
        /// </summary>
        private void safeClickAsyncButton()
        {
            if (this.InvokeRequired)
            {
                _SafeClickAsyncButtonCall D = () => pBAsync_Click(null, null);
                this.Invoke(D);
            }
            else
            {
                pBAsync_Click(null, null);
            }
        }
    }
}
