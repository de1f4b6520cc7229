/*
 * Submits scanned serial numbers to a server against a chosen destination station. The combo boxes
 * fill lazily from server XML lists, and each ID array maps combo index minus one to a server ID
 * because index 0 is a placeholder item. Enter either posts the request at once and parses the
 * reply through HandleSubmitSuccess, or queues it through Win32Api for later upload. Load starts
 * one thread that refreshes the clock, Wi-Fi and input-mode images through the safe* marshalling
 * helpers, and another that closes the form on a shared quit event. Successful submits bump a
 * counter kept under "P12".
 */
using System;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using System.Runtime.InteropServices;
using Microsoft.Win32;
using System.Threading;
using System.Diagnostics;
using System.Media;

namespace CALMEVIA
{
    public partial class BackBranchExportSubmit : Form
    {
        /// <summary>
        /// Prefix of every request parameter string; each request appends its operation name right
        /// after it, as in strR + "selectdriverlist".
        /// </summary>
        private string strR = "&requestparam=";
        /// <summary>
        /// Key placed before the serial number in the submit string; in the offline template built
        /// by pBLoadOfflineData_Click it is appended last, with no serial number after it.
        /// </summary>
        private string strN = "&cwb=";

        /// <summary>
        /// Shared by the three list loaders and the Enter handler, each of which overwrites it just
        /// before sending its own request.
        /// </summary>
        private string strParam; //发送Http请求的参数
        private string strUserName;
        private string strAuthToken;
        private string strRealName;
        private string strBranchName;
        /// <summary>
        /// Shared reply buffer for the list loaders and the sync submit; HttpSubmitRequestThread
        /// declares a local of the same name, so worker threads never write this field.
        /// </summary>
        private string strHttpResponse = ""; //http返回数据
        /// <summary>
        /// Holds the last statuscode element of the most recent sync reply; a reply with no
        /// statuscode element leaves the earlier value in place, and that value then decides
        /// whether the counter is incremented.
        /// </summary>
        private string strStatusCode;        //返回的状态代码
        private string strErrorInfo;         //返回的错误信息
        /// <summary>
        /// Parallel to the cbDestStation items after the placeholder: entry k holds the ID of the
        /// station shown at combo index k + 1. Filled by GetDestStationList.
        /// </summary>
        private string[] pstrDestStationID;
        /// <summary>
        /// Parallel to the cbDriver items after the placeholder: entry k holds the ID of the driver
        /// at combo index k + 1. Filled by GetDriverList.
        /// </summary>
        private string[] pstrDriverID;
        /// <summary>
        /// Parallel to the cbTruck items after the placeholder: entry k holds the ID of the truck
        /// at combo index k + 1. Filled by GetTruckList.
        /// </summary>
        private string[] pstrTruckID;
        private int[] piDestStationScanSuccessCount;
        private int[] piDestStationScanFailedCount;
        /// <summary>
        /// Chosen on Enter or on the offline-load tap and copied into the request string; the
        /// station is always required.
        /// </summary>
        private string strDestStationIDsubmit;
        /// <summary>
        /// Empty when no truck is picked, so the request then carries "&amp;truckid=" with no
        /// value.
        /// </summary>
        private string strTruckIDsubmit;
        /// <summary>
        /// "-1" when no driver is picked, otherwise the selected driver's ID.
        /// </summary>
        private string strDriverIDsubmit;

        private string strBatchNoKey;
        /// <summary>
        /// Zero-based index into pstrDestStationID of the station last used;
        /// cbDestStation_SelectedIndexChanged compares against it so the result label is cleared
        /// only when the station really changes.
        /// </summary>
        private int iDestStationSelectedIndex;
        /// <summary>
        /// Set once GetDestStationList succeeds; while false, every focus or arrow tap retries the
        /// fetch, and once true no reload happens, so items are never appended to the combo twice.
        /// </summary>
        private bool bDestStationListReady;
        /// <summary>
        /// Same lazy-load guard as bDestStationListReady, for the driver list.
        /// </summary>
        private bool bDriverListReady;
        /// <summary>
        /// Same lazy-load guard as bDestStationListReady, for the truck list.
        /// </summary>
        private bool bTruckListReady;
        /// <summary>
        /// Set in Load when the SelectPlaySound registry value is 1; gates the wav download and
        /// playback in HandleSubmitSuccess.
        /// </summary>
        private bool bPlaySound;
        /// <summary>
        /// Set in Load when the SelectPrint registry value is 1; gates printing of printinfo in
        /// HandleSubmitSuccess.
        /// </summary>
        private bool bPrint;

        private StringBuilder sbSubmitOrder;
        private StringBuilder sbCancelOrder;

        /// <summary>
        /// Aborted both by safeQuit and by the Escape key before the form closes.
        /// </summary>
        Thread thTRDWifi; //更新WiFi信号强度，顺便更新时间
        /// <summary>
        /// Blocks on Win32Api.mQuitEvent; the Escape key aborts it when the user closes the form
        /// directly.
        /// </summary>
        Thread thTRDQuit;

        private bool bScanOrder;


        /// <summary>
        /// Changed only through pBSync_Click and pBAsync_Click (the latter also reached through
        /// safeClickAsyncButton), which swap the button images together with this flag.
        /// </summary>
        private bool bSync = true; //是否采用同步的方式来提交,true表示同步，false表示异步，

        /// <summary>
        /// Tracks which mode pBInputMode_Click last set on SEUIC devices; it is never read back
        /// from the device, so it starts false and the first tap selects IM index 2.
        /// </summary>
        private bool bIM; //当前是否是数字键盘
        /// <summary>
        /// Refreshed once a second from Win32Api.CapsLock through safeClickButton; used only to
        /// choose between the upper- and lower-case images when the SEUIC device reports input mode
        /// 3.
        /// </summary>
        private bool bCP; //是否是大写


        /// <summary>
        /// Keeps the login identity for later requests: strAToken goes with every HTTP call, and
        /// the user, real and branch names are handed on to LoadOffLineDataForm. The footer label
        /// joins Win32Api.strCompanyInfo, the branch name and the real name with spaces.
        /// </summary>
        public BackBranchExportSubmit(string strUName, string strAToken, string strRName, string strBName)
        {
            InitializeComponent();

            sbSubmitOrder = new StringBuilder();
            sbCancelOrder = new StringBuilder();

            strUserName = strUName;
            strAuthToken = strAToken;
            strRealName = strRName;
            strBranchName = strBName;
            lbNameAndBranch.Text = Win32Api.strCompanyInfo + " " + strBName + " " + strRName;
        }

        /// <summary>
        /// 获得WiFi信号强度线程
        /// </summary>
        private void WifiRSSIThread()
        {
            //循环读取wifi强度
            int i; //记录WiFi信号强度
            // Runs until aborted by safeQuit or by Escape; the thread is a background thread, so
            // it does not keep the process alive. Every UI write inside goes through a safe*
            // helper because this loop is not on the UI thread.
            while (true)
            {
                Thread.Sleep(1000);
                DateTime now = default(DateTime);
                now = System.DateTime.Now;
                // "t" is the short time pattern of the current culture, so the label shows
                // something like 14:05 in a 40-pixel-wide slot.
                string strNow = now.ToString("t");
                safeSetTimeText(strNow);
                // The device type string picks which vendor SDK is queried; any other value leaves
                // only the clock updating.
                switch (Win32Api.strDeviceType)
                {
                    case "SEUIC":
                        // SDK errors are swallowed so the loop keeps running; the Wi-Fi image then
                        // keeps whatever it showed before, as it also does when Wi-Fi is reported
                        // off.
                        try
                        {
                            if (SEUIC.D300CS.D300SysUI.GetWifiStatus())
                            {
                                if (SEUIC.D300CS.D300SysUI.CheckNetworkStatus())
                                {
                                    // Strength levels map as 1 and 2 to bad, 3 to middle, and 4 or
                                    // any other value to good.
                                    i = SEUIC.D300CS.D300SysUI.GetWifiStrength();
                                    if (i == 1)
                                        safeSetWifiPicture(CALMEVIA.Properties.Resources.calmevia_button_wireless_rssi_bad);
                                    else if (i == 2)
                                        safeSetWifiPicture(CALMEVIA.Properties.Resources.calmevia_button_wireless_rssi_bad);
                                    else if (i == 3)
                                        safeSetWifiPicture(CALMEVIA.Properties.Resources.calmevia_button_wireless_rssi_middle);
                                    else if (i == 4)
                                        safeSetWifiPicture(CALMEVIA.Properties.Resources.calmevia_button_wireless_rssi_good);
                                    else
                                        safeSetWifiPicture(CALMEVIA.Properties.Resources.calmevia_button_wireless_rssi_good);
                                }
                                else
                                    safeSetWifiPicture(CALMEVIA.Properties.Resources.calmevia_button_wireless_disconnected);
                            }
                        }
                        catch (Exception) { }
                        // Refreshes bCP on the UI thread right before mode 3 below reads it; only
                        // the SEUIC branch does this.
                        safeClickButton();
                        try
                        {
                            // Mode codes map as 1 numeric, 2 upper case, 3 upper or lower case
                            // according to bCP, 4 handwriting, and anything else numeric; an
                            // exception also falls back to the numeric image.
                            int iInputMode = SEUIC.D300CS.D300SysUI.GetCurrentIM();
                            switch (iInputMode)
                            {
                                case 1:
                                    safeSetInputModePicture(CALMEVIA.Properties.Resources.calmevia_button_input_123);
                                    break;
                                case 2:
                                    safeSetInputModePicture(CALMEVIA.Properties.Resources.calmevia_button_input_A);
                                    break;
                                case 3:
                                    if (bCP)//大写
                                        safeSetInputModePicture(CALMEVIA.Properties.Resources.calmevia_button_input_A);
                                    else
                                        safeSetInputModePicture(CALMEVIA.Properties.Resources.calmevia_button_input_abc);
                                    break;
                                case 4:
                                    safeSetInputModePicture(CALMEVIA.Properties.Resources.calmevia_button_input_handwrite);
                                    break;
                                default:
                                    safeSetInputModePicture(CALMEVIA.Properties.Resources.calmevia_button_input_123);
                                    break;
                            }
                        }
                        catch (System.Exception) { safeSetInputModePicture(CALMEVIA.Properties.Resources.calmevia_button_input_123); }
                        break;
                    case "UROVO":
                        try
                        {
                            // Strength is read only when WLAN power reports 1; otherwise the Wi-Fi
                            // image is left unchanged.
                            if (Urovo.Device.GetWlanPowerStatus() == 1)
                            {
                                // Thresholds: 0 means disconnected, above -55 is good, -55 down to
                                // -75 inclusive is middle, below -75 is bad. For example, -60
                                // shows middle and -80 shows bad.
                                i = Urovo.Device.GetWlanSignalStrength();
                                if (i == 0)
                                    safeSetWifiPicture(CALMEVIA.Properties.Resources.calmevia_button_wireless_disconnected);
                                else if (i > (-55))
                                    safeSetWifiPicture(CALMEVIA.Properties.Resources.calmevia_button_wireless_rssi_good);
                                else if ((i <= (-55)) && (i >= (-75)))
                                    safeSetWifiPicture(CALMEVIA.Properties.Resources.calmevia_button_wireless_rssi_middle);
                                else
                                    safeSetWifiPicture(CALMEVIA.Properties.Resources.calmevia_button_wireless_rssi_bad);
                            }
                        }
                        catch (Exception) { }
                        try
                        {
                            // Keyboard mode codes map as 0 numeric, 1 lower case, 2 upper case,
                            // anything else numeric; an exception also shows numeric.
                            switch (Urovo.Device.GetKeyboardMode())
                            {
                                case 0:
                                    safeSetInputModePicture(CALMEVIA.Properties.Resources.calmevia_button_input_123);
                                    break;
                                case 1:
                                    safeSetInputModePicture(CALMEVIA.Properties.Resources.calmevia_button_input_abc);
                                    break;
                                case 2:
                                    safeSetInputModePicture(CALMEVIA.Properties.Resources.calmevia_button_input_A);
                                    break;
                                default:
                                    safeSetInputModePicture(CALMEVIA.Properties.Resources.calmevia_button_input_123);
                                    break;
                            }
                        }
                        catch (System.Exception) { safeSetInputModePicture(CALMEVIA.Properties.Resources.calmevia_button_input_123); }
                        break;
                }
            }
        }

        /// <summary>
        /// 退出程序线程
        /// </summary>
        private void QuitThread()
        {
            // Lets a signal raised outside this form close it: once Win32Api.mQuitEvent is set,
            // safeQuit marshals Close onto the UI thread.
            Win32Api.mQuitEvent.WaitOne();
            safeQuit();
        }

        /// <summary>
        /// 用来关闭程序
        /// </summary>
        delegate void _SafeQuitCall();
        /// <summary>
        /// Aborts the clock thread first so it stops invoking onto a form that is closing; Close
        /// has to run on the UI thread, so from QuitThread it goes through Invoke.
        /// </summary>
        private void safeQuit()
        {
            thTRDWifi.Abort();
            if (this.InvokeRequired)
            {
                _SafeQuitCall d = new _SafeQuitCall(delegate()
                {
                    this.Close();
                });
                this.Invoke(d);
            }
            else
                this.Close();
        }

        /// <summary>
        /// 设置主线程WiFi信号强度的显示
        /// </summary>
        /// <param name="bmpFile"></param>
        delegate void _SafeSetWifiPictureCall(Bitmap bmpFile);
        /// <summary>
        /// All safe* helpers follow this pattern: from another thread the setter is run
        /// synchronously on the control's thread through Invoke, which blocks the caller until it
        /// is done; on the UI thread the property is set directly.
        /// </summary>
        private void safeSetWifiPicture(Bitmap bmpFile)
        {
            if (this.pBWiFi.InvokeRequired)
            {
                _SafeSetWifiPictureCall d = new _SafeSetWifiPictureCall(delegate(Bitmap bmpfile)
                {
                    this.pBWiFi.Image = bmpfile;
                });
                this.pBWiFi.Invoke(d, new object[] { bmpFile });
            }
            else
                this.pBWiFi.Image = bmpFile;
        }

        /// <summary>
        /// 设置主线程时间的显示
        /// </summary>
        /// <param name="strText"></param>
        delegate void _SafeSetTimeTextCall(string strText);
        /// <summary>
        /// Called once a second from WifiRSSIThread with the formatted time.
        /// </summary>
        private void safeSetTimeText(string strText)
        {
            if (this.lbTime.InvokeRequired)
            {
                _SafeSetTimeTextCall d = new _SafeSetTimeTextCall(delegate(string strtext)
                {
                    this.lbTime.Text = strtext;
                });
                this.lbTime.Invoke(d, new object[] { strText });
            }
            else
                this.lbTime.Text = strText;
        }

        /// <summary>
        /// 通过Http从服务器得到司机列表，以便选择
        /// </summary>
        /// <returns></returns>
        private bool GetDriverList()
        {
            // Fetches the driver list, appends each username to cbDriver after its placeholder and
            // stores each ID in pstrDriverID at the matching position. Returns false on an empty
            // reply or any XML error, so callers keep bDriverListReady false and retry later;
            // combo items added before an exception stay in the list.
            XmlDocument xmlDoc;
            XmlNodeList xmlNodeList;
            XmlDocument xmlDocNode;
            XmlNodeList TmpxmlNodeList;
            // Same four-part underscore form as strAsyncSerialNum on the submit path, with the
            // station and driver parts set to 0.
            string strSerialNumber = "0_0_0_P12";
            strParam = strR + "selectdriverlist";
            strHttpResponse = Win32Api.HttpSubmitRequest(strSerialNumber, strAuthToken, strParam, 10000, true);
            // An empty reply is treated as a failed request.
            if (strHttpResponse.Length == 0)
                return false;
            try
            {
                xmlDoc = new XmlDocument();
                xmlDoc.LoadXml(strHttpResponse);
                int i = 0;
                xmlNodeList = xmlDoc.GetElementsByTagName("user");
                // Sized to all user elements, but only a user that has a userid fills slot i and
                // adds a combo item, so i stays equal to combo index minus one. Example: users A
                // (id 7) and B (id 9) give the combo 司机, A, B and the array 7, 9; picking combo
                // index 2 yields "9".
                pstrDriverID = new string[xmlNodeList.Count];
                foreach (XmlNode xn in xmlNodeList)
                {
                    xmlDocNode = new XmlDocument();
                    // Each user element is reparsed as its own document so the
                    // GetElementsByTagName calls below only search inside that user.
                    xmlDocNode.LoadXml(xn.OuterXml);
                    TmpxmlNodeList = xmlDocNode.GetElementsByTagName("userid");
                    if (TmpxmlNodeList.Count != 0)
                    {
                        // If a user has more than one userid element, the last one wins.
                        foreach (XmlNode xn2 in TmpxmlNodeList)
                        {
                            pstrDriverID[i] = xn2.InnerText;
                        }
                        TmpxmlNodeList = xmlDocNode.GetElementsByTagName("username");
                        // A missing username still adds the "空" item so combo positions keep
                        // matching the ID array.
                        if (TmpxmlNodeList.Count == 0)
                            cbDriver.Items.Add("空");
                        else
                        {
                            foreach (XmlNode xn1 in TmpxmlNodeList)
                            {
                                cbDriver.Items.Add(xn1.InnerText);
                            }
                        }
                        i++;
                    }
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// 通过Http从服务器得到目的站点列表，以便选择
        /// </summary>
        /// <returns></returns>
        private bool GetDestStationList()
        {
            // Same flow as GetDriverList for branch elements, using branchid for the ID and
            // branchname for the text, with the extra per-station counters sized and zeroed
            // alongside the ID array.
            XmlDocument xmlDoc;
            XmlNodeList xmlNodeList;
            XmlDocument xmlDocNode;
            XmlNodeList TmpxmlNodeList;
            string strSerialNumber = "0_0_0_P12";
            strParam = strR + "selectbranchlist_forexport";
            strHttpResponse = Win32Api.HttpSubmitRequest(strSerialNumber, strAuthToken, strParam, 10000, true);
            if (strHttpResponse.Length == 0)
                return false;
            try
            {
                xmlDoc = new XmlDocument();
                xmlDoc.LoadXml(strHttpResponse);
                int i = 0;
                xmlNodeList = xmlDoc.GetElementsByTagName("branch");
                // All three arrays are sized to the branch count, so they are replaced, not
                // extended, on each successful fetch.
                pstrDestStationID = new string[xmlNodeList.Count];
                piDestStationScanSuccessCount = new int[xmlNodeList.Count];
                piDestStationScanFailedCount = new int[xmlNodeList.Count];
                foreach (XmlNode xn in xmlNodeList)
                {
                    xmlDocNode = new XmlDocument();
                    xmlDocNode.LoadXml(xn.OuterXml);
                    TmpxmlNodeList = xmlDocNode.GetElementsByTagName("branchid");
                    if (TmpxmlNodeList.Count != 0)
                    {
                        foreach (XmlNode xn3 in TmpxmlNodeList)
                        {
                            pstrDestStationID[i] = xn3.InnerText;
                            piDestStationScanSuccessCount[i] = 0;
                            piDestStationScanFailedCount[i] = 0;
                        }
                        TmpxmlNodeList = xmlDocNode.GetElementsByTagName("branchname");
                        if (TmpxmlNodeList.Count == 0)
                            cbDestStation.Items.Add("空");
                        else
                        {
                            foreach (XmlNode xn2 in TmpxmlNodeList)
                            {
                                cbDestStation.Items.Add(xn2.InnerText);
                            }
                        }
                        i++;
                    }
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// 通过Http从服务器得到车辆列表，以便选择
        /// </summary>
        /// <returns></returns>
        private bool GetTruckList()
        {
            // Same flow as GetDriverList for truck elements, using truckid for the ID and truckno
            // for the combo text.
            XmlDocument xmlDoc;
            XmlNodeList xmlNodeList;
            XmlDocument xmlDocNode;
            XmlNodeList TmpxmlNodeList;
            string strSerialNumber = "0_0_0_P12";
            strParam = strR + "selecttrucklist";
            strHttpResponse = Win32Api.HttpSubmitRequest(strSerialNumber, strAuthToken, strParam, 10000, true);
            if (strHttpResponse.Length == 0)
                return false;
            try
            {
                xmlDoc = new XmlDocument();
                xmlDoc.LoadXml(strHttpResponse);
                int i = 0;
                xmlNodeList = xmlDoc.GetElementsByTagName("truck");
                pstrTruckID = new string[xmlNodeList.Count];
                foreach (XmlNode xn in xmlNodeList)
                {
                    xmlDocNode = new XmlDocument();
                    xmlDocNode.LoadXml(xn.OuterXml);
                    TmpxmlNodeList = xmlDocNode.GetElementsByTagName("truckid");
                    if (TmpxmlNodeList.Count != 0)
                    {
                        foreach (XmlNode xn2 in TmpxmlNodeList)
                        {
                            pstrTruckID[i] = xn2.InnerText;
                        }
                        TmpxmlNodeList = xmlDocNode.GetElementsByTagName("truckno");
                        if (TmpxmlNodeList.Count == 0)
                            cbTruck.Items.Add("空");
                        else
                        {
                            foreach (XmlNode xn1 in TmpxmlNodeList)
                            {
                                cbTruck.Items.Add(xn1.InnerText);
                            }
                        }
                        i++;
                    }
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }

        }

        /// <summary>
        /// Loads the truck list on first use, then opens the dropdown by sending CB_SHOWDROPDOWN
        /// with 1; if the load fails, the dropdown still opens and shows only the placeholder.
        /// </summary>
        private void pbTruckDown_Click(object sender, EventArgs e)
        {
            if ((!bTruckListReady) && (GetTruckList()))
                bTruckListReady = true;
            Win32Api.SendMessage(this.cbTruck.Handle, Win32Api.CB_SHOWDROPDOWN, 1, 0);
        }

        /// <summary>
        /// Same as pbTruckDown_Click for the driver list.
        /// </summary>
        private void pbDriverDown_Click(object sender, EventArgs e)
        {
            if ((!bDriverListReady) && (GetDriverList()))
                bDriverListReady = true;
            Win32Api.SendMessage(this.cbDriver.Handle, Win32Api.CB_SHOWDROPDOWN, 1, 0);
        }

        /// <summary>
        /// Same as pbTruckDown_Click for the destination station list.
        /// </summary>
        private void pbDestStationDown_Click(object sender, EventArgs e)
        {
            if ((!bDestStationListReady) && (GetDestStationList()))
                bDestStationListReady = true;
            Win32Api.SendMessage(this.cbDestStation.Handle, Win32Api.CB_SHOWDROPDOWN, 1, 0);
        }

        /// <summary>
        /// Sends focus back to the serial number box so the next scan lands there.
        /// </summary>
        private void cbTruck_SelectedIndexChanged(object sender, EventArgs e)
        {
            tBSerialNumber.Focus();
        }

        /// <summary>
        /// Focus is a second trigger for the lazy load; whichever of focus or the arrow tap comes
        /// first does the fetch.
        /// </summary>
        private void cbTruck_GotFocus(object sender, EventArgs e)
        {
            if ((!bTruckListReady) && (GetTruckList()))
                bTruckListReady = true;
        }

        private void cbDriver_SelectedIndexChanged(object sender, EventArgs e)
        {
            tBSerialNumber.Focus();
        }

        private void cbDriver_GotFocus(object sender, EventArgs e)
        {
            if ((!bDriverListReady) && (GetDriverList()))
                bDriverListReady = true;
        }

        /// <summary>
        /// The placeholder clears the result label; a real station clears it only when it differs
        /// from the stored one. Example: stored index 1, pick combo index 3, so the label clears
        /// and 2 is stored; picking index 3 again leaves the label. Since the stored index starts
        /// at 0, a first pick of combo index 1 does not clear it.
        /// </summary>
        private void cbDestStation_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (cbDestStation.SelectedIndex == 0)
            {
                this.lbOrderNumber.Text = "";
            }
            else
            {
                if (iDestStationSelectedIndex != cbDestStation.SelectedIndex - 1)
                {
                    this.lbOrderNumber.Text = "";
                    iDestStationSelectedIndex = cbDestStation.SelectedIndex - 1;
                }
            }
            this.tBSerialNumber.Focus();
        }

        private void cbDestStation_GotFocus(object sender, EventArgs e)
        {
            if ((!bDestStationListReady) && (GetDestStationList()))
                bDestStationListReady = true;

        }

        /// <summary>
        /// Receives keys for the whole form because KeyPreview is true: Enter submits the serial
        /// number, Escape closes the form, and F11 or F12 toggle the soft input panel.
        /// </summary>
        private void BackBranchExportSubmit_KeyDown(object sender, KeyEventArgs e)
        {
            XmlDocument xmlDoc = null;
            XmlNodeList xmlNodeList = null;
            string strErrorInfo = "";
            string strPrintInfo = "";
            string strShouldShock = "";
            string strWavPath = "";
            // Keys appended after the operation name to form the submit request.
            string strB = "&branchid=";
            string strD = "&driverid=";
            string strT = "&truckid=";
            string strBN = "&Baleno=";

            switch (e.KeyCode)
            {
                case Keys.Enter:
                    {
                        // An empty serial number is ignored with no message.
                        string strSerialNumber = this.tBSerialNumber.Text;
                        if (strSerialNumber == "")
                            return;
                        // Only the destination station is required; driver and truck may stay on
                        // their placeholders.
                        if (cbDestStation.SelectedIndex == 0)
                        {
                            MessageErrorInfoForm costForm = new MessageErrorInfoForm("请选择站点！", "", "确定", "");
                            costForm.Location = new Point(20, 89);
                            costForm.ShowDialog();
                            return;
                        }
                        // Combo index minus one, because index 0 is the placeholder item.
                        strDestStationIDsubmit = pstrDestStationID[cbDestStation.SelectedIndex - 1];
                        iDestStationSelectedIndex = cbDestStation.SelectedIndex - 1;
                        if (cbTruck.SelectedIndex == 0)
                        {
                            strTruckIDsubmit = "";
                        }
                        else
                        {
                            strTruckIDsubmit = pstrTruckID[cbTruck.SelectedIndex - 1];
                        }
                        string strAsyncSerialNum = "";
                        if (cbDriver.SelectedIndex == 0)
                        {
                            // No driver sends "-1" in the request but "0" in the serial string
                            // below.
                            strDriverIDsubmit = "-1";
                            // Example: station ID 15 with no driver gives "0_15_0_P12"; with
                            // driver 42 it gives "0_15_42_P12".
                            strAsyncSerialNum = "0_" + strDestStationIDsubmit + "_0_P12";
                        }
                        else
                        {
                            strDriverIDsubmit = pstrDriverID[cbDriver.SelectedIndex - 1];
                            strAsyncSerialNum = "0_" + strDestStationIDsubmit + "_" + strDriverIDsubmit + "_P12";
                        }
                        // Example: serial ABC123, station 15, no driver, no truck gives
                        // "&requestparam=backbranchexport_submit&cwb=ABC123&branchid=15&driverid=-1&truckid=&Baleno=0";
                        // Baleno is always "0" here.
                        strParam = strR + "backbranchexport_submit" + strN + strSerialNumber + strB + strDestStationIDsubmit + strD + strDriverIDsubmit + strT + strTruckIDsubmit + strBN + "0";
                        if (bSync)
                        {
                            // The sync request runs on the UI thread, so the form does not respond
                            // until the call returns.
                            strHttpResponse = Win32Api.HttpSubmitRequest(strAsyncSerialNum, strAuthToken, strParam, 10000, true);
                            // An empty response is treated as a failure. The time request then
                            // tells a server problem apart from a lost network. Only when the time
                            // request also comes back empty does the scan switch to async and get
                            // queued. Otherwise an error is shown and the scan is kept in the box
                            // for a retry.
                            if (strHttpResponse.Length == 0)
                            {
                                string strTime = Win32Api.HttpSubmitRequestTime(5000, true);
                                if (strTime.Length == 0)
                                {
                                    MessageErrorInfoForm initForm = new MessageErrorInfoForm("网络断开,进入异步模式!", "", "确定", "");
                                    initForm.Location = new Point(20, 89);
                                    initForm.ShowDialog();
                                    // Switches the form to async through pBAsync_Click so later
                                    // scans are queued at once instead of posted.
                                    safeClickAsyncButton();
                                    // Queued with the same serial string and parameter string that
                                    // a sync post would have sent; a non-empty return is error
                                    // text to show.
                                    string strErr = Win32Api.SaveAsyncOperateTypeAndSerialNumber("P12", strSerialNumber, strAsyncSerialNum, strAuthToken, strParam);
                                    if (strErr != "")//不为空，则保存失败
                                    {
                                        MessageErrorInfoForm costForm = new MessageErrorInfoForm(strErr, "", "确定", "");
                                        costForm.Location = new Point(20, 89);
                                        costForm.ShowDialog();
                                    }
                                    else
                                    {
                                        safeSetOrderNumberText("单号：" + strSerialNumber + "已提交后台异步提交");
                                    }
                                }
                                else
                                {
                                    MessageErrorInfoForm retryForm = new MessageErrorInfoForm("提交失败,请重试!", "", "确定", "");
                                    retryForm.Location = new Point(20, 89);
                                    retryForm.ShowDialog();
                                    return;
                                }
                                // Both paths that reach this point clear the box; the retry path
                                // has already returned and keeps the text.
                                this.tBSerialNumber.Text = "";
                                return;
                            }
                            try
                            {
                                xmlDoc = new XmlDocument();
                                xmlDoc.LoadXml(strHttpResponse);
                                // If several statuscode elements exist, the last one is kept.
                                xmlNodeList = xmlDoc.GetElementsByTagName("statuscode");
                                foreach (XmlNode xn in xmlNodeList)
                                {
                                    strStatusCode = xn.InnerText;
                                }
                                // The label is cleared first so HandleSubmitSuccess can fill it
                                // from errorinfo.
                                this.lbOrderNumber.Text = "";
                                // "000000" is the only code that increments the counter; for
                                // example, a counter of 4 becomes 5 and the label shows 5.
                                if (strStatusCode == "000000")
                                {
                                    Win32Api.SetHandledSerialNum("P12", Win32Api.GetHandledSerialNum("P12") + 1);
                                    this.lbFinishSubmitInfo.Text = Win32Api.GetHandledSerialNum("P12").ToString();
                                }
                                // Runs for every parsed reply, whatever its status code, so any
                                // errorinfo, sound, print or popup from the server is handled
                                // either way.
                                HandleSubmitSuccess(ref strErrorInfo, ref strPrintInfo, ref strShouldShock, ref strWavPath, xmlDoc, ref xmlNodeList);
                            }
                            catch (Exception ex)
                            {
                                if (ex.Message != "ThreadAbortException")
                                {
                                    // Any parse or handling error is shown with its message, and
                                    // with the stack trace as detail text.
                                    MessageErrorInfoForm costForm =
                                        new MessageErrorInfoForm(ex.Message.ToString(), ex.Message + "\r\n" + ex.StackTrace + "\r\n", "确定", "");
                                    costForm.Location = new Point(20, 89);
                                    costForm.ShowDialog();
                                }
                            }
                        }
                        else
                        {
                            // The async path makes no network call; it only queues the request
                            // under "P12".
                            string strErr = Win32Api.SaveAsyncOperateTypeAndSerialNumber("P12", strSerialNumber, strAsyncSerialNum, strAuthToken, strParam);
                            if (strErr != "")//不为空，则保存失败
                            {
                                MessageErrorInfoForm costForm = new MessageErrorInfoForm(strErr, "", "确定", "");
                                costForm.Location = new Point(20, 89);
                                costForm.ShowDialog();
                            }
                            else
                            {
                                safeSetOrderNumberText("单号：" + strSerialNumber + "已提交后台异步提交");
                            }

                        }

                        // Cleared after a sync reply has been handled or after an async queue
                        // attempt, so the next scan starts with an empty box.
                        this.tBSerialNumber.Text = "";
                    }
                    break;
                case Keys.Escape:
                    // Both background threads are aborted before Close so neither keeps calling
                    // into a closed form.
                    thTRDQuit.Abort();
                    thTRDWifi.Abort();
                    this.Close();
                    break;
                case Keys.F11:
                case Keys.F12:
                    // The flag lives in Win32Api, so it stays in step with pBWiFi_Click, which
                    // also opens the panel and sets it.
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
                default:
                    break;
            }
        }

        /// <summary>
        /// This runs on a worker thread started from a popup's OK or Cancel URL, which is passed
        /// in as strUrl, so the request, reply and status stay local to the thread. UI updates
        /// therefore go through the safe* marshalling helpers.
        /// </summary>
        private void HttpSubmitRequestThread(string strUrl)
        {
            // All state is local, so several of these threads and the UI thread can run at once
            // without sharing the reply or status fields.
            XmlDocument xmlDoc = null;
            XmlNodeList xmlNodeList = null;
            string strErrorInfo = "";
            string strPrintInfo = "";
            string strShouldShock = "";
            string strWavPath = "";
            string strStatusCode = "";
            // The URL is used exactly as the server sent it; an empty reply ends the thread
            // silently, with no message and no retry.
            string strHttpResponse = Win32Api.HttpSubmitRequestURL(strUrl, strAuthToken, 10000);
            if (strHttpResponse.Length == 0)
                return;
            try
            {
                xmlDoc = new XmlDocument();
                xmlDoc.LoadXml(strHttpResponse);
                xmlNodeList = xmlDoc.GetElementsByTagName("statuscode");
                foreach (XmlNode xn in xmlNodeList)
                {
                    strStatusCode = xn.InnerText;
                }
                // Cleared through the safe helper because this runs off the UI thread.
                safeSetOrderNumberText("");
                // Same counter rule as the sync path: only "000000" increments it, and the new
                // value is shown through the safe helper.
                if (strStatusCode == "000000")
                {
                    Win32Api.SetHandledSerialNum("P12", Win32Api.GetHandledSerialNum("P12") + 1);
                    safeSetFinishSubmitInfoText(Win32Api.GetHandledSerialNum("P12").ToString());
                }
                // Uses the same handling as the sync path, so a reply to a popup URL can raise
                // another popup and start yet another thread.
                HandleSubmitSuccess(ref strErrorInfo, ref strPrintInfo, ref strShouldShock, ref strWavPath, xmlDoc, ref xmlNodeList);
            }
            catch (Exception ex)
            {
                if (ex.Message != "ThreadAbortException")
                {
                    // Errors are shown with the message, and with the stack trace as detail text,
                    // as on the sync path.
                    MessageErrorInfoForm costForm =
                        new MessageErrorInfoForm(ex.Message.ToString(), ex.Message + "\r\n" + ex.StackTrace + "\r\n", "确定", "");
                    costForm.Location = new Point(20, 89);
                    costForm.ShowDialog();
                }
            }
        }

        /// <summary>
        /// Reads optional reply elements in a fixed order: errorinfo to the label, printinfo to the
        /// printer, shouldShock to vibration, wavPath to a sound, and popupConfig to a two-button
        /// dialog that may call a URL. The ref parameters hand the last values back to the caller,
        /// and xnList ends up holding the last list queried. Called from both the UI thread and
        /// worker threads, so label changes go through safe* helpers.
        /// </summary>
        private void HandleSubmitSuccess(ref string strErrorInfo, ref string strPrintInfo, ref string strShouldShock, ref string strWavPath, XmlDocument xmldoc, ref XmlNodeList xnList)
        {
            bScanOrder = true;
            string strCancelText = "";
            string strCancelUrl = "";
            string strOkText = "";
            string strOkUrl = "";
            string strText = "";
            // Each errorinfo element sets the label in black; with several, the last one stays.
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
                // Prints only a non-empty text and only when the SelectPrint registry value was 1.
                if (strPrintInfo != "" && bPrint)
                {
                    Win32Api.PrintInfomation(strPrintInfo, "");
                }
            }

            xnList = xmldoc.GetElementsByTagName("shouldShock");
            foreach (XmlNode xn in xnList)
            {
                strShouldShock = xn.InnerText;
                if (strShouldShock == "true")
                {
                    // Vibration runs on its own background thread so the caller does not wait for
                    // it.
                    Thread thTRDVibrate = new Thread(new ThreadStart(Win32Api.VibrateDevice));
                    thTRDVibrate.IsBackground = true;
                    thTRDVibrate.Start();
                }
            }
            xnList = xmldoc.GetElementsByTagName("wavPath");
            foreach (XmlNode xn in xnList)
            {
                strWavPath = xn.InnerText;
                if (bPlaySound)
                {
                    string strWavName = "";
                    // The file is downloaded into the \ResidentFlash\CALMEVIA30\ folder, its name
                    // comes back through strWavName, and it is played from there; a failed
                    // download plays nothing.
                    if (Win32Api.DownloadWavFile(strWavPath, @"\ResidentFlash\CALMEVIA30\", strAuthToken, ref strWavName, false))
                    {
                        try
                        {
                            SoundPlayer simpleSound = new SoundPlayer(@"\ResidentFlash\CALMEVIA30\" + strWavName);
                            simpleSound.Play();
                        }
                        catch (Exception exc)
                        {
                            if (exc.Message != "ThreadAbortException")
                            {
                                MessageErrorInfoForm costForm =
                                    new MessageErrorInfoForm(exc.Message.ToString(), exc.Message + "\r\n" + exc.StackTrace + "\r\n", "确定", "");
                                costForm.Location = new Point(20, 89);
                                costForm.ShowDialog();
                            }
                        }
                    }

                }
            }

            // The presence of popupConfig only switches the popup on; the values below are looked
            // up across the whole reply, and for each name the last match wins.
            xnList = xmldoc.GetElementsByTagName("popupConfig");
            if (xnList.Count != 0)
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
                    strOkText = xn.InnerText;
                }
                xnList = xmldoc.GetElementsByTagName("okUrl");
                foreach (XmlNode xn in xnList)
                {
                    strOkUrl = xn.InnerText;
                }
                xnList = xmldoc.GetElementsByTagName("text");
                foreach (XmlNode xn in xnList)
                {
                    strText = xn.InnerText;
                }
                // Defaults are empty strings, so an element that is absent gives an empty text or
                // button label.
                MessageErrorInfoForm initForm = new MessageErrorInfoForm(strText, "", strOkText, strCancelText);
                initForm.Location = new Point(20, 89);
                initForm.ShowDialog();

                // bOK picks which URL follows; an empty URL means the choice does nothing further.
                if (initForm.bOK)
                {
                    if (strOkUrl != "")
                    {
                        Thread TRDSubmitScan = null;
                        // The lambda captures the local URL, and the request runs on a background
                        // thread so the caller is not held up waiting for the reply.
                        TRDSubmitScan = new Thread(new ThreadStart(() => HttpSubmitRequestThread(strOkUrl)));
                        TRDSubmitScan.IsBackground = true;
                        TRDSubmitScan.Start();
                    }
                }
                else
                {
                    if (strCancelUrl != "")
                    {
                        Thread TRDSubmitScan = null;
                        TRDSubmitScan = new Thread(new ThreadStart(() => HttpSubmitRequestThread(strCancelUrl)));
                        TRDSubmitScan.IsBackground = true;
                        TRDSubmitScan.Start();
                    }
                }
            }
        }

        /// <summary>
        /// Sets every button image, shows Wi-Fi and Bluetooth state for the device type, selects
        /// the placeholders, reads the sound and print options from the registry, starts the two
        /// background threads and restores the submit counter. The threads have to be started here
        /// because safeQuit and the Escape key abort them.
        /// </summary>
        private void BackBranchExportSubmit_Load(object sender, EventArgs e)
        {
            this.pbDriverDown.Image = Properties.Resources.calmevia_import_down;
            this.pbTruckDown.Image = Properties.Resources.calmevia_import_down;
            this.pbDestStationDown.Image = Properties.Resources.calmevia_import_down;
            this.pBBackBranchFinishExportSubmit.Image = Properties.Resources.calmevia_branch_finishimport_submit;
            this.pBBackBranchExportSubmitDetail.Image = Properties.Resources.calmevia_bg_back_branch_export_submit_detail;
            this.pBAsync.Image = Properties.Resources.calmevia_button_async_disable;
            this.pBSync.Image = Properties.Resources.calmevia_button_sync_enable;
            this.pBCheckAsyncUD.Image = Properties.Resources.calmevia_check_async_upload_data;
            this.pBLoadOfflineData.Image = Properties.Resources.calmevia_load_offline_data;

            switch (Win32Api.strDeviceType)
            {
                case "UROVO":
                    try
                    {
                        // WLAN power 1 shows the Wi-Fi icon as on; any other value shows it
                        // closed.
                        if (Urovo.Device.GetWlanPowerStatus() == 1)
                            this.pBWiFi.Image = Properties.Resources.calmevia_button_wireless;
                        else
                            this.pBWiFi.Image = Properties.Resources.calmevia_button_wireless_closed;
                        if (Urovo.Device.GetBthPowerStatus() == 1)
                        {
                            // With Bluetooth on, the icon shows connected only if the printer
                            // opens.
                            if (!JQSDK_ZH.JQSDK_JPL.jq_printer_open(8, 115200))
                                this.pBBT.Image = Properties.Resources.calmevia_button_bt_closed;
                            else
                                this.pBBT.Image = Properties.Resources.calmevia_button_bt;
                        }
                        else
                        {
                            // With Bluetooth off, the module is switched on, but the icon stays
                            // closed either way because the printer has not been opened; only a
                            // failed switch-on shows a message.
                            if (!Urovo.Device.EnableBthModule())
                            {
                                this.pBBT.Image = Properties.Resources.calmevia_button_bt_closed;
                                MessageErrorInfoForm costForm = new MessageErrorInfoForm("打开蓝牙模块失败", "", "确定", "");
                                costForm.Location = new Point(20, 89);
                                costForm.ShowDialog();
                            }
                            else
                                this.pBBT.Image = Properties.Resources.calmevia_button_bt_closed;
                        }

                    }
                    catch (Exception)
                    {
                        // Any SDK exception shows both Wi-Fi and Bluetooth as closed.
                        this.pBWiFi.Image = Properties.Resources.calmevia_button_wireless_closed;
                        this.pBBT.Image = Properties.Resources.calmevia_button_bt_closed;
                    }
                    try
                    {
                        // Same keyboard mode mapping as in WifiRSSIThread.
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
                case "SEUIC":
                    try
                    {
                        // Same Wi-Fi and Bluetooth checks as the UROVO branch, using the SEUIC SDK
                        // calls.
                        if (SEUIC.D300CS.D300SysUI.GetWifiStatus())
                            this.pBWiFi.Image = Properties.Resources.calmevia_button_wireless;
                        else
                            this.pBWiFi.Image = Properties.Resources.calmevia_button_wireless_closed;
                        if (SEUIC.D300CS.D300SysUI.BTGetStatus() == 1)
                        {
                            if (!JQSDK_ZH.JQSDK_JPL.jq_printer_open(8, 115200))
                                this.pBBT.Image = Properties.Resources.calmevia_button_bt_closed;
                            else
                                this.pBBT.Image = Properties.Resources.calmevia_button_bt;
                        }
                        else
                        {
                            if (!SEUIC.D300CS.D300SysUI.BTEnable())
                            {
                                this.pBBT.Image = Properties.Resources.calmevia_button_bt_closed;
                                MessageErrorInfoForm costForm = new MessageErrorInfoForm("打开蓝牙模块失败", "", "确定", "");
                                costForm.Location = new Point(20, 89);
                                costForm.ShowDialog();
                            }
                            else
                                this.pBBT.Image = Properties.Resources.calmevia_button_bt_closed;
                        }
                    }
                    catch (Exception)
                    {
                        this.pBWiFi.Image = Properties.Resources.calmevia_button_wireless_closed;
                        this.pBBT.Image = Properties.Resources.calmevia_button_bt_closed;
                    }
                    break;
            }

            this.pBBackBranchExport.Image = Properties.Resources.calmevia_bg_back_branch_export_submit;
            // Selecting the placeholder runs cbDestStation_SelectedIndexChanged, which clears the
            // result label and focuses the serial box.
            this.cbDestStation.SelectedIndex = 0;
            this.cbDriver.SelectedIndex = 0;
            this.cbTruck.SelectedIndex = 0;
            {
                // This expects the CALMEVIA30 key and both DWORD values to exist. A missing key or
                // value throws, and the cast needs an int value.
                RegistryKey rk = Registry.LocalMachine.OpenSubKey(@"Software\CALMEVIA30", true);
                int i;
                // The flags are only ever set to true here; any other value leaves them at their
                // default of false.
                if ((int)(rk.GetValue("SelectPlaySound")) == 1)
                    bPlaySound = true;
                if ((int)(rk.GetValue("SelectPrint")) == 1)
                    bPrint = true;
                // Threads are started only after the registry values are read.
                thTRDWifi = new Thread(new ThreadStart(WifiRSSIThread));//开线程监视WiFi信号和显示时间
                thTRDWifi.IsBackground = true;//默认前台线程
                thTRDWifi.Start();

                thTRDQuit = new Thread(new ThreadStart(QuitThread));
                thTRDQuit.IsBackground = true;//默认前台线程
                thTRDQuit.Start();

                this.tBSerialNumber.Focus();
                // A counter above 0 asks whether to continue: yes keeps and shows it, and no
                // resets it to 0. Example: with 12 saved, choosing 是 shows 12.
                i = Win32Api.GetHandledSerialNum("P12");
                if (i > 0)
                {
                    MessageErrorInfoForm goForm = new MessageErrorInfoForm("上次操作未完成，是否继续？", "", "是", "否");
                    goForm.Location = new Point(20, 89);
                    goForm.ShowDialog();
                    if (goForm.bOK)
                    {
                        this.lbFinishSubmitInfo.Text = i.ToString();
                    }
                    else
                    {
                        Win32Api.SetHandledSerialNum("P12", 0);
                        this.lbFinishSubmitInfo.Text = "0";
                    }
                }
                else
                    this.lbFinishSubmitInfo.Text = i.ToString();
            }
        }

        /// <summary>
        /// Ends the current batch by resetting the counter to 0 locally; no server request is made.
        /// </summary>
        private void pBBackBranchFinishExportSubmit_Click(object sender, EventArgs e)
        {
            Win32Api.SetHandledSerialNum("P12", 0);
            this.lbFinishSubmitInfo.Text = "0";
        }

        /// <summary>
        /// Opens the printer settings dialog; if it reports a connection the icon shows connected,
        /// otherwise the printer is tried directly. Exceptions are ignored and leave the previous
        /// icon.
        /// </summary>
        private void pBBT_Click(object sender, EventArgs e)
        {
            BTPrinterCfgForm costForm = new BTPrinterCfgForm();
            costForm.ShowDialog();
            try
            {
                if (costForm.bConnected)
                    this.pBBT.Image = Properties.Resources.calmevia_button_bt;
                else
                {
                    if (!JQSDK_ZH.JQSDK_JPL.jq_printer_open(8, 115200))
                        this.pBBT.Image = Properties.Resources.calmevia_button_bt_closed;
                    else
                        this.pBBT.Image = Properties.Resources.calmevia_button_bt;
                }
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Tapping the Wi-Fi icon opens the soft input panel, records that in Win32Api.bSIP and
        /// posts a message with the values shown to HWND_BROADCAST, which reaches all top-level
        /// windows.
        /// </summary>
        private void pBWiFi_Click(object sender, EventArgs e)
        {
            Win32Api.SipShowIM(Win32Api.SIPF_ON);
            Win32Api.bSIP = true;
            Win32Api.PostMessage((IntPtr)Win32Api.HWND_BROADCAST, 32868, 1, (IntPtr)515);
        }

        delegate void _SafeSetInputModePictureCall(Bitmap bmpFile);
        /// <summary>
        /// Called once a second from WifiRSSIThread with the image for the current input mode.
        /// </summary>
        private void safeSetInputModePicture(Bitmap bmpFile)
        {
            if (this.pBInputMode.InvokeRequired)
            {
                _SafeSetInputModePictureCall d = new _SafeSetInputModePictureCall(delegate(Bitmap bmpfile)
                {
                    this.pBInputMode.Image = bmpfile;
                });
                this.pBInputMode.Invoke(d, new object[] { bmpFile });
            }
            else
                this.pBInputMode.Image = bmpFile;
        }

        delegate void _SafeClickButtonCall();
        /// <summary>
        /// The call only refreshes bCP from Win32Api.CapsLock, but it has to run on the UI thread,
        /// so from WifiRSSIThread it goes through Invoke.
        /// </summary>
        private void safeClickButton()
        {
            if (this.InvokeRequired)
            {
                _SafeClickButtonCall d = new _SafeClickButtonCall(delegate()
                {
                    pBCaps_Click(null, null);
                });
                this.Invoke(d);
            }
            else
                pBCaps_Click(null, null);
        }
        delegate void _SafeSetOrderNumberTextCall(string strText);
        /// <summary>
        /// Used from the UI thread, from WifiRSSIThread's callers and from HttpSubmitRequestThread,
        /// so the direct and invoked paths are both in use.
        /// </summary>
        private void safeSetOrderNumberText(string strText)
        {
            if (this.lbOrderNumber.InvokeRequired)
            {
                _SafeSetOrderNumberTextCall d = new _SafeSetOrderNumberTextCall(delegate(string strtext)
                {
                    this.lbOrderNumber.Text = strtext;
                });
                this.lbOrderNumber.Invoke(d, new object[] { strText });
            }
            else
                this.lbOrderNumber.Text = strText;
        }

        delegate void _SafeSetOrderNumberColorCall(Color CLR);
        /// <summary>
        /// HandleSubmitSuccess sets black before each errorinfo text.
        /// </summary>
        private void safeSetOrderNumberColor(Color CLR)
        {
            if (this.lbOrderNumber.InvokeRequired)
            {
                _SafeSetOrderNumberColorCall d = new _SafeSetOrderNumberColorCall(delegate(Color clr)
                {
                    this.lbOrderNumber.ForeColor = clr;
                });
                this.lbOrderNumber.Invoke(d, new object[] { CLR });
            }
            else
                this.lbOrderNumber.ForeColor = CLR;
        }

        delegate void _SafeSetFinishSubmitInfoTextCall(string strText);
        /// <summary>
        /// Lets HttpSubmitRequestThread show the new counter value.
        /// </summary>
        private void safeSetFinishSubmitInfoText(string strText)
        {
            if (this.lbFinishSubmitInfo.InvokeRequired)
            {
                _SafeSetFinishSubmitInfoTextCall d = new _SafeSetFinishSubmitInfoTextCall(delegate(string strtext)
                {
                    this.lbFinishSubmitInfo.Text = strtext;
                });
                this.lbFinishSubmitInfo.Invoke(d, new object[] { strText });
            }
            else
                this.lbFinishSubmitInfo.Text = strText;
        }

        /// <summary>
        /// Only mirrors the caps-lock state into bCP; nothing is shown or changed on screen.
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
        /// SEUIC only: alternates between the numeric IM and IM index 2 according to bIM; other
        /// device types do nothing, and SDK errors are ignored.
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
                catch (Exception) { }
            }

        }

        /// <summary>
        /// Acts only on a real change: it swaps the images, hides the async check button, shows the
        /// offline-load button at the same spot and clears the label.
        /// </summary>
        private void pBSync_Click(object sender, EventArgs e)
        {
            if (!bSync)
            {
                this.pBAsync.Image = Properties.Resources.calmevia_button_async_disable;
                this.pBSync.Image = Properties.Resources.calmevia_button_sync_enable;
                this.pBCheckAsyncUD.Visible = false;
                this.pBLoadOfflineData.Visible = true;
                this.lbOrderNumber.Text = "";
                bSync = true;
            }
        }

        /// <summary>
        /// Mirror of pBSync_Click: it shows the async check button in place of the offline-load
        /// button.
        /// </summary>
        private void pBAsync_Click(object sender, EventArgs e)
        {
            if (bSync)
            {
                this.pBAsync.Image = Properties.Resources.calmevia_button_async_enable;
                this.pBSync.Image = Properties.Resources.calmevia_button_sync_disable;
                this.pBCheckAsyncUD.Visible = true;
                this.pBLoadOfflineData.Visible = false;
                this.lbOrderNumber.Text = "";
                bSync = false;
            }
        }

        /// <summary>
        /// Builds an offline submit template from the current selections and opens
        /// LoadOffLineDataForm with it. The station, truck and driver mapping repeats the Enter
        /// path, so changes to one must be made in both.
        /// </summary>
        private void pBLoadOfflineData_Click(object sender, EventArgs e)
        {
            string temp = "";
            if (cbDestStation.SelectedIndex == 0)
            {
                MessageErrorInfoForm initForm = new MessageErrorInfoForm("请选择站点！", "", "确定", "");
                initForm.Location = new Point(20, 89);
                initForm.ShowDialog();
                return;
            }
            strDestStationIDsubmit = pstrDestStationID[cbDestStation.SelectedIndex - 1];
            iDestStationSelectedIndex = cbDestStation.SelectedIndex - 1;
            if (cbTruck.SelectedIndex == 0)
            {
                strTruckIDsubmit = "";
            }
            else
            {
                strTruckIDsubmit = pstrTruckID[cbTruck.SelectedIndex - 1];
            }
            string strAsyncSerialNum = "";
            if (cbDriver.SelectedIndex == 0)
            {
                strDriverIDsubmit = "-1";
                strAsyncSerialNum = "0_" + strDestStationIDsubmit + "_0_P12";
            }
            else
            {
                strDriverIDsubmit = pstrDriverID[cbDriver.SelectedIndex - 1];
                strAsyncSerialNum = "0_" + strDestStationIDsubmit + "_" + strDriverIDsubmit + "_P12";
            }
            // Unlike the Enter path, the &cwb= key comes last and carries no serial number.
            temp = strR + "backbranchexport_submit" + "&branchid=" + strDestStationIDsubmit + "&driverid=" + strDriverIDsubmit + "&truckid=" + strTruckIDsubmit + "&Baleno=" + "0" + strN;
            // Receives "P12", the login identity, a title, the serial string and the template.
            LoadOffLineDataForm costForm = new LoadOffLineDataForm("P12", strUserName, strAuthToken, strRealName, strBranchName, "退货再投-脱机版", strAsyncSerialNum, temp);
            costForm.ShowDialog();




        }

        private void pBCheckAsyncUD_Click(object sender, EventArgs e)
        {
            // Shows the queued async data filed under "P12".
            CheckUploadDataForm costForm = new CheckUploadDataForm("P12", "退货再投-查看异步数据");
            costForm.ShowDialog();
        }

        //异步提交时页面改变的指向问题
        delegate void _SafeClickAsyncButtonCall();
        /// <summary>
        /// Normally called from KeyDown on the UI thread; Invoke is used only when it is called
        /// from another thread.
        /// </summary>
        private void safeClickAsyncButton()
        {
            if (this.InvokeRequired)
            {
                _SafeClickAsyncButtonCall d = new _SafeClickAsyncButtonCall(delegate()
                {
                    pBAsync_Click(null, null);
                });
                this.Invoke(d);
            }
            else
                pBAsync_Click(null, null);
        }


    }
}
