/*
 * Looks up an order on a server and shows its tracking flow. Pressing Enter posts the number in
 * tbSerialNumber, parses the XML reply and fills tbOrderFlow. It then may print, vibrate or play a
 * downloaded sound, and may show a popup whose OK or Cancel choice posts a follow-up URL on a
 * background thread. Load sets the Wi-Fi, Bluetooth printer and input-mode icons for UROVO or
 * SEUIC devices and starts two background threads: one refreshes the clock and icons every second,
 * the other waits on Win32Api.mQuitEvent and closes the form. Worker threads change this form's
 * controls through helpers that marshal onto the UI thread with Invoke.
 */
using System;
using System.Xml;
using System.Drawing;
using System.Windows.Forms;
using System.Threading;
using System.Diagnostics;
using System.Media;
using Microsoft.Win32;
using JQSDK_ZH;

namespace CALMEVIA
{
    public partial class CwbTrackForm : Form
    {
        #region Variable Definition
        /// <summary>
        /// Holds the raw reply of the latest Enter lookup. HttpSubmitRequestThread declares a local
        /// with the same name, so popup follow-up replies never overwrite this field.
        /// </summary>
        private string strHttpResponse = "";
        /// <summary>
        /// Token passed with every request this form makes: the Enter lookup, the popup follow-up
        /// URLs and the sound downloads.
        /// </summary>
        private string strAuthToken;
        /// <summary>
        /// Read from the registry in Load. Both reply handlers download and play wavPath sounds
        /// only when this is true.
        /// </summary>
        private bool bPlaySound = false;
        /// <summary>
        /// Started in Load. It is aborted by Escape or by safeQuit, so code that runs before Load
        /// has started it must not touch it.
        /// </summary>
        private Thread thTRDWifi;
        /// <summary>
        /// Started in Load and aborted only by the Escape key. When the quit event fires, this
        /// thread is the one that runs safeQuit.
        /// </summary>
        private Thread thTRDQuit;
        /// <summary>
        /// Toggle state for pBInputMode_Click. It starts false, so the first click selects input
        /// method index 2 and the second switches back to the number input method.
        /// </summary>
        private bool bIM = false;
        /// <summary>
        /// Copy of Win32Api.CapsLock that safeClickButton refreshes once per second on SEUIC
        /// devices. It picks the upper-case or lower-case icon when the input method reports mode
        /// 3.
        /// </summary>
        private bool bCP = false;
        /// <summary>
        /// Gates every call to Win32Api.PrintInfomation in both reply handlers. While it is false,
        /// printinfo values are read but nothing is printed.
        /// </summary>
        private bool bPrint = false;
        /// <summary>
        /// Field, not local: when a reply has no statuscode element, the value from the previous
        /// lookup is kept (null on the first). A null value fails the "000000" test, so that reply
        /// goes to HandleSubmitError.
        /// </summary>
        private string strStatusCode;
        #endregion

        #region CwbTrackForm Initialize
        /// <summary>
        /// Keeps the auth token and fills the footer label. The strUName argument is not read.
        /// </summary>
        public CwbTrackForm(string strUName, string strAToken, string strRName, string strBName)
        {
            InitializeComponent();
            strAuthToken = strAToken;
            // Joins the parts with single spaces, for example company "X", branch "B1" and role
            // "R" give "X B1 R".
            this.lbNameAndBranch.Text = Win32Api.strCompanyInfo + " " + strBName + " " + strRName; 
            tbSerialNumber.Focus();                                 
        }
        #endregion
        #region CwbTrackForm Load
        /// <summary>
        /// Runs once when the form loads. The icon setup depends on Win32Api.strDeviceType; for any
        /// value other than UROVO or SEUIC, the Wi-Fi, Bluetooth and input-mode icons keep no image
        /// until the worker thread sets them.
        /// </summary>
        private void CwbTrackForm_Load(object sender, EventArgs e)
        {
            //Load Background Image
            pbCwbTrack.Image = Properties.Resources.calmevia_bg_cwb_track_new;
            //Load Input Status and Network Status
            switch (Win32Api.strDeviceType)
            {
                case "UROVO":
                    try
                    {
                        // The Wi-Fi icon only shows whether the radio is powered. Signal strength
                        // is drawn later by WifiRSSIThread.
                        if (Urovo.Device.GetWlanPowerStatus() == 1)
                            pBWiFi.Image = Properties.Resources.calmevia_button_wireless;
                        else
                            pBWiFi.Image = Properties.Resources.calmevia_button_wireless_closed;
                        if (Urovo.Device.GetBthPowerStatus() == 1)
                        {
                            // Bluetooth being on is not enough for the "on" icon: the printer must
                            // also open, otherwise the closed icon is shown.
                            if (JQSDK_JPL.jq_printer_open(8, 115200))
                                pBBT.Image = Properties.Resources.calmevia_button_bt;
                            else
                                pBBT.Image = Properties.Resources.calmevia_button_bt_closed;
                        }
                        else
                        {                            
                            // The module is switched on here but the printer is not opened, so the
                            // icon stays closed in both branches; only a failure adds the error
                            // dialog.
                            if (Urovo.Device.EnableBthModule())
                                pBBT.Image = Properties.Resources.calmevia_button_bt_closed;
                            else
                            {
                                pBBT.Image = Properties.Resources.calmevia_button_bt_closed;
                                MessageErrorInfoForm m = new MessageErrorInfoForm("打开蓝牙模块失败", "", "确定", "");
                                m.Location = new Point(20, 89);
                                m.ShowDialog();
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // Any exception here, even one thrown after the Wi-Fi icon was set, resets
                        // both icons to closed.
                        pBWiFi.Image = Properties.Resources.calmevia_button_wireless_closed;
                        pBBT.Image = Properties.Resources.calmevia_button_bt_closed;
                    }

                    try
                    {
                        // Mode 0 maps to 123, 1 to abc and 2 to upper-case A; any other value, or
                        // an exception, falls back to the 123 icon.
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
                    catch (Exception ex)
                    {
                        pBInputMode.Image = Properties.Resources.calmevia_button_input_123;
                    }
                    break;
                // SEUIC mirrors the UROVO checks but sets no input-mode icon here; WifiRSSIThread
                // sets it after its first one-second sleep.
                case "SEUIC":
                    try
                    {
                        if (SEUIC.D300CS.D300SysUI.GetWifiStatus())
                            pBWiFi.Image = Properties.Resources.calmevia_button_wireless;
                        else
                            pBWiFi.Image = Properties.Resources.calmevia_button_wireless_closed;
                        if (SEUIC.D300CS.D300SysUI.BTGetStatus() == 1)
                        {
                            if (JQSDK_JPL.jq_printer_open(8, 115200))
                                pBBT.Image = Properties.Resources.calmevia_button_bt;
                            else
                                pBBT.Image = Properties.Resources.calmevia_button_bt_closed;
                        }
                        else
                        {
                            if (SEUIC.D300CS.D300SysUI.BTEnable())
                                pBBT.Image = Properties.Resources.calmevia_button_bt_closed;
                            else
                            {
                                pBBT.Image = Properties.Resources.calmevia_button_bt_closed;
                                MessageErrorInfoForm m = new MessageErrorInfoForm("打开蓝牙模块失败", "", "确定", "");
                                m.Location = new Point(20, 89);
                                m.ShowDialog();
                            }
                        }

                    }
                    catch (Exception ex)
                    {
                        pBWiFi.Image = Properties.Resources.calmevia_button_wireless_closed;
                        pBBT.Image = Properties.Resources.calmevia_button_bt_closed;
                    }
                    break;
                default:
                    break;
            }
                       
            //Loor Select Play Sound
            RegistryKey RegKey = Registry.LocalMachine.OpenSubKey("Software\\CALMEVIA30", true);
            // The cast to int assumes SelectPlaySound exists as a DWORD under Software\CALMEVIA30; a
            // missing key or value throws here and Load stops before the two worker threads are
            // started.
            if ((int)RegKey.GetValue("SelectPlaySound") == 1)
                bPlaySound = true;


            //Create and Start WifiRSSIThread
            thTRDWifi = new Thread(WifiRSSIThread);
            // A background thread does not keep the process alive once the foreground threads end,
            // so this endless loop cannot block shutdown.
            thTRDWifi.IsBackground = true;
            thTRDWifi.Start();

            //Create and Start QuitThread
            thTRDQuit = new Thread(QuitThread);
            thTRDQuit.IsBackground = true;
            thTRDQuit.Start();      
        }
        #endregion

        #region Quit Thread
        /// <summary>
        /// Blocks until another part of the program signals Win32Api.mQuitEvent, then closes the
        /// form once.
        /// </summary>
        private void QuitThread()
        {
            Win32Api.mQuitEvent.WaitOne();
            safeQuit();
        }
        /// <summary>
        /// Plain no-argument delegate. HttpSubmitRequestThread also uses it to run
        /// HandleSubmitSuccess on the UI thread.
        /// </summary>
        private delegate void _SafeQuitCall();
        /// <summary>
        /// Called on thTRDQuit, so InvokeRequired is normally true and Close is marshalled to the
        /// UI thread. The Invoke call blocks this thread until Close has run.
        /// </summary>
        private void safeQuit()
        {
            // Stops the refresh loop before Close, so it makes no more Invoke calls into the
            // form's controls while the form is closing.
            thTRDWifi.Abort();
            if (InvokeRequired)
            {
                _SafeQuitCall safeCall = new _SafeQuitCall(delegate()
                {
                    this.Close();
                });
                Invoke(safeCall);
            }
            else
                this.Close();
            
        }
        #endregion
        #region Wifi RSSI Thread
        private delegate void _SafeSetWifiPictureCall(Bitmap bmpFile); 
        /// <summary>
        /// Endless refresh loop that runs until it is aborted. Each pass sleeps one second, updates
        /// the clock, then the Wi-Fi and input-mode icons for the current device type.
        /// </summary>
        private void WifiRSSIThread()
        {
            while (true)
            {
                // Sleeping first means lbTime stays empty for about a second after Load.
                Thread.Sleep(1000);
                int nRSSI;
                DateTime dt = new DateTime();
                dt = DateTime.Now;
                // "t" is the short-time pattern of the current culture; under an "HH:mm" culture,
                // 14:05:33 shows as "14:05".
                string strDT = dt.ToString("t");
                safeSetTimeText(strDT);

                switch (Win32Api.strDeviceType)
                {
                    case "SEUIC":
                        try
                        {
                            // When Wi-Fi is off, nothing is updated, so the icon keeps whatever
                            // image it last had, such as the closed icon from Load.
                            if (SEUIC.D300CS.D300SysUI.GetWifiStatus())
                            {
                                if (SEUIC.D300CS.D300SysUI.CheckNetworkStatus())
                                {
                                    nRSSI = SEUIC.D300CS.D300SysUI.GetWifiStrength();
                                    // Strength 1 or 2 shows bad, 3 middle, and 4 good; any other
                                    // value, such as 0 or 5, also shows good.
                                    if (nRSSI == 1)
                                        safeSetWifiPicture(Properties.Resources.calmevia_button_wireless_rssi_bad);
                                    else if (nRSSI == 2)
                                        safeSetWifiPicture(Properties.Resources.calmevia_button_wireless_rssi_bad);
                                    else if (nRSSI == 3)
                                        safeSetWifiPicture(Properties.Resources.calmevia_button_wireless_rssi_middle);
                                    else if (nRSSI == 4)
                                        safeSetWifiPicture(Properties.Resources.calmevia_button_wireless_rssi_good);
                                    else
                                        safeSetWifiPicture(Properties.Resources.calmevia_button_wireless_rssi_good);
                                }
                                else
                                {
                                    safeSetWifiPicture(Properties.Resources.calmevia_button_wireless_disconnected);
                                }
                            }
                        }
                        catch (Exception ex)
                        {                           
                        }

                        // Refreshes bCP on the UI thread before the input mode is read, so case 3
                        // below uses this second's Caps Lock state. Only the SEUIC branch calls
                        // it.
                        safeClickButton();
                        try
                        {
                            // Mode 1 maps to 123, 2 to A, 3 to A or abc depending on bCP, and 4 to
                            // handwrite; other values and exceptions fall back to 123.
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
                                        safeSetInputModePicture(Properties.Resources.calmevia_button_input_A);
                                    else
                                        safeSetInputModePicture(Properties.Resources.calmevia_button_input_abc);
                                    break;
                                case 4:
                                    safeSetInputModePicture(Properties.Resources.calmevia_button_input_handwrite);
                                    break;
                                default:
                                    safeSetInputModePicture(Properties.Resources.calmevia_button_input_123);
                                    break;
                            }
                        }
                        catch (Exception ex)
                        {
                            safeSetInputModePicture(Properties.Resources.calmevia_button_input_123);
                        }
                        break;
                    case "UROVO":
                        try
                        {
                            if (Urovo.Device.GetWlanPowerStatus() == 1)
                            {
                                nRSSI = Urovo.Device.GetWlanSignalStrength();
                                // The value is compared as dBm, with 0 meaning disconnected. For
                                // example -40 shows good, -60 middle (from -55 down to -75
                                // inclusive), and -80 bad.
                                if (nRSSI == 0)
                                    safeSetWifiPicture(Properties.Resources.calmevia_button_wireless_disconnected);
                                else if (nRSSI > -55)
                                    safeSetWifiPicture(Properties.Resources.calmevia_button_wireless_rssi_good);
                                else if (nRSSI <= -55 && nRSSI >= -75)
                                    safeSetWifiPicture(Properties.Resources.calmevia_button_wireless_rssi_middle);
                                else
                                    safeSetWifiPicture(Properties.Resources.calmevia_button_wireless_rssi_bad);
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
                        catch (Exception ex)
                        {
                            safeSetInputModePicture(Properties.Resources.calmevia_button_input_123);
                        }
                        break;
                    default:
                        break;
                }
            }
        }
        /// <summary>
        /// Same marshalling pattern as the other safeSet helpers: from a worker thread the setter
        /// runs on the control's thread through Invoke and blocks until it is done; on the UI
        /// thread the image is set directly.
        /// </summary>
        private void safeSetWifiPicture(Bitmap bmpFile)
        {
            if (pBWiFi.InvokeRequired)
            {
                _SafeSetWifiPictureCall safeCall = new _SafeSetWifiPictureCall(delegate(Bitmap bmpfile)
                {
                    pBWiFi.Image = bmpfile;
                });
                pBWiFi.Invoke(safeCall, new object[] { bmpFile });
            }
            else
                pBWiFi.Image = bmpFile;
        }
        #endregion

        #region Set Time Text
        private delegate void _SafeSetTimeTextCall(string strText);
        /// <summary>
        /// Called once per second from WifiRSSIThread, so the Invoke branch is the normal path.
        /// </summary>
        private void safeSetTimeText(string strText)
        {
            if (lbTime.InvokeRequired)
            {
                _SafeSetTimeTextCall safeCall = new _SafeSetTimeTextCall(delegate(string strtext)
                {
                    lbTime.Text = strtext;
                });
                lbTime.Invoke(safeCall, new object[] { strText });
            }
            else
                lbTime.Text = strText;
        }
        #endregion

        #region Process Input SerialNumber
        /// <summary>
        /// The form has KeyPreview on, so this sees keys even while tbSerialNumber has focus. Enter
        /// looks up the order, Escape closes the form, and F11 or F12 toggle the soft input panel.
        /// </summary>
        private void CwbTrackForm_KeyDown(object sender, KeyEventArgs e)
        {
            XmlDocument xmldoc = null;
            XmlNodeList xnList = null;
            string strParamRequest;
            string strSignatureRequest = "&requestparam=";
            string strOrderNumberRequest = "&cwb=";
            string strErrorInfo = "";
            string strPrintInfo = "";
            string strWavPath = "";
            string strShouldShock = "";
            string strCWB = "";
            string strCWBTrackDateTime = "";
            string strCWBTrackEvent = "";
            string strCWBTrackBranchName = "";
            
            switch (e.KeyCode)
            {
                case Keys.Enter:
                    // An empty box does nothing: no request is made and no fields are cleared.
                    string strOrderNumber = tbSerialNumber.Text;
                    if (strOrderNumber == "")
                        return;

                    string strSecurityCode = "0_0_0_P16";
                    // For order "123" this builds "&requestparam=cwbtrack_submit&cwb=123"; the
                    // order text is appended unencoded.
                    strParamRequest = strSignatureRequest + "cwbtrack_submit" + strOrderNumberRequest + strOrderNumber;                   
                    strHttpResponse = Win32Api.HttpSubmitRequest(strSecurityCode, strAuthToken, strParamRequest, 10000, true);
                    // An empty reply returns before anything is cleared, so the previous result
                    // and the typed number stay on screen.
                    if (strHttpResponse.Length == 0)
                        return;
                    else
                    {
                        try
                        {
                            xmldoc = new XmlDocument();
                            xmldoc.LoadXml(strHttpResponse);
                            // When several statuscode elements exist, the last one wins.
                            xnList = xmldoc.GetElementsByTagName("statuscode");
                            foreach (XmlNode node in xnList)
                            {
                                strStatusCode = node.InnerText;
                            }

                            // Clears the previous result first, so a reply with missing tags
                            // leaves those fields blank instead of showing stale values.
                            tbOrderFlow.Text = "";
                            lbOrderNumber.Text = "";
                            lbTrackDateTime.Text = "";
                            lbTrackEvent.Text = "";
                            lbTrackBranchName.Text = "";
                            // Only the exact string "000000" counts as success; any other code,
                            // including an empty one, takes the error path.
                            if (strStatusCode == "000000")
                                HandleSubmitSuccess(ref strErrorInfo, ref strPrintInfo, ref strShouldShock, ref strWavPath, ref strCWB, ref strCWBTrackDateTime, ref strCWBTrackEvent, ref strCWBTrackBranchName, xmldoc, ref xnList);
                            else
                                HandleSubmitError(strStatusCode, ref strErrorInfo, ref strPrintInfo, ref strShouldShock, ref strWavPath, xmldoc, ref xnList);
                            // Runs only if the handler returns without throwing. On an exception
                            // the number stays in the box for another try.
                            tbSerialNumber.Text = "";
                        }
                        catch (Exception ex)
                        {
                            // Only an exception whose message equals that exact text is ignored;
                            // any other shows its message and stack trace in a modal dialog.
                            if (ex.Message.ToString() != "ThreadAbortException")
                            {
                                MessageErrorInfoForm m = new MessageErrorInfoForm(ex.Message.ToString(), ex.Message + "\r\n" + ex.StackTrace + "\r\n", "确定", "");
                                m.Location = new Point(20, 89);
                                m.ShowDialog();
                            }
                        }
                    }
                    break;
                // Aborts both workers before Close; the thread of a follow-up request that is
                // still running is not touched.
                case Keys.Escape:
                    thTRDQuit.Abort();
                    thTRDWifi.Abort();
                    this.Close();
                    break;
                // Win32Api.bSIP is accessed through the type, so this toggle starts from whatever
                // state other code left it in, such as true after pBWiFi_Click.
                case Keys.F11:
                case Keys.F12:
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
                default:
                    break;                           
            }
        }
        #endregion

        #region Http Submit Request Thread
        /// <summary>
        /// Runs off the UI thread to submit a popup's OK or Cancel URL, passed in as strUrl, and
        /// shows the reply. The reply is always handled as a success, whatever its
        /// status code.
        /// </summary>
        private void HttpSubmitRequestThread(string strUrl)
        {
            XmlDocument xmldoc = null;
            XmlNodeList xnList = null;
            string strErrorInfo = "";
            string strPrintInfo = "";
            string strWavPath = "";
            string strShouldShock = "";
            string strCWB = "";
            string strCWBTrackDateTime = "";
            string strCWBTrackEvent = "";
            string strCWBTrackBranchName = "";
            // These locals shadow the fields of the same name, so a follow-up reply changes
            // neither the stored status code nor the stored response.
            string strStatusCode = "";
            // Called on a worker thread, so the form stays usable while the request runs. An empty
            // reply ends the thread without any visible change.
            string strHttpResponse = Win32Api.HttpSubmitRequestURL(strUrl, strAuthToken, 10000);
            if (strHttpResponse.Length == 0)
                return;
            else
            {
                try
                {
                    xmldoc = new XmlDocument();
                    xmldoc.LoadXml(strHttpResponse);
                    xnList = xmldoc.GetElementsByTagName("statuscode");
                    foreach (XmlNode node in xnList)
                    {
                        strStatusCode = node.InnerText;
                    }
                    // Both calls below marshal onto the UI thread, so HandleSubmitSuccess sets
                    // labels and shows dialogs from the UI thread.
                    safeSetOrderFlowText("");
                    // Invoke blocks this thread until HandleSubmitSuccess has finished on the UI
                    // thread, and an exception it throws is raised here and reaches the catch
                    // below.
                    this.Invoke(new _SafeQuitCall(delegate()
                    {
                        HandleSubmitSuccess(ref strErrorInfo, ref strPrintInfo, ref strShouldShock, ref strWavPath, ref strCWB, ref strCWBTrackDateTime, ref strCWBTrackEvent, ref strCWBTrackBranchName, xmldoc, ref xnList);
                    }));
                }
                catch (Exception ex)
                {
                    if (ex.Message.ToString() != "ThreadAbortException")
                    {
                        MessageErrorInfoForm m = new MessageErrorInfoForm(ex.Message.ToString(), ex.Message + "\r\n" + ex.StackTrace + "\r\n", "确定", "");
                        m.Location = new Point(20, 89);
                        m.ShowDialog();
                    }
                }
            }  
        }
        #endregion

        #region HandleSubmitSuccess
        /// <summary>
        /// Shared by the Enter path (on the UI thread) and follow-up replies (marshalled through
        /// Invoke). For each tag, every matching element is visited and the last one wins. It fills
        /// the order and track labels, the order-flow text, then printing, vibration, sound and an
        /// optional popup, in that order.
        /// </summary>
        private void HandleSubmitSuccess(ref string strErrorInfo, ref string strPrintInfo, ref string strShouldShock, ref string strWavPath, ref string strCWB, ref string strCWBTrackDateTime, ref string strCWBTrackEvent, ref string strCWBTrackBranchName, XmlDocument xmldoc, ref XmlNodeList xnList)
        {                        
            string strOKURL = "";
            string strOKText = "";
            string strCancelURL = "";
            string strCancelText = "";
            // Reset to black on each success.
            lbOrderNumber.ForeColor = Color.Black;
            xnList = xmldoc.GetElementsByTagName("cwb");
            foreach (XmlNode node in xnList)
            {
                strCWB = node.InnerText;
                // A fixed suffix is appended to the order number.
                lbOrderNumber.Text = strCWB + "（成功扫描）";
            }

            xnList = xmldoc.GetElementsByTagName("trackdatetime");
            foreach (XmlNode node in xnList)
            {
                strCWBTrackDateTime = node.InnerText;
                lbTrackDateTime.Text = strCWBTrackDateTime;
            }

            xnList = xmldoc.GetElementsByTagName("trackevent");
            foreach (XmlNode node in xnList)
            {
                strCWBTrackEvent = node.InnerText;
                lbTrackEvent.Text = strCWBTrackEvent;
            }

            xnList = xmldoc.GetElementsByTagName("branchname");
            foreach (XmlNode node in xnList)
            {
                strCWBTrackBranchName = node.InnerText;
                lbTrackBranchName.Text = strCWBTrackBranchName;
            }

            xnList = xmldoc.GetElementsByTagName("errorinfo");
            foreach (XmlNode node in xnList)
            {
                strErrorInfo = node.InnerText;
            }
            xnList = xmldoc.GetElementsByTagName("orderFlow");
            string strOrderFlow = "";
            foreach (XmlNode node in xnList)
            {
                // Each orderFlow element is wrapped in its own dashed lines. For errorinfo "E" and
                // flows "A" and "B" the result starts
                // "E\r\n\r\n-----…\r\nA\r\n-----…\r\n\r\n-----…\r\nB", with no blank gap dropped.
                strOrderFlow = strOrderFlow + "\r\n----------------------\r\n" + node.InnerText + "\r\n----------------------\r\n";
            }
            strOrderFlow = strErrorInfo + "\r\n" + strOrderFlow;
            // Turns bare LF into CRLF so the multiline TextBox breaks lines; CRLF stays as it is
            // (CR CR LF loses lines in Mono's TextBox).
            strOrderFlow = strOrderFlow.Replace("\r\n", "\n").Replace("\n", "\r\n");
            // The Enter path cleared tbOrderFlow before calling, so this text replaces it.
            safeSetOrderFlowText(strOrderFlow);

            // Each non-empty printinfo is printed separately, so two elements give two print jobs
            // when bPrint is true.
            xnList = xmldoc.GetElementsByTagName("printinfo");
            foreach (XmlNode node in xnList)
            {
                strPrintInfo = node.InnerText;
                if (strPrintInfo != "")
                {
                    if (bPrint)
                        Win32Api.PrintInfomation(strPrintInfo, "");
                }
            }

            // Only the exact, case-sensitive text "true" vibrates. VibrateDevice runs on its own
            // background thread, so this handler goes on at once; two "true" elements start two
            // threads.
            xnList = xmldoc.GetElementsByTagName("shouldShock");
            foreach (XmlNode node in xnList)
            {
                strShouldShock = node.InnerText;
                if (strShouldShock == "true")
                {
                    Thread th = new Thread(Win32Api.VibrateDevice);
                    th.IsBackground = true;
                    th.Start();
                }
            }

            xnList = xmldoc.GetElementsByTagName("wavPath");
            foreach (XmlNode node in xnList)
            {
                strWavPath = node.InnerText;
                if (bPlaySound)
                {
                    string strLocalFile = "";
                    // The sound plays only if it downloaded to \ResidentFlash\CALMEVIA30\. A failed
                    // download or failed playback is silently skipped.
                    if (Win32Api.DownloadWavFile(strWavPath, "\\ResidentFlash\\CALMEVIA30\\", strAuthToken, ref strLocalFile, false))
                    {
                        try
                        {
                            // SoundPlayer.Play returns at once and plays in the background, so
                            // sound from a later element can cut off an earlier one.
                            SoundPlayer player = new SoundPlayer("\\ResidentFlash\\CALMEVIA30\\" + strLocalFile); 
				            player.Play();
                        }
                        catch (Exception ex)
                        {
                        }
                    }
                }
            }

            // popupConfig only switches the popup on. The tags below are searched across the whole
            // document, not just inside popupConfig, and the last match of each is used.
            xnList = xmldoc.GetElementsByTagName("popupConfig");
            if (xnList.Count != 0)
            {
                xnList = xmldoc.GetElementsByTagName("cancelText");
                foreach (XmlNode node in xnList)
                {
                    strCancelText = node.InnerText;
                }

                xnList = xmldoc.GetElementsByTagName("cancelUrl");
                foreach (XmlNode node in xnList)
                {
                    strCancelURL = node.InnerText;
                }

                xnList = xmldoc.GetElementsByTagName("okText");
                foreach (XmlNode node in xnList)
                {
                    strOKText = node.InnerText;
                }

                xnList = xmldoc.GetElementsByTagName("okUrl");
                foreach (XmlNode node in xnList)
                {
                    strOKURL = node.InnerText;
                }

                xnList = xmldoc.GetElementsByTagName("text");
                string strText = "";
                foreach (XmlNode node in xnList)
                {
                    strText = node.InnerText;
                }
                // Shown modally on the UI thread, so the form waits here until the user answers.
                MessageErrorInfoForm m = new MessageErrorInfoForm(strText, "", strOKText, strCancelText);
                m.Location = new Point(20, 89);
                m.ShowDialog();
                // OK posts okUrl and any other answer posts cancelUrl; an empty URL posts nothing.
                if (m.bOK)
                {
                    if (strOKURL != "")
                    {
                        Thread thHttpSubmitURL = null;
                        // The lambda captures the URL string. Because the follow-up reply is
                        // handled by HandleSubmitSuccess, it can open another popup and chain
                        // further requests.
                        thHttpSubmitURL = new Thread(() => HttpSubmitRequestThread(strOKURL));
                        thHttpSubmitURL.IsBackground = true;
                        thHttpSubmitURL.Start();
                    }
                }
                else
                {
                    if (strCancelURL != "")
                    {
                        Thread thHttpSubmitURL = null;
                        thHttpSubmitURL = new Thread(() => HttpSubmitRequestThread(strCancelURL));
                        thHttpSubmitURL.IsBackground = true;
                        thHttpSubmitURL.Start();
                    }
                }
            }
        }
        #endregion

        #region HandleSubmitError
        /// <summary>
        /// Used when statuscode is not "000000". It matches HandleSubmitSuccess except that
        /// errorinfo becomes the whole order-flow text, and the order number, track labels and
        /// orderFlow elements are not read.
        /// </summary>
        private void HandleSubmitError(string strStatusCode, ref string strErrorInfo, ref string strPrintInfo, ref string strShouldShock, ref string strWavPath, XmlDocument xmldoc, ref XmlNodeList xnList)
        {
            //errorInfo Displayed in OrderFlow TextBox
            string strOKURL = "";
            string strOKText = "";
            string strCancelURL = "";
            string strCancelText = "";
            xnList = xmldoc.GetElementsByTagName("errorinfo");
            foreach (XmlNode node in xnList)
            {
                strErrorInfo = node.InnerText;
                // Each errorinfo element replaces the text, so only the last one stays visible.
                safeSetOrderFlowText(strErrorInfo);
            }

            xnList = xmldoc.GetElementsByTagName("printinfo");
            foreach (XmlNode node in xnList)
            {
                strPrintInfo = node.InnerText;
                if (strPrintInfo != "")
                {
                    if (bPrint)
                        Win32Api.PrintInfomation(strPrintInfo, "");
                }
            }

            xnList = xmldoc.GetElementsByTagName("shouldShock");
            foreach (XmlNode node in xnList)
            {
                strShouldShock = node.InnerText;
                if (strShouldShock == "true")
                {
                    Thread th = new Thread(Win32Api.VibrateDevice);
                    th.IsBackground = true;
                    th.Start();
                }
            }

            xnList = xmldoc.GetElementsByTagName("wavPath");
            foreach (XmlNode node in xnList)
            {
                strWavPath = node.InnerText;
                if (bPlaySound)
                {
                    string strLocalFile = "";
                    if (Win32Api.DownloadWavFile(strWavPath, "\\ResidentFlash\\CALMEVIA30\\", strAuthToken, ref strLocalFile, false))
                    {
                        try
                        {
                            SoundPlayer player = new SoundPlayer("\\ResidentFlash\\CALMEVIA30\\" + strLocalFile);
                            player.Play();
                        }
                        catch (Exception ex)
                        {
                        }
                    }
                }
            }

            xnList = xmldoc.GetElementsByTagName("popupConfig");
            if (xnList.Count != 0)
            {
                xnList = xmldoc.GetElementsByTagName("cancelText");
                foreach (XmlNode node in xnList)
                {
                    strCancelText = node.InnerText;
                }

                xnList = xmldoc.GetElementsByTagName("cancelUrl");
                foreach (XmlNode node in xnList)
                {
                    strCancelURL = node.InnerText;
                }

                xnList = xmldoc.GetElementsByTagName("okText");
                foreach (XmlNode node in xnList)
                {
                    strOKText = node.InnerText;
                }

                xnList = xmldoc.GetElementsByTagName("okUrl");
                foreach (XmlNode node in xnList)
                {
                    strOKURL = node.InnerText;
                }

                xnList = xmldoc.GetElementsByTagName("text");
                string strText = "";
                foreach (XmlNode node in xnList)
                {
                    strText = node.InnerText;
                }
                MessageErrorInfoForm m = new MessageErrorInfoForm(strText, "", strOKText, strCancelText);
                m.Location = new Point(20, 89);
                m.ShowDialog();
                if (m.bOK)
                {
                    if (strOKURL != "")
                    {
                        Thread thHttpSubmitURL = null;
                        thHttpSubmitURL = new Thread(() => HttpSubmitRequestThread(strOKURL));
                        thHttpSubmitURL.IsBackground = true;
                        thHttpSubmitURL.Start();
                    }

                }
                else
                {
                    if (strCancelURL != "")
                    {
                        Thread thHttpSubmitURL = null;
                        thHttpSubmitURL = new Thread(() => HttpSubmitRequestThread(strCancelURL));
                        thHttpSubmitURL.IsBackground = true;
                        thHttpSubmitURL.Start();
                    }
                }
            }
        }
        #endregion

        #region PictureBox BT Click
        /// <summary>
        /// The Bluetooth configuration dialog runs modally first. Afterwards the icon shows on if
        /// the dialog reports a connection or if the printer opens now; otherwise it shows closed.
        /// </summary>
        private void pBBT_Click(object sender, EventArgs e)
        {
            BTPrinterCfgForm btCfgForm = new BTPrinterCfgForm();
            btCfgForm.ShowDialog();
            try
            {
                if (btCfgForm.bConnected)
                    pBBT.Image = Properties.Resources.calmevia_button_bt;
                else
                {
                    // If the open call throws, the catch leaves the icon as it was before the
                    // click.
                    if (JQSDK_JPL.jq_printer_open(8, 115200))
                        pBBT.Image = Properties.Resources.calmevia_button_bt;
                    else
                        pBBT.Image = Properties.Resources.calmevia_button_bt_closed;
                }
            }
            catch (Exception ex)
            {
            }
        }
        #endregion

        #region PictureBox WiFi Click
        /// <summary>
        /// Opens the soft input panel and records that in Win32Api.bSIP so F11 and F12 toggle from
        /// the right state.
        /// </summary>
        private void pBWiFi_Click(object sender, EventArgs e)
        {
            Win32Api.SipShowIM(Win32Api.SIPF_ON);
            Win32Api.bSIP = true;
            // Posts a fixed message to all top-level windows through HWND_BROADCAST. PostMessage
            // does not wait for any window to handle it.
            Win32Api.PostMessage((IntPtr)Win32Api.HWND_BROADCAST, 0x8064, 1, (IntPtr)515);
        }
        #endregion
        private delegate void _SafeSetInputModePictureCall(Bitmap bmpFile);
        /// <summary>
        /// Called every second from WifiRSSIThread and uses the same Invoke pattern as
        /// safeSetWifiPicture.
        /// </summary>
        private void safeSetInputModePicture(Bitmap bmpFile)
        {
            if (pBInputMode.InvokeRequired)
            {
                _SafeSetInputModePictureCall safeCall = new _SafeSetInputModePictureCall(delegate(Bitmap bmpfile)
                {
                    pBInputMode.Image = bmpfile;
                });
                pBInputMode.Invoke(safeCall, new object[] { bmpFile });
            }
            else
                pBInputMode.Image = bmpFile;
        }

        private delegate void _SafeClickButtonCall();
        /// <summary>
        /// Runs pBCaps_Click with null arguments on the UI thread; that handler ignores both
        /// arguments.
        /// </summary>
        private void safeClickButton()
        {
            if (this.InvokeRequired)
            {
                _SafeClickButtonCall safeCall = new _SafeClickButtonCall(delegate()
                {
                    pBCaps_Click(null, null);
                });
                this.Invoke(safeCall);
            }
            else
                pBCaps_Click(null, null);
        }

        /// <summary>
        /// The same refresh runs on a user click and on the per-second call from safeClickButton.
        /// </summary>
        private void pBCaps_Click(object sender, EventArgs e)
        {
            if (Win32Api.CapsLock)
                bCP = true;
            else
                bCP = false;
        }

        /// <summary>
        /// Only SEUIC devices react. If a SetNumberIM or SetCurrentIMByIndex call throws, bIM keeps
        /// its old value, so the next click tries the same switch again.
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
                catch (Exception ex)
                {
                }
            }
        }

        private delegate void _SafeSetOrderFlowTextCall(string strText);
        /// <summary>
        /// Used for every write to tbOrderFlow that can come from a worker thread; from the UI
        /// thread it sets the text directly.
        /// </summary>
        private void safeSetOrderFlowText(string strText)
        {
            if (tbOrderFlow.InvokeRequired)
            {
                _SafeSetOrderFlowTextCall safeCall = new _SafeSetOrderFlowTextCall(delegate(string strtext)
                {
                    tbOrderFlow.Text = strtext;
                });
                tbOrderFlow.Invoke(safeCall, new object[] { strText });
            }
            else
                tbOrderFlow.Text = strText;
        }

        /// <summary>
        /// Sends focus straight back to tbSerialNumber, so tapping the order-flow box does not pull
        /// typed or scanned input away from it.
        /// </summary>
        private void tbOrderFlow_GotFocus(object sender, EventArgs e)
        {
            tbSerialNumber.Focus();
        }
    }
}
