/*
 * Runs the return-to-branch import scan screen. A waybill number typed or scanned into the text
 * box is sent on Enter with the chosen driver's id, either straight to the server (sync mode) or
 * into a local async queue (async mode). HandleSubmitSuccess parses server replies as XML and uses
 * them to show text, print, vibrate, play a sound and maybe open a popup whose answer sends a
 * follow-up request on a background thread. Win32Api keeps a count of successful submits under the
 * key P11; Load reads it back and the finish button resets it. Two background threads refresh the
 * status icons and wait for a global quit event, changing controls only through the Invoke-based
 * safeSet helpers.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Data;
using System.Xml;
using System.Threading;
using Microsoft.Win32;
using System.Media;
using CALMEVIA.Properties;
using JQSDK_ZH;
using Urovo;
using SEUIC.D300CS;

namespace CALMEVIA
{
    public partial class BackBranchImportSubmit : Form
    {
        /// <summary>
        /// Login details passed in by the constructor; the token goes with every HTTP request, and
        /// all four are handed on to LoadOffLineDataForm.
        /// </summary>
        string strUserName;
        string strAuthToken;
        string strRealName;
        string strBranchName;

        /// <summary>
        /// Query-string fragments, each placed in front of its value when a request string is
        /// built, e.g. strR + "selectdriverlist" gives &amp;requestparam=selectdriverlist.
        /// </summary>
        string strR = "&requestparam=";
        string strN = "&cwb=";
        string strD = "&driverid=";
        string strC = "&customerid=";

        /// <summary>
        /// The Enter handler's sync path uses these fields: strcwbsumbit holds the waybill being
        /// sent, strHttpResponse the raw reply and strStatusCode the last statuscode text read from
        /// it.
        /// </summary>
        string strParam;
        string strStatusCode;
        string strErrorInfo;
        string strcwbsumbit = "";
        string strHttpResponse = "";

        /// <summary>
        /// Driver ids in the order their names were added to cbDriver. Index 0 of the combo is the
        /// item added in the designer and means no driver, so combo index k (k &gt;= 1) maps to
        /// pstrDriverID[k - 1]. strDriverIDsubmit holds the id used for the current request, or
        /// "-1" for none.
        /// </summary>
        string[] pstrDriverID;
        string strDriverIDsubmit;

        int iSuccess;
        int iNoDocument;
        int iFailed;

        string strBatchNoKey = "";
        /// <summary>
        /// bSync chooses direct HTTP or queued submission and is changed only by pBSync_Click and
        /// pBAsync_Click. bDriverListReady stops further fetches once the list has loaded.
        /// bPlaySound and bPrint are set from the registry in Load.
        /// </summary>
        bool bSync = true;
        bool bDriverListReady = false;
        bool bPlaySound = false;
        bool bPrint = false;

        private delegate void _SafeClickButtonCall();
        /// <summary>
        /// thTRDWifi runs WifiRSSIThread and thTRDQuit runs QuitThread. Both start in Load as
        /// background threads. Escape aborts both, and safeQuit aborts the status thread.
        /// </summary>
        private System.Threading.Thread thTRDWifi;
        private System.Threading.Thread thTRDQuit;
        private bool bScanOrder = false;
        /// <summary>
        /// bIM records which input method pBInputMode_Click switched to last. bCP mirrors the Caps
        /// Lock flag that the status thread polls, and it picks the uppercase icon for SEUIC input
        /// mode 3.
        /// </summary>
        private bool bIM = false;
        private bool bCP = false;

        /// <summary>
        /// Stores the login details and fills the footer label with the company info, branch name
        /// and real name, separated by spaces. No device or network calls happen until Load.
        /// </summary>
        public BackBranchImportSubmit(string strUName, string strAToken, string strRName, string strBName)
        {
            InitializeComponent();
            this.strUserName = strUName;
            this.strAuthToken = strAToken;
            this.strRealName = strRName;
            this.strBranchName = strBName;
            this.lbNameAndBranch.Text = Win32Api.strCompanyInfo + " " + strBName + " " + strRName;
        }

        /// <summary>
        /// Sets button images and reads the device's radio and keyboard state. It then loads the
        /// sound and print flags from the registry, starts the two background threads and focuses
        /// the serial box. Last, it offers to resume a handled count left from an earlier run.
        /// </summary>
        private void BackBranchImportSubmit_Load(object sender, EventArgs e)
        {
            this.pbDriverDown.Image = Resources.calmevia_import_down;
            this.pBBackBranchFinishImportSubmit.Image = Resources.calmevia_branch_finishimport_submit;
            this.pBAsync.Image = Resources.calmevia_button_async_disable;
            this.pBSync.Image = Resources.calmevia_button_sync_enable;
            this.pBCheckAsyncUD.Image = Resources.calmevia_check_async_upload_data;
            this.pBLoadOfflineData.Image = Resources.calmevia_load_offline_data;
            // Only the UROVO and SEUIC device types get Wi-Fi, Bluetooth and input-mode images
            // here. For any other value those boxes stay empty, and WifiRSSIThread also updates
            // only these two types.
            switch (Win32Api.strDeviceType)
            {
                case "UROVO":
                    {
                        try
                        {
                            if (Urovo.Device.GetWlanPowerStatus() == 1)
                            {
                                pBWiFi.Image = Resources.calmevia_button_wireless;
                            }
                            else
                            {
                                pBWiFi.Image = Resources.calmevia_button_wireless_closed;
                            }
                            // With Bluetooth powered, the icon shows connected only if
                            // jq_printer_open succeeds with the same arguments used elsewhere in
                            // this form.
                            if (Urovo.Device.GetBthPowerStatus() == 1)
                            {
                                if (!JQSDK_ZH.JQSDK_JPL.jq_printer_open(8, 115200))
                                {
                                    pBBT.Image = Resources.calmevia_button_bt_closed;
                                }
                                else
                                {
                                    pBBT.Image = Resources.calmevia_button_bt;
                                }
                            }
                            else
                            {
                                // With Bluetooth off, Load tries to power the module on. The icon
                                // stays closed either way because no printer is opened here. A
                                // dialog appears only when enabling fails.
                                if (Urovo.Device.EnableBthModule() == false)
                                {
                                    pBBT.Image = Resources.calmevia_button_bt_closed;
                                    MessageErrorInfoForm MyForm = new MessageErrorInfoForm("打开蓝牙模块失败", "", "确定", "");
                                    MyForm.Location = new Point(20, 89);
                                    MyForm.ShowDialog();
                                }
                                else
                                {
                                    pBBT.Image = Resources.calmevia_button_bt_closed;
                                }
                            }
                        }
                        catch (System.Exception)
                        {
                            // Any device API exception falls back to the closed icons so that the
                            // form still finishes loading.
                            pBWiFi.Image = Resources.calmevia_button_wireless_closed;
                            pBBT.Image = Resources.calmevia_button_bt_closed;
                        }
                        try
                        {
                            // Keyboard modes 0, 1 and 2 map to the numeric, lowercase and
                            // uppercase icons. Any other value or an exception shows the numeric
                            // icon.
                            switch (Urovo.Device.GetKeyboardMode())
                            {
                                case 0: pBInputMode.Image = Resources.calmevia_button_input_123; break;
                                case 1: pBInputMode.Image = Resources.calmevia_button_input_abc; break;
                                case 2: pBInputMode.Image = Resources.calmevia_button_input_A; break;
                                default: pBInputMode.Image = Resources.calmevia_button_input_123; break;
                            }
                        }
                        catch (System.Exception)
                        {
                            pBInputMode.Image = Resources.calmevia_button_input_123;
                        }
                    } break;
                case "SEUIC":
                    {
                        try
                        {
                            if (D300SysUI.GetWifiStatus())
                            {
                                pBWiFi.Image = Resources.calmevia_button_wireless;
                            }
                            else
                            {
                                pBWiFi.Image = Resources.calmevia_button_wireless_closed;
                            }
                            // Same Bluetooth rules as the UROVO branch, using the D300 API. No
                            // keyboard mode is read for SEUIC here; the status thread sets that
                            // icon on its first tick about a second later.
                            if (D300SysUI.BTGetStatus() == 1)
                            {
                                if (!JQSDK_ZH.JQSDK_JPL.jq_printer_open(8, 115200))
                                {
                                    pBBT.Image = Resources.calmevia_button_bt_closed;
                                }
                                else
                                {
                                    pBBT.Image = Resources.calmevia_button_bt;
                                }
                            }
                            else
                            {
                                if (D300SysUI.BTEnable() == false)
                                {
                                    pBBT.Image = Resources.calmevia_button_bt_closed;
                                    MessageErrorInfoForm MyForm = new MessageErrorInfoForm("打开蓝牙模块失败", "", "确定", "");
                                    MyForm.Location = new Point(20, 89);
                                    MyForm.ShowDialog();
                                }
                                else
                                {
                                    pBBT.Image = Resources.calmevia_button_bt_closed;
                                }
                            }
                        }
                        catch (System.Exception)
                        {
                            pBWiFi.Image = Resources.calmevia_button_wireless_closed;
                            pBBT.Image = Resources.calmevia_button_bt_closed;
                        }
                    } break;
            }
            this.pBBackBranchImportSubmit.Image = Resources.calmevia_bg_back_branch_import_submit;
            this.pBBackBranchImportSubmitDetail.Image = Resources.calmevia_bg_back_branch_import_submit_detail;

            // Starts on the no-driver item. The Enter handler and pBLoadOfflineData_Click send
            // driver id -1 for index 0.
            this.cbDriver.SelectedIndex = 0;

            //检查是否播放语音
            RegistryKey MyReg = Registry.LocalMachine.OpenSubKey("Software\\CALMEVIA30", true);
            // Both values are cast straight to int, so the CALMEVIA30 key and these values must exist
            // as DWORDs.
            if (((int)MyReg.GetValue("SelectPlaySound")) == 1)
            {
                // Only the exact value 1 turns each feature on. The flags are read once per form,
                // so a changed setting takes effect the next time this form opens.
                bPlaySound = true;
            }
            if (((int)MyReg.GetValue("SelectPrint")) == 1)
            {
                bPrint = true;
            }

            // The status thread starts before the form is first shown, and its first update comes
            // after a one-second sleep.
            thTRDWifi = new System.Threading.Thread(new System.Threading.ThreadStart(WifiRSSIThread));
            thTRDWifi.IsBackground = true;
            thTRDWifi.Start();
            // The quit thread blocks on the shared Win32Api quit event, which lets code outside
            // this form close it.
            thTRDQuit = new System.Threading.Thread(new System.Threading.ThreadStart(QuitThread));
            thTRDQuit.IsBackground = true;
            thTRDQuit.Start();

            this.tbSerialNumber.Focus();

            //检测上一次操作是否完成
            int iHandled = Win32Api.GetHandledSerialNum("P11");
            // A positive count means earlier submits were never closed off with the finish button.
            // Answering yes keeps the count: a stored 7 stays 7 and the next success makes it 8.
            // Answering no stores 0.
            if (iHandled > 0)
            {
                //exist handled num
                MessageErrorInfoForm MyForm = new MessageErrorInfoForm("上次操作未完成，是否继续？", "", "是", "否");
                MyForm.Location = new Point(20, 89);
                MyForm.ShowDialog();
                if (MyForm.bOK == true)
                {
                    this.lbSuccessCwbNum.Text = iHandled.ToString();
                }
                else
                {
                    Win32Api.SetHandledSerialNum("P11", 0);
                    this.lbSuccessCwbNum.Text = "0";
                }
            }
            else
            {
                // Here iHandled is 0 or less, and that value is shown unchanged.
                this.lbSuccessCwbNum.Text = iHandled.ToString();
            }
        }

        /// <summary>
        /// Waits on Win32Api.mQuitEvent and then closes the form. Because nothing loops, the thread
        /// ends after one close.
        /// </summary>
        private void QuitThread()
        {
            Win32Api.mQuitEvent.WaitOne();
            safeQuit();
        }

        private delegate void _SafeQuitCall();
        private void safeQuit()
        {
            // The status thread is aborted before closing so that its Invoke calls stop before the
            // form goes away.
            thTRDWifi.Abort();
            // This runs on thTRDQuit, so Close is marshalled to the UI thread with Invoke.
            if (this.InvokeRequired)
            {
                this.Invoke(new _SafeQuitCall(() =>
                {
                    this.Close();
                })); return;
            }
            this.Close();
        }

        /// <summary>
        /// Loops every second until aborted, pushing the clock, Wi-Fi strength and input mode to
        /// the UI through the safeSet helpers. For device types other than SEUIC and UROVO, only
        /// the clock is refreshed.
        /// </summary>
        private void WifiRSSIThread()
        {
            while (true)
            {
                System.Threading.Thread.Sleep(1000);

                //更新时间
                System.DateTime dt = System.DateTime.Now;
                // The "t" format gives the culture's short time pattern, e.g. 14:05, which fits
                // the narrow time label.
                String strTime = dt.ToString("t");
                safeSetTimeText(strTime);

                switch (Win32Api.strDeviceType)
                {
                    case "SEUIC":
                        {
                            int iRSSI;
                            try
                            {
                                // Nothing changes while Wi-Fi is off, so the icon keeps whatever
                                // Load or an earlier tick set.
                                if (D300SysUI.GetWifiStatus() == true)
                                {
                                    if (D300SysUI.CheckNetworkStatus() == true)
                                    {
                                        // Strengths 1 and 2 show bad, 3 shows middle, and 4 or any
                                        // other value shows good. A failed connectivity check
                                        // shows disconnected instead.
                                        iRSSI = D300SysUI.GetWifiStrength();
                                        if (iRSSI == 1)
                                        {
                                            safeSetWifiPicture(Resources.calmevia_button_wireless_rssi_bad);
                                        }
                                        else if (iRSSI == 2)
                                        {
                                            safeSetWifiPicture(Resources.calmevia_button_wireless_rssi_bad);
                                        }
                                        else if (iRSSI == 3)
                                        {
                                            safeSetWifiPicture(Resources.calmevia_button_wireless_rssi_middle);
                                        }
                                        else if (iRSSI == 4)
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
                            catch (System.Exception)
                            {
                            }
                            // Polls Caps Lock through pBCaps_Click on the UI thread so that bCP is
                            // current before mode 3 is mapped below.
                            safeClickButton();
                            try
                            {
                                int iKmode = D300SysUI.GetCurrentIM();
                                // Mode 1 is numeric, 2 uppercase, 3 lowercase (or uppercase when
                                // Caps Lock is on) and 4 handwriting. Anything else, or an
                                // exception, shows numeric.
                                switch (iKmode)
                                {
                                    case 1:
                                        safeSetInputModePicture(Resources.calmevia_button_input_123);
                                        break;
                                    case 2:
                                        safeSetInputModePicture(Resources.calmevia_button_input_A);
                                        break;
                                    case 3:
                                        if (bCP) safeSetInputModePicture(Resources.calmevia_button_input_A);
                                        else safeSetInputModePicture(Resources.calmevia_button_input_abc);
                                        break;
                                    case 4:
                                        safeSetInputModePicture(Resources.calmevia_button_input_handwrite);
                                        break;
                                    default:
                                        safeSetInputModePicture(Resources.calmevia_button_input_123);
                                        break;
                                }
                            }
                            catch (System.Exception)
                            {
                                safeSetInputModePicture(Resources.calmevia_button_input_123);
                            }
                        } continue;
                    case "UROVO":
                        {
                            int iRSSI;
                            try
                            {
                                // A strength of 0 shows disconnected, above -55 good, -55 to -75
                                // inclusive middle, and below -75 bad. For example, -60 falls in
                                // the middle band. With Wi-Fi power off the icon is left as it is.
                                if (Urovo.Device.GetWlanPowerStatus() == 1)
                                {
                                    iRSSI = Urovo.Device.GetWlanSignalStrength();
                                    if (iRSSI == 0) safeSetWifiPicture(Resources.calmevia_button_wireless_disconnected);
                                    else if (iRSSI > -55) safeSetWifiPicture(Resources.calmevia_button_wireless_rssi_good);
                                    else if (iRSSI <= (-55) && iRSSI >= (-75)) safeSetWifiPicture(Resources.calmevia_button_wireless_rssi_middle);
                                    else if (iRSSI < (-75)) safeSetWifiPicture(Resources.calmevia_button_wireless_rssi_bad);
                                }
                            }
                            catch (System.Exception)
                            {

                            }
                            try
                            {
                                // Same mapping as in Load, repeated on every tick so that a mode
                                // change on the keypad shows within a second.
                                switch (Urovo.Device.GetKeyboardMode())
                                {
                                    case 0: safeSetInputModePicture(Resources.calmevia_button_input_123); break;
                                    case 1: safeSetInputModePicture(Resources.calmevia_button_input_abc); break;
                                    case 2: safeSetInputModePicture(Resources.calmevia_button_input_A); break;
                                    default: safeSetInputModePicture(Resources.calmevia_button_input_123); break;
                                }
                            }
                            catch (System.Exception)
                            {
                                safeSetInputModePicture(Resources.calmevia_button_input_123);
                            }
                        } continue;
                }
               

            }
        }

        /// <summary>
        /// Sets the Wi-Fi icon on the UI thread. Called from the status thread, where
        /// InvokeRequired is true, and Invoke blocks that thread until the image is applied.
        /// </summary>
        private void safeSetWifiPicture(Bitmap bmpFile)
        {
            if (pBWiFi.InvokeRequired)
            {
                this.Invoke(new _SafeSetWifiPictureCall(delegate(Bitmap bmpfile)
                {
                    pBWiFi.Image = bmpfile;
                }), new object[] { bmpFile });
                return;
            }
            pBWiFi.Image = bmpFile;
        }
        private delegate void _SafeSetWifiPictureCall(Bitmap bmpFile);

        /// <summary>
        /// Same marshalling pattern for the clock label, called once per tick from the status
        /// thread.
        /// </summary>
        private void safeSetTimeText(string strText)
        {
            if (this.lbTime.InvokeRequired)
            {
                this.Invoke(new _SafeSetTimeTextCall(delegate(string strtext)
                {
                    this.lbTime.Text = strtext;
                }), new object[] { strText });
                return;
            }
            this.lbTime.Text = strText;
        }
        private delegate void _SafeSetTimeTextCall(string strText);
        /// <summary>
        /// Asks the server for the driver list, then appends each driver's name to cbDriver and id
        /// to pstrDriverID. It returns false on an empty reply or a parse error, and the caller
        /// leaves bDriverListReady false so the next click or focus tries again.
        /// </summary>
        private bool GetDriverList()
        {
            XmlDocument xmldoc;
            XmlNodeList xnList;
            XmlNode xn;
            XmlDocument xmldoc_sub;
            XmlNodeList xnList_sub;

            string strParam = strR + "selectdriverlist";
            // Uses the same location string as a submit with no driver and the 10000 timeout used
            // by every request on this form.
            string strHttpResponse = Win32Api.HttpSubmitRequest("0_0_0_P11", this.strAuthToken, strParam, 10000, true);
            // An empty string stands for a failed request, and the combo is left untouched.
            if (strHttpResponse.Length == 0) return false;
            try
            {
                xmldoc = new XmlDocument();
                xmldoc.LoadXml(strHttpResponse);
                int i = 0;
                xnList = xmldoc.GetElementsByTagName("user");
                // The array is sized for every user element, but only users with a userid fill a
                // slot, so i can stop short of the array's length.
                pstrDriverID = new string[xnList.Count];
                foreach (XmlNode xn_tmp in xnList)
                {
                    xn = xn_tmp as XmlNode;
                    xmldoc_sub = new XmlDocument();
                    xmldoc_sub.LoadXml(xn.OuterXml);
                    xnList_sub = xmldoc_sub.GetElementsByTagName("userid");
                    // A user without userid adds neither an id nor an item, which keeps combo
                    // positions and id slots in step. If a user has several userid tags, the last
                    // one is stored.
                    if (xnList_sub.Count != 0)
                    {
                        foreach (XmlNode xn_sub in xnList_sub)
                        {
                            this.pstrDriverID[i] = xn_sub.InnerText;
                        }
                        xnList_sub = xmldoc_sub.GetElementsByTagName("username");
                        // A user with an id but no username still gets a placeholder item, so that
                        // id still has a combo position.
                        if (xnList_sub.Count == 0)
                        {
                            cbDriver.Items.Add("空");
                        }
                        else
                        {
                            foreach (XmlNode xn_sub in xnList_sub)
                            {
                                this.cbDriver.Items.Add(xn_sub.InnerText);
                            }
                        }
                        i++;
                    }
                }
                return true;
            }
            catch (System.Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Loads the driver list on first use, then opens the drop-down by sending CB_SHOWDROPDOWN
        /// with wParam 1 to the combo's handle. The drop-down opens even if the fetch failed.
        /// </summary>
        private void pbDriverDown_Click(object sender, EventArgs e)
        {
            if (bDriverListReady == false)
            {
                if (GetDriverList() == true)
                {
                    bDriverListReady = true;
                }
            }
            IntPtr sstHandle = cbDriver.Handle;
            Win32Api.SendMessage(sstHandle, Win32Api.CB_SHOWDROPDOWN, 1, 0);
        }

        private void cbDriver_SelectedIndexChanged(object sender, EventArgs e)
        {
            //恢复焦点到cwb textbox
            this.tbSerialNumber.Focus();
        }

        /// <summary>
        /// Same lazy load as the arrow button, so focusing the combo from the keypad also fills it.
        /// After one success neither handler fetches again.
        /// </summary>
        private void cbDriver_GotFocus(object sender, EventArgs e)
        {
            if (bDriverListReady == false)
            {
                if (GetDriverList() == true)
                {
                    bDriverListReady = true;
                }
            }
        }

        /// <summary>
        /// Closes off the batch by storing 0 for P11 and showing 0. No request is sent.
        /// </summary>
        private void pBBackBranchFinishImportSubmit_Click(object sender, EventArgs e)
        {
            //设置已操作数目为0
            Win32Api.SetHandledSerialNum("P11", 0);
            this.lbSuccessCwbNum.Text = "0";
        }

        /// <summary>
        /// Sends a complete URL taken from a popup reply, running on a background thread. It treats
        /// the reply like a sync submit: a statuscode of 000000 counts as a success, and the
        /// document then goes to HandleSubmitSuccess. Control updates here go through the safeSet
        /// helpers.
        /// </summary>
        private void HttpSubmitRequestThread(string strUrl)
        {
            XmlDocument xmldoc = null;
            XmlNodeList xnList = null;

            string strErrorInfo = "";
            string strPrintInfo = "";
            string strShouldShock = "";
            string strWavPath = "";
            string strStatusCode = "";

            string strHttpResponse = Win32Api.HttpSubmitRequestURL(strUrl, this.strAuthToken, 10000);
            // An empty reply ends the thread without any message.
            if (strHttpResponse.Length == 0) return;

            try
            {
                xmldoc = new XmlDocument();
                xmldoc.LoadXml(strHttpResponse);
                xnList = xmldoc.GetElementsByTagName("statuscode");
                // If the reply has several statuscode tags, the last one decides.
                foreach (XmlNode xn in xnList)
                {
                    strStatusCode = xn.InnerText;
                }
                // Clears the result label before HandleSubmitSuccess writes the new text.
                safeSetOrderNumberText("");

                // The count is read, incremented and written back, then read again for the label.
                // For example, a stored 3 becomes 4 and the label shows 4.
                if (strStatusCode == "000000")
                {
                    //设置已操作数目加1
                    Win32Api.SetHandledSerialNum("P11", Win32Api.GetHandledSerialNum("P11") + 1);
                    safeSetFinishSubmitInfoText(Win32Api.GetHandledSerialNum("P11").ToString());
                }
                HandleSubmitSuccess(ref strErrorInfo, ref strPrintInfo, ref strShouldShock, ref strWavPath, xmldoc, ref xnList);
            }
            catch (System.Exception MyException)
            {
                if (MyException.Message != "ThreadAbortException")
                {
                    MessageErrorInfoForm MyForm = new MessageErrorInfoForm(MyException.Message.ToString(), MyException.Message + "\r\n" + MyException.StackTrace + "\r\n", "确定", "");
                    MyForm.Location = new Point(20, 89);
                    MyForm.ShowDialog();
                }
            }
        }

        /// <summary>
        /// Applies a reply's effects in a fixed order: error text, printing, vibration, sound, then
        /// an optional popup. It runs for every parsed reply whatever the status code. Each ref
        /// parameter receives the last value of its tag, and xnList is reused for each lookup.
        /// Callers include the UI thread and background threads.
        /// </summary>
        private void HandleSubmitSuccess(ref string strErrorInfo, ref string strPrintInfo, ref string strShouldShock, ref string strWavPath, XmlDocument xmldoc, ref XmlNodeList xnList)
        {
            this.bScanOrder = true;
            string confirmText = "";
            string cancelBackUrl = "";
            string confirmOkUrl = "";
            string messageText = "";
            string okText = "";
            xnList = xmldoc.GetElementsByTagName("errorinfo");
            // Each errorinfo tag overwrites the label in black, so only the last one stays on
            // screen.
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
                // Printing needs both non-empty print text and the print setting from the
                // registry.
                if (strPrintInfo != "" && bPrint == true)
                {
                    Win32Api.PrintInfomation(strPrintInfo, "");
                }
            }
            xnList = xmldoc.GetElementsByTagName("shouldShock");
            foreach (XmlNode xn in xnList)
            {
                // Only the exact text "true" vibrates. The vibration runs on its own background
                // thread, so this method does not wait for it.
                strShouldShock = xn.InnerText;
                if (strShouldShock == "true")
                {
                    System.Threading.Thread th = new System.Threading.Thread(new System.Threading.ThreadStart(Win32Api.VibrateDevice));
                    th.IsBackground = true;
                    th.Start();
                }
            }
            xnList = xmldoc.GetElementsByTagName("wavPath");
            foreach (XmlNode xn in xnList)
            {
                strWavPath = xn.InnerText;
                // The wav file is downloaded into the CALMEVIA30 folder on ResidentFlash and
                // played with SoundPlayer.Play, which returns at once. A failed download or play
                // is ignored.
                if (bPlaySound == true)
                {
                    string strWavName = "";
                    if (Win32Api.DownloadWavFile(strWavPath, "\\ResidentFlash\\CALMEVIA30\\", this.strAuthToken, ref strWavName, false) == true)
                    {
                        try
                        {
                            SoundPlayer simpleSound = new SoundPlayer("\\ResidentFlash\\CALMEVIA30\\" + strWavName);
                            simpleSound.Play();
                        }
                        catch (System.Exception)
                        {
                        }
                    }
                }
            }
            xnList = xmldoc.GetElementsByTagName("popupConfig");
            // A popupConfig element enables the popup, but its fields are searched across the
            // whole document. cancelText becomes the second button's label, and cancelUrl is the
            // URL for that button.
            if (xnList.Count != 0)
            {
                xnList = xmldoc.GetElementsByTagName("cancelText");
                foreach (XmlNode xn in xnList)
                {
                    confirmText = xn.InnerText;
                }
                xnList = xmldoc.GetElementsByTagName("cancelUrl");
                foreach (XmlNode xn in xnList)
                {
                    cancelBackUrl = xn.InnerText;
                }
                xnList = xmldoc.GetElementsByTagName("okText");
                foreach (XmlNode xn in xnList)
                {
                    okText = xn.InnerText;
                }
                xnList = xmldoc.GetElementsByTagName("okUrl");
                foreach (XmlNode xn in xnList)
                {
                    confirmOkUrl = xn.InnerText;
                }
                xnList = xmldoc.GetElementsByTagName("text");
                foreach (XmlNode xn in xnList)
                {
                    messageText = xn.InnerText;
                }

                MessageErrorInfoForm MyForm = new MessageErrorInfoForm(messageText, "", okText, confirmText);
                MyForm.Location = new Point(20, 89);
                MyForm.ShowDialog();
                // Confirming sends okUrl, and any other answer sends cancelUrl. An empty URL means
                // no follow-up. Each follow-up goes through HttpSubmitRequestThread, which can
                // return here and open another popup.
                if (MyForm.bOK == true)
                {
                    if (confirmOkUrl != "")
                    {
                        Thread th;
                        th = null;
                        // The popup's URL is passed to HttpSubmitRequestThread and becomes the
                        // whole request, with no cwb or driver added.
                        th = new System.Threading.Thread(new System.Threading.ThreadStart(() => HttpSubmitRequestThread(confirmOkUrl)));
                        th.IsBackground = true;
                        th.Start();
                    }
                }
                else
                {
                    if (cancelBackUrl != "")
                    {
                        Thread th;
                        th = null;
                        th = new System.Threading.Thread(new System.Threading.ThreadStart(() => HttpSubmitRequestThread(cancelBackUrl)));
                        th.IsBackground = true;
                        th.Start();
                    }
                }
            }
        }

        /// <summary>
        /// KeyPreview makes these keys work form-wide. Enter submits the waybill in the serial box,
        /// Escape stops both threads and closes the form, and F11 or F12 toggles the soft input
        /// panel.
        /// </summary>
        private void BackBranchImportSubmit_KeyDown(object sender, KeyEventArgs e)
        {
            XmlDocument xmldoc;
            XmlNodeList xnList;
            string strParam;
            string strErrorInfo = "";
            string strPrintInfo = "";
            string strShouldShock = "";
            string strWavPath = "";
            switch (e.KeyCode)
            {
                case Keys.Enter:
                    //执行提交
                    strcwbsumbit = this.tbSerialNumber.Text;
                    // An empty box submits nothing and leaves all state as it was.
                    if (strcwbsumbit == "") return;
                    string strLocation = "";
                    // With a driver picked, e.g. combo index 2, the id comes from pstrDriverID[1]
                    // and the location becomes 0_0_ followed by that id and _P11.
                    if (this.cbDriver.SelectedIndex == 0)
                    {
                        strDriverIDsubmit = "-1";
                        strLocation = "0_0_0_P11";
                    }
                    else
                    {
                        strDriverIDsubmit = pstrDriverID[(int)this.cbDriver.SelectedIndex - 1];
                        strLocation = "0_0_" + strDriverIDsubmit + "_P11";
                    }
                    // For example, waybill AB12 with no driver gives
                    // &requestparam=backbranchimport_submit&cwb=AB12&driverid=-1.
                    strParam = this.strR + "backbranchimport_submit" + this.strN + strcwbsumbit + this.strD + strDriverIDsubmit;
                    if (bSync == true) // sync mode
                    {
                        // The sync request runs on the UI thread, so the screen does not respond
                        // until the request returns or times out.
                        strHttpResponse = Win32Api.HttpSubmitRequest(strLocation, this.strAuthToken, strParam, 10000, true);
                        if (strHttpResponse.Length == 0)
                        {
                            // Only when a second 5-second probe also returns nothing is the device
                            // treated as offline: it switches to async mode and queues this
                            // waybill. If the probe gets an answer, an error is shown and the
                            // scan is kept in the box for a retry.
                            if (Win32Api.HttpSubmitRequestTime(5000, true).Length == 0)
                            {
                                MessageErrorInfoForm FuckForm = new MessageErrorInfoForm("网络断开,进入异步模式!", "", "确定", "");
                                FuckForm.Location = new Point(20, 89);
                                FuckForm.ShowDialog();
                                // Switching goes through pBAsync_Click so that icons and buttons
                                // change too. Later scans are then queued without a request until
                                // sync is chosen again.
                                safeClickAsyncButton();
                                // An empty return string is treated as success. Any other text is
                                // shown to the user as the error.
                                string strReturn = Win32Api.SaveAsyncOperateTypeAndSerialNumber("P11", strcwbsumbit, strLocation, this.strAuthToken, strParam);
                                if (strReturn != "")
                                {
                                    MessageErrorInfoForm MyForm = new MessageErrorInfoForm(strReturn, "", "确定", "");
                                    MyForm.Location = new Point(20, 89);
                                    MyForm.ShowDialog();
                                }
                                else
                                {
                                    safeSetOrderNumberText("单号：" + strcwbsumbit + "已提交后台异步提交");
                                }
                            }
                            else
                            {
                                MessageErrorInfoForm retryForm = new MessageErrorInfoForm("提交失败,请重试!", "", "确定", "");
                                retryForm.Location = new Point(20, 89);
                                retryForm.ShowDialog();
                                return;
                            }
                            // The input is cleared whether the waybill was queued or the queueing
                            // failed.
                            this.tbSerialNumber.Text = "";
                            return;
                        }

                        try
                        {
                            xmldoc = new XmlDocument();
                            xmldoc.LoadXml(this.strHttpResponse);
                            xnList = xmldoc.GetElementsByTagName("statuscode");
                            foreach (XmlNode xn in xnList)
                            {
                                this.strStatusCode = xn.InnerText;
                            }
                            // This path runs on the UI thread, so labels are set directly rather
                            // than through the safeSet helpers.
                            lbOrderNumber.Text = "";

                            if (this.strStatusCode == "000000")
                            {
                                //设置已操作数目加1
                                Win32Api.SetHandledSerialNum("P11", Win32Api.GetHandledSerialNum("P11") + 1);
                                this.lbSuccessCwbNum.Text = Win32Api.GetHandledSerialNum("P11").ToString();
                            }
                            HandleSubmitSuccess(ref strErrorInfo, ref strPrintInfo, ref strShouldShock, ref strWavPath, xmldoc, ref xnList);
                        }
                        catch (System.Exception MyException)
                        {
                            if (MyException.Message != "ThreadAbortException")
                            {
                                MessageErrorInfoForm MyForm = new MessageErrorInfoForm(MyException.Message.ToString(), MyException.Message + "\r\n" + MyException.StackTrace + "\r\n", "确定", "");
                                MyForm.Location = new Point(20, 89);
                                MyForm.ShowDialog();
                            }
                        }
                    }
                    else
                    {
                        //save to async mode
                        string strReturn = Win32Api.SaveAsyncOperateTypeAndSerialNumber("P11", strcwbsumbit, strLocation, this.strAuthToken, strParam);
                        // In async mode nothing is sent. The waybill, location, token and
                        // parameters are stored under P11, and pBCheckAsyncUD lets the user view
                        // them.
                        if (strReturn != "")
                        {
                            MessageErrorInfoForm MyForm = new MessageErrorInfoForm(strReturn, "", "确定", "");
                            MyForm.Location = new Point(20, 89);
                            MyForm.ShowDialog();
                        }
                        else
                        {
                            safeSetOrderNumberText("单号：" + strcwbsumbit + "已提交后台异步提交");
                        }
                    }
                    // Reached after a sync reply is handled or fails to parse, and after async
                    // queueing, so the box is ready for the next scan.
                    this.tbSerialNumber.Text = "";
                    break;
                case Keys.Escape:
                    // Both threads are aborted before Close, so neither keeps updating or waiting
                    // on a form that is closing.
                    thTRDQuit.Abort();
                    thTRDWifi.Abort();
                    this.Close(); break;
                case Keys.F11: case Keys.F12:
                    // Win32Api.bSIP is shared, so the toggle follows whatever any form or
                    // pBWiFi_Click last set.
                    if (Win32Api.bSIP == false) { Win32Api.SipShowIM(Win32Api.SIPF_ON); Win32Api.bSIP = true; }
                    else { Win32Api.SipShowIM(Win32Api.SIPF_OFF); Win32Api.bSIP = false; }
                    break;
            }
        }

        /// <summary>
        /// Opens the printer configuration dialog, then shows the connected icon if the dialog
        /// reports a connection or the printer opens directly. An exception leaves the icon
        /// unchanged.
        /// </summary>
        private void pBBT_Click(object sender, EventArgs e)
        {
            BTPrinterCfgForm MyForm = new BTPrinterCfgForm();
            MyForm.ShowDialog();
            try
            {
                if (MyForm.bConnected == true)
                {
                    pBBT.Image = Resources.calmevia_button_bt;
                }
                else
                {
                    if (!JQSDK_ZH.JQSDK_JPL.jq_printer_open(8, 115200))
                    {
                        pBBT.Image = Resources.calmevia_button_bt_closed;
                    }
                    else
                    {
                        pBBT.Image = Resources.calmevia_button_bt;
                    }
                }
            }
            catch (System.Exception)
            {
            }
        }

        /// <summary>
        /// Shows the soft input panel and records that in bSIP, then broadcasts message 0x8064 to
        /// all top-level windows with the arguments 1 and 0x203.
        /// </summary>
        private void pBWiFi_Click(object sender, EventArgs e)
        {
            Win32Api.SipShowIM(Win32Api.SIPF_ON);
            Win32Api.bSIP = true;
            Win32Api.PostMessage((IntPtr)Win32Api.HWND_BROADCAST, 0x8064, 1, (IntPtr)0x203);
        }


        /// <summary>
        /// Same marshalling pattern as safeSetWifiPicture, for the input-mode icon.
        /// </summary>
        private void safeSetInputModePicture(Bitmap bmpFile)
        {
            if (pBInputMode.InvokeRequired)
            {
                this.Invoke(new _SafeSetInputModePictureCall(delegate(Bitmap bmpfile)
                {
                    pBInputMode.Image = bmpfile;
                }), new object[] { bmpFile });
                return;
            }
            pBInputMode.Image = bmpFile;
        }
        private delegate void _SafeSetInputModePictureCall(Bitmap bmpFile);

        /// <summary>
        /// Called from background request threads and from the Enter handler; the direct branch
        /// covers calls made on the UI thread.
        /// </summary>
        private void safeSetOrderNumberText(string strText)
        {
            if (this.lbOrderNumber.InvokeRequired)
            {
                this.Invoke(new _SafeSetOrderNumberTextCall(delegate(string strtext)
                {
                    this.lbOrderNumber.Text = strtext;
                }), new object[] { strText });
                return;
            }
            this.lbOrderNumber.Text = strText;
        }
        private delegate void _SafeSetOrderNumberTextCall(string strText);

        /// <summary>
        /// Colour counterpart of safeSetOrderNumberText. HandleSubmitSuccess sets black before each
        /// error text.
        /// </summary>
        private void safeSetOrderNumberColor(Color CLR)
        {
            if (this.lbOrderNumber.InvokeRequired)
            {
                this.Invoke(new _SafeSetOrderNumberColorCall(delegate(Color clr)
                {
                    this.lbOrderNumber.ForeColor = clr;
                }), new object[] { CLR });
                return;
            }
            this.lbOrderNumber.ForeColor = CLR;
        }
        private delegate void _SafeSetOrderNumberColorCall(Color CLR);

        /// <summary>
        /// Runs pBCaps_Click on the UI thread for the status thread, which waits until bCP has been
        /// updated.
        /// </summary>
        private void safeClickButton()
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new _SafeClickButtonCall(() =>
                {
                    pBCaps_Click(null, null);
                })); return;
            }
            pBCaps_Click(null, null);
        }

        /// <summary>
        /// Copies the global Caps Lock flag into bCP. The designer keeps this box hidden, so the
        /// status thread's calls are what keep the flag current.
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
        /// On SEUIC devices, switches between the numeric input method and the method at index 2,
        /// flipping bIM each time. On other devices it does nothing.
        /// </summary>
        private void pBInputMode_Click(object sender, EventArgs e)
        {
            if (Win32Api.strDeviceType == "SEUIC")
            {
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
                catch (System.Exception)
                {

                }
            }
        }

        /// <summary>
        /// Shows the handled count. HttpSubmitRequestThread calls it from a background thread after
        /// a successful follow-up.
        /// </summary>
        private void safeSetFinishSubmitInfoText(string strText)
        {
            if (this.lbSuccessCwbNum.InvokeRequired)
            {
                this.Invoke(new _SafeSetFinishSubmitInfoTextCall(delegate(string strtext)
                {
                    this.lbSuccessCwbNum.Text = strtext;
                }), new object[] { strText });
                return;
            }
            this.lbSuccessCwbNum.Text = strText;
        }
        private delegate void _SafeSetFinishSubmitInfoTextCall(string strText);

        /// <summary>
        /// Enters sync mode only if not already in it. It swaps the icons and hides the async-data
        /// button to show the offline-load button, which sits in the same spot. It also clears the
        /// result label.
        /// </summary>
        private void pBSync_Click(object sender, EventArgs e)
        {
            if (this.bSync == false)
            {
                this.pBAsync.Image = Resources.calmevia_button_async_disable;
                this.pBSync.Image = Resources.calmevia_button_sync_enable;
                this.pBCheckAsyncUD.Visible = false;
                this.pBLoadOfflineData.Visible = true;
                this.lbOrderNumber.Text = "";
                this.bSync = true;
            }
        }

        /// <summary>
        /// Mirror of pBSync_Click that enters async mode. The Enter handler also calls it when the
        /// network is found to be down.
        /// </summary>
        private void pBAsync_Click(object sender, EventArgs e)
        {
            if (this.bSync == true)
            {
                this.pBAsync.Image = Resources.calmevia_button_async_enable;
                this.pBSync.Image = Resources.calmevia_button_sync_disable;
                this.pBCheckAsyncUD.Visible = true;
                this.pBLoadOfflineData.Visible = false;
                this.lbOrderNumber.Text = "";
                this.bSync = false;
            }
        }

        /// <summary>
        /// Builds the same location and parameter string as a submit, but with the cwb key last and
        /// no value after it, e.g.
        /// &amp;requestparam=backbranchimport_submit&amp;driverid=-1&amp;cwb=. Both are passed to
        /// LoadOffLineDataForm with the login details.
        /// </summary>
        private void pBLoadOfflineData_Click(object sender, EventArgs e)
        {
            string sParam = "";
            string sLocation = "";
            if (this.cbDriver.SelectedIndex == 0)
            {
                strDriverIDsubmit = "-1";
                sLocation = "0_0_0_P11";
            }
            else
            {
                strDriverIDsubmit = this.pstrDriverID[(int)this.cbDriver.SelectedIndex - 1];
                sLocation = "0_0_" + strDriverIDsubmit + "_P11";
            }
            sParam = this.strR + "backbranchimport_submit" + this.strD + this.strDriverIDsubmit + this.strN;
            LoadOffLineDataForm MyForm = new LoadOffLineDataForm("P11",this.strUserName,this.strAuthToken,this.strRealName,this.strBranchName,"退货再投-脱机版",sLocation,sParam);
            MyForm.ShowDialog();
        }

        /// <summary>
        /// Opens the viewer for queued async data of operation P11. This button is visible only in
        /// async mode.
        /// </summary>
        private void pBCheckAsyncUD_Click(object sender, EventArgs e)
        {
            CheckUploadDataForm MyForm = new CheckUploadDataForm("P11", "退货入库-查看异步数据");
            MyForm.ShowDialog();
        }

        private delegate void _SafeClickAsyncButtonCall();
        /// <summary>
        /// Runs pBAsync_Click on the UI thread. The Enter handler already runs there, so in that
        /// case the direct branch is taken.
        /// </summary>
        private void safeClickAsyncButton()
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new _SafeClickAsyncButtonCall(() =>
                {
                    pBAsync_Click(null, null);
                })); return;
            }
            pBAsync_Click(null, null);
        }

    }
}
