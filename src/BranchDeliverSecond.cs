/*
 * Shows a two-button branch-delivery submenu. Whether the buttons appear depends on the menu ID
 * string containing "P06". One button opens a single-delivery form and the other a batch-submit
 * form, and both receive the caller's user name, token, real name and branch. On load it sets the
 * Wi-Fi, Bluetooth printer and input-mode icons according to Win32Api.strDeviceType, then starts
 * two background threads. One thread polls every second to refresh the clock, Wi-Fi strength, caps
 * state and input-mode icon, marshalling each control update onto the UI thread through the safe*
 * helpers. The other waits for the shared quit event and then closes the form, while Escape aborts
 * both threads and closes it directly.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Threading;
using JQSDK_ZH;

namespace CALMEVIA
{
    public partial class BranchDeliverSecond : Form
    {
        /// <summary>
        /// Identity values from the caller; the delivery forms opened by the two buttons receive
        /// them unchanged.
        /// </summary>
        private string strAuthToken;
        private string strRealName;
        private string strBranchName;
        private string strUserName;
        /// <summary>
        /// Searched for "P06" in Load to decide which buttons are shown; it is not used after that.
        /// </summary>
        private string strMenuID;
        /// <summary>
        /// Set true in Load only when the matching button is shown and positioned; the click
        /// handlers open their forms only while these are true.
        /// </summary>
        private bool bBranchDeliver = false;
        private bool bBranchDeliverBatch = false;
        /// <summary>
        /// Created and started in Load. The polling thread loops forever and stops only when
        /// aborted by safeQuit or the Escape key. The quit thread blocks on the shared quit event.
        /// </summary>
        private Thread thTRDWifi;
        private Thread thTRDQuit;
        /// <summary>
        /// Toggle used by pBInputMode_Click: while false the next click selects input method index
        /// 2, and while true the next click switches to the number input method.
        /// </summary>
        private bool bIM = false;
        /// <summary>
        /// Copy of Win32Api.CapsLock, refreshed by pBCaps_Click each polling cycle on SEUIC; it
        /// chooses between the A and abc icons when the English input method is active.
        /// </summary>
        private bool bCP = false;
        
        public BranchDeliverSecond(string strUName, string strAToken, string strRName, string strBName, string strMID)
        {
            // The designer controls must exist before lbNameAndBranch.Text is assigned below.
            InitializeComponent();
            strAuthToken = strAToken;
            strRealName = strRName;
            strBranchName = strBName;
            strUserName = strUName;
            strMenuID = strMID;
            // Footer text is the shared company info, then the branch name and the real name,
            // separated by single spaces.
            lbNameAndBranch.Text = Win32Api.strCompanyInfo + " " + strBName + " " + strRName;
        }

        private void BranchDeliverSecond_Load(object sender, EventArgs e)
        {
            // Next free slot in Win32Api.iButtonX/iButtonY. Each shown button takes the current
            // slot and advances it, so shown buttons pack from slot 0 without gaps. Example: if
            // strMenuID contains "P06", the single-delivery button gets slot 0 and the batch
            // button slot 1; otherwise both are hidden and index stays 0.
            int index = 0; // Submit Button index
            pBBranchDeliverSecond.Image = Properties.Resources.calmevia_bg_branch_deliver_submit_second;

            // Only the UROVO and SEUIC cases read device state; any other device type keeps the
            // designer's empty icons and goes straight to button layout.
            switch (Win32Api.strDeviceType)
            {
                case "UROVO":
                    // wifi on/off, bt on/off
                    try
                    {
                        // A status of 1 means powered on; any other value shows the closed Wi-Fi
                        // icon.
                        if (1 == Urovo.Device.GetWlanPowerStatus())
                        {
                            pBWiFi.Image = Properties.Resources.calmevia_button_wireless;
                        }
                        else
                        {
                            pBWiFi.Image = Properties.Resources.calmevia_button_wireless_closed;
                        }

                        // With Bluetooth on, the icon reflects whether the printer opens with
                        // these arguments. With Bluetooth off, the module is enabled and the icon
                        // is set closed in both outcomes, with a modal dialog only when enabling
                        // fails.
                        if (1 == Urovo.Device.GetBthPowerStatus())
                        {
                            if (false == JQSDK_JPL.jq_printer_open(8, 115200))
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
                            if (false == Urovo.Device.EnableBthModule())
                            {
                                pBBT.Image = Properties.Resources.calmevia_button_bt_closed;
                                // The dialog is modal, so Load pauses here until the user
                                // dismisses it.
                                MessageErrorInfoForm MessageInfoForm = new MessageErrorInfoForm("打开蓝牙模块失败", "", "确定", "");
                                MessageInfoForm.Location = new System.Drawing.Point(20, 89);
                                MessageInfoForm.ShowDialog();
                            }
                            else
                            {
                                pBBT.Image = Properties.Resources.calmevia_button_bt_closed;
                            }

                        }
                    }
                    catch (Exception)
                    {
                        // Any exception from the device calls above leaves both icons in the
                        // closed state instead of ending Load.
                        pBWiFi.Image = Properties.Resources.calmevia_button_wireless_closed;
                        pBBT.Image = Properties.Resources.calmevia_button_bt_closed;
                    }

                    // change input mode
                    try
                    {
                        // Keyboard modes 0, 1 and 2 map to the 123, abc and A icons; unknown
                        // values and exceptions fall back to 123. The polling thread repeats this
                        // mapping every second.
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
                    catch (Exception)
                    {
                        pBInputMode.Image = Properties.Resources.calmevia_button_input_123;
                    }
                    break;
                case "SEUIC":
                    // wifi on/off, bt on/off
                    try
                    {
                        // Same flow as the UROVO case, except that Wi-Fi status is a bool. Input
                        // mode is not read here, so its icon is first set by the polling thread.
                        if (SEUIC.D300CS.D300SysUI.GetWifiStatus())
                        {
                            pBWiFi.Image = Properties.Resources.calmevia_button_wireless;
                        }
                        else
                        {
                            pBWiFi.Image = Properties.Resources.calmevia_button_wireless_closed;
                        }

                        if (1 == SEUIC.D300CS.D300SysUI.BTGetStatus())
                        {
                            if (false == JQSDK_JPL.jq_printer_open(8, 115200))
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
                            if (false == SEUIC.D300CS.D300SysUI.BTEnable())
                            {
                                pBBT.Image = Properties.Resources.calmevia_button_bt_closed;
                                MessageErrorInfoForm MessageInfoForm = new MessageErrorInfoForm("打开蓝牙模块失败", "", "确定", "");
                                MessageInfoForm.Location = new System.Drawing.Point(20, 89);
                                MessageInfoForm.ShowDialog();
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
                default:
                    break;
            }

            // IndexOf returns -1 when "P06" is absent; the button is then hidden and
            // bBranchDeliver stays false.
            if (-1 == strMenuID.IndexOf("P06"))
            {
                pBBranchDeliverSecondSubmit.Image = Properties.Resources.calmevia_mainmenu_disable_branch_deliver;
                pBBranchDeliverSecondSubmit.Visible = false;
            }
            else
            {
                pBBranchDeliverSecondSubmit.Image = Properties.Resources.calmevia_mainmenu_branch_deliver;
                bBranchDeliver = true;
                // Moves the button from its designer position to the shared slot at the current
                // index.
                pBBranchDeliverSecondSubmit.Location = new Point(
                    Win32Api.iButtonX[index],
                    Win32Api.iButtonY[index]);
                ++index;
            }

            // Tested against the same substring, so this button is shown or hidden together with
            // the single-delivery button and takes the slot after it.
            if (-1 == strMenuID.IndexOf("P06"))
            {
                pBBranchDeliverBatchSubmit.Image = Properties.Resources.calmevia_mainmenu_disable_branch_deliver;
                pBBranchDeliverBatchSubmit.Visible = false;
            }
            else
            {
                pBBranchDeliverBatchSubmit.Image = Properties.Resources.calmevia_mainmenu_branch_deliver_batch;
                bBranchDeliverBatch = true;
                pBBranchDeliverBatchSubmit.Location = new Point(
                    Win32Api.iButtonX[index],
                    Win32Api.iButtonY[index]);
                ++index;
            }

            /* get wifi strength */
            thTRDWifi = new Thread(WifiRSSIThread);
            // Background threads do not keep the process alive, so exit is not held up by the
            // endless polling loop or the blocked quit thread.
            thTRDWifi.IsBackground = true;
            thTRDWifi.Start();

            // Started after thTRDWifi is assigned, because safeQuit calls thTRDWifi.Abort as soon
            // as the quit event is signalled.
            thTRDQuit = new Thread(QuitThread);
            thTRDQuit.IsBackground = true;
            thTRDQuit.Start();
        }

        private void QuitThread()
        {
            // Blocks until Win32Api.mQuitEvent is signalled, then pauses half a second before
            // closing this form from the worker thread through safeQuit.
            Win32Api.mQuitEvent.WaitOne();
            Thread.Sleep(500);
            this.safeQuit();
        }

        private void safeQuit()
        {
            try
            {
                // The polling thread is stopped first so it posts no further Invoke calls to
                // controls of a form that is being closed.
                thTRDWifi.Abort();
                
                // When reached from QuitThread this is true, so Close runs on the UI thread
                // through Invoke, which returns only after Close has finished.
                if (this.InvokeRequired)
                {
                    _SafeQuitCall e = delegate
                    {
                        this.Close();
                    };
                    base.Invoke(e);
                }
                else
                {
                    this.Close();
                }
            }
            catch (System.Exception ex)
            {
                // Any exception whose message differs from this literal is shown in a modal error
                // dialog, with its message and stack trace.
                if (ex.Message != "ThreadAbortException")
                {
                    MessageErrorInfoForm MessageErrorInfoForm = new MessageErrorInfoForm(ex.Message.ToString(), ex.Message + "\r\n" + ex.StackTrace + "\r\n", "确定", "");
                    MessageErrorInfoForm.Location = new System.Drawing.Point(20, 89);
                    MessageErrorInfoForm.ShowDialog();
                }
            }  
        }

        private void WifiRSSIThread()
        {
            int iRssi;
            DateTime timeNow;
            string strTimeNow;
            while (true)
            {
                // The sleep comes first, so the clock label stays empty for about a second after
                // the form opens.
                Thread.Sleep(1000);
                timeNow = System.DateTime.Now;
                // "t" is the current culture's short time pattern, for example 14:05 or 2:05 PM,
                // shown in the 40-pixel lbTime label.
                strTimeNow = timeNow.ToString("t");
                this.safeSetTimeText(strTimeNow);
                
                switch (Win32Api.strDeviceType)
                {
                    case "UROVO":
                        try
                        {
                            // Strength is read only while Wi-Fi is powered. When it is off, the
                            // icon is left as Load or an earlier pass set it.
                            if (1 == Urovo.Device.GetWlanPowerStatus())
                            {
                                iRssi = Urovo.Device.GetWlanSignalStrength();
                                // 0 shows the disconnected icon, above -55 good, -55 to -75
                                // inclusive middle, and below -75 bad. Example: -60 is middle, -80
                                // is bad, -40 is good.
                                if (iRssi == 0)
                                {
                                    this.safeSetWifiPicture(Properties.Resources.calmevia_button_wireless_disconnected);
                                }
                                else if (iRssi > -55)
                                {
                                    this.safeSetWifiPicture(Properties.Resources.calmevia_button_wireless_rssi_good);
                                }
                                else if (iRssi <= -55 && iRssi >= -75)
                                {
                                    this.safeSetWifiPicture(Properties.Resources.calmevia_button_wireless_rssi_middle);
                                }
                                else
                                {
                                    this.safeSetWifiPicture(Properties.Resources.calmevia_button_wireless_rssi_bad);
                                }
                            }

                        }
                        catch (Exception)
                        {
                        }
                        // Exceptions from the Wi-Fi calls are ignored, and the input-mode refresh
                        // still runs in the same cycle.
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
                        catch (Exception)
                        {
                            safeSetInputModePicture(Properties.Resources.calmevia_button_input_123);
                        }
                        break;
                    case "SEUIC":
                        try
                        {
                            // Strength is read only when Wi-Fi is on and the network check passes;
                            // Wi-Fi on without a network shows the disconnected icon. Levels 1 and
                            // 2 show bad, 3 middle, and 4 or any other value good.
                            if (SEUIC.D300CS.D300SysUI.GetWifiStatus())
                            {
                                if (SEUIC.D300CS.D300SysUI.CheckNetworkStatus())
                                {
                                    iRssi = SEUIC.D300CS.D300SysUI.GetWifiStrength();
                                    if (iRssi == 1)
                                    {
                                        this.safeSetWifiPicture(Properties.Resources.calmevia_button_wireless_rssi_bad);
                                    }
                                    else if (iRssi == 2)
                                    {
                                        this.safeSetWifiPicture(Properties.Resources.calmevia_button_wireless_rssi_bad);
                                    }
                                    else if (iRssi == 3)
                                    {
                                        this.safeSetWifiPicture(Properties.Resources.calmevia_button_wireless_rssi_middle);
                                    }
                                    else if (iRssi == 4)
                                    {
                                        this.safeSetWifiPicture(Properties.Resources.calmevia_button_wireless_rssi_good);
                                    }
                                    else
                                    {
                                        this.safeSetWifiPicture(Properties.Resources.calmevia_button_wireless_rssi_good);
                                    }
                                }
                                else
                                {
                                    this.safeSetWifiPicture(Properties.Resources.calmevia_button_wireless_disconnected);
                                }
                            }
                            
                        }
                        catch (Exception)
                        {
                        }
                        // Refreshes bCP from Win32Api.CapsLock on the UI thread before the input
                        // method is read, so case 3 below uses this cycle's caps state.
                        this.safeClickButton();
                        try
                        {
                            int iIMClass = SEUIC.D300CS.D300SysUI.GetCurrentIM();
                            /* 
                             * 0 LN_UNKNOWN UNKNOWN 
                             * 1 LN_NUMBER DIGIT 
                             * 2 LN_SYMBOL SYMBOL 
                             * 3 LN_ENGLISH ABC 
                             * 4 LN_HANDWRITE HANDWRITE  
                             */

                            switch (iIMClass)
                            {
                                case 1:
                                    safeSetInputModePicture(Properties.Resources.calmevia_button_input_123);
                                    break;
                                case 2:
                                    safeSetInputModePicture(Properties.Resources.calmevia_button_input_A);
                                    break;
                                case 3:
                                    // With the English input method, caps on shows the A icon and
                                    // caps off shows abc.
                                    if(true == bCP)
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
                        catch(Exception)
                        {
                            safeSetInputModePicture(Properties.Resources.calmevia_button_input_123);
                        }

                        break;
                    default:
                        break;
                }
            }
        }

        private void safeSetWifiPicture(System.Drawing.Bitmap bmpFile)
        {
            // Each safe* setter works the same way. From a worker thread it wraps the assignment
            // in a delegate and runs it synchronously on the control's UI thread with Invoke,
            // passing the value in the object array. On the UI thread it assigns directly.
            if (this.pBWiFi.InvokeRequired)
            {
                _SafeSetWifiPictureCall d = delegate(System.Drawing.Bitmap bmpfile)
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
        private void safeSetTimeText(string strText)
        {
            if (this.lbTime.InvokeRequired)
            {
                _SafeSetTimeTextCall d = delegate(string strtext)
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
        private void safeSetInputModePicture(System.Drawing.Bitmap bmpFile)
        {
            if (this.pBInputMode.InvokeRequired)
            {
                _SafeSetInputModePictureCall d = delegate(System.Drawing.Bitmap bmpfile)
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
        private void safeClickButton()
        {
            // Runs pBCaps_Click on the UI thread with null sender and arguments; the handler
            // ignores both, so this call only refreshes bCP.
            if (base.InvokeRequired)
            {
                _SafeClickButtonCall d = delegate
                {
                    this.pBCaps_Click(null, null);
                };
                base.Invoke(d);
            }
            else
            {
                this.pBCaps_Click(null, null);
            }
        }

        /// <summary>
        /// pBCaps is hidden in the designer, so this handler is reached mainly through
        /// safeClickButton; it mirrors the shared caps flag into bCP.
        /// </summary>
        private void pBCaps_Click(object sender, EventArgs e)
        {
            if (true == Win32Api.CapsLock)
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
            // Only SEUIC devices switch input method here; on other device types the click does
            // nothing. If an input-method call throws, bIM keeps its old value and the next click
            // repeats the same attempt.
            if (Win32Api.strDeviceType == "SEUIC")
            {
                try
                {
                    if (true == bIM)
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
                catch (Exception)
                {
                }
            }
        }

        private void pBBT_Click(object sender, EventArgs e)
        {
            // The setup dialog is modal, and the icon is updated only after it closes.
            BTPrinterCfgForm BTPrinterCfgForm = new BTPrinterCfgForm();
            BTPrinterCfgForm.ShowDialog();
            try
            {
                // If the dialog reports a connection the connected icon is shown; otherwise one
                // open attempt decides. An exception leaves the icon unchanged.
                if (BTPrinterCfgForm.bConnected)
                {
                    pBBT.Image = Properties.Resources.calmevia_button_bt;
                }
                else if (false == JQSDK_JPL.jq_printer_open(8, 115200))
                {
                    pBBT.Image = Properties.Resources.calmevia_button_bt_closed;
                }
                else
                {
                    pBBT.Image = Properties.Resources.calmevia_button_bt;
                }
            }
            catch (Exception)
            {
            }
        }

        private void pBWiFi_Click(object sender, EventArgs e)
        {
            // Shows the soft input panel and records it in the shared bSIP flag, so the next
            // F11/F12 press hides it. Then posts a message to all top-level windows.
            Win32Api.SipShowIM(Win32Api.SIPF_ON);
            Win32Api.bSIP = true;
            Win32Api.PostMessage((IntPtr)Win32Api.HWND_BROADCAST, 0x8064, 1, (IntPtr)515);
        }

        private void pBBranchDeliverSecondSubmit_Click(object sender, EventArgs e)
        {
            // The modal child form receives this screen's identity values, and this screen stays
            // open underneath until it closes.
            if (true == bBranchDeliver)
            {
                BranchDeliverForm BranchDeliverForm = new BranchDeliverForm(strUserName, strAuthToken, strRealName, strBranchName);
                BranchDeliverForm.ShowDialog();
            }
        }

        private void pBBranchDeliverBatchSubmit_Click(object sender, EventArgs e)
        {
            // Same gate as the single-delivery handler: the batch form opens only if Load showed
            // this button.
            if (true == bBranchDeliverBatch)
            {
                BranchDeliverBatchSubmitForm BranchDeliverBatchSubmitForm = new BranchDeliverBatchSubmitForm(strUserName, strAuthToken, strRealName, strBranchName);
                BranchDeliverBatchSubmitForm.ShowDialog();
            }
        }

        private void BranchDeliverSecond_KeyDown(object sender, KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                // KeyPreview is set in the designer, so this handler sees keys before the focused
                // control. Escape also aborts the quit thread, which would otherwise stay blocked
                // on the quit event after the form has closed.
                case Keys.Escape:
                    thTRDQuit.Abort();
                    thTRDWifi.Abort();
                    this.Close();
                    break;
                case Keys.F11:
                case Keys.F12:
                    // F11 and F12 both toggle the soft input panel; Win32Api.bSIP holds its state
                    // and is also set by pBWiFi_Click.
                    if (false == Win32Api.bSIP)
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

        /* thread safe */
        private delegate void _SafeQuitCall();
        /// <summary>
        /// Delegate types for the Invoke calls in safeQuit, safeClickButton and the safe* setters;
        /// the anonymous methods there are converted to these types.
        /// </summary>
        private delegate void _SafeClickButtonCall();
        private delegate void _SafeSetWifiPictureCall(Bitmap bmpFile);
        private delegate void _SafeSetTimeTextCall(string strText);
        private delegate void _SafeSetInputModePictureCall(Bitmap bmpFile);
    }
}
