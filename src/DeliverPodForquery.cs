/*
 * Runs a handheld-terminal screen where a courier scans or types a waybill number, looks up that
 * order on the server, picks a delivery outcome and submits it. Enter in tbSerialNumber sends a
 * deliverpod_forquery request. A parsed success shows outcome picture buttons chosen by the order
 * type; each button reveals its own reason, remark and payment controls and sets iButtonSelected,
 * which pBOK_Click turns into a DeliverPodSubmit call. Reason and result lists are fetched on
 * first focus or click and cached behind ready flags. Two background threads refresh the clock,
 * Wi-Fi and input-mode icons and close the form when a shared quit event fires.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Data;
using System.Threading;
using System.Xml;
using System.Media;
using Microsoft.Win32;
using Urovo;
using SEUIC.D300CS;

namespace CALMEVIA
{
    /// <summary>
    /// Borderless full-screen form whose request, list and payment state all live in its fields, so
    /// one instance handles one order at a time and carries that state from scan to scan until
    /// pBCancel_Click resets it.
    /// </summary>
    public class DeliverPodForquery : System.Windows.Forms.Form
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.MainMenu mainMenu1;
        private System.Windows.Forms.PictureBox pBDeliverPodForquery;
        private System.Windows.Forms.Label lbNameAndBranch;
        private System.Windows.Forms.TextBox tbSerialNumber;
        private System.Windows.Forms.PictureBox pBDeliverPodPorqueryDetail;
        private System.Windows.Forms.PictureBox pBSuccess;
        private System.Windows.Forms.PictureBox pBBack;
        private System.Windows.Forms.PictureBox pBLeaved;
        private System.Windows.Forms.PictureBox pBPartBack;
        private System.Windows.Forms.PictureBox pBNoBack;
        private System.Windows.Forms.PictureBox pBDeliverPodPorquerySubmitDetail;
        /// <summary>
        /// Each combo box below has a matching picture box laid over its right end as a drop-down
        /// arrow; clicking the picture loads the list if needed and opens the drop-down, see
        /// pbPodResult_Click.
        /// </summary>
        private System.Windows.Forms.PictureBox pBPodRemark;
        private System.Windows.Forms.ComboBox cbPodRemark;
        private System.Windows.Forms.PictureBox pbLeavedReason;
        private System.Windows.Forms.PictureBox pbBackReason;
        private System.Windows.Forms.PictureBox pbPodResult;
        private System.Windows.Forms.ComboBox cbLeavedReason;
        private System.Windows.Forms.ComboBox cbBackReason;
        private System.Windows.Forms.ComboBox cbPodResult;
        private System.Windows.Forms.Label lbOrderType;
        private System.Windows.Forms.Label lbOrderNumber;
        private System.Windows.Forms.Label lbOrderPay;
        private System.Windows.Forms.PictureBox pBOK;
        private System.Windows.Forms.PictureBox pBCancel;
        private System.Windows.Forms.PictureBox pbPayWay;
        private System.Windows.Forms.ComboBox cbPayWay;
        /// <summary>
        /// Edits the amount for whichever payment way cbPayWay currently selects;
        /// tBPayFee_TextChanged copies every change into that way's string and double fields.
        /// </summary>
        private System.Windows.Forms.TextBox tBPayFee;
        private System.Windows.Forms.Label lbPayWayInfo;
        private System.Windows.Forms.Label lbTime;
        /// <summary>
        /// Status-bar icons that Load sets once and WifiRSSIThread keeps refreshing every second
        /// through the safeSet helpers.
        /// </summary>
        private System.Windows.Forms.PictureBox pBBT;
        private System.Windows.Forms.PictureBox pBWiFi;
        private System.Windows.Forms.PictureBox pBInputMode;
        private System.Windows.Forms.PictureBox pBCaps;

        /// <summary>
        /// Prefix of every request's query string; the text appended after it names the server
        /// operation, for example strR + "selectbackreasonlist_forpod" for the back-reason list.
        /// </summary>
        private string strR = "&requestparam=";
        /// <summary>
        /// Query-string key for the waybill number, placed right after the operation name in both
        /// the query and the submit requests.
        /// </summary>
        private string strN = "&cwb=";
        /// <summary>
        /// Rebuilt before each request and overwritten by the next one, so its value only describes
        /// the most recent call.
        /// </summary>
        private string strParam;
        private string strAuthToken;
        private string strRealName;
        /// <summary>
        /// Raw XML reply of the most recent request, shared by all request methods; an empty string
        /// is how a failed request is recognised before any parsing starts.
        /// </summary>
        private string strHttpResponse = "";
        /// <summary>
        /// Set from the last statuscode element of each reply; "000000" is the only value the code
        /// treats as success. It is not cleared between requests, so a reply without that element
        /// is judged by whatever code the previous reply left.
        /// </summary>
        private string strStatusCode;
        private string strErrorInfo;
        /// <summary>
        /// Parallel arrays filled by GetPodResultList: slot i holds the display name and ID of the
        /// i-th result entry that had an ID, packed at the front of arrays sized for all entries.
        /// </summary>
        private string[] pstrPodResult;
        private string[] pstrPodResultID;
        /// <summary>
        /// ID arrays for the back-reason, leaved-reason and remark combos; slot k pairs with combo
        /// item k + 1, because item 0 of each combo is the placeholder added in
        /// InitializeComponent.
        /// </summary>
        private string[] pstrBackReasonID;
        private string[] pstrLeavedReasonID;
        private string[] pstrPodRemarkID;
        /// <summary>
        /// Each flag is set only after its Get...List call returns true, so a failed fetch is tried
        /// again at the next focus or click, while a successful one is not repeated and its items
        /// are not appended to the combo a second time.
        /// </summary>
        private bool bPodResultListReady = false;
        private bool bBackReasonListReady = false;
        private bool bLeavedReasonListReady = false;
        private bool bPodRemarkListReady = false;
        /// <summary>
        /// Turned on in Load only when the registry value SelectPlaySound is 1; every success,
        /// failure and downloaded error sound in this form checks it first.
        /// </summary>
        private bool bPlaySound = false;
        private int iSuccess = 0;

        /// <summary>
        /// Waybill number of the order on screen, copied from tbSerialNumber on a successful query
        /// because that text box is cleared straight afterwards; every DeliverPodSubmit call takes
        /// its number from here.
        /// </summary>
        private string strCWBNumber = "";

        /// <summary>
        /// Payment split kept as the typed text, which goes into the submit request and the summary
        /// label; tBPayFee_TextChanged keeps each string in step with its double below, and
        /// pBCancel_Click puts them all back to "0".
        /// </summary>
        private string strPayCashPay = "0";
        private string strPayPOSPay = "0";
        private string strPayChequePay = "0";
        private string strPayOtherPay = "0";
        /// <summary>
        /// Parsed values of the strings above, summed for the 共计 total in lbPayWayInfo and
        /// converted to decimal in pBOK_Click to compare with the receivable amount.
        /// </summary>
        private double dbPayCashPay = 0;
        private double dbPayPOSPay = 0;
        private double dbPayChequePay = 0;
        private double dbPayOtherPay = 0;
        /// <summary>
        /// Outcome chosen on screen: 0 none, 1 success, 2 back, 3 leaved, 4 part back, 5 no back.
        /// pBOK_Click switches on it and does nothing while it is 0.
        /// </summary>
        private int iButtonSelected = 0;

        /// <summary>
        /// 0 before a query and after cancel, then 1, 2 or 3 from the cwbordertype text 配送, 上门退 or
        /// 上门换; the outcome handlers switch on it to choose the payment controls and summary text.
        /// </summary>
        private int iOrderType = 0;
        /// <summary>
        /// Server IDs of the five outcomes, found by matching result names in GetPodResultList;
        /// they stay empty until that list loads, which the successful query forces before any
        /// outcome can be submitted.
        /// </summary>
        private string strPodResultID_Success = "";
        private string strPodResultID_Back = "";
        private string strPodResultID_PartBack = "";
        private string strPodResultID_Leaved = "";
        private string strPodResultID_NoBack = "";
        /// <summary>
        /// Amounts from the query reply, with "null" or an empty value turned into "0";
        /// pBCancel_Click sets both back to an empty string.
        /// </summary>
        private string strReceivableFee = "";
        private string strPayBackFee = "";

        /// <summary>
        /// Both started in Load as background threads, so neither keeps the process alive;
        /// thTRDWifi polls device status, thTRDQuit waits for the shared quit event.
        /// </summary>
        System.Threading.Thread thTRDWifi;
        System.Threading.Thread thTRDQuit;

        /// <summary>
        /// Releases designer components only when called with disposing true, then lets the base
        /// form dispose its controls and window.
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
        /// Builds the 240 by 320 layout. Every order, outcome and payment control starts hidden and
        /// is shown by the query and outcome handlers. cbBackReason, cbLeavedReason and cbPayWay
        /// share the spot at y 171, as do their arrow pictures, so the handlers show at most one of
        /// them at a time. Controls added earlier sit higher in z-order, which keeps the full-size
        /// background picture added last underneath all the others. KeyPreview lets
        /// DeliverPodForquery_KeyDown receive Enter and Escape typed into tbSerialNumber.
        /// </summary>
        private void InitializeComponent()
        {
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.lbNameAndBranch = new System.Windows.Forms.Label();
            this.tbSerialNumber = new System.Windows.Forms.TextBox();
            this.cbPodRemark = new System.Windows.Forms.ComboBox();
            this.cbLeavedReason = new System.Windows.Forms.ComboBox();
            this.cbBackReason = new System.Windows.Forms.ComboBox();
            this.cbPodResult = new System.Windows.Forms.ComboBox();
            this.lbOrderType = new System.Windows.Forms.Label();
            this.lbOrderNumber = new System.Windows.Forms.Label();
            this.lbOrderPay = new System.Windows.Forms.Label();
            this.cbPayWay = new System.Windows.Forms.ComboBox();
            this.tBPayFee = new System.Windows.Forms.TextBox();
            this.lbPayWayInfo = new System.Windows.Forms.Label();
            this.pbPayWay = new System.Windows.Forms.PictureBox();
            this.pBCancel = new System.Windows.Forms.PictureBox();
            this.pBOK = new System.Windows.Forms.PictureBox();
            this.pBPodRemark = new System.Windows.Forms.PictureBox();
            this.pbLeavedReason = new System.Windows.Forms.PictureBox();
            this.pbBackReason = new System.Windows.Forms.PictureBox();
            this.pbPodResult = new System.Windows.Forms.PictureBox();
            this.pBDeliverPodPorquerySubmitDetail = new System.Windows.Forms.PictureBox();
            this.pBNoBack = new System.Windows.Forms.PictureBox();
            this.pBPartBack = new System.Windows.Forms.PictureBox();
            this.pBLeaved = new System.Windows.Forms.PictureBox();
            this.pBBack = new System.Windows.Forms.PictureBox();
            this.pBSuccess = new System.Windows.Forms.PictureBox();
            this.pBDeliverPodPorqueryDetail = new System.Windows.Forms.PictureBox();
            this.pBDeliverPodForquery = new System.Windows.Forms.PictureBox();
            this.lbTime = new System.Windows.Forms.Label();
            this.pBBT = new System.Windows.Forms.PictureBox();
            this.pBWiFi = new System.Windows.Forms.PictureBox();
            this.pBInputMode = new System.Windows.Forms.PictureBox();
            this.pBCaps = new System.Windows.Forms.PictureBox();
            this.SuspendLayout();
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
            // tbSerialNumber
            // 
            this.tbSerialNumber.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.tbSerialNumber.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Bold);
            this.tbSerialNumber.ForeColor = System.Drawing.Color.Red;
            this.tbSerialNumber.Location = new System.Drawing.Point(80, 35);
            this.tbSerialNumber.Name = "tbSerialNumber";
            this.tbSerialNumber.Size = new System.Drawing.Size(145, 26);
            this.tbSerialNumber.TabIndex = 80;
            // 
            // cbPodRemark
            // 
            this.cbPodRemark.Font = new System.Drawing.Font("Microsoft Sans Serif", 16F, System.Drawing.FontStyle.Bold);
            this.cbPodRemark.ForeColor = System.Drawing.Color.FromArgb(2, 51, 143);
            this.cbPodRemark.Items.Add("配送结果备注");
            this.cbPodRemark.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbPodRemark.Location = new System.Drawing.Point(15, 233);
            this.cbPodRemark.Name = "cbPodRemark";
            this.cbPodRemark.Size = new System.Drawing.Size(209, 31);
            this.cbPodRemark.TabIndex = 116;
            this.cbPodRemark.Visible = false;
            this.cbPodRemark.SelectedIndexChanged += new System.EventHandler(this.cbPodRemark_SelectedIndexChanged);
            this.cbPodRemark.GotFocus += new System.EventHandler(this.cbPodRemark_GotFocus);
            // 
            // cbLeavedReason
            // 
            this.cbLeavedReason.Font = new System.Drawing.Font("Microsoft Sans Serif", 16F, System.Drawing.FontStyle.Bold);
            this.cbLeavedReason.ForeColor = System.Drawing.Color.FromArgb(2, 51, 143);
            this.cbLeavedReason.Items.Add("滞留原因");
            this.cbLeavedReason.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbLeavedReason.Location = new System.Drawing.Point(15, 171);
            this.cbLeavedReason.Name = "cbLeavedReason";
            this.cbLeavedReason.Size = new System.Drawing.Size(209, 31);
            this.cbLeavedReason.TabIndex = 115;
            this.cbLeavedReason.Visible = false;
            this.cbLeavedReason.SelectedIndexChanged += new System.EventHandler(this.cbLeavedReason_SelectedIndexChanged);
            this.cbLeavedReason.GotFocus += new System.EventHandler(this.cbLeavedReason_GotFocus);
            // 
            // cbBackReason
            // 
            this.cbBackReason.Font = new System.Drawing.Font("Microsoft Sans Serif", 16F, System.Drawing.FontStyle.Bold);
            this.cbBackReason.ForeColor = System.Drawing.Color.FromArgb(2, 51, 143);
            this.cbBackReason.Items.Add("退货原因");
            this.cbBackReason.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbBackReason.Location = new System.Drawing.Point(15, 171);
            this.cbBackReason.Name = "cbBackReason";
            this.cbBackReason.Size = new System.Drawing.Size(209, 31);
            this.cbBackReason.TabIndex = 114;
            this.cbBackReason.Visible = false;
            this.cbBackReason.SelectedIndexChanged += new System.EventHandler(this.cbBackReason_SelectedIndexChanged);
            this.cbBackReason.GotFocus += new System.EventHandler(this.cbBackReason_GotFocus);
            // 
            // cbPodResult
            // 
            this.cbPodResult.Font = new System.Drawing.Font("Microsoft Sans Serif", 16F, System.Drawing.FontStyle.Bold);
            this.cbPodResult.ForeColor = System.Drawing.Color.FromArgb(2, 51, 143);
            this.cbPodResult.Items.Add("配送结果");
            this.cbPodResult.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbPodResult.Location = new System.Drawing.Point(15, 30);
            this.cbPodResult.Name = "cbPodResult";
            this.cbPodResult.Size = new System.Drawing.Size(209, 31);
            this.cbPodResult.TabIndex = 113;
            this.cbPodResult.Visible = false;
            this.cbPodResult.SelectedIndexChanged += new System.EventHandler(this.cbPodResult_SelectedIndexChanged);
            this.cbPodResult.GotFocus += new System.EventHandler(this.cbPodResult_GotFocus);
            // 
            // lbOrderType
            // 
            this.lbOrderType.BackColor = System.Drawing.Color.White;
            this.lbOrderType.Font = new System.Drawing.Font("NSimSun", 10F, System.Drawing.FontStyle.Regular);
            this.lbOrderType.ForeColor = System.Drawing.Color.Black;
            this.lbOrderType.Location = new System.Drawing.Point(50, 66);
            this.lbOrderType.Name = "lbOrderType";
            this.lbOrderType.Size = new System.Drawing.Size(176, 19);
            this.lbOrderType.Visible = false;
            // 
            // lbOrderNumber
            // 
            this.lbOrderNumber.BackColor = System.Drawing.Color.White;
            this.lbOrderNumber.Font = new System.Drawing.Font("NSimSun", 10F, System.Drawing.FontStyle.Regular);
            this.lbOrderNumber.ForeColor = System.Drawing.Color.Black;
            this.lbOrderNumber.Location = new System.Drawing.Point(50, 87);
            this.lbOrderNumber.Name = "lbOrderNumber";
            this.lbOrderNumber.Size = new System.Drawing.Size(176, 19);
            this.lbOrderNumber.Visible = false;
            // 
            // lbOrderPay
            // 
            this.lbOrderPay.BackColor = System.Drawing.Color.White;
            this.lbOrderPay.Font = new System.Drawing.Font("NSimSun", 10F, System.Drawing.FontStyle.Regular);
            this.lbOrderPay.ForeColor = System.Drawing.Color.Black;
            this.lbOrderPay.Location = new System.Drawing.Point(50, 108);
            this.lbOrderPay.Name = "lbOrderPay";
            this.lbOrderPay.Size = new System.Drawing.Size(176, 19);
            this.lbOrderPay.Visible = false;
            // 
            // cbPayWay
            // 
            this.cbPayWay.Font = new System.Drawing.Font("Microsoft Sans Serif", 16F, System.Drawing.FontStyle.Bold);
            this.cbPayWay.ForeColor = System.Drawing.Color.FromArgb(2, 51, 143);
            this.cbPayWay.Items.Add("现金");
            this.cbPayWay.Items.Add("POS");
            this.cbPayWay.Items.Add("支票");
            this.cbPayWay.Items.Add("其他");
            this.cbPayWay.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbPayWay.Location = new System.Drawing.Point(15, 171);
            this.cbPayWay.Name = "cbPayWay";
            this.cbPayWay.Size = new System.Drawing.Size(94, 31);
            this.cbPayWay.TabIndex = 142;
            this.cbPayWay.Visible = false;
            this.cbPayWay.SelectedIndexChanged += new System.EventHandler(this.cbPayWay_SelectedIndexChanged);
            this.cbPayWay.GotFocus += new System.EventHandler(this.cbPayWay_GotFocus);
            // 
            // tBPayFee
            // 
            this.tBPayFee.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.tBPayFee.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
            this.tBPayFee.ForeColor = System.Drawing.Color.Black;
            this.tBPayFee.Location = new System.Drawing.Point(151, 174);
            this.tBPayFee.Name = "tBPayFee";
            this.tBPayFee.Size = new System.Drawing.Size(58, 26);
            this.tBPayFee.TabIndex = 144;
            this.tBPayFee.Text = "0";
            this.tBPayFee.Visible = false;
            this.tBPayFee.TextChanged += new System.EventHandler(this.tBPayFee_TextChanged);
            // 
            // lbPayWayInfo
            // 
            this.lbPayWayInfo.BackColor = System.Drawing.Color.White;
            this.lbPayWayInfo.Font = new System.Drawing.Font("SimSun", 10F, System.Drawing.FontStyle.Regular);
            this.lbPayWayInfo.ForeColor = System.Drawing.Color.Black;
            this.lbPayWayInfo.Location = new System.Drawing.Point(15, 202);
            this.lbPayWayInfo.Name = "lbPayWayInfo";
            this.lbPayWayInfo.Size = new System.Drawing.Size(210, 31);
            this.lbPayWayInfo.Visible = false;
            // 
            // pbPayWay
            // 
            this.pbPayWay.Location = new System.Drawing.Point(72, 171);
            this.pbPayWay.Name = "pbPayWay";
            this.pbPayWay.Size = new System.Drawing.Size(37, 26);
            this.pbPayWay.Visible = false;
            this.pbPayWay.Click += new System.EventHandler(this.pbPayWay_Click);
            // 
            // pBCancel
            // 
            this.pBCancel.Location = new System.Drawing.Point(128, 264);
            this.pBCancel.Name = "pBCancel";
            this.pBCancel.Size = new System.Drawing.Size(96, 29);
            this.pBCancel.Visible = false;
            this.pBCancel.Click += new System.EventHandler(this.pBCancel_Click);
            // 
            // pBOK
            // 
            this.pBOK.Location = new System.Drawing.Point(15, 264);
            this.pBOK.Name = "pBOK";
            this.pBOK.Size = new System.Drawing.Size(96, 29);
            this.pBOK.Visible = false;
            this.pBOK.Click += new System.EventHandler(this.pBOK_Click);
            // 
            // pBPodRemark
            // 
            this.pBPodRemark.Location = new System.Drawing.Point(187, 233);
            this.pBPodRemark.Name = "pBPodRemark";
            this.pBPodRemark.Size = new System.Drawing.Size(37, 26);
            this.pBPodRemark.Visible = false;
            this.pBPodRemark.Click += new System.EventHandler(this.pBPodRemark_Click);
            // 
            // pbLeavedReason
            // 
            this.pbLeavedReason.Location = new System.Drawing.Point(187, 171);
            this.pbLeavedReason.Name = "pbLeavedReason";
            this.pbLeavedReason.Size = new System.Drawing.Size(37, 26);
            this.pbLeavedReason.Visible = false;
            this.pbLeavedReason.Click += new System.EventHandler(this.pbLeavedReason_Click);
            // 
            // pbBackReason
            // 
            this.pbBackReason.Location = new System.Drawing.Point(187, 171);
            this.pbBackReason.Name = "pbBackReason";
            this.pbBackReason.Size = new System.Drawing.Size(37, 26);
            this.pbBackReason.Visible = false;
            this.pbBackReason.Click += new System.EventHandler(this.pbBackReason_Click);
            // 
            // pbPodResult
            // 
            this.pbPodResult.Location = new System.Drawing.Point(187, 30);
            this.pbPodResult.Name = "pbPodResult";
            this.pbPodResult.Size = new System.Drawing.Size(37, 26);
            this.pbPodResult.Visible = false;
            this.pbPodResult.Click += new System.EventHandler(this.pbPodResult_Click);
            // 
            // pBDeliverPodPorquerySubmitDetail
            // 
            this.pBDeliverPodPorquerySubmitDetail.Location = new System.Drawing.Point(0, 162);
            this.pBDeliverPodPorquerySubmitDetail.Name = "pBDeliverPodPorquerySubmitDetail";
            this.pBDeliverPodPorquerySubmitDetail.Size = new System.Drawing.Size(240, 138);
            this.pBDeliverPodPorquerySubmitDetail.Visible = false;
            // 
            // pBNoBack
            // 
            this.pBNoBack.Location = new System.Drawing.Point(187, 129);
            this.pBNoBack.Name = "pBNoBack";
            this.pBNoBack.Size = new System.Drawing.Size(41, 29);
            this.pBNoBack.Visible = false;
            this.pBNoBack.Click += new System.EventHandler(this.pBNoBack_Click);
            // 
            // pBPartBack
            // 
            this.pBPartBack.Location = new System.Drawing.Point(143, 129);
            this.pBPartBack.Name = "pBPartBack";
            this.pBPartBack.Size = new System.Drawing.Size(41, 29);
            this.pBPartBack.Visible = false;
            this.pBPartBack.Click += new System.EventHandler(this.pBPartBack_Click);
            // 
            // pBLeaved
            // 
            this.pBLeaved.Location = new System.Drawing.Point(99, 129);
            this.pBLeaved.Name = "pBLeaved";
            this.pBLeaved.Size = new System.Drawing.Size(41, 29);
            this.pBLeaved.Visible = false;
            this.pBLeaved.Click += new System.EventHandler(this.pBLeaved_Click);
            // 
            // pBBack
            // 
            this.pBBack.Location = new System.Drawing.Point(55, 129);
            this.pBBack.Name = "pBBack";
            this.pBBack.Size = new System.Drawing.Size(41, 29);
            this.pBBack.Visible = false;
            this.pBBack.Click += new System.EventHandler(this.pBBack_Click);
            // 
            // pBSuccess
            // 
            this.pBSuccess.Location = new System.Drawing.Point(11, 129);
            this.pBSuccess.Name = "pBSuccess";
            this.pBSuccess.Size = new System.Drawing.Size(41, 29);
            this.pBSuccess.Visible = false;
            this.pBSuccess.Click += new System.EventHandler(this.pBSuccess_Click);
            // 
            // pBDeliverPodPorqueryDetail
            // 
            this.pBDeliverPodPorqueryDetail.Location = new System.Drawing.Point(0, 62);
            this.pBDeliverPodPorqueryDetail.Name = "pBDeliverPodPorqueryDetail";
            this.pBDeliverPodPorqueryDetail.Size = new System.Drawing.Size(240, 64);
            this.pBDeliverPodPorqueryDetail.Visible = false;
            // 
            // pBDeliverPodForquery
            // 
            this.pBDeliverPodForquery.Location = new System.Drawing.Point(0, 0);
            this.pBDeliverPodForquery.Name = "pBDeliverPodForquery";
            this.pBDeliverPodForquery.Size = new System.Drawing.Size(240, 320);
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
            // DeliverPodForquery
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
            this.Controls.Add(this.lbPayWayInfo);
            this.Controls.Add(this.tBPayFee);
            this.Controls.Add(this.pbPayWay);
            this.Controls.Add(this.cbPayWay);
            this.Controls.Add(this.pBCancel);
            this.Controls.Add(this.pBOK);
            this.Controls.Add(this.lbOrderPay);
            this.Controls.Add(this.lbOrderNumber);
            this.Controls.Add(this.lbOrderType);
            this.Controls.Add(this.pBPodRemark);
            this.Controls.Add(this.cbPodRemark);
            this.Controls.Add(this.pbLeavedReason);
            this.Controls.Add(this.pbBackReason);
            this.Controls.Add(this.pbPodResult);
            this.Controls.Add(this.cbLeavedReason);
            this.Controls.Add(this.cbBackReason);
            this.Controls.Add(this.cbPodResult);
            this.Controls.Add(this.pBDeliverPodPorquerySubmitDetail);
            this.Controls.Add(this.pBNoBack);
            this.Controls.Add(this.pBPartBack);
            this.Controls.Add(this.pBLeaved);
            this.Controls.Add(this.pBBack);
            this.Controls.Add(this.pBSuccess);
            this.Controls.Add(this.pBDeliverPodPorqueryDetail);
            this.Controls.Add(this.lbNameAndBranch);
            this.Controls.Add(this.tbSerialNumber);
            this.Controls.Add(this.pBDeliverPodForquery);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DeliverPodForquery";
            this.Text = "反馈扫描";
            this.Load += new System.EventHandler(this.DeliverPodForquery_Load);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.DeliverPodForquery_KeyDown);
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Keeps the token sent with every request and the real name that requests send as the
        /// username parameter, and fills the bottom banner from the shared company text, the branch
        /// name and the real name.
        /// </summary>
        public DeliverPodForquery(string strUName, string strAToken, string strRName, string strBName)
        {
            InitializeComponent();
            strAuthToken = strAToken;
            strRealName = strRName;
            lbNameAndBranch.Text = Win32Api.strCompanyInfo + " " + strBName + " " + strRName;
        }

        /// <summary>
        /// Sets device-status icons and all images, selects each combo's first item, reads the
        /// sound setting and starts both threads. Device calls are chosen by
        /// Win32Api.strDeviceType; any value other than "UROVO" or "SEUIC" skips them, and since
        /// the poll thread has no default case either, the Wi-Fi, Bluetooth and input-mode icons
        /// then stay without an image.
        /// </summary>
        private void DeliverPodForquery_Load(object sender, EventArgs e)
        {
            switch (Win32Api.strDeviceType)
            {
                case "UROVO":
                    {
                        try
                        {
                            // A Wi-Fi power status of 1 shows the open icon; any other value shows
                            // the closed one.
                            if (Urovo.Device.GetWlanPowerStatus() == 1)
                            {
                                pBWiFi.Image = CALMEVIA.Properties.Resources.calmevia_button_wireless;
                            }
                            else
                            {
                                pBWiFi.Image = CALMEVIA.Properties.Resources.calmevia_button_wireless_closed;
                            }

                            // With Bluetooth already on, the icon reflects whether the printer
                            // connection opens. When Bluetooth has to be switched on here, the
                            // printer is not tried, so the icon stays closed until pBBT_Click
                            // connects it.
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
                                    // Only a failed attempt to switch Bluetooth on shows a dialog;
                                    // the dialog is modal, so Load waits for the user before
                                    // continuing.
                                    MessageErrorInfoForm localMessageErrorInfoForm1 = new MessageErrorInfoForm("打开蓝牙模块失败", "", "确定", "");
                                    localMessageErrorInfoForm1.Location = new Point(20, 89);
                                    localMessageErrorInfoForm1.ShowDialog();
                                }
                                else
                                {
                                    pBBT.Image = CALMEVIA.Properties.Resources.calmevia_button_bt_closed;
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            // Any exception from the Wi-Fi or Bluetooth calls falls back to both
                            // closed icons, without telling which call threw.
                            pBWiFi.Image = CALMEVIA.Properties.Resources.calmevia_button_wireless_closed;
                            pBBT.Image = CALMEVIA.Properties.Resources.calmevia_button_bt_closed;
                        }

                        try
                        {
                            // Keyboard modes 0, 1 and 2 map to the 123, abc and A icons; any other
                            // mode, or an exception, shows 123.
                            switch (Urovo.Device.GetKeyboardMode())
                            {
                                case 0: pBInputMode.Image = CALMEVIA.Properties.Resources.calmevia_button_input_123; break;
                                case 1: pBInputMode.Image = CALMEVIA.Properties.Resources.calmevia_button_input_abc; break;
                                case 2: pBInputMode.Image = CALMEVIA.Properties.Resources.calmevia_button_input_A; break;
                                default: pBInputMode.Image = CALMEVIA.Properties.Resources.calmevia_button_input_123; break;
                            }
                        }
                        catch (Exception ex)
                        {
                            pBInputMode.Image = CALMEVIA.Properties.Resources.calmevia_button_input_123;
                        }
                    }
                    break;
                case "SEUIC":
                    {
                        try
                        {
                            // Same logic as the "UROVO" branch using the D300SysUI calls, where
                            // Wi-Fi status is a boolean and a Bluetooth status of 1 means on; this
                            // branch sets no input-mode icon, leaving that to the poll thread.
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
                                    MessageErrorInfoForm localMessageErrorInfoForm1 = new MessageErrorInfoForm("打开蓝牙模块失败", "", "确定", "");
                                    localMessageErrorInfoForm1.Location = new Point(20, 89);
                                    localMessageErrorInfoForm1.ShowDialog();
                                }
                                else
                                {
                                    pBBT.Image = CALMEVIA.Properties.Resources.calmevia_button_bt_closed;
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            // As in the other branch, any exception leaves both the Wi-Fi and
                            // Bluetooth icons closed.
                            pBWiFi.Image = CALMEVIA.Properties.Resources.calmevia_button_wireless_closed;
                            pBBT.Image = CALMEVIA.Properties.Resources.calmevia_button_bt_closed;
                        }
                    }
                    break;
                default:
                    break;
            }

            // The same arrow image is used for all five drop-down pictures.
            pbPodResult.Image = CALMEVIA.Properties.Resources.calmevia_import_down;
            pbBackReason.Image = CALMEVIA.Properties.Resources.calmevia_import_down;
            pbLeavedReason.Image = CALMEVIA.Properties.Resources.calmevia_import_down;
            pBPodRemark.Image = CALMEVIA.Properties.Resources.calmevia_import_down;
            pbPayWay.Image = CALMEVIA.Properties.Resources.calmevia_import_down;

            pBDeliverPodForquery.Image = CALMEVIA.Properties.Resources.calmevia_bg_deliver_pod_forquery;
            pBDeliverPodPorqueryDetail.Image = CALMEVIA.Properties.Resources.calmevia_button_deliver_pod_porquery_detail;
            pBDeliverPodPorquerySubmitDetail.Image = CALMEVIA.Properties.Resources.calmevia_button_deliver_pod_porquery_success_detail;
            pBSuccess.Image = CALMEVIA.Properties.Resources.calmevia_button_deliver_pod_porquery_success;
            pBBack.Image = CALMEVIA.Properties.Resources.calmevia_button_deliver_pod_porquery_back;
            pBLeaved.Image = CALMEVIA.Properties.Resources.calmevia_button_deliver_pod_porquery_leaved;
            pBPartBack.Image = CALMEVIA.Properties.Resources.calmevia_button_deliver_pod_porquery_partback;
            pBNoBack.Image = CALMEVIA.Properties.Resources.calmevia_button_deliver_pod_porquery_noback;
            pBOK.Image = CALMEVIA.Properties.Resources.calmevia_button_ok;
            pBCancel.Image = CALMEVIA.Properties.Resources.calmevia_button_cancel;

            // Item 0 of each reason, result and remark combo is its placeholder and item 0 of
            // cbPayWay is 现金, so this shows them before any list is fetched. Changing cbPayWay
            // from no selection to 0 raises cbPayWay_SelectedIndexChanged, which loads the cash
            // amount "0" into tBPayFee and fills lbPayWayInfo.
            cbPodResult.SelectedIndex = 0;
            cbBackReason.SelectedIndex = 0;
            cbLeavedReason.SelectedIndex = 0;
            cbPodRemark.SelectedIndex = 0;
            cbPayWay.SelectedIndex = 0;

            {
                // Reads the application's key under HKEY_LOCAL_MACHINE and casts SelectPlaySound
                // to int; only the value 1 turns sounds on, any other number leaves them off.
                RegistryKey key = Registry.LocalMachine.OpenSubKey("Software\\CALMEVIA30", true);
                int iPlaySoundValue = (int)key.GetValue("SelectPlaySound");
                if (iPlaySoundValue == 1)
                {
                    bPlaySound = true;
                }
            }

            // The poll thread starts only after the images are set, so its first icon updates
            // replace the ones chosen above.
            thTRDWifi = new System.Threading.Thread(new System.Threading.ThreadStart(WifiRSSIThread));
            thTRDWifi.IsBackground = true;
            thTRDWifi.Start();

            thTRDQuit = new System.Threading.Thread(new System.Threading.ThreadStart(QuitThread));
            thTRDQuit.IsBackground = true;
            thTRDQuit.Start();

            // Puts the cursor in the waybill box so a scan or typed number followed by Enter
            // reaches DeliverPodForquery_KeyDown.
            tbSerialNumber.Focus();
        }

        /// <summary>
        /// Blocks on the shared Win32Api.mQuitEvent; once any code signals it, this thread closes
        /// the form through safeQuit.
        /// </summary>
        private void QuitThread()
        {
            Win32Api.mQuitEvent.WaitOne();
            safeQuit();
        }

        private delegate void _SafeQuitCall();
        /// <summary>
        /// Aborts the poll thread first so it stops calling Invoke on the form, then closes the
        /// form on the UI thread; Invoke waits until Close has run.
        /// </summary>
        private void safeQuit()
        {
            thTRDWifi.Abort();
            if (this.InvokeRequired)
            {
                _SafeQuitCall call = new _SafeQuitCall(delegate
                {
                    this.Close();
                });
                this.Invoke(call);
            }
            else
            {
                this.Close();
            }
        }

        /// <summary>
        /// bIM records which input method pBInputMode_Click set last on the "SEUIC" device,
        /// starting false; bCP mirrors Win32Api.CapsLock, refreshed by safeClickButton on every
        /// poll and used to choose between the A and abc icons.
        /// </summary>
        bool bIM = false;
        bool bCP = false;

        /// <summary>
        /// Loops once a second for the life of the form: updates the clock, then the Wi-Fi and
        /// input-mode icons for the current device type. All UI changes go through the safeSet
        /// helpers because this runs off the UI thread. It ends only when aborted by safeQuit or
        /// the Escape key.
        /// </summary>
        private void WifiRSSIThread()
        {
            while (true)
            {
                System.Threading.Thread.Sleep(1000);
                int iWifiRssi;
                DateTime today = new DateTime();
                today = System.DateTime.Now;
                // The "t" format gives the current culture's short time pattern, such as 14:05 or
                // 2:05 PM.
                string strShortTime = today.ToString("t");
                safeSetTimeText(strShortTime);
                switch (Win32Api.strDeviceType)
                {
                    case "SEUIC":
                        try
                        {
                            // When Wi-Fi is off nothing changes, so the icon keeps whatever Load
                            // or an earlier poll set.
                            if (D300SysUI.GetWifiStatus())
                            {
                                if (D300SysUI.CheckNetworkStatus())
                                {
                                    // Strength levels 1 and 2 show the bad icon, 3 the middle one,
                                    // and 4 or any other value the good one; when the network
                                    // check fails the disconnected icon is shown instead.
                                    iWifiRssi = D300SysUI.GetWifiStrength();
                                    if (iWifiRssi == 1)
                                    {
                                        safeSetWifiPicture(CALMEVIA.Properties.Resources.calmevia_button_wireless_rssi_bad);
                                    }
                                    else if (iWifiRssi == 2)
                                    {
                                        safeSetWifiPicture(CALMEVIA.Properties.Resources.calmevia_button_wireless_rssi_bad);
                                    }
                                    else if (iWifiRssi == 3)
                                    {
                                        safeSetWifiPicture(CALMEVIA.Properties.Resources.calmevia_button_wireless_rssi_middle);
                                    }
                                    else if (iWifiRssi == 4)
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
                        catch (Exception ex)
                        {
                        }

                        // Refreshes bCP on the UI thread before the input method is read, so case
                        // 3 below uses the current caps state.
                        safeClickButton();
                        try
                        {
                            // Input methods 1 to 4 map to the 123, A, A-or-abc and handwriting
                            // icons; for 3, bCP picks A when caps is on and abc otherwise. Any
                            // other value shows 123.
                            int iCurIM = D300SysUI.GetCurrentIM();
                            switch (iCurIM)
                            {
                                case 1: safeSetInputModePicture(CALMEVIA.Properties.Resources.calmevia_button_input_123); break;
                                case 2: safeSetInputModePicture(CALMEVIA.Properties.Resources.calmevia_button_input_A); break;
                                case 3:
                                    if (bCP)
                                        safeSetInputModePicture(CALMEVIA.Properties.Resources.calmevia_button_input_A);
                                    else
                                        safeSetInputModePicture(CALMEVIA.Properties.Resources.calmevia_button_input_abc);
                                    break;
                                case 4: safeSetInputModePicture(CALMEVIA.Properties.Resources.calmevia_button_input_handwrite); break;
                                default: safeSetInputModePicture(CALMEVIA.Properties.Resources.calmevia_button_input_123); break;
                            }
                        }
                        catch (Exception ex)
                        {
                            safeSetInputModePicture(CALMEVIA.Properties.Resources.calmevia_button_input_123);
                            // continue restarts the polling loop; the break after this try would
                            // do the same, since the switch is the last statement in the loop.
                            continue;
                        }
                        break;

                    case "UROVO":
                        try
                        {
                            if (Urovo.Device.GetWlanPowerStatus() == 1)
                            {
                                iWifiRssi = Urovo.Device.GetWlanSignalStrength();

                                // A strength of 0 shows disconnected, above -55 good, -55 to -75
                                // middle and below -75 bad; for example -60 is middle and -80 is
                                // bad.
                                if (iWifiRssi == 0)
                                {
                                    safeSetWifiPicture(CALMEVIA.Properties.Resources.calmevia_button_wireless_disconnected);
                                }
                                else if (iWifiRssi > -55)
                                {
                                    safeSetWifiPicture(CALMEVIA.Properties.Resources.calmevia_button_wireless_rssi_good);
                                }
                                else if (iWifiRssi <= -55 && iWifiRssi >= -75)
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
                            // Same keyboard-mode mapping as in Load, repeated on every poll so the
                            // icon follows mode changes made outside this form.
                            switch (Urovo.Device.GetKeyboardMode())
                            {
                                case 0: safeSetInputModePicture(CALMEVIA.Properties.Resources.calmevia_button_input_123); break;
                                case 1: safeSetInputModePicture(CALMEVIA.Properties.Resources.calmevia_button_input_abc); break;
                                case 2: safeSetInputModePicture(CALMEVIA.Properties.Resources.calmevia_button_input_A); break;
                                default: safeSetInputModePicture(CALMEVIA.Properties.Resources.calmevia_button_input_123); break;
                            }
                        }
                        catch (Exception ex)
                        {
                            safeSetInputModePicture(CALMEVIA.Properties.Resources.calmevia_button_input_123);
                        }
                        break;
                }
            }
        }

        private delegate void _SafeSetWifiPictureCall(Bitmap bmpFile);
        /// <summary>
        /// Sets the Wi-Fi icon from either thread; off the UI thread it marshals through Invoke,
        /// which waits until the image is set.
        /// </summary>
        private void safeSetWifiPicture(Bitmap bmpFile)
        {
            if (pBWiFi.InvokeRequired)
            {
                _SafeSetWifiPictureCall call = new _SafeSetWifiPictureCall(delegate(Bitmap bmpfile)
                {
                    pBWiFi.Image = bmpfile;
                });
                this.pBWiFi.Invoke(call, bmpFile);
            }
            else
            {
                pBWiFi.Image = bmpFile;
            }
        }

        private delegate void _SafeSetTimeTextCall(string strText);
        /// <summary>
        /// Same marshalling as safeSetWifiPicture for the clock label; the poll thread calls it
        /// every second.
        /// </summary>
        private void safeSetTimeText(string strText)
        {
            if (lbTime.InvokeRequired)
            {
                _SafeSetTimeTextCall call = new _SafeSetTimeTextCall(delegate(string strtext)
                {
                    lbTime.Text = strtext;
                });
                this.lbTime.Invoke(call, strText);
            }
            else
            {
                lbTime.Text = strText;
            }
        }

        //获取配送结果列表
        private bool GetPodResultList()
        {
            // Fetches outcome names and IDs, appends the names to cbPodResult after its
            // placeholder and fills the five strPodResultID_ fields by name. Returns true only for
            // a parsed reply with status 000000. It returns false for an empty reply, for any
            // other status (the errorinfo text is stored in strErrorInfo but not shown here) or
            // for an exception, which is shown in a dialog unless its message is exactly
            // "ThreadAbortException".
            XmlDocument localXmlDocument = null;
            XmlNodeList localXmlNodeList = null;
            // Route key passed to HttpSubmitRequest and also the key under which Win32Api.hst
            // keeps the latest batch number; every request in this form uses the same key.
            string strIPAndPort = "0_0_0_P07";
            strParam = strR + "selectpodresultlist_forpod";
            // Returns only once the reply has arrived, so a call made from a focus or click
            // handler holds the UI thread until then.
            strHttpResponse = Win32Api.HttpSubmitRequest(strIPAndPort, strAuthToken, strParam, 10000, true);
            if (strHttpResponse.Length == 0)
            {
                return false;
            }
            try
            {
                localXmlDocument = new System.Xml.XmlDocument();
                localXmlDocument.LoadXml(strHttpResponse);
                // If the reply has several statuscode elements, the last one wins.
                localXmlNodeList = localXmlDocument.GetElementsByTagName("statuscode");
                foreach (XmlNode localNode in localXmlNodeList)
                {
                    strStatusCode = localNode.InnerText;
                }
                // A non-empty responsebatchno replaces the stored value for this route; removing
                // the old entry first keeps Add from meeting a key that is already there.
                localXmlNodeList = localXmlDocument.GetElementsByTagName("responsebatchno");
                foreach (XmlNode localNode in localXmlNodeList)
                {
                    string strBatchNo = localNode.InnerText;
                    if (strBatchNo != "")
                    {
                        if (Win32Api.hst.Contains(strIPAndPort))
                        {
                            Win32Api.hst.Remove(strIPAndPort);
                        }
                        Win32Api.hst.Add(strIPAndPort, strBatchNo);
                    }
                }
                if (strStatusCode == "000000")
                {
                    int iTmpCount = 0;
                    int iTmpCount2 = 0;
                    // Arrays are sized by all podresult elements, but entries without podresultid
                    // are skipped without advancing iTmpCount, so valid entries stay packed at the
                    // front and iTmpCount2 ends equal to their count. Example: three entries where
                    // the second lacks an ID fill slots 0 and 1 and leave slot 2 null.
                    localXmlNodeList = localXmlDocument.GetElementsByTagName("podresult");
                    pstrPodResultID = new string[localXmlNodeList.Count];
                    pstrPodResult = new string[localXmlNodeList.Count];
                    iTmpCount2 = localXmlNodeList.Count;
                    foreach (XmlNode childRowNode in localXmlNodeList)
                    {
                        // Each entry is reparsed as its own document so the tag searches below see
                        // only that entry's children; reassigning localXmlNodeList does not
                        // disturb the foreach, which already holds its own enumerator.
                        localXmlDocument = new XmlDocument();
                        localXmlDocument.LoadXml(childRowNode.OuterXml);
                        localXmlNodeList = localXmlDocument.GetElementsByTagName("podresultid");
                        if (localXmlNodeList.Count == 0)
                        {
                            iTmpCount2--;
                            continue;
                        }
                        foreach (XmlNode localNode in localXmlNodeList)
                        {
                            // If an entry has several podresultid elements, the last one is kept.
                            pstrPodResultID[iTmpCount] = localNode.InnerText;
                        }

                        localXmlNodeList = localXmlDocument.GetElementsByTagName("podresultname");
                        if (localXmlNodeList.Count == 0)
                        {
                            // A missing name still adds a "空" item, keeping combo item k + 1
                            // paired with array slot k.
                            cbPodResult.Items.Add("空");
                            pstrPodResult[iTmpCount] = "空";
                        }
                        else
                        {
                            foreach (XmlNode localNode in localXmlNodeList)
                            {
                                cbPodResult.Items.Add(localNode.InnerText);
                                pstrPodResult[iTmpCount] = localNode.InnerText;
                            }
                        }
                        iTmpCount++;
                    }
                    //获取具体问题件类型值
                    for (int i = 0; i < iTmpCount2; i++)
                    {
                        // Exact names map to outcomes: 配送成功 to Success, 全部退货 to Back, 部分退货 to
                        // PartBack, 分站滞留 to Leaved and 上门拒退 to NoBack. A name absent from the
                        // reply leaves that ID empty, and a repeated name keeps the later ID.
                        if (pstrPodResult[i] == "配送成功")
                        {
                            strPodResultID_Success = pstrPodResultID[i];
                        }
                        else if (pstrPodResult[i] == "全部退货")
                        {
                            strPodResultID_Back = pstrPodResultID[i];
                        }
                        else if (pstrPodResult[i] == "部分退货")
                        {
                            strPodResultID_PartBack = pstrPodResultID[i];
                        }
                        else if (pstrPodResult[i] == "分站滞留")
                        {
                            strPodResultID_Leaved = pstrPodResultID[i];
                        }
                        else if (pstrPodResult[i] == "上门拒退")
                        {
                            strPodResultID_NoBack = pstrPodResultID[i];
                        }
                    }

                    return true;
                }
                else
                {
                    // Keeps the last errorinfo text for callers; this method itself shows no
                    // dialog for a non-success status.
                    localXmlNodeList = localXmlDocument.GetElementsByTagName("errorinfo");
                    foreach (XmlNode localNode in localXmlNodeList)
                    {
                        strErrorInfo = localNode.InnerText;
                    }
                    return false;
                }
            }
            catch (Exception ex)
            {
                // Exceptions from parsing or from filling the combo are shown with message and
                // stack trace, and the method reports failure so the ready flag stays false.
                if (ex.Message != "ThreadAbortException")
                {
                    MessageErrorInfoForm localMessageErrorInfoForm1 = new MessageErrorInfoForm(ex.Message.ToString(), ex.Message + "\r\n" + ex.StackTrace + "\r\n", "确定", "");
                    localMessageErrorInfoForm1.Location = new Point(20, 89);
                    localMessageErrorInfoForm1.ShowDialog();
                }
                return false;
            }

        }


        //获取退货原因列表
        private bool GetBackReasonList()
        {
            // Same request and parsing pattern as GetPodResultList for
            // selectbackreasonlist_forpod, but it reads reason elements with reasonid and
            // reasoncontent, keeps only the IDs in pstrBackReasonID and fills cbBackReason with
            // the texts.
            XmlDocument localXmlDocument = null;
            XmlNodeList localXmlNodeList = null;
            string strIPAndPort = "0_0_0_P07";
            strParam = strR + "selectbackreasonlist_forpod";
            strHttpResponse = Win32Api.HttpSubmitRequest(strIPAndPort, strAuthToken, strParam, 10000, true);
            if (strHttpResponse.Length == 0)
            {
                return false;
            }
            try
            {
                localXmlDocument = new System.Xml.XmlDocument();
                localXmlDocument.LoadXml(strHttpResponse);
                localXmlNodeList = localXmlDocument.GetElementsByTagName("statuscode");
                foreach (XmlNode localNode in localXmlNodeList)
                {
                    strStatusCode = localNode.InnerText;
                }
                localXmlNodeList = localXmlDocument.GetElementsByTagName("responsebatchno");
                foreach (XmlNode localNode in localXmlNodeList)
                {
                    string strBatchNo = localNode.InnerText;
                    if (strBatchNo != "")
                    {
                        if (Win32Api.hst.Contains(strIPAndPort))
                        {
                            Win32Api.hst.Remove(strIPAndPort);
                        }
                        Win32Api.hst.Add(strIPAndPort, strBatchNo);
                    }
                }
                if (strStatusCode == "000000")
                {
                    int iTmpCount = 0;
                    // Entries without reasonid add no combo item and use no array slot, so combo
                    // item k + 1 always pairs with pstrBackReasonID[k]. Example: reasons with IDs
                    // 11 and 12 give items placeholder, first, second; choosing index 2 makes
                    // pBOK_Click send 12.
                    localXmlNodeList = localXmlDocument.GetElementsByTagName("reason");
                    pstrBackReasonID = new string[localXmlNodeList.Count];
                    foreach (XmlNode childRowNode in localXmlNodeList)
                    {
                        localXmlDocument = new XmlDocument();
                        localXmlDocument.LoadXml(childRowNode.OuterXml);
                        localXmlNodeList = localXmlDocument.GetElementsByTagName("reasonid");
                        if (localXmlNodeList.Count == 0)
                        {
                            continue;
                        }
                        foreach (XmlNode localNode in localXmlNodeList)
                        {
                            pstrBackReasonID[iTmpCount] = localNode.InnerText;
                        }

                        localXmlNodeList = localXmlDocument.GetElementsByTagName("reasoncontent");
                        if (localXmlNodeList.Count == 0)
                        {
                            // A reason without text becomes "空" so the combo and the ID array stay
                            // aligned.
                            cbBackReason.Items.Add("空");
                        }
                        else
                        {
                            foreach (XmlNode localNode in localXmlNodeList)
                            {
                                cbBackReason.Items.Add(localNode.InnerText);
                            }
                        }
                        iTmpCount++;
                    }

                    return true;
                }
                else
                {
                    localXmlNodeList = localXmlDocument.GetElementsByTagName("errorinfo");
                    foreach (XmlNode localNode in localXmlNodeList)
                    {
                        strErrorInfo = localNode.InnerText;
                    }
                    return false;
                }

            }
            catch (Exception ex)
            {
                if (ex.Message != "ThreadAbortException")
                {
                    MessageErrorInfoForm localMessageErrorInfoForm1 = new MessageErrorInfoForm(ex.Message.ToString(), ex.Message + "\r\n" + ex.StackTrace + "\r\n", "确定", "");
                    localMessageErrorInfoForm1.Location = new Point(20, 89);
                    localMessageErrorInfoForm1.ShowDialog();
                }
                return false;
            }

        }

        //获取滞留原因列表
        private bool GetLeavedReasonList()
        {
            // Same pattern as GetBackReasonList for selectleavedreasonlist_forpod, filling
            // pstrLeavedReasonID and cbLeavedReason.
            XmlDocument localXmlDocument = null;
            XmlNodeList localXmlNodeList = null;
            string strIPAndPort = "0_0_0_P07";
            strParam = strR + "selectleavedreasonlist_forpod";
            strHttpResponse = Win32Api.HttpSubmitRequest(strIPAndPort, strAuthToken, strParam, 10000, true);
            if (strHttpResponse.Length == 0)
            {
                return false;
            }
            try
            {
                localXmlDocument = new System.Xml.XmlDocument();
                localXmlDocument.LoadXml(strHttpResponse);
                localXmlNodeList = localXmlDocument.GetElementsByTagName("statuscode");
                foreach (XmlNode localNode in localXmlNodeList)
                {
                    strStatusCode = localNode.InnerText;
                }
                localXmlNodeList = localXmlDocument.GetElementsByTagName("responsebatchno");
                foreach (XmlNode localNode in localXmlNodeList)
                {
                    string strBatchNo = localNode.InnerText;
                    if (strBatchNo != "")
                    {
                        if (Win32Api.hst.Contains(strIPAndPort))
                        {
                            Win32Api.hst.Remove(strIPAndPort);
                        }
                        Win32Api.hst.Add(strIPAndPort, strBatchNo);
                    }
                }
                if (strStatusCode == "000000")
                {
                    int iTmpCount = 0;
                    // The same skip rule as for back reasons keeps cbLeavedReason item k + 1
                    // paired with pstrLeavedReasonID[k].
                    localXmlNodeList = localXmlDocument.GetElementsByTagName("reason");
                    pstrLeavedReasonID = new string[localXmlNodeList.Count];
                    foreach (XmlNode childRowNode in localXmlNodeList)
                    {
                        localXmlDocument = new XmlDocument();
                        localXmlDocument.LoadXml(childRowNode.OuterXml);
                        localXmlNodeList = localXmlDocument.GetElementsByTagName("reasonid");
                        if (localXmlNodeList.Count == 0)
                        {
                            continue;
                        }
                        foreach (XmlNode localNode in localXmlNodeList)
                        {
                            pstrLeavedReasonID[iTmpCount] = localNode.InnerText;
                        }

                        localXmlNodeList = localXmlDocument.GetElementsByTagName("reasoncontent");
                        if (localXmlNodeList.Count == 0)
                        {
                            cbLeavedReason.Items.Add("空");
                        }
                        else
                        {
                            foreach (XmlNode localNode in localXmlNodeList)
                            {
                                cbLeavedReason.Items.Add(localNode.InnerText);
                            }
                        }
                        iTmpCount++;
                    }

                    return true;
                }
                else
                {
                    localXmlNodeList = localXmlDocument.GetElementsByTagName("errorinfo");
                    foreach (XmlNode localNode in localXmlNodeList)
                    {
                        strErrorInfo = localNode.InnerText;
                    }
                    return false;
                }

            }
            catch (Exception ex)
            {
                if (ex.Message != "ThreadAbortException")
                {
                    MessageErrorInfoForm localMessageErrorInfoForm1 = new MessageErrorInfoForm(ex.Message.ToString(), ex.Message + "\r\n" + ex.StackTrace + "\r\n", "确定", "");
                    localMessageErrorInfoForm1.Location = new Point(20, 89);
                    localMessageErrorInfoForm1.ShowDialog();
                }
                return false;
            }

        }

        //获取配送结果备注列表
        private bool GetPodRemarkList()
        {
            // Same pattern as GetBackReasonList for selectpodremarklist_forpod; the remark entries
            // also come as reason elements with reasonid and reasoncontent.
            XmlDocument localXmlDocument = null;
            XmlNodeList localXmlNodeList = null;
            string strIPAndPort = "0_0_0_P07";
            strParam = strR + "selectpodremarklist_forpod";
            strHttpResponse = Win32Api.HttpSubmitRequest(strIPAndPort, strAuthToken, strParam, 10000, true);
            if (strHttpResponse.Length == 0)
            {
                return false;
            }
            try
            {
                localXmlDocument = new System.Xml.XmlDocument();
                localXmlDocument.LoadXml(strHttpResponse);
                localXmlNodeList = localXmlDocument.GetElementsByTagName("statuscode");
                foreach (XmlNode localNode in localXmlNodeList)
                {
                    strStatusCode = localNode.InnerText;
                }
                localXmlNodeList = localXmlDocument.GetElementsByTagName("responsebatchno");
                foreach (XmlNode localNode in localXmlNodeList)
                {
                    string strBatchNo = localNode.InnerText;
                    if (strBatchNo != "")
                    {
                        if (Win32Api.hst.Contains(strIPAndPort))
                        {
                            Win32Api.hst.Remove(strIPAndPort);
                        }
                        Win32Api.hst.Add(strIPAndPort, strBatchNo);
                    }
                }
                if (strStatusCode == "000000")
                {
                    int iTmpCount = 0;
                    // Combo item k + 1 of cbPodRemark pairs with pstrPodRemarkID[k], which
                    // pBOK_Click relies on for every outcome.
                    localXmlNodeList = localXmlDocument.GetElementsByTagName("reason");
                    pstrPodRemarkID = new string[localXmlNodeList.Count];
                    foreach (XmlNode childRowNode in localXmlNodeList)
                    {
                        localXmlDocument = new XmlDocument();
                        localXmlDocument.LoadXml(childRowNode.OuterXml);
                        localXmlNodeList = localXmlDocument.GetElementsByTagName("reasonid");
                        if (localXmlNodeList.Count == 0)
                        {
                            continue;
                        }
                        foreach (XmlNode localNode in localXmlNodeList)
                        {
                            pstrPodRemarkID[iTmpCount] = localNode.InnerText;
                        }

                        localXmlNodeList = localXmlDocument.GetElementsByTagName("reasoncontent");
                        if (localXmlNodeList.Count == 0)
                        {
                            cbPodRemark.Items.Add("空");
                        }
                        else
                        {
                            foreach (XmlNode localNode in localXmlNodeList)
                            {
                                cbPodRemark.Items.Add(localNode.InnerText);
                            }
                        }
                        iTmpCount++;
                    }

                    return true;
                }
                else
                {
                    localXmlNodeList = localXmlDocument.GetElementsByTagName("errorinfo");
                    foreach (XmlNode localNode in localXmlNodeList)
                    {
                        strErrorInfo = localNode.InnerText;
                    }
                    return false;
                }

            }
            catch (Exception ex)
            {
                if (ex.Message != "ThreadAbortException")
                {
                    MessageErrorInfoForm localMessageErrorInfoForm1 = new MessageErrorInfoForm(ex.Message.ToString(), ex.Message + "\r\n" + ex.StackTrace + "\r\n", "确定", "");
                    localMessageErrorInfoForm1.Location = new Point(20, 89);
                    localMessageErrorInfoForm1.ShowDialog();
                }
                return false;
            }

        }

        /// <summary>
        /// Fetches the result list the first time the combo gets focus; pbPodResult_Click and the
        /// successful query do the same, so whichever comes first performs the single successful
        /// fetch.
        /// </summary>
        private void cbPodResult_GotFocus(object sender, EventArgs e)
        {
            if (!bPodResultListReady)
            {
                if (GetPodResultList())
                {
                    bPodResultListReady = true;
                }
            }
        }

        /// <summary>
        /// First-focus fetch of the back reasons, guarded by the same ready-flag rule.
        /// </summary>
        private void cbBackReason_GotFocus(object sender, EventArgs e)
        {
            if (!bBackReasonListReady)
            {
                if (GetBackReasonList())
                {
                    bBackReasonListReady = true;
                }
            }
        }

        /// <summary>
        /// First-focus fetch of the leaved reasons, guarded by the same ready-flag rule.
        /// </summary>
        private void cbLeavedReason_GotFocus(object sender, EventArgs e)
        {
            if (!bLeavedReasonListReady)
            {
                if (GetLeavedReasonList())
                {
                    bLeavedReasonListReady = true;
                }
            }
        }

        /// <summary>
        /// First-focus fetch of the remarks, guarded by the same ready-flag rule.
        /// </summary>
        private void cbPodRemark_GotFocus(object sender, EventArgs e)
        {
            if (!bPodRemarkListReady)
            {
                if (GetPodRemarkList())
                {
                    bPodRemarkListReady = true;
                }
            }
        }

        private void cbBackReason_SelectedIndexChanged(object sender, EventArgs e)
        {

        }

        private void cbLeavedReason_SelectedIndexChanged(object sender, EventArgs e)
        {

        }

        private void cbPodRemark_SelectedIndexChanged(object sender, EventArgs e)
        {

        }

        private void cbPodResult_SelectedIndexChanged(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Makes sure the list is loaded, then opens the drop-down by sending CB_SHOWDROPDOWN to
        /// the combo's window handle; if the fetch failed, the drop-down still opens with only the
        /// placeholder in it.
        /// </summary>
        private void pbPodResult_Click(object sender, EventArgs e)
        {
            if (!bPodResultListReady)
            {
                if (GetPodResultList())
                {
                    bPodResultListReady = true;
                }
            }

            // The user clicked the combobox so show the drop-down list
            Win32Api.SendMessage(cbPodResult.Handle, Win32Api.CB_SHOWDROPDOWN, Win32Api.TRUE, 0);
        }

        /// <summary>
        /// Back-reason version of pbPodResult_Click.
        /// </summary>
        private void pbBackReason_Click(object sender, EventArgs e)
        {
            if (!bBackReasonListReady)
            {
                if (GetBackReasonList())
                {
                    bBackReasonListReady = true;
                }
            }

            // The user clicked the combobox so show the drop-down list
            Win32Api.SendMessage(cbBackReason.Handle, Win32Api.CB_SHOWDROPDOWN, Win32Api.TRUE, 0);
        }

        /// <summary>
        /// Leaved-reason version of pbPodResult_Click.
        /// </summary>
        private void pbLeavedReason_Click(object sender, EventArgs e)
        {
            if (!bLeavedReasonListReady)
            {
                if (GetLeavedReasonList())
                {
                    bLeavedReasonListReady = true;
                }
            }

            // The user clicked the combobox so show the drop-down list
            Win32Api.SendMessage(cbLeavedReason.Handle, Win32Api.CB_SHOWDROPDOWN, Win32Api.TRUE, 0);
        }

        /// <summary>
        /// Remark version of pbPodResult_Click.
        /// </summary>
        private void pBPodRemark_Click(object sender, EventArgs e)
        {
            if (!bPodRemarkListReady)
            {
                if (GetPodRemarkList())
                {
                    bPodRemarkListReady = true;
                }
            }

            // The user clicked the combobox so show the drop-down list
            Win32Api.SendMessage(cbPodRemark.Handle, Win32Api.CB_SHOWDROPDOWN, Win32Api.TRUE, 0);
        }

        /// <summary>
        /// Enter queries the entered waybill, Escape stops both threads and closes the form, and
        /// F11 or F12 toggles the soft input panel; any other key is ignored.
        /// </summary>
        private void DeliverPodForquery_KeyDown(object sender, KeyEventArgs e)
        {
            XmlDocument localXmlDocument = null;
            XmlNodeList localXmlNodeList = null;

            string strconsigneename = "";
            string strcwbordertype = "";
            switch (e.KeyCode)
            {
                case Keys.Enter:
                    {
                        // Clears the earlier outcome choice before anything else, so pBOK_Click
                        // does nothing for the new order until an outcome button is pressed, even
                        // if the query fails.
                        iButtonSelected = 0;
                        string strCwbs = tbSerialNumber.Text;
                        string strUsername = "&username=";
                        // An empty box sends no request.
                        if (strCwbs == "")
                            return;
                        string strIPAndPort = "0_0_0_P07";
                        // Builds the operation, then cwb= with the raw box text and username= with
                        // the real name from the constructor, for example
                        // &requestparam=deliverpod_forquery&cwb=123&username= followed by
                        // strRealName.
                        strParam = strR + "deliverpod_forquery" + strN + strCwbs + strUsername + strRealName;
                        strHttpResponse = Win32Api.HttpSubmitRequest(strIPAndPort, strAuthToken, strParam, 10000, true);
                        // An empty reply leaves the screen and tbSerialNumber as they are, so the
                        // same number can be sent again with Enter.
                        if (strHttpResponse.Length == 0)
                        {
                            break;
                        }
                        try
                        {
                            localXmlDocument = new System.Xml.XmlDocument();
                            localXmlDocument.LoadXml(strHttpResponse);
                            localXmlNodeList = localXmlDocument.GetElementsByTagName("statuscode");
                            foreach (XmlNode localNode in localXmlNodeList)
                            {
                                strStatusCode = localNode.InnerText;
                            }
                            localXmlNodeList = localXmlDocument.GetElementsByTagName("responsebatchno");
                            foreach (XmlNode localNode in localXmlNodeList)
                            {
                                string strBatchNo = localNode.InnerText;
                                if (strBatchNo != "")
                                {
                                    if (Win32Api.hst.Contains(strIPAndPort))
                                    {
                                        Win32Api.hst.Remove(strIPAndPort);
                                    }
                                    Win32Api.hst.Add(strIPAndPort, strBatchNo);
                                }
                            }
                            if (strStatusCode == "000000")
                            {
                                // Hides any outcome panel left from the previous order before the
                                // new one is shown; payment amounts and combo selections are not
                                // reset here, only in pBCancel_Click.
                                pBDeliverPodPorquerySubmitDetail.Visible = false;
                                cbPayWay.Visible = false;
                                pbPayWay.Visible = false;
                                lbPayWayInfo.Visible = false;

                                cbPodRemark.Visible = false;
                                pBPodRemark.Visible = false;
                                tBPayFee.Visible = false;

                                cbBackReason.Visible = false;
                                pbBackReason.Visible = false;
                                cbLeavedReason.Visible = false;
                                pbLeavedReason.Visible = false;

                                pBOK.Visible = false;
                                pBCancel.Visible = false;

                                // Copied before tbSerialNumber is cleared at the end of this
                                // handler, since submits happen later.
                                strCWBNumber = tbSerialNumber.Text;

                                if (bPlaySound)
                                {
                                    try
                                    {
                                        System.Media.SoundPlayer player1 = new System.Media.SoundPlayer("\\ResidentFlash\\CALMEVIA30\\success.wav");
                                        player1.Play();
                                    }
                                    catch (Exception ex)
                                    {
                                    }
                                }

                                // Loads the outcome list now because pBOK_Click needs the
                                // strPodResultID_ fields, which only GetPodResultList fills.
                                if (!bPodResultListReady)
                                {
                                    if (GetPodResultList())
                                    {
                                        bPodResultListReady = true;
                                    }
                                }

                                localXmlNodeList = localXmlDocument.GetElementsByTagName("cwb");
                                foreach (XmlNode localNode in localXmlNodeList)
                                {
                                    string strCwb = localNode.InnerText;
                                    // With several cwb elements the label shows the last one.
                                    lbOrderNumber.Text = strCwb;
                                }
                                // receivablefee sets lbOrderPay.Text and paybackfee appends to it,
                                // so this read order matters. Example: 25 and null give 应收25元
                                // 应退0元.
                                localXmlNodeList = localXmlDocument.GetElementsByTagName("receivablefee");
                                foreach (XmlNode localNode in localXmlNodeList)
                                {
                                    strReceivableFee = localNode.InnerText;
                                    if (strReceivableFee == "null" || strReceivableFee == "")
                                    {
                                        strReceivableFee = "0";
                                    }
                                    lbOrderPay.Text = "应收" + strReceivableFee + "元";
                                }
                                localXmlNodeList = localXmlDocument.GetElementsByTagName("paybackfee");
                                foreach (XmlNode localNode in localXmlNodeList)
                                {
                                    strPayBackFee = localNode.InnerText;
                                    if (strPayBackFee == "null" || strPayBackFee == "")
                                    {
                                        strPayBackFee = "0";
                                    }
                                    lbOrderPay.Text += " 应退" + strPayBackFee + "元";
                                }
                                localXmlNodeList = localXmlDocument.GetElementsByTagName("consigneename");
                                foreach (XmlNode localNode in localXmlNodeList)
                                {
                                    strconsigneename = localNode.InnerText;
                                }
                                // The order type decides which outcome buttons appear: 配送 and 上门换
                                // show success, back, leaved and part back; 上门退 shows success and
                                // no back. Other text only sets the label and changes neither
                                // iOrderType nor the buttons.
                                localXmlNodeList = localXmlDocument.GetElementsByTagName("cwbordertype");
                                foreach (XmlNode localNode in localXmlNodeList)
                                {
                                    strcwbordertype = localNode.InnerText;
                                    lbOrderType.Text = strcwbordertype;
                                    if (strcwbordertype == "配送")
                                    {
                                        iOrderType = 1;
                                        pBSuccess.Visible = true;
                                        pBBack.Visible = true;
                                        pBLeaved.Visible = true;
                                        pBPartBack.Visible = true;
                                        pBNoBack.Visible = false;
                                    }
                                    else if (strcwbordertype == "上门退")
                                    {
                                        iOrderType = 2;
                                        pBSuccess.Visible = true;
                                        pBBack.Visible = false;
                                        pBLeaved.Visible = false;
                                        pBPartBack.Visible = false;
                                        pBNoBack.Visible = true;
                                    }
                                    else if (strcwbordertype == "上门换")
                                    {
                                        iOrderType = 3;
                                        pBSuccess.Visible = true;
                                        pBBack.Visible = true;
                                        pBLeaved.Visible = true;
                                        pBPartBack.Visible = true;
                                        pBNoBack.Visible = false;
                                    }
                                }
                                // Shows the order details; the outcome panel stays hidden until an
                                // outcome button is pressed.
                                pBDeliverPodPorqueryDetail.Visible = true;
                                lbOrderType.Visible = true;
                                lbOrderNumber.Visible = true;
                                lbOrderPay.Visible = true;
                                pBDeliverPodPorquerySubmitDetail.Visible = false;
                            }
                            else
                            {
                                // A non-success status hides every order and outcome control, so
                                // no earlier order can be submitted from this screen.
                                pBDeliverPodPorqueryDetail.Visible = false;
                                lbOrderType.Visible = false;
                                lbOrderNumber.Visible = false;
                                lbOrderPay.Visible = false;
                                pBSuccess.Visible = false;
                                pBBack.Visible = false;
                                pBLeaved.Visible = false;
                                pBPartBack.Visible = false;
                                pBNoBack.Visible = false;
                                pBDeliverPodPorquerySubmitDetail.Visible = false;
                                cbPayWay.Visible = false;
                                pbPayWay.Visible = false;
                                lbPayWayInfo.Visible = false;

                                cbPodRemark.Visible = false;
                                pBPodRemark.Visible = false;
                                tBPayFee.Visible = false;

                                cbBackReason.Visible = false;
                                pbBackReason.Visible = false;
                                cbLeavedReason.Visible = false;
                                pbLeavedReason.Visible = false;

                                pBOK.Visible = false;
                                pBCancel.Visible = false;

                                localXmlNodeList = localXmlDocument.GetElementsByTagName("errorinfo");
                                foreach (XmlNode localNode in localXmlNodeList)
                                {
                                    strErrorInfo = localNode.InnerText;
                                }

                                string strErrorInfoVediourl = "";
                                // errorinfovediurl points to a sound on the server. With sound on
                                // it is downloaded into the same folder as success.wav and played;
                                // without that element the stock fail.wav plays instead. The error
                                // dialog appears either way.
                                localXmlNodeList = localXmlDocument.GetElementsByTagName("errorinfovediurl");
                                foreach (XmlNode localNode in localXmlNodeList)
                                {
                                    strErrorInfoVediourl = localNode.InnerText;
                                }
                                if (strErrorInfoVediourl != "")
                                {
                                    if (bPlaySound)
                                    {
                                        string strWavFileName = "";
                                        if (Win32Api.DownloadWavFile(strErrorInfoVediourl, "\\ResidentFlash\\CALMEVIA30\\", strAuthToken, ref strWavFileName, false))
                                        {
                                            try
                                            {
                                                System.Media.SoundPlayer player1 = new System.Media.SoundPlayer("\\ResidentFlash\\CALMEVIA30\\" + strWavFileName);
                                                player1.Play();
                                            }
                                            catch (Exception ex)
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
                                            System.Media.SoundPlayer player1 = new System.Media.SoundPlayer("\\ResidentFlash\\CALMEVIA30\\fail.wav");
                                            player1.Play();
                                        }
                                        catch (Exception ex)
                                        {
                                        }
                                    }
                                }
                                // Shows the last errorinfo text; if the reply had none,
                                // strErrorInfo still holds the text of an earlier reply.
                                MessageErrorInfoForm localMessageErrorInfoForm1 = new MessageErrorInfoForm(strErrorInfo, "", "确定", "");
                                localMessageErrorInfoForm1.Location = new Point(20, 89);
                                localMessageErrorInfoForm1.ShowDialog();
                            }

                            // Cleared after any parsed reply, success or failure, ready for the
                            // next scan; not reached when the reply is empty or parsing throws.
                            tbSerialNumber.Text = "";
                        }
                        catch (Exception ex)
                        {
                            if (ex.Message != "ThreadAbortException")
                            {
                                MessageErrorInfoForm localMessageErrorInfoForm1 = new MessageErrorInfoForm(ex.Message.ToString(), ex.Message + "\r\n" + ex.StackTrace + "\r\n", "确定", "");
                                localMessageErrorInfoForm1.Location = new Point(20, 89);
                                localMessageErrorInfoForm1.ShowDialog();
                            }
                        }
                    }
                    break;
                case Keys.Escape:
                    {
                        // Aborts both background threads before closing so neither touches the
                        // form after it has closed.
                        thTRDQuit.Abort();
                        thTRDWifi.Abort();
                        this.Close();

                    }
                    break;
                case Keys.F11:
                case Keys.F12:
                    // Win32Api.bSIP is a shared flag that tracks whether the soft input panel is
                    // shown; pBWiFi_Click also sets it, so this toggle stays in step with that
                    // handler.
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

        //派件操作
        private bool DeliverPodSubmit(string strcwbsumbit, string strusername, string strpodresultid, string strbackreasonid, string strleavedreasonid, string strpodremarkid,
            string strreceivedfeecash, string strreceivedfeepos, string strreceivedfeecheque, string strreceivedfeeother, string strpaybackedfee, string strpackcargoname)
        {
            // Sends one outcome for one waybill and tells the user the result with sound and a
            // dialog. Returns true whenever a reply was parsed, including a non-success status,
            // and false only for an empty reply or an exception.
            XmlDocument localXmlDocument = null;
            XmlNodeList localXmlNodeList = null;

            string strUsername = "&username=";
            string strPodResultId = "&podresultid=";
            string strBackReasonId = "&backreasonid=";
            string strLeavedReasonId = "&leavedreasonid=";
            string strPodRemarkId = "&podremarkid=";
            string strReceivedFeeCash = "&receivedfeecash=";
            string strReceivedFeePOS = "&receivedfeepos=";
            string strReceivedFeeCheque = "&receivedfeecheque=";
            string strReceivedFeeOther = "&receivedfeeother=";
            string strPayBackedFee = "&paybackedfee=";
            string strPackCargoName = "&packcargoname=";
            string strIPAndPort = "0_0_0_P07";
            // Fields are appended in a fixed order and every value is inserted as the caller
            // passed it, so the "0" and "" choices made in pBOK_Click reach the server unchanged.
            strParam = strR + "deliverpod_submit" + strN + strcwbsumbit + strUsername + strusername + strPodResultId + strpodresultid
                + strBackReasonId + strbackreasonid + strLeavedReasonId + strleavedreasonid + strPodRemarkId + strpodremarkid
                + strReceivedFeeCash + strreceivedfeecash + strReceivedFeePOS + strreceivedfeepos + strReceivedFeeCheque + strreceivedfeecheque
                + strReceivedFeeOther + strreceivedfeeother + strPayBackedFee + strpaybackedfee + strPackCargoName + strpackcargoname;

            // Blocks the UI thread until the server replies, since pBOK_Click calls this method
            // directly.
            strHttpResponse = Win32Api.HttpSubmitRequest(strIPAndPort, strAuthToken, strParam, 10000, true);
            if (strHttpResponse.Length == 0)
            {
                return false;
            }
            try
            {
                localXmlDocument = new System.Xml.XmlDocument();
                localXmlDocument.LoadXml(strHttpResponse);
                localXmlNodeList = localXmlDocument.GetElementsByTagName("statuscode");
                foreach (XmlNode localNode in localXmlNodeList)
                {
                    strStatusCode = localNode.InnerText;
                }
                localXmlNodeList = localXmlDocument.GetElementsByTagName("responsebatchno");
                foreach (XmlNode localNode in localXmlNodeList)
                {
                    string strBatchNo = localNode.InnerText;
                    if (strBatchNo != "")
                    {
                        if (Win32Api.hst.Contains(strIPAndPort))
                        {
                            Win32Api.hst.Remove(strIPAndPort);
                        }
                        Win32Api.hst.Add(strIPAndPort, strBatchNo);
                    }
                }
                // On success only a sound and the 反馈成功 dialog follow; the order stays on screen
                // and no state is reset, so pBCancel_Click or a new scan is what moves on.
                if (strStatusCode == "000000")
                {
                    if (bPlaySound)
                    {
                        try
                        {
                            System.Media.SoundPlayer player1 = new System.Media.SoundPlayer("\\ResidentFlash\\CALMEVIA30\\success.wav");
                            player1.Play();
                        }
                        catch (Exception ex)
                        {
                        }
                    }
                    MessageErrorInfoForm localMessageErrorInfoForm1 = new MessageErrorInfoForm("反馈成功", "", "确定", "");
                    localMessageErrorInfoForm1.Location = new Point(20, 89);
                    localMessageErrorInfoForm1.ShowDialog();
                }
                else
                {
                    // The failure path mirrors the query's: it keeps the last errorinfo text, then
                    // plays the downloaded sound or fail.wav before the dialog.
                    localXmlNodeList = localXmlDocument.GetElementsByTagName("errorinfo");
                    foreach (XmlNode localNode in localXmlNodeList)
                    {
                        strErrorInfo = localNode.InnerText;
                    }

                    string strErrorInfoVediourl = "";
                    localXmlNodeList = localXmlDocument.GetElementsByTagName("errorinfovediurl");
                    foreach (XmlNode localNode in localXmlNodeList)
                    {
                        strErrorInfoVediourl = localNode.InnerText;
                    }
                    // A downloaded sound is played only when DownloadWavFile reports success and
                    // fills strWavFileName; otherwise nothing plays.
                    if (strErrorInfoVediourl != "")
                    {
                        if (bPlaySound)
                        {
                            string strWavFileName = "";
                            if (Win32Api.DownloadWavFile(strErrorInfoVediourl, "\\ResidentFlash\\CALMEVIA30\\", strAuthToken, ref strWavFileName, false))
                            {
                                try
                                {
                                    System.Media.SoundPlayer player1 = new System.Media.SoundPlayer("\\ResidentFlash\\CALMEVIA30\\" + strWavFileName);
                                    player1.Play();
                                }
                                catch (Exception ex)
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
                                System.Media.SoundPlayer player1 = new System.Media.SoundPlayer("\\ResidentFlash\\CALMEVIA30\\fail.wav");
                                player1.Play();
                            }
                            catch (Exception ex)
                            {
                            }
                        }
                    }
                    MessageErrorInfoForm localMessageErrorInfoForm1 = new MessageErrorInfoForm(strErrorInfo, "", "确定", "");
                    localMessageErrorInfoForm1.Location = new Point(20, 89);
                    localMessageErrorInfoForm1.ShowDialog();
                }

                return true;
            }
            catch (Exception ex)
            {
                if (ex.Message != "ThreadAbortException")
                {
                    MessageErrorInfoForm localMessageErrorInfoForm1 = new MessageErrorInfoForm(ex.Message.ToString(), ex.Message + "\r\n" + ex.StackTrace + "\r\n", "确定", "");
                    localMessageErrorInfoForm1.Location = new Point(20, 89);
                    localMessageErrorInfoForm1.ShowDialog();
                }
                return false;
            }
        }

        private void pBDeliverPodSubmit_Click(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Shows the success panel with the remark combo and OK/Cancel and hides both reason
        /// combos. Types 1 and 3 get the payment entry and the running split in lbPayWayInfo; type
        /// 2 shows only the refund amount. Sets iButtonSelected to 1.
        /// </summary>
        private void pBSuccess_Click(object sender, EventArgs e)
        {
            pBDeliverPodPorquerySubmitDetail.Image = CALMEVIA.Properties.Resources.calmevia_button_deliver_pod_porquery_success_detail;
            pBDeliverPodPorquerySubmitDetail.Visible = true;
            lbPayWayInfo.Visible = true;
            cbBackReason.Visible = false;
            pbBackReason.Visible = false;
            cbLeavedReason.Visible = false;
            pbLeavedReason.Visible = false;
            cbPodRemark.Visible = true;
            pBPodRemark.Visible = true;
            pBOK.Visible = true;
            pBCancel.Visible = true;
            switch (iOrderType)
            {
                case 1:
                    cbPayWay.Visible = true;
                    pbPayWay.Visible = true;
                    tBPayFee.Visible = true;
                    // Example: cash 20 and POS 5 show 现金：20元，POS：5元，支票：0元，其他：0元，共计：25元.
                    lbPayWayInfo.Text = "现金：" + strPayCashPay + "元，POS：" + strPayPOSPay + "元，支票：" + strPayChequePay + "元，其他：" + strPayOtherPay + "元，共计：" + (dbPayCashPay + dbPayPOSPay + dbPayChequePay + dbPayOtherPay).ToString() + "元";
                    break;
                case 2:
                    cbPayWay.Visible = false;
                    pbPayWay.Visible = false;
                    tBPayFee.Visible = false;
                    // strPayBackFee comes from the query reply, already turned into "0" if it was
                    // null or empty.
                    lbPayWayInfo.Text = "实退金额：" + strPayBackFee + "元";
                    break;
                case 3:
                    cbPayWay.Visible = true;
                    pbPayWay.Visible = true;
                    tBPayFee.Visible = true;
                    lbPayWayInfo.Text = "现金：" + strPayCashPay + "元，POS：" + strPayPOSPay + "元，支票：" + strPayChequePay + "元，其他：" + strPayOtherPay + "元，共计：" + (dbPayCashPay + dbPayPOSPay + dbPayChequePay + dbPayOtherPay).ToString() + "元";
                    break;
            }
            iButtonSelected = 1;
        }

        /// <summary>
        /// pBBack is shown only for types 1 and 3, so the switch covers every type in which it can
        /// be pressed; the payment entry is hidden in both cases. Sets iButtonSelected to 2.
        /// </summary>
        private void pBBack_Click(object sender, EventArgs e)
        {
            pBDeliverPodPorquerySubmitDetail.Image = CALMEVIA.Properties.Resources.calmevia_button_deliver_pod_porquery_back_detail;
            pBDeliverPodPorquerySubmitDetail.Visible = true;
            lbPayWayInfo.Visible = true;
            cbBackReason.Visible = true;
            pbBackReason.Visible = true;
            cbLeavedReason.Visible = false;
            pbLeavedReason.Visible = false;
            cbPodRemark.Visible = true;
            pBPodRemark.Visible = true;
            pBOK.Visible = true;
            pBCancel.Visible = true;
            switch (iOrderType)
            {
                case 1:
                    cbPayWay.Visible = false;
                    pbPayWay.Visible = false;
                    tBPayFee.Visible = false;
                    lbPayWayInfo.Text = "应退金额：" + strPayBackFee + "元";
                    break;
                case 3:
                    cbPayWay.Visible = false;
                    pbPayWay.Visible = false;
                    tBPayFee.Visible = false;
                    lbPayWayInfo.Text = "实收金额：0元，实退金额：0元";
                    break;
            }
            iButtonSelected = 2;
        }

        /// <summary>
        /// Shows the leaved-reason combo instead of the back-reason one and hides payment entry for
        /// every order type. Sets iButtonSelected to 3.
        /// </summary>
        private void pBLeaved_Click(object sender, EventArgs e)
        {
            pBDeliverPodPorquerySubmitDetail.Image = CALMEVIA.Properties.Resources.calmevia_button_deliver_pod_porquery_leaved_detail;
            pBDeliverPodPorquerySubmitDetail.Visible = true;
            lbPayWayInfo.Visible = true;
            cbBackReason.Visible = false;
            pbBackReason.Visible = false;
            cbLeavedReason.Visible = true;
            pbLeavedReason.Visible = true;
            cbPodRemark.Visible = true;
            pBPodRemark.Visible = true;
            pBOK.Visible = true;
            pBCancel.Visible = true;
            switch (iOrderType)
            {
                case 1:
                    cbPayWay.Visible = false;
                    pbPayWay.Visible = false;
                    tBPayFee.Visible = false;
                    lbPayWayInfo.Text = "";
                    break;
                case 2:
                    cbPayWay.Visible = false;
                    pbPayWay.Visible = false;
                    tBPayFee.Visible = false;
                    lbPayWayInfo.Text = "实退金额：0元";
                    break;
                case 3:
                    cbPayWay.Visible = false;
                    pbPayWay.Visible = false;
                    tBPayFee.Visible = false;
                    lbPayWayInfo.Text = "实收金额：0元，实退金额：0元";
                    break;
            }
            iButtonSelected = 3;
        }

        /// <summary>
        /// Shows the back-reason combo with an empty summary and no payment entry for types 1 and
        /// 3, the only types where pBPartBack is shown. Sets iButtonSelected to 4.
        /// </summary>
        private void pBPartBack_Click(object sender, EventArgs e)
        {
            pBDeliverPodPorquerySubmitDetail.Image = CALMEVIA.Properties.Resources.calmevia_button_deliver_pod_porquery_partback_detail;
            pBDeliverPodPorquerySubmitDetail.Visible = true;
            lbPayWayInfo.Visible = true;
            cbBackReason.Visible = true;
            pbBackReason.Visible = true;
            cbLeavedReason.Visible = false;
            pbLeavedReason.Visible = false;
            cbPodRemark.Visible = true;
            pBPodRemark.Visible = true;
            pBOK.Visible = true;
            pBCancel.Visible = true;
            switch (iOrderType)
            {
                case 1:
                    cbPayWay.Visible = false;
                    pbPayWay.Visible = false;
                    tBPayFee.Visible = false;
                    lbPayWayInfo.Text = "";
                    break;
                case 3:
                    cbPayWay.Visible = false;
                    pbPayWay.Visible = false;
                    tBPayFee.Visible = false;
                    lbPayWayInfo.Text = "";
                    break;
            }
            iButtonSelected = 4;
        }

        /// <summary>
        /// pBNoBack is shown only for type 2, so that is the only case handled; no reason combo is
        /// offered. Sets iButtonSelected to 5.
        /// </summary>
        private void pBNoBack_Click(object sender, EventArgs e)
        {
            pBDeliverPodPorquerySubmitDetail.Image = CALMEVIA.Properties.Resources.calmevia_button_deliver_pod_porquery_no_back_detail;
            pBDeliverPodPorquerySubmitDetail.Visible = true;
            lbPayWayInfo.Visible = true;
            cbBackReason.Visible = false;
            pbBackReason.Visible = false;
            cbLeavedReason.Visible = false;
            pbLeavedReason.Visible = false;
            cbPodRemark.Visible = true;
            pBPodRemark.Visible = true;
            pBOK.Visible = true;
            pBCancel.Visible = true;
            switch (iOrderType)
            {
                case 2:
                    cbPayWay.Visible = false;
                    pbPayWay.Visible = false;
                    tBPayFee.Visible = false;
                    lbPayWayInfo.Text = "实退金额：0元";
                    break;
            }
            iButtonSelected = 5;
        }

        /// <summary>
        /// Turns the chosen outcome into one DeliverPodSubmit call using strCWBNumber, strRealName
        /// and the outcome's result ID. The remark placeholder at index 0 sends "0"; any other
        /// index maps to pstrPodRemarkID[index - 1].
        /// </summary>
        private void pBOK_Click(object sender, EventArgs e)
        {
            string strRemarkID = "0";
            string strBackReasonID = "0";
            string strLeavedReasonID = "0";
            if (cbPodRemark.SelectedIndex == 0)
            {
                strRemarkID = "0";
            }
            else
            {
                // Example: the second server remark sits at combo index 2 and sends
                // pstrPodRemarkID[1].
                strRemarkID = pstrPodRemarkID[cbPodRemark.SelectedIndex - 1];
            }
            switch (iButtonSelected)
            {
                case 0: break;
                case 1:
                    {
                        // The split must equal the receivable amount exactly. Each amount is
                        // converted to decimal before summing, so sums such as 0.1 + 0.2 equal 0.3.
                        // A Double.Parse failure is possible if strReceivableFee is still
                        // "" after a cancel.
                        decimal dcPaidTotal = (decimal)dbPayCashPay + (decimal)dbPayPOSPay + (decimal)dbPayChequePay + (decimal)dbPayOtherPay;
                        decimal dcReceivable = (decimal)Double.Parse(strReceivableFee);
                        // Example with 100 receivable: cash 60 plus POS 40 is equal and submits;
                        // cash 60 alone is less, which submits for type 3 and shows the less-than
                        // dialog for type 1; cash 120 is more and shows the greater-than dialog
                        // for any type.
                        if (dcPaidTotal != dcReceivable)
                        {
                            if (dcPaidTotal < dcReceivable)
                            {
                                if (iOrderType == 3)
                                {
                                    // A short payment on type 3 is submitted as typed, with the
                                    // same fields a full payment would send.
                                    DeliverPodSubmit(strCWBNumber, strRealName, strPodResultID_Success, "0", "0", strRemarkID, strPayCashPay, strPayPOSPay, strPayChequePay, strPayOtherPay, "0", "0");
                                    break;
                                } 
                                else
                                {
                                    MessageErrorInfoForm localMessageErrorInfoForm1 = new MessageErrorInfoForm("支付金额不能小于应收金额", "", "确定", "");
                                    localMessageErrorInfoForm1.Location = new Point(20, 89);
                                    localMessageErrorInfoForm1.ShowDialog();
                                }
                            }
                            else
                            {
                                MessageErrorInfoForm localMessageErrorInfoForm1 = new MessageErrorInfoForm("支付金额不能大于应收金额", "", "确定", "");
                                localMessageErrorInfoForm1.Location = new Point(20, 89);
                                localMessageErrorInfoForm1.ShowDialog();
                            }
                            break;
                        } 
                        else
                        {
                            DeliverPodSubmit(strCWBNumber, strRealName, strPodResultID_Success, "0", "0", strRemarkID, strPayCashPay, strPayPOSPay, strPayChequePay, strPayOtherPay, "0", "0");
                        }
                    }
                    break;
                case 2:
                    {
                        // With no back reason chosen, an empty backreasonid is sent rather than
                        // "0".
                        if (cbBackReason.SelectedIndex == 0)
                        {
                            strBackReasonID = "";
                        }
                        else
                        {
                            strBackReasonID = pstrBackReasonID[cbBackReason.SelectedIndex - 1];
                        }
                        // Full back is the only outcome that sends a packcargoname, the fixed text
                        // 取回商品; all payment fields are "0".
                        DeliverPodSubmit(strCWBNumber, strRealName, strPodResultID_Back, strBackReasonID, "0", strRemarkID, "0", "0", "0", "0", "0", "取回商品");
                    }
                    break;
                case 3:
                    {
                        // With no leaved reason chosen, an empty leavedreasonid is sent.
                        if (cbLeavedReason.SelectedIndex == 0)
                        {
                            strLeavedReasonID = "";
                        }
                        else
                        {
                            strLeavedReasonID = pstrLeavedReasonID[cbLeavedReason.SelectedIndex - 1];
                        }
                        DeliverPodSubmit(strCWBNumber, strRealName, strPodResultID_Leaved, "0", strLeavedReasonID, strRemarkID, "0", "0", "0", "0", "0", "0");
                    }
                    break;
                case 4:
                    {
                        // Part back uses the same back-reason combo and rule as full back but
                        // sends packcargoname "0".
                        if (cbBackReason.SelectedIndex == 0)
                        {
                            strBackReasonID = "";
                        }
                        else
                        {
                            strBackReasonID = pstrBackReasonID[cbBackReason.SelectedIndex - 1];
                        }
                        DeliverPodSubmit(strCWBNumber, strRealName, strPodResultID_PartBack, strBackReasonID, "0", strRemarkID, "0", "0", "0", "0", "0", "0");
                    }
                    break;
                case 5:
                    {
                        // No back sends only the result ID and remark; every reason and amount
                        // field is "0".
                        DeliverPodSubmit(strCWBNumber, strRealName, strPodResultID_NoBack, "0", "0", strRemarkID, "0", "0", "0", "0", "0", "0");
                    }
                    break;
            }
        }

        /// <summary>
        /// Returns the screen and all per-order state to how Load left them, except the fetched
        /// lists and their ready flags, which stay cached. The amount strings and doubles are
        /// cleared last, after the combo and text-box resets have fired their change handlers, so
        /// those handlers cannot leave an old amount behind.
        /// </summary>
        private void pBCancel_Click(object sender, EventArgs e)
        {
            pBDeliverPodPorqueryDetail.Visible = false;
            lbOrderType.Text = "";
            lbOrderNumber.Text = "";
            lbOrderPay.Text = "";
            lbOrderType.Visible = false;
            lbOrderNumber.Visible = false;
            lbOrderPay.Visible = false;
            iOrderType = 0;
            pBSuccess.Visible = false;
            pBBack.Visible = false;
            pBLeaved.Visible = false;
            pBPartBack.Visible = false;
            pBNoBack.Visible = false;
            iButtonSelected = 0;
            pBDeliverPodPorquerySubmitDetail.Visible = false;
            lbPayWayInfo.Visible = false;
            lbPayWayInfo.Text = "";
            cbPayWay.Visible = false;
            pbPayWay.Visible = false;
            tBPayFee.Visible = false;
            // If cbPayWay was on another way, this raises cbPayWay_SelectedIndexChanged, which
            // briefly loads the old cash amount into tBPayFee before the next line sets it to "0".
            cbPayWay.SelectedIndex = 0;
            tBPayFee.Text = "0";
            cbBackReason.Visible = false;
            pbBackReason.Visible = false;
            cbBackReason.SelectedIndex = 0;
            cbLeavedReason.Visible = false;
            pbLeavedReason.Visible = false;
            cbLeavedReason.SelectedIndex = 0;
            cbPodRemark.Visible = false;
            pBPodRemark.Visible = false;
            cbPodRemark.SelectedIndex = 0;
            pBOK.Visible = false;
            pBCancel.Visible = false;
            strCWBNumber = "";
            strPayCashPay = "0";
            strPayPOSPay = "0";
            strPayChequePay = "0";
            strPayOtherPay = "0";
            dbPayCashPay = 0;
            dbPayPOSPay = 0;
            dbPayChequePay = 0;
            dbPayOtherPay = 0;
            strReceivableFee = "";
            strPayBackFee = "";
        }

        private void cbPayWay_GotFocus(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Loads the stored amount of the newly chosen way into tBPayFee. SelectedIndex already
        /// holds the new way when this assignment raises tBPayFee_TextChanged, so the value is
        /// written back into the field it came from, not into the previous way.
        /// </summary>
        private void cbPayWay_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Moves the cursor to the amount box so the user can type the amount for the way just
            // chosen.
            tBPayFee.Focus();
            switch (cbPayWay.SelectedIndex)
            {
                case 0:
                    tBPayFee.Text = strPayCashPay;
                    break;
                case 1:
                    tBPayFee.Text = strPayPOSPay;
                    break;
                case 2:
                    tBPayFee.Text = strPayChequePay;
                    break;
                case 3:
                    tBPayFee.Text = strPayOtherPay;
                    break;
            }

            // Rebuilds the summary from all four stored amounts, so switching ways never changes
            // the total.
            lbPayWayInfo.Text = "现金：" + strPayCashPay + "元，POS：" + strPayPOSPay + "元，支票：" + strPayChequePay + "元，其他：" + strPayOtherPay + "元，共计：" + (dbPayCashPay + dbPayPOSPay + dbPayChequePay + dbPayOtherPay).ToString() + "元";

        }

        /// <summary>
        /// Opens the payment-way drop-down; cbPayWay's items are fixed in InitializeComponent, so
        /// no fetch is needed first.
        /// </summary>
        private void pbPayWay_Click(object sender, EventArgs e)
        {
            // The user clicked the combobox so show the drop-down list
            Win32Api.SendMessage(cbPayWay.Handle, Win32Api.CB_SHOWDROPDOWN, Win32Api.TRUE, 0);
        }

        /// <summary>
        /// Stores the typed amount in the field of the selected way and refreshes the summary.
        /// Empty text counts as 0 without changing the box. Text Double.Parse rejects resets the
        /// box to "0"; that assignment runs this handler again, storing 0 before the catch stores
        /// it too. Example: typing 12a after 12 leaves cash at 0, not 12.
        /// </summary>
        private void tBPayFee_TextChanged(object sender, EventArgs e)
        {
            string strTmp;

            strTmp = tBPayFee.Text;
            if (strTmp == "") 
                strTmp = "0";

            switch (cbPayWay.SelectedIndex)
            {
                case 0:
                    strPayCashPay = strTmp;
                    try
                    {
                        dbPayCashPay = Double.Parse(strPayCashPay);
                    }
                    catch (Exception ex)
                    {
                        tBPayFee.Text = "0";
                        strPayCashPay = tBPayFee.Text;
                        dbPayCashPay = Double.Parse(strPayCashPay);
                    }
                    break;
                case 1:
                    strPayPOSPay = strTmp;
                    try
                    {
                        dbPayPOSPay = Double.Parse(strPayPOSPay);
                    }
                    catch (Exception ex)
                    {
                        tBPayFee.Text = "0";
                        strPayPOSPay = tBPayFee.Text;
                        dbPayPOSPay = Double.Parse(strPayPOSPay);
                    }
                    break;
                case 2:
                    strPayChequePay = strTmp;
                    try
                    {
                        dbPayChequePay = Double.Parse(strPayChequePay);
                    }
                    catch (Exception ex)
                    {
                        tBPayFee.Text = "0";
                        strPayChequePay = tBPayFee.Text;
                        dbPayChequePay = Double.Parse(strPayChequePay);
                    }
                    break;
                case 3:
                    strPayOtherPay = strTmp;
                    try
                    {
                        dbPayOtherPay = Double.Parse(strPayOtherPay);
                    }
                    catch (Exception ex)
                    {
                        tBPayFee.Text = "0";
                        strPayOtherPay = tBPayFee.Text;
                        dbPayOtherPay = Double.Parse(strPayOtherPay);
                    }
                    break;
            }

            // Example: cash 12.5 and other 2 give a total of 14.5 in the summary.
            lbPayWayInfo.Text = "现金：" + strPayCashPay + "元，POS：" + strPayPOSPay + "元，支票：" + strPayChequePay + "元，其他：" + strPayOtherPay + "元，共计：" + (dbPayCashPay + dbPayPOSPay + dbPayChequePay + dbPayOtherPay).ToString() + "元";

        }

        /// <summary>
        /// Opens the printer setup dialog and waits for it. If the dialog reports a connection the
        /// icon turns on; otherwise the printer connection is tried here and its result sets the
        /// icon. An exception leaves the icon unchanged.
        /// </summary>
        private void pBBT_Click(object sender, EventArgs e)
        {
            CALMEVIA.BTPrinterCfgForm localBTPrinterCfgForm = new CALMEVIA.BTPrinterCfgForm();
            localBTPrinterCfgForm.ShowDialog();
            try
            {
                if (localBTPrinterCfgForm.bConnected)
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
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Shows the soft input panel and records that in Win32Api.bSIP, then posts a message with
        /// the numbers shown to all top-level windows through HWND_BROADCAST without waiting for
        /// any reply.
        /// </summary>
        private void pBWiFi_Click(object sender, EventArgs e)
        {
            Win32Api.SipShowIM(Win32Api.SIPF_ON);
            Win32Api.bSIP = true;
            Win32Api.PostMessage((System.IntPtr)Win32Api.HWND_BROADCAST, 32868, 1, (System.IntPtr)515);
        }

        private delegate void _SafeSetInputModePictureCall(Bitmap bmpFile);
        /// <summary>
        /// Same marshalling as safeSetWifiPicture for the input-mode icon.
        /// </summary>
        private void safeSetInputModePicture(Bitmap bmpFile)
        {
            if (pBInputMode.InvokeRequired)
            {
                _SafeSetInputModePictureCall call = new _SafeSetInputModePictureCall(delegate(Bitmap bmpfile)
                {
                    pBInputMode.Image = bmpfile;
                });
                this.pBInputMode.Invoke(call, bmpFile);
            }
            else
            {
                pBInputMode.Image = bmpFile;
            }
        }
        private delegate void _SafeClickButtonCall();
        /// <summary>
        /// Runs pBCaps_Click on the UI thread with null arguments, which that handler never reads;
        /// the poll thread uses it to refresh bCP once a second.
        /// </summary>
        private void safeClickButton()
        {
            if (this.InvokeRequired)
            {
                _SafeClickButtonCall call = new _SafeClickButtonCall(delegate
                {
                    pBCaps_Click(null, null);
                });
                this.Invoke(call);
            }
            else
            {
                pBCaps_Click(null, null);
            }
        }
        /// <summary>
        /// Copies Win32Api.CapsLock into bCP; the poll thread reads bCP right after this to choose
        /// the A or abc icon.
        /// </summary>
        private void pBCaps_Click(object sender, EventArgs e)
        {
            if (Win32Api.CapsLock)
            {
                //A
                bCP = true;
            }
            else
            {
                //a
                bCP = false;
            }
        }

        /// <summary>
        /// Works only when the device type is "SEUIC": it alternates between SetNumberIM and
        /// SetCurrentIMByIndex(2), with bIM recording which was set last. bIM starts false, so the
        /// first click calls SetCurrentIMByIndex(2). Exceptions are ignored and leave bIM
        /// unchanged.
        /// </summary>
        private void pBInputMode_Click(object sender, EventArgs e)
        {
            if (Win32Api.strDeviceType == "SEUIC")
            {
                try
                {
                    if (bIM) //123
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

    }
}
