/*
 * Fetches a courier's end-of-shift delivery statistics from the server and shows them as count and
 * amount label pairs on a 240x320 form, while keeping a status strip up to date with WiFi,
 * Bluetooth printer, input mode and clock. Load first sets the status icons for the device type in
 * Win32Api.strDeviceType, then starts three background threads: a once-per-second status poller, a
 * thread that waits on Win32Api.mQuitEvent and closes the form, and a one-shot thread that sends
 * the HTTP request and parses the XML reply. Worker threads never touch controls directly; every
 * UI write goes through a safeSet helper that marshals to the UI thread with Invoke when needed.
 * Escape or the quit event aborts the workers before the form closes.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using System.Xml;

using CALMEVIA.Properties;
using JQSDK_ZH;
using D300CS = SEUIC.D300CS;

namespace CALMEVIA
{
    /// <summary>
    /// Form holding the statistics labels, the status icons and the three worker threads that feed
    /// them.
    /// </summary>
    public class DeliverPodStatistics : System.Windows.Forms.Form
    {
        /// <summary>
        /// Request parameter string, rebuilt by HttpStatisticsThread just before the single HTTP
        /// call.
        /// </summary>
        private string strParam;
        /// <summary>
        /// Token from the constructor, passed unchanged to Win32Api.HttpSubmitRequest.
        /// </summary>
        private string strAuthToken;
        /// <summary>
        /// Shown in the footer label and also sent as the username request value.
        /// </summary>
        private string strRealName;
        /// <summary>
        /// Text of the last statuscode element in the reply; only "000000" leads to the labels
        /// being filled.
        /// </summary>
        private string strStatusCode;
        /// <summary>
        /// Text of the last errorinfo element, shown in a dialog when the status code is not
        /// "000000".
        /// </summary>
        private string strErrorInfo;
        private string[] pstrDeliverID;
        private bool bDeliverListReady;
        private int iSuccess;
        /// <summary>
        /// Aborted by safeQuit and by Escape; it loops forever and has no other way to stop while
        /// the process runs.
        /// </summary>
        private Thread thTRDWifi;  //扫描关联WiFi信号线程
        /// <summary>
        /// Blocks on Win32Api.mQuitEvent; Escape aborts it, but safeQuit runs on it and so does not
        /// abort it.
        /// </summary>
        private Thread thTRDQuit;  //监听退出事件的线程
        /// <summary>
        /// Runs a single request; aborting it mid-call raises ThreadAbortException, which its catch
        /// block keeps silent.
        /// </summary>
        private Thread thTRDStatistics;  //统计请求线程
        /// <summary>
        /// Prefix of the request parameter string; the value after it names the server operation.
        /// </summary>
        private string strR = "&requestparam=";
        /// <summary>
        /// An empty reply is treated as "no answer": the busy image is hidden and no message is
        /// shown.
        /// </summary>
        private String strHttpResponse = "";
        /// <summary>
        /// Flipped only by pBInputMode_Click; true after it last chose IM index 2, false after it
        /// last chose the number IM.
        /// </summary>
        private bool bIM = false;  //InputMethod 输入法状态 默认是英文abc
        /// <summary>
        /// Copy of Win32Api.CapsLock, refreshed each second through safeClickButton; the SEUIC
        /// poller reads it to pick the A or abc icon.
        /// </summary>
        private bool bCP = false;  //CapsLock 大小写状态 默认是小写

        /// <summary>
        /// Only disposed when non-null; InitializeComponent here does not assign it.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.MainMenu mainMenu1;
        private System.Windows.Forms.PictureBox pBDeliverPodStatistics;
        private System.Windows.Forms.Label lbDeliverCwbNum;
        private System.Windows.Forms.Label lbDeliverCwbAmount;
        private System.Windows.Forms.Label lbLeavedNoPodCwbNum;
        private System.Windows.Forms.Label lbLeavedNoPodCwbAmount;
        private System.Windows.Forms.Label lbAllCwbNum;
        private System.Windows.Forms.Label lbAllCwbAmount;
        private System.Windows.Forms.Label lbSuccessCwbNum;
        private System.Windows.Forms.Label lbSuccessCwbAmount;
        private System.Windows.Forms.Label lbBackCwbNum;
        private System.Windows.Forms.Label lbBackCwbAmount;
        private System.Windows.Forms.Label lbLeavedCwbNum;
        private System.Windows.Forms.Label lbLeavedCwbAmount;
        private System.Windows.Forms.Label lbNopodCwbNum;
        private System.Windows.Forms.Label lbNopodCwbAmount;
        private System.Windows.Forms.Label lbPodNoConfirmCwb;
        private System.Windows.Forms.Label lbPodNoConfirmAmount;
        private System.Windows.Forms.Label lbNameAndBranch;
        private System.Windows.Forms.Label lbTime;
        private System.Windows.Forms.PictureBox pBBT;
        private System.Windows.Forms.PictureBox pBWiFi;
        private System.Windows.Forms.PictureBox pBDeliverPodStatisticsSubmit;
        private System.Windows.Forms.PictureBox pBInputMode;
        private System.Windows.Forms.PictureBox pBCaps;

        /// <summary>
        /// strUName is not stored. strRName is both displayed and later used as the username sent
        /// to the server.
        /// </summary>
        public DeliverPodStatistics(string strUName, string strAToken,
            string strRName , string strBName )
        {
            // Must run first, because the label written below is created here.
            InitializeComponent();
            this.strAuthToken = strAToken;
            this.strRealName = strRName;
            // Footer text joins company info, branch name and real name with single spaces, in
            // that order.
            this.lbNameAndBranch.Text = Win32Api.strCompanyInfo + " "
                + strBName + " " + strRName;
        }

        /// <summary>
        /// Order matters: images and device icons are set before any thread starts, and the
        /// statistics thread starts last, so a quick quit finds all three thread fields assigned.
        /// </summary>
        private void DeliverPodStatistics_Load(object sender, EventArgs e)
        {
            // The submit PictureBox doubles as the busy indicator and stays hidden (Visible false
            // in InitializeComponent) until the statistics thread shows it.
            this.pBDeliverPodStatisticsSubmit.Image = Resources.calmevia_button_deliverpod_statistics;
            this.pBDeliverPodStatistics.Image = Resources.calmevia_bg_deliverpod_statistics;

            #region START 初始化当前设备状态，显示设备状态图标
            // Any other device type leaves the WiFi, Bluetooth and input icons without an image
            // until the poller sets them; for unknown types the poller only updates the clock.
            switch (Win32Api.strDeviceType)
            {
                case "UROVO":
                    #region UROVO设备状态显示
                    // A throw from any device call here marks both WiFi and Bluetooth as closed,
                    // even if one of them was already set.
                    try
                    {
                        //WiFi
                        if (Urovo.Device.GetWlanPowerStatus() == 1)
                        {
                            this.pBWiFi.Image = Resources.calmevia_button_wireless;
                        }
                        else
                        {
                            this.pBWiFi.Image = Resources.calmevia_button_wireless_closed;
                        }
                        //Bt

                        if (Urovo.Device.GetBthPowerStatus() == 1)
                        {
                            // With Bluetooth powered, the icon shows connected only when the
                            // printer opens with the arguments 8 and 115200; a false return leaves
                            // it closed.
                            if (!JQSDK_JPL.jq_printer_open(8, 115200))
                            {
                                this.pBBT.Image = Resources.calmevia_button_bt_closed;
                            }
                            else
                            {
                                this.pBBT.Image = Resources.calmevia_button_bt;
                            }
                        }
                        else
                        {
                            // With Bluetooth off, the module is switched on and the icon stays
                            // closed either way; only a failed switch-on shows the modal error
                            // dialog.
                            if (Urovo.Device.EnableBthModule())
                            {
                                this.pBBT.Image = Resources.calmevia_button_bt_closed;
                            }
                            else
                            {
                                this.pBBT.Image = Resources.calmevia_button_bt_closed;
                                MessageErrorInfoForm errorinfoform = new MessageErrorInfoForm("打开蓝牙模块失败", "", "确定", "");
                                errorinfoform.Location = new Point(20, 89);
                                errorinfoform.ShowDialog();
                            }
                        }
                    }
                    catch (Exception)
                    {
                        this.pBWiFi.Image = Resources.calmevia_button_wireless_closed;
                        this.pBBT.Image = Resources.calmevia_button_bt_closed;
                    }
                    #endregion

                    #region 显示键盘模式
                    try
                    {
                        // Keyboard mode 0 maps to the 123 icon, 1 to abc and 2 to A; any other
                        // value or a thrown error falls back to 123.
                        switch (Urovo.Device.GetKeyboardMode())
                        {
                            case 0:
                                this.pBInputMode.Image = Resources.calmevia_button_input_123; break;
                            case 1:
                                this.pBInputMode.Image = Resources.calmevia_button_input_abc; break;
                            case 2:
                                this.pBInputMode.Image = Resources.calmevia_button_input_A; break;
                            default: this.pBInputMode.Image = Resources.calmevia_button_input_123; break;
                        }
                    }
                    catch (Exception)
                    {
                        this.pBInputMode.Image = Resources.calmevia_button_input_123;
                    } 
                    #endregion
                    break;

                // Same WiFi and Bluetooth logic as the UROVO branch but through D300SysUI calls;
                // the input icon is not set here and first appears when the poller runs, about one
                // second later.
                case "SEUIC":
                    #region SEUIC D300CS设备状态显示
                    try
                    {
                        //WiFi
                        if (D300CS.D300SysUI.GetWifiStatus())
                        {
                            this.pBWiFi.Image = Resources.calmevia_button_wireless;
                        }
                        else
                        {
                            this.pBWiFi.Image = Resources.calmevia_button_wireless_closed;
                        }
                        //Bt
                        if (D300CS.D300SysUI.BTGetStatus() == 1)
                        {
                            if (!JQSDK_JPL.jq_printer_open(8, 115200))
                            {
                                this.pBBT.Image = Resources.calmevia_button_bt_closed;
                            }
                            else
                            {
                                this.pBBT.Image = Resources.calmevia_button_bt;
                            }
                        }
                        else
                        {
                            if (D300CS.D300SysUI.BTEnable())
                            {
                                this.pBBT.Image = Resources.calmevia_button_bt_closed;
                            }
                            else
                            {
                                this.pBBT.Image = Resources.calmevia_button_bt_closed;
                                MessageErrorInfoForm errorinfoform = new MessageErrorInfoForm("打开蓝牙模块失败", "", "确定", "");
                                errorinfoform.Location = new Point(20, 89);
                                errorinfoform.ShowDialog();
                            }
                        }
                    }
                    catch (Exception)
                    {
                        this.pBWiFi.Image = Resources.calmevia_button_wireless_closed;
                        this.pBBT.Image = Resources.calmevia_button_bt_closed;
                    }
                    break; 
                    #endregion
                default:
                    break;
            }
            #endregion END

            //启动 检测是否有关连WiFi的线程
            thTRDWifi = new Thread(this.WifiRSSIThread);
            // Background threads do not keep the process alive once the foreground threads end.
            thTRDWifi.IsBackground = true;
            thTRDWifi.Start();
            //启动 监听退出事件的线程
            thTRDQuit = new Thread(this.QuitThread);  //启动监听退出线程
            // Must be started, or the quit event would never close this form.
            thTRDQuit.IsBackground = true;
            thTRDQuit.Start();

            //启动数据请求线程
            this.thTRDStatistics = new Thread(this.HttpStatisticsThread);
            // The request runs off the UI thread, so the form can paint while HttpSubmitRequest
            // blocks.
            thTRDStatistics.IsBackground = true;
            thTRDStatistics.Start();
        }

        /// <summary>
        /// Blocks until another part of the program signals the shared quit event, then closes this
        /// form. It is consumed once; the thread ends afterwards.
        /// </summary>
        private void QuitThread()  //监听按键（退回键）是否产生的事件方法
        {
            Win32Api.mQuitEvent.WaitOne();
            this.safeQuit();
        }

        /// <summary>
        /// Runs on the quit thread. It stops the two workers, then closes the form on the UI
        /// thread, because Close must not be called from a worker thread.
        /// </summary>
        private void safeQuit()
        {
            // If the request has already finished, Abort on the dead thread returns with no
            // effect; if it is still running, its catch block suppresses the dialog.
            this.thTRDStatistics.Abort();
            this.thTRDWifi.Abort();
            // InvokeRequired is true here in the usual case, since the caller is QuitThread; the
            // else branch covers a direct call from the UI thread.
            if (this.InvokeRequired)
            {
                _SafeQuitCall c = delegate
                {
                    this.Close();
                };
                this.Invoke(c);
            }
            else
            {
                this.Close();
            }
        }

        #region 归班统计
        /// <summary>
        /// Sends one request and fills the labels from the XML reply. The busy image is hidden on
        /// each exit path: empty reply, success, error status and exception.
        /// </summary>
        private void HttpStatisticsThread()  //HTTP服务导入请求线程
        {
            XmlDocument xmldoc = null;
            XmlNodeList nodelist = null;

            string strdelivercwbnum = "";
            string strdelivercwbamount = "";
            string strleavednopodcwbnum = "";
            string strleavednopodcwbamount = "";
            string strsuccesscwbnum = "";
            string strsuccesscwbamount = "";
            string strbackcwbnum = "";
            string strbackcwbamount = "";
            string strleavedcwbnum = "";
            string strleavedcwbamount = "";
            string strnopodcwbnum = "";
            string strnopodcwbamount = "";
            string strpodnoconfirmcwb = "";
            string strpodnoconfirmcwbamount = "";
            //请求参数
            string strP = "&username=";
            //服务器端逻辑调用标识   统计单元逻辑
            string strF = "0_0_0_P08";
            // With strRealName "abc" this yields
            // "&requestparam=deliverpod_statistics&username=abc"; the name is appended as-is with
            // no escaping.
            strParam = strR + "deliverpod_statistics" + strP + strRealName;
            // Waits 500 ms before the busy image appears and the request is sent.
            Thread.Sleep(500);
            // Swaps in the in-progress image before making the PictureBox visible, so the old
            // button image never flashes.
            safeSetDeliverPodStatisticsSubmitPicture(Resources.calmevia_button_statistics_ing);  //显示指定的PictureBox
            safeSetDeliverPodStatisticsVisible(true);

            // Blocks this thread until the server answers or the call gives up; the 10000 and true
            // arguments are passed straight to HttpSubmitRequest.
            strHttpResponse = Win32Api.HttpSubmitRequest(strF, strAuthToken, strParam, 10000, true);
            //发送Http请求
            if (strHttpResponse.Length == 0)
            {
                safeSetDeliverPodStatisticsVisible(false);
            }
            else
            {
                try
                {
                    //返回码000000是成功
                    xmldoc = new XmlDocument();
                    // Malformed XML throws here and lands in the catch block, which hides the busy
                    // image and shows the message.
                    xmldoc.LoadXml(strHttpResponse);
                    nodelist = xmldoc.GetElementsByTagName("statuscode");
                    //取出该节点返回状态码
                    foreach (XmlNode node in nodelist)
                    {
                        // If several statuscode elements exist, the last one wins. If there are
                        // none, the field keeps its previous value (null at first), and the else
                        // branch runs.
                        strStatusCode = node.InnerText;
                    }
                    //判断strStatusCode的返回值是否等于000000,如果等于的代码继续向下执行
                    if (strStatusCode == "000000")
                    {
                        // Each of the following loops writes its label once per matching element,
                        // so a missing element leaves that label blank and a repeated one leaves
                        // the last value.
                        nodelist = xmldoc.GetElementsByTagName("delivercwbnum");
                        foreach (XmlNode node in nodelist)
                        {
                            strdelivercwbnum = node.InnerText;
                            safeSetDeliverCwbNumText(strdelivercwbnum);
                        }
                        nodelist = xmldoc.GetElementsByTagName("delivercwbamount");
                        foreach (XmlNode node in nodelist)
                        {
                            strdelivercwbamount = node.InnerText;
                            safeSetDeliverCwbAmountText(strdelivercwbamount);
                        }
                        nodelist = xmldoc.GetElementsByTagName("leavednopodcwbnum");
                        foreach (XmlNode node in nodelist)
                        {
                            strleavednopodcwbnum = node.InnerText;
                            safeSetLeavedNoPodCwbNumText(strleavednopodcwbnum);
                        }
                        nodelist = xmldoc.GetElementsByTagName("leavednopodcwbamount");
                        foreach (XmlNode node in nodelist)
                        {
                            strleavednopodcwbamount = node.InnerText;
                            safeSetLeavedNoPodCwbAmountText(strleavednopodcwbamount);
                        }
                        // Total count is delivered plus left-without-POD, e.g. "12" and "3" give
                        // "15". It depends on the four loops above; if either element was missing,
                        // the empty string makes int.Parse throw, the catch shows the error, and
                        // the labels below stay blank.
                        safeSetAllCwbNumText((int.Parse(strdelivercwbnum) + int.Parse(strleavednopodcwbnum)).ToString());
                        // Amounts are added as doubles under the current culture, e.g. "120.5" +
                        // "30" shows "150.5", while "100" + "50" shows "150" with no decimals,
                        // because default ToString drops trailing zeros.
                        safeSetAllCwbAmountText((double.Parse(strdelivercwbamount) + double.Parse(strleavednopodcwbamount)).ToString());

                        nodelist = xmldoc.GetElementsByTagName("successcwbnum");
                        foreach (XmlNode node in nodelist)
                        {
                            strsuccesscwbnum = node.InnerText;
                            safeSetSuccessCwbNumText(strsuccesscwbnum);
                        }
                        nodelist = xmldoc.GetElementsByTagName("successcwbamount");
                        foreach (XmlNode node in nodelist)
                        {
                            strsuccesscwbamount = node.InnerText;
                            safeSetSuccessCwbAmountText(strsuccesscwbamount);
                        }
                        nodelist = xmldoc.GetElementsByTagName("backcwbnum");
                        foreach (XmlNode node in nodelist)
                        {
                            strbackcwbnum = node.InnerText;
                            safeSetBackCwbNumText(strbackcwbnum);
                        }
                        nodelist = xmldoc.GetElementsByTagName("backcwbamount");
                        foreach (XmlNode node in nodelist)
                        {
                            strbackcwbamount = node.InnerText;
                            safeSetBackCwbAmountText(strbackcwbamount);
                        }
                        nodelist = xmldoc.GetElementsByTagName("leavedcwbnum");
                        foreach (XmlNode node in nodelist)
                        {
                            strleavedcwbnum = node.InnerText;
                            safeSetLeavedCwbNumText(strleavedcwbnum);
                        }
                        nodelist = xmldoc.GetElementsByTagName("leavedcwbamount");
                        foreach (XmlNode node in nodelist)
                        {
                            strleavedcwbamount = node.InnerText;
                            safeSetLeavedCwbAmountText(strleavedcwbamount);
                        }
                        nodelist = xmldoc.GetElementsByTagName("nopodcwbnum");
                        foreach (XmlNode node in nodelist)
                        {
                            strnopodcwbnum = node.InnerText;
                            safeSetNopodCwbNumText(strnopodcwbnum);
                        }
                        nodelist = xmldoc.GetElementsByTagName("nopodcwbamount");
                        foreach (XmlNode node in nodelist)
                        {
                            strnopodcwbamount = node.InnerText;
                            safeSetNopodCwbAmountText(strnopodcwbamount);
                        }
                        nodelist = xmldoc.GetElementsByTagName("podnoconfirmcwb");
                        foreach (XmlNode node in nodelist)
                        {
                            strpodnoconfirmcwb = node.InnerText;
                            safeSetPodNoConfirmText(strpodnoconfirmcwb);
                        }
                        nodelist = xmldoc.GetElementsByTagName("podnoconfirmcwbamount");
                        foreach (XmlNode node in nodelist)
                        {
                            strpodnoconfirmcwbamount = node.InnerText;
                            safeSetPodNoConfirmAmountText(strpodnoconfirmcwbamount);
                        }
                        // Hidden only after every label has been written, so the indicator covers
                        // the label rows while they fill.
                        safeSetDeliverPodStatisticsVisible(false);  //赋值完成后隐藏统计中提示
                    }
                    else
                    {
                        // Shows the last errorinfo text; with no such element the dialog shows
                        // whatever strErrorInfo last held, null at first.
                        nodelist = xmldoc.GetElementsByTagName("errorinfo");
                        foreach (XmlNode node in nodelist)
                        {
                            strErrorInfo = node.InnerText;
                        }
                        safeSetDeliverPodStatisticsVisible(false);
                        // The modal dialog is created and shown from this worker thread at the
                        // fixed location (20, 89).
                        MessageErrorInfoForm errorinfoform = new MessageErrorInfoForm(strErrorInfo, "", "确定", "");
                        errorinfoform.Location = new Point(20, 89);
                        errorinfoform.ShowDialog();
                    }
                }
                catch (Exception ei)
                {
                    safeSetDeliverPodStatisticsVisible(false);
                    // The runtime rethrows ThreadAbortException at the end of this catch anyway;
                    // the check only stops an abort from Escape or the quit event from popping up
                    // a dialog.
                    if (!(ei is ThreadAbortException))
                    {
                        // The first argument is the short message; the second is detail text built
                        // from the message and the stack trace.
                        MessageErrorInfoForm errorinfoform = new MessageErrorInfoForm(ei.Message.ToString(), ei.Message + "\r\n" + ei.Message + "\r\n" + ei.StackTrace + "\r\n", "确定", "");
                        errorinfoform.Location = new Point(20, 89);
                        errorinfoform.ShowDialog();
                    }
                }
            }
        }  //工具->归班统计 
        #endregion

        //Wifi信号检测线程
        private void WifiRSSIThread()
        {
            // Never exits by itself; it stops only when safeQuit or Escape aborts it, or when the
            // process ends, since it is a background thread.
            while (true)
            {
                // Sleeping first means the clock and icons change about one second after Load, not
                // at once.
                Thread.Sleep(1000);    //每秒扫描1次WIFI信号并更新设置显示WIFI信号图标
                int i = 0;
                //显示时间
                DateTime dt = new DateTime();
                dt = DateTime.Now;
                // "t" is the short-time pattern of the current culture, e.g. 14:05 shown as
                // "14:05", sized for the 40-pixel lbTime label.
                string strText = dt.ToString("t");
                safeSetTimeText(strText);
                // Unknown device types fall through to default and get only the clock update.
                switch (Win32Api.strDeviceType)
                {
                    case "SEUIC":
                        #region SEUIC设备连接Wifi信号强度监控设备、输入法状态以及点击Caps按钮
                        // With WiFi off the icon is left unchanged. With WiFi on but no network it
                        // shows disconnected. Strength 1 or 2 shows bad, 3 middle, and 4 or any
                        // other value (e.g. 0 or 5) good. Errors are swallowed, leaving the last
                        // icon.
                        try
                        {
                            //初始化列表控件时显示连接WIFI图标
                            if (D300CS.D300SysUI.GetWifiStatus())
                            {
                                if (D300CS.D300SysUI.CheckNetworkStatus())
                                {
                                    i = D300CS.D300SysUI.GetWifiStrength();
                                    if (i == 1)
                                    {
                                        safeSetWifiPicture(Resources.calmevia_button_wireless_rssi_bad);
                                    }
                                    else if (i == 2)
                                    {
                                        safeSetWifiPicture(Resources.calmevia_button_wireless_rssi_bad);
                                    }
                                    else if (i == 3)
                                    {
                                        safeSetWifiPicture(Resources.calmevia_button_wireless_rssi_middle);
                                    }
                                    else if (i == 4)
                                    {
                                        safeSetWifiPicture(Resources.calmevia_button_wireless_rssi_good);
                                    }
                                    else
                                    {
                                        safeSetWifiPicture(Resources.calmevia_button_wireless_rssi_good);
                                    }
                                }
                                else
                                {
                                    safeSetWifiPicture(Resources.calmevia_button_wireless_disconnected);
                                }
                            }
                        }
                        catch (Exception)
                        {
                        }

                        //输入法状态
                        this.safeClickButton();  //利用模拟按钮点击事件，来监听按键是否按下

                        try
                        {
                            //解决设备输入法显示问题，当输入法调出来是abc输入法触发拼音输入法图标事件
                            Int32 im = D300CS.D300SysUI.GetCurrentIM();
                            switch (im)
                            {
                                case 1: 			//数字及电话
                                    this.safeSetInputModePicture(Resources.calmevia_button_input_123); break;
                                case 2: 					//英文
                                    this.safeSetInputModePicture(Resources.calmevia_button_input_A); break;
                                case 3: 					//中文默认输入法	
                                    if (this.bCP)  //Caps大写时，显示输入法图标为A
                                    {
                                        this.safeSetInputModePicture(Resources.calmevia_button_input_A);
                                    }
                                    else
                                    {
                                        this.safeSetInputModePicture(Resources.calmevia_button_input_abc);
                                    }
                                    break;
                                case 4: 				//手写
                                    this.safeSetInputModePicture(Resources.calmevia_button_input_handwrite); break;
                                default: this.safeSetInputModePicture(Resources.calmevia_button_input_123); break;
                            }
                        }
                        catch (Exception)
                        {
                            this.safeSetInputModePicture(Resources.calmevia_button_input_123);
                        }

                        break;
                        #endregion

                    case "UROVO":
                        #region UROVO设备Wifi信号强度监控、输入法状态以及点击Caps按钮
                        //UROVO Wifi信号强度监控
                        try
                        {
                            // With WLAN power off the icon is left unchanged. Signal 0 shows
                            // disconnected; above -55 good (e.g. -50); -55 to -75 inclusive middle
                            // (e.g. -60); below -75 bad (e.g. -80). Errors are swallowed.
                            if (Urovo.Device.GetWlanPowerStatus() == 1)
                            {
                                i = Urovo.Device.GetWlanSignalStrength();
                                if (i == 0)
                                {
                                    safeSetWifiPicture(Resources.calmevia_button_wireless_disconnected);
                                }
                                else if (i > -55)
                                {
                                    safeSetWifiPicture(Resources.calmevia_button_wireless_rssi_good);
                                }
                                else if (i <= -55 && i >= -75)
                                {
                                    safeSetWifiPicture(Resources.calmevia_button_wireless_rssi_middle);
                                }
                                else
                                {
                                    safeSetWifiPicture(Resources.calmevia_button_wireless_rssi_bad);
                                }
                            }
                        }
                        catch (Exception)
                        {
                        }

                        #region 监控输入法状态并显示
                        try
                        {
                            //解决设备输入法显示问题(键盘状态：0-数字模式 1-文本模式 2-大写模式) 
                            switch (Urovo.Device.GetKeyboardMode())
                            {
                                case 0:
                                    this.safeSetInputModePicture(Resources.calmevia_button_input_123); break;
                                case 1:
                                    this.safeSetInputModePicture(Resources.calmevia_button_input_abc); break;
                                case 2:
                                    this.safeSetInputModePicture(Resources.calmevia_button_input_A); break;
                                default: this.safeSetInputModePicture(Resources.calmevia_button_input_123); break;
                            }
                        }
                        catch (Exception)
                        {
                            this.safeSetInputModePicture(Resources.calmevia_button_input_123);
                        }
                        #endregion
                        break;
                        #endregion
                    default:
                        break;
                }
            }
        }  //WifiRSSIThread

        #region 2013-06-25  更新WiFi信号
        /// <summary>
        /// All safeSet helpers follow one pattern: from a worker thread they call Invoke, which
        /// blocks the caller until the UI thread has run the assignment; on the UI thread they
        /// assign directly.
        /// </summary>
        private void safeSetInputModePicture(Bitmap bmpFile)  //设置输入法图片
        {
            if (this.pBInputMode.InvokeRequired)
            {
                _SafeSetInputModePictureCall c = delegate(Bitmap bmpfile)
                {
                    this.pBInputMode.Image = bmpfile;
                };
                this.Invoke(c, new object[] { bmpFile });
            }
            else
            {
                this.pBInputMode.Image = bmpFile;
            }
        }

        /// <summary>
        /// Called by the poller each second with the icon chosen from the signal level.
        /// </summary>
        private void safeSetWifiPicture(Bitmap bmpFile)    //此代码含义：给WIFI控件设置信号图片
        {
            if (this.pBWiFi.InvokeRequired)
            {
                _SafeSetWifiPictureCall c = delegate(Bitmap bmpfile)
                {
                    this.pBWiFi.Image = bmpfile;
                };
                this.Invoke(c, new object[] { bmpFile });
            }
            else
            {
                this.pBWiFi.Image = bmpFile;
            }
        }

        /// <summary>
        /// Called by the poller each second with the short-time text.
        /// </summary>
        private void safeSetTimeText(string strText)  //设置时间
        {
            if (this.lbTime.InvokeRequired)
            {
                _SafeSetTimeTextCall c = delegate(string strtext)
                {
                    this.lbTime.Text = strtext;
                };
                this.Invoke(c, new object[] { strText });
            }
            else
            {
                this.lbTime.Text = strText;
            }
        }
        #endregion

        /// <summary>
        /// KeyPreview is true in InitializeComponent, so the form sees these keys before the
        /// focused control does.
        /// </summary>
        private void DeliverPodStatistics_KeyDown(object sender, KeyEventArgs e)  //监听按键是否按下
        {
            switch (e.KeyCode)
            {
                case Keys.Escape:
                    // All three workers are aborted before Close so that none of them calls Invoke
                    // on the form after it has closed.
                    this.thTRDStatistics.Abort();
                    this.thTRDWifi.Abort();
                    this.thTRDQuit.Abort();
                    this.Close();
                    break;
                case Keys.F11:
                case Keys.F12:
                    // Win32Api.bSIP is accessed through the type name, so this on/off state is
                    // shared beyond this form; F11 and F12 both flip the soft input panel and keep
                    // the flag in step.
                    if (!Win32Api.bSIP)
                    {
                        Win32Api.SipShowIM(Win32Api.SIPF_ON);  //当按F11-F12的时候 如果输入法没有打开 弹出要打开输入法的事件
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

        private void pBDeliverPodStatistics_Click(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Opens the printer setup dialog modally. After it closes, the icon shows connected if the
        /// dialog reports a connection; otherwise it retries the same printer open used in Load.
        /// Errors leave the icon unchanged.
        /// </summary>
        private void pBBT_Click(object sender, EventArgs e)
        {
            //蓝牙打印机配置界面
            BTPrinterCfgForm btcfgform = new BTPrinterCfgForm();
            btcfgform.ShowDialog();
            try
            {
                if (btcfgform.bConnected)
                {
                    this.pBBT.Image = Resources.calmevia_button_bt;
                }
                else
                {
                    if (!JQSDK_JPL.jq_printer_open(8, 115200))
                    {
                        this.pBBT.Image = Resources.calmevia_button_bt_closed;
                    }
                    else
                    {
                        this.pBBT.Image = Resources.calmevia_button_bt;
                    }
                }
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Shows the soft input panel and marks it open in the shared flag, then posts a fixed
        /// message with fixed parameters to all top-level windows through HWND_BROADCAST.
        /// </summary>
        private void pBWiFi_Click(object sender, EventArgs e)
        {
            Win32Api.SipShowIM(Win32Api.SIPF_ON);
            Win32Api.bSIP = true;
            Win32Api.PostMessage((IntPtr)Win32Api.HWND_BROADCAST, 0x8064, 1, new IntPtr(515));
        }

        /// <summary>
        /// Label setters for the statistics rows; the worker calls them once per matching XML
        /// element.
        /// </summary>
        private void safeSetDeliverCwbNumText(string strText)
        {
            if (this.lbDeliverCwbNum.InvokeRequired)
            {
                _SafeSetDeliverCwbNumTextCall c = delegate(string strtext)
                {
                    this.lbDeliverCwbNum.Text = strtext;
                };
                this.Invoke(c, new object[] { strText });
            }
            else
            {
                this.lbDeliverCwbNum.Text = strText;
            }
        }

        private void safeSetDeliverCwbAmountText(string strText)
        {
            if (this.lbDeliverCwbAmount.InvokeRequired)
            {
                _SafeSetDeliverCwbAmountTextCall c = delegate(string strtext)
                {
                    this.lbDeliverCwbAmount.Text = strtext;
                };
                this.Invoke(c, new object[] { strText });
            }
            else
            {
                this.lbDeliverCwbAmount.Text = strText;
            }
        }

        private void safeSetLeavedNoPodCwbNumText(string strText)
        {
            if (this.lbLeavedNoPodCwbNum.InvokeRequired)
            {
                _SafeSetLeavedNoPodCwbNumTextCall c = delegate(string strtext)
                {
                    this.lbLeavedNoPodCwbNum.Text = strtext;
                };
                this.Invoke(c, new object[] { strText });
            }
            else
            {
                this.lbLeavedNoPodCwbNum.Text = strText;
            }
        }

        private void safeSetLeavedNoPodCwbAmountText(string strText)
        {
            if (this.lbLeavedNoPodCwbAmount.InvokeRequired)
            {
                _SafeSetLeavedNoPodCwbAmountTextCall c = delegate(string strtext)
                {
                    this.lbLeavedNoPodCwbAmount.Text = strtext;
                };
                this.Invoke(c, new object[] { strText });
            }
            else
            {
                this.lbLeavedNoPodCwbAmount.Text = strText;
            }
        }

        /// <summary>
        /// Receives the sum computed in HttpStatisticsThread, not a value read from the XML.
        /// </summary>
        private void safeSetAllCwbNumText(string strText)
        {
            if (this.lbAllCwbNum.InvokeRequired)
            {
                _SafeSetAllCwbNumTextCall c = delegate(string strtext)
                {
                    this.lbAllCwbNum.Text = strtext;
                };
                this.Invoke(c, new object[] { strText });
            }
            else
            {
                this.lbAllCwbNum.Text = strText;
            }
        }

        /// <summary>
        /// Receives the summed amount text, formatted by double.ToString.
        /// </summary>
        private void safeSetAllCwbAmountText(string strText)
        {
            if (this.lbAllCwbAmount.InvokeRequired)
            {
                _SafeSetAllCwbAmountTextCall c = delegate(string strtext)
                {
                    this.lbAllCwbAmount.Text = strtext;
                };
                this.Invoke(c, new object[] { strText });
            }
            else
            {
                this.lbAllCwbAmount.Text = strText;
            }
        }

        private void safeSetSuccessCwbNumText(string strText)
        {
            if (this.lbSuccessCwbNum.InvokeRequired)
            {
                _SafeSetSuccessCwbNumTextCall c = delegate(string strtext)
                {
                    this.lbSuccessCwbNum.Text = strtext;
                };
                this.Invoke(c, new object[] { strText });
            }
            else
            {
                this.lbSuccessCwbNum.Text = strText;
            }
        }

        private void safeSetSuccessCwbAmountText(string strText)
        {
            if (this.lbSuccessCwbAmount.InvokeRequired)
            {
                _SafeSetSuccessCwbAmountTextCall c = delegate(string strtext)
                {
                    this.lbSuccessCwbAmount.Text = strtext;
                };
                this.Invoke(c, new object[] { strText });
            }
            else
            {
                this.lbSuccessCwbAmount.Text = strText;
            }
        }

        private void safeSetBackCwbNumText(string strText)
        {
            if (this.lbBackCwbNum.InvokeRequired)
            {
                _SafeSetBackCwbNumTextCall c = delegate(string strtext)
                {
                    this.lbBackCwbNum.Text = strtext;
                };
                this.Invoke(c, new object[] { strText });
            }
            else
            {
                this.lbBackCwbNum.Text = strText;
            }
        }

        private void safeSetBackCwbAmountText(string strText)
        {
            if (this.lbBackCwbAmount.InvokeRequired)
            {
                _SafeSetBackCwbAmountTextCall c = delegate(string strtext)
                {
                    this.lbBackCwbAmount.Text = strtext;
                };
                this.Invoke(c, new object[] { strText });
            }
            else
            {
                this.lbBackCwbAmount.Text = strText;
            }
        }

        private void safeSetLeavedCwbNumText(string strText)
        {
            if (this.lbLeavedCwbNum.InvokeRequired)
            {
                _SafeSetLeavedCwbNumTextCall c = delegate(string strtext)
                {
                    this.lbLeavedCwbNum.Text = strtext;
                };
                this.Invoke(c, new object[] { strText });
            }
            else
            {
                this.lbLeavedCwbNum.Text = strText;
            }
        }

        private void safeSetLeavedCwbAmountText(string strText)
        {
            if (this.lbLeavedCwbAmount.InvokeRequired)
            {
                _SafeSetLeavedCwbAmountTextCall c = delegate(string strtext)
                {
                    this.lbLeavedCwbAmount.Text = strtext;
                };
                this.Invoke(c, new object[] { strText });
            }
            else
            {
                this.lbLeavedCwbAmount.Text = strText;
            }
        }

        private void safeSetNopodCwbNumText(string strText)
        {
            if (this.lbNopodCwbNum.InvokeRequired)
            {
                _SafeSetNopodCwbNumTextCall c = delegate(string strtext)
                {
                    this.lbNopodCwbNum.Text = strtext;
                };
                this.Invoke(c, new object[] { strText });
            }
            else
            {
                this.lbNopodCwbNum.Text = strText;
            }
        }

        private void safeSetNopodCwbAmountText(string strText)
        {
            if (this.lbNopodCwbAmount.InvokeRequired)
            {
                _SafeSetNopodCwbAmountTextCall c = delegate(string strtext)
                {
                    this.lbNopodCwbAmount.Text = strtext;
                };
                this.Invoke(c, new object[] { strText });
            }
            else
            {
                this.lbNopodCwbAmount.Text = strText;
            }
        }

        /// <summary>
        /// Fed from podnoconfirmcwb, the last row of the statistics table.
        /// </summary>
        private void safeSetPodNoConfirmText(string strText)
        {
            if (this.lbPodNoConfirmCwb.InvokeRequired)
            {
                _SafeSetPodNoConfirmTextCall c = delegate(string strtext)
                {
                    this.lbPodNoConfirmCwb.Text = strtext;
                };
                this.Invoke(c, new object[] { strText });
            }
            else
            {
                this.lbPodNoConfirmCwb.Text = strText;
            }
        }

        private void safeSetPodNoConfirmAmountText(string strText)
        {
            if (this.lbPodNoConfirmAmount.InvokeRequired)
            {
                _SafeSetPodNoConfirmAmountTextCall c = delegate(string strtext)
                {
                    this.lbPodNoConfirmAmount.Text = strtext;
                };
                this.Invoke(c, new object[] { strText });
            }
            else
            {
                this.lbPodNoConfirmAmount.Text = strText;
            }
        }


        /// <summary>
        /// Changes the busy indicator's image; it is called before the indicator is made visible.
        /// </summary>
        private void safeSetDeliverPodStatisticsSubmitPicture(Bitmap bmpFile)
        {
            if (this.pBDeliverPodStatisticsSubmit.InvokeRequired)
            {
                _SafeSetDeliverPodStatisticsSubmitPictureCall c = delegate(Bitmap bmpfile)
                {
                    this.pBDeliverPodStatisticsSubmit.Image = bmpfile;
                };
                this.Invoke(c, new object[] { bmpFile });
            }
            else
            {
                this.pBDeliverPodStatisticsSubmit.Image = bmpFile;
            }
        }

        /// <summary>
        /// Shows or hides the busy indicator; it is called once to show and once on each exit path
        /// to hide.
        /// </summary>
        private void safeSetDeliverPodStatisticsVisible(bool Visible)
        {
            if (this.pBDeliverPodStatisticsSubmit.InvokeRequired)
            {
                _SafeSetDeliverPodStatisticsVisibleCall c = delegate(bool visible)
                {
                    this.pBDeliverPodStatisticsSubmit.Visible = visible;
                };
                this.Invoke(c, new object[] { Visible });
            }
            else
            {
                this.pBDeliverPodStatisticsSubmit.Visible = Visible;
            }
        }

        /// <summary>
        /// Runs pBCaps_Click on the UI thread. pBCaps is hidden, so this call from the poller is
        /// how bCP gets refreshed.
        /// </summary>
        private void safeClickButton()  //模拟点击按钮事件
        {
            if (this.InvokeRequired)
            {
                _SafeClickButtonCall c = delegate
                {
                    this.pBCaps_Click(null, null);
                };
                this.Invoke(c);
            }
            else
            {
                this.pBCaps_Click(null, null);
            }
        }

        /// <summary>
        /// Invoke needs a concrete delegate type, because an anonymous method has none of its own;
        /// each type here matches the signature of the anonymous method built in its helper.
        /// </summary>
        private delegate void _SafeSetWifiPictureCall(Bitmap bmpFile);
        private delegate void _SafeSetInputModePictureCall(Bitmap bmpFile);
        private delegate void _SafeSetTimeTextCall(string strText);
        private delegate void _SafeQuitCall();

        /// <summary>
        /// One delegate type per label setter; all of them take the new label text.
        /// </summary>
        private delegate void _SafeSetDeliverCwbNumTextCall(string strText);
        private delegate void _SafeSetDeliverCwbAmountTextCall(string strText);
        private delegate void _SafeSetLeavedNoPodCwbNumTextCall(string strText);
        private delegate void _SafeSetLeavedNoPodCwbAmountTextCall(string strText);
        private delegate void _SafeSetAllCwbNumTextCall(string strText);
        private delegate void _SafeSetAllCwbAmountTextCall(string strText);
        private delegate void _SafeSetSuccessCwbNumTextCall(string strText);
        private delegate void _SafeSetSuccessCwbAmountTextCall(string strText);
        private delegate void _SafeSetBackCwbNumTextCall(string strText);
        private delegate void _SafeSetBackCwbAmountTextCall(string strText);
        private delegate void _SafeSetLeavedCwbNumTextCall(string strText);
        private delegate void _SafeSetLeavedCwbAmountTextCall(string strText);
        private delegate void _SafeSetNopodCwbNumTextCall(string strText);
        private delegate void _SafeSetNopodCwbAmountTextCall(string strText);
        private delegate void _SafeSetPodNoConfirmTextCall(string strText);
        private delegate void _SafeSetPodNoConfirmAmountTextCall(string strText);
        /// <summary>
        /// Delegate types for the busy indicator's image and visibility setters.
        /// </summary>
        private delegate void _SafeSetDeliverPodStatisticsSubmitPictureCall(Bitmap bmpFile);
        private delegate void _SafeSetDeliverPodStatisticsVisibleCall(bool Visible);

        /// <summary>
        /// Parameterless delegate type for marshalling the caps refresh to the UI thread.
        /// </summary>
        private delegate void _SafeClickButtonCall();

        /// <summary>
        /// 获取大小写状态，用于切换输入法图标
        /// </summary>
        private void pBCaps_Click(object sender, EventArgs e)
        {
            // sender and e are not read, so safeClickButton can pass null for both.
            if (Win32Api.CapsLock)  //获取大小写状态，用于切换图标
            {
                this.bCP = true;
            }
            else
            {
                this.bCP = false;
            }
        }

        /// <summary>
        /// 键盘模式更改
        /// </summary>
        private void pBInputMode_Click(object sender, EventArgs e)
        {
            // Only SEUIC devices switch IM here. The device call comes before bIM is flipped, so a
            // throw leaves bIM unchanged. bIM records this handler's last switch, not the device's
            // actual IM.
            if (Win32Api.strDeviceType == "SEUIC")
            {
                try
                {
                    //当前Input为中文输入法状态时，默认输入法切成数字
                    if (this.bIM)
                    {
                        //输入法切换成数字
                        D300CS.D300SysUI.SetNumberIM();
                        this.bIM = false;
                    }
                    else
                    {
                        //输入法切换按软键盘上设置的排序切换,2:中文 3：英文 4：手写
                        D300CS.D300SysUI.SetCurrentIMByIndex(2);
                        this.bIM = true;
                    }
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Releases the components container when disposing is true, then lets the base Form
        /// dispose its controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the 240x320 borderless layout. Labels sit in two columns (counts at x=109,
        /// amounts at x=174), and the busy indicator at (12,158) overlaps the middle rows. Controls
        /// added first sit on top, so the full-size background PictureBox is added last to stay
        /// behind everything. KeyPreview, Load and KeyDown wiring here are what the handlers above
        /// rely on.
        /// </summary>
        private void InitializeComponent()
        {
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.pBDeliverPodStatistics = new System.Windows.Forms.PictureBox();
            this.lbDeliverCwbNum = new System.Windows.Forms.Label();
            this.lbDeliverCwbAmount = new System.Windows.Forms.Label();
            this.lbLeavedNoPodCwbNum = new System.Windows.Forms.Label();
            this.lbLeavedNoPodCwbAmount = new System.Windows.Forms.Label();
            this.lbAllCwbNum = new System.Windows.Forms.Label();
            this.lbAllCwbAmount = new System.Windows.Forms.Label();
            this.lbSuccessCwbNum = new System.Windows.Forms.Label();
            this.lbSuccessCwbAmount = new System.Windows.Forms.Label();
            this.lbBackCwbNum = new System.Windows.Forms.Label();
            this.lbBackCwbAmount = new System.Windows.Forms.Label();
            this.lbLeavedCwbNum = new System.Windows.Forms.Label();
            this.lbLeavedCwbAmount = new System.Windows.Forms.Label();
            this.lbNopodCwbNum = new System.Windows.Forms.Label();
            this.lbNopodCwbAmount = new System.Windows.Forms.Label();
            this.lbPodNoConfirmCwb = new System.Windows.Forms.Label();
            this.lbPodNoConfirmAmount = new System.Windows.Forms.Label();
            this.lbNameAndBranch = new System.Windows.Forms.Label();
            this.lbTime = new System.Windows.Forms.Label();
            this.pBBT = new System.Windows.Forms.PictureBox();
            this.pBWiFi = new System.Windows.Forms.PictureBox();
            this.pBDeliverPodStatisticsSubmit = new System.Windows.Forms.PictureBox();
            this.pBInputMode = new System.Windows.Forms.PictureBox();
            this.pBCaps = new System.Windows.Forms.PictureBox();
            this.SuspendLayout();
            // 
            // pBDeliverPodStatistics
            // 
            this.pBDeliverPodStatistics.Location = new System.Drawing.Point(0, 0);
            this.pBDeliverPodStatistics.Name = "pBDeliverPodStatistics";
            this.pBDeliverPodStatistics.Size = new System.Drawing.Size(240, 320);
            // 
            // lbDeliverCwbNum
            // 
            this.lbDeliverCwbNum.BackColor = System.Drawing.Color.WhiteSmoke;
            this.lbDeliverCwbNum.Location = new System.Drawing.Point(109, 63);
            this.lbDeliverCwbNum.Name = "lbDeliverCwbNum";
            this.lbDeliverCwbNum.Size = new System.Drawing.Size(64, 23);
            // 
            // lbDeliverCwbAmount
            // 
            this.lbDeliverCwbAmount.BackColor = System.Drawing.Color.WhiteSmoke;
            this.lbDeliverCwbAmount.Location = new System.Drawing.Point(174, 63);
            this.lbDeliverCwbAmount.Name = "lbDeliverCwbAmount";
            this.lbDeliverCwbAmount.Size = new System.Drawing.Size(66, 23);
            // 
            // lbLeavedNoPodCwbNum
            // 
            this.lbLeavedNoPodCwbNum.BackColor = System.Drawing.Color.WhiteSmoke;
            this.lbLeavedNoPodCwbNum.Location = new System.Drawing.Point(109, 93);
            this.lbLeavedNoPodCwbNum.Name = "lbLeavedNoPodCwbNum";
            this.lbLeavedNoPodCwbNum.Size = new System.Drawing.Size(64, 23);
            // 
            // lbLeavedNoPodCwbAmount
            // 
            this.lbLeavedNoPodCwbAmount.BackColor = System.Drawing.Color.WhiteSmoke;
            this.lbLeavedNoPodCwbAmount.Location = new System.Drawing.Point(174, 93);
            this.lbLeavedNoPodCwbAmount.Name = "lbLeavedNoPodCwbAmount";
            this.lbLeavedNoPodCwbAmount.Size = new System.Drawing.Size(66, 23);
            // 
            // lbAllCwbNum
            // 
            this.lbAllCwbNum.BackColor = System.Drawing.Color.FromArgb(188, 188, 188);
            this.lbAllCwbNum.Location = new System.Drawing.Point(109, 123);
            this.lbAllCwbNum.Name = "lbAllCwbNum";
            this.lbAllCwbNum.Size = new System.Drawing.Size(64, 21);
            // 
            // lbAllCwbAmount
            // 
            this.lbAllCwbAmount.BackColor = System.Drawing.Color.FromArgb(188, 188, 188);
            this.lbAllCwbAmount.Location = new System.Drawing.Point(174, 123);
            this.lbAllCwbAmount.Name = "lbAllCwbAmount";
            this.lbAllCwbAmount.Size = new System.Drawing.Size(66, 21);
            // 
            // lbSuccessCwbNum
            // 
            this.lbSuccessCwbNum.BackColor = System.Drawing.Color.FromArgb(176, 224, 0);
            this.lbSuccessCwbNum.Location = new System.Drawing.Point(109, 152);
            this.lbSuccessCwbNum.Name = "lbSuccessCwbNum";
            this.lbSuccessCwbNum.Size = new System.Drawing.Size(64, 22);
            // 
            // lbSuccessCwbAmount
            // 
            this.lbSuccessCwbAmount.BackColor = System.Drawing.Color.FromArgb(176, 224, 0);
            this.lbSuccessCwbAmount.Location = new System.Drawing.Point(174, 152);
            this.lbSuccessCwbAmount.Name = "lbSuccessCwbAmount";
            this.lbSuccessCwbAmount.Size = new System.Drawing.Size(66, 22);
            // 
            // lbBackCwbNum
            // 
            this.lbBackCwbNum.BackColor = System.Drawing.Color.FromArgb(176, 224, 0);
            this.lbBackCwbNum.Location = new System.Drawing.Point(109, 182);
            this.lbBackCwbNum.Name = "lbBackCwbNum";
            this.lbBackCwbNum.Size = new System.Drawing.Size(64, 21);
            // 
            // lbBackCwbAmount
            // 
            this.lbBackCwbAmount.BackColor = System.Drawing.Color.FromArgb(176, 224, 0);
            this.lbBackCwbAmount.Location = new System.Drawing.Point(174, 182);
            this.lbBackCwbAmount.Name = "lbBackCwbAmount";
            this.lbBackCwbAmount.Size = new System.Drawing.Size(66, 21);
            // 
            // lbLeavedCwbNum
            // 
            this.lbLeavedCwbNum.BackColor = System.Drawing.Color.FromArgb(176, 224, 0);
            this.lbLeavedCwbNum.Location = new System.Drawing.Point(109, 211);
            this.lbLeavedCwbNum.Name = "lbLeavedCwbNum";
            this.lbLeavedCwbNum.Size = new System.Drawing.Size(64, 21);
            // 
            // lbLeavedCwbAmount
            // 
            this.lbLeavedCwbAmount.BackColor = System.Drawing.Color.FromArgb(176, 224, 0);
            this.lbLeavedCwbAmount.Location = new System.Drawing.Point(174, 211);
            this.lbLeavedCwbAmount.Name = "lbLeavedCwbAmount";
            this.lbLeavedCwbAmount.Size = new System.Drawing.Size(66, 21);
            // 
            // lbNopodCwbNum
            // 
            this.lbNopodCwbNum.BackColor = System.Drawing.Color.FromArgb(176, 224, 0);
            this.lbNopodCwbNum.Location = new System.Drawing.Point(109, 240);
            this.lbNopodCwbNum.Name = "lbNopodCwbNum";
            this.lbNopodCwbNum.Size = new System.Drawing.Size(64, 21);
            // 
            // lbNopodCwbAmount
            // 
            this.lbNopodCwbAmount.BackColor = System.Drawing.Color.FromArgb(176, 224, 0);
            this.lbNopodCwbAmount.Location = new System.Drawing.Point(174, 240);
            this.lbNopodCwbAmount.Name = "lbNopodCwbAmount";
            this.lbNopodCwbAmount.Size = new System.Drawing.Size(66, 21);
            // 
            // lbPodNoConfirmCwb
            // 
            this.lbPodNoConfirmCwb.BackColor = System.Drawing.Color.FromArgb(255, 181, 0);
            this.lbPodNoConfirmCwb.Location = new System.Drawing.Point(109, 267);
            this.lbPodNoConfirmCwb.Name = "lbPodNoConfirmCwb";
            this.lbPodNoConfirmCwb.Size = new System.Drawing.Size(64, 27);
            // 
            // lbPodNoConfirmAmount
            // 
            this.lbPodNoConfirmAmount.BackColor = System.Drawing.Color.FromArgb(255, 181, 0);
            this.lbPodNoConfirmAmount.Location = new System.Drawing.Point(174, 267);
            this.lbPodNoConfirmAmount.Name = "lbPodNoConfirmAmount";
            this.lbPodNoConfirmAmount.Size = new System.Drawing.Size(64, 27);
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
            // lbTime
            // 
            this.lbTime.BackColor = System.Drawing.Color.FromArgb(0, 154, 255);
            this.lbTime.ForeColor = System.Drawing.Color.White;
            this.lbTime.Location = new System.Drawing.Point(200, 5);
            this.lbTime.Name = "lbTime";
            this.lbTime.Size = new System.Drawing.Size(40, 14);
            this.lbTime.TextAlign = System.Drawing.ContentAlignment.TopRight;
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
            // pBDeliverPodStatisticsSubmit
            // 
            this.pBDeliverPodStatisticsSubmit.Location = new System.Drawing.Point(12, 158);
            this.pBDeliverPodStatisticsSubmit.Name = "pBDeliverPodStatisticsSubmit";
            this.pBDeliverPodStatisticsSubmit.Size = new System.Drawing.Size(216, 29);
            this.pBDeliverPodStatisticsSubmit.Visible = false;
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
            // DeliverPodStatistics
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(240, 320);
            this.Controls.Add(this.pBCaps);
            this.Controls.Add(this.pBInputMode);
            this.Controls.Add(this.pBDeliverPodStatisticsSubmit);
            this.Controls.Add(this.lbTime);
            this.Controls.Add(this.pBBT);
            this.Controls.Add(this.pBWiFi);
            this.Controls.Add(this.lbNameAndBranch);
            this.Controls.Add(this.lbPodNoConfirmAmount);
            this.Controls.Add(this.lbPodNoConfirmCwb);
            this.Controls.Add(this.lbNopodCwbAmount);
            this.Controls.Add(this.lbNopodCwbNum);
            this.Controls.Add(this.lbLeavedCwbAmount);
            this.Controls.Add(this.lbLeavedCwbNum);
            this.Controls.Add(this.lbBackCwbAmount);
            this.Controls.Add(this.lbBackCwbNum);
            this.Controls.Add(this.lbSuccessCwbAmount);
            this.Controls.Add(this.lbSuccessCwbNum);
            this.Controls.Add(this.lbAllCwbAmount);
            this.Controls.Add(this.lbAllCwbNum);
            this.Controls.Add(this.lbLeavedNoPodCwbAmount);
            this.Controls.Add(this.lbLeavedNoPodCwbNum);
            this.Controls.Add(this.lbDeliverCwbAmount);
            this.Controls.Add(this.lbDeliverCwbNum);
            this.Controls.Add(this.pBDeliverPodStatistics);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DeliverPodStatistics";
            this.Text = "归班统计";
            this.Load += new System.EventHandler(this.DeliverPodStatistics_Load);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.DeliverPodStatistics_KeyDown);
            this.ResumeLayout(false);
        }
    }
}
