/*
 * Shows a borderless, scrollable summary screen with three count labels and a status bar, and
 * keeps that status bar current while the form is open. The constructor fills the labels, and Load
 * sets the first Wi-Fi, Bluetooth and input-mode icons on the UI thread before starting two
 * background threads. One thread polls once a second for the clock, Wi-Fi signal and input mode,
 * and pushes each update back through the Invoke wrappers. The other waits on the shared
 * Win32Api.mQuitEvent and closes the form when that event is signalled. Enter, Esc or that event
 * end the form, and the polling thread is aborted first in each case.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Threading;
using SEUIC.D300CS;

namespace CALMEVIA
{
    //--------------------------------------------------------------
    public partial class CALMEVIASubmitDetailForm : Form
    {
        private string strAuthToken;
        /// <summary>
        /// Polling thread running WifiRSSIThread. It is created in Load, so KeyDown and safeQuit
        /// depend on Load having run before they call Abort on it.
        /// </summary>
        private Thread thTRDWifi;
        /// <summary>
        /// Thread running QuitThread. Because it is a background thread, a copy still waiting on
        /// the quit event does not hold the process open.
        /// </summary>
        private Thread thTRDQuit;
        /// <summary>
        /// Records which input method pBInputMode_Click set last: false means the number method (or
        /// none yet), and true means index 2. It starts false, so the first tap selects index 2.
        /// </summary>
        private bool bIM = false;
        /// <summary>
        /// Caps Lock state, copied from Win32Api.CapsLock by pBCaps_Click on the UI thread. The
        /// polling thread reads it to choose the upper-case icon for input method 3.
        /// </summary>
        private bool bCP = false;
        //---------------------------------------------
        public CALMEVIASubmitDetailForm(string strUName, string strAToken, string strRName, string strBName, string strSuccess, string strMore, string strLess)
        {
            // Must run first, because it creates the controls that the following lines fill.
            InitializeComponent();

            // 绑定
            this.strAuthToken = strAToken;
            this.pbCALMEVIASubmitDetailBG.Image = Properties.Resources.calmevia_bg_import_submit_detail;
            // The bottom bar shows company info, the strBName argument and the strRName argument,
            // joined by single spaces; for example "C", "B1" and "R" give "C B1 R".
            this.lbNameAndBranch.Text = Win32Api.strCompanyInfo + " " + strBName + " " + strRName;
            // The three counts are shown exactly as passed in; nothing here parses or formats
            // them.
            this.lbSuccessCwbNum.Text = strSuccess;
            this.lbMoreCwbNum.Text = strMore;
            this.lbLessCwbNum.Text = strLess;
        }
        //---------------------------------------------
        private void pBBT_Click(object sender, EventArgs e)
        {
            //蓝牙设备
            BTPrinterCfgForm btPrinterForm = new BTPrinterCfgForm();
            // ShowDialog blocks until the configuration form closes, so the bConnected value read
            // below reflects what the user did in it.
            btPrinterForm.ShowDialog();
            // Any exception from reading the dialog result or from the native call is caught and
            // ignored, which leaves the icon as it was.
            try
            {
                // A connection made in the dialog takes precedence; only when there is none is the
                // fixed printer port opened directly.
                if (btPrinterForm.bConnected)
                {
                    pBBT.Image = Properties.Resources.calmevia_button_bt;
                    return;
                }
                // Fallback that opens printer port 8 at 115200 baud, the same arguments Load uses;
                // if it fails, the closed icon is shown.
                if (JQSDK_ZH.JQSDK_JPL.jq_printer_open(8, 115200) == false)
                {
                    pBBT.Image = Properties.Resources.calmevia_button_bt_closed;
                    return;
                }
                pBBT.Image = Properties.Resources.calmevia_button_bt;
            }
            catch (System.Exception)
            {

            }
        }
        //---------------------------------------------
        private void pBWiFi_Click(object sender, EventArgs e)
        {
            // 调用系统软键盘
            Win32Api.SipShowIM(Win32Api.SIPF_ON);
            // Recording the flag makes the next F11 or F12 press in KeyDown hide the panel instead
            // of showing it again.
            Win32Api.bSIP = true;
            // 发送更新命令
            Win32Api.PostMessage((IntPtr)Win32Api.HWND_BROADCAST, 0x8064, 1, (IntPtr)515);
        }
        //---------------------------------------------
        private void WifiRSSIThread()
        {
            // The loop never returns by itself. It ends only when thTRDWifi is aborted from
            // KeyDown or safeQuit, or when the process exits, since it runs as a background
            // thread.
            while (true)
            {
                // 延迟
                Thread.Sleep(1000);
                //获取系统时间
                DateTime dtNow = new DateTime();
                dtNow = DateTime.Now;
                // "t" is the current culture's short-time pattern, such as 14:05 or 2:05 PM; the
                // 40-pixel label may clip longer forms.
                string strTime = dtNow.ToString("t");
                //设置时间文本
                safeSetTimeText(strTime);

                // For any device type other than the two cases below, a pass updates only the
                // clock.
                switch (Win32Api.strDeviceType)
                {
                    case "SEUIC":
                        {
                            // Any exception from the status queries is ignored, so the Wi-Fi icon
                            // keeps its last image until a later pass succeeds.
                            try
                            {
                                // When Wi-Fi is reported off, the icon is left unchanged rather
                                // than being set to disconnected.
                                if (D300SysUI.GetWifiStatus() == true)//已连接WIFI
                                {
                                    if (D300SysUI.CheckNetworkStatus() == true)
                                    {
                                        int iRSSILevel = D300SysUI.GetWifiStrength();
                                        // Levels 1 and 2 both show the weak icon and level 3 shows
                                        // the middle one. Level 4 and any other value, including 0
                                        // or negative numbers, show the good icon.
                                        if (iRSSILevel == 1)//弱
                                        {
                                            safeSetWifiPicture(Properties.Resources.calmevia_button_wireless_rssi_bad);
                                        }
                                        else if (iRSSILevel == 2)//弱
                                        {
                                            safeSetWifiPicture(Properties.Resources.calmevia_button_wireless_rssi_bad);
                                        }
                                        else if (iRSSILevel == 3)//良
                                        {
                                            safeSetWifiPicture(Properties.Resources.calmevia_button_wireless_rssi_middle);
                                        }
                                        else if (iRSSILevel == 4)//优
                                        {
                                            safeSetWifiPicture(Properties.Resources.calmevia_button_wireless_rssi_good);
                                        }
                                        else//优
                                        {
                                            safeSetWifiPicture(Properties.Resources.calmevia_button_wireless_rssi_good);
                                        }
                                    }
                                    else
                                    {
                                        // If Wi-Fi is on but the network check fails, the
                                        // disconnected icon is shown.
                                        safeSetWifiPicture(Properties.Resources.calmevia_button_wireless_disconnected);
                                    }
                                }
                            }
                            catch (System.Exception ex)
                            {

                            }
                            // 更新大写状态
                            safeClickButton();
                            // safeClickButton, just above, refreshed bCP on the UI thread before
                            // this read, so case 3 below sees the current Caps Lock state.
                            try
                            {
                                int intIM = D300SysUI.GetCurrentIM();
                                // Mapping: 1 is number, 2 is upper-case, 3 is lower-case (or
                                // upper-case while bCP is true), 4 is handwriting, and any other
                                // value falls back to the number icon.
                                switch (intIM)
                                {
                                    case 1://123
                                        {
                                            safeSetInputModePicture(Properties.Resources.calmevia_button_input_123);
                                            break;
                                        }
                                    case 2://ABC
                                        {
                                            safeSetInputModePicture(Properties.Resources.calmevia_button_input_A);
                                            break;
                                        }
                                    case 3://abc
                                        {
                                            if (bCP)
                                            {
                                                safeSetInputModePicture(Properties.Resources.calmevia_button_input_A);
                                            }
                                            else
                                            {
                                                safeSetInputModePicture(Properties.Resources.calmevia_button_input_abc);
                                            }
                                            break;
                                        }
                                    case 4://手写
                                        {
                                            safeSetInputModePicture(Properties.Resources.calmevia_button_input_handwrite);
                                            break;
                                        }
                                    default:
                                        {
                                            safeSetInputModePicture(Properties.Resources.calmevia_button_input_123);
                                            break;
                                        }
                                }
                            }
                            catch (System.Exception ex)
                            {
                                // A failed query also shows the number icon, matching the default
                                // case.
                                safeSetInputModePicture(Properties.Resources.calmevia_button_input_123);
                            }
                            break;
                        }
                    case "UROVO":
                        {
                            try
                            {
                                // The signal is read only when the WLAN power status is 1; for any
                                // other value the Wi-Fi icon is left unchanged.
                                if (Urovo.Device.GetWlanPowerStatus() == 1)
                                {
                                    // A value of 0 is treated as not connected; any other value is
                                    // checked against the negative thresholds below.
                                    int iRssi = Urovo.Device.GetWlanSignalStrength();
                                    // 如果未连接
                                    if (iRssi == 0)
                                    {
                                        safeSetWifiPicture(Properties.Resources.calmevia_button_wireless_disconnected);
                                    }
                                    else if (iRssi > -55)
                                    {
                                        // Values above -55 are good, -55 through -75 inclusive are
                                        // middle, and values below -75 are bad. For example, -60
                                        // gives middle and -80 gives bad; any positive nonzero
                                        // value counts as good.
                                        safeSetWifiPicture(Properties.Resources.calmevia_button_wireless_rssi_good);
                                    }
                                    else if ((iRssi <= -55) && (iRssi >= -75))
                                    {
                                        safeSetWifiPicture(Properties.Resources.calmevia_button_wireless_rssi_middle);
                                    }
                                    else
                                    {
                                        safeSetWifiPicture(Properties.Resources.calmevia_button_wireless_rssi_bad);
                                    }
                                }

                            }
                            catch (System.Exception ex)
                            {
                            }
                            try
                            {
                                // This branch does not refresh bCP, so the mode alone picks the
                                // icon: 0 is number, 1 is lower-case, 2 is upper-case, and
                                // anything else is number.
                                switch (Urovo.Device.GetKeyboardMode())
                                {
                                    case 0://123
                                        {
                                            safeSetInputModePicture(Properties.Resources.calmevia_button_input_123);
                                            break;
                                        }
                                    case 1://abc
                                        {
                                            safeSetInputModePicture(Properties.Resources.calmevia_button_input_abc);
                                            break;
                                        }
                                    case 2://ABC
                                        {
                                            safeSetInputModePicture(Properties.Resources.calmevia_button_input_A);
                                            break;
                                        }
                                    default:
                                        {
                                            safeSetInputModePicture(Properties.Resources.calmevia_button_input_123);
                                            break;
                                        }
                                }
                            }
                            catch (System.Exception ex)
                            {
                                safeSetInputModePicture(Properties.Resources.calmevia_button_input_123);
                            }
                            break;
                        }

                }
            }
        }
        /// <summary>
        /// Sets the input-mode icon from any thread. Invoke is synchronous, so the polling thread
        /// waits until the UI thread has applied the image.
        /// </summary>
        private void safeSetInputModePicture(Bitmap bmpFile)
        {
            // InvokeRequired required compares the thread ID of the
            // calling thread to the thread ID of the creating thread.
            // If these threads are different, it returns true.
            if (this.pBInputMode.InvokeRequired)
            {
                _SafeSetInputModePictureCall d = new _SafeSetInputModePictureCall((bmpfile) =>
                {
                    this.pBInputMode.Image = bmpfile;
                    return;
                });
                // The bitmap is passed as the delegate's only argument, so the object array must
                // match the _SafeSetInputModePictureCall signature.
                this.Invoke(d, new object[] { bmpFile });
            }
            else
            {
                this.pBInputMode.Image = bmpFile;
            }
        }
        //---------------------------------------------
        private void safeSetWifiPicture(Bitmap bmpFile)
        {
            // InvokeRequired required compares the thread ID of the
            // calling thread to the thread ID of the creating thread.
            // If these threads are different, it returns true.
            if (this.pBWiFi.InvokeRequired)
            {
                // Same marshalling pattern as safeSetInputModePicture, applied to the Wi-Fi icon.
                _SafeSetWifiPictureCall d = new _SafeSetWifiPictureCall((bmpfile) =>
                {
                    this.pBWiFi.Image = bmpfile;
                    return;
                });
                this.Invoke(d, new object[] { bmpFile });
            }
            else
            {
                this.pBWiFi.Image = bmpFile;
            }
        }
        //---------------------------------------------
        private void safeSetTimeText(string strText)
        {
            // InvokeRequired required compares the thread ID of the
            // calling thread to the thread ID of the creating thread.
            // If these threads are different, it returns true.
            if (this.lbTime.InvokeRequired)
            {
                // Passes the clock text to the UI thread the same way; the poller is blocked until
                // the label has been updated.
                _SafeSetTimeTextCall d = new _SafeSetTimeTextCall((strtext) =>
                {
                    this.lbTime.Text = strtext;
                    return;
                });
                this.Invoke(d, new object[] { strText });
            }
            else
            {
                this.lbTime.Text = strText;
            }
        }
        //---------------------------------------------
        private void CALMEVIASubmitDetailForm_Load(object sender, EventArgs e)
        {
            // 设置图标
            // 根据设备类型不同初始化
            switch (Win32Api.strDeviceType)
            {
                // Initial icons are assigned directly because Load runs on the UI thread; the
                // poller replaces them on its first pass, about a second later.
                case "UROVO":
                    {
                        try
                        {
                            if (Urovo.Device.GetWlanPowerStatus() == 1)
                            {
                                this.pBWiFi.Image = Properties.Resources.calmevia_button_wireless;
                            }
                            else
                            {
                                this.pBWiFi.Image = Properties.Resources.calmevia_button_wireless_closed;
                            }
                            // With Bluetooth powered (status 1), this tries the printer port using
                            // the same fixed port and baud as pBBT_Click.
                            if (Urovo.Device.GetBthPowerStatus() == 1)
                            {
                                // 获取SPP
                                if (JQSDK_ZH.JQSDK_JPL.jq_printer_open(8, 115200) == false)
                                {
                                    pBBT.Image = Properties.Resources.calmevia_button_bt_closed;
                                }
                                else
                                {
                                    this.pBBT.Image = Properties.Resources.calmevia_button_bt;
                                }
                            }
                            else
                            {
                                // With Bluetooth off, this tries to enable the module. On failure
                                // a modal error box opens at (20, 89) and Load waits until it is
                                // dismissed; on success the icon still shows closed, because no
                                // port is opened here.
                                if (Urovo.Device.EnableBthModule() == false)
                                {
                                    this.pBBT.Image = Properties.Resources.calmevia_button_bt_closed;
                                    MessageErrorInfoForm formMsg = new MessageErrorInfoForm("打开蓝牙模块失败", "", "确定", "");
                                    formMsg.Location = new Point(20, 89);
                                    formMsg.ShowDialog();
                                }
                                else
                                {
                                    this.pBBT.Image = Properties.Resources.calmevia_button_bt_closed;
                                }
                            }
                        }
                        catch (System.Exception ex)
                        {
                            // Any exception from these device calls marks both Wi-Fi and Bluetooth
                            // as closed.
                            this.pBWiFi.Image = Properties.Resources.calmevia_button_wireless_closed;
                            this.pBBT.Image = Properties.Resources.calmevia_button_bt_closed;
                        }
                        //--------------------
                        try
                        {
                            // Uses the same mode-to-icon mapping as the polling loop's
                            // keyboard-mode branch, applied once at load.
                            switch (Urovo.Device.GetKeyboardMode())
                            {
                                case 0://123
                                    {
                                        this.pBInputMode.Image = Properties.Resources.calmevia_button_input_123;
                                        break;
                                    }
                                case 1://abc
                                    {
                                        this.pBInputMode.Image = Properties.Resources.calmevia_button_input_abc;
                                        break;
                                    }
                                case 2://ABC
                                    {
                                        this.pBInputMode.Image = Properties.Resources.calmevia_button_input_A;
                                        break;
                                    }
                                default:
                                    {
                                        this.pBInputMode.Image = Properties.Resources.calmevia_button_input_123;
                                        break;
                                    }
                            }
                        }
                        catch (System.Exception ex)
                        {
                            this.pBInputMode.Image = Properties.Resources.calmevia_button_input_123;
                        }
                        break;
                    }
                // This branch runs the same Wi-Fi and Bluetooth sequence with its own device
                // calls. It sets no input-mode icon, so pBInputMode stays empty until the first
                // poll.
                case "SEUIC":
                    {
                        try
                        {
                            if (D300SysUI.GetWifiStatus() == true)
                            {
                                this.pBWiFi.Image = Properties.Resources.calmevia_button_wireless;
                            }
                            else
                            {
                                this.pBWiFi.Image = Properties.Resources.calmevia_button_wireless_closed;
                            }
                            // A status of 1 means Bluetooth is on; any other value takes the
                            // enable path.
                            if (D300SysUI.BTGetStatus() == 1)
                            {
                                // 获取SPP
                                if (JQSDK_ZH.JQSDK_JPL.jq_printer_open(8, 115200) == false)
                                {
                                    pBBT.Image = Properties.Resources.calmevia_button_bt_closed;
                                }
                                else
                                {
                                    this.pBBT.Image = Properties.Resources.calmevia_button_bt;
                                }
                            }
                            else
                            {
                                if (D300SysUI.BTEnable() == false)
                                {
                                    this.pBBT.Image = Properties.Resources.calmevia_button_bt_closed;
                                    MessageErrorInfoForm formMsg = new MessageErrorInfoForm("打开蓝牙模块失败", "", "确定", "");
                                    formMsg.Location = new Point(20, 89);
                                    formMsg.ShowDialog();
                                }
                                else
                                {
                                    this.pBBT.Image = Properties.Resources.calmevia_button_bt_closed;
                                }
                            }
                        }
                        catch (System.Exception ex)
                        {
                            this.pBWiFi.Image = Properties.Resources.calmevia_button_wireless_closed;
                            this.pBBT.Image = Properties.Resources.calmevia_button_bt_closed;
                        }
                        break;
                    }
            }
            // 线程里设置
            // 创建WIFI检测线程
            this.thTRDWifi = new Thread(new ThreadStart(WifiRSSIThread));
            // Background threads do not keep the process alive, so a poller or quit waiter that
            // was never stopped cannot block shutdown.
            this.thTRDWifi.IsBackground = true;
            // The poller starts only after the device calls above have finished, so its first pass
            // never overlaps with Load's own queries.
            this.thTRDWifi.Start();
            // 创建退出检测线程
            this.thTRDQuit = new Thread(new ThreadStart(QuitThread));
            this.thTRDQuit.IsBackground = true;
            this.thTRDQuit.Start();
        }
        //---------------------------------------------
        private void QuitThread()
        {
            //挂起线程
            Win32Api.mQuitEvent.WaitOne();
            //非正常退出模块---退出线程
            safeQuit();
        }
        //---------------------------------------------
        private void safeQuit()
        {
            // InvokeRequired required compares the thread ID of the
            // calling thread to the thread ID of the creating thread.
            // If these threads are different, it returns true.
            thTRDWifi.Abort();
            // safeQuit runs on the quit thread, not the UI thread, after the poller has been
            // aborted, so Close has to be marshalled here.
            if (this.InvokeRequired)
            {
                _SafeQuitCall d = new _SafeQuitCall(() =>
                {
                    this.Close();
                    return;
                });
                // Invoke blocks the quit thread until Close has finished on the UI thread.
                this.Invoke(d);
            }
            else
            {
                this.Close();
            }
        }
        //------------------------------------------------------
        void CALMEVIASubmitDetailForm_KeyDown(object sender, KeyEventArgs e)
        {
            // KeyPreview is set in the designer, so these keys reach the form even when a child
            // control has focus.
            switch (e.KeyCode)
            {
                // Enter aborts only the polling thread and then closes the form.
                case Keys.Return:
                    {
                        // 主线程结束，强行结束扫描线程
                        thTRDWifi.Abort();
                        this.Close();
                        break;
                    }
                // Esc aborts both background threads before closing.
                case Keys.Escape://ESC退出功能
                    {
                        // 主线程结束，强行结束扫描线程
                        thTRDQuit.Abort();
                        thTRDWifi.Abort();
                        this.Close();
                        break;
                    }
                // F11 and F12 share one toggle keyed on the global Win32Api.bSIP flag.
                // pBWiFi_Click also sets that flag, so the toggle stays in step with the panel
                // opened by tapping the Wi-Fi icon.
                case Keys.F11:
                case Keys.F12:
                    {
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
        }
        //-------------------------------------
        private void safeClickButton()
        {
            // InvokeRequired required compares the thread ID of the
            // calling thread to the thread ID of the creating thread.
            // If these threads are different, it returns true.
            if (this.InvokeRequired)
            {
                // Runs pBCaps_Click on the UI thread with null sender and args, which the handler
                // ignores. The poller calls this because bCP is set only inside that handler.
                _SafeClickButtonCall d = new _SafeClickButtonCall(() =>
                {
                    pBCaps_Click(null, null);
                    return;
                });
                this.Invoke(d);
            }
            else
            {
                pBCaps_Click(null, null);
            }
        }
        //-------------------------------------
        private void pBCaps_Click(object sender, EventArgs e)
        {
            // pBCaps is hidden in the designer, so this handler runs mostly through
            // safeClickButton on each poll; all it does is copy the Caps Lock flag into bCP.
            if (Win32Api.CapsLock == true)//开启大写
            {
                bCP = true;
            }
            else
            {
                bCP = false;
            }

        }
        //-------------------------------------
        private void pBInputMode_Click(object sender, EventArgs e)
        {
            // Only the "SEUIC" device type switches input methods; for any other type the tap does
            // nothing.
            if (Win32Api.strDeviceType == "SEUIC")
            {
                try
                {
                    // Alternates on each tap: if index 2 was set last, switch to the number
                    // method, otherwise select index 2. If the call throws, bIM is not changed and
                    // the next tap retries the same switch.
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
                catch (System.Exception ex)
                {

                }
                return;
            }
        }
        //------------------------------------------------------
        private delegate void _SafeQuitCall();
        /// <summary>
        /// These signatures match the lambdas handed to Invoke, and each Invoke call's argument
        /// array must match its delegate's parameter list.
        /// </summary>
        private delegate void _SafeSetWifiPictureCall(Bitmap bmpFile);
        private delegate void _SafeSetInputModePictureCall(Bitmap bmpFile);
        private delegate void _SafeSetTimeTextCall(string strText);
        private delegate void _SafeClickButtonCall();
    }
}
