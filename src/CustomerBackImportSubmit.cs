/*
 * Runs one scanning screen on a handheld device: an Enter key turns the scanned serial number into
 * a "customerbackimport_submit" request. In sync mode the request is sent at once and the XML
 * reply goes through HandleSubmitSuccess. In async mode, or when a sync send fails and a short
 * probe also gets nothing, the scan is queued under the operation key "P19". Load sets the images,
 * reads two registry flags and starts two background threads. One thread refreshes the clock,
 * Wi-Fi and input-mode icons every second; the other waits for Win32Api.mQuitEvent and closes the
 * form. Worker threads reach controls only through the safe* helpers, which marshal onto the UI
 * thread with Invoke.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Threading;
using Microsoft.Win32;
using Urovo;
using System.Xml;
using System.Net.Sockets;
using JQSDK_ZH;
using System.Media;
using SEUIC.D300CS;

namespace CALMEVIA
{
    /// <summary>
    /// Borderless 240x320 form with KeyPreview set, so the form's KeyDown handler sees Enter,
    /// Escape and F11/F12 even while the serial-number text box has focus.
    /// </summary>
    public class CustomerBackImportSubmit : Form
    {
        /// <summary>
        /// Set once in the constructor and never changed; strAuthToken goes with every submit,
        /// queue entry, download and follow-up request made from this form.
        /// </summary>
        private string strUserName;
        private string strAuthToken;
        private string strRealName;
        private string strBranchName;

        /// <summary>
        /// Both flags start false and are set to true only in Load, when the matching registry
        /// value is exactly 1; nothing here sets them back to false.
        /// </summary>
        private bool bPlaySound;
        private bool bPrint;
        
        private int iSuccess = 0;

        /// <summary>
        /// Holds the reply of the last sync submit. The follow-up request thread declares a local
        /// with the same name, so only the Enter path writes this field.
        /// </summary>
        private string strHttpResponse = "";
        /// <summary>
        /// Rebuilt on every Enter with a non-empty serial number; the same string is used for the
        /// sync send and for the async queue entry.
        /// </summary>
        private string strParam = "";

        //线程Id
        Thread thTRDWifi;
        /// <summary>
        /// Both threads are created and started at the end of Load. Escape aborts both, while
        /// safeQuit aborts only the Wi-Fi thread because safeQuit itself runs on the quit thread.
        /// </summary>
        Thread thTRDQuit;

        //工厂模式切换输入法
        bool bIM;
        /// <summary>
        /// Written only by pBCaps_Click from Win32Api.CapsLock and read by the timer thread for
        /// SEUIC input-method index 3, where it picks the upper- or lowercase icon.
        /// </summary>
        private bool bCP; //大小写切换

        //同步、异步标志
        private bool bSync = true;

        /// <summary>
        /// InitializeComponent never assigns this field, so it stays null and the check in Dispose
        /// skips it.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private MainMenu mainMenu1;
        /// <summary>
        /// Full-screen background image; it is added to Controls last, which puts it at the back of
        /// the z-order behind every other control.
        /// </summary>
        private PictureBox pBCustomerBackImportSubmit;
        private Label lbTime;
        private PictureBox pBBT;
        private PictureBox pBWiFi;
        private Label lbOrderNumber;
        private TextBox tbSerialNumber;
        private Label lbNameAndBranch;
        private PictureBox pBInputMode;
        private PictureBox pBCaps;
        private PictureBox pBAsync;
        private PictureBox pBSync;
        /// <summary>
        /// This control and pBLoadOfflineData share location (149,72) and size 79x28. The sync and
        /// async handlers keep exactly one of the two visible.
        /// </summary>
        private PictureBox pBCheckAsyncUD;
        private PictureBox pBLoadOfflineData;

        /// <summary>
        /// Each delegate type matches the parameters of one safe* helper and wraps an anonymous
        /// method passed to Control.Invoke, so that worker threads never touch controls directly.
        /// </summary>
        private delegate void _SafeClickAsyncButtonCall();
        private delegate void _SafeClickButtonCall();
        private delegate void _SafeQuitCall();
        private delegate void _SafeSetInputModePictureCall(Bitmap bmpFile);
        private delegate void _SafeSetOrderNumberColorCall(Color CLR);
        private delegate void _SafeSetOrderNumberTextCall(string strText);
        private delegate void _SafeSetTimeTextCall(string strText);
        private delegate void _SafeSetWifiPictureCall(Bitmap bmpFile);

        /// <summary>
        /// The four strings are kept for later requests and sub-forms. The bottom label is built
        /// from the shared company info, then the branch name, then the real name, separated by
        /// single spaces.
        /// </summary>
        public CustomerBackImportSubmit(string strUName, string strAToken, string strRName, string strBName)
        {
            InitializeComponent();

            strUserName = strUName;
            strAuthToken = strAToken;
            strRealName = strRName;
            strBranchName = strBName;

            this.lbNameAndBranch.Text = Win32Api.strCompanyInfo + " " + strBName + " " + strRName;
            // Focus is requested before the form is shown, so a scanner's keystrokes land in
            // tbSerialNumber as soon as the screen opens.
            this.tbSerialNumber.Focus();
        }

        private void CustomerBackImportSubmit_Load(object sender, EventArgs e)
        {
            // Background, sync/async and side-button images are set here rather than in
            // InitializeComponent. Sync is shown as the active mode, matching the initial bSync of
            // true.
            pBCustomerBackImportSubmit.Image = Properties.Resources.calmevia_bg_customer_back_import_submit;
            pBAsync.Image = Properties.Resources.calmevia_button_async_disable;
            pBSync.Image = Properties.Resources.calmevia_button_sync_enable;
            pBCheckAsyncUD.Image = Properties.Resources.calmevia_check_async_upload_data;
            pBLoadOfflineData.Image = Properties.Resources.calmevia_load_offline_data;

            #region 标题栏图标
            // Only "UROVO" and "SEUIC" set the status icons here; any other device type leaves the
            // Wi-Fi, Bluetooth and input icons empty until the timer thread runs.
            switch (Win32Api.strDeviceType)
            {
                #region 优博讯手持机
                case "UROVO":
                    // Any exception from the device SDK calls below falls to the catch, which
                    // shows both the Wi-Fi and Bluetooth icons as closed.
                    try
                    {
                        //设置WiFi图标
                        if (Device.GetWlanPowerStatus() == 1)
                        {
                            this.pBWiFi.Image = Properties.Resources.calmevia_button_wireless;
                        }
                        else
                        {
                            this.pBWiFi.Image = Properties.Resources.calmevia_button_wireless_closed;
                        }

                        //设置蓝牙图标


                        if (Device.GetBthPowerStatus() == 1)
                        {
                            //检查串口是否打开
                            if (JQSDK_JPL.jq_printer_open(8, 115200) == false)
                            {
                                // Bluetooth is powered, but jq_printer_open returned false, so no
                                // printer link is assumed and the closed icon is shown.
                                this.pBBT.Image = Properties.Resources.calmevia_button_bt_closed;
                            }
                            else
                            {
                                this.pBBT.Image = Properties.Resources.calmevia_button_bt;
                            }

                        }
                        else
                        {
                            //打开蓝牙模块
                            bool Enabled = Device.EnableBthModule();

                            // Whether or not enabling succeeds, the icon stays closed on this
                            // first pass; failure only adds the error dialog.
                            if (!Enabled)
                            {
                                this.pBBT.Image = Properties.Resources.calmevia_button_bt_closed;
                                // Every dialog in this file is placed at (20,89) and shown
                                // modally, which blocks the calling thread until it is dismissed.
                                MessageErrorInfoForm frmErrorInfo = new MessageErrorInfoForm("打开蓝牙模块失败", "", "确定", "");
                                frmErrorInfo.Location = new Point(20, 89);
                                frmErrorInfo.ShowDialog();
                            }
                            else
                            {
                                this.pBBT.Image = Properties.Resources.calmevia_button_bt_closed;
                            }
                        }
                    }
                    catch (Exception)
                    {
                        this.pBWiFi.Image = Properties.Resources.calmevia_button_wireless_closed;
                        this.pBBT.Image = Properties.Resources.calmevia_button_bt_closed;
                    }

                    //设置输入图标
                    try
                    {
                        // Keyboard mode maps 0 to the "123" icon, 1 to "abc" and 2 to "A". Any
                        // other value, or an exception, falls back to "123". The timer thread
                        // repeats this same mapping.
                        int iRet = Device.GetKeyboardMode();

                        switch (iRet)
                        {
                            case 0:
                                this.pBInputMode.Image = Properties.Resources.calmevia_button_input_123;
                                break;
                            case 1:
                                this.pBInputMode.Image = Properties.Resources.calmevia_button_input_abc;
                                break;
                            case 2:
                                this.pBInputMode.Image = Properties.Resources.calmevia_button_input_A;
                                break;
                            default:
                                this.pBInputMode.Image = Properties.Resources.calmevia_button_input_123;
                                break;
                        }
                    }
                    catch (Exception)
                    {
                        this.pBInputMode.Image = Properties.Resources.calmevia_button_input_123;
                    }

                    break;
#endregion

                #region 申瑞讯手持机
                // Mirrors the UROVO case with the D300SysUI calls. No input-mode icon is set here;
                // the timer thread sets it on its first tick, about one second later.
                case "SEUIC":
                    try
                    {
                        //设置WiFi图标
                        if (D300SysUI.GetWifiStatus())
                        {
                            this.pBWiFi.Image = Properties.Resources.calmevia_button_wireless;
                        }
                        else
                        {
                            this.pBWiFi.Image = Properties.Resources.calmevia_button_wireless_closed;
                        }

                        //设置蓝牙图标


                        if (D300SysUI.BTGetStatus() == 1)
                        {
                            //检查串口是否打开
                            if (JQSDK_JPL.jq_printer_open(8, 115200) == false)
                            {
                                // As in the UROVO branch: Bluetooth is on, but the printer port
                                // did not open, so the icon shows closed.
                                this.pBBT.Image = Properties.Resources.calmevia_button_bt_closed;
                            }
                            else
                            {
                                this.pBBT.Image = Properties.Resources.calmevia_button_bt;
                            }

                        }
                        else
                        {
                            //打开蓝牙模块
                            bool Enabled = D300SysUI.BTEnable();

                            // The closed icon is shown on both outcomes; only a failed BTEnable
                            // also shows the error dialog.
                            if (!Enabled)
                            {
                                this.pBBT.Image = Properties.Resources.calmevia_button_bt_closed;
                                MessageErrorInfoForm frmErrorInfo = new MessageErrorInfoForm("打开蓝牙模块失败", "", "确定", "");
                                frmErrorInfo.Location = new Point(20, 89);
                                frmErrorInfo.ShowDialog();
                            }
                            else
                            {
                                this.pBBT.Image = Properties.Resources.calmevia_button_bt_closed;
                            }
                        }
                    }
                    catch (Exception)
                    {
                        this.pBWiFi.Image = Properties.Resources.calmevia_button_wireless_closed;
                        this.pBBT.Image = Properties.Resources.calmevia_button_bt_closed;
                    }

                    break;
#endregion

                default:
                    break;
            }
            #endregion

            RegistryKey calmeVia30Regkey;

            // The key is opened writable. Each value is cast to int, and only a value of exactly 1
            // turns its flag on.
            calmeVia30Regkey = Registry.LocalMachine.OpenSubKey("Software\\CALMEVIA30", true);

            if ((int)calmeVia30Regkey.GetValue("SelectPlaySound") == 1)
            {
                bPlaySound = true;
            }

            if ((int)calmeVia30Regkey.GetValue("SelectPrint") == 1)
            {
                bPrint = true;
            }

            // The threads start only after the registry flags are read, so any reply handled later
            // sees the final bPlaySound and bPrint.
            thTRDWifi = new Thread(WifiRSSIThread);
            thTRDWifi.IsBackground = true;
            thTRDWifi.Start();

            // Kept separate so that a signal on the shared quit event closes this form even while
            // the UI thread is idle.
            thTRDQuit = new Thread(QuitThread);
            thTRDQuit.IsBackground = true;
            thTRDQuit.Start();
        }

        /// <summary>
        /// Blocks until Win32Api.mQuitEvent is signalled elsewhere and then closes the form; it
        /// runs once and ends.
        /// </summary>
        private void QuitThread()
        {
            Win32Api.mQuitEvent.WaitOne();

            safeQuit();
        }

        //跨线程安全退出
        private void safeQuit()
        {
            // The Wi-Fi thread is stopped first so that it stops posting icon and clock updates to
            // a form that is closing.
            thTRDWifi.Abort();

            // When called from QuitThread, InvokeRequired is true and Close is sent to the UI
            // thread; the else branch covers a caller already on the UI thread.
            if (this.InvokeRequired)
            {
                _SafeQuitCall sc = new _SafeQuitCall(delegate()
                {
                    this.Close();
                });

                // Invoke waits until Close has run on the UI thread before returning to the quit
                // thread.
                this.Invoke(sc);
            }
            else
            {
                this.Close();
            }
        }

        //线程过程
        private void WifiRSSIThread()
        {
            // Reused for the Wi-Fi strength and then the keyboard mode within each tick.
            int iRet = 0;

            while (true)
            {
                // Sleeps before working, so the first clock and icon update comes about one second
                // after Load.
                Thread.Sleep(1000);

                //设置时间
                DateTime dt = new DateTime();
                dt = DateTime.Now;
                // "t" is the short-time pattern of the current culture, for example "14:05", which
                // fits the 40-pixel lbTime label.
                string strTime = dt.ToString("t");
                safeSetTimeText(strTime);

                switch (Win32Api.strDeviceType)
                {
                    #region 申瑞讯手持机
                    // Strength 1 or 2 shows bad, 3 middle, and 4 or any other value good. Wi-Fi
                    // that is on but has no network shows disconnected. Wi-Fi that is off leaves
                    // the icon as it is, and exceptions are ignored so the loop keeps running.
                    case "SEUIC":
                        try
                        {
                            if (D300SysUI.GetWifiStatus())
                            {
                                if (D300SysUI.CheckNetworkStatus())
                                {
                                    iRet = D300SysUI.GetWifiStrength();

                                    //WiFi强度
                                    if (iRet == 1)
                                    {
                                        safeSetWifiPicture(Properties.Resources.calmevia_button_wireless_rssi_bad);
                                    }
                                    else if (iRet == 2)
                                    {
                                        safeSetWifiPicture(Properties.Resources.calmevia_button_wireless_rssi_bad);
                                    }
                                    else if (iRet == 3)
                                    {
                                        safeSetWifiPicture(Properties.Resources.calmevia_button_wireless_rssi_middle);
                                    }
                                    else if (iRet == 4)
                                    {
                                        safeSetWifiPicture(Properties.Resources.calmevia_button_wireless_rssi_good);
                                    }
                                    else
                                    {
                                        safeSetWifiPicture(Properties.Resources.calmevia_button_wireless_rssi_good);
                                    }
                                }
                                else
                                {
                                    safeSetWifiPicture(Properties.Resources.calmevia_button_wireless_disconnected);
                                }
                            }

                        }
                        catch (Exception)
                        {

                        }

                        // Refreshes bCP from the caps-lock state on every tick, before the icon
                        // choice below, so that index 3 shows the current case.
                        safeClickButton();

                        try
                        {
                            // Input-method index 1 shows "123", 2 shows "A", 3 shows "A" or "abc"
                            // depending on bCP, and 4 shows handwriting. Other values, and
                            // exceptions, fall back to "123".
                            int SEUICiIMIndex = D300SysUI.GetCurrentIM();

                            switch (SEUICiIMIndex)
                            {
                                case 1:
                                    safeSetInputModePicture(Properties.Resources.calmevia_button_input_123);
                                    break;
                                case 2:
                                    safeSetInputModePicture(Properties.Resources.calmevia_button_input_A);
                                    break;
                                case 3:
                                    if (bCP == true)
                                    {
                                        safeSetInputModePicture(Properties.Resources.calmevia_button_input_A);
                                    }
                                    else
                                    {
                                        safeSetInputModePicture(Properties.Resources.calmevia_button_input_abc);
                                    }
                                    break;
                                case 4:
                                    safeSetInputModePicture(Properties.Resources.calmevia_button_input_handwrite);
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
                    #endregion

                    #region 优博讯手持机
                    // Signal 0 shows disconnected. Above -55 shows good, -55 through -75 middle,
                    // and below -75 bad. For example, -60 shows middle and -80 shows bad. With the
                    // WLAN powered off, the icon is left unchanged.
                    case "UROVO":
                        try
                        {
                            if (Device.GetWlanPowerStatus() == 1)
                            {
                                iRet = Device.GetWlanSignalStrength();

                                if (iRet == 0)
                                {
                                    safeSetWifiPicture(Properties.Resources.calmevia_button_wireless_disconnected);
                                }
                                else if (iRet > -55)
                                {
                                    safeSetWifiPicture(Properties.Resources.calmevia_button_wireless_rssi_good);
                                }
                                else if (iRet <= -55 && iRet >= -75)
                                {
                                    safeSetWifiPicture(Properties.Resources.calmevia_button_wireless_rssi_middle);
                                }
                                else
                                {
                                    safeSetWifiPicture(Properties.Resources.calmevia_button_wireless_rssi_bad);
                                }
                            }
                        }
                        catch (Exception)
                        {

                        }

                        try
                        {
                            // Uses the same mode-to-icon mapping as Load, so the icon follows the
                            // keyboard mode within about a second.
                            iRet = Device.GetKeyboardMode();

                            switch (iRet)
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
                    #endregion

                    // Other device types get only the clock update on each tick.
                    default:
                        break;
                }
            }
        }

        //线程同步设置WiFi图标
        private void safeSetWifiPicture(Bitmap bmpFile)
        {
            // Called from the timer thread, so the first branch normally runs and blocks until the
            // image is set on the UI thread.
            if (this.pBWiFi.InvokeRequired)
            {
                _SafeSetWifiPictureCall sc = new _SafeSetWifiPictureCall(delegate(Bitmap bmpfile)
                {
                    this.pBWiFi.Image = bmpfile;
                });

                this.pBWiFi.Invoke(sc, new object[] { bmpFile });
            }
            else
            {
                this.pBWiFi.Image = bmpFile;
            }
        }

        //线程同步设置系统当前时间
        private void safeSetTimeText(string strText)
        {
            // Same marshalling pattern as safeSetWifiPicture, applied to the clock label.
            if (this.lbTime.InvokeRequired)
            {
                _SafeSetTimeTextCall sc = new _SafeSetTimeTextCall(delegate(string strtext)
                {
                    this.lbTime.Text = strtext;
                });

                this.lbTime.Invoke(sc, new object[] { strText });
            }
            else
            {
                this.lbTime.Text = strText;
            }
        }

        /// <summary>
        /// Opens the printer setup dialog modally and then refreshes the icon. A connection
        /// reported by the dialog wins; otherwise the icon shows whether the printer port opens.
        /// Exceptions leave the icon as it was.
        /// </summary>
        private void pBBT_Click(object sender, EventArgs e)
        {
            BTPrinterCfgForm frmBTPrinterCfg = new BTPrinterCfgForm();

            frmBTPrinterCfg.ShowDialog();


            try
            {
                //如果已经连接蓝牙打印机，则都显示为启用状态
                if (frmBTPrinterCfg.bConnected == true)
                {
                    this.pBBT.Image = Properties.Resources.calmevia_button_bt;
                }
                //没有连，检查串口
                else if (JQSDK_JPL.jq_printer_open(8, 115200) == false)
                {
                    this.pBBT.Image = Properties.Resources.calmevia_button_bt_closed;
                }
                else
                {
                    this.pBBT.Image = Properties.Resources.calmevia_button_bt;
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Shows the soft input panel and records that in Win32Api.bSIP, so the next F11/F12 hides
        /// it. It then broadcasts the fixed message given here.
        /// </summary>
        private void pBWiFi_Click(object sender, EventArgs e)
        {
            Win32Api.SipShowIM(Win32Api.SIPF_ON);
            Win32Api.bSIP = true;

            Win32Api.PostMessage((IntPtr)Win32Api.HWND_BROADCAST, 0x8064, 0x0001, (IntPtr)0x0203);

            return;
        }

        /// <summary>
        /// Handles keys for the whole form through KeyPreview. Only Enter submits; Escape and
        /// F11/F12 act on the form and the input panel.
        /// </summary>
        private void CustomerBackImportSubmit_KeyDown(object sender, KeyEventArgs e)
        {
            // Fixed pieces of the request body; the serial number is appended after "&cwb=".
            string strParamRequest = "&requestparam=";
            string strParamRequestValue = "&cwb=";

            string strErrorInfo = "";
            string strPrintInfo = "";
            string strShouldShock = "";
            string strWavPath = "";

            switch (e.KeyCode)
            {
                //---- Enter键
                case Keys.Enter:
                    // An empty field returns at once: nothing is sent or queued, and the label is
                    // left unchanged.
                    string strSerialNumber = this.tbSerialNumber.Text;
                    if (strSerialNumber == "")
                    {
                        return;
                    }

                    // The same URL key and "P19" operation type are passed to the async queue, the
                    // offline-load form and the upload-check form.
                    string strParamURL = "0_0_0_P19";
                    // Builds the request body. For example, scan 123 gives
                    // "&requestparam=customerbackimport_submit&cwb=123". It is stored in the
                    // strParam field.
                    strParam = strParamRequest + "customerbackimport_submit" + strParamRequestValue + strSerialNumber;

                    // bSync starts true and is switched only by the sync/async buttons, or by
                    // safeClickAsyncButton after a failed probe.
                    if (bSync == true)
                    {
                        // An empty reply string is treated as no answer and sends control to the
                        // probe below; any other reply is parsed as XML.
                        strHttpResponse = Win32Api.HttpSubmitRequest(strParamURL, strAuthToken, strParam, 10000, true);
                        if (strHttpResponse.Length == 0)
                        {
                            // This 5 s probe separates a dead network from a server that did not
                            // answer. Only an empty probe result switches the screen to async and
                            // queues the scan. Otherwise an error is shown and the input kept.
                            string strTest = Win32Api.HttpSubmitRequestTime(5000, true);
                            if (strTest.Length == 0)
                            {
                                MessageErrorInfoForm frmErrorInfo = new MessageErrorInfoForm("网络断开,进入异步模式!", "", "确定", "");
                                frmErrorInfo.Location = new Point(20, 89);
                                frmErrorInfo.ShowDialog();
                                // Switches the screen to async mode before queueing, so every
                                // later scan skips the network until the user taps the sync
                                // button.
                                safeClickAsyncButton();//模拟点击异步按钮
                                // Queues the same operation type, URL key, token and body as the
                                // failed sync attempt. An empty return string means it was saved;
                                // otherwise the returned text is shown as the error.
                                string strSaveError = Win32Api.SaveAsyncOperateTypeAndSerialNumber("P19", strSerialNumber, strParamURL, strAuthToken, strParam);
                                if (strSaveError != "")
                                {
                                    MessageErrorInfoForm frm1 = new MessageErrorInfoForm(strSaveError, "", "确定", "");
                                    frm1.Location = new Point(20, 89);
                                    frm1.ShowDialog();
                                }
                                else
                                {
                                    // Reports that the serial number was handed to background
                                    // submission; the label keeps its current colour.
                                    safeSetOrderNumberText("单号：" + strSerialNumber + "已提交后台异步提交");
                                }
                            }
                            else
                            {
                                MessageErrorInfoForm frmRetry = new MessageErrorInfoForm("提交失败,请重试!", "", "确定", "");
                                frmRetry.Location = new Point(20, 89);
                                frmRetry.ShowDialog();
                                // Returns without clearing the text box, so the same number can be
                                // submitted again by pressing Enter.
                                return;
                            }

                            // Clears the field after the network-failure path, ready for the
                            // next scan.
                            this.tbSerialNumber.Text = "";
                            return;
                        }

                        try
                        {
                            // LoadXml throws on a reply that is not well-formed XML; the catch
                            // below shows the message, and the text box is still cleared
                            // afterwards.
                            XmlDocument xmldoc = new XmlDocument();
                            xmldoc.LoadXml(strHttpResponse);
                            // Cleared first, so a reply without an errorinfo tag leaves the label
                            // empty.
                            lbOrderNumber.Text = "";

                            XmlNodeList xnList = null;

                            // The ref strings end up holding the last value of each tag that was
                            // found; this caller does not read them afterwards.
                            HandleSubmitSuccess(ref strErrorInfo, ref strPrintInfo, ref strShouldShock, ref strWavPath, xmldoc, ref xnList);
                        }
                        catch (Exception ex)
                        {
                            // Compares the exception's message text; any other message is shown
                            // with its stack trace as detail.
                            if (ex.Message != "ThreadAbortException")
                            {
                                MessageErrorInfoForm frmErrorInfo = new MessageErrorInfoForm(ex.Message.ToString(), ex.Message + "\r\n" + ex.StackTrace + "\r\n", "确定", "");
                                frmErrorInfo.Location = new Point(20, 89);
                                frmErrorInfo.ShowDialog();
                            }
                        }
                    }
                    else
                    {
                        // Async mode makes no network call and goes straight to the queue, using
                        // the same result handling as the network-failure path.
                        string strSaveError = Win32Api.SaveAsyncOperateTypeAndSerialNumber("P19", strSerialNumber, strParamURL, strAuthToken, strParam);
                        if (strSaveError != "")
                        {
                            MessageErrorInfoForm frm1 = new MessageErrorInfoForm(strSaveError, "", "确定", "");
                            frm1.Location = new Point(20, 89);
                            frm1.ShowDialog();
                        }
                        else
                        {
                            safeSetOrderNumberText("单号：" + strSerialNumber + "已提交后台异步提交");
                        }
                    }
                    // Reached after a parsed sync reply, a caught parse error or an async queue
                    // attempt, so the field is empty for the next scan.
                    this.tbSerialNumber.Text = "";

                    break;

                //Esc关闭
                case Keys.Escape:
                    // Stops both background threads and closes directly, without going through the
                    // quit event.
                    thTRDQuit.Abort();
                    thTRDWifi.Abort();
                    this.Close();
                    break;

                //---- F11/F12 切换SIP
                case Keys.F11:
                // Toggles the soft input panel. bSIP lives in Win32Api, so its state is shared
                // with other screens and with pBWiFi_Click.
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

                    break;


                default:
                    break;
            }
        }

        /// <summary>
        /// Runs on the background thread started by a popup's OK button. It uses the URL variant of
        /// the request, returns silently on an empty reply, and otherwise hands the XML to
        /// HandleSubmitSuccess. Its local strHttpResponse hides the field of the same name.
        /// </summary>
        private void HttpSubmitRequestThread(string strUrl)
        {
            string strErrorInfo = "";
            string strPrintInfo = "";
            string strShouldShock = "";
            string strWavPath = "";
            XmlDocument xmldoc = null;
            XmlNodeList xnList = null;

            string strHttpResponse = Win32Api.HttpSubmitRequestURL(strUrl, strAuthToken, 10000);

            if (strHttpResponse.Length == 0)
            {
                return;
            }

            try
            {
                xmldoc = new XmlDocument();
                xmldoc.LoadXml(strHttpResponse);

                // Goes through the safe helper because this code runs off the UI thread.
                safeSetOrderNumberText("");

                // A popupConfig in this reply can start yet another thread, so OK answers can
                // chain further requests.
                HandleSubmitSuccess(ref strErrorInfo, ref strPrintInfo, ref strShouldShock, ref strWavPath, xmldoc, ref xnList);
            }
            catch (Exception ex)
            {
                if (ex.Message != "ThreadAbortException")
                {
                    MessageErrorInfoForm frmErrorInfo = new MessageErrorInfoForm(ex.Message.ToString(), ex.Message + "\r\n" + ex.StackTrace + "\r\n", "确定", "");
                    frmErrorInfo.Location = new Point(20, 89);
                    frmErrorInfo.ShowDialog();
                }
            }
        }

        /// <summary>
        /// Handles any reply: GetElementsByTagName matches at any depth, and tags are handled in
        /// the fixed order errorinfo, printinfo, shouldShock, wavPath, popupConfig. Repeated tags
        /// are each handled. For errorinfo, the last one stays on the label; each printinfo prints
        /// separately; each "true" shouldShock starts its own vibration.
        /// </summary>
        private void HandleSubmitSuccess(ref string strErrorInfo, ref string strPrintInfo, ref string strShouldShock, ref string strWavPath,
            XmlDocument xmldoc, ref XmlNodeList xnList)
        {
            string strCancelText = "";
            string strOKText = "";
            string strOKUrl = "";
            string strPopText = "";

            //---- errorinfo显示
            xnList = xmldoc.GetElementsByTagName("errorinfo");
            foreach (XmlNode xn in xnList)
            {
                strErrorInfo = xn.InnerText;

                // Sets the colour to black each time, since nothing else in this file changes
                // lbOrderNumber's colour.
                safeSetOrderNumberColor(Color.Black);
                safeSetOrderNumberText(strErrorInfo);
            }

            //---- printinfo打印
            xnList = xmldoc.GetElementsByTagName("printinfo");
            foreach (XmlNode xn in xnList)
            {
                strPrintInfo = xn.InnerText;

                // Empty print text is skipped, and nothing is printed unless the registry print
                // flag was 1 at Load.
                if ((strPrintInfo != "") && (bPrint == true))
                {
                    Win32Api.PrintInfomation(strPrintInfo, "");
                }
            }

            //---- shouldShock震动
            xnList = xmldoc.GetElementsByTagName("shouldShock");
            foreach (XmlNode xn in xnList)
            {
                strShouldShock = xn.InnerText;

                // Only the exact lowercase text "true" triggers vibration; it runs on a background
                // thread so this handler does not wait for it.
                if (strShouldShock == "true")
                {
                    Thread trd_Shock;
                    trd_Shock = new Thread(Win32Api.VibrateDevice);
                    trd_Shock.IsBackground = true;
                    trd_Shock.Start();

                }
            }

            //---- wavPath声音
            xnList = xmldoc.GetElementsByTagName("wavPath");
            foreach (XmlNode xn in xnList)
            {
                strWavPath = xn.InnerText;

                // With sound off, the path is still recorded in strWavPath but nothing is
                // downloaded.
                if (bPlaySound == true)
                {
                    string strTargetFileName = "";

                    // DownloadWavFile receives the target folder and returns the saved file name
                    // through the ref argument; a false result skips playback.
                    if (Win32Api.DownloadWavFile(strWavPath, @"\ResidentFlash\CALMEVIA30\", strAuthToken, ref strTargetFileName, false) != false)
                    {
                        try
                        {
                            SoundPlayer sndPlayer = new SoundPlayer(@"\ResidentFlash\CALMEVIA30\" + strTargetFileName);
                            // SoundPlayer.Play plays asynchronously, so reply handling goes on; a
                            // missing or unplayable file is ignored by the empty catch.
                            sndPlayer.Play();
                        }
                        catch (Exception)
                        { }
                    }
                }
            }

            //---- popupConfig弹出窗口判断
            xnList = xmldoc.GetElementsByTagName("popupConfig");
            // A popupConfig tag only turns the popup on. The child tags are searched across the
            // whole document, and the last match of each wins; missing tags leave empty strings.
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
                    string strCancelUrl = xn.InnerText;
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
                    strPopText = xn.InnerText;
                }

                // The button captions come from okText and cancelText in the reply, and the dialog
                // is modal on whichever thread handles the reply.
                MessageErrorInfoForm frmErrorInfo = new MessageErrorInfoForm(strPopText, "", strOKText, strCancelText);
                frmErrorInfo.Location = new Point(20, 89);
                frmErrorInfo.ShowDialog();
                // Only OK starts a request; dismissing the dialog any other way ends handling
                // here.
                if (frmErrorInfo.bOK == true)
                {
                    Thread trd = null;
                    // The popup's OK URL is passed to HttpSubmitRequestThread.
                    trd = new Thread(() => HttpSubmitRequestThread(strOKUrl));
                    // Background, so a pending follow-up request does not keep the process alive
                    // after the application exits.
                    trd.IsBackground = true;
                    trd.Start();
                }
            }
        }

        /// <summary>
        /// Same marshalling pattern as the other safe* helpers, applied to the label's foreground
        /// colour.
        /// </summary>
        private void safeSetOrderNumberColor(Color CLR)
        {
            if (this.lbOrderNumber.InvokeRequired)
            {
                _SafeSetOrderNumberColorCall sc = new _SafeSetOrderNumberColorCall(delegate(Color clr)
                {
                    this.lbOrderNumber.ForeColor = clr;
                });

                this.lbOrderNumber.Invoke(sc, new object[] { CLR });
            }
            else
            {
                this.lbOrderNumber.ForeColor = CLR;
            }
        }

        /// <summary>
        /// Used from both the UI thread and the follow-up thread; the Invoke branch runs only when
        /// called off the UI thread.
        /// </summary>
        private void safeSetOrderNumberText(string strText)
        {
            if (this.lbOrderNumber.InvokeRequired)
            {
                _SafeSetOrderNumberTextCall sc = new _SafeSetOrderNumberTextCall(delegate(string strtext)
                {
                    this.lbOrderNumber.Text = strtext;
                });

                this.lbOrderNumber.Invoke(sc, new object[] { strText });
            }
            else
            {
                this.lbOrderNumber.Text = strText;
            }
        }

        //跨线程安全设置bIM图标
        private void safeSetInputModePicture(Bitmap bmpFile)
        {
            // Called every tick from the timer thread, so it normally goes through Invoke.
            if (this.pBInputMode.InvokeRequired)
            {
                _SafeSetInputModePictureCall sc = new _SafeSetInputModePictureCall(delegate(Bitmap bmpfile)
                {
                    this.pBInputMode.Image = bmpfile;
                });

                this.pBInputMode.Invoke(sc, new object[] { bmpFile });
            }
            else
            {
                this.pBInputMode.Image = bmpFile;
            }
        }

        //跨线程模拟按下按钮 caps
        private void safeClickButton()
        {
            // The timer thread calls this every second on SEUIC devices, and it runs pBCaps_Click
            // on the UI thread with null arguments.
            if (this.InvokeRequired)
            {
                _SafeClickButtonCall sc = new _SafeClickButtonCall(delegate()
                {
                    this.pBCaps_Click(null, null);
                });

                this.Invoke(sc);
            }
            else
            {
                this.pBCaps_Click(null, null);
            }
        }

        /// <summary>
        /// pBCaps starts hidden, so this runs mainly from safeClickButton; it copies
        /// Win32Api.CapsLock into bCP for the input-mode icon.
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
        /// Acts only on SEUIC devices. bIM starts false, so the first tap selects input method
        /// index 2 and the next tap goes back to the number method. Exceptions are ignored and then
        /// bIM keeps its value.
        /// </summary>
        private void pBInputMode_Click(object sender, EventArgs e)
        {
            if (Win32Api.strDeviceType == "SEUIC")
            {
                try
                {
                    if (bIM)
                    {
                        D300SysUI.SetNumberIM();
                        bIM = false;
                    }
                    else
                    {
                        D300SysUI.SetCurrentIMByIndex(2);
                        bIM = true;
                    }
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Does nothing when already in sync mode. Otherwise it swaps the button images, shows the
        /// offline-load button in place of the async-check button, clears the label and sets bSync.
        /// </summary>
        private void pBSync_Click(object sender, EventArgs e)
        {
            if (bSync == false)
            {
                //图片重设
                this.pBAsync.Image = Properties.Resources.calmevia_button_async_disable;
                this.pBSync.Image = Properties.Resources.calmevia_button_sync_enable;
                this.pBCheckAsyncUD.Visible = false;
                this.pBLoadOfflineData.Visible = true;
                this.lbOrderNumber.Text = "";
                bSync = true;
            }
        }

        /// <summary>
        /// The mirror of pBSync_Click; it is also called through safeClickAsyncButton when the
        /// network probe fails.
        /// </summary>
        private void pBAsync_Click(object sender, EventArgs e)
        {
            if (bSync == true)
            {
                //图片重设
                this.pBAsync.Image = Properties.Resources.calmevia_button_async_enable;
                this.pBSync.Image = Properties.Resources.calmevia_button_sync_disable;
                this.pBCheckAsyncUD.Visible = true;
                this.pBLoadOfflineData.Visible = false;
                this.lbOrderNumber.Text = "";
                bSync = false;
            }
        }

        /// <summary>
        /// Passes the body prefix ending in "&amp;cwb=" with no serial number, together with the
        /// same "P19" type and URL key as the Enter path, to the offline-load form, which runs
        /// modally.
        /// </summary>
        private void pBLoadOfflineData_Click(object sender, EventArgs e)
        {
            string strParam1 = "";
            string strParamRequest = "&requestparam=";
            string strParamRequestValue = "&cwb=";
            string strParamURL = "0_0_0_P19";
            strParam1 = strParamRequest + "customerbackimport_submit" + strParamRequestValue;
            LoadOffLineDataForm frm = new LoadOffLineDataForm("P19", strUserName, strAuthToken, strRealName, strBranchName, "供应商拒收-脱机版", strParamURL, strParam1);
            frm.ShowDialog();
        }

        //检测异步上传数据
        private void pBCheckAsyncUD_Click(object sender, EventArgs e)
        {
            // Uses the same "P19" operation type as the queue entries made by the Enter path.
            CheckUploadDataForm frm = new CheckUploadDataForm("P19", "供应商拒收-查看异步数据");
            frm.ShowDialog();
        }

        //跨线程模拟按下按钮 Async
        private void safeClickAsyncButton()
        {
            // Called from the Enter handler on the UI thread, so the else branch normally runs;
            // the Invoke branch covers calls from other threads.
            if (this.InvokeRequired)
            {
                _SafeClickAsyncButtonCall sc = new _SafeClickAsyncButtonCall(delegate()
                {
                    this.pBAsync_Click(null, null);
                });

                this.Invoke(sc);
            }
            else
            {
                this.pBAsync_Click(null, null);
            }
        }

        /// <summary>
        /// Releases components only when disposing from code and the container exists, then lets
        /// the base form release its own resources.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates and places the controls for a 240x320 client area. Controls added earlier are
        /// drawn on top, so the background picture box, added last, sits behind the rest. pBCaps
        /// and pBCheckAsyncUD start hidden.
        /// </summary>
        private void InitializeComponent()
        {
            this.mainMenu1 = new MainMenu();
            this.lbTime = new Label();
            this.lbOrderNumber = new Label();
            this.tbSerialNumber = new TextBox();
            this.lbNameAndBranch = new Label();
            this.pBAsync = new PictureBox();
            this.pBSync = new PictureBox();
            this.pBCaps = new PictureBox();
            this.pBInputMode = new PictureBox();
            this.pBBT = new PictureBox();
            this.pBWiFi = new PictureBox();
            this.pBCustomerBackImportSubmit = new PictureBox();
            this.pBCheckAsyncUD = new PictureBox();
            this.pBLoadOfflineData = new PictureBox();
            this.SuspendLayout();
            // 
            // lbTime
            // 
            this.lbTime.BackColor = Color.FromArgb(0, 154, 255);
            this.lbTime.ForeColor = Color.White;
            this.lbTime.Location = new Point(200, 5);
            this.lbTime.Name = "lbTime";
            this.lbTime.Size = new Size(40, 14);
            this.lbTime.TextAlign = ContentAlignment.TopCenter;
            // 
            // lbOrderNumber
            // 
            this.lbOrderNumber.BackColor = Color.White;
            this.lbOrderNumber.Font = new Font("Tahoma", 12F, FontStyle.Regular);
            this.lbOrderNumber.Location = new Point(14, 113);
            this.lbOrderNumber.Name = "lbOrderNumber";
            this.lbOrderNumber.Size = new Size(212, 57);
            // 
            // tbSerialNumber
            // 
            this.tbSerialNumber.BorderStyle = BorderStyle.None;
            this.tbSerialNumber.Font = new Font("Tahoma", 12F, FontStyle.Bold);
            this.tbSerialNumber.Location = new Point(14, 76);
            this.tbSerialNumber.Name = "tbSerialNumber";
            this.tbSerialNumber.Size = new Size(129, 26);
            this.tbSerialNumber.TabIndex = 45;
            // 
            // lbNameAndBranch
            // 
            this.lbNameAndBranch.BackColor = Color.FromArgb(0, 126, 210);
            this.lbNameAndBranch.Font = new Font("NSimSun", 11F, FontStyle.Regular);
            this.lbNameAndBranch.ForeColor = Color.White;
            this.lbNameAndBranch.Location = new Point(0, 300);
            this.lbNameAndBranch.Name = "lbNameAndBranch";
            this.lbNameAndBranch.Size = new Size(240, 20);
            this.lbNameAndBranch.TextAlign = ContentAlignment.TopCenter;
            // 
            // pBAsync
            // 
            this.pBAsync.Location = new Point(65, 32);
            this.pBAsync.Name = "pBAsync";
            this.pBAsync.Size = new Size(51, 28);
            this.pBAsync.Click += new EventHandler(this.pBAsync_Click);
            // 
            // pBSync
            // 
            this.pBSync.Location = new Point(10, 32);
            this.pBSync.Name = "pBSync";
            this.pBSync.Size = new Size(51, 28);
            this.pBSync.Click += new EventHandler(this.pBSync_Click);
            // 
            // pBCaps
            // 
            this.pBCaps.Location = new Point(135, 0);
            this.pBCaps.Name = "pBCaps";
            this.pBCaps.Size = new Size(13, 26);
            this.pBCaps.Visible = false;
            this.pBCaps.Click += new EventHandler(this.pBCaps_Click);
            // 
            // pBInputMode
            // 
            this.pBInputMode.Location = new Point(154, 0);
            this.pBInputMode.Name = "pBInputMode";
            this.pBInputMode.Size = new Size(13, 26);
            this.pBInputMode.Click += new EventHandler(this.pBInputMode_Click);
            // 
            // pBBT
            // 
            this.pBBT.Location = new Point(184, 0);
            this.pBBT.Name = "pBBT";
            this.pBBT.Size = new Size(16, 26);
            this.pBBT.Click += new EventHandler(this.pBBT_Click);
            // 
            // pBWiFi
            // 
            this.pBWiFi.Location = new Point(167, 0);
            this.pBWiFi.Name = "pBWiFi";
            this.pBWiFi.Size = new Size(17, 26);
            this.pBWiFi.Click += new EventHandler(this.pBWiFi_Click);
            // 
            // pBCustomerBackImportSubmit
            // 
            this.pBCustomerBackImportSubmit.Location = new Point(0, 0);
            this.pBCustomerBackImportSubmit.Name = "pBCustomerBackImportSubmit";
            this.pBCustomerBackImportSubmit.Size = new Size(240, 320);
            // 
            // pBCheckAsyncUD
            // 
            this.pBCheckAsyncUD.Location = new Point(149, 72);
            this.pBCheckAsyncUD.Name = "pBCheckAsyncUD";
            this.pBCheckAsyncUD.Size = new Size(79, 28);
            this.pBCheckAsyncUD.Visible = false;
            this.pBCheckAsyncUD.Click += new EventHandler(this.pBCheckAsyncUD_Click);
            // 
            // pBLoadOfflineData
            // 
            this.pBLoadOfflineData.Location = new Point(149, 72);
            this.pBLoadOfflineData.Name = "pBLoadOfflineData";
            this.pBLoadOfflineData.Size = new Size(79, 28);
            this.pBLoadOfflineData.Click += new EventHandler(this.pBLoadOfflineData_Click);
            // 
            // CustomerBackImportSubmit
            // 
            this.AutoScaleDimensions = new SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new Size(240, 320);
            this.Controls.Add(this.pBLoadOfflineData);
            this.Controls.Add(this.pBCheckAsyncUD);
            this.Controls.Add(this.pBAsync);
            this.Controls.Add(this.pBSync);
            this.Controls.Add(this.pBCaps);
            this.Controls.Add(this.pBInputMode);
            this.Controls.Add(this.lbNameAndBranch);
            this.Controls.Add(this.lbTime);
            this.Controls.Add(this.pBBT);
            this.Controls.Add(this.pBWiFi);
            this.Controls.Add(this.lbOrderNumber);
            this.Controls.Add(this.tbSerialNumber);
            this.Controls.Add(this.pBCustomerBackImportSubmit);
            this.FormBorderStyle = FormBorderStyle.None;
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "CustomerBackImportSubmit";
            this.Text = "供应商拒收返库";
            this.Load += new EventHandler(this.CustomerBackImportSubmit_Load);
            this.KeyDown += new KeyEventHandler(this.CustomerBackImportSubmit_KeyDown);
            this.ResumeLayout(false);
        }
    }
}
