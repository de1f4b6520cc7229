/*
 * Second-level menu form for a handheld scanner. On load it sets the Wi-Fi, Bluetooth printer and
 * input-mode icons according to Win32Api.strDeviceType, then places up to three menu buttons into
 * slots taken from Win32Api.iButtonX/iButtonY, showing an optional button only when the menu-ID
 * string contains its code. Load also starts two background threads: one refreshes the clock,
 * Wi-Fi icon and input-mode icon every second through Invoke-marshalled setters, and one waits on
 * the shared Win32Api.mQuitEvent and then closes the form. Button clicks open child dialogs
 * modally, passing on the user name, token, real name and branch captured by the constructor.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace CALMEVIA
{
    /// <summary>
    /// Besides the menu buttons, the status-bar picture boxes react to clicks: Bluetooth opens
    /// printer setup, Wi-Fi shows the input panel and posts a broadcast message, and input mode
    /// switches the SEUIC keyboard.
    /// </summary>
    public class StockScanQuerySecond : System.Windows.Forms.Form
    {
        /// <summary>
        /// The four user strings are stored only to be handed to each child dialog's constructor.
        /// </summary>
        private string strAuthToken;
        private string strRealName;
        private string strBranchName;
        private string strUserName;
        /// <summary>
        /// Searched in the Load handler for the codes that decide which optional buttons appear.
        /// </summary>
        private string strMenuID;
        /// <summary>
        /// Set to true in the Load handler only when the button is shown, and checked again in the
        /// click handler, so a hidden button opens nothing.
        /// </summary>
        private bool bStockScanQuery;
        private bool bScanCwbBranchSubmit;
        /// <summary>
        /// Started in the Load handler; aborted by safeQuit and by the ESC key.
        /// </summary>
        private System.Threading.Thread thTRDWifi;
        /// <summary>
        /// Blocks on Win32Api.mQuitEvent until another part of the program signals it.
        /// </summary>
        private System.Threading.Thread thTRDQuit;
        private System.Windows.Forms.MainMenu mainMenu1;
        private System.Windows.Forms.PictureBox pBStockScanSecond;
        private System.Windows.Forms.PictureBox pBWareHouseScanCwbBranchSubmit;
        private System.Windows.Forms.PictureBox pBCwbTrack;
        private System.Windows.Forms.PictureBox pBStockScan;
        private System.Windows.Forms.Label lbNameAndBranch;
        private System.Windows.Forms.Label lbTime;
        private System.Windows.Forms.PictureBox pBBT;
        private System.Windows.Forms.PictureBox pBWiFi;
        private PictureBox pBInputMode;
        private PictureBox pBCaps;
        /// <summary>
        /// Toggled by pBInputMode_Click on SEUIC devices; it starts false, so the first click
        /// selects keyboard index 2.
        /// </summary>
        private bool bIM = false;
        /// <summary>
        /// Copy of Win32Api.CapsLock, refreshed once a second by the Wi-Fi thread; it decides
        /// whether SEUIC input mode 3 shows the "A" or the "abc" icon.
        /// </summary>
        private bool bCP = false;
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;

        public StockScanQuerySecond(string strUName, string strAToken, string strRName, string strBName, string strMID)
        {
            InitializeComponent();
            strAuthToken = strAToken;
            strRealName = strRName;
            strBranchName = strBName;
            strUserName = strUName;
            strMenuID = strMID;
            lbNameAndBranch.Text = Win32Api.strCompanyInfo + " " + strBName + " " + strRName;
        }
        /// <summary>
        /// Sets the status icons once, lays out the menu buttons, then starts the two worker
        /// threads. The threads start last, so the layout flags are already set before any timed
        /// refresh.
        /// </summary>
        private void StockScanQuerySecond_Load(object sender, System.EventArgs e)
        {
            // Next free slot in Win32Api.iButtonX/iButtonY. Only visible buttons consume a slot,
            // so hidden buttons leave no gap. Example: a menu ID holding "P04" but not "P15" puts
            // CwbTrack in slot 0 and the submit button in slot 1.
            int iPosition = 0;
            pBStockScanSecond.Image = Properties.Resources.calmevia_bg_stock_scan_second;
            //===================增加PDA型号判断============================
            switch (Win32Api.strDeviceType)
            {
                // Any device type other than "UROVO" or "SEUIC" skips this block, leaving the
                // Wi-Fi, Bluetooth and input-mode icons as the designer left them.
                case "UROVO":
                    //Wifi按钮工作状态图标
                    try
                    {
                        // A power status of 1 counts as the Wi-Fi module being on; any other value
                        // shows the closed icon.
                        if (Urovo.Device.GetWlanPowerStatus() == 1)
                        {
                            //Wifi模块上电
                            pBWiFi.Image = Properties.Resources.calmevia_button_wireless;
                        }
                        else
                        {
                            pBWiFi.Image = Properties.Resources.calmevia_button_wireless_closed;
                        }

                        // When Bluetooth is powered, the icon shows connected only if
                        // jq_printer_open returns true, so the printer is opened as part of
                        // drawing the icon.
                        if (Urovo.Device.GetBthPowerStatus() == 1)
                        {
                            //蓝牙按钮工作状态图标
                            if (!JQSDK_ZH.JQSDK_JPL.jq_printer_open(8, 115200))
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
                            // When Bluetooth is off, the code tries to enable it. The icon stays
                            // closed either way in this pass, and only a failed enable shows the
                            // error dialog.
                            if (!Urovo.Device.EnableBthModule())
                            {
                                pBBT.Image = Properties.Resources.calmevia_button_bt_closed;
                                MessageErrorInfoForm MessageInfo = new MessageErrorInfoForm("打开蓝牙模块失败", "", "确定", "");
                                MessageInfo.Location = new System.Drawing.Point(20, 89);
                                MessageInfo.ShowDialog();
                            }
                            else
                            {
                                // A successful enable still leaves the closed icon, because no
                                // printer is opened on this path; pBBT_Click redraws the icon
                                // after printer setup.
                                pBBT.Image = Properties.Resources.calmevia_button_bt_closed;
                            }
                        }
                    }
                    catch (Exception)
                    {
                        // Any exception from the device calls above shows both Wi-Fi and Bluetooth
                        // as closed, whichever call threw.
                        pBWiFi.Image = Properties.Resources.calmevia_button_wireless_closed;
                        pBBT.Image = Properties.Resources.calmevia_button_bt_closed;
                    }
                    try
                    {
                        // Keyboard modes map 0 to "123", 1 to "abc" and 2 to "A". Any other value,
                        // or an exception, falls back to "123".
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
                    catch (Exception) { pBInputMode.Image = Properties.Resources.calmevia_button_input_123; }
                    break;

                // Same steps as the "UROVO" branch through the D300SysUI calls. Wi-Fi status is a
                // bool here, and Bluetooth counts as on only when BTGetStatus returns 1. The
                // input-mode icon is not set here; the first pass of the Wi-Fi thread sets it.
                case "SEUIC":
                    //Wifi按钮工作状态图标
                    try
                    {
                        if (SEUIC.D300CS.D300SysUI.GetWifiStatus())
                        {
                            //Wifi模块上电
                            pBWiFi.Image = Properties.Resources.calmevia_button_wireless;
                        }
                        else
                        {
                            pBWiFi.Image = Properties.Resources.calmevia_button_wireless_closed;
                        }

                        if (SEUIC.D300CS.D300SysUI.BTGetStatus() == 1)
                        {
                            //蓝牙按钮工作状态图标
                            if (!JQSDK_ZH.JQSDK_JPL.jq_printer_open(8, 115200))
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
                            if (!SEUIC.D300CS.D300SysUI.BTEnable())
                            {
                                pBBT.Image = Properties.Resources.calmevia_button_bt_closed;
                                MessageErrorInfoForm MessageInfo = new MessageErrorInfoForm("打开蓝牙模块失败", "", "确定", "");
                                MessageInfo.Location = new System.Drawing.Point(20, 89);
                                MessageInfo.ShowDialog();
                            }
                            else
                            {
                                pBBT.Image = Properties.Resources.calmevia_button_bt_closed;
                            }
                        }
                    }
                    catch (Exception)
                    {
                        pBWiFi.Image = Properties.Resources.calmevia_button_wireless_closed;
                        pBBT.Image = Properties.Resources.calmevia_button_bt_closed;
                    }
                    break;
            }
            // The tracking button is always shown and always takes slot 0, before the optional
            // buttons.
            pBCwbTrack.Image = Properties.Resources.calmevia_mainmenu_cwb_track;
            pBCwbTrack.Location = new Point(Win32Api.iButtonX[iPosition], Win32Api.iButtonY[iPosition]);
            iPosition++;
            // IndexOf returning -1 means the code is absent. The button is hidden and its flag
            // stays false, so no slot is consumed.
            if (strMenuID.IndexOf("P15") == -1)
            {
                pBStockScan.Image = Properties.Resources.calmevia_mainmenu_disable_stockscan_query;
                pBStockScan.Visible = false;
            }
            else
            {
                pBStockScan.Image = Properties.Resources.calmevia_mainmenu_stockscan_query;
                bStockScanQuery = true;
                pBStockScan.Location = new Point(Win32Api.iButtonX[iPosition], Win32Api.iButtonY[iPosition]);
                iPosition++;
            }

            // Same rule as above for the "P04" code and the submit button. Its slot depends on
            // whether "P15" already took slot 1.
            if (strMenuID.IndexOf("P04") == -1)
            {
                pBWareHouseScanCwbBranchSubmit.Image = Properties.Resources.calmevia_mainmenu_disable_scancwbbranch_submit;
                pBWareHouseScanCwbBranchSubmit.Visible = false;
            }
            else
            {
                pBWareHouseScanCwbBranchSubmit.Image = Properties.Resources.calmevia_mainmenu_scancwbbranch_submit;
                bScanCwbBranchSubmit = true;
                pBWareHouseScanCwbBranchSubmit.Location = new Point(Win32Api.iButtonX[iPosition], Win32Api.iButtonY[iPosition]);
                iPosition++;
            }

            //================增加PDA型号判断WIFI强弱=======================
            thTRDWifi = new System.Threading.Thread(new System.Threading.ThreadStart(WifiRSSIThread));
            // Background threads do not keep the process alive once the foreground threads end.
            thTRDWifi.IsBackground = true;
            thTRDWifi.Start();
            //=======================退出线程管理,专门管理退出事件===========================
            this.thTRDQuit = new System.Threading.Thread(new System.Threading.ThreadStart(QuitThread));
            thTRDQuit.IsBackground = true;
            thTRDQuit.Start();

        }
        /// <summary>
        /// Runs on thTRDQuit. WaitOne blocks until the shared quit event is signalled, then the
        /// thread waits 500 ms and calls safeQuit.
        /// </summary>
        private void QuitThread()
        {
            Win32Api.mQuitEvent.WaitOne();//阻塞进程，等待退出信号
            System.Threading.Thread.Sleep(500);
            safeQuit();
        }
        private delegate void _SafeQuitCall();
        /// <summary>
        /// Aborts the Wi-Fi thread first, so it stops marshalling updates onto the form, then
        /// closes the form. Because this runs on thTRDQuit, Close is normally routed through Invoke
        /// onto the UI thread.
        /// </summary>
        private void safeQuit()
        {
            try
            {
                thTRDWifi.Abort();
                if (this.InvokeRequired)
                    this.Invoke(new _SafeQuitCall(delegate()
                    {
                        this.Close();
                    }
                    ));
                else
                    this.Close();
            }
            catch (Exception ex)
            {
                // An exception whose Message differs from this literal string is shown in an error
                // dialog, with the stack trace as the detail text.
                if (ex.Message != "ThreadAbortException")
                {
                    MessageErrorInfoForm MessageInfo = new MessageErrorInfoForm(ex.Message.ToString(), ex.Message + "\r\n" + ex.StackTrace + "\r\n", "确定", "");
                    MessageInfo.Location = new System.Drawing.Point(20, 89);
                    MessageInfo.ShowDialog();
                }
            }
        }

        //===========读取WIFI线程==============================
        private void WifiRSSIThread()
        {
            // Loops until the thread is aborted. Each pass sleeps one second first, so the first
            // clock and icon update comes about a second after load.
            while (true)
            {
                System.Threading.Thread.Sleep(1000);
                //=====================增加PDA型号判断WIFI强弱=========================
                System.DateTime startTime = default(System.DateTime);
                startTime = System.DateTime.Now;
                // The "t" format gives the culture's short time pattern, for example hours and
                // minutes with no seconds, which fits the 40-pixel label.
                string strTime = startTime.ToString("t");
                safeSetTimeText(strTime);//=============都设置时间显示======================
                int iLevel;
                // Device types other than "SEUIC" and "UROVO" get only the clock update.
                switch (Win32Api.strDeviceType)
                {
                    case "SEUIC":
                        #region  =========================================    SEUIC D300扫描仪时间与信号强度处理==============================================
                        try
                        {
                            // When Wi-Fi is off, the icon is left as it was in this pass. A failed
                            // network check with Wi-Fi on shows the disconnected icon.
                            if (SEUIC.D300CS.D300SysUI.GetWifiStatus())
                            {
                                if (SEUIC.D300CS.D300SysUI.CheckNetworkStatus())
                                {
                                    iLevel = SEUIC.D300CS.D300SysUI.GetWifiStrength();
                                    // Levels 1 and 2 both show "bad", 3 shows "middle", and 4 or
                                    // any other value, including 0 or negative, shows "good".
                                    switch (iLevel)
                                    {
                                        case 1:
                                            safeSetWifiPicture(Properties.Resources.calmevia_button_wireless_rssi_bad);
                                            break;
                                        case 2:
                                            safeSetWifiPicture(Properties.Resources.calmevia_button_wireless_rssi_bad);
                                            break;
                                        case 3:
                                            safeSetWifiPicture(Properties.Resources.calmevia_button_wireless_rssi_middle);
                                            break;
                                        case 4:
                                            safeSetWifiPicture(Properties.Resources.calmevia_button_wireless_rssi_good);
                                            break;
                                        default:
                                            safeSetWifiPicture(Properties.Resources.calmevia_button_wireless_rssi_good);
                                            break;
                                    }
                                }
                                else
                                {
                                    safeSetWifiPicture(Properties.Resources.calmevia_button_wireless_disconnected);
                                }
                            }
                        }
                        catch (Exception) { }


                        // Refreshes bCP from the caps-lock state on the UI thread before the input
                        // mode is read, because case 3 below picks its icon from bCP.
                        safeClickButton();
                        try
                        {
                            // Index 1 maps to "123", 2 to "A", 3 to "A" or "abc" depending on bCP,
                            // 4 to handwriting, and anything else to "123". An exception also
                            // shows "123".
                            var iIndex = SEUIC.D300CS.D300SysUI.GetCurrentIM();
                            switch (iIndex)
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
                        catch (Exception) { safeSetInputModePicture(Properties.Resources.calmevia_button_input_123); };
                        #endregion
                        break;
                    case "UROVO":
                        #region  =======================================    UROVO扫描仪时间与信号强度处理==============================================

                        try
                        {
                            // Only a power status of 1 updates the icon; a powered-off module
                            // leaves the previous icon in place.
                            if (Urovo.Device.GetWlanPowerStatus() == 1)
                            {
                                iLevel = Urovo.Device.GetWlanSignalStrength();
                                // A reading of 0 means disconnected. Otherwise readings above -55
                                // are good, -55 through -75 inclusive are middle, and below -75
                                // are bad. Examples: -50 is good, -60 is middle, -80 is bad.
                                if (iLevel == 0)
                                {
                                    safeSetWifiPicture(Properties.Resources.calmevia_button_wireless_disconnected);
                                }
                                else if (iLevel > -55)
                                {
                                    safeSetWifiPicture(Properties.Resources.calmevia_button_wireless_rssi_good);
                                }
                                else if (iLevel <= -55 && iLevel >= -75)
                                {
                                    safeSetWifiPicture(Properties.Resources.calmevia_button_wireless_rssi_middle);
                                }
                                else
                                {
                                    safeSetWifiPicture(Properties.Resources.calmevia_button_wireless_rssi_bad);
                                }
                            }
                        }
                        catch (Exception) { }
                        try
                        {
                            // Same mapping as in the Load handler: 0 to "123", 1 to "abc", 2 to
                            // "A", and anything else or an exception to "123".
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
                        catch (Exception) { safeSetInputModePicture(Properties.Resources.calmevia_button_input_123); }
                        #endregion    
                        break;
                }       
            }
        }
        
        #region  =================按钮相应事件==============================
        /// <summary>
        /// ShowDialog blocks this form until the child dialog closes. The flag guard means a hidden
        /// button never opens the query.
        /// </summary>
        private void pBStockScan_Click(object sender, System.EventArgs e)
        {
            if (bStockScanQuery)
            {
                StockScanQuery ssq = new StockScanQuery(strUserName, strAuthToken, strRealName, strBranchName);
                ssq.ShowDialog();
            }
        }
        /// <summary>
        /// Unconditional, because this button is always shown.
        /// </summary>
        private void pBCwbTrack_Click(object sender, System.EventArgs e)
        {
            CwbTrackForm ct = new CwbTrackForm(strUserName, strAuthToken, strRealName, strBranchName);
            ct.ShowDialog();
        }

        #region  =============设置时间文本值=================
        private delegate void _SafeSetTimeTextCall(string strText);
        /// <summary>
        /// Called from the Wi-Fi thread. Control.Invoke is synchronous, so the worker waits until
        /// the UI thread has set the text. Direct assignment happens only when the call is already
        /// on the UI thread.
        /// </summary>
        private void safeSetTimeText(string strText)
        {
            if (this.lbTime.InvokeRequired)
            {
                _SafeSetTimeTextCall ssdc = new _SafeSetTimeTextCall(delegate(string strtext)
                {
                    this.lbTime.Text = strtext;
                });
                this.lbTime.Invoke(ssdc, new object[] { strText });
            }
            else
                this.lbTime.Text = strText;
        }
        #endregion
        
        
        #region  =============设置Wifi信号图片=================
        private delegate void _SafeSetWifiPictureCall(Bitmap bmpFile);
        /// <summary>
        /// Same marshalling pattern as safeSetTimeText, applied to the Wi-Fi icon; both the
        /// Load-time code and the worker thread end up setting pBWiFi.Image.
        /// </summary>
        private void safeSetWifiPicture(Bitmap bmpFile)
        {
            if (this.pBWiFi.InvokeRequired)
            {
                _SafeSetWifiPictureCall sswf = new _SafeSetWifiPictureCall(delegate(Bitmap bmpfile)
                {
                    this.pBWiFi.Image = bmpfile;
                });
                this.pBWiFi.Invoke(sswf, new object[] { bmpFile });
            }
            else
            {
                this.pBWiFi.Image = bmpFile;
            }
        }
        #endregion



        #region  =============设置系统IM图片=================
        private delegate void _SafeSetInputModePictureCall(Bitmap bmpFile);
        /// <summary>
        /// Same marshalling pattern for the input-mode icon, which the Wi-Fi thread rewrites every
        /// second.
        /// </summary>
        private void safeSetInputModePicture(Bitmap bmpFile)
        {
            if (this.pBInputMode.InvokeRequired)
            {
                _SafeSetInputModePictureCall sswf = new _SafeSetInputModePictureCall(delegate(Bitmap bmpfile)
                {
                    this.pBInputMode.Image = bmpfile;
                });
                this.pBInputMode.Invoke(sswf, new object[] { bmpFile });
            }
            else
            {
                this.pBInputMode.Image = bmpFile;
            }

        }
        #endregion
        /// <summary>
        /// Guarded by the flag set in the Load handler, like the stock-scan button.
        /// </summary>
        private void pBWareHouseScanCwbBranchSubmit_Click(object sender, System.EventArgs e)
        {
            if (bScanCwbBranchSubmit)
            {
                WareHouseScanCwbBranchSubmit wshs = new WareHouseScanCwbBranchSubmit(strUserName, strAuthToken, strRealName, strBranchName);
                wshs.ShowDialog();
            }
        }
        #endregion

        //==================================按键选择显示输入法==========================================
        private void StockScanQuerySecond_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            // KeyPreview is set in InitializeComponent, so the form sees these keys before the
            // focused control does. The key code is compared after a cast to char on both sides.
            char key = (char)e.KeyValue;
            switch (key)
            {
                // ESC closes the form directly without signalling mQuitEvent, so the quit thread
                // is aborted here instead of being left waiting, and the Wi-Fi thread is aborted
                // before Close.
                case (char)Keys.Escape:                      //ESC键
                    this.thTRDQuit.Abort();
                    thTRDWifi.Abort();
                    this.Close();
                    break;
                // F11 and F12 both toggle the input panel. Win32Api.bSIP is shared with other
                // forms and with pBWiFi_Click, so it records visibility across the program.
                case (char)Keys.F11:                      //F11显示输入法
                case (char)Keys.F12:                      //F12显示输入法                    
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

        //===========选择蓝牙打印机按钮事件============================
        private void pBBT_Click(object sender, System.EventArgs e)
        {
            // The setup dialog is modal. Afterwards its bConnected result decides the icon, and if
            // it reports not connected the code tries opening the printer itself before choosing
            // between the connected and closed icons.
            var configForm = new BTPrinterCfgForm();
            configForm.ShowDialog();
            //蓝牙按钮工作状态图标
            try
            {
                if (configForm.bConnected)
                {
                    pBBT.Image = Properties.Resources.calmevia_button_bt;
                }
                else
                {
                    if (!JQSDK_ZH.JQSDK_JPL.jq_printer_open(8, 115200))
                    {
                        pBBT.Image = Properties.Resources.calmevia_button_bt_closed;
                    }
                    else
                    {
                        pBBT.Image = Properties.Resources.calmevia_button_bt;
                    }
                }
            }
            catch (Exception) { }
        }

        //===========选择wifi按钮事件============================
        private void pBWiFi_Click(object sender, System.EventArgs e)
        {
            #region    ==============显示手写输入法=====================================
            // Setting bSIP to true keeps the flag in step, so the next F11/F12 press hides the
            // panel.
            Win32Api.SipShowIM(Win32Api.SIPF_ON);
            Win32Api.bSIP = true;
            #endregion
            // PostMessage queues the message and returns without waiting for any receiver to
            // handle it.
            Win32Api.PostMessage((IntPtr)Win32Api.HWND_BROADCAST, 0x8064u, 1, (IntPtr)515);
        }
        private delegate void _SafeClickButtonCall();
        /// <summary>
        /// Runs pBCaps_Click on the UI thread. Passing null for sender and args is fine because the
        /// handler reads neither.
        /// </summary>
        private void safeClickButton()
        {
            if (this.InvokeRequired)
                this.Invoke(new _SafeClickButtonCall(delegate()
                {
                    pBCaps_Click(null, null);
                }));
            else
                pBCaps_Click(null, null);
        }
        /// <summary>
        /// pBCaps is hidden, so this normally runs through safeClickButton once a second, not from
        /// a user click.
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
        /// On SEUIC devices each click alternates between SetNumberIM and keyboard index 2. The
        /// icon is not changed here; the Wi-Fi thread picks up the new mode on its next pass. On
        /// UROVO devices the click does nothing.
        /// </summary>
        private void pBInputMode_Click(object sender, EventArgs e)
        {
            switch (Win32Api.strDeviceType)
            {
                case "SEUIC":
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
                    catch (Exception) { }
                    break;
                case "UROVO":
                    break;
            }
        }
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Designer components are released only on an explicit Dispose; a finalizer call with
            // disposing false goes straight to the base class.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.pBStockScanSecond = new System.Windows.Forms.PictureBox();
            this.pBWareHouseScanCwbBranchSubmit = new System.Windows.Forms.PictureBox();
            this.pBCwbTrack = new System.Windows.Forms.PictureBox();
            this.pBStockScan = new System.Windows.Forms.PictureBox();
            this.lbNameAndBranch = new System.Windows.Forms.Label();
            this.lbTime = new System.Windows.Forms.Label();
            this.pBBT = new System.Windows.Forms.PictureBox();
            this.pBWiFi = new System.Windows.Forms.PictureBox();
            this.pBInputMode = new System.Windows.Forms.PictureBox();
            this.pBCaps = new System.Windows.Forms.PictureBox();
            this.SuspendLayout();
            // 
            // pBStockScanSecond
            // 
            this.pBStockScanSecond.Location = new System.Drawing.Point(0, 0);
            this.pBStockScanSecond.Name = "pBStockScanSecond";
            this.pBStockScanSecond.Size = new System.Drawing.Size(240, 320);
            // 
            // pBWareHouseScanCwbBranchSubmit
            // 
            this.pBWareHouseScanCwbBranchSubmit.Location = new System.Drawing.Point(160, 30);
            this.pBWareHouseScanCwbBranchSubmit.Name = "pBWareHouseScanCwbBranchSubmit";
            this.pBWareHouseScanCwbBranchSubmit.Size = new System.Drawing.Size(75, 83);
            this.pBWareHouseScanCwbBranchSubmit.Click += new System.EventHandler(this.pBWareHouseScanCwbBranchSubmit_Click);
            // 
            // pBCwbTrack
            // 
            this.pBCwbTrack.Location = new System.Drawing.Point(82, 30);
            this.pBCwbTrack.Name = "pBCwbTrack";
            this.pBCwbTrack.Size = new System.Drawing.Size(75, 83);
            this.pBCwbTrack.Click += new System.EventHandler(this.pBCwbTrack_Click);
            // 
            // pBStockScan
            // 
            this.pBStockScan.Location = new System.Drawing.Point(4, 30);
            this.pBStockScan.Name = "pBStockScan";
            this.pBStockScan.Size = new System.Drawing.Size(75, 83);
            this.pBStockScan.Click += new System.EventHandler(this.pBStockScan_Click);
            // 
            // lbNameAndBranch
            // 
            this.lbNameAndBranch.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(126)), ((System.Byte)(210)));
            this.lbNameAndBranch.Font = new System.Drawing.Font("NSimSun", 11F, System.Drawing.FontStyle.Regular);
            this.lbNameAndBranch.ForeColor = System.Drawing.Color.White;
            this.lbNameAndBranch.Location = new System.Drawing.Point(0, 300);
            this.lbNameAndBranch.Name = "lbNameAndBranch";
            this.lbNameAndBranch.Size = new System.Drawing.Size(240, 20);
            this.lbNameAndBranch.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // lbTime
            // 
            this.lbTime.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(154)), ((System.Byte)(255)));
            this.lbTime.ForeColor = System.Drawing.Color.White;
            this.lbTime.Location = new System.Drawing.Point(200, 5);
            this.lbTime.Name = "lbTime";
            this.lbTime.Size = new System.Drawing.Size(40, 14);
            this.lbTime.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // pBBT
            // 
            this.pBBT.Location = new System.Drawing.Point(184, 0);
            this.pBBT.Name = "pBBT";
            this.pBBT.Size = new System.Drawing.Size(16, 26);
            this.pBBT.Click += new System.EventHandler(this.pBBT_Click);
            // 
            // pBWiFi
            // 
            this.pBWiFi.Location = new System.Drawing.Point(167, 0);
            this.pBWiFi.Name = "pBWiFi";
            this.pBWiFi.Size = new System.Drawing.Size(17, 26);
            this.pBWiFi.Click += new System.EventHandler(this.pBWiFi_Click);
            // 
            // pBInputMode
            // 
            this.pBInputMode.Location = new System.Drawing.Point(154, 0);
            this.pBInputMode.Name = "pBInputMode";
            this.pBInputMode.Size = new System.Drawing.Size(13, 26);
            this.pBInputMode.Click += new System.EventHandler(this.pBInputMode_Click);
            // 
            // pBCaps
            // 
            this.pBCaps.Location = new System.Drawing.Point(135, 0);
            this.pBCaps.Name = "pBCaps";
            this.pBCaps.Size = new System.Drawing.Size(13, 26);
            this.pBCaps.Visible = false;
            this.pBCaps.Click += new System.EventHandler(this.pBCaps_Click);
            // 
            // StockScanQuerySecond
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(238, 295);
            this.Controls.Add(this.pBCaps);
            this.Controls.Add(this.pBInputMode);
            this.Controls.Add(this.lbTime);
            this.Controls.Add(this.pBBT);
            this.Controls.Add(this.pBWiFi);
            this.Controls.Add(this.lbNameAndBranch);
            this.Controls.Add(this.pBWareHouseScanCwbBranchSubmit);
            this.Controls.Add(this.pBCwbTrack);
            this.Controls.Add(this.pBStockScan);
            this.Controls.Add(this.pBStockScanSecond);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "StockScanQuerySecond";
            this.Text = "库存盘点二级";
            this.Load += new System.EventHandler(this.StockScanQuerySecond_Load);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.StockScanQuerySecond_KeyDown);
            this.ResumeLayout(false);

        }
        #endregion
    }
}
