/*
 * Runs a handheld scanning screen where each waybill number typed or scanned into tbSerialNumber
 * is sent with the chosen driver's id when Enter is pressed. In sync mode the number goes straight
 * to the server over HTTP, and in async mode it is saved to a local queue. The XML reply goes
 * through HandleSubmitSuccess, and a popup answer can start a follow-up request on a worker thread
 * through HttpSubmitRequestThread. A success count kept under key "P05" in Win32Api is shown in
 * lbSuccessCwbNum. Two background threads refresh status icons each second and close the form on a
 * shared quit event, updating controls only through the Invoke-based safe* helpers.
 */
using System;
using System.Drawing;
using System.Net.Sockets;
using System.Net.NetworkInformation;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using Microsoft.Win32;
using System.IO.Ports;
using JQSDK_ZH;
namespace CALMEVIA
{
    /// <summary>
    /// The mode flags bSync, bCP and bIM are shared between the UI thread and the polling thread.
    /// bCP is written only on the UI thread, through safeClickButton.
    /// </summary>
    public class BranchImportForm : Form
    {
        #region Safe Call

        /// <summary>
        /// Each safe* helper below follows one pattern. When called off the UI thread,
        /// InvokeRequired is true and Invoke runs the lambda on the thread that owns the control,
        /// blocking the caller until it finishes. On the UI thread the property is set directly.
        /// </summary>
        private delegate void _SafeSetWifiPictureCall(Bitmap bmpFile);
        /// <summary>
        /// Called once a second by WifiRSSIThread with the WiFi icon chosen for the current device
        /// state.
        /// </summary>
        private void safeSetWifiPicture(Bitmap bmpFile)
        {
            if (this.pBWiFi.InvokeRequired)
            {
                _SafeSetWifiPictureCall call = new _SafeSetWifiPictureCall((bmpfile) =>
                    {
                        this.pBWiFi.Image = bmpfile;
                    });
                this.pBWiFi.Invoke(call, new object[] {bmpFile});
            }
            else
            {
                this.pBWiFi.Image = bmpFile;
            }
        }

        private delegate void _SafeSetTimeTextCall(string strText);
        /// <summary>
        /// WifiRSSIThread passes the short-time string here each second, so the clock label is
        /// written from the worker thread through Invoke.
        /// </summary>
        private void safeSetTimeText(string strText)
        {
            if (this.lbTime.InvokeRequired)
            {
                _SafeSetTimeTextCall call = new _SafeSetTimeTextCall((strtext) => 
                    {
                        this.lbTime.Text = strtext; 
                    });
                this.lbTime.Invoke(call, new object[] { strText });
            }
            else
            {
                this.lbTime.Text = strText;
            }
        }

        private delegate void _SafeQuitCall();
        /// <summary>
        /// Runs on QuitThread, not on the UI thread. The polling thread is aborted first, so it
        /// stops queuing Invoke calls before the form is closed through the UI thread.
        /// </summary>
        private void safeQuit()
        {
            thTRDWifi.Abort();
            if (this.InvokeRequired)
            {
                _SafeQuitCall call = new _SafeQuitCall(() =>
                    {
                        this.Close();
                    });
                this.Invoke(call);
            }
            else
            {
                this.Close();
            }
        }

        private delegate void _SafeSetOrderNumberColorCall(Color CLR);
        /// <summary>
        /// HandleSubmitSuccess can run on a worker thread started by a popup answer, so it sets the
        /// order label colour through this helper rather than directly.
        /// </summary>
        private void safeSetOrderNumberColor(Color CLR)
        {
            if (this.lbOrderNumber.InvokeRequired)
            {
                _SafeSetOrderNumberColorCall call = new _SafeSetOrderNumberColorCall((clr) => 
                    {
                        this.lbOrderNumber.ForeColor = clr;
                    });
                this.lbOrderNumber.Invoke(call, new object[] { CLR });
            }
            else
            {
                this.lbOrderNumber.ForeColor = CLR;
            }
        }

        private delegate void _SafeSetOrderNumberTextCall(string strText);
        /// <summary>
        /// Used to clear the order label before a reply is read, to show server errorinfo text, and
        /// to report a number that was queued for async upload.
        /// </summary>
        private void safeSetOrderNumberText(string strText)
        {
            if (this.lbOrderNumber.InvokeRequired)
            {
                _SafeSetOrderNumberTextCall call = new _SafeSetOrderNumberTextCall((strtext) => 
                    {
                        this.lbOrderNumber.Text = strtext;
                    });
                this.lbOrderNumber.Invoke(call, new object[] { strText });
            }
            else
            {
                this.lbOrderNumber.Text = strText;
            }
        }

        private delegate void _SafeSetInputModePictureCall(Bitmap bmpFile);
        /// <summary>
        /// Only the polling thread uses this, to keep the input-mode icon in step with the device
        /// keyboard or input method.
        /// </summary>
        private void safeSetInputModePicture(Bitmap bmpFile)
        {
            if (this.pBInputMode.InvokeRequired)
            {
                _SafeSetInputModePictureCall call = new _SafeSetInputModePictureCall((bmpfile) =>
                    {
                        this.pBInputMode.Image = bmpfile;
                    });
                this.pBInputMode.Invoke(call, new object[] { bmpFile });
            }
            else
            {
                this.pBInputMode.Image = bmpFile;
            }
        }

        private delegate void _SafeClickButtonCall();
        /// <summary>
        /// Runs pBCaps_Click on the UI thread, which copies Win32Api.CapsLock into bCP. Invoke is
        /// synchronous, so when the SEUIC polling branch calls this just before reading the input
        /// method, case 3 already sees the fresh bCP value.
        /// </summary>
        private void safeClickButton()
        {
            if (this.InvokeRequired)
            {
                _SafeClickButtonCall call = new _SafeClickButtonCall(() =>
                {
                    this.pBCaps_Click(null, null);
                });
                this.Invoke(call);
            }
            else
            {
                this.pBCaps_Click(null, null);
            }
        }


        private delegate void _SafeSetFinishSubmitInfoTextCall(string strText);
        /// <summary>
        /// Lets HttpSubmitRequestThread show the updated success count from its worker thread.
        /// </summary>
        private void safeSetFinishSubmitInfoText(string strText)
        {
            if (this.lbSuccessCwbNum.InvokeRequired)
            {
                _SafeSetFinishSubmitInfoTextCall call = new _SafeSetFinishSubmitInfoTextCall((strtext) =>
                {
                    this.lbSuccessCwbNum.Text = strtext;
                });
                this.lbSuccessCwbNum.Invoke(call, new object[] { strText });
            }
            else
            {
                this.lbSuccessCwbNum.Text = strText;
            }
        }

        private delegate void _SafeClickAsyncButtonCall();
        /// <summary>
        /// Switches to async mode through the async button's own handler, so the images, button
        /// visibility and bSync change together. KeyDown calls it on the UI thread, where the
        /// direct branch runs.
        /// </summary>
        private void safeClickAsyncButton()
        {
            if (this.InvokeRequired)
            {
                _SafeClickAsyncButtonCall call = new _SafeClickAsyncButtonCall(() =>
                {
                    this.pBAsync_Click(null, null);
                });
                this.Invoke(call);
            }
            else
            {
                this.pBAsync_Click(null, null);
            }
        }
        #endregion

        /// <summary>
        /// Query-string fragments joined to build request parameters. For example, strR +
        /// "branchimport_submit" + strN + "123" + strD + "-1" gives
        /// "&amp;requestparam=branchimport_submit&amp;cwb=123&amp;driverid=-1".
        /// </summary>
        private string strR = "&requestparam=";
        private string strN = "&cwb=";
        private string strD = "&driverid=";
        private string strC = "&customerid=";

        /// <summary>
        /// Reply body of the most recent sync submit, overwritten on every Enter.
        /// HttpSubmitRequestThread and GetDriverList use locals of the same name instead.
        /// </summary>
        private string strHttpResponse = "";
        /// <summary>
        /// True means each Enter submits at once, false means it is queued. It starts true,
        /// matching the sync-enabled image set in Load, and changes only in pBSync_Click and
        /// pBAsync_Click.
        /// </summary>
        private bool bSync = true;

        private string strUserName;
        private string strAuthToken;
        private string strRealName;
        private string strBranchName;
        private bool bPlaySound;
        private bool bPrint;
        private string strParam;
        private string strStatusCode;
        private string strErrorInfo;
        /// <summary>
        /// Driver ids filled by GetDriverList. Entry i belongs to cbDriver item i+1, because item 0
        /// is the placeholder added in InitializeComponent.
        /// </summary>
        private string[] pstrDriverID;
        /// <summary>
        /// Driver id sent with a submit, set to "-1" when the placeholder entry is selected.
        /// </summary>
        private string strDriverIDsubmit;
        private int iSuccess;
        private int iNoDocument;
        private int iFailed;

        /// <summary>
        /// Set only after GetDriverList succeeds, so the list is fetched once. A failed fetch
        /// leaves it false, and the next dropdown tap or focus tries again.
        /// </summary>
        private bool bDriverListReady;

        /// <summary>
        /// Both threads are stopped with Abort, in safeQuit and in the Escape key handler.
        /// </summary>
        private Thread thTRDWifi;
        private Thread thTRDQuit;
        private bool bScanOrder = false;
        /// <summary>
        /// bIM tracks which SEUIC input method pBInputMode_Click selected last. bCP mirrors
        /// Win32Api.CapsLock for the polling thread's icon choice.
        /// </summary>
        private bool bIM = false;
        private bool bCP = false;

        private System.ComponentModel.IContainer components = null;
        private MainMenu mainMenu1;
        private PictureBox pbBranchImport;
        private TextBox tbSerialNumber;
        private Label lbNameAndBranch;
        private Label lbOrderNumber;
        private PictureBox pbDriverDown;
        private ComboBox cbDriver;
        private Label lbTime;
        private PictureBox pBBT;
        private PictureBox pBWiFi;
        private PictureBox pbBranchImportDetail;
        private Label lbLessCwbNum;
        private Label lbMoreCwbNum;
        private Label lbSuccessCwbNum;
        private PictureBox pBBranchFinishImportSubmit;
        private PictureBox pBInputMode;
        private PictureBox pBCaps;
        private PictureBox pBAsync;
        private PictureBox pBSync;
        private PictureBox pBCheckAsyncUD;
        private PictureBox pBLoadOfflineData;

        /// <summary>
        /// Keeps the session values passed in by the caller. strAuthToken is sent with every HTTP
        /// request and save call in this form.
        /// </summary>
        public BranchImportForm(string strUName, string strAToken, string strRName, string strBName)
        {
            InitializeComponent();
            //初始化表单参数变量值
            strUserName = strUName;
            strAuthToken = strAToken;
            strRealName = strRName;
            strBranchName = strBName;
            //初始化标签
            lbNameAndBranch.Text = Win32Api.strCompanyInfo + " " + strBName + " " + strRName;
        }

        /// <summary>
        /// Sets the fixed images, probes the radios for the device type, reads the sound and print
        /// settings, starts both threads, and then restores or resets the stored success count.
        /// </summary>
        private void BranchImportForm_Load(object sender, EventArgs e)
        {
            this.pbBranchImport.Image = Properties.Resources.calmevia_bg_branch_import;
            this.pbBranchImportDetail.Image = Properties.Resources.calmevia_bg_back_branch_import_submit_detail;
            this.pbDriverDown.Image = Properties.Resources.calmevia_import_down;
            this.pBAsync.Image = Properties.Resources.calmevia_button_async_disable;
            this.pBSync.Image = Properties.Resources.calmevia_button_sync_enable;
            this.pBCheckAsyncUD.Image = Properties.Resources.calmevia_check_async_upload_data;
            this.pBLoadOfflineData.Image = Properties.Resources.calmevia_load_offline_data;

            // Only the "SEUIC" and "UROVO" values are handled. Any other device type matches
            // neither switch, so the WiFi, Bluetooth and input-mode icons get no image here.
            switch (Win32Api.strDeviceType) 
            {
                case "SEUIC" :
                    try
                    {
                        if (SEUIC.D300CS.D300SysUI.GetWifiStatus())
                        {
                            this.pBWiFi.Image = Properties.Resources.calmevia_button_wireless;
                        }
                        else
                        {
                            this.pBWiFi.Image = Properties.Resources.calmevia_button_wireless_closed;
                        }

                        // A status of 1 is taken as Bluetooth on. Even then, the icon shows
                        // connected only if jq_printer_open succeeds.
                        if (SEUIC.D300CS.D300SysUI.BTGetStatus() == 1)
                        {
                            if (!JQSDK_JPL.jq_printer_open(8, 115200))
                            {
                                this.pBBT.Image = Properties.Resources.calmevia_button_bt_closed;
                            }
                            else
                            {
                                this.pBBT.Image = Properties.Resources.calmevia_button_bt;
                            }
                        }
                        else
                        {
                            // When the radio is off, the code tries to enable it. The icon stays
                            // closed in both outcomes because no printer has been opened yet, and
                            // only a failure shows a dialog.
                            if (!SEUIC.D300CS.D300SysUI.BTEnable())
                            {
                                this.pBBT.Image = Properties.Resources.calmevia_button_bt_closed;
                                MessageErrorInfoForm msgBox = new MessageErrorInfoForm("打开蓝牙模块失败", "", "确定", "");
                                msgBox.Location = new Point(20, 89);
                                msgBox.ShowDialog();
                            }
                            else
                            {
                                this.pBBT.Image = Properties.Resources.calmevia_button_bt_closed;
                            }
                        }

                    }
                    catch (Exception assertEx)
                    {
                        // Any exception from the device SDK leaves both the WiFi and Bluetooth
                        // icons in their closed state.
                        this.pBWiFi.Image = Properties.Resources.calmevia_button_wireless_closed;
                        this.pBBT.Image = Properties.Resources.calmevia_button_bt_closed;
                    }
                    break;
            }



            switch (Win32Api.strDeviceType) 
            {
                case "UROVO" :
                    try
                    {
                        // Uses the same decision steps as the SEUIC branch, with the Urovo
                        // power-status calls, where 1 means on.
                        if (Urovo.Device.GetWlanPowerStatus() == 1)
                        {
                            this.pBWiFi.Image = Properties.Resources.calmevia_button_wireless;
                        }
                        else
                        {
                            this.pBWiFi.Image = Properties.Resources.calmevia_button_wireless_closed;
                        }
                        if (Urovo.Device.GetBthPowerStatus() == 1)
                        {
                            if (!JQSDK_JPL.jq_printer_open(8, 115200))
                            {
                                this.pBBT.Image = Properties.Resources.calmevia_button_bt_closed;
                            }
                            else
                            {
                                this.pBBT.Image = Properties.Resources.calmevia_button_bt;
                            }
                        }
                        else
                        {
                            if (!Urovo.Device.EnableBthModule())
                            {
                                this.pBBT.Image = Properties.Resources.calmevia_button_bt_closed;
                                MessageErrorInfoForm msgBox = new MessageErrorInfoForm("打开蓝牙模块失败", "", "确定", "");
                                msgBox.Location = new Point(20, 89);
                                msgBox.ShowDialog();
                            }
                            else
                            {
                                this.pBBT.Image = Properties.Resources.calmevia_button_bt_closed;
                            }
                        }

                    }
                    catch (Exception assertEx)
                    {
                        this.pBWiFi.Image = Properties.Resources.calmevia_button_wireless_closed;
                        this.pBBT.Image = Properties.Resources.calmevia_button_bt_closed;
                    }

                    try
                    {
                        // Keyboard modes 0, 1 and 2 map to the 123, abc and A icons. Any other
                        // value, or an exception, falls back to 123.
                        switch (Urovo.Device.GetKeyboardMode())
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
                    catch (Exception assertEx)
                    {
                        this.pBInputMode.Image = Properties.Resources.calmevia_button_input_123;
                    }


                    break;
            }

            this.pBBranchFinishImportSubmit.Image = Properties.Resources.calmevia_branch_finishimport_submit;
            // Selects the placeholder driver, so a scan made before choosing a driver is sent with
            // driver id "-1".
            this.cbDriver.SelectedIndex = 0;
            //初始化声音
            RegistryKey rk = Registry.LocalMachine.OpenSubKey("Software\\CALMEVIA30", true);

            if ((int)rk.GetValue("SelectPlaySound") == 1)
            {
                this.bPlaySound = true;
            }

            //初始化打印功能
            if ((int)rk.GetValue("SelectPrint") == 1)
            {
                this.bPrint = true;
            }

            //开线程Wifi信号强度动态变化
            thTRDWifi = new Thread(new ThreadStart(WifiRSSIThread));
            // Background threads do not keep the process alive once the foreground threads have
            // ended.
            thTRDWifi.IsBackground = true;
            thTRDWifi.Start();
            //开线程捕抓退出事件
            thTRDQuit = new Thread(new ThreadStart(QuitThread));
            // This thread blocks on the shared quit event, so another part of the program can
            // close this screen.
            thTRDQuit.IsBackground = true;
            thTRDQuit.Start();
            //设定焦点文本框
            this.tbSerialNumber.Focus();

            {
                // A positive count left from an earlier session asks whether to continue. Yes
                // keeps the count, and No writes 0 back under "P05" and shows 0.
                int iHandledNum = Win32Api.GetHandledSerialNum("P05");
                if (iHandledNum > 0)
                {
                    MessageErrorInfoForm msgBox = new MessageErrorInfoForm("上次操作未完成，是否继续？", "", "是", "否");
                    msgBox.Location = new Point(20, 89);
                    msgBox.ShowDialog();

                    if (msgBox.bOK)
                    {
                        this.lbSuccessCwbNum.Text = iHandledNum.ToString();
                    }
                    else
                    {
                        Win32Api.SetHandledSerialNum("P05", 0);
                        this.lbSuccessCwbNum.Text = "0";
                    }
                }
                else
                {
                    this.lbSuccessCwbNum.Text = iHandledNum.ToString();
                }
            }
        }

        private void QuitThread()
        {
            // Blocks until another part of the program signals Win32Api.mQuitEvent. It then closes
            // the form once and the thread ends.
            Win32Api.mQuitEvent.WaitOne();
            safeQuit();
        }


        private void WifiRSSIThread()
        {
            // Loops until the thread is aborted by safeQuit or the Escape key. Each pass waits one
            // second, updates the clock, then refreshes the device-specific icons.
            while (true)
            {
                Thread.Sleep(1000);

                {
                    DateTime dtTime = new DateTime();
                    dtTime = DateTime.Now;
                    // The "t" format gives the short time pattern of the current culture, for
                    // example 14:05.
                    string strTime = dtTime.ToString("t");
                    this.safeSetTimeText(strTime);
                }

                switch (Win32Api.strDeviceType) 
                {
                    case "SEUIC" :
                        try
                        {
                            // The WiFi icon is updated only while the radio is on; when it is off,
                            // the last image stays. A failed network check shows disconnected.
                            // Strength 1 or 2 shows bad, 3 shows middle, and 4 or any other value
                            // shows good.
                            if (SEUIC.D300CS.D300SysUI.GetWifiStatus())
                            {
                                if (SEUIC.D300CS.D300SysUI.CheckNetworkStatus())
                                {
                                    int iWifiStrength = SEUIC.D300CS.D300SysUI.GetWifiStrength();
                                    if (iWifiStrength == 1)
                                    {
                                        safeSetWifiPicture(Properties.Resources.calmevia_button_wireless_rssi_bad);
                                    }
                                    else if (iWifiStrength == 2)
                                    {
                                        safeSetWifiPicture(Properties.Resources.calmevia_button_wireless_rssi_bad);
                                    }
                                    else if (iWifiStrength == 3)
                                    {
                                        safeSetWifiPicture(Properties.Resources.calmevia_button_wireless_rssi_middle);
                                    }
                                    else if (iWifiStrength == 4)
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
                        catch (Exception wifiEx)
                        {

                        }

                        //输入法检测
                        safeClickButton();
                        try
                        {
                            // Input method 1 shows the numeric icon, 2 upper case, 3 depends on
                            // caps, and 4 handwriting. Any other value, or an exception, shows
                            // numeric.
                            switch (SEUIC.D300CS.D300SysUI.GetCurrentIM())
                            {
                                case 1:
                                    this.safeSetInputModePicture(Properties.Resources.calmevia_button_input_123);
                                    break;
                                case 2:
                                    this.safeSetInputModePicture(Properties.Resources.calmevia_button_input_A);
                                    break;
                                case 3:
                                    if (bCP == true)
                                    {
                                        this.safeSetInputModePicture(Properties.Resources.calmevia_button_input_A);
                                    }
                                    else
                                    {
                                        this.safeSetInputModePicture(Properties.Resources.calmevia_button_input_abc);
                                    }
                                    break;
                                case 4:
                                    this.safeSetInputModePicture(Properties.Resources.calmevia_button_input_handwrite);
                                    break;
                                default:
                                    this.safeSetInputModePicture(Properties.Resources.calmevia_button_input_123);
                                    break;
                            }
                        }
                        catch (Exception assertEx)
                        {
                            this.safeSetInputModePicture(Properties.Resources.calmevia_button_input_123);
                        }
                        break;
                    case "UROVO" :
                        try
                        {
                            if (Urovo.Device.GetWlanPowerStatus() == 1)
                            {
                                // A reading of 0 shows disconnected. Above -55 shows good, -55
                                // through -75 shows middle, and anything lower shows bad; for
                                // example, -60 is middle and -80 is bad.
                                int iWifiStrength = Urovo.Device.GetWlanSignalStrength();
                                if (iWifiStrength == 0)
                                {
                                    safeSetWifiPicture(Properties.Resources.calmevia_button_wireless_disconnected);
                                }
                                else if (iWifiStrength > -55)
                                {
                                    safeSetWifiPicture(Properties.Resources.calmevia_button_wireless_rssi_good);
                                }
                                else if ((iWifiStrength <= -55) && (iWifiStrength >= -75))
                                {
                                    safeSetWifiPicture(Properties.Resources.calmevia_button_wireless_rssi_middle);
                                }
                                else
                                {
                                    safeSetWifiPicture(Properties.Resources.calmevia_button_wireless_rssi_bad);
                                }
                            }

                        }
                        catch (Exception wifiEx)
                        {
                        }

                        try
                        {
                            // Uses the same keyboard-mode mapping as in Load, applied here every
                            // second through the thread-safe helper.
                            switch (Urovo.Device.GetKeyboardMode())
                            {
                                case 0:
                                    this.safeSetInputModePicture(Properties.Resources.calmevia_button_input_123);
                                    break;
                                case 1:
                                    this.safeSetInputModePicture(Properties.Resources.calmevia_button_input_abc);
                                    break;
                                case 2:
                                    this.safeSetInputModePicture(Properties.Resources.calmevia_button_input_A);
                                    break;
                                default:
                                    this.safeSetInputModePicture(Properties.Resources.calmevia_button_input_123);
                                    break;
                            }
                        }
                        catch (Exception assertEx)
                        {
                            this.safeSetInputModePicture(Properties.Resources.calmevia_button_input_123);
                        }
                        break;
                }
            }

        }
     
        /// <summary>
        /// Worker-thread body for the follow-up request built from a popup's okUrl or cancelUrl. The
        /// URL is passed in, and the reply and status stay local to each thread.
        /// </summary>
        private void HttpSubmitRequestThread(string strUrl)
        {
            XmlDocument xmldoc = null;
            XmlNodeList xnList = null;
            string strErrorInfo = "";
            string strPrintInfo = "";
            string strShouldShock = "";
            string strWavPath = "";
            string strStatusCode = "";

            // An empty reply ends the thread without a message and without touching the counter or
            // the labels.
            string strHttpResponse = Win32Api.HttpSubmitRequestURL(strUrl, strAuthToken, 10000);
            if (strHttpResponse.Length == 0)
            {
                return;
            }
            try
            {
                xmldoc = new XmlDocument();
                xmldoc.LoadXml(strHttpResponse);

                // If the reply has several statuscode elements, the last one wins.
                xnList = xmldoc.GetElementsByTagName("statuscode");
                foreach (XmlNode xn in xnList)
                {
                    strStatusCode = xn.InnerText;
                }

                //输出提交的单号
                safeSetOrderNumberText("");

                //输出处理完成数目 
                if (strStatusCode == "000000")
                {
                    // Only status "000000" counts as a success. The stored count is incremented
                    // and then read back, so the label always matches the stored value.
                    Win32Api.SetHandledSerialNum("P05", Win32Api.GetHandledSerialNum("P05") + 1);
                    safeSetFinishSubmitInfoText(Win32Api.GetHandledSerialNum("P05").ToString());
                }

                // Runs whatever the status code is, so error text, print, vibration, sound and
                // popups in the reply are all handled.
                HandleSubmitSuccess(ref strErrorInfo,ref strPrintInfo,ref strShouldShock,ref strWavPath,xmldoc,ref xnList);
            }
            catch (Exception assertEx)
            {
                // Parse or handling errors are shown in a dialog with the message and stack trace,
                // unless the message text is exactly "ThreadAbortException".
                if (assertEx.Message != "ThreadAbortException")
                {
                    MessageErrorInfoForm msgBox = new MessageErrorInfoForm(assertEx.Message.ToString(), assertEx.Message + "\r\n" + assertEx.StackTrace + "\r\n", "确定", "");
                    msgBox.Location = new Point(20, 89);
                    msgBox.ShowDialog();
                }
            }
        }

        /// <summary>
        /// Reads the reply elements in a fixed order: errorinfo, printinfo, shouldShock, wavPath,
        /// then popupConfig. The ref parameters hand the last value of each back to the caller, and
        /// xnList is reused for every query. It is called from KeyDown on the UI thread and from
        /// worker threads, which is why it updates labels through the safe* helpers.
        /// </summary>
        private void HandleSubmitSuccess(ref string strErrorInfo, ref string strPrintInfo, ref string strShouldShock, ref string strWavPath, XmlDocument xmldoc, ref XmlNodeList xnList)
        {
            string strCancelText = "";
            string strCancelUrl = "";
            string strOkText = "";
            string strOkUrl = "";
            string strText = "";

            //错误提示
            xnList = xmldoc.GetElementsByTagName("errorinfo");
            // Each errorinfo element overwrites the order label in black, so the last one is what
            // stays shown. With no errorinfo, the label keeps the empty text the caller set.
            foreach (XmlNode xn in xnList)
            {
                strErrorInfo = xn.InnerText;

                safeSetOrderNumberColor(Color.Black);
                safeSetOrderNumberText(strErrorInfo);
            }
            //普通提示
            xnList = xmldoc.GetElementsByTagName("printinfo");
            foreach (XmlNode xn in xnList)
            {
                strPrintInfo = xn.InnerText;
                // Prints only non-empty text, and only when printing was enabled from the registry
                // in Load.
                if (strPrintInfo != "" && bPrint)
                {
                    Win32Api.PrintInfomation(strPrintInfo, "");
                }
            }
            //震动提示
            xnList = xmldoc.GetElementsByTagName("shouldShock");
            foreach (XmlNode xn in xnList)
            {
                strShouldShock = xn.InnerText;
                // Only the exact, case-sensitive text "true" starts a vibration, each on its own
                // background thread so this method does not wait for it.
                if (strShouldShock == "true")
                {
                    Thread thQuitShock = new Thread(new ThreadStart(Win32Api.VibrateDevice));
                    thQuitShock.IsBackground = true;
                    thQuitShock.Start();
                }
            }
            //声音提示
            xnList = xmldoc.GetElementsByTagName("wavPath");
            foreach (XmlNode xn in xnList)
            {
                strWavPath = xn.InnerText;
                // The wav path is recorded even when sound is off. Download or playback failures
                // are ignored and do not affect the rest of the reply handling.
                if (bPlaySound)
                {
                    string strWavFile = "";
                    // The wav file is fetched into the CALMEVIA30 folder first. The returned file
                    // name is then played from there.
                    if (Win32Api.DownloadWavFile(strWavPath, "\\ResidentFlash\\CALMEVIA30\\", strAuthToken, ref strWavFile, false))
                    {
                        try
                        {
                            System.Media.SoundPlayer MyDemoPlayer =
                            new System.Media.SoundPlayer("\\ResidentFlash\\CALMEVIA30\\" + strWavFile);
                            // Play returns without waiting for the sound to finish.
                            MyDemoPlayer.Play();
                        }
                        catch (Exception assertEx)
                        {
                        }
                    }
                }
            }

            //弹窗提示
            xnList = xmldoc.GetElementsByTagName("popupConfig");
            // The popup fields are looked up across the whole reply, not only inside popupConfig.
            // If any tag appears more than once, its last occurrence wins, and a missing tag
            // leaves its field empty.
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
                    strOkText = xn.InnerText;
                }
                xnList = xmldoc.GetElementsByTagName("okUrl");
                foreach (XmlNode xn in xnList)
                {
                    strOkUrl = xn.InnerText;
                }
                xnList = xmldoc.GetElementsByTagName("text");
                foreach (XmlNode xn in xnList)
                {
                    strText = xn.InnerText;
                }

                // Shows the server's popup text with its button captions. bOK then decides whether
                // okUrl or cancelUrl is followed.
                MessageErrorInfoForm msgBox = new MessageErrorInfoForm(strText, "", strOkText, strCancelText);
                msgBox.Location = new Point(20, 89);
                msgBox.ShowDialog();

                if (msgBox.bOK == true)
                {
                    if (strOkUrl != "")
                    {
                        Thread thSubmitOk = null;
                        // An empty URL means that choice sends nothing.
                        thSubmitOk = new Thread(new ThreadStart(() => HttpSubmitRequestThread(strOkUrl)));
                        thSubmitOk.IsBackground = true;
                        thSubmitOk.Start();
                    }
                }
                else
                {
                    if (strCancelUrl != "")
                    {
                        Thread thSubmitCancel = null;
                        // The follow-up request runs HttpSubmitRequestThread, which calls this
                        // method again on its own reply, so popups can chain one after another.
                        thSubmitCancel = new Thread(new ThreadStart(() => HttpSubmitRequestThread(strCancelUrl)));
                        thSubmitCancel.IsBackground = true;
                        thSubmitCancel.Start();
                    }
                }
            }
        }

        /// <summary>
        /// KeyPreview is set in InitializeComponent, so the form receives Enter, Escape and F11/F12
        /// even while tbSerialNumber has focus.
        /// </summary>
        private void BranchImportForm_KeyDown(object sender, KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                //Enter Key
                case System.Windows.Forms.Keys.Enter:
                    {
                        XmlDocument xmldoc = null;
                        XmlNodeList xnList = null;
                        string strAsyncOperate;

                        string strCwbNumber;
                        string strParamToAsync;

                        string strCancelText = "";
                        string strCancelUrl = "";
                        string strOkText = "";
                        string strOkUrl = "";
                        string strText = "";

                        string strSaveDBRet;

                        strCwbNumber = this.tbSerialNumber.Text;
                        // An empty text box sends nothing and leaves the form unchanged.
                        if (strCwbNumber == "")
                        {
                            return;
                        }

                        //获取司机ID
                        if (this.cbDriver.SelectedIndex == 0)
                        {
                            strDriverIDsubmit = "-1";
                            strAsyncOperate = "0_0_0_P05";
                        }
                        else
                        {
                            strDriverIDsubmit = pstrDriverID[this.cbDriver.SelectedIndex-1];
                            strAsyncOperate = "0_0_" + strDriverIDsubmit + "_P05";
                        }

                        //提交
                        strParam = strR + "branchimport_submit" + strN + strCwbNumber + strD + strDriverIDsubmit;
                        if (bSync == true)
                        {
                            // In sync mode an empty reply does not decide the outcome by itself. A
                            // second, shorter request is made to check the network.
                            strHttpResponse = Win32Api.HttpSubmitRequest(strAsyncOperate, strAuthToken, strParam, 10000, true);
                            if (strHttpResponse.Length == 0)
                            {
                                //检测是否是网络原因
                                string strTest = Win32Api.HttpSubmitRequestTime(5000, true);
                                // No answer from the check request is treated as the network being
                                // down. The user is told, the form switches to async mode, and
                                // this number is queued so the scan is not lost.
                                if (strTest.Length == 0)
                                {
                                    MessageErrorInfoForm msgBox = new MessageErrorInfoForm("网络断开,进入异步模式!", "", "确定", "");
                                    msgBox.Location = new Point(20, 89);
                                    msgBox.ShowDialog();

                                    //点击异步上传按钮
                                    safeClickAsyncButton();

                                    //数据存库
                                    strSaveDBRet = Win32Api.SaveAsyncOperateTypeAndSerialNumber("P05", strCwbNumber, strAsyncOperate, strAuthToken, strParam);
                                    // The save call is treated as successful when it returns an
                                    // empty string. Any other return value is shown as an error
                                    // message.
                                    if (strSaveDBRet != "")
                                    {
                                        MessageErrorInfoForm newMsgBox = new MessageErrorInfoForm(strSaveDBRet, "", "确定", "");
                                        newMsgBox.Location = new Point(20, 89);
                                        newMsgBox.ShowDialog();
                                    }
                                    else
                                    {
                                        safeSetOrderNumberText("单号：" + strCwbNumber + "已提交后台异步提交");
                                    }
                                }                                
                                else
                                {
                                    MessageErrorInfoForm retryMsgBox = new MessageErrorInfoForm("提交失败,请重试!", "", "确定", "");
                                    retryMsgBox.Location = new Point(20, 89);
                                    retryMsgBox.ShowDialog();
                                    return;
                                }
                                // Reached only after the probe failed; if it answered, an error
                                // was shown above and the scanned text kept for a retry.
                                this.tbSerialNumber.Text = "";
                                break;
                            }
                            try
                            {
                                xmldoc = new XmlDocument();
                                xmldoc.LoadXml(strHttpResponse);

                                xnList = xmldoc.GetElementsByTagName("statuscode");
                                foreach (XmlNode xn in xnList)
                                {
                                    // Writes the strStatusCode field rather than a local variable.
                                    strStatusCode = xn.InnerText;
                                }

                                //输出提交的单号
                                this.lbOrderNumber.Text = "";

                                //输出处理完成数目 
                                if (strStatusCode == "000000")
                                {
                                    Win32Api.SetHandledSerialNum("P05", Win32Api.GetHandledSerialNum("P05") + 1);
                                    this.lbSuccessCwbNum.Text = Win32Api.GetHandledSerialNum("P05").ToString();
                                }

                                string strErrorInfo = "";
                                string strPrintInfo = "";
                                string strShouldShock = "";
                                string strWavPath = "";

                                // The values returned through ref are not used after this call.
                                HandleSubmitSuccess(ref strErrorInfo, ref strPrintInfo, ref strShouldShock, ref strWavPath, xmldoc, ref xnList);

                            }
                            catch (Exception assertEx)
                            {
                                if (assertEx.Message != "ThreadAbortException")
                                {
                                    MessageErrorInfoForm msgBox = new MessageErrorInfoForm(assertEx.Message.ToString(), assertEx.Message + "\r\n" + assertEx.StackTrace + "\r\n", "确定", "");
                                    msgBox.Location = new Point(20, 89);
                                    msgBox.ShowDialog();
                                }
                            }

                        }
                        else
                        {
                            //数据存库
                            strSaveDBRet = Win32Api.SaveAsyncOperateTypeAndSerialNumber("P05", strCwbNumber, strAsyncOperate, strAuthToken, strParam);
                            if (strSaveDBRet != "")
                            {
                                MessageErrorInfoForm msgBox = new MessageErrorInfoForm(strSaveDBRet, "", "确定", "");
                                msgBox.Location = new Point(20, 89);
                                msgBox.ShowDialog();
                            }
                            else
                            {
                                safeSetOrderNumberText("单号：" + strCwbNumber + "已提交后台异步提交");
                            }
                        }

                        // Clears the input after the sync-reply and async paths so the next scan
                        // starts empty. The retry path has already returned.
                        this.tbSerialNumber.Text = "";
                    }
                    break;

                //Escape Key
                case System.Windows.Forms.Keys.Escape:
                    // Stops both background threads before closing the form.
                    thTRDQuit.Abort();
                    thTRDWifi.Abort();
                    this.Close();
                    break;

                case System.Windows.Forms.Keys.F11:
                case System.Windows.Forms.Keys.F12:
                    // Toggles the on-screen keyboard. The state is kept in the shared
                    // Win32Api.bSIP flag, which pBWiFi_Click also sets.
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
        /// Asks the server for "selectdriverlist" and fills cbDriver and pstrDriverID together.
        /// Each user element is re-parsed as its own document so that userid and username are
        /// searched only inside it. Returns false on an empty reply or any exception.
        /// </summary>
        private bool GetDriverList()
        {
            XmlDocument xmldoc = null;
            XmlNodeList xnList = null;
            XmlDocument driverXmlDoc = null;
            XmlNodeList driverXnList = null;

            string strParam = strR + "selectdriverlist";
            string strHttpResponse = Win32Api.HttpSubmitRequest("0_0_0_P05", strAuthToken, strParam, 10000, true);
            if (strHttpResponse.Length == 0)
            {
                return false;
            }
            try
            {
                xmldoc = new XmlDocument();
                xmldoc.LoadXml(strHttpResponse);

                int iDrivNum = 0;
                xnList = xmldoc.GetElementsByTagName("user");
                // The array is sized for every user element, so when some users have no userid,
                // the entries at the end stay null.
                pstrDriverID = new string[xnList.Count];
                foreach (XmlNode xn in xnList)
                {
                    driverXmlDoc = new XmlDocument();
                    driverXmlDoc.LoadXml(xn.OuterXml);

                    //获取司机列表对应唯一的标识符
                    driverXnList = driverXmlDoc.GetElementsByTagName("userid");
                    if (driverXnList.Count != 0)
                    {
                        foreach (XmlNode driver in driverXnList)
                        {
                            // If one user holds several userid elements, the last one is kept.
                            pstrDriverID[iDrivNum] = driver.InnerText;
                        }
       
                        //获取司机列表相关信息
                        driverXnList = driverXmlDoc.GetElementsByTagName("username");
                        if (driverXnList.Count == 0)
                        {
                            // A user with an id but no username still gets a placeholder entry,
                            // which keeps the item positions in line with the id array.
                            this.cbDriver.Items.Add("空");
                        }
                        else
                        {
                            foreach (XmlNode driver in driverXnList)
                            {
                                this.cbDriver.Items.Add(driver.InnerText);
                            }
                        }

                        // Advances only for users that have a userid. Users A(id 5, name X), B(no
                        // id) and C(id 9, name Y) give ids {"5","9",null} and items [placeholder,
                        // X, Y], so item 2 maps to "9".
                        iDrivNum++;
                    }
                }
            }
            catch (Exception assertEx)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Loads the list on first use, then sends message 0x014F with wParam 1 to the combo box
        /// handle, even if the fetch failed.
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

            Win32Api.SendMessage(this.cbDriver.Handle, 0x014F, 1, 0);

        }

        private void cbDriver_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Returns focus to the text box after a driver is chosen, so the next scan lands
            // there.
            this.tbSerialNumber.Focus();
        }

        private void cbDriver_GotFocus(object sender, EventArgs e)
        {
            // Loads the list on focus as well, so keyboard navigation to the combo box also fills
            // it.
            if (!bDriverListReady)
            {
                if (GetDriverList())
                {
                    bDriverListReady = true;
                }
            }
        }

        private void pBBranchFinishImportSubmit_Click(object sender, EventArgs e)
        {
            // Ends the batch: the stored count under "P05" and the label are both reset to 0.
            Win32Api.SetHandledSerialNum("P05", 0);
            this.lbSuccessCwbNum.Text = "0"; 
        }

        private void pBBT_Click(object sender, EventArgs e)
        {
            BTPrinterCfgForm btprintercfgForm = new BTPrinterCfgForm();
            btprintercfgForm.ShowDialog();

            // A dialog that reports a connection lights the icon. Otherwise the printer open is
            // tried again with the same arguments as in Load, and exceptions leave the icon
            // unchanged.
            try
            {
                if (btprintercfgForm.bConnected)
                {
                    this.pBBT.Image = Properties.Resources.calmevia_button_bt;
                }
                else
                {
                    if (!JQSDK_JPL.jq_printer_open(8, 115200))
                    {
                        this.pBBT.Image = Properties.Resources.calmevia_button_bt_closed;
                    }
                    else
                    {
                        this.pBBT.Image = Properties.Resources.calmevia_button_bt;
                    }
                }

            }
            catch (Exception assertEx)
            {
            }
        }

        private void pBWiFi_Click(object sender, EventArgs e)
        {
            // Shows the on-screen keyboard, records that state, then broadcasts message 0x8064
            // with the given parameters to all top-level windows.
            Win32Api.SipShowIM(Win32Api.SIPF_ON);
            Win32Api.bSIP = true;
            Win32Api.PostMessage((System.IntPtr)Win32Api.HWND_BROADCAST, 0x8064, 1, (System.IntPtr)0x0203);
        }

        private void pBCaps_Click(object sender, EventArgs e)
        {
            // Copies the shared caps flag into bCP. The polling thread reads bCP when it picks the
            // input-mode icon.
            if (Win32Api.CapsLock == true)
            {
                bCP = true;
            }
            else
            {
                bCP = false;
            }
        }

        private void pBInputMode_Click(object sender, EventArgs e)
        {
            // Acts only on SEUIC devices. bIM starts false, so the first tap selects input method
            // index 2 and the next tap goes back to numeric. If the SDK call throws, bIM is not
            // changed.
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
                catch (Exception assertEx)
                {
                }
            }           
        }

        private void pBSync_Click(object sender, EventArgs e)
        {
            // Acts only when the form is in async mode. It swaps the button images, shows the
            // offline-load button in place of the async-check button at the same spot, and clears
            // the order label.
            if (bSync == false)
            {
                this.pBAsync.Image = Properties.Resources.calmevia_button_async_disable;
                this.pBSync.Image = Properties.Resources.calmevia_button_sync_enable;
                this.pBCheckAsyncUD.Visible = false;
                this.pBLoadOfflineData.Visible = true;
                this.lbOrderNumber.Text = "";
                bSync = true;
            }
            return;
        }

        private void pBAsync_Click(object sender, EventArgs e)
        {
            // Mirrors pBSync_Click. It also runs through safeClickAsyncButton when the network
            // check in KeyDown fails.
            if (bSync == true)
            {
                this.pBAsync.Image = Properties.Resources.calmevia_button_async_enable;
                this.pBSync.Image = Properties.Resources.calmevia_button_sync_disable;
                this.pBCheckAsyncUD.Visible = true;
                this.pBLoadOfflineData.Visible = false;
                this.lbOrderNumber.Text = "";
                bSync = false;
            }
            return;
        }

        private void pBLoadOfflineData_Click(object sender, EventArgs e)
        {
            // Uses the same driver mapping as the Enter key.
            string strParam;
            string strAsyncOperate = "";

            //获取司机ID
            if (this.cbDriver.SelectedIndex == 0)
            {
                strDriverIDsubmit = "-1";
                strAsyncOperate = "0_0_0_P05";
            }
            else
            {
                strDriverIDsubmit = this.pstrDriverID[this.cbDriver.SelectedIndex-1];
                strAsyncOperate = "0_0_" + strDriverIDsubmit + "_P05";
            }
            // The parameters here put driverid before cwb and end with the cwb key and no number,
            // for example "&requestparam=branchimport_submit&driverid=-1&cwb=".
            strParam = strR + "branchimport_submit" + strD + strDriverIDsubmit + strN ;

            LoadOffLineDataForm msgBox = new LoadOffLineDataForm("P05", strUserName, strAuthToken, 
                                                        strRealName, strBranchName, "分站到货-脱机版",
                                                        strAsyncOperate, strParam);
            msgBox.ShowDialog();

        }

        private void pBCheckAsyncUD_Click(object sender, EventArgs e)
        {
            // Opens the queued-data view for operation "P05".
            CheckUploadDataForm msgBox = new CheckUploadDataForm("P05", "到货扫描-查看异步数据");
            msgBox.ShowDialog();
        }

        protected override void Dispose(bool disposing)
        {
            // Disposes the designer component container, if there is one, before the base Form
            // cleans up.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the 240 by 320 layout. cbDriver starts with the single placeholder item that
        /// GetDriverList appends after. pBLoadOfflineData and pBCheckAsyncUD share one position and
        /// size, and only one is visible at a time. pbBranchImport is added last, which puts the
        /// full-screen background behind the other controls.
        /// </summary>
        private void InitializeComponent()
        {
            this.mainMenu1 = new MainMenu();
            this.tbSerialNumber = new TextBox();
            this.lbNameAndBranch = new Label();
            this.lbOrderNumber = new Label();
            this.cbDriver = new ComboBox();
            this.lbTime = new Label();
            this.lbLessCwbNum = new Label();
            this.lbMoreCwbNum = new Label();
            this.lbSuccessCwbNum = new Label();
            this.pBLoadOfflineData = new PictureBox();
            this.pBCheckAsyncUD = new PictureBox();
            this.pBAsync = new PictureBox();
            this.pBSync = new PictureBox();
            this.pBCaps = new PictureBox();
            this.pBInputMode = new PictureBox();
            this.pBBranchFinishImportSubmit = new PictureBox();
            this.pbBranchImportDetail = new PictureBox();
            this.pBBT = new PictureBox();
            this.pBWiFi = new PictureBox();
            this.pbDriverDown = new PictureBox();
            this.pbBranchImport = new PictureBox();
            this.SuspendLayout();
            // 
            // tbSerialNumber
            // 
            this.tbSerialNumber.BorderStyle = BorderStyle.None;
            this.tbSerialNumber.Font = new Font("Tahoma", 12F, FontStyle.Bold);
            this.tbSerialNumber.Location = new Point(14, 103);
            this.tbSerialNumber.Name = "tbSerialNumber";
            this.tbSerialNumber.Size = new Size(129, 26);
            this.tbSerialNumber.TabIndex = 38;
            // 
            // lbNameAndBranch
            // 
            this.lbNameAndBranch.BackColor = Color.FromArgb(0, 126, 210);
            this.lbNameAndBranch.Font = new Font("NSimSun", 11F, FontStyle.Regular);
            this.lbNameAndBranch.ForeColor = Color.White;
            this.lbNameAndBranch.Location = new Point(0, 300);
            this.lbNameAndBranch.Name = "lbNameAndBranch";
            this.lbNameAndBranch.Size = new Size(240, 20);
            this.lbNameAndBranch.TextAlign = ContentAlignment.TopRight;
            // 
            // lbOrderNumber
            // 
            this.lbOrderNumber.BackColor = Color.White;
            this.lbOrderNumber.Font = new Font("Tahoma", 12F, FontStyle.Regular);
            this.lbOrderNumber.Location = new Point(14, 137);
            this.lbOrderNumber.Name = "lbOrderNumber";
            this.lbOrderNumber.Size = new Size(212, 72);
            // 
            // cbDriver
            // 
            this.cbDriver.Font = new Font("Microsoft Sans Serif", 16F, FontStyle.Bold);
            this.cbDriver.ForeColor = Color.FromArgb(2, 51, 143);
            this.cbDriver.Items.Add("司机");
            this.cbDriver.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cbDriver.Location = new Point(75, 67);
            this.cbDriver.Name = "cbDriver";
            this.cbDriver.Size = new Size(135, 31);
            this.cbDriver.TabIndex = 41;
            this.cbDriver.SelectedIndexChanged += new EventHandler(this.cbDriver_SelectedIndexChanged);
            this.cbDriver.GotFocus += new EventHandler(this.cbDriver_GotFocus);
            // 
            // lbTime
            // 
            this.lbTime.BackColor = Color.FromArgb(0, 154, 255);
            this.lbTime.ForeColor = Color.White;
            this.lbTime.Location = new Point(200, 5);
            this.lbTime.Name = "lbTime";
            this.lbTime.Size = new Size(40, 14);
            this.lbTime.TextAlign = ContentAlignment.TopRight;
            // 
            // lbLessCwbNum
            // 
            this.lbLessCwbNum.BackColor = Color.White;
            this.lbLessCwbNum.Font = new Font("Tahoma", 12F, FontStyle.Bold);
            this.lbLessCwbNum.Location = new Point(86, 265);
            this.lbLessCwbNum.Name = "lbLessCwbNum";
            this.lbLessCwbNum.Size = new Size(141, 21);
            this.lbLessCwbNum.Visible = false;
            // 
            // lbMoreCwbNum
            // 
            this.lbMoreCwbNum.BackColor = Color.White;
            this.lbMoreCwbNum.Font = new Font("Tahoma", 12F, FontStyle.Bold);
            this.lbMoreCwbNum.Location = new Point(86, 265);
            this.lbMoreCwbNum.Name = "lbMoreCwbNum";
            this.lbMoreCwbNum.Size = new Size(141, 21);
            this.lbMoreCwbNum.Visible = false;
            // 
            // lbSuccessCwbNum
            // 
            this.lbSuccessCwbNum.BackColor = Color.White;
            this.lbSuccessCwbNum.Font = new Font("Tahoma", 12F, FontStyle.Bold);
            this.lbSuccessCwbNum.Location = new Point(86, 254);
            this.lbSuccessCwbNum.Name = "lbSuccessCwbNum";
            this.lbSuccessCwbNum.Size = new Size(141, 21);
            // 
            // pBLoadOfflineData
            // 
            this.pBLoadOfflineData.Location = new Point(149, 97);
            this.pBLoadOfflineData.Name = "pBLoadOfflineData";
            this.pBLoadOfflineData.Size = new Size(79, 28);
            this.pBLoadOfflineData.Click += new EventHandler(this.pBLoadOfflineData_Click);
            // 
            // pBCheckAsyncUD
            // 
            this.pBCheckAsyncUD.Location = new Point(149, 97);
            this.pBCheckAsyncUD.Name = "pBCheckAsyncUD";
            this.pBCheckAsyncUD.Size = new Size(79, 28);
            this.pBCheckAsyncUD.Visible = false;
            this.pBCheckAsyncUD.Click += new EventHandler(this.pBCheckAsyncUD_Click);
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
            // pBBranchFinishImportSubmit
            // 
            this.pBBranchFinishImportSubmit.Location = new Point(77, 216);
            this.pBBranchFinishImportSubmit.Name = "pBBranchFinishImportSubmit";
            this.pBBranchFinishImportSubmit.Size = new Size(81, 29);
            this.pBBranchFinishImportSubmit.Click += new EventHandler(this.pBBranchFinishImportSubmit_Click);
            // 
            // pbBranchImportDetail
            // 
            this.pbBranchImportDetail.Location = new Point(0, 213);
            this.pbBranchImportDetail.Name = "pbBranchImportDetail";
            this.pbBranchImportDetail.Size = new Size(240, 82);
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
            // pbDriverDown
            // 
            this.pbDriverDown.Location = new Point(191, 66);
            this.pbDriverDown.Name = "pbDriverDown";
            this.pbDriverDown.Size = new Size(37, 26);
            this.pbDriverDown.Click += new EventHandler(this.pbDriverDown_Click);
            // 
            // pbBranchImport
            // 
            this.pbBranchImport.Location = new Point(0, 0);
            this.pbBranchImport.Name = "pbBranchImport";
            this.pbBranchImport.Size = new Size(240, 320);
            // 
            // BranchImportForm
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
            this.Controls.Add(this.tbSerialNumber);
            this.Controls.Add(this.pbBranchImport);
            this.FormBorderStyle = FormBorderStyle.None;
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "BranchImportForm";
            this.Text = "分站到货";
            this.Load += new EventHandler(this.BranchImportForm_Load);
            this.KeyDown += new KeyEventHandler(this.BranchImportForm_KeyDown);
            this.ResumeLayout(false);
        }
    }
}
