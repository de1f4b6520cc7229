/*
 * Runs the login screen of a handheld terminal. On load it checks and seeds the CALMEVIA30
 * registry key, works out which device SDK answers, and starts background threads for self-update,
 * a once-a-second clock, Wi-Fi and input-mode poller, and a quit watcher. The update thread checks
 * the network and syncs the clock, then compares the server version with the registry, downloads
 * and MD5-checks a new executable, and keeps the login button hidden while it runs. A login builds
 * a form-encoded query, posts it on a worker thread and parses the XML reply, opening the main
 * menu when the status is 000000. Worker threads change this form's controls through the safe*
 * helpers, which marshal onto the UI thread, and the flags bIsUpdating, bUpdateFail and bLogining
 * coordinate the shared button with those threads.
 */
using System;
using System.Linq;
using System.Text;
using SEUIC.D300CS;
using JQSDK_ZH;
using System.Windows.Forms;
using System.Drawing;
using Microsoft.Win32;
using System.IO;
using System.Xml;
using System.Threading;
using System.Net;

namespace CALMEVIA
{
    public class FormLogin : Form
    {
        private System.ComponentModel.IContainer components;
        #region 控件
        private MainMenu mainMenu1;
        private TextBox tBPassword;
        private TextBox tBUsername;
        private PictureBox pBLoginButton;
        private TextBox tbStatusInfo;
        private ProgressBar pbUpdateProgress;
        private PictureBox pbBTCfg;
        private PictureBox pbWifiCfg;
        private Label lbCompanyInfo;
        private Label lbTime;
        private PictureBox pBUserLgin;
        private Label lbStatusInfo;
        private PictureBox pBInputMode;
        private PictureBox pBCaps;
        private PictureBox pBOffLineLoginButton;
        #endregion
        /// <summary>
        /// True while UpdateThread is checking versions or downloading. Login clicks fall through
        /// to the plain button image while it is set, and the Escape exit is refused.
        /// </summary>
        private bool bIsUpdating = false;
        /// <summary>
        /// Set when the version fetch, the download, the MD5 check or the update URL lookup fails.
        /// The next login click then restarts UpdateThread instead of logging in. That rerun skips
        /// the network check and the time sync, because both are wrapped in a !bUpdateFail test.
        /// </summary>
        private bool bUpdateFail = false;
        /// <summary>
        /// Stops a second login submit while HttpLoginRequestThread is still waiting.
        /// pBLoginButton_Click sets it on the UI thread before starting the thread, and the thread
        /// clears it on each of its return paths: an empty response, a parsed reply, or an
        /// exception.
        /// </summary>
        private bool bLogining = false;
        /// <summary>
        /// Thread handles kept so that safeQuit and the Escape handler can abort the workers.
        /// thTRDWifi is only created when Win32Api.bVirtualMachineDebug is false, so both callers
        /// test that flag before touching it. thTRDSubmit stays null until the first login and is
        /// null-checked for the same reason.
        /// </summary>
        private Thread thTRD;
        private Thread thTRDWifi;
        private Thread thTRDQuit;
        private Thread thTRDHPW;
        private Thread thTRDSubmit;
        /// <summary>
        /// Closed by safeCloseForm when non-null, on the thread that owns that form.
        /// </summary>
        private ImportSubmitForm ImportSubmitForm;

        /// <summary>
        /// Password masking state. HandlePasswordEditBox sets bHandlePSW, and safeSetPasswordText
        /// uses iCurLocate as the caret position after it replaces the box text.
        /// </summary>
        private bool bHandlePSW = false;
        private int iPSWLength = 0;
        private int iCurLocate = 0;

        /// <summary>
        /// bIM records which input method pBInputMode_Click switched to last: true after the
        /// index-2 method, false after the number method. bCP mirrors Win32Api.CapsLock and picks
        /// the upper- or lower-case icon for input method 3 in WifiRSSIThread.
        /// </summary>
        private bool bIM = false;
        private bool bCP = false;

        /// <summary>
        /// Expected MD5 of the downloaded executable. CheckNewestVersion fills it and UpdateThread
        /// compares the file hash against it, so it only holds a usable value after a successful
        /// version fetch earlier in the same update run.
        /// </summary>
        private string strMD5 = "";
        private string strPSW = "";
        /// <summary>
        /// strParam is built on the UI thread by pBLoginButton_Click and read by
        /// HttpLoginRequestThread. The other strings hold the raw reply and the fields parsed out
        /// of it.
        /// </summary>
        private string strParam = "";
        private string strHttpResponse = "";
        private string strStatusCode = "";
        private string strServerVersion = "";
        private string strErrorInfo = "";
        private string strUserName = "";
        private string strAuthToken = "";
        private string strRealName = "";
        private string strBranchName = "";
        private string strMenuID = "";

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Lays out a borderless 240-pixel-wide screen. The full-size background picture pBUserLgin
        /// is added to Controls last, so it sits behind every control added before it. KeyPreview
        /// lets FormLogin_KeyDown see Enter, Escape, F11 and F12 before the focused text box does.
        /// The status label, status text box, company label and progress bar start hidden, and
        /// UpdateThread reveals the status label and progress bar as needed.
        /// </summary>
        private void InitializeComponent()
        {
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.tBPassword = new System.Windows.Forms.TextBox();
            this.tBUsername = new System.Windows.Forms.TextBox();
            this.tbStatusInfo = new System.Windows.Forms.TextBox();
            this.pbUpdateProgress = new System.Windows.Forms.ProgressBar();
            this.lbCompanyInfo = new System.Windows.Forms.Label();
            this.lbTime = new System.Windows.Forms.Label();
            this.lbStatusInfo = new System.Windows.Forms.Label();
            this.pBOffLineLoginButton = new System.Windows.Forms.PictureBox();
            this.pBCaps = new System.Windows.Forms.PictureBox();
            this.pBInputMode = new System.Windows.Forms.PictureBox();
            this.pbWifiCfg = new System.Windows.Forms.PictureBox();
            this.pbBTCfg = new System.Windows.Forms.PictureBox();
            this.pBLoginButton = new System.Windows.Forms.PictureBox();
            this.pBUserLgin = new System.Windows.Forms.PictureBox();
            this.SuspendLayout();
            // 
            // tBPassword
            // 
            this.tBPassword.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.tBPassword.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Bold);
            this.tBPassword.Location = new System.Drawing.Point(69, 192);
            this.tBPassword.Name = "tBPassword";
            this.tBPassword.PasswordChar = '*';
            this.tBPassword.Size = new System.Drawing.Size(149, 29);
            this.tBPassword.TabIndex = 8;
            this.tBPassword.TextChanged += new System.EventHandler(this.tBPassword_TextChanged);
            this.tBPassword.GotFocus += new System.EventHandler(this.tBPassword_GotFocus);
            this.tBPassword.LostFocus += new System.EventHandler(this.tBPassword_LostFocus);
            // 
            // tBUsername
            // 
            this.tBUsername.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.tBUsername.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Bold);
            this.tBUsername.Location = new System.Drawing.Point(69, 145);
            this.tBUsername.Name = "tBUsername";
            this.tBUsername.Size = new System.Drawing.Size(149, 29);
            this.tBUsername.TabIndex = 7;
            this.tBUsername.GotFocus += new System.EventHandler(this.tBUsername_GotFocus);
            this.tBUsername.LostFocus += new System.EventHandler(this.tBUsername_LostFocus);
            // 
            // tbStatusInfo
            // 
            this.tbStatusInfo.BackColor = System.Drawing.Color.FromArgb(65, 140, 198);
            this.tbStatusInfo.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.tbStatusInfo.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular);
            this.tbStatusInfo.Location = new System.Drawing.Point(0, 60);
            this.tbStatusInfo.Name = "tbStatusInfo";
            this.tbStatusInfo.ReadOnly = true;
            this.tbStatusInfo.Size = new System.Drawing.Size(238, 21);
            this.tbStatusInfo.TabIndex = 18;
            this.tbStatusInfo.Visible = false;
            // 
            // pbUpdateProgress
            // 
            this.pbUpdateProgress.Location = new System.Drawing.Point(0, 300);
            this.pbUpdateProgress.Name = "pbUpdateProgress";
            this.pbUpdateProgress.Size = new System.Drawing.Size(240, 20);
            this.pbUpdateProgress.Visible = false;
            // 
            // lbCompanyInfo
            // 
            this.lbCompanyInfo.BackColor = System.Drawing.Color.Transparent;
            this.lbCompanyInfo.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Bold);
            this.lbCompanyInfo.Location = new System.Drawing.Point(0, 86);
            this.lbCompanyInfo.Name = "lbCompanyInfo";
            this.lbCompanyInfo.Size = new System.Drawing.Size(240, 43);
            this.lbCompanyInfo.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            this.lbCompanyInfo.Visible = false;
            // 
            // lbTime
            // 
            this.lbTime.BackColor = System.Drawing.Color.FromArgb(62, 129, 184);
            this.lbTime.ForeColor = System.Drawing.Color.White;
            this.lbTime.Location = new System.Drawing.Point(200, 5);
            this.lbTime.Name = "lbTime";
            this.lbTime.Size = new System.Drawing.Size(40, 14);
            this.lbTime.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // lbStatusInfo
            // 
            this.lbStatusInfo.BackColor = System.Drawing.Color.FromArgb(65, 140, 198);
            this.lbStatusInfo.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
            this.lbStatusInfo.Location = new System.Drawing.Point(0, 242);
            this.lbStatusInfo.Name = "lbStatusInfo";
            this.lbStatusInfo.Size = new System.Drawing.Size(238, 21);
            this.lbStatusInfo.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            this.lbStatusInfo.Visible = false;
            // 
            // pBOffLineLoginButton
            // 
            this.pBOffLineLoginButton.Location = new System.Drawing.Point(122, 265);
            this.pBOffLineLoginButton.Name = "pBOffLineLoginButton";
            this.pBOffLineLoginButton.Size = new System.Drawing.Size(114, 29);
            this.pBOffLineLoginButton.Click += new System.EventHandler(this.pBOffLineLoginButton_Click);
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
            // pbWifiCfg
            // 
            this.pbWifiCfg.Location = new System.Drawing.Point(167, 0);
            this.pbWifiCfg.Name = "pbWifiCfg";
            this.pbWifiCfg.Size = new System.Drawing.Size(17, 26);
            this.pbWifiCfg.Click += new System.EventHandler(this.pbWifiCfg_Click);
            // 
            // pbBTCfg
            // 
            this.pbBTCfg.Location = new System.Drawing.Point(184, 0);
            this.pbBTCfg.Name = "pbBTCfg";
            this.pbBTCfg.Size = new System.Drawing.Size(16, 26);
            this.pbBTCfg.Click += new System.EventHandler(this.pbBTCfg_Click);
            // 
            // pBLoginButton
            // 
            this.pBLoginButton.Location = new System.Drawing.Point(4, 265);
            this.pBLoginButton.Name = "pBLoginButton";
            this.pBLoginButton.Size = new System.Drawing.Size(114, 29);
            this.pBLoginButton.Click += new System.EventHandler(this.pBLoginButton_Click);
            this.pBLoginButton.GotFocus += new System.EventHandler(this.pBLoginButton_GotFocus);
            this.pBLoginButton.LostFocus += new System.EventHandler(this.pBLoginButton_LostFocus);
            // 
            // pBUserLgin
            // 
            this.pBUserLgin.Location = new System.Drawing.Point(0, 0);
            this.pBUserLgin.Name = "pBUserLgin";
            this.pBUserLgin.Size = new System.Drawing.Size(240, 320);
            // 
            // FormLogin
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(238, 295);
            this.Controls.Add(this.pBOffLineLoginButton);
            this.Controls.Add(this.pBCaps);
            this.Controls.Add(this.pBInputMode);
            this.Controls.Add(this.lbStatusInfo);
            this.Controls.Add(this.lbTime);
            this.Controls.Add(this.lbCompanyInfo);
            this.Controls.Add(this.pbWifiCfg);
            this.Controls.Add(this.pbBTCfg);
            this.Controls.Add(this.tbStatusInfo);
            this.Controls.Add(this.pbUpdateProgress);
            this.Controls.Add(this.pBLoginButton);
            this.Controls.Add(this.tBPassword);
            this.Controls.Add(this.tBUsername);
            this.Controls.Add(this.pBUserLgin);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormLogin";
            this.Text = "用户登录";
            this.Load += new System.EventHandler(this.Form1_Load);
            this.KeyPress += new KeyPressEventHandler(FormLogin_KeyPress);
            this.KeyDown += new KeyEventHandler(FormLogin_KeyDown);
            this.ResumeLayout(false);

        }

        /// <summary>
        /// Builds the controls, then copies the four device and printer DLLs from
        /// \ResidentFlash\CALMEVIA30 into \Windows when no copy is already there. This makes sure
        /// copies exist before Form1_Load and the worker threads first call into those libraries.
        /// File.Copy throws if a source file is missing, and that exception escapes the
        /// constructor.
        /// </summary>
        public FormLogin()
        {
            InitializeComponent();
            if (!File.Exists("\\Windows\\Device.dll"))
            {
                File.Copy("\\ResidentFlash\\CALMEVIA30\\Device.dll", "\\Windows\\Device.dll");
            }
            if (!File.Exists("\\Windows\\JQSDK_JPL.dll"))
            {
                File.Copy("\\ResidentFlash\\CALMEVIA30\\JQSDK_JPL.dll", "\\Windows\\JQSDK_JPL.dll");
            }

            if (!File.Exists("\\Windows\\D300SysUI.dll"))
            {
                File.Copy("\\ResidentFlash\\CALMEVIA30\\D300SysUI.dll", "\\Windows\\D300SysUI.dll");
            }
            if (!File.Exists("\\Windows\\SEUIC.D300CS.dll"))
            {
                File.Copy("\\ResidentFlash\\CALMEVIA30\\SEUIC.D300CS.dll", "\\Windows\\SEUIC.D300CS.dll");
            }
        }
        
        /// <summary>
        /// Builds a run of '*' as long as strPSW, for example "abc" becomes "***". It waits one
        /// second, raises bHandlePSW and writes the mask into the password box through the
        /// thread-safe setter. The sleep blocks whichever thread calls it, so it is meant for a
        /// worker rather than the UI thread.
        /// </summary>
        private void HandlePasswordEditBox()
        {
            string strHandlePSW = "";
            for (int i = 0; i < strPSW.Length; i++)
            {
                strHandlePSW += '*';
            }
            Thread.Sleep(1000);
            bHandlePSW = true;
            safeSetPasswordText(strHandlePSW);
        }
        
        //定时轮询WIFI信号
        private void WifiRSSIThread()
        {
            // Endless poller started from Form1_Load. Each pass updates the clock label and,
            // depending on Win32Api.strDeviceType, the Wi-Fi strength and input-mode icons. It
            // ends only through Thread.Abort from safeQuit or the Escape handler, since the loop
            // has no exit.
            int iRssi;
            DateTime dtNow;
            string strNow;
            while (true)
            {
                // Paces the loop at roughly one pass per second. The sleep gives one second, and
                // the WaitOne adds up to 100 ms while mQuitEvent is unset, returning at once after
                // it is set.
                Thread.Sleep(1000);
                Win32Api.mQuitEvent.WaitOne(100, false);
                dtNow = new DateTime();
                dtNow = DateTime.Now;
                // The "t" format is the current culture's short time pattern, for example 14:05
                // under a 24-hour culture, which fits the 40-pixel clock label.
                strNow = dtNow.ToString("t");
                safeSetTimeText(strNow);
                switch (Win32Api.strDeviceType)
                {
                    case "SEUIC":
                        try
                        {
                            // The icon only changes while Wi-Fi is on: connected maps strength to
                            // an icon, disconnected shows the disconnected icon. When Wi-Fi is off
                            // the previous icon stays. Levels 1 and 2 show bad, 3 shows middle,
                            // and 4 or any other value shows good. SDK exceptions are swallowed,
                            // so a failing call leaves the icon unchanged.
                            if (D300SysUI.GetWifiStatus())
                            {
                                if (D300SysUI.CheckNetworkStatus())
                                {
                                    iRssi = D300SysUI.GetWifiStrength();
                                    if (iRssi == 1)
                                    { safeSetWifiPicture(Properties.Resources.calmevia_button_wireless_rssi_bad_login); }
                                    else if (iRssi == 2)
                                    { safeSetWifiPicture(Properties.Resources.calmevia_button_wireless_rssi_bad_login); }
                                    else if (iRssi == 3)
                                    { safeSetWifiPicture(Properties.Resources.calmevia_button_wireless_rssi_middle_login); }
                                    else if (iRssi == 4)
                                    { safeSetWifiPicture(Properties.Resources.calmevia_button_wireless_rssi_good_login); }
                                    else { safeSetWifiPicture(Properties.Resources.calmevia_button_wireless_rssi_good_login); }

                                }
                                else
                                {
                                    safeSetWifiPicture(Properties.Resources.calmevia_button_wireless_disconnected_login);
                                }
                            }
                        }
                        catch (System.Exception e)
                        {
                            //do nothing
                        }
                        // Refreshes bCP from the Caps Lock state on the UI thread before the
                        // input-mode icon is chosen, so that case 3 below picks the upper- or
                        // lower-case icon from the current key state.
                        safeClickButton();
                        try
                        {
                            // Maps the active input method to an icon: 1 numbers, 2 upper case, 3
                            // lower or upper case depending on bCP, 4 handwriting. Unknown values
                            // and SDK exceptions fall back to the number icon.
                            int iIM = D300SysUI.GetCurrentIM();
                            switch (iIM)
                            {
                                case 1:
                                    safeSetInputModePicture(Properties.Resources.calmevia_button_input_123_login);
                                    break;
                                case 2:
                                    safeSetInputModePicture(Properties.Resources.calmevia_button_input_A_login);
                                    break;
                                case 3:
                                    if (bCP)
                                    {
                                        safeSetInputModePicture(Properties.Resources.calmevia_button_input_A_login);
                                    }
                                    else
                                    {
                                        safeSetInputModePicture(Properties.Resources.calmevia_button_input_abc_login);
                                    }
                                    break;
                                case 4:
                                    safeSetInputModePicture(Properties.Resources.calmevia_button_input_handwrite_login);
                                    break;
                                default:
                                    safeSetInputModePicture(Properties.Resources.calmevia_button_input_123_login);
                                    break;
                            }
                        }
                        catch (System.Exception e)
                        {
                            safeSetInputModePicture(Properties.Resources.calmevia_button_input_123_login);
                        }
                        
                        break;
                    case "UROVO":
                        try
                        {
                            // Here the strength is read as a signed value with 0 meaning no link.
                            // Anything above -55 is good, -55 through -75 is middle, and lower
                            // values are bad. For example -60 gives middle and -80 gives bad. A
                            // power status other than 1 leaves the icon untouched.
                            if (Urovo.Device.GetWlanPowerStatus() == 1)
                            {
                                iRssi = Urovo.Device.GetWlanSignalStrength();
                                if (iRssi == 0)
                                { safeSetWifiPicture(Properties.Resources.calmevia_button_wireless_disconnected_login); }
                                else if (iRssi > -55)
                                { safeSetWifiPicture(Properties.Resources.calmevia_button_wireless_rssi_good_login); }
                                else if (iRssi <= -55 && iRssi >= -75)
                                { safeSetWifiPicture(Properties.Resources.calmevia_button_wireless_rssi_middle_login); }
                                else { safeSetWifiPicture(Properties.Resources.calmevia_button_wireless_rssi_bad_login); }
                            }
                        }
                        catch (System.Exception e)
                        {
                            //do nothing
                        }
                        try
                        {
                            // Keyboard mode 0 shows numbers, 1 lower case and 2 upper case. Other
                            // values or an exception fall back to the number icon.
                            int iInputMode = Urovo.Device.GetKeyboardMode();
                            switch (iInputMode)
                            {
                                case 0:
                                    safeSetInputModePicture(Properties.Resources.calmevia_button_input_123_login);
                                    break;
                                case 1:
                                    safeSetInputModePicture(Properties.Resources.calmevia_button_input_abc_login);
                                    break;
                                case 2:
                                    safeSetInputModePicture(Properties.Resources.calmevia_button_input_A_login);
                                    break;
                                default:
                                    safeSetInputModePicture(Properties.Resources.calmevia_button_input_123_login);
                                    break;
                            }
                        }
                        catch (System.Exception e)
                        {
                            safeSetInputModePicture(Properties.Resources.calmevia_button_input_123_login);
                        }
                        break;
                    default:
                        break;
                }
            }
        }
        
        //监控登录界面退出线程
        private void QuitThread()
        {
            // Blocks until another part of the program sets Win32Api.mQuitEvent. That event must
            // already exist, which Form1_Load ensures by creating it before starting this thread.
            // After the event is set, the thread waits 1.5 s and then tears the screen down
            // through safeQuit.
            Win32Api.mQuitEvent.WaitOne();
            Thread.Sleep(1500);
            safeQuit();
        }

        //登录界面升级线程
        private void UpdateThread()
        {
            // Self-update worker, started from Form1_Load and restarted by a login click after a
            // failure. It shows the status line and hides the login button, so no login can start
            // while it runs. Every path that ends it shows the button again, either as the
            // update-retry image when bUpdateFail is true or as the normal login image when no
            // upgrade is needed.
            safeSetStatusInfoVisible(true);
            safeSetpBLoginButtonVisible(false);
            bIsUpdating = true;
            
            if (!bUpdateFail)
            {
                int idx;
                // Only the "SEUIC" device type gets the connectivity check and dial-up fallback.
                // Other device types go straight to the time sync.
                if (Win32Api.strDeviceType == "SEUIC")
                {
                    safeSetStateText("检测网络连接状态......");
                    Thread.Sleep(500);

                    try
                    {
                        bool bOldOK = false;
                        //检测网络是否可用
                        if (D300SysUI.CheckNetworkOnline())
                        {
                            safeSetStateText("网络已连接");
                            Thread.Sleep(500);
                            bOldOK = true;
                        }
                        else
                        {
                            // 发现60秒后网络会恢复，所以此处增加循环检查
                            Thread.Sleep(4000);
                            // After an offline result there is a first 4 s wait, then up to four
                            // further checks spaced 4 s apart. That allows roughly 20 s for the
                            // link to come back before dial-up is tried. The first check that
                            // succeeds breaks out early.
                            for (idx = 0; idx < 4; idx++)
                            {
                                if (D300SysUI.CheckNetworkOnline())
                                {
                                    safeSetStateText("网络已连接");
                                    bOldOK = true;
                                    Thread.Sleep(500);
                                    break;
                                }
                                else
                                {
                                    Thread.Sleep(4000);
                                }
                            }

                            #region 连接拨号
                            if (!bOldOK)
                            {
                                //尝试拨号连接
                                safeSetStateText("正在拨号连接......");
                                // The dial-up result is only reported on the status line. Either
                                // way, the thread carries on to the time sync.
                                if (Win32Api.GPRSConnectNet("Dial-up"))
                                {
                                    safeSetStateText("拨号成功");
                                    Thread.Sleep(500);
                                }
                                else
                                {
                                    safeSetStateText("拨号失败");
                                    Thread.Sleep(500);
                                }
                            }
                            #endregion
                        }
                    }
                    catch (Exception err)
                    {

                    }
                }

                //修改系统时间
                safeSetStateText("正在与服务器同步时间......");
                Thread.Sleep(1000);

                XmlDocument xmlDoc = null;
                XmlNodeList xnList = null;
                string strBody = "";
                string strHttpTime = "";
                // Asks the server for its time with a 10 s timeout. An empty string means the
                // request failed, and the clock is then left as it is.
                strHttpTime = Win32Api.HttpSubmitRequestTime(10000, true);
                if (strHttpTime.Length == 0)
                {
                    safeSetStateText("与服务器同步时间失败");
                }
                else
                {
                    try
                    {
                        xmlDoc = new XmlDocument();
                        xmlDoc.XmlResolver = null;
                        xmlDoc.LoadXml(strHttpTime);
                        xnList = xmlDoc.GetElementsByTagName("body");
                        // If the reply has more than one body element, the last one's text wins,
                        // because each pass of the loop overwrites strBody.
                        foreach (XmlNode xn in xnList)
                        {
                            strBody = xn.InnerText;
                        }
                        DateTime dt = DateTime.Parse(strBody);
                        // Copies the parsed server time field by field into the Win32 SYSTEMTIME
                        // layout. SetLocalTime then treats it as local time with no zone
                        // conversion.
                        Win32Api.SystemTime set_stime_1 = new Win32Api.SystemTime
                        {
                            wYear = (ushort)dt.Year,
                            wMonth = (ushort)dt.Month,
                            wDay = (ushort)dt.Day,
                            Whour = (ushort)dt.Hour,
                            wMinute = (ushort)dt.Minute,
                            wSecond = (ushort)dt.Second
                        };
                        Win32Api.SetLocalTime(set_stime_1);
                        safeSetStateText("与服务器同步时间成功");
                    }
                    catch (Exception e)
                    {
                        // A parse or time-setting error is shown in a modal error box with the
                        // stack trace. An error here does not stop the version check that follows.
                        if (e.Message != "ThreadAbortException")
                        {
                            MessageErrorInfoForm m = new MessageErrorInfoForm(e.Message.ToString(), e.Message + "\r\n" + e.StackTrace + "\r\n", "确定", "") { Location = new Point(20, 89) };
                            m.ShowDialog();
                        }
                    }
                }
                Thread.Sleep(1000);
            }
            
            //远程升级
            safeSetStateText("正在检测版本更新......");
            Thread.Sleep(1000);
            string strCurrentVer;
            string strNewestVer;
            double dCurrentVer;
            double dNewestVer;

            //读取注册表本地版本信息cversion
            RegistryKey calmeVia30Regkey = Registry.LocalMachine.OpenSubKey("Software\\CALMEVIA30", true);
            strCurrentVer = calmeVia30Regkey.GetValue("CVersion").ToString();

            //下载服务器最新版本及其MD5值,保存至expos30.xml文本文件
            strNewestVer = CheckNewestVersion();
            // An empty result covers both a failed download of the version file and an XML parse
            // failure. Both end the update as failed and turn the login button into the retry
            // button.
            if (strNewestVer == "")
            {
                safeSetStateText("获取最新版本失败！");
                bUpdateFail = true;
                bIsUpdating = false;
                safeSetpBLoginButtonPicture(Properties.Resources.calmevia_userlogin_button_update);
                safeSetpBLoginButtonVisible(true);
                return;
            }

            // The versions are compared as doubles. For example, an installed "1.0" and a server
            // "1.2" parse to 1.0 < 1.2, which triggers a download, while equal or older server
            // versions take the no-upgrade branch.
            dCurrentVer = double.Parse(strCurrentVer);
            dNewestVer = double.Parse(strNewestVer);
            WebRequest request = null;
            HttpWebResponse response = null;
            Stream ns = null;
            FileStream fs = null;
            if (dCurrentVer < dNewestVer)
            {
                safeSetStateText("当前V" + strCurrentVer + ",最新V" + strNewestVer + ",需要升级");

                //读取注册表，查找升级地址
                string strUpdateAddr = calmeVia30Regkey.GetValue("UpdateUrlHeader").ToString();
                if (strUpdateAddr != "")
                {
                    safeSetStateText("正在与服务器建立连接......");
                    request = WebRequest.Create(strUpdateAddr + "/CALMEVIA30.exe");
                    request.Timeout = 10000;

                    try
                    {
                        response = (HttpWebResponse)request.GetResponse();
                        if (response.StatusCode.ToString().Equals("OK"))
                        {
                            ns = response.GetResponseStream();
                            long iTotal = response.ContentLength;
                            byte[] buffer = new byte[1024];
                            // The download goes to a side file named after the new version, for
                            // example CALMEVIA30.exe.V1.2. The running executable is only replaced
                            // after the hash matches.
                            fs = new FileStream("\\ResidentFlash\\CALMEVIA30\\CALMEVIA30.exe.V" + strNewestVer, FileMode.Create);
                            int temp = 0;
                            int size;
                            safeSetProgressVisible(true);
                            
                            // Reads 1 KB chunks until the byte count reaches the Content-Length
                            // header. A read that returns 0 before then is turned into an
                            // IOException, so an early end of stream is handled the same way as a
                            // dropped connection.
                            while (temp < response.ContentLength)
                            {
                                
                                try
                                {
                                    size = ns.Read(buffer, 0, buffer.Length);
                                    if (size == 0)
                                    {
                                        throw new IOException();
                                    }
                                    fs.Write(buffer, 0, size);
                                    temp += size;
                                    // For example, with 512000 of 1024000 bytes written, the
                                    // status reads "500KB / 1000KB" and the bar is set to
                                    // 100*512000/1024000 = 50.
                                    safeSetStateText("正在升级( " + (temp / (1024)).ToString() + "KB / " + (iTotal / (1024)).ToString() + "KB )");
                                    safeSetProgress(((100 * temp) / (int)iTotal));
                                }
                                catch (Exception ex)
                                {
                                    safeSetStateText("升级失败(与服务器连接断开)");
                                    safeSetProgressVisible(false);
                                    bIsUpdating = false;
                                    bUpdateFail = true;
                                    fs.Close();
                                    if (ns != null)
                                    {
                                        ns.Close();
                                        ns = null;
                                    }
                                    if (response != null)
                                    {
                                        response.Close();
                                        response = null;
                                    }
                                    File.Delete("\\ResidentFlash\\CALMEVIA30\\" + "CALMEVIA30.exe.V" + strNewestVer);
                                    safeSetpBLoginButtonPicture(Properties.Resources.calmevia_userlogin_button_update);
                                    safeSetpBLoginButtonVisible(true);
                                    return;
                                }

                            }
                            fs.Close();
                            if (ns != null)
                            {
                                ns.Close();
                                ns = null;
                            }
                        }

                        if (response != null)
                        {
                            response.Close();
                            response = null;
                        }
                        if (request != null)
                        {
                            request.Abort();
                            request = null;
                        }

                        // The side file is accepted only when its MD5 equals the hash read from
                        // the version file. A mismatch deletes it and marks the update failed,
                        // leaving the installed version and executable unchanged.
                        if (strMD5 == Win32Api.GetMD5HashFromFile("\\ResidentFlash\\CALMEVIA30\\" + "CALMEVIA30.exe.V" + strNewestVer))
                        {
                            safeSetStateText("升级成功");
                            calmeVia30Regkey.SetValue("CVersion", strNewestVer);
                            // The order matters. The registry version is updated first, then the
                            // current executable is renamed to CALMEVIA30.exe.V<current version>,
                            // which keeps it on disk, and only then is the new file moved into the
                            // original name.
                            File.Move("\\ResidentFlash\\CALMEVIA30\\CALMEVIA30.exe", "\\ResidentFlash\\CALMEVIA30\\CALMEVIA30.exe.V" + strCurrentVer);
                            File.Move("\\ResidentFlash\\CALMEVIA30\\" + "CALMEVIA30.exe.V" + strNewestVer, "\\ResidentFlash\\CALMEVIA30\\" + "CALMEVIA30.exe");
                            // After the swap the thread calls Win32Api.SetSystemPowerState with
                            // fixed arguments, so the device power state changes before anyone
                            // logs in.
                            Win32Api.SetSystemPowerState(null, 0x00800000, 4096);
                        }
                        else
                        {
                            safeSetStateText("升级失败(MD5校验错误)");
                            bUpdateFail = true;
                            File.Delete("\\ResidentFlash\\CALMEVIA30\\" + "CALMEVIA30.exe.V" + strNewestVer);
                            safeSetpBLoginButtonPicture(Properties.Resources.calmevia_userlogin_button_update);
                            safeSetpBLoginButtonVisible(true);
                        }
                        safeSetProgressVisible(false);
                        bIsUpdating = false;
                    }
                    catch (WebException ex)
                    {
                        safeSetStateText("升级失败(与服务器连接失败)");
                        safeSetProgressVisible(false);
                        bIsUpdating = false;
                        bUpdateFail = true;
                        if (fs != null)
                        {
                            fs.Close();
                            fs = null;
                        }
                        if (ns != null)
                        {
                            ns.Close();
                            ns = null;
                        }
                        if (response != null)
                        {
                            response.Close();
                            response = null;
                        }
                        if (request != null)
                        {
                            request.Abort();
                            request = null;
                        }
                        safeSetpBLoginButtonPicture(Properties.Resources.calmevia_userlogin_button_update);
                        safeSetpBLoginButtonVisible(true);
                    }

                }
                else  //未获得更新地址
                {
                    // An empty UpdateUrlHeader cannot normally happen after Form1_Load seeds a
                    // default, but if it is cleared the update stops here as failed.
                    safeSetStateText("请设置升级地址！");
                    bUpdateFail = true;
                    bIsUpdating = false;
                    safeSetpBLoginButtonPicture(Properties.Resources.calmevia_userlogin_button_update);
                    safeSetpBLoginButtonVisible(true);
                    return;
                }
            }
            else
            {
                // No upgrade needed. The update is marked finished and successful, so the next
                // click logs in.
                safeSetStateText("当前V" + strCurrentVer + ",最新V" + strNewestVer + ",无需升级");
                bIsUpdating = false;
                bUpdateFail = false;
                safeSetpBLoginButtonPicture(Properties.Resources.calmevia_userlogin_button);
                safeSetpBLoginButtonVisible(true);
            }
        }
        
        //请求最新版本及其MD5值
        private string CheckNewestVersion()
        {
            // Downloads calmevia30.xml from the UpdateUrlHeader base to flash, and reads the last
            // version and md5 elements from it. The md5 text goes into the strMD5 field as a side
            // effect. The temporary file is deleted afterwards, and the method returns the version
            // text, or "" when the download fails, the parse fails or no version element is
            // present.
            string mynewver = "";
            StreamReader sr = null;

            RegistryKey calmeVia30Regkey = Registry.LocalMachine.OpenSubKey("Software\\CALMEVIA30", true);
            string mystrUpdateUrl = calmeVia30Regkey.GetValue("UpdateUrlHeader").ToString() + "/calmevia30.xml";
            if (Win32Api.DownloadURLToFile(mystrUpdateUrl, "\\ResidentFlash\\CALMEVIA30\\calmevia30.xml"))
            {
                try
                {
                    // The file is read with the device's default code page rather than UTF-8, and
                    // the text is then handed to LoadXml.
                    sr = new StreamReader("\\ResidentFlash\\CALMEVIA30\\calmevia30.xml", Encoding.Default);
                    string dd = sr.ReadToEnd();
                    sr.Close();
                    XmlDocument xmlDoc = new XmlDocument();
                    xmlDoc.XmlResolver = null;
                    xmlDoc.LoadXml(dd);
                    XmlNodeList xnList = xmlDoc.GetElementsByTagName("version");
                    foreach (XmlNode xn in xnList)
                    {
                        mynewver = xn.InnerText;
                    }
                    xnList = xmlDoc.GetElementsByTagName("md5");
                    foreach (XmlNode xn in xnList)
                    {
                        strMD5 = xn.InnerText;
                    }
                }
                catch (Exception e)
                {
                    // A parse failure clears the version so that UpdateThread treats it like a
                    // failed download. strMD5 may still hold whatever was set before the failure.
                    mynewver = "";
                }
                sr.Close();              
                File.Delete("\\ResidentFlash\\CALMEVIA30\\calmevia30.xml");
                return mynewver;
            }
            return "";
        }
        #region 窗口加载
        /// <summary>
        /// Runs once when the form loads. If the registry key or any of the required UrlHeader,
        /// CompanyInfo, LoginUrlHeader and DownWavUrlHeader values is missing, it shows an error
        /// and closes the form. It then seeds optional values, creates the shared quit event,
        /// detects the device type, sets the Wi-Fi and Bluetooth icons, hides the system taskbar,
        /// starts the worker threads and prunes old log files.
        /// </summary>
        private void Form1_Load(object sender, EventArgs e)
        {
            //初始化注册表项
            RegistryKey calmeVia30Regkey = Registry.LocalMachine.OpenSubKey("Software\\CALMEVIA30", true);
            if (calmeVia30Regkey == null)
            {
                MessageErrorInfoForm mmeif = new MessageErrorInfoForm("HLM\\SW\\CALMEVIA30不存在，请重新安装软件", "", "确定", "") { Location = new Point(20, 89) };
                mmeif.ShowDialog();
                this.Close();
                return;
            }
            if (calmeVia30Regkey.GetValue("UrlHeader") == null)
            {
                MessageErrorInfoForm mmeif = new MessageErrorInfoForm("UrlHeader子键不存在，请重新安装软件", "", "确定", "") { Location = new Point(20, 89) };
                mmeif.ShowDialog();
                this.Close();
                return;
            }
            if (calmeVia30Regkey.GetValue("CompanyInfo") == null)
            {
                MessageErrorInfoForm mmeif = new MessageErrorInfoForm("CompanyInfo子键不存在，请重新安装软件", "", "确定", "") { Location = new Point(20, 89) };
                mmeif.ShowDialog();
                this.Close();
                return;
            }
            if (calmeVia30Regkey.GetValue("LoginUrlHeader") == null)
            {
                MessageErrorInfoForm mmeif = new MessageErrorInfoForm("LoginUrlHeader子键不存在，请重新安装软件", "", "确定", "") { Location = new Point(20, 89) };
                mmeif.ShowDialog();
                this.Close();
                return;
            }
            if (calmeVia30Regkey.GetValue("DownWavUrlHeader") == null)
            {
                MessageErrorInfoForm mmeif = new MessageErrorInfoForm("DownWavUrlHeader子键不存在，请重新安装软件", "", "确定", "") { Location = new Point(20, 89) };
                mmeif.ShowDialog();
                this.Close();
                return;
            }
            // Optional values get defaults only when absent, so values set by the user or an
            // installer survive. The print and sound switches are written as DWORDs.
            if (calmeVia30Regkey.GetValue("UpdateUrlHeader") == null)
            {
                calmeVia30Regkey.SetValue("UpdateUrlHeader", "http://203.0.113.9/dmp/uppda");
            }
            if (calmeVia30Regkey.GetValue("CVersion") == null)
            {
                calmeVia30Regkey.SetValue("CVersion", "1.0");
            }
            if (calmeVia30Regkey.GetValue("SelectPrint") == null)
            {
                calmeVia30Regkey.SetValue("SelectPrint", "1", RegistryValueKind.DWord);
            }
            if (calmeVia30Regkey.GetValue("SelectPlaySound") == null)
            {
                calmeVia30Regkey.SetValue("SelectPlaySound", "1", RegistryValueKind.DWord);
            }
            if (calmeVia30Regkey.GetValue("SelectPrintFee") == null)
            {
                calmeVia30Regkey.SetValue("SelectPrintFee", "1", RegistryValueKind.DWord);
            }
            if (calmeVia30Regkey.GetValue("PrintLength") == null)
            {
                calmeVia30Regkey.SetValue("PrintLength", "6", RegistryValueKind.DWord);
            }
            if (calmeVia30Regkey.GetValue("PrintWidth") == null)
            {
                calmeVia30Regkey.SetValue("PrintWidth", "4", RegistryValueKind.DWord);
            }
            if (calmeVia30Regkey.GetValue("PrintCharCount") == null)
            {
                calmeVia30Regkey.SetValue("PrintCharCount", "4", RegistryValueKind.DWord);
            }

            // Created before QuitThread and WifiRSSIThread start, because both wait on it. It is
            // manual-reset and starts unset.
            Win32Api.mQuitEvent = new ManualResetEvent(false);

            Win32Api.strCompanyInfo = calmeVia30Regkey.GetValue("CompanyInfo").ToString();
            lbCompanyInfo.Text = calmeVia30Regkey.GetValue("CompanyInfo").ToString();
            // Sets the wave output volume to the maximum for both channels through Win32Api.
            Win32Api.waveOutSetVolume((System.IntPtr)0, 0xffffffff);
            pBUserLgin.Image = Properties.Resources.calmevia_bg_user_login;
            pBLoginButton.Image = Properties.Resources.calmevia_userlogin_button;
            pBOffLineLoginButton.Image = Properties.Resources.calmevia_userlogin_button_offline;

            // Device detection by probe. If the D300SysUI version call succeeds, the type is
            // "SEUIC". Any exception, including a missing native library, selects "UROVO". Every
            // later switch on Win32Api.strDeviceType depends on this.
            try
            {
                D300SysUI.Version();
                Win32Api.strDeviceType = "SEUIC";
            }
            catch (System.Exception ex)
            {
                Win32Api.strDeviceType = "UROVO";
            }

            
            switch (Win32Api.strDeviceType)
            {
                case "UROVO":
                    try
                    {
                        if (Urovo.Device.GetWlanPowerStatus() == 1)
                        {
                            pbWifiCfg.Image = Properties.Resources.calmevia_button_wireless_login;
                        }
                        else 
                        {
                            pbWifiCfg.Image = Properties.Resources.calmevia_button_wireless_closed_login;
                        }
                        // If Bluetooth is already powered, the code tries to open the printer on
                        // the given port and baud rate, and a success lights the Bluetooth icon.
                        // If Bluetooth is off, the code only tries to power it on: the icon stays
                        // in the closed state either way, and an error box appears only when
                        // enabling fails.
                        if (Urovo.Device.GetBthPowerStatus() == 1)
                        {
                            if (JQSDK_ZH.JQSDK_JPL.jq_printer_open(8, 115200))
                            {
                                pbBTCfg.Image = Properties.Resources.calmevia_button_bt_login;
                            }
                            else
                            {
                                pbBTCfg.Image = Properties.Resources.calmevia_button_bt_closed_login;
                            }
                        }
                        else
                        {
                            if (!Urovo.Device.EnableBthModule())
                            {
                                pbBTCfg.Image = Properties.Resources.calmevia_button_bt_closed_login;
                                MessageErrorInfoForm mmeif = new MessageErrorInfoForm("打开蓝牙模块失败", "", "确定", "") { Location = new Point(20, 89) };
                                mmeif.ShowDialog();
                            }
                            else
                            {
                                pbBTCfg.Image = Properties.Resources.calmevia_button_bt_closed_login;
                            }
                        }
                    }
                    catch (System.Exception ex)
                    {
                        pbWifiCfg.Image = Properties.Resources.calmevia_button_wireless_closed_login;
                        pbBTCfg.Image = Properties.Resources.calmevia_button_bt_closed_login;
                    }
                    break;
                case "SEUIC":
                    try
                    {
                        // Starts the device on input method index 2 while bIM is still false, so
                        // the first tap on pBInputMode switches to the number method.
                        D300SysUI.SetCurrentIMByIndex(2);
                        if (D300SysUI.GetWifiStatus())
                        {
                            pbWifiCfg.Image = Properties.Resources.calmevia_button_wireless_login;
                        }
                        else
                        {
                            pbWifiCfg.Image = Properties.Resources.calmevia_button_wireless_closed_login;
                        }
                        if (D300SysUI.BTGetStatus() == 1)
                        {
                            if (JQSDK_ZH.JQSDK_JPL.jq_printer_open(8, 115200))
                            {
                                pbBTCfg.Image = Properties.Resources.calmevia_button_bt_login;
                            }
                            else
                            {
                                pbBTCfg.Image = Properties.Resources.calmevia_button_bt_closed_login;
                            }
                        }
                        else
                        {
                            if (!D300SysUI.BTEnable())
                            {
                                pbBTCfg.Image = Properties.Resources.calmevia_button_bt_closed_login;
                                MessageErrorInfoForm mmeif = new MessageErrorInfoForm("打开蓝牙模块失败", "", "确定", "") { Location = new Point(20, 89) };
                                mmeif.ShowDialog();
                            }
                            else
                            {
                                pbBTCfg.Image = Properties.Resources.calmevia_button_bt_closed_login;
                            }
                        }
                    }
                    catch (System.Exception ex)
                    {
                        pbWifiCfg.Image = Properties.Resources.calmevia_button_wireless_closed_login;
                        pbBTCfg.Image = Properties.Resources.calmevia_button_bt_closed_login;
                    }
                    break;
                default:
                    break;
            }

            // Hides the system taskbar (show command 0). The Escape handler and safeQuit bring it
            // back with show command 5 before the form closes.
            Win32Api.ShowWindow(Win32Api.FindWindow("HHTaskBar", null), 0);

            // Under Mono a hidden control's window belongs to the thread that first shows it, so the
            // status line and progress bar get theirs here, before the update thread shows them.
            IntPtr hStatusInfo = lbStatusInfo.Handle;
            // Both handles are read on the UI thread before UpdateThread starts, so that the two
            // controls already have their windows when that thread first makes them visible.
            IntPtr hUpdateProgress = pbUpdateProgress.Handle;
            thTRD = new Thread(new ThreadStart(UpdateThread));
            thTRD.IsBackground = true;
            thTRD.Start();

            // The Wi-Fi poller is skipped when Win32Api.bVirtualMachineDebug is set, which leaves
            // thTRDWifi null.
            if (!Win32Api.bVirtualMachineDebug)
            {
                thTRDWifi = new Thread(new ThreadStart(WifiRSSIThread));
                thTRDWifi.IsBackground = true;
                thTRDWifi.Start();
            }
            
            thTRDQuit = new Thread(new ThreadStart(QuitThread));
            thTRDQuit.IsBackground = true;
            thTRDQuit.Start();
            
            //创建截图目录和日志目录，删除过期的截图和日志
            string mystrPrintDir = @"\ResidentFlash\CALMEVIA30\LOG\";
            DateTime mydtNow;
            DateTime mydt7;
            string[] files;
            FileInfo fileInfo;
            // Creates the LOG folder on first run. On later runs it deletes every file in it whose
            // creation time is more than 7 days before now.
            if (!Directory.Exists(mystrPrintDir))
            {
                Directory.CreateDirectory(mystrPrintDir);
            }
            else
            {
                mydtNow = DateTime.Now;
                mydt7 = mydtNow.AddDays(-7);
                files = Directory.GetFiles(mystrPrintDir);

                foreach (string fPath in files)
                {
                    fileInfo = new FileInfo(fPath);
                    if (fileInfo.CreationTime < mydt7)
                    {
                        File.Delete(fPath);
                    }
                }
            }
            // Per-device housekeeping of the offline log and async cache folders. "UROVO" uses
            // \ResidentFlash and "SEUIC" uses \Storage Card, and the two branches otherwise match.
            // Any exception in a branch is swallowed, so a missing card does not stop the login
            // screen.
            switch (Win32Api.strDeviceType)
            {
                case "UROVO":
                    #region
                    try
                    {
                        //创建截图目录和日志目录，删除过期的截图和日志
                        string mystrUROVOPrintDir = @"\ResidentFlash\CALMEVIA30OFFLINELOG\";
                        DateTime mydtUROVONow;
                        DateTime mydt3;
                        string[] mydt3files;
                        FileInfo mydtPicFileInfo;
                        if (!Directory.Exists(mystrUROVOPrintDir))
                        {
                            Directory.CreateDirectory(mystrUROVOPrintDir);
                        }
                        else
                        {
                            mydtUROVONow = DateTime.Now;
                            // Offline logs are kept for 3 days. Each file created before now minus
                            // 3 days is deleted.
                            mydt3 = mydtUROVONow.AddDays(-3);
                            mydt3files = Directory.GetFiles(mystrUROVOPrintDir);

                            foreach (string fPath in mydt3files)
                            {
                                mydtPicFileInfo = new FileInfo(fPath);
                                if (mydtPicFileInfo.CreationTime < mydt3)
                                {
                                    File.Delete(fPath);
                                }
                            }
                        }

                        //创建缓存离线信息目录
                        string mystrUROVOAsyncDir = @"\ResidentFlash\CALMEVIA30ASYNCLOG\";
                        // A newly created cache folder starts with AsyncIndex at 0, because no
                        // cached data exists yet.
                        if (!Directory.Exists(mystrUROVOAsyncDir))
                        {
                            Directory.CreateDirectory(mystrUROVOAsyncDir);
                            calmeVia30Regkey.SetValue("AsyncIndex", 0, RegistryValueKind.DWord);
                        }
                        else
                        {
                            int mydt3filessize = 0;

                            #region
                            if (calmeVia30Regkey.GetValue("AsyncIndex") == null)
                            {
                                calmeVia30Regkey.SetValue("AsyncIndex", "0", RegistryValueKind.DWord);
                            }
                            else
                            {
                                mydt3filessize = int.Parse(calmeVia30Regkey.GetValue("AsyncIndex").ToString());
                            }

                            // FileMode.OpenOrCreate creates an empty ASYNCLOG.txt if none exists.
                            // If AsyncIndex points past the end of the file it is pulled back to
                            // the file length, for example an index of 4096 with a 1000-byte file
                            // becomes 1000, and a missing file resets it to 0. This check has to
                            // run before Win32Api.CheckAsyncDataRecord reads the index.
                            FileStream fs = new FileStream(@"\ResidentFlash\CALMEVIA30ASYNCLOG\ASYNCLOG.txt", FileMode.OpenOrCreate);
                            FileInfo fio = new FileInfo(@"\ResidentFlash\CALMEVIA30ASYNCLOG\ASYNCLOG.txt");
                            if (fio.Length < mydt3filessize)
                            {

                                calmeVia30Regkey.SetValue("AsyncIndex", fio.Length, RegistryValueKind.DWord);
                            }

                            fs.Close();
                            Win32Api.CheckAsyncDataRecord();
                            #endregion
                        }
                    }
                    catch (System.Exception ex)
                    {

                    }
                    break;
                #endregion
                case "SEUIC":
                    #region
                    // Same folder housekeeping as the branch above, applied to the storage card
                    // paths.
                    try
                    {
                        //创建截图目录和日志目录，删除过期的截图和日志
                        string mystrUROVOPrintDir = @"\Storage Card\CALMEVIA30OFFLINELOG\";
                        DateTime mydtUROVONow;
                        DateTime mydt3;
                        string[] mydt3files;
                        FileInfo mydtPicFileInfo;
                        if (!Directory.Exists(mystrUROVOPrintDir))
                        {
                            Directory.CreateDirectory(mystrUROVOPrintDir);
                        }
                        else
                        {
                            mydtUROVONow = DateTime.Now;
                            mydt3 = mydtUROVONow.AddDays(-3);
                            mydt3files = Directory.GetFiles(mystrUROVOPrintDir);

                            foreach (string fPath in mydt3files)
                            {
                                mydtPicFileInfo = new FileInfo(fPath);
                                if (mydtPicFileInfo.CreationTime < mydt3)
                                {
                                    File.Delete(fPath);
                                }
                            }
                        }

                        //创建缓存离线信息目录
                        string mystrUROVOAsyncDir = @"\Storage Card\CALMEVIA30ASYNCLOG\";
                        if (!Directory.Exists(mystrUROVOAsyncDir))
                        {
                            Directory.CreateDirectory(mystrUROVOAsyncDir);
                            calmeVia30Regkey.SetValue("AsyncIndex", 0, RegistryValueKind.DWord);
                        }
                        else
                        {
                            int mydt3filessize=0;

                            #region
                            if (calmeVia30Regkey.GetValue("AsyncIndex") == null)
                            {
                                calmeVia30Regkey.SetValue("AsyncIndex", "0", RegistryValueKind.DWord);
                            }
                            else
                            {
                                mydt3filessize = int.Parse(calmeVia30Regkey.GetValue("AsyncIndex").ToString());
                            }

                            FileStream fs = new FileStream(@"\Storage Card\CALMEVIA30ASYNCLOG\ASYNCLOG.txt", FileMode.OpenOrCreate);
                            FileInfo fio = new FileInfo(@"\Storage Card\CALMEVIA30ASYNCLOG\ASYNCLOG.txt");
                            if (fio.Length < mydt3filessize)
                            {

                                calmeVia30Regkey.SetValue("AsyncIndex", fio.Length, RegistryValueKind.DWord);
                            }

                            fs.Close();
                            Win32Api.CheckAsyncDataRecord();
                            #endregion
                        }
                    }
                    catch (System.Exception)
                    {
                        //do nothing
                    }
                    break;
                #endregion
                default:
                    break;
            }
        }

        #endregion

        #region 线程处理
        //登录服务器线程HttpRequest
        private void HttpLoginRequestThread()
        {
            // Login worker started by pBLoginButton_Click. While the request is pending it shows
            // the pressed button image, then posts strParam with a 60 s timeout. An empty reply
            // returns at once, leaving the pressed image on the button. Otherwise it reads the
            // last statuscode element and hands off to the success or error handler.
            XmlDocument xmlDoc = null;
            XmlNodeList xnList = null;
            safeSetpBLoginButtonPicture(Properties.Resources.calmevia_userlogin_button_clicked);
            strHttpResponse = Win32Api.HttpSubmitLoginRequest(strParam, 60000);
            
            if (strHttpResponse.Length == 0)
            {
                bLogining = false;
                return;
            }
            try
            {
                //XML parse
                xmlDoc = new XmlDocument();
                xmlDoc.XmlResolver = null;
                xmlDoc.LoadXml(strHttpResponse);
                //Status Code
                xnList = xmlDoc.GetElementsByTagName("statuscode");
                foreach (XmlNode xn in xnList)
                {
                    strStatusCode = xn.InnerText;
                }
                // The normal image is restored before either handler runs, because both can block
                // this thread on a modal form.
                safeSetpBLoginButtonPicture(Properties.Resources.calmevia_userlogin_button);
                // "000000" is the only status treated as success. Any other code, including an
                // empty one when the tag is missing, goes to the error path.
                if (strStatusCode == "000000")
                {
                    HandleLoginSuccess(ref strServerVersion, ref strUserName, ref strAuthToken, ref strRealName, ref strBranchName, ref strMenuID, xmlDoc, ref xnList);
                }
                else
                {
                    HandleLoginError(strStatusCode, ref strErrorInfo, xmlDoc, ref xnList);
                }
                bLogining = false;
            }
            catch (Exception e)
            {
                if (e.Message != "ThreadAbortException")
                {
                    MessageErrorInfoForm m = new MessageErrorInfoForm(e.Message.ToString(), e.Message + "\r\n" + e.StackTrace + "\r\n", "确定", "") { Location = new Point(20, 89) };
                    m.ShowDialog();
                }
                bLogining = false;
            }
        }
        #endregion
        #region 点击登录按钮
        /// <summary>
        /// The same button serves as the login button and the update-retry button. After a failed
        /// update it restarts UpdateThread and returns. While an update runs or either field is
        /// empty, it only resets the button image. Otherwise, if no login is already pending, it
        /// builds the request and starts HttpLoginRequestThread.
        /// </summary>
        private void pBLoginButton_Click(object sender, EventArgs e)
        {
            string strBegin = "j_username=";
            string strMiddle = "&j_password=";
            string strUsername = tBUsername.Text;
            string strPassword = tBPassword.Text;

            if (!bIsUpdating && bUpdateFail)
            {
                thTRD = new Thread(new ThreadStart(UpdateThread));
                thTRD.IsBackground = true;
                thTRD.Start();
                return;
            }

            if (bIsUpdating || strUsername == "" || strPassword == "")
            {
                pBLoginButton.Image = Properties.Resources.calmevia_userlogin_button;
            }
            else
            {
                if (!bLogining)
                {
                    bLogining = true;
                    #region 与服务器验证
                    lbStatusInfo.Visible = false;
                    lbStatusInfo.Text = "";
                    // Both fields are percent-encoded. For example, user "a b" with password "x&y"
                    // gives j_username=a%20b&j_password=x%26y, so an '&' or '=' typed into a field
                    // cannot split the query.
                    strParam = strBegin + Uri.EscapeDataString(strUsername) + strMiddle + Uri.EscapeDataString(strPassword);
                    thTRDSubmit = new Thread(new ThreadStart(HttpLoginRequestThread));
                    thTRDSubmit.IsBackground = true;
                    thTRDSubmit.Start();
                    #endregion         
                }
            }
        }
        #endregion

        /// <summary>
        /// Copies the last serverversion, username, authtoken, realname, branchname and menuids
        /// elements into the caller's fields through ref. A missing tag leaves that field at its
        /// previous value. It then opens the main menu modally, which blocks the login worker until
        /// the menu closes, and afterwards clears both text boxes, leaving focus in the user name
        /// box.
        /// </summary>
        private void HandleLoginSuccess(ref string strServerVersion, ref string strUserName, ref string strAuthToken, ref string strRealName, ref string strBranchName, ref string strMenuID, XmlDocument xmldoc, ref XmlNodeList xnList)
        {
            xnList = xmldoc.GetElementsByTagName("serverversion");
            foreach (XmlNode xn in xnList)
            {
                strServerVersion = xn.InnerText;
            }
            xnList = xmldoc.GetElementsByTagName("username");
            foreach (XmlNode xn in xnList)
            {
                strUserName = xn.InnerText;
            }
            xnList = xmldoc.GetElementsByTagName("authtoken");
            foreach (XmlNode xn in xnList)
            {
                strAuthToken = xn.InnerText;
            }
            xnList = xmldoc.GetElementsByTagName("realname");
            foreach (XmlNode xn in xnList)
            {
                strRealName = xn.InnerText;
            }
            xnList = xmldoc.GetElementsByTagName("branchname");
            foreach (XmlNode xn in xnList)
            {
                strBranchName = xn.InnerText;
            }
            xnList = xmldoc.GetElementsByTagName("menuids");
            foreach (XmlNode xn in xnList)
            {
                strMenuID = xn.InnerText;
            }

            MainMenuForm menuform = new MainMenuForm(strUserName, strAuthToken, strRealName, strBranchName, strMenuID);
            menuform.ShowDialog();

            safeSetPasswordText("");
            safeSetUserNameText("");
        }

        /// <summary>
        /// Shows the text of the last errorinfo element in a modal box. When the tag is missing,
        /// the previous strErrorInfo value is shown.
        /// </summary>
        private void HandleLoginError(string strStatusCode, ref string strErrorInfo, XmlDocument xmldoc, ref XmlNodeList xnList)
        {
            xnList = xmldoc.GetElementsByTagName("errorinfo");
            foreach (XmlNode xn in xnList)
            {
                strErrorInfo = xn.InnerText;
            }
            MessageErrorInfoForm mmeif = new MessageErrorInfoForm(strErrorInfo, "", "确定", "") { Location = new Point(20, 89) };
            mmeif.ShowDialog(); 
        }

        #region
        /// <summary>
        /// Enter acts as a login click. Escape asks for confirmation while no update is running,
        /// then aborts the workers, restores the taskbar and closes the form. F11 and F12 toggle
        /// the software input panel, using the shared Win32Api.bSIP flag to remember its state.
        /// </summary>
        private void FormLogin_KeyDown(object sender, KeyEventArgs e)
        {
            MessageErrorInfoForm mer;
            switch (e.KeyCode)
            {
                case Keys.Enter:
                    // Passing null and EventArgs.Empty is enough here, because the click handler
                    // reads only the text boxes and the flags.
                    pBLoginButton_Click(null, EventArgs.Empty);
                    break;
                case Keys.Escape:
                    if (!bIsUpdating)
                    {
                        mer = new MessageErrorInfoForm("确定退出程序？", "", "确定", "取消") { Location = new Point(20, 89) };
                        mer.ShowDialog();
                        if (mer.bOK)
                        {
                            thTRD.Abort();
                            if (!Win32Api.bVirtualMachineDebug)
                            {
                                thTRDWifi.Abort();
                            }
                            if (thTRDSubmit != null)
                            {
                                thTRDSubmit.Abort();
                            }
                            thTRDQuit.Abort();
                            Win32Api.ShowWindow(Win32Api.FindWindow("HHTaskBar", null), 5);
                            this.Close();
                        }
                    }
                    break;
                #region F11及F12屏蔽 按键
                case Keys.F11:
                case Keys.F12:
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
                #endregion
                default:
                    break;
            }
        }

        private void FormLogin_KeyPress(object sender, KeyPressEventArgs e)
        {

        }
        #endregion
        #region 安全代理相关函数

        //设置进度条
        private void safeSetProgress(int iProgress)
        {
            // Each safe* helper follows the same pattern. When called from a worker, the change is
            // wrapped in a delegate and run on the control's UI thread with Invoke, which blocks
            // until it finishes. When already on the UI thread, the change is applied directly.
            if (pbUpdateProgress.InvokeRequired)
            {
                _SafeSetProgressCall d = new _SafeSetProgressCall((int iprogress) =>
                {
                    pbUpdateProgress.Value = iprogress;
                });
                pbUpdateProgress.Invoke(d, new object[] { iProgress });
            }
            else
            {
                pbUpdateProgress.Value = iProgress;
                
            }
        }

        private void safeSetStateText(string strText)
        {
            if (lbStatusInfo.InvokeRequired)
            {
                _SafeSetStateTextCall d = new _SafeSetStateTextCall((string strtext) =>
                {
                    lbStatusInfo.Text = strtext;
                });
                lbStatusInfo.Invoke(d, new object[] { strText });
            }
            else
            {
                lbStatusInfo.Text = strText;
            }
        }

        private void safeSetUserNameText(string strText)
        {
            if (tBUsername.InvokeRequired)
            {
                // Besides setting the text, the helper moves focus to the user name box, which is
                // why HandleLoginSuccess clears the user name last.
                _SafeSetUserNameTextCall d = new _SafeSetUserNameTextCall((string strtext) =>
                {
                    tBUsername.Text = strtext;
                    tBUsername.Focus();
                });
                tBUsername.Invoke(d, new object[] { strText });
            }
            else
            {
                tBUsername.Text = strText;
                tBUsername.Focus();
            }
        }

        //设置密码输入框为字符串strText
        private void safeSetPasswordText(string strText)
        {
            if (tBPassword.InvokeRequired)
            {
                // After replacing the text, the helper collapses the selection to a caret at
                // iCurLocate, so the cursor position survives the replacement.
                _SafeSetPasswordTextCall d = new _SafeSetPasswordTextCall((string strtext) =>
                {
                    tBPassword.Text = strtext;
                    tBPassword.Select(iCurLocate, 0);
                });
                tBPassword.Invoke(d, new object[] { strText });
            }
            else
            {
                tBPassword.Text = strText;
                tBPassword.Select(iCurLocate, 0);
            }
        }

        //设置登录主界面的时间
        private void safeSetTimeText(string strText)
        {
            if (lbTime.InvokeRequired)
            {
                _SafeSetTimeTextCall d = new _SafeSetTimeTextCall((string strtext) =>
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

        //设置Wifi信号图片
        private void safeSetWifiPicture(Bitmap bmpFile)
        {
            if (pbWifiCfg.InvokeRequired)
            {
                _SafeSetWifiPictureCall d = new _SafeSetWifiPictureCall((Bitmap bmpfile) =>
                {
                    pbWifiCfg.Image = bmpfile;
                });
                pbWifiCfg.Invoke(d, new object[] { bmpFile });
            }
            else
            {
                pbWifiCfg.Image = bmpFile;
            }
        }

        //设置登录/更新按钮图片
        private void safeSetpBLoginButtonPicture(Bitmap bmpFile)
        {
            if (pBLoginButton.InvokeRequired)
            {
                _SafeSetpBLoginButtonPictureCall d = new _SafeSetpBLoginButtonPictureCall((Bitmap bmpfile) =>
                {
                    pBLoginButton.Image = bmpfile;
                });
                pBLoginButton.Invoke(d, new object[] { bmpFile });
            }
            else
            {
                pBLoginButton.Image = bmpFile;
            }
        }

        //设置输入法图片
        private void safeSetInputModePicture(Bitmap bmpFile)
        {
            if (pBInputMode.InvokeRequired)
            {
                _SafeSetInputModePictureCall d = new _SafeSetInputModePictureCall((Bitmap bmpfile) =>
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

        //设置登录按钮可见性
        private void safeSetpBLoginButtonVisible(bool Visible)
        {
            if (pBLoginButton.InvokeRequired)
            {
                _SafeSetpBLoginButtonVisibleCall d = new _SafeSetpBLoginButtonVisibleCall((bool visible) =>
                {
                    pBLoginButton.Visible = visible;
                });
                pBLoginButton.Invoke(d, new object[] { Visible });
            }
            else
            {
                pBLoginButton.Visible = Visible;
            }
        }

        //设置进度条可见性
        private void safeSetProgressVisible(bool Visible)
        {
            if (pbUpdateProgress.InvokeRequired)
            {
                _SafeSetProgressVisibleCall d = new _SafeSetProgressVisibleCall((bool visible) =>
                {
                    pbUpdateProgress.Visible = visible;
                });
                pbUpdateProgress.Invoke(d, new object[] { Visible });
            }
            else
            {
                pbUpdateProgress.Visible = Visible;
            }
        }

        //设置登录主界面的状态栏文本可见性
        private void safeSetStatusInfoVisible(bool Visible)
        {
            if (lbStatusInfo.InvokeRequired)
            {
                _SafeSetStatusInfoVisibleCall d = new _SafeSetStatusInfoVisibleCall((bool visible) =>
                {
                    lbStatusInfo.Visible = visible;
                });
                lbStatusInfo.Invoke(d, new object[] { Visible });
            }
            else
            {
                lbStatusInfo.Visible = Visible;
            }
        }

        
        /// <summary>
        /// Teardown used by QuitThread. It aborts the update, Wi-Fi and login threads with short
        /// pauses between them, restores the taskbar, and then closes the form on its UI thread.
        /// Any exception other than one whose message matches the compared text is shown in an
        /// error box.
        /// </summary>
        private void safeQuit()
        {
            try
            {
                thTRD.Abort();
                Thread.Sleep(200);
                if (!Win32Api.bVirtualMachineDebug)
                {
                    thTRDWifi.Abort();
                    Thread.Sleep(200);
                }
                if (thTRDSubmit != null)
                {
                    thTRDSubmit.Abort();
                    Thread.Sleep(200);
                }
                Win32Api.ShowWindow(Win32Api.FindWindow("HHTaskBar", null), 5);

                if (this.InvokeRequired)
                {
                    _SafeQuitCall c = new _SafeQuitCall(() =>
                    {
                        this.Close();
                    });
                    this.Invoke(c);
                }
                else
                {
                    this.Close();
                }
            }
            catch (Exception e)
            {
                if (e.Message != "ThreadAbortException")
                {
                    MessageErrorInfoForm m = new MessageErrorInfoForm(e.Message.ToString(), e.Message + "\r\n" + e.StackTrace + "\r\n", "确定", "") { Location = new Point(20, 89) };
                    m.ShowDialog();
                }
            }
        }

        private delegate void _SafeClickButtonCall();
        /// <summary>
        /// Runs pBCaps_Click on the UI thread, so that bCP is refreshed from the Caps Lock state
        /// there on each poll.
        /// </summary>
        private void safeClickButton()
        {
            if (this.InvokeRequired)
            {
                _SafeClickButtonCall c = new _SafeClickButtonCall(() =>
                {
                    pBCaps_Click(null, null);
                });
                this.Invoke(c);
            }
            else
            {
                pBCaps_Click(null, null);
            }
        }

        private delegate void _SafeCloseFormCall();
        /// <summary>
        /// Closes ImportSubmitForm on that form's own thread when the field is set, and does
        /// nothing when it is null.
        /// </summary>
        private void safeCloseForm()
        {
            if (this.ImportSubmitForm != null)
            {
                if (this.ImportSubmitForm.InvokeRequired)
                {
                    _SafeCloseFormCall c = new _SafeCloseFormCall(() =>
                    {
                        this.ImportSubmitForm.Close();
                    });
                    this.ImportSubmitForm.Invoke(c);
                }
                else
                {
                    this.ImportSubmitForm.Close();
                }
            }
        }

        #endregion
        /// <summary>
        /// Turns the wireless radio on if it is off, using the SDK for the detected device type. If
        /// enabling fails, it shows an error and stops. Otherwise, or if the SDK throws, it shows
        /// the software input panel, records that in Win32Api.bSIP, and broadcasts a fixed message
        /// through Win32Api.PostMessage.
        /// </summary>
        private void pbWifiCfg_Click(object sender, EventArgs e)
        {
            switch (Win32Api.strDeviceType)
            {
                case "UROVO":
                    try
                    {
                        if (Urovo.Device.GetWlanPowerStatus() == 0)
                        {
                            if (!Urovo.Device.EnableWlanModule())
                            {
                                MessageErrorInfoForm mmeif1 = new MessageErrorInfoForm("打开无线网卡失败", "", "确定", "") { Location = new Point(20, 89) };
                                mmeif1.ShowDialog();
                                return;
                            }
                        }
                    }
                    catch (System.Exception ex)
                    {
                        //do nothing
                    }
                    break;
                case "SEUIC":
                    try
                    {
                        if (!D300SysUI.GetWifiStatus())
                        {
                            if (!D300SysUI.EnableWifi())
                            {
                                MessageErrorInfoForm mmeif1 = new MessageErrorInfoForm("打开无线网卡失败", "", "确定", "") { Location = new Point(20, 89) };
                                mmeif1.ShowDialog();
                                return;
                            }
                        }
                    }
                    catch (System.Exception ex)
                    {
                        //do nothing
                    }
                    break;
                default:
                    break;
            }
            Win32Api.SipShowIM(Win32Api.SIPF_ON);
            Win32Api.bSIP = true;
            Win32Api.PostMessage((IntPtr)Win32Api.HWND_BROADCAST, 0x8064, 1, (IntPtr)515);
        }

        /// <summary>
        /// Opens the printer setup dialog modally. Afterwards the icon is lit if the dialog reports
        /// a connection, or if a direct open of the printer on port 8 at 115200 succeeds. Otherwise
        /// the closed icon is shown. Exceptions are ignored, and the icon then keeps its previous
        /// image.
        /// </summary>
        private void pbBTCfg_Click(object sender, EventArgs e)
        {
            BTPrinterCfgForm mmeif = new BTPrinterCfgForm();
            mmeif.ShowDialog();
            try
            {
                if (mmeif.bConnected)
                {
                    pbBTCfg.Image = Properties.Resources.calmevia_button_bt_login;
                }
                else
                {
                    if (JQSDK_ZH.JQSDK_JPL.jq_printer_open(8, 115200))
                    {
                        pbBTCfg.Image = Properties.Resources.calmevia_button_bt_login;
                    }
                    else
                    {
                        pbBTCfg.Image = Properties.Resources.calmevia_button_bt_closed_login;
                    }
                }
            }
            catch (Exception ex)
            { }
        }

        private void tBUsername_GotFocus(object sender, EventArgs e)
        {
        }

        private void tBUsername_LostFocus(object sender, EventArgs e)
        {
        }

        private void tBPassword_GotFocus(object sender, EventArgs e)
        {
        }

        private void tBPassword_LostFocus(object sender, EventArgs e)
        {
        }

        private void tBPassword_TextChanged(object sender, EventArgs e)
        {
            return;
        }

        /// <summary>
        /// The pressed image shows keyboard focus on the picture button, and the LostFocus handler
        /// restores the normal image.
        /// </summary>
        private void pBLoginButton_GotFocus(object sender, EventArgs e)
        {
            pBLoginButton.Image = Properties.Resources.calmevia_userlogin_button_clicked;
        }

        private void pBLoginButton_LostFocus(object sender, EventArgs e)
        {
            pBLoginButton.Image = Properties.Resources.calmevia_userlogin_button;
        }

        /// <summary>
        /// Only the "SEUIC" device type switches input methods. It alternates between the number
        /// method and index 2, tracked by bIM, and the poller updates the icon on its next pass.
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
                            D300SysUI.SetNumberIM();
                            bIM = false;
                        }
                        else
                        {
                            D300SysUI.SetCurrentIMByIndex(2);
                            bIM = true;
                        }
                    }
                    catch (Exception err)
                    {

                    }
                    break;
                default:
                    break;
            }

        }

        /// <summary>
        /// Copies the current Caps Lock state into bCP. WifiRSSIThread calls this through
        /// safeClickButton each second, so taps on the icon are not needed to keep it current.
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
        /// Opens the offline operation screen modally. No login or update state is checked first.
        /// </summary>
        private void pBOffLineLoginButton_Click(object sender, EventArgs e)
        {
            OffLineOperateForm mmeif = new OffLineOperateForm();
            mmeif.ShowDialog();
        }

        /// <summary>
        /// Delegate types that the safe* helpers use to wrap their lambdas for Control.Invoke, one
        /// for each argument shape.
        /// </summary>
        private delegate void _SafeQuitCall();
        private delegate void _SafeSetInputModePictureCall(Bitmap bmpFile);
        private delegate void _SafeSetPasswordTextCall(string strText);
        private delegate void _SafeSetProgressCall(int iProgress);
        private delegate void _SafeSetProgressVisibleCall(bool Visible);
        private delegate void _SafeSetStateTextCall(string strText);
        private delegate void _SafeSetStatusInfoVisibleCall(bool Visible);
        private delegate void _SafeSetTimeTextCall(string strText);
        private delegate void _SafeSetUserNameTextCall(string strText);
        private delegate void _SafeSetWifiPictureCall(Bitmap bmpFile);
        private delegate void _SafeSetpBLoginButtonPictureCall(Bitmap bmpFile);
        private delegate void _SafeSetpBLoginButtonVisibleCall(bool Visible);
    }
}
