/*
 * Runs a scanning screen that sends each scanned number to the server together with a chosen
 * supplier and an optional driver. The supplier and driver lists load from the server as XML the
 * first time they are used. Enter submits the text box. In sync mode the request is posted at
 * once, and the XML reply drives the label text, the stored success count, printing, vibration,
 * sound and an optional confirm popup. In async mode, or after a failed network probe, the request
 * is queued through Win32Api instead. Load reads device and registry state and starts a one-second
 * status poller and a quit-waiting thread. Those threads reach controls only through the safe*
 * helpers, which use Invoke.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Threading;
using System.Xml;
using Microsoft.Win32;
using System.Diagnostics;
using System.Media;

namespace CALMEVIA
{
    /// <summary>
    /// 提货扫描类
    /// </summary>
    public class WareHouseCatchCargoSubmit : Form
    {
        /// <summary>
        /// Query-string keys placed before request values: strR precedes the operation name and
        /// strN the scanned number. A scan therefore builds e.g.
        /// "&amp;requestparam=warehouse_catchcargo_submit&amp;cwb=A1&amp;customerid=12&amp;driverid=-1".
        /// </summary>
        private string strR = "&requestparam=";
        private string strN = "&cwb=";
        private string strM = "&csremarkid=";
        private IContainer components;
        private MainMenu mainMenu1;
        private PictureBox pBWareHouseCatchCargo;
        /// <summary>
        /// Parameter string and raw reply of the latest request; list loading, scan submit and
        /// finish all write these same fields.
        /// </summary>
        private string strParam;
        private string strHttpResponse = "";
        private string strUserName;
        private string strAuthToken;
        private string strRealName;
        private string strBranchName;
        private Label lbNameAndBranch;
        private PictureBox pBWareHouseFinishCargoSubmit;
        /// <summary>
        /// Values of the current Enter submission: the scanned number, the supplier id and the
        /// driver id, which is "-1" when the driver placeholder is selected.
        /// pBLoadOfflineData_Click also writes the two id fields.
        /// </summary>
        private string strcwbsumbit;
        private string strCustomerIDsumbit;
        private string strDriverIDsumbit;
        /// <summary>
        /// Last statuscode read from a sync scan reply; a reply without a statuscode element leaves
        /// the previous value in place.
        /// </summary>
        private string strStatusCode;
        private string strErrorInfo;
        private Label lbOrderNumber;
        private TextBox tBSerialNumber;
        private PictureBox pbCustomerDown;
        private PictureBox pbDriverDown;
        private ComboBox cbDriver;
        private ComboBox cbCustomer;
        private Label lbTime;
        private PictureBox pBBT;
        private PictureBox pBWiFi;
        private CheckBox chbPrint;
        private PictureBox pbSelectPrinter;
        private PictureBox pBWareHouseCatchCargoDetail;
        private Label lbLess;
        private Label lbMore;
        private Label lbSuccess;
        private PictureBox pBInputMode;
        private PictureBox pBCaps;
        /// <summary>
        /// Ids paired with the combo items offset by one, because item 0 of each combo is the
        /// placeholder. Combo index n uses slot n-1, e.g. the third supplier at index 3 reads
        /// pstrCustomerID[2]. Null until the matching list has loaded.
        /// </summary>
        private string[] pstrCustomerID;
        private string[] pstrDriverID;
        private PictureBox pBAsync;
        private PictureBox pBSync;
        /// <summary>
        /// True posts each scan immediately; false queues it. Changed only by pBSync_Click and
        /// pBAsync_Click, the latter also reached through safeClickAsyncButton.
        /// </summary>
        private bool bSync = true;
        /// <summary>
        /// Set only when a list load returns true, so until then every drop-down click or focus on
        /// that combo sends the request again.
        /// </summary>
        private bool bCustomerListReady;
        private bool bDriverListReady;
        /// <summary>
        /// Filled from the registry in Load: bPlaySound enables wavPath sounds and bPrint enables
        /// printinfo receipts; bPrintFee is read from SelectPrintFee.
        /// </summary>
        private bool bPlaySound;
        private bool bPrint;
        private bool bPrintFee;
        private PictureBox pBCheckAsyncUD;
        private PictureBox pBLoadOfflineData;
        private int iSuccess;
        /// <summary>
        /// Background threads started in Load, the status poller and the quit waiter; Escape aborts
        /// both and safeQuit aborts the poller.
        /// </summary>
        private Thread thTRDWifi;
        private Thread thTRDQuit;
        private bool bScanOrder = false;
        /// <summary>
        /// bIM alternates the SEUIC input method on each tap of pBInputMode. bCP mirrors
        /// Win32Api.CapsLock, is refreshed on every poll and chooses the letter icon for input
        /// method 3.
        /// </summary>
        private bool bIM;
        private bool bCP;

        /// <summary>
        /// Keeps the session values, using the token for every request and passing all four values
        /// to the offline-data form. The bottom bar shows company info, branch and real name.
        /// </summary>
        public WareHouseCatchCargoSubmit(string strUName, string strAToken, string strRName, string strBName)
        {
            InitializeComponent();
            strUserName = strUName;
            strAuthToken = strAToken;
            strRealName = strRName;
            strBranchName = strBName;
            lbNameAndBranch.Text = Win32Api.strCompanyInfo + " " + strBName + " " + strRName;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds a fixed, borderless 240x320 layout. KeyPreview lets the form's KeyDown see Enter
        /// typed into the text box. The full-size background picture is added last, so it sits at
        /// the back of the z-order beneath every other control. pBCheckAsyncUD and
        /// pBLoadOfflineData share one spot, as do chbPrint with pbSelectPrinter and lbLess with
        /// lbMore, so visibility decides which one shows. Each combo starts with one placeholder
        /// item, which the id arrays' offset of one depends on.
        /// </summary>
        private void InitializeComponent()
        {
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.lbNameAndBranch = new System.Windows.Forms.Label();
            this.lbOrderNumber = new System.Windows.Forms.Label();
            this.tBSerialNumber = new System.Windows.Forms.TextBox();
            this.cbDriver = new System.Windows.Forms.ComboBox();
            this.cbCustomer = new System.Windows.Forms.ComboBox();
            this.lbTime = new System.Windows.Forms.Label();
            this.chbPrint = new System.Windows.Forms.CheckBox();
            this.lbLess = new System.Windows.Forms.Label();
            this.lbMore = new System.Windows.Forms.Label();
            this.lbSuccess = new System.Windows.Forms.Label();
            this.pBAsync = new System.Windows.Forms.PictureBox();
            this.pBSync = new System.Windows.Forms.PictureBox();
            this.pBCaps = new System.Windows.Forms.PictureBox();
            this.pBInputMode = new System.Windows.Forms.PictureBox();
            this.pBWareHouseCatchCargoDetail = new System.Windows.Forms.PictureBox();
            this.pbSelectPrinter = new System.Windows.Forms.PictureBox();
            this.pBBT = new System.Windows.Forms.PictureBox();
            this.pBWiFi = new System.Windows.Forms.PictureBox();
            this.pBWareHouseFinishCargoSubmit = new System.Windows.Forms.PictureBox();
            this.pbCustomerDown = new System.Windows.Forms.PictureBox();
            this.pbDriverDown = new System.Windows.Forms.PictureBox();
            this.pBWareHouseCatchCargo = new System.Windows.Forms.PictureBox();
            this.pBCheckAsyncUD = new System.Windows.Forms.PictureBox();
            this.pBLoadOfflineData = new System.Windows.Forms.PictureBox();
            this.SuspendLayout();
            this.lbNameAndBranch.BackColor = System.Drawing.Color.FromArgb(0, 126, 210);
            this.lbNameAndBranch.Font = new System.Drawing.Font("NSimSun", 11F, System.Drawing.FontStyle.Regular);
            this.lbNameAndBranch.ForeColor = System.Drawing.Color.White;
            this.lbNameAndBranch.Location = new System.Drawing.Point(0, 300);
            this.lbNameAndBranch.Name = "lbNameAndBranch";
            this.lbNameAndBranch.Size = new System.Drawing.Size(240, 20);
            this.lbNameAndBranch.TextAlign = System.Drawing.ContentAlignment.TopRight;
            this.lbOrderNumber.BackColor = System.Drawing.Color.White;
            this.lbOrderNumber.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
            this.lbOrderNumber.Location = new System.Drawing.Point(9, 145);
            this.lbOrderNumber.Name = "lbOrderNumber";
            this.lbOrderNumber.Size = new System.Drawing.Size(219, 52);
            this.tBSerialNumber.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.tBSerialNumber.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Bold);
            this.tBSerialNumber.Location = new System.Drawing.Point(9, 109);
            this.tBSerialNumber.Name = "tBSerialNumber";
            this.tBSerialNumber.Size = new System.Drawing.Size(139, 26);
            this.tBSerialNumber.TabIndex = 24;
            this.cbDriver.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbDriver.Font = new System.Drawing.Font("Microsoft Sans Serif", 16F, System.Drawing.FontStyle.Bold);
            this.cbDriver.ForeColor = System.Drawing.Color.FromArgb(2, 51, 143);
            this.cbDriver.Items.Add("司机");
            this.cbDriver.Location = new System.Drawing.Point(134, 67);
            this.cbDriver.Name = "cbDriver";
            this.cbDriver.Size = new System.Drawing.Size(92, 31);
            this.cbDriver.TabIndex = 23;
            this.cbDriver.SelectedIndexChanged += new System.EventHandler(this.cbDriver_SelectedIndexChanged);
            this.cbDriver.GotFocus += new System.EventHandler(this.cbDriver_GotFocus);
            this.cbCustomer.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbCustomer.Font = new System.Drawing.Font("Microsoft Sans Serif", 16F, System.Drawing.FontStyle.Bold);
            this.cbCustomer.ForeColor = System.Drawing.Color.FromArgb(2, 51, 143);
            this.cbCustomer.Items.Add("供应商");
            this.cbCustomer.Location = new System.Drawing.Point(7, 67);
            this.cbCustomer.Name = "cbCustomer";
            this.cbCustomer.Size = new System.Drawing.Size(110, 31);
            this.cbCustomer.TabIndex = 22;
            this.cbCustomer.SelectedIndexChanged += new System.EventHandler(this.cbCustomer_SelectedIndexChanged);
            this.cbCustomer.GotFocus += new System.EventHandler(this.cbCustomer_GotFocus);
            this.lbTime.BackColor = System.Drawing.Color.FromArgb(0, 154, 255);
            this.lbTime.ForeColor = System.Drawing.Color.White;
            this.lbTime.Location = new System.Drawing.Point(200, 5);
            this.lbTime.Name = "lbTime";
            this.lbTime.Size = new System.Drawing.Size(40, 14);
            this.lbTime.TextAlign = System.Drawing.ContentAlignment.TopRight;
            this.chbPrint.Location = new System.Drawing.Point(7, 210);
            this.chbPrint.Name = "chbPrint";
            this.chbPrint.Size = new System.Drawing.Size(23, 20);
            this.chbPrint.TabIndex = 29;
            this.chbPrint.Visible = false;
            this.lbLess.BackColor = System.Drawing.Color.White;
            this.lbLess.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
            this.lbLess.Location = new System.Drawing.Point(85, 264);
            this.lbLess.Name = "lbLess";
            this.lbLess.Size = new System.Drawing.Size(141, 21);
            this.lbLess.Visible = false;
            this.lbMore.BackColor = System.Drawing.Color.White;
            this.lbMore.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
            this.lbMore.Location = new System.Drawing.Point(85, 264);
            this.lbMore.Name = "lbMore";
            this.lbMore.Size = new System.Drawing.Size(141, 21);
            this.lbMore.Visible = false;
            this.lbSuccess.BackColor = System.Drawing.Color.White;
            this.lbSuccess.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
            this.lbSuccess.Location = new System.Drawing.Point(85, 241);
            this.lbSuccess.Name = "lbSuccess";
            this.lbSuccess.Size = new System.Drawing.Size(141, 21);
            this.pBAsync.Location = new System.Drawing.Point(65, 32);
            this.pBAsync.Name = "pBAsync";
            this.pBAsync.Size = new System.Drawing.Size(51, 28);
            this.pBAsync.Click += new System.EventHandler(this.pBAsync_Click);
            this.pBSync.Location = new System.Drawing.Point(10, 32);
            this.pBSync.Name = "pBSync";
            this.pBSync.Size = new System.Drawing.Size(51, 28);
            this.pBSync.Click += new System.EventHandler(this.pBSync_Click);
            this.pBCaps.Location = new System.Drawing.Point(135, 0);
            this.pBCaps.Name = "pBCaps";
            this.pBCaps.Size = new System.Drawing.Size(13, 26);
            this.pBCaps.Visible = false;
            this.pBCaps.Click += new System.EventHandler(this.pBCaps_Click);
            this.pBInputMode.Location = new System.Drawing.Point(154, 0);
            this.pBInputMode.Name = "pBInputMode";
            this.pBInputMode.Size = new System.Drawing.Size(13, 26);
            this.pBInputMode.Click += new System.EventHandler(this.pBInputMode_Click);
            this.pBWareHouseCatchCargoDetail.Location = new System.Drawing.Point(0, 237);
            this.pBWareHouseCatchCargoDetail.Name = "pBWareHouseCatchCargoDetail";
            this.pBWareHouseCatchCargoDetail.Size = new System.Drawing.Size(240, 57);
            this.pbSelectPrinter.Location = new System.Drawing.Point(7, 210);
            this.pbSelectPrinter.Name = "pbSelectPrinter";
            this.pbSelectPrinter.Size = new System.Drawing.Size(16, 16);
            this.pbSelectPrinter.Click += new System.EventHandler(this.pbSelectPrinter_Click);
            this.pBBT.Location = new System.Drawing.Point(184, 0);
            this.pBBT.Name = "pBBT";
            this.pBBT.Size = new System.Drawing.Size(16, 26);
            this.pBBT.Click += new System.EventHandler(this.pBBT_Click);
            this.pBWiFi.Location = new System.Drawing.Point(167, 0);
            this.pBWiFi.Name = "pBWiFi";
            this.pBWiFi.Size = new System.Drawing.Size(17, 26);
            this.pBWiFi.Click += new System.EventHandler(this.pBWiFi_Click);
            this.pBWareHouseFinishCargoSubmit.Location = new System.Drawing.Point(151, 204);
            this.pBWareHouseFinishCargoSubmit.Name = "pBWareHouseFinishCargoSubmit";
            this.pBWareHouseFinishCargoSubmit.Size = new System.Drawing.Size(81, 29);
            this.pBWareHouseFinishCargoSubmit.Click += new System.EventHandler(this.pBWareHouseFinishCargoSubmit_Click);
            this.pbCustomerDown.Location = new System.Drawing.Point(94, 67);
            this.pbCustomerDown.Name = "pbCustomerDown";
            this.pbCustomerDown.Size = new System.Drawing.Size(37, 26);
            this.pbCustomerDown.Click += new System.EventHandler(this.pbCustomerDown_Click);
            this.pbDriverDown.Location = new System.Drawing.Point(195, 67);
            this.pbDriverDown.Name = "pbDriverDown";
            this.pbDriverDown.Size = new System.Drawing.Size(37, 26);
            this.pbDriverDown.Click += new System.EventHandler(this.pbDriverDown_Click);
            this.pBWareHouseCatchCargo.Location = new System.Drawing.Point(0, 0);
            this.pBWareHouseCatchCargo.Name = "pBWareHouseCatchCargo";
            this.pBWareHouseCatchCargo.Size = new System.Drawing.Size(240, 320);
            this.pBCheckAsyncUD.Location = new System.Drawing.Point(153, 105);
            this.pBCheckAsyncUD.Name = "pBCheckAsyncUD";
            this.pBCheckAsyncUD.Size = new System.Drawing.Size(79, 28);
            this.pBCheckAsyncUD.Visible = false;
            this.pBCheckAsyncUD.Click += new System.EventHandler(this.pBCheckAsyncUD_Click);
            this.pBLoadOfflineData.Location = new System.Drawing.Point(153, 105);
            this.pBLoadOfflineData.Name = "pBLoadOfflineData";
            this.pBLoadOfflineData.Size = new System.Drawing.Size(79, 28);
            this.pBLoadOfflineData.Click += new System.EventHandler(this.pBLoadOfflineData_Click);
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(240, 320);
            this.Controls.Add(this.pBLoadOfflineData);
            this.Controls.Add(this.pBCheckAsyncUD);
            this.Controls.Add(this.pBAsync);
            this.Controls.Add(this.pBSync);
            this.Controls.Add(this.pBCaps);
            this.Controls.Add(this.pBInputMode);
            this.Controls.Add(this.lbLess);
            this.Controls.Add(this.lbMore);
            this.Controls.Add(this.lbSuccess);
            this.Controls.Add(this.pBWareHouseCatchCargoDetail);
            this.Controls.Add(this.chbPrint);
            this.Controls.Add(this.pbSelectPrinter);
            this.Controls.Add(this.lbTime);
            this.Controls.Add(this.pBBT);
            this.Controls.Add(this.pBWiFi);
            this.Controls.Add(this.lbNameAndBranch);
            this.Controls.Add(this.pBWareHouseFinishCargoSubmit);
            this.Controls.Add(this.lbOrderNumber);
            this.Controls.Add(this.tBSerialNumber);
            this.Controls.Add(this.pbCustomerDown);
            this.Controls.Add(this.pbDriverDown);
            this.Controls.Add(this.cbDriver);
            this.Controls.Add(this.cbCustomer);
            this.Controls.Add(this.pBWareHouseCatchCargo);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "WareHouseCatchCargoSubmit";
            this.Text = "提货扫描";
            this.Load += new System.EventHandler(this.WareHouseCatchCargoSubmit_Load);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.WareHouseCatchCargoSubmit_KeyDown);
            this.ResumeLayout(false);
        }

        #region 获取司机供应商信息
        /// <summary>
        /// Requests the supplier list and appends each name to cbCustomer after the placeholder.
        /// Each customer element is reloaded as its own document so the tag searches stay inside
        /// that element. An entry without customerid is skipped and does not advance i, so array
        /// slot i stays matched to combo item i+1. A missing name adds "空" instead. If one entry
        /// holds several customerid tags, the last one wins. Returns false on an empty reply or any
        /// parse exception, true otherwise.
        /// </summary>
        private bool GetCustomerList()
        {
            XmlDocument xmldoc = null;
            XmlNodeList xnList = null;
            XmlDocument xmldoc2 = null;
            XmlNodeList xnList2 = null;
            // Fixed site key passed to HttpSubmitRequest for list requests; submits instead build
            // their key from the selected ids.
            string strSiteNum = "0_0_0_P01";
            strParam = this.strR + "selectcustomerlist";
            // The supplier list passes 20000 as the time argument and the driver list 10000; an
            // empty reply string counts as failure.
            strHttpResponse = Win32Api.HttpSubmitRequest(strSiteNum, strAuthToken, strParam, 20000, true, true);
            if (strHttpResponse.Length == 0)
            {
                return false;
            }
            try
            {
                xmldoc = new XmlDocument();
                xmldoc.LoadXml(strHttpResponse);
                int i = 0;
                xnList = xmldoc.GetElementsByTagName("customer");
                // Sized to the number of customer elements, so slots after the last entry that had
                // an id stay null.
                this.pstrCustomerID = new string[xnList.Count];
                bool b = false;
                foreach (XmlNode xn in xnList)
                {
                    xmldoc2 = new XmlDocument();
                    xmldoc2.LoadXml(xn.OuterXml);
                    xnList2 = xmldoc2.GetElementsByTagName("customerid");
                    if (xnList2.Count != 0)
                    {
                        foreach (XmlNode xn2 in xnList2)
                        {
                            this.pstrCustomerID[i] = xn2.InnerText;
                        }
                        xnList2 = xmldoc2.GetElementsByTagName("customername");
                        if (xnList2.Count == 0)
                        {
                            cbCustomer.Items.Add("空");
                        }
                        else
                        {
                            foreach (XmlNode xn3 in xnList2)
                            {
                                cbCustomer.Items.Add(xn3.InnerText);
                            }
                        }
                        i++;
                    }
                }
                b = true;
                return b;
            }
            catch (Exception)
            {
            }
            return false;
        }

        /// <summary>
        /// Driver counterpart of GetCustomerList. It reads user elements, puts userid into
        /// pstrDriverID and username (or "空") into cbDriver, and uses the same index pairing and
        /// return rules.
        /// </summary>
        private bool GetDriverList()
        {
            XmlDocument xmldoc = null;
            XmlNodeList xnList = null;
            XmlDocument xmldoc2 = null;
            XmlNodeList xnList2 = null;
            string strSiteNum = "0_0_0_P01";
            strParam = this.strR + "selectdriverlist";
            strHttpResponse = Win32Api.HttpSubmitRequest(strSiteNum, strAuthToken, strParam, 10000, true, true);
            if (strHttpResponse.Length == 0)
            {
                return false;
            }
            try
            {
                xmldoc = new XmlDocument();
                xmldoc.LoadXml(strHttpResponse);
                int i = 0;
                xnList = xmldoc.GetElementsByTagName("user");
                this.pstrDriverID = new string[xnList.Count];
                bool b = false;
                foreach (XmlNode xn in xnList)
                {
                    xmldoc2 = new XmlDocument();
                    xmldoc2.LoadXml(xn.OuterXml);
                    xnList2 = xmldoc2.GetElementsByTagName("userid");
                    if (xnList2.Count != 0)
                    {
                        foreach (XmlNode xn2 in xnList2)
                        {
                            this.pstrDriverID[i] = xn2.InnerText;
                        }
                        xnList2 = xmldoc2.GetElementsByTagName("username");
                        if (xnList2.Count == 0)
                        {
                            this.cbDriver.Items.Add("空");
                        }
                        else
                        {
                            foreach (XmlNode xn3 in xnList2)
                            {
                                this.cbDriver.Items.Add(xn3.InnerText);
                            }
                        }
                        i++;
                    }
                }
                b = true;
                return b;
            }
            catch (Exception)
            {
            }
            return false;
        }

        /// <summary>
        /// Loads the supplier list on first use, then sends a window message to the combo box
        /// handle. Because the ready flag is set only on success, a failed load is retried on the
        /// next click.
        /// </summary>
        private void pbCustomerDown_Click(object sender, EventArgs e)
        {
            if (bCustomerListReady == false)
            {
                if (GetCustomerList() == true)
                {
                    bCustomerListReady = true;
                }
            }
            Win32Api.SendMessage(cbCustomer.Handle, 0x014F, 1, 0);
        }

        /// <summary>
        /// Driver version of the same lazy load followed by the same window message to cbDriver.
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
            Win32Api.SendMessage(cbDriver.Handle, 0x014F, 1, 0);
        }

        /// <summary>
        /// Choosing an entry in either list moves focus back to the scan box, so the next scan
        /// lands there.
        /// </summary>
        private void cbDriver_SelectedIndexChanged(object sender, EventArgs e)
        {
            tBSerialNumber.Focus();
        }

        /// <summary>
        /// Focus on the combo also triggers the lazy load, so reaching it by keyboard fills the
        /// list without tapping the arrow picture.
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

        private void cbCustomer_SelectedIndexChanged(object sender, EventArgs e)
        {
            tBSerialNumber.Focus();
        }

        /// <summary>
        /// Same lazy-load on focus for suppliers, sharing the ready flag with pbCustomerDown_Click
        /// so whichever comes first does the loading.
        /// </summary>
        private void cbCustomer_GotFocus(object sender, EventArgs e)
        {
            if (bCustomerListReady == false)
            {
                if (GetCustomerList() == true)
                {
                    bCustomerListReady = true;
                }
            }
        }
        #endregion

        #region 界面设置
        /// <summary>
        /// Sets the stored P01 count and its label back to 0; nothing is sent to the server.
        /// </summary>
        private void pBWareHouseFinishCargoSubmit_Click(object sender, EventArgs e)
        {
            Win32Api.SetHandledSerialNum("P01", 0);
            lbSuccess.Text = "0";
        }

        /// <summary>
        /// Sets images and reads the device's radio and input state. It then selects both
        /// placeholders and reads settings from the registry. Next it starts the two background
        /// threads and finally restores or clears the unfinished count. An exception while reading
        /// the registry ends Load before the threads start.
        /// </summary>
        private void WareHouseCatchCargoSubmit_Load(object sender, EventArgs e)
        {
            pbDriverDown.Image = CALMEVIA.Properties.Resources.calmevia_import_down;
            pbCustomerDown.Image = CALMEVIA.Properties.Resources.calmevia_import_down;
            pBWareHouseFinishCargoSubmit.Image = CALMEVIA.Properties.Resources.calmevia_branch_finishimport_submit;
            pBWareHouseCatchCargo.Image = CALMEVIA.Properties.Resources.calmevia_bg_ware_house_catch_cargo_submit;
            pBWareHouseCatchCargoDetail.Image = CALMEVIA.Properties.Resources.calmevia_bg_ware_house_catch_cargo_submit_detail;
            pBAsync.Image = CALMEVIA.Properties.Resources.calmevia_button_async_disable;
            pBSync.Image = CALMEVIA.Properties.Resources.calmevia_button_sync_enable;
            pBCheckAsyncUD.Image = CALMEVIA.Properties.Resources.calmevia_check_async_upload_data;
            pBLoadOfflineData.Image = CALMEVIA.Properties.Resources.calmevia_load_offline_data;
            //WiFi BT
            #region 手机判断
            switch (Win32Api.strDeviceType)
            {
                // For UROVO, the WiFi icon reflects power state only; the poller later replaces it
                // with a signal-strength icon.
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
                        // With Bluetooth powered, the icon shows whether the printer port opened.
                        // With it unpowered, the module is enabled and the icon shows closed
                        // whether or not that worked; only a failed enable shows a message.
                        if (Urovo.Device.GetBthPowerStatus() == 1)
                        {
                            bool bTry = JQSDK_ZH.JQSDK_JPL.jq_printer_open(8, 115200u);
                            if (bTry == false)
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
                            bool bTry = Urovo.Device.EnableBthModule();
                            if (bTry == false)
                            {
                                pBBT.Image = CALMEVIA.Properties.Resources.calmevia_button_bt_closed;
                                MessageErrorInfoForm fm = new MessageErrorInfoForm("打开蓝牙模块失败", "", "确定", "");
                                fm.Location = new System.Drawing.Point(20, 89);
                                fm.ShowDialog();
                            }
                            else
                            {
                                pBBT.Image = CALMEVIA.Properties.Resources.calmevia_button_bt_closed;
                            }
                        }
                    }
                    catch (Exception)
                    {
                        // Any exception from these device calls shows both the WiFi and Bluetooth
                        // icons as closed.
                        pBWiFi.Image = CALMEVIA.Properties.Resources.calmevia_button_wireless_closed;
                        pBBT.Image = CALMEVIA.Properties.Resources.calmevia_button_bt_closed;
                    }
                    try
                    {
                        // Keyboard modes 0, 1 and 2 select the 123, abc and A icons; any other
                        // value, or an exception, shows 123.
                        int mode = Urovo.Device.GetKeyboardMode();
                        switch (mode)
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
                    catch (Exception)
                    {
                        pBInputMode.Image = CALMEVIA.Properties.Resources.calmevia_button_input_123;
                    }
                    break;
                // SEUIC path mirrors the UROVO one with the SEUIC status calls; its input icon is
                // not set here and is first drawn by the poller.
                case "SEUIC":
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
                        if (SEUIC.D300CS.D300SysUI.BTGetStatus() == 1)
                        {
                            bool bTry = JQSDK_ZH.JQSDK_JPL.jq_printer_open(8, 115200u);
                            if (bTry == false)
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
                            bool bTry = SEUIC.D300CS.D300SysUI.BTEnable();
                            if (bTry == false)
                            {
                                pBBT.Image = CALMEVIA.Properties.Resources.calmevia_button_bt_closed;
                                MessageErrorInfoForm fm = new MessageErrorInfoForm("打开蓝牙模块失败", "", "确定", "");
                                fm.Location = new System.Drawing.Point(20, 89);
                                fm.ShowDialog();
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
                    break;
            }
            #endregion
            // Index 0 is the placeholder in both lists: Enter rejects it for the supplier and
            // turns it into driver id "-1".
            cbCustomer.SelectedIndex = 0;
            cbDriver.SelectedIndex = 0;
            tBSerialNumber.Focus();
            #region 设置，参数初始化
            {
                RegistryKey calmeVia30Regkey = Registry.LocalMachine.OpenSubKey("Software\\CALMEVIA30", true);
                // The value is cast directly to int, so each of these values must exist as a
                // DWORD, and the CALMEVIA30 key must exist, or Load throws.
                if ((int)calmeVia30Regkey.GetValue("SelectPlaySound") == 1)
                {
                    bPlaySound = true;
                }
                // The print choice sets bPrint and the hidden checkbox together, so
                // pbSelectPrinter_Click, which tests the checkbox, starts in step with bPrint.
                if ((int)calmeVia30Regkey.GetValue("SelectPrint") == 1)
                {
                    bPrint = true;
                    chbPrint.Checked = true;
                    pbSelectPrinter.Image = CALMEVIA.Properties.Resources.calmevia_import_selected;
                }
                else
                {
                    chbPrint.Checked = false;
                    pbSelectPrinter.Image = CALMEVIA.Properties.Resources.calmevia_import_no_selected;
                }
                if ((int)calmeVia30Regkey.GetValue("SelectPrintFee") == 1)
                {
                    bPrintFee = true;
                }
            }
            #endregion
            // Both are background threads, so they do not keep the process alive; the poller loops
            // until it is aborted.
            thTRDWifi = new Thread(new ThreadStart(WifiRSSIThread));
            thTRDWifi.IsBackground = true;
            thTRDWifi.Start();
            thTRDQuit = new Thread(new ThreadStart(QuitThread));
            thTRDQuit.IsBackground = true;
            thTRDQuit.Start();
            tBSerialNumber.Focus();
            //是否有未完成工作

            {
                // A stored count above zero prompts the user: "yes" keeps and shows it, "no"
                // resets the stored count to 0. A count of 0 or less is shown as it is.
                int iTemp = Win32Api.GetHandledSerialNum("P01");
                {
                    if (iTemp > 0)
                    {
                        MessageErrorInfoForm fm = new MessageErrorInfoForm("上次操作未完成，是否继续？", "", "是", "否");
                        fm.Location = new System.Drawing.Point(20, 89);
                        fm.ShowDialog();
                        if (fm.bOK)
                        {
                            lbSuccess.Text = Convert.ToString(iTemp);
                        }
                        else
                        {
                            Win32Api.SetHandledSerialNum("P01", 0);
                            lbSuccess.Text = "0";
                        }

                    }
                    else
                    {
                        lbSuccess.Text = Convert.ToString(iTemp);
                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// Blocks until the shared Win32Api.mQuitEvent is signalled, then closes this form, so a
        /// global quit can close the screen from another thread.
        /// </summary>
        private void QuitThread()
        {
            Win32Api.mQuitEvent.WaitOne();
            safeQuit();
        }

        /// <summary>
        /// Runs on the quit thread, so it aborts the poller first and then routes Close through
        /// Invoke, because the form must be closed on the UI thread.
        /// </summary>
        private void safeQuit()
        {
            thTRDWifi.Abort();
            if (this.InvokeRequired)
            {
                _SafeQuitCall obj = new _SafeQuitCall(
                    () =>
                    {
                        this.Close();
                    });
                this.Invoke(obj);
                return;
            }

            this.Close();
        }

        /// <summary>
        /// Every second it updates the clock label, then the WiFi and input-method icons for the
        /// device type, each through an Invoke helper. For device types other than SEUIC and UROVO,
        /// continue goes straight to the next sleep, so only the clock changes. Device exceptions
        /// are caught per block, so one failing query neither stops the loop nor skips the other
        /// query.
        /// </summary>
        private void WifiRSSIThread()
        {
            while (true)
            {
                Thread.Sleep(1000);
                DateTime dtnow = new DateTime();
                dtnow = DateTime.Now;
                // "t" is the short-time pattern of the current culture, e.g. 14:05 or 2:05 PM.
                string strCurTimeA = dtnow.ToString("t");
                safeSetTimeText(strCurTimeA);
                switch (Win32Api.strDeviceType)
                {
                    case "SEUIC":
                        {
                            try
                            {
                                if (SEUIC.D300CS.D300SysUI.GetWifiStatus())
                                {
                                    bool connStatus = SEUIC.D300CS.D300SysUI.CheckNetworkStatus();
                                    if (connStatus)
                                    {
                                        // Levels 1 and 2 both show the bad icon, 3 shows middle,
                                        // and 4 or any other value shows good.
                                        int rssi = SEUIC.D300CS.D300SysUI.GetWifiStrength();	// 1~4 强弱
                                        if (rssi == 1)
                                        {
                                            safeSetWifiPicture(CALMEVIA.Properties.Resources.calmevia_button_wireless_rssi_bad);
                                        }
                                        else if (rssi == 2)
                                        {
                                            safeSetWifiPicture(CALMEVIA.Properties.Resources.calmevia_button_wireless_rssi_bad);
                                        }
                                        else if (rssi == 3)
                                        {
                                            safeSetWifiPicture(CALMEVIA.Properties.Resources.calmevia_button_wireless_rssi_middle);
                                        }
                                        else if (rssi == 4)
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
                            // Refreshes bCP on the UI thread before input method 3 is mapped, so
                            // the letter icon follows caps lock within about a second.
                            safeClickButton();
                            //输入法
                            try
                            {
                                // Input method 1 shows 123 and 2 shows A. Method 3 shows A or abc
                                // depending on bCP, and 4 shows the handwriting icon. Any other
                                // value, or an exception, shows 123.
                                int IM = SEUIC.D300CS.D300SysUI.GetCurrentIM();
                                switch (IM)
                                {
                                    case 1:
                                        safeSetInputModePicture(CALMEVIA.Properties.Resources.calmevia_button_input_123);
                                        break;
                                    case 2:
                                        safeSetInputModePicture(CALMEVIA.Properties.Resources.calmevia_button_input_A);
                                        break;
                                    case 3:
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
                        }
                    case "UROVO":
                        {
                            try
                            {
                                if (Urovo.Device.GetWlanPowerStatus() == 1)
                                {
                                    // A reading of 0 shows the disconnected icon. Otherwise, above
                                    // -55 is good, -55 to -75 inclusive is middle and below -75 is
                                    // bad; e.g. -60 shows middle and -80 bad.
                                    int rssi = Urovo.Device.GetWlanSignalStrength();
                                    if (rssi == 0)
                                    {
                                        safeSetWifiPicture(CALMEVIA.Properties.Resources.calmevia_button_wireless_disconnected);
                                    }
                                    else if (rssi > -55)
                                    {
                                        safeSetWifiPicture(CALMEVIA.Properties.Resources.calmevia_button_wireless_rssi_good);
                                    }
                                    else if (rssi <= -55 && rssi >= -75)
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
                                int mode = Urovo.Device.GetKeyboardMode();
                                switch (mode)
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
                            catch (Exception)
                            {
                                safeSetInputModePicture(CALMEVIA.Properties.Resources.calmevia_button_input_123);
                            }
                            break;
                        }
                    default:
                        {
                            // Unknown device types skip all icon work; the loop carries on
                            // sleeping and updating the clock.
                            continue;
                        }
                }
            }
        }

        #region 不同线程设置控件
        /// <summary>
        /// Each safe* helper checks InvokeRequired on its control. When called from another thread,
        /// it re-calls itself through Control.Invoke with the same argument, which blocks the
        /// caller until the UI thread has applied the change.
        /// </summary>
        private void safeSetInputModePicture(Bitmap bmpFile)
        {
            if (this.pBInputMode.InvokeRequired)
            {
                _SafeSetInputModePictureCall Obj = new _SafeSetInputModePictureCall(
                    (bmpfile) =>
                    {
                        safeSetInputModePicture(bmpfile);
                    }
                    );
                this.pBInputMode.Invoke(Obj, new object[] { bmpFile });
                return;
            }
            this.pBInputMode.Image = bmpFile;
        }

        private void safeSetWifiPicture(Bitmap bmpFile)
        {
            if (this.pBWiFi.InvokeRequired)
            {
                _SafeSetWifiPictureCall Obj = new _SafeSetWifiPictureCall(
                    (bmpfile) =>
                    {
                        safeSetWifiPicture(bmpfile);
                    }
                    );
                this.pBWiFi.Invoke(Obj, new object[] { bmpFile });
                return;
            }
            this.pBWiFi.Image = bmpFile;
        }

        private void safeSetTimeText(string strText)
        {
            if (this.lbTime.InvokeRequired)
            {
                _SafeSetTimeTextCall Obj = new _SafeSetTimeTextCall(
                    (strtext) =>
                    {
                        safeSetTimeText(strtext);
                    }
                    );
                this.lbTime.Invoke(Obj, new object[] { strText });
                return;
            }
            this.lbTime.Text = strText;
        }
        #endregion

        #region 按键控制
        /// <summary>
        /// Enter submits the scan; Escape stops both threads and closes the form. F11 and F12
        /// toggle the soft input panel, and other keys pass through untouched.
        /// </summary>
        private void WareHouseCatchCargoSubmit_KeyDown(object sender, KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                case Keys.Enter:
                    {
                        //按下回车
                        ///////////////////////////////////////////////
                        strcwbsumbit = tBSerialNumber.Text;
                        // An empty box is ignored without any message.
                        if (strcwbsumbit == "")
                        {
                            return;
                        }
                        if (cbCustomer.SelectedIndex == 0)
                        {
                            MessageErrorInfoForm fm = new MessageErrorInfoForm("请选择供应商", "", "确定", "");
                            fm.Location = new System.Drawing.Point(20, 89);
                            fm.ShowDialog();
                            return;
                        }
                        strCustomerIDsumbit = pstrCustomerID[cbCustomer.SelectedIndex - 1];
                        // With the driver placeholder selected, "-1" goes into both the site key
                        // and the driverid parameter.
                        if (cbDriver.SelectedIndex == 0)
                        {
                            strDriverIDsumbit = "-1";
                        }
                        else
                        {
                            strDriverIDsumbit = pstrDriverID[cbDriver.SelectedIndex - 1];
                        }
                        CatchCargoSubmit(strCustomerIDsumbit, strDriverIDsumbit, strcwbsumbit);

                        break;
                    }
                case Keys.Escape:
                    {
                        // Both threads are aborted before Close, so neither touches the form after
                        // it closes.
                        thTRDQuit.Abort();
                        thTRDWifi.Abort();
                        this.Close();
                        break;
                    }
                case Keys.F11: // F11 键值
                case Keys.F12: // F12 键值
                    {
                        // Win32Api.bSIP is a shared flag, so this toggle stays in step with
                        // pBWiFi_Click and anything else that sets it.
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
        }
        #endregion

        /// <summary>
        /// Builds the site key and parameters from the ids and number; e.g. supplier 12, no driver
        /// and number A1 give site key "12_0_-1_P01". In sync mode it posts at once and hands the
        /// reply to HandleSubmitSuccess. In async mode it queues the site key, token and parameters
        /// under P01, where an empty return means queued and any other text is shown as an error.
        /// The text box is cleared afterwards, except when a sync post fails while the probe still
        /// gets an answer.
        /// </summary>
        private void CatchCargoSubmit(string strCID, string strDID, string strNumber)
        {
            XmlDocument xmldoc = null;
            XmlNodeList xnList = null;
            ///////////////////////////////////////////////
            string strSiteNum = strCID + "_0_" + strDID + "_P01";
            string strErrorInfo = "";
            string strPrintInfo = "";
            string strShouldShock = "";
            string strWavPath = "";
            ///////////////////////////////////////////////
            String strCustomerID = "&customerid=";
            String strDerverID = "&driverid=";
            strParam = this.strR + "warehouse_catchcargo_submit" + strN + strNumber + strCustomerID + strCID + strDerverID + strDID;
            if (bSync == true)
            {
                strHttpResponse = Win32Api.HttpSubmitRequest(strSiteNum, strAuthToken, strParam, 10000, true, true);
                if (strHttpResponse.Length == 0)
                {
                    // A second, shorter probe tells a dead network apart from a slow or failed
                    // request. Only when the probe also returns nothing is the scan queued and the
                    // screen switched to async. Otherwise an error is shown and the text box
                    // keeps the scan for a retry.
                    if (Win32Api.HttpSubmitRequestTime(5000, true).Length == 0)
                    {
                        MessageErrorInfoForm fm = new MessageErrorInfoForm("网络断开,进入异步模式!", "", "确定", "");
                        fm.Location = new System.Drawing.Point(20, 89);
                        fm.ShowDialog();
                        safeClickAsyncButton();
                        // Queues the same scan that just failed so it is kept; after the switch
                        // above, later scans go straight to the queue.
                        string strrrr = Win32Api.SaveAsyncOperateTypeAndSerialNumber("P01", strcwbsumbit, strSiteNum, strAuthToken, strParam);
                        if (strrrr != "")
                        {
                            MessageErrorInfoForm fm2 = new MessageErrorInfoForm(strrrr, "", "确定", "");
                            fm2.Location = new System.Drawing.Point(20, 89);
                            fm2.ShowDialog();
                        }
                        else
                        {
                            safeSetOrderNumberText("单号：" + strcwbsumbit + "已提交后台异步提交");
                        }
                    }
                    else
                    {
                        MessageErrorInfoForm fm3 = new MessageErrorInfoForm("提交失败,请重试!", "", "确定", "");
                        fm3.Location = new System.Drawing.Point(20, 89);
                        fm3.ShowDialog();
                        return;
                    }
                    tBSerialNumber.Text = "";
                    return;
                }
                try
                {
                    xmldoc = new XmlDocument();
                    xmldoc.LoadXml(strHttpResponse);
                    // If several statuscode elements exist, the last one is kept.
                    xnList = xmldoc.GetElementsByTagName("statuscode");
                    foreach (XmlNode xn in xnList)
                    {
                        strStatusCode = xn.InnerText;
                    }
                    // Cleared before HandleSubmitSuccess, so a reply without errorinfo leaves the
                    // label empty.
                    lbOrderNumber.Text = "";
                    if (strStatusCode == "000000")
                    {
                        // Only status 000000 increments the stored P01 count and its label; the
                        // reply still goes on for error text, printing and the rest whatever the
                        // status.
                        Win32Api.SetHandledSerialNum("P01", Win32Api.GetHandledSerialNum("P01") + 1);
                        lbSuccess.Text = Convert.ToString(Win32Api.GetHandledSerialNum("P01"));
                    }
                    HandleSubmitSuccess(ref strErrorInfo, ref strPrintInfo, ref strShouldShock, ref strWavPath, xmldoc, ref xnList);
                }
                catch (Exception ex)
                {
                    // Parse and handling errors show the message, with the stack trace as the
                    // second text, instead of ending the key handler.
                    if (ex.Message != "ThreadAbortException")
                    {
                        MessageErrorInfoForm fm = new MessageErrorInfoForm(Convert.ToString(ex.Message), ex.Message + "\r\n" + ex.StackTrace + "\r\n", "确定", "");
                        fm.Location = new System.Drawing.Point(20, 89);
                        fm.ShowDialog();
                    }
                }
            }
            else
            {
                // Async mode queues the request without contacting the server; the site key and
                // parameters are the ones a sync post would have used.
                String strasyncinfo = Win32Api.SaveAsyncOperateTypeAndSerialNumber("P01", strNumber, strSiteNum, strAuthToken, strParam);
                if (strasyncinfo != "")
                {
                    MessageErrorInfoForm fm = new MessageErrorInfoForm(strasyncinfo, "", "确定", "");
                    fm.Location = new System.Drawing.Point(20, 89);
                    fm.ShowDialog();
                }
                else
                {
                    safeSetOrderNumberText("单号：" + strNumber + "已提交后台异步提交");
                }
            }
            // Clearing the box readies it for the next scan on both the sync-success and the async
            // paths.
            tBSerialNumber.Text = "";
        }

        #region 提交
        /// <summary>
        /// Runs on a worker thread. The popup handler passes the URL, so the request, reply and
        /// status stay local to each thread.
        /// </summary>
        private void HttpSubmitRequestThread(string strUrl)
        {
            XmlDocument xmldoc = null;
            XmlNodeList xnList = null;
            string strStatusCode = "";
            // This sends strUrl, which holds the okUrl or cancelUrl value from the popup, as a
            // complete URL rather than as parameters for the site key.
            string strHttpResponse = Win32Api.HttpSubmitRequestURL(strUrl, strAuthToken, 10000);
            // An empty reply ends the worker quietly, with no message and no count change.
            if (strHttpResponse.Length == 0)
            {
                return;
            }
            try
            {
                xmldoc = new XmlDocument();
                xmldoc.LoadXml(strHttpResponse);
                xnList = xmldoc.GetElementsByTagName("statuscode");
                foreach (XmlNode xn in xnList)
                {
                    strStatusCode = xn.InnerText;
                }
                // This runs off the UI thread, so labels change only through the Invoke helpers;
                // status 000000 increments the same shared P01 count that a scan does.
                safeSetOrderNumberText("");
                if (strStatusCode == "000000")
                {
                    Win32Api.SetHandledSerialNum("P01", Win32Api.GetHandledSerialNum("P01") + 1);
                    safeSetFinishSubmitInfoText(Convert.ToString(Win32Api.GetHandledSerialNum("P01")));
                }
                string strErrorInfo = "";
                string strPrintInfo = "";
                string strShouldShock = "";
                string strWavPath = "";
                // The follow-up reply gets the same handling as a scan reply, so it may carry its
                // own popupConfig, which starts yet another worker thread.
                HandleSubmitSuccess(ref strErrorInfo, ref strPrintInfo, ref strShouldShock, ref strWavPath, xmldoc, ref xnList);
            }
            catch (Exception ex)
            {
                if (ex.Message != "ThreadAbortException")
                {
                    MessageErrorInfoForm fm = new MessageErrorInfoForm(Convert.ToString(ex.Message), ex.Message + "\r\n" + ex.StackTrace + "\r\n", "确定", "");
                    fm.Location = new System.Drawing.Point(20, 89);
                    fm.ShowDialog();
                }
            }
        }

        /// <summary>
        /// Searches the whole reply by tag name and acts on each match. Errorinfo goes to the label
        /// in black, and printinfo prints when bPrint is set. shouldShock "true" vibrates on a
        /// background thread, and wavPath downloads and plays a sound when bPlaySound is set.
        /// popupConfig shows a two-button dialog. Repeated tags are each acted on, and the ref
        /// outputs end with the last value seen. It handles scan, popup follow-up and finish
        /// replies, so it runs on both the UI thread and worker threads; label writes go through
        /// the safe* helpers.
        /// </summary>
        private void HandleSubmitSuccess(ref string strErrorInfo, ref string strPrintInfo, ref string strShouldShock, ref string strWavPath, XmlDocument xmldoc, ref XmlNodeList xnList)
        {
            string cancelText = "";
            string cancelUrl = "";
            string okText = "";
            string okUrl = "";
            string text = "";
            ////
            xnList = xmldoc.GetElementsByTagName("errorinfo");
            foreach (XmlNode xn in xnList)
            {
                // With several errorinfo elements, each one replaces the label text in turn and
                // the last one remains.
                strErrorInfo = xn.InnerText;
                safeSetOrderNumberColor(Color.Black);
                safeSetOrderNumberText(strErrorInfo);
            }
            xnList = xmldoc.GetElementsByTagName("printinfo");
            foreach (XmlNode xn in xnList)
            {
                strPrintInfo = xn.InnerText;
                // Receipts print only when bPrint is set. It starts from the SelectPrint registry
                // value at load time and follows the on-screen print selector.
                if (strPrintInfo != "" && bPrint == true)
                {
                    Win32Api.PrintInfomation(strPrintInfo, "");
                }
            }
            ///////////////////////////////////////////////
            xnList = xmldoc.GetElementsByTagName("shouldShock");
            foreach (XmlNode xn in xnList)
            {
                // Only the exact lowercase string "true" starts a vibration; any other text is
                // ignored.
                strShouldShock = xn.InnerText;
                if (strShouldShock == "true")
                {
                    Thread aa = new Thread(new ThreadStart(Win32Api.VibrateDevice));
                    aa.IsBackground = true;
                    aa.Start();
                }
            }
            ///////////////////////////////////////////////
            xnList = xmldoc.GetElementsByTagName("wavPath");
            foreach (XmlNode xn in xnList)
            {
                strWavPath = xn.InnerText;
                if (bPlaySound == true)
                {
                    string wavFileName = "";
                    // The sound is saved under \ResidentFlash\CALMEVIA30\ and DownloadWavFile
                    // fills in wavFileName. Playback happens only when the download returns true,
                    // SoundPlayer.Play returns without waiting, and playback errors are ignored.
                    if (Win32Api.DownloadWavFile(strWavPath, "\\ResidentFlash\\CALMEVIA30\\", strAuthToken, ref wavFileName, false))
                    {
                        try
                        {
                            SoundPlayer simpleSound = new SoundPlayer("\\ResidentFlash\\CALMEVIA30\\" + wavFileName);
                            simpleSound.Play();
                        }
                        catch (Exception)
                        {
                        }
                    }
                }
            }
            ///////////////////////////////////////////////
            xnList = xmldoc.GetElementsByTagName("popupConfig");
            // The presence of popupConfig only switches the popup on. The text, button and URL
            // tags are then searched across the whole reply, with the last of each winning and
            // missing ones left as empty strings.
            if (xnList.Count != 0)
            {
                xnList = xmldoc.GetElementsByTagName("cancelText");
                foreach (XmlNode xn in xnList)
                {
                    cancelText = xn.InnerText;
                }
                xnList = xmldoc.GetElementsByTagName("cancelUrl");
                foreach (XmlNode xn in xnList)
                {
                    cancelUrl = xn.InnerText;
                }
                xnList = xmldoc.GetElementsByTagName("okText");
                foreach (XmlNode xn in xnList)
                {
                    okText = xn.InnerText;
                }
                xnList = xmldoc.GetElementsByTagName("okUrl");
                foreach (XmlNode xn in xnList)
                {
                    okUrl = xn.InnerText;
                }
                xnList = xmldoc.GetElementsByTagName("text");
                foreach (XmlNode xn in xnList)
                {
                    text = xn.InnerText;
                }
                MessageErrorInfoForm fm = new MessageErrorInfoForm(text, "", okText, cancelText);
                fm.Location = new System.Drawing.Point(20, 89);
                fm.ShowDialog();
                // The dialog's bOK picks okUrl, otherwise cancelUrl, and an empty URL posts
                // nothing. Each lambda captures its own local URL, so the worker thread gets the
                // value chosen here.
                if (fm.bOK)
                {
                    if (okUrl != "")
                    {
                        Thread postInfoSubmitThread = null;
                        postInfoSubmitThread = new Thread(new ThreadStart(() => this.HttpSubmitRequestThread(okUrl)));
                        postInfoSubmitThread.IsBackground = true;
                        postInfoSubmitThread.Start();
                    }
                }
                else
                {
                    if (cancelUrl != "")
                    {
                        Thread cancelInfoSubmitThread = null;
                        cancelInfoSubmitThread = new Thread(new ThreadStart(() => this.HttpSubmitRequestThread(cancelUrl)));
                        cancelInfoSubmitThread.IsBackground = true;
                        cancelInfoSubmitThread.Start();
                    }
                }
            }
        }

        /// <summary>
        /// Used by HandleSubmitSuccess to set the error text colour from whichever thread it runs
        /// on.
        /// </summary>
        private void safeSetOrderNumberColor(Color CLR)
        {
            if (this.lbOrderNumber.InvokeRequired)
            {
                _SafeSetOrderNumberColorCall Obj = new _SafeSetOrderNumberColorCall(
                    (clr) =>
                    {
                        safeSetOrderNumberColor(clr);
                    }
                    );
                this.lbOrderNumber.Invoke(Obj, new object[] { CLR });
                return;
            }
            this.lbOrderNumber.ForeColor = CLR;
        }

        /// <summary>
        /// Used for error text, the queued-scan notice and clearing, from both the UI thread and
        /// popup workers.
        /// </summary>
        private void safeSetOrderNumberText(string strText)
        {
            if (this.lbOrderNumber.InvokeRequired)
            {
                _SafeSetOrderNumberTextCall Obj = new _SafeSetOrderNumberTextCall(
                    (strtext) =>
                    {
                        safeSetOrderNumberText(strtext);
                    }
                    );
                this.lbOrderNumber.Invoke(Obj, new object[] { strText });
                return;
            }
            this.lbOrderNumber.Text = strText;
        }
        #endregion

        /// <summary>
        /// Requires a selected supplier and replaces strCID with that supplier's id. strDID becomes
        /// the selected driver's id when a driver is chosen and otherwise keeps the passed value.
        /// It posts warehouse_finishcargo_submit with those ids and returns quietly on an empty
        /// reply. Otherwise it hands the reply to HandleSubmitSuccess without a status check and
        /// clears bScanOrder.
        /// </summary>
        private void FinishCargoSubmit(string strCID, string strDID)
        {
            XmlDocument xmldoc = null;
            XmlNodeList xnList = null;
            if (cbCustomer.SelectedIndex == 0)
            {
                MessageErrorInfoForm fm = new MessageErrorInfoForm("请选择供应商", "", "确定", "");
                fm.Location = new System.Drawing.Point(20, 89);
                fm.ShowDialog();
                return;
            }
            strCID = pstrCustomerID[cbCustomer.SelectedIndex - 1];
            if (cbDriver.SelectedIndex == 0)
            {
                strDriverIDsumbit = "-1";
            }
            else
            {
                strDID = pstrDriverID[cbDriver.SelectedIndex - 1];
            }
            ///////////////////////////////////////////////
            string strSiteNum = strCID + "_0_" + strDID + "_P01";
            string strErrorInfo = "";
            string strPrintInfo = "";
            string strShouldShock = "";
            string strWavPath = "";
            ///////////////////////////////////////////////
            String strCustomerID = "&customerid=";
            String strDerverID = "&driverid=";
            strParam = this.strR + "warehouse_finishcargo_submit" + strCustomerID + strCID + strDerverID + strDID;
            strHttpResponse = Win32Api.HttpSubmitRequest(strSiteNum, strAuthToken, strParam, 10000, true);
            if (strHttpResponse.Length == 0)
            {
                return;
            }
            try
            {
                xmldoc = new XmlDocument();
                xmldoc.LoadXml(strHttpResponse);
                lbOrderNumber.Text = "";
                HandleSubmitSuccess(ref strErrorInfo, ref strPrintInfo, ref strShouldShock, ref strWavPath, xmldoc, ref xnList);
            }
            catch (Exception ex)
            {
                if (ex.Message != "ThreadAbortException")
                {
                    MessageErrorInfoForm fm = new MessageErrorInfoForm(Convert.ToString(ex.Message), ex.Message + "\r\n" + ex.StackTrace + "\r\n", "确定", "");
                    fm.Location = new System.Drawing.Point(20, 89);
                    fm.ShowDialog();
                }
            }
            bScanOrder = false;
        }

        /// <summary>
        /// Opens the Bluetooth printer dialog. If the dialog reports a connection the icon shows
        /// open; otherwise the printer port is tried once more and the icon follows that result.
        /// Exceptions leave the icon unchanged.
        /// </summary>
        private void pBBT_Click(object sender, EventArgs e)
        {
            BTPrinterCfgForm objBT = new BTPrinterCfgForm();
            objBT.ShowDialog();
            try
            {
                if (objBT.bConnected)
                {
                    pBBT.Image = CALMEVIA.Properties.Resources.calmevia_button_bt;
                }
                else//打开蓝牙端口失败确保蓝牙图片正常
                {
                    bool bTry = JQSDK_ZH.JQSDK_JPL.jq_printer_open(8, 115200u);
                    if (bTry == false)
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

        /// <summary>
        /// Shows the input panel and records that in bSIP, then posts a message with fixed
        /// arguments to Win32Api.HWND_BROADCAST.
        /// </summary>
        private void pBWiFi_Click(object sender, EventArgs e)
        {
            Win32Api.SipShowIM(Win32Api.SIPF_ON);
            Win32Api.bSIP = true;
            Win32Api.PostMessage((IntPtr)Win32Api.HWND_BROADCAST, 0x8064, 1, (IntPtr)0x203);
        }

        /// <summary>
        /// The hidden checkbox holds the print state shown by pbSelectPrinter; bPrint, which
        /// HandleSubmitSuccess reads, is kept equal to it on every tap.
        /// </summary>
        private void pbSelectPrinter_Click(object sender, EventArgs e)
        {
            if (chbPrint.Checked)
            {
                pbSelectPrinter.Image = CALMEVIA.Properties.Resources.calmevia_import_no_selected;
                chbPrint.Checked = false;
                bPrint = false;
            }
            else
            {
                pbSelectPrinter.Image = CALMEVIA.Properties.Resources.calmevia_import_selected;
                chbPrint.Checked = true;
                bPrint = true;
            }
        }

        /// <summary>
        /// Lets the poller run pBCaps_Click on the UI thread. It passes null sender and args, which
        /// pBCaps_Click does not use.
        /// </summary>
        private void safeClickButton()
        {
            if (this.InvokeRequired)
            {
                _SafeClickButtonCall obj = new _SafeClickButtonCall(
                    () =>
                    {
                        safeClickButton();
                    });
                this.Invoke(obj);
                return;
            }
            pBCaps_Click(null, null);
        }

        #region 控制条 点击事件
        /// <summary>
        /// Copies Win32Api.CapsLock into bCP; the poller reads bCP to choose between the abc and A
        /// icons.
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
        /// Works on SEUIC only, alternating between the number input method and the method at index
        /// 2. Because bIM starts false, the first tap selects index 2; the poller then shows the
        /// new method within about a second.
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
        /// Used by the popup worker to show the updated success count from off the UI thread.
        /// </summary>
        private void safeSetFinishSubmitInfoText(string strText)
        {
            if (this.lbSuccess.InvokeRequired)
            {
                _SafeSetFinishSubmitInfoTextCall Obj = new _SafeSetFinishSubmitInfoTextCall(
                    (strtext) =>
                    {
                        safeSetFinishSubmitInfoText(strtext);
                    }
                    );
                this.lbSuccess.Invoke(Obj, new object[] { strText });
                return;
            }
            this.lbSuccess.Text = strText;
        }

        /// <summary>
        /// Switching to sync hides pBCheckAsyncUD and shows pBLoadOfflineData in their shared spot;
        /// pBAsync_Click does the reverse. Both clear the last message, and tapping the mode that
        /// is already active does nothing.
        /// </summary>
        private void pBSync_Click(object sender, EventArgs e)
        {
            if (bSync == false)
            {
                pBAsync.Image = CALMEVIA.Properties.Resources.calmevia_button_async_disable;
                pBSync.Image = CALMEVIA.Properties.Resources.calmevia_button_sync_enable;
                this.pBCheckAsyncUD.Visible = false;
                this.pBLoadOfflineData.Visible = true;
                this.lbOrderNumber.Text = "";
                bSync = true;
            }
        }

        private void pBAsync_Click(object sender, EventArgs e)
        {
            if (bSync == true)
            {
                pBAsync.Image = CALMEVIA.Properties.Resources.calmevia_button_async_enable;
                pBSync.Image = CALMEVIA.Properties.Resources.calmevia_button_sync_disable;
                this.pBCheckAsyncUD.Visible = true;
                this.pBLoadOfflineData.Visible = false;
                this.lbOrderNumber.Text = "";
                bSync = false;
            }
        }

        /// <summary>
        /// Opens the queued-data viewer for operation type P01.
        /// </summary>
        private void pBCheckAsyncUD_Click(object sender, EventArgs e)
        {
            CheckUploadDataForm objCheckUploadDataForm = new CheckUploadDataForm("P01", "提货扫描-查看异步数据");
            objCheckUploadDataForm.ShowDialog();
        }

        /// <summary>
        /// Requires a supplier, as Enter does, then builds the same site key as a scan. The
        /// parameter string ends with the bare &amp;cwb= key and no number; both are passed,
        /// together with the session values, to LoadOffLineDataForm.
        /// </summary>
        private void pBLoadOfflineData_Click(object sender, EventArgs e)
        {
            string strParam = "";
            if (cbCustomer.SelectedIndex == 0)
            {
                MessageErrorInfoForm fm = new MessageErrorInfoForm("请选择供应商", "", "确定", "");
                fm.Location = new System.Drawing.Point(20, 89);
                fm.ShowDialog();
                return;
            }
            strCustomerIDsumbit = pstrCustomerID[cbCustomer.SelectedIndex - 1];
            if (cbDriver.SelectedIndex == 0)
            {
                strDriverIDsumbit = "-1";
            }
            else
            {
                strDriverIDsumbit = pstrDriverID[cbDriver.SelectedIndex - 1];
            }
            string strSiteNum = strCustomerIDsumbit + "_0_" + strDriverIDsumbit + "_P01";
            String strCustomerID = "&customerid=";
            String strDerverID = "&driverid=";
            strParam = this.strR + "warehouse_catchcargo_submit" + strCustomerID + strCustomerIDsumbit + strDerverID + strDriverIDsumbit + this.strN;
            LoadOffLineDataForm fm2 = new LoadOffLineDataForm("P01", strUserName, strAuthToken, strRealName, strBranchName, "提货扫描-脱机版", strSiteNum, strParam);
            fm2.ShowDialog();
        }
        #endregion
        /// <summary>
        /// Lets CatchCargoSubmit switch to async mode through the same click handler and icon
        /// changes, whichever thread calls it.
        /// </summary>
        private void safeClickAsyncButton()
        {
            if (this.InvokeRequired)
            {
                _SafeClickAsyncButtonCall obj = new _SafeClickAsyncButtonCall(
                    () =>
                    {
                        safeClickAsyncButton();
                    });
                this.Invoke(obj);
                return;
            }
            pBAsync_Click(null, null);
        }

        /// <summary>
        /// Delegate types for the Control.Invoke calls in the safe* helpers and safeQuit; each one
        /// matches the signature of its helper.
        /// </summary>
        private delegate void _SafeSetInputModePictureCall(Bitmap bmpFile);
        private delegate void _SafeSetWifiPictureCall(Bitmap bmpFile);
        private delegate void _SafeSetTimeTextCall(string strText);
        private delegate void _SafeSetOrderNumberColorCall(Color CLR);
        private delegate void _SafeSetOrderNumberTextCall(string strText);
        private delegate void _SafeSetFinishSubmitInfoTextCall(string strText);
        private delegate void _SafeQuitCall();
        private delegate void _SafeClickButtonCall();
        private delegate void _SafeClickAsyncButtonCall();
    }
}
