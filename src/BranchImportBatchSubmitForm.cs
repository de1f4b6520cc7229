/*
 * Sends a batch of waybill numbers, optionally tied to a driver, to the server with the request
 * name "branchimportbatch_submit". It works in one of two modes. In synchronous mode it posts at
 * once and acts on the XML reply by printing, vibrating, playing a sound and showing a detail
 * form. In asynchronous mode it queues the request through
 * Win32Api.SaveAsyncOperateTypeAndSerialNumber under the key "P98". The driver list is fetched
 * lazily into pstrDriverID, which runs parallel to the combo box entries after its placeholder.
 * Load starts two background threads: one refreshes the clock, Wi-Fi and input-mode icons every
 * second through the Invoke helpers, and the other closes the form when Win32Api.mQuitEvent is
 * signalled. A synchronous submit that finds no network switches the form to asynchronous mode and
 * queues the same request.
 */
using System;
using System.Drawing;
using System.Media;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Xml;
using System.Threading;
using Microsoft.Win32;                //操作注册表
using JQSDK_ZH;

namespace CALMEVIA
{
    /// <summary>
    /// Borderless 240x320 form. KeyPreview is set in InitializeComponent, so
    /// BranchImportBatchSubmitForm_KeyDown sees Escape and F11/F12 before the focused control does.
    /// </summary>
    public class BranchImportBatchSubmitForm : Form
    {
        private string strUserName;
        /// <summary>
        /// Session token passed to every HTTP request, to the wav download and to the detail form.
        /// </summary>
        private string strAuthToken;
        private string strRealName;
        private string strBranchName;
        /// <summary>
        /// Set in Load only when the registry value SelectPlaySound is exactly 1; nothing in this
        /// form clears it again.
        /// </summary>
        private bool bPlaySound;
        /// <summary>
        /// Set in Load only when the registry value SelectPrint is exactly 1; it gates
        /// Win32Api.PrintInfomation in pBOK_Click.
        /// </summary>
        private bool bPrint;
        /// <summary>
        /// Rebuilt on each OK press, for example
        /// "&amp;requestparam=branchimportbatch_submit&amp;driverid=-1&amp;cwbs=A1,A2".
        /// </summary>
        private string strParam;
        /// <summary>
        /// Query fragments that pBOK_Click and GetDriverList concatenate in the order strR, strD,
        /// strN.
        /// </summary>
        private string strR = "&requestparam=";
        private string strN = "&cwbs=";
        private string strD = "&driverid=";
        private string strStatusCode;
        /// <summary>
        /// Holds the text of the last errorinfo element seen; it is a field, so it keeps its value
        /// from earlier submissions when a later reply has no such element.
        /// </summary>
        private string strErrorInfo;
        /// <summary>
        /// Raw reply of the last synchronous submit; an empty string means no reply arrived within
        /// the timeout.
        /// </summary>
        private string strHttpResponse = "";
        /// <summary>
        /// Driver ids in the same order as the combo box items after the placeholder, so combo
        /// index i maps to pstrDriverID[i - 1]. It stays null until GetDriverList succeeds.
        /// </summary>
        private string[] pstrDriverID;
        /// <summary>
        /// "-1" when the placeholder is selected; otherwise the id of the chosen driver.
        /// </summary>
        private string strDriverIDsubmit;
        /// <summary>
        /// Becomes true after the first successful GetDriverList, so later clicks and focus events
        /// skip the network call.
        /// </summary>
        private bool bDriverListReady;
        /// <summary>
        /// Started in Load and aborted on Escape or in safeQuit.
        /// </summary>
        private Thread thTRDWifi;
        private Thread thTRDQuit;
        /// <summary>
        /// Toggle state for pBInputMode_Click; false means the next click selects input method
        /// index 2.
        /// </summary>
        private bool bIM;
        /// <summary>
        /// Copy of Win32Api.CapsLock, refreshed each second on the second device branch; it chooses
        /// between the upper-case and lower-case icon for input method 3.
        /// </summary>
        private bool bCP;
        /// <summary>
        /// Changed by pBSync_Click and pBAsync_Click, and forced to false when a synchronous submit
        /// finds no network.
        /// </summary>
        private bool bSync = true;          // true:同步提交  false:异步提交

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.MainMenu mainMenu1;
        private System.Windows.Forms.PictureBox pbBranchImportBatchSubmit;
        private System.Windows.Forms.PictureBox pBCaps;
        private System.Windows.Forms.PictureBox pBInputMode;
        private System.Windows.Forms.Label lbTime;
        private System.Windows.Forms.PictureBox pBBT;
        private System.Windows.Forms.PictureBox pBWiFi;
        private System.Windows.Forms.PictureBox pbDriverDown;
        private System.Windows.Forms.ComboBox cbDriver;
        private System.Windows.Forms.PictureBox pBCancel;
        private System.Windows.Forms.PictureBox pBOK;
        private System.Windows.Forms.Label lbNameAndBranch;
        private System.Windows.Forms.TextBox tBSerialNumbers;
        private System.Windows.Forms.PictureBox pBAsync;
        private System.Windows.Forms.PictureBox pBSync;
        private System.Windows.Forms.PictureBox pBCheckAsyncUD;

        /// <summary>
        /// Runs before Load. Keeps the session values for later requests and for the detail form,
        /// and fills the footer label with the company info, branch name and real name separated by
        /// spaces.
        /// </summary>
        public BranchImportBatchSubmitForm(string strUName, string strAToken,
        string strRName, string strBName)
        {
            #region
            InitializeComponent();
            strUserName = strUName;
            strAuthToken = strAToken;
            strRealName = strRName;
            strBranchName = strBName;
            //进行显示部分改变
            lbNameAndBranch.Text = Win32Api.strCompanyInfo + " " + strBName + " " + strRName;
            #endregion
        }

        /// <summary>
        /// Shows the Bluetooth printer dialog modally. If the dialog did not report a connection,
        /// it tries to open the printer directly and sets the icon from that result. Any exception
        /// is swallowed and leaves the icon as it was.
        /// </summary>
        private void pBBT_Click(object sender, EventArgs e)
        {
            #region
            BTPrinterCfgForm frmBTCfg = new BTPrinterCfgForm();
            frmBTCfg.ShowDialog();
            try
            {
                if (frmBTCfg.bConnected == true)			//蓝牙成功打开并且关联
                {
                    pBBT.Image = CALMEVIA.Properties.Resources.calmevia_button_bt;
                }
                else
                {
                    if (!JQSDK_JPL.jq_printer_open(8, 115200))
                    {
                        pBBT.Image = CALMEVIA.Properties.Resources.calmevia_button_bt_closed;
                    }
                    else
                    {
                        pBBT.Image = CALMEVIA.Properties.Resources.calmevia_button_bt;
                    }
                }
            }
            catch (Exception) { }
            #endregion
        }

        private void pBWiFi_Click(object sender, EventArgs e)
        {
            #region
            // Shows the soft input panel and records it in the shared flag that F11/F12 also
            // toggle, then broadcasts a window message with the codes given here.
            Win32Api.SipShowIM(Win32Api.SIPF_ON);
            Win32Api.bSIP = true;
            Win32Api.PostMessage((IntPtr)Win32Api.HWND_BROADCAST, 0x8064, 1, (IntPtr)0x203);
            #endregion
        }

        /// <summary>
        /// Requests the driver list with operate type "0_0_0_P05" and a 10000 ms timeout, then
        /// parses each "user" element. A user with a userid has its id stored in the next array
        /// slot and its username added to cbDriver, or "空" when it has none. An empty reply or any
        /// parse exception returns false, but combo items added before the exception stay. Example:
        /// two users, where the second has no userid, give pstrDriverID = [id1, null] and one new
        /// combo item after the placeholder.
        /// </summary>
        private bool GetDriverList()
        {
            #region
            string strResponse;
            XmlDocument xmlDoc = null;
            XmlNodeList xmlNode = null;
            XmlDocument xmlDoc2 = null;
            XmlNodeList xmlNode2 = null;
            string strUrl;
            strUrl = strR + "selectdriverlist";
            strResponse = Win32Api.HttpSubmitRequest("0_0_0_P05", strAuthToken, strUrl, 10000, true);
            if (strResponse.Length == 0)
                return false;
            int iCount;
            try
            {
                xmlDoc = new XmlDocument();
                xmlDoc.LoadXml(strResponse);
                iCount = 0;
                xmlNode = xmlDoc.GetElementsByTagName("user");
                // Sized to all user elements, including those skipped later for lacking a userid,
                // so trailing slots can stay null.
                pstrDriverID = new string[xmlNode.Count];
                foreach (XmlNode xn in xmlNode)
                {
                    xmlDoc2 = new XmlDocument();
                    // Each user node is loaded as its own document, so the GetElementsByTagName
                    // calls below search only inside that user.
                    xmlDoc2.LoadXml(xn.OuterXml);
                    xmlNode2 = xmlDoc2.GetElementsByTagName("userid");
                    if (xmlNode2.Count != 0)
                    {
                        // If a user has several userid elements, each writes the same slot and the
                        // last one is kept.
                        foreach (XmlNode xn2 in xmlNode2)
                        {
                            pstrDriverID[iCount] = xn2.InnerText;
                        }
                        xmlNode2 = xmlDoc2.GetElementsByTagName("username");
                        if (xmlNode2.Count == 0)
                        {
                            cbDriver.Items.Add("空");
                        }
                        else
                        {
                            // Every username element inside one user adds its own combo item.
                            foreach (XmlNode xn2 in xmlNode2)
                            {
                                cbDriver.Items.Add(xn2.InnerText);
                            }
                        }
                        // Advances only for users that had a userid, so the array index follows
                        // the order in which names were added.
                        iCount++;
                    }
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
            #endregion
        }

        private void pbDriverDown_Click(object sender, EventArgs e)
        {
            #region
            // A failed fetch leaves the flag false, so the next click or focus tries again.
            if (bDriverListReady == false)
            {
                if (GetDriverList())
                    bDriverListReady = true;
            }
            Win32Api.SendMessage(cbDriver.Handle, 0x14F, 1, 0);
            #endregion
        }

        private void cbDriver_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            #region
            // Returns focus to the numbers box after a driver is chosen, so scanning can continue
            // without touching the screen.
            tBSerialNumbers.Focus();
            #endregion
        }

        private void cbDriver_GotFocus(object sender, System.EventArgs e)
        {
            #region
            // Same lazy load as the drop-down button, so reaching the combo box by keyboard also
            // fetches the list.
            if (bDriverListReady == false)
            {
                if (GetDriverList())
                    bDriverListReady = true;
            }
            #endregion
        }
        private void pBCancel_Click(object sender, EventArgs e)
        {
            #region
            // Clears only the numbers; the driver choice and the sync/async mode stay as they
            // were.
            tBSerialNumbers.Text = "";
            #endregion
        }
        /// <summary>
        /// Builds the request from the numbers and the selected driver. In synchronous mode it
        /// posts it and handles the reply; in asynchronous mode it queues it. When synchronous
        /// posting gets no reply, a second 5000 ms probe decides whether the device is offline. If
        /// so, the form switches to asynchronous mode and queues the request instead.
        /// </summary>
        private void pBOK_Click(object sender, EventArgs e)
        {
            #region
            XmlDocument xmlDoc = null;
            XmlNodeList xmlNode = null;
            string strPrintInfo = "";
            string strShouldShock = "";
            string strWavPath = "";
            // Placeholder value; both branches of the driver check below overwrite it before use.
            string strOperateType = "0_0_0_P06";
            string strOperateSerialNumber = tBSerialNumbers.Text;

            // The asynchronous confirmation text written into the box contains this phrase, so
            // pressing OK again clears the box instead of sending that message as waybill numbers.
            if (strOperateSerialNumber == "" || strOperateSerialNumber.Contains("已提交后台"))
            {
                tBSerialNumbers.Text = "";
                return;
            }
            // Scanned or typed numbers arrive one per line. Joining them with commas gives the
            // cwbs list, e.g. "A1\r\nA2" (Mono's text box ends a typed line with "\n") becomes "A1,A2".
            strOperateSerialNumber = strOperateSerialNumber.Replace("\r\n", ",").Replace("\n", ",");
            //考虑司机没有选择的状况
            if (cbDriver.SelectedIndex == 0)
            {
                // Index 0 is the "司机" placeholder added in InitializeComponent, so no driver is
                // sent as "-1" with operate type "0_0_0_P05".
                strDriverIDsubmit = "-1";
                strOperateType = "0_0_0_P05";
            }
            else
            {
                // Example: with the placeholder plus two drivers, SelectedIndex 2 reads
                // pstrDriverID[1]; if that id is D7, the operate type becomes "0_0_D7_P05".
                strDriverIDsubmit = pstrDriverID[cbDriver.SelectedIndex - 1];
                strOperateType = "0_0_" + strDriverIDsubmit + "_P05";
            }
            strParam = strR + "branchimportbatch_submit" + strD + strDriverIDsubmit + strN + strOperateSerialNumber;
            if (bSync)
            {
                // Synchronous post with a 10000 ms timeout.
                strHttpResponse = Win32Api.HttpSubmitRequest(strOperateType, strAuthToken, strParam, 10000, true);
                if (strHttpResponse.Length == 0)
                {
                    // An empty reply may be a timeout; only when this 5000 ms probe also returns
                    // nothing is the device treated as offline.
                    if (Win32Api.HttpSubmitRequestTime(5000, true).Length == 0)
                    {
                        new MessageErrorInfoForm("网络断开,进入异步模式!", "", "确定", "")
                        {
                            Location = new System.Drawing.Point(20, 89)
                        }.ShowDialog();
                        // Switches the mode first, so later OK presses also queue instead of
                        // posting.
                        safeClickAsyncButton();
                        // A non-empty return is an error text to show; the numbers then stay in
                        // the box for another try.
                        string strRet = Win32Api.SaveAsyncOperateTypeAndSerialNumber("P98", strOperateSerialNumber, strOperateType, strAuthToken, strParam);
                        if (strRet != "")
                        {
                            new MessageErrorInfoForm(strRet, "", "确定", "")
                            {
                                Location = new System.Drawing.Point(20, 89)
                            }.ShowDialog();
                            return;
                        }
                        tBSerialNumbers.Text = "单号：" + strOperateSerialNumber + "已提交后台异步提交";
                    }
                    // If the probe did get a reply, the method returns here and leaves the numbers
                    // in the box for a retry.
                    return;
                }
                // The box is cleared as soon as any reply arrives, before parsing, so a malformed
                // reply does not bring the numbers back.
                tBSerialNumbers.Text = "";
                string strTemp = "";
                try
                {
                    //具体应用请参考c#自带的帮助文档，了解XmlDocument类的详细成员
                    xmlDoc = new XmlDocument();
                    // Any parse or handling exception falls to the empty catch below, which skips
                    // the remaining steps and the detail form.
                    xmlDoc.LoadXml(strHttpResponse);
                    xmlNode = xmlDoc.GetElementsByTagName("errorinfo");   // 取得errorinfo元素
                    foreach (XmlNode xn in xmlNode)
                    {
                        // When several errorinfo elements exist, the last one wins.
                        strErrorInfo = xn.InnerText;
                    }
                    xmlNode = xmlDoc.GetElementsByTagName("printinfo");   // 取得printinfo元素
                    foreach (XmlNode xn in xmlNode)
                    {
                        strPrintInfo = xn.InnerText;
                        // Each non-empty printinfo element is printed, and only when printing was
                        // enabled in the registry.
                        if ((strPrintInfo != "") && (bPrint))
                        {
                            Win32Api.PrintInfomation(strPrintInfo, "");      //汉字需要进行转码处理
                        }
                    }
                    xmlNode = xmlDoc.GetElementsByTagName("shouldShock");   // 取得shouldShock元素
                    foreach (XmlNode xn in xmlNode)
                    {
                        strShouldShock = xn.InnerText;
                        if (strShouldShock == "true")
                        {
                            //创建一线程处理震动
                            Thread thSock = new Thread(Win32Api.VibrateDevice);
                            //设定为后台线程 ,进行控制
                            thSock.IsBackground = true;
                            // Vibration runs on its own background thread so the handler does not
                            // wait for it, and the thread cannot keep the process alive.
                            thSock.Start();
                        }
                    }
                    xmlNode = xmlDoc.GetElementsByTagName("wavPath");   // 取得wavPath元素
                    foreach (XmlNode xn in xmlNode)
                    {
                        strWavPath = xn.InnerText;
                        if (bPlaySound)
                        {
                            string strWavPathPDALocal = "";
                            // Downloads the wav into the local folder. On success
                            // strWavPathPDALocal receives the file name relative to that folder,
                            // which is then joined to the same folder path for playback.
                            if (Win32Api.DownloadWavFile(strWavPath, "\\ResidentFlash\\CALMEVIA30\\", strAuthToken, ref strWavPathPDALocal, false))
                            {
                                try
                                {
                                    SoundPlayer player = new SoundPlayer(("\\ResidentFlash\\CALMEVIA30\\" + strWavPathPDALocal));
                                    // Plays without blocking; playback errors are swallowed so the
                                    // remaining steps still run.
                                    player.Play();
                                }
                                catch (Exception) { }
                            }
                        }
                    }
                    strTemp = strErrorInfo;
                    // Example: errorinfo "A1_ok,A2_fail" becomes "A1 : ok" and "A2 : fail" on
                    // separate lines.
                    strTemp = strTemp.Replace(",", "\r\n");
                    strTemp = strTemp.Replace("_", " : ");
                    // The detail form is modal, so the user dismisses it before scanning the next
                    // batch.
                    DeliverPodForqueryBatchDetail frmDSF = new DeliverPodForqueryBatchDetail(strUserName, strAuthToken, strRealName, strBranchName, strTemp);
                    frmDSF.ShowDialog();
                }
                catch (Exception) { }
            }
            else
            {
                // Asynchronous mode makes no network call here; the request is only stored under
                // "P98" for later upload.
                string strRet = Win32Api.SaveAsyncOperateTypeAndSerialNumber("P98", strOperateSerialNumber, strOperateType, strAuthToken, strParam);
                if (strRet != "")
                {
                    new MessageErrorInfoForm(strRet, "", "确定", "")
                    {
                        Location = new System.Drawing.Point(20, 89)
                    }.ShowDialog();
                    return;
                }
                tBSerialNumbers.Text = "单号：" + strOperateSerialNumber + "已提交后台异步提交";
            }
            #endregion
        }

        /// <summary>
        /// Escape aborts both background threads before Close, so neither keeps marshalling updates
        /// onto a form that is closing. F11/F12 toggle the soft input panel using the shared
        /// Win32Api.bSIP flag. Enter is handled as a no-op.
        /// </summary>
        private void BranchImportBatchSubmitForm_KeyDown(object sender, KeyEventArgs e)
        {
            #region
            switch (e.KeyCode)
            {
                case Keys.Escape:          //退出，返回
                    thTRDQuit.Abort();
                    thTRDWifi.Abort();
                    Close();
                    break;
                case Keys.F11:              //弹出PDA输入法
                case Keys.F12:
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
                case Keys.Enter:
                    break;
            }
            #endregion
        }

        private void BranchImportBatchSubmitForm_Load(object sender, EventArgs e)
        {
            #region
            //在加载事件中配置主题信息
            pbBranchImportBatchSubmit.Image = CALMEVIA.Properties.Resources.calmevia_bg_branch_import_batch_submit;
            // The form opens in synchronous mode, matching the initial bSync, with the queued-data
            // button hidden.
            pBAsync.Image = CALMEVIA.Properties.Resources.calmevia_button_async_disable;
            pBSync.Image = CALMEVIA.Properties.Resources.calmevia_button_sync_enable;
            pBCheckAsyncUD.Image = CALMEVIA.Properties.Resources.calmevia_check_async_upload_data;
            // Only the two listed device types set the Wi-Fi and Bluetooth icons; any other type
            // leaves them without images.
            switch (Win32Api.strDeviceType)
            {
                case "UROVO":
                    #region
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
                        // When Bluetooth is already on, the printer is opened at once and the icon
                        // shows the result.
                        if (Urovo.Device.GetBthPowerStatus() == 1)        // 蓝牙模块已经打开 该项判断已在前页判断 2012-12-11
                        {
                            if (!JQSDK_JPL.jq_printer_open(8, 115200))            //如果打开失败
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
                            // When Bluetooth was off, the icon stays closed even if enabling
                            // succeeds, because the printer is not opened here; only a failure
                            // shows a message.
                            if (Urovo.Device.EnableBthModule())  // 蓝牙模块打开
                            {
                                pBBT.Image = CALMEVIA.Properties.Resources.calmevia_button_bt_closed;
                            }
                            else
                            {
                                pBBT.Image = CALMEVIA.Properties.Resources.calmevia_button_bt_closed;
                                MessageErrorInfoForm mE = new MessageErrorInfoForm("打开蓝牙模块失败", "", "确定", "");
                                mE.Location = new System.Drawing.Point(20, 89);
                                mE.ShowDialog();
                            }
                        }
                    }
                    catch (Exception)
                    {
                        pBWiFi.Image = CALMEVIA.Properties.Resources.calmevia_button_wireless_closed;
                        pBBT.Image = CALMEVIA.Properties.Resources.calmevia_button_bt_closed;
                    }
                    #endregion
                    break;
                case "SEUIC":
                    #region
                    try
                    {
                        if (SEUIC.D300CS.D300SysUI.GetWifiStatus())
                        {
                            pBWiFi.Image = CALMEVIA.Properties.Resources.calmevia_button_wireless;
                        }
                        else
                        {
                            pBWiFi.Image = CALMEVIA.Properties.Resources.calmevia_button_wireless_closed;
                        }
                        // The status is converted through ToString and int.Parse, and only a value
                        // of 1 counts as on; a parse failure falls into the catch and shows both
                        // icons as closed.
                        if (int.Parse(SEUIC.D300CS.D300SysUI.BTGetStatus().ToString()) == 1)
                        {
                            if (!JQSDK_JPL.jq_printer_open(8, 115200))            //如果打开失败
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
                            if (SEUIC.D300CS.D300SysUI.BTEnable())
                            {
                                pBBT.Image = CALMEVIA.Properties.Resources.calmevia_button_bt_closed;
                            }
                            else
                            {
                                pBBT.Image = CALMEVIA.Properties.Resources.calmevia_button_bt_closed;
                                MessageErrorInfoForm mE = new MessageErrorInfoForm("打开蓝牙模块失败", "", "确定", "");
                                mE.Location = new System.Drawing.Point(20, 89);
                                mE.ShowDialog();
                            }
                        }
                    }
                    catch (Exception)
                    {
                        pBWiFi.Image = CALMEVIA.Properties.Resources.calmevia_button_wireless_closed;
                        pBBT.Image = CALMEVIA.Properties.Resources.calmevia_button_bt_closed;
                    }
                    #endregion
                    break;
            }
            // Only the first device type sets the input-mode icon during Load; the other type gets
            // its icon from the first tick of WifiRSSIThread.
            if (Win32Api.strDeviceType == "UROVO")                        //UROVO
            {
                #region
                try
                {
                    switch (Urovo.Device.GetKeyboardMode())
                    {
                        case 0:              // 数字输入
                            pBInputMode.Image = CALMEVIA.Properties.Resources.calmevia_button_input_123;
                            break;
                        case 1:                //小写字母
                            pBInputMode.Image = CALMEVIA.Properties.Resources.calmevia_button_input_abc;
                            break;
                        case 2:
                            pBInputMode.Image = CALMEVIA.Properties.Resources.calmevia_button_input_A;
                            break;
                        default:
                            pBInputMode.Image = CALMEVIA.Properties.Resources.calmevia_button_input_123;
                            break;
                    }
                }
                catch (Exception)
                {
                    pBInputMode.Image = CALMEVIA.Properties.Resources.calmevia_button_input_123;
                }
                #endregion
            }
            pBOK.Image = CALMEVIA.Properties.Resources.calmevia_button_ok;
            pBCancel.Image = CALMEVIA.Properties.Resources.calmevia_button_cancel;
            pbDriverDown.Image = CALMEVIA.Properties.Resources.calmevia_import_down;
            // Starts on the placeholder, so a submit without choosing a driver sends "-1".
            cbDriver.SelectedIndex = 0;
            RegistryKey calmeVia30Regkey;
            // The key is opened read-write. Both values are cast to int, and only an exact 1 turns
            // a feature on.
            calmeVia30Regkey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey("Software\\CALMEVIA30", true);                     //以读写方式打开注册表项
            if ((int)calmeVia30Regkey.GetValue("SelectPlaySound") == 1)
            {
                bPlaySound = true;
            }
            if ((int)calmeVia30Regkey.GetValue("SelectPrint") == 1)
            {
                bPrint = true;
            }
            // The threads start last, after every control has its image. They are background
            // threads, so they do not keep the process running after the UI exits.
            thTRDWifi = new Thread(this.WifiRSSIThread);
            thTRDWifi.IsBackground = true;
            thTRDWifi.Start();
            thTRDQuit = new Thread(this.QuitThread);
            thTRDQuit.IsBackground = true;
            thTRDQuit.Start();
            tBSerialNumbers.Focus();
            #endregion
        }

        /// <summary>
        /// Blocks until the shared quit event is signalled elsewhere, then closes this form through
        /// safeQuit.
        /// </summary>
        private void QuitThread()
        {
            #region
            Win32Api.mQuitEvent.WaitOne();
            safeQuit();
            #endregion
        }

        /// <summary>
        /// Runs on the quit thread. It aborts the ticker first, then marshals Close onto the UI
        /// thread through Invoke, because a form must be closed on the thread that owns it.
        /// </summary>
        private void safeQuit()
        {
            #region
            thTRDWifi.Abort();
            if (this.InvokeRequired)
            {
                // Create the delegate.
                _SafeQuitCall SafeQuitCall = () => Close();
                // Invoke the delegate.
                Invoke(SafeQuitCall);
            }
            else
                Close();
            #endregion
        }

        /// <summary>
        /// Loops until aborted. Every 1000 ms it writes the short time ("t" format) to lbTime, then
        /// refreshes the Wi-Fi and input-mode icons for the current device type. Exceptions from
        /// the device calls are swallowed, so one failed read only skips that update.
        /// </summary>
        private void WifiRSSIThread()
        {
            #region
            while (true)
            {
                Thread.Sleep(1000);
                int nLevel;
                DateTime datetime = new DateTime();
                datetime = DateTime.Now;
                string strTime = datetime.ToString("t");
                safeSetTimeText(strTime);
                switch (Win32Api.strDeviceType)
                {
                    case "SEUIC":
                        #region
                        try
                        {
                            if (SEUIC.D300CS.D300SysUI.GetWifiStatus())
                            {
                                if (SEUIC.D300CS.D300SysUI.CheckNetworkStatus())
                                {
                                    nLevel = SEUIC.D300CS.D300SysUI.GetWifiStrength();
                                    // Strength 1 or 2 shows bad, 3 shows middle, and 4 or any
                                    // other value shows good.
                                    if (nLevel == 1)
                                    {
                                        safeSetWifiPicture(CALMEVIA.Properties.Resources.calmevia_button_wireless_rssi_bad);
                                    }
                                    else if (nLevel == 2)
                                    {
                                        safeSetWifiPicture(CALMEVIA.Properties.Resources.calmevia_button_wireless_rssi_bad);
                                    }
                                    else if (nLevel == 3)
                                    {
                                        safeSetWifiPicture(CALMEVIA.Properties.Resources.calmevia_button_wireless_rssi_middle);
                                    }
                                    else if (nLevel == 4)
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
                                    // Wi-Fi on but the network check failing shows disconnected;
                                    // when Wi-Fi is off the icon is left as it was.
                                    safeSetWifiPicture(CALMEVIA.Properties.Resources.calmevia_button_wireless_disconnected);
                                }
                            }
                        }
                        catch (Exception)
                        {

                        }
                        // Refreshes bCP on the UI thread before the case-3 icon below depends on
                        // it.
                        safeClickButton();
                        try
                        {
                            int status = SEUIC.D300CS.D300SysUI.GetCurrentIM();
                            switch (status)
                            {
                                case 1:
                                    safeSetInputModePicture(CALMEVIA.Properties.Resources.calmevia_button_input_123);
                                    break;
                                case 2:
                                    safeSetInputModePicture(CALMEVIA.Properties.Resources.calmevia_button_input_A);
                                    break;
                                case 3:
                                    // Input method 3 shows the upper-case icon while caps lock is
                                    // on and the lower-case icon otherwise.
                                    if (bCP)
                                    {
                                        safeSetInputModePicture(CALMEVIA.Properties.Resources.calmevia_button_input_A);
                                    }
                                    else
                                    {
                                        safeSetInputModePicture(CALMEVIA.Properties.Resources.calmevia_button_input_abc);
                                    }
                                    break;
                                case 4:
                                    safeSetInputModePicture(CALMEVIA.Properties.Resources.calmevia_button_input_handwrite);
                                    break;
                                default:
                                    safeSetInputModePicture(CALMEVIA.Properties.Resources.calmevia_button_input_123);
                                    break;
                            }
                        }
                        catch (Exception)
                        {
                            safeSetInputModePicture(CALMEVIA.Properties.Resources.calmevia_button_input_123);
                        }
                        break;
                        #endregion
                    case "UROVO":
                        #region
                        try
                        {
                            if (Urovo.Device.GetWlanPowerStatus() == 1)
                            {
                                nLevel = Urovo.Device.GetWlanSignalStrength();
                                // Examples: 0 shows disconnected, -50 good, -60 middle (the range
                                // -75 to -55 includes both ends), -80 bad.
                                if (nLevel == 0)
                                {
                                    safeSetWifiPicture(CALMEVIA.Properties.Resources.calmevia_button_wireless_disconnected);
                                }
                                else if (nLevel > -55)
                                {
                                    safeSetWifiPicture(CALMEVIA.Properties.Resources.calmevia_button_wireless_rssi_good);
                                }
                                else if ((nLevel <= -55) && (nLevel >= -75))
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
                                case 0:              // 数字输入
                                    safeSetInputModePicture(CALMEVIA.Properties.Resources.calmevia_button_input_123);
                                    break;
                                case 1:                //小写字母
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
                        catch (Exception)
                        {
                            safeSetInputModePicture(CALMEVIA.Properties.Resources.calmevia_button_input_123);
                        }
                        break;
                        #endregion
                    default:
                        break;
                }
            }
            #endregion
        }

        /// <summary>
        /// Called from the ticker thread. Invoke runs the lambda on the UI thread and waits for it;
        /// a call already on the UI thread sets the image directly.
        /// </summary>
        private void safeSetWifiPicture(Bitmap bmpFile)
        {
            #region
            if (this.pBWiFi.InvokeRequired)
            {
                // Create the delegate.
                _SafeSetWifiPictureCall SafeSetWifiPictureCall = (bmpfile) => { pBWiFi.Image = bmpfile; };
                // Invoke the delegate.
                this.pBWiFi.Invoke(SafeSetWifiPictureCall, new object[] { bmpFile });
            }
            else
                this.pBWiFi.Image = bmpFile;
            #endregion
        }

        /// <summary>
        /// Same marshalling pattern as safeSetWifiPicture, for the clock label.
        /// </summary>
        private void safeSetTimeText(string strText)
        {
            #region
            if (this.lbTime.InvokeRequired)
            {
                // Create the delegate.
                _SafeSetTimeTextCall SafeSetTimeTextCall = (strtext) => { lbTime.Text = strtext; };
                // Invoke the delegate.
                this.lbTime.Invoke(SafeSetTimeTextCall, new object[] { strText });
            }
            else
                this.lbTime.Text = strText;
            #endregion
        }

        /// <summary>
        /// Same marshalling pattern, for the input-mode icon.
        /// </summary>
        private void safeSetInputModePicture(Bitmap bmpFile)
        {
            #region
            if (this.pBInputMode.InvokeRequired)
            {
                // Create the delegate.
                _SafeSetInputModePictureCall SafeSetInputModePictureCall = (bmpfile) => { pBInputMode.Image = bmpfile; };
                // Invoke the delegate.
                this.pBInputMode.Invoke(SafeSetInputModePictureCall, new object[] { bmpFile });
            }
            else
                this.pBInputMode.Image = bmpFile;
            #endregion
        }

        //在该类所在线程中对caps按钮进行处理
        private void safeClickButton()
        {
            #region
            if (this.InvokeRequired)
            {
                // Create the delegate.
                _SafeClickButtonCall SafeClickButtonCall = () => { pBCaps_Click(null, null); };
                // Invoke the delegate.
                this.Invoke(SafeClickButtonCall);
            }
            else
                pBCaps_Click(null, null);
            #endregion
        }

        /// <summary>
        /// pBCaps is hidden, so this usually runs through safeClickButton; it only copies
        /// Win32Api.CapsLock into bCP.
        /// </summary>
        private void pBCaps_Click(object sender, EventArgs e)
        {
            #region
            if (Win32Api.CapsLock)
            {
                bCP = true;
            }
            else
            {
                bCP = false;
            }
            #endregion
        }

        /// <summary>
        /// Acts only on the second device type. Because bIM starts false, the first click selects
        /// input method index 2 and the next one returns to number input. Errors are swallowed and
        /// then leave bIM unchanged.
        /// </summary>
        private void pBInputMode_Click(object sender, EventArgs e)
        {
            #region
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
            #endregion
        }

        private void pBSync_Click(object sender, EventArgs e)
        {
            #region
            // Acts only when switching from asynchronous mode. Clearing the box removes any
            // queued-request confirmation text.
            if (bSync == false)
            {
                pBAsync.Image = CALMEVIA.Properties.Resources.calmevia_button_async_disable;
                pBSync.Image = CALMEVIA.Properties.Resources.calmevia_button_sync_enable;
                pBCheckAsyncUD.Visible = false;
                tBSerialNumbers.Text = "";
                bSync = true;
            }
            #endregion
        }

        private void pBAsync_Click(object sender, EventArgs e)
        {
            #region
            //将工作状态切换到异步状态
            if (bSync == true)
            {
                // Shows the button for viewing queued data and clears the box.
                pBAsync.Image = CALMEVIA.Properties.Resources.calmevia_button_async_enable;
                pBSync.Image = CALMEVIA.Properties.Resources.calmevia_button_sync_disable;
                pBCheckAsyncUD.Visible = true;
                tBSerialNumbers.Text = "";
                bSync = false;
            }
            #endregion
        }
        private void pBCheckAsyncUD_Click(object sender, EventArgs e)
        {
            #region
            // Views the records queued under "P98", the same key pBOK_Click saves them under.
            CheckUploadDataForm frmCHP = new CheckUploadDataForm("P98", "批量到货-查看异步数据");
            frmCHP.ShowDialog();
            #endregion
        }

        /// <summary>
        /// Called from pBOK_Click, which already runs on the UI thread, so it normally takes the
        /// direct branch.
        /// </summary>
        private void safeClickAsyncButton()
        {
            #region
            if (this.InvokeRequired)
            {
                // Create the delegate.
                _SafeClickAsyncButtonCall SafeClickAsyncButtonCall = () => { pBAsync_Click(null, null); };
                // Invoke the delegate.
                this.Invoke(SafeClickAsyncButtonCall);
            }
            else
                pBAsync_Click(null, null);
            #endregion
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region
        /// <summary>
        /// Lays out the 240x320 screen. Images are assigned in Load, not here. The "司机" item added
        /// to cbDriver is index 0, which pBOK_Click treats as no driver and which pushes real
        /// drivers to index 1 and up.
        /// </summary>
        private void InitializeComponent()
        {
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.pbBranchImportBatchSubmit = new System.Windows.Forms.PictureBox();
            this.pBCaps = new System.Windows.Forms.PictureBox();
            this.pBInputMode = new System.Windows.Forms.PictureBox();
            this.lbTime = new System.Windows.Forms.Label();
            this.pBBT = new System.Windows.Forms.PictureBox();
            this.pBWiFi = new System.Windows.Forms.PictureBox();
            this.pbDriverDown = new System.Windows.Forms.PictureBox();
            this.cbDriver = new System.Windows.Forms.ComboBox();
            this.pBCancel = new System.Windows.Forms.PictureBox();
            this.pBOK = new System.Windows.Forms.PictureBox();
            this.lbNameAndBranch = new System.Windows.Forms.Label();
            this.tBSerialNumbers = new System.Windows.Forms.TextBox();
            this.pBAsync = new System.Windows.Forms.PictureBox();
            this.pBSync = new System.Windows.Forms.PictureBox();
            this.pBCheckAsyncUD = new System.Windows.Forms.PictureBox();
            this.SuspendLayout();
            //本页大小尺寸
            this.pbBranchImportBatchSubmit.Location = new System.Drawing.Point(0, 0);
            this.pbBranchImportBatchSubmit.Name = "pbBranchImportBatchSubmit";
            this.pbBranchImportBatchSubmit.Size = new System.Drawing.Size(240, 320);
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
            // lbTime
            // 
            this.lbTime.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(154)))), ((int)(((byte)(255)))));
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
            // pbDriverDown
            // 
            this.pbDriverDown.Location = new System.Drawing.Point(188, 65);
            this.pbDriverDown.Name = "pbDriverDown";
            this.pbDriverDown.Size = new System.Drawing.Size(37, 26);
            this.pbDriverDown.Click += new System.EventHandler(this.pbDriverDown_Click);
            // 
            // cbDriver
            // 
            this.cbDriver.Font = new System.Drawing.Font("Microsoft Sans Serif", 16F, System.Drawing.FontStyle.Bold);
            this.cbDriver.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(2)))), ((int)(((byte)(51)))), ((int)(((byte)(143)))));
            this.cbDriver.Items.Add("司机");
            this.cbDriver.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbDriver.Location = new System.Drawing.Point(72, 66);
            this.cbDriver.Name = "cbDriver";
            this.cbDriver.Size = new System.Drawing.Size(135, 31);
            this.cbDriver.TabIndex = 48;
            this.cbDriver.SelectedIndexChanged += new System.EventHandler(this.cbDriver_SelectedIndexChanged);
            this.cbDriver.GotFocus += new System.EventHandler(this.cbDriver_GotFocus);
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
            // tBSerialNumbers
            // 
            this.tBSerialNumbers.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.tBSerialNumbers.Location = new System.Drawing.Point(14, 130);
            this.tBSerialNumbers.Multiline = true;
            this.tBSerialNumbers.Name = "tBSerialNumbers";
            this.tBSerialNumbers.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.tBSerialNumbers.Size = new System.Drawing.Size(213, 123);
            this.tBSerialNumbers.TabIndex = 52;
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
            this.pBCheckAsyncUD.Location = new System.Drawing.Point(146, 32);
            this.pBCheckAsyncUD.Name = "pBCheckAsyncUD";
            this.pBCheckAsyncUD.Size = new System.Drawing.Size(79, 28);
            this.pBCheckAsyncUD.Visible = false;
            this.pBCheckAsyncUD.Click += new System.EventHandler(this.pBCheckAsyncUD_Click);
            // 
            // BranchImportBatchSubmitForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(240, 320);
            this.Controls.Add(this.pBCheckAsyncUD);
            this.Controls.Add(this.pBAsync);
            this.Controls.Add(this.pBSync);
            this.Controls.Add(this.pBCancel);
            this.Controls.Add(this.pBOK);
            this.Controls.Add(this.lbNameAndBranch);
            this.Controls.Add(this.tBSerialNumbers);
            this.Controls.Add(this.pBCaps);
            this.Controls.Add(this.pBInputMode);
            this.Controls.Add(this.lbTime);
            this.Controls.Add(this.pBBT);
            this.Controls.Add(this.pBWiFi);
            this.Controls.Add(this.pbDriverDown);
            this.Controls.Add(this.cbDriver);
            this.Controls.Add(this.pbBranchImportBatchSubmit);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "BranchImportBatchSubmitForm";
            this.Text = "批量到货";
            this.Load += new System.EventHandler(this.BranchImportBatchSubmitForm_Load);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.BranchImportBatchSubmitForm_KeyDown);
            ResumeLayout(false);
        }

        #endregion

        /// <summary>
        /// Delegates for the Invoke calls in the safe* helpers; each signature matches the lambda
        /// assigned to it.
        /// </summary>
        private delegate void _SafeSetWifiPictureCall(Bitmap bmpFile);

        private delegate void _SafeSetTimeTextCall(string strText);

        private delegate void _SafeSetInputModePictureCall(Bitmap bmpFile);

        private delegate void _SafeQuitCall();

        private delegate void _SafeClickButtonCall();

        private delegate void _SafeClickAsyncButtonCall();

    }
}
