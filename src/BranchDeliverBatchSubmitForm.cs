/*
 * Collects a chosen deliverer and a list of serial numbers. In sync mode it posts them at once
 * through Win32Api.HttpSubmitRequest; in async mode it queues them through
 * Win32Api.SaveAsyncOperateTypeAndSerialNumber, and a sync post also falls back to the queue when
 * the network cannot be reached. The deliverer list is fetched on first focus or drop-down tap and
 * kept in pstrDeliverID beside the combo items that follow its fixed first entry. Load sets the
 * status icons and starts two background threads: one refreshes clock, Wi-Fi and input-mode icons
 * every second, the other closes the form when Win32Api.mQuitEvent is set.
 */
using System;
using System.Threading;
using System.Xml;
using System.Windows.Forms;
using System.Drawing;
using System.Media;
using Microsoft.Win32;
using SEUIC.D300CS;

namespace CALMEVIA
{
    /// <summary>
    /// Network requests run synchronously inside UI event handlers, so the form waits for each
    /// reply before it can repaint or take input.
    /// </summary>
    public class BranchDeliverBatchSubmitForm : Form
    {
        private System.ComponentModel.IContainer components;
       #region Form Values
        private MainMenu mainMenu1;
        private PictureBox pbBranchDeliverBatchSubmit;

        //top-left buttons
        private PictureBox pBCaps;
        private PictureBox pBInputMode;
        private Label lbTime;
        private PictureBox pBBT;
        private PictureBox pBWiFi;

        /// <summary>
        /// Query fragment rebuilt for each request in GetDeliverList and pBOK_Click, so it only
        /// reflects the latest call.
        /// </summary>
        private string strParam;
        /// <summary>
        /// strR, strN and strI are joined with their values to form the request parameters. For
        /// example, numbers A1 and B2 with deliverer ID 17 give
        /// &amp;requestparam=branchdeliverbatch_submit&amp;cwbs=A1,B2&amp;deliverid=17.
        /// </summary>
        private string strR = "&requestparam=";
        private string strN = "&cwbs=";
        private string strI = "&deliverid=";
        private string strcwbsumbit = "";
        /// <summary>
        /// Raw reply of the latest request; an empty string is treated as no reply at all.
        /// </summary>
        private string strHttpResponse = "";
        private string strUserName;
        private string strAuthToken;
        private string strRealName;
        private string strBranchName;
        /// <summary>
        /// Last statuscode read from a reply. GetDeliverList treats only "000000" as success, and
        /// the field is not reset between calls.
        /// </summary>
        private string strStatusCode;
        private string strErrorInfo;
        /// <summary>
        /// Deliverer IDs filled by GetDeliverList; combo index i is read as pstrDeliverID[i - 1]
        /// because combo item 0 is the fixed entry added in InitializeComponent. Null until a list
        /// has loaded.
        /// </summary>
        private String[] pstrDeliverID;
        private String strDeliverIDsubmit = "";
        private PictureBox pbDeliverDown;
        private ComboBox cbDeliver;
        /// <summary>
        /// Set only after GetDeliverList succeeds, so a successful list is fetched once, while a
        /// failed fetch is retried on the next focus or tap.
        /// </summary>
        private bool bDeliverListReady = false;

        private PictureBox pBCancel;
        private PictureBox pBOK;
        private Label lbNameAndBranch;
        private TextBox tBSerialNumbers;
        private string strBatchNoKey = "";
        /// <summary>
        /// True means submit immediately, false means save locally. It starts true to match the
        /// images set in Load, and only pBSync_Click and pBAsync_Click change it.
        /// </summary>
        private bool bSync = true;
        private PictureBox pBAsync;
        private PictureBox pBSync;
        private PictureBox pBCheckAsyncUD;
       #endregion

        //WiFi Signal Strength Refreshing Thread
        private Thread thTRDWifi = null;
        //listen Quit Event
        private Thread thTRDQuit = null;

        /// <summary>
        /// Set in Load from the registry; when true, a sound plays after any non-empty sync reply.
        /// </summary>
        private bool bPlaySound = false;

        /// <summary>
        /// Releases the designer container if one exists, then lets Form dispose its controls.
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
        /// Builds the fixed 240 by 320 layout and seeds cbDeliver with its single fixed item, so
        /// index 0 means no deliverer has been chosen. It also wires the click, focus and key
        /// handlers; KeyPreview lets the form see keys before the focused control does.
        /// </summary>
        private void InitializeComponent()
        {
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.lbTime = new System.Windows.Forms.Label();
            this.cbDeliver = new System.Windows.Forms.ComboBox();
            this.lbNameAndBranch = new System.Windows.Forms.Label();
            this.tBSerialNumbers = new System.Windows.Forms.TextBox();
            this.pBAsync = new System.Windows.Forms.PictureBox();
            this.pBSync = new System.Windows.Forms.PictureBox();
            this.pBCancel = new System.Windows.Forms.PictureBox();
            this.pBOK = new System.Windows.Forms.PictureBox();
            this.pBCaps = new System.Windows.Forms.PictureBox();
            this.pBInputMode = new System.Windows.Forms.PictureBox();
            this.pBBT = new System.Windows.Forms.PictureBox();
            this.pBWiFi = new System.Windows.Forms.PictureBox();
            this.pbDeliverDown = new System.Windows.Forms.PictureBox();
            this.pbBranchDeliverBatchSubmit = new System.Windows.Forms.PictureBox();
            this.pBCheckAsyncUD = new System.Windows.Forms.PictureBox();
            this.SuspendLayout();
            // 
            // lbTime
            // 
            this.lbTime.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(154)))), ((int)(((byte)(255)))));
            this.lbTime.ForeColor = System.Drawing.Color.White;
            this.lbTime.Location = new System.Drawing.Point(200, 5);
            this.lbTime.Name = "lbTime";
            this.lbTime.Size = new System.Drawing.Size(40, 14);
            this.lbTime.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // cbDeliver
            // 
            this.cbDeliver.Font = new System.Drawing.Font("Microsoft Sans Serif", 16F, System.Drawing.FontStyle.Bold);
            this.cbDeliver.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(2)))), ((int)(((byte)(51)))), ((int)(((byte)(143)))));
            this.cbDeliver.Items.Add("小件员");
            this.cbDeliver.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbDeliver.Location = new System.Drawing.Point(73, 68);
            this.cbDeliver.Name = "cbDeliver";
            this.cbDeliver.Size = new System.Drawing.Size(135, 31);
            this.cbDeliver.TabIndex = 43;
            this.cbDeliver.SelectedIndexChanged += new System.EventHandler(this.cbDeliver_SelectedIndexChanged);
            this.cbDeliver.GotFocus += new System.EventHandler(this.cbDeliver_GotFocus);
            // 
            // lbNameAndBranch
            // 
            this.lbNameAndBranch.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(126)))), ((int)(((byte)(210)))));
            this.lbNameAndBranch.Font = new System.Drawing.Font("NSimSun", 11F, System.Drawing.FontStyle.Regular);
            this.lbNameAndBranch.ForeColor = System.Drawing.Color.White;
            this.lbNameAndBranch.Location = new System.Drawing.Point(0, 300);
            this.lbNameAndBranch.Name = "lbNameAndBranch";
            this.lbNameAndBranch.Size = new System.Drawing.Size(240, 20);
            this.lbNameAndBranch.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // tBSerialNumbers
            // 
            this.tBSerialNumbers.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.tBSerialNumbers.Location = new System.Drawing.Point(14, 130);
            this.tBSerialNumbers.Multiline = true;
            this.tBSerialNumbers.Name = "tBSerialNumbers";
            this.tBSerialNumbers.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.tBSerialNumbers.Size = new System.Drawing.Size(213, 123);
            this.tBSerialNumbers.TabIndex = 56;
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
            // pbDeliverDown
            // 
            this.pbDeliverDown.Location = new System.Drawing.Point(188, 68);
            this.pbDeliverDown.Name = "pbDeliverDown";
            this.pbDeliverDown.Size = new System.Drawing.Size(37, 26);
            this.pbDeliverDown.Click += new System.EventHandler(this.pbDeliverDown_Click);
            // 
            // pbBranchDeliverBatchSubmit
            // 
            this.pbBranchDeliverBatchSubmit.Location = new System.Drawing.Point(0, 0);
            this.pbBranchDeliverBatchSubmit.Name = "pbBranchDeliverBatchSubmit";
            this.pbBranchDeliverBatchSubmit.Size = new System.Drawing.Size(240, 320);
            // 
            // pBCheckAsyncUD
            // 
            this.pBCheckAsyncUD.Location = new System.Drawing.Point(146, 32);
            this.pBCheckAsyncUD.Name = "pBCheckAsyncUD";
            this.pBCheckAsyncUD.Size = new System.Drawing.Size(79, 28);
            this.pBCheckAsyncUD.Visible = false;
            this.pBCheckAsyncUD.Click += new System.EventHandler(this.pBCheckAsyncUD_Click);
            // 
            // BranchDeliverBatchSubmitForm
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
            this.Controls.Add(this.pbDeliverDown);
            this.Controls.Add(this.cbDeliver);
            this.Controls.Add(this.pbBranchDeliverBatchSubmit);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "BranchDeliverBatchSubmitForm";
            this.Text = "批量领货";
            this.Load += new System.EventHandler(this.BranchDeliverBatchSubmitForm_Load);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.BranchDeliverBatchSubmitForm_KeyDown);
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Keeps the login name, token and display names for later requests and for the result
        /// form, and shows company, branch and real name in the bottom label.
        /// </summary>
        public BranchDeliverBatchSubmitForm(String strUName,String strAToken, String strRName, String strBName)
        {
            InitializeComponent();
            strUserName = strUName;
            strAuthToken = strAToken;
            strRealName = strRName;
            strBranchName = strBName;
            lbNameAndBranch.Text = Win32Api.strCompanyInfo + " " + strBName + " " + strRName;
        }

        /// <summary>
        /// Opens the printer configuration dialog modally and sets the Bluetooth icon after it
        /// closes. A connection made in the dialog gives the open icon; otherwise the form tries to
        /// open the printer itself and the icon follows that result.
        /// </summary>
        private void pBBT_Click(object sender, EventArgs e)
        {
            BTPrinterCfgForm btPrinterCfgForm = new BTPrinterCfgForm();
            btPrinterCfgForm.ShowDialog();
            // Any exception from the printer call is swallowed, and the icon keeps its previous
            // image.
            try
            {
                if (btPrinterCfgForm.bConnected)
                {
                    pBBT.Image = CALMEVIA.Properties.Resources.calmevia_button_bt;
                }
                else
                {
                    // Uses the same open arguments as Load, so both paths attempt the same printer
                    // connection.
                    if (!JQSDK_ZH.JQSDK_JPL.jq_printer_open((int)'\x0008', 115200))
                    {
                        pBBT.Image = CALMEVIA.Properties.Resources.calmevia_button_bt_closed;
                    }
                    else
                    {
                        pBBT.Image = CALMEVIA.Properties.Resources.calmevia_button_bt;
                    }
                }
            }
            catch (Exception ex1)
            {
            }
        }

        /// <summary>
        /// Shows the soft input panel and records this in the shared Win32Api.bSIP flag, so the
        /// next F11 or F12 press hides it. It then broadcasts a window message to all top-level
        /// windows.
        /// </summary>
        private void pBWiFi_Click(object sender, EventArgs e)
        {
            Win32Api.SipShowIM(Win32Api.SIPF_ON);
            Win32Api.bSIP = true;
            Win32Api.PostMessage((IntPtr)Win32Api.HWND_BROADCAST, 32868,
               1, (IntPtr)515);
        }

        #region deliver list
        /// <summary>
        /// Fetches the deliverer list on first use, then opens the combo's drop-down by message.
        /// The list opens even when the fetch failed, showing only the fixed first item.
        /// </summary>
        private void pbDeliverDown_Click(object sender, EventArgs e)
        {
            if (!bDeliverListReady)
            {
                if (GetDeliverList())
                {
                    bDeliverListReady = true;
                }
            }
            // A wParam of 1 opens the drop-down rather than closing it.
            Win32Api.SendMessage(cbDeliver.Handle, Win32Api.CB_SHOWDROPDOWN, 1, 0);
        }

        /// <summary>
        /// Moving focus to the serial box after a choice lets scanning continue without a tap; the
        /// SelectedIndex = 0 in Load also fires this.
        /// </summary>
        private void cbDeliver_SelectedIndexChanged(object sender, EventArgs e)
        {
            tBSerialNumbers.Focus();
        }

        /// <summary>
        /// Same lazy fetch as the drop-down button, for when the combo receives focus directly.
        /// </summary>
        private void cbDeliver_GotFocus(object sender, EventArgs e)
        {
            if (!bDeliverListReady)
            {
                if (GetDeliverList())
                {
                    bDeliverListReady = true;
                }
            }
        }

        /// <summary>
        /// Requests the deliverer list and caches any batch number in the reply. On status "000000"
        /// it adds a combo item and stores the ID for each user element that has a userid. It
        /// returns true only on that path, and false on an empty reply, any other status (keeping
        /// errorinfo) or an exception.
        /// </summary>
        private Boolean GetDeliverList()
        {
            XmlDocument xmldoc = null;
            XmlNodeList xmlnode = null;
            // pBOK_Click uses the same resource code, so both requests share one key in the
            // batch-number cache.
            string strResourceCode = "0_0_0_P06";
            strParam = strR + "selectdeliverlist_forbranchdeliver";
            strHttpResponse = Win32Api.HttpSubmitRequest(strResourceCode, strAuthToken, strParam, 10000, true, true);
            // An empty reply means the request failed. No message is shown here, and the caller
            // leaves bDeliverListReady false so a later attempt retries.
            if (strHttpResponse.Length == 0)
            {
                return false;
            }
            try
            {
                xmldoc = new XmlDocument();
                xmldoc.LoadXml(strHttpResponse);
                //get response values
                xmlnode = xmldoc.GetElementsByTagName("statuscode");
                // If several statuscode elements exist the last one wins; if there are none,
                // strStatusCode keeps the value from an earlier reply.
                foreach (XmlNode xn in xmlnode)
                {
                    strStatusCode = xn.InnerText;
                }
                //save batchno cache
                xmlnode = xmldoc.GetElementsByTagName("responsebatchno");
                foreach (XmlNode xn2 in xmlnode)
                {
                    string strResponseBatchNo = xn2.InnerText;
                    // Only a non-empty batch number replaces the cache entry, and removing it
                    // first keeps a single entry per resource code.
                    if (strResponseBatchNo != "")
                    {
                        if (Win32Api.hst.Contains(strResourceCode))
                        {
                            Win32Api.hst.Remove(strResourceCode);
                        }
                        Win32Api.hst.Add(strResourceCode, strResponseBatchNo);
                    }
                }
                if (strStatusCode == "000000")
                {
                    int nIndex = 0;
                    xmlnode = xmldoc.GetElementsByTagName("user");

                    // Sized to the count of user elements. Users skipped for lacking a userid do
                    // not advance nIndex, so their unused slots stay null at the end of the array.
                    pstrDeliverID = new string[xmlnode.Count];

                    foreach (XmlNode xn1 in xmlnode)
                    {
                        // Each user element is parsed on its own so the tag lookups below see only
                        // that user's children. The full reply is not needed after this point.
                        xmldoc = new XmlDocument();
                        xmldoc.LoadXml(xn1.OuterXml);

                        XmlNodeList xmlUserID = xmldoc.GetElementsByTagName("userid");
                        if (xmlUserID.Count == 0)
                        {
                            continue;
                        }
                        else
                        {
                            // If a user has several userid children, the last one is stored.
                            foreach (XmlNode xnUserID in xmlUserID)
                            {
                                pstrDeliverID[nIndex] = xnUserID.InnerText;
                            }
                            XmlNodeList xmlUserName = xmldoc.GetElementsByTagName("username");
                            // A user without a username still gets a combo item, which keeps combo
                            // positions in step with the stored IDs.
                            if (xmlUserName.Count == 0)
                            {
                                cbDeliver.Items.Add("空");
                            }
                            else
                            {
                                foreach (XmlNode xnUserName in xmlUserName)
                                {
                                    cbDeliver.Items.Add(xnUserName.InnerText);
                                }
                            }
                            // Example: users A (id 5), B (no userid) and C (id 9) give
                            // pstrDeliverID {5, 9, null} and combo items fixed, A, C. Choosing C
                            // (index 2) then reads pstrDeliverID[1] = 9.
                            nIndex++;
                        }
                    }
                    return true;
                }
                else
                {
                    //get response values
                    xmlnode = xmldoc.GetElementsByTagName("errorinfo");
                    foreach (XmlNode xn in xmlnode)
                    {
                        strErrorInfo = xn.InnerText;
                    }
                    return false;
                }
            }
            catch (Exception eek)
            {
                // Failures such as malformed XML are shown with the stack trace in the error form,
                // and the method reports false.
                if (eek.Message != "ThreadAbortException")
                {
                    new MessageErrorInfoForm(eek.Message.ToString(), eek.Message + "\r\n" + eek.StackTrace + "\r\n", "确定", "") { Location = new Point(20, 89) }.ShowDialog();
                }
                return false;
            }
        }
        #endregion deliver list

        /// <summary>
        /// Clears only the typed numbers; the chosen deliverer and the mode stay as they are.
        /// </summary>
        private void pBCancel_Click(object sender, EventArgs e)
        {
            tBSerialNumbers.Text = "";
        }

        /// <summary>
        /// Checks the input, builds the submit parameters, and either posts them now or stores them
        /// for later upload. In sync mode, a failed post followed by a failed follow-up call
        /// switches the form to async and stores the batch there.
        /// </summary>
        private void pBOK_Click(object sender, EventArgs e)
        {
            XmlDocument xmldoc = null;
            XmlNodeList xmlnode = null;

            String strResourceCode = "0_0_0_P06";

            string strNos = tBSerialNumbers.Text;
            // Empty input, or text still holding the confirmation written after an async save, is
            // cleared rather than submitted, so pressing OK again does not queue the same batch
            // twice.
            if (strNos == "" || strNos.Contains("已提交后台"))
            {
                tBSerialNumbers.Text = "";
                return;
            }
            //newline seperate replace to ","
            strNos = strNos.Replace("\r\n", ",").Replace("\n", ",");
            // Index 0 is the fixed first item, meaning no deliverer is picked; this also covers a
            // list that never loaded.
            if (cbDeliver.SelectedIndex == 0)
            {
                new MessageErrorInfoForm("请选择小件员！", "", "确定", "") { Location = new Point(20, 89) }.ShowDialog();
                return;
            }
            // Shifts by one to skip the fixed first item, so combo index 3 reads pstrDeliverID[2].
            strDeliverIDsubmit = pstrDeliverID[cbDeliver.SelectedIndex - 1];
            strResourceCode = "0_0_0_P06";
            // Newlines were turned into commas above, so lines A1 and B2 become cwbs=A1,B2, and a
            // trailing newline leaves a trailing comma (A1,B2,).
            strParam = strR + "branchdeliverbatch_submit" + strN + strNos + strI + strDeliverIDsubmit;

            if (bSync == true)
            {
                // post to submit xml string
                strHttpResponse = Win32Api.HttpSubmitRequest(strResourceCode, strAuthToken, strParam, 10000, true, true);
                // An empty reply counts as a failed post; the timed follow-up call decides whether
                // to fall back to the local queue.
                if (strHttpResponse.Length == 0)
                {
                    // Only when this second call also returns empty does the form switch to async
                    // and queue the batch. Otherwise the handler returns without posting again.
                    if (Win32Api.HttpSubmitRequestTime(5000, true).Length == 0)
                    {
                        new MessageErrorInfoForm("网络断开,进入异步模式!", "", "确定", "") { Location = new Point(20, 89) }.ShowDialog();

                        //强制点击异步模式按钮
                        safeClickAsyncButton();

                        //存到本地
                        string strError = Win32Api.SaveAsyncOperateTypeAndSerialNumber("P99", strNos, strResourceCode, strAuthToken, strParam);
                        // A non-empty string from the save is an error message. The mode switch
                        // above has already cleared the box, so after an error the numbers are no
                        // longer shown.
                        if (strError != "")
                        {
                            new MessageErrorInfoForm(strError, "", "确定", "") { Location = new Point(20, 89) }.ShowDialog();
                            return;
                        }
                        // Writes a confirmation containing the marker that the check at the top of
                        // this handler looks for.
                        tBSerialNumbers.Text = "单号：" + strNos + "已提交后台异步提交";
                    }
                    return;
                }

                // The sound plays for any non-empty reply before the status is parsed, so it also
                // plays when the server reports an error.
                if (bPlaySound)
                {
                    try
                    {
                        // Playback exceptions are caught and ignored, so a missing sound file does
                        // not stop the result from being shown.
                        SoundPlayer wavSound = new SoundPlayer(@"\ResidentFlash\CALMEVIA30\success.wav");
                        wavSound.Play();
                    }
                    catch (Exception ex)
                    {
                    }
                }

                // The box is cleared before parsing, so even a reply that fails to parse leaves it
                // empty.
                tBSerialNumbers.Text = "";
                string strResponseResult = "";
                try
                {
                    xmldoc = new XmlDocument();
                    xmldoc.LoadXml(strHttpResponse);
                    //get response values
                    xmlnode = xmldoc.GetElementsByTagName("statuscode");
                    foreach (XmlNode xn in xmlnode)
                    {
                        strStatusCode = xn.InnerText;
                    }
                    // The errorinfo text is what the detail form shows, so it is read whatever the
                    // status is.
                    xmlnode = xmldoc.GetElementsByTagName("errorinfo");
                    foreach (XmlNode xn in xmlnode)
                    {
                        strErrorInfo = xn.InnerText;
                    }
                    //get "batchno" response values
                    xmlnode = xmldoc.GetElementsByTagName("responsebatchno");
                    foreach (XmlNode xn2 in xmlnode)
                    {
                        string strResponseBatchNo = xn2.InnerText;
                        if (strResponseBatchNo != "")
                        {
                            if (Win32Api.hst.Contains(strResourceCode))
                            {
                                Win32Api.hst.Remove(strResourceCode);
                            }
                            Win32Api.hst.Add(strResourceCode, strResponseBatchNo);
                        }
                    }
                    // Example: errorinfo "A1_ok,B2_fail" becomes the two lines "A1 : ok" and "B2 :
                    // fail".
                    strResponseResult = strErrorInfo;
                    strResponseResult = strResponseResult.Replace(",", "\r\n");
                    strResponseResult = strResponseResult.Replace("_", " : ");
                    // Shows the formatted results modally along with the user's identity.
                    DeliverPodForqueryBatchDetail deliverPodForqueryBatchDetail = new DeliverPodForqueryBatchDetail(strUserName, strAuthToken, strRealName, strBranchName, strResponseResult);
                    deliverPodForqueryBatchDetail.ShowDialog();
                }
                catch (Exception ex)
                {
                    if (ex.Message != "ThreadAbortException")
                    {
                        new MessageErrorInfoForm(ex.Message.ToString(), ex.Message + "\r\n" + ex.StackTrace + "\r\n", "确定", "") { Location = new Point(20, 89) }.ShowDialog();
                    }
                }
            }
            else
            {
                // Stores the full request under the P99 type; pBCheckAsyncUD_Click opens the
                // viewer for that same type.
                string strError = Win32Api.SaveAsyncOperateTypeAndSerialNumber("P99", strNos, strResourceCode, strAuthToken, strParam);
                // Unlike the fallback path, the box still holds the numbers here, so the user can
                // try again.
                if (strError != "")
                {
                    new MessageErrorInfoForm(strError, "", "确定", "") { Location = new Point(20, 89) }.ShowDialog();
                    return;
                }
                tBSerialNumbers.Text = "单号：" + strNos + "已提交后台异步提交";
            }
        }

        #region restore values
        /// <summary>
        /// Sets the mode images to match bSync = true and shows the device's Wi-Fi, Bluetooth and
        /// keyboard state in the status icons. It then selects the fixed first deliverer item,
        /// reads the sound option and starts both background threads.
        /// </summary>
        private void BranchDeliverBatchSubmitForm_Load(object sender, EventArgs e)
        {
            pbBranchDeliverBatchSubmit.Image = CALMEVIA.Properties.Resources.calmevia_bg_branch_deliver_batch_submit;

            pBAsync.Image = CALMEVIA.Properties.Resources.calmevia_button_async_disable;
            pBSync.Image = CALMEVIA.Properties.Resources.calmevia_button_sync_enable;

            pBCheckAsyncUD.Image = CALMEVIA.Properties.Resources.calmevia_check_async_upload_data;

            // Only the two device types in this switch set the Wi-Fi, Bluetooth and input icons;
            // for any other type they stay without images, since the refresh thread skips other
            // types too.
            switch (Win32Api.strDeviceType)
            {
                case "UROVO":
                    //Urovo wifi and bt
                    try
                    {
                        // The Wi-Fi icon is on when the WLAN power status is 1.
                        if (Urovo.Device.GetWlanPowerStatus() == 1)
                        {
                            pBWiFi.Image = CALMEVIA.Properties.Resources.calmevia_button_wireless;
                        }
                        else
                        {
                            pBWiFi.Image = CALMEVIA.Properties.Resources.calmevia_button_wireless_closed;
                        }
                        // With Bluetooth powered, the icon follows whether the printer opens.
                        // Otherwise the module is switched on, and the icon stays closed either
                        // way because no printer has been opened yet.
                        if (Urovo.Device.GetBthPowerStatus() == 1)
                        {
                            if (!JQSDK_ZH.JQSDK_JPL.jq_printer_open((int)'\x0008', 115200))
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
                                new MessageErrorInfoForm("打开蓝牙模块失败", "", "确定", "") { Location = new Point(20, 89) }.ShowDialog();
                            }
                            else
                            {
                                pBBT.Image = CALMEVIA.Properties.Resources.calmevia_button_bt_closed;
                            }
                        }
                    }
                    catch (Exception ex1)
                    {
                        // A failure in any of the device calls above shows both icons as closed.
                        pBWiFi.Image = CALMEVIA.Properties.Resources.calmevia_button_wireless_closed;
                        pBBT.Image = CALMEVIA.Properties.Resources.calmevia_button_bt_closed;
                    }
                    //Urovo wifi and bt

                    //Urovo input mode
                    try
                    {
                        // Mode 0 and any unknown value map to the _123 image, 1 to _abc and 2 to
                        // _A; the refresh thread uses the same mapping.
                        int nMode = Urovo.Device.GetKeyboardMode();
                        switch (nMode)
                        {
                            case 0:
                                pBInputMode.Image = CALMEVIA.Properties.Resources.calmevia_button_input_123;
                                break;
                            case 1:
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
                    catch (Exception ex3)
                    {
                        pBInputMode.Image = CALMEVIA.Properties.Resources.calmevia_button_input_123;
                    }
                    //Urovo input mode
                    break;
                case "SEUIC":
                    //SEUIC wifi and bt
                    try
                    {
                        // Same icon logic as the other branch, using the D300SysUI calls. This
                        // branch sets no input-mode icon; the refresh thread sets it after its
                        // first one-second pause.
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
                            if (!JQSDK_ZH.JQSDK_JPL.jq_printer_open((int)'\x0008', 115200))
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
                                new MessageErrorInfoForm("打开蓝牙模块失败", "", "确定", "") { Location = new Point(20, 89) }.ShowDialog();
                            }
                            else
                            {
                                pBBT.Image = CALMEVIA.Properties.Resources.calmevia_button_bt_closed;
                            }
                        }
                    }
                    catch (Exception ex1)
                    {
                        pBWiFi.Image = CALMEVIA.Properties.Resources.calmevia_button_wireless_closed;
                        pBBT.Image = CALMEVIA.Properties.Resources.calmevia_button_bt_closed;
                    }
                    //SEUIC wifi and bt
                    break;
            }

            pBOK.Image = CALMEVIA.Properties.Resources.calmevia_button_ok;
            pBCancel.Image = CALMEVIA.Properties.Resources.calmevia_button_cancel;

            pbDeliverDown.Image = CALMEVIA.Properties.Resources.calmevia_import_down;
            // Selecting the fixed first item also fires SelectedIndexChanged, which focuses the
            // serial box.
            cbDeliver.SelectedIndex = 0;

            RegistryKey rk = Microsoft.Win32.Registry.LocalMachine.OpenSubKey("Software\\CALMEVIA30", true);
            // Sound is enabled only when SelectPlaySound holds the integer 1; any other number
            // leaves bPlaySound false.
            if ((int)rk.GetValue("SelectPlaySound") == 1)
            {
                bPlaySound = true;
            }

            //start wifi signal strength thread
            thTRDWifi = new Thread(new ThreadStart(WifiRSSIThread));
            // As a background thread, it does not keep the process alive once the foreground
            // threads end.
            thTRDWifi.IsBackground = true;
            thTRDWifi.Start();


            //start Quit Event thread
            thTRDQuit = new Thread(new ThreadStart(QuitThread));
            // This thread blocks on the shared quit event and closes the form once the event is
            // set.
            thTRDQuit.IsBackground = true;
            thTRDQuit.Start();

            // Puts the caret in the serial box so scanning can start at once.
            tBSerialNumbers.Focus();
        }
        #endregion

        #region listen Quit Event
        /// <summary>
        /// Blocks until Win32Api.mQuitEvent is signalled, then hands off to safeQuit, which
        /// performs the close on the UI thread.
        /// </summary>
        private void QuitThread()
        {
            Win32Api.mQuitEvent.WaitOne();
            safeQuit();
        }

        /// <summary>
        /// Aborts the refresh thread first, so it stops posting icon updates, then closes directly
        /// or through Invoke when called from the quit thread.
        /// </summary>
        private void safeQuit()
        {
            thTRDWifi.Abort();
            if (this.InvokeRequired)
            {

                _SafeQuitCall _safeQuitCall= delegate()
                {
                    Close();
                };
                this.Invoke(_safeQuitCall);
            }
            else
            {
                this.Close();
            }
        }
        #endregion listen Quit Event

        #region parse IR Scanner key events
        /// <summary>
        /// Handles keys for the whole form through KeyPreview. Escape stops both threads and
        /// closes; F11 and F12 toggle the soft input panel; Enter and all other keys do nothing.
        /// </summary>
        private void BranchDeliverBatchSubmitForm_KeyDown(object sender, KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                case Keys.Escape:
                    {
                        // Both threads are aborted before Close, so neither keeps waiting on the
                        // event or invoking on the closed form.
                        thTRDQuit.Abort();
                        thTRDWifi.Abort();

                        this.Close();
                    }
                    break;
                case Keys.F11:
                case Keys.F12:
                    // The shared flag decides the toggle, not the panel's actual state, so after
                    // pBWiFi_Click sets it true the next press hides the panel.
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
                case Keys.Enter:
                    break;
                default:
                    break;
            }
        }
        #endregion parse IR Scanner key events


        #region WiFi Signal Strength Refreshing Thread

        /// <summary>
        /// Caps state copied from Win32Api.CapsLock on the UI thread each second; it chooses
        /// between the _A and _abc icons for IM index 3.
        /// </summary>
        private bool bCP = false;
        /// <summary>
        /// Decides what pBInputMode_Click selects next: false means IM index 2, true means number
        /// input.
        /// </summary>
        private bool bIM = false;
        /// <summary>
        /// Loops forever with a one-second pause, updating the clock text and, per device type, the
        /// Wi-Fi and input-mode icons. Every UI change goes through the safe helpers because this
        /// runs off the UI thread, and the loop ends only when safeQuit or the Escape key aborts
        /// it.
        /// </summary>
        private void WifiRSSIThread()
        {
            while (true)
            {
                Thread.Sleep(1000);
                int nRT;
                //update time
                DateTime localTime = new DateTime();
                localTime = System.DateTime.Now;
                // The "t" format gives the culture's short time pattern, such as 14:05 or 2:05 PM.
                string strRealTime = localTime.ToString("t");
                safeSetTimeText(strRealTime);

                switch (Win32Api.strDeviceType)
                {
                    case "SEUIC":
                        //SEUIC WiFi strength update
                        try
                        {
                            // When Wi-Fi is off the icon is left unchanged; when it is on but the
                            // network check fails, the icon shows disconnected.
                            if (D300SysUI.GetWifiStatus())
                            {
                                if (D300SysUI.CheckNetworkStatus())
                                {
                                    // Strengths 1 and 2 both show the bad icon, 3 shows middle,
                                    // and 4 or any other value shows good.
                                    nRT = D300SysUI.GetWifiStrength();
                                    if (nRT == 1)
                                    {
                                        safeSetWifiPicture(CALMEVIA.Properties.Resources.calmevia_button_wireless_rssi_bad);
                                    }
                                    else if (nRT == 2)
                                    {
                                        safeSetWifiPicture(CALMEVIA.Properties.Resources.calmevia_button_wireless_rssi_bad);
                                    }
                                    else if (nRT == 3)
                                    {
                                        safeSetWifiPicture(CALMEVIA.Properties.Resources.calmevia_button_wireless_rssi_middle);
                                    }
                                    else if (nRT == 4)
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
                        //SEUIC WiFi strength update

                        //SEUIC input mode update
                        safeClickButton();
                        // The safeClickButton call just above refreshes bCP before the IM index is
                        // read, so case 3 uses the current caps state.
                        try
                        {
                            int nIMIndex;
                            nIMIndex = D300SysUI.GetCurrentIM();
                            switch (nIMIndex)
                            {
                                case 1://number
                                    safeSetInputModePicture(CALMEVIA.Properties.Resources.calmevia_button_input_123);
                                    break;
                                case 2://upper
                                    safeSetInputModePicture(CALMEVIA.Properties.Resources.calmevia_button_input_A);
                                    break;
                                case 3://alpha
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
                                    //手写模式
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
                    case "UROVO":
                        //Urovo WiFi strength update
                        try
                        {
                            // When WLAN power is off, the icon is left unchanged.
                            if (Urovo.Device.GetWlanPowerStatus() == 1)
                            {
                                nRT = Urovo.Device.GetWlanSignalStrength();
                                // A reading of 0 means disconnected. Otherwise, readings above -55
                                // show good, -55 to -75 inclusive show middle, and lower readings
                                // show bad: -40 is good, -55 and -60 are middle, -80 is bad.
                                if (nRT == 0)
                                {
                                    safeSetWifiPicture(CALMEVIA.Properties.Resources.calmevia_button_wireless_disconnected);
                                }
                                else if (nRT > -55)
                                {
                                    safeSetWifiPicture(CALMEVIA.Properties.Resources.calmevia_button_wireless_rssi_good);
                                }
                                else if (nRT <= -55 && nRT >= -75)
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
                        //Urovo WiFi strength update

                        //Urovo input mode update
                        try
                        {
                            // Same mode-to-image mapping as in Load.
                            int nMode = Urovo.Device.GetKeyboardMode();
                            switch (nMode)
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
                        catch (Exception ex3)
                        {
                            safeSetInputModePicture(CALMEVIA.Properties.Resources.calmevia_button_input_123);
                        }
                        //Urovo input mode update
                        break;
                    default:
                        break;
                }
            }
        }

        //set wifi picture asynchronous
        //SEUIC D300 WIFI Rssi resource file:
        //rssi0:calmevia_button_wireless_disconnected
        //rssi1/2:calmevia_button_wireless_rssi_bad
        //rssi3:calmevia_button_wireless_rssi_middle
        //rssi4:calmevia_button_wireless_rssi_good
        //calmevia_button_wireless
        private void safeSetWifiPicture(Bitmap bmpFile)
        {
            // Sets the image directly on the UI thread, or through Invoke from the refresh thread;
            // Invoke returns only after the UI thread has applied the change.
            if (pBWiFi.InvokeRequired)
            {
                _SafeSetWifiPictureCall _safeSetWifiPictureCall = delegate
                {
                    pBWiFi.Image = bmpFile;
                };
                // The argument array matches the delegate's Bitmap parameter, while the anonymous
                // method uses the captured bmpFile, which is the same bitmap.
                pBWiFi.Invoke(_safeSetWifiPictureCall, new object[] { bmpFile });
            }
            else
            {
                pBWiFi.Image = bmpFile;
            }
        }

        //set TextBox asynchronous
        private void safeSetTimeText(string strText)
        {
            // Same marshalling pattern as safeSetWifiPicture, applied to the clock label.
            if (lbTime.InvokeRequired)
            {
                _SafeSetTimeTextCall _safeSetTimeTextCall = delegate
                {
                    lbTime.Text = strText;
                };
                lbTime.Invoke(_safeSetTimeTextCall, new object[] { strText });
            }
            else
            {
                lbTime.Text = strText;
            }
        }

        //SEUIC D300 IM resource file:
        //IMEDITOR_ALPHA_MODE_LOWER:calmevia_button_input_abc
        //IMEDITOR_ALPHA_MODE_UPPER:calmevia_button_input_A
        //IMEDITOR_NUMBER_MODE_LOWER:calmevia_button_input_123
        //IM_EM_HANDWRITE:手写模式
        //set InputMode picture asynchronous
        private void safeSetInputModePicture(Bitmap bmpFile)
        {
            // Same marshalling pattern, applied to the input-mode icon.
            if (pBInputMode.InvokeRequired)
            {
                _SafeSetInputModePictureCall _safeSetInputModePictureCall = delegate
                {
                    pBInputMode.Image = bmpFile;
                };
                pBInputMode.Invoke(_safeSetInputModePictureCall, new object[] { bmpFile });
            }
            else
            {
                pBInputMode.Image = bmpFile;
            }
        }

        //click button asynchronous
        private void safeClickButton()
        {
            // Runs pBCaps_Click on the UI thread so bCP is refreshed there. Passing null sender
            // and args works because the handler ignores them.
            if (this.InvokeRequired)
            {
                _SafeClickButtonCall _safeClickButtonCall = delegate
                {
                    pBCaps_Click(null, null);
                };
                this.Invoke(_safeClickButtonCall);
            }
            else
            {
                pBCaps_Click(null, null);
            }
        }

        /// <summary>
        /// Copies the caps state into bCP. Its picture box is hidden, so in practice this runs from
        /// safeClickButton.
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
        /// On the SEUIC device type only, alternates between number input and IM index 2. Since bIM
        /// starts false, the first tap picks index 2, and a failing call leaves bIM unchanged.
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
                catch (Exception ex)
                {

                }
            }
        }
        #endregion WiFi Signal Strength Refreshing Thread

        /// <summary>
        /// Switches to sync mode only if not already in it: swaps the images, hides the async-data
        /// button and clears the box. Further taps do nothing.
        /// </summary>
        private void pBSync_Click(object sender, EventArgs e)
        {
            if (bSync == false)
            {
                pBAsync.Image = CALMEVIA.Properties.Resources.calmevia_button_async_disable;
                pBSync.Image = CALMEVIA.Properties.Resources.calmevia_button_sync_enable;

                pBCheckAsyncUD.Visible = false;
                tBSerialNumbers.Text = "";
                bSync = true;
            }
        }

        /// <summary>
        /// Mirror of pBSync_Click. safeClickAsyncButton also calls it when a sync post fails, which
        /// is why the box is empty after that switch.
        /// </summary>
        private void pBAsync_Click(object sender, EventArgs e)
        {
            if (bSync == true)
            {
                pBAsync.Image = CALMEVIA.Properties.Resources.calmevia_button_async_enable;
                pBSync.Image = CALMEVIA.Properties.Resources.calmevia_button_sync_disable;

                pBCheckAsyncUD.Visible = true;
                tBSerialNumbers.Text = "";
                bSync = false;
            }
        }

        /// <summary>
        /// Opens the queued-data viewer for the P99 type that pBOK_Click saves under.
        /// </summary>
        private void pBCheckAsyncUD_Click(object sender, EventArgs e)
        {
            CheckUploadDataForm curdForm = new CheckUploadDataForm("P99", "批量领货-查看异步数据");
            curdForm.ShowDialog();
        }

        /// <summary>
        /// Runs pBAsync_Click on the UI thread. pBOK_Click already runs there, so it takes the
        /// direct branch.
        /// </summary>
        private void safeClickAsyncButton()
        {
            if (this.InvokeRequired)
            {
                _SafeClickAsyncButtonCall _safeClickAsyncButtonCall = delegate
                {
                    pBAsync_Click(null, null);
                };
                this.Invoke(_safeClickAsyncButtonCall);
            }
            else
            {
                pBAsync_Click(null, null);
            }
        }

        /// <summary>
        /// Delegate types passed to Invoke by the safe helpers; the ones with a parameter match the
        /// argument arrays given to Invoke.
        /// </summary>
        private delegate void _SafeClickAsyncButtonCall();
        private delegate void _SafeClickButtonCall();
        private delegate void _SafeQuitCall();
        private delegate void _SafeSetInputModePictureCall(Bitmap bmpFile);
        private delegate void _SafeSetTimeTextCall(string strText);
        private delegate void _SafeSetWifiPictureCall(Bitmap bmpFile);
    }
}
