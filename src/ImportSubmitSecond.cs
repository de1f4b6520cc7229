/*
 * Presents a second-level inbound-scanning menu with up to four picture-box buttons, each of which
 * opens a modal child form with the signed-in user's name, token, real name and branch. On load it
 * reads the handheld's Wi-Fi, Bluetooth and keyboard-mode state for the device type in
 * Win32Api.strDeviceType. It then shows only the buttons whose codes appear in the menu ID string
 * and packs them, in a fixed order, into the shared Win32Api.iButtonX/iButtonY slots. Two
 * background threads follow: one refreshes the clock, Wi-Fi icon and input-mode icon every second,
 * and the other blocks on Win32Api.mQuitEvent and closes the form when it is signalled. Controls
 * touched from those threads are updated through helpers that marshal the change onto the UI
 * thread with Invoke.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Threading;

namespace CALMEVIA
{
    /// <summary>
    /// Borderless form with KeyPreview on, so the KeyDown handler sees Escape and F11/F12 before
    /// any child control does.
    /// </summary>
    public class ImportSubmitSecond : System.Windows.Forms.Form
    {
        private System.Windows.Forms.MainMenu mainMenu1;
        /// <summary>
        /// Full-size 240x320 background image; it is added to Controls last, so it sits at the back
        /// of the z-order and the buttons and status icons draw over it.
        /// </summary>
        private System.Windows.Forms.PictureBox pBImportSubmitSecond;
        private System.Windows.Forms.PictureBox pBWarehouseCatchCargoSubmitSecond;
        private System.Windows.Forms.PictureBox pBWarehouseImportSubmitSecond;
        private System.Windows.Forms.PictureBox pBCustomerBackImportSubmitSecond;

        private System.ComponentModel.IContainer components;

        private System.Windows.Forms.Label lbNameAndBranch;

        /// <summary>
        /// Session values copied once in the constructor; the first four are passed on unchanged to
        /// every child form that the buttons open.
        /// </summary>
        private string strAuthToken;
        private string strRealName;
        private string strBranchName;
        private string strUserName;
        /// <summary>
        /// Searched by substring in Load for permission codes; it must not be null, or the IndexOf
        /// calls in Load throw.
        /// </summary>
        private string strMenuID;

        //菜单按钮
        private bool bWareHouseCatchCargoSubmit;
        /// <summary>
        /// Together with bWareHouseCatchCargoSubmit above, these flags gate the click handlers;
        /// each starts false and is set to true only in Load, when its button is made visible.
        /// </summary>
        private bool bImportSubmitForm;
        private bool bCustomerBackImportSubmit;
        private bool bWareHouseExportTH;

        /// <summary>
        /// Created only when Win32Api.bVirtualMachineDebug is false, so it stays null in that mode;
        /// every Abort call on it is guarded by the same flag.
        /// </summary>
        private System.Threading.Thread thTRDWifi;
        /// <summary>
        /// Always created in Load; it waits for the shared quit event and then closes this form.
        /// </summary>
        private System.Threading.Thread thTRDQuit;

        private System.Windows.Forms.Label lbTime;
        private System.Windows.Forms.PictureBox pBBT;
        private System.Windows.Forms.PictureBox pBWiFi;
        private System.Windows.Forms.PictureBox pBInputMode;
        private System.Windows.Forms.PictureBox pBCaps;

        private System.Windows.Forms.PictureBox pBWareHouseExportTH;
        /// <summary>
        /// Flipped only by pBInputMode_Click and never read back from the device, so it records
        /// which mode this form last requested, not the current mode.
        /// </summary>
        private bool bIM = false;//false是默认123，true是字母大写
        /// <summary>
        /// Mirrors Win32Api.CapsLock; safeClickButton refreshes it every second, and it decides
        /// whether input-method index 3 shows the upper-case or lower-case icon.
        /// </summary>
        private bool bCP = false;

        /// <summary>
        /// InitializeComponent must run before the field assignments, because lbNameAndBranch
        /// exists only after it has run.
        /// </summary>
        public ImportSubmitSecond(string strUName, string strAToken, string strRName,
            string strBName, string strMID)
        {
            //
            // Windows 窗体设 ​​计器支 持所需的
            //
            InitializeComponent();

            this.strAuthToken = strAToken;
            this.strRealName = strRName;
            this.strBranchName = strBName;
            this.strUserName = strUName;
            this.strMenuID = strMID;
            // The footer label joins the shared company text, the branch and the real name with
            // single spaces, for example "<company> <branch> <name>".
            this.lbNameAndBranch.Text = Win32Api.strCompanyInfo+" "+strBName + " " + strRName;
        }
        /// <summary>
        /// Opens the child form modally only when Load granted the permission; ShowDialog blocks
        /// this handler until the child closes.
        /// </summary>
        private void pBWarehouseCatchCargoSubmitSecond_Click(object sender, System.EventArgs e)
        {
            WareHouseCatchCargoSubmit dr;
            if (bWareHouseCatchCargoSubmit == true)
            {
                dr = new WareHouseCatchCargoSubmit(this.strUserName, this.strAuthToken, this.strRealName, this.strBranchName);
                dr.ShowDialog();
            }
        }

        private void pBWarehouseImportSubmitSecond_Click(object sender, System.EventArgs e)
        {
            ImportSubmitForm dr;
            if (bImportSubmitForm == true)
            {
                dr = new ImportSubmitForm(this.strUserName, this.strAuthToken, this.strRealName, this.strBranchName);
                dr.ShowDialog();
            }
        }

        private void pBCustomerBackImportSubmitSecond_Click(object sender, System.EventArgs e)
        {
            CustomerBackImportSubmit dr;
            if (bCustomerBackImportSubmit == true)
            {
                dr = new CustomerBackImportSubmit(this.strUserName, this.strAuthToken, this.strRealName, this.strBranchName);
                dr.ShowDialog();
            }
        }

        private void pBWareHouseExportTH_Click(object sender, System.EventArgs e)
        {
            WarehouseExportForm dr;
            if (bWareHouseExportTH == true)
            {
                // Unlike the other three buttons, this one passes an extra integer argument, 3, to
                // the child form's constructor.
                dr = new WarehouseExportForm(this.strUserName, this.strAuthToken, this.strRealName, this.strBranchName, 3);
                dr.ShowDialog();
            }
        }
        /// <summary>
        /// Order matters here: the device probes run first, then the three permission-gated buttons
        /// and the always-shown return button take consecutive layout slots, and only after that
        /// are the worker threads started.
        /// </summary>
        private void ImportSubmitSecond_Load(object sender, System.EventArgs e)
        {
            // Counts the buttons placed so far and selects the next free slot in
            // Win32Api.iButtonX/iButtonY.
            int iIndex = 0;
            this.pBImportSubmitSecond.Image = CALMEVIA.Properties.Resources.calmevia_bg_import_submit_second;
            //更新Wifi信号,蓝牙状态
            switch (Win32Api.strDeviceType)
            {
                case "UROVO":
                    try
                    {
                        // In this code a power status of 1 counts as on; any other value shows the
                        // closed Wi-Fi icon.
                        if (Urovo.Device.GetWlanPowerStatus() == 1)
                        {
                            this.pBWiFi.Image = CALMEVIA.Properties.Resources.calmevia_button_wireless;
                        }
                        else
                        {
                            this.pBWiFi.Image = CALMEVIA.Properties.Resources.calmevia_button_wireless_closed;
                        }

                        if (Urovo.Device.GetBthPowerStatus() == 1)
                        {
                            // With Bluetooth powered on, the icon shows connected only if opening
                            // the printer connection succeeds; otherwise it shows closed.
                            if (!JQSDK_ZH.JQSDK_JPL.jq_printer_open(8, 115200))
                            {
                                this.pBBT.Image = CALMEVIA.Properties.Resources.calmevia_button_bt_closed;
                            }
                            else
                            {
                                this.pBBT.Image = CALMEVIA.Properties.Resources.calmevia_button_bt;
                            }
                        }
                        else
                        {
                            // With Bluetooth off, the code tries to enable the module and shows an
                            // error dialog at (20, 89) if that fails; the icon is set to closed in
                            // both outcomes.
                            if (!Urovo.Device.EnableBthModule())
                            {
                                this.pBBT.Image = CALMEVIA.Properties.Resources.calmevia_button_bt_closed;//打开蓝牙
                                MessageErrorInfoForm f = new MessageErrorInfoForm("打开蓝牙模块失败", "", "确定", "");
                                f.Location = new System.Drawing.Point(20, 89);
                                f.ShowDialog();
                            }
                            else
                            {
                                this.pBBT.Image = CALMEVIA.Properties.Resources.calmevia_button_bt_closed;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // Any exception from the device calls leaves both status icons in their
                        // closed state instead of ending the load.
                        this.pBWiFi.Image = CALMEVIA.Properties.Resources.calmevia_button_wireless_closed;
                        this.pBBT.Image = CALMEVIA.Properties.Resources.calmevia_button_bt_closed;
                    }
                    //输入模式
                    try
                    {
                        // Keyboard mode 0 maps to the 123 icon, 1 to abc and 2 to A; any other
                        // value, or an exception, falls back to 123.
                        switch (Urovo.Device.GetKeyboardMode())
                        {
                            case 0:
                                this.pBInputMode.Image = CALMEVIA.Properties.Resources.calmevia_button_input_123;
                                break;
                            case 1:
                                this.pBInputMode.Image = CALMEVIA.Properties.Resources.calmevia_button_input_abc;
                                break;
                            case 2:
                                this.pBInputMode.Image = CALMEVIA.Properties.Resources.calmevia_button_input_A;
                                break;
                            default:
                                this.pBInputMode.Image = CALMEVIA.Properties.Resources.calmevia_button_input_123;
                                break;
                        }
                    }
                    catch (Exception ex)
                    {
                        this.pBInputMode.Image = CALMEVIA.Properties.Resources.calmevia_button_input_123;
                    }
                    //输入模式
                    break;
                // Same Wi-Fi and Bluetooth logic through the other device API; there is no
                // keyboard-mode probe here, so the input icon is first set by the background
                // thread about a second later.
                case "SEUIC":
                    try
                    {
                        if (SEUIC.D300CS.D300SysUI.GetWifiStatus())
                        {
                            this.pBWiFi.Image = CALMEVIA.Properties.Resources.calmevia_button_wireless;
                        }
                        else
                        {
                            this.pBWiFi.Image = CALMEVIA.Properties.Resources.calmevia_button_wireless_closed;
                        }

                        if (SEUIC.D300CS.D300SysUI.BTGetStatus() == 1)
                        {
                            if (!JQSDK_ZH.JQSDK_JPL.jq_printer_open(8, 115200))
                            {
                                this.pBBT.Image = CALMEVIA.Properties.Resources.calmevia_button_bt_closed;
                            }
                            else
                            {
                                this.pBBT.Image = CALMEVIA.Properties.Resources.calmevia_button_bt;
                            }
                        }
                        else
                        {
                            if (!SEUIC.D300CS.D300SysUI.BTEnable())
                            {
                                this.pBBT.Image = CALMEVIA.Properties.Resources.calmevia_button_bt_closed;//打开蓝牙
                                MessageErrorInfoForm f = new MessageErrorInfoForm("打开蓝牙模块失败", "", "确定", "");
                                f.Location = new System.Drawing.Point(20, 89);
                                f.ShowDialog();
                            }
                            else
                            {
                                this.pBBT.Image = CALMEVIA.Properties.Resources.calmevia_button_bt_closed;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        this.pBWiFi.Image = CALMEVIA.Properties.Resources.calmevia_button_wireless_closed;
                        this.pBBT.Image = CALMEVIA.Properties.Resources.calmevia_button_bt_closed;
                    }
                    break;
                // Unknown device types skip all probing, and the status icons keep whatever the
                // designer gave them.
                default:
                    break;
            }
            // IndexOf is a plain substring test, so the code may appear anywhere in the string.
            // For example, "P01,P19" shows the first and third buttons, and they take slots 0 and
            // 1.
            if (strMenuID.IndexOf("P01") == -1)
            {
                // The disabled image is assigned even though the button is then hidden;
                // bWareHouseCatchCargoSubmit stays false, so the click handler does nothing.
                this.pBWarehouseCatchCargoSubmitSecond.Image = CALMEVIA.Properties.Resources.calmevia_mainmenu_disable_cargo_submit_click;
                this.pBWarehouseCatchCargoSubmitSecond.Visible = false;
            }
            else
            {
                this.pBWarehouseCatchCargoSubmitSecond.Image = CALMEVIA.Properties.Resources.calmevia_mainmenu_cargo_submit_click;
                bWareHouseCatchCargoSubmit = true;
                // The slot arrays are indexed by the running count, so the visible buttons close
                // up with no gaps whatever combination of codes is granted.
                pBWarehouseCatchCargoSubmitSecond.Location = new System.Drawing.Point(Win32Api.iButtonX[iIndex],
                    Win32Api.iButtonY[iIndex]);
                iIndex++;
            }
            if (strMenuID.IndexOf("P02") == -1)
            {
                this.pBWarehouseImportSubmitSecond.Image = CALMEVIA.Properties.Resources.calmevia_mainmenu_disable_import_submit_second;
                this.pBWarehouseImportSubmitSecond.Visible = false;
            }
            else
            {
                this.pBWarehouseImportSubmitSecond.Image = CALMEVIA.Properties.Resources.calmevia_mainmenu_import_submit_second;
                bImportSubmitForm = true;
                pBWarehouseImportSubmitSecond.Location = new System.Drawing.Point(Win32Api.iButtonX[iIndex],
                    Win32Api.iButtonY[iIndex]);
                iIndex++;
            }
            if (strMenuID.IndexOf("P19") == -1)
            {
                this.pBCustomerBackImportSubmitSecond.Image = CALMEVIA.Properties.Resources.calmevia_mainmenu_disable_customer_back_import_submit_second;
                this.pBCustomerBackImportSubmitSecond.Visible = false;
            }
            else
            {
                this.pBCustomerBackImportSubmitSecond.Image = CALMEVIA.Properties.Resources.calmevia_mainmenu_customer_back_import_submit_second;
                bCustomerBackImportSubmit = true;
                pBCustomerBackImportSubmitSecond.Location = new System.Drawing.Point(Win32Api.iButtonX[iIndex], Win32Api.iButtonY[iIndex]);
                iIndex++;
            }
            //退货扫描
            this.pBWareHouseExportTH.Image = CALMEVIA.Properties.Resources.calmevia_mainmenu_warehouse_export_tuihuo_first_click;
            // The return-scan button is always shown and takes the next slot: slot 0 with no codes
            // granted, slot 3 with all three. The slot arrays must therefore hold at least four
            // entries.
            bWareHouseExportTH = true;
            pBWareHouseExportTH.Location = new System.Drawing.Point(Win32Api.iButtonX[iIndex], Win32Api.iButtonY[iIndex]);
            iIndex++;
            #region 启动线程更新当前wifi信号强度
            // In virtual-machine debug mode the device polling thread is not started, and
            // thTRDWifi stays null.
            if (Win32Api.bVirtualMachineDebug == false)
            {
                thTRDWifi = new System.Threading.Thread(new System.Threading.ThreadStart(this.WifiRSSIThread));
                // Background threads do not keep the process alive after the last foreground
                // thread ends.
                thTRDWifi.IsBackground = true;
                thTRDWifi.Start();
            }
            #endregion 启动线程更新当前wifi信号强度
            #region 启动退出线程
            // The quit thread starts in every mode, including virtual-machine debug.
            thTRDQuit = new System.Threading.Thread(new System.Threading.ThreadStart(this.QuitThread));
            thTRDQuit.IsBackground = true;
            thTRDQuit.Start();
            #endregion 启动退出线程
        }

        /// <summary>
        /// Runs on the quit thread and blocks until some code signals the shared
        /// Win32Api.mQuitEvent; it then pauses 500 ms before closing the form.
        /// </summary>
        private void QuitThread()
        {
            Win32Api.mQuitEvent.WaitOne();
            System.Threading.Thread.Sleep(500);
            safeQuit();
        }

        /// <summary>
        /// Called from the quit thread: it stops the polling thread first and then marshals Close
        /// onto the UI thread, because a worker thread must not close the form directly.
        /// </summary>
        private void safeQuit()
        {
            try
            {
                if (!Win32Api.bVirtualMachineDebug)
                {
                    // Guarded by the same flag that controlled creation, so thTRDWifi is non-null
                    // whenever this line runs.
                    this.thTRDWifi.Abort();
                }
                if (this.InvokeRequired)
                {
                    _SafeQuitCall d = delegate ()
                    {
                        this.Close();
                    };
                    // Invoke blocks the quit thread until the UI thread has run Close.
                    this.Invoke(d);
                }
                else
                {
                    this.Close();
                }
            }
            catch (Exception ee)
            {
                // Any exception whose message text differs from that literal is shown in an error
                // dialog that includes the stack trace.
                if (ee.Message != "ThreadAbortException")
                {
                    MessageErrorInfoForm f = new MessageErrorInfoForm(ee.Message, ee.Message + "\r\n" + ee.StackTrace + "\r\n", "确定", "");
                    f.Location = new System.Drawing.Point(20, 89);
                    f.ShowDialog();
                }
            }
        }

        /// <summary>
        /// Loops with no exit condition; it ends only when Abort is called from safeQuit or the
        /// Escape handler, or when the process exits, since it is a background thread. Each pass
        /// sleeps one second, updates the clock label, then polls the device type's Wi-Fi and
        /// input-mode state.
        /// </summary>
        private void WifiRSSIThread()
        {
            while (true)
            {
                System.Threading.Thread.Sleep(1000);
                #region 更新当前wifi信号强度
                int iRet;
                DateTime dtNow = new DateTime();
                dtNow = DateTime.Now;
                // The "t" format is the current culture's short time pattern, for example "14:05",
                // which fits the 40-pixel clock label.
                string strString = dtNow.ToString("t");
                safeSetTimeText(strString);
                switch (Win32Api.strDeviceType)
                {
                    case "SEUIC":
                        try
                        {
                            // Wi-Fi off leaves the icon unchanged. Wi-Fi on but no network shows
                            // the disconnected icon. When connected, strength 1 or 2 shows bad, 3
                            // shows middle, and 4 or any other value shows good.
                            if (SEUIC.D300CS.D300SysUI.GetWifiStatus())
                            {
                                if (SEUIC.D300CS.D300SysUI.CheckNetworkStatus())
                                {
                                    iRet = SEUIC.D300CS.D300SysUI.GetWifiStrength();
                                    if (iRet == 1)
                                    {
                                        safeSetWifiPicture(CALMEVIA.Properties.Resources.calmevia_button_wireless_rssi_bad);
                                    }
                                    else if (iRet == 2)
                                    {
                                        safeSetWifiPicture(CALMEVIA.Properties.Resources.calmevia_button_wireless_rssi_bad);
                                    }
                                    else if (iRet == 3)
                                    {
                                        safeSetWifiPicture(CALMEVIA.Properties.Resources.calmevia_button_wireless_rssi_middle);
                                    }
                                    else if (iRet == 4)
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
                        //自动更改输入模式
                        safeClickButton();
                        // safeClickButton runs just before this block, so case 3 below sees the
                        // current Caps Lock state in bCP.
                        try
                        {
                            // Input-method index 1 maps to 123, 2 to A, 3 to A or abc depending on
                            // Caps Lock, 4 to the handwriting icon; anything else, or an
                            // exception, maps to 123.
                            int iCaps = SEUIC.D300CS.D300SysUI.GetCurrentIM();
                            switch (iCaps)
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
                        catch (Exception ex)
                        {
                            safeSetInputModePicture(CALMEVIA.Properties.Resources.calmevia_button_input_123);
                        }
                        //自动更改输入模式
                        break;
                    case "UROVO":
                        try
                        {
                            // Signal 0 is checked first because 0 is greater than -55 and would
                            // otherwise count as good. Above -55 shows good, -55 to -75 inclusive
                            // shows middle, and below -75 shows bad: for example, -60 gives middle
                            // and -80 gives bad. With Wi-Fi off, the icon is unchanged.
                            if (Urovo.Device.GetWlanPowerStatus() == 1)
                            {
                                iRet = Urovo.Device.GetWlanSignalStrength();
                                if (iRet == 0)
                                {
                                    safeSetWifiPicture(CALMEVIA.Properties.Resources.calmevia_button_wireless_disconnected);
                                }
                                else if (iRet > -55)
                                {
                                    safeSetWifiPicture(CALMEVIA.Properties.Resources.calmevia_button_wireless_rssi_good);
                                }
                                else if (iRet <= -55 && iRet >= -75)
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
                            // Same mode-to-icon mapping as in Load, now applied through the
                            // marshalling helper because this runs off the UI thread.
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
                    default:
                        break;
                }
                #endregion 更新当前wifi信号强度
            }

        }
        /// <summary>
        /// Called from the polling thread, so it checks InvokeRequired on the control and uses the
        /// blocking Invoke to set the image on the UI thread; a call made on the UI thread sets it
        /// directly.
        /// </summary>
        private void safeSetInputModePicture(Bitmap bmpFile)
        {
            if (this.pBInputMode.InvokeRequired)
            {
                _SafeSetInputModePictureCall d = delegate (Bitmap bmpfile)
                {
                    this.pBInputMode.Image = bmpfile;
                };
                this.pBInputMode.Invoke(d, new object[] { bmpFile });
            }
            else
            {
                this.pBInputMode.Image = bmpFile;
            }
        }
        /// <summary>
        /// Same marshalling pattern as safeSetInputModePicture, but for the Wi-Fi icon.
        /// </summary>
        private void safeSetWifiPicture(Bitmap bmpFile)
        {
            if (this.pBWiFi.InvokeRequired)
            {
                _SafeSetWifiPictureCall d = delegate (Bitmap bmpfile)
                {
                    this.pBWiFi.Image = bmpfile;
                };
                this.pBWiFi.Invoke(d, new object[] { bmpFile });
            }
            else
            {
                this.pBWiFi.Image = bmpFile;
            }
        }
        /// <summary>
        /// Same marshalling pattern, but for the clock label's text.
        /// </summary>
        private void safeSetTimeText(string strText)
        {
            if (this.lbTime.InvokeRequired)
            {
                _SafeSetTimeTextCall d = delegate (string strtext)
                {
                    this.lbTime.Text = strtext;
                };
                this.lbTime.Invoke(d, new object[] { strText });
            }
            else
            {
                this.lbTime.Text = strText;
            }
        }


        /// <summary>
        /// Escape stops the worker threads and closes the form. F11 and F12 both toggle the soft
        /// input panel, and its shown state is tracked in the shared Win32Api.bSIP flag.
        /// </summary>
        private void ImportSubmitSecond_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                case Keys.Escape:
                    if (!Win32Api.bVirtualMachineDebug)
                    {
                        this.thTRDWifi.Abort();
                    }
                    // Aborting the quit thread means a later quit signal will not try to close
                    // this form after it is already closed.
                    this.thTRDQuit.Abort();
                    this.Close();
                    break;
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
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// The printer configuration dialog is modal. Afterwards the icon shows connected if the
        /// dialog reports a connection; otherwise this method tries to open the printer itself, and
        /// exceptions leave the icon as it was.
        /// </summary>
        private void pBBT_Click(object sender, EventArgs e)
        {
            BTPrinterCfgForm f = new BTPrinterCfgForm();
            f.ShowDialog();
            try
            {
                if (f.bConnected)
                {
                    this.pBBT.Image = CALMEVIA.Properties.Resources.calmevia_button_bt;
                }
                else
                {
                    if (!JQSDK_ZH.JQSDK_JPL.jq_printer_open(8, 115200))
                    {
                        this.pBBT.Image = CALMEVIA.Properties.Resources.calmevia_button_bt_closed;
                    }
                    else
                    {
                        this.pBBT.Image = CALMEVIA.Properties.Resources.calmevia_button_bt;
                    }
                }
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Shows the soft input panel, records it as shown, and then broadcasts a posted window
        /// message using the fixed values given here.
        /// </summary>
        private void pBWiFi_Click(object sender, EventArgs e)
        {
            Win32Api.SipShowIM(Win32Api.SIPF_ON);
            Win32Api.bSIP = true;
            Win32Api.PostMessage((IntPtr)Win32Api.HWND_BROADCAST, 32868u, 1, new IntPtr(515));
        }

        /// <summary>
        /// Runs pBCaps_Click on the UI thread with null arguments, which that handler ignores; the
        /// polling thread calls this every second on the SEUIC path.
        /// </summary>
        private void safeClickButton()
        {
            if (this.InvokeRequired)
            {
                _SafeClickButtonCall d = delegate ()
                {
                    this.pBCaps_Click(null, null);
                };
                this.Invoke(d);
            }
            else
            {
                this.pBCaps_Click(null, null);
            }
        }

        /// <summary>
        /// pBCaps is hidden, so this handler is in practice reached only through safeClickButton;
        /// it copies Win32Api.CapsLock into bCP.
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
        /// On SEUIC devices each click alternates between the number input method and input method
        /// index 2. Other device types do nothing. If a call throws, bIM keeps its old value,
        /// because it is assigned only after the call returns.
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
        #region Windows 窗体设 ​​计器生成的代码
        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Only the components container is disposed here; the worker threads are stopped in
            // safeQuit and the Escape handler, not on disposal.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// 设 计 器 支 持所 需 的
        /// 方 法 - 不要使用代码编辑器修改
        /// 此 方 法 的 内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.lbNameAndBranch = new System.Windows.Forms.Label();
            this.pBCustomerBackImportSubmitSecond = new System.Windows.Forms.PictureBox();
            this.pBWarehouseImportSubmitSecond = new System.Windows.Forms.PictureBox();
            this.pBWarehouseCatchCargoSubmitSecond = new System.Windows.Forms.PictureBox();
            this.pBImportSubmitSecond = new System.Windows.Forms.PictureBox();
            this.lbTime = new System.Windows.Forms.Label();
            this.pBBT = new System.Windows.Forms.PictureBox();
            this.pBWiFi = new System.Windows.Forms.PictureBox();
            this.pBInputMode = new System.Windows.Forms.PictureBox();
            this.pBCaps = new System.Windows.Forms.PictureBox();
            this.pBWareHouseExportTH = new System.Windows.Forms.PictureBox();
            this.SuspendLayout();
            //
            // lbNameAndBranch
            //
            this.lbNameAndBranch.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(126)), ((System.Byte)(210)));
            this.lbNameAndBranch.Font = new System.Drawing.Font("NSimSun", 11F, System.Drawing.FontStyle.Regular);
            this.lbNameAndBranch.ForeColor = System.Drawing.Color.White;
            this.lbNameAndBranch.Location = new System.Drawing.Point(0, 300);
            this.lbNameAndBranch.Name = "lbNameAndBranch";
            this.lbNameAndBranch.Size = new System.Drawing.Size(240, 20);
            this.lbNameAndBranch.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            //
            // pBCustomerBackImportSubmitSecond
            //
            this.pBCustomerBackImportSubmitSecond.Location = new System.Drawing.Point(160, 30);
            this.pBCustomerBackImportSubmitSecond.Name = "pBCustomerBackImportSubmitSecond";
            this.pBCustomerBackImportSubmitSecond.Size = new System.Drawing.Size(75, 83);
            this.pBCustomerBackImportSubmitSecond.Click += new System.EventHandler(this.pBCustomerBackImportSubmitSecond_Click);
            //
            // pBWarehouseImportSubmitSecond
            //
            this.pBWarehouseImportSubmitSecond.Location = new System.Drawing.Point(82, 30);
            this.pBWarehouseImportSubmitSecond.Name = "pBWarehouseImportSubmitSecond";
            this.pBWarehouseImportSubmitSecond.Size = new System.Drawing.Size(75, 83);
            this.pBWarehouseImportSubmitSecond.Click += new System.EventHandler(this.pBWarehouseImportSubmitSecond_Click);
            //
            // pBWarehouseCatchCargoSubmitSecond
            //
            this.pBWarehouseCatchCargoSubmitSecond.Location = new System.Drawing.Point(4, 30);
            this.pBWarehouseCatchCargoSubmitSecond.Name = "pBWarehouseCatchCargoSubmitSecond";
            this.pBWarehouseCatchCargoSubmitSecond.Size = new System.Drawing.Size(75, 83);
            this.pBWarehouseCatchCargoSubmitSecond.Click += new System.EventHandler(this.pBWarehouseCatchCargoSubmitSecond_Click);
            //
            // pBImportSubmitSecond
            //
            this.pBImportSubmitSecond.Location = new System.Drawing.Point(0, 0);
            this.pBImportSubmitSecond.Name = "pBImportSubmitSecond";
            this.pBImportSubmitSecond.Size = new System.Drawing.Size(240, 320);
            //
            // lbTime
            //
            this.lbTime.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(154)), ((System.Byte)(255)));
            this.lbTime.ForeColor = System.Drawing.Color.White;
            this.lbTime.Location = new System.Drawing.Point(200, 5);
            this.lbTime.Name = "lbTime";
            this.lbTime.Size = new System.Drawing.Size(40, 14);
            this.lbTime.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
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
            // pBWareHouseExportTH
            //
            this.pBWareHouseExportTH.Location = new System.Drawing.Point(4, 116);
            this.pBWareHouseExportTH.Name = "pBWareHouseExportTH";
            this.pBWareHouseExportTH.Size = new System.Drawing.Size(75, 83);
            this.pBWareHouseExportTH.Click += new System.EventHandler(this.pBWareHouseExportTH_Click);
            //
            // ImportSubmitSecond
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
            this.Controls.Add(this.pBWareHouseExportTH);
            this.Controls.Add(this.pBCustomerBackImportSubmitSecond);
            this.Controls.Add(this.pBWarehouseImportSubmitSecond);
            this.Controls.Add(this.pBWarehouseCatchCargoSubmitSecond);
            this.Controls.Add(this.pBImportSubmitSecond);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ImportSubmitSecond";
            this.Text = "入库扫描二级";
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.ImportSubmitSecond_KeyDown);
            this.Load += new System.EventHandler(this.ImportSubmitSecond_Load);
            this.ResumeLayout(false);

        }

        #endregion

        /// <summary>
        /// Control.Invoke takes a typed Delegate, so each anonymous method passed to Invoke is
        /// assigned to one of these signatures first.
        /// </summary>
        private delegate void _SafeClickButtonCall();
        private delegate void _SafeQuitCall();
        private delegate void _SafeSetInputModePictureCall(Bitmap bmpFile);
        private delegate void _SafeSetTimeTextCall(string strText);
        private delegate void _SafeSetWifiPictureCall(Bitmap bmpFile);
    }
}
