/*
 * Runs a full-screen form for batch delivery feedback. The operator picks one of three outcomes
 * (delivered, returned in full, or held at the branch), optionally picks a payment way or a
 * reason, types or scans many serial numbers one per line, and submits them all in one HTTP
 * request. Outcome IDs and reason lists are fetched from the server the first time a control needs
 * them. They are cached in fields and combo box items, and the submit handler later indexes into
 * them. A background thread refreshes the clock, Wi-Fi and input-mode icons every second through
 * Invoke-based setters, and a second thread waits on a shared quit event and then closes the form.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;

namespace CALMEVIA
{
    public class DeliverPodForqueryBatch : Form
    {
        // 接口参数
        string strR = "&requestparam=";
        string strN = "&cwbs=";

        // Http返回接收变量
        string strHttpResponse = "";
        /// <summary>
        /// Server IDs for the three outcomes, filled by GetPodResultList from the outcome names it
        /// receives. They stay empty until that list has loaded, and an empty ID is then sent as-is
        /// by pBOK_Click.
        /// </summary>
        string strPodResultID_Success = "";
        string strPodResultID_Back    = "";
        string strPodResultID_Leaved  = "";

        private string strParam;
        private string strUserName;
        private string strAuthToken;
        private string strRealName;
        private string strBranchName;
        /// <summary>
        /// Last parsed statuscode. It is shared by all four request methods, so a response without
        /// a statuscode element is judged by the previous request's value.
        /// </summary>
        private string strStatusCode;
        private string strErrorInfo;
        /// <summary>
        /// Reason IDs in server order. Entry k belongs to combo box item k+1, because item 0 of
        /// each reason combo box is the placeholder added in InitializeComponent.
        /// </summary>
        private string[] pstrBackReasonID;
        private string[] pstrLeavedReasonID;
        /// <summary>
        /// Outcome names and IDs kept in parallel; only the first j slots are meaningful after
        /// GetPodResultList skips entries that have no ID.
        /// </summary>
        private string[] pstrPodResult;
        private string[] pstrPodResultID;
        /// <summary>
        /// Set only after a list has loaded successfully, so each list is fetched at most once for
        /// the life of the form, while a failed load is retried on the next click or focus.
        /// </summary>
        private bool bBackReasonListReady;
        private bool bLeavedReasonListReady;
        private bool bPodResultListReady;
        private bool bPlaySound;
        private int iSuccess;
        /// <summary>
        /// The polling thread and the quit-wait thread, both started in the Load handler and
        /// aborted when the form closes.
        /// </summary>
        private System.Threading.Thread thTRDWifi;
        private System.Threading.Thread thTRDQuit;
        /// <summary>
        /// Tracks which SEUIC input method the input-mode button last selected; false means the
        /// next click selects IM index 2.
        /// </summary>
        private bool bIM;
        /// <summary>
        /// Caps-lock state copied by pBCaps_Click on each polling cycle; it decides which icon
        /// input-mode 3 shows.
        /// </summary>
        private bool bCP;

        /// <summary>
        /// Stores the session values used by every request and builds the header line from the
        /// shared company text, the branch name and the real name.
        /// </summary>
        public DeliverPodForqueryBatch(string strUName, string strAToken, string strRName, string strBName)
        {
            InitializeComponent();
            strUserName = strUName;
            strAuthToken = strAToken;
            strRealName = strRName;
            strBranchName = strBName;
            // 当前页抬头
            lbNameAndBranch.Text = Win32Api.strCompanyInfo + " " + strBName + " " + strRName;
        }

        /// <summary>
        /// Sets up the icons for the detected device type, resets all selectors, then starts the
        /// two background threads. Device calls sit in try blocks so that a missing or failing
        /// device API only leaves icons in their closed state.
        /// </summary>
        private void DeliverPodForqueryBatch_Load(object sender, System.EventArgs e)
        {
            // 页面初始化样式
            pBDeliverPodForqueryBatch.Image = global::CALMEVIA.Properties.Resources.calmevia_bg_deliver_pod_forquery_batch;

            // Only "UROVO" and "SEUIC" touch device APIs. Any other device type keeps whatever
            // Wi-Fi, Bluetooth and input-mode images the designer set, which are none.
            switch (Win32Api.strDeviceType)
            {
                case "UROVO":
                    try
                    {
                        // 设置WIFI图标
                        if (Urovo.Device.GetWlanPowerStatus() == 1)
                        {
                            pBWiFi.Image = global::CALMEVIA.Properties.Resources.calmevia_button_wireless;
                        }
                        else
                        {
                            pBWiFi.Image = global::CALMEVIA.Properties.Resources.calmevia_button_wireless_closed;
                        }
                        // 设置蓝牙图标
                        if (Urovo.Device.GetBthPowerStatus() == 1)
                        {
                            // With Bluetooth already powered, the icon shows connected only if the
                            // printer opens with these fixed arguments; otherwise it shows closed.
                            if (!JQSDK_ZH.JQSDK_JPL.jq_printer_open(8, 115200))
                            {
                                pBBT.Image = global::CALMEVIA.Properties.Resources.calmevia_button_bt_closed;
                            }                            
                            else
                            {
                                pBBT.Image = global::CALMEVIA.Properties.Resources.calmevia_button_bt;
                            }
                        }
                        else
                        {
                            // Bluetooth is powered off here, so the code tries to enable the
                            // module. Both branches show the closed icon because no printer has
                            // been opened yet, and only a failure shows an error dialog.
                            if (!Urovo.Device.EnableBthModule())
                            {
                                pBBT.Image = global::CALMEVIA.Properties.Resources.calmevia_button_bt_closed;
                                MessageErrorInfoForm MsgForm = new MessageErrorInfoForm("打开蓝牙模块失败", "", "确定", "");
                                MsgForm.Location = new Point(20, 89);
                                MsgForm.ShowDialog();
                            }
                            else
                            {
                                pBBT.Image = global::CALMEVIA.Properties.Resources.calmevia_button_bt_closed;
                            }
                        }
                    }
                    catch (Exception)
                    {
                        // Any exception from the Wi-Fi or Bluetooth calls resets both icons to
                        // closed, even if one of them was already set.
                        pBWiFi.Image = global::CALMEVIA.Properties.Resources.calmevia_button_wireless_closed;
                        pBBT.Image = global::CALMEVIA.Properties.Resources.calmevia_button_bt_closed;
                    }

                    // 设置输入模式图标
                    try
                    {
                        // Maps the keyboard mode to an icon: 0 shows digits, 1 lowercase, 2
                        // uppercase, and any other value falls back to digits.
                        switch (Urovo.Device.GetKeyboardMode())
                        {
                            case 0:
                                pBInputMode.Image = global::CALMEVIA.Properties.Resources.calmevia_button_input_123;
                                break;
                            case 1:
                                pBInputMode.Image = global::CALMEVIA.Properties.Resources.calmevia_button_input_abc;
                                break;
                            case 2:
                                pBInputMode.Image = global::CALMEVIA.Properties.Resources.calmevia_button_input_A;
                                break;
                            default:
                                pBInputMode.Image = global::CALMEVIA.Properties.Resources.calmevia_button_input_123;
                                break;
                        }
                    }
                    catch (Exception)
                    {
                        pBInputMode.Image = global::CALMEVIA.Properties.Resources.calmevia_button_input_123;
                    }
                    break;
                case "SEUIC":
                    try
                    {
                        // 设置WIFI图标
                        if (SEUIC.D300CS.D300SysUI.GetWifiStatus())
                        {
                            pBWiFi.Image = global::CALMEVIA.Properties.Resources.calmevia_button_wireless;
                        }
                        else
                        {
                            pBWiFi.Image = global::CALMEVIA.Properties.Resources.calmevia_button_wireless_closed;
                        }
                        // 设置蓝牙图标
                        if (SEUIC.D300CS.D300SysUI.BTGetStatus() == 1)
                        {
                            // Same printer check as the UROVO branch. Note that the SEUIC branch
                            // sets no input-mode icon here and leaves it to the polling thread.
                            if (!JQSDK_ZH.JQSDK_JPL.jq_printer_open(8, 115200))
                            {
                                pBBT.Image = global::CALMEVIA.Properties.Resources.calmevia_button_bt_closed;
                            }
                            else
                            {
                                pBBT.Image = global::CALMEVIA.Properties.Resources.calmevia_button_bt;
                            }
                        }
                        else
                        {
                            if (!SEUIC.D300CS.D300SysUI.BTEnable())
                            {
                                pBBT.Image = global::CALMEVIA.Properties.Resources.calmevia_button_bt_closed;
                                MessageErrorInfoForm MsgForm = new MessageErrorInfoForm("打开蓝牙模块失败", "", "确定", "");
                                MsgForm.Location = new Point(20, 89);
                                MsgForm.ShowDialog();
                            }
                            else
                            {
                                pBBT.Image = global::CALMEVIA.Properties.Resources.calmevia_button_bt_closed;
                            }
                        }
                    }
                    catch (Exception)
                    {
                        pBWiFi.Image = global::CALMEVIA.Properties.Resources.calmevia_button_wireless_closed;
                        pBBT.Image = global::CALMEVIA.Properties.Resources.calmevia_button_bt_closed;
                    }
                    break;
                default:
                    break;
            }

            // 设置按钮图标
            pBOK.Image = global::CALMEVIA.Properties.Resources.calmevia_button_ok;
            pBCancel.Image = global::CALMEVIA.Properties.Resources.calmevia_button_cancel;
            pBDropDownInfo.Image = global::CALMEVIA.Properties.Resources.calmevia_button_dropdown;
            // All three outcome radios start unselected, so pBOK_Click ignores a submit until one
            // outcome has been chosen.
            pBSuccess.Image = global::CALMEVIA.Properties.Resources.calmevia_radio_no_selected;
            pBAllBack.Image = global::CALMEVIA.Properties.Resources.calmevia_radio_no_selected;
            pBLeaved.Image = global::CALMEVIA.Properties.Resources.calmevia_radio_no_selected;

            pBPayWayID.Image = global::CALMEVIA.Properties.Resources.calmevia_import_down;
            pBBackReasonID.Image = global::CALMEVIA.Properties.Resources.calmevia_import_down;
            pBLeavedReasonID.Image = global::CALMEVIA.Properties.Resources.calmevia_import_down;

            // Index 0 selects the first payment way (cash) and the placeholder item in each reason
            // combo box. A placeholder index is later sent as reason ID "0".
            cbPayWayID.SelectedIndex = 0;
            cbBackReasonID.SelectedIndex = 0;
            cbLeavedReasonID.SelectedIndex = 0;

            // 启动WIFI线程：检测WIFI信号强度，修改图标
            thTRDWifi = new System.Threading.Thread(new System.Threading.ThreadStart(WifiRSSIThread));
            // Background threads do not keep the process alive if the form's thread exits without
            // aborting them.
            thTRDWifi.IsBackground = true;
            thTRDWifi.Start();

            // 退出界面
            thTRDQuit = new System.Threading.Thread(new System.Threading.ThreadStart(QuitThread));
            thTRDQuit.IsBackground = true;
            thTRDQuit.Start();

            // Puts the cursor in the serial-number box so scans go there straight away.
            tBSerialNubmers.Focus();
        }

        /// <summary>
        /// Blocks this thread until another part of the program signals the shared quit event, then
        /// closes the form from the UI thread.
        /// </summary>
        private void QuitThread()
        {
            Win32Api.mQuitEvent.WaitOne();
            safeQuit();
        }
        /// <summary>
        /// Aborts the polling thread before closing, so it does not keep invoking icon updates on a
        /// form that is going away. When called from the quit thread, Close is marshalled through
        /// Invoke because forms must be closed on the thread that created them.
        /// </summary>
        private void safeQuit()
        {
            thTRDWifi.Abort();
            // 查询是否被调用的线程和窗口创建所在的线程不同 
            if (this.InvokeRequired)
            {
                // 使用与控件相关的事件处理程序进行创建  
                _SafeQuitCall objSet = delegate
                {
                    this.Close();
                };
                // 在控件关联的线程上调用委托
                this.Invoke(objSet);
            }
            else
            {
                this.Close();
            }
        }

        // 监控 WIFI 状态：非开启、关闭和中断
        private void WifiRSSIThread()
        {
            // Loops forever at about one cycle per second; it ends only when the thread is aborted
            // by safeQuit or by the Escape key.
            while (true)
            {
                System.Threading.Thread.Sleep(1000);

                int iNetRSSI;

                // 屏幕抬头显示日期时间
                DateTime now = new DateTime();
                now = System.DateTime.Now;
                // The "t" format gives the short time pattern of the current culture, which fits
                // the small label at the top right.
                string strCurrentTime = now.ToString("t");
                safeSetTimeText(strCurrentTime);

                switch (Win32Api.strDeviceType)
                {
                    case "SEUIC":
                        
                        // 检测 WIFI 状态
                        try
                        {
                            // Each SEUIC step has its own try block, so a failing Wi-Fi call does
                            // not skip the caps-lock check or the input-mode icon. When Wi-Fi is
                            // off, the icon is left as it was.
                            if (SEUIC.D300CS.D300SysUI.GetWifiStatus())
                            {
                                if (SEUIC.D300CS.D300SysUI.CheckNetworkStatus())
                                {
                                    iNetRSSI = SEUIC.D300CS.D300SysUI.GetWifiStrength();
                                    // SEUIC strength levels map as 1 or 2 to bad, 3 to middle, and
                                    // 4 or any other value to good. A connected network reporting
                                    // 3 therefore shows the middle icon.
                                    if (iNetRSSI == 1)
                                    {
                                        safeSetWifiPicture(global::CALMEVIA.Properties.Resources.calmevia_button_wireless_rssi_bad);
                                    }
                                    else if (iNetRSSI == 2)
                                    {
                                        safeSetWifiPicture(global::CALMEVIA.Properties.Resources.calmevia_button_wireless_rssi_bad);
                                    }
                                    else if (iNetRSSI == 3)
                                    {
                                        safeSetWifiPicture(global::CALMEVIA.Properties.Resources.calmevia_button_wireless_rssi_middle);
                                    }
                                    else if (iNetRSSI == 4)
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
                        catch (Exception)
                        {

                        }

                        // 检查键盘侧键
                        safeClickButton();

                        // 设置输入模式图标
                        try
                        {
                            int iIMStatus = SEUIC.D300CS.D300SysUI.GetCurrentIM();
                            switch (iIMStatus)
                            {
                                case 1:
                                    safeSetInputModePicture(global::CALMEVIA.Properties.Resources.calmevia_button_input_123);
                                    break;
                                case 2:
                                    safeSetInputModePicture(global::CALMEVIA.Properties.Resources.calmevia_button_input_A);
                                    break;
                                case 3:
                                    // Input method 3 has two icons: with caps lock on it shows
                                    // uppercase, otherwise lowercase.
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
                        catch (Exception)
                        {
                            safeSetInputModePicture(global::CALMEVIA.Properties.Resources.calmevia_button_input_123);
                        }
                        break;
                    case "UROVO":
                        // 检测 WIFI 状态
                        try
                        {
                            // UROVO reports strength as a signed value. 0 shows disconnected,
                            // above -55 good, -55 through -75 middle, and below -75 bad. For
                            // example, -60 fails the first two tests and shows the middle icon.
                            // Power off leaves the icon unchanged.
                            if (Urovo.Device.GetWlanPowerStatus() == 1)
                            {
                                // 根据WIFI状态进行界面相关改变
                                iNetRSSI = Urovo.Device.GetWlanSignalStrength();
                                if (iNetRSSI == 0)
                                {
                                    safeSetWifiPicture(global::CALMEVIA.Properties.Resources.calmevia_button_wireless_disconnected);
                                }
                                else if (iNetRSSI > -55)
                                {
                                    safeSetWifiPicture(global::CALMEVIA.Properties.Resources.calmevia_button_wireless_rssi_good);
                                }
                                else if (iNetRSSI <= -55 && iNetRSSI >= -75)
                                {
                                    safeSetWifiPicture(global::CALMEVIA.Properties.Resources.calmevia_button_wireless_rssi_middle);
                                }
                                else if (iNetRSSI < -75)
                                {
                                    safeSetWifiPicture(global::CALMEVIA.Properties.Resources.calmevia_button_wireless_rssi_bad);
                                }
                            }
                        }
                        catch (Exception)
                        {
                        }

                        // 设置输入模式图标
                        try
                        {
                            // Same mode-to-icon table as the Load handler, re-read every cycle so
                            // that key presses that change the mode show up within a second.
                            switch (Urovo.Device.GetKeyboardMode())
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
                        catch (Exception)
                        {
                            safeSetInputModePicture(global::CALMEVIA.Properties.Resources.calmevia_button_input_123);
                        }

                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Lets the polling thread set the Wi-Fi image. Control.Invoke runs the delegate on the UI
        /// thread and waits for it, so the polling loop pauses until the image is assigned.
        /// </summary>
        private void safeSetWifiPicture(Bitmap bmpFile)
        {
            // 查询是否被调用的线程和窗口创建所在的线程不同 
            if (this.pBWiFi.InvokeRequired)
            {
                // 使用与控件相关的事件处理程序进行创建  
                _SafeSetWifiPictureCall objSet = delegate(Bitmap bmpfile)
                {
                    pBWiFi.Image = bmpfile;
                };
                // 在控件关联的线程上调用委托
                this.pBWiFi.Invoke(objSet, new object[] { bmpFile });
            }
            else
            {
                pBWiFi.Image = bmpFile;
            }
        }

        /// <summary>
        /// Same Invoke pattern as the Wi-Fi setter, for the clock label.
        /// </summary>
        private void safeSetTimeText(string strText)
        {
            // 查询是否被调用的线程和窗口创建所在的线程不同 
            if (this.lbTime.InvokeRequired)
            {
                // 使用与控件相关的事件处理程序进行创建  
                _SafeSetTimeTextCall objSet = delegate(string strtext)
                {
                    lbTime.Text = strtext;
                };
                // 在控件关联的线程上调用委托
                this.lbTime.Invoke(objSet, new object[] { strText });
            }
            else
            {
                lbTime.Text = strText;
            }
        }

        /// <summary>
        /// Same Invoke pattern, for the input-mode image.
        /// </summary>
        private void safeSetInputModePicture(Bitmap bmpFile)
        {
            // 查询是否被调用的线程和窗口创建所在的线程不同 
            if (this.pBInputMode.InvokeRequired)
            {
                // 使用与控件相关的事件处理程序进行创建  
                _SafeSetInputModePictureCall objSet = delegate(Bitmap bmpfile)
                {
                    pBInputMode.Image = bmpfile;
                };
                // 在控件关联的线程上调用委托
                this.pBInputMode.Invoke(objSet, new object[] { bmpFile });
            }
            else
            {
                pBInputMode.Image = bmpFile;
            }
        }

        // 获取配送结果列表
        private bool GetPodResultList()
        {
            // XML解析
            System.Xml.XmlDocument myDoc = null;
            // Fetches the outcome list and fills pstrPodResultID and pstrPodResult, then picks out
            // the three IDs used by the submit handler by matching fixed outcome names. It returns
            // false on an empty response, a non-success status or any exception, and records
            // errorinfo in strErrorInfo on a bad status.
            System.Xml.XmlNodeList xmlNodeList = null;

            // Http层：SessionID数组下标为0
            string strSessionID = "0_0_0_P07";
            // Http参数
            strParam = strR + "selectpodresultlist_forpod";
            // Http通讯
            strHttpResponse = Win32Api.HttpSubmitRequest(strSessionID, strAuthToken, strParam, 10000, true);
            // 如果Http通讯失败,则直接返回错误
            if (strHttpResponse.Length == 0) return false;

            try
            {
                // 记录Http通讯的结果XML字符串
                myDoc = new System.Xml.XmlDocument();
                myDoc.LoadXml(strHttpResponse);

                // 解析上传结果
                xmlNodeList = myDoc.GetElementsByTagName("statuscode");
                // If several statuscode elements exist, the last one wins, because each pass of
                // the loop overwrites the field.
                foreach (System.Xml.XmlNode xNode in xmlNodeList)
                {
                    strStatusCode = xNode.InnerText;
                }
                // 解析业务批次号码
                xmlNodeList = myDoc.GetElementsByTagName("responsebatchno");
                // A non-empty batch number replaces any earlier entry under this session ID in the
                // shared Win32Api.hst table, since Hashtable.Add throws when the key already
                // exists.
                foreach (System.Xml.XmlNode xNode in xmlNodeList)
                {
                    string strResponseBatchNo = xNode.InnerText;
                    if (strResponseBatchNo != "")
                    {
                        if (Win32Api.hst.Contains(strSessionID))
                        {
                            Win32Api.hst.Remove(strSessionID);
                        }
                        Win32Api.hst.Add(strSessionID, strResponseBatchNo);
                    }
                }
                // 如果返回正常:则继续解析
                if (strStatusCode == "000000")
                {
                    int i = 0, j = 0;
                    // 获取返回结果
                    xmlNodeList = myDoc.GetElementsByTagName("podresult");
                    // 输入框的可选字符串数组初始化
                    pstrPodResultID = new string[xmlNodeList.Count];
                    pstrPodResult = new string[xmlNodeList.Count];
                    // j starts as the node count and is reduced by one for each podresult without
                    // a podresultid. For example, 3 nodes with the second missing an ID give j = 2
                    // and fill slots 0 and 1 only.
                    j = xmlNodeList.Count;                    
                    // foreach evaluated the original node list once, so reusing xmlNodeList for
                    // inner lookups does not disturb this loop. Each node is reloaded as its own
                    // document so that tag searches stay inside it.
                    foreach (System.Xml.XmlNode xNode in xmlNodeList)
                    {
                        myDoc = new System.Xml.XmlDocument();
                        myDoc.LoadXml(xNode.OuterXml);

                        xmlNodeList = myDoc.GetElementsByTagName("podresultid");
                        if (xmlNodeList.Count == 0)
                        {
                            j--;
                            continue;
                        }
                        foreach (System.Xml.XmlNode xxNode in xmlNodeList)
                        {
                            pstrPodResultID[i] = xxNode.InnerText;
                        }

                        xmlNodeList = myDoc.GetElementsByTagName("podresultname");
                        if (xmlNodeList.Count == 0)
                        {
                            // A missing name is stored as "空" so the slot is not null. "空" matches
                            // none of the three outcome names and so sets no ID.
                            pstrPodResult[i] = "空";
                        }
                        else
                        {
                            foreach (System.Xml.XmlNode xxNode in xmlNodeList)
                            {
                                pstrPodResult[i] = xxNode.InnerText;
                            }
                        }
                        i++;
                    }
                    // Compares names against the three fixed outcome labels (delivered, returned
                    // in full, held at branch). A name seen twice keeps the later ID, and a label
                    // the server never sends leaves its ID empty.
                    for (int z = 0; z < j; z++)
                    {
                        if (pstrPodResult[z] == "配送成功")
                        {
                            strPodResultID_Success = pstrPodResultID[z];
                        }
                        else if (pstrPodResult[z] == "全部退货")
                        {
                            strPodResultID_Back = pstrPodResultID[z];
                        }
                        else if (pstrPodResult[z] == "分站滞留")
                        {
                            strPodResultID_Leaved = pstrPodResultID[z];
                        }
                    }
                    return true;
                }
                else
                {
                    // 如果返回异常则获取出错信息                    
                    xmlNodeList = myDoc.GetElementsByTagName("errorinfo");
                    foreach (System.Xml.XmlNode xNode in xmlNodeList)
                    {
                        strErrorInfo = xNode.InnerText;
                    }
                    return false;
                }
            }
            catch (Exception ex)
            {
                // Other exceptions open an error dialog that shows the message plus the stack
                // trace.
                if (ex.Message != "ThreadAbortException")
                {
                    MessageErrorInfoForm MsgForm = new MessageErrorInfoForm(ex.Message.ToString(), ex.Message + "\r\n" + ex.StackTrace + "\r\n", "确定", "");
                    MsgForm.Location = new Point(20, 89);
                    MsgForm.ShowDialog();
                }
                return false;
            }
        }

        // 界面交互方法
        private void pBSuccess_Click(object sender, System.EventArgs e)
        {
            // 刷新完成结果列表
            if (!bPodResultListReady)
            {
                // Loads the outcome IDs on the first outcome click. A failure leaves the flag
                // false, so the next outcome click tries again.
                if (GetPodResultList())
                {
                    bPodResultListReady = true;
                }
            }

            // The picture boxes sit over the radio buttons and draw the selected or unselected
            // images themselves. The hidden radio's Checked state is what pBOK_Click reads.
            rBSuccess.Checked = true;
            pBSuccess.Image = global::CALMEVIA.Properties.Resources.calmevia_radio_selected;
            pBAllBack.Image = global::CALMEVIA.Properties.Resources.calmevia_radio_no_selected;
            pBLeaved.Image = global::CALMEVIA.Properties.Resources.calmevia_radio_no_selected;

            // Shows only the payment-way combo box and its arrow, because all three combo boxes
            // share the same spot on the form.
            pBDropDownInfo.Visible = true;
            cbPayWayID.Visible = true;
            pBPayWayID.Visible = true;
            cbBackReasonID.Visible = false;
            pBBackReasonID.Visible = false;
            cbLeavedReasonID.Visible = false;
            pBLeavedReasonID.Visible = false;

            // Changing the outcome clears any numbers already entered, so one batch never mixes
            // outcomes.
            tBSerialNubmers.Text = "";
            tBSerialNubmers.Focus();
        }
        private void pBAllBack_Click(object sender, System.EventArgs e)
        {
            // 刷新完成结果列表
            if (!bPodResultListReady)
            {
                // Same lazy outcome-list load as the delivered click.
                if (GetPodResultList())
                {
                    bPodResultListReady = true;
                }
            }


            rBAllBack.Checked = true;
            pBAllBack.Image = global::CALMEVIA.Properties.Resources.calmevia_radio_selected;
            pBSuccess.Image = global::CALMEVIA.Properties.Resources.calmevia_radio_no_selected;
            pBLeaved.Image = global::CALMEVIA.Properties.Resources.calmevia_radio_no_selected;

            // Shows only the return-reason combo box and its arrow.
            pBDropDownInfo.Visible = true;
            cbPayWayID.Visible = false;
            pBPayWayID.Visible = false;
            cbBackReasonID.Visible = true;
            pBBackReasonID.Visible = true;
            cbLeavedReasonID.Visible = false;
            pBLeavedReasonID.Visible = false;

            tBSerialNubmers.Text = "";
            tBSerialNubmers.Focus();
        }
        private void pBLeaved_Click(object sender, System.EventArgs e)
        {
            // 刷新完成结果列表
            if (!bPodResultListReady)
            {
                // Same lazy outcome-list load as the delivered click.
                if (GetPodResultList())
                {
                    bPodResultListReady = true;
                }
            }


            rBLeaved.Checked = true;
            pBLeaved.Image = global::CALMEVIA.Properties.Resources.calmevia_radio_selected;
            pBSuccess.Image = global::CALMEVIA.Properties.Resources.calmevia_radio_no_selected;
            pBAllBack.Image = global::CALMEVIA.Properties.Resources.calmevia_radio_no_selected;

            // Shows only the held-reason combo box and its arrow.
            pBDropDownInfo.Visible = true;
            cbPayWayID.Visible = false;
            pBPayWayID.Visible = false;
            cbBackReasonID.Visible = false;
            pBBackReasonID.Visible = false;
            cbLeavedReasonID.Visible = true;
            pBLeavedReasonID.Visible = true;

            tBSerialNubmers.Text = "";
            tBSerialNubmers.Focus();
        }

        /// <summary>
        /// Builds one batch request from the chosen outcome, its payment or reason value and all
        /// entered numbers, sends it, then shows either a summary form or the server's error.
        /// Nothing is sent when the text box is empty or no outcome is checked.
        /// </summary>
        private void pBOK_Click(object sender, System.EventArgs e)
        {
            // Http包头
            string strUserName = "&username=";
            string strPodRequired = "&podresultid=";
            string strPayWayID = "&paywayid=";
            string strLeavedReasonID = "&leavedreasonid=";
            string strBackReasonID = "&backreasonid=";
            string strCwbs = "&cwbs=";
            // 参数：根据用户是否勾选配送结果发生改变
            string strPodResultID = "";
            string strPayWayID_Value = "";
            // Defaults used when an outcome does not set a value: the held reason stays "0" for
            // the delivered and returned outcomes.
            string strLeavedReasonID_Value = "0";
            string strBackReasonID_Value = "";
            // XML解析
            System.Xml.XmlDocument myDoc = null;
            System.Xml.XmlNodeList xmlNodeList = null;
            // Http层：SessionID数组下标为0
            string strSessionID = "0_0_0_P07";
            // 操作票号
            string strSerialNumbers = tBSerialNubmers.Text;
            // 输入控制
            if ((strSerialNumbers == "") ||
                (!rBSuccess.Checked && !rBLeaved.Checked && !rBAllBack.Checked))
            {
                return;
            }
            // 字符替换：'\r\n'
            strSerialNumbers = strSerialNumbers.Replace("\r\n", ",").Replace("\n", ",");

            // 根据配送结果类型赋值strPodResultID
            if (rBSuccess.Checked)
            {
                strPodResultID = strPodResultID_Success;
                // Payment IDs are the combo index plus one, based on the designer item order: cash
                // 1, POS 2, cheque 3, other 4.
                strPayWayID_Value = (cbPayWayID.SelectedIndex + 1).ToString();
                strBackReasonID_Value = "0";
            }
            if (rBAllBack.Checked)
            {
                strPodResultID = strPodResultID_Back;
                strPayWayID_Value = "0";
                // Index 0 is the placeholder, which is sent as "0". Index k sends
                // pstrBackReasonID[k-1], so choosing the second real reason (index 2) sends the ID
                // at position 1. Any index above 0 relies on GetBackReasonList having filled the
                // array.
                if (cbBackReasonID.SelectedIndex == 0)
                {
                    strBackReasonID_Value = "0";
                }
                else
                {
                    strBackReasonID_Value = pstrBackReasonID[cbBackReasonID.SelectedIndex - 1];
                }
            }
            if (rBLeaved.Checked)
            {
                strPodResultID = strPodResultID_Leaved;
                strPayWayID_Value = "0";
                strBackReasonID_Value = "0";
                // Same placeholder rule and k-1 offset, using the held-reason IDs.
                if (cbLeavedReasonID.SelectedIndex == 0)
                {
                    strLeavedReasonID_Value = "0";
                }
                else
                {
                    strLeavedReasonID_Value = pstrLeavedReasonID[cbLeavedReasonID.SelectedIndex - 1];
                }
            }

            // Http参数
            strParam = strR +
                       "deliverpod_submit_batch" +
                       strUserName + strRealName +
                       strPodRequired + strPodResultID +
                       strPayWayID + strPayWayID_Value +
                       strLeavedReasonID + strLeavedReasonID_Value +
                       strBackReasonID + strBackReasonID_Value +
                       strCwbs + strSerialNumbers;
            // Http通讯
            strHttpResponse = Win32Api.HttpSubmitRequest(strSessionID, strAuthToken, strParam, 10000, true);
            // 如果Http通讯失败,则直接返回错误
            if (strHttpResponse.Length == 0)
            {
                // A failed request returns quietly and keeps the typed numbers in the box, so the
                // operator can resend.
                return;
            }
            // 显示批量提交的结果
            try
            {
                // 记录Http通讯的结果XML字符串
                myDoc = new System.Xml.XmlDocument();
                myDoc.LoadXml(strHttpResponse);

                // 解析返回的状态码
                xmlNodeList = myDoc.GetElementsByTagName("statuscode");
                foreach (System.Xml.XmlNode xNode in xmlNodeList)
                {
                    strStatusCode = xNode.InnerText;
                }
                // 解析业务批次号码
                xmlNodeList = myDoc.GetElementsByTagName("responsebatchno");
                // Same batch-number bookkeeping as the list requests, under the same session ID.
                foreach (System.Xml.XmlNode xNode in xmlNodeList)
                {
                    string strResponseBatchNo = xNode.InnerText;
                    if (strResponseBatchNo != "")
                    {
                        if (Win32Api.hst.Contains(strSessionID))
                        {
                            Win32Api.hst.Remove(strSessionID);
                        }
                        Win32Api.hst.Add(strSessionID, strResponseBatchNo);
                    }
                }
                // 如果返回正常:则继续解析
                if (strStatusCode == "000000")
                {
                    // The success sound plays only when bPlaySound is true, and any playback error
                    // is swallowed.
                    if (bPlaySound)
                    {
                        try
                        {
                            System.Media.SoundPlayer sndPlayer = new System.Media.SoundPlayer("\\ResidentFlash\\CALMEVIA30\\success.wav");
                            sndPlayer.Play();
                        }
                        catch (Exception)
                        {
                        }
                    }

                    // The numbers are cleared only on a success status, so a rejected batch can be
                    // corrected and resent.
                    tBSerialNubmers.Text = "";

                    string strSucCount = "";
                    string strFalInfo = "";
                    xmlNodeList = myDoc.GetElementsByTagName("successcwbnum");
                    foreach (System.Xml.XmlNode xNode in xmlNodeList)
                    {
                        strSucCount = xNode.InnerText;
                        // The count text is rebuilt on each pass, so only the last successcwbnum
                        // element is shown.
                        strSucCount = "提交成功票数:" + strSucCount + "\r\n";
                    }
                    xmlNodeList = myDoc.GetElementsByTagName("failcwbinfo");
                    foreach (System.Xml.XmlNode xNode in xmlNodeList)
                    {
                        string strFalText = xNode.InnerText;
                        // Turns each failed entry into its own line. "X1@reason;" becomes
                        // "X1(reason)\r\n". Each failcwbinfo element adds its own heading line.
                        strFalText = strFalText.Replace("@", "(");
                        strFalText = strFalText.Replace(";", ")\r\n");
                        strFalInfo = strFalInfo + "提交失败信息:\r\n" + strFalText;
                    }

                    // The detail form gets the field strUserName (this. is needed because a local
                    // hides it) plus the combined success and failure text, and is shown modally.
                    DeliverPodForqueryBatchDetail DPFQBDetailForm = new DeliverPodForqueryBatchDetail(this.strUserName, strAuthToken, strRealName, strBranchName, strSucCount + strFalInfo);
                    DPFQBDetailForm.ShowDialog();
                }
                else
                {
                    // 如果返回异常则获取出错信息

                    xmlNodeList = myDoc.GetElementsByTagName("errorinfo");
                    foreach (System.Xml.XmlNode xNode in xmlNodeList)
                    {
                        strErrorInfo = xNode.InnerText;
                    }

                    string strErrorVedioURL = "";
                    xmlNodeList = myDoc.GetElementsByTagName("errorinfovediurl");
                    foreach (System.Xml.XmlNode xNode in xmlNodeList)
                    {
                        strErrorVedioURL = xNode.InnerText;
                    }

                    // If the server supplies a sound URL and sounds are on, the file is downloaded
                    // into the app folder under a name returned through the ref argument and then
                    // played. Without a URL, the built-in fail.wav plays instead. A failed
                    // download plays nothing.
                    if (strErrorVedioURL != "")
                    {
                        if (bPlaySound)
                        {
                            string strErrorSoundFilePath = "";
                            if (Win32Api.DownloadWavFile(strErrorVedioURL, "\\ResidentFlash\\CALMEVIA30\\", strAuthToken, ref strErrorSoundFilePath, false))
                            {
                                try
                                {
                                    System.Media.SoundPlayer sndPlayer = new System.Media.SoundPlayer("\\ResidentFlash\\CALMEVIA30\\" + strErrorSoundFilePath);
                                    sndPlayer.Play();
                                }
                                catch (Exception)
                                {
                                }
                            }
                        }
                    }
                    else
                    {
                        if (bPlaySound)
                        {
                            try
                            {
                                System.Media.SoundPlayer sndPlayer = new System.Media.SoundPlayer("\\ResidentFlash\\CALMEVIA30\\fail.wav");
                                sndPlayer.Play();
                            }
                            catch (Exception)
                            {
                            }
                        }
                    }

                    // The error dialog is shown whatever happened with the sound, using the
                    // errorinfo text (or the previous strErrorInfo if the element is missing).
                    MessageErrorInfoForm MsgForm = new MessageErrorInfoForm(strErrorInfo, "", "确定", "");
                    MsgForm.Location = new Point(20, 89);
                    MsgForm.ShowDialog();
                }
            }
            catch (Exception ex)
            {
                // Parsing or UI errors during result handling open the same stack-trace dialog
                // used by the list loaders.
                if (ex.Message != "ThreadAbortException")
                {
                    MessageErrorInfoForm MsgForm = new MessageErrorInfoForm(ex.Message.ToString(), ex.Message + "\r\n" + ex.StackTrace + "\r\n", "确定", "");
                    MsgForm.Location = new Point(20, 89);
                    MsgForm.ShowDialog();
                }
            }
        }
        /// <summary>
        /// Clears only the numbers. The chosen outcome and any payment or reason selection stay as
        /// they are.
        /// </summary>
        private void pBCancel_Click(object sender, System.EventArgs e)
        {
            tBSerialNubmers.Text = "";
        }

        /// <summary>
        /// KeyPreview is set in InitializeComponent, so these keys reach the form even while the
        /// text box has focus.
        /// </summary>
        private void DeliverPodForqueryBatch_KeyDown(object sender, KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                case Keys.Escape:
                    {
                        // Escape stops both background threads before closing, because the quit
                        // thread would otherwise keep waiting on the shared event.
                        thTRDQuit.Abort();
                        thTRDWifi.Abort();
                        this.Close();
                    }
                    break;
                case Keys.F11:
                case Keys.F12:
                    {
                        // F11 and F12 toggle the soft input panel. Win32Api.bSIP records the state
                        // so the next press does the opposite.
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

        // 获取退货原因列表
        private bool GetBackReasonList()
        {
            // XML解析
            System.Xml.XmlDocument myDoc = null;
            // Fetches return reasons, stores their IDs in pstrBackReasonID and appends each
            // reason's text to cbBackReasonID after the placeholder. Success, failure and error
            // reporting follow the same rules as GetPodResultList.
            System.Xml.XmlNodeList xmlNodeList = null;

            // Http层：SessionID数组下标为0
            string strSessionID = "0_0_0_P07";
            // Http参数
            strParam = strR + "selectbackreasonlist_forpod";
            // Http通讯
            strHttpResponse = Win32Api.HttpSubmitRequest(strSessionID, strAuthToken, strParam, 10000, true);
            // 如果Http通讯失败,则直接返回错误
            if (strHttpResponse.Length == 0) return false;

            try
            {
                // 记录Http通讯的结果XML字符串
                myDoc = new System.Xml.XmlDocument();
                myDoc.LoadXml(strHttpResponse);

                // 解析上传结果
                xmlNodeList = myDoc.GetElementsByTagName("statuscode");
                foreach (System.Xml.XmlNode xNode in xmlNodeList)
                {
                    strStatusCode = xNode.InnerText;
                }
                // 解析业务批次号码
                xmlNodeList = myDoc.GetElementsByTagName("responsebatchno");
                foreach (System.Xml.XmlNode xNode in xmlNodeList)
                {
                    string strResponseBatchNo = xNode.InnerText;
                    if (strResponseBatchNo != "")
                    {
                        if (Win32Api.hst.Contains(strSessionID))
                        {
                            Win32Api.hst.Remove(strSessionID);
                        }
                        Win32Api.hst.Add(strSessionID, strResponseBatchNo);
                    }
                }
                // 如果返回正常:则继续解析
                if (strStatusCode == "000000")
                {
                    int i = 0;
                    // 获取返回结果
                    xmlNodeList = myDoc.GetElementsByTagName("reason");
                    // 输入框的可选字符串数组初始化
                    pstrBackReasonID = new string[xmlNodeList.Count];
                    foreach (System.Xml.XmlNode xNode in xmlNodeList)
                    {
                        myDoc = new System.Xml.XmlDocument();
                        myDoc.LoadXml(xNode.OuterXml);

                        xmlNodeList = myDoc.GetElementsByTagName("reasonid");
                        if (xmlNodeList.Count == 0) continue;

                        foreach (System.Xml.XmlNode xxNode in xmlNodeList)
                        {
                            pstrBackReasonID[i] = xxNode.InnerText;
                        }
                        xmlNodeList = myDoc.GetElementsByTagName("reasoncontent");
                        if (xmlNodeList.Count == 0)
                        {
                            // A reason with an ID but no text still gets a "空" item, keeping items
                            // and IDs aligned one to one.
                            this.cbBackReasonID.Items.Add("空");
                        }
                        else
                        {
                            foreach (System.Xml.XmlNode xxNode in xmlNodeList)
                            {
                                // Items are appended, never cleared. This method must therefore
                                // succeed only once per form, which the ready flag in its callers
                                // ensures.
                                this.cbBackReasonID.Items.Add(xxNode.InnerText);
                            }
                        }
                        i++;
                    }
                    return true;
                }
                else
                {
                    // 如果返回异常则获取出错信息
                    xmlNodeList = myDoc.GetElementsByTagName("errorinfo");
                    foreach (System.Xml.XmlNode xNode in xmlNodeList)
                    {
                        strErrorInfo = xNode.InnerText;
                    }
                    return false;
                }
            }
            catch (Exception ex)
            {
                if (ex.Message != "ThreadAbortException")
                {
                    MessageErrorInfoForm MsgForm = new MessageErrorInfoForm(ex.Message.ToString(), ex.Message + "\r\n" + ex.StackTrace + "\r\n", "确定", "");
                    MsgForm.Location = new Point(20, 89);
                    MsgForm.ShowDialog();
                }
                return false;
            }
        }
        /// <summary>
        /// Fetches held-at-branch reasons into pstrLeavedReasonID and cbLeavedReasonID. It follows
        /// the same steps and index alignment as GetBackReasonList, only with a different action
        /// name and targets.
        /// </summary>
        private bool GetLeavedReasonList()
        {
            // XML解析
            System.Xml.XmlDocument myDoc = null;
            System.Xml.XmlNodeList xmlNodeList = null;

            // Http层：SessionID数组下标为0
            string strSessionID = "0_0_0_P07";
            // Http参数
            strParam = strR + "selectleavedreasonlist_forpod";
            // Http通讯
            strHttpResponse = Win32Api.HttpSubmitRequest(strSessionID, strAuthToken, strParam, 10000, true);
            // 如果Http通讯失败,则直接返回错误
            if (strHttpResponse.Length == 0) return false;

            try
            {
                // 记录Http通讯的结果XML字符串
                myDoc = new System.Xml.XmlDocument();
                myDoc.LoadXml(strHttpResponse);

                // 解析上传结果
                xmlNodeList = myDoc.GetElementsByTagName("statuscode");
                foreach (System.Xml.XmlNode xNode in xmlNodeList)
                {
                    strStatusCode = xNode.InnerText;
                }
                // 解析业务批次号码
                xmlNodeList = myDoc.GetElementsByTagName("responsebatchno");
                foreach (System.Xml.XmlNode xNode in xmlNodeList)
                {
                    string strResponseBatchNo = xNode.InnerText;
                    if (strResponseBatchNo != "")
                    {
                        if (Win32Api.hst.Contains(strSessionID))
                        {
                            Win32Api.hst.Remove(strSessionID);
                        }
                        Win32Api.hst.Add(strSessionID, strResponseBatchNo);
                    }
                }
                // 如果返回正常:则继续解析
                if (strStatusCode == "000000")
                {
                    int i = 0;
                    // 获取返回结果
                    xmlNodeList = myDoc.GetElementsByTagName("reason");
                    // 输入框的可选字符串数组初始化
                    pstrLeavedReasonID = new string[xmlNodeList.Count];
                    foreach (System.Xml.XmlNode xNode in xmlNodeList)
                    {
                        myDoc = new System.Xml.XmlDocument();
                        myDoc.LoadXml(xNode.OuterXml);

                        xmlNodeList = myDoc.GetElementsByTagName("reasonid");
                        // Entries without a reasonid are skipped before any item is added, so a
                        // held-reason combo item and its ID stay paired.
                        if (xmlNodeList.Count == 0) continue;

                        foreach (System.Xml.XmlNode xxNode in xmlNodeList)
                        {
                            pstrLeavedReasonID[i] = xxNode.InnerText;
                        }
                        xmlNodeList = myDoc.GetElementsByTagName("reasoncontent");
                        if (xmlNodeList.Count == 0)
                        {
                            this.cbLeavedReasonID.Items.Add("空");
                        }
                        else
                        {
                            foreach (System.Xml.XmlNode xxNode in xmlNodeList)
                            {
                                this.cbLeavedReasonID.Items.Add(xxNode.InnerText);
                            }
                        }
                        i++;
                    }
                    return true;
                }
                else
                {
                    // 如果返回异常则获取出错信息
                    xmlNodeList = myDoc.GetElementsByTagName("errorinfo");
                    foreach (System.Xml.XmlNode xNode in xmlNodeList)
                    {
                        strErrorInfo = xNode.InnerText;
                    }
                    return false;
                }
            }
            catch (Exception ex)
            {
                if (ex.Message != "ThreadAbortException")
                {
                    MessageErrorInfoForm MsgForm = new MessageErrorInfoForm(ex.Message.ToString(), ex.Message + "\r\n" + ex.StackTrace + "\r\n", "确定", "");
                    MsgForm.Location = new Point(20, 89);
                    MsgForm.ShowDialog();
                }
                return false;
            }
        }
       /// <summary>
       /// Focusing the return-reason box loads the reasons once, so they are present before the
       /// list drops down.
       /// </summary>
       private void cbBackReasonID_GotFocus(object sender, EventArgs e)
        {
            // 刷新完成结果列表
            if (!bBackReasonListReady)
            {
                if (GetBackReasonList())
                {
                    bBackReasonListReady = true;
                }
            }
        }

        /// <summary>
        /// After any selection, focus returns to the serial-number box so the next scan lands
        /// there.
        /// </summary>
        private void cbBackReasonID_SelectedIndexChanged(object sender, EventArgs e)
        {
            tBSerialNubmers.Focus();
        }

        /// <summary>
        /// The arrow picture box first ensures the reasons are loaded, then sends the combo box a
        /// Windows message with wParam 1 through Win32Api.SendMessage.
        /// </summary>
        private void pBBackReasonID_Click(object sender, EventArgs e)
        {
            // 刷新完成结果列表
            if (!bBackReasonListReady)
            {
                if (GetBackReasonList())
                {
                    bBackReasonListReady = true;
                }
            }

            Win32Api.SendMessage(this.cbBackReasonID.Handle, 0x014F, 1, 0);
        }

        /// <summary>
        /// Same one-time lazy load as the return-reason focus handler, for held reasons.
        /// </summary>
        private void cbLeavedReasonID_GotFocus(object sender, EventArgs e)
        {
            // 刷新完成结果列表
            if (!bLeavedReasonListReady)
            {
                if (GetLeavedReasonList())
                {
                    bLeavedReasonListReady = true;
                }
            }
        }

        private void cbLeavedReasonID_SelectedIndexChanged(object sender, EventArgs e)
        {
            tBSerialNubmers.Focus();
        }

        /// <summary>
        /// Same load-then-message sequence as the return-reason arrow.
        /// </summary>
        private void pBLeavedReasonID_Click(object sender, EventArgs e)
        {
            // 刷新完成结果列表
            if (!bLeavedReasonListReady)
            {
                if (GetLeavedReasonList())
                {
                    bLeavedReasonListReady = true;
                }
            }

            Win32Api.SendMessage(this.cbLeavedReasonID.Handle, 0x014F, 1, 0);
        }

        /// <summary>
        /// The payment ways are fixed designer items, so there is nothing to load on focus.
        /// </summary>
        private void cbPayWayID_GotFocus(object sender, EventArgs e)
        {
        }

        private void cbPayWayID_SelectedIndexChanged(object sender, EventArgs e)
        {
            tBSerialNubmers.Focus();
        }

        /// <summary>
        /// Payment ways need no loading, so the arrow only sends the combo box message.
        /// </summary>
        private void pBPayWayID_Click(object sender, EventArgs e)
        {
            Win32Api.SendMessage(this.cbPayWayID.Handle, 0x014F, 1, 0);
        }

        /// <summary>
        /// Opens the printer settings dialog modally, then updates the icon: connected if the
        /// dialog reports a connection, otherwise connected only if the printer opens with the
        /// fixed arguments. Errors leave the icon unchanged.
        /// </summary>
        private void pBBT_Click(object sender, EventArgs e)
        {
            // 配置蓝牙打印机界面
            BTPrinterCfgForm BTForm = new BTPrinterCfgForm();
            BTForm.ShowDialog();

            try
            {
                if (BTForm.bConnected)
                {
                    pBBT.Image = global::CALMEVIA.Properties.Resources.calmevia_button_bt;
                }
                else
                {
                    if (!JQSDK_ZH.JQSDK_JPL.jq_printer_open(8, 115200))
                    {
                        pBBT.Image = global::CALMEVIA.Properties.Resources.calmevia_button_bt_closed;
                    }
                    else
                    {
                        pBBT.Image = global::CALMEVIA.Properties.Resources.calmevia_button_bt;
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Shows the soft input panel, records that in Win32Api.bSIP so F11 or F12 will hide it
        /// next, and broadcasts a fixed message to all top-level windows.
        /// </summary>
        private void pBWiFi_Click(object sender, EventArgs e)
        {
            // 打开输入法
            Win32Api.SipShowIM(Win32Api.SIPF_ON);
            Win32Api.bSIP = true;
            Win32Api.PostMessage((IntPtr)Win32Api.HWND_BROADCAST, 0x8064, 1, (IntPtr)515);
        }

        // 箭头级联点击
        private void safeClickButton()
        {
            // 查询是否被调用的线程和窗口创建所在的线程不同 
            if (this.InvokeRequired)
            {
                // 使用与控件相关的事件处理程序进行创建  
                _SafeClickButtonCall objSet = delegate
                {
                    // Called from the polling thread each SEUIC cycle, so the caps-lock check runs
                    // on the UI thread through Invoke.
                    pBCaps_Click(null, null);
                };
                // 在控件关联的线程上调用委托
                this.Invoke(objSet);
            }
            else
            {
                pBCaps_Click(null, null);
            }
        }

        /// <summary>
        /// Copies Win32Api.CapsLock into bCP. It is also wired to the hidden pBCaps picture box,
        /// which cannot be clicked while invisible.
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
        /// Only SEUIC devices switch input methods here; on other devices the click does nothing.
        /// It alternates between the number method and IM index 2, and the polling thread shows the
        /// new icon within a second.
        /// </summary>
        private void pBInputMode_Click(object sender, EventArgs e)
        {
            if (Win32Api.strDeviceType == "SEUIC")
            {
                try
                {
                    if (bIM)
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

        /// <summary>
        /// Delegate types for the Invoke-based helpers above; their signatures must match the
        /// anonymous methods assigned to them.
        /// </summary>
        private delegate void _SafeClickButtonCall();
        private delegate void _SafeQuitCall();
        private delegate void _SafeSetInputModePictureCall(System.Drawing.Bitmap bmpFile);
        private delegate void _SafeSetTimeTextCall(string strText);
        private delegate void _SafeSetWifiPictureCall(System.Drawing.Bitmap bmpFile);

        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Disposes the designer container when one exists, then lets the base Form dispose its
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

        /// <summary>
        /// Builds the 240x320 borderless layout. Each outcome picture box sits exactly over its
        /// radio button. The three combo boxes and their arrow boxes share one spot and start
        /// hidden. Controls added earlier sit in front, so the full-screen background added last
        /// stays behind all others. The reason combo boxes start with a single placeholder item,
        /// which the submit handler treats as index 0.
        /// </summary>
        private void InitializeComponent()
        {
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.tBSerialNubmers = new System.Windows.Forms.TextBox();
            this.lbNameAndBranch = new System.Windows.Forms.Label();
            this.rBSuccess = new System.Windows.Forms.RadioButton();
            this.rBAllBack = new System.Windows.Forms.RadioButton();
            this.rBLeaved = new System.Windows.Forms.RadioButton();
            this.pBCancel = new System.Windows.Forms.PictureBox();
            this.pBOK = new System.Windows.Forms.PictureBox();
            this.pBAllBack = new System.Windows.Forms.PictureBox();
            this.pBLeaved = new System.Windows.Forms.PictureBox();
            this.pBSuccess = new System.Windows.Forms.PictureBox();
            this.pBDeliverPodForqueryBatch = new System.Windows.Forms.PictureBox();
            this.pBDropDownInfo = new System.Windows.Forms.PictureBox();
            this.pBPayWayID = new System.Windows.Forms.PictureBox();
            this.cbPayWayID = new System.Windows.Forms.ComboBox();
            this.pBLeavedReasonID = new System.Windows.Forms.PictureBox();
            this.cbLeavedReasonID = new System.Windows.Forms.ComboBox();
            this.pBBackReasonID = new System.Windows.Forms.PictureBox();
            this.cbBackReasonID = new System.Windows.Forms.ComboBox();
            this.lbTime = new System.Windows.Forms.Label();
            this.pBBT = new System.Windows.Forms.PictureBox();
            this.pBWiFi = new System.Windows.Forms.PictureBox();
            this.pBInputMode = new System.Windows.Forms.PictureBox();
            this.pBCaps = new System.Windows.Forms.PictureBox();
            this.SuspendLayout();
            // 
            // tBSerialNubmers
            // 
            this.tBSerialNubmers.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.tBSerialNubmers.Location = new System.Drawing.Point(14, 122);
            this.tBSerialNubmers.Multiline = true;
            this.tBSerialNubmers.Name = "tBSerialNubmers";
            this.tBSerialNubmers.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.tBSerialNubmers.Size = new System.Drawing.Size(213, 131);
            this.tBSerialNubmers.TabIndex = 3;
            // 
            // lbNameAndBranch
            // 
            this.lbNameAndBranch.BackColor = System.Drawing.Color.FromArgb(0, 126, 210);
            this.lbNameAndBranch.Font = new System.Drawing.Font("NSimSun", 11F, System.Drawing.FontStyle.Regular);
            this.lbNameAndBranch.ForeColor = System.Drawing.Color.White;
            this.lbNameAndBranch.Location = new System.Drawing.Point(0, 300);
            this.lbNameAndBranch.Name = "lbNameAndBranch";
            this.lbNameAndBranch.Size = new System.Drawing.Size(240, 20);
            this.lbNameAndBranch.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // rBSuccess
            // 
            this.rBSuccess.Location = new System.Drawing.Point(6, 38);
            this.rBSuccess.Name = "rBSuccess";
            this.rBSuccess.Size = new System.Drawing.Size(18, 18);
            this.rBSuccess.TabIndex = 6;
            this.rBSuccess.Text = "radioButton1";
            // 
            // rBAllBack
            // 
            this.rBAllBack.Location = new System.Drawing.Point(82, 38);
            this.rBAllBack.Name = "rBAllBack";
            this.rBAllBack.Size = new System.Drawing.Size(18, 18);
            this.rBAllBack.TabIndex = 7;
            this.rBAllBack.Text = "radioButton2";
            // 
            // rBLeaved
            // 
            this.rBLeaved.Location = new System.Drawing.Point(157, 38);
            this.rBLeaved.Name = "rBLeaved";
            this.rBLeaved.Size = new System.Drawing.Size(18, 18);
            this.rBLeaved.TabIndex = 8;
            this.rBLeaved.Text = "radioButton3";
            // 
            // pBCancel
            // 
            this.pBCancel.Location = new System.Drawing.Point(128, 260);
            this.pBCancel.Name = "pBCancel";
            this.pBCancel.Size = new System.Drawing.Size(96, 29);
            this.pBCancel.Click += new System.EventHandler(this.pBCancel_Click);
            // 
            // pBOK
            // 
            this.pBOK.Location = new System.Drawing.Point(15, 260);
            this.pBOK.Name = "pBOK";
            this.pBOK.Size = new System.Drawing.Size(96, 29);
            this.pBOK.Click += new System.EventHandler(this.pBOK_Click);
            // 
            // pBAllBack
            // 
            this.pBAllBack.Location = new System.Drawing.Point(82, 38);
            this.pBAllBack.Name = "pBAllBack";
            this.pBAllBack.Size = new System.Drawing.Size(18, 18);
            this.pBAllBack.Click += new System.EventHandler(this.pBAllBack_Click);
            // 
            // pBLeaved
            // 
            this.pBLeaved.Location = new System.Drawing.Point(157, 38);
            this.pBLeaved.Name = "pBLeaved";
            this.pBLeaved.Size = new System.Drawing.Size(18, 18);
            this.pBLeaved.Click += new System.EventHandler(this.pBLeaved_Click);
            // 
            // pBSuccess
            // 
            this.pBSuccess.Location = new System.Drawing.Point(6, 38);
            this.pBSuccess.Name = "pBSuccess";
            this.pBSuccess.Size = new System.Drawing.Size(18, 18);
            this.pBSuccess.Click += new System.EventHandler(this.pBSuccess_Click);
            // 
            // pBDeliverPodForqueryBatch
            // 
            this.pBDeliverPodForqueryBatch.Location = new System.Drawing.Point(0, 0);
            this.pBDeliverPodForqueryBatch.Name = "pBDeliverPodForqueryBatch";
            this.pBDeliverPodForqueryBatch.Size = new System.Drawing.Size(240, 320);
            // 
            // pBDropDownInfo
            // 
            this.pBDropDownInfo.Location = new System.Drawing.Point(0, 60);
            this.pBDropDownInfo.Name = "pBDropDownInfo";
            this.pBDropDownInfo.Size = new System.Drawing.Size(240, 26);
            this.pBDropDownInfo.Visible = false;
            // 
            // pBPayWayID
            // 
            this.pBPayWayID.Location = new System.Drawing.Point(192, 60);
            this.pBPayWayID.Name = "pBPayWayID";
            this.pBPayWayID.Size = new System.Drawing.Size(37, 26);
            this.pBPayWayID.Visible = false;
            this.pBPayWayID.Click += new System.EventHandler(this.pBPayWayID_Click);
            // 
            // cbPayWayID
            // 
            this.cbPayWayID.Font = new System.Drawing.Font("Microsoft Sans Serif", 16F, System.Drawing.FontStyle.Bold);
            this.cbPayWayID.ForeColor = System.Drawing.Color.FromArgb(2, 51, 143);
            this.cbPayWayID.Items.Add("现金");
            this.cbPayWayID.Items.Add("POS");
            this.cbPayWayID.Items.Add("支票");
            this.cbPayWayID.Items.Add("其他");
            this.cbPayWayID.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbPayWayID.Location = new System.Drawing.Point(12, 60);
            this.cbPayWayID.Name = "cbPayWayID";
            this.cbPayWayID.Size = new System.Drawing.Size(216, 31);
            this.cbPayWayID.TabIndex = 38;
            this.cbPayWayID.Visible = false;
            this.cbPayWayID.SelectedIndexChanged += new System.EventHandler(this.cbPayWayID_SelectedIndexChanged);
            this.cbPayWayID.GotFocus += new System.EventHandler(this.cbPayWayID_GotFocus);
            // 
            // pBLeavedReasonID
            // 
            this.pBLeavedReasonID.Location = new System.Drawing.Point(192, 60);
            this.pBLeavedReasonID.Name = "pBLeavedReasonID";
            this.pBLeavedReasonID.Size = new System.Drawing.Size(37, 26);
            this.pBLeavedReasonID.Visible = false;
            this.pBLeavedReasonID.Click += new System.EventHandler(this.pBLeavedReasonID_Click);
            // 
            // cbLeavedReasonID
            // 
            this.cbLeavedReasonID.Font = new System.Drawing.Font("Microsoft Sans Serif", 16F, System.Drawing.FontStyle.Bold);
            this.cbLeavedReasonID.ForeColor = System.Drawing.Color.FromArgb(2, 51, 143);
            this.cbLeavedReasonID.Items.Add("滞留原因");
            this.cbLeavedReasonID.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbLeavedReasonID.Location = new System.Drawing.Point(12, 60);
            this.cbLeavedReasonID.Name = "cbLeavedReasonID";
            this.cbLeavedReasonID.Size = new System.Drawing.Size(216, 31);
            this.cbLeavedReasonID.TabIndex = 40;
            this.cbLeavedReasonID.Visible = false;
            this.cbLeavedReasonID.SelectedIndexChanged += new System.EventHandler(this.cbLeavedReasonID_SelectedIndexChanged);
            this.cbLeavedReasonID.GotFocus += new System.EventHandler(this.cbLeavedReasonID_GotFocus);
            // 
            // pBBackReasonID
            // 
            this.pBBackReasonID.Location = new System.Drawing.Point(192, 60);
            this.pBBackReasonID.Name = "pBBackReasonID";
            this.pBBackReasonID.Size = new System.Drawing.Size(37, 26);
            this.pBBackReasonID.Visible = false;
            this.pBBackReasonID.Click += new System.EventHandler(this.pBBackReasonID_Click);
            // 
            // cbBackReasonID
            // 
            this.cbBackReasonID.Font = new System.Drawing.Font("Microsoft Sans Serif", 16F, System.Drawing.FontStyle.Bold);
            this.cbBackReasonID.ForeColor = System.Drawing.Color.FromArgb(2, 51, 143);
            this.cbBackReasonID.Items.Add("退货原因");
            this.cbBackReasonID.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbBackReasonID.Location = new System.Drawing.Point(12, 60);
            this.cbBackReasonID.Name = "cbBackReasonID";
            this.cbBackReasonID.Size = new System.Drawing.Size(216, 31);
            this.cbBackReasonID.TabIndex = 43;
            this.cbBackReasonID.Visible = false;
            this.cbBackReasonID.SelectedIndexChanged += new System.EventHandler(this.cbBackReasonID_SelectedIndexChanged);
            this.cbBackReasonID.GotFocus += new System.EventHandler(this.cbBackReasonID_GotFocus);
            // 
            // lbTime
            // 
            this.lbTime.BackColor = System.Drawing.Color.FromArgb(0, 154, 255);
            this.lbTime.ForeColor = System.Drawing.Color.White;
            this.lbTime.Location = new System.Drawing.Point(200, 5);
            this.lbTime.Name = "lbTime";
            this.lbTime.Size = new System.Drawing.Size(40, 14);
            this.lbTime.TextAlign = System.Drawing.ContentAlignment.TopCenter;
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
            // DeliverPodForqueryBatch
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(240, 320);
            this.Controls.Add(this.pBCaps);
            this.Controls.Add(this.pBInputMode);
            this.Controls.Add(this.lbTime);
            this.Controls.Add(this.pBBT);
            this.Controls.Add(this.pBWiFi);
            this.Controls.Add(this.pBBackReasonID);
            this.Controls.Add(this.cbBackReasonID);
            this.Controls.Add(this.pBLeavedReasonID);
            this.Controls.Add(this.cbLeavedReasonID);
            this.Controls.Add(this.pBPayWayID);
            this.Controls.Add(this.cbPayWayID);
            this.Controls.Add(this.pBDropDownInfo);
            this.Controls.Add(this.pBCancel);
            this.Controls.Add(this.pBOK);
            this.Controls.Add(this.pBAllBack);
            this.Controls.Add(this.pBLeaved);
            this.Controls.Add(this.pBSuccess);
            this.Controls.Add(this.rBLeaved);
            this.Controls.Add(this.rBAllBack);
            this.Controls.Add(this.rBSuccess);
            this.Controls.Add(this.lbNameAndBranch);
            this.Controls.Add(this.tBSerialNubmers);
            this.Controls.Add(this.pBDeliverPodForqueryBatch);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DeliverPodForqueryBatch";
            this.Text = "批量反馈";
            this.Load += new System.EventHandler(this.DeliverPodForqueryBatch_Load);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.DeliverPodForqueryBatch_KeyDown);
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.MainMenu mainMenu1;
        private System.Windows.Forms.PictureBox pBDeliverPodForqueryBatch;
        /// <summary>
        /// Multi-line text box for the serial numbers. Each line becomes one comma-separated entry
        /// in the submit request.
        /// </summary>
        private System.Windows.Forms.TextBox tBSerialNubmers;
        private System.Windows.Forms.Label lbNameAndBranch;
        /// <summary>
        /// Hidden-behind-image radio buttons whose Checked state selects the outcome the submit
        /// handler sends.
        /// </summary>
        private System.Windows.Forms.RadioButton rBSuccess;
        private System.Windows.Forms.RadioButton rBAllBack;
        private System.Windows.Forms.RadioButton rBLeaved;
        private System.Windows.Forms.PictureBox pBSuccess;
        private System.Windows.Forms.PictureBox pBLeaved;
        private System.Windows.Forms.PictureBox pBAllBack;
        private System.Windows.Forms.PictureBox pBOK;
        private System.Windows.Forms.PictureBox pBCancel;
        private System.Windows.Forms.PictureBox pBDropDownInfo;
        private System.Windows.Forms.PictureBox pBPayWayID;
        /// <summary>
        /// Payment-way selector with four fixed items; its index plus one is sent as the payment
        /// ID.
        /// </summary>
        private System.Windows.Forms.ComboBox cbPayWayID;
        private System.Windows.Forms.PictureBox pBLeavedReasonID;
        /// <summary>
        /// Held-reason selector: a placeholder item followed by reasons loaded from the server.
        /// </summary>
        private System.Windows.Forms.ComboBox cbLeavedReasonID;
        private System.Windows.Forms.PictureBox pBBackReasonID;
        /// <summary>
        /// Return-reason selector: a placeholder item followed by reasons loaded from the server.
        /// </summary>
        private System.Windows.Forms.ComboBox cbBackReasonID;
        /// <summary>
        /// Clock label, rewritten every second by the polling thread.
        /// </summary>
        private System.Windows.Forms.Label lbTime;
        private System.Windows.Forms.PictureBox pBBT;
        private System.Windows.Forms.PictureBox pBWiFi;
        private System.Windows.Forms.PictureBox pBInputMode;
        /// <summary>
        /// Invisible caps-lock picture box; its click handler is also driven from the polling
        /// thread.
        /// </summary>
        private System.Windows.Forms.PictureBox pBCaps;
    }
}
