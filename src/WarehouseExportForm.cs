/*
 * Runs an outbound scanning screen. The operator picks a destination station, driver, truck and,
 * in mode 4, a transfer reason. Each waybill entered with Enter becomes a request string that is
 * either sent to the server at once or queued through Win32Api in async mode. The constructor's
 * mode index selects the background, the action name and the persisted counter key. A synchronous
 * XML reply raises the counter on status 000000 and goes to HandleSubmitSuccess for messages,
 * printing, vibration, sound, station auto-selection and popups, while two background threads
 * change controls only through the Invoke-based safe setters.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using Microsoft.Win32;
using System.Text;
using System.Threading;
using System.Xml;

namespace CALMEVIA
{
    /// <summary>
    /// WarehouseExport 的摘要说明。
    /// </summary>
    public class WarehouseExportForm : System.Windows.Forms.Form
    {
        /// <summary>
        /// Holds the request parameters last built. The list loaders and the Enter handler all
        /// overwrite it, and Enter rebuilds it only after its station-list load, so a submit never
        /// carries a list request's parameters.
        /// </summary>
        private string strParam;
        private string strUserName;
        /// <summary>
        /// Sent with every server request, including queued asynchronous scans and popup reply
        /// URLs.
        /// </summary>
        private string strAuthToken;
        private string strRealName;
        private string strBranchName;
        /// <summary>
        /// Operating mode chosen by the caller, tied to a counter key: 0 uses P03, 1 uses P03U, 2
        /// uses P20, 3 uses P21 and 4 uses P10. Any other value falls to the default branches,
        /// which act like mode 0 except that Load leaves the designer layout in place.
        /// </summary>
        int iFunctionIndex;
        /// <summary>
        /// Set from the last statuscode element of a synchronous submit reply; the popup reply
        /// thread keeps its own local of the same name instead.
        /// </summary>
        private string strStatusCode;
        private string strErrorInfo;
        /// <summary>
        /// Number of branch entries that carried a branchid. It therefore counts the filled slots
        /// of the two station arrays and bounds the printinfo match in HandleSubmitSuccess.
        /// </summary>
        private int iDestStationNum;
        /// <summary>
        /// Parallel to pstrDestStationName: slot i describes cbDestStation item i + 1, because item
        /// 0 is the placeholder added by the designer.
        /// </summary>
        private string[] pstrDestStationID;
        private string[] pstrDestStationName;
        /// <summary>
        /// Slot i matches cbDriver item i + 1. The same one-place offset holds for pstrTruckID with
        /// cbTruck and for pstrTransReasonID with cbTrans.
        /// </summary>
        private string[] pstrDriverID;
        private string[] pstrTruckID;
        /// <summary>
        /// Reallocated and zeroed on every station-list load, one slot per branch element.
        /// </summary>
        private int[] piDestStationScanSuccessCount;
        private int[] piDestStationScanFailedCount;
        /// <summary>
        /// Holds "-1" when the placeholder station is chosen. HandleSubmitSuccess checks for
        /// exactly this value to decide whether to pick the station from the reply's printinfo.
        /// </summary>
        private string strDestStationIDsubmit;
        private string strTruckIDsubmit;
        /// <summary>
        /// Holds "-1" when no driver is chosen, while the truck id is sent as an empty string in
        /// the same case.
        /// </summary>
        private string strDriverIDsubmit;
        private string strBatchNoKey;
        private string[] pstrTransReasonID;
        /// <summary>
        /// Each list flag turns true only after its load succeeds. A failed load is therefore tried
        /// again on the next focus, arrow click or, for stations, Enter, and a successful one is
        /// not repeated while the form is open.
        /// </summary>
        private bool bTransReasonListReady;
        private bool bDestStationListReady;
        private bool bDriverListReady;
        private bool bTruckListReady;
        /// <summary>
        /// Both are read once from the registry in Load and stay false unless the stored value is
        /// 1.
        /// </summary>
        private bool bPlaySound;
        private bool bPrint;
        /// <summary>
        /// Gets "!" + waybill + ";" appended for each scan that is sent synchronously or queued
        /// successfully, e.g. "!A1;!B2;" after two scans.
        /// </summary>
        private StringBuilder sbSubmitOrder;
        private StringBuilder sbCancelOrder;
        /// <summary>
        /// Assigned only in Load when not in virtual-machine debug mode, which is why each Abort
        /// call on it checks that flag first.
        /// </summary>
        private Thread thTRDWifi;
        /// <summary>
        /// Waits on the shared quit event; Escape aborts it directly.
        /// </summary>
        private Thread thTRDQuit;
        private bool bScanOrder;
        /// <summary>
        /// Toggled by pBInputMode_Click. It starts false, so the first click selects input method
        /// index 2.
        /// </summary>
        private bool bIM;
        /// <summary>
        /// Mirror of the Caps Lock state, refreshed every second by the status thread through
        /// safeClickButton. It decides between the upper-case and lower-case icon for input method
        /// 3.
        /// </summary>
        private bool bCP;
        private System.ComponentModel.IContainer components = null;
        private MainMenu mainMenu1;
        private PictureBox pbWarehouseExport;
        private TextBox tBSerialNumber;
        private PictureBox pbTruckDown;
        private PictureBox pbDriverDown;
        private PictureBox pbDestStationDown;
        private ComboBox cbTruck;
        private ComboBox cbDriver;
        private ComboBox cbDestStation;
        private Label lbOrderNumber;
        private Label lbNameAndBranch;
        private Label lbTime;
        private PictureBox pBBT;
        private PictureBox pBWiFi;
        private PictureBox pbWarehouseExportDetail;
        private Label lbSuccessCwbNum;
        private PictureBox pBWareHouseFinishExportSubmit;
        private PictureBox pBInputMode;
        private PictureBox pBCaps;
        private PictureBox pBAsync;
        private PictureBox pBSync;
        private PictureBox pBCheckAsyncUD;
        private PictureBox pBLoadOfflineData;
        private PictureBox pbTransDown;
        private ComboBox cbTrans;
        /// <summary>
        /// Parameter prefixes: every request string starts with strR plus an action name, and strN
        /// introduces the waybill number.
        /// </summary>
        private string strR = "&requestparam=";
        private string strN = "&cwb=";
        /// <summary>
        /// Waybill text captured from the scan box when Enter is pressed, before any network call.
        /// </summary>
        private string strcwbsumbit = "";
        /// <summary>
        /// Raw reply of the last request; an empty string is treated as no network answer.
        /// </summary>
        private string strHttpResponse = "";
        /// <summary>
        /// Zero-based index into the station arrays, equal to the combo index minus one, or -1 for
        /// no station.
        /// </summary>
        private int iDestStationSelectedIndex = -1;
        /// <summary>
        /// Starts true to match the enabled sync image and disabled async image that Load sets.
        /// </summary>
        private bool bSync = true;

        /// <summary>
        /// Stores the login details and the mode for later requests and for the child forms this
        /// screen opens. The two builders exist before the form can receive any key. The bottom
        /// label joins company info, branch name and real name with single spaces.
        /// </summary>
        public WarehouseExportForm(string strUName, string strAToken, string strRName, string strBName, int iFI)
        {
            //
            // Windows 窗体设计器支持所必需的
            //
            InitializeComponent();

            sbSubmitOrder = new StringBuilder();
            sbCancelOrder = new StringBuilder();

            strUserName = strUName;
            strAuthToken = strAToken;
            strRealName = strRName;
            strBranchName = strBName;
            iFunctionIndex = iFI;

            lbNameAndBranch.Text = Win32Api.strCompanyInfo + " " + strBName + " " + strRName;
        }

        /// <summary>
        /// Runs once when the form loads, in this order: lays out and images the controls for the
        /// mode, sets the device status icons, resets the combos to their placeholders, and reads
        /// the print and sound options. It then starts the background threads and restores or
        /// clears the mode's persisted scan counter.
        /// </summary>
        private void WarehouseExportForm_Load(object sender, EventArgs e)
        {
            switch (iFunctionIndex)
            {
                // Modes 0 to 3 hide the transfer-reason row, so the scan box, the two stacked
                // buttons and the result label move up into its space. The box goes from y 185 to
                // 160, the buttons from 180 to 154, and the label from y 216 to 192 with its
                // height from 31 to 54. Only the background image differs among these four modes.
                case 0:
                    {
                        this.tBSerialNumber.Location = new System.Drawing.Point(9, 160);
                        this.pBCheckAsyncUD.Location = new System.Drawing.Point(153, 154);
                        this.pBLoadOfflineData.Location = new System.Drawing.Point(153, 154);
                        this.lbOrderNumber.Location = new System.Drawing.Point(9, 192);
                        this.lbOrderNumber.Size = new System.Drawing.Size(220, 54);
                        this.pbWarehouseExport.Image = global::CALMEVIA.Properties.Resources.calmevia_bg_warehouse_export;
                    }
                    break;
                case 1:
                    {
                        this.tBSerialNumber.Location = new System.Drawing.Point(9, 160);
                        this.pBCheckAsyncUD.Location = new System.Drawing.Point(153, 154);
                        this.pBLoadOfflineData.Location = new System.Drawing.Point(153, 154);
                        this.lbOrderNumber.Location = new System.Drawing.Point(9, 192);
                        this.lbOrderNumber.Size = new System.Drawing.Size(220, 54);
                        this.pbWarehouseExport.Image = global::CALMEVIA.Properties.Resources.calmevia_bg_warehouse_export_urgent;
                    }
                    break;
                case 2:
                    {
                        this.tBSerialNumber.Location = new System.Drawing.Point(9, 160);
                        this.pBCheckAsyncUD.Location = new System.Drawing.Point(153, 154);
                        this.pBLoadOfflineData.Location = new System.Drawing.Point(153, 154);
                        this.lbOrderNumber.Location = new System.Drawing.Point(9, 192);
                        this.lbOrderNumber.Size = new System.Drawing.Size(220, 54);
                        this.pbWarehouseExport.Image = global::CALMEVIA.Properties.Resources.calmevia_bg_warehouse_export_kdk;
                    }
                    break;
                case 3:
                    {
                        this.tBSerialNumber.Location = new System.Drawing.Point(9, 160);
                        this.pBCheckAsyncUD.Location = new System.Drawing.Point(153, 154);
                        this.pBLoadOfflineData.Location = new System.Drawing.Point(153, 154);
                        this.lbOrderNumber.Location = new System.Drawing.Point(9, 192);
                        this.lbOrderNumber.Size = new System.Drawing.Size(220, 54);
                        this.pbWarehouseExport.Image = global::CALMEVIA.Properties.Resources.calmevia_bg_warehouse_export_tuihuo;
                    }
                    break;
                // Mode 4 keeps the designer positions, where the box at y 185 sits below the
                // transfer-reason combo at y 150, and makes that combo and its arrow visible.
                case 4:
                    {
                        this.cbTrans.Visible = true;
                        this.pbTransDown.Visible = true;
                        this.pbWarehouseExport.Image = global::CALMEVIA.Properties.Resources.calmevia_bg_warehouse_export_trans_export;
                    }
                    break;
                // An unknown mode gets the mode-0 background but none of the layout moves.
                default:
                    {
                        this.pbWarehouseExport.Image = global::CALMEVIA.Properties.Resources.calmevia_bg_warehouse_export;
                    }
                    break;
            }
            this.pbWarehouseExportDetail.Image = global::CALMEVIA.Properties.Resources.calmevia_bg_warehouse_export_detail;
            this.pbDriverDown.Image = global::CALMEVIA.Properties.Resources.calmevia_import_down;
            this.pbTruckDown.Image = global::CALMEVIA.Properties.Resources.calmevia_import_down;
            this.pbDestStationDown.Image = global::CALMEVIA.Properties.Resources.calmevia_import_down;
            this.pbTransDown.Image = global::CALMEVIA.Properties.Resources.calmevia_import_down;

            this.pBWareHouseFinishExportSubmit.Image = global::CALMEVIA.Properties.Resources.calmevia_branch_finishimport_submit;

            this.pBAsync.Image = global::CALMEVIA.Properties.Resources.calmevia_button_async_disable;
            this.pBSync.Image = global::CALMEVIA.Properties.Resources.calmevia_button_sync_enable;
            this.pBCheckAsyncUD.Image = global::CALMEVIA.Properties.Resources.calmevia_check_async_upload_data;
            this.pBLoadOfflineData.Image = global::CALMEVIA.Properties.Resources.calmevia_load_offline_data;

            // Status icons are set here only for the two known device types. For any other type,
            // the WiFi, Bluetooth and input-mode boxes get no image from this switch.
            switch (Win32Api.strDeviceType)
            {
                case "UROVO":
                    try
                    {
                        if (Urovo.Device.GetWlanPowerStatus() == 1)
                        {
                            this.pBWiFi.Image = global::CALMEVIA.Properties.Resources.calmevia_button_wireless;
                        }
                        else
                        {
                            this.pBWiFi.Image = global::CALMEVIA.Properties.Resources.calmevia_button_wireless_closed;
                        }

                        // With Bluetooth powered, the icon shows connected only if the printer
                        // opens. With it off, the module is switched on but the icon stays closed
                        // in both outcomes, and a dialog reports a failure to enable it.
                        if (Urovo.Device.GetBthPowerStatus() == 1)
                        {
                            if (false == JQSDK_ZH.JQSDK_JPL.jq_printer_open(8, 115200))
                            {
                                this.pBBT.Image = global::CALMEVIA.Properties.Resources.calmevia_button_bt_closed;
                            }
                            else
                            {
                                this.pBBT.Image = global::CALMEVIA.Properties.Resources.calmevia_button_bt;
                            }
                        }
                        else
                        {
                            if (false == Urovo.Device.EnableBthModule())
                            {
                                this.pBBT.Image = global::CALMEVIA.Properties.Resources.calmevia_button_bt_closed;
                                MessageErrorInfoForm meif = new MessageErrorInfoForm("打开蓝牙模块失败", "", "确定", "");
                                meif.Location = new System.Drawing.Point(20, 89);
                                meif.ShowDialog();
                            }
                            else
                            {
                                this.pBBT.Image = global::CALMEVIA.Properties.Resources.calmevia_button_bt_closed;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        this.pBWiFi.Image = global::CALMEVIA.Properties.Resources.calmevia_button_wireless_closed;
                        this.pBBT.Image = global::CALMEVIA.Properties.Resources.calmevia_button_bt_closed;
                    }

                    try
                    {
                        // Keyboard mode 0 maps to the numeric icon, 1 to lower case and 2 to upper
                        // case. Any other value or an exception falls back to the numeric icon.
                        int iKeyboardMode = Urovo.Device.GetKeyboardMode();

                        switch (iKeyboardMode)
                        {
                            case 0:
                                this.pBInputMode.Image = global::CALMEVIA.Properties.Resources.calmevia_button_input_123;
                                break;
                            case 1:
                                this.pBInputMode.Image = global::CALMEVIA.Properties.Resources.calmevia_button_input_abc;
                                break;
                            case 2:
                                this.pBInputMode.Image = global::CALMEVIA.Properties.Resources.calmevia_button_input_A;
                                break;
                            default:
                                this.pBInputMode.Image = global::CALMEVIA.Properties.Resources.calmevia_button_input_123;
                                break;
                        }
                    }
                    catch (Exception ex)
                    {
                        this.pBInputMode.Image = global::CALMEVIA.Properties.Resources.calmevia_button_input_123;
                    }
                    break;
                //异星终端
                case "SEUIC":
                    try
                    {
                        if (SEUIC.D300CS.D300SysUI.GetWifiStatus())
                        {
                            this.pBWiFi.Image = global::CALMEVIA.Properties.Resources.calmevia_button_wireless;
                        }
                        else
                        {
                            this.pBWiFi.Image = global::CALMEVIA.Properties.Resources.calmevia_button_wireless_closed;
                        }

                        // Same Bluetooth logic as the other device type, using this device's
                        // status and enable calls.
                        if (SEUIC.D300CS.D300SysUI.BTGetStatus() == 1)
                        {
                            if (false == JQSDK_ZH.JQSDK_JPL.jq_printer_open(8, 115200))
                            {
                                this.pBBT.Image = global::CALMEVIA.Properties.Resources.calmevia_button_bt_closed;
                            }
                            else
                            {
                                this.pBBT.Image = global::CALMEVIA.Properties.Resources.calmevia_button_bt;
                            }
                        }
                        else
                        {
                            if (false == SEUIC.D300CS.D300SysUI.BTEnable())
                            {
                                this.pBBT.Image = global::CALMEVIA.Properties.Resources.calmevia_button_bt_closed;
                                MessageErrorInfoForm meif = new MessageErrorInfoForm("打开蓝牙模块失败", "", "确定", "");
                                meif.Location = new System.Drawing.Point(20, 89);
                                meif.ShowDialog();
                            }
                            else
                            {
                                this.pBBT.Image = global::CALMEVIA.Properties.Resources.calmevia_button_bt_closed;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        this.pBWiFi.Image = global::CALMEVIA.Properties.Resources.calmevia_button_wireless_closed;
                        this.pBBT.Image = global::CALMEVIA.Properties.Resources.calmevia_button_bt_closed;
                    }
                    break;
            }
            // Index 0 is the placeholder in each combo and is the "nothing chosen" state that
            // Enter checks. Changing the index raises SelectedIndexChanged, whose handlers only
            // move focus to the scan box; for stations, index 0 leaves iDestStationSelectedIndex
            // untouched.
            this.cbTrans.SelectedIndex = 0;
            this.cbDestStation.SelectedIndex = 0;
            this.cbDriver.SelectedIndex = 0;
            this.cbTruck.SelectedIndex = 0;
            // The options live under HKLM\Software\CALMEVIA30. Each one is on only when the value
            // is exactly 1, and any other number leaves the feature off.
            RegistryKey myKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey("Software\\CALMEVIA30", true);

            // The values are read only here, so a registry change takes effect only when the form
            // is opened again.
            if ((int)myKey.GetValue("SelectPlaySound") == 1)
            {
                bPlaySound = true;
            }
            if ((int)myKey.GetValue("SelectPrint") == 1)
            {
                bPrint = true;
            }

            // The status thread is skipped in virtual-machine debug mode, so the clock label never
            // updates there. Both threads are background threads and do not keep the process
            // alive.
            if (false == Win32Api.bVirtualMachineDebug)
            {
                thTRDWifi = new Thread(new ThreadStart(WifiRSSIThread));
                thTRDWifi.IsBackground = true;
                thTRDWifi.Start();
            }
            // The quit thread runs in every mode and closes the form once the shared quit event is
            // set.
            thTRDQuit = new Thread(new ThreadStart(QuitThread));
            thTRDQuit.IsBackground = true;
            thTRDQuit.Start();

            // Focus goes to the scan box so input lands there without a tap.
            this.tBSerialNumber.Focus();

            // Each mode keeps a persisted count of successful scans under its key. A positive
            // count means an earlier session did not finish, and the dialog lets the operator keep
            // it (e.g. 12 stays 12) or reset it to 0. A count of zero or less is shown as it is.
            int iSerialNum = 0;
            switch (iFunctionIndex)
            {
                case 0:
                    {
                        //出库扫描
                        iSerialNum = Win32Api.GetHandledSerialNum("P03");

                        if (iSerialNum > 0)
                        {
                            MessageErrorInfoForm meif = new MessageErrorInfoForm("上次操作未完成，是否继续？", "", "是", "否");
                            meif.Location = new System.Drawing.Point(20, 89);
                            meif.ShowDialog();

                            if (true == meif.bOK)
                            {
                                this.lbSuccessCwbNum.Text = iSerialNum.ToString();
                            }
                            else
                            {
                                Win32Api.SetHandledSerialNum("P03", 0);
                                this.lbSuccessCwbNum.Text = "0";
                            }
                        }
                        else
                        {
                            this.lbSuccessCwbNum.Text = iSerialNum.ToString();
                        }
                    }
                    break;
                // Mode 1 has its own counter key, P03U, although its async queue and offline forms
                // use P03.
                case 1:
                    {
                        //出库扫描U
                        iSerialNum = Win32Api.GetHandledSerialNum("P03U");

                        if (iSerialNum > 0)
                        {
                            MessageErrorInfoForm meif = new MessageErrorInfoForm("上次操作未完成，是否继续？", "", "是", "否");
                            meif.Location = new System.Drawing.Point(20, 89);
                            meif.ShowDialog();

                            if (true == meif.bOK)
                            {
                                this.lbSuccessCwbNum.Text = iSerialNum.ToString();
                            }
                            else
                            {
                                Win32Api.SetHandledSerialNum("P03U", 0);
                                this.lbSuccessCwbNum.Text = "0";
                            }
                        }
                        else
                        {
                            this.lbSuccessCwbNum.Text = iSerialNum.ToString();
                        }
                    }
                    break;
                case 2:
                    {
                        //库对库出库
                        iSerialNum = Win32Api.GetHandledSerialNum("P20");

                        if (iSerialNum > 0)
                        {
                            MessageErrorInfoForm meif = new MessageErrorInfoForm("上次操作未完成，是否继续？", "", "是", "否");
                            meif.Location = new System.Drawing.Point(20, 89);
                            meif.ShowDialog();

                            if (true == meif.bOK)
                            {
                                this.lbSuccessCwbNum.Text = iSerialNum.ToString();
                            }
                            else
                            {
                                Win32Api.SetHandledSerialNum("P20", 0);
                                this.lbSuccessCwbNum.Text = "0";
                            }
                        }
                        else
                        {
                            this.lbSuccessCwbNum.Text = iSerialNum.ToString();
                        }
                    }
                    break;
                case 3:
                    {
                        //退货出站
                        iSerialNum = Win32Api.GetHandledSerialNum("P21");

                        if (iSerialNum > 0)
                        {
                            MessageErrorInfoForm meif = new MessageErrorInfoForm("上次操作未完成，是否继续？", "", "是", "否");
                            meif.Location = new System.Drawing.Point(20, 89);
                            meif.ShowDialog();

                            if (true == meif.bOK)
                            {
                                this.lbSuccessCwbNum.Text = iSerialNum.ToString();
                            }
                            else
                            {
                                Win32Api.SetHandledSerialNum("P21", 0);
                                this.lbSuccessCwbNum.Text = "0";
                            }
                        }
                        else
                        {
                            this.lbSuccessCwbNum.Text = iSerialNum.ToString();
                        }
                    }
                    break;
                case 4:
                    {
                        //分站中转
                        iSerialNum = Win32Api.GetHandledSerialNum("P10");

                        if (iSerialNum > 0)
                        {
                            MessageErrorInfoForm meif = new MessageErrorInfoForm("上次操作未完成，是否继续？", "", "是", "否");
                            meif.Location = new System.Drawing.Point(20, 89);
                            meif.ShowDialog();

                            if (true == meif.bOK)
                            {
                                this.lbSuccessCwbNum.Text = iSerialNum.ToString();
                            }
                            else
                            {
                                Win32Api.SetHandledSerialNum("P10", 0);
                                this.lbSuccessCwbNum.Text = "0";
                            }
                        }
                        else
                        {
                            this.lbSuccessCwbNum.Text = iSerialNum.ToString();
                        }
                    }
                    break;
                // Same as mode 0, so unknown modes share the P03 counter.
                default:
                    {
                        //出库扫描
                        iSerialNum = Win32Api.GetHandledSerialNum("P03");

                        if (iSerialNum > 0)
                        {
                            MessageErrorInfoForm meif = new MessageErrorInfoForm("上次操作未完成，是否继续？", "", "是", "否");
                            meif.Location = new System.Drawing.Point(20, 89);
                            meif.ShowDialog();

                            if (true == meif.bOK)
                            {
                                this.lbSuccessCwbNum.Text = iSerialNum.ToString();
                            }
                            else
                            {
                                Win32Api.SetHandledSerialNum("P03", 0);
                                this.lbSuccessCwbNum.Text = "0";
                            }
                        }
                        else
                        {
                            this.lbSuccessCwbNum.Text = iSerialNum.ToString();
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Background loop that never returns by itself; it ends only when safeQuit or Escape
        /// aborts it. Each second it writes the time to the clock label and refreshes the WiFi and
        /// input-mode icons, always through the safe setters because it does not run on the UI
        /// thread.
        /// </summary>
        private void WifiRSSIThread()
        {
            int iWifiRSSI;

            while (true)
            {
                // The sleep comes first, so the clock label stays empty for about a second after
                // load.
                Thread.Sleep(1000);

                DateTime currTime;
                currTime = new DateTime();
                currTime = System.DateTime.Now;

                // "t" is the short time pattern of the current culture, e.g. "14:05" under a
                // 24-hour culture.
                string strCurrTime = currTime.ToString("t");

                safeSetTimeText(strCurrTime);

                switch (Win32Api.strDeviceType)
                {
                    // Strength levels 1 and 2 show the bad icon, 3 shows middle, and 4 or any
                    // other value shows good. A failed network check shows disconnected. When WiFi
                    // is off or a call throws, the icon is left as it was.
                    case "SEUIC":
                        //异星终端
                        try
                        {
                            if (SEUIC.D300CS.D300SysUI.GetWifiStatus())
                            {
                                if (SEUIC.D300CS.D300SysUI.CheckNetworkStatus())
                                {
                                    iWifiRSSI = SEUIC.D300CS.D300SysUI.GetWifiStrength();
                                    if (iWifiRSSI == 1)
                                    {
                                        safeSetWifiPicture(global::CALMEVIA.Properties.Resources.calmevia_button_wireless_rssi_bad);
                                    }
                                    else if (iWifiRSSI == 2)
                                    {
                                        safeSetWifiPicture(global::CALMEVIA.Properties.Resources.calmevia_button_wireless_rssi_bad);
                                    }
                                    else if (iWifiRSSI == 3)
                                    {
                                        safeSetWifiPicture(global::CALMEVIA.Properties.Resources.calmevia_button_wireless_rssi_middle);
                                    }
                                    else if (iWifiRSSI == 4)
                                    {
                                        safeSetWifiPicture(global::CALMEVIA.Properties.Resources.calmevia_button_wireless_rssi_good);
                                    }
                                    else
                                    {
                                        safeSetWifiPicture(global::CALMEVIA.Properties.Resources.calmevia_button_wireless_rssi_good);
                                    }
                                }
                                else
                                {
                                    safeSetWifiPicture(global::CALMEVIA.Properties.Resources.calmevia_button_wireless_disconnected);
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                        }
                        //同步Caps状态
                        safeClickButton();
                        // safeClickButton refreshes bCP just before this, so input method 3 shows
                        // the upper-case icon when Caps Lock is on and lower case otherwise.
                        // Method 1 is numeric, 2 is upper case and 4 is handwriting; anything
                        // else, or an exception, shows numeric.
                        try
                        {
                            int iIMIndex = SEUIC.D300CS.D300SysUI.GetCurrentIM();
                            switch (iIMIndex)
                            {
                                case 1:
                                    safeSetInputModePicture(global::CALMEVIA.Properties.Resources.calmevia_button_input_123);
                                    break;
                                case 2:
                                    safeSetInputModePicture(global::CALMEVIA.Properties.Resources.calmevia_button_input_A);
                                    break;
                                case 3:
                                    if (bCP)
                                    {
                                        safeSetInputModePicture(global::CALMEVIA.Properties.Resources.calmevia_button_input_A);
                                    }
                                    else
                                    {
                                        safeSetInputModePicture(global::CALMEVIA.Properties.Resources.calmevia_button_input_abc);
                                    }
                                    break;
                                case 4:
                                    safeSetInputModePicture(global::CALMEVIA.Properties.Resources.calmevia_button_input_handwrite);
                                    break;
                                default:
                                    safeSetInputModePicture(global::CALMEVIA.Properties.Resources.calmevia_button_input_123);
                                    break;
                            }
                        }
                        catch (Exception ex)
                        {
                            safeSetInputModePicture(global::CALMEVIA.Properties.Resources.calmevia_button_input_123);
                        }
                        break;
                    // A signal strength of 0 shows disconnected. Above -55 is good, -55 to -75
                    // inclusive is middle, and below -75 is bad: e.g. -50 is good, -60 middle and
                    // -80 bad. When the WLAN is off or a call throws, the icon is left unchanged.
                    case "UROVO":
                        try
                        {
                            if (Urovo.Device.GetWlanPowerStatus() == 1)
                            {
                                iWifiRSSI = Urovo.Device.GetWlanSignalStrength();
                                if (iWifiRSSI == 0)
                                {
                                    safeSetWifiPicture(global::CALMEVIA.Properties.Resources.calmevia_button_wireless_disconnected);
                                }
                                else if (iWifiRSSI > -55)
                                {
                                    safeSetWifiPicture(global::CALMEVIA.Properties.Resources.calmevia_button_wireless_rssi_good);
                                }
                                else if (iWifiRSSI <= -55 && iWifiRSSI >= -75)
                                {
                                    safeSetWifiPicture(global::CALMEVIA.Properties.Resources.calmevia_button_wireless_rssi_middle);
                                }
                                else
                                {
                                    safeSetWifiPicture(global::CALMEVIA.Properties.Resources.calmevia_button_wireless_rssi_bad);
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                        }

                        try
                        {
                            // Same keyboard-mode mapping as in Load, applied through the
                            // thread-safe setter.
                            int iKeyboardMode = Urovo.Device.GetKeyboardMode();

                            switch (iKeyboardMode)
                            {
                                case 0:
                                    safeSetInputModePicture(global::CALMEVIA.Properties.Resources.calmevia_button_input_123);
                                    break;
                                case 1:
                                    safeSetInputModePicture(global::CALMEVIA.Properties.Resources.calmevia_button_input_abc);
                                    break;
                                case 2:
                                    safeSetInputModePicture(global::CALMEVIA.Properties.Resources.calmevia_button_input_A);
                                    break;
                                default:
                                    safeSetInputModePicture(global::CALMEVIA.Properties.Resources.calmevia_button_input_123);
                                    break;
                            }
                        }
                        catch (Exception ex)
                        {
                            safeSetInputModePicture(global::CALMEVIA.Properties.Resources.calmevia_button_input_123);
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Blocks until any code sets the shared quit event on Win32Api, then closes this form. As
        /// a background thread, it does not hold the process open while still waiting.
        /// </summary>
        private void QuitThread()
        {
            Win32Api.mQuitEvent.WaitOne();
            safeQuit();
        }

        delegate void _SafeQuitCall();
        /// <summary>
        /// Called on the quit thread. It stops the status thread first so no more icon updates are
        /// invoked, then closes the form on the UI thread through Invoke, which blocks until Close
        /// has run.
        /// </summary>
        private void safeQuit()
        {
            if (false == Win32Api.bVirtualMachineDebug)
            {
                thTRDWifi.Abort();
            }

            if (this.InvokeRequired)
            {
                _SafeQuitCall d = new _SafeQuitCall(() => this.Close());
                this.Invoke(d);
            }
            else
            {
                this.Close();
            }
        }

        /// <summary>
        /// Every safe setter follows one pattern. Off the UI thread, InvokeRequired is true and the
        /// assignment is marshalled synchronously with Invoke; on the UI thread, it is done
        /// directly. The status loop relies on this for every control it touches.
        /// </summary>
        delegate void _SafeSetInputModePictureCall(Bitmap bmpfile);
        private void safeSetInputModePicture(Bitmap bmpFile)
        {
            if (this.pBInputMode.InvokeRequired)
            {
                _SafeSetInputModePictureCall d = new _SafeSetInputModePictureCall((bmpfile) => this.pBInputMode.Image = bmpfile);
                this.pBInputMode.Invoke(d, new object[] { bmpFile });
            }
            else
            {
                this.pBInputMode.Image = bmpFile;
            }
        }

        delegate void _SafeSetWifiPictureCall(Bitmap bmpfile);
        /// <summary>
        /// Called only from the status loop, to show the WiFi signal state.
        /// </summary>
        private void safeSetWifiPicture(Bitmap bmpFile)
        {
            if (this.pBWiFi.InvokeRequired)
            {
                _SafeSetWifiPictureCall d = new _SafeSetWifiPictureCall((bmpfile) => this.pBWiFi.Image = bmpfile);
                this.pBWiFi.Invoke(d, new object[] { bmpFile });
            }
            else
            {
                this.pBWiFi.Image = bmpFile;
            }
        }

        delegate void _SafeSetTimeTextCall(string strtext);
        /// <summary>
        /// Updates the clock label once a second from the status loop.
        /// </summary>
        private void safeSetTimeText(string strText)
        {
            if (this.lbTime.InvokeRequired)
            {
                _SafeSetTimeTextCall d = new _SafeSetTimeTextCall((strtext) => this.lbTime.Text = strtext);
                this.lbTime.Invoke(d, new object[] { strText });
            }
            else
            {
                this.lbTime.Text = strText;
            }
        }

        /// <summary>
        /// Handles keys for the whole form, since KeyPreview is set in InitializeComponent. Enter
        /// submits the scanned waybill, Escape closes the form, and F11 and F12 both toggle the
        /// soft input panel. The result strings are accumulators passed by reference into
        /// HandleSubmitSuccess; the prefix locals are parameter names joined into strParam.
        /// </summary>
        private void WarehouseExportForm_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            XmlDocument doc = null;
            XmlNodeList xnList = null;

            string strErrorInfo = "";
            string strPrintInfo = "";

            string strShouldShock = "";
            string strWavPath = "";

            string strBranchID = "&branchid=";
            string strDriverID = "&driverid=";
            string strTruckID = "&truckid=";
            string strConfirmFlag = "&confirmflag=";
            string strBaleNo = "&baleno=";
            string strReasonID = "&reasonid=";

            string strDestStationId = "";
            string strDriverId = "";

            string strReasonIDsubmit = "";
            string strNewOrderNo;
            string strOperateResult;

            switch (e.KeyCode)
            {
                //回车
                case Keys.Enter:
                    strcwbsumbit = this.tBSerialNumber.Text;

                    // The station list is loaded before the empty check, so pressing Enter on an
                    // empty box still loads it. If that load fails, Enter ends with a dialog and
                    // the box keeps its text for a retry.
                    if (false == bDestStationListReady)
                    {
                        if (true == GetDestStationList())
                        {
                            bDestStationListReady = true;
                        }
                        else
                        {
                            MessageErrorInfoForm meif = new MessageErrorInfoForm("获取站点失败！", "", "确定", "");
                            meif.Location = new System.Drawing.Point(20, 89);
                            meif.ShowDialog();

                            break;
                        }
                    }

                    // An empty box submits nothing and leaves all selections as they were.
                    if (strcwbsumbit == "")
                    {
                        break;
                    }

                    // Mode 4 requires a transfer reason. Combo item n maps to pstrTransReasonID[n
                    // - 1], e.g. item 2 gives slot 1.
                    if (iFunctionIndex == 4)
                    {
                        if (this.cbTrans.SelectedIndex == 0)
                        {
                            MessageErrorInfoForm meif = new MessageErrorInfoForm("请选择中转原因！", "", "确定", "");
                            meif.Location = new System.Drawing.Point(20, 89);
                            meif.ShowDialog();

                            break;
                        }
                        else
                        {
                            strReasonIDsubmit = pstrTransReasonID[this.cbTrans.SelectedIndex - 1];
                        }
                    }

                    // Only mode 3 requires a destination station. When the placeholder is chosen,
                    // the other modes submit "-1" as the branch id and put "0" in the order key,
                    // and HandleSubmitSuccess may then pick a station from the reply.
                    if (this.cbDestStation.SelectedIndex == 0)
                    {
                        if (iFunctionIndex == 3)
                        {
                            MessageErrorInfoForm meif = new MessageErrorInfoForm("请选择目的站！", "", "确定", "");
                            meif.Location = new System.Drawing.Point(20, 89);
                            meif.ShowDialog();

                            break;
                        }
                        else
                        {
                            strDestStationIDsubmit = "-1";
                            iDestStationSelectedIndex = -1;
                            strDestStationId = "0";
                        }
                    }
                    else
                    {
                        strDestStationIDsubmit = pstrDestStationID[this.cbDestStation.SelectedIndex - 1];
                        iDestStationSelectedIndex = this.cbDestStation.SelectedIndex - 1;
                        strDestStationId = strDestStationIDsubmit;
                    }
                    // Truck and driver are optional. No truck sends an empty truckid; no driver
                    // sends driverid -1 and puts "0" in the order key.
                    if (this.cbTruck.SelectedIndex == 0)
                    {
                        strTruckIDsubmit = "";
                    }
                    else
                    {
                        strTruckIDsubmit = pstrTruckID[this.cbTruck.SelectedIndex - 1];
                    }
                    if (this.cbDriver.SelectedIndex == 0)
                    {
                        //司机可为空
                        strDriverIDsubmit = "-1";
                        strDriverId = "0";
                    }
                    else
                    {
                        strDriverIDsubmit = pstrDriverID[this.cbDriver.SelectedIndex - 1];
                        strDriverId = strDriverIDsubmit;
                    }

                    // Order key passed with the request: e.g. station 12 and no driver give
                    // "0_12_0_P03". The suffix is P03 in every mode.
                    strNewOrderNo = "0_" + strDestStationId + "_" + strDriverId + "_P03";

                    // Builds the query for the mode. Mode 0 with waybill A1, station 12 and no
                    // truck or driver gives
                    // "&requestparam=warehouseexport_submit&cwb=A1&branchid=12&driverid=-1&truckid=&confirmflag=&baleno=".
                    // Mode 1 sets confirmflag to 1, mode 3 uses branchbackexport_submit without
                    // confirmflag and baleno, and mode 4 appends reasonid. Mode 2 and unknown
                    // modes match mode 0.
                    switch (iFunctionIndex)
                    {
                        case 0:
                            {
                                strParam = strR + "warehouseexport_submit" + strN + strcwbsumbit + strBranchID + strDestStationIDsubmit + strDriverID + strDriverIDsubmit + strTruckID + strTruckIDsubmit + strConfirmFlag + strBaleNo;
                            }
                            break;
                        case 1:
                            {
                                strParam = strR + "warehouseexport_submit" + strN + strcwbsumbit + strBranchID + strDestStationIDsubmit + strDriverID + strDriverIDsubmit + strTruckID + strTruckIDsubmit + strConfirmFlag + "1" + strBaleNo;
                            }
                            break;
                        case 2:
                            {
                                strParam = strR + "warehouseexport_submit" + strN + strcwbsumbit + strBranchID + strDestStationIDsubmit + strDriverID + strDriverIDsubmit + strTruckID + strTruckIDsubmit + strConfirmFlag + strBaleNo;
                            }
                            break;
                        case 3:
                            {
                                strParam = strR + "branchbackexport_submit" + strN + strcwbsumbit + strBranchID + strDestStationIDsubmit + strDriverID + strDriverIDsubmit + strTruckID + strTruckIDsubmit;
                            }
                            break;
                        case 4:
                            {
                                strParam = strR + "warehouseexport_submit" + strN + strcwbsumbit + strBranchID + strDestStationIDsubmit + strDriverID + strDriverIDsubmit + strTruckID + strTruckIDsubmit + strConfirmFlag + strBaleNo + strReasonID + strReasonIDsubmit;
                            }
                            break;
                        default:
                            {
                                strParam = strR + "warehouseexport_submit" + strN + strcwbsumbit + strBranchID + strDestStationIDsubmit + strDriverID + strDriverIDsubmit + strTruckID + strTruckIDsubmit + strConfirmFlag + strBaleNo;
                            }
                            break;
                    }

                    //如果为同步模式
                    if (true == bSync)
                    {
                        // Synchronous mode sends the scan now, and the reply is parsed below. An
                        // empty reply leads to the second probe.
                        strHttpResponse = Win32Api.HttpSubmitRequest(strNewOrderNo, strAuthToken, strParam, 10000, true, true);

                        //Network disconnected
                        if (strHttpResponse.Length == 0)
                        {
                            // A second, 5-second probe decides whether the network is really down.
                            // Only when the probe is also empty does the form switch to async mode
                            // and queue this scan. If the probe answers, an error is shown and the
                            // input is kept for a retry.
                            if (Win32Api.HttpSubmitRequestTime(5000, true).Length == 0)
                            {
                                MessageErrorInfoForm meif = new MessageErrorInfoForm("网络断开,进入异步模式!", "", "确定", "");
                                meif.Location = new System.Drawing.Point(20, 89);
                                meif.ShowDialog();

                                // Switching to async mode flips bSync. Later scans are then queued
                                // without any network call until the operator presses the sync
                                // button.
                                safeClickAsyncButton();
                                // The scan is queued under its mode's key. Modes 0 and 1 and
                                // unknown modes all use P03 here, even though mode 1 counts under
                                // P03U.
                                switch (iFunctionIndex)
                                {
                                    case 0:
                                        {
                                            //出库扫描
                                            strOperateResult = Win32Api.SaveAsyncOperateTypeAndSerialNumber("P03", strcwbsumbit, strNewOrderNo, strAuthToken, strParam);
                                        }
                                        break;
                                    case 1:
                                        {
                                            //出库扫描
                                            strOperateResult = Win32Api.SaveAsyncOperateTypeAndSerialNumber("P03", strcwbsumbit, strNewOrderNo, strAuthToken, strParam);
                                        }
                                        break;
                                    case 2:
                                        {
                                            //库对库出库
                                            strOperateResult = Win32Api.SaveAsyncOperateTypeAndSerialNumber("P20", strcwbsumbit, strNewOrderNo, strAuthToken, strParam);
                                        }
                                        break;
                                    case 3:
                                        {
                                            //退换货出站
                                            strOperateResult = Win32Api.SaveAsyncOperateTypeAndSerialNumber("P21", strcwbsumbit, strNewOrderNo, strAuthToken, strParam);
                                        }
                                        break;
                                    case 4:
                                        {
                                            //分站中转
                                            strOperateResult = Win32Api.SaveAsyncOperateTypeAndSerialNumber("P10", strcwbsumbit, strNewOrderNo, strAuthToken, strParam);
                                        }
                                        break;
                                    default:
                                        {
                                            //出库扫描
                                            strOperateResult = Win32Api.SaveAsyncOperateTypeAndSerialNumber("P03", strcwbsumbit, strNewOrderNo, strAuthToken, strParam);
                                        }
                                        break;
                                }
                                // An empty result means the scan was stored. Any other string is a
                                // message shown as it is, and the waybill is then not recorded in
                                // sbSubmitOrder.
                                if (strOperateResult != "")
                                {
                                    MessageErrorInfoForm meif1 = new MessageErrorInfoForm(strOperateResult, "", "确定", "");
                                    meif1.Location = new System.Drawing.Point(20, 89);
                                    meif1.ShowDialog();
                                }
                                else
                                {
                                    sbSubmitOrder.Append("!" + strcwbsumbit + ";");
                                    safeSetOrderNumberText("单号：" + strcwbsumbit + "已提交后台异步提交");
                                }
                            }
                            else
                            {
                                MessageErrorInfoForm meifRetry = new MessageErrorInfoForm("提交失败,请重试!", "", "确定", "");
                                meifRetry.Location = new System.Drawing.Point(20, 89);
                                meifRetry.ShowDialog();
                                // Returning skips clearing the box, so the same waybill can be
                                // sent again with Enter.
                                return;
                            }
                            this.tBSerialNumber.Text = "";
                        }
                        else
                        {
                            // The waybill is recorded before the reply is parsed, so it is kept
                            // even when the server refuses it or the XML fails to parse.
                            sbSubmitOrder.Append("!" + strcwbsumbit + ";");

                            try
                            {
                                doc = new XmlDocument();
                                doc.LoadXml(strHttpResponse);

                                // If the reply has several statuscode elements, the last one wins.
                                xnList = doc.GetElementsByTagName("statuscode");
                                foreach (XmlNode node in xnList)
                                {
                                    strStatusCode = node.InnerText;
                                }
                                // Clears the result label, so what remains is the errorinfo
                                // written by HandleSubmitSuccess, or nothing.
                                safeSetOrderNumberText("");

                                // Only status 000000 raises the mode's persisted counter, which is
                                // read back from storage for the label: e.g. 7 becomes 8. Any
                                // other code leaves the count unchanged.
                                if (strStatusCode == "000000")
                                {
                                    switch (iFunctionIndex)
                                    {
                                        case 0:
                                            //出库扫描
                                            Win32Api.SetHandledSerialNum("P03", Win32Api.GetHandledSerialNum("P03") + 1);
                                            this.lbSuccessCwbNum.Text = Win32Api.GetHandledSerialNum("P03").ToString();
                                            break;
                                        case 1:
                                            //出库扫描U
                                            Win32Api.SetHandledSerialNum("P03U", Win32Api.GetHandledSerialNum("P03U") + 1);
                                            this.lbSuccessCwbNum.Text = Win32Api.GetHandledSerialNum("P03U").ToString();
                                            break;
                                        case 2:
                                            //库对库出库
                                            Win32Api.SetHandledSerialNum("P20", Win32Api.GetHandledSerialNum("P20") + 1);
                                            this.lbSuccessCwbNum.Text = Win32Api.GetHandledSerialNum("P20").ToString();
                                            break;
                                        case 3:
                                            //退换货出站
                                            Win32Api.SetHandledSerialNum("P21", Win32Api.GetHandledSerialNum("P21") + 1);
                                            this.lbSuccessCwbNum.Text = Win32Api.GetHandledSerialNum("P21").ToString();
                                            break;
                                        case 4:
                                            //分站中转
                                            Win32Api.SetHandledSerialNum("P10", Win32Api.GetHandledSerialNum("P10") + 1);
                                            this.lbSuccessCwbNum.Text = Win32Api.GetHandledSerialNum("P10").ToString();
                                            break;
                                        default:
                                            //出库扫描
                                            Win32Api.SetHandledSerialNum("P03", Win32Api.GetHandledSerialNum("P03") + 1);
                                            this.lbSuccessCwbNum.Text = Win32Api.GetHandledSerialNum("P03").ToString();
                                            break;
                                    }
                                }

                                // Runs for every reply that parsed, success or not, so error text,
                                // printing, vibration, sound and popups still happen on a refused
                                // scan.
                                HandleSubmitSuccess(ref strErrorInfo, ref strPrintInfo, ref strShouldShock, ref strWavPath, doc, ref xnList);
                            }
                            catch (Exception ex)
                            {
                                // A parse or processing failure shows its message, with the
                                // message and stack trace as the dialog's detail text.
                                if (ex.Message != "ThreadAbortException")
                                {
                                    MessageErrorInfoForm meif = new MessageErrorInfoForm(ex.Message.ToString(), ex.Message + "\r\n" + ex.StackTrace + "\r\n", "确定", "");
                                    meif.Location = new System.Drawing.Point(20, 89);
                                    meif.ShowDialog();
                                }
                            }
                        }
                    }
                    else
                    {
                        // Asynchronous mode makes no network call. The scan goes straight to the
                        // queue with the same key choice as the fallback above.
                        switch (iFunctionIndex)
                        {
                            case 0:
                                {
                                    //出库扫描
                                    strOperateResult = Win32Api.SaveAsyncOperateTypeAndSerialNumber("P03", strcwbsumbit, strNewOrderNo, strAuthToken, strParam);
                                }
                                break;
                            case 1:
                                {
                                    //出库扫描
                                    strOperateResult = Win32Api.SaveAsyncOperateTypeAndSerialNumber("P03", strcwbsumbit, strNewOrderNo, strAuthToken, strParam);
                                }
                                break;
                            case 2:
                                {
                                    //库对库出库
                                    strOperateResult = Win32Api.SaveAsyncOperateTypeAndSerialNumber("P20", strcwbsumbit, strNewOrderNo, strAuthToken, strParam);
                                }
                                break;
                            case 3:
                                {
                                    //退换货出站
                                    strOperateResult = Win32Api.SaveAsyncOperateTypeAndSerialNumber("P21", strcwbsumbit, strNewOrderNo, strAuthToken, strParam);
                                }
                                break;
                            case 4:
                                {
                                    //分站中转
                                    strOperateResult = Win32Api.SaveAsyncOperateTypeAndSerialNumber("P10", strcwbsumbit, strNewOrderNo, strAuthToken, strParam);
                                }
                                break;
                            default:
                                {
                                    //出库扫描
                                    strOperateResult = Win32Api.SaveAsyncOperateTypeAndSerialNumber("P03", strcwbsumbit, strNewOrderNo, strAuthToken, strParam);
                                }
                                break;
                        }
                        // Same result check as the fallback: empty means the scan was queued and
                        // recorded, and anything else is shown.
                        if (strOperateResult != "")
                        {
                            MessageErrorInfoForm meif = new MessageErrorInfoForm(strOperateResult, "", "确定", "");
                            meif.Location = new System.Drawing.Point(20, 89);
                            meif.ShowDialog();
                        }
                        else
                        {
                            sbSubmitOrder.Append("!" + strcwbsumbit + ";");
                            safeSetOrderNumberText("单号：" + strcwbsumbit + "已提交后台异步提交");
                        }
                    }
                    // Reached after both the synchronous and asynchronous paths, so the box is
                    // ready for the next scan. The early breaks above skip this and keep the text.
                    this.tBSerialNumber.Text = "";
                    break;
                // Escape stops both background threads itself and closes the form; the quit event
                // plays no part here.
                case Keys.Escape://关闭窗口
                    if (false == Win32Api.bVirtualMachineDebug)
                    {
                        thTRDWifi.Abort();
                    }
                    thTRDQuit.Abort();
                    this.Close();
                    break;
                // F11 and F12 behave the same. Each toggles the soft input panel and keeps the
                // shared Win32Api.bSIP flag in step, which pBWiFi_Click also sets.
                case Keys.F11://123/abc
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
                case Keys.F12:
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
            }
        }

        /// <summary>
        /// Sends strUrl, which is a popup's ok or cancel URL, on a
        /// background thread. Counts and labels are updated only through the safe setters. A
        /// network failure is ignored silently.
        /// </summary>
        private void HttpSubmitRequestThread(string strUrl)
        {
            XmlDocument doc = null;
            XmlNodeList xnList = null;

            string strErrorInfo = "";
            string strPrintInfo = "";

            string strShouldShock = "";
            string strWavPath = "";
            // A local status code, so this thread never overwrites the field that the Enter path
            // reads.
            string strStatusCode = "";

            // The URL is used exactly as the popup reply supplied it, together with the session
            // token.
            string strHttpResponse = Win32Api.HttpSubmitRequestURL(strUrl, strAuthToken, 10000);

            //Network disconnected
            if (strHttpResponse.Length == 0)
            {
                return;
            }

            try
            {
                doc = new XmlDocument();
                doc.LoadXml(strHttpResponse);

                xnList = doc.GetElementsByTagName("statuscode");
                foreach (XmlNode node in xnList)
                {
                    strStatusCode = node.InnerText;
                }
                safeSetOrderNumberText("");

                // Same success rule and counter keys as the Enter path, with the counter label set
                // through the safe setter.
                if (strStatusCode == "000000")
                {
                    switch (iFunctionIndex)
                    {
                        case 0:
                            //出库扫描
                            Win32Api.SetHandledSerialNum("P03", Win32Api.GetHandledSerialNum("P03") + 1);
                            safeSetFinishSubmitInfoText(Win32Api.GetHandledSerialNum("P03").ToString());
                            break;
                        case 1:
                            //出库扫描U
                            Win32Api.SetHandledSerialNum("P03U", Win32Api.GetHandledSerialNum("P03U") + 1);
                            safeSetFinishSubmitInfoText(Win32Api.GetHandledSerialNum("P03U").ToString());
                            break;
                        case 2:
                            //库对库出库
                            Win32Api.SetHandledSerialNum("P20", Win32Api.GetHandledSerialNum("P20") + 1);
                            safeSetFinishSubmitInfoText(Win32Api.GetHandledSerialNum("P20").ToString());
                            break;
                        case 3:
                            //退换货出站
                            Win32Api.SetHandledSerialNum("P21", Win32Api.GetHandledSerialNum("P21") + 1);
                            safeSetFinishSubmitInfoText(Win32Api.GetHandledSerialNum("P21").ToString());
                            break;
                        case 4:
                            //分站中转
                            Win32Api.SetHandledSerialNum("P10", Win32Api.GetHandledSerialNum("P10") + 1);
                            safeSetFinishSubmitInfoText(Win32Api.GetHandledSerialNum("P10").ToString());
                            break;
                        default:
                            //出库扫描
                            Win32Api.SetHandledSerialNum("P03", Win32Api.GetHandledSerialNum("P03") + 1);
                            safeSetFinishSubmitInfoText(Win32Api.GetHandledSerialNum("P03").ToString());
                            break;
                    }
                }

                // The reply goes through the same handler, so it can print, vibrate, play a sound
                // or open a further popup whose own reply runs on yet another thread.
                HandleSubmitSuccess(ref strErrorInfo, ref strPrintInfo, ref strShouldShock, ref strWavPath, doc, ref xnList);
            }
            catch (Exception ex)
            {
                if (ex.Message != "ThreadAbortException")
                {
                    MessageErrorInfoForm meif = new MessageErrorInfoForm(ex.Message.ToString(), ex.Message + "\r\n" + ex.StackTrace + "\r\n", "确定", "");
                    meif.Location = new System.Drawing.Point(20, 89);
                    meif.ShowDialog();
                }
            }
        }

        /// <summary>
        /// Applies the optional parts of a server reply in a fixed order: errorinfo text, printing,
        /// vibration, sound, station auto-selection, then a popup. Each tag is looked up across the
        /// whole document, and the ref strings return the last value seen for each tag. It is
        /// called from the Enter handler on the UI thread and from popup reply threads; its label
        /// and combo writes go through the safe setters.
        /// </summary>
        private void HandleSubmitSuccess(ref string strErrorInfo, ref string strPrintInfo, ref string strShouldShock, ref string strWavPath, XmlDocument xmldoc, ref XmlNodeList xnList)
        {
            bScanOrder = true;
            //异常分拣提示框
            xnList = xmldoc.GetElementsByTagName("errorinfo");
            // Every errorinfo element rewrites the result label in black, so the last one stays
            // visible.
            foreach (XmlNode node in xnList)
            {
                strErrorInfo = node.InnerText;
                safeSetOrderNumberColor(System.Drawing.Color.Black);
                safeSetOrderNumberText(strErrorInfo);
            }

            //打印
            xnList = xmldoc.GetElementsByTagName("printinfo");
            // A non-empty printinfo is printed only when printing is enabled in the registry. Its
            // last value is also kept in strPrintInfo for the station match below.
            foreach (XmlNode node in xnList)
            {
                strPrintInfo = node.InnerText;
                if (strPrintInfo != "")
                {
                    if (bPrint)
                    {
                        Win32Api.PrintInfomation(strPrintInfo, "");
                    }
                }
            }

            //震动提示
            xnList = xmldoc.GetElementsByTagName("shouldShock");
            // Only the exact text "true" triggers vibration, which runs on its own background
            // thread so the caller is not held up.
            foreach (XmlNode node in xnList)
            {
                strShouldShock = node.InnerText;
                if (strShouldShock == "true")
                {
                    Thread mythread = new Thread(new ThreadStart(Win32Api.VibrateDevice));
                    mythread.IsBackground = true;
                    mythread.Start();
                }
            }

            //下载sound文件并发声
            xnList = xmldoc.GetElementsByTagName("wavPath");
            // Every wavPath is read, but downloading and playing happen only when sound is
            // enabled. SoundPlayer.Play returns without waiting for the sound to end.
            foreach (XmlNode node in xnList)
            {
                strWavPath = node.InnerText;
                if (bPlaySound)
                {
                    string strFileName = "";
                    // The sound file is downloaded into \ResidentFlash\CALMEVIA30\ and played
                    // asynchronously. Any playback error is ignored.
                    if (Win32Api.DownloadWavFile(strWavPath, @"\ResidentFlash\CALMEVIA30\", strAuthToken, ref strFileName, false))
                    {
                        try
                        {
                            System.Media.SoundPlayer sndPlayer = new System.Media.SoundPlayer(@"\ResidentFlash\CALMEVIA30\" + strFileName);//创建播放音频文件对象 
                            sndPlayer.Play();
                        }
                        catch (Exception ex)
                        {
                        }
                    }
                }
            }

            // When no station was chosen and the reply carries printinfo, it is compared with each
            // station id and name. With ids "5" and "12" and printinfo "12", the loop stops at i =
            // 1, selects combo item 2 and stores 1, so the next Enter submits station 12. Without
            // a match the placeholder is selected again.
            if (strDestStationIDsubmit == "-1" && strPrintInfo != "")
            {
                int i;
                for (i = 0; i < iDestStationNum; i++)
                {
                    if (strPrintInfo == pstrDestStationID[i] || strPrintInfo == pstrDestStationName[i])
                    {
                        safeSetDestStationSelected(i + 1);
                        iDestStationSelectedIndex = i;
                        break;
                    }
                }
                // i equals iDestStationNum only when the loop ran to the end without a match,
                // which includes the case of zero stations.
                if (i == iDestStationNum)
                {
                    safeSetDestStationSelected(0);
                    iDestStationSelectedIndex = -1;
                }
            }

            string strCancelText = "";
            string strCancelUrl = "";
            string strOkText = "";
            string strOkUrl = "";
            string strText = "";

            // A popupConfig element anywhere turns the popup on. Its five fields are read by tag
            // name across the whole document, the last of each winning, and stay empty when
            // absent.
            xnList = xmldoc.GetElementsByTagName("popupConfig");
            if (xnList.Count != 0)
            {
                xnList = xmldoc.GetElementsByTagName("cancelText");
                foreach (XmlNode node in xnList)
                {
                    strCancelText = node.InnerText;
                }
                xnList = xmldoc.GetElementsByTagName("cancelUrl");
                foreach (XmlNode node in xnList)
                {
                    strCancelUrl = node.InnerText;
                }

                xnList = xmldoc.GetElementsByTagName("okText");
                foreach (XmlNode node in xnList)
                {
                    strOkText = node.InnerText;
                }
                xnList = xmldoc.GetElementsByTagName("okUrl");
                foreach (XmlNode node in xnList)
                {
                    strOkUrl = node.InnerText;
                }

                xnList = xmldoc.GetElementsByTagName("text");
                foreach (XmlNode node in xnList)
                {
                    strText = node.InnerText;
                }

                // The dialog shows the server's text and button labels. bOK picks the ok URL,
                // otherwise the cancel URL; a non-empty URL is sent on a new background thread so
                // this caller continues at once, and an empty one sends nothing.
                MessageErrorInfoForm meif = new MessageErrorInfoForm(strText, "", strOkText, strCancelText);
                meif.Location = new System.Drawing.Point(20, 89);
                meif.ShowDialog();

                if (true == meif.bOK)
                {
                    if (strOkUrl != "")
                    {
                        Thread th = null;
                        th = new Thread(new ThreadStart(() => HttpSubmitRequestThread(strOkUrl)));
                        th.IsBackground = true;
                        th.Start();
                    }
                }
                else
                {
                    if (strCancelUrl != "")
                    {
                        Thread th = null;
                        th = new Thread(new ThreadStart(() => HttpSubmitRequestThread(strCancelUrl)));
                        th.IsBackground = true;
                        th.Start();
                    }
                }
            }
        }

        /// <summary>
        /// Loads drivers and appends their names to cbDriver after its placeholder. Only user
        /// elements with a userid produce an entry: the id goes to the next free slot of
        /// pstrDriverID, and a combo item is added with the username, or "空" when there is none.
        /// Returns false on no reply or any exception, so callers leave the ready flag unset and
        /// try again later.
        /// </summary>
        private bool GetDriverList()
        {
            XmlDocument xmlDoc = null;
            XmlNodeList xnList = null;

            XmlDocument xmlDoc1 = null;
            XmlNodeList xnList1 = null;

            // Every list request uses a fixed order key with zero station and zero driver.
            string strNewOrderNo = "0_0_0_P03";

            //选司机
            strParam = strR + "selectdriverlist";

            strHttpResponse = Win32Api.HttpSubmitRequest(strNewOrderNo, strAuthToken, strParam, 10000, true, true);

            //Network disconnected
            if (strHttpResponse.Length == 0)
            {
                return false;
            }

            try
            {
                xmlDoc = new XmlDocument();
                xmlDoc.LoadXml(strHttpResponse);

                int iSerialNo = 0;

                xnList = xmlDoc.GetElementsByTagName("user");   //父类
                // The array is sized for all user elements. Entries without a userid are skipped,
                // so trailing slots may stay null.
                pstrDriverID = new string[xnList.Count];

                foreach (XmlNode node in xnList)
                {
                    // Each entry is reloaded as its own document, so GetElementsByTagName searches
                    // only inside that entry.
                    xmlDoc1 = new XmlDocument();
                    xmlDoc1.LoadXml(node.OuterXml);

                    xnList1 = xmlDoc1.GetElementsByTagName("userid");
                    if (xnList1.Count != 0)
                    {
                        foreach (XmlNode node1 in xnList1)
                        {
                            pstrDriverID[iSerialNo] = node1.InnerText;
                        }

                        xnList1 = xmlDoc1.GetElementsByTagName("username");
                        if (xnList1.Count == 0)
                        {
                            this.cbDriver.Items.Add("空");
                        }
                        else
                        {
                            foreach (XmlNode node1 in xnList1)
                            {
                                this.cbDriver.Items.Add(node1.InnerText);
                            }
                        }
                        // iSerialNo advances only for entries that had a userid, keeping slot n
                        // aligned with combo item n + 1.
                        iSerialNo++;
                    }
                }

                return true;
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        /// <summary>
        /// Works like the driver loader, but the action depends on the mode. Modes 0, 1 and 4 and
        /// unknown modes ask for the export branch list, while modes 2 and 3 each have their own
        /// action. It also reallocates the name and count arrays and sets iDestStationNum.
        /// </summary>
        private bool GetDestStationList()
        {
            XmlDocument xmlDoc = null;
            XmlNodeList xnList = null;

            XmlDocument xmlDoc1 = null;
            XmlNodeList xnList1 = null;

            string strNewOrderNo = "0_0_0_P03";

            //选目的站列表
            switch (iFunctionIndex)
            {
                case 0:
                    {
                        strParam = strR + "selectbranchlist_forexport";
                    }
                    break;
                case 1:
                    {
                        strParam = strR + "selectbranchlist_forexport";
                    }
                    break;
                case 2:
                    {
                        strParam = strR + "selectkufangbranchlist_forkdkexport";
                    }
                    break;
                case 3:
                    {
                        strParam = strR + "selecttuihuobranchlist_forthexport";
                    }
                    break;
                case 4:
                    {
                        strParam = strR + "selectbranchlist_forexport";
                    }
                    break;
                default:
                    {
                        strParam = strR + "selectbranchlist_forexport";
                    }
                    break;
            }

            strHttpResponse = Win32Api.HttpSubmitRequest(strNewOrderNo, strAuthToken, strParam, 10000, true, true);

            //Network disconnected
            if (strHttpResponse.Length == 0)
            {
                return false;
            }

            try
            {
                xmlDoc = new XmlDocument();
                xmlDoc.LoadXml(strHttpResponse);

                int iSerialNo = 0;

                // All arrays are sized by the number of branch elements, and iDestStationNum drops
                // by one for each branch without a branchid. With 5 branches of which one lacks an
                // id, iDestStationNum ends at 4 and slots 0 to 3 are filled.
                xnList = xmlDoc.GetElementsByTagName("branch");   //父类
                pstrDestStationID = new string[xnList.Count];
                pstrDestStationName = new string[xnList.Count];
                iDestStationNum = xnList.Count;
                piDestStationScanSuccessCount = new int[xnList.Count];
                piDestStationScanFailedCount = new int[xnList.Count];

                foreach (XmlNode node in xnList)
                {
                    xmlDoc1 = new XmlDocument();
                    xmlDoc1.LoadXml(node.OuterXml);

                    xnList1 = xmlDoc1.GetElementsByTagName("branchid");
                    if (xnList1.Count == 0)
                    {
                        // Counting down here, together with iSerialNo advancing only in the else
                        // branch, keeps iDestStationNum equal to the number of filled slots.
                        iDestStationNum--;
                    }
                    else
                    {
                        foreach (XmlNode node1 in xnList1)
                        {
                            pstrDestStationID[iSerialNo] = node1.InnerText;
                            piDestStationScanSuccessCount[iSerialNo] = 0;
                            piDestStationScanFailedCount[iSerialNo] = 0;
                        }

                        xnList1 = xmlDoc1.GetElementsByTagName("branchname");
                        if (xnList1.Count == 0)
                        {
                            // A branch without a name is both listed and matched as "空".
                            this.cbDestStation.Items.Add("空");
                            pstrDestStationName[iSerialNo] = "空";
                        }
                        else
                        {
                            foreach (XmlNode node1 in xnList1)
                            {
                                this.cbDestStation.Items.Add(node1.InnerText);
                                pstrDestStationName[iSerialNo] = node1.InnerText;
                            }
                        }
                        iSerialNo++;
                    }
                }

                return true;
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        /// <summary>
        /// Same pattern for trucks: truck elements with a truckid fill pstrTruckID and add their
        /// truckno, or "空", to cbTruck.
        /// </summary>
        private bool GetTruckList()
        {
            XmlDocument xmlDoc = null;
            XmlNodeList xnList = null;

            XmlDocument xmlDoc1 = null;
            XmlNodeList xnList1 = null;

            string strNewOrderNo = "0_0_0_P03";

            //选车号
            strParam = strR + "selecttrucklist";

            strHttpResponse = Win32Api.HttpSubmitRequest(strNewOrderNo, strAuthToken, strParam, 10000, true, true);
            // Focus returns to the scan box right after the request, before the reply is parsed.
            this.tBSerialNumber.Focus();

            //Network disconnected
            if (strHttpResponse.Length == 0)
            {
                return false;
            }

            try
            {
                xmlDoc = new XmlDocument();
                xmlDoc.LoadXml(strHttpResponse);

                int iSerialNo = 0;

                xnList = xmlDoc.GetElementsByTagName("truck");   //父类
                pstrTruckID = new string[xnList.Count];

                foreach (XmlNode node in xnList)
                {
                    xmlDoc1 = new XmlDocument();
                    xmlDoc1.LoadXml(node.OuterXml);

                    xnList1 = xmlDoc1.GetElementsByTagName("truckid");
                    if (xnList1.Count != 0)
                    {
                        foreach (XmlNode node1 in xnList1)
                        {
                            pstrTruckID[iSerialNo] = node1.InnerText;
                        }

                        xnList1 = xmlDoc1.GetElementsByTagName("truckno");
                        if (xnList1.Count == 0)
                        {
                            this.cbTruck.Items.Add("空");
                        }
                        else
                        {
                            foreach (XmlNode node1 in xnList1)
                            {
                                this.cbTruck.Items.Add(node1.InnerText);
                            }
                        }
                        iSerialNo++;
                    }
                }

                return true;
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        /// <summary>
        /// Drop-down arrow for trucks. It loads the list on the first click, and on each later
        /// click until a load succeeds. The message to the combo is sent whether or not loading
        /// worked, so it acts on whatever items the combo holds, at least the placeholder.
        /// </summary>
        private void pbTruckDown_Click(object sender, EventArgs e)
        {
            if (false == bTruckListReady)
            {
                if (true == GetTruckList())
                {
                    bTruckListReady = true;
                }
            }

            Win32Api.SendMessage(this.cbTruck.Handle, 0x014F, 1, 0);
        }

        /// <summary>
        /// Same as the truck arrow, for drivers.
        /// </summary>
        private void pbDriverDown_Click(object sender, EventArgs e)
        {
            if (false == bDriverListReady)
            {
                if (true == GetDriverList())
                {
                    bDriverListReady = true;
                }
            }

            Win32Api.SendMessage(this.cbDriver.Handle, 0x014F, 1, 0);
        }

        /// <summary>
        /// Same as the truck arrow, for destination stations; the Enter handler can also load this
        /// list.
        /// </summary>
        private void pbDestStationDown_Click(object sender, EventArgs e)
        {
            if (false == bDestStationListReady)
            {
                if (true == GetDestStationList())
                {
                    bDestStationListReady = true;
                }
            }

            Win32Api.SendMessage(this.cbDestStation.Handle, 0x014F, 1, 0);
        }

        /// <summary>
        /// Focusing a combo loads its list too, whichever of focus, arrow click or Enter comes
        /// first.
        /// </summary>
        private void cbDestStation_GotFocus(object sender, EventArgs e)
        {
            if (false == bDestStationListReady)
            {
                if (true == GetDestStationList())
                {
                    bDestStationListReady = true;
                }
            }
        }

        private void cbDriver_GotFocus(object sender, EventArgs e)
        {
            if (false == bDriverListReady)
            {
                if (true == GetDriverList())
                {
                    bDriverListReady = true;
                }
            }
        }

        private void cbTruck_GotFocus(object sender, EventArgs e)
        {
            if (false == bTruckListReady)
            {
                if (true == GetTruckList())
                {
                    bTruckListReady = true;
                }
            }
        }

        /// <summary>
        /// Keeps iDestStationSelectedIndex equal to the combo index minus one, e.g. item 3 gives 2.
        /// Choosing the placeholder leaves the stored index unchanged; Enter resets it to -1 in
        /// that case. Focus then goes back to the scan box.
        /// </summary>
        private void cbDestStation_SelectedIndexChanged(object sender, EventArgs e)
        {
            if ((this.cbDestStation.SelectedIndex != 0) &&
                (iDestStationSelectedIndex != this.cbDestStation.SelectedIndex - 1))
            {
                iDestStationSelectedIndex = this.cbDestStation.SelectedIndex - 1;
            }

            this.tBSerialNumber.Focus();
        }

        /// <summary>
        /// Returns focus to the scan box after a driver is chosen; the value is read from the combo
        /// at the next Enter.
        /// </summary>
        private void cbDriver_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.tBSerialNumber.Focus();
        }

        private void cbTruck_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.tBSerialNumber.Focus();
        }

        delegate void _SafeSetOrderNumberTextCall(string strText);
        /// <summary>
        /// Writes the result label; used both from the UI thread and from popup reply threads.
        /// </summary>
        private void safeSetOrderNumberText(string strText)
        {
            if (this.lbOrderNumber.InvokeRequired)
            {
                _SafeSetOrderNumberTextCall d = new _SafeSetOrderNumberTextCall((strtext) => lbOrderNumber.Text = strtext);
                this.lbOrderNumber.Invoke(d, new object[] { strText });
            }
            else
            {
                this.lbOrderNumber.Text = strText;
            }
        }

        delegate void _SafeSetDestStationSelectedCall(int iIndex);
        /// <summary>
        /// Selecting through this setter raises cbDestStation_SelectedIndexChanged on the UI
        /// thread. That handler updates the stored index and refocuses the scan box.
        /// </summary>
        private void safeSetDestStationSelected(int iIndex)
        {
            if (this.cbDestStation.InvokeRequired)
            {
                _SafeSetDestStationSelectedCall d = new _SafeSetDestStationSelectedCall((iindex) => this.cbDestStation.SelectedIndex = iindex);
                this.cbDestStation.Invoke(d, new object[] { iIndex });
            }
            else
            {
                this.cbDestStation.SelectedIndex = iIndex;
            }
        }

        delegate void _SafeSetOrderNumberColorCall(Color CLR);
        /// <summary>
        /// Sets the result label's text color; HandleSubmitSuccess sets black before writing error
        /// text.
        /// </summary>
        private void safeSetOrderNumberColor(Color CLR)
        {
            if (this.lbOrderNumber.InvokeRequired)
            {
                _SafeSetOrderNumberColorCall d = new _SafeSetOrderNumberColorCall((clr) => this.lbOrderNumber.ForeColor = clr);
                this.lbOrderNumber.Invoke(d, new object[] { CLR });
            }
            else
            {
                this.lbOrderNumber.ForeColor = CLR;
            }
        }

        delegate void _SafeSetWarehouseExportDetailVisibleCall(bool Visible);
        /// <summary>
        /// Shows or hides the detail background from any thread, using the same marshalling pattern
        /// as the other setters.
        /// </summary>
        private void safeSetWarehouseExportDetailVisible(bool Visible)
        {
            if (this.pbWarehouseExportDetail.InvokeRequired)
            {
                _SafeSetWarehouseExportDetailVisibleCall d = new _SafeSetWarehouseExportDetailVisibleCall((visible) => this.pbWarehouseExportDetail.Visible = visible);
                this.pbWarehouseExportDetail.Invoke(d, new object[] { Visible });
            }
            else
            {
                this.pbWarehouseExportDetail.Visible = Visible;
            }
        }

        delegate void _SafeSetWareHouseFinishExportSubmitVisibleCall(bool Visible);
        /// <summary>
        /// Shows or hides the finish button from any thread, using the same pattern.
        /// </summary>
        private void safeSetWareHouseFinishExportSubmitVisible(bool Visible)
        {
            if (this.pBWareHouseFinishExportSubmit.InvokeRequired)
            {
                _SafeSetWareHouseFinishExportSubmitVisibleCall d = new _SafeSetWareHouseFinishExportSubmitVisibleCall((visible) => this.pBWareHouseFinishExportSubmit.Visible = visible);
                this.pBWareHouseFinishExportSubmit.Invoke(d, new object[] { Visible });
            }
            else
            {
                this.pBWareHouseFinishExportSubmit.Visible = Visible;
            }
        }

        delegate void _SafeSetSuccessCwbNumVisibleCall(bool Visible);
        /// <summary>
        /// Shows or hides the counter label from any thread, using the same pattern.
        /// </summary>
        private void safeSetSuccessCwbNumVisible(bool Visible)
        {
            if (this.lbSuccessCwbNum.InvokeRequired)
            {
                _SafeSetSuccessCwbNumVisibleCall d = new _SafeSetSuccessCwbNumVisibleCall((visible) => this.lbSuccessCwbNum.Visible = visible);
                this.lbSuccessCwbNum.Invoke(d, new object[] { Visible });
            }
            else
            {
                this.lbSuccessCwbNum.Visible = Visible;
            }
        }

        /// <summary>
        /// Finish button: resets the mode's persisted counter and its label to 0. It sends nothing
        /// to the server and leaves the queued async data as it is.
        /// </summary>
        private void pBWareHouseFinishExportSubmit_Click(object sender, EventArgs e)
        {
            switch (iFunctionIndex)
            {
                case 0:
                    //出库扫描
                    Win32Api.SetHandledSerialNum("P03", 0);
                    this.lbSuccessCwbNum.Text = "0";
                    break;
                case 1:
                    //出库扫描U
                    Win32Api.SetHandledSerialNum("P03U", 0);
                    this.lbSuccessCwbNum.Text = "0";
                    break;
                case 2:
                    //库对库出库
                    Win32Api.SetHandledSerialNum("P20", 0);
                    this.lbSuccessCwbNum.Text = "0";
                    break;
                case 3:
                    //退换货出站
                    Win32Api.SetHandledSerialNum("P21", 0);
                    this.lbSuccessCwbNum.Text = "0";
                    break;
                case 4:
                    //分站中转
                    Win32Api.SetHandledSerialNum("P10", 0);
                    this.lbSuccessCwbNum.Text = "0";
                    break;
                default:
                    //出库扫描
                    Win32Api.SetHandledSerialNum("P03", 0);
                    this.lbSuccessCwbNum.Text = "0";
                    break;
            }
        }

        /// <summary>
        /// Opens the printer setup dialog modally. If it reports a connection, the icon turns on;
        /// otherwise the form tries to open the printer itself and sets the icon by the outcome. An
        /// exception leaves the icon as it was.
        /// </summary>
        private void pBBT_Click(object sender, EventArgs e)
        {
            //连接蓝牙打印机
            BTPrinterCfgForm bTPrinterCfgForm = new BTPrinterCfgForm();
            bTPrinterCfgForm.ShowDialog();

            try
            {
                if (true == bTPrinterCfgForm.bConnected)
                {
                    this.pBBT.Image = global::CALMEVIA.Properties.Resources.calmevia_button_bt;
                }
                else
                {
                    if (false == JQSDK_ZH.JQSDK_JPL.jq_printer_open(8, 115200))
                    {
                        this.pBBT.Image = global::CALMEVIA.Properties.Resources.calmevia_button_bt_closed;
                    }
                    else
                    {
                        this.pBBT.Image = global::CALMEVIA.Properties.Resources.calmevia_button_bt;
                    }
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Shows the soft input panel and marks it shown in the shared flag, so the next F11 or F12
        /// hides it. Then posts a broadcast message to all top-level windows.
        /// </summary>
        private void pBWiFi_Click(object sender, EventArgs e)
        {
            Win32Api.SipShowIM(Win32Api.SIPF_ON);
            Win32Api.bSIP = true;

            Win32Api.PostMessage((System.IntPtr)Win32Api.HWND_BROADCAST, 0x8064, 1, (System.IntPtr)515);
        }

        delegate void _SafeClickButtonCall();
        /// <summary>
        /// Runs pBCaps_Click on the UI thread, so bCP is read from Win32Api.CapsLock there; the
        /// status thread calls this every second.
        /// </summary>
        private void safeClickButton()
        {
            if (this.InvokeRequired)
            {
                _SafeClickButtonCall d = new _SafeClickButtonCall(() => this.pBCaps_Click(null, null));
                this.Invoke(d);
            }
            else
            {
                this.pBCaps_Click(null, null);
            }
        }

        /// <summary>
        /// Copies the Caps Lock state into bCP; the button itself is hidden in the designer.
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
        /// Only one device type reacts. Each click flips between the numeric input method and input
        /// method index 2, with bIM recording which one was set last. Errors are ignored, and for
        /// other device types the click does nothing.
        /// </summary>
        private void pBInputMode_Click(object sender, EventArgs e)
        {
            switch (Win32Api.strDeviceType)
            {
                case "SEUIC":
                    //异星
                    {
                        try
                        {
                            //切换输入法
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
                        catch (Exception ex)
                        {
                        }
                    }
                    break;
            }
        }

        delegate void _SafeSetFinishSubmitInfoTextCall(string strText);
        /// <summary>
        /// Writes the counter label from any thread; the popup reply thread uses it after a
        /// success.
        /// </summary>
        private void safeSetFinishSubmitInfoText(string strText)
        {
            if (this.lbSuccessCwbNum.InvokeRequired)
            {
                _SafeSetFinishSubmitInfoTextCall d = new _SafeSetFinishSubmitInfoTextCall((strtext) => this.lbSuccessCwbNum.Text = strtext);
                this.lbSuccessCwbNum.Invoke(d, new object[] { strText });
            }
            else
            {
                this.lbSuccessCwbNum.Text = strText;
            }
        }

        /// <summary>
        /// Switches to synchronous mode only when currently asynchronous. It swaps the button
        /// images, shows the offline-data button in place of the upload-check button at the same
        /// spot, and clears the result label.
        /// </summary>
        private void pBSync_Click(object sender, EventArgs e)
        {
            if (false == bSync)
            {
                this.pBAsync.Image = global::CALMEVIA.Properties.Resources.calmevia_button_async_disable;
                this.pBSync.Image = global::CALMEVIA.Properties.Resources.calmevia_button_sync_enable;
                this.pBCheckAsyncUD.Visible = false;
                this.pBLoadOfflineData.Visible = true;
                this.lbOrderNumber.Text = "";
                bSync = true;
            }
        }

        /// <summary>
        /// The reverse switch, also triggered automatically when a synchronous send finds the
        /// network down. In async mode each Enter only queues the scan.
        /// </summary>
        private void pBAsync_Click(object sender, EventArgs e)
        {
            if (true == bSync)
            {
                this.pBAsync.Image = global::CALMEVIA.Properties.Resources.calmevia_button_async_enable;
                this.pBSync.Image = global::CALMEVIA.Properties.Resources.calmevia_button_sync_disable;
                this.pBCheckAsyncUD.Visible = true;
                this.pBLoadOfflineData.Visible = false;
                this.lbOrderNumber.Text = "";
                bSync = false;
            }
        }

        /// <summary>
        /// Checks the same selections as Enter and opens the offline-data form for the mode with an
        /// order key and a request prefix. The parameter string ends with an empty cwb parameter,
        /// e.g.
        /// "&amp;requestparam=warehouseexport_submit&amp;branchid=12&amp;driverid=-1&amp;truckid=&amp;confirmflag=&amp;baleno=&amp;cwb=".
        /// Mode 4 puts reasonid before confirmflag. The local strParam hides the field, which keeps
        /// its value.
        /// </summary>
        private void pBLoadOfflineData_Click(object sender, EventArgs e)
        {
            string strParam = "";

            string strBranchID = "&branchid=";
            string strDriverID = "&driverid=";
            string strTruckID = "&truckid=";
            string strConfirmFlag = "&confirmflag=";
            string strBaleNo = "&baleno=";

            string strDestStationID = "";
            string strDriverID2 = "";
            string strReasonIDsubmit = "";

            if (iFunctionIndex == 4)
            {
                if (this.cbTrans.SelectedIndex == 0)
                {
                    MessageErrorInfoForm meif = new MessageErrorInfoForm("请选择中转原因！", "", "确定", "");
                    meif.Location = new System.Drawing.Point(20, 89);
                    meif.ShowDialog();

                    return;
                }
                else
                {
                    strReasonIDsubmit = pstrTransReasonID[this.cbTrans.SelectedIndex - 1];
                }
            }

            // Same placeholder rules as Enter: mode 3 needs a station, and other modes submit -1
            // and put "0" in the order key. These steps also update the shared submit fields and
            // the stored station index.
            if (this.cbDestStation.SelectedIndex == 0)
            {
                if (iFunctionIndex == 3)
                {
                    MessageErrorInfoForm meif = new MessageErrorInfoForm("请选择目的站！", "", "确定", "");
                    meif.Location = new System.Drawing.Point(20, 89);
                    meif.ShowDialog();

                    return;
                }
                else
                {
                    strDestStationIDsubmit = "-1";
                    iDestStationSelectedIndex = -1;
                    strDestStationID = "0";
                }
            }
            else
            {
                strDestStationIDsubmit = pstrDestStationID[this.cbDestStation.SelectedIndex - 1];
                iDestStationSelectedIndex = this.cbDestStation.SelectedIndex - 1;
                strDestStationID = strDestStationIDsubmit;
            }
            if (this.cbTruck.SelectedIndex == 0)
            {
                strTruckIDsubmit = "";
            }
            else
            {
                strTruckIDsubmit = pstrTruckID[this.cbTruck.SelectedIndex - 1];
            }
            if (this.cbDriver.SelectedIndex == 0)
            {
                //司机可为空
                strDriverIDsubmit = "-1";
                strDriverID2 = "0";
            }
            else
            {
                strDriverIDsubmit = pstrDriverID[this.cbDriver.SelectedIndex - 1];
                strDriverID2 = strDriverIDsubmit;
            }

            string strNewOrderNo = "0_" + strDestStationID + "_" + strDriverID2 + "_P03";

            string strReasonID = "&reasonid=";

            switch (iFunctionIndex)
            {
                case 0:
                    {
                        strParam = strR + "warehouseexport_submit" + strBranchID + strDestStationIDsubmit + strDriverID + strDriverIDsubmit + strTruckID + strTruckIDsubmit + strConfirmFlag + strBaleNo + strN;
                    }
                    break;
                case 1:
                    {
                        strParam = strR + "warehouseexport_submit" + strBranchID + strDestStationIDsubmit + strDriverID + strDriverIDsubmit + strTruckID + strTruckIDsubmit + strConfirmFlag + "1" + strBaleNo + strN;
                    }
                    break;
                case 2:
                    {
                        strParam = strR + "warehouseexport_submit" + strBranchID + strDestStationIDsubmit + strDriverID + strDriverIDsubmit + strTruckID + strTruckIDsubmit + strConfirmFlag + strBaleNo + strN;
                    }
                    break;
                case 3:
                    {
                        strParam = strR + "branchbackexport_submit" + strBranchID + strDestStationIDsubmit + strDriverID + strDriverIDsubmit + strTruckID + strTruckIDsubmit + strN;
                    }
                    break;
                case 4:
                    {
                        strParam = strR + "warehouseexport_submit" + strBranchID + strDestStationIDsubmit + strDriverID + strDriverIDsubmit + strTruckID + strTruckIDsubmit + strReasonID + strReasonIDsubmit + strConfirmFlag + strBaleNo + strN;
                    }
                    break;
                default:
                    {
                        strParam = strR + "warehouseexport_submit" + strBranchID + strDestStationIDsubmit + strDriverID + strDriverIDsubmit + strTruckID + strTruckIDsubmit + strConfirmFlag + strBaleNo + strN;
                    }
                    break;
            }

            Form loadOffLineDataForm = null;
            // Modes 0 and 1 and unknown modes all use key P03 and the same title. The form is
            // shown modally, so the scan screen waits until it closes.
            switch (iFunctionIndex)
            {
                case 0:
                    //出库扫描
                    loadOffLineDataForm = new LoadOffLineDataForm("P03", strUserName, strAuthToken, strRealName, strBranchName, "出库扫描-脱机版", strNewOrderNo, strParam);
                    break;
                case 1:
                    //出库扫描
                    loadOffLineDataForm = new LoadOffLineDataForm("P03", strUserName, strAuthToken, strRealName, strBranchName, "出库扫描-脱机版", strNewOrderNo, strParam);
                    break;
                case 2:
                    //库对库出库
                    loadOffLineDataForm = new LoadOffLineDataForm("P20", strUserName, strAuthToken, strRealName, strBranchName, "库对库出库-脱机版", strNewOrderNo, strParam);
                    break;
                case 3:
                    //退换货出站
                    loadOffLineDataForm = new LoadOffLineDataForm("P21", strUserName, strAuthToken, strRealName, strBranchName, "退货站出站-脱机版", strNewOrderNo, strParam);
                    break;
                case 4:
                    //分站中转
                    loadOffLineDataForm = new LoadOffLineDataForm("P10", strUserName, strAuthToken, strRealName, strBranchName, "分站中转-脱机版", strNewOrderNo, strParam);
                    break;
                default:
                    //出库扫描
                    loadOffLineDataForm = new LoadOffLineDataForm("P03", strUserName, strAuthToken, strRealName, strBranchName, "出库扫描-脱机版", strNewOrderNo, strParam);
                    break;
            }
            loadOffLineDataForm.ShowDialog();
        }

        /// <summary>
        /// Opens the queued-data viewer modally for the mode's key, with mode 1 sharing P03.
        /// </summary>
        private void pBCheckAsyncUD_Click(object sender, EventArgs e)
        {
            CheckUploadDataForm cudf = null;
            switch (iFunctionIndex)
            {
                case 0:
                    //出库扫描
                    cudf = new CheckUploadDataForm("P03", "出库扫描-查看异步数据");
                    break;
                case 1:
                    //出库扫描U
                    cudf = new CheckUploadDataForm("P03", "出库扫描-查看异步数据");
                    break;
                case 2:
                    //库对库出库
                    cudf = new CheckUploadDataForm("P20", "库对库出库-查看异步数据");
                    break;
                case 3:
                    //退换货出站
                    cudf = new CheckUploadDataForm("P21", "退货站出站-查看异步数据");
                    break;
                case 4:
                    //分站中转
                    cudf = new CheckUploadDataForm("P10", "分站中转-查看异步数据");
                    break;
                default:
                    //出库扫描
                    cudf = new CheckUploadDataForm("P03", "出库扫描-查看异步数据");
                    break;
            }
            cudf.ShowDialog();
        }

        delegate void _SafeClickAsyncButtonCall();
        /// <summary>
        /// Runs pBAsync_Click on the UI thread; from the Enter handler, the direct branch is taken.
        /// </summary>
        private void safeClickAsyncButton()
        {
            if (this.InvokeRequired)
            {
                _SafeClickAsyncButtonCall d = new _SafeClickAsyncButtonCall(() => this.pBAsync_Click(null, null));
                this.Invoke(d);
            }
            else
            {
                this.pBAsync_Click(null, null);
            }
        }

        /// <summary>
        /// Same lazy load and combo message as the other arrows, for transfer reasons; this arrow
        /// is made visible only in mode 4.
        /// </summary>
        private void pbTransDown_Click(object sender, EventArgs e)
        {
            if (false == bTransReasonListReady)
            {
                if (true == GetTransReasonList())
                {
                    bTransReasonListReady = true;
                }
            }

            Win32Api.SendMessage(this.cbTrans.Handle, 0x014F, 1, 0);
        }

        /// <summary>
        /// Returns focus to the scan box after a reason is chosen.
        /// </summary>
        private void cbTrans_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.tBSerialNumber.Focus();
        }

        /// <summary>
        /// Loads the reasons when the combo gains focus, as long as no load has succeeded yet.
        /// </summary>
        private void cbTrans_GotFocus(object sender, EventArgs e)
        {
            if (false == bTransReasonListReady)
            {
                if (true == GetTransReasonList())
                {
                    bTransReasonListReady = true;
                }
            }
        }

        /// <summary>
        /// Loads transfer reasons the same way as the other lists: reason elements with a reasonid
        /// fill pstrTransReasonID and add their reasoncontent, or "空", to cbTrans. It uses a fixed
        /// order key ending in P10 instead of P03.
        /// </summary>
        private bool GetTransReasonList()
        {
            XmlDocument xmlDoc = null;
            XmlNodeList xnList = null;

            XmlDocument xmlDoc1 = null;
            XmlNodeList xnList1 = null;

            string strNewOrderNo = "0_0_0_P10";

            //选中转原因列表
            strParam = strR + "selecttransreasonlist_fortransexport";

            strHttpResponse = Win32Api.HttpSubmitRequest(strNewOrderNo, strAuthToken, strParam, 10000, true, true);

            //Network disconnected
            if (strHttpResponse.Length == 0)
            {
                return false;
            }

            try
            {
                xmlDoc = new XmlDocument();
                xmlDoc.LoadXml(strHttpResponse);

                int iSerialNo = 0;

                xnList = xmlDoc.GetElementsByTagName("reason");   //父类
                pstrTransReasonID = new string[xnList.Count];

                foreach (XmlNode node in xnList)
                {
                    xmlDoc1 = new XmlDocument();
                    xmlDoc1.LoadXml(node.OuterXml);

                    xnList1 = xmlDoc1.GetElementsByTagName("reasonid");
                    if (xnList1.Count != 0)
                    {
                        foreach (XmlNode node1 in xnList1)
                        {
                            pstrTransReasonID[iSerialNo] = node1.InnerText;
                        }

                        xnList1 = xmlDoc1.GetElementsByTagName("reasoncontent");
                        if (xnList1.Count == 0)
                        {
                            this.cbTrans.Items.Add("空");
                        }
                        else
                        {
                            foreach (XmlNode node1 in xnList1)
                            {
                                this.cbTrans.Items.Add(node1.InnerText);
                            }
                        }
                        iSerialNo++;
                    }
                }

                return true;

            }
            catch (Exception ex)
            {
                return false;
            }
        }

        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Releases the designer container's components when called from Dispose(), then lets
            // the base form release the rest.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the controls at their designer positions, which Load moves for modes 0 to 3. Each
        /// combo is a drop-down list whose first item is a fixed placeholder, the index-0 state
        /// every handler treats as nothing chosen. The upload-check button, the Caps button, the
        /// transfer-reason combo and its arrow start hidden. KeyPreview sends keys to the KeyDown
        /// handler before the focused control, and both Load and KeyDown are wired here.
        /// </summary>
        private void InitializeComponent()
        {
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.tBSerialNumber = new System.Windows.Forms.TextBox();
            this.cbTruck = new System.Windows.Forms.ComboBox();
            this.cbDriver = new System.Windows.Forms.ComboBox();
            this.cbDestStation = new System.Windows.Forms.ComboBox();
            this.lbOrderNumber = new System.Windows.Forms.Label();
            this.lbNameAndBranch = new System.Windows.Forms.Label();
            this.lbTime = new System.Windows.Forms.Label();
            this.lbSuccessCwbNum = new System.Windows.Forms.Label();
            this.pBLoadOfflineData = new System.Windows.Forms.PictureBox();
            this.pBCheckAsyncUD = new System.Windows.Forms.PictureBox();
            this.pBAsync = new System.Windows.Forms.PictureBox();
            this.pBSync = new System.Windows.Forms.PictureBox();
            this.pBCaps = new System.Windows.Forms.PictureBox();
            this.pBInputMode = new System.Windows.Forms.PictureBox();
            this.pBWareHouseFinishExportSubmit = new System.Windows.Forms.PictureBox();
            this.pbWarehouseExportDetail = new System.Windows.Forms.PictureBox();
            this.pBBT = new System.Windows.Forms.PictureBox();
            this.pBWiFi = new System.Windows.Forms.PictureBox();
            this.pbTruckDown = new System.Windows.Forms.PictureBox();
            this.pbDriverDown = new System.Windows.Forms.PictureBox();
            this.pbDestStationDown = new System.Windows.Forms.PictureBox();
            this.pbWarehouseExport = new System.Windows.Forms.PictureBox();
            this.pbTransDown = new System.Windows.Forms.PictureBox();
            this.cbTrans = new System.Windows.Forms.ComboBox();
            this.SuspendLayout();
            // 
            // tBSerialNumber
            // 
            this.tBSerialNumber.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.tBSerialNumber.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Bold);
            this.tBSerialNumber.Location = new System.Drawing.Point(9, 185);
            this.tBSerialNumber.Name = "tBSerialNumber";
            this.tBSerialNumber.Size = new System.Drawing.Size(137, 26);
            this.tBSerialNumber.TabIndex = 37;
            // 
            // cbTruck
            // 
            this.cbTruck.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbTruck.Font = new System.Drawing.Font("Microsoft Sans Serif", 16F, System.Drawing.FontStyle.Bold);
            this.cbTruck.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(2)))), ((int)(((byte)(51)))), ((int)(((byte)(143)))));
            this.cbTruck.Items.Add("班车");
            this.cbTruck.Location = new System.Drawing.Point(72, 122);
            this.cbTruck.Name = "cbTruck";
            this.cbTruck.Size = new System.Drawing.Size(140, 31);
            this.cbTruck.TabIndex = 36;
            this.cbTruck.SelectedIndexChanged += new System.EventHandler(this.cbTruck_SelectedIndexChanged);
            this.cbTruck.GotFocus += new System.EventHandler(this.cbTruck_GotFocus);
            // 
            // cbDriver
            // 
            this.cbDriver.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbDriver.Font = new System.Drawing.Font("Microsoft Sans Serif", 16F, System.Drawing.FontStyle.Bold);
            this.cbDriver.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(2)))), ((int)(((byte)(51)))), ((int)(((byte)(143)))));
            this.cbDriver.Items.Add("司机");
            this.cbDriver.Location = new System.Drawing.Point(72, 94);
            this.cbDriver.Name = "cbDriver";
            this.cbDriver.Size = new System.Drawing.Size(140, 31);
            this.cbDriver.TabIndex = 35;
            this.cbDriver.SelectedIndexChanged += new System.EventHandler(this.cbDriver_SelectedIndexChanged);
            this.cbDriver.GotFocus += new System.EventHandler(this.cbDriver_GotFocus);
            // 
            // cbDestStation
            // 
            this.cbDestStation.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbDestStation.Font = new System.Drawing.Font("Microsoft Sans Serif", 16F, System.Drawing.FontStyle.Bold);
            this.cbDestStation.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(2)))), ((int)(((byte)(51)))), ((int)(((byte)(143)))));
            this.cbDestStation.Items.Add("目的站");
            this.cbDestStation.Location = new System.Drawing.Point(72, 65);
            this.cbDestStation.Name = "cbDestStation";
            this.cbDestStation.Size = new System.Drawing.Size(140, 31);
            this.cbDestStation.TabIndex = 34;
            this.cbDestStation.SelectedIndexChanged += new System.EventHandler(this.cbDestStation_SelectedIndexChanged);
            this.cbDestStation.GotFocus += new System.EventHandler(this.cbDestStation_GotFocus);
            // 
            // lbOrderNumber
            // 
            this.lbOrderNumber.BackColor = System.Drawing.Color.White;
            this.lbOrderNumber.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
            this.lbOrderNumber.Location = new System.Drawing.Point(9, 216);
            this.lbOrderNumber.Name = "lbOrderNumber";
            this.lbOrderNumber.Size = new System.Drawing.Size(220, 31);
            // 
            // lbNameAndBranch
            // 
            this.lbNameAndBranch.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(126)))), ((int)(((byte)(210)))));
            this.lbNameAndBranch.Font = new System.Drawing.Font("NSimSun", 11F, System.Drawing.FontStyle.Regular);
            this.lbNameAndBranch.ForeColor = System.Drawing.Color.White;
            this.lbNameAndBranch.Location = new System.Drawing.Point(0, 300);
            this.lbNameAndBranch.Name = "lbNameAndBranch";
            this.lbNameAndBranch.Size = new System.Drawing.Size(240, 20);
            this.lbNameAndBranch.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // lbTime
            // 
            this.lbTime.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(154)))), ((int)(((byte)(255)))));
            this.lbTime.ForeColor = System.Drawing.Color.White;
            this.lbTime.Location = new System.Drawing.Point(200, 5);
            this.lbTime.Name = "lbTime";
            this.lbTime.Size = new System.Drawing.Size(40, 14);
            this.lbTime.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // lbSuccessCwbNum
            // 
            this.lbSuccessCwbNum.BackColor = System.Drawing.Color.White;
            this.lbSuccessCwbNum.Font = new System.Drawing.Font("NSimSun", 12F, System.Drawing.FontStyle.Regular);
            this.lbSuccessCwbNum.Location = new System.Drawing.Point(108, 265);
            this.lbSuccessCwbNum.Name = "lbSuccessCwbNum";
            this.lbSuccessCwbNum.Size = new System.Drawing.Size(121, 19);
            // 
            // pBLoadOfflineData
            // 
            this.pBLoadOfflineData.Location = new System.Drawing.Point(153, 180);
            this.pBLoadOfflineData.Name = "pBLoadOfflineData";
            this.pBLoadOfflineData.Size = new System.Drawing.Size(79, 28);
            this.pBLoadOfflineData.Click += new System.EventHandler(this.pBLoadOfflineData_Click);
            // 
            // pBCheckAsyncUD
            // 
            this.pBCheckAsyncUD.Location = new System.Drawing.Point(153, 180);
            this.pBCheckAsyncUD.Name = "pBCheckAsyncUD";
            this.pBCheckAsyncUD.Size = new System.Drawing.Size(79, 28);
            this.pBCheckAsyncUD.Visible = false;
            this.pBCheckAsyncUD.Click += new System.EventHandler(this.pBCheckAsyncUD_Click);
            // 
            // pBAsync
            // 
            this.pBAsync.Location = new System.Drawing.Point(65, 32);
            this.pBAsync.Name = "pBAsync";
            this.pBAsync.Size = new System.Drawing.Size(51, 28);
            this.pBAsync.Click += new System.EventHandler(this.pBAsync_Click);
            // 
            // pBSync
            // 
            this.pBSync.Location = new System.Drawing.Point(10, 32);
            this.pBSync.Name = "pBSync";
            this.pBSync.Size = new System.Drawing.Size(51, 28);
            this.pBSync.Click += new System.EventHandler(this.pBSync_Click);
            // 
            // pBCaps
            // 
            this.pBCaps.Location = new System.Drawing.Point(135, 0);
            this.pBCaps.Name = "pBCaps";
            this.pBCaps.Size = new System.Drawing.Size(13, 26);
            this.pBCaps.Visible = false;
            this.pBCaps.Click += new System.EventHandler(this.pBCaps_Click);
            // 
            // pBInputMode
            // 
            this.pBInputMode.Location = new System.Drawing.Point(154, 0);
            this.pBInputMode.Name = "pBInputMode";
            this.pBInputMode.Size = new System.Drawing.Size(13, 26);
            this.pBInputMode.Click += new System.EventHandler(this.pBInputMode_Click);
            // 
            // pBWareHouseFinishExportSubmit
            // 
            this.pBWareHouseFinishExportSubmit.Location = new System.Drawing.Point(7, 259);
            this.pBWareHouseFinishExportSubmit.Name = "pBWareHouseFinishExportSubmit";
            this.pBWareHouseFinishExportSubmit.Size = new System.Drawing.Size(81, 29);
            this.pBWareHouseFinishExportSubmit.Click += new System.EventHandler(this.pBWareHouseFinishExportSubmit_Click);
            // 
            // pbWarehouseExportDetail
            // 
            this.pbWarehouseExportDetail.Location = new System.Drawing.Point(0, 259);
            this.pbWarehouseExportDetail.Name = "pbWarehouseExportDetail";
            this.pbWarehouseExportDetail.Size = new System.Drawing.Size(240, 35);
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
            // pbTruckDown
            // 
            this.pbTruckDown.Location = new System.Drawing.Point(189, 122);
            this.pbTruckDown.Name = "pbTruckDown";
            this.pbTruckDown.Size = new System.Drawing.Size(37, 25);
            this.pbTruckDown.Click += new System.EventHandler(this.pbTruckDown_Click);
            // 
            // pbDriverDown
            // 
            this.pbDriverDown.Location = new System.Drawing.Point(189, 94);
            this.pbDriverDown.Name = "pbDriverDown";
            this.pbDriverDown.Size = new System.Drawing.Size(37, 25);
            this.pbDriverDown.Click += new System.EventHandler(this.pbDriverDown_Click);
            // 
            // pbDestStationDown
            // 
            this.pbDestStationDown.Location = new System.Drawing.Point(189, 65);
            this.pbDestStationDown.Name = "pbDestStationDown";
            this.pbDestStationDown.Size = new System.Drawing.Size(37, 26);
            this.pbDestStationDown.Click += new System.EventHandler(this.pbDestStationDown_Click);
            // 
            // pbWarehouseExport
            // 
            this.pbWarehouseExport.Location = new System.Drawing.Point(0, 0);
            this.pbWarehouseExport.Name = "pbWarehouseExport";
            this.pbWarehouseExport.Size = new System.Drawing.Size(240, 320);
            // 
            // pbTransDown
            // 
            this.pbTransDown.Location = new System.Drawing.Point(189, 150);
            this.pbTransDown.Name = "pbTransDown";
            this.pbTransDown.Size = new System.Drawing.Size(37, 26);
            this.pbTransDown.Visible = false;
            this.pbTransDown.Click += new System.EventHandler(this.pbTransDown_Click);
            // 
            // cbTrans
            // 
            this.cbTrans.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbTrans.Font = new System.Drawing.Font("Microsoft Sans Serif", 16F, System.Drawing.FontStyle.Bold);
            this.cbTrans.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(2)))), ((int)(((byte)(51)))), ((int)(((byte)(143)))));
            this.cbTrans.Items.Add("中转原因");
            this.cbTrans.Location = new System.Drawing.Point(72, 150);
            this.cbTrans.Name = "cbTrans";
            this.cbTrans.Size = new System.Drawing.Size(140, 31);
            this.cbTrans.TabIndex = 57;
            this.cbTrans.Visible = false;
            this.cbTrans.SelectedIndexChanged += new System.EventHandler(this.cbTrans_SelectedIndexChanged);
            this.cbTrans.GotFocus += new System.EventHandler(this.cbTrans_GotFocus);
            // 
            // WarehouseExportForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(240, 320);
            this.Controls.Add(this.pbTransDown);
            this.Controls.Add(this.cbTrans);
            this.Controls.Add(this.pBLoadOfflineData);
            this.Controls.Add(this.pBCheckAsyncUD);
            this.Controls.Add(this.pBAsync);
            this.Controls.Add(this.pBSync);
            this.Controls.Add(this.pBCaps);
            this.Controls.Add(this.pBInputMode);
            this.Controls.Add(this.lbSuccessCwbNum);
            this.Controls.Add(this.pBWareHouseFinishExportSubmit);
            this.Controls.Add(this.pbWarehouseExportDetail);
            this.Controls.Add(this.lbTime);
            this.Controls.Add(this.pBBT);
            this.Controls.Add(this.pBWiFi);
            this.Controls.Add(this.lbNameAndBranch);
            this.Controls.Add(this.lbOrderNumber);
            this.Controls.Add(this.tBSerialNumber);
            this.Controls.Add(this.pbTruckDown);
            this.Controls.Add(this.pbDriverDown);
            this.Controls.Add(this.pbDestStationDown);
            this.Controls.Add(this.cbTruck);
            this.Controls.Add(this.cbDriver);
            this.Controls.Add(this.cbDestStation);
            this.Controls.Add(this.pbWarehouseExport);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "WarehouseExportForm";
            this.Text = "出库分拣";
            this.Load += new System.EventHandler(this.WarehouseExportForm_Load);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.WarehouseExportForm_KeyDown);
            this.ResumeLayout(false);
        }
    }
}
