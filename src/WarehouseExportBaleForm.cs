/*
 * Assigns waybill numbers to a numbered bale for warehouse export and either sends each pair to a
 * server at once or queues it in Win32Api for a later upload. The user picks a destination, a
 * driver and a truck from combo boxes whose lists are fetched on first use, types a bale number
 * and presses Enter to reveal the waybill field, then presses Enter again to submit. In sync mode
 * the reply XML goes to HandleSubmitSuccess, which shows text, prints, vibrates, plays a sound and
 * may open a server-defined popup whose follow-up request runs on a background thread. A refresh
 * thread and a quit thread run beside the UI, and a Win32Api counter under the key P3B tracks
 * successful submits until the finish button resets it.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using Urovo;
using Microsoft.Win32;
using SEUIC.D300CS;

namespace CALMEVIA
{
    public partial class WarehouseExportBaleForm : Form
    {
        /// <summary>
        /// strParam is shared by submits and list fetches. Each one sets
        /// it just before sending.
        /// </summary>
        String strParam;
        /// <summary>
        /// Login details given to the constructor; the token goes with every request, and all four
        /// are handed on to the offline-data dialog.
        /// </summary>
        String strUserName;
        String strAuthToken;
        String strRealName;
        String strBranchName;

        /// <summary>
        /// strStatusCode is a field, so a reply to the Enter handler that has no statuscode element
        /// leaves the value from the previous reply in place.
        /// </summary>
        String strStatusCode;
        String strErrorInfo;

        /// <summary>
        /// Query fragments: every request string starts with strR plus an operation name, and strN
        /// introduces the waybill number.
        /// </summary>
        String strR = "&requestparam=";
        String strN = "&cwb=";

        /// <summary>
        /// Waybill number of the scan being submitted, copied from tBSerialNumber on the second
        /// Enter press.
        /// </summary>
        String strcwbsumbit = "";

        /// <summary>
        /// Set by GetDestStationList to the number of branch elements minus those that have no
        /// branchid.
        /// </summary>
        int iDestStationNum;
        /// <summary>
        /// Each ID array runs parallel to its combo box shifted by one: item 0 of every combo is
        /// the placeholder added in the designer, so combo index n maps to array index n - 1.
        /// </summary>
        String[] pstrDestStationID;
        String[] pstrDriverID;
        String[] pstrTruckID;

        /// <summary>
        /// Per-destination counters, sized and zeroed whenever the destination list is loaded.
        /// </summary>
        int[] piDestStationScanSuccessCount;
        int[] piDestStationScanFailedCount;

        /// <summary>
        /// IDs chosen for the current submit; "-1" for destination or driver and "" for truck mean
        /// the placeholder is still selected.
        /// </summary>
        String strDestStationIDsubmit;
        String strTruckIDsubmit;
        String strDriverIDsubmit;

        String strBaleNosubmit;

        String strBatchNoKey;

        /// <summary>
        /// Each flag is set once its list has loaded, so a list is fetched at most once per form; a
        /// failed fetch leaves the flag false and the next focus, click or submit tries again.
        /// </summary>
        Boolean bDestStationListReady;
        Boolean bDriverListReady;
        Boolean bTruckListReady;

        /// <summary>
        /// Read from the registry in Load; only a stored value of 1 turns each one on.
        /// </summary>
        Boolean bPlaySound;
        Boolean bPrint;

        /// <summary>
        /// Shared by the sync submit and the three list fetches, all of which run on the UI thread.
        /// </summary>
        String strHttpResponse = "";
        System.Text.StringBuilder sbSubmitOrder;
        System.Text.StringBuilder sbCancelOrder;
        /// <summary>
        /// Background threads started in Load; thTRDWifi is not created when
        /// Win32Api.bVirtualMachineDebug is set.
        /// </summary>
        Thread thTRDWifi;
        Thread thTRDQuit;

        /// <summary>
        /// Zero-based index into pstrDestStationID of the destination last used, or -1 for none;
        /// cbDestStation_SelectedIndexChanged compares against it so the message label is cleared
        /// only when the destination really changes.
        /// </summary>
        int iDestStationSelectedIndex = -1;

        /// <summary>
        /// True means sync mode, where Enter posts the scan at once; false means async mode, where
        /// scans are saved through Win32Api for a later upload.
        /// </summary>
        Boolean bSync = true;

        /// <summary>
        /// bIM records which SEUIC input method pBInputMode_Click set last; bCP mirrors
        /// Win32Api.CapsLock and selects the upper-case icon when the SEUIC keyboard reports mode
        /// 3.
        /// </summary>
        Boolean bScanOrder;
        Boolean bIM;
        Boolean bCP;

        /// <summary>
        /// Delegate types for the safe* helpers, which move control updates from background threads
        /// onto the UI thread through Invoke.
        /// </summary>
        private delegate void _SafeClickAsyncButtonCall();
        private delegate void _SafeClickButtonCall();
        private delegate void _SafeQuitCall();
        private delegate void _SafeSetDestStationSelectedCall(int iIndex);
        private delegate void _SafeSetFinishSubmitInfoTextCall(string strText);
        private delegate void _SafeSetInputModePictureCall(Bitmap bmpFile);
        private delegate void _SafeSetOrderNumberColorCall(Color CLR);
        private delegate void _SafeSetOrderNumberTextCall(string strText);
        private delegate void _SafeSetSuccessCwbNumVisibleCall(bool Visible);
        private delegate void _SafeSetTimeTextCall(string strText);
        private delegate void _SafeSetWareHouseFinishExportSubmitVisibleCall(bool Visible);
        private delegate void _SafeSetWarehouseExportDetailVisibleCall(bool Visible);
        private delegate void _SafeSetWifiPictureCall(Bitmap bmpFile);

        //主线程，界面，构造函数
        public WarehouseExportBaleForm(String strUName, String strAToken, String strRName, String strBName)
        {
            // The controls must exist before the footer label is filled in below.
            InitializeComponent();

            sbSubmitOrder = new StringBuilder();
            sbCancelOrder = new StringBuilder();

            strUserName = strUName;
            strAuthToken = strAToken;
            strRealName = strRName;
            strBranchName = strBName;
            // The footer shows Win32Api.strCompanyInfo, the branch name and the real name,
            // separated by single spaces.
            lbNameAndBranch.Text = Win32Api.strCompanyInfo+" " + strBName + " " + strRName;
        }

        //界面载入事件
        private void WarehouseExportBaleForm_Load(object sender, EventArgs e)
        {
            //背景图片
            pbWarehouseBaleExport.Image = CALMEVIA.Properties.Resources.calmevia_bg_warehouse_export_bale;
            pbWarehouseBaleEnterSerial.Image = CALMEVIA.Properties.Resources.calmevia_bg_warehouse_export_bale_enter_serial_number;
            pbWarehouseExportDetail.Image = CALMEVIA.Properties.Resources.calmevia_bg_warehouse_export_detail;
            pbDriverDown.Image = CALMEVIA.Properties.Resources.calmevia_import_down;
            pbTruckDown.Image = CALMEVIA.Properties.Resources.calmevia_import_down;
            pbDestStationDown.Image = CALMEVIA.Properties.Resources.calmevia_import_down;
            pBWareHouseFinishExportSubmit.Image = CALMEVIA.Properties.Resources.calmevia_branch_finishimport_submit;

            // The form opens in sync mode, so the sync button is drawn enabled and the async one
            // disabled, matching the initial bSync value of true.
            pBAsync.Image = CALMEVIA.Properties.Resources.calmevia_button_async_disable;
            pBSync.Image = CALMEVIA.Properties.Resources.calmevia_button_sync_enable;
            pBCheckAsyncUD.Image = CALMEVIA.Properties.Resources.calmevia_check_async_upload_data;
            pBLoadOfflineData.Image = CALMEVIA.Properties.Resources.calmevia_load_offline_data;

            //无按钮状态
            switch (Win32Api.strDeviceType)
            {
                // On this device type the Wi-Fi icon reflects radio power. With Bluetooth on, the
                // printer is opened and the icon shows whether that worked; with Bluetooth off the
                // module is switched on, but the icon still shows closed because no printer has
                // been opened yet, and only a failed switch-on raises the "failed to open
                // Bluetooth module" box.
                case "UROVO":
                    {
                        try
                        {
                            if (Urovo.Device.GetWlanPowerStatus() == 1)
                            {
                                pBWiFi.Image = CALMEVIA.Properties.Resources.calmevia_button_wireless;
                            }
                            else
                            {
                                pBWiFi.Image = CALMEVIA.Properties.Resources.calmevia_button_wireless_closed;
                            }
                            if (Urovo.Device.GetBthPowerStatus() == 1)
                            {
                                if (!JQSDK_ZH.JQSDK_JPL.jq_printer_open(8, 115200))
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
                                if (!Urovo.Device.EnableBthModule())
                                {
                                    pBBT.Image = CALMEVIA.Properties.Resources.calmevia_button_bt_closed;
                                    MessageErrorInfoForm theMsgError = new MessageErrorInfoForm("打开蓝牙模块失败", "", "确定", "");
                                    theMsgError.Location = new Point(20, 89);
                                    theMsgError.ShowDialog();
                                }
                                else
                                {
                                    pBBT.Image = CALMEVIA.Properties.Resources.calmevia_button_bt_closed;
                                }
                            }
                        }
                        catch (Exception)
                        {
                            // Any exception from the device calls leaves both icons in their
                            // closed state.
                            pBWiFi.Image = CALMEVIA.Properties.Resources.calmevia_button_wireless_closed;
                            pBBT.Image = CALMEVIA.Properties.Resources.calmevia_button_bt_closed;
                        }
                        try
                        {
                            // Keyboard modes 0, 1 and 2 map to the number, lower-case and
                            // upper-case icons; any other value, and any exception, fall back to
                            // the number icon.
                            switch (Urovo.Device.GetKeyboardMode())
                            {
                                case 0:			//数字键盘
                                    {
                                        pBInputMode.Image = CALMEVIA.Properties.Resources.calmevia_button_input_123;
                                        break;
                                    }
                                case 1:			//小写字符键盘　
                                    {
                                        pBInputMode.Image = CALMEVIA.Properties.Resources.calmevia_button_input_abc;
                                        break;
                                    }
                                case 2:			//大写字符键盘　
                                    {
                                        pBInputMode.Image = CALMEVIA.Properties.Resources.calmevia_button_input_A;
                                        break;
                                    }
                                default:		//第三方键盘
                                    {
                                        pBInputMode.Image = CALMEVIA.Properties.Resources.calmevia_button_input_123;
                                        break;
                                    }
                            }

                        }
                        catch (Exception)
                        {
                            pBInputMode.Image = CALMEVIA.Properties.Resources.calmevia_button_input_123;
                        }
                    } break;
                // Same Wi-Fi and printer logic through the D300SysUI calls; for this device the
                // keyboard icon is left to the refresh thread.
                case "SEUIC":
                    {
                        try
                        {
                            if (D300SysUI.GetWifiStatus())
                            {
                                pBWiFi.Image = CALMEVIA.Properties.Resources.calmevia_button_wireless;
                            }
                            else
                            {
                                pBWiFi.Image = CALMEVIA.Properties.Resources.calmevia_button_wireless_closed;
                            }
                            if (D300SysUI.BTGetStatus() == 1)
                            {
                                if (!JQSDK_ZH.JQSDK_JPL.jq_printer_open(8, 115200))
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
                                if (!D300SysUI.BTEnable())
                                {
                                    pBBT.Image = CALMEVIA.Properties.Resources.calmevia_button_bt_closed;
                                    MessageErrorInfoForm theMsgError = new MessageErrorInfoForm("打开蓝牙模块失败", "", "确定", "");
                                    theMsgError.Location = new Point(20, 89);
                                    theMsgError.ShowDialog();
                                }
                                else
                                {
                                    pBBT.Image = CALMEVIA.Properties.Resources.calmevia_button_bt_closed;
                                }
                            }
                        }
                        catch (Exception)
                        {
                            pBWiFi.Image = CALMEVIA.Properties.Resources.calmevia_button_wireless_closed;
                            pBBT.Image = CALMEVIA.Properties.Resources.calmevia_button_bt_closed;
                        }
                    } break;
            }
            // Select the placeholder entry in each combo; the Enter handler and the offline-data
            // button treat index 0 as no selection.
            cbDestStation.SelectedIndex = 0;
            cbDriver.SelectedIndex = 0;
            cbTruck.SelectedIndex = 0;

            //读取声音和打印设置
            RegistryKey calmeVia30Regkey = Registry.LocalMachine.OpenSubKey("Software\\CALMEVIA30", true);
            Object theValue = calmeVia30Regkey.GetValue("SelectPlaySound");
            int iValue = (int)theValue;
            if (iValue == 1)
            {
                bPlaySound = true;
            }
            theValue = calmeVia30Regkey.GetValue("SelectPrint");
            iValue = (int)theValue;
            if (iValue == 1)
            {
                bPrint = true;
            }

            // The refresh thread is skipped in virtual-machine debug mode; safeQuit and the Escape
            // key check the same flag before aborting it.
            if(!Win32Api.bVirtualMachineDebug)
            {
                thTRDWifi = new Thread(WifiRSSIThread);
                thTRDWifi.IsBackground = true;
                thTRDWifi.Start();
            }

            // The quit thread is started unconditionally and blocks until Win32Api.mQuitEvent is
            // signalled.
            thTRDQuit = new Thread(QuitThread);
            thTRDQuit.IsBackground = true;
            thTRDQuit.Start();

            tbBaleNo.Focus();
            //检查是否有未完成的提交，询问继续
            int iCount = 0;
            // A nonzero P3B counter means earlier submits were never closed with the finish
            // button; the dialog asks whether to continue, and answering yes keeps the count, for
            // example 3 stays 3, while no resets it to 0.
            iCount = Win32Api.GetHandledSerialNum("P3B");
            if (iCount > 0)
            {
                MessageErrorInfoForm theMESGERR = new MessageErrorInfoForm("上次操作未完成，是否继续？", "", "是", "否");
                theMESGERR.Location = new Point(20, 89);
                theMESGERR.ShowDialog();
                if (theMESGERR.bOK)
                {
                    lbSuccessCwbNum.Text = iCount.ToString();
                }
                else
                {
                    Win32Api.SetHandledSerialNum("P3B", 0);
                    lbSuccessCwbNum.Text = "0";
                }
            }
            else
            {
                lbSuccessCwbNum.Text = iCount.ToString();
            }
        }
        /// <summary>
        /// Runs on thTRDQuit: waits on the shared quit event, then closes this form through
        /// safeQuit.
        /// </summary>
        void QuitThread()
        {
            Win32Api.mQuitEvent.WaitOne();
            safeQuit();
        }

        //安全退出
        private void safeQuit()
        {
            // The refresh thread is stopped before closing; when this runs on the quit thread,
            // InvokeRequired is true and Close is carried out on the UI thread.
            if (!Win32Api.bVirtualMachineDebug)
            {
                thTRDWifi.Abort();
            }
            if (this.InvokeRequired)
            {
                _SafeQuitCall d = new _SafeQuitCall(
                delegate
                {
                    this.Close();
                });
                this.Invoke(d);
            }
            else
            {
                this.Close();
            }
        }

        //刷新WIFI强度线程
        void WifiRSSIThread()
        {
            // Loops until aborted, once a second: updates the clock label, then the Wi-Fi and
            // keyboard icons for the current device type. Every control change goes through a
            // safe* helper because this loop runs off the UI thread.
            while (true)
            {
                Thread.Sleep(1000);
                int iResult;

                //段显示时间
                DateTime dt = new DateTime();
                dt = DateTime.Now;

                // The "t" format gives the short time pattern of the current culture, for example
                // 14:05.
                string str = dt.ToString("t");
                safeSetTimeText(str);

                switch (Win32Api.strDeviceType)
                {
                    case "SEUIC":
                        {

                            try
                            {
                                // SEUIC strength levels 1 and 2 show the bad icon, 3 the middle
                                // one, 4 and any other value the good one; a radio that is on but
                                // has no network shows disconnected, and with Wi-Fi off the icon
                                // is left unchanged.
                                if (D300SysUI.GetWifiStatus())
                                {
                                    if (D300SysUI.CheckNetworkStatus())
                                    {
                                        iResult = D300SysUI.GetWifiStrength();
                                        if (iResult == 1)
                                        {
                                            safeSetWifiPicture(CALMEVIA.Properties.Resources.calmevia_button_wireless_rssi_bad);
                                        }
                                        else if (iResult == 2)
                                        {
                                            safeSetWifiPicture(CALMEVIA.Properties.Resources.calmevia_button_wireless_rssi_bad);
                                        }
                                        else if (iResult == 3)
                                        {
                                            safeSetWifiPicture(CALMEVIA.Properties.Resources.calmevia_button_wireless_rssi_middle);
                                        }
                                        else if (iResult == 4)
                                        {
                                            safeSetWifiPicture(CALMEVIA.Properties.Resources.calmevia_button_wireless_rssi_good);
                                        }
                                        else
                                        {
                                            safeSetWifiPicture(CALMEVIA.Properties.Resources.calmevia_button_wireless_rssi_good);
                                        }
                                    }
                                    else
                                    {
                                        safeSetWifiPicture(CALMEVIA.Properties.Resources.calmevia_button_wireless_disconnected);
                                    }
                                }
                            }
                            catch (Exception)
                            {
                            }
                            // Refreshes bCP from the caps-lock state before the keyboard icon is
                            // chosen, so mode 3 can show upper case while caps lock is on.
                            safeClickButton();
                            try
                            {
                                // SEUIC numbering differs from the UROVO one: 1 is numbers, 2
                                // upper case, 3 lower case or upper case when bCP is set, 4
                                // handwriting, and anything else numbers.
                                int imCurrentIM = D300SysUI.GetCurrentIM();
                                switch (imCurrentIM)
                                {
                                    case 1:			//数字键盘
                                        {
                                            safeSetInputModePicture(CALMEVIA.Properties.Resources.calmevia_button_input_123);
                                            break;
                                        }
                                    case 2:			//大写字符键盘　
                                        {
                                            safeSetInputModePicture(CALMEVIA.Properties.Resources.calmevia_button_input_A);
                                            break;
                                        }
                                    case 3:			//小写字符键盘　
                                        {
                                            if (bCP)
                                                safeSetInputModePicture(CALMEVIA.Properties.Resources.calmevia_button_input_A);
                                            else
                                                safeSetInputModePicture(CALMEVIA.Properties.Resources.calmevia_button_input_abc);
                                            break;
                                        }
                                    case 4:			//手写　
                                        {
                                            safeSetInputModePicture(CALMEVIA.Properties.Resources.calmevia_button_input_handwrite);
                                            break;
                                        }
                                    default:		//第三方键盘
                                        {
                                            safeSetInputModePicture(CALMEVIA.Properties.Resources.calmevia_button_input_123);
                                            break;
                                        }
                                }
                            }
                            catch (Exception)
                            {
                                safeSetInputModePicture(CALMEVIA.Properties.Resources.calmevia_button_input_123);
                            }
                            break;
                        }
                    case "UROVO":
                        {
                            try
                            {
                                if (Urovo.Device.GetWlanPowerStatus() == 1)
                                {
                                    // UROVO reports a signal value where 0 means no link; above
                                    // -55 is good, -55 to -75 inclusive is middle and below -75 is
                                    // bad. For example -50 gives good, -60 middle and -80 bad.
                                    iResult = Urovo.Device.GetWlanSignalStrength();
                                    if (iResult == 0)
                                    {
                                        safeSetWifiPicture(CALMEVIA.Properties.Resources.calmevia_button_wireless_disconnected);
                                    }
                                    else if (iResult > -55)
                                    {
                                        safeSetWifiPicture(CALMEVIA.Properties.Resources.calmevia_button_wireless_rssi_good);
                                    }
                                    else if ((iResult <= -55) && (iResult >= -75))
                                    {
                                        safeSetWifiPicture(CALMEVIA.Properties.Resources.calmevia_button_wireless_rssi_middle);
                                    }
                                    else
                                    {
                                        safeSetWifiPicture(CALMEVIA.Properties.Resources.calmevia_button_wireless_rssi_bad);
                                    }
                                }
                            }
                            catch (Exception)
                            {
                            }
                            try
                            {
                                switch (Urovo.Device.GetKeyboardMode())
                                {
                                    case 0:			//数字键盘
                                        {
                                            safeSetInputModePicture(CALMEVIA.Properties.Resources.calmevia_button_input_123);
                                            break;
                                        }
                                    case 1:			//小写字符键盘　
                                        {
                                            safeSetInputModePicture(CALMEVIA.Properties.Resources.calmevia_button_input_abc);
                                            break;
                                        }
                                    case 2:			//大写字符键盘　
                                        {
                                            safeSetInputModePicture(CALMEVIA.Properties.Resources.calmevia_button_input_A);
                                            break;
                                        }
                                    default:		//第三方键盘
                                        {
                                            safeSetInputModePicture(CALMEVIA.Properties.Resources.calmevia_button_input_123);
                                            break;
                                        }
                                }

                            }
                            catch (Exception)
                            {
                                safeSetInputModePicture(CALMEVIA.Properties.Resources.calmevia_button_input_123);
                            }
                            break;
                        }
                }
            }
        }

        //安全设置输入方式按钮图标
        private void safeSetInputModePicture(Bitmap bmpFile)
        {
            // Pattern shared by all safe* helpers: on a background thread the assignment is
            // wrapped in a delegate and run synchronously on the control's thread through Invoke;
            // on the UI thread it is done directly.
            if (this.pBInputMode.InvokeRequired)
            {
                _SafeSetInputModePictureCall d = new _SafeSetInputModePictureCall(
                delegate(Bitmap bmpfile)
                {
                    pBInputMode.Image = bmpfile;
                });
                this.pBInputMode.Invoke(d, new object[] { bmpFile });
            }
            else
            {
                pBInputMode.Image = bmpFile;
            }
        }

        //安全设置wifi按钮图标
        private void safeSetWifiPicture(Bitmap bmpFile)
        {
            if (this.pBWiFi.InvokeRequired)
            {
                _SafeSetWifiPictureCall d = new _SafeSetWifiPictureCall(
                delegate(Bitmap bmpfile)
                {
                    pBWiFi.Image = bmpfile;
                });
                this.pBWiFi.Invoke(d, new object[] { bmpFile });
            }
            else
            {
                pBWiFi.Image = bmpFile;
            }
        }      

        //安全设置时间文本
        private void safeSetTimeText(string strText)
        {
            if (this.lbTime.InvokeRequired)
            {
                _SafeSetTimeTextCall d = new _SafeSetTimeTextCall(
                delegate(string strtext)
                {
                    lbTime.Text = strtext;
                });
                this.lbTime.Invoke(d, new object[] { strText });
            }
            else
            {
                this.lbTime.Text = strText;
            }
        }

        //回车事件
        private void WarehouseExportBaleForm_KeyDown(object sender, KeyEventArgs e)
        {
            // Locals that receive HandleSubmitSuccess results and build the submit query; this
            // strErrorInfo hides the field of the same name.
            XmlDocument theXmlDoc = null;
            XmlNodeList theXmlNodeList = null;
            String strErrorInfo = "";
            String strPrintInfo = "";
            String strShouldShock = "";
            String strWavPath = "";

            // Parameter keys appended after the operation name; strC is sent with no value and is
            // directly followed by strBN.
            String strB = "&branchid=";
            String strD = "&driverid=";
            String strT = "&truckid=";
            String strC = "&confirmflag=";
            String strBN = "&baleno=";

            String strScanerIDsubmit = "";
            String strScanerTypesubmit = "";
            switch (e.KeyCode)
            {
                case Keys.Enter:
                    {
                        // Enter with no bale number clears any waybill text and returns focus to
                        // the bale box.
                        if (tbBaleNo.Text == "")   //如果未打包号
                        {
                            tBSerialNumber.Text = "";
                            tbBaleNo.Focus();
                            return;
                        }  

                        // A parse failure keeps -1, so only text that parses to zero, such as "0"
                        // or "00", is rejected here, while text such as "A1" goes on.
                        int iBaleNo = -1;
                        try
                        {
                            iBaleNo = int.Parse(tbBaleNo.Text);
                        }
                        catch (Exception)
                        {
                        }
                        if (iBaleNo == 0)
                        {
                            MessageErrorInfoForm theMESGERR = new MessageErrorInfoForm("包号不能为0", "", "确定", "");
                            theMESGERR.Location = new Point(20, 89);
                            theMESGERR.ShowDialog();
                            return;
                        }
                        if (tBSerialNumber.Text != "")		//如果输入包号,并且也输入了运单号
                        {
                            strcwbsumbit = tBSerialNumber.Text;
                            // The destination list is needed to turn the combo selection into an
                            // ID, so it is loaded here if the user never opened the combo; a
                            // failed load shows "failed to get stations" and stops the submit.
                            if (!bDestStationListReady)
                            {
                                if (GetDestStationList())
                                {
                                    bDestStationListReady = true;
                                }
                                else
                                {
                                    MessageErrorInfoForm theMESGERR = new MessageErrorInfoForm("获取站点失败！", "", "确定", "");
                                    theMESGERR.Location = new Point(20, 89);
                                    theMESGERR.ShowDialog();
                                    return;
                                }
                            }

                            //退出同步检查
                            if (strcwbsumbit == "")
                            {
                                return;
                            }

                            // Index 0 is the placeholder. With a destination whose ID is 12 at
                            // combo index 3, the submit uses pstrDestStationID[2], so branchid 12
                            // and header part 12; with nothing selected it uses -1 and 0.
                            if (cbDestStation.SelectedIndex == 0)
                            {
                                strDestStationIDsubmit = "-1";
                                iDestStationSelectedIndex = -1;
                                strScanerIDsubmit = "0";
                            }
                            else
                            {
                                strDestStationIDsubmit = pstrDestStationID[cbDestStation.SelectedIndex - 1];
                                iDestStationSelectedIndex = cbDestStation.SelectedIndex - 1;
                                strScanerIDsubmit = strDestStationIDsubmit;
                            }
                            if (cbTruck.SelectedIndex == 0)
                            {
                                strTruckIDsubmit = "";
                            }
                            else
                            {
                                strTruckIDsubmit = pstrTruckID[cbTruck.SelectedIndex - 1];
                            }
                            // Without a driver the driverid is -1 and the header's third part is
                            // 0; otherwise both carry the driver's ID.
                            if (cbDriver.SelectedIndex == 0)
                            {
                                strDriverIDsubmit = "-1";
                                strScanerTypesubmit = "0";

                            }
                            else
                            {
                                strDriverIDsubmit = pstrDriverID[cbDriver.SelectedIndex - 1];
                                strScanerTypesubmit = strDriverIDsubmit;
                            }
                            strBaleNosubmit = tbBaleNo.Text;

                            // Header layout 0_destination_driver_P3B: no selections give
                            // 0_0_0_P3B, while destination 12 and driver 7 give 0_12_7_P3B.
                            String requestHeader = "0_" + strScanerIDsubmit + "_" + strScanerTypesubmit + "_P3B";

                            // Example with bale 5, waybill A100 and nothing selected:
                            // &requestparam=warehouseexport_submit&cwb=A100&branchid=-1&driverid=-1&truckid=&confirmflag=&baleno=5.
                            strParam = strR + "warehouseexport_submit"
                                    + strN + strcwbsumbit
                                    + strB + strDestStationIDsubmit
                                    + strD + strDriverIDsubmit
                                    + strT + strTruckIDsubmit
                                    + strC + strBN + strBaleNosubmit;

                            if (bSync)
                            {
                                // Blocking submit on the UI thread with a 10-second timeout; an
                                // empty string is treated as no reply.
                                strHttpResponse = Win32Api.HttpSubmitRequest(requestHeader, strAuthToken, strParam, 10000, true, true);
                                if (strHttpResponse.Length != 0)
                                {
                                    try
                                    {
                                        theXmlDoc = new XmlDocument();
                                        theXmlDoc.LoadXml(strHttpResponse);
                                        theXmlNodeList = theXmlDoc.GetElementsByTagName("statuscode");

                                        // When several statuscode elements exist, the last one is
                                        // kept.
                                        foreach (XmlNode theElement in theXmlNodeList)
                                        {
                                            strStatusCode = theElement.InnerText;
                                        }

                                        // The label is cleared first so that errorinfo text from
                                        // HandleSubmitSuccess, if present, is the only text shown.
                                        lbOrderNumber.Text = "";
                                        // Only status 000000 counts as success and raises the P3B
                                        // counter, for example from 4 to 5 in lbSuccessCwbNum;
                                        // other statuses still go to HandleSubmitSuccess so their
                                        // messages, prints and popups are handled.
                                        if (strStatusCode == "000000")
                                        {
                                            Win32Api.SetHandledSerialNum("P3B", Win32Api.GetHandledSerialNum("P3B") + 1);
                                            lbSuccessCwbNum.Text = Win32Api.GetHandledSerialNum("P3B").ToString();
                                        }
                                        HandleSubmitSuccess(ref strErrorInfo,
                                                            ref strPrintInfo,
                                                            ref strShouldShock,
                                                            ref strWavPath,
                                                            theXmlDoc,
                                                            ref theXmlNodeList);
                                    }
                                    catch(Exception ex)
                                    {
                                        // Parse and handling errors are shown with the exception
                                        // message as the title text and the stack trace in the
                                        // details.
                                        if (ex.Message != "ThreadAbortException")
                                        {
                                            MessageErrorInfoForm theMESGERR = new MessageErrorInfoForm(ex.Message.ToString(), ex.Message + "\r\n" + ex.StackTrace + "\r\n", "确定", "");
                                            theMESGERR.Location = new Point(20, 89);
                                            theMESGERR.ShowDialog();
                                        }
                                    }
                                }
                                else
                                {
                                    // An empty reply triggers a second probe with a shorter 5 s
                                    // timeout. Only when that is also empty does the form switch
                                    // to async mode and queue this scan. If the probe answers, the
                                    // scan is neither counted nor queued; it is reported and left in
                                    // the box so it can be submitted again.
                                    if (Win32Api.HttpSubmitRequestTime(5000, true).Length == 0)
                                    {
                                        // The box says the network is down and async mode is
                                        // starting; safeClickAsyncButton then leaves bSync false,
                                        // so later scans go straight to the queue branch below
                                        // until the sync button is pressed.
                                        MessageErrorInfoForm theMESGERR = new MessageErrorInfoForm("网络断开,进入异步模式!", "", "确定", "");
                                        theMESGERR.Location = new Point(20, 89);
                                        theMESGERR.ShowDialog();
                                        safeClickAsyncButton();
                                        // An empty return means the scan was queued and the label
                                        // says so; any other text is shown as the error.
                                        String theMessage = Win32Api.SaveAsyncOperateTypeAndSerialNumber("P3B", strcwbsumbit, requestHeader, strAuthToken, strParam);
                                        if (theMessage != "")
                                        {
                                            MessageErrorInfoForm theMESGERR1 = new MessageErrorInfoForm(theMessage, "", "确定", "");
                                            theMESGERR1.Location = new Point(20, 89);
                                            theMESGERR1.ShowDialog();
                                        }
                                        else
                                        {
                                            safeSetOrderNumberText("单号：" + strcwbsumbit + "已提交后台异步提交");
                                        }
                                    }
                                    else
                                    {
                                        // The probe answered, so the mode stays sync and the
                                        // counter is unchanged; the box names the waybill and asks
                                        // for a retry.
                                        MessageErrorInfoForm theMESGERR2 = new MessageErrorInfoForm("单号：" + strcwbsumbit + "提交失败,请重试!", "", "确定", "");
                                        theMESGERR2.Location = new Point(20, 89);
                                        theMESGERR2.ShowDialog();
                                        return;
                                    }
                                }
                            }
                            else
                            {
                                // Async mode: nothing is sent now and the P3B counter is not
                                // changed; the same header and query are saved for a later upload.
                                String theMessage = Win32Api.SaveAsyncOperateTypeAndSerialNumber("P3B", strcwbsumbit, requestHeader, strAuthToken, strParam);
                                if (theMessage != "")
                                {
                                    MessageErrorInfoForm theMESGERR1 = new MessageErrorInfoForm(theMessage, "", "确定", "");
                                    theMESGERR1.Location = new Point(20, 89);
                                    theMESGERR1.ShowDialog();
                                }
                                else
                                {
                                    safeSetOrderNumberText("单号：" + strcwbsumbit + "已提交后台异步提交");
                                }
                            }
                            // Only the waybill box is cleared; the bale number stays locked so the
                            // next waybill is assigned to the same bale.
                            tBSerialNumber.Text = "";
                            return;
                        }//end if (tBSerialNumber.Text != "")		//如果输入包号,并且也输入了运单号
                        else
                        {
                            // First Enter: the bale number is locked and the waybill row is shown,
                            // together with the offline-data button in sync mode or the
                            // async-check button in async mode.
                            tBSerialNumber.Focus();

                            tbBaleNo.Enabled = false;
                            pbWarehouseBaleEnterSerial.Visible = true;
                            tBSerialNumber.Visible = true;
                            if (bSync)
                            {
                                pBLoadOfflineData.Visible = true;
                            }
                            else
                            {
                                pBCheckAsyncUD.Visible = true;
                            }
                        }
                        break;
                    }//end case Keys.Enter:
                // Both background threads are aborted before closing, so the quit thread does not
                // later try to close the form again.
                case Keys.Escape:			//退出
                    {
                        if(!Win32Api.bVirtualMachineDebug)
                        {
                            thTRDWifi.Abort();
                        }
                        thTRDQuit.Abort();
                        this.Close();
                        break;
                    }
                case Keys.F11:
                case Keys.F12:
                    {
                        // F11 and F12 both toggle the soft input panel, with Win32Api.bSIP
                        // tracking whether it is shown.
                        if(!Win32Api.bSIP)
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
                    }//end case Keys.F12:

            }
        }

        //提交http线程
        void HttpSubmitRequestThread(String strUrl)
        {
            // Runs on a background thread for a popup's ok or cancel URL: posts the URL with the
            // auth token and, on a reply, applies the same status counting and HandleSubmitSuccess
            // handling as the sync submit. An empty reply is dropped without any message.
            XmlDocument theXmlDoc = null;
            XmlNodeList theXmlNodeList = null;
            String strErrorInfo = "";
            String strPrintInfo = "";
            String strShouldShock = "";
            String strWavPath = "";
            // A local status, so this thread neither reads nor overwrites the field used by the
            // Enter handler; it starts empty, so a reply without statuscode is not counted.
            String strStatusCode = "";

            String strHttpResponse = Win32Api.HttpSubmitRequestURL(strUrl, strAuthToken, 10000);
            if (strHttpResponse.Length == 0)
            {
                return;
            }
            try
            {
                theXmlDoc = new XmlDocument();
                theXmlDoc.LoadXml(strHttpResponse);
                theXmlNodeList = theXmlDoc.GetElementsByTagName("statuscode");

                foreach (XmlNode theElement in theXmlNodeList)
                {
                    strStatusCode = theElement.InnerText;
                }

                // Label updates here go through the safe setters because this method runs off the
                // UI thread.
                safeSetOrderNumberText("");
                if (strStatusCode == "000000")
                {
                    // Counts status 000000 the same way as the sync submit, for example 5 becomes
                    // 6.
                    Win32Api.SetHandledSerialNum("P3B", Win32Api.GetHandledSerialNum("P3B") + 1);
                    safeSetFinishSubmitInfoText(Win32Api.GetHandledSerialNum("P3B").ToString());
                }

                HandleSubmitSuccess(ref strErrorInfo,
                                    ref strPrintInfo,
                                    ref strShouldShock,
                                    ref strWavPath,
                                    theXmlDoc,
                                    ref theXmlNodeList);
            }
            catch(Exception ex)
            {
                if (ex.Message != "ThreadAbortException")
                {
                    MessageErrorInfoForm theMESGERR = new MessageErrorInfoForm(ex.Message.ToString(), ex.Message + "\r\n" + ex.StackTrace + "\r\n", "确定", "");
                    theMESGERR.Location = new Point(20, 89);
                    theMESGERR.ShowDialog();
                }
            }
        }

        //处理成功返回
        private void HandleSubmitSuccess(ref String strErrorInfo, 
                                                      ref String strPrintInfo,
                                                      ref String strShouldShock,
                                                      ref String strWavPath,
                                                      XmlDocument xmldoc,
                                                      ref XmlNodeList xnList)
        {
            // Applies the optional parts of a reply in a fixed order: errorinfo, printinfo,
            // shouldShock, wavPath, then popupConfig. Each part loops over every matching element,
            // so later elements overwrite earlier ones in the label and in the ref outputs, while
            // prints, vibrations and sounds happen once per element. xnList is reused for each
            // lookup and ends holding the last list searched.
            bScanOrder = true;
            xnList = xmldoc.GetElementsByTagName("errorinfo");
            String cancelText = "";
            String cancelUrl = "";
            String okText = "";
            String okUrl = "";
            String popupConfigText = "";
            foreach (XmlNode theElement in xnList)
            {
                // Each errorinfo element is written in black, replacing the previous one, so only
                // the last stays visible.
                strErrorInfo = theElement.InnerText;
                safeSetOrderNumberColor(Color.Black);
                safeSetOrderNumberText(strErrorInfo);
            }

            xnList = xmldoc.GetElementsByTagName("printinfo");
            foreach (XmlNode theElement in xnList)
            {
                strPrintInfo = theElement.InnerText;
                // Printing needs both non-empty text and the print setting read from the registry.
                if ((strPrintInfo != "") && bPrint)
                {
                    Win32Api.PrintInfomation(strPrintInfo, "");
                }
            }

            xnList = xmldoc.GetElementsByTagName("shouldShock");
            foreach (XmlNode theElement in xnList)
            {
                strShouldShock = theElement.InnerText;
                if (strShouldShock == "true")
                {
                    // Vibration runs on its own background thread so this handler does not wait
                    // for it.
                    Thread thVibrate = new Thread(new ThreadStart(Win32Api.VibrateDevice));
                    thVibrate.IsBackground = true;
                    thVibrate.Start();
                }
            }

            xnList = xmldoc.GetElementsByTagName("wavPath");
            foreach (XmlNode theElement in xnList)
            {
                strWavPath = theElement.InnerText;
                if (bPlaySound)
                {
                    String strFileName = "";
                    // The sound file is downloaded into \ResidentFlash\CALMEVIA30\ before playing.
                    // Download or playback failures are silently skipped and do not affect the
                    // scan.
                    if (Win32Api.DownloadWavFile(strWavPath, "\\ResidentFlash\\CALMEVIA30\\", strAuthToken, ref strFileName, false))
                    {
                        try
                        {
                            System.Media.SoundPlayer sndMusic = new System.Media.SoundPlayer("\\ResidentFlash\\CALMEVIA30\\" + strFileName);
                            sndMusic.Play();
                        }
                        catch(Exception)
                        {
                        }
                    }
                }
            }

            // popupConfig only acts as a switch; the button texts, URLs and message are taken from
            // matching elements anywhere in the reply, the last one winning, and stay empty when
            // absent.
            xnList = xmldoc.GetElementsByTagName("popupConfig");
            if (xnList.Count != 0)
            {
                xnList = xmldoc.GetElementsByTagName("cancelText");
                foreach (XmlNode theElement in xnList)
                {
                    cancelText = theElement.InnerText;

                }
                xnList = xmldoc.GetElementsByTagName("cancelUrl");
                foreach (XmlNode theElement in xnList)
                {
                    cancelUrl = theElement.InnerText;
                }
                xnList = xmldoc.GetElementsByTagName("okText");
                foreach (XmlNode theElement in xnList)
                {
                    okText = theElement.InnerText;
                }
                xnList = xmldoc.GetElementsByTagName("okUrl");
                foreach (XmlNode theElement in xnList)
                {
                    okUrl = theElement.InnerText;
                }

                xnList = xmldoc.GetElementsByTagName("text");
                foreach (XmlNode theElement in xnList)
                {
                    popupConfigText = theElement.InnerText;
                }
                // The dialog blocks until answered, and bOK picks which URL, if any, is requested.
                // The request runs through HttpSubmitRequestThread, whose reply comes back into
                // this method and can raise another popup.
                MessageErrorInfoForm theMSGForm = new MessageErrorInfoForm(popupConfigText, "", okText, cancelText);
                theMSGForm.Location = new Point(20, 89);
                theMSGForm.ShowDialog();
                if (theMSGForm.bOK)
                {
                    if (okUrl != "")
                    {
                        Thread th1 = null;
                        // The lambda captures okUrl, a local of this call, so the thread posts the
                        // value read from this reply.
                        th1 = new Thread(() => HttpSubmitRequestThread(okUrl));
                        th1.IsBackground = true;
                        th1.Start();
                    }
                }
                else
                {
                    if (cancelUrl != "")
                    {
                        Thread th2 = null;
                        th2 = new Thread(() => HttpSubmitRequestThread(cancelUrl));
                        th2.IsBackground = true;
                        th2.Start();
                    }
                }
            }
        }

        //获取司机
        Boolean GetDriverList()
        {
            // Fetches the driver list with the fixed header 0_0_0_P3B, overwriting the shared
            // strParam and strHttpResponse. Each user element with a userid adds its ID to
            // pstrDriverID and one combo item, its username or the placeholder 空 when the name is
            // missing; users without a userid are skipped. Returns false on an empty reply or any
            // XML error.
            XmlDocument theXmlDoc = null;
            XmlNodeList theXmlNodeList = null;
            XmlDocument theXmlDoc1 = null;
            XmlNodeList theXmlNodeList1 = null;

            String strTemp = "0_0_0_P3B";
            strParam = strR + "selectdriverlist";

            strHttpResponse = Win32Api.HttpSubmitRequest(strTemp, strAuthToken, strParam, 10000, true, true);
            if (strHttpResponse.Length == 0)
            {
                return false;
            }

            try
            {
                theXmlDoc = new XmlDocument();
                theXmlDoc.LoadXml(strHttpResponse);

                int iDriverIDNum = 0;

                theXmlNodeList = theXmlDoc.GetElementsByTagName("user");
                // The array is sized for every user element, so trailing slots stay null when some
                // users lack a userid; only the first iDriverIDNum entries line up with combo
                // items.
                pstrDriverID = new string[theXmlNodeList.Count];
                foreach (XmlNode theElement in theXmlNodeList)
                {
                    // Each element is re-parsed as its own document so GetElementsByTagName
                    // searches only inside that user.
                    theXmlDoc1 = new XmlDocument();
                    theXmlDoc1.LoadXml(theElement.OuterXml);

                    theXmlNodeList1 = theXmlDoc1.GetElementsByTagName("userid");
                    if (theXmlNodeList1.Count != 0)
                    {
                        foreach (XmlNode theElement1 in theXmlNodeList1)
                        {
                            pstrDriverID[iDriverIDNum] = theElement1.InnerText;
                        }
                        theXmlNodeList1 = theXmlDoc1.GetElementsByTagName("username");
                        if (theXmlNodeList1.Count == 0)
                        {
                            cbDriver.Items.Add("空");
                        }
                        else
                        {
                            foreach (XmlNode theElement2 in theXmlNodeList1)
                            {
                                cbDriver.Items.Add(theElement2.InnerText);
                            }
                        }
                        iDriverIDNum = iDriverIDNum + 1;
                    }
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        //获取目的站
        Boolean GetDestStationList()
        {
            // Same pattern as GetDriverList for branch elements, reading branchid and branchname
            // and also sizing the per-destination counters. Example: three branches where the
            // second lacks a branchid give iDestStationNum 2, IDs in slots 0 and 1, and combo
            // items at indexes 1 and 2.
            XmlDocument theXmlDoc = null;
            XmlNodeList theXmlNodeList = null;
            XmlDocument theXmlDoc1 = null;
            XmlNodeList theXmlNodeList1 = null;

            String strTemp = "0_0_0_P3B";
            strParam = strR + "selectbranchlist_forexport";

            strHttpResponse = Win32Api.HttpSubmitRequest(strTemp, strAuthToken, strParam, 10000, true, true);
            if (strHttpResponse.Length == 0)
            {
                return false;
            }

            try
            {
                theXmlDoc = new XmlDocument();
                theXmlDoc.LoadXml(strHttpResponse);

                int iDestStationIDNum = 0;
                theXmlNodeList = theXmlDoc.GetElementsByTagName("branch");
                // Arrays are sized to all branch elements; iDestStationNum then drops by one for
                // each branch without a branchid.
                pstrDestStationID = new string[theXmlNodeList.Count];
                iDestStationNum = theXmlNodeList.Count;
                piDestStationScanSuccessCount = new int[theXmlNodeList.Count];
                piDestStationScanFailedCount = new int[theXmlNodeList.Count];

                foreach (XmlNode theElement in theXmlNodeList)
                {
                    theXmlDoc1 = new XmlDocument();
                    theXmlDoc1.LoadXml(theElement.OuterXml);

                    theXmlNodeList1 = theXmlDoc1.GetElementsByTagName("branchid");
                    if (theXmlNodeList1.Count == 0)
                    {
                        iDestStationNum--;
                    }
                    else
                    {
                        foreach (XmlNode theElement1 in theXmlNodeList1)
                        {
                            // If a branch holds several branchid elements, each writes the same
                            // slot, so the last one is kept.
                            pstrDestStationID[iDestStationIDNum] = theElement1.InnerText;
                            piDestStationScanSuccessCount[iDestStationIDNum] = 0;
                            piDestStationScanFailedCount[iDestStationIDNum] = 0;
                        }
                        theXmlNodeList1 = theXmlDoc1.GetElementsByTagName("branchname");
                        if (theXmlNodeList1.Count == 0)
                        {
                            cbDestStation.Items.Add("空");
                        }
                        else
                        {
                            foreach (XmlNode theElement2 in theXmlNodeList1)
                            {
                                cbDestStation.Items.Add(theElement2.InnerText);
                            }
                        }
                        iDestStationIDNum = iDestStationIDNum + 1;
                    }
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        //获取班车
        Boolean GetTruckList()
        {
            // Same pattern for truck elements, reading truckid and truckno into pstrTruckID and
            // cbTruck.
            XmlDocument theXmlDoc = null;
            XmlNodeList theXmlNodeList = null;
            XmlDocument theXmlDoc1 = null;
            XmlNodeList theXmlNodeList1 = null;

            String strTemp = "0_0_0_P3B";
            strParam = strR + "selecttrucklist";

            strHttpResponse = Win32Api.HttpSubmitRequest(strTemp, strAuthToken, strParam, 10000, true, true);
            // Right after the request, and before the reply is checked, focus moves to the waybill
            // box if a bale number is entered, otherwise to the bale box.
            if (tbBaleNo.Text != "")
                tBSerialNumber.Focus();
            else
                tbBaleNo.Focus();
            if (strHttpResponse.Length == 0)
            {
                return false;
            }

            try
            {
                theXmlDoc = new XmlDocument();
                theXmlDoc.LoadXml(strHttpResponse);

                int iTruckIDNum = 0;
                theXmlNodeList = theXmlDoc.GetElementsByTagName("truck");
                // Sized to all truck elements but filled in order only for those with a truckid.
                pstrTruckID = new string[theXmlNodeList.Count];
                foreach (XmlNode theElement in theXmlNodeList)
                {
                    theXmlDoc1 = new XmlDocument();
                    theXmlDoc1.LoadXml(theElement.OuterXml);

                    theXmlNodeList1 = theXmlDoc1.GetElementsByTagName("truckid");
                    if (theXmlNodeList1.Count != 0)
                    {
                        foreach (XmlNode theElement1 in theXmlNodeList1)
                        {
                            pstrTruckID[iTruckIDNum] = theElement1.InnerText;
                        }
                        theXmlNodeList1 = theXmlDoc1.GetElementsByTagName("truckno");
                        if (theXmlNodeList1.Count == 0)
                        {
                            cbTruck.Items.Add("空");
                        }
                        else
                        {
                            foreach (XmlNode theElement2 in theXmlNodeList1)
                            {
                                cbTruck.Items.Add(theElement2.InnerText);
                            }
                        }
                        iTruckIDNum = iTruckIDNum + 1;
                    }
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }



        //拉出班车列表
        private void pbTruckDown_Click(object sender, EventArgs e)
        {
            // The list is loaded on the first click, then a message is sent to the combo's native
            // handle; the message is sent even when loading failed.
            if (!bTruckListReady)
            {
                if (GetTruckList())
                {
                    bTruckListReady = true;
                }
            }
            Win32Api.SendMessage(this.cbTruck.Handle, 0x14F, 0x1, 0);
        }

        //拉出Driver列表
        private void pbDriverDown_Click(object sender, EventArgs e)
        {
            if (!bDriverListReady)
            {
                if (GetDriverList())
                {
                    bDriverListReady = true;
                }
            }
            Win32Api.SendMessage(this.cbDriver.Handle, 0x14F, 0x1, 0);
        }
        //拉出目的站列表
        private void pbDestStationDown_Click(object sender, EventArgs e)
        {
            if (!bDestStationListReady)
            {
                if (GetDestStationList())
                {
                    bDestStationListReady = true;
                }
            }
            Win32Api.SendMessage(this.cbDestStation.Handle, 0x14F, 0x1, 0);

        }
        //获取目的站焦点
        private void cbDestStation_GotFocus(object sender, EventArgs e)
        {
            // Focus is the second way a list gets loaded; whichever comes first, focus, the arrow
            // click or for destinations the Enter handler, fetches it.
            if (!bDestStationListReady)
            {
                if (GetDestStationList())
                {
                    bDestStationListReady = true;
                }
            }
        }
        //获取司机焦点
        private void cbDriver_GotFocus(object sender, EventArgs e)
        {
            if (!bDriverListReady)
            {
                if (GetDriverList())
                {
                    bDriverListReady = true;
                }
            }
        }
        //获取班车焦点
        private void cbTruck_GotFocus(object sender, EventArgs e)
        {
            if (!bTruckListReady)
            {
                if (GetTruckList())
                {
                    bTruckListReady = true;
                }
            }
        }
        //焦点转换，目的站
        private void cbDestStation_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The placeholder always clears the message label; a real destination clears it only
            // when it differs from iDestStationSelectedIndex, so moving from combo index 2 to 3
            // clears it while reselecting 2 keeps it.
            if (cbDestStation.SelectedIndex == 0)
            {
                lbOrderNumber.Text = "";
            }
            else
            {
                if (iDestStationSelectedIndex != (cbDestStation.SelectedIndex - 1))
                {
                    lbOrderNumber.Text = "";
                    iDestStationSelectedIndex = cbDestStation.SelectedIndex - 1;
                }
            }
            // Focus returns to the waybill box once a bale number is present, otherwise to the
            // bale box, so the next scan can be typed straight away.
            if (tbBaleNo.Text != "")
                tBSerialNumber.Focus();
            else
                tbBaleNo.Focus();
        }
        //焦点转换，司机列表
        private void cbDriver_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (tbBaleNo.Text != "")
                tBSerialNumber.Focus();
            else
                tbBaleNo.Focus();
        }
        //焦点转换，班车列表
        private void cbTruck_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (tbBaleNo.Text != "")
                tBSerialNumber.Focus();
            else
                tbBaleNo.Focus();
        }

        //安全设置订单号码文本
        private void safeSetOrderNumberText(string strText)
        {
            if (this.lbOrderNumber.InvokeRequired)
            {
                _SafeSetOrderNumberTextCall d = new _SafeSetOrderNumberTextCall(
                delegate(string strtext)
                {
                    lbOrderNumber.Text = strtext;
                });
                this.lbOrderNumber.Invoke(d, new object[] { strText });
            }
            else
            {
                this.lbOrderNumber.Text = strText;
            }
        }

        //安全设置目的站索引
        private void safeSetDestStationSelected(int iIndex)
        {
            // Sets the destination combo from any thread; the index change raises
            // cbDestStation_SelectedIndexChanged on the UI thread.
            if (this.cbDestStation.InvokeRequired)
            {
                _SafeSetDestStationSelectedCall d = new _SafeSetDestStationSelectedCall(
                delegate(int iindex)
                {
                    cbDestStation.SelectedIndex = iindex;
                });
                this.cbDestStation.Invoke(d, new object[] { iIndex });
            }
            else
            {
                this.cbDestStation.SelectedIndex = iIndex;
            }
        }

        //安全设置订单号码颜色
        private void safeSetOrderNumberColor(Color CLR)
        {
            if (this.lbOrderNumber.InvokeRequired)
            {
                _SafeSetOrderNumberColorCall d = new _SafeSetOrderNumberColorCall(
                delegate(Color clr)
                {
                    lbOrderNumber.ForeColor = clr;
                });
                this.lbOrderNumber.Invoke(d, new object[] { CLR });
            }
            else
            {
                this.lbOrderNumber.ForeColor = CLR;
            }
        }

        //安全设置库房出库详情显示
        private void safeSetWarehouseExportDetailVisible(Boolean Visible)
        {
            if (this.pbWarehouseExportDetail.InvokeRequired)
            {
                _SafeSetWarehouseExportDetailVisibleCall d = new _SafeSetWarehouseExportDetailVisibleCall(
                delegate(Boolean visible)
                {
                    pbWarehouseExportDetail.Visible = visible;
                });
                this.pbWarehouseExportDetail.Invoke(d, new object[] { Visible });
            }
            else
            {
                this.pbWarehouseExportDetail.Visible = Visible;
            }
        }

        //安全设置库房出库确认返回显示
        private void safeSetWareHouseFinishExportSubmitVisible(Boolean Visible)
        {
            if (this.pBWareHouseFinishExportSubmit.InvokeRequired)
            {
                _SafeSetWareHouseFinishExportSubmitVisibleCall d = new _SafeSetWareHouseFinishExportSubmitVisibleCall(
                delegate(Boolean visible)
                {
                    pBWareHouseFinishExportSubmit.Visible = visible;
                });
                this.pBWareHouseFinishExportSubmit.Invoke(d, new object[] { Visible });
            }
            else
            {
                this.pBWareHouseFinishExportSubmit.Visible = Visible;
            }
        }

        //安全设置库房出库数量显示
        private void safeSetSuccessCwbNumVisible(Boolean Visible)
        {
            if (this.lbSuccessCwbNum.InvokeRequired)
            {
                _SafeSetSuccessCwbNumVisibleCall d = new _SafeSetSuccessCwbNumVisibleCall(
                delegate(Boolean visible)
                {
                    lbSuccessCwbNum.Visible = visible;
                });
                this.lbSuccessCwbNum.Invoke(d, new object[] { Visible });
            }
            else
            {
                this.lbSuccessCwbNum.Visible = Visible;
            }
        }

        //完成出库
        private void pBWareHouseFinishExportSubmit_Click(object sender, EventArgs e)
        {
            // Closes the bale: resets the P3B counter and its label, unlocks and clears the bale
            // box and hides the waybill box. Clearing a non-empty tbBaleNo fires
            // tbBaleNo_TextChanged, which hides the waybill background and, depending on the mode,
            // the side buttons.
            Win32Api.SetHandledSerialNum("P3B", 0);
            lbSuccessCwbNum.Text = "0";

            tbBaleNo.Enabled = true;
            tbBaleNo.Focus();
            tbBaleNo.Text = "";
            lbOrderNumber.Text = "";
            tBSerialNumber.Text = "";
            tBSerialNumber.Visible = false;
        }

        //BT打印机配置
        private void pBBT_Click(object sender, EventArgs e)
        {
            // After the printer dialog closes, the icon shows connected when the dialog reports a
            // connection; otherwise the printer is opened again and the result decides the icon.
            // Exceptions leave the icon as it was.
            BTPrinterCfgForm theBTCfgForm = new BTPrinterCfgForm();
            theBTCfgForm.ShowDialog();
            try
            {
                if (theBTCfgForm.bConnected)
                {
                    pBBT.Image = CALMEVIA.Properties.Resources.calmevia_button_bt;
                }
                else
                {
                    if (!JQSDK_ZH.JQSDK_JPL.jq_printer_open(8, 115200))
                    {
                        pBBT.Image = CALMEVIA.Properties.Resources.calmevia_button_bt_closed;
                    }
                    else
                    {
                        pBBT.Image = CALMEVIA.Properties.Resources.calmevia_button_bt;
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        //WIFI配置
        private void pBWiFi_Click(object sender, EventArgs e)
        {
            // Shows the soft input panel and records that in Win32Api.bSIP, then posts a message
            // to all top-level windows.
            Win32Api.SipShowIM(Win32Api.SIPF_ON);
            Win32Api.bSIP = true;
            Win32Api.PostMessage((IntPtr)Win32Api.HWND_BROADCAST, 0x8064, 1, (IntPtr)0x0203);
        }

        //输入方式配置
        private void safeClickButton()
        {
            // Called every second from the refresh thread on SEUIC; runs pBCaps_Click on the UI
            // thread so bCP follows the caps-lock state.
            if (this.InvokeRequired)
            {
                _SafeClickButtonCall d = new _SafeClickButtonCall(
                delegate
                {
                    pBCaps_Click(null, null);
                });
                this.Invoke(d);
            }
            else
            {
                pBCaps_Click(null, null);
            }
        }

        private void pBCaps_Click(object sender, EventArgs e)
        {
            // bCP copies Win32Api.CapsLock; the refresh thread reads it when choosing the icon for
            // keyboard mode 3.
            if (Win32Api.CapsLock)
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
            // Only SEUIC reacts: each press alternates between the number input method and input
            // method index 2, with bIM remembering which was set last, and errors are ignored. The
            // icon itself is updated by the refresh thread.
            switch (Win32Api.strDeviceType)
            {
                case "SEUIC":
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
                        catch (Exception)
                        {
                        }
                    } break;

            }

        }

        //安全设置完成入库返回提示文本
        private void safeSetFinishSubmitInfoText(string strText)
        {
            if (this.lbSuccessCwbNum.InvokeRequired)
            {
                _SafeSetFinishSubmitInfoTextCall d = new _SafeSetFinishSubmitInfoTextCall(
                delegate(string strtext)
                {
                    lbSuccessCwbNum.Text = strtext;
                });
                this.lbSuccessCwbNum.Invoke(d, new object[] { strText });
            }
            else
            {
                this.lbSuccessCwbNum.Text = strText;
            }
        }
        //异步关闭
        private void pBSync_Click(object sender, EventArgs e)
        {
            // Back to sync mode: swaps the button images, shows the offline-data button in place
            // of the async-check button and clears the message label; pressing it while already in
            // sync does nothing.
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
        //异步打开
        private void pBAsync_Click(object sender, EventArgs e)
        {
            // Entering async mode: the async-check button is shown only when a bale number is
            // present, matching the first Enter step, and the offline-data button is hidden either
            // way. Does nothing when already async; safeClickAsyncButton reuses this handler.
            if (bSync)
            {
                pBAsync.Image = CALMEVIA.Properties.Resources.calmevia_button_async_enable;
                pBSync.Image = CALMEVIA.Properties.Resources.calmevia_button_sync_disable;
                if (tbBaleNo.Text == "")
                {
                    pBCheckAsyncUD.Visible = false;
                    pBLoadOfflineData.Visible = false;
                }
                else
                {
                    pBCheckAsyncUD.Visible = true;
                    pBLoadOfflineData.Visible = false;
                }
                lbOrderNumber.Text = "";
                bSync = false;
            }
        }

        //加载后台运单数据
        private void pBLoadOfflineData_Click(object sender, EventArgs e)
        {
            // Builds the header and query from the current combo selections with the same index-0
            // rules as the Enter handler, but the query ends with the waybill key and no value.
            // With nothing selected it reads
            // &requestparam=warehouseexport_submit&branchid=-1&driverid=-1&truckid=&confirmflag=&cwb=.
            String strB = "&branchid=";
            String strD = "&driverid=";
            String strT = "&truckid=";
            String strC = "&confirmflag=";

            String strScanerIDsubmit;
            String strScanerTypesubmit;

            if (cbDestStation.SelectedIndex == 0)
            {
                strDestStationIDsubmit = "-1";
                iDestStationSelectedIndex = -1;
                strScanerIDsubmit = "0";
            }
            else
            {
                strDestStationIDsubmit = pstrDestStationID[cbDestStation.SelectedIndex - 1];
                iDestStationSelectedIndex = cbDestStation.SelectedIndex - 1;
                strScanerIDsubmit = strDestStationIDsubmit;
            }
            if (cbTruck.SelectedIndex == 0)
            {
                strTruckIDsubmit = "";
            }
            else
            {
                strTruckIDsubmit = pstrTruckID[cbTruck.SelectedIndex - 1];
            }
            if (cbDriver.SelectedIndex == 0)
            {
                strDriverIDsubmit = "-1";
                strScanerTypesubmit = "0";
            }
            else
            {
                strDriverIDsubmit = pstrDriverID[cbDriver.SelectedIndex - 1];
                strScanerTypesubmit = strDriverIDsubmit;
            }
            strBaleNosubmit = tbBaleNo.Text;

            String requestHeader = "0_" + strScanerIDsubmit + "_" + strScanerTypesubmit + "_P3B";

            String strDestStationAndDriverAndTruckAndConfirm = strR + "warehouseexport_submit"
                                                                        + strB + strDestStationIDsubmit
                                                                        + strD + strDriverIDsubmit
                                                                        + strT + strTruckIDsubmit
                                                                        + strC
                                                                        + strN; 

            // The header and query are handed to LoadOffLineDataForm together with the login
            // details, the P3B key and a window title; the dialog blocks until it is closed.
            LoadOffLineDataForm theLoadOffLineDataForm = new LoadOffLineDataForm("P3B",
                                                                                                    strUserName, 
                                                                                                    strAuthToken,
                                                                                                    strRealName, 
                                                                                                    strBranchName, 
                                                                                                    "出库封包-脱机版",
                                                                                                    requestHeader,
                                                                                            strDestStationAndDriverAndTruckAndConfirm);
            theLoadOffLineDataForm.ShowDialog();
        }
        //检查异步数据
        private void pBCheckAsyncUD_Click(object sender, EventArgs e)
        {
            // Opens the async-data viewer for the P3B operation as a modal dialog.
            CheckUploadDataForm theCheckUploadDataForm = new CheckUploadDataForm("P3B", "出库封包-查看异步数据");
            theCheckUploadDataForm.ShowDialog();
        }
        //安全点击异步按钮
        private void safeClickAsyncButton()
        {
            // Lets the Enter handler switch to async mode through the same handler as the button,
            // always on the UI thread.
            if (this.InvokeRequired)
            {
                _SafeClickAsyncButtonCall d = new _SafeClickAsyncButtonCall(
                delegate
                {
                    pBAsync_Click(null, null);
                });
                this.Invoke(d);
            }
            else
            {
                pBAsync_Click(null, null);
            }
        }
        //包号输入框文本变更
        private void tbBaleNo_TextChanged(object sender, EventArgs e)
        {
            // Clearing the bale number hides the waybill row and the async-check button; in async
            // mode it also hides the offline-data button, while in sync mode that button stays
            // visible. Non-empty text changes nothing here.
            if (tbBaleNo.Text == "")            //如果为空
            {
                if (bSync)
                {
                    pbWarehouseBaleEnterSerial.Visible = false;     //输入默认方式
                    tBSerialNumber.Visible = false;
                    pBCheckAsyncUD.Visible = false;
                }
                else
                {
                    pbWarehouseBaleEnterSerial.Visible = false;     //输入默认方式
                    tBSerialNumber.Visible = false;
                    pBCheckAsyncUD.Visible = false;
                    pBLoadOfflineData.Visible = false;
                }  
            }
        }

    }//end class WarehouseExportBaleForm : Form
}
