/*
 * Sets up the branch transfer export screen, whose scanning, submitting and dropdown logic lives
 * in the designer part of this class. The constructor stores the login values in fields;
 * strAuthToken is passed with every server request, and the other names are handed on to the
 * offline data form. Load then sets the button images and probes the WiFi, Bluetooth printer and
 * keyboard mode through the API for the detected device type. It selects each dropdown's
 * placeholder item and reads the sound and print flags from the registry. It then starts the
 * status and quit threads and restores the running success count for operation type "P10".
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Media;
using Microsoft.Win32;

namespace CALMEVIA
{
    public partial class BranchTransExportForm : Form
    {
        public BranchTransExportForm(string strUName, string strAToken, string strRName, string strBName)
        {
            InitializeComponent();
            this.strUserName = strUName;
            this.strAuthToken = strAToken;
            this.strRealName = strRName;
            this.strBranchName = strBName;
            // The footer label shows the company info, the branch name and the real name,
            // separated by single spaces.
            this.lbNameAndBranch.Text = Win32Api.strCompanyInfo + " " + strBName + " " + strRName;
            // Load calls Focus again after the controls are set up.
            this.tBSerialNumber.Focus();
        }

        private void BranchTransExportForm_Load(object sender, EventArgs e)
        {
            this.pbBranchTransExport.Image = Properties.Resources.calmevia_bg_branch_trans_export;

            this.pbBranchTransExportDetail.Image = Properties.Resources.calmevia_bg_branch_trans_export_detail;

            this.pbTransDown.Image = Properties.Resources.calmevia_import_down;
            this.pbDriverDown.Image = Properties.Resources.calmevia_import_down;
            this.pbTruckDown.Image = Properties.Resources.calmevia_import_down;

            this.pBBranchFinishTransExportSubmit.Image = Properties.Resources.calmevia_branch_finishimport_submit;
            this.pBAsync.Image = Properties.Resources.calmevia_button_async_disable;
            this.pBSync.Image = Properties.Resources.calmevia_button_sync_enable;

            this.pBCheckAsyncUD.Image = Properties.Resources.calmevia_check_async_upload_data;
            this.pBLoadOfflineData.Image = Properties.Resources.calmevia_load_offline_data;

            // Only the "UROVO" and "SEUIC" types set the WiFi and Bluetooth icons here; for any
            // other type they stay without an image.
            if (Win32Api.strDeviceType == "UROVO")
            {
                try
                {
                    if (Urovo.Device.GetWlanPowerStatus() == 1)
                    {
                        this.pBWiFi.Image = Properties.Resources.calmevia_button_wireless;
                    }
                    else this.pBWiFi.Image = Properties.Resources.calmevia_button_wireless_closed;
                    if (Urovo.Device.GetBthPowerStatus() == 1)
                    {
                        // The Bluetooth icon shows as connected only when the printer opens;
                        // tapping pBBT later runs the same open call again.
                        if (JQSDK_ZH.JQSDK_JPL.jq_printer_open(8, 115200u))
                        {
                            this.pBBT.Image = Properties.Resources.calmevia_button_bt;
                        }
                        else this.pBBT.Image = Properties.Resources.calmevia_button_bt_closed;
                    }
                    else
                    {
                        // If Bluetooth was off, the module is switched on but the printer is not
                        // opened in this pass. The icon therefore stays in the closed state even
                        // when enabling succeeds.
                        if (!Urovo.Device.EnableBthModule())
                        {
                            this.pBBT.Image = Properties.Resources.calmevia_button_bt_closed;
                            MessageErrorInfoForm MF = new MessageErrorInfoForm("打开蓝牙模块失败", "", "确定", "");
                            MF.Location = new Point(20, 89);
                            MF.ShowDialog();
                        }
                        else this.pBBT.Image = Properties.Resources.calmevia_button_bt_closed;
                    }
                }
                catch (System.Exception)
                {
                    this.pBWiFi.Image = Properties.Resources.calmevia_button_wireless_closed;
                    this.pBBT.Image = Properties.Resources.calmevia_button_bt_closed;
                }
                try
                {
                    // Uses the same mapping as the UROVO branch of WifiRSSIThread, which refreshes
                    // this icon every second. Modes 0, 1 and 2 map to 123, abc and A, and any
                    // other value falls back to 123.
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
                catch (System.Exception)
                {
                    this.pBInputMode.Image = Properties.Resources.calmevia_button_input_123;
                }
            }
            // The SEUIC branch sets no input-mode image; the status thread fills it in on its
            // first pass.
            if (Win32Api.strDeviceType == "SEUIC")
            {
                try
                {
                	if (SEUIC.D300CS.D300SysUI.GetWifiStatus())
                    {
                        this.pBWiFi.Image = Properties.Resources.calmevia_button_wireless;
                    }
                    else this.pBWiFi.Image = Properties.Resources.calmevia_button_wireless_closed;
                    if (SEUIC.D300CS.D300SysUI.BTGetStatus() == 1)
                    {
                        if (JQSDK_ZH.JQSDK_JPL.jq_printer_open(8, 115200u))
                        {
                            this.pBBT.Image = Properties.Resources.calmevia_button_bt;
                        }
                        else this.pBBT.Image = Properties.Resources.calmevia_button_bt_closed;
                    }
                    else
                    {
                        if (!SEUIC.D300CS.D300SysUI.BTEnable())
                        {
                            this.pBBT.Image = Properties.Resources.calmevia_button_bt_closed;
                            MessageErrorInfoForm MF = new MessageErrorInfoForm("打开蓝牙模块失败", "", "确定", "");
                            MF.Location = new Point(20, 89);
                            MF.ShowDialog();
                        }
                        else this.pBBT.Image = Properties.Resources.calmevia_button_bt_closed;
                    }
                }
                catch (System.Exception)
                {
                    this.pBWiFi.Image = Properties.Resources.calmevia_button_wireless_closed;
                    this.pBBT.Image = Properties.Resources.calmevia_button_bt_closed;
                }
            }
            // Index 0 is the placeholder item added in InitializeComponent, and the real items are
            // loaded lazily on focus or dropdown click. The submit paths block on index 0 for the
            // reason, send an empty truck id, and send driver id "-1". Any other index maps to the
            // ID array at index minus 1.
            this.cbTrans.SelectedIndex = 0;

            this.cbDriver.SelectedIndex = 0;
            this.cbTruck.SelectedIndex = 0; 
            {
                // This assumes the CALMEVIA30 key and both DWORD values exist. A missing key or value
                // throws here, before the status and quit threads are started.
                RegistryKey key = Registry.LocalMachine.OpenSubKey("Software\\CALMEVIA30", true);
                // These flags control sound playback and printing in HandleSubmitSuccess; any
                // value other than 1 leaves them false.
                if ((int)key.GetValue("SelectPlaySound") == 1) bPlaySound = true;
                if ((int)key.GetValue("SelectPrint") == 1) bPrint = true;
                // The status thread updates the clock, WiFi and input-mode icons every second. The
                // quit thread waits on Win32Api.mQuitEvent, then aborts the status thread and
                // closes the form. Both are background threads.
                thTRDWifi = new System.Threading.Thread(new System.Threading.ThreadStart(WifiRSSIThread));
                thTRDWifi.IsBackground = true;
                thTRDWifi.Start();
                thTRDQuit = new System.Threading.Thread(new System.Threading.ThreadStart(QuitThread));
                thTRDQuit.IsBackground = true;
                thTRDQuit.Start();
                this.tBSerialNumber.Focus();

                // The count is increased on each "000000" status response. For example, a stored 5
                // shows 5 if the user answers 是 and resets to 0 if they answer 否. A stored 0 skips
                // the prompt.
                int ihandle = Win32Api.GetHandledSerialNum("P10");
                if (ihandle > 0)
                {
                    MessageErrorInfoForm MF = new MessageErrorInfoForm("上次操作未完成，是否继续？", "", "是", "否");
                    MF.Location = new Point(20, 89);
                    MF.ShowDialog();
                    if (MF.bOK)
                    {
                        this.lbSuccessCwbNum.Text = ihandle.ToString();
                    }
                    else
                    {
                        Win32Api.SetHandledSerialNum("P10", 0);
                        this.lbSuccessCwbNum.Text = "0";
                    }
                }
                else this.lbSuccessCwbNum.Text = ihandle.ToString();
            }
        }
    }
}
