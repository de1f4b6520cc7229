/*
 * Shows a menu form of import buttons. On load it sets Wi-Fi, Bluetooth and input-mode icons for
 * the detected device type, shows only the buttons whose permission codes appear in the menu ID
 * string, and packs those buttons into consecutive slots of the shared button coordinate tables.
 * Two background threads then start: one refreshes the clock, Wi-Fi and input-mode icons about
 * once a second through Invoke-marshalled setters, and the other blocks on a shared quit event and
 * then closes the form. Each of the five function buttons opens a modal child form with the
 * session values given to the constructor, and Escape aborts both threads before closing.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Threading;

namespace CALMEVIA
{
    public partial class BranchImportSecond : Form
    {
        /// <summary>
        /// Session values from the constructor; the user name, token, real name and branch name are
        /// handed unchanged to every child form opened from this menu.
        /// </summary>
        private string strAuthToken;
        private string strRealName;
        private string strBranchName;
        private string strUserName;
        /// <summary>
        /// Permission string searched in Load for the codes P05, P11 and P13; a code counts as
        /// granted when it appears anywhere in the string.
        /// </summary>
        private string strMenuID;
        /// <summary>
        /// These flags are set to true only in Load, when the matching permission code was found.
        /// Each click handler checks its own flag, so a button does nothing unless its permission
        /// was granted.
        /// </summary>
        private bool bBranchImport;
        private bool bBranchImportBatch;
        private bool bBranchImportBale;
        private bool bBackBranchImportSubmit;
        private bool bTransBranchImportSubmit;
        
        /// <summary>
        /// Runs WifiRSSIThread, which loops forever, so this thread ends only through Abort or when
        /// the process exits.
        /// </summary>
        private Thread thTRDWifi;
        /// <summary>
        /// Waits on the shared quit event and then closes this form. Escape aborts it before
        /// closing the form itself.
        /// </summary>
        private Thread thTRDQuit;
        /// <summary>
        /// bIM records which input method pBInputMode_Click set last (false means the number
        /// method, or none yet). bCP mirrors Win32Api.CapsLock and chooses between the upper and
        /// lower case icons when the SEUIC input method reports 3.
        /// </summary>
        private bool  bIM, bCP;

        /// <summary>
        /// Takes the user name first, then token, real name, branch name and menu ID. The child
        /// forms receive user, token, real name and branch, in that order.
        /// </summary>
        public BranchImportSecond(string strUName,string strAToken,string strRName, string strBName,string strMID)
        {
           
            // The controls must exist before the label text can be set below.
            InitializeComponent();
            strAuthToken = strAToken;
            strRealName = strRName;
            strBranchName = strBName;
            strUserName = strUName;
            strMenuID = strMID;
            // The bottom label shows the company info, branch name and real name, separated by
            // single spaces.
            lbNameAndBranch.Text = Win32Api.strCompanyInfo + " " + strBName + " " + strRName;
           
        }

        /// <summary>
        /// Runs once when the form loads. The counter iC holds the next free button slot, so
        /// visible buttons fill Win32Api.iButtonX and iButtonY from index 0 with no gaps.
        /// </summary>
        private void BranchImportSecond_Load(object sender, EventArgs e)
        {
            int iC;
            iC = 0;
            // Background image covering the whole form. The designer adds it to Controls last, so
            // it sits behind every other control.
            pBBranchImportSecond.Image = Properties.Resources.calmevia_bg_branch_import_submit_second; 
            // The starting Wi-Fi and Bluetooth icons depend on the device type. Any device type
            // other than UROVO and SEUIC leaves both icons unset, and the background thread does
            // not update them either.
            switch (Win32Api.strDeviceType)
            {
                case "UROVO":
                    try
                    {
                        // A WLAN power status of 1 is treated as on; any other value shows the
                        // closed icon.
                        if (Urovo.Device.GetWlanPowerStatus() == 1)
                        {
                            pBWiFi.Image = Properties.Resources.calmevia_button_wireless;
                        }
                        else
                        {
                            pBWiFi.Image = Properties.Resources.calmevia_button_wireless_closed;
                        }
                        // With Bluetooth powered, the icon shows as connected only if the printer
                        // opens with the same fixed arguments used elsewhere in this form.
                        if (Urovo.Device.GetBthPowerStatus() == 1)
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
                        else
                        {
                            // With Bluetooth off, the code tries to enable the module. Even on
                            // success the icon stays closed because no printer has been opened
                            // yet. A failure also shows a modal error dialog.
                            if (Urovo.Device.EnableBthModule() == false)
                            {
                                pBBT.Image = Properties.Resources.calmevia_button_bt_closed;
                                // The error dialog opens at a fixed position, and ShowDialog
                                // blocks the rest of loading until it is dismissed.
                                MessageErrorInfoForm frmErr = new MessageErrorInfoForm("打开蓝牙模块失败","","确定","");
                                frmErr.Location = new Point(20, 89);
                                frmErr.ShowDialog();
                            }
                            else
                            {
                                pBBT.Image = Properties.Resources.calmevia_button_bt_closed;
                            }
                        }
                    }
                    catch (Exception)
                    {
                        // Any exception from the device calls falls back to both closed icons
                        // rather than failing the load.
                        pBWiFi.Image = Properties.Resources.calmevia_button_wireless_closed;
                        pBBT.Image = Properties.Resources.calmevia_button_bt_closed;
                    }
                    break;
                // Same logic as the UROVO branch using the SEUIC calls: Wi-Fi status is a bool,
                // and a Bluetooth status of 1 means on.
                case "SEUIC":
                    try
                    {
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
                            if (SEUIC.D300CS.D300SysUI.BTEnable() == false)
                            {
                                pBBT.Image = Properties.Resources.calmevia_button_bt_closed;
                                MessageErrorInfoForm frmErr = new MessageErrorInfoForm("打开蓝牙模块失败","","确定","");
                                frmErr.Location = new Point(20, 89);

                                frmErr.ShowDialog();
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

            // Only UROVO gets a starting input-mode icon here. On SEUIC the icon is first set by
            // the background thread after its first one-second pause.
            switch (Win32Api.strDeviceType)
            {
                case "UROVO":
                    try
                    {
                        // Keyboard modes 0, 1 and 2 map to the number, lower case and upper case
                        // icons. Unknown modes and exceptions fall back to the number icon.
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
                    catch (Exception)
                    {
                        this.pBInputMode.Image = Properties.Resources.calmevia_button_input_123;
                    }
                    break;

            }

            // The next three blocks all test the same P05 code, so the import, batch and bale
            // buttons are shown or hidden together. A hidden button gets a disabled image and
            // keeps its designer location, and it does not use up a slot.
            if (strMenuID.IndexOf("P05") == -1)
            {
                pBBranchImportSecondSubmit.Image = Properties.Resources.calmevia_mainmenu_disable_branch_import_second;
                pBBranchImportSecondSubmit.Visible = false;
            }
            else
            {
                pBBranchImportSecondSubmit.Image = Properties.Resources.calmevia_mainmenu_branch_import_second;
                bBranchImport = true;
                // Example: with P05 and P13 granted but not P11, the three P05 buttons take slots
                // 0, 1 and 2, and pBBranchTransImportSecond takes slot 3, leaving no gap for
                // pBBranchBackImportSecond. With all codes present, the shared tables need at
                // least five entries, or the indexing throws.
                this.pBBranchImportSecondSubmit.Location = new Point(Win32Api.iButtonX[iC], Win32Api.iButtonY[iC]);
                iC++;
            }

            if (strMenuID.IndexOf("P05") == -1)
            {
                pBBranchImportBatchSubmit.Image = Properties.Resources.calmevia_mainmenu_disable_branch_import_second;
                pBBranchImportBatchSubmit.Visible = false;
            }
            else
            {
                pBBranchImportBatchSubmit.Image = Properties.Resources.calmevia_mainmenu_branch_import_batch;
                bBranchImportBatch = true;
                this.pBBranchImportBatchSubmit.Location = new Point(Win32Api.iButtonX[iC], Win32Api.iButtonY[iC]);
                iC++;
            }
            if (strMenuID.IndexOf("P05") == -1)
            {
                pBBranchImportBaleSubmit.Image = Properties.Resources.calmevia_mainmenu_disable_branch_import_second;
                pBBranchImportBaleSubmit.Visible = false;
            }
            else
            {
                pBBranchImportBaleSubmit.Image = Properties.Resources.calmevia_mainmenu_branch_import_bale_second;
                bBranchImportBale = true;
                this.pBBranchImportBaleSubmit.Location = new Point(Win32Api.iButtonX[iC], Win32Api.iButtonY[iC]);
                iC++;
            }

            // pBBranchBackImportSecond depends on P11 and takes the next free slot after the P05
            // buttons.
            if (strMenuID.IndexOf("P11") == -1) {
                this.pBBranchBackImportSecond.Image = Properties.Resources.calmevia_mainmenu_disable_branch_back_import_second;
                this.pBBranchBackImportSecond.Visible = false;
            } else {
                this.pBBranchBackImportSecond.Image = Properties.Resources.calmevia_mainmenu_branch_back_import_second;
                bBackBranchImportSubmit = true;
                this.pBBranchBackImportSecond.Location = new Point(Win32Api.iButtonX[iC], Win32Api.iButtonY[iC]);
                iC++;
            }

            // P13 controls pBBranchTransImportSecond, which takes whatever slot is left after the
            // earlier buttons.
            if (strMenuID.IndexOf("P13") == -1) {
                this.pBBranchTransImportSecond.Image = Properties.Resources.calmevia_mainmenu_disable_branch_trans_import_second;
                this.pBBranchTransImportSecond.Visible = false;
            } else {
                this.pBBranchTransImportSecond.Image = Properties.Resources.calmevia_mainmenu_branch_trans_import_second;
                bTransBranchImportSubmit = true;
                this.pBBranchTransImportSecond.Location = new Point(Win32Api.iButtonX[iC], Win32Api.iButtonY[iC]);
                iC++;
            }
            // The threads start only after all controls are set up, because the Wi-Fi thread
            // writes to lbTime, pBWiFi and pBInputMode. IsBackground lets the process exit without
            // waiting for either thread.
            thTRDWifi = new Thread(new ThreadStart(WifiRSSIThread));
            thTRDWifi.IsBackground = true;
            thTRDWifi.Start();
            thTRDQuit = new Thread(new ThreadStart(QuitThread));
            thTRDQuit.IsBackground = true;
            thTRDQuit.Start();
        }
        /// <summary>
        /// Blocks until Win32Api.mQuitEvent is signalled, waits half a second, and then closes this
        /// form through safeQuit.
        /// </summary>
        private void QuitThread()
        {
            Win32Api.mQuitEvent.WaitOne();
            Thread.Sleep(500);
            safeQuit();
        }
        //时间更新时Invoke线程安全调用
        private delegate void _SafeSetTimeTextCall(string strText);
        /// <summary>
        /// Delegate used to marshal Close onto the UI thread when safeQuit is called from
        /// QuitThread.
        /// </summary>
        private delegate void _SafeQuitCall();
        /// <summary>
        /// Aborts the Wi-Fi thread first, so no further icon updates are marshalled onto a form
        /// that is closing. It then closes the form on the UI thread.
        /// </summary>
        private void safeQuit()
        {
            try
            {
                this.thTRDWifi.Abort();
                // QuitThread calls this off the UI thread, so InvokeRequired is normally true.
                // Invoke then waits until the UI thread has run Close.
                if (this.InvokeRequired)
                {
                    _SafeQuitCall d = new _SafeQuitCall(() =>
                    {
                        this.Close();
                    });
                    this.Invoke(d);
                }
                else
                {
                    this.Close();
                }
            }
            catch (Exception er)
            {
                // Exceptions whose message equals the text ThreadAbortException are ignored. Any
                // other exception is shown in a modal dialog with its message and stack trace.
                if (er.Message != "ThreadAbortException")
                {

                    MessageErrorInfoForm frmErr = new MessageErrorInfoForm(er.Message.ToString(), er.Message + "\r\n" + er.StackTrace + "\r\n", "确定", "");
                    frmErr.Location = new Point(20, 89);

                    frmErr.ShowDialog();
                }
              
            }
        }
        //wifi信号检测线程
        private void WifiRSSIThread()
        {
            // Each loop pass sleeps one second, updates the clock, and then, depending on the
            // device type, updates the Wi-Fi and input-mode icons. Every update goes through an
            // Invoke-based setter because this code runs on a worker thread.
            int iWifiStrength;
            while (true)
            {
                Thread.Sleep(1000);
                DateTime myDate = new DateTime();
                myDate = DateTime.Now;
                // The "t" format gives the short time pattern of the current culture, so the clock
                // shows hours and minutes only.
                string strTime = myDate.ToString("t");
                safeSetTimeText(strTime);
                switch (Win32Api.strDeviceType)
                {
                    case "SEUIC":
                        try
                        {
                            // The icon changes only while Wi-Fi is on; with Wi-Fi off it keeps
                            // whatever image it already had.
                            if (SEUIC.D300CS.D300SysUI.GetWifiStatus())
                            {
                                if (SEUIC.D300CS.D300SysUI.CheckNetworkStatus())
                                {
                                    
                                    // Strength levels 1 and 2 show the bad icon, 3 shows the
                                    // middle icon, and 4 or any other value shows the good icon;
                                    // for example, level 3 gives the middle icon.
                                    iWifiStrength = SEUIC.D300CS.D300SysUI.GetWifiStrength();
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
                                    // Wi-Fi is powered but no network connection is reported, so
                                    // the disconnected icon is shown.
                                    safeSetWifiPicture(Properties.Resources.calmevia_button_wireless_disconnected);
                                }
                            }
                        }
                        catch (Exception)
                        {

                        }
                        // Refreshes bCP from the caps lock state on the UI thread before the input
                        // method is read, so case 3 below picks the current case icon.
                        safeClickButton();
                        try
                        {
                            // Input method 1 shows the number icon, 2 upper case, 3 upper or lower
                            // case depending on bCP, and 4 handwriting. Other values and
                            // exceptions show the number icon.
                            int theImStatus = SEUIC.D300CS.D300SysUI.GetCurrentIM();
                            switch (theImStatus)
                            {
                                case 1:
                                    safeSetInputModePicture(Properties.Resources.calmevia_button_input_123);
                                    break;
                                case 2:
                                    safeSetInputModePicture(Properties.Resources.calmevia_button_input_A);
                                    break;
                                case 3:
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
                        catch(Exception)
                        {
                            safeSetInputModePicture(Properties.Resources.calmevia_button_input_123);
                        }
                        break;
                    case "UROVO":
                        try
                        {
                            if (Urovo.Device.GetWlanPowerStatus() == 1)
                            {
                                // A strength of 0 shows disconnected, above -55 good, -55 to -75
                                // inclusive middle, and below -75 bad. For example, -60 falls in
                                // the middle band and -80 gives the bad icon. With WLAN power not
                                // reporting 1, the icon is left as it is.
                                iWifiStrength = Urovo.Device.GetWlanSignalStrength();
                                if (iWifiStrength == 0)
                                {
                                    safeSetWifiPicture(Properties.Resources.calmevia_button_wireless_disconnected);
                                }
                                else if (iWifiStrength > (-55))
                                {
                                    safeSetWifiPicture(Properties.Resources.calmevia_button_wireless_rssi_good);
                                }
                                else if (iWifiStrength <= (-55) && iWifiStrength >= (-75))
                                {
                                    safeSetWifiPicture(Properties.Resources.calmevia_button_wireless_rssi_middle);
                                }
                                else
                                {
                                    safeSetWifiPicture(Properties.Resources.calmevia_button_wireless_rssi_bad);
                                }
                            }
                        }
                        catch (Exception)
                        {

                        }
                        // Same keyboard mode mapping as in Load. Unlike the SEUIC branch,
                        // safeClickButton is not called here, so bCP is not refreshed on UROVO.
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
                }
            }
        }
        /// <summary>
        /// Sets the Wi-Fi icon from any thread. Off the UI thread, the bitmap is passed through
        /// Invoke, which blocks the worker until the assignment has run.
        /// </summary>
        private delegate void _SafeSetWifiPictureCall(Bitmap bmpFile);
        private void safeSetWifiPicture(Bitmap bmpFile)
        {
            if (this.pBWiFi.InvokeRequired)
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
        /// Same Invoke pattern as the Wi-Fi setter, applied to the clock label.
        /// </summary>
        private void safeSetTimeText(string strText)
        {
            if (this.lbTime.InvokeRequired)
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
        /// KeyPreview is on in the designer, so these keys reach the form even when a child control
        /// has focus.
        /// </summary>
        private void BranchImportSecond_KeyDown(object sender, KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                case Keys.Escape:
                    {
                        // Both threads are aborted before Close. Otherwise the quit thread would
                        // still be waiting on the shared event, and the Wi-Fi thread would keep
                        // marshalling updates.
                        thTRDQuit.Abort();
                        thTRDWifi.Abort();
                        this.Close();
                    }
                    break;
                case Keys.F11:
                case Keys.F12:
                    {
                        // F11 and F12 both toggle the soft input panel, with Win32Api.bSIP as the
                        // shared record of whether it is currently shown.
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
                    }
                    break;

            }
        }

        /// <summary>
        /// Opens the import child form modally with the session values; it does nothing unless Load
        /// found P05.
        /// </summary>
        private void pBBranchImportSecondSubmit_Click(object sender, EventArgs e)
        {
            if (bBranchImport == true)
            {
                BranchImportForm frmSubmit = new BranchImportForm(strUserName, strAuthToken, strRealName, strBranchName);

                frmSubmit.ShowDialog();
            }
        }

        /// <summary>
        /// Opens the batch child form modally; it is guarded by the same P05 result as the other
        /// two P05 buttons.
        /// </summary>
        private void pBBranchImportBatchSubmit_Click(object sender, EventArgs e)
        {
            if (bBranchImportBatch == true)
            {
                BranchImportBatchSubmitForm frmSubmit = new BranchImportBatchSubmitForm(strUserName, strAuthToken, strRealName, strBranchName);

                frmSubmit.ShowDialog();
            }
        }

        /// <summary>
        /// Opens the bale child form modally when P05 was granted.
        /// </summary>
        private void pBBranchImportBaleSubmit_Click(object sender, EventArgs e)
        {
            if (bBranchImportBale == true)
            {
                BranchImportBaleForm frmSubmit = new BranchImportBaleForm(strUserName, strAuthToken, strRealName, strBranchName);
                frmSubmit.ShowDialog();
            }
        }
        /// <summary>
        /// Opens the back-import child form modally only when Load found P11.
        /// </summary>
        private void pBBranchBackImportSecond_Click(object sender, EventArgs e) {
            if (bBackBranchImportSubmit == true) {
                BackBranchImportSubmit frmSubmit = new BackBranchImportSubmit(strUserName, strAuthToken, strRealName, strBranchName);
                frmSubmit.ShowDialog();
            }
        }
        /// <summary>
        /// Opens the child form for this button modally only when Load found P13.
        /// </summary>
        private void pBBranchTransImportSecond_Click(object sender, EventArgs e) {
            if (bTransBranchImportSubmit == true) {
                TransBranchImportSubmit frmSubmit = new TransBranchImportSubmit(strUserName, strAuthToken, strRealName, strBranchName);
                frmSubmit.ShowDialog();
            }
        }

        /// <summary>
        /// Shows the Bluetooth printer setup dialog modally and then updates the icon. If the
        /// dialog reports bConnected, the icon shows connected; otherwise one more attempt to open
        /// the printer decides the icon. Any exception leaves the icon unchanged.
        /// </summary>
        private void pBBT_Click(object sender, EventArgs e)
        {

            BTPrinterCfgForm frmBT = new BTPrinterCfgForm();

            frmBT.ShowDialog();

            try
            {
                if (frmBT.bConnected == true)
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
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Shows the soft input panel, records that in bSIP, and posts a message with fixed values
        /// to every top-level window through HWND_BROADCAST.
        /// </summary>
        private void pBWiFi_Click(object sender, EventArgs e)
        {
            Win32Api.SipShowIM(Win32Api.SIPF_ON);
            Win32Api.bSIP = true;
            Win32Api.PostMessage((IntPtr)Win32Api.HWND_BROADCAST, 0x8064, 1, new IntPtr(0x00000203));
        }

        private delegate void _SafeSetInputModePictureCall(Bitmap bmpFile);
        /// <summary>
        /// Same Invoke pattern as the Wi-Fi setter, applied to the input-mode icon.
        /// </summary>
        private void safeSetInputModePicture(Bitmap bmpFile)
        {
            if (this.pBInputMode.InvokeRequired)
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
        private delegate void _SafeClickButtonCall();
        /// <summary>
        /// Runs pBCaps_Click on the UI thread. The caps control starts hidden in the designer, so
        /// on SEUIC the Wi-Fi thread keeps bCP current through this call.
        /// </summary>
        private void safeClickButton()
        {
            if (this.InvokeRequired)
            {
                _SafeClickButtonCall d = new _SafeClickButtonCall(() =>
                {
                    pBCaps_Click(null, null);
                });
                this.Invoke(d);
            }
            else
            {
                pBCaps_Click(null, null);
            }
        }
        /// <summary>
        /// Copies Win32Api.CapsLock into bCP. The sender and event arguments are unused, which is
        /// why safeClickButton can pass null.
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
        /// Works on SEUIC only: each click toggles between the number input method and the method
        /// at index 2, starting with index 2 because bIM begins false. An exception leaves bIM
        /// unchanged, since the flag is set after the call, and the icon catches up on the next
        /// thread pass.
        /// </summary>
        private void pBInputMode_Click(object sender, EventArgs e)
        {
            if (Win32Api.strDeviceType == "SEUIC")
            {
                try
                {
                    if (bIM == true)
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
    }
}
