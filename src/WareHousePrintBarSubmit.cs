/*
 * Runs a full-screen barcode-submit screen on a handheld terminal. The operator scans or types a
 * number into the text box and presses Enter. The form posts it through Win32Api.HttpSubmitRequest
 * and parses the XML reply. It then either counts a success, plays a voice prompt and prints a
 * label, or shows the server's error. Load sets the Wi-Fi, Bluetooth and input-mode icons for a
 * UROVO or SEUIC device, reads sound and fee flags from the registry, and then starts two
 * background threads. One thread refreshes the clock and icons every second through Invoke
 * helpers; the other waits on Win32Api.mQuitEvent and then closes the form.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using System.Xml;

using Microsoft.Win32;
using System.Resources;
using System.Diagnostics;
using JQSDK_ZH;
using System.Media;

namespace CALMEVIA
{
    public partial class WareHousePrintBarSubmit : Form
    {
        /// <summary>
        /// Designer container; Dispose releases it only when it is non-null and disposing is true.
        /// </summary>
        private IContainer components;

        private MainMenu mainMenu1;
        private Label lbStatisticsInfo;
        private PictureBox pBWareHousePrintBar;
        private Label lbOrderNumber;
        private TextBox tbSerialNumber;
        private Label lbTime;
        private PictureBox pBBT;
        private PictureBox pBWiFi;
        private Label lbNameAndBranch;
        private PictureBox pBInputMode; // 输入法切换
        private PictureBox pBCaps;
        /// <summary>
        /// Token received from the constructor; it is sent with every submit request and every
        /// voice-file download.
        /// </summary>
        private String strAuthToken;
        /// <summary>
        /// Stays false unless the registry value SelectPlaySound is exactly 1; every SoundPlayer
        /// call in this form is gated on it.
        /// </summary>
        private Boolean bPlaySound; //播放语音
        /// <summary>
        /// Set in Load only when the registry value SelectPrint is exactly 1.
        /// </summary>
        private Boolean bPrint;//是否打印
        /// <summary>
        /// When true, PrintInfomation receives the receivable fee from the reply; otherwise it
        /// receives an empty string.
        /// </summary>
        private Boolean bPrintFee; // 打印金额
        /// <summary>
        /// Starts at 0 for each form instance and is raised only in HandleSubmitSuccess;
        /// lbStatisticsInfo shows it after each success.
        /// </summary>
        private int iSuccess; //成功扫描的订单数

        /// <summary>
        /// Started at the end of Load; aborted by safeQuit and by the Escape key.
        /// </summary>
        private Thread thTRDWifi = null;// 打印进度线程 和 wifi信号线程
        /// <summary>
        /// Blocks on Win32Api.mQuitEvent; Escape aborts it so it no longer waits once the form
        /// closes itself.
        /// </summary>
        private Thread thTRDQuit = null;// 杀线程

        /// <summary>
        /// Used only on SEUIC: false means the next pBInputMode tap selects IM index 2, and true
        /// means it selects the numeric IM.
        /// </summary>
        private Boolean bIM = false;//切换输入法
        /// <summary>
        /// Copy of Win32Api.CapsLock, refreshed once per second on SEUIC by safeClickButton; it
        /// decides between the uppercase and lowercase icon when the current IM is 3.
        /// </summary>
        private Boolean bCP = false;//切换大小写

        #region
        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Only designer components are released here; base.Dispose always runs, so the form
            // and its child controls are freed either way.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion

        #region 窗体设计器生成的代码

        /// <summary>
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.lbStatisticsInfo = new System.Windows.Forms.Label();
            this.lbOrderNumber = new System.Windows.Forms.Label();
            this.tbSerialNumber = new System.Windows.Forms.TextBox();
            this.lbTime = new System.Windows.Forms.Label();
            this.lbNameAndBranch = new System.Windows.Forms.Label();
            this.pBBT = new System.Windows.Forms.PictureBox();
            this.pBWiFi = new System.Windows.Forms.PictureBox();
            this.pBWareHousePrintBar = new System.Windows.Forms.PictureBox();
            this.pBInputMode = new System.Windows.Forms.PictureBox();
            this.pBCaps = new System.Windows.Forms.PictureBox();
            this.SuspendLayout();
            // 
            // lbStatisticsInfo
            // 
            this.lbStatisticsInfo.BackColor = System.Drawing.Color.FromArgb(182, 217, 255);
            this.lbStatisticsInfo.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Bold);
            this.lbStatisticsInfo.Location = new System.Drawing.Point(0, 285);
            this.lbStatisticsInfo.Name = "lbStatisticsInfo";
            this.lbStatisticsInfo.Size = new System.Drawing.Size(240, 18);
            this.lbStatisticsInfo.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lbOrderNumber
            // 
            this.lbOrderNumber.BackColor = System.Drawing.Color.Transparent;
            this.lbOrderNumber.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Bold);
            this.lbOrderNumber.Location = new System.Drawing.Point(14, 118);
            this.lbOrderNumber.Name = "lbOrderNumber";
            this.lbOrderNumber.Size = new System.Drawing.Size(212, 20);
            // 
            // tbSerialNumber
            // 
            this.tbSerialNumber.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.tbSerialNumber.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Bold);
            this.tbSerialNumber.Location = new System.Drawing.Point(75, 46);
            this.tbSerialNumber.Name = "tbSerialNumber";
            this.tbSerialNumber.Size = new System.Drawing.Size(149, 29);
            this.tbSerialNumber.TabIndex = 45;
            // 
            // lbTime
            // 
            this.lbTime.BackColor = System.Drawing.Color.FromArgb(0, 154, 255);
            this.lbTime.ForeColor = System.Drawing.Color.White;
            this.lbTime.Location = new System.Drawing.Point(200, 5);
            this.lbTime.Name = "lbTime";
            this.lbTime.Size = new System.Drawing.Size(40, 14);
            this.lbTime.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lbNameAndBranch
            // 
            this.lbNameAndBranch.BackColor = System.Drawing.Color.FromArgb(0, 126, 210);
            this.lbNameAndBranch.Font = new System.Drawing.Font("NSimSun", 11F, System.Drawing.FontStyle.Regular);
            this.lbNameAndBranch.ForeColor = System.Drawing.Color.White;
            this.lbNameAndBranch.Location = new System.Drawing.Point(0, 300);
            this.lbNameAndBranch.Name = "lbNameAndBranch";
            this.lbNameAndBranch.Size = new System.Drawing.Size(240, 20);
            this.lbNameAndBranch.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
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
            // pBWareHousePrintBar
            // 
            this.pBWareHousePrintBar.Location = new System.Drawing.Point(0, 0);
            this.pBWareHousePrintBar.Name = "pBWareHousePrintBar";
            this.pBWareHousePrintBar.Size = new System.Drawing.Size(240, 320);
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
            // WareHousePrintBarSubmit
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(240, 320);
            this.Controls.Add(this.pBCaps);
            this.Controls.Add(this.pBInputMode);
            this.Controls.Add(this.lbNameAndBranch);
            this.Controls.Add(this.lbTime);
            this.Controls.Add(this.pBBT);
            this.Controls.Add(this.pBWiFi);
            this.Controls.Add(this.lbOrderNumber);
            this.Controls.Add(this.tbSerialNumber);
            this.Controls.Add(this.pBWareHousePrintBar);
            this.Controls.Add(this.lbStatisticsInfo);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "WareHousePrintBarSubmit";
            this.Text = "标签打印";
            this.Load += new System.EventHandler(this.WareHousePrintBarSubmit_Load);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.WareHousePrintBarSubmit_KeyDown);
            this.ResumeLayout(false);

        }
        #endregion
        
        /// <summary>
        /// strAToken is kept for later requests, and the footer joins Win32Api.strCompanyInfo,
        /// strBName and strRName with single spaces. For example, "C", "B" and "R" give "C B R".
        /// </summary>
        public WareHousePrintBarSubmit(string strUName, string strAToken, string strRName, string strBName)
        {
            InitializeComponent();
            strAuthToken = strAToken;
            lbNameAndBranch.Text = Win32Api.strCompanyInfo + " " + strBName + " " + strRName;
            // KeyPreview is set in the designer, so Enter typed into this box reaches the form's
            // KeyDown handler.
            tbSerialNumber.Focus();
        }

        /// <summary>
        /// Order matters: status icons first, then the UROVO input mode, then the registry flags,
        /// and the polling threads last so they start from an initialized form.
        /// </summary>
        private void WareHousePrintBarSubmit_Load(object sender, EventArgs e)
        {
            pBWareHousePrintBar.Image = Properties.Resources.calmevia_bg_print_bar;
            // Only "UROVO" and "SEUIC" are matched; any other device type leaves the Wi-Fi and
            // Bluetooth icons without an image.
            switch (Win32Api.strDeviceType)
            {
                case "UROVO":
                    try
                    {
                        // A power status of 1 counts as Wi-Fi on; any other value shows the closed
                        // icon.
                        if (Urovo.Device.GetWlanPowerStatus() == 1)
                        {
                            pBWiFi.Image = Properties.Resources.calmevia_button_wireless;
                        }
                        else
                        {
                            pBWiFi.Image = Properties.Resources.calmevia_button_wireless_closed;
                        }
                        if (Urovo.Device.GetBthPowerStatus() == 1)
                        {
                            // The printer is opened only when Bluetooth is already powered, using
                            // the same arguments as the SEUIC branch and pBBT_Click.
                            if (JQSDK_JPL.jq_printer_open(8, 115200))//打开串口,这里要和设置里面打开保持一致
                            {
                                pBBT.Image = Properties.Resources.calmevia_button_bt;
                            }
                            else
                            {
                                pBBT.Image = Properties.Resources.calmevia_button_bt_closed;
                            }
                        }
                        else
                        {
                            // If Bluetooth was off, the module is switched on but the printer is
                            // not opened in this pass. The icon stays closed, and the operator can
                            // tap pBBT to connect.
                            if (Urovo.Device.EnableBthModule())
                            {
                                pBBT.Image = Properties.Resources.calmevia_button_bt_closed;
                            }
                            else
                            {
                                pBBT.Image = Properties.Resources.calmevia_button_bt_closed;
                                // This modal dialog holds up the rest of Load, including the
                                // registry reads and thread start, until the operator confirms it.
                                MessageErrorInfoForm warnInfo = new MessageErrorInfoForm("打开蓝牙模块失败", "", "确定", "");
                                warnInfo.Location = new Point(20, 89);
                                warnInfo.ShowDialog();
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // An exception from any vendor call marks both radios closed instead of
                        // letting Load fail.
                        pBWiFi.Image = Properties.Resources.calmevia_button_wireless_closed;
                        pBBT.Image = Properties.Resources.calmevia_button_bt_closed;
                    }
                    break;
                case "SEUIC":
                    try
                    {
                        // SEUIC reports Wi-Fi as a bool, while Bluetooth status is compared with 1
                        // as on UROVO.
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
                            if (JQSDK_JPL.jq_printer_open(8, 115200))//打开串口,这里要和设置里面打开保持一致
                            {
                                pBBT.Image = Properties.Resources.calmevia_button_bt;
                            }
                            else
                            {
                                pBBT.Image = Properties.Resources.calmevia_button_bt_closed;
                            }
                        }
                        else
                        {
                            if (SEUIC.D300CS.D300SysUI.BTEnable())
                            {
                                pBBT.Image = Properties.Resources.calmevia_button_bt_closed;
                            }
                            else
                            {
                                pBBT.Image = Properties.Resources.calmevia_button_bt_closed;
                                MessageErrorInfoForm warnInfo = new MessageErrorInfoForm("打开蓝牙模块失败", "", "确定", "");
                                warnInfo.Location = new Point(20, 89);
                                warnInfo.ShowDialog();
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
            // Only UROVO gets an input-mode icon at load; on SEUIC the icon first appears after
            // the polling thread's first tick, about one second later.
            if (Win32Api.strDeviceType == "UROVO")
            {
                // 输入法
                try
                {
                    // Unknown modes and exceptions both fall back to the numeric icon.
                    switch (Urovo.Device.GetKeyboardMode())
                    {
                        case 0: // 数字
                            pBInputMode.Image = Properties.Resources.calmevia_button_input_123;
                            break;
                        case 1: //字母
                            pBInputMode.Image = Properties.Resources.calmevia_button_input_abc;
                            break;
                        case 2: //大写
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
            }
            // Assumes the CALMEVIA30 key and all three DWORD values exist; a missing key gives a null
            // reference and a missing value a null-cast failure, both thrown from Load.
            RegistryKey calmeVia30Regkey = Registry.LocalMachine.OpenSubKey("Software\\CALMEVIA30", true);
            // Each flag starts false and becomes true only for the value 1 exactly; 0 or any other
            // integer leaves it false.
            if ((int)calmeVia30Regkey.GetValue("SelectPlaySound") == 1)
            {
                bPlaySound = true;
            }
            if ((int)calmeVia30Regkey.GetValue("SelectPrint") == 1)
            {
                bPrint = true;
            }
            if ((int)calmeVia30Regkey.GetValue("SelectPrintFee") == 1)
            {
                bPrintFee = true;
            }
            // Background threads do not keep the process alive after the UI exits.
            thTRDWifi = new Thread(new ThreadStart(WifiRSSIThread));
            thTRDWifi.IsBackground = true;
            thTRDWifi.Start();

            // Started last; nothing else in this form sets mQuitEvent, so this thread waits for
            // another part of the program to signal it.
            thTRDQuit = new Thread(new ThreadStart(QuitThread));
            thTRDQuit.IsBackground = true;
            thTRDQuit.Start();//等待结束程序信号
        }

        //结束线程
        private void QuitThread()
        {
            // Blocks this thread until mQuitEvent is set; safeQuit then runs on this thread, not
            // the UI thread.
            Win32Api.mQuitEvent.WaitOne();//无信号状态[红灯]
            safeQuit();
        }
        private void safeQuit()
        {
            // The polling thread is stopped before closing, so it does not Invoke into a form that
            // is being closed.
            thTRDWifi.Abort();
            // True when called from QuitThread, so Close is marshalled to the UI thread; a direct
            // call from the UI thread closes the form immediately.
            if (this.InvokeRequired)
            {
                _SafeQuitCall a = new _SafeQuitCall(delegate()
                {
                    this.Close();
                });
                this.Invoke(a);
            }
            else
            {
                this.Close();
            }
        }
        /// <summary>
        /// Parameterless delegate used only to marshal Close through Invoke.
        /// </summary>
        private delegate void _SafeQuitCall();

        /// <summary>
        /// Sleeps before each update, so the first clock and icon refresh happens about a second
        /// after Load and then repeats every second until the thread is aborted.
        /// </summary>
        private void WifiRSSIThread()
        {
            while (true)
            {
                System.Threading.Thread.Sleep(1000);
                DateTime dt = new DateTime();
                dt = System.DateTime.Now;
                // The "t" short-time pattern of the current culture is used; for example, 14:05
                // becomes "14:05" or "2:05 PM" depending on the culture.
                string strTime = dt.ToString("t");
                safeSetTimeText(strTime);


                // Only the two known device types are polled; for any other type, only the clock
                // changes.
                switch (Win32Api.strDeviceType)
                {
                    case "SEUIC":
                        try
                        {
                            // When Wi-Fi is off, this branch leaves the icon as it was.
                            if (SEUIC.D300CS.D300SysUI.GetWifiStatus())
                            {
                                if (SEUIC.D300CS.D300SysUI.CheckNetworkStatus())
                                {
                                    // Mapping: levels 1 and 2 show bad, 3 shows middle, 4 shows
                                    // good, and any other value, including 0, falls to the else
                                    // and shows good.
                                    int level = SEUIC.D300CS.D300SysUI.GetWifiStrength();//0..4
                                    if (level == 1)
                                    {
                                        safeSetWifiPicture(Properties.Resources.calmevia_button_wireless_rssi_bad);
                                    }
                                    else if (level == 2)
                                    {
                                        safeSetWifiPicture(Properties.Resources.calmevia_button_wireless_rssi_bad);
                                    }
                                    else if (level == 3)
                                    {
                                        safeSetWifiPicture(Properties.Resources.calmevia_button_wireless_rssi_middle);
                                    }
                                    else if (level == 4)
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
                                    // Wi-Fi is powered but the network check failed.
                                    safeSetWifiPicture(Properties.Resources.calmevia_button_wireless_disconnected);
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                        }
                        //按键代码处理
                        safeClickButton();
                        //SEUIC无头终端：输入法得启动后使用，使用后切换，否则1s检查一次输入法就断网一次
                        try
                        {
                            // safeClickButton has just refreshed bCP on the UI thread, so case 3
                            // uses the current caps state. IM 1 is numeric, 2 is uppercase, 3 is
                            // letters with the case taken from bCP, 4 is handwriting, and anything
                            // else or an exception shows numeric.
                            int circIM = SEUIC.D300CS.D300SysUI.GetCurrentIM();
                            switch (circIM)
                            {
                                case 1:
                                    safeSetInputModePicture(Properties.Resources.calmevia_button_input_123);
                                    break;
                                case 2:
                                    safeSetInputModePicture(Properties.Resources.calmevia_button_input_A);
                                    break;
                                case 3:
                                    if (bCP)//cp
                                    {
                                        safeSetInputModePicture(Properties.Resources.calmevia_button_input_A);
                                    }
                                    else //小写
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
                        catch (Exception ex)
                        {
                            safeSetInputModePicture(Properties.Resources.calmevia_button_input_123);
                        }
                        break;
                    case "UROVO":
                        try
                        {
                            // As on SEUIC, the icon is left unchanged while Wi-Fi is powered off.
                            if (Urovo.Device.GetWlanPowerStatus() == 1)
                            {
                                int num = Urovo.Device.GetWlanSignalStrength();
                                // The strength is read as a negative signal figure, with 0 meaning
                                // no link. For example, -50 shows good, -55 and -75 show middle
                                // (both ends inclusive), and -80 shows bad.
                                if (num == 0)
                                {
                                    safeSetWifiPicture(Properties.Resources.calmevia_button_wireless_disconnected);
                                }
                                else if (num > -55)
                                {
                                    safeSetWifiPicture(Properties.Resources.calmevia_button_wireless_rssi_good);
                                }
                                else if (num <= -55 && num >= -75)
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
                        // 输入法
                        try
                        {
                            // Same mapping as in Load, repeated every tick so the icon follows
                            // keyboard-mode changes made on the hardware keys.
                            switch (Urovo.Device.GetKeyboardMode())
                            {
                                case 0: // 数字
                                    safeSetInputModePicture(Properties.Resources.calmevia_button_input_123);
                                    break;
                                case 1: //字母
                                    safeSetInputModePicture(Properties.Resources.calmevia_button_input_abc);
                                    break;
                                case 2: //大写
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

        //wifi输入法切换
        private void safeSetInputModePicture(Bitmap bmpFile)
        {
            // Invoke is synchronous, so the polling thread waits until the UI thread has set the
            // image; updates therefore apply in the order they were made.
            if (this.pBInputMode.InvokeRequired)
            {
                _SafeSetInputModePictureCall a = new _SafeSetInputModePictureCall(delegate(Bitmap bmpfile)
                {
                    pBInputMode.Image = bmpfile;
                });
                this.pBInputMode.Invoke(a, new object[] { bmpFile });
            }
            else
            {
                this.pBInputMode.Image = bmpFile;
            }
        }
        /// <summary>
        /// Delegate used by safeSetInputModePicture to carry the bitmap across threads.
        /// </summary>
        private delegate void _SafeSetInputModePictureCall(Bitmap bmpFile);

        //wifi信号
        private void safeSetWifiPicture(Bitmap bmpFile)
        {
            // Same marshalling pattern as safeSetInputModePicture, applied to the Wi-Fi icon.
            if (this.pBWiFi.InvokeRequired)
            {
                _SafeSetWifiPictureCall a = new _SafeSetWifiPictureCall(delegate(Bitmap bmpfile)
                {
                    pBWiFi.Image = bmpfile;
                });
                this.pBWiFi.Invoke(a, new object[] { bmpFile });
            }
            else
            {
                this.pBWiFi.Image = bmpFile;
            }
        }
        /// <summary>
        /// Delegate used by safeSetWifiPicture to carry the bitmap across threads.
        /// </summary>
        private delegate void _SafeSetWifiPictureCall(Bitmap bmpFile);

        //时间
        private void safeSetTimeText(string strText)
        {
            // Called once per second from the polling thread, so in practice it always takes the
            // Invoke path.
            if (this.lbTime.InvokeRequired)
            {
                _SafeSetTimeTextCall a = new _SafeSetTimeTextCall(delegate(string strtext)
                {
                    lbTime.Text = strtext;
                });
                this.lbTime.Invoke(a, new object[] { strText });
            }
            else
            {
                this.lbTime.Text = strText;
            }

        }
        /// <summary>
        /// Delegate used by safeSetTimeText to carry the time string across threads.
        /// </summary>
        private delegate void _SafeSetTimeTextCall(string strText);


        //键盘事件处理
        private void WareHousePrintBarSubmit_KeyDown(object sender, KeyEventArgs e)
        {
            // The Enter, Escape and F11/F12 keys are handled; every other key passes through to
            // the text box unchanged.
            switch (e.KeyCode)
            {
                case Keys.Enter:
                    string strCwbSubmit = tbSerialNumber.Text;
                    // An empty box sends no request and leaves the form untouched.
                    if (strCwbSubmit == "") return;
                    // Fixed key passed to HttpSubmitRequest; it is also the Win32Api.hst key under
                    // which the latest non-empty responsebatchno is stored.
                    string strCwbSubKey = "0_0_0_0";
                    // The scanned text is appended as typed. For example, "ABC123" gives
                    // "&requestparam=warehouse_printbar_submit&cwb=ABC123".
                    string strRequestParam = "&requestparam=" + "warehouse_printbar_submit" + "&cwb=" + strCwbSubmit;
                    string strResult = Win32Api.HttpSubmitRequest(strCwbSubKey, strAuthToken, strRequestParam, 10000, true);
                    // An empty reply exits the switch before the box is cleared, so the same
                    // number stays in place and pressing Enter again resubmits it.
                    if (strResult.Length == 0)
                    {
                        break;
                    }
                    try
                    {
                        XmlDocument xmldoc = new XmlDocument();
                        xmldoc.LoadXml(strResult);
                        // If several statuscode elements exist, the last one wins; if there are
                        // none, the code stays "" and the error branch runs.
                        XmlNodeList xnList = xmldoc.GetElementsByTagName("statuscode");
                        string strStatusCode = "";
                        foreach (XmlNode xn in xnList)
                        {
                            strStatusCode = xn.InnerText;
                        }
                        xnList = xmldoc.GetElementsByTagName("responsebatchno");
                        foreach (XmlNode xn in xnList)
                        {
                            string strResponseBatchNo = xn.InnerText;
                            if (strResponseBatchNo != "")
                            {
                                // Any existing entry is removed before Add, so the key always
                                // holds the newest batch number from this reply.
                                if (Win32Api.hst.Contains(strCwbSubKey))
                                {
                                    Win32Api.hst.Remove(strCwbSubKey);
                                }
                                Win32Api.hst.Add(strCwbSubKey, strResponseBatchNo);
                            }
                        }

                        // Cleared before branching; the success path refills it only when a cwb
                        // element is present, while the error path always refills it.
                        lbOrderNumber.Text = "";
                        // Only the exact string "000000" counts as success; any other code,
                        // including an empty one, goes to HandleSubmitError.
                        if (strStatusCode == "000000")
                        { // 操作成功
                            string strCWB = "";
                            string strCWBBranchName = "";
                            string strCWBBranchNameWav = "";
                            string strCWBDeliverName = "";
                            string strCWBDeliverNameWav = "";
                            string strCWBReceivableFee = "";
                            // The empty locals are filled from the XML by reference; xnList is
                            // reused and replaced by each tag lookup inside.
                            HandleSubmitSuccess(ref strCWB, ref strCWBBranchName, ref strCWBBranchNameWav, ref strCWBDeliverName, ref strCWBDeliverNameWav, ref strCWBReceivableFee, xmldoc, ref xnList);
                        }
                        else
                        {
                            // 操作失败
                            string strErrorInfo = ""; //返回结果内容
                            // The scanned text is passed so the label shows what the operator
                            // submitted, even if the server's reply lacks a number.
                            HandleSubmitError(strCwbSubmit, ref strErrorInfo, xmldoc, ref xnList);
                        }
                    }
                    catch (Exception ex)
                    {
                        // Exceptions whose message differs from that literal, such as an XML parse
                        // error, are shown with the message and stack trace as dialog detail.
                        if (ex.Message != "ThreadAbortException")
                        {
                            MessageErrorInfoForm warnInfo = new MessageErrorInfoForm(ex.Message.ToString(), ex.Message + "\r\n" + ex.StackTrace + "\r\n", "确定", "");
                            warnInfo.Location = new Point(20, 89); // 设置显示位置
                            warnInfo.ShowDialog();
                        }
                    }
                    // Reached after success, error or a caught exception, so the box is ready for
                    // the next scan; it is skipped only for an empty reply.
                    tbSerialNumber.Text = "";
                    break;
                case Keys.Escape:
                    // Both threads are aborted before Close, so the wait on mQuitEvent and the
                    // one-second polling stop together with this form.
                    this.thTRDQuit.Abort();
                    this.thTRDWifi.Abort();
                    this.Close();
                    break;
                case Keys.F11:
                // F11 and F12 behave the same, toggling the soft input panel; Win32Api.bSIP
                // records its state and is shared with pBWiFi_Click, which forces it on.
                case Keys.F12: // 模拟输入法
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
        //处理跳转判断性后续工作
        private void HandleSubmitSuccess(
           ref string strCWB, ref string strCWBBranchName, ref string strCWBBranchNameWav, ref string strCWBDeliverName, ref string strCWBDeliverNameWav,
           ref string strCWBReceivableFee, XmlDocument xmldoc, ref XmlNodeList xnList)
        {
            // 刷新扫描成功个数
            iSuccess += 1;
            // For each tag, the last element wins, and a missing tag leaves the caller's empty
            // string. The branch name is chosen first, then the deliverer name, then neither; for
            // the chosen name it plays a voice and calls PrintInfomation.
            lbStatisticsInfo.Text = "成功扫描 " + iSuccess.ToString();
            lbOrderNumber.ForeColor = Color.Black;

            // 获取订单号
            xnList = xmldoc.GetElementsByTagName("cwb");
            foreach (XmlNode xn in xnList)
            {
                strCWB = xn.InnerText;
                // Written only when a cwb element exists; otherwise the label stays blank from the
                // caller's reset.
                lbOrderNumber.Text = strCWB + "(成功扫描)";
            }

            // 获取此次停靠网点名称
            xnList = xmldoc.GetElementsByTagName("cwbbranchname");
            foreach (XmlNode xn in xnList)
            {
                strCWBBranchName = xn.InnerText;
            }

            // 获取此次停靠网点的语音文件路径
            xnList = xmldoc.GetElementsByTagName("cwbbranchnamewav");
            foreach (XmlNode xn in xnList)
            {
                strCWBBranchNameWav = xn.InnerText;

            }

            // 获取此次停靠配送员名称
            xnList = xmldoc.GetElementsByTagName("cwbdelivername");
            foreach (XmlNode xn in xnList)
            {
                strCWBDeliverName = xn.InnerText;
            }

            // 获取此次停靠配送员的语音文件路径
            xnList = xmldoc.GetElementsByTagName("cwbdelivernamewav");
            foreach (XmlNode xn in xnList)
            {
                strCWBDeliverNameWav = xn.InnerText;
            }

            // 获取此次订单应返金额
            xnList = xmldoc.GetElementsByTagName("cwbreceivablefee");
            foreach (XmlNode xn in xnList)
            {
                strCWBReceivableFee = xn.InnerText;
            }

            // For example, with branch "A" and deliverer "B", "A" is used and the deliverer fields
            // are ignored entirely.
            if (strCWBBranchName.Length > 0)
            {
                // 播放语音
                if (strCWBBranchNameWav.Length > 0)
                {
                    if (this.bPlaySound)
                    {
                        string strFileName = "";
                        // DownloadWavFile saves into the ResidentFlash folder and returns the file
                        // name by reference; if it returns false, no sound plays and success.wav
                        // is not used instead.
                        if (Win32Api.DownloadWavFile(strCWBBranchNameWav, "\\ResidentFlash\\CALMEVIA30\\", strAuthToken, ref strFileName, false))
                        {
                            try
                            {
                                // Playback errors, such as a missing or unreadable file, are
                                // swallowed, so a sound problem never blocks the label print that
                                // follows.
                                SoundPlayer soundPlayer = new SoundPlayer("\\ResidentFlash\\CALMEVIA30\\" + strFileName);
                                soundPlayer.Play();
                            }
                            catch (Exception ex)
                            {
                            }
                        }
                    }
                }
                else
                {
                    if (this.bPlaySound)
                    {
                        try
                        {
                            SoundPlayer soundPlayer = new SoundPlayer("\\ResidentFlash\\CALMEVIA30\\success.wav");
                            soundPlayer.Play();
                        }
                        catch (Exception ex)
                        {
                        }
                    }
                }

                // 打印产品标签
                if (this.bPrintFee)
                {
                    // The fee text goes to the printer only when SelectPrintFee was 1; otherwise
                    // an empty fee is passed.
                    Win32Api.PrintInfomation(strCWBBranchName, strCWBReceivableFee);
                }
                else
                {
                    Win32Api.PrintInfomation(strCWBBranchName, "");
                }
            }
            else if (strCWBDeliverName.Length > 0)
            {
                // 播放语音
                if (strCWBDeliverNameWav.Length > 0)
                {
                    // Same voice-and-print steps as the branch path, using the deliverer's name,
                    // voice URL and fee.
                    if (this.bPlaySound)
                    {
                        string strFileName = "";
                        if (Win32Api.DownloadWavFile(strCWBDeliverNameWav, "\\ResidentFlash\\CALMEVIA30\\", strAuthToken, ref strFileName, false))
                        {
                            try
                            {
                                SoundPlayer soundPlayer = new SoundPlayer("\\ResidentFlash\\CALMEVIA30\\" + strFileName);
                                soundPlayer.Play();
                            }
                            catch (Exception ex)
                            {
                            }
                        }
                    }
                }
                else
                {
                    if (this.bPlaySound)
                    {
                        try
                        {
                            SoundPlayer soundPlayer = new SoundPlayer("\\ResidentFlash\\CALMEVIA30\\success.wav");
                            soundPlayer.Play();
                        }
                        catch (Exception ex)
                        {
                        }
                    }
                }

                // 打印产品标签
                if (this.bPrintFee)
                {
                    Win32Api.PrintInfomation(strCWBDeliverName, strCWBReceivableFee);
                }
                else
                {
                    Win32Api.PrintInfomation(strCWBDeliverName, "");
                }
            }
            else // 播放通用成功语音
            {
                // With neither name in the reply, only the generic success sound plays and
                // PrintInfomation is not called.
                if (this.bPlaySound)
                {
                    try
                    {
                        SoundPlayer soundPlayer = new SoundPlayer("\\ResidentFlash\\CALMEVIA30\\success.wav");
                        soundPlayer.Play();
                    }
                    catch (Exception ex)
                    {
                    }
                }
            }
        }

        //处理提交业务预期外的错误
        //strCwbSubmit标签号
        private void HandleSubmitError(string strcwbsumbit, ref string strErrorInfo, XmlDocument xmldoc, ref XmlNodeList xnList)
        {
            // 获取订单操作失败返回信息
            xnList = xmldoc.GetElementsByTagName("errorinfo");
            // If there are several errorinfo elements, the last wins; with none, the dialog below
            // shows an empty message.
            foreach (XmlNode xn in xnList)
            {
                strErrorInfo = xn.InnerText;
            }

            lbOrderNumber.ForeColor = Color.Red;
            // Uses the text the operator submitted, not a number from the reply, and marks it red
            // until the next success turns it black.
            lbOrderNumber.Text = strcwbsumbit + "(异常扫描)";


            string strErrorInfoVedioUrl = "";  //语音文件URL
            // The tag name must match the server's spelling exactly; when the tag is absent, the
            // URL stays "" and fail.wav is used.
            xnList = xmldoc.GetElementsByTagName("errorinfovediurl");
            foreach (XmlNode xn in xnList)
            {
                strErrorInfoVedioUrl = xn.InnerText;
            }
            if (strErrorInfoVedioUrl != "")
            { // 有错误语音，下载后播放，语音文件路径为：/ResidentFlash/CALMEVIA30/xx.wav
                if (this.bPlaySound)
                {
                    string strFileName = "";
                    // A failed download means silence; fail.wav is not played as a fallback.
                    if (Win32Api.DownloadWavFile(strErrorInfoVedioUrl, "\\ResidentFlash\\CALMEVIA30\\", strAuthToken, ref strFileName, false))
                    {
                        try
                        {
                            SoundPlayer soundPlayer = new SoundPlayer("\\ResidentFlash\\CALMEVIA30\\" + strFileName);
                            soundPlayer.Play();
                        }
                        catch (Exception ex)
                        {
                        }
                    }
                }
            }
            else
            { // 播放扫描失败语音，声音文件路径：/ResidentFlash/CALMEVIA30/fail.wav
                if (this.bPlaySound)
                {
                    try
                    {
                        SoundPlayer soundPlayer = new SoundPlayer("\\ResidentFlash\\CALMEVIA30\\fail.wav");
                        soundPlayer.Play();
                    }
                    catch (Exception ex)
                    {
                    }
                }
            }
            // Shown on every error, after any sound has started; the modal dialog blocks KeyDown
            // until it is confirmed, and only then is the box cleared.
            MessageErrorInfoForm warnInfo = new MessageErrorInfoForm(strErrorInfo, "", "确定", "");
            warnInfo.Location = new Point(20, 89); // 设置显示位置
            warnInfo.ShowDialog();
        }

        /// <summary>
        /// BTPrinterCfgForm runs modally first; its bConnected result decides whether the printer
        /// still needs opening here.
        /// </summary>
        private void pBBT_Click(object sender, EventArgs e)
        {
            BTPrinterCfgForm bcfmfrom = new BTPrinterCfgForm();
            bcfmfrom.ShowDialog();
            try
            {
                if (bcfmfrom.bConnected)
                {
                    pBBT.Image = Properties.Resources.calmevia_button_bt;
                }
                else
                {
                    // Same open call and arguments as in Load; any exception leaves the icon
                    // unchanged.
                    if (JQSDK_JPL.jq_printer_open(8, 115200))//打开串口,这里要和设置里面打开保持一致
                    {
                        pBBT.Image = Properties.Resources.calmevia_button_bt;
                    }
                    else
                    {
                        pBBT.Image = Properties.Resources.calmevia_button_bt_closed;
                    }
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Forces the soft input panel on and records that in bSIP, then broadcasts the fixed
        /// message and parameters shown. The Wi-Fi icon is not touched here; the polling thread
        /// updates it.
        /// </summary>
        private void pBWiFi_Click(object sender, EventArgs e)
        {
            Win32Api.SipShowIM(Win32Api.SIPF_ON);
            Win32Api.bSIP = true;
            Win32Api.PostMessage((IntPtr)Win32Api.HWND_BROADCAST, 32868u, 1, new IntPtr(515));
        }

        //鼠标按键
        private void safeClickButton()
        {
            // Called only from the SEUIC polling branch, so it normally Invokes; running
            // pBCaps_Click on the UI thread lets the poll read an updated bCP right after Invoke
            // returns.
            if (this.InvokeRequired)
            {
                _SafeClickButtonCall a = new _SafeClickButtonCall(delegate()
                {
                    pBCaps_Click(null, null);
                });
                this.Invoke(a);
            }
            else
            {
                pBCaps_Click(null, null);
            }
        }
        /// <summary>
        /// Parameterless delegate used by safeClickButton to run pBCaps_Click on the UI thread.
        /// </summary>
        private delegate void _SafeClickButtonCall();

        // 切换大小写
        private void pBCaps_Click(object sender, EventArgs e)
        {
            // pBCaps is hidden by the designer, so in practice this runs only through
            // safeClickButton; it changes bCP and nothing on screen.
            if (Win32Api.CapsLock)//大写
            {
                bCP = true;
            }
            else//小写
            {
                bCP = false;
            }
        }

        //切换输入法
        private void pBInputMode_Click(object sender, EventArgs e)
        {
            // Does nothing on UROVO. On SEUIC, each tap alternates between the numeric IM and IM
            // index 2. bIM flips only after the SDK call succeeds, and the icon catches up on the
            // next poll tick.
            if (Win32Api.strDeviceType == "SEUIC")
            {
                try
                {
                    if (bIM)//返回数字键盘
                    {
                        SEUIC.D300CS.D300SysUI.SetNumberIM();
                        bIM = false;
                    }
                    else//返回英语键盘
                    {
                        SEUIC.D300CS.D300SysUI.SetCurrentIMByIndex(2);//启用英语键盘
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
