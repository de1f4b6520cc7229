/*
 * Runs the main menu after login. It keeps the user's session values and shows only the function
 * buttons whose codes appear in the menu ID string, packing them into consecutive screen slots;
 * tapping one opens the matching second-level form as a modal dialog, passing on those values. On
 * load it reads Wi-Fi, Bluetooth and keyboard state through the UROVO or SEUIC device SDK and
 * tries to open the printer. It then starts a one-second polling thread (outside virtual-machine
 * debug), a thread that waits on a shared quit event, and the shared async request thread. Worker
 * threads change controls only through the safe* helpers, which marshal onto the UI thread with
 * Invoke.
 */
using System;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using JQSDK_ZH;

using SEUIC.D300CS;

namespace CALMEVIA
{
    public partial class MainMenuForm : Form
    {        
        /// <summary>
        /// Session values from login; they are never changed here and are handed to each
        /// second-level form the click handlers open.
        /// </summary>
        private string strAuthToken;        
        private string strRealName;             
        private string strBranchName;           
        private string strUserName;             
        /// <summary>
        /// Permission string. Load tests it with IndexOf, so a code such as "P06" counts wherever
        /// it appears as a substring; a null value would throw at the first test in
        /// MainMenuForm_Load.
        /// </summary>
        private string strMenuID;               
        /// <summary>
        /// Permission flags default to false. MainMenuForm_Load sets a flag true only for a button
        /// it shows, and the click handlers check the flag before opening their form.
        /// </summary>
        private Boolean bImportSubmit;                  
        private Boolean bWarehouseExport;               
        private Boolean bBranchImport;                  
        private Boolean bBranchDeliver;                 
        private Boolean bBranchBackExport;              
        private Boolean bBranchTransExport;             
        private Boolean bCatchCargoSubmit;              
        private Boolean bScanCwbBranchSubmit;           
        private Boolean bDeliverPodForquery;            
        private Boolean bDeliverPodStatistics;          
        private Boolean bBackBranchImportSubmit;        
        private Boolean bBackBranchExportSubmit;        
        private Boolean bTransBranchImportSubmit;       
        private Boolean bTransBranchExportSubmit;       
        private Boolean bStockScanQuery;                
        private Boolean bSystemConfig;

        /// <summary>
        /// Created only when Win32Api.bVirtualMachineDebug is false, so otherwise it stays null;
        /// every Abort of it sits behind that same check.
        /// </summary>
        private Thread thTRDWifi;
        /// <summary>
        /// Always started in Load. It blocks on the quit event and is aborted by the Escape logout
        /// so it cannot close the form a second time.
        /// </summary>
        private Thread thTRDQuit;

        /// <summary>
        /// SEUIC input-method toggle. False means the number input method, which Load selects on
        /// SEUIC, so the first tap on pBInputMode switches to index 2.
        /// </summary>
        private Boolean bIM;
        /// <summary>
        /// Copy of Win32Api.CapsLock, written on the UI thread by pBCaps_Click and read by the
        /// polling thread to pick the icon for input method 3.
        /// </summary>
        private Boolean bCP;

        #region Func Page
        public MainMenuForm(String strUName,String strAToken,String strRName,String strBName,String strMID)
        {
            // Must run first, because the label assigned below and every control used in Load are
            // created inside InitializeComponent.
            InitializeComponent();

            strAuthToken = strAToken;
            strRealName = strRName;
            strBranchName = strBName;
            strUserName = strUName;
            strMenuID = strMID;

            // Bottom banner text: company info, branch name and real name, separated by single
            // spaces.
            lbNameAndBranch.Text = Win32Api.strCompanyInfo + " " + strBName + " " + strRName;
        }

        /// <summary>
        /// Sets the device status icons, lays out the permitted buttons, and then starts the
        /// background threads. The threads start last, so polling never begins before the icons and
        /// layout are set.
        /// </summary>
        private void MainMenuForm_Load(object sender, EventArgs e)
        {
            // Next free slot in Win32Api.iButtonX/iButtonY. Each shown button takes the current
            // slot and advances it, while hidden buttons skip it. With all nine buttons shown,
            // indices 0 to 8 are used, so both arrays need at least nine entries.
            int iPicIndex = 0;
            pBMainMenuBg.Image = Properties.Resources.calmevia_bg_main_menu;

            // Only "UROVO" and "SEUIC" are handled. Any other value leaves the Wi-Fi, Bluetooth
            // and input-mode icons without images.
            switch (Win32Api.strDeviceType)
            {
                case "UROVO":

                    try
                    {
                        // A power status of 1 is treated as Wi-Fi on; any other value shows the
                        // closed icon.
                        if (Urovo.Device.GetWlanPowerStatus() == 1)
                        {
                            pBWiFi.Image = Properties.Resources.calmevia_button_wireless;
                        }
                        else
                        {
                            pBWiFi.Image = Properties.Resources.calmevia_button_wireless_closed;
                        }
                        // With Bluetooth powered, the icon shows whether the printer could
                        // actually be opened, not just whether the radio is on.
                        if (Urovo.Device.GetBthPowerStatus() == 1)
                        {
                            // jq_printer_open is called with the fixed arguments shown. False
                            // leaves the closed icon; true shows the connected icon.
                            if (JQSDK_JPL.jq_printer_open(8, 115200) == false)
                            {
                                pBBT.Image = Properties.Resources.calmevia_button_bt_closed;
                            }
                            else
                            {
                                pBBT.Image=Properties.Resources.calmevia_button_bt;
                            }
                        }
                        else
                        {
                            // Bluetooth was off, so it is enabled here but no printer is opened,
                            // and the icon stays closed either way. Only an enable failure adds an
                            // error dialog.
                            if (Urovo.Device.EnableBthModule() == true)
                            {
                                pBBT.Image = Properties.Resources.calmevia_button_bt_closed;
                            }
                            else
                            {
                                pBBT.Image = Properties.Resources.calmevia_button_bt_closed;
                                //打开蓝牙模块失败
                                new MessageErrorInfoForm("打开蓝牙模块失败", "", "确定", "") { Location = new Point(20, 89) }.ShowDialog();
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // An exception from any call above sets both icons to closed, even
                        // overriding a Wi-Fi icon that was already set successfully.
                        pBWiFi.Image = Properties.Resources.calmevia_button_wireless_closed;
                        pBBT.Image = Properties.Resources.calmevia_button_bt_closed;
                    }

                    try
                    {
                        // Keyboard mode 0, 1 and 2 map to the 123, abc and A icons. Any other
                        // mode, or an exception, falls back to 123.
                        switch (Urovo.Device.GetKeyboardMode())
                        {
                            case 0://123
                                pBInputMode.Image = Properties.Resources.calmevia_button_input_123;
                                break;
                            case 1://abc
                                pBInputMode.Image = Properties.Resources.calmevia_button_input_abc;
                                break;
                            case 2://Abc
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
                         // Forces the number input method first, which matches bIM starting false
                         // so pBInputMode_Click toggles from a known state. The input icon is not
                         // set here on SEUIC; the polling thread sets it.
                         D300SysUI.SetNumberIM();
                         if (D300SysUI.GetWifiStatus() == true)
                        {
                            pBWiFi.Image = Properties.Resources.calmevia_button_wireless;
                        }
                        else
                        {
                            pBWiFi.Image = Properties.Resources.calmevia_button_wireless_closed;
                        }

                         // A status of 1 is treated as Bluetooth on; the printer-open and enable
                         // logic then mirrors the UROVO branch.
                         if (D300SysUI.BTGetStatus() == 1)
                         {
                             if (JQSDK_JPL.jq_printer_open(8, 115200) == false)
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
                             if(D300SysUI.BTEnable()==true)
                             {
                                 pBBT.Image = Properties.Resources.calmevia_button_bt_closed;
                             }
                             else
                             {
                                 pBBT.Image = Properties.Resources.calmevia_button_bt_closed;
                                 //打开蓝牙模块失败
                                 new MessageErrorInfoForm("打开蓝牙模块失败", "", "确定", "") { Location = new Point(20, 89) }.ShowDialog();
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
            





            // Shown when any one of P01, P02 or P19 is present; a hidden button keeps its designer
            // location and never takes a slot.
            if (strMenuID.IndexOf("P01")==-1 && strMenuID.IndexOf("P02")==-1 && strMenuID.IndexOf("P19")==-1)
            {
                pBImportSubmit.Image = Properties.Resources.calmevia_mainmenu_disable_import_submit;
                pBImportSubmit.Visible=false;
            }
            else
            {
                pBImportSubmit.Image = Properties.Resources.calmevia_mainmenu_import_submit;
                bImportSubmit=true;
                pBImportSubmit.Location = new Point(Win32Api.iButtonX[iPicIndex], Win32Api.iButtonY[iPicIndex]);
                iPicIndex++;
            }

            // Shown when any of P03, P09, P10, P12, P14 or P18 is present.
            if (strMenuID.IndexOf("P03") == -1 && strMenuID.IndexOf("P09") == -1 && strMenuID.IndexOf("P10") == -1 && strMenuID.IndexOf("P12") == -1 && strMenuID.IndexOf("P14") == -1 && strMenuID.IndexOf("P18") == -1)
            {
                pBWarehouseExport.Image = Properties.Resources.calmevia_mainmenu_disable_warehouse_export;
                pBWarehouseExport.Visible = false;
            }
            else
            {
                pBWarehouseExport.Image = Properties.Resources.calmevia_mainmenu_warehouse_export;
                bWarehouseExport=true;
                pBWarehouseExport.Location = new Point(Win32Api.iButtonX[iPicIndex], Win32Api.iButtonY[iPicIndex]);
                iPicIndex++;
            }

            // The print-bar button is always shown and always takes a slot, and its click handler
            // has no permission flag. Example: with menu ID "P03,P06", warehouse export takes slot
            // 0, print bar slot 1 and branch deliver slot 2.
            pBPrintBarSubmit.Image = Properties.Resources.calmevia_mainmenu_printbar_submit;
            pBPrintBarSubmit.Location = new Point(Win32Api.iButtonX[iPicIndex], Win32Api.iButtonY[iPicIndex]);
            iPicIndex++;
            
            
            // Shown when any of P05, P11 or P13 is present.
            if (strMenuID.IndexOf("P05") == -1 && strMenuID.IndexOf("P11")==-1 && strMenuID.IndexOf("P13")==-1)
            {
                pBBranchImport.Image = Properties.Resources.calmevia_mainmenu_disable_branch_import;
                pBBranchImport.Visible = false;
            }
            else
            {
                pBBranchImport.Image = Properties.Resources.calmevia_mainmenu_branch_import;
                bBranchImport=true;
                pBBranchImport.Location = new Point(Win32Api.iButtonX[iPicIndex], Win32Api.iButtonY[iPicIndex]);
                iPicIndex++;
            }

            // Branch deliver requires P06.
            if (strMenuID.IndexOf("P06") == -1)
            {
                pBBranchDeliver.Image = Properties.Resources.calmevia_mainmenu_disable_branch_deliver;
                pBBranchDeliver.Visible = false;
            }
            else
            {
                pBBranchDeliver.Image = Properties.Resources.calmevia_mainmenu_branch_deliver;
                bBranchDeliver=true;
                pBBranchDeliver.Location = new Point(Win32Api.iButtonX[iPicIndex], Win32Api.iButtonY[iPicIndex]);
                iPicIndex++;                
            }

            // Delivery query requires P07.
            if (strMenuID.IndexOf("P07") == -1)
            {
                pBDeliverPodForquery.Image = Properties.Resources.calmevia_mainmenu_disable_deliverpod_forquery;
                pBDeliverPodForquery.Visible = false;
            }
            else
            {
                pBDeliverPodForquery.Image = Properties.Resources.calmevia_mainmenu_deliverpod_forquery;
                bDeliverPodForquery=true;
                pBDeliverPodForquery.Location = new Point(Win32Api.iButtonX[iPicIndex], Win32Api.iButtonY[iPicIndex]);
                iPicIndex++;                
            }

            // Delivery statistics requires P08.
            if (strMenuID.IndexOf("P08") == -1)
            {
                pBDeliverPodStatistics.Image = Properties.Resources.calmevia_mainmenu_disable_deliverpod_statistics;                
                pBDeliverPodStatistics.Visible = false;
            }
            else
            {
                pBDeliverPodStatistics.Image = Properties.Resources.calmevia_mainmenu_deliverpod_statistics;
                bDeliverPodStatistics = true;
                pBDeliverPodStatistics.Location = new Point(Win32Api.iButtonX[iPicIndex], Win32Api.iButtonY[iPicIndex]);
                iPicIndex++;                
            }

            // Shown when any of P04, P15 or P16 is present.
            if (strMenuID.IndexOf("P04") == -1 && strMenuID.IndexOf("P15") == -1 && strMenuID.IndexOf("P16") == -1)
            {
                pBStockScanQuery.Image = Properties.Resources.calmevia_mainmenu_disable_stockscan_query;
                pBStockScanQuery.Visible = false;
            }
            else
            {
                pBStockScanQuery.Image = Properties.Resources.calmevia_mainmenu_stockscan_query;
                bStockScanQuery = true;
                pBStockScanQuery.Location = new Point(Win32Api.iButtonX[iPicIndex], Win32Api.iButtonY[iPicIndex]);
                iPicIndex++;                
            }

            // System configuration requires P17 and is always placed after every other visible
            // button.
            if (strMenuID.IndexOf("P17") == -1)
            {
                pBSystemConfig.Image = Properties.Resources.calmevia_mainmenu_disable_system_config;
                pBSystemConfig.Visible = false;
            }
            else
            {
                pBSystemConfig.Image = Properties.Resources.calmevia_mainmenu_system_config;
                bSystemConfig = true;
                pBSystemConfig.Location = new Point(Win32Api.iButtonX[iPicIndex], Win32Api.iButtonY[iPicIndex]);
                iPicIndex++;                
            }

            // Background threads do not keep the process alive after the main form closes. The
            // polling thread is skipped in virtual-machine debug, so thTRDWifi stays null there.
            if (Win32Api.bVirtualMachineDebug == false)
            {
                thTRDWifi = new Thread(WifiRSSIThread);
                thTRDWifi.IsBackground = true;
                thTRDWifi.Start(); //启动线程
            }

            // Started unconditionally, so the quit event can close this form even when the polling
            // thread does not exist.
            thTRDQuit = new Thread(QuitThread);
            thTRDQuit.IsBackground = true;
            thTRDQuit.Start(); //启动线程

            // The token is published to the shared static before the async request thread starts,
            // so the thread starts with the token already assigned.
            Win32Api.strGlobalAuthToken = strAuthToken;
            Win32Api.StartAsyncRequestThread();
        }

        /// <summary>
        /// Loops forever until aborted. Each pass sleeps one second, updates the clock, and then
        /// polls Wi-Fi and the input mode for the current device type.
        /// </summary>
        private void WifiRSSIThread()
        {

            while (true)
            {
                // Sleeping first means the clock label stays blank for about a second after the
                // form loads.
                Thread.Sleep(1000);
                int iRSSI;
                DateTime localDate = new DateTime();
                localDate = DateTime.Now;
                // "t" is the short time pattern of the current culture, for example "14:05", shown
                // in the 40-pixel right-aligned label.
                String strTime = localDate.ToString("t");
                safeSetTimeText(strTime);

                switch (Win32Api.strDeviceType)
                {
                    case "SEUIC":

                        try
                        {
                            // The Wi-Fi icon is updated only while Wi-Fi is on; when it is off,
                            // the icon keeps whatever image Load set.
                            if (D300SysUI.GetWifiStatus() == true)
                            {
                                if (D300SysUI.CheckNetworkStatus() == true)
                                {
                                    // Strength 1 or 2 shows the bad icon, 3 the middle icon, and 4
                                    // or any other value the good icon. If the network check
                                    // fails, the disconnected icon is shown instead.
                                    iRSSI = D300SysUI.GetWifiStrength();
                                    if (iRSSI == 1)
                                    {
                                        safeSetWifiPicture(Properties.Resources.calmevia_button_wireless_rssi_bad);
                                    }
                                    else if (iRSSI == 2)
                                    {
                                        safeSetWifiPicture(Properties.Resources.calmevia_button_wireless_rssi_bad);
                                    }
                                    else if (iRSSI == 3)
                                    {
                                        safeSetWifiPicture(Properties.Resources.calmevia_button_wireless_rssi_middle);
                                    }
                                    else if (iRSSI == 4)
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
                                    safeSetWifiPicture(Properties.Resources.calmevia_button_wireless_disconnected);
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                        }

                        // Refreshes bCP on the UI thread before the input method is read, so case
                        // 3 below uses the current Caps Lock state.
                        safeClickButton();
                        try
                        {
                            // Method 1 shows 123, 2 shows A, 3 shows A with Caps Lock on or abc
                            // without, and 4 shows handwriting. Any other value, or an exception,
                            // shows 123.
                            int iIM = D300SysUI.GetCurrentIM();
                            switch (iIM)
                            {
                                case 1:
                                    safeSetInputModePicture(Properties.Resources.calmevia_button_input_123);
                                    break;
                                case 2://Abc
                                    safeSetInputModePicture(Properties.Resources.calmevia_button_input_A);
                                    break;
                                case 3://ABC
                                    if (bCP == true)
                                    {
                                        safeSetInputModePicture(Properties.Resources.calmevia_button_input_A);
                                    }
                                    else
                                    {
                                        safeSetInputModePicture(Properties.Resources.calmevia_button_input_abc);
                                    }
                                    break;
                                case 4://suyan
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
                            // The icon is updated only when the WLAN power status is 1; otherwise
                            // it is left unchanged.
                            if (Urovo.Device.GetWlanPowerStatus() == 1)
                            {
                                // A reading of 0 means disconnected. Above -55 is good, -55 to -75
                                // inclusive is middle, and below that is bad. For example, -60
                                // shows middle and -80 shows bad.
                                iRSSI = Urovo.Device.GetWlanSignalStrength();
                                if (iRSSI == 0)
                                {
                                    safeSetWifiPicture(Properties.Resources.calmevia_button_wireless_disconnected);
                                }
                                else if (iRSSI > -55)
                                {
                                    safeSetWifiPicture(Properties.Resources.calmevia_button_wireless_rssi_good);
                                }
                                else if (iRSSI <= -55 && iRSSI >= -75)
                                {
                                    safeSetWifiPicture(Properties.Resources.calmevia_button_wireless_rssi_middle);
                                }
                                else
                                {
                                    safeSetWifiPicture(Properties.Resources.calmevia_button_wireless_rssi_bad);
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                        }

                        try
                        {
                            // Same mapping as in Load; unknown modes and exceptions fall back to
                            // the 123 icon.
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
                }
                            
            }

        }

        /// <summary>
        /// Waits for another part of the program to signal the quit event, pauses one second, and
        /// then closes the form through safeQuit. An Escape logout aborts this thread first, so
        /// that path never reaches here.
        /// </summary>
        private void QuitThread()
        {
            Win32Api.mQuitEvent.WaitOne();
            Thread.Sleep(1000);
            safeQuit();
        }

        #endregion

        #region Safe Function
        private delegate void _SafeQuitCall();
        /// <summary>
        /// Runs on the quit thread. It stops the async request thread, aborts the polling thread
        /// when one exists, and then closes the form on the UI thread, since Close must not be
        /// called from a worker thread.
        /// </summary>
        private void safeQuit()
        {
            try
            {
                Win32Api.StopAsyncRequestThread();
                if (Win32Api.bVirtualMachineDebug == false)
                {
                    thTRDWifi.Abort();
                }

                if (this.InvokeRequired)
                {
                    _SafeQuitCall safeQuitCall = delegate
                    {
                        this.Close();
                    };
                    Invoke(safeQuitCall);
                }
                else
                    this.Close();
            }
            catch (Exception exc)
            {
            // An error dialog with the message and stack trace is shown unless the exception's
            // message text equals the literal "ThreadAbortException".
            if (exc.Message != "ThreadAbortException")
                {
                new MessageErrorInfoForm(exc.Message.ToString(),
                    exc.Message + "\r\n" + exc.StackTrace + "\r\n", "确定", "")
                { Location = new Point(20, 89) }.ShowDialog();
                }
            }
        }

        private delegate void _SafeSetInputModePictureCall(Bitmap bmpFile);
        /// <summary>
        /// Invoke blocks the polling thread until the UI thread has assigned the image, so icon
        /// updates happen in the order they were requested.
        /// </summary>
        private void safeSetInputModePicture(Bitmap bmpFile)
        {
            if (this.pBInputMode.InvokeRequired)
            {
                _SafeSetInputModePictureCall safeSetInputModePictureCall = delegate(Bitmap bmpfile)
                {
                    this.pBInputMode.Image = bmpfile;
                };
                pBInputMode.Invoke(safeSetInputModePictureCall, bmpFile);
            }
            else
            {
                this.pBInputMode.Image = bmpFile;
            }
        }

        private delegate void _SafeSetWifiPictureCall(Bitmap bmpFile);
        /// <summary>
        /// Same marshalling pattern as safeSetInputModePicture, but it targets the Wi-Fi icon.
        /// </summary>
        private void safeSetWifiPicture(Bitmap bmpFile)
        {
            if (this.pBWiFi.InvokeRequired)
            {
                _SafeSetWifiPictureCall safeSetWifiPictureCall = delegate(Bitmap bmpfile)
                {
                    this.pBWiFi.Image = bmpfile;
                };
                pBWiFi.Invoke(safeSetWifiPictureCall, bmpFile);
            }
            else
            {
                this.pBWiFi.Image = bmpFile;
            }
        }

        private delegate void _SafeSetTimeTextCall(String strText);
        /// <summary>
        /// Sets the clock label text, marshalling through lbTime.Invoke when called from the
        /// polling thread.
        /// </summary>
        private void safeSetTimeText(String strText)
        {
            if (this.lbTime.InvokeRequired)
            {
                _SafeSetTimeTextCall safeSetTimeTextCall = delegate(String strtext) 
                { 
                    this.lbTime.Text = strtext; 
                };
                lbTime.Invoke(safeSetTimeTextCall, strText);
            }
            else
            {
                lbTime.Text = strText; 
            }
        }
        #endregion

        #region MainMenu Event Handle
        /// <summary>
        /// Every permission-gated handler follows this pattern: check the flag set in Load, then
        /// open the form modally. The menu stays blocked until the form closes.
        /// </summary>
        private void pBImportSubmit_Click(object sender, EventArgs e)
        {
            if (bImportSubmit == true)
            {
                ImportSubmitSecond importSubmitSecond = new ImportSubmitSecond(strUserName, strAuthToken, strRealName, strBranchName, strMenuID);
                importSubmitSecond.ShowDialog();
            }
        }

        private void pBWarehouseExport_Click(object sender, EventArgs e)
        {
            if (bWarehouseExport == true)
            {
                WarehouseExportSecond WarehouseExportSecond = new WarehouseExportSecond(strUserName, strAuthToken, strRealName, strBranchName, strMenuID);
                WarehouseExportSecond.ShowDialog();
            }
        }

        private void pBBranchImport_Click(object sender, EventArgs e)
        {
            if (bBranchImport == true)
            {
                BranchImportSecond branchImportSecond = new BranchImportSecond(strUserName, strAuthToken, strRealName, strBranchName, strMenuID);
                branchImportSecond.ShowDialog();
            }
        }

        private void pBBranchDeliver_Click(object sender, EventArgs e)
        {
            if (bBranchDeliver == true)
            {
                BranchDeliverSecond branchDeliverSecond = new BranchDeliverSecond(strUserName, strAuthToken, strRealName, strBranchName, strMenuID);
                branchDeliverSecond.ShowDialog();
            }
        }

        private void pBBranchBackExport_Click(object sender, EventArgs e)
        {
           
        }

        private void pBBranchTransExport_Click(object sender, EventArgs e)
        {
            
        }

        private void pBCwbTrack_Click(object sender, EventArgs e)
        {
            
        }

        /// <summary>
        /// Unlike most second-level forms, the configuration form is not given the menu ID.
        /// </summary>
        private void pBSystemConfig_Click(object sender, EventArgs e)
        {
            if (bSystemConfig == true)
            {
                SystemConfigForm systemCfgForm = new SystemConfigForm(strUserName, strAuthToken, strRealName, strBranchName);
                systemCfgForm.ShowDialog();
            }
        }

        private void pBCargoSubmit_Click(object sender, EventArgs e)
        {
            
        }

        /// <summary>
        /// No permission flag is checked, which matches the print-bar button always being shown in
        /// Load.
        /// </summary>
        private void pBPrintBarSubmit_Click(object sender, EventArgs e)
        {
            WareHousePrintBarSubmit WareHousePrintBarSubmit = new WareHousePrintBarSubmit(strUserName, strAuthToken, strRealName, strBranchName);
            WareHousePrintBarSubmit.ShowDialog();
        }

        private void pBScanCwbBranchSubmit_Click(object sender, EventArgs e)
        {
            
        }

        private void pBDeliverPodForquery_Click(object sender, EventArgs e)
        {
            if (bDeliverPodForquery == true)
            {
                DeliverPodForquerySecond DeliverPodForquery = new DeliverPodForquerySecond(strUserName, strAuthToken, strRealName, strBranchName, strMenuID);
                DeliverPodForquery.ShowDialog();
            }
        }

        private void pBDeliverPodStatistics_Click(object sender, EventArgs e)
        {
            if (bDeliverPodStatistics == true)
            {
                // The statistics form receives the session values but not the menu ID.
                DeliverPodStatistics DeliverPodStatistics = new DeliverPodStatistics(strUserName, strAuthToken, strRealName, strBranchName);
                DeliverPodStatistics.ShowDialog();
            }
        }

        private void pBBranchBackImport_Click(object sender, EventArgs e)
        {
            
        }

        private void pBBackBranchExport_Click(object sender, EventArgs e)
        {
            
        }

        private void pBTransBranchImportSubmit_Click(object sender, EventArgs e)
        {
            
        }

        private void pBTransBranchExportSubmit_Click(object sender, EventArgs e)
        {
            
        }

        private void pBStockScanQuery_Click(object sender, EventArgs e)
        {
            if (bStockScanQuery == true)
            {
                StockScanQuerySecond StockScanQuery = new StockScanQuerySecond(strUserName, strAuthToken, strRealName, strBranchName, strMenuID);
                StockScanQuery.ShowDialog();
            }
        }

        private void pBQuitLogin_Click(object sender, EventArgs e)
        {
            // Logging out from this icon stops the async request thread and the background
            // threads in the same order as the Escape path, then closes the form.
            MessageErrorInfoForm msginfoUpLoadErrForm =new MessageErrorInfoForm("确定退出登录？", "", "确定", "取消");
            msginfoUpLoadErrForm.Location = new Point(20, 89);
            msginfoUpLoadErrForm.ShowDialog();
            // Logout proceeds only when the modal dialog returns bOK true; cancelling leaves every
            // thread running.
            if (msginfoUpLoadErrForm.bOK == true)
            {
                Win32Api.StopAsyncRequestThread();
                if (Win32Api.bVirtualMachineDebug == false)
                {
                    thTRDWifi.Abort();
                }
                thTRDQuit.Abort();
                this.Close();
            }
        }
        #endregion

        /// <summary>
        /// The designer sets KeyPreview, so the form sees these keys before the focused control
        /// does.
        /// </summary>
        private void MainMenuForm_KeyDown(object sender, KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                case Keys.Escape:
                    MessageErrorInfoForm msginfoUpLoadErrForm = new MessageErrorInfoForm("确定退出登录？", "", "确定", "取消");
                    msginfoUpLoadErrForm.Location = new Point(20, 89);
                    msginfoUpLoadErrForm.ShowDialog();
                    // On confirmation the async request thread is stopped and the polling thread
                    // is aborted when it exists.
                    if (msginfoUpLoadErrForm.bOK == true)
                    {
                        Win32Api.StopAsyncRequestThread();
                        if (Win32Api.bVirtualMachineDebug == false)
                        {
                            thTRDWifi.Abort();
                        }
                        // The quit thread is aborted too, so a later quit event cannot call
                        // safeQuit on a form that is already closing.
                        thTRDQuit.Abort();
                        this.Close();
                    }
                    break;
                // F11 and F12 both toggle the soft input panel through the shared Win32Api.bSIP
                // flag. pBWiFi_Click also sets that flag true, so the next F11 or F12 press hides
                // the panel.
                case Keys.F12:
                case Keys.F11:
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
                   
            }
        }

        /// <summary>
        /// Opens the printer configuration dialog modally and then refreshes the Bluetooth icon
        /// from its result. Any exception is swallowed and leaves the icon unchanged.
        /// </summary>
        private void pBBT_Click(object sender, EventArgs e)
        {
            BTPrinterCfgForm BTPrinterCfgForm = new BTPrinterCfgForm();
            BTPrinterCfgForm.ShowDialog();

            try
            {
                if (BTPrinterCfgForm.bConnected == true)
                {
                    pBBT.Image = Properties.Resources.calmevia_button_bt;
                }
                else
                {
                    // When the dialog reports no connection, the printer open is tried here with
                    // the same arguments as in Load, and the icon reflects that result.
                    if (JQSDK_JPL.jq_printer_open(8, 115200) == false)
                    {
                        pBBT.Image = Properties.Resources.calmevia_button_bt_closed;
                    }
                    else
                    {
                        pBBT.Image = Properties.Resources.calmevia_button_bt;
                    }
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Shows the soft input panel, records that in Win32Api.bSIP, and posts a broadcast message
        /// with the constants shown. The Wi-Fi icon itself is not changed here.
        /// </summary>
        private void pBWiFi_Click(object sender, EventArgs e)
        {
            Win32Api.SipShowIM(Win32Api.SIPF_ON);
            Win32Api.bSIP = true;
            Win32Api.PostMessage((IntPtr)Win32Api.HWND_BROADCAST, 0x8064, 1, (IntPtr)0x203);
            


        }

        private delegate void _SafeClickButtonCall();
        /// <summary>
        /// Lets the polling thread run pBCaps_Click on the UI thread, passing null sender and args
        /// because the handler ignores them.
        /// </summary>
        private void safeClickButton()
        {
            if (this.InvokeRequired)
            {
                _SafeClickButtonCall safeClickButtonCall = delegate
                {
                    this.pBCaps_Click(null,null);
                };
                Invoke(safeClickButtonCall);
            }
            else
            {
                this.pBCaps_Click(null, null);
            }
        }

        /// <summary>
        /// Mirrors Win32Api.CapsLock into bCP. The designer creates pBCaps hidden, so this handler
        /// runs through safeClickButton on each SEUIC polling pass.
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

        private void pBInputMode_Click(object sender, EventArgs e)
        {
            // Only SEUIC devices respond; on other device types a tap does nothing.
            if (Win32Api.strDeviceType == "SEUIC")
            {
                try
                {
                    // Alternates between the number input method and the method at index 2. The
                    // flag flips only after the SDK call returns, so a call that throws leaves bIM
                    // unchanged.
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
                catch (Exception ex)
                {

                }
            }
        }

    }
}
