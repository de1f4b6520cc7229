/*
 * Shows the second-level outbound menu for a handheld scanner as a grid of picture buttons, each
 * of which opens a modal export form with the signed-in user's name, token, real name and branch.
 * On load it reads Wi-Fi, Bluetooth printer and keyboard state from the device library chosen by
 * Win32Api.strDeviceType. It then shows only the buttons whose codes appear in the menu string and
 * packs them into the shared button slots in a fixed order. Two background threads start
 * afterwards: one refreshes the clock, Wi-Fi and input-mode icons every second through the safe*
 * marshalling helpers, and the other waits on Win32Api.mQuitEvent and closes the form.
 */
using System;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using CALMEVIA.Properties;
using JQSDK_ZH;
using Urovo;
using SEUIC.D300CS;

namespace CALMEVIA
{
    public partial class WarehouseExportSecond : Form
    {
        /// <summary>
        /// Each flag is set to true in the Load handler when its menu code is found and its button
        /// is placed.
        /// </summary>
        bool bWareHouseExportSecond = false;
        bool bBranchBackExportSubmitSecond = false;
        bool bTransBranchExportSubmitSecond = false;
        bool bBackBranchExportSecond = false;
        bool bBackToCustomerExportSubmitSecond = false;
        bool bBranchTransExportSecond = false;
        /// <summary>
        /// Created only when Win32Api.bVirtualMachineDebug is false, so it stays null otherwise;
        /// both places that abort it test the same flag first.
        /// </summary>
        Thread thTRDWifi = null;
        /// <summary>
        /// Started on every load and aborted by the Escape key, so it does not keep waiting on the
        /// quit event after the form has been closed that way.
        /// </summary>
        Thread thTRDQuit = null;

        /// <summary>
        /// Session values passed in by the constructor and forwarded unchanged to every child form
        /// opened from this menu; strMenuID is searched for permission codes in Load.
        /// </summary>
        string strAuthToken;
        string strRealName;
        string strBranchName;
        string strUserName;
        string strMenuID;
        /// <summary>
        /// Flipped by pBInputMode_Click on SEUIC devices; false means the next click selects the
        /// input method at index 2.
        /// </summary>
        bool bIM = false; //WarehouseExportSecond输入法状态

        /// <summary>
        /// Refreshed once a second from Win32Api.CapsLock through safeClickButton, and read when
        /// the SEUIC input method reports mode 3 to choose the upper- or lower-case icon.
        /// </summary>
        bool bCP = false; //WarehouseExportSecond大小写状态

        public WarehouseExportSecond(string strUName, string strAToken, string strRName, string strBName, string strMID)
        {
            // Must run before the assignments below, because the header label it creates is
            // written at the end of the constructor.
            InitializeComponent();
            strAuthToken = strAToken;
            strRealName = strRName;
            strBranchName = strBName;
            strUserName = strUName;
            strMenuID = strMID;
            // The header joins the shared company text, the branch name and the real name with
            // single spaces, in that order.
            lbNameAndBranch.Text = Win32Api.strCompanyInfo + " " + strBName + " " + strRName;
        }

        /// <summary>
        /// Sets the background, reads device status for the current device type, lays out the
        /// permitted buttons, then starts the worker threads. For any device type other than the
        /// two handled, the Wi-Fi, Bluetooth and input-mode icons get no image here, and the
        /// polling thread sets none for them either.
        /// </summary>
        private void WarehouseExportSecond_Load(object sender, EventArgs e)
        {
            // Next free slot in Win32Api.iButtonX and iButtonY. It is incremented after each
            // button is shown, so visible buttons fill slots 0, 1, 2 and onward with no gaps.
            int j = 0;
            pBWareHouseExportSecondBG.Image = Resources.calmevia_bg_warehouse_export_second;
            switch (Win32Api.strDeviceType)
            {
                case "UROVO":
                    try
                    {
                        // A power status of 1 counts as on; any other value shows the closed icon.
                        if (Device.GetWlanPowerStatus() == 1)
                            pBWiFi.Image = Resources.calmevia_button_wireless;
                        else
                            pBWiFi.Image = Resources.calmevia_button_wireless_closed;

                        // With Bluetooth powered, the icon shows connected only if the printer
                        // port opens with these arguments, the same call that pBBT_Click retries.
                        if (Device.GetBthPowerStatus() == 1)
                        {
                            if (!JQSDK_JPL.jq_printer_open(8, 115200))
                                pBBT.Image = Resources.calmevia_button_bt_closed;
                            else
                                pBBT.Image = Resources.calmevia_button_bt;
                        }
                        else
                        {

                            // With Bluetooth off, the module is switched on. The icon stays closed
                            // either way because no printer open is tried. A failure also shows a
                            // modal error dialog, which holds up the rest of Load until it is
                            // dismissed.
                            if (!Device.EnableBthModule())
                            {
                                pBBT.Image = Resources.calmevia_button_bt_closed;
                                Form messageError = new MessageErrorInfoForm("打开蓝牙模块失败", "", "确定", "");
                                messageError.Location = new Point(20, 89);
                                messageError.ShowDialog();
                            }
                            else
                                pBBT.Image = Resources.calmevia_button_bt_closed;
                        }
                    }
                    catch (Exception)
                    {
                        // Any exception from the device library marks both Wi-Fi and Bluetooth as
                        // closed, and the load carries on.
                        pBWiFi.Image = Resources.calmevia_button_wireless_closed;
                        pBBT.Image = Resources.calmevia_button_bt_closed;
                    }

                    try
                    {
                        // UROVO keyboard modes map 0 to the numeric icon, 1 to lower case and 2 to
                        // upper case; unknown values and exceptions fall back to numeric.
                        int iMode = Device.GetKeyboardMode();
                        switch (iMode)
                        {
                            case 0://123
                                pBInputMode.Image = Resources.calmevia_button_input_123;
                                break;
                            case 1://abc
                                pBInputMode.Image = Resources.calmevia_button_input_abc;
                                break;
                            case 2://ABC
                                pBInputMode.Image = Resources.calmevia_button_input_A;
                                break;
                            default://123
                                pBInputMode.Image = Resources.calmevia_button_input_123;
                                break;
                        }
                    }
                    catch (Exception)
                    {
                        pBInputMode.Image = Resources.calmevia_button_input_123;
                    }
                    break;
                case "SEUIC":
                    try
                    {
                        // Mirrors the UROVO branch with D300SysUI calls: Wi-Fi status is a bool
                        // here and Bluetooth uses 1 for on. The input-mode icon is not set at load
                        // on this device, so the polling thread draws it first, about a second
                        // later.
                        if (D300SysUI.GetWifiStatus() == true)
                            pBWiFi.Image = Resources.calmevia_button_wireless;
                        else
                            pBWiFi.Image = Resources.calmevia_button_wireless_closed;

                        if (D300SysUI.BTGetStatus() == 1)
                        {
                            if (!JQSDK_JPL.jq_printer_open(8, 115200))
                                pBBT.Image = Resources.calmevia_button_bt_closed;
                            else
                                pBBT.Image = Resources.calmevia_button_bt;
                        }
                        else
                        {

                            if (!D300SysUI.BTEnable())
                            {
                                pBBT.Image = Resources.calmevia_button_bt_closed;
                                Form messageError = new MessageErrorInfoForm("打开蓝牙模块失败", "", "确定", "");
                                messageError.Location = new Point(20, 89);
                                messageError.ShowDialog();
                            }
                            else
                                pBBT.Image = Resources.calmevia_button_bt_closed;
                        }
                    }
                    catch (Exception)
                    {
                        pBWiFi.Image = Resources.calmevia_button_wireless_closed;
                        pBBT.Image = Resources.calmevia_button_bt_closed;
                    }
                    break;
                default:
                    break;
            }
            {
                // A code counts as granted when it appears anywhere in strMenuID as a substring.
                // Without P03, all four warehouse export buttons are hidden and take no slot.
                if (strMenuID.IndexOf("P03") == -1)
                {
                    pBWareHouseExportSecond.Image = Resources.calmevia_mainmenu_disable_warehouse_export_second_click;
                    pBWareHouseExportSecond.Visible = false;
                    pBWareHouseExportUrgent.Image = Resources.calmevia_mainmenu_disable_warehouse_export_second_click;
                    pBWareHouseExportUrgent.Visible = false;
                    pBWareHouseExportBale.Image = Resources.calmevia_mainmenu_disable_warehouse_export_second_click;
                    pBWareHouseExportBale.Visible = false;
                    pBWareHouseExportKDK.Image = Resources.calmevia_mainmenu_disable_warehouse_export_second_click;
                    pBWareHouseExportKDK.Visible = false;
                }
                else
                {

                    // With P03, the four warehouse buttons take the next four slots in the order
                    // standard, urgent, bale, KDK, so j is 4 afterwards.
                    pBWareHouseExportSecond.Image = Resources.calmevia_mainmenu_warehouse_export_first_click;
                    bWareHouseExportSecond = true;
                    pBWareHouseExportSecond.Location = new Point(Win32Api.iButtonX[j], Win32Api.iButtonY[j]);
                    j++;

                    pBWareHouseExportUrgent.Image = Resources.calmevia_mainmenu_warehouse_export_urgent_first_click;
                    bWareHouseExportSecond = true;
                    pBWareHouseExportUrgent.Location = new Point(Win32Api.iButtonX[j], Win32Api.iButtonY[j]);
                    j++;

                    pBWareHouseExportBale.Image = Resources.calmevia_mainmenu_warehouse_export_bale_first_click;
                    bWareHouseExportSecond = true;
                    pBWareHouseExportBale.Location = new Point(Win32Api.iButtonX[j], Win32Api.iButtonY[j]);
                    j++;

                    pBWareHouseExportKDK.Image = Resources.calmevia_mainmenu_warehouse_export_kdk_first_click;
                    bWareHouseExportSecond = true;
                    pBWareHouseExportKDK.Location = new Point(Win32Api.iButtonX[j], Win32Api.iButtonY[j]);
                    j++;
                }

                // The remaining buttons follow in the fixed order P09, P14, P12, P10, P18, and
                // each takes the next slot only when granted. Example: a menu string holding only
                // P03 and P12 puts the warehouse buttons in slots 0 to 3 and the back-branch
                // button in slot 4, while the other buttons stay hidden at their designer
                // positions.
                if (strMenuID.IndexOf("P09") == -1)
                {
                    pBBranchBackExportSubmitSecond.Image = Resources.calmevia_mainmenu_disable_back_branch_export_submit_second;
                    pBBranchBackExportSubmitSecond.Visible = false;
                }
                else
                {
                    pBBranchBackExportSubmitSecond.Image = Resources.calmevia_mainmenu_back_branch_export_submit_second;
                    bBranchBackExportSubmitSecond = true;
                    pBBranchBackExportSubmitSecond.Location = new Point(Win32Api.iButtonX[j], Win32Api.iButtonY[j]);
                    j++;
                }

                if (strMenuID.IndexOf("P14") == -1)
                {
                    pBTransBranchExportSubmitSecond.Image = Resources.calmevia_mainmenu_disable_trans_branch_export_submit_second;
                    pBTransBranchExportSubmitSecond.Visible = false;
                }
                else
                {
                    pBTransBranchExportSubmitSecond.Image = Resources.calmevia_mainmenu_trans_branch_export_submit_second;
                    bTransBranchExportSubmitSecond = true;
                    pBTransBranchExportSubmitSecond.Location = new Point(Win32Api.iButtonX[j], Win32Api.iButtonY[j]);
                    j++;
                }

                if (strMenuID.IndexOf("P12") == -1)
                {
                    pBBackBranchExportSecond.Image = Resources.calmevia_mainmenu_disable_back_branch_export_second;
                    pBBackBranchExportSecond.Visible = false;
                }
                else
                {
                    pBBackBranchExportSecond.Image = Resources.calmevia_mainmenu_back_branch_export_second;
                    bBackBranchExportSecond = true;
                    pBBackBranchExportSecond.Location = new Point(Win32Api.iButtonX[j], Win32Api.iButtonY[j]);
                    j++;
                }

                if (strMenuID.IndexOf("P10") == -1)
                {
                    pBBranchTransExportSecond.Image = Resources.calmevia_mainmenu_disable_branch_trans_export_second;
                    pBBranchTransExportSecond.Visible = false;
                }
                else
                {
                    pBBranchTransExportSecond.Image = Resources.calmevia_mainmenu_branch_trans_export_second;
                    bBranchTransExportSecond = true;
                    pBBranchTransExportSecond.Location = new Point(Win32Api.iButtonX[j], Win32Api.iButtonY[j]);
                    j++;
                }

                if (strMenuID.IndexOf("P18") == -1)
                {
                    pBBackToCustomerExportSubmitSecond.Image = Resources.calmevia_disable_warehouse_back_to_customer_export_submit_second;
                    pBBackToCustomerExportSubmitSecond.Visible = false;
                }
                else
                {
                    pBBackToCustomerExportSubmitSecond.Image = Resources.calmevia_warehouse_back_to_customer_export_submit_second;
                    bBackToCustomerExportSubmitSecond = true;
                    pBBackToCustomerExportSubmitSecond.Location = new Point(Win32Api.iButtonX[j], Win32Api.iButtonY[j]);
                    // When every code is granted, nine slots are used, so the shared coordinate
                    // arrays need at least nine entries or the indexing throws.
                    j++;
                }
            }
            // The polling thread is skipped when Win32Api.bVirtualMachineDebug is set, which is
            // why every Abort of thTRDWifi is guarded by the same test.
            if (!Win32Api.bVirtualMachineDebug)
            {
                thTRDWifi = new Thread(WifiRSSIThread);
                // A background thread does not keep the process alive, so this endless loop cannot
                // hold up application exit.
                thTRDWifi.IsBackground = true;
                thTRDWifi.Start();
            }

            // The quit watcher starts in every mode, so another part of the program can close this
            // form by signalling Win32Api.mQuitEvent.
            thTRDQuit = new Thread(QuitThread);
            thTRDQuit.IsBackground = true;
            thTRDQuit.Start();
        }

        /// <summary>
        /// Endless loop that runs once a second. It writes the current short time to lbTime, then
        /// refreshes the Wi-Fi and input-mode icons for the current device type, and it ends only
        /// when aborted. Every UI write goes through a safe* helper because this code runs off the
        /// UI thread.
        /// </summary>
        private void WifiRSSIThread()
        {
            // The starting value is overwritten before use in both device branches.
            int iWifiStrength = 2;
            while (true)
            {
                Thread.Sleep(1000);
                DateTime time = DateTime.Now;
                // The "t" format is the current culture's short time pattern, for example 14:05.
                string strTime = time.ToString("t");
                safeSetTimeText(strTime);
                switch (Win32Api.strDeviceType)
                {
                    case "SEUIC":
                        try
                        {
                            if (D300SysUI.GetWifiStatus() == true)
                            {
                                // On SEUIC, if Wi-Fi is on but the network check fails, the
                                // disconnected icon is shown. If Wi-Fi is off, the icon is left as
                                // it was.
                                if (D300SysUI.CheckNetworkStatus())
                                {
                                    // Strength levels 1 and 2 show the bad icon, 3 shows middle,
                                    // and 4 or any other value shows good.
                                    iWifiStrength = D300SysUI.GetWifiStrength();
                                    if (iWifiStrength == 1)
                                        safeSetWifiPicture(Resources.calmevia_button_wireless_rssi_bad);
                                    else if (iWifiStrength == 2)
                                        safeSetWifiPicture(Resources.calmevia_button_wireless_rssi_bad);
                                    else if (iWifiStrength == 3)
                                        safeSetWifiPicture(Resources.calmevia_button_wireless_rssi_middle);
                                    else if (iWifiStrength == 4)
                                        safeSetWifiPicture(Resources.calmevia_button_wireless_rssi_good);
                                    else
                                        safeSetWifiPicture(Resources.calmevia_button_wireless_rssi_good);
                                }
                                else
                                    safeSetWifiPicture(Resources.calmevia_button_wireless_disconnected);
                            }
                        }
                        catch (Exception)
                        { }

                        // Refreshes bCP from the shared caps state on the UI thread before the
                        // mode switch below reads it.
                        safeClickButton();
                        try
                        {
                            int iMode = D300SysUI.GetCurrentIM();
                            switch (iMode)
                            {
                                case 1://123
                                    safeSetInputModePicture(Resources.calmevia_button_input_123);
                                    break;
                                case 2://ABC
                                    safeSetInputModePicture(Resources.calmevia_button_input_A);
                                    break;
                                // Mode 3 shows the upper-case icon when caps lock is on and the
                                // lower-case icon otherwise, using the bCP value just refreshed.
                                case 3://中文
                                    if (bCP)
                                        safeSetInputModePicture(Resources.calmevia_button_input_A);
                                    else
                                        safeSetInputModePicture(Resources.calmevia_button_input_abc);
                                    break;
                                case 4://手写
                                    safeSetInputModePicture(Resources.calmevia_button_input_handwrite);
                                    break;
                                default://123
                                    safeSetInputModePicture(Resources.calmevia_button_input_123);
                                    break;
                            }
                        }
                        catch (Exception)
                        {
                            safeSetInputModePicture(Resources.calmevia_button_input_123);
                        }
                        break;
                    case "UROVO":
                        try
                        {
                            // On UROVO, the icon is left unchanged while the radio is off. A
                            // strength of 0 means unknown and shows disconnected. Otherwise -50
                            // shows good, -55 through -75 show middle, and -80 shows bad.
                            if (Device.GetWlanPowerStatus() == 1)
                            {
                                iWifiStrength = Device.GetWlanSignalStrength();
                                if (iWifiStrength == 0)//未知
                                    safeSetWifiPicture(Resources.calmevia_button_wireless_disconnected);
                                else if (iWifiStrength > -55) //强
                                    safeSetWifiPicture(Resources.calmevia_button_wireless_rssi_good);
                                else if (iWifiStrength <= -55 && iWifiStrength >= -75)//中
                                    safeSetWifiPicture(Resources.calmevia_button_wireless_rssi_middle);
                                else //弱
                                    safeSetWifiPicture(Resources.calmevia_button_wireless_rssi_bad);
                            }
                        }
                        catch (Exception)
                        { }

                        try
                        {
                            // Same mode mapping as in Load, repeated every second so that a mode
                            // change made elsewhere shows up within about a second.
                            int iMode = Device.GetKeyboardMode();
                            switch (iMode)
                            {
                                case 0://123
                                    safeSetInputModePicture(Resources.calmevia_button_input_123);
                                    break;
                                case 1://abc
                                    safeSetInputModePicture(Resources.calmevia_button_input_abc);
                                    break;
                                case 2://ABC
                                    safeSetInputModePicture(Resources.calmevia_button_input_A);
                                    break;
                                default://123
                                    safeSetInputModePicture(Resources.calmevia_button_input_123);
                                    break;
                            }
                        }
                        catch (Exception)
                        {
                            safeSetInputModePicture(Resources.calmevia_button_input_123);
                        }
                        break;
                    default:
                        break;
                }

            }
        }

        /// <summary>
        /// Blocks on the shared quit event, then waits half a second before closing the form.
        /// </summary>
        private void QuitThread()
        {
            Win32Api.mQuitEvent.WaitOne();
            Thread.Sleep(500);
            safeQuit();
        }

        /// <summary>
        /// Stops the polling thread and closes the form. When called from the quit thread, it uses
        /// Invoke so that Close runs on the UI thread. Errors go to an error dialog with their
        /// stack trace, unless their message equals the text ThreadAbortException, in which case
        /// they are ignored.
        /// </summary>
        private void safeQuit()
        {
            try
            {
                if (!Win32Api.bVirtualMachineDebug)
                    thTRDWifi.Abort();
                if (!InvokeRequired)
                {
                    Close();
                }
                else
                {
                    _SafeQuitCall del = new _SafeQuitCall(() =>
                      {
                          Close();
                      });
                    Invoke(del);
                }
            }
            catch (Exception exc)
            {
                if (exc.Message != "ThreadAbortException")
                {
                    Form messageError = new MessageErrorInfoForm(exc.Message.ToString(), (exc.Message + "\r\n" + exc.StackTrace + "\r\n"), "确定", "");
                    messageError.Location = new Point(20, 89);
                    messageError.ShowDialog();
                }
            }
        }

        /// <summary>
        /// From a worker thread, Invoke runs the assignment on the control's UI thread and waits
        /// for it to finish; on the UI thread the image is set directly. The two helpers below
        /// follow the same pattern for the Wi-Fi icon and the time label.
        /// </summary>
        private void safeSetInputModePicture(System.Drawing.Bitmap bmpFile)
        {
            if (pBInputMode.InvokeRequired)
            {
                _SafeSetInputModePictureCall del = new _SafeSetInputModePictureCall((bmpfile) =>
               {
                   pBInputMode.Image = bmpfile;
               });
                pBInputMode.Invoke(del, bmpFile);
            }
            else
                pBInputMode.Image = bmpFile;
        }

        private void safeSetWifiPicture(System.Drawing.Bitmap bmpFile)
        {
            if (pBWiFi.InvokeRequired)
            {
                _SafeSetWifiPictureCall del = new _SafeSetWifiPictureCall((bmpfile) =>
               {
                   pBWiFi.Image = bmpfile;
               });
                pBWiFi.Invoke(del, bmpFile);
            }
            else
                pBWiFi.Image = bmpFile;
        }

        private void safeSetTimeText(string strText)
        {
            if (lbTime.InvokeRequired)
            {
                _SafeSetTimeTextCall del = new _SafeSetTimeTextCall((strtext) =>
               {
                   lbTime.Text = strtext;
               });
                lbTime.Invoke(del, strText);
            }
            else
                lbTime.Text = strText;
        }

        /// <summary>
        /// KeyPreview is set in the designer, so these keys reach the form even when a child
        /// control has focus.
        /// </summary>
        private void WarehouseExportSecond_KeyDown(object sender, KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                case Keys.Escape:
                    // Both worker threads are aborted before Close so that neither touches
                    // controls of the closed form. The Wi-Fi thread exists only outside
                    // virtual-machine debug mode.
                    if (!Win32Api.bVirtualMachineDebug)
                        thTRDWifi.Abort();
                    thTRDQuit.Abort();
                    Close();
                    break;
                case Keys.F11:
                case Keys.F12:
                    {
                        // F11 and F12 both toggle the soft keyboard. The shared Win32Api.bSIP flag
                        // records whether it is showing, so the toggle stays in step with other
                        // forms that use the flag.
                        if (Win32Api.bSIP == false)
                        {
                            Win32Api.SipShowIM(Win32Api.SIPF_ON);//0x00000001显示软键盘
                            Win32Api.bSIP = true;
                        }
                        else
                        {
                            Win32Api.SipShowIM(Win32Api.SIPF_OFF);//0x00000000隐藏软键盘
                            Win32Api.bSIP = false;
                        }
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Each menu button opens its target form modally and passes the session values. ShowDialog
        /// blocks until that form closes, and then this menu is back in front.
        /// </summary>
        private void pBWareHouseExportSecond_Click(object sender, EventArgs e)
        {
            // WarehouseExportForm takes a final integer chosen by the button that opens it: 0
            // here, 1 for urgent, 2 for KDK and 4 for the branch-trans button.
            WarehouseExportForm wehf = new WarehouseExportForm(strUserName, strAuthToken, strRealName, strBranchName, 0);
            wehf.ShowDialog();
        }

        private void pBWareHouseExportUrgent_Click(object sender, EventArgs e)
        {
            WarehouseExportForm wehuf = new WarehouseExportForm(strUserName, strAuthToken, strRealName, strBranchName, 1);
            wehuf.ShowDialog();
        }

        private void pBWareHouseExportBale_Click(object sender, EventArgs e)
        {
            WarehouseExportBaleForm wehbf = new WarehouseExportBaleForm(strUserName, strAuthToken, strRealName, strBranchName);
            wehbf.ShowDialog();
        }

        private void pBBranchBackExportSubmitSecond_Click(object sender, EventArgs e)
        {
            BranchBackExportForm bbeuf = new BranchBackExportForm(strUserName, strAuthToken, strRealName, strBranchName);
            bbeuf.ShowDialog();
        }

        private void pBTransBranchExportSubmitSecond_Click(object sender, EventArgs e)
        {
            TransBranchExportSubmit tbesu = new TransBranchExportSubmit(strUserName, strAuthToken, strRealName, strBranchName);
            tbesu.ShowDialog();
        }

        private void pBBackBranchExportSecond_Click(object sender, EventArgs e)
        {
            BackBranchExportSubmit bbesu = new BackBranchExportSubmit(strUserName, strAuthToken, strRealName, strBranchName);
            bbesu.ShowDialog();
        }

        private void pBBackToCustomerExportSubmitSecond_Click(object sender, EventArgs e)
        {
            BackToCustomerExportSubmit bbesu = new BackToCustomerExportSubmit(strUserName, strAuthToken, strRealName, strBranchName);
            bbesu.ShowDialog();
        }

        private void pBBranchTransExportSecond_Click(object sender, EventArgs e)
        {
            WarehouseExportForm eform = new WarehouseExportForm(strUserName, strAuthToken, strRealName, strBranchName, 4);
            eform.ShowDialog();
        }

        private void pBWareHouseExportKDK_Click(object sender, EventArgs e)
        {
            WarehouseExportForm wehf = new WarehouseExportForm(strUserName, strAuthToken, strRealName, strBranchName, 2);
            wehf.ShowDialog();
        }

        private void pBBT_Click(object sender, EventArgs e)
        {
            // After the configuration dialog closes, the icon shows connected if the dialog
            // reports bConnected. Otherwise one more printer open is tried with the same arguments
            // as in Load. Exceptions leave the icon as it was.
            BTPrinterCfgForm cform = new BTPrinterCfgForm();
            cform.ShowDialog();
            try
            {
                if (cform.bConnected)
                    pBBT.Image = Resources.calmevia_button_bt;
                else if (!JQSDK_JPL.jq_printer_open(8, 115200))
                    pBBT.Image = Resources.calmevia_button_bt_closed;
                else
                    pBBT.Image = Resources.calmevia_button_bt;
            }
            catch (Exception)
            { }
        }

        private void pBWiFi_Click(object sender, EventArgs e)
        {
            // Shows the soft keyboard, records that in the shared flag, and then broadcasts a
            // window message with the given number and arguments to all top-level windows.
            Win32Api.SipShowIM(Win32Api.SIPF_ON);//0x00000001显示软键盘
            Win32Api.bSIP = true;
            Win32Api.PostMessage((IntPtr)Win32Api.HWND_BROADCAST, 0x8064, 1, (IntPtr)0x203);
        }

        #region 多线程控件调用
        /// <summary>
        /// Delegate types for the Invoke calls in this file; each lambda is converted to one of
        /// them so that Control.Invoke receives a concrete delegate.
        /// </summary>
        private delegate void _SafeClickButtonCall();
        private delegate void _SafeQuitCall();
        private delegate void _SafeSetInputModePictureCall(System.Drawing.Bitmap bmpFile);
        private delegate void _SafeSetTimeTextCall(string strText);
        private delegate void _SafeSetWifiPictureCall(System.Drawing.Bitmap bmpFile);

        /// <summary>
        /// Runs pBCaps_Click on the UI thread with null arguments, which that handler never reads,
        /// so bCP is written on the same thread as the control events.
        /// </summary>
        private void safeClickButton()
        {
            if (InvokeRequired)
            {
                _SafeClickButtonCall del = new _SafeClickButtonCall(() =>
              {
                  pBCaps_Click(null, null);
              });
                Invoke(del);
            }
            else
                pBCaps_Click(null, null);
        }
        #endregion

        /// <summary>
        /// Copies Win32Api.CapsLock into bCP. pBCaps starts hidden in the designer, so the call
        /// from safeClickButton is what keeps bCP current.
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
        /// Only SEUIC devices respond. The click alternates between the numeric input method and
        /// the one at index 2, and the icon catches up on the next polling pass. An exception is
        /// swallowed and leaves bIM unchanged.
        /// </summary>
        private void pBInputMode_Click(object sender, EventArgs e)
        {
            if (Win32Api.strDeviceType == "SEUIC")
            {
                try
                {
                    if (bIM == true)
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
                { }
            }
        }
    }
}
