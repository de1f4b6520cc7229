/*
 * Drives a handheld-scanner screen that submits returned waybills to a supplier one scan at a
 * time, either straight to the server or into a local async queue. Load sets status icons for the
 * device type, reads the sound and print options from the registry and starts two background
 * threads. One thread refreshes the clock, Wi-Fi and input-mode icons every second; the other
 * waits for a shared quit event and closes the form. A Return key press builds a request from the
 * serial box and the chosen customer, then either sends it or queues it. A sent request's XML
 * reply goes to HandleSubmitSuccess, which can print, vibrate, play a sound or raise a popup whose
 * OK choice sends a follow-up request on another thread, so label updates go through the safe*
 * helpers that marshal onto the UI thread.
 */
using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.Win32;
using System.Threading;
using System.Xml;
using System.Media;
using JQSDK_ZH;

namespace CALMEVIA
{
    public partial class BackToCustomerExportSubmit : Form
    {
        /// <summary>
        /// Last request parameter string built for the server; GetCustomerList and each Return-key
        /// submission overwrite it.
        /// </summary>
        string strParam;
        /// <summary>
        /// Session values from the constructor. strAuthToken goes with every request, and the user,
        /// real name and branch are passed on to the offline-load form.
        /// </summary>
        string strUserName;
        string strAuthToken;
        string strRealName;
        string strBranchName;

        string strStatusCode;
        string strErrorInfo;
        /// <summary>
        /// Customer ids in the order their names were added to cbCustomer. Combo item k (k &gt;= 1)
        /// maps to pstrCustomerID[k - 1], because item 0 is the fixed entry added in the designer.
        /// </summary>
        string[] pstrCustomerID;
        /// <summary>
        /// Set only after GetCustomerList succeeds, so the list is fetched once per form. It stays
        /// false after a failed fetch, so the next focus or arrow tap tries again.
        /// </summary>
        bool bCustomerListReady;

        /// <summary>
        /// Options read from the registry in Load; they gate sound playback and printing in
        /// HandleSubmitSuccess.
        /// </summary>
        bool bPlaySound = false;
        bool bPrint = false;

        /// <summary>
        /// Runs WifiRSSIThread; both Escape and safeQuit abort it.
        /// </summary>
        private System.Threading.Thread thTRDWifi;
        /// <summary>
        /// Runs QuitThread; Escape aborts it together with the Wi-Fi thread before the form closes.
        /// </summary>
        private System.Threading.Thread thTRDQuit;

        /// <summary>
        /// bIM alternates the SEUIC input method between number mode and index 2 on each input-mode
        /// tap. bCP mirrors Win32Api.CapsLock and picks the upper- or lower-case icon for SEUIC
        /// mode 3.
        /// </summary>
        bool bIM = false;
        bool bCP = false;

        /// <summary>
        /// Query fragments: strR prefixes the request name and strN the waybill. Example: serial
        /// ABC with no customer gives
        /// &amp;requestparam=backtocustomerexport_submit&amp;cwb=ABC&amp;customerid=.
        /// </summary>
        private string strR = "&requestparam=";
        private string strN = "&cwb=";
        /// <summary>
        /// Raw reply of the latest UI-thread request; an empty string means the request got no
        /// answer.
        /// </summary>
        private string strHttpResponse = "";
        private int iSuccess = 0;
        /// <summary>
        /// True while the screen is in sync mode, where each scan is sent at once; false sends
        /// every scan to the async queue. Starts true, matching the icons set in Load.
        /// </summary>
        private bool bSync = true;

        /// <summary>
        /// Delegate types used to marshal UI work from background threads through Control.Invoke.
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
        /// Stores the session values and shows company, branch and real name in the footer label.
        /// No network work happens until a key press or until the customer list is opened.
        /// </summary>
        public BackToCustomerExportSubmit(string strUName, string strAToken, string strRName, string strBName)
        {
            InitializeComponent();
            strUserName = strUName;
            strAuthToken = strAToken;
            strRealName = strRName;
            strBranchName = strBName;

            lbNameAndBranch.Text = Win32Api.strCompanyInfo + " " + strBName + " " + strRName;

            // Puts the cursor in the serial box so the first scan lands there.
            tBSerialNumber.Focus();
        }

        private void BackToCustomerExportSubmit_Load(object sender, EventArgs e)
        {
            pBBackToCustomerExport.Image = CALMEVIA.Properties.Resources.calmevia_bg_back_to_customer_export_submit;

            // Starts in sync mode: async icon disabled and sync enabled. Only the offline-load
            // button shows, because the async-data button is hidden in the designer at the same
            // position.
            pBAsync.Image = CALMEVIA.Properties.Resources.calmevia_button_async_disable;
            pBSync.Image = CALMEVIA.Properties.Resources.calmevia_button_sync_enable;
            pBCheckAsyncUD.Image = CALMEVIA.Properties.Resources.calmevia_check_async_upload_data;
            pBLoadOfflineData.Image = CALMEVIA.Properties.Resources.calmevia_load_offline_data;

            // Sets the Wi-Fi, Bluetooth and input-mode icons from the device SDK. Any other device
            // type leaves them unset, and an SDK exception falls back to the closed icons.
            switch (Win32Api.strDeviceType)
            {
                case "UROVO":
                    try
                    {
                        if (Urovo.Device.GetWlanPowerStatus() == 1)
                        {
                            pBWiFi.Image = CALMEVIA.Properties.Resources.calmevia_button_wireless;
                        }
                        else
                        {
                            pBWiFi.Image = CALMEVIA.Properties.Resources.calmevia_button_wireless_closed;
                        }
                        // With Bluetooth already powered, tries to open the printer port (8,
                        // 115200); the icon shows connected only if that open succeeds.
                        if (Urovo.Device.GetBthPowerStatus() == 1)
                        {
                            if (!JQSDK_JPL.jq_printer_open(8, 115200))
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
                            // With Bluetooth off, enables the module. Failure shows an error box;
                            // success still shows the closed icon, because no printer has been
                            // opened yet.
                            if (!Urovo.Device.EnableBthModule())
                            {
                                pBBT.Image = CALMEVIA.Properties.Resources.calmevia_button_bt_closed;
                                MessageErrorInfoForm mef = new MessageErrorInfoForm("打开蓝牙模块失败", "", "确定", "");
                                mef.Location = new Point(20, 89);
                                mef.ShowDialog();
                            }
                            else
                            {
                                pBBT.Image = CALMEVIA.Properties.Resources.calmevia_button_bt_closed;
                            }
                        }
                    }
                    catch (Exception eee)
                    {
                        pBWiFi.Image = CALMEVIA.Properties.Resources.calmevia_button_wireless_closed;
                        pBBT.Image = CALMEVIA.Properties.Resources.calmevia_button_bt_closed;
                    }

                    try
                    {
                        // Keyboard modes 0, 1 and 2 map to the 123, abc and A icons; unknown modes
                        // and SDK errors fall back to 123.
                        int iMode = Urovo.Device.GetKeyboardMode();
                        switch (iMode)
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
                    catch (Exception eee)
                    {
                        pBInputMode.Image = CALMEVIA.Properties.Resources.calmevia_button_input_123;
                    }
                    break;
                case "SEUIC":
                    try
                    {
                        if (SEUIC.D300CS.D300SysUI.GetWifiStatus())
                        {
                            pBWiFi.Image = CALMEVIA.Properties.Resources.calmevia_button_wireless;
                        }
                        else
                        {
                            pBWiFi.Image = CALMEVIA.Properties.Resources.calmevia_button_wireless_closed;
                        }

                        // Same Bluetooth logic as the UROVO branch, using the SEUIC status and
                        // enable calls.
                        if (SEUIC.D300CS.D300SysUI.BTGetStatus() == 1)
                        {
                            if (!JQSDK_JPL.jq_printer_open(8, 115200))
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
                            if (!SEUIC.D300CS.D300SysUI.BTEnable())
                            {
                                pBBT.Image = CALMEVIA.Properties.Resources.calmevia_button_bt_closed;
                                MessageErrorInfoForm mef = new MessageErrorInfoForm("打开蓝牙模块失败", "", "确定", "");
                                mef.Location = new Point(20, 89);
                                mef.ShowDialog();
                            }
                            else
                            {
                                pBBT.Image = CALMEVIA.Properties.Resources.calmevia_button_bt_closed;
                            }
                        }
                    }
                    catch (Exception eee)
                    {
                        pBWiFi.Image = CALMEVIA.Properties.Resources.calmevia_button_wireless_closed;
                        pBBT.Image = CALMEVIA.Properties.Resources.calmevia_button_bt_closed;
                    }
                    break;
                default:
                    break;
            }

            // Only the arrow image is set here; the list itself loads on first focus or arrow tap.
            pbCustomerDown.Image = CALMEVIA.Properties.Resources.calmevia_import_down;
            // Selects the fixed first entry, meaning no customer; the Return handler maps index 0
            // to an empty customer id.
            cbCustomer.SelectedIndex = 0;

            // Each option is on only when its value is the integer 1; any other integer leaves it
            // off.
            RegistryKey rk = Registry.LocalMachine.OpenSubKey("Software\\CALMEVIA30", true);
            if ((int)rk.GetValue("SelectPlaySound") == 1)
            {
                bPlaySound = true;
            }
            if ((int)rk.GetValue("SelectPrint") == 1)
            {
                bPrint = true;
            }

            // Both are background threads, so they do not keep the process alive after the UI
            // exits. Both exist only after Load, which the Escape handler and safeQuit rely on
            // when they abort them.
            thTRDWifi = new Thread(WifiRSSIThread);
            thTRDWifi.IsBackground = true;
            thTRDWifi.Start();

            thTRDQuit = new Thread(QuitThread);
            thTRDQuit.IsBackground = true;
            thTRDQuit.Start();
        }

        private void QuitThread()
        {
            // Blocks until another part of the program signals the shared quit event, then closes
            // this form.
            Win32Api.mQuitEvent.WaitOne();
            safeQuit();
        }

        private void safeQuit()
        {
            // Stops the refresh loop first, so it stops calling Invoke on controls of the closing
            // form.
            thTRDWifi.Abort();
            // This runs on the quit thread, so Close is marshalled through Invoke, which blocks
            // until the UI thread has run it.
            if (this.InvokeRequired)
            {
                _SafeQuitCall d = new _SafeQuitCall(() =>
                {
                    this.Close();
                });
                Invoke(d);
            }
            else
            {
                this.Close();
            }
        }

        /// <summary>
        /// Refresh loop: once a second it writes the clock text, then polls the device SDK for
        /// Wi-Fi and input-mode state. Every UI change goes through a safe* helper, because this
        /// runs on a background thread. It runs until aborted.
        /// </summary>
        private void WifiRSSIThread()
        {
            while (true)
            {
                Thread.Sleep(1000);

                int iTmp;

                DateTime n = DateTime.Now;
                // The "t" format gives the current culture's short time pattern, so the label
                // shows hours and minutes.
                string strTime = n.ToString("t");
                safeSetTimeText(strTime);

                switch (Win32Api.strDeviceType)
                {
                    case "SEUIC":
                        try
                        {
                            // With Wi-Fi off the icon is left unchanged. With Wi-Fi on but no
                            // network, it shows disconnected.
                            if (SEUIC.D300CS.D300SysUI.GetWifiStatus())
                            {
                                if (SEUIC.D300CS.D300SysUI.CheckNetworkStatus())
                                {
                                    // Strength levels 1 and 2 show bad, 3 shows middle, and 4 or
                                    // any other value shows good. Example: 3 gives middle, while 0
                                    // or 5 gives good.
                                    iTmp = SEUIC.D300CS.D300SysUI.GetWifiStrength();
                                    if (iTmp == 1)
                                    {
                                        safeSetWifiPicture(CALMEVIA.Properties.Resources.calmevia_button_wireless_rssi_bad);
                                    }
                                    else if (iTmp == 2)
                                    {
                                        safeSetWifiPicture(CALMEVIA.Properties.Resources.calmevia_button_wireless_rssi_bad);
                                    }
                                    else if (iTmp == 3)
                                    {
                                        safeSetWifiPicture(CALMEVIA.Properties.Resources.calmevia_button_wireless_rssi_middle);
                                    }
                                    else if (iTmp == 4)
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
                        catch (Exception eee)
                        {

                        }

                        // Refreshes bCP from the caps-lock state on the UI thread, so the mode-3
                        // case below picks the right icon.
                        safeClickButton();

                        try
                        {
                            // SEUIC modes: 1 is 123, 2 is A, 3 is A or abc depending on bCP, 4 is
                            // handwriting; other values and errors show 123.
                            int iMode = SEUIC.D300CS.D300SysUI.GetCurrentIM();
                            switch (iMode)
                            {
                                case 1:
                                    safeSetInputModePicture(CALMEVIA.Properties.Resources.calmevia_button_input_123);
                                    break;
                                case 2:
                                    safeSetInputModePicture(CALMEVIA.Properties.Resources.calmevia_button_input_A);
                                    break;
                                case 3:
                                    if (bCP)
                                    {
                                        safeSetInputModePicture(CALMEVIA.Properties.Resources.calmevia_button_input_A);
                                    }
                                    else
                                    {
                                        safeSetInputModePicture(CALMEVIA.Properties.Resources.calmevia_button_input_abc);
                                    }
                                    break;
                                case 4:
                                    safeSetInputModePicture(CALMEVIA.Properties.Resources.calmevia_button_input_handwrite);
                                    break;
                                default:
                                    safeSetInputModePicture(CALMEVIA.Properties.Resources.calmevia_button_input_123);
                                    break;
                            }
                        }
                        catch (Exception eee)
                        {
                            safeSetInputModePicture(CALMEVIA.Properties.Resources.calmevia_button_input_123);
                        }

                        break;
                    case "UROVO":
                        try
                        {
                            if (Urovo.Device.GetWlanPowerStatus() == 1)
                            {
                                // A reading of 0 counts as disconnected. Above -55 is good, -55 to
                                // -75 inclusive is middle, and below -75 is bad. Example: -60
                                // gives middle and -80 gives bad.
                                iTmp = Urovo.Device.GetWlanSignalStrength();
                                if (iTmp == 0)
                                {
                                    safeSetWifiPicture(CALMEVIA.Properties.Resources.calmevia_button_wireless_disconnected);
                                }
                                else if (iTmp > (-55))
                                {
                                    safeSetWifiPicture(CALMEVIA.Properties.Resources.calmevia_button_wireless_rssi_good);
                                }
                                else if (iTmp <= (-55) && iTmp >= (-75))
                                {
                                    safeSetWifiPicture(CALMEVIA.Properties.Resources.calmevia_button_wireless_rssi_middle);
                                }
                                else
                                {
                                    safeSetWifiPicture(CALMEVIA.Properties.Resources.calmevia_button_wireless_rssi_bad);
                                }
                            }
                        }
                        catch (Exception eee)
                        {

                        }
                        try
                        {
                            int iMode = Urovo.Device.GetKeyboardMode();
                            switch (iMode)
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
                        catch (Exception eee)
                        {
                            safeSetInputModePicture(CALMEVIA.Properties.Resources.calmevia_button_input_123);
                        }
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Sets the Wi-Fi icon, going through Invoke when called off the UI thread. The other safe*
        /// setters follow the same pattern for their own control.
        /// </summary>
        private void safeSetWifiPicture(Bitmap bmpFile)
        {
            if (pBWiFi.InvokeRequired)
            {
                _SafeSetWifiPictureCall d = new _SafeSetWifiPictureCall((bmpfile) =>
                {
                    pBWiFi.Image = bmpfile;
                });
                pBWiFi.Invoke(d, new object[] { bmpFile });
            }
            else
            {
                pBWiFi.Image = bmpFile;
            }
        }

        /// <summary>
        /// Called each second by the refresh loop, so it normally takes the Invoke branch.
        /// </summary>
        private void safeSetTimeText(string strText)
        {
            if (lbTime.InvokeRequired)
            {
                _SafeSetTimeTextCall d = new _SafeSetTimeTextCall((strtext) =>
                {
                    lbTime.Text = strtext;
                });
                lbTime.Invoke(d, new object[] { strText });
            }
            else
            {
                lbTime.Text = strText;
            }
        }

        /// <summary>
        /// Opens the Bluetooth printer setup dialog modally. Afterwards the icon shows connected if
        /// the dialog reports a connection; otherwise it retries opening printer port 8 at 115200
        /// and shows that result. An exception leaves the icon as it was.
        /// </summary>
        private void pBBT_Click(object sender, EventArgs e)
        {
            BTPrinterCfgForm BTPCF = new BTPrinterCfgForm();
            BTPCF.ShowDialog();
            try
            {
                if (BTPCF.bConnected)
                {
                    pBBT.Image = CALMEVIA.Properties.Resources.calmevia_button_bt;
                }
                else
                {
                    if (!JQSDK_JPL.jq_printer_open(8, 115200))
                    {
                        pBBT.Image = CALMEVIA.Properties.Resources.calmevia_button_bt_closed;
                    }
                    else
                    {
                        pBBT.Image = CALMEVIA.Properties.Resources.calmevia_button_bt;
                    }
                }
            }
            catch (Exception eee)
            {

            }
        }

        /// <summary>
        /// Shows the soft input panel and records it in Win32Api.bSIP, so F11/F12 toggles from the
        /// right state. It then posts a message to all top-level windows without waiting for it to
        /// be handled.
        /// </summary>
        private void pBWiFi_Click(object sender, EventArgs e)
        {
            Win32Api.SipShowIM(Win32Api.SIPF_ON);
            Win32Api.bSIP = true;

            Win32Api.PostMessage((IntPtr)Win32Api.HWND_BROADCAST, 0x8064, 1, new IntPtr(0x0203));
        }

        /// <summary>
        /// Loads the customer list on first use, then forces the combo box open through
        /// CB_SHOWDROPDOWN. The list opens even when loading failed, showing only the entries
        /// already present.
        /// </summary>
        private void pbCustomerDown_Click(object sender, EventArgs e)
        {
            if (!bCustomerListReady)
            {
                if (GetCustomerList())
                {
                    bCustomerListReady = true;
                }
            }

            Win32Api.SendMessage(cbCustomer.Handle, Win32Api.CB_SHOWDROPDOWN, 1, 0);
        }

        /// <summary>
        /// Loading on focus means the list is usually filled before the drop-down opens.
        /// </summary>
        private void cbCustomer_GotFocus(object sender, EventArgs e)
        {
            if (!bCustomerListReady)
            {
                if (GetCustomerList())
                {
                    bCustomerListReady = true;
                }
            }
        }

        /// <summary>
        /// Returns focus to the serial box after a customer is picked, so the next scan goes into
        /// it.
        /// </summary>
        private void cbCustomer_SelectedIndexChanged(object sender, EventArgs e)
        {
            tBSerialNumber.Focus();
        }

        /// <summary>
        /// Fetches customers from the server with a 20-second timeout and appends them to
        /// cbCustomer. Returns false on an empty reply or any parse error, which leaves
        /// bCustomerListReady false for a retry.
        /// </summary>
        private bool GetCustomerList()
        {
            strParam = strR + "selectcustomerlist";

            string strFullServerIP;
            strFullServerIP = "0_0_0_P02";
            strHttpResponse = Win32Api.HttpSubmitRequest(strFullServerIP, strAuthToken, strParam, 20000, true);
            if (strHttpResponse.Length == 0)
            {
                return false;
            }

            try
            {
                XmlDocument xmlDoc01 = new XmlDocument();
                xmlDoc01.XmlResolver = null;
                xmlDoc01.LoadXml(strHttpResponse);
                int iIndex = 0;
                XmlNodeList xnList01 = xmlDoc01.GetElementsByTagName("customer");
                // Sized to all customer elements. Entries without a customerid child are skipped
                // without advancing iIndex, so trailing slots stay null.
                pstrCustomerID = new string[xnList01.Count];
                foreach (XmlNode xn01 in xnList01)
                {
                    // Each customer element is reparsed as its own document, so the tag searches
                    // below see only that customer's children.
                    XmlDocument xmlDoc02 = new XmlDocument();
                    xmlDoc02.LoadXml(xn01.OuterXml);
                    XmlNodeList xnList02 = xmlDoc02.GetElementsByTagName("customerid");
                    // The SelectedIndex - 1 lookups depend on this block: each customer with an id
                    // takes the next id slot and adds its name, or 空 when it has none. If a
                    // customer has several customerid nodes, the last one is kept.
                    if (xnList02.Count != 0)
                    {
                        foreach (XmlNode xn02 in xnList02)
                        {
                            pstrCustomerID[iIndex] = xn02.InnerText;
                        }
                        XmlNodeList xnList03 = xmlDoc02.GetElementsByTagName("customername");
                        if (xnList03.Count == 0)
                        {
                            cbCustomer.Items.Add("空");
                        }
                        else
                        {
                            foreach (XmlNode xn03 in xnList03)
                            {
                                cbCustomer.Items.Add(xn03.InnerText);
                            }
                        }

                        iIndex++;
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
        /// Form-level key handler, reached before the focused control because KeyPreview is on.
        /// Return submits the scan, Escape stops both threads and closes the form, and F11 or F12
        /// toggles the soft input panel.
        /// </summary>
        private void BackToCustomerExportSubmit_KeyDown(object sender, KeyEventArgs e)
        {
            XmlDocument xmlDoc = null;
            XmlNodeList xnList = null;

            string strErrorInfo = "";
            string strPrintInfo = "";
            string strShouldShock = "";
            string strWavPath = "";

            switch (e.KeyCode)
            {
                //扫描枪触发键
                case Keys.Return:
                    string strSerialNumber = tBSerialNumber.Text;
                    // An empty serial field ends here, with no request and nothing cleared.
                    if (strSerialNumber == "")
                    {
                        return;
                    }

                    string strFullServerIP;
                    string strCustomerID = "";
                    // Index 0 is the fixed no-customer entry: empty id and route 0_0_0_P18.
                    // Otherwise the id comes from pstrCustomerID and prefixes the route. Example:
                    // selected item 2 uses pstrCustomerID[1]; for an id X that gives X_0_0_P18.
                    if (cbCustomer.SelectedIndex == 0)
                    {
                        strCustomerID = "";
                        strFullServerIP = "0_0_0_P18";
                    }
                    else
                    {
                        strCustomerID = pstrCustomerID[cbCustomer.SelectedIndex - 1];
                        strFullServerIP = strCustomerID + "_0_0_P18";
                    }

                    string strOpType = "&customerid=";
                    // Example: serial ABC with customer X gives
                    // &requestparam=backtocustomerexport_submit&cwb=ABC&customerid=X.
                    strParam = strR + "backtocustomerexport_submit" + strN + strSerialNumber + strOpType + strCustomerID;

                    // Sync mode sends now with a 10-second timeout. Async mode, in the else
                    // branch, only queues the request under operation type P18.
                    if (bSync)
                    {
                        // In sync mode an empty response triggers a second, 5-second time request.
                        // Only when that also comes back empty is the scan queued and the screen
                        // switched to async. If the time request does answer, an error is shown
                        // and the waybill is kept in the field for a retry.
                        strHttpResponse = Win32Api.HttpSubmitRequest(strFullServerIP, strAuthToken, strParam, 10000, true);
                        if (strHttpResponse.Length == 0)
                        {
                            string http_response_time = Win32Api.HttpSubmitRequestTime(5000, true);
                            if (http_response_time.Length == 0)
                            {
                                MessageErrorInfoForm mef;
                                mef = new MessageErrorInfoForm("网络断开,进入异步模式!", "", "确定", "");
                                mef.Location = new Point(20, 89);
                                mef.ShowDialog();

                                // Switches the screen to async before queueing, so later scans are
                                // queued directly.
                                safeClickAsyncButton();

                                string infoBack = "";
                                // A non-empty return is an error message to show; an empty return
                                // means the request was queued, and the label reports it.
                                infoBack = Win32Api.SaveAsyncOperateTypeAndSerialNumber("P18", strSerialNumber, strFullServerIP, strAuthToken, strParam);
                                if (infoBack != "")
                                {
                                    mef = new MessageErrorInfoForm(infoBack, "", "确定", "");
                                    mef.Location = new Point(20, 89);
                                    mef.ShowDialog();
                                }
                                else
                                {
                                    safeSetOrderNumberText("单号：" + strSerialNumber + "已提交后台异步提交");
                                }
                            }
                            else
                            {
                                MessageErrorInfoForm retryForm = new MessageErrorInfoForm("提交失败,请重试!", "", "确定", "");
                                retryForm.Location = new Point(20, 89);
                                retryForm.ShowDialog();
                                return;
                            }
                            // After the queueing path the field is cleared and the switch exits,
                            // skipping the XML parse of the empty reply.
                            tBSerialNumber.Text = "";
                            break;
                        }

                        try
                        {
                            xmlDoc = new XmlDocument();
                            xmlDoc.XmlResolver = null;
                            xmlDoc.LoadXml(strHttpResponse);
                            // Clears the result label before the reply's errorinfo text, if any,
                            // is written to it.
                            lbOrderNumber.Text = "";
                            HandleSubmitSuccess(ref strErrorInfo, ref strPrintInfo, ref strShouldShock, ref strWavPath, xmlDoc, ref xnList);
                        }
                        catch (Exception ee)
                        {
                            // An error whose message equals that exact text is not shown; any
                            // other parse or handling error is shown with its stack trace.
                            if (ee.Message != "ThreadAbortException")
                            {
                                MessageErrorInfoForm mef1;
                                mef1 = new MessageErrorInfoForm(ee.Message.ToString(), ee.Message + "\r\n" + ee.StackTrace + "\r\n", "确定", "");
                                mef1.Location = new Point(20, 89);
                                mef1.ShowDialog();
                            }
                        }
                    }
                    else
                    {
                        // Async mode never contacts the server here; it hands route, token and
                        // parameters to the queue under P18.
                        string infoBack = "";
                        infoBack = Win32Api.SaveAsyncOperateTypeAndSerialNumber("P18", strSerialNumber, strFullServerIP, strAuthToken, strParam);
                        if (infoBack != "")
                        {
                            MessageErrorInfoForm mef = new MessageErrorInfoForm(infoBack, "", "确定", "");
                            mef.Location = new Point(20, 89);
                            mef.ShowDialog();
                        }
                        else
                        {
                            safeSetOrderNumberText("单号：" + strSerialNumber + "已提交后台异步提交");
                        }
                    }
                    
                    // Cleared after both a sync reply and an async queueing, so the next scan
                    // starts from an empty field.
                    tBSerialNumber.Text = "";
                    break;
                case Keys.Escape:
                    // Both threads are aborted before Close, so neither touches the form
                    // afterwards.
                    thTRDQuit.Abort();
                    thTRDWifi.Abort();
                    this.Close();
                    break;
                case Keys.F11:
                case Keys.F12:
                    // Toggles the soft input panel, tracking its state in the shared Win32Api.bSIP
                    // flag that the Wi-Fi icon tap also sets.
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
        /// Runs on a background thread started by a popup OK choice. It sends the given URL with a
        /// 10-second timeout and feeds the XML reply to HandleSubmitSuccess; an empty reply is
        /// dropped silently.
        /// </summary>
        private void HttpSubmitRequestThread(string strUrl)
        {
            XmlDocument xmlDoc = null;
            XmlNodeList xnList = null;
            string strErrorInfo = "";
            string strPrintInfo = "";
            string strShouldShock = "";
            string strWavPath = "";

            // This local shadows the field, so this thread does not overwrite the UI thread's last
            // response.
            string strHttpResponse = Win32Api.HttpSubmitRequestURL(strUrl, strAuthToken, 10000);
            if (strHttpResponse.Length == 0)
            {
                return;
            }

            try
            {
                xmlDoc = new XmlDocument();
                xmlDoc.XmlResolver = null;
                xmlDoc.LoadXml(strHttpResponse);
                // Uses the safe setter because this runs off the UI thread, while the KeyDown path
                // writes the label directly.
                safeSetOrderNumberText("");
                HandleSubmitSuccess(ref strErrorInfo, ref strPrintInfo, ref strShouldShock, ref strWavPath, xmlDoc, ref xnList);
            }
            catch (Exception ee)
            {
                if (ee.Message != "ThreadAbortException")
                {
                    MessageErrorInfoForm mef = new MessageErrorInfoForm(ee.Message.ToString(), ee.Message + "\r\n" + ee.StackTrace + "\r\n", "确定", "");
                    mef.Location = new Point(20, 89);
                    mef.ShowDialog();
                }
            }
        }

        /// <summary>
        /// Acts on the reply's tags in a fixed order: errorinfo, printinfo, shouldShock, wavPath,
        /// then popupConfig. Tags are searched across the whole document, and each ref value ends
        /// up holding the last matching node's text. An absent tag is simply skipped.
        /// </summary>
        private void HandleSubmitSuccess(ref string strErrorInfo, ref string strPrintInfo, ref string strShouldShock, ref string strWavPath, XmlDocument xmldoc, ref XmlNodeList xnList)
        {
            string cancelText = "";
            string cancelUrl = "";
            string okText = "";
            string okUrl = "";
            string strPopText = "";

            // Each errorinfo node overwrites the label in black, so the last one stays visible.
            xnList = xmldoc.GetElementsByTagName("errorinfo");
            foreach (XmlNode xn in xnList)
            {
                strErrorInfo = xn.InnerText;
                safeSetOrderNumberColor(Color.Black);
                safeSetOrderNumberText(strErrorInfo);
            }
            xnList = xmldoc.GetElementsByTagName("printinfo");
            foreach (XmlNode xn in xnList)
            {
                strPrintInfo = xn.InnerText;
                // Prints only non-empty text, and only when the SelectPrint option was on at load.
                if ((strPrintInfo != "") && (bPrint == true))
                {
                    Win32Api.PrintInfomation(strPrintInfo, "");
                }
            }
            // Only the exact text true starts vibration, on its own background thread so this
            // method is not held up.
            xnList = xmldoc.GetElementsByTagName("shouldShock");
            foreach (XmlNode xn in xnList)
            {
                strShouldShock = xn.InnerText;
                if (strShouldShock == "true")
                {
                    Thread ThrdShock = new Thread(Win32Api.VibrateDevice);
                    ThrdShock.IsBackground = true;
                    ThrdShock.Start();
                }
            }
            xnList = xmldoc.GetElementsByTagName("wavPath");
            string strFileName;
            SoundPlayer MP;
            foreach (XmlNode xn in xnList)
            {
                strWavPath = xn.InnerText;
                if (bPlaySound == true)
                {
                    strFileName = "";
                    // Downloads the named file into the device folder and plays it with
                    // SoundPlayer.Play, which returns without waiting. A failed download or
                    // playback error is ignored.
                    if (Win32Api.DownloadWavFile(strWavPath, "\\ResidentFlash\\CALMEVIA30\\", strAuthToken, ref strFileName, false) == true)
                    {
                        try
                        {
                            MP = new SoundPlayer("\\ResidentFlash\\CALMEVIA30\\" + strFileName);
                            MP.Play();
                        }
                        catch (Exception eee)
                        {
                        }
                    }
                }
            }
            // A popupConfig element only switches the popup on. Its text and button fields are
            // searched document-wide, the last of each is kept, and missing ones stay empty.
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
                    strPopText = xn.InnerText;
                }
                MessageErrorInfoForm mef = new MessageErrorInfoForm(strPopText, "", okText, cancelText);
                mef.Location = new Point(20, 89);
                mef.ShowDialog();
                // Only an OK choice triggers a follow-up request; cancel ends the chain here.
                if (mef.bOK == true)
                {
                    Thread ThrdRequestURL = null;
                    // okUrl is passed to HttpSubmitRequestThread, which sends it as the URL. If
                    // that reply carries another popupConfig, the chain continues.
                    ThrdRequestURL = new Thread(() => HttpSubmitRequestThread(okUrl));
                    ThrdRequestURL.IsBackground = true;
                    ThrdRequestURL.Start();
                }
            }
        }

        /// <summary>
        /// Used by HandleSubmitSuccess, which can run on either the UI thread or a follow-up
        /// thread.
        /// </summary>
        private void safeSetOrderNumberColor(Color CLR)
        {
            if (lbOrderNumber.InvokeRequired)
            {
                _SafeSetOrderNumberColorCall d = new _SafeSetOrderNumberColorCall((clr) =>
                {
                    lbOrderNumber.ForeColor = clr;
                });
                lbOrderNumber.Invoke(d, new object[] { CLR });
            }
            else
            {
                lbOrderNumber.ForeColor = CLR;
            }
        }

        private void safeSetOrderNumberText(string strText)
        {
            if (lbOrderNumber.InvokeRequired)
            {
                _SafeSetOrderNumberTextCall d = new _SafeSetOrderNumberTextCall((strtext) =>
                {
                    lbOrderNumber.Text = strtext;
                });
                lbOrderNumber.Invoke(d, new object[] { strText });
            }
            else
            {
                lbOrderNumber.Text = strText;
            }
        }

        private void safeSetInputModePicture(Bitmap bmpFile)
        {
            if (pBInputMode.InvokeRequired)
            {
                _SafeSetInputModePictureCall d = new _SafeSetInputModePictureCall((bmpfile) =>
                {
                    pBInputMode.Image = bmpfile;
                });
                pBInputMode.Invoke(d, new object[] { bmpFile });
            }
            else
            {
                pBInputMode.Image = bmpFile;
            }
        }

        /// <summary>
        /// Runs pBCaps_Click on the UI thread to refresh bCP; the SEUIC branch of the refresh loop
        /// calls it once per pass.
        /// </summary>
        private void safeClickButton()
        {
            if (this.InvokeRequired)
            {
                _SafeClickButtonCall d = new _SafeClickButtonCall(() =>
                {
                    pBCaps_Click(null, null);
                });
                Invoke(d);
            }
            else
            {
                pBCaps_Click(null, null);
            }
        }

        /// <summary>
        /// Copies Win32Api.CapsLock into bCP. The caps icon starts hidden, and safeClickButton
        /// calls this each second on SEUIC devices.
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
        /// On SEUIC only, alternates between the number input method and method index 2 with each
        /// tap; the icon catches up on the next refresh-loop pass. Other devices ignore the tap,
        /// and SDK errors are swallowed.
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
                catch (Exception eee)
                {

                }
            }
        }

        /// <summary>
        /// Switches to sync mode only when currently async. It swaps the icons, shows the
        /// offline-load button in place of the async-data button (both share one position) and
        /// clears the result label.
        /// </summary>
        private void pBSync_Click(object sender, EventArgs e)
        {
            if (!bSync)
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
        /// Mirror of pBSync_Click. safeClickAsyncButton also reaches it when a sync submission
        /// finds no network.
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
        }

        /// <summary>
        /// Opens the offline-load dialog for P18, using the same route rule as the Return handler.
        /// The parameter puts the customer id first and ends with the cwb key with no value, unlike
        /// the online parameter. Example: no customer gives
        /// &amp;requestparam=backtocustomerexport_submit&amp;customerid=&amp;cwb=.
        /// </summary>
        private void pBLoadOfflineData_Click(object sender, EventArgs e)
        {
            string strParameter = "";
            string strFullServerIP;
            
            string strSaParam;
            string strCustomerID = "";
            if (cbCustomer.SelectedIndex == 0)
            {
                strCustomerID = "";
                strFullServerIP = "0_0_0_P18";
            }
            else
            {
                strCustomerID = pstrCustomerID[cbCustomer.SelectedIndex - 1];
                strFullServerIP = strCustomerID + "_0_0_P18";
            }            
            string strOpType = "&customerid=";
            strSaParam = strR + "backtocustomerexport_submit" + strOpType + strCustomerID + strN;

            LoadOffLineDataForm loadoffline;
            loadoffline = new LoadOffLineDataForm("P18", strUserName, strAuthToken, strRealName, strBranchName, "退供应商出库-脱机版",strFullServerIP, strSaParam);
            loadoffline.ShowDialog();
        }

        /// <summary>
        /// Opens the list of queued P18 records modally.
        /// </summary>
        private void pBCheckAsyncUD_Click(object sender, EventArgs e)
        {
            CheckUploadDataForm checkupload;
            checkupload = new CheckUploadDataForm("P18", "退供应商出库-查看异步数据");
            checkupload.ShowDialog();
        }

        /// <summary>
        /// Marshals pBAsync_Click onto the UI thread when needed; from the KeyDown path it runs
        /// directly.
        /// </summary>
        private void safeClickAsyncButton()
        {
            if (this.InvokeRequired)
            {
                _SafeClickAsyncButtonCall d = new _SafeClickAsyncButtonCall(() =>
                {
                    pBAsync_Click(null, null);
                });
                Invoke(d);
            }
            else
            {
                pBAsync_Click(null, null);
            }
        }

        /// <summary>
        /// Disposes the designer components, if any, then the base form.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

    }
}
