/*
 * Shows a batch-detail text, passed in by the caller, in a multiline box under a status bar with
 * Wi-Fi, Bluetooth and input-mode icons and a clock. Load sets the first icon states for the
 * device type in Win32Api.strDeviceType, then starts two background threads. One thread refreshes
 * the clock, Wi-Fi icon and input-mode icon every second. The other waits on Win32Api.mQuitEvent
 * and then closes the form. The worker threads change controls only through the Invoke-based
 * safeSet helpers, and the threads are created only in Load, so safeQuit and the Enter/Escape keys
 * rely on Load having run.
 */
using System;
using System.Windows.Forms;
using System.Threading;
using SEUIC.D300CS;
using System.Drawing;

namespace CALMEVIA
{
    public partial class DeliverPodForqueryBatchDetail : Form
    {
        private string strAuthToken = null;
        /// <summary>
        /// Polling thread for clock, Wi-Fi and input-mode icons; created in Load and aborted by
        /// safeQuit or by the Enter and Escape keys.
        /// </summary>
        private Thread thTRDWifi;
        /// <summary>
        /// Thread that blocks on Win32Api.mQuitEvent; created in Load and aborted only by the
        /// Escape key.
        /// </summary>
        private Thread thTRDQuit;
        /// <summary>
        /// Tracks which input method pBInputMode_Click chose last on SEUIC devices. It starts
        /// false, so the first click selects IM index 2 and sets it true; the next click goes back
        /// to the number IM.
        /// </summary>
        private bool bIM = false;
        /// <summary>
        /// Copy of the caps-lock state, written by pBCaps_Click on the UI thread and read by the
        /// polling thread to pick the A or abc icon when the SEUIC IM mode is 3.
        /// </summary>
        private bool bCP = false;

        /// <summary>
        /// strBatchDetail is shown as given. The bottom label joins Win32Api.strCompanyInfo, the
        /// branch name and strRName with single spaces; for example "C", "B1" and "R1" give "C B1
        /// R1".
        /// </summary>
        public DeliverPodForqueryBatchDetail(string strUName, string strAToken, string strRName, string strBName, string strBatchDetail)
        {
            InitializeComponent();
            strAuthToken = strAToken;
            // The background picture box is the full 240x320 client size, so this image sits
            // behind every other control.
            pbDeliverPodForqueryBatchDetail.Image = CALMEVIA.Properties.Resources.calmevia_bg_deliver_pod_forquery_detail;
            lbNameAndBranch.Text = Win32Api.strCompanyInfo + " " + strBName + " " + strRName;
            tbPodForqueryBatchDetail.Text = strBatchDetail;
        }

        #region [pBBT_Click, 点击蓝牙图标]
        // 点击蓝牙图标
        private void pBBT_Click(object sender, EventArgs e)
        {
            // ShowDialog is modal, so bConnected is read only after the configuration dialog has
            // closed.
            BTPrinterCfgForm form = new BTPrinterCfgForm();
            form.ShowDialog();
            try
            {
                // A connection reported by the dialog shows the connected icon directly. Otherwise
                // the printer is opened with the same arguments Load uses, and the icon follows
                // whether that open succeeds. An exception leaves the icon unchanged.
                if (form.bConnected)
                {
                    pBBT.Image = CALMEVIA.Properties.Resources.calmevia_button_bt;
                }
                else
                {
                    //判断蓝牙是否打开
                    if (!JQSDK_ZH.JQSDK_JPL.jq_printer_open(8, 115200))
                    {
                        pBBT.Image = CALMEVIA.Properties.Resources.calmevia_button_bt_closed;
                    }
                    else
                    {
                        pBBT.Image = CALMEVIA.Properties.Resources.calmevia_button_bt;
                    }
                }
            }
            catch (Exception) { }
        }
        #endregion

        #region [pBWiFi_Click, 点击WiFi图标]
        // 点击WiFi图标
        private void pBWiFi_Click(object sender, EventArgs e)
        {
            // Shows the soft input panel and records it in the shared Win32Api.bSIP flag, so the
            // F11/F12 toggle in the key handler starts from the right state. It then posts a
            // message to all top-level windows.
            Win32Api.SipShowIM(Win32Api.SIPF_ON);
            Win32Api.bSIP = true;
            Win32Api.PostMessage((IntPtr)Win32Api.HWND_BROADCAST, 0x8064, 1, (IntPtr)0x203);
        }
        #endregion

        #region [WifiRSSIThread, WIFI信号强度检测及时间更新线程函数]
        // WIFI信号强度检测及时间更新
        private void WifiRSSIThread()
        {
            // The loop has no exit condition. It ends only when the thread is aborted or the
            // process exits, which a background thread does not prevent.
            while (true)
            {
                int nCurWifiRSSI;
                DateTime dtTime;
                string strTime;

                // Sleeping first means the first refresh comes about one second after Load; until
                // then the icons set in Load stay visible.
                Thread.Sleep(1000);

                dtTime = System.DateTime.Now;
                // The "t" format is the current culture's short time pattern, such as 14:05 or
                // 2:05 PM, shown in a 40-pixel-wide label.
                strTime = dtTime.ToString("t");

                safeSetTimeText(strTime);

                // Only "SEUIC" and "UROVO" are handled; for any other device type only the clock
                // is updated.
                switch (Win32Api.strDeviceType)
                {
                    case "SEUIC":
                        try
                        {
                            // When GetWifiStatus is false, the Wi-Fi icon is left as it was, for
                            // example the closed icon from Load. The disconnected icon appears
                            // only when Wi-Fi is on but CheckNetworkStatus fails.
                            if (D300SysUI.GetWifiStatus())
                            {
                                if (D300SysUI.CheckNetworkStatus())
                                {
                                    nCurWifiRSSI = D300SysUI.GetWifiStrength();
                                    // Strength 1 and 2 both show the bad icon, 3 shows middle, and
                                    // 4 or any other value, including 0, shows good.
                                    switch (nCurWifiRSSI)
                                    {
                                        case 1:
                                            safeSetWifiPicture(CALMEVIA.Properties.Resources.calmevia_button_wireless_rssi_bad);
                                            break;
                                        case 2:
                                            safeSetWifiPicture(CALMEVIA.Properties.Resources.calmevia_button_wireless_rssi_bad);
                                            break;
                                        case 3:
                                            safeSetWifiPicture(CALMEVIA.Properties.Resources.calmevia_button_wireless_rssi_middle);
                                            break;
                                        case 4:
                                            safeSetWifiPicture(CALMEVIA.Properties.Resources.calmevia_button_wireless_rssi_good);
                                            break;
                                        default:
                                            safeSetWifiPicture(CALMEVIA.Properties.Resources.calmevia_button_wireless_rssi_good);
                                            break;
                                    }
                                }
                                else
                                {
                                    safeSetWifiPicture(CALMEVIA.Properties.Resources.calmevia_button_wireless_disconnected);
                                }
                            }
                        }
                        catch (Exception) { }

                        //点击大小写输入切换
                        safeClickButton();

                        //输入法状态
                        try
                        {
                            // safeClickButton has just refreshed bCP on the UI thread, so case 3
                            // below sees the current caps-lock state.
                            switch (D300SysUI.GetCurrentIM())
                            {
                                case 1:
                                    safeSetInputModePicture(CALMEVIA.Properties.Resources.calmevia_button_input_123);
                                    break;
                                case 2:
                                    safeSetInputModePicture(CALMEVIA.Properties.Resources.calmevia_button_input_A);
                                    break;
                                case 3:
                                    // Mode 3 shows A while caps lock is on and abc otherwise, so
                                    // one mode value has two icons.
                                    if (bCP == false)
                                    {
                                        safeSetInputModePicture(CALMEVIA.Properties.Resources.calmevia_button_input_abc);
                                    }
                                    else
                                    {
                                        safeSetInputModePicture(CALMEVIA.Properties.Resources.calmevia_button_input_A);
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
                        catch (Exception)
                        {
                            // Any failure reading the IM shows the 123 icon, the same as an
                            // unknown mode.
                            safeSetInputModePicture(CALMEVIA.Properties.Resources.calmevia_button_input_123);
                        }
                        break;
                    case "UROVO":
                        try
                        {
                            // With WLAN power not equal to 1 the icon is left unchanged rather
                            // than set to closed.
                            if (Urovo.Device.GetWlanPowerStatus() == 1)
                            {
                                nCurWifiRSSI = Urovo.Device.GetWlanSignalStrength();
                                // 0 means disconnected. Otherwise, for example, -50 is above -55
                                // and shows good, -60 shows middle, and -80 shows bad; -55 and -75
                                // themselves count as middle.
                                if (nCurWifiRSSI == 0)
                                {
                                    safeSetWifiPicture(CALMEVIA.Properties.Resources.calmevia_button_wireless_disconnected);
                                }
                                else if (nCurWifiRSSI > -55)
                                {
                                    safeSetWifiPicture(CALMEVIA.Properties.Resources.calmevia_button_wireless_rssi_good);
                                }
                                else if (nCurWifiRSSI <= -55 && nCurWifiRSSI >= -75)
                                {
                                    safeSetWifiPicture(CALMEVIA.Properties.Resources.calmevia_button_wireless_rssi_middle);
                                }
                                else
                                {
                                    safeSetWifiPicture(CALMEVIA.Properties.Resources.calmevia_button_wireless_rssi_bad);
                                }
                            }
                        }
                        catch (Exception) { }

                        //输入法状态
                        try
                        {
                            // Urovo modes 0/1/2 map to 123/abc/A without any caps-lock check; this
                            // branch never calls safeClickButton.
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
                        catch (Exception)
                        {
                            safeSetInputModePicture(CALMEVIA.Properties.Resources.calmevia_button_input_123);
                        }
                        break;
                }
            }
        }
        #endregion

        #region [safeSetInputModePicture, WifiRSSIThread线程安全设置输入法图片]
        // WifiRSSIThread线程安全设置输入法图片
        private delegate void _SafeSetInputModePictureCall(System.Drawing.Bitmap bmpFile);
        /// <summary>
        /// Invoke is synchronous, so the polling thread waits until the UI thread has set the
        /// image. A call already on the UI thread sets it directly.
        /// </summary>
        private void safeSetInputModePicture(System.Drawing.Bitmap bmpFile)
        {
            if (this.pBInputMode.InvokeRequired)
            {
                _SafeSetInputModePictureCall d = new _SafeSetInputModePictureCall((bmpfile) =>
                {
                    pBInputMode.Image = bmpfile;
                });
                this.pBInputMode.Invoke(d, new object[] { bmpFile });
            }
            else
            {
                pBInputMode.Image = bmpFile;
            }
        }
        #endregion

        #region [safeSetWifiPicture, WifiRSSIThread线程安全设置WiFi图片]
        // WifiRSSIThread线程安全设置WiFi图片
        private delegate void _SafeSetWifiPictureCall(System.Drawing.Bitmap bmpFile);
        /// <summary>
        /// Same pattern for the Wi-Fi icon, the control the polling thread updates most often.
        /// </summary>
        private void safeSetWifiPicture(System.Drawing.Bitmap bmpFile)
        {
            if (this.pBWiFi.InvokeRequired)
            {
                _SafeSetWifiPictureCall d = new _SafeSetWifiPictureCall((bmpfile) =>
                {
                    pBWiFi.Image = bmpfile;
                });
                this.pBWiFi.Invoke(d, new object[] { bmpFile});
            }
            else
            {
                pBWiFi.Image = bmpFile;
            }
        }
        #endregion

        #region [safeSetTimeText, WifiRSSIThread线程安全设置时间文本显示]
        // WifiRSSIThread线程安全设置时间文本显示
        private delegate void _SafeSetTimeTextCall(string strText);
        /// <summary>
        /// Marshals the clock text from the polling thread once per second; InvokeRequired is
        /// checked on the label itself.
        /// </summary>
        private void safeSetTimeText(string strText)
        {
            if (this.lbTime.InvokeRequired)
            {
                _SafeSetTimeTextCall d = new _SafeSetTimeTextCall((strtext) =>
                {
                    this.lbTime.Text = strtext;
                });
                this.lbTime.Invoke(d, new object[] { strText });
            }
            else
            {
                this.lbTime.Text = strText;
            }
        }
        #endregion

        #region [DeliverPodForqueryBatchDetail_Load, 加载事件(程序开始执行)]
        //加载事件(程序开始执行)
        private void DeliverPodForqueryBatchDetail_Load(object sender, EventArgs e)
        {
            // 判断机型，设置WIFI、蓝牙状态
            switch (Win32Api.strDeviceType)
            {
                // The first Wi-Fi icon is only on or closed. Signal-level icons replace it on the
                // polling thread's first tick.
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
                        // If Bluetooth is not powered, Load tries to enable it. Failure shows a
                        // modal error at (20, 89) before the threads start. Either outcome shows
                        // the closed icon, because only the already-powered path tries to open the
                        // printer.
                        if (Urovo.Device.GetBthPowerStatus() != 1)
                        {
                            if (!Urovo.Device.EnableBthModule())
                            {
                                pBBT.Image = CALMEVIA.Properties.Resources.calmevia_button_bt_closed;
                                MessageErrorInfoForm frmMsgInfo = new MessageErrorInfoForm("打开蓝牙模块失败",
                                        "", "确定", "");
                                frmMsgInfo.Location = new Point(20, 89);
                                frmMsgInfo.ShowDialog();
                            }
                            else
                            {
                                pBBT.Image = CALMEVIA.Properties.Resources.calmevia_button_bt_closed;
                            }
                        }
                        else
                        {
                            //判断蓝牙是否打开
                            if (!JQSDK_ZH.JQSDK_JPL.jq_printer_open(8, 115200))
                            {
                                pBBT.Image = CALMEVIA.Properties.Resources.calmevia_button_bt_closed;
                            }
                            else
                            {
                                pBBT.Image = CALMEVIA.Properties.Resources.calmevia_button_bt;
                            }
                        }
                    }
                    catch (Exception)
                    {
                        // Any exception in the Wi-Fi or Bluetooth checks shows both icons as
                        // closed.
                        pBWiFi.Image = CALMEVIA.Properties.Resources.calmevia_button_wireless_closed;
                        pBBT.Image = CALMEVIA.Properties.Resources.calmevia_button_bt_closed;
                    }

                    //输入法状态
                    try
                    {
                        // Same mode-to-icon mapping as the UROVO polling branch, so the icon does
                        // not change at the first tick unless the mode does.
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
                    catch (Exception)
                    {
                        pBInputMode.Image = CALMEVIA.Properties.Resources.calmevia_button_input_123;
                    }

                    break;
                // The SEUIC branch sets no input-mode icon here; pBInputMode stays empty until the
                // polling thread's first tick.
                case "SEUIC":
                    try
                    {
                        // 判断返回值，设置WIFI状态
                        if (D300SysUI.GetWifiStatus())
                        {
                            pBWiFi.Image = CALMEVIA.Properties.Resources.calmevia_button_wireless;
                        }
                        else
                        {
                            pBWiFi.Image = CALMEVIA.Properties.Resources.calmevia_button_wireless_closed;
                        }
                        if (D300SysUI.BTGetStatus() != 1)
                        {
                            if (!D300SysUI.BTEnable())
                            {
                                pBBT.Image = CALMEVIA.Properties.Resources.calmevia_button_bt_closed;
                                MessageErrorInfoForm frmMsgInfo = new MessageErrorInfoForm("打开蓝牙模块失败",
                                        "", "确定", "");
                                frmMsgInfo.Location = new Point(20, 89);
                                frmMsgInfo.ShowDialog();
                            }
                            else
                            {
                                pBBT.Image = CALMEVIA.Properties.Resources.calmevia_button_bt_closed;
                            }
                        }
                        else
                        {
                            //判断蓝牙是否打开
                            if (!JQSDK_ZH.JQSDK_JPL.jq_printer_open(8, 115200))
                            {
                                pBBT.Image = CALMEVIA.Properties.Resources.calmevia_button_bt_closed;
                            }
                            else
                            {
                                pBBT.Image = CALMEVIA.Properties.Resources.calmevia_button_bt;
                            }
                        }
                    }
                    catch (Exception)
                    {
                        pBWiFi.Image = CALMEVIA.Properties.Resources.calmevia_button_wireless_closed;
                        pBBT.Image = CALMEVIA.Properties.Resources.calmevia_button_bt_closed;
                    }
                    break;
            }
            //启动WIFI检测线程及退出线程
            thTRDWifi = new Thread(WifiRSSIThread);
            // Background threads do not keep the process alive. They are started last, after the
            // initial icons are set.
            thTRDWifi.IsBackground = true;
            thTRDWifi.Start();
            thTRDQuit = new Thread(QuitThread);
            thTRDQuit.IsBackground = true;
            thTRDQuit.Start();
        }
        #endregion

        #region [QuitThread, 退出线程]
        // 退出线程
        private void QuitThread()
        {
            // Blocks until Win32Api.mQuitEvent is signalled; nothing in this form signals it.
            Win32Api.mQuitEvent.WaitOne();

            //安全退出
            safeQuit();
        }
        #endregion

        #region [safeQuit, QuitThread线程安全退出]
        // QuitThread线程安全退出
        private delegate void _SafeQuitCall();
        private void safeQuit()
        {
            // Runs on thTRDQuit. The polling thread is aborted first, then Close is marshalled to
            // the UI thread that owns the form.
            thTRDWifi.Abort();
            if (this.InvokeRequired)
            {
                _SafeQuitCall d = new _SafeQuitCall(() =>
                {
                    this.Close();
                });
                // The empty argument array matches the parameterless _SafeQuitCall delegate.
                this.Invoke(d, new object[] { });
            }
            else
            {
                this.Close();
            }
        }
        #endregion

        #region [DeliverPodForqueryBatchDetail_KeyDown, 键盘事件]
        private void DeliverPodForqueryBatchDetail_KeyDown(object sender, KeyEventArgs e)
        {
            // 按键编码请参考C#系统键盘编码对照表
            switch (e.KeyCode)
            {
                // Enter aborts only the polling thread before closing. The quit thread is left
                // blocked on its event as a background thread.
                case Keys.Enter:     // 0x0D Enter
                    thTRDWifi.Abort();
                    this.Close();
                    break;
                case Keys.Escape:    // 0x1B Cancel / Esc
                    // Escape aborts both worker threads before closing the form.
                    thTRDQuit.Abort();
                    thTRDWifi.Abort();
                    this.Close();
                    break;
                // F11 and F12 share one toggle. Its state lives in the global Win32Api.bSIP, which
                // pBWiFi_Click also sets to true.
                case Keys.F11:      // 0x7a [EC30]输入法 / [IT3300]退出 / 左上角红色按键
                case Keys.F12:      // 0x7b [EC30]退出键 / [IT3300]输入法 / 左上角蓝色按键
                    // 显示/隐藏输入法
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

        #region [safeClickButton, WifiRSSIThread线程安全Click事件(无参数)]
        // WifiRSSIThread线程安全Click事件(无参数)
        private delegate void _SafeClickButtonCall();
        /// <summary>
        /// Called on every SEUIC polling tick. It runs pBCaps_Click on the UI thread with null
        /// sender and args, which that handler does not read.
        /// </summary>
        private void safeClickButton()
        {
            if (this.InvokeRequired)
            {
                _SafeClickButtonCall d = new _SafeClickButtonCall(() =>
                {
                    this.pBCaps_Click(null, null);
                });
                this.Invoke(d, new object[] { });
            }
            else
            {
                this.pBCaps_Click(null, null);
            }
        }
        #endregion

        #region [pBCaps_Click, 大小写状态检测]
        // 大小写状态检测
        private void pBCaps_Click(object sender, EventArgs e)
        {
            // Copies Win32Api.CapsLock into bCP. pBCaps is hidden, so this mostly runs through
            // safeClickButton rather than a user click.
            if (Win32Api.CapsLock)
            {
                bCP = true;
            }
            else
            {
                bCP = false;
            }
        }
        #endregion

        #region [pBInputMode_Click, 点击输入法图标]
        // 点击输入法图标，数字与字母输入法切换
        private void pBInputMode_Click(object sender, EventArgs e)
        {
            // Only SEUIC devices react; on other device types the click does nothing.
            if (Win32Api.strDeviceType == "SEUIC")
            {
                try
                {
                    // bIM records only this form's last choice and is never read back from
                    // GetCurrentIM. If the IM was changed elsewhere, a click may select the mode
                    // already active. Exceptions leave bIM unchanged.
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
                catch (Exception) { }
            }
        }
        #endregion
    }
}
