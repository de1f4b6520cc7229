/*
 * Runs the transfer-branch inbound screen of a handheld scanner. Each waybill entered in
 * tbSerialNumber is sent with the chosen driver's ID when Enter is pressed: directly over HTTP in
 * sync mode, or through Win32Api.SaveAsyncOperateTypeAndSerialNumber for later upload in async
 * mode. Load sets device-specific status icons, reads the sound and print flags from the registry,
 * starts a one-second status thread and a quit-watcher thread, and offers to resume the P13
 * handled count. XML replies with statuscode 000000 raise that shared counter, and
 * HandleSubmitSuccess then shows errorinfo, prints, vibrates, plays audio and may open a popup
 * whose choice fires a follow-up request on a worker thread. Control updates made off the UI
 * thread go through helpers that test InvokeRequired and marshal with Invoke.
 */
using System;
using System.Threading;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Diagnostics;
using System.Xml;
using Microsoft.Win32;

namespace CALMEVIA
{
    /// <summary>
    /// Borderless 240x320 form. KeyPreview is on, so TransBranchImport_KeyDown sees Enter, Escape,
    /// F11 and F12 before the focused text box does.
    /// </summary>
    public class TransBranchImportSubmit : System.Windows.Forms.Form
    {
        #region 界面控件
        /// <summary>
        /// Only released in Dispose. InitializeComponent never assigns it, so it stays null unless
        /// other code sets it.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private MainMenu mainMenu1;
        private PictureBox pBTransBranchImport;
        private Label lbTime;
        private PictureBox pBBT;
        private PictureBox pBWiFi;
        private Label lbNameAndBranch;
        private Label lbOrderNumber;
        private TextBox tbSerialNumber;
        private PictureBox pbDriverDown;
        private ComboBox cbDriver;
        private PictureBox pBTransBranchImportDetail;
        private Label lbLessCwbNum;
        private Label lbMoreCwbNum;
        private Label lbSuccessCwbNum;
        private PictureBox pBTransBranchFinishImportSubmit;
        private PictureBox pBInputMode;
        /// <summary>
        /// Hidden. Its Click handler is reused by safeClickButton from the status thread to refresh
        /// bCP, not by user taps.
        /// </summary>
        private PictureBox pBCaps;
        private PictureBox pBAsync;
        private PictureBox pBSync;
        /// <summary>
        /// Shares its location with pBLoadOfflineData. pBSync_Click and pBAsync_Click keep exactly
        /// one of the two visible: this one in async mode, the offline-load button in sync mode.
        /// </summary>
        private PictureBox pBCheckAsyncUD;
        private PictureBox pBLoadOfflineData;
        #endregion

        #region 传递参数
        /// <summary>
        /// These four come from the constructor. strAuthToken is sent with every HTTP request and
        /// form this screen opens, and the other three are passed on to LoadOffLineDataForm.
        /// </summary>
        private string strUserName;
        private string strAuthToken;
        private string strRealName;
        private string strBranchName;
        #endregion

        #region 本地变量
        /// <summary>
        /// Both flags start false and are only ever set to true, from the registry values read in
        /// Load. They gate audio playback and printing in HandleSubmitSuccess.
        /// </summary>
        private Boolean bPlaySound;
        private Boolean bPrint;

        /// <summary>
        /// Written by the sync Enter path and not reset between submissions. A reply without a
        /// statuscode element leaves the value from the previous reply in place.
        /// </summary>
        private string strStatusCode;
        private string strErrorInfo;
        /// <summary>
        /// Driver IDs filled by GetDriverList. Combo item 0 is the placeholder 司机, so combo index k
        /// (k ≥ 1) maps to pstrDriverID[k - 1].
        /// </summary>
        private string[] pstrDriverID;
        /// <summary>
        /// "-1" when the placeholder driver is selected, otherwise the selected driver's ID.
        /// Recomputed on every Enter and offline-load click.
        /// </summary>
        private string strDriverIDsubmit;
        private int iSuccess;
        private int iNoDocument;
        private int iFailed;
        /// <summary>
        /// Set only after GetDriverList succeeds. A failed fetch is retried on the next combo focus
        /// or arrow tap, and a successful list is never fetched again.
        /// </summary>
        private Boolean bDriverListReady;
        #endregion

        #region HttpSubmit参数定义
        /// <summary>
        /// These query fragments are concatenated in a fixed order. For waybill ABC and driver 17
        /// the submit string is
        /// "&amp;requestparam=transbranchimport_submit&amp;cwb=ABC&amp;customerid=0&amp;driverid=17".
        /// </summary>
        private string strR = "&requestparam=";
        private string strN = "&cwb=";
        private string strD = "&driverid=";
        private string strC = "&customerid=";

        /// <summary>
        /// Holds the most recently entered waybill. pBLoadOfflineData_Click also reads it, so it
        /// carries the last Enter value even after the text box is cleared.
        /// </summary>
        private string strcwbsumbit = "";
        /// <summary>
        /// Used by the Enter handler. GetDriverList, HttpSubmitRequestThread and
        /// pBLoadOfflineData_Click declare locals with the same name that shadow it.
        /// </summary>
        private string strHttpResponse = "";
        /// <summary>
        /// "0_0_0_P13" with no driver, or "0_0_&lt;driverid&gt;_P13". It is passed as the first
        /// argument to HttpSubmitRequest and to the async queue.
        /// </summary>
        private string strBatchNoKey = "";
        #endregion

        #region 线程
        /// <summary>
        /// The status-update and quit-watcher threads started in Load. Both are background threads
        /// and are aborted on Escape; safeQuit also aborts the status thread.
        /// </summary>
        private Thread thTRDWifi;
        private Thread thTRDQuit;
        #endregion

        #region 同步异步
        /// <summary>
        /// Starts true, which matches the sync-enabled and async-disabled button images set in
        /// Load. Only pBSync_Click and pBAsync_Click change it.
        /// </summary>
        private Boolean bSync = true;
        #endregion

        #region 其他
        private Boolean bScanOrder;
        /// <summary>
        /// Toggled by pBInputMode_Click on SEUIC devices. It starts false, so the first tap selects
        /// IM index 2.
        /// </summary>
        private Boolean bIM;
        /// <summary>
        /// Caps-lock state copied from Win32Api.CapsLock by pBCaps_Click. The status thread reads
        /// it to choose between the A and abc icons when the SEUIC input mode is 3.
        /// </summary>
        private Boolean bCP;
        #endregion

        /// <summary>
        /// Releases the designer container if one exists, then lets the base Form release its
        /// controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Designer layout. Controls added later sit lower in the z-order, so the full-size
        /// background pBTransBranchImport, added last, is drawn behind every other control.
        /// </summary>
        private void InitializeComponent()
        {
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.lbTime = new System.Windows.Forms.Label();
            this.lbNameAndBranch = new System.Windows.Forms.Label();
            this.lbOrderNumber = new System.Windows.Forms.Label();
            this.tbSerialNumber = new System.Windows.Forms.TextBox();
            this.cbDriver = new System.Windows.Forms.ComboBox();
            this.lbLessCwbNum = new System.Windows.Forms.Label();
            this.lbMoreCwbNum = new System.Windows.Forms.Label();
            this.lbSuccessCwbNum = new System.Windows.Forms.Label();
            this.pBCaps = new System.Windows.Forms.PictureBox();
            this.pBInputMode = new System.Windows.Forms.PictureBox();
            this.pBTransBranchFinishImportSubmit = new System.Windows.Forms.PictureBox();
            this.pBTransBranchImportDetail = new System.Windows.Forms.PictureBox();
            this.pBBT = new System.Windows.Forms.PictureBox();
            this.pBWiFi = new System.Windows.Forms.PictureBox();
            this.pbDriverDown = new System.Windows.Forms.PictureBox();
            this.pBTransBranchImport = new System.Windows.Forms.PictureBox();
            this.pBAsync = new System.Windows.Forms.PictureBox();
            this.pBSync = new System.Windows.Forms.PictureBox();
            this.pBCheckAsyncUD = new System.Windows.Forms.PictureBox();
            this.pBLoadOfflineData = new System.Windows.Forms.PictureBox();
            this.SuspendLayout();
            // 
            // lbTime
            // 
            this.lbTime.BackColor = System.Drawing.Color.FromArgb(0, 154, 255);
            this.lbTime.ForeColor = System.Drawing.Color.White;
            this.lbTime.Location = new System.Drawing.Point(200, 5);
            this.lbTime.Name = "lbTime";
            this.lbTime.Size = new System.Drawing.Size(40, 14);
            this.lbTime.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // lbNameAndBranch
            // 
            this.lbNameAndBranch.BackColor = System.Drawing.Color.FromArgb(0, 126, 210);
            this.lbNameAndBranch.Font = new System.Drawing.Font("NSimSun", 11F, System.Drawing.FontStyle.Regular);
            this.lbNameAndBranch.ForeColor = System.Drawing.Color.White;
            this.lbNameAndBranch.Location = new System.Drawing.Point(0, 300);
            this.lbNameAndBranch.Name = "lbNameAndBranch";
            this.lbNameAndBranch.Size = new System.Drawing.Size(240, 20);
            this.lbNameAndBranch.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // lbOrderNumber
            // 
            this.lbOrderNumber.BackColor = System.Drawing.Color.White;
            this.lbOrderNumber.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
            this.lbOrderNumber.Location = new System.Drawing.Point(14, 132);
            this.lbOrderNumber.Name = "lbOrderNumber";
            this.lbOrderNumber.Size = new System.Drawing.Size(212, 69);
            // 
            // tbSerialNumber
            // 
            this.tbSerialNumber.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.tbSerialNumber.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Bold);
            this.tbSerialNumber.Location = new System.Drawing.Point(14, 101);
            this.tbSerialNumber.Name = "tbSerialNumber";
            this.tbSerialNumber.Size = new System.Drawing.Size(129, 26);
            this.tbSerialNumber.TabIndex = 66;
            // 
            // cbDriver
            // 
            this.cbDriver.Font = new System.Drawing.Font("Microsoft Sans Serif", 16F, System.Drawing.FontStyle.Bold);
            this.cbDriver.ForeColor = System.Drawing.Color.FromArgb(2, 51, 143);
            this.cbDriver.Items.Add("司机");
            this.cbDriver.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbDriver.Location = new System.Drawing.Point(74, 65);
            this.cbDriver.Name = "cbDriver";
            this.cbDriver.Size = new System.Drawing.Size(152, 31);
            this.cbDriver.TabIndex = 65;
            this.cbDriver.SelectedIndexChanged += new System.EventHandler(this.cbDriver_SelectedIndexChanged);
            this.cbDriver.GotFocus += new System.EventHandler(this.cbDriver_GotFocus);
            // 
            // lbLessCwbNum
            // 
            this.lbLessCwbNum.BackColor = System.Drawing.Color.White;
            this.lbLessCwbNum.Font = new System.Drawing.Font("NSimSun", 12F, System.Drawing.FontStyle.Regular);
            this.lbLessCwbNum.Location = new System.Drawing.Point(87, 265);
            this.lbLessCwbNum.Name = "lbLessCwbNum";
            this.lbLessCwbNum.Size = new System.Drawing.Size(139, 21);
            this.lbLessCwbNum.Visible = false;
            // 
            // lbMoreCwbNum
            // 
            this.lbMoreCwbNum.BackColor = System.Drawing.Color.White;
            this.lbMoreCwbNum.Font = new System.Drawing.Font("NSimSun", 12F, System.Drawing.FontStyle.Regular);
            this.lbMoreCwbNum.Location = new System.Drawing.Point(87, 237);
            this.lbMoreCwbNum.Name = "lbMoreCwbNum";
            this.lbMoreCwbNum.Size = new System.Drawing.Size(139, 21);
            this.lbMoreCwbNum.Visible = false;
            // 
            // lbSuccessCwbNum
            // 
            this.lbSuccessCwbNum.BackColor = System.Drawing.Color.White;
            this.lbSuccessCwbNum.Font = new System.Drawing.Font("NSimSun", 12F, System.Drawing.FontStyle.Regular);
            this.lbSuccessCwbNum.Location = new System.Drawing.Point(87, 242);
            this.lbSuccessCwbNum.Name = "lbSuccessCwbNum";
            this.lbSuccessCwbNum.Size = new System.Drawing.Size(139, 21);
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
            // pBTransBranchFinishImportSubmit
            // 
            this.pBTransBranchFinishImportSubmit.Location = new System.Drawing.Point(77, 203);
            this.pBTransBranchFinishImportSubmit.Name = "pBTransBranchFinishImportSubmit";
            this.pBTransBranchFinishImportSubmit.Size = new System.Drawing.Size(81, 29);
            this.pBTransBranchFinishImportSubmit.Click += new System.EventHandler(this.pBTransBranchFinishImportSubmit_Click);
            // 
            // pBTransBranchImportDetail
            // 
            this.pBTransBranchImportDetail.Location = new System.Drawing.Point(0, 203);
            this.pBTransBranchImportDetail.Name = "pBTransBranchImportDetail";
            this.pBTransBranchImportDetail.Size = new System.Drawing.Size(240, 91);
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
            // pbDriverDown
            // 
            this.pbDriverDown.Location = new System.Drawing.Point(191, 64);
            this.pbDriverDown.Name = "pbDriverDown";
            this.pbDriverDown.Size = new System.Drawing.Size(37, 26);
            this.pbDriverDown.Click += new System.EventHandler(this.pbDriverDown_Click);
            // 
            // pBTransBranchImport
            // 
            this.pBTransBranchImport.Location = new System.Drawing.Point(0, 0);
            this.pBTransBranchImport.Name = "pBTransBranchImport";
            this.pBTransBranchImport.Size = new System.Drawing.Size(240, 320);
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
            // pBCheckAsyncUD
            // 
            this.pBCheckAsyncUD.Location = new System.Drawing.Point(148, 96);
            this.pBCheckAsyncUD.Name = "pBCheckAsyncUD";
            this.pBCheckAsyncUD.Size = new System.Drawing.Size(79, 28);
            this.pBCheckAsyncUD.Visible = false;
            this.pBCheckAsyncUD.Click += new System.EventHandler(this.pBCheckAsyncUD_Click);
            // 
            // pBLoadOfflineData
            // 
            this.pBLoadOfflineData.Location = new System.Drawing.Point(148, 96);
            this.pBLoadOfflineData.Name = "pBLoadOfflineData";
            this.pBLoadOfflineData.Size = new System.Drawing.Size(79, 28);
            this.pBLoadOfflineData.Click += new System.EventHandler(this.pBLoadOfflineData_Click);
            // 
            // TransBranchImportSubmit
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(240, 320);
            this.Controls.Add(this.pBLoadOfflineData);
            this.Controls.Add(this.pBCheckAsyncUD);
            this.Controls.Add(this.pBAsync);
            this.Controls.Add(this.pBSync);
            this.Controls.Add(this.pBCaps);
            this.Controls.Add(this.pBInputMode);
            this.Controls.Add(this.lbLessCwbNum);
            this.Controls.Add(this.lbMoreCwbNum);
            this.Controls.Add(this.lbSuccessCwbNum);
            this.Controls.Add(this.pBTransBranchFinishImportSubmit);
            this.Controls.Add(this.pBTransBranchImportDetail);
            this.Controls.Add(this.lbTime);
            this.Controls.Add(this.pBBT);
            this.Controls.Add(this.pBWiFi);
            this.Controls.Add(this.lbNameAndBranch);
            this.Controls.Add(this.lbOrderNumber);
            this.Controls.Add(this.tbSerialNumber);
            this.Controls.Add(this.pbDriverDown);
            this.Controls.Add(this.cbDriver);
            this.Controls.Add(this.pBTransBranchImport);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "TransBranchImportSubmit";
            this.Text = "中转入库";
            this.Load += new System.EventHandler(this.TransBranchImportSubmit_Load);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.TransBranchImportSubmit_KeyDown);
            this.ResumeLayout(false);
        }
        #endregion

        /// <summary>
        /// Stores the session values and fills the footer label. No device access happens here,
        /// because that work is left to Load.
        /// </summary>
        public TransBranchImportSubmit(string strUName, string strAToken, string strRName, string strBName)
        {
            InitializeComponent();

            strUserName = strUName;
            strAuthToken = strAToken;
            strRealName = strRName;
            strBranchName = strBName;

            // Footer text is company info, branch and real name, separated by single spaces.
            lbNameAndBranch.Text = Win32Api.strCompanyInfo + " " + strBName + " " + strRName;
        }

        /// <summary>
        /// Sets images, device status icons and registry flags, starts both threads, focuses the
        /// input, then handles resuming the P13 count. The resume dialog appears only after the
        /// threads are running.
        /// </summary>
        private void TransBranchImportSubmit_Load(object sender, EventArgs e)
        {
            pbDriverDown.Image = CALMEVIA.Properties.Resources.calmevia_import_down;
            pBTransBranchFinishImportSubmit.Image = CALMEVIA.Properties.Resources.calmevia_branch_finishimport_submit;
            pBTransBranchImport.Image = CALMEVIA.Properties.Resources.calmevia_bg_trans_branch_import_submit;
            pBTransBranchImportDetail.Image = CALMEVIA.Properties.Resources.calmevia_bg_trans_branch_import_submit_detail;

            pBAsync.Image = CALMEVIA.Properties.Resources.calmevia_button_async_disable;
            pBSync.Image = CALMEVIA.Properties.Resources.calmevia_button_sync_enable;
            pBCheckAsyncUD.Image = CALMEVIA.Properties.Resources.calmevia_check_async_upload_data;
            pBLoadOfflineData.Image = CALMEVIA.Properties.Resources.calmevia_load_offline_data;

            #region 对不同手持机设备进行特殊化处理
            // Only UROVO and SEUIC devices get live Wi-Fi, Bluetooth and input-mode icons. Any
            // other device type keeps whatever images the PictureBoxes start with.
            switch (Win32Api.strDeviceType)
            {
                case "UROVO":
                    try
                    {
                        // GetWlanPowerStatus returning 1 is treated as radio on. Any other value
                        // shows the closed icon.
                        if (Urovo.Device.GetWlanPowerStatus() == 1)
                            pBWiFi.Image = CALMEVIA.Properties.Resources.calmevia_button_wireless;
                        else
                            pBWiFi.Image = CALMEVIA.Properties.Resources.calmevia_button_wireless_closed;
                        // With Bluetooth powered, the icon reflects whether the printer connection
                        // opens, not just radio power. A failed jq_printer_open shows the closed
                        // icon.
                        if (Urovo.Device.GetBthPowerStatus() == 1)
                        {
                            if (true != JQSDK_ZH.JQSDK_JPL.jq_printer_open(8, 115200))
                            {
                                pBBT.Image = CALMEVIA.Properties.Resources.calmevia_button_bt_closed;
                            }
                            else
                            {
                                pBBT.Image = CALMEVIA.Properties.Resources.calmevia_button_bt;
                            }
                        }
                        else
                        {
                            // Bluetooth is off, so it is switched on here. The icon stays closed
                            // in both outcomes because no printer has been opened yet, and only a
                            // failed enable raises a dialog.
                            if (false == Urovo.Device.EnableBthModule())
                            {
                                pBBT.Image = CALMEVIA.Properties.Resources.calmevia_button_bt_closed;
                                MessageErrorInfoForm mf = new MessageErrorInfoForm("打开蓝牙模块失败", "", "确定", "");
                                mf.Location = new System.Drawing.Point(20, 89);
                                mf.ShowDialog();
                            }
                            else
                            {
                                pBBT.Image = CALMEVIA.Properties.Resources.calmevia_button_bt_closed;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        //Exception Info
                        pBWiFi.Image = CALMEVIA.Properties.Resources.calmevia_button_wireless_closed;
                        // Any exception from the Urovo or printer calls leaves both radio icons in
                        // the closed state rather than aborting Load.
                        pBBT.Image = CALMEVIA.Properties.Resources.calmevia_button_bt_closed;
                    }
                    //初始化按钮图标
                    try
                    {
                        // Keyboard modes 0, 1 and 2 map to the 123, abc and A icons. Unknown modes
                        // and exceptions fall back to 123.
                        switch (Urovo.Device.GetKeyboardMode())
                        {
                            case 0:     //123
                                pBInputMode.Image = CALMEVIA.Properties.Resources.calmevia_button_input_123;
                                break;
                            case 1:     //ABC
                                pBInputMode.Image = CALMEVIA.Properties.Resources.calmevia_button_input_abc;
                                break;
                            case 2:     //A
                                pBInputMode.Image = CALMEVIA.Properties.Resources.calmevia_button_input_A;
                                break;
                            default:     //123
                                pBInputMode.Image = CALMEVIA.Properties.Resources.calmevia_button_input_123;
                                break;
                        }
                    }
                    catch (Exception ex)
                    {
                        //Exception Info
                        pBInputMode.Image = CALMEVIA.Properties.Resources.calmevia_button_input_123;
                    }
                    break;
                // SEUIC mirrors the UROVO logic with its own API, but sets no input-mode icon
                // here. The status thread sets it on its first pass, about a second later.
                case "SEUIC":
                    try
                    {
                        if (SEUIC.D300CS.D300SysUI.GetWifiStatus())
                            pBWiFi.Image = CALMEVIA.Properties.Resources.calmevia_button_wireless;
                        else
                            pBWiFi.Image = CALMEVIA.Properties.Resources.calmevia_button_wireless_closed;
                        if (SEUIC.D300CS.D300SysUI.BTGetStatus() == 1)
                        {
                            if (true != JQSDK_ZH.JQSDK_JPL.jq_printer_open(8, 115200))
                            {
                                pBBT.Image = CALMEVIA.Properties.Resources.calmevia_button_bt_closed;
                            }
                            else
                            {
                                pBBT.Image = CALMEVIA.Properties.Resources.calmevia_button_bt;
                            }
                        }
                        else
                        {
                            if (false == SEUIC.D300CS.D300SysUI.BTEnable())
                            {
                                pBBT.Image = CALMEVIA.Properties.Resources.calmevia_button_bt_closed;
                                MessageErrorInfoForm mf = new MessageErrorInfoForm("打开蓝牙模块失败", "", "确定", "");
                                mf.Location = new System.Drawing.Point(20, 89);
                                mf.ShowDialog();
                            }
                            else
                            {
                                pBBT.Image = CALMEVIA.Properties.Resources.calmevia_button_bt_closed;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        //Exception Info
                        pBWiFi.Image = CALMEVIA.Properties.Resources.calmevia_button_wireless_closed;
                        pBBT.Image = CALMEVIA.Properties.Resources.calmevia_button_bt_closed;
                    }
                    break;
                default:
                    break;
            }
            #endregion
            //设置combox选项至第一项 司机
            cbDriver.SelectedIndex = 0;

            #region 获取注册表信息判断是否需要读取响声和震动设置
            // Opened writable under HKLM. The two DWORDs below must equal 1 to enable sound or
            // printing, and any other value leaves the flag false.
            RegistryKey key = Registry.LocalMachine.OpenSubKey("Software\\CALMEVIA30", true);

            // Both registry values must exist as DWORDs under HKLM\Software\CALMEVIA30. A missing key
            // or value makes the cast or the member access throw, and this handler has no catch.
            if ((int)key.GetValue("SelectPlaySound") == 1)
                bPlaySound = true;
            // Same pattern as SelectPlaySound. Only the value 1 turns printing on.
            if ((int)key.GetValue("SelectPrint") == 1)
                bPrint = true;
            #endregion

            // Background thread, so it does not keep the process alive. It refreshes clock and
            // icons once per second until aborted.
            thTRDWifi = new Thread(new ThreadStart(WifiRSSIThread));
            thTRDWifi.IsBackground = true;
            thTRDWifi.Start();

            // Waits on the shared quit event so another part of the program can close this form
            // from any thread.
            thTRDQuit = new Thread(new ThreadStart(QuitThread));
            thTRDQuit.IsBackground = true;
            thTRDQuit.Start();

            // Puts the cursor in the waybill box so a scan or typing lands there right away.
            tbSerialNumber.Focus();

            //恢复上次未完成的作业
            int ihandledSerialNum = Win32Api.GetHandledSerialNum("P13");
            // A positive stored count means an earlier session left work counted. The user can
            // keep it, shown in lbSuccessCwbNum, or reset it to zero.
            if (ihandledSerialNum > 0)
            {
                MessageErrorInfoForm mf = new MessageErrorInfoForm("上次操作未完成，是否继续？", "", "是", "否");
                mf.Location = new System.Drawing.Point(20, 89);
                mf.ShowDialog();
                if (mf.bOK)
                {
                    lbSuccessCwbNum.Text = ihandledSerialNum.ToString();
                }
                else
                {
                    // Declining also clears the stored count, not just the label, so later
                    // increments start from 1.
                    Win32Api.SetHandledSerialNum("P13", 0);
                    lbSuccessCwbNum.Text = "0";
                }
            }
            else
            {
                // Zero or below is shown as stored, with no prompt.
                lbSuccessCwbNum.Text = ihandledSerialNum.ToString();
            }
        }

        /// <summary>
        /// Blocks until Win32Api.mQuitEvent is signalled, then closes the form via safeQuit. Escape
        /// aborts this thread so it cannot act on a form that has already closed.
        /// </summary>
        private void QuitThread()
        {
            Win32Api.mQuitEvent.WaitOne();
            safeQuit();
        }

        /// <summary>
        /// Stops the status thread first so it no longer marshals updates into a closing form.
        /// Close is then run on the UI thread, through Invoke when called from the quit thread.
        /// </summary>
        private void safeQuit()
        {
            thTRDWifi.Abort();
            if (this.InvokeRequired)
            {
                _SafeQuitCall d = new _SafeQuitCall(() =>
                {
                    this.Close();
                }
                );
                this.Invoke(d);
            }
            else
            {
                this.Close();
            }
        }

        /// <summary>
        /// Endless one-second loop that updates the clock, Wi-Fi icon and input-mode icon. It ends
        /// only through Thread.Abort from safeQuit or the Escape key.
        /// </summary>
        private void WifiRSSIThread()
        {
            int iWiFiRSSI;
            while (true)
            {
                Thread.Sleep(1000);

                DateTime dt = new DateTime();
                dt = DateTime.Now;
                // "t" is the short-time pattern of the current culture, for example 14:05, sized
                // for the 40-pixel clock label.
                string sTime = dt.ToString("t");
                safeSetTimeText(sTime);

                #region WIFI图标控制
                switch (Win32Api.strDeviceType)
                {
                    case "SEUIC":
                        try
                        {
                            if (SEUIC.D300CS.D300SysUI.GetWifiStatus())
                            {
                                // Wi-Fi powered but no network gives the disconnected icon. If
                                // Wi-Fi is off, the icon is left as it was.
                                if (SEUIC.D300CS.D300SysUI.CheckNetworkStatus())
                                {
                                    iWiFiRSSI = SEUIC.D300CS.D300SysUI.GetWifiStrength();
                                    // Strength levels 1 and 2 show bad, 3 shows middle, and 4 or
                                    // any other value shows good.
                                    if (iWiFiRSSI == 1)
                                        safeSetWifiPicture(CALMEVIA.Properties.Resources.calmevia_button_wireless_rssi_bad);
                                    else if (iWiFiRSSI == 2)
                                        safeSetWifiPicture(CALMEVIA.Properties.Resources.calmevia_button_wireless_rssi_bad);
                                    else if (iWiFiRSSI == 3)
                                        safeSetWifiPicture(CALMEVIA.Properties.Resources.calmevia_button_wireless_rssi_middle);
                                    else if (iWiFiRSSI == 4)
                                        safeSetWifiPicture(CALMEVIA.Properties.Resources.calmevia_button_wireless_rssi_good);
                                    else
                                        safeSetWifiPicture(CALMEVIA.Properties.Resources.calmevia_button_wireless_rssi_good);
                                }
                                else
                                {
                                    safeSetWifiPicture(CALMEVIA.Properties.Resources.calmevia_button_wireless_disconnected);
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            //Exception Info
                        }
                        // Refreshes bCP before the input-mode switch below reads it in case 3.
                        safeClickButton();
                        #region 检查输入模式变化
                        try
                        {
                            int iCurrentIM = SEUIC.D300CS.D300SysUI.GetCurrentIM();
                            switch (iCurrentIM)
                            {
                                case (1):
                                    safeSetInputModePicture(CALMEVIA.Properties.Resources.calmevia_button_input_123);
                                    break;
                                case (2):
                                    safeSetInputModePicture(CALMEVIA.Properties.Resources.calmevia_button_input_A);
                                    break;
                                case (3):
                                    // Mode 3 shares one input method for letters, so caps lock
                                    // decides between the A and abc icons.
                                    if (bCP)
                                        safeSetInputModePicture(CALMEVIA.Properties.Resources.calmevia_button_input_A);
                                    else
                                        safeSetInputModePicture(CALMEVIA.Properties.Resources.calmevia_button_input_abc);
                                    break;
                                case (4):
                                    safeSetInputModePicture(CALMEVIA.Properties.Resources.calmevia_button_input_handwrite);
                                    break;
                                default:     //123
                                    safeSetInputModePicture(CALMEVIA.Properties.Resources.calmevia_button_input_123);
                                    break;
                            }
                        }
                        catch (Exception ex)
                        {
                            //Exception Info
                            safeSetInputModePicture(CALMEVIA.Properties.Resources.calmevia_button_input_123);
                        }
                        #endregion
                        break;
                    case "UROVO":
                        try
                        {
                            // A reading of 0 means not connected. Otherwise above -55 is good, -55
                            // to -75 inclusive is middle, and lower is bad: -60 gives middle and
                            // -80 gives bad.
                            if (Urovo.Device.GetWlanPowerStatus() == 1)
                            {
                                iWiFiRSSI = Urovo.Device.GetWlanSignalStrength();

                                if (0 == iWiFiRSSI)
                                {
                                    safeSetWifiPicture(CALMEVIA.Properties.Resources.calmevia_button_wireless_disconnected);
                                }
                                else
                                {
                                    if (iWiFiRSSI > -55)
                                    {
                                        safeSetWifiPicture(CALMEVIA.Properties.Resources.calmevia_button_wireless_rssi_good);
                                    }
                                    else if (iWiFiRSSI <= -55 && iWiFiRSSI >= -75)
                                    {
                                        safeSetWifiPicture(CALMEVIA.Properties.Resources.calmevia_button_wireless_rssi_middle);
                                    }
                                    else
                                    {
                                        safeSetWifiPicture(CALMEVIA.Properties.Resources.calmevia_button_wireless_rssi_bad);
                                    }
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            //Exception Info
                        }
                        //检查输入模式变化
                        try
                        {
                            // Same mapping as in Load: 0 gives 123, 1 gives abc, 2 gives A, and
                            // anything else or an exception gives 123.
                            switch (Urovo.Device.GetKeyboardMode())
                            {
                                case 0:     //123
                                    safeSetInputModePicture(CALMEVIA.Properties.Resources.calmevia_button_input_123);
                                    break;
                                case 1:     //ABC
                                    safeSetInputModePicture(CALMEVIA.Properties.Resources.calmevia_button_input_abc);
                                    break;
                                case 2:     //A
                                    safeSetInputModePicture(CALMEVIA.Properties.Resources.calmevia_button_input_A);
                                    break;
                                default:     //123
                                    safeSetInputModePicture(CALMEVIA.Properties.Resources.calmevia_button_input_123);
                                    break;
                            }
                        }
                        catch (Exception ex)
                        {
                            //Exception Info
                            safeSetInputModePicture(CALMEVIA.Properties.Resources.calmevia_button_input_123);
                        }
                        break;
                    default:
                        break;
                }
                #endregion
            }
        }

        /// <summary>
        /// Called from the status thread. Invoke blocks that thread until the UI thread has
        /// assigned the image, so updates arrive in call order.
        /// </summary>
        private void safeSetInputModePicture(Bitmap bmpFile)
        {
            if (this.pBInputMode.InvokeRequired)
            {
                _SafeSetInputModePictureCall d = new _SafeSetInputModePictureCall((bmpfile) =>
                {
                    pBInputMode.Image = bmpfile;
                }
                );
                this.pBInputMode.Invoke(d, new object[] { bmpFile });
            }
            else
            {
                pBInputMode.Image = bmpFile;
            }
        }

        /// <summary>
        /// Same marshalling pattern as safeSetInputModePicture, for the Wi-Fi icon.
        /// </summary>
        private void safeSetWifiPicture(Bitmap bmpFile)
        {
            if (this.pBWiFi.InvokeRequired)
            {
                _SafeSetWifiPictureCall d = new _SafeSetWifiPictureCall((bmpfile) =>
                {
                    pBWiFi.Image = bmpfile;
                }
                );
                this.pBWiFi.Invoke(d, new object[] { bmpFile });
            }
            else
            {
                pBWiFi.Image = bmpFile;
            }
        }

        /// <summary>
        /// Same marshalling pattern, for the clock label.
        /// </summary>
        private void safeSetTimeText(string strText)
        {
            if (this.lbTime.InvokeRequired)
            {
                _SafeSetTimeTextCall d = new _SafeSetTimeTextCall((strtext) =>
                {
                    lbTime.Text = strtext;
                }
                );
                this.lbTime.Invoke(d, new object[] { strText });
            }
            else
            {
                this.lbTime.Text = strText;
            }
        }

        /// <summary>
        /// Fetches the driver list with batch key "0_0_0_P13" and a 10-second timeout, and appends
        /// one combo item per user element that has a userid. It returns false on an empty reply or
        /// a parse error.
        /// </summary>
        private Boolean GetDriverList()
        {
            XmlDocument xmldoc = null;
            XmlNodeList xnList = null;
            XmlDocument xmldocNew = null;
            XmlNodeList xnListNew = null;
            string strParam = strR + "selectdriverlist";
            string strHttpResponse = Win32Api.HttpSubmitRequest("0_0_0_P13", strAuthToken, strParam, 10000, true);
            if (0 == strHttpResponse.Length)
            {
                return false;
            }

            try
            {
                xmldoc = new XmlDocument();
                xmldoc.LoadXml(strHttpResponse);

                int i = 0;
                xnList = xmldoc.GetElementsByTagName("user");
                // Sized for every user element, but only users with a userid fill a slot, in
                // order, so trailing slots can stay null.
                pstrDriverID = new string[xnList.Count];
                foreach (XmlNode xn in xnList)
                {
                    xmldocNew = new XmlDocument();
                    // Each user element is reparsed alone so GetElementsByTagName finds only that
                    // user's userid and username.
                    xmldocNew.LoadXml(xn.OuterXml);
                    xnListNew = xmldocNew.GetElementsByTagName("userid");
                    if (xnListNew.Count != 0)
                    {
                        // If a user has several userid elements, the last one wins.
                        foreach (XmlNode node in xnListNew)
                        {
                            pstrDriverID[i] = node.InnerText;
                        }

                        // A user with a userid but no username is listed as 空, which keeps combo
                        // positions aligned with pstrDriverID.
                        xnListNew = xmldocNew.GetElementsByTagName("username");
                        if (xnListNew.Count == 0)
                        {
                            this.cbDriver.Items.Add("空");
                        }
                        else
                        {
                            foreach (XmlNode node in xnListNew)
                            {
                                this.cbDriver.Items.Add(node.InnerText);
                            }
                        }

                        i++;
                    }
                }

                return true;
            }
            catch (Exception ex)
            {
                // A parse failure returns false, but combo items added before the failure stay in
                // the list.
                return false;
            }
        }

        /// <summary>
        /// Loads the driver list on first use rather than in Load, then opens the dropdown by
        /// sending CB_SHOWDROPDOWN with wParam 1 to the combo's native handle.
        /// </summary>
        private void pbDriverDown_Click(object sender, EventArgs e)
        {
            //在取消下拉的时候再去获取司机列表 有效避免每次页面加载时的等待时间
            if (false == bDriverListReady)
            {
                if (GetDriverList())
                {
                    bDriverListReady = true;
                }
            }

            //弹下combobox
            IntPtr hc = cbDriver.Handle;
            const int CB_SHOWDROPDOWN = 0x14F;

            // Open the drop down     
            Win32Api.SendMessage(hc, CB_SHOWDROPDOWN, 1, 0);
        }

        /// <summary>
        /// Returns the cursor to the waybill box after a driver is chosen, so the next scan is not
        /// typed into the combo.
        /// </summary>
        private void cbDriver_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.tbSerialNumber.Focus();
        }

        /// <summary>
        /// Same lazy load as the arrow button, triggered when the combo gains focus.
        /// </summary>
        private void cbDriver_GotFocus(object sender, EventArgs e)
        {
            if (false == bDriverListReady)
            {
                if (GetDriverList())
                {
                    bDriverListReady = true;
                }
            }
        }

        /// <summary>
        /// Only resets the stored P13 count and its label. Nothing is submitted to the server here.
        /// </summary>
        private void pBTransBranchFinishImportSubmit_Click(object sender, EventArgs e)
        {
            Win32Api.SetHandledSerialNum("P13", 0);
            lbSuccessCwbNum.Text = "0";
        }

        /// <summary>
        /// Enter submits the waybill, Escape leaves the screen, and F11 or F12 toggles the soft
        /// input panel. Other keys are ignored.
        /// </summary>
        private void TransBranchImportSubmit_KeyDown(object sender, KeyEventArgs e)
        {
            XmlDocument xmldoc = null;
            XmlNodeList xnList = null;
            string strWavPath = "";
            string strShouldShock = "";
            string strErrorInfo = "";
            string strPrintInfo = "";
            string strSubmitParam;
            switch (e.KeyCode)
            {
                case System.Windows.Forms.Keys.Enter:
                    strcwbsumbit = this.tbSerialNumber.Text;
                    // An empty box makes Enter do nothing, and the driver choice is not read.
                    if (strcwbsumbit == "")
                        break;
                    // SelectedIndex 0 is the placeholder driver. For example, SelectedIndex 2 uses
                    // pstrDriverID[1] and gives the key "0_0_" + that ID + "_P13".
                    if (0 == this.cbDriver.SelectedIndex)
                    {
                        strDriverIDsubmit = "-1";
                        strBatchNoKey = "0_0_0_P13";
                    }
                    else
                    {
                        strDriverIDsubmit = pstrDriverID[this.cbDriver.SelectedIndex - 1];
                        strBatchNoKey = "0_0_" + strDriverIDsubmit + "_P13";
                    }
                    // The customer ID is always sent as 0. The same string is used for both the
                    // direct request and the async queue.
                    strSubmitParam = strR + "transbranchimport_submit" + strN + strcwbsumbit + strC + "0" + strD + strDriverIDsubmit;

                    #region 同步发送订单业务代码块
                    if (bSync == true)
                    {
                        // Direct submit with a 10-second timeout. An empty string means no reply
                        // was received.
                        strHttpResponse = Win32Api.HttpSubmitRequest(strBatchNoKey, strAuthToken, strSubmitParam, 10000, true);
                        if (0 == strHttpResponse.Length)
                        {
                            // A 5-second time request separates network loss from a failed submit.
                            // Only when this also returns nothing does the form switch to async
                            // and queue the waybill.
                            String strDateTime = Win32Api.HttpSubmitRequestTime(5000, true);
                            if (0 == strDateTime.Length)
                            {
                                MessageErrorInfoForm mf = new MessageErrorInfoForm("网络断开,进入异步模式!", "", "确定", "");
                                mf.Location = new System.Drawing.Point(20, 89);
                                mf.ShowDialog();

                                // Goes through the async button handler so the images, button
                                // visibility and bSync all change together. Later Enter presses
                                // then queue directly.
                                safeClickAsyncButton();

                                // An empty return string means the waybill was queued. Any other
                                // text is shown to the user as the error.
                                String strReturn = Win32Api.SaveAsyncOperateTypeAndSerialNumber("P13", strcwbsumbit, strBatchNoKey, strAuthToken, strSubmitParam);
                                if ("" != strReturn)
                                {
                                    MessageErrorInfoForm mff = new MessageErrorInfoForm(strReturn, "", "确定", "");
                                    mff.Location = new System.Drawing.Point(20, 89);
                                    mff.ShowDialog();
                                }
                                else
                                {
                                    safeSetOrderNumberText("单号：" + strcwbsumbit + "已提交后台异步提交");
                                }
                            }
                            else
                            {
                                MessageErrorInfoForm mf2 = new MessageErrorInfoForm("提交失败,请重试!", "", "确定", "");
                                mf2.Location = new System.Drawing.Point(20, 89);
                                mf2.ShowDialog();
                                // Returning here skips the clear below, so the user can press
                                // Enter again to retry the same waybill.
                                return;
                            }

                            // When the time check succeeds, the else above reports the failure and
                            // keeps the waybill in the input; otherwise it is queued and cleared.
                            this.tbSerialNumber.Text = "";
                            break;
                        }
                        try
                        {
                            xmldoc = new XmlDocument();
                            xmldoc.LoadXml(strHttpResponse);

                            #region 业务代码处理
                            // If a reply holds several statuscode elements, the last one wins.
                            xnList = xmldoc.GetElementsByTagName("statuscode");
                            foreach (XmlNode xn in xnList)
                            {
                                strStatusCode = xn.InnerText;
                            }
                            // Cleared before HandleSubmitSuccess, so a reply without errorinfo
                            // leaves the label empty.
                            this.lbOrderNumber.Text = "";
                            //处理成功则显示成功订单数
                            if (strStatusCode == "000000")
                            {
                                // Increments the stored count, then reads it back for the label.
                                // For example, a stored 4 becomes 5 and the label shows 5.
                                Win32Api.SetHandledSerialNum("P13", Win32Api.GetHandledSerialNum("P13") + 1);
                                this.lbSuccessCwbNum.Text = Win32Api.GetHandledSerialNum("P13").ToString();
                            }
                            // Runs for every parsed reply, whatever its statuscode, so error text,
                            // printing, vibration and popups also apply to rejected waybills.
                            HandleSubmitSuccess(ref strErrorInfo, ref strPrintInfo, ref strShouldShock, ref strWavPath, xmldoc, ref xnList);
                            #endregion
                        }
                        catch (System.Exception ex)
                        {
                            // Exceptions whose Message equals that exact text raise no dialog.
                            // Every other parse or handling error is shown with its stack trace.
                            if (ex.Message != "ThreadAbortException")
                            {
                                //Exception Info
                                MessageErrorInfoForm mf = new MessageErrorInfoForm(ex.Message.ToString(), ex.Message + "\r\n" + ex.StackTrace + "\r\n", "确定", "");
                                mf.Location = new System.Drawing.Point(20, 89);
                                mf.ShowDialog();
                            }
                        }
                        #endregion
                    }
                    else
                    {
                        // Async mode skips the network entirely and queues the waybill with the
                        // same key and parameters a direct submit would use.
                        String strReturn = Win32Api.SaveAsyncOperateTypeAndSerialNumber("P13", strcwbsumbit, strBatchNoKey, strAuthToken, strSubmitParam);
                        if ("" != strReturn)
                        {
                            MessageErrorInfoForm mf = new MessageErrorInfoForm(strReturn, "", "确定", "");
                            mf.Location = new System.Drawing.Point(20, 89);
                            mf.ShowDialog();
                        }
                        else
                        {
                            safeSetOrderNumberText("单号：" + strcwbsumbit + "已提交后台异步提交");
                        }
                    }
                    // Clears the box after a sync success, a queued waybill or a parse error,
                    // ready for the next scan.
                    this.tbSerialNumber.Text = "";
                    break;
                case System.Windows.Forms.Keys.Escape:
                    // Aborts the quit watcher too, so it cannot later call safeQuit on this closed
                    // form, then aborts the status thread before closing.
                    thTRDQuit.Abort();
                    thTRDWifi.Abort();
                    this.Close();
                    break;

                #region 输入法
                // Both keys toggle the soft input panel. The shared Win32Api.bSIP flag records its
                // state, so other screens see the same value.
                case System.Windows.Forms.Keys.F11:
                case System.Windows.Forms.Keys.F12:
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
                #endregion
            }
        }

        /// <summary>
        /// Sends a popup's follow-up URL with a 10-second timeout and processes the reply as Enter
        /// does, but every label update goes through an Invoke helper because this runs off the UI
        /// thread.
        /// </summary>
        private void HttpSubmitRequestThread(string strUrl)
        {
            XmlDocument xmldoc = null;
            XmlNodeList xnList = null;
            string strWavPath = "";
            string strShouldShock = "";
            string strErrorInfo = "";
            string strPrintInfo = "";
            string strStatusCode = "";

            // Runs on a worker thread started from a popup choice. The popup passes the URL in
            // strUrl, so reply and status stay local to this thread.
            string strHttpResponse = Win32Api.HttpSubmitRequestURL(strUrl, strAuthToken, 10000);
            if (0 == strHttpResponse.Length)
            {
                return;
            }

            try
            {
                xmldoc = new XmlDocument();
                xmldoc.LoadXml(strHttpResponse);

                xnList = xmldoc.GetElementsByTagName("statuscode");
                foreach (XmlNode xn in xnList)
                {
                    strStatusCode = xn.InnerText;
                }
                // Cleared through the helper, unlike the Enter path, because the label belongs to
                // the UI thread.
                safeSetOrderNumberText("");
                if (strStatusCode == "000000")
                {
                    Win32Api.SetHandledSerialNum("P13", Win32Api.GetHandledSerialNum("P13") + 1);
                    // Uses the same read-increment-read sequence on the shared counter as the
                    // Enter path, then updates the label via Invoke.
                    safeSetFinishSubmitInfoText(Win32Api.GetHandledSerialNum("P13").ToString());
                }
                HandleSubmitSuccess(ref strErrorInfo, ref strPrintInfo, ref strShouldShock, ref strWavPath, xmldoc, ref xnList);
            }
            catch (System.Exception ex)
            {
                if (ex.Message != "ThreadAbortException")
                {
                    //Exception Info
                    MessageErrorInfoForm mf = new MessageErrorInfoForm(ex.Message.ToString(), ex.Message + "\r\n" + ex.StackTrace + "\r\n", "确定", "");
                    mf.Location = new System.Drawing.Point(20, 89);
                    mf.ShowDialog();
                }
            }
        }

        /// <summary>
        /// Reacts to the reply's optional tags in a fixed order: errorinfo, printinfo, shouldShock,
        /// wavPath, then popupConfig. Each tag loop acts once per occurrence, and the ref strings
        /// end up holding the last value seen.
        /// </summary>
        private void HandleSubmitSuccess(ref string strErrorInfo, ref string strPrintInfo, ref string strShouldShock, ref string strWavPath, XmlDocument xmldoc, ref XmlNodeList xnList)
        {
            string strCancelText = "";
            string strCancelUrl = "";
            string strOKText = "";
            string strOKUrl = "";
            string strText = "";

            // Each errorinfo element repaints the label black and replaces its text, so the last
            // one stays visible.
            xnList = xmldoc.GetElementsByTagName("errorinfo");
            foreach (XmlNode xn in xnList)
            {
                strErrorInfo = xn.InnerText;
                safeSetOrderNumberColor(Color.Black);
                safeSetOrderNumberText(strErrorInfo);
            }

            xnList = xmldoc.GetElementsByTagName("printinfo");
            foreach (XmlNode xn in xnList)
            {
                strPrintInfo = xn.InnerText;
                // Prints only non-empty print text, and only when the registry enabled printing.
                if (strPrintInfo != "" && true == bPrint)
                {
                    Win32Api.PrintInfomation(strPrintInfo, "");
                }
            }

            xnList = xmldoc.GetElementsByTagName("shouldShock");
            foreach (XmlNode xn in xnList)
            {
                strShouldShock = xn.InnerText;
                // Vibration runs on its own background thread, so the caller is not held while the
                // device vibrates.
                if (strShouldShock == "true")
                {
                    Thread t = new Thread(new ThreadStart(Win32Api.VibrateDevice));
                    t.IsBackground = true;
                    t.Start();
                }
            }

            xnList = xmldoc.GetElementsByTagName("wavPath");
            foreach (XmlNode xn in xnList)
            {
                strWavPath = xn.InnerText;
                if (true == bPlaySound)
                {
                    String DestPath = "";

                    // Downloads the wav into \ResidentFlash\CALMEVIA30\ and gets the file name
                    // back through DestPath. SoundPlayer.Play plays asynchronously, and playback
                    // errors are ignored.
                    if (Win32Api.DownloadWavFile(strWavPath, "\\ResidentFlash\\CALMEVIA30\\", strAuthToken, ref DestPath, false))
                    {
                        try
                        {
                            System.Media.SoundPlayer player = new System.Media.SoundPlayer("\\ResidentFlash\\CALMEVIA30\\" + DestPath);
                            player.Play();
                        }
                        catch (Exception ex)
                        {
                            //Exception Info
                        }
                    }
                }
            }

            // popupConfig only gates the popup. The text and URL tags are then searched across the
            // whole reply, and the last match of each wins.
            xnList = xmldoc.GetElementsByTagName("popupConfig");
            if (0 != xnList.Count)
            {
                xnList = xmldoc.GetElementsByTagName("cancelText");
                foreach (XmlNode xn in xnList)
                {
                    strCancelText = xn.InnerText;
                }
                xnList = xmldoc.GetElementsByTagName("cancelUrl");
                foreach (XmlNode xn in xnList)
                {
                    strCancelUrl = xn.InnerText;
                }
                xnList = xmldoc.GetElementsByTagName("okText");
                foreach (XmlNode xn in xnList)
                {
                    strOKText = xn.InnerText;
                }
                xnList = xmldoc.GetElementsByTagName("okUrl");
                foreach (XmlNode xn in xnList)
                {
                    strOKUrl = xn.InnerText;
                }
                xnList = xmldoc.GetElementsByTagName("text");
                foreach (XmlNode xn in xnList)
                {
                    strText = xn.InnerText;
                }

                MessageErrorInfoForm mf = new MessageErrorInfoForm(strText, "", strOKText, strCancelText);
                mf.Location = new System.Drawing.Point(20, 89);
                mf.ShowDialog();
                // OK sends okUrl and Cancel sends cancelUrl on a background thread, and an empty
                // URL sends nothing. Because that thread calls back into this method, a follow-up
                // reply with its own popupConfig opens another popup.
                if (mf.bOK)
                {
                    if ("" != strOKUrl)
                    {
                        Thread thTRD = null;
                        thTRD = new Thread(new ThreadStart(() => HttpSubmitRequestThread(strOKUrl)));
                        thTRD.IsBackground = true;
                        thTRD.Start();
                    }
                }
                else
                {
                    if ("" != strCancelUrl)
                    {
                        Thread thTRD = null;
                        thTRD = new Thread(new ThreadStart(() => HttpSubmitRequestThread(strCancelUrl)));
                        thTRD.IsBackground = true;
                        thTRD.Start();
                    }
                }
            }
        }

        /// <summary>
        /// Opens the printer setup dialog, then sets the Bluetooth icon. It is on if the dialog
        /// reports a connection, otherwise the printer open is retried once.
        /// </summary>
        private void pBBT_Click(object sender, EventArgs e)
        {
            BTPrinterCfgForm btcf = new BTPrinterCfgForm();
            btcf.ShowDialog();
            try
            {
                if (true == btcf.bConnected)
                {
                    pBBT.Image = CALMEVIA.Properties.Resources.calmevia_button_bt;
                }
                else
                {
                    // Same printer open as in Load. Its result alone decides the icon, and
                    // exceptions leave the icon unchanged.
                    if (true != JQSDK_ZH.JQSDK_JPL.jq_printer_open(8, 115200))
                    {
                        pBBT.Image = CALMEVIA.Properties.Resources.calmevia_button_bt_closed;
                    }
                    else
                    {
                        pBBT.Image = CALMEVIA.Properties.Resources.calmevia_button_bt;
                    }
                }
            }
            catch (Exception ex)
            {
                //Exception Info
            }
        }

        /// <summary>
        /// Shows the soft input panel, records that in bSIP, and broadcasts a posted window message
        /// with the values shown. The handler does not wait for a response.
        /// </summary>
        private void pBWiFi_Click(object sender, EventArgs e)
        {
            Win32Api.SipShowIM(Win32Api.SIPF_ON);
            Win32Api.bSIP = true;
            IntPtr WM_SHOW_HIDE_WIRELESS_SETTING = (IntPtr)515;
            Win32Api.PostMessage((IntPtr)Win32Api.HWND_BROADCAST, 0x8064u, 1, WM_SHOW_HIDE_WIRELESS_SETTING);
        }

        /// <summary>
        /// Used from both the UI thread and popup worker threads. Invoke is used only when the
        /// caller is off the UI thread.
        /// </summary>
        private void safeSetOrderNumberText(string strText)
        {
            if (this.lbOrderNumber.InvokeRequired)
            {
                _SafeSetOrderNumberTextCall d = new _SafeSetOrderNumberTextCall((strtext) =>
                {
                    lbOrderNumber.Text = strtext;
                }
                );
                this.lbOrderNumber.Invoke(d, new object[] { strText });
            }
            else
            {
                this.lbOrderNumber.Text = strText;
            }
        }

        /// <summary>
        /// Same pattern as safeSetOrderNumberText, for the label's text colour.
        /// </summary>
        private void safeSetOrderNumberColor(Color CLR)
        {
            if (this.lbOrderNumber.InvokeRequired)
            {
                _SafeSetOrderNumberColorCall d = new _SafeSetOrderNumberColorCall((clr) =>
                {
                    lbOrderNumber.ForeColor = clr;
                }
                );
                this.lbOrderNumber.Invoke(d, new object[] { CLR });
            }
            else
            {
                this.lbOrderNumber.ForeColor = CLR;
            }
        }

        /// <summary>
        /// Delegate types for the Invoke calls above. Each matches the parameter list of the lambda
        /// it wraps.
        /// </summary>
        private delegate void _SafeSetInputModePictureCall(Bitmap bmpFile);
        private delegate void _SafeSetWifiPictureCall(Bitmap bmpFile);
        private delegate void _SafeSetTimeTextCall(string strText);
        private delegate void _SafeSetOrderNumberTextCall(string strText);
        private delegate void _SafeSetOrderNumberColorCall(Color CLR);
        private delegate void _SafeQuitCall();

        /// <summary>
        /// Lets the status thread run pBCaps_Click on the UI thread so bCP is refreshed there.
        /// </summary>
        private void safeClickButton()
        {
            if (this.InvokeRequired)
            {
                _SafeClickButtonCall d = new _SafeClickButtonCall(() =>
                {
                    pBCaps_Click(null, null);
                }
                );
                this.Invoke(d);
            }
            else
            {
                pBCaps_Click(null, null);
            }
        }

        /// <summary>
        /// Copies the caps-lock state into bCP. The null arguments passed by safeClickButton are
        /// never read.
        /// </summary>
        private void pBCaps_Click(object sender, EventArgs e)
        {
            if (true == Win32Api.CapsLock) { bCP = true; }
            else { bCP = false; }
        }

        private delegate void _SafeClickButtonCall();

        /// <summary>
        /// SEUIC only. It switches between the number input method and IM index 2, tracked by bIM,
        /// and failures are ignored.
        /// </summary>
        private void pBInputMode_Click(object sender, EventArgs e)
        {
            switch (Win32Api.strDeviceType)
            {
                case "SEUIC":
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
                    catch (Exception ex)
                    {
                        //Exception Info
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Worker-thread setter for the success count label, used after a follow-up request
        /// succeeds.
        /// </summary>
        private void safeSetFinishSubmitInfoText(string strText)
        {
            if (this.lbSuccessCwbNum.InvokeRequired)
            {
                _SafeSetFinishSubmitInfoTextCall d = new _SafeSetFinishSubmitInfoTextCall((strtext) =>
                {
                    lbSuccessCwbNum.Text = strtext;
                }
                );
                this.lbSuccessCwbNum.Invoke(d, new object[] { strText });
            }
            else
            {
                this.lbSuccessCwbNum.Text = strText;
            }
        }

        private delegate void _SafeSetFinishSubmitInfoTextCall(string strText);

        /// <summary>
        /// Does nothing if already in sync mode. Otherwise it swaps the button images, shows the
        /// offline-load button in place of the async-data button, and clears the message label.
        /// </summary>
        private void pBSync_Click(object sender, EventArgs e)
        {
            if (!bSync)
            {
                pBAsync.Image = CALMEVIA.Properties.Resources.calmevia_button_async_disable;
                pBSync.Image = CALMEVIA.Properties.Resources.calmevia_button_sync_enable;
                pBCheckAsyncUD.Visible = false;
                pBLoadOfflineData.Visible = true;
                lbOrderNumber.Text = "";
                bSync = true;
            }
        }

        /// <summary>
        /// Mirror of pBSync_Click. It is also called through safeClickAsyncButton when a sync
        /// submit finds the network down.
        /// </summary>
        private void pBAsync_Click(object sender, EventArgs e)
        {
            if (bSync)
            {
                pBAsync.Image = CALMEVIA.Properties.Resources.calmevia_button_async_enable;
                pBSync.Image = CALMEVIA.Properties.Resources.calmevia_button_sync_disable;
                pBCheckAsyncUD.Visible = true;
                pBLoadOfflineData.Visible = false;
                lbOrderNumber.Text = "";
                bSync = false;
            }
        }

        /// <summary>
        /// Builds the same batch key and submit string that Enter would, using the current driver
        /// and the last entered waybill, and hands them to LoadOffLineDataForm. The local reused
        /// here holds that parameter string, not a reply.
        /// </summary>
        private void pBLoadOfflineData_Click(object sender, EventArgs e)
        {
            string strHttpResponse = "";
            if (0 == this.cbDriver.SelectedIndex)
            {
                strDriverIDsubmit = "-1";
                strBatchNoKey = "0_0_0_P13";
            }
            else
            {
                // Same index mapping as the Enter path: combo position k uses pstrDriverID[k - 1].
                strDriverIDsubmit = pstrDriverID[this.cbDriver.SelectedIndex - 1];
                strBatchNoKey = "0_0_" + strDriverIDsubmit + "_P13";
            }
            strHttpResponse = strR + "transbranchimport_submit" + strN + strcwbsumbit + strC + "0" + strD + strDriverIDsubmit;

            LoadOffLineDataForm lodf = new LoadOffLineDataForm("P13", strUserName, strAuthToken, strRealName, strBranchName, "中转出库-脱机版", strBatchNoKey, strHttpResponse);
            lodf.ShowDialog();
        }

        /// <summary>
        /// Opens the viewer for async uploads queued under P13.
        /// </summary>
        private void pBCheckAsyncUD_Click(object sender, EventArgs e)
        {
            CheckUploadDataForm cudf = new CheckUploadDataForm("P13", "中转入库-查看异步数据");
            cudf.ShowDialog();
        }

        /// <summary>
        /// Switches to async mode on the UI thread even when called from elsewhere. The Enter path
        /// calls it on the UI thread, so the direct branch runs there.
        /// </summary>
        private void safeClickAsyncButton()
        {
            if (this.InvokeRequired)
            {
                _SafeClickAsyncButtonCall d = new _SafeClickAsyncButtonCall(() =>
                {
                    pBAsync_Click(null, null);
                }
                );
                this.Invoke(d);
            }
            else
            {
                pBAsync_Click(null, null);
            }
        }

        /// <summary>
        /// Delegate type for the parameterless Invoke in safeClickAsyncButton.
        /// </summary>
        private delegate void _SafeClickAsyncButtonCall();
    }
}
