/*
 * Displays a menu form with two tiles that open the single and batch query forms modally, under a
 * status bar showing the clock, Wi-Fi, Bluetooth printer and input-mode icons. Load sets the
 * images, probes the radios for the device type in Win32Api.strDeviceType, then starts two
 * background threads. The first polls every second and pushes clock, signal and input-mode updates
 * to the UI thread through the Invoke-based safe* setters. The second waits on the shared
 * Win32Api.mQuitEvent and then closes the form. Escape also aborts both threads and closes;
 * F11/F12 toggle the soft input panel through the shared Win32Api.bSIP flag.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Threading;
using JQSDK_ZH;

namespace CALMEVIA
{
    public partial class DeliverPodForquerySecond : Form
    {
        /// <summary>
        /// Session values taken from the constructor; the first four are passed unchanged to the
        /// forms opened by the two tiles.
        /// </summary>
        private string strAuthToken;
        private string strRealName;
        private string strBranchName;
        private string strUserName;
        private string strMenuID;
        /// <summary>
        /// Assigned and started only in Load; safeQuit and the Escape handler call Abort on them,
        /// so both expect Load to have run first.
        /// </summary>
        private Thread thTRDWifi, thTRDQuit;
        /// <summary>
        /// Toggle for pBInputMode_Click. It starts false, so the first click selects input method
        /// index 2 and sets it true; the next click calls SetNumberIM and sets it false again.
        /// </summary>
        private bool bIM = false;
        //输入法为小写，但是实际上仍然是大写
        private bool bCP = false;
        public DeliverPodForquerySecond(string strUName, string strAToken, string strRName, string strBName, string strMID)
        {
            InitializeComponent();
            strAuthToken = strAToken;
            strRealName = strRName;
            strBranchName = strBName;
            strUserName = strUName;
            strMenuID = strMID;
            // Footer text is company info, branch name and real name, each separated by one space.
            lbNameAndBranch.Text = Win32Api.strCompanyInfo + " " + strBName + " " + strRName;
        }
        /// <summary>
        /// Loops for the life of the thread; it ends only when Abort is called from safeQuit or the
        /// Escape handler, or when the process exits, since the thread is a background thread. All
        /// control updates go through the safe* setters because this code never runs on the UI
        /// thread.
        /// </summary>
        private void WifiRSSIThread()
        {
            while (true)
            {
                System.Threading.Thread.Sleep(1000);
                int iStrength;
                DateTime dt = new DateTime();
                dt = DateTime.Now;
                // The "t" pattern is the culture's short time format; for example, 14:05 under a
                // 24-hour culture. It must fit the 40-pixel lbTime label.
                string strTime = dt.ToString("t");
                safeSetTimeText(strTime);

                // Any other device type gets only the clock update on each pass.
                switch (Win32Api.strDeviceType)
                {
                    case "SEUIC":
                        try
                        {
                            // When Wi-Fi is reported off, no branch runs and the icon keeps
                            // whatever Load or an earlier pass set.
                            if (SEUIC.D300CS.D300SysUI.GetWifiStatus())
                            {
                                if (SEUIC.D300CS.D300SysUI.CheckNetworkStatus())
                                {
                                    iStrength = SEUIC.D300CS.D300SysUI.GetWifiStrength();
                                    // Strength 1 and 2 both map to the bad icon, 3 to middle, and
                                    // 4 or any other value (for example 0 or 5) to good.
                                    if (iStrength == 1)
                                    {
                                        safeSetWifiPicture(Properties.Resources.calmevia_button_wireless_rssi_bad);
                                    }
                                    else if (iStrength == 2)
                                    {
                                        safeSetWifiPicture(Properties.Resources.calmevia_button_wireless_rssi_bad);
                                    }
                                    else if (iStrength == 3)
                                    {
                                        safeSetWifiPicture(Properties.Resources.calmevia_button_wireless_rssi_middle);
                                    }
                                    else if (iStrength == 4)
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
                                    // Wi-Fi is on but the network check failed, so the
                                    // disconnected icon is shown instead of a strength level.
                                    safeSetWifiPicture(Properties.Resources.calmevia_button_wireless_disconnected);
                                }
                            }
                        }
                        catch (Exception e) { }
                        //safe click the button
                        safeClickButton();
                        try
                        {
                            // safeClickButton has just refreshed bCP on the UI thread, so case 3
                            // below uses the Caps Lock state read on this same pass.
                            int iInputMode = SEUIC.D300CS.D300SysUI.GetCurrentIM();
                            switch (iInputMode)
                            {
                                case 1:
                                    safeSetInputModePicture(Properties.Resources.calmevia_button_input_123);
                                    break;
                                case 2:
                                    safeSetInputModePicture(Properties.Resources.calmevia_button_input_A);
                                    break;
                                case 3:
                                    // Input method 3 is shown as the upper-case icon while bCP is
                                    // true, otherwise as the lower-case icon.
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
                        catch (Exception e)
                        {
                            // Any failure reading the input method falls back to the number icon
                            // rather than leaving a stale one.
                            safeSetInputModePicture(Properties.Resources.calmevia_button_input_123);
                        }
                        break;
                    case "UROVO":
                        //get wifi power status
                        try
                        {
                            // Only a power status of exactly 1 updates the icon; any other value
                            // leaves it unchanged.
                            if (Urovo.Device.GetWlanPowerStatus() == 1)
                            {
                                iStrength = Urovo.Device.GetWlanSignalStrength();
                                // Thresholds: 0 is disconnected, above -55 is good, -55 to -75
                                // inclusive is middle, below -75 is bad. For example, -60 gives
                                // middle and -80 gives bad; any positive value also gives good.
                                if (iStrength == 0)
                                {
                                    safeSetWifiPicture(Properties.Resources.calmevia_button_wireless_disconnected);
                                }
                                else if (iStrength > -55)
                                {
                                    safeSetWifiPicture(Properties.Resources.calmevia_button_wireless_rssi_good);
                                }
                                else if ((iStrength <= -55) && (iStrength >= -75))
                                {
                                    safeSetWifiPicture(Properties.Resources.calmevia_button_wireless_rssi_middle);
                                }
                                else
                                {
                                    safeSetWifiPicture(Properties.Resources.calmevia_button_wireless_rssi_bad);
                                }
                            }
                        }
                        catch (Exception e) { }
                        try
                        {
                            int iMode = Urovo.Device.GetKeyboardMode();
                            // Maps keyboard modes 0, 1 and 2 to number, lower-case and upper-case
                            // icons; unlike the other case, bCP is not consulted here.
                            switch (iMode)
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
                        catch (Exception e)
                        {
                            safeSetInputModePicture(Properties.Resources.calmevia_button_input_123);
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// When called off the UI thread, Invoke blocks the caller until the UI thread has assigned
        /// the image. The anonymous method is wrapped in a declared delegate type because Invoke
        /// takes a Delegate, and the bitmap travels in the object array.
        /// </summary>
        private void safeSetInputModePicture(System.Drawing.Bitmap bmpFile)
        {
            if (this.pBInputMode.InvokeRequired)
            {
                _SafeSetInputModePictureCall sspic = new _SafeSetInputModePictureCall(delegate(Bitmap bmpfile)
                {
                    pBInputMode.Image = bmpfile;
                });
                this.pBInputMode.Invoke(sspic, new object[] { bmpFile });
            }
            else
            {
                pBInputMode.Image = bmpFile;
            }
        }

        /// <summary>
        /// Same Invoke pattern as safeSetInputModePicture, applied to the Wi-Fi icon.
        /// </summary>
        private void safeSetWifiPicture(System.Drawing.Bitmap bmpFile)
        {
            if (this.pBWiFi.InvokeRequired)
            {
                _SafeSetWifiPictureCall sswpic = new _SafeSetWifiPictureCall(delegate(Bitmap bmpfile)
                {
                    pBWiFi.Image = bmpfile;
                });
                this.pBWiFi.Invoke(sswpic, new object[] { bmpFile });
            }
            else
            {
                pBWiFi.Image = bmpFile;
            }
        }

        /// <summary>
        /// Same Invoke pattern, for the clock label text.
        /// </summary>
        private void safeSetTimeText(string strText)
        {
            if (this.lbTime.InvokeRequired)
            {
                _SafeSetTimeTextCall sstt = new _SafeSetTimeTextCall(delegate(string strtext)
                {
                    lbTime.Text = strtext;
                });
                this.lbTime.Invoke(sstt, new object[] { strText });
            }
            else
            {
                lbTime.Text = strText;
            }
        }

        /// <summary>
        /// ShowDialog blocks until the configuration form closes. Its bConnected result then
        /// chooses the icon; if it is false, the printer open is retried with the same arguments
        /// Load uses, and a true result still shows the connected icon. An exception leaves the
        /// icon as it was.
        /// </summary>
        private void pBBT_Click(object sender, EventArgs e)
        {
            BTPrinterCfgForm btcfgform = new BTPrinterCfgForm();
            btcfgform.ShowDialog();
            try
            {
                if (btcfgform.bConnected)
                {
                    pBBT.Image = Properties.Resources.calmevia_button_bt;
                }
                else
                {
                    if (!JQSDK_JPL.jq_printer_open(8, 115200))
                    {
                        pBBT.Image = Properties.Resources.calmevia_button_bt_closed;
                    }
                    else
                    {
                        pBBT.Image = Properties.Resources.calmevia_button_bt;
                    }
                }
            }
            catch (Exception ex) { }
        }

        private void pBWiFi_Click(object sender, EventArgs e)
        {
            // Sets the shared bSIP flag to true, so the next F11/F12 press hides the panel instead
            // of showing it again.
            Win32Api.SipShowIM(Win32Api.SIPF_ON);
            Win32Api.bSIP = true;
            Win32Api.PostMessage((IntPtr)Win32Api.HWND_BROADCAST, 32868, 1, (IntPtr)515);
        }

        private void pBDeliverPod_Click(object sender, EventArgs e)
        {
            // Modal; this handler waits until the child form closes, while the polling thread
            // keeps updating this form's status bar.
            DeliverPodForquery frmDPF = new DeliverPodForquery(strUserName, strAuthToken, strRealName, strBranchName);
            frmDPF.ShowDialog();
        }

        private void pBDeliverPodBatch_Click(object sender, EventArgs e)
        {
            DeliverPodForqueryBatch frmDPFB = new DeliverPodForqueryBatch(strUserName, strAuthToken, strRealName, strBranchName);
            frmDPFB.ShowDialog();
        }

        /// <summary>
        /// The radio probes and direct image assignments finish on the UI thread before the threads
        /// start, so the first poll cannot race with them.
        /// </summary>
        private void DeliverPodForquerySecond_Load(object sender, EventArgs e)
        {
            pBDeliverPodForquerySecond.Image = Properties.Resources.calmevia_bg_deliver_pod_forquery_second;
            pBDeliverPod.Image = Properties.Resources.calmevia_mainmenu_deliver_pod_submit_click;
            pBDeliverPodBatch.Image = Properties.Resources.calmevia_mainmenu_deliver_pod_submit_batch;

            switch (Win32Api.strDeviceType)
            {
                case "UROVO":
                    //get wifi power status
                    try
                    {
                        // Only a Wi-Fi power status of 1 counts as on; any other value shows the
                        // closed icon.
                        if (Urovo.Device.GetWlanPowerStatus() == 1)
                        {
                            pBWiFi.Image = Properties.Resources.calmevia_button_wireless;
                        }
                        else
                        {
                            pBWiFi.Image = Properties.Resources.calmevia_button_wireless_closed;
                        }
                        //get BT power status
                        if (Urovo.Device.GetBthPowerStatus() == 1)
                        {
                            // Bluetooth is on, so the printer icon shows connected only if
                            // jq_printer_open returns true.
                            if (!JQSDK_JPL.jq_printer_open(8, 115200))
                            {
                                pBBT.Image = Properties.Resources.calmevia_button_bt_closed;
                            }
                            else
                            {
                                pBBT.Image = Properties.Resources.calmevia_button_bt;
                            }
                        }
                        else
                        {
                            // Bluetooth was off. Both outcomes show the closed icon, because the
                            // printer has not been opened yet; only a failure to enable the module
                            // also shows the error dialog.
                            if (Urovo.Device.EnableBthModule())
                            {
                                pBBT.Image = Properties.Resources.calmevia_button_bt_closed;
                            }
                            else
                            {
                                pBBT.Image = Properties.Resources.calmevia_button_bt_closed;
                                MessageErrorInfoForm SdrMekErrForm = new MessageErrorInfoForm("打开蓝牙模块失败", "", "确定", "");
                                SdrMekErrForm.Location = new Point(20, 89);

                                SdrMekErrForm.ShowDialog();
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // Any exception during the probes marks both Wi-Fi and Bluetooth as
                        // closed.
                        pBWiFi.Image = Properties.Resources.calmevia_button_wireless_closed;
                        pBBT.Image = Properties.Resources.calmevia_button_bt_closed;
                    }
                    //get input mode
                    try
                    {
                        // Same mode-to-icon mapping that the polling thread applies every second
                        // afterwards.
                        int iMode = Urovo.Device.GetKeyboardMode();
                        switch (iMode)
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
                case "SEUIC":
                    try
                    {
                        // This case sets no input-mode icon, so pBInputMode stays without an image
                        // until the first poll, about one second after Load.
                        if (SEUIC.D300CS.D300SysUI.GetWifiStatus())
                        {
                            pBWiFi.Image = Properties.Resources.calmevia_button_wireless;
                        }
                        else
                        {
                            pBWiFi.Image = Properties.Resources.calmevia_button_wireless_closed;
                        }

                        if (SEUIC.D300CS.D300SysUI.BTGetStatus() == 1)
                        {
                            if (!JQSDK_JPL.jq_printer_open(8, 115200))
                            {
                                pBBT.Image = Properties.Resources.calmevia_button_bt_closed;
                            }
                            else
                            {
                                pBBT.Image = Properties.Resources.calmevia_button_bt;
                            }
                        }
                        else
                        {
                            // Same rule as the other device case: after BTEnable the icon still
                            // shows closed, and only a failure adds the error dialog.
                            if (SEUIC.D300CS.D300SysUI.BTEnable())
                            {
                                pBBT.Image = Properties.Resources.calmevia_button_bt_closed;
                            }
                            else
                            {
                                pBBT.Image = Properties.Resources.calmevia_button_bt_closed;
                                MessageErrorInfoForm SdrMekErrForm = new MessageErrorInfoForm("打开蓝牙模块失败", "", "确定", "");
                                SdrMekErrForm.Location = new Point(20, 89);

                                SdrMekErrForm.ShowDialog();
                            }
                        }

                    }
                    catch (Exception ex)
                    {
                        pBWiFi.Image = Properties.Resources.calmevia_button_wireless_closed;
                        pBBT.Image = Properties.Resources.calmevia_button_bt_closed;
                    }
                    break;
            }
            // Both threads are background threads, so they do not keep the process alive once its
            // foreground threads have ended.
            thTRDWifi = new Thread(new ThreadStart(WifiRSSIThread));
            thTRDWifi.IsBackground = true;
            thTRDWifi.Start();
            thTRDQuit = new Thread(new ThreadStart(QuitThread));
            thTRDQuit.IsBackground = true;
            thTRDQuit.Start();
        }
        private void QuitThread()
        {
            // Blocks until the shared quit event is signalled, then waits 500 ms before closing
            // this form.
            Win32Api.mQuitEvent.WaitOne();
            System.Threading.Thread.Sleep(500);
            safeQuit();
        }

        private void safeQuit()
        {
            try
            {
                // The polling thread is aborted before Close so that it stops calling Invoke on a
                // form that is being closed.
                thTRDWifi.Abort();
                if (this.InvokeRequired)
                {
                    _SafeQuitCall sq = new _SafeQuitCall(delegate()
                    {
                        this.Close();
                    });
                    this.Invoke(sq);
                }
                else
                {
                    this.Close();
                }
            }
            catch (Exception ex)
            {
                // Compares the message text with the literal "ThreadAbortException"; any other
                // message opens an error dialog showing the message and the stack trace.
                if (ex.Message != "ThreadAbortException")
                {
                    MessageErrorInfoForm SdrMekErrForm = new MessageErrorInfoForm(ex.Message.ToString(),
                                           ex.Message + "\r\n" + ex.StackTrace + "\r\n", "确定", "");
                    SdrMekErrForm.Location = new Point(20, 89);

                    SdrMekErrForm.ShowDialog();
                }
            }
        }

        private void DeliverPodForquerySecond_KeyDown(object sender, KeyEventArgs e)
        {
            // The designer sets KeyPreview to true, so these keys reach the form even when a child
            // control has focus.
            switch (e.KeyCode)
            {
                case Keys.Escape:
                    {
                        // Both threads are aborted before Close, so neither the poller nor the
                        // quit waiter touches the closed form.
                        thTRDQuit.Abort();
                        thTRDWifi.Abort();
                        this.Close();
                        break;
                    }
                case Keys.F11:
                case Keys.F12:
                    {
                        //show sip
                        if (!Win32Api.bSIP)
                        {
                            Win32Api.SipShowIM(Win32Api.SIPF_ON);
                            Win32Api.bSIP = true;
                        }
                        else//hide sip
                        {
                            Win32Api.SipShowIM(Win32Api.SIPF_OFF);
                            Win32Api.bSIP = false;
                        }
                        break;
                    }
            }
        }

        //模拟按键，用于pBCaps_Click函数，只是为了触发一下switch机制
        private void safeClickButton()
        {
            // Called from the polling thread on each pass, so the Invoke branch normally runs. It
            // passes nulls, which pBCaps_Click never reads.
            if (this.InvokeRequired)
            {
                _SafeClickButtonCall sq = new _SafeClickButtonCall(delegate()
                {
                    pBCaps_Click(null,null);
                });
                this.Invoke(sq);
            }
            else
            {
                pBCaps_Click(null,null);
            }
        }

        /// <summary>
        /// Delegate types used to wrap the anonymous methods passed to Control.Invoke in the safe*
        /// helpers.
        /// </summary>
        private delegate void _SafeClickButtonCall();
        private delegate void _SafeQuitCall();
        private delegate void _SafeSetInputModePictureCall(Bitmap bmpFile);
        private delegate void _SafeSetWifiPictureCall(Bitmap bmpFile);
        private delegate void _SafeSetTimeTextCall(string strText);

        private void pBCaps_Click(object sender, EventArgs e)
        {
            // pBCaps is created hidden, so this handler mainly runs through safeClickButton; its
            // only effect is copying Win32Api.CapsLock into bCP.
            if (Win32Api.CapsLock)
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
            // Only the device type that uses D300SysUI can switch input methods here; on other
            // types the click does nothing.
            if (Win32Api.strDeviceType == "SEUIC")
            {
                try
                {
                    // The icon is not changed here; the polling thread shows the new mode within
                    // about a second. If a call throws, bIM keeps its old value because it is
                    // assigned after the call.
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
                catch (Exception ee) { }
            }
        }
    }
}
