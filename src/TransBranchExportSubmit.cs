/*
 * Runs a scanning screen that posts each code, with a chosen destination, driver and truck, to a
 * server under operation code "P14". It keeps a persisted count of codes answered with status
 * 000000. The three drop-down lists load from server XML on first use, and their id arrays are
 * indexed by combo position minus one, since position 0 is a fixed placeholder. In sync mode the
 * XML reply goes to HandleSubmitSuccess, which may print, vibrate, play audio or open a popup that
 * posts a follow-up URL. In async mode, or after the network is lost, scans are queued instead,
 * while background threads refresh status icons and await the quit event.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;
using System.Runtime.InteropServices;
using System.Collections;
using Microsoft.Win32;
using System.Text;
using SEUIC.D300CS;
using System.Threading;

namespace CALMEVIA
{
    /// <summary>
    /// The form reads Win32Api.strDeviceType to choose device-specific calls; any value other than
    /// the two handled strings skips the Wi-Fi, Bluetooth and input-mode setup and polling.
    /// </summary>
    public class TransBranchExportSubmit : Form
    {
        #region Default
        private MainMenu mainMenu1;
        #endregion

        /// <summary>
        /// Shared query string, rebuilt by the Enter handler and by each list loader, so it holds
        /// whichever request was built last.
        /// </summary>
        string strParam;
        /// <summary>
        /// Prefixes every query string, with the operation name directly after it, as in
        /// "&amp;requestparam=selectdriverlist".
        /// </summary>
        string strR = "&requestparam=";
        /// <summary>
        /// Parameter name for the scanned code; the Enter path puts the code right after it, while
        /// the offline-load path puts it last with no value.
        /// </summary>
        string strN = "&cwb=";
        string strUserName, strAuthToken, strRealName, strBranchName;
        /// <summary>
        /// strStatusCode and strHttpResponse are fields written by the Enter handler and the list
        /// loaders; the reply thread uses its own locals with the same names instead.
        /// </summary>
        string strStatusCode, strErrorInfo, strHttpResponse = "";
        /// <summary>
        /// Destination ids: element i belongs to combo item i + 1, because item 0 is the
        /// placeholder added in InitializeComponent. Stays null until GetDestStationList receives a
        /// non-empty reply.
        /// </summary>
        string[] pstrDestStationID = null;
        /// <summary>
        /// Driver ids, indexed the same way: combo item n maps to element n - 1.
        /// </summary>
        string[] pstrDriverID = null;
        /// <summary>
        /// Truck ids, indexed like the other two arrays.
        /// </summary>
        string[] pstrTruckID = null;

        /// <summary>
        /// Per-station counters, sized with the destination list and zeroed as each station id is
        /// read.
        /// </summary>
        int[] piDestStationScanSuccessCount = null;
        int[] piDestStationScanFailedCount = null;
        /// <summary>
        /// Ids picked for the current submission, taken from the combos on each Enter press or
        /// offline-load tap.
        /// </summary>
        string strDestStationIDsubmit, strTruckIDsubmit, strDriverIDsubmit;

        string strBatchNoKey;
        /// <summary>
        /// Zero-based position of the destination last used or chosen.
        /// cbDestStation_SelectedIndexChanged compares against it to decide whether to clear the
        /// result label. It starts at 0, the same value the first real station maps to.
        /// </summary>
        int iDestStationSelectedIndex;

        /// <summary>
        /// Set only after a list loads without error, so a failed or empty reply lets the next
        /// focus or arrow tap retry the request.
        /// </summary>
        bool bDestStationListReady, bDriverListReady, bTruckListReady;

        /// <summary>
        /// Read from the registry in the Load handler; each becomes true only when its stored value
        /// is 1 and otherwise keeps the default false.
        /// </summary>
        bool bPlaySound, bPrint;
        /// <summary>
        /// true posts scans immediately; false hands them to the async queue. pBSync_Click and
        /// pBAsync_Click switch it.
        /// </summary>
        bool bSync = true;
        StringBuilder sbSubmitOrder;
        StringBuilder sbCancelOrder;

        /// <summary>
        /// The first thread polls clock, signal and input mode once a second; the second waits for
        /// the quit event. Both are marked as background threads so they do not keep the process
        /// alive.
        /// </summary>
        Thread thTRDWifi = null;
        Thread thTRDQuit = null;

        /// <summary>
        /// Stores the login details for later requests. strAuthToken goes into every server call
        /// made from this form, and the bottom label joins the company info, branch name and real
        /// name.
        /// </summary>
        public TransBranchExportSubmit(string strUName, string strAToken, string strRName, string strBName)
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
        /// Sets button images, reads device radio and keyboard state, and selects each combo's
        /// placeholder. It then loads the print and sound options, starts both background threads
        /// and offers to resume an earlier count.
        /// </summary>
        private void TransBranchExportSubmit_Load(object sender, EventArgs e)
        {
            pbDriverDown.Image = CALMEVIA.Properties.Resources.calmevia_import_down;
            pbTruckDown.Image = CALMEVIA.Properties.Resources.calmevia_import_down;
            pbDestStationDown.Image = CALMEVIA.Properties.Resources.calmevia_import_down;

            pBTransBranchFinishExportSubmit.Image = CALMEVIA.Properties.Resources.calmevia_branch_finishimport_submit;

            pBAsync.Image = CALMEVIA.Properties.Resources.calmevia_button_async_disable;
            pBSync.Image = CALMEVIA.Properties.Resources.calmevia_button_sync_enable;
            pBCheckAsyncUD.Image = CALMEVIA.Properties.Resources.calmevia_check_async_upload_data;
            pBLoadOfflineData.Image = CALMEVIA.Properties.Resources.calmevia_load_offline_data;

            // The device type is compared as an exact string, so any other value leaves the Wi-Fi,
            // Bluetooth and input-mode icons unset.
            switch (Win32Api.strDeviceType)
            {
                case "UROVO":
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

                        // If Bluetooth is already on, the icon shows connected only when the
                        // printer SDK opens its port. If it is off, the module is switched on but
                        // the icon stays closed either way, and an error dialog appears only when
                        // switching on fails.
                        if (Urovo.Device.GetBthPowerStatus() == 1)
                        {
                            if (JQSDK_ZH.JQSDK_JPL.jq_printer_open(8, 115200) == false)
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
                            if (Urovo.Device.EnableBthModule() == false)
                            {
                                pBBT.Image = CALMEVIA.Properties.Resources.calmevia_button_bt_closed;
                                MessageErrorInfoForm messageErrorInfoForm1 = new MessageErrorInfoForm("打开蓝牙模块失败", "", "确定", "");
                                messageErrorInfoForm1.Location = new Point(20, 89);
                                messageErrorInfoForm1.ShowDialog();

                            }
                            else
                            {
                                pBBT.Image = CALMEVIA.Properties.Resources.calmevia_button_bt_closed;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // Any failure in the device calls above shows both radios as closed.
                        pBWiFi.Image = CALMEVIA.Properties.Resources.calmevia_button_wireless_closed;
                        pBBT.Image = CALMEVIA.Properties.Resources.calmevia_button_bt_closed;
                    }

                    try
                    {
                        // UROVO keyboard modes: 0 maps to the 123 image, 1 to abc and 2 to A; any
                        // other value or an exception falls back to 123.
                        switch (Urovo.Device.GetKeyboardMode())
                        {
                            case 0://123
                                pBInputMode.Image = CALMEVIA.Properties.Resources.calmevia_button_input_123;
                                break;
                            case 1://abc
                                pBInputMode.Image = CALMEVIA.Properties.Resources.calmevia_button_input_abc;
                                break;
                            case 2://A
                                pBInputMode.Image = CALMEVIA.Properties.Resources.calmevia_button_input_A;
                                break;
                            default:
                                pBInputMode.Image = CALMEVIA.Properties.Resources.calmevia_button_input_123;
                                break;
                        }
                    }
                    catch (Exception ex)
                    {
                        pBInputMode.Image = CALMEVIA.Properties.Resources.calmevia_button_input_123;
                    }
                    break;
                case "SEUIC":
                    try
                    {
                        // Same sequence as the UROVO branch through the D300SysUI calls, except
                        // that Wi-Fi status comes back as a bool.
                        if (D300SysUI.GetWifiStatus() == true)
                            pBWiFi.Image = CALMEVIA.Properties.Resources.calmevia_button_wireless;
                        else
                        {
                            pBWiFi.Image = CALMEVIA.Properties.Resources.calmevia_button_wireless_closed;
                        }
                        if (D300SysUI.BTGetStatus() == 1)
                        {
                            if (JQSDK_ZH.JQSDK_JPL.jq_printer_open(8, 115200) == false)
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
                            if (D300SysUI.BTEnable() == false)
                            {
                                pBBT.Image = CALMEVIA.Properties.Resources.calmevia_button_bt_closed;
                                MessageErrorInfoForm messageErrorInfoForm1 = new MessageErrorInfoForm("打开蓝牙模块失败", "", "确定", "");
                                messageErrorInfoForm1.Location = new Point(20, 89);
                                messageErrorInfoForm1.ShowDialog();

                            }
                            else
                            {
                                pBBT.Image = CALMEVIA.Properties.Resources.calmevia_button_bt_closed;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        pBWiFi.Image = CALMEVIA.Properties.Resources.calmevia_button_wireless_closed;
                        pBBT.Image = CALMEVIA.Properties.Resources.calmevia_button_bt_closed;
                    }
                    break;
                default:
                    break;
            }

            pBTransBanchExport.Image = CALMEVIA.Properties.Resources.calmevia_bg_trans_branch_export_submit;
            pBTransBanchExportDetail.Image = CALMEVIA.Properties.Resources.calmevia_bg_trans_branch_export_submit_detail;

            // Index 0 is the placeholder item each combo gets in InitializeComponent, and the scan
            // handler treats it as nothing chosen.
            cbDestStation.SelectedIndex = 0;
            cbDriver.SelectedIndex = 0;
            cbTruck.SelectedIndex = 0;

            // The key is opened writable, and SelectPlaySound and SelectPrint are cast to int and
            // compared with 1.
            RegistryKey reg = Registry.LocalMachine.OpenSubKey("Software\\CALMEVIA30", true);
            if ((int)reg.GetValue("SelectPlaySound") == 1)
                bPlaySound = true;
            if ((int)reg.GetValue("SelectPrint") == 1)
                bPrint = true;
            // The threads start after the options are read and before the resume prompt, so the
            // icons are polled from here on, including while that prompt is open.
            thTRDWifi = new Thread(WifiRSSIThread);//信号线程
            thTRDWifi.IsBackground = true;
            thTRDWifi.Start();

            thTRDQuit = new Thread(QuitThread);
            thTRDQuit.IsBackground = true;
            thTRDQuit.Start();

            // Puts the cursor in the scan box so the first scan lands there.
            tBSerialNumber.Focus();

            // Persisted per-operation counter; a positive value means scans were counted before.
            // Answering yes keeps and shows it, answering no resets it. Example: stored 5 and no
            // gives a counter of 0 and the label "0".
            int iHandledNum = Win32Api.GetHandledSerialNum("P14");
            if (iHandledNum > 0)
            {
                MessageErrorInfoForm messageContinueForm = new MessageErrorInfoForm("上次操作未完成，是否继续？", "", "是", "否");
                messageContinueForm.Location = new Point(20, 89);
                messageContinueForm.ShowDialog();
                if (messageContinueForm.bOK)
                {
                    lbSuccessCwbNum.Text = iHandledNum.ToString();
                    return;
                }
                Win32Api.SetHandledSerialNum("P14", 0);
                lbSuccessCwbNum.Text = "0";
                return;
            }
            lbSuccessCwbNum.Text = iHandledNum.ToString();
        }

        /// <summary>
        /// Blocks on Win32Api.mQuitEvent, which lives outside this form, and closes the form once
        /// it is signalled.
        /// </summary>
        private void QuitThread()
        {
            Win32Api.mQuitEvent.WaitOne();
            safeQuit();
        }

        private delegate void _SafeQuitCall();
        /// <summary>
        /// Stops the polling thread first so it makes no more Invoke calls into the closing form.
        /// It then closes on the UI thread, through Invoke when reached from QuitThread.
        /// </summary>
        private void safeQuit()
        {
            thTRDWifi.Abort();
            if (InvokeRequired == true)
            {
                _SafeQuitCall del = new _SafeQuitCall(() =>
                {
                    Close();
                });
                Invoke(del);
            }
            else
            {
                Close();
            }
        }

        /// <summary>
        /// Loops until aborted, sleeping one second per pass, and refreshes the clock label, then
        /// the Wi-Fi and input-mode icons for the current device. All UI changes go through the
        /// safeSet helpers because this runs off the UI thread.
        /// </summary>
        private void WifiRSSIThread()
        {
            while (true)
            {
                Thread.Sleep(1000);
                int rssi;

                DateTime dt = new DateTime();
                dt = System.DateTime.Now;
                // The "t" format gives the short time pattern of the current culture.
                string strTime = dt.ToString("t");
                safeSetTimeText(strTime);

                switch (Win32Api.strDeviceType)
                {
                    case "SEUIC":
                        try
                        {
                            if (D300SysUI.GetWifiStatus() == true)
                            {
                                if (D300SysUI.CheckNetworkStatus() == true)
                                {
                                    rssi = D300SysUI.GetWifiStrength();

                                    // SEUIC levels: 1 and 2 show the bad icon, 3 the middle one,
                                    // and 4 or any other value the good one. With Wi-Fi off the
                                    // icon is left as it was, and a lost network shows the
                                    // disconnected icon.
                                    if (rssi == 1)
                                        safeSetWifiPicture(CALMEVIA.Properties.Resources.calmevia_button_wireless_rssi_bad);
                                    else if (rssi == 2)
                                        safeSetWifiPicture(CALMEVIA.Properties.Resources.calmevia_button_wireless_rssi_bad);
                                    else if (rssi == 3)
                                        safeSetWifiPicture(CALMEVIA.Properties.Resources.calmevia_button_wireless_rssi_middle);
                                    else if (rssi == 4)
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
                        }

                        // Refreshes bCP from Win32Api.CapsLock before the input mode is read,
                        // because case 3 below picks its image from bCP.
                        safeClickButton();
                        try
                        {
                            // SEUIC input modes run from 1 to 4, a different scale from the UROVO
                            // keyboard modes further down. Mode 3 shows A when bCP is set and abc
                            // otherwise, and mode 4 shows the handwriting image.
                            switch (D300SysUI.GetCurrentIM())
                            {
                                case 1://123
                                    safeSetInputModePicture(CALMEVIA.Properties.Resources.calmevia_button_input_123);
                                    break;
                                case 2://A
                                    safeSetInputModePicture(CALMEVIA.Properties.Resources.calmevia_button_input_A);
                                    break;
                                case 3://abc
                                    if (bCP)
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
                        catch (Exception ex)
                        {
                            safeSetInputModePicture(CALMEVIA.Properties.Resources.calmevia_button_input_123);
                        }
                        break;
                    case "UROVO":
                        try
                        {
                            if (Urovo.Device.GetWlanPowerStatus() == 1)
                            {
                                // UROVO strength is compared as a signed value: 0 shows
                                // disconnected, above -55 good, -55 to -75 inclusive middle, and
                                // below -75 bad. Example: -60 falls in the middle band and -80 in
                                // the bad one.
                                rssi = Urovo.Device.GetWlanSignalStrength();
                                if (rssi == 0)
                                {
                                    safeSetWifiPicture(CALMEVIA.Properties.Resources.calmevia_button_wireless_disconnected);
                                }
                                else if (rssi > -55)
                                {
                                    safeSetWifiPicture(CALMEVIA.Properties.Resources.calmevia_button_wireless_rssi_good);
                                }
                                else if ((rssi <= -55) && (rssi >= -75))
                                {
                                    safeSetWifiPicture(CALMEVIA.Properties.Resources.calmevia_button_wireless_rssi_middle);
                                }
                                else
                                {
                                    safeSetWifiPicture(CALMEVIA.Properties.Resources.calmevia_button_wireless_rssi_bad);
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                        }

                        try
                        {
                            switch (Urovo.Device.GetKeyboardMode())
                            {
                                case 0://123
                                    safeSetInputModePicture(CALMEVIA.Properties.Resources.calmevia_button_input_123);
                                    break;
                                case 1://abc
                                    safeSetInputModePicture(CALMEVIA.Properties.Resources.calmevia_button_input_abc);
                                    break;
                                case 2://A
                                    safeSetInputModePicture(CALMEVIA.Properties.Resources.calmevia_button_input_A);
                                    break;
                                default:
                                    safeSetInputModePicture(CALMEVIA.Properties.Resources.calmevia_button_input_123);
                                    break;
                            }
                        }
                        catch (Exception ex)
                        {
                            safeSetInputModePicture(CALMEVIA.Properties.Resources.calmevia_button_input_123);
                        }
                        break;
                    default:
                        break;
                }
            }
        }
        /// <summary>
        /// Tracks the last SEUIC toggle made in pBInputMode_Click, not the mode the device actually
        /// reports.
        /// </summary>
        bool bIM = false;
        /// <summary>
        /// Copy of Win32Api.CapsLock set by pBCaps_Click; it decides between the A and abc images.
        /// </summary>
        bool bCP = false;
        bool bScanOrder = false;
        private delegate void _SafeSetInputModePictureCall(Bitmap bmpFile);
        /// <summary>
        /// Each safeSet helper follows the same pattern. Off the UI thread it marshals the
        /// assignment through Invoke, which waits until the UI thread has run it; on the UI thread
        /// it assigns directly.
        /// </summary>
        private void safeSetInputModePicture(Bitmap bmpFile)
        {
            if (pBInputMode.InvokeRequired == true)
            {
                _SafeSetInputModePictureCall del = new _SafeSetInputModePictureCall((Bitmap bmpfile) =>
                {
                    pBInputMode.Image = bmpfile;
                });
                pBInputMode.Invoke(del, new object[] { bmpFile });
            }
            else
            {
                pBInputMode.Image = bmpFile;
            }
        }

        private delegate void _SafeSetWifiPictureCall(Bitmap bmpFile);
        /// <summary>
        /// Called only from WifiRSSIThread, so the Invoke branch is the one normally taken.
        /// </summary>
        private void safeSetWifiPicture(Bitmap bmpFile)
        {
            if (pBWiFi.InvokeRequired == true)
            {
                _SafeSetWifiPictureCall del = new _SafeSetWifiPictureCall((Bitmap bmpfile) =>
                {
                    pBWiFi.Image = bmpfile;
                });
                pBWiFi.Invoke(del, new object[] { bmpFile });
            }
            else
            {
                pBWiFi.Image = bmpFile;
            }
        }

        private delegate void _SafeSetTimeTextCall(string strText);
        /// <summary>
        /// Receives the formatted time from WifiRSSIThread once per pass.
        /// </summary>
        private void safeSetTimeText(string strText)
        {
            if (lbTime.InvokeRequired == true)
            {
                _SafeSetTimeTextCall del = new _SafeSetTimeTextCall((string strtext) =>
                {
                    lbTime.Text = strtext;
                });
                lbTime.Invoke(del, new object[] { strText });
            }
            else
            {
                lbTime.Text = strText;
            }
        }

        /// <summary>
        /// Form-level key handler that still receives keys while the scan box has focus, because
        /// KeyPreview is set in InitializeComponent. Enter submits the code in tBSerialNumber,
        /// Escape closes the form, and F11 or F12 toggles the on-screen input panel.
        /// </summary>
        private void TransBranchExportSubmit_KeyDown(object sender, KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                case Keys.Enter:
                    string strCwb = tBSerialNumber.Text;
                    // An empty box does nothing, and the placeholder destination stops with a
                    // prompt before any id lookup.
                    if (strCwb == "") return;
                    if (cbDestStation.SelectedIndex == 0)
                    {
                        MessageErrorInfoForm messageErrorInfoForm1 = new MessageErrorInfoForm("请选择站点！", "", "确定", "");
                        messageErrorInfoForm1.Location = new Point(20, 89);
                        messageErrorInfoForm1.ShowDialog();
                        return;
                    }
                    // Combo positions are shifted by one against the id arrays. Example:
                    // SelectedIndex 3 reads pstrDestStationID[2] and sets
                    // iDestStationSelectedIndex to 2.
                    strDestStationIDsubmit = pstrDestStationID[cbDestStation.SelectedIndex - 1];
                    iDestStationSelectedIndex = cbDestStation.SelectedIndex - 1;
                    // With no truck chosen, an empty truck id is sent.
                    if (cbTruck.SelectedIndex == 0)
                        strTruckIDsubmit = "";
                    else
                        strTruckIDsubmit = pstrTruckID[cbTruck.SelectedIndex - 1];

                    string requestHead = "";

                    string branchid = "&branchid=";
                    string driverid = "&driverid=";
                    string truckid = "&truckid=";
                    string baleno = "&baleno=";

                    string strErrorInfo = "";
                    string strPrintInfo = "";
                    string strShouldShock = "";
                    string strWavPath = "";

                    // With no driver, the request head carries 0 while the parameter carries -1.
                    // Example: station "12" gives the head "0_12_0_P14", and driver "7" would give
                    // "0_12_7_P14".
                    if (cbDriver.SelectedIndex == 0)
                    {
                        strDriverIDsubmit = "-1";
                        requestHead = "0_" + strDestStationIDsubmit + "_0_P14";
                    }
                    else
                    {
                        strDriverIDsubmit = pstrDriverID[cbDriver.SelectedIndex - 1];
                        requestHead = "0_" + strDestStationIDsubmit + "_" + strDriverIDsubmit + "_P14";
                    }

                    // Example with code "A1", station "12", no driver and no truck:
                    // "&requestparam=transbranchexport_submit&cwb=A1&branchid=12&driverid=-1&truckid=&baleno=".
                    // The bale number is always empty on this path.
                    strParam = strR + "transbranchexport_submit" + strN + strCwb + branchid + strDestStationIDsubmit + driverid + strDriverIDsubmit + truckid + strTruckIDsubmit + baleno;

                    if (bSync == true)
                    {
                        // The call returns the reply text, so the handler waits on the UI thread
                        // until a reply arrives or the timeout ends.
                        strHttpResponse = Win32Api.HttpSubmitRequest(requestHead, strAuthToken, strParam, 10000, true);
                        // An empty response means the 10 s request got nothing back. A second 5 s
                        // check then decides the mode. Only if that check is also empty does the
                        // form switch to async mode and queue this scan. Otherwise an error is
                        // shown and the scan is left in the box for a retry.
                        if (strHttpResponse.Length == 0)
                        {
                            if (Win32Api.HttpSubmitRequestTime(5000, true).Length == 0)
                            {
                                MessageErrorInfoForm mei = new MessageErrorInfoForm("网络断开,进入异步模式!", "", "确定", "");
                                mei.Location = new Point(20, 89);
                                mei.ShowDialog();

                                // Switches the form to async mode before queueing, so later scans
                                // skip the network until the user picks sync again.
                                safeClickAsyncButton();
                                // The queue call returns text only on failure, and that text is
                                // shown as is.
                                string strSaveAsyncStatus = Win32Api.SaveAsyncOperateTypeAndSerialNumber("P14", strCwb, requestHead, strAuthToken, strParam);
                                if (strSaveAsyncStatus != "")
                                {
                                    MessageErrorInfoForm messageErrorInfoForm1 = new MessageErrorInfoForm(strSaveAsyncStatus, "", "确定", "");
                                    messageErrorInfoForm1.Location = new Point(20, 89);
                                    messageErrorInfoForm1.ShowDialog();
                                }
                                else
                                {
                                    safeSetOrderNumberText("单号：" + strCwb + "已提交后台异步提交");
                                }
                            }
                            else
                            {
                                MessageErrorInfoForm mei2 = new MessageErrorInfoForm("提交失败,请重试!", "", "确定", "");
                                mei2.Location = new Point(20, 89);
                                mei2.ShowDialog();
                                return;
                            }

                            tBSerialNumber.Text = "";
                            return;
                        }

                        try
                        {
                            // If several statuscode elements appear, the last one wins.
                            XmlDocument xn = new XmlDocument();
                            xn.LoadXml(strHttpResponse);
                            XmlNodeList xnList = xn.GetElementsByTagName("statuscode");
                            foreach (XmlNode xn1 in xnList)
                            {
                                strStatusCode = xn1.InnerText;
                            }

                            // The result label is cleared first, so HandleSubmitSuccess writes
                            // into an empty label.
                            lbOrderNumber.Text = "";

                            // Status 000000 reads the persisted counter, adds one and stores it,
                            // then reads it back for the label. Example: a stored 4 becomes 5, and
                            // "5" is shown.
                            if (strStatusCode == "000000")
                            {
                                Win32Api.SetHandledSerialNum("P14", Win32Api.GetHandledSerialNum("P14") + 1);
                                lbSuccessCwbNum.Text = Win32Api.GetHandledSerialNum("P14").ToString();
                            }
                            // Runs for every parsed reply whatever its status, so server messages,
                            // printing and popups also apply to scans that were not accepted.
                            HandleSubmitSuccess(ref strErrorInfo, ref strPrintInfo, ref strShouldShock, ref strWavPath, xn, ref xnList);
                        }
                        catch (Exception ex)
                        {
                            // An XML or handling exception is shown in a dialog with its message
                            // and stack trace, and the box is still cleared below.
                            if (ex.Message != "ThreadAbortException")
                            {
                                MessageErrorInfoForm messageErrorInfoForm1 = new MessageErrorInfoForm(((object)ex.Message).ToString(), ex.Message + "\r\n" + ex.StackTrace + "\r\n", "确定", "");
                                messageErrorInfoForm1.Location = new Point(20, 89);
                                messageErrorInfoForm1.ShowDialog();
                            }
                        }
                    }
                    else
                    {
                        // Async mode queues the scan with the same head and parameters the sync
                        // path would have sent.
                        string strSaveAsyncStatus = Win32Api.SaveAsyncOperateTypeAndSerialNumber("P14", strCwb, requestHead, strAuthToken, strParam);
                        if (strSaveAsyncStatus != "")
                        {
                            MessageErrorInfoForm messageErrorInfoForm1 = new MessageErrorInfoForm(strSaveAsyncStatus, "", "确定", "");
                            messageErrorInfoForm1.Location = new Point(20, 89);
                            messageErrorInfoForm1.ShowDialog();
                        }
                        else
                        {
                            safeSetOrderNumberText("单号：" + strCwb + "已提交后台异步提交");
                        }
                    }
                    // Reached after a sync reply, a caught exception or an async save, leaving the
                    // box empty for the next scan.
                    tBSerialNumber.Text = "";
                    break;
                case Keys.Escape:
                    // Escape stops both background threads before closing.
                    thTRDQuit.Abort();
                    thTRDWifi.Abort();
                    this.Close();
                    break;
                case Keys.F11:
                case Keys.F12:
                    // Win32Api.bSIP is a shared flag; toggling it here keeps it in step with the
                    // panel state that pBWiFi_Click also changes.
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

        /// <summary>
        /// This sends strUrl as a complete URL on a background thread. UI updates go through the
        /// safe setters. An empty reply is dropped without any message.
        /// </summary>
        private void HttpSubmitRequestThread(string strUrl)
        {
            XmlDocument xn = null;
            XmlNodeList xnList = null;
            string strErrorInfo = "";
            string strPrintInfo = "";
            string strShouldShock = "";
            string strWavPath = "";
            // This local starts empty, so a reply without a statuscode element is never counted.
            string strStatusCode = "";

            // Unlike the Enter path, the URL taken from the popup is sent whole, with no request
            // head or query assembly.
            string strHttpResponse = Win32Api.HttpSubmitRequestURL(strUrl, strAuthToken, 10000);
            if (strHttpResponse.Length == 0)
            {
                return;
            }
            try
            {
                xn = new XmlDocument();
                xn.LoadXml(strHttpResponse);
                xnList = xn.GetElementsByTagName("statuscode");
                foreach (XmlNode xn1 in xnList)
                {
                    strStatusCode = xn1.InnerText;
                }

                // Goes through the helper because this method runs on its own thread, and the
                // counter label below does the same.
                this.safeSetOrderNumberText("");

                if (strStatusCode == "000000")
                {
                    Win32Api.SetHandledSerialNum("P14", Win32Api.GetHandledSerialNum("P14") + 1);
                    this.safeSetFinishSubmitInfoText(Win32Api.GetHandledSerialNum("P14").ToString());
                }
                // Handled by the same routine as a scan reply, so this reply can print, vibrate or
                // open another popup of its own.
                HandleSubmitSuccess(ref strErrorInfo, ref strPrintInfo, ref strShouldShock, ref strWavPath, xn, ref xnList);
            }
            catch (Exception ex)
            {
                if (ex.Message != "ThreadAbortException")
                {
                    MessageErrorInfoForm messageErrorInfoForm1 = new MessageErrorInfoForm(((object)ex.Message).ToString(), ex.Message + "\r\n" + ex.StackTrace + "\r\n", "确定", "");
                    messageErrorInfoForm1.Location = new Point(20, 89);
                    messageErrorInfoForm1.ShowDialog();
                }
            }
        }

        /// <summary>
        /// Applies a reply's optional instructions in a fixed order: message text, print,
        /// vibration, sound, then popup. Each tag is searched anywhere in the document. The ref
        /// parameters receive the last value read, and xnList is left on the last list queried.
        /// </summary>
        private void HandleSubmitSuccess(ref string strErrorInfo, ref string strPrintInfo, ref string strShouldShock, ref string strWavPath, XmlDocument xmldoc, ref XmlNodeList xnList)
        {
            string strCancelText = "";
            string strCancelUrl = "";
            string strOkText = "";
            string strOkUrl = "";
            string strErrorText = "";

            // Every errorinfo element overwrites the label, so the last one stays shown, in black.
            xnList = xmldoc.GetElementsByTagName("errorinfo");
            foreach (XmlNode xn1 in xnList)
            {
                strErrorInfo = xn1.InnerText;
                this.safeSetOrderNumberColor(Color.Black);
                this.safeSetOrderNumberText(strErrorInfo);
            }

            xnList = xmldoc.GetElementsByTagName("printinfo");
            foreach (XmlNode xn1 in xnList)
            {
                strPrintInfo = xn1.InnerText;
                // Prints only non-empty text, and only when the SelectPrint option is on.
                if (strPrintInfo != "" && bPrint)
                {
                    Win32Api.PrintInfomation(strPrintInfo, "");
                }
            }

            xnList = xmldoc.GetElementsByTagName("shouldShock");
            foreach (XmlNode xn1 in xnList)
            {
                strShouldShock = xn1.InnerText;
                // Only the exact text "true" triggers vibration, which runs on its own background
                // thread.
                if (strShouldShock == "true")
                {
                    Thread th = new Thread(Win32Api.VibrateDevice);
                    th.IsBackground = true;
                    th.Start();
                }
            }

            xnList = xmldoc.GetElementsByTagName("wavPath");
            foreach (XmlNode xn1 in xnList)
            {
                strWavPath = xn1.InnerText;
                // With sound enabled, the file is downloaded into \ResidentFlash\CALMEVIA30\ with
                // the auth token, and playback starts only when the download reports success.
                // Playback errors are ignored.
                if (bPlaySound)
                {
                    string fileName = "";
                    if (Win32Api.DownloadWavFile(strWavPath, "\\ResidentFlash\\CALMEVIA30\\", strAuthToken, ref fileName, false))
                    {
                        try
                        {
                            System.Media.SoundPlayer sound = new System.Media.SoundPlayer("\\ResidentFlash\\CALMEVIA30\\" + fileName);// 音频路径
                            sound.Play();
                        }
                        catch (Exception ex)
                        {
                        }
                    }
                }
            }

            // popupConfig only has to be present. Its fields are then looked up across the whole
            // document rather than inside it, and the last match of each wins.
            xnList = xmldoc.GetElementsByTagName("popupConfig");
            if (xnList.Count != 0)
            {
                xnList = xmldoc.GetElementsByTagName("cancelText");
                foreach (XmlNode xn1 in xnList)
                {
                    strCancelText = xn1.InnerText;
                }

                xnList = xmldoc.GetElementsByTagName("cancelUrl");
                foreach (XmlNode xn1 in xnList)
                {
                    strCancelUrl = xn1.InnerText;
                }

                xnList = xmldoc.GetElementsByTagName("okText");
                foreach (XmlNode xn1 in xnList)
                {
                    strOkText = xn1.InnerText;
                }

                xnList = xmldoc.GetElementsByTagName("okUrl");
                foreach (XmlNode xn1 in xnList)
                {
                    strOkUrl = xn1.InnerText;
                }

                xnList = xmldoc.GetElementsByTagName("text");
                foreach (XmlNode xn1 in xnList)
                {
                    strErrorText = xn1.InnerText;
                }

                // The dialog is modal, and bOK records which button was pressed.
                MessageErrorInfoForm messageErrorInfoForm1 = new MessageErrorInfoForm(strErrorText, "", strOkText, strCancelText);
                messageErrorInfoForm1.Location = new Point(20, 89);
                messageErrorInfoForm1.ShowDialog();

                // OK posts okUrl and any other answer posts cancelUrl, each on a new background
                // thread; an empty URL sends nothing.
                if (messageErrorInfoForm1.bOK)
                {
                    if (strOkUrl != "")
                    {
                        Thread thTempSubmit = null;
                        thTempSubmit = new Thread(() => HttpSubmitRequestThread(strOkUrl));
                        thTempSubmit.IsBackground = true;
                        thTempSubmit.Start();
                    }
                }
                else
                {
                    if (strCancelUrl != "")
                    {
                        Thread thTempSubmit = null;
                        thTempSubmit = new Thread(() => HttpSubmitRequestThread(strCancelUrl));
                        thTempSubmit.IsBackground = true;
                        thTempSubmit.Start();
                    }
                }

            }
        }

        private delegate void _SafeSetOrderNumberColorCall(Color CLR);
        /// <summary>
        /// Called from HandleSubmitSuccess, which can run on the UI thread or on a reply thread.
        /// </summary>
        private void safeSetOrderNumberColor(Color CLR)
        {
            if (lbOrderNumber.InvokeRequired == true)
            {
                _SafeSetOrderNumberColorCall del = new _SafeSetOrderNumberColorCall((Color clr) =>
                {
                    lbOrderNumber.ForeColor = clr;
                });
                lbOrderNumber.Invoke(del, new object[] { CLR });
            }
            else
            {
                lbOrderNumber.ForeColor = CLR;
            }
        }
        private delegate void _SafeSetOrderNumberTextCall(string strText);
        private void safeSetOrderNumberText(string strText)
        {
            if (lbOrderNumber.InvokeRequired == true)
            {
                _SafeSetOrderNumberTextCall del = new _SafeSetOrderNumberTextCall((string strtext) =>
                {
                    lbOrderNumber.Text = strtext;
                });
                lbOrderNumber.Invoke(del, new object[] { strText });
            }
            else
            {
                lbOrderNumber.Text = strText;
            }
        }

        /// <summary>
        /// Requests the driver list with a head that names no station or driver, then fills
        /// pstrDriverID and cbDriver from each user element. Returns false on an empty reply or any
        /// parse exception.
        /// </summary>
        private bool GetDriverList()
        {
            XmlDocument xn = null;
            XmlNodeList xnList = null;
            XmlDocument xn1 = null;
            XmlNodeList xn1List = null;

            string strRequestHead = "0_0_0_P14";
            strParam = strR + "selectdriverlist";
            strHttpResponse = Win32Api.HttpSubmitRequest(strRequestHead, strAuthToken, strParam, 10000, true);
            if (strHttpResponse.Length == 0) return false;
            try
            {
                xn = new XmlDocument();
                xn.LoadXml(strHttpResponse);

                int iIndex = 0;
                xnList = xn.GetElementsByTagName("user");
                // The array is sized by the count of user elements, but only users with a userid
                // take an index, so trailing entries can stay null.
                pstrDriverID = new string[xnList.Count];

                IEnumerator ienum = xnList.GetEnumerator();
                while (ienum.MoveNext())
                {
                    XmlNode xnNode = (XmlNode)ienum.Current;

                    // Each user is reparsed as its own document, so the tag searches below stay
                    // inside that one user.
                    xn1 = new XmlDocument();
                    xn1.LoadXml(xnNode.OuterXml);
                    xn1List = xn1.GetElementsByTagName("userid");

                    // Users without a userid are skipped, and with several userid tags the last
                    // one is kept. A missing username adds placeholder text, so each stored id
                    // still gets a combo item.
                    if (xn1List.Count != 0)
                    {
                        foreach (XmlNode xn2 in xn1List)
                        {
                            pstrDriverID[iIndex] = xn2.InnerText;
                        }
                        xn1List = xn1.GetElementsByTagName("username");
                        if (xn1List.Count == 0)
                            cbDriver.Items.Add("空");
                        else
                            foreach (XmlNode xn2 in xn1List)
                            {
                                cbDriver.Items.Add(xn2.InnerText);
                            }
                        iIndex++;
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
        /// Same pattern as GetDriverList for branch elements, using branchid and branchname.
        /// </summary>
        private bool GetDestStationList()
        {
            XmlDocument xn = null;
            XmlNodeList xnList = null;
            XmlDocument xn1 = null;
            XmlNodeList xn1List = null;

            string strRequestHead = "0_0_0_P14";
            strParam = strR + "selectbranchlist_forexport";
            strHttpResponse = Win32Api.HttpSubmitRequest(strRequestHead, strAuthToken, strParam, 10000, true);
            if (strHttpResponse.Length == 0) return false;
            try
            {
                xn = new XmlDocument();
                xn.LoadXml(strHttpResponse);

                int iIndex = 0;
                xnList = xn.GetElementsByTagName("branch");
                pstrDestStationID = new string[xnList.Count];
                // The counters get the same length as the id array and are zeroed for each station
                // read.
                piDestStationScanSuccessCount = new int[xnList.Count];
                piDestStationScanFailedCount = new int[xnList.Count];

                IEnumerator ienum = xnList.GetEnumerator();
                while (ienum.MoveNext())
                {
                    XmlNode xnNode = (XmlNode)ienum.Current;

                    xn1 = new XmlDocument();
                    xn1.LoadXml(xnNode.OuterXml);
                    xn1List = xn1.GetElementsByTagName("branchid");

                    if (xn1List.Count != 0)
                    {
                        foreach (XmlNode xn2 in xn1List)
                        {
                            pstrDestStationID[iIndex] = xn2.InnerText;
                            piDestStationScanSuccessCount[iIndex] = 0;
                            piDestStationScanFailedCount[iIndex] = 0;
                        }
                        xn1List = xn1.GetElementsByTagName("branchname");
                        if (xn1List.Count == 0)
                            cbDestStation.Items.Add("空");
                        else
                            foreach (XmlNode xn2 in xn1List)
                            {
                                cbDestStation.Items.Add(xn2.InnerText);
                            }
                        iIndex++;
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
        /// Same pattern for truck elements, using truckid and truckno.
        /// </summary>
        private bool GetTruckList()
        {
            XmlDocument xn = null;
            XmlNodeList xnList = null;
            XmlDocument xn1 = null;
            XmlNodeList xn1List = null;

            string strRequestHead = "0_0_0_P14";
            strParam = strR + "selecttrucklist";
            strHttpResponse = Win32Api.HttpSubmitRequest(strRequestHead, strAuthToken, strParam, 10000, true);
            if (strHttpResponse.Length == 0) return false;
            try
            {
                xn = new XmlDocument();
                xn.LoadXml(strHttpResponse);

                int iIndex = 0;
                xnList = xn.GetElementsByTagName("truck");
                pstrTruckID = new string[xnList.Count];

                IEnumerator ienum = xnList.GetEnumerator();
                while (ienum.MoveNext())
                {
                    XmlNode xnNode = (XmlNode)ienum.Current;

                    xn1 = new XmlDocument();
                    xn1.LoadXml(xnNode.OuterXml);
                    xn1List = xn1.GetElementsByTagName("truckid");

                    if (xn1List.Count != 0)
                    {
                        foreach (XmlNode xn2 in xn1List)
                        {
                            pstrTruckID[iIndex] = xn2.InnerText;
                        }
                        xn1List = xn1.GetElementsByTagName("truckno");
                        if (xn1List.Count == 0)
                            cbTruck.Items.Add("空");
                        else
                            foreach (XmlNode xn2 in xn1List)
                            {
                                cbTruck.Items.Add(xn2.InnerText);
                            }
                        iIndex++;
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
        /// Loads the list on first use, then opens the drop-down; if loading fails, the drop-down
        /// still opens with whatever items it already holds.
        /// </summary>
        private void pbTruckDown_Click(object sender, EventArgs e)
        {
            if (bTruckListReady == false)
                if (GetTruckList() == true)
                    bTruckListReady = true;
            Win32Api.SendMessage(cbTruck.Handle, 335, 1, 0); //弹下拉列表
        }

        private void pbDriverDown_Click(object sender, EventArgs e)
        {
            if (bDriverListReady == false)
                if (GetDriverList() == true)
                    bDriverListReady = true;
            Win32Api.SendMessage(cbDriver.Handle, 335, 1, 0); //弹下拉列表
        }

        private void pbDestStationDown_Click(object sender, EventArgs e)
        {
            if (bDestStationListReady == false)
                if (GetDestStationList() == true)
                    bDestStationListReady = true;
            Win32Api.SendMessage(cbDestStation.Handle, 335, 1, 0); //弹下拉列表
        }

        /// <summary>
        /// Focus also triggers the first load, so the list is filled whether the user taps the
        /// arrow or the combo itself.
        /// </summary>
        private void cbTruck_GotFocus(object sender, EventArgs e)
        {
            if (bTruckListReady == false)
                if (GetTruckList() == true)
                    bTruckListReady = true;
        }

        private void cbDriver_GotFocus(object sender, EventArgs e)
        {
            if (bDriverListReady == false)
                if (GetDriverList() == true)
                    bDriverListReady = true;
        }

        private void cbDestStation_GotFocus(object sender, EventArgs e)
        {
            if (bDestStationListReady == false)
                if (GetDestStationList() == true)
                    bDestStationListReady = true;
        }

        /// <summary>
        /// Clears the result label when the placeholder is chosen or when the station differs from
        /// the one last used. Example: with position 2 last used, SelectedIndex 3 keeps the label,
        /// while 5 clears it and stores 4. Focus returns to the scan box either way.
        /// </summary>
        private void cbDestStation_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (cbDestStation.SelectedIndex == 0)
            {
                lbOrderNumber.Text = "";
            }
            else
            {
                if (iDestStationSelectedIndex != cbDestStation.SelectedIndex - 1)
                {
                    lbOrderNumber.Text = "";
                    iDestStationSelectedIndex = cbDestStation.SelectedIndex - 1;
                }
            }

            tBSerialNumber.Focus();
        }

        /// <summary>
        /// Returns focus to the scan box so the next scan lands there.
        /// </summary>
        private void cbDriver_SelectedIndexChanged(object sender, EventArgs e)
        {
            tBSerialNumber.Focus();
        }

        private void cbTruck_SelectedIndexChanged(object sender, EventArgs e)
        {
            tBSerialNumber.Focus();
        }

        /// <summary>
        /// Resets the persisted counter and its label to 0.
        /// </summary>
        private void pBTransBranchFinishExportSubmit_Click(object sender, EventArgs e)
        {
            Win32Api.SetHandledSerialNum("P14", 0);
            lbSuccessCwbNum.Text = "0";
        }

        /// <summary>
        /// Shows the input panel, sets Win32Api.bSIP to match, and broadcasts a message through
        /// PostMessage.
        /// </summary>
        private void pBWiFi_Click(object sender, EventArgs e)
        {
            Win32Api.SipShowIM(Win32Api.SIPF_ON);
            Win32Api.bSIP = true;
            uint uMessage = 32868;
            Win32Api.PostMessage((IntPtr)Win32Api.HWND_BROADCAST, uMessage, 1, (IntPtr)515);
        }

        private void lbStatisticsInfo_ParentChanged(object sender, EventArgs e)
        {
        }

        private delegate void _SafeClickButtonCall();
        /// <summary>
        /// Runs pBCaps_Click on the UI thread; the polling thread calls it once per pass on SEUIC
        /// devices.
        /// </summary>
        private void safeClickButton()
        {
            if (this.InvokeRequired == true)
            {
                _SafeClickButtonCall del = new _SafeClickButtonCall(() =>
                {
                    pBCaps_Click(null, null);
                });
                this.Invoke(del);
            }
            else
            {
                pBCaps_Click(null, null);
            }
        }

        /// <summary>
        /// Copies Win32Api.CapsLock into bCP. pBCaps is hidden, so this runs through
        /// safeClickButton rather than a tap.
        /// </summary>
        private void pBCaps_Click(object sender, EventArgs e)
        {
            if (Win32Api.CapsLock == true)
            {
                bCP = true;
            }
            else
            {
                bCP = false;
            }
        }

        /// <summary>
        /// SEUIC only: alternates between the number input method and input method index 2,
        /// starting with index 2 on the first tap, and ignores errors. The polling thread then
        /// shows the new mode on the icon.
        /// </summary>
        private void pBInputMode_Click(object sender, EventArgs e)
        {
            switch (Win32Api.strDeviceType)
            {
                case "SEUIC":
                    try
                    {
                        if (bIM == true)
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
                    catch (Exception ex)
                    {
                    }
                    break;
            }
        }

        private delegate void _SafeSetFinishSubmitInfoTextCall(string strText);
        /// <summary>
        /// Updates the counter label from reply threads.
        /// </summary>
        private void safeSetFinishSubmitInfoText(string strText)
        {
            if (lbSuccessCwbNum.InvokeRequired == true)
            {
                _SafeSetFinishSubmitInfoTextCall del = new _SafeSetFinishSubmitInfoTextCall((string strtext) =>
                {
                    lbSuccessCwbNum.Text = strtext;
                });
                lbSuccessCwbNum.Invoke(del, new object[] { strText });
            }
            else
            {
                lbSuccessCwbNum.Text = strText;
            }
        }

        /// <summary>
        /// Switching to sync swaps the images, shows the offline-load button in place of the
        /// async-data button and clears the result label. Tapping it while already in sync does
        /// nothing.
        /// </summary>
        private void pBSync_Click(object sender, EventArgs e)
        {
            if (bSync == false)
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
        /// Counterpart of pBSync_Click; it is also reached through safeClickAsyncButton when a sync
        /// submission finds the network gone.
        /// </summary>
        private void pBAsync_Click(object sender, EventArgs e)
        {
            if (bSync == true)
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
        /// Requires a destination, then builds the same head and parameters as a sync scan. It
        /// passes them to LoadOffLineDataForm together with the user details.
        /// </summary>
        private void pBLoadOfflineData_Click(object sender, EventArgs e)
        {
            string strAYParam = "";
            if (cbDestStation.SelectedIndex == 0)
            {
                MessageErrorInfoForm messageErrorInfoForm1 = new MessageErrorInfoForm("请选择站点！", "", "确定", "");
                messageErrorInfoForm1.Location = new Point(20, 89);
                messageErrorInfoForm1.ShowDialog();
                return;
            }
            strDestStationIDsubmit = pstrDestStationID[cbDestStation.SelectedIndex - 1];
            iDestStationSelectedIndex = cbDestStation.SelectedIndex - 1;
            if (cbTruck.SelectedIndex == 0)
                strTruckIDsubmit = "";
            else
                strTruckIDsubmit = pstrTruckID[cbTruck.SelectedIndex - 1];

            string requestHead = "";

            string branchid = "&branchid=";
            string driverid = "&driverid=";
            string truckid = "&truckid=";
            string baleno = "&baleno=";

            if (cbDriver.SelectedIndex == 0)
            {
                strDriverIDsubmit = "-1";
                requestHead = "0_" + strDestStationIDsubmit + "_0_P14";
            }
            else
            {
                strDriverIDsubmit = pstrDriverID[cbDriver.SelectedIndex - 1];
                requestHead = "0_" + strDestStationIDsubmit + "_" + strDriverIDsubmit + "_P14";
            }

            // Here &cwb= comes last with no value, so a code appended to this string becomes that
            // parameter. Example with station "12" and no driver or truck:
            // "&requestparam=transbranchexport_submit&branchid=12&driverid=-1&truckid=&baleno=&cwb=".
            strAYParam = strR + "transbranchexport_submit" + branchid + strDestStationIDsubmit + driverid + strDriverIDsubmit + truckid + strTruckIDsubmit + baleno + strN;
            LoadOffLineDataForm loadOffLineDataForm1 = new LoadOffLineDataForm("P14", strUserName, strAuthToken, strRealName, strBranchName, "中转出库-脱机版", requestHead, strAYParam);
            loadOffLineDataForm1.ShowDialog();
        }

        private void pBCheckAsyncUD_Click(object sender, EventArgs e)
        {
            // Opens the queued-data view for operation P14.
            CheckUploadDataForm checkUploadDataForm1 = new CheckUploadDataForm("P14", "中转出库-查看异步数据");
            checkUploadDataForm1.ShowDialog();
        }

        private delegate void _SafeClickAsyncButtonCall();
        /// <summary>
        /// Lets code on any thread switch the form to async mode through pBAsync_Click.
        /// </summary>
        private void safeClickAsyncButton()
        {
            if (this.InvokeRequired == true)
            {
                _SafeClickAsyncButtonCall del = new _SafeClickAsyncButtonCall(() =>
                {
                    pBAsync_Click(null, null);
                });
                this.Invoke(del);
            }
            else
            {
                pBAsync_Click(null, null);
            }
        }

        /// <summary>
        /// After the printer dialog closes, the icon shows connected when the dialog reports a
        /// connection; otherwise the printer SDK open call decides. Exceptions are ignored and
        /// leave the icon unchanged.
        /// </summary>
        private void pBBT_Click(object sender, EventArgs e)
        {
            BTPrinterCfgForm btPrinterCfgForm = new BTPrinterCfgForm();
            btPrinterCfgForm.ShowDialog();
            try
            {
                if (btPrinterCfgForm.bConnected == true)
                    pBBT.Image = CALMEVIA.Properties.Resources.calmevia_button_bt;
                else
                {
                    if (JQSDK_ZH.JQSDK_JPL.jq_printer_open(8, 115200) == false)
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
            }
        }


        #region CodeFactory
        /// <summary>
        /// Dispose
        /// </summary>
        /// <param name="disposing">True to dispose managed and unmanaged resources</param>
        protected override void Dispose(bool disposing)
        {
            // Managed components are disposed only when disposing is true, as in an explicit
            // Dispose call; the base form then releases its own resources.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }
        #endregion

        #region Windows Form
        private System.Windows.Forms.PictureBox pBTransBanchExport;
        private System.Windows.Forms.Label lbTime;
        private System.Windows.Forms.PictureBox pBBT;
        private System.Windows.Forms.PictureBox pBWiFi;
        private System.Windows.Forms.Label lbNameAndBranch;
        /// <summary>
        /// Shows server messages and async-queue notices for the last scan.
        /// </summary>
        private System.Windows.Forms.Label lbOrderNumber;
        /// <summary>
        /// Scan input box that the Enter handler reads and clears.
        /// </summary>
        private System.Windows.Forms.TextBox tBSerialNumber;
        private System.Windows.Forms.PictureBox pbTruckDown;
        private System.Windows.Forms.PictureBox pbDriverDown;
        private System.Windows.Forms.PictureBox pbDestStationDown;
        private System.Windows.Forms.ComboBox cbTruck;
        private System.Windows.Forms.ComboBox cbDriver;
        private System.Windows.Forms.ComboBox cbDestStation;
        private System.Windows.Forms.PictureBox pBTransBanchExportDetail;
        private System.Windows.Forms.PictureBox pBTransBranchFinishExportSubmit;
        /// <summary>
        /// Shows the persisted P14 counter.
        /// </summary>
        private System.Windows.Forms.Label lbSuccessCwbNum;
        private System.Windows.Forms.PictureBox pBInputMode;
        private System.Windows.Forms.TextBox tbBaleNo;
        private System.Windows.Forms.PictureBox pBCaps;
        private System.Windows.Forms.PictureBox pBAsync;
        private System.Windows.Forms.PictureBox pBSync;
        /// <summary>
        /// pBCheckAsyncUD and pBLoadOfflineData share one position, and the sync and async handlers
        /// keep exactly one of them visible.
        /// </summary>
        private System.Windows.Forms.PictureBox pBCheckAsyncUD;
        private System.Windows.Forms.PictureBox pBLoadOfflineData;
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// InitializeComponent
        /// </summary>
        private void InitializeComponent()
        {
            this.mainMenu1 = new System.Windows.Forms.MainMenu();

            this.lbTime = new System.Windows.Forms.Label();
            this.lbNameAndBranch = new System.Windows.Forms.Label();
            this.lbOrderNumber = new System.Windows.Forms.Label();
            this.tBSerialNumber = new System.Windows.Forms.TextBox();
            this.cbTruck = new System.Windows.Forms.ComboBox();
            this.cbDriver = new System.Windows.Forms.ComboBox();
            this.cbDestStation = new System.Windows.Forms.ComboBox();
            this.lbSuccessCwbNum = new System.Windows.Forms.Label();
            this.tbBaleNo = new System.Windows.Forms.TextBox();
            this.pBAsync = new System.Windows.Forms.PictureBox();
            this.pBSync = new System.Windows.Forms.PictureBox();
            this.pBCaps = new System.Windows.Forms.PictureBox();
            this.pBInputMode = new System.Windows.Forms.PictureBox();
            this.pBTransBranchFinishExportSubmit = new System.Windows.Forms.PictureBox();
            this.pBTransBanchExportDetail = new System.Windows.Forms.PictureBox();
            this.pBBT = new System.Windows.Forms.PictureBox();
            this.pBWiFi = new System.Windows.Forms.PictureBox();
            this.pbTruckDown = new System.Windows.Forms.PictureBox();
            this.pbDriverDown = new System.Windows.Forms.PictureBox();
            this.pbDestStationDown = new System.Windows.Forms.PictureBox();
            this.pBTransBanchExport = new System.Windows.Forms.PictureBox();
            this.pBCheckAsyncUD = new System.Windows.Forms.PictureBox();
            this.pBLoadOfflineData = new System.Windows.Forms.PictureBox();
            this.SuspendLayout();

            // 
            // lbTime
            // 
            this.lbTime.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(154)), ((System.Byte)(255)));

            this.lbTime.ForeColor = System.Drawing.Color.White;
            this.lbTime.Location = new System.Drawing.Point(200, 5);
            this.lbTime.Name = "lbTime";
            this.lbTime.Size = new System.Drawing.Size(40, 14);
            this.lbTime.TextAlign = System.Drawing.ContentAlignment.TopRight;

            // 
            // lbNameAndBranch
            // 
            this.lbNameAndBranch.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(126)), ((System.Byte)(210)));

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
            this.lbOrderNumber.Location = new System.Drawing.Point(9, 191);
            this.lbOrderNumber.Name = "lbOrderNumber";
            this.lbOrderNumber.Size = new System.Drawing.Size(217, 55);

            // 
            // tBSerialNumber
            // 
            this.tBSerialNumber.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.tBSerialNumber.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Bold);
            this.tBSerialNumber.Location = new System.Drawing.Point(9, 158);
            this.tBSerialNumber.Name = "tBSerialNumber";
            this.tBSerialNumber.Size = new System.Drawing.Size(134, 26);
            this.tBSerialNumber.TabIndex = 82;

            // 
            // cbTruck
            // 
            this.cbTruck.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbTruck.Font = new System.Drawing.Font("Microsoft Sans Serif", 16F, System.Drawing.FontStyle.Bold);
            this.cbTruck.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(2)), ((System.Byte)(51)), ((System.Byte)(143)));
            this.cbTruck.Items.Add("班车");
            this.cbTruck.Location = new System.Drawing.Point(72, 124);
            this.cbTruck.Name = "cbTruck";
            this.cbTruck.Size = new System.Drawing.Size(140, 31);
            this.cbTruck.TabIndex = 81;
            this.cbTruck.SelectedIndexChanged += new System.EventHandler(this.cbTruck_SelectedIndexChanged);
            this.cbTruck.GotFocus += new System.EventHandler(this.cbTruck_GotFocus);

            // 
            // cbDriver
            // 
            this.cbDriver.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbDriver.Font = new System.Drawing.Font("Microsoft Sans Serif", 16F, System.Drawing.FontStyle.Bold);
            this.cbDriver.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(2)), ((System.Byte)(51)), ((System.Byte)(143)));
            this.cbDriver.Items.Add("司机");
            this.cbDriver.Location = new System.Drawing.Point(72, 95);
            this.cbDriver.Name = "cbDriver";
            this.cbDriver.Size = new System.Drawing.Size(140, 31);
            this.cbDriver.TabIndex = 80;
            this.cbDriver.SelectedIndexChanged += new System.EventHandler(this.cbDriver_SelectedIndexChanged);
            this.cbDriver.GotFocus += new System.EventHandler(this.cbDriver_GotFocus);

            // 
            // cbDestStation
            // 
            this.cbDestStation.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbDestStation.Font = new System.Drawing.Font("Microsoft Sans Serif", 16F, System.Drawing.FontStyle.Bold);
            this.cbDestStation.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(2)), ((System.Byte)(51)), ((System.Byte)(143)));
            this.cbDestStation.Items.Add("目的站");
            this.cbDestStation.Location = new System.Drawing.Point(72, 66);
            this.cbDestStation.Name = "cbDestStation";
            this.cbDestStation.Size = new System.Drawing.Size(140, 31);
            this.cbDestStation.TabIndex = 79;
            this.cbDestStation.SelectedIndexChanged += new System.EventHandler(this.cbDestStation_SelectedIndexChanged);
            this.cbDestStation.GotFocus += new System.EventHandler(this.cbDestStation_GotFocus);

            // 
            // lbSuccessCwbNum
            // 
            this.lbSuccessCwbNum.BackColor = System.Drawing.Color.White;
            this.lbSuccessCwbNum.Font = new System.Drawing.Font("NSimSun", 12F, System.Drawing.FontStyle.Regular);
            this.lbSuccessCwbNum.Location = new System.Drawing.Point(108, 263);
            this.lbSuccessCwbNum.Name = "lbSuccessCwbNum";
            this.lbSuccessCwbNum.Size = new System.Drawing.Size(118, 23);
            this.lbSuccessCwbNum.TextAlign = System.Drawing.ContentAlignment.TopRight;

            // 
            // tbBaleNo
            // 
            this.tbBaleNo.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.tbBaleNo.Location = new System.Drawing.Point(75, 118);
            this.tbBaleNo.Name = "tbBaleNo";
            this.tbBaleNo.Size = new System.Drawing.Size(137, 23);
            this.tbBaleNo.TabIndex = 87;
            this.tbBaleNo.Visible = false;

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
            // pBTransBranchFinishExportSubmit
            // 
            this.pBTransBranchFinishExportSubmit.Location = new System.Drawing.Point(6, 260);
            this.pBTransBranchFinishExportSubmit.Name = "pBTransBranchFinishExportSubmit";
            this.pBTransBranchFinishExportSubmit.Size = new System.Drawing.Size(81, 29);
            this.pBTransBranchFinishExportSubmit.Click += new System.EventHandler(this.pBTransBranchFinishExportSubmit_Click);

            // 
            // pBTransBanchExportDetail
            // 
            this.pBTransBanchExportDetail.Location = new System.Drawing.Point(0, 259);
            this.pBTransBanchExportDetail.Name = "pBTransBanchExportDetail";
            this.pBTransBanchExportDetail.Size = new System.Drawing.Size(240, 35);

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
            this.pbTruckDown.Location = new System.Drawing.Point(189, 124);
            this.pbTruckDown.Name = "pbTruckDown";
            this.pbTruckDown.Size = new System.Drawing.Size(37, 26);
            this.pbTruckDown.Click += new System.EventHandler(this.pbTruckDown_Click);

            // 
            // pbDriverDown
            // 
            this.pbDriverDown.Location = new System.Drawing.Point(189, 95);
            this.pbDriverDown.Name = "pbDriverDown";
            this.pbDriverDown.Size = new System.Drawing.Size(37, 26);
            this.pbDriverDown.Click += new System.EventHandler(this.pbDriverDown_Click);

            // 
            // pbDestStationDown
            // 
            this.pbDestStationDown.Location = new System.Drawing.Point(189, 66);
            this.pbDestStationDown.Name = "pbDestStationDown";
            this.pbDestStationDown.Size = new System.Drawing.Size(37, 26);
            this.pbDestStationDown.Click += new System.EventHandler(this.pbDestStationDown_Click);

            // 
            // pBTransBanchExport
            // 
            this.pBTransBanchExport.Location = new System.Drawing.Point(0, 0);
            this.pBTransBanchExport.Name = "pBTransBanchExport";
            this.pBTransBanchExport.Size = new System.Drawing.Size(240, 320);

            // 
            // pBCheckAsyncUD
            // 
            this.pBCheckAsyncUD.Location = new System.Drawing.Point(153, 153);
            this.pBCheckAsyncUD.Name = "pBCheckAsyncUD";
            this.pBCheckAsyncUD.Size = new System.Drawing.Size(79, 28);
            this.pBCheckAsyncUD.Visible = false;
            this.pBCheckAsyncUD.Click += new System.EventHandler(this.pBCheckAsyncUD_Click);

            // 
            // pBLoadOfflineData
            // 
            this.pBLoadOfflineData.Location = new System.Drawing.Point(153, 153);
            this.pBLoadOfflineData.Name = "pBLoadOfflineData";
            this.pBLoadOfflineData.Size = new System.Drawing.Size(79, 28);
            this.pBLoadOfflineData.Click += new System.EventHandler(this.pBLoadOfflineData_Click);

            // 
            // TransBranchExportSubmit
            // 

            this.KeyPreview = true;
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.TransBranchExportSubmit_KeyDown);
            this.Controls.Add(this.pBLoadOfflineData);
            this.Controls.Add(this.pBCheckAsyncUD);

            this.Controls.Add(this.pBAsync);
            this.Controls.Add(this.pBSync);
            this.Controls.Add(this.pBCaps);
            this.Controls.Add(this.tbBaleNo);
            this.Controls.Add(this.pBInputMode);
            this.Controls.Add(this.lbSuccessCwbNum);
            this.Controls.Add(this.pBTransBranchFinishExportSubmit);
            this.Controls.Add(this.pBTransBanchExportDetail);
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
            this.Controls.Add(this.pBTransBanchExport);

            this.Load += new System.EventHandler(this.TransBranchExportSubmit_Load);
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;

            this.Text = "中转出库";
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;

            this.MinimizeBox = false;
            this.MaximizeBox = false;
            this.Name = "TransBranchExportSubmit";
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(240, 320);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
