/*
 * Drives a handheld stock-count screen: the user picks a destination station, starts or cancels a
 * count, scans waybill codes one at a time, and submits the finished count to receive success,
 * extra and missing totals. Every server action builds a request string from the selected station,
 * sends it through Win32Api.HttpSubmitRequest, and reads the XML reply. Each handler plays success
 * or failure sounds and shows a dialog on error. The station list loads lazily the first time the
 * combo box or its arrow is used, and each station ID is kept in an array aligned with the combo
 * items. Two background threads start on Load: one refreshes the clock, Wi-Fi and keyboard icons
 * every second, and the other waits on a shared quit event and then closes the form on the UI
 * thread.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Data;
using System.Xml;
using Microsoft.Win32;
using System.Media;
using System.Threading;
using JQSDK_ZH;
using Urovo;

namespace CALMEVIA
{
    public class StockScanQuery : System.Windows.Forms.Form
    {
        /// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.MainMenu mainMenu1;
		private PictureBox pBStockScan;
		private PictureBox pBStockScanQuery;
		private PictureBox pBStockScanCancel;
		private PictureBox pBStockScanFinishSubmit;
		private PictureBox pbDestStationDown; 
		private ComboBox cbDestStation;
		private Label lbStockCwbNum;
		private Label lbNameAndBranch;
		private Label lbTime;
		private PictureBox pBBT;
		private PictureBox pBWiFi;
		private PictureBox pBStockScanDetail;
		private Label lbLessCwbNum;
		private Label lbSuccessCwbNum;
		private Label lbMoreCwbNum;
		private PictureBox pBInputMode;
		private PictureBox pBStockScanEnterOrder;
		private Label lbOrderNumber;
		private TextBox tBSerialNumber;
		private Label lbStatisticsInfo;
		private PictureBox pBCaps;

		/// <summary>
		/// Prefix for every request parameter string. For example, a query for station 12 becomes
		/// "&amp;requestparam=stockscan_query&amp;branchid=12".
		/// </summary>
		private string strR = "&requestparam=";
		/// <summary>
		/// Carries the scanned code and is used only by the Enter-key submit.
		/// </summary>
		private string strN = "&cwb=";
		private string strParam;
		private string strAuthToken;
		/// <summary>
		/// Shared by every handler and overwritten by each reply's statuscode element. A reply
		/// without that element leaves the previous value in place.
		/// </summary>
		private string strStatusCode;
		/// <summary>
		/// Last error text taken from an errorinfo element and shown by the query, cancel and scan
		/// handlers. The finish handler uses its own local variable instead.
		/// </summary>
		private string strErrorInfo;
		private string strHttpResponse = "";

		/// <summary>
		/// Station IDs indexed by combo position minus one, because combo item 0 is the "站点"
		/// placeholder added in InitializeComponent.
		/// </summary>
		private String[] pstrDestStationID;
		private String strDestStationIDsubmit = "";
		/// <summary>
		/// Last non-empty responsebatchno from any reply. It is also stored in Win32Api.hst under
		/// the request's URL key.
		/// </summary>
		private string strBatchNoKey;
		/// <summary>
		/// Zero-based index into pstrDestStationID for the station used by the most recent request.
		/// </summary>
		private Int32 iDestStationSelectedIndex;
		/// <summary>
		/// Set only after a successful list load, so later focus or arrow clicks do not append the
		/// stations a second time. A failed load leaves it false, and the next use retries.
		/// </summary>
		private bool bDestStationListReady;

		/// <summary>
		/// Stays false unless the registry value SelectPlaySound equals 1 at Load. It gates every
		/// sound this form plays.
		/// </summary>
		private bool bPlaySound;
		/// <summary>
		/// Background loop that refreshes the clock, Wi-Fi and input-mode icons. Escape and
		/// safeQuit abort it.
		/// </summary>
		private Thread thTRDWifi; //线程

		/// <summary>
		/// Blocks on Win32Api.mQuitEvent and closes the form once the event is set.
		/// </summary>
		private Thread thTRDQuit; //线程

		/// <summary>
		/// Set true after a successful scan submit. It is cleared by a failed scan and by every
		/// finish-submit attempt.
		/// </summary>
		private bool bScanOrder;
		/// <summary>
		/// Toggle for pBInputMode_Click on SEUIC devices. When true, the next click switches back
		/// to the number input method.
		/// </summary>
		private bool bIM = false;
		/// <summary>
		/// Copy of Win32Api.CapsLock refreshed each second on SEUIC devices. It chooses the "A"
		/// icon over the "abc" icon when the input method reports 3.
		/// </summary>
		private bool bCP = false;



		/// <summary>
		/// Only the auth token is kept for later requests. The bottom banner is composed from the
		/// company info, the branch name and the real name.
		/// </summary>
		public StockScanQuery(string strUName,string strAToken,string strRName,string strBName)
		{
			InitializeComponent();
			
			strAuthToken = strAToken;
			lbNameAndBranch.Text = Win32Api.strCompanyInfo + " " + strBName + " " + strRName;
			lbStatisticsInfo.Text = "";
		}

		/// <summary>
		/// Releases designer components, then the base form's resources.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// Builds a 240x320 borderless layout. The scan entry controls and the cancel button start
		/// hidden and appear only after a successful query. KeyPreview is on, so the form's KeyDown
		/// handler sees Enter pressed inside tBSerialNumber.
		/// </summary>
		private void InitializeComponent()
		{
			this.mainMenu1 = new System.Windows.Forms.MainMenu();
			this.pBStockScan = new System.Windows.Forms.PictureBox();
			this.pBStockScanQuery = new System.Windows.Forms.PictureBox();
			this.pBStockScanCancel = new System.Windows.Forms.PictureBox();
			this.pBStockScanFinishSubmit = new System.Windows.Forms.PictureBox();
			this.pbDestStationDown = new System.Windows.Forms.PictureBox();
			this.cbDestStation = new System.Windows.Forms.ComboBox();
			this.lbStockCwbNum = new System.Windows.Forms.Label();
			this.lbNameAndBranch = new System.Windows.Forms.Label();
			this.lbTime = new System.Windows.Forms.Label();
			this.pBBT = new System.Windows.Forms.PictureBox();
			this.pBWiFi = new System.Windows.Forms.PictureBox();
			this.pBStockScanDetail = new System.Windows.Forms.PictureBox();
			this.lbLessCwbNum = new System.Windows.Forms.Label();
			this.lbSuccessCwbNum = new System.Windows.Forms.Label();
			this.lbMoreCwbNum = new System.Windows.Forms.Label();
			this.pBInputMode = new System.Windows.Forms.PictureBox();
			this.pBStockScanEnterOrder = new System.Windows.Forms.PictureBox();
			this.lbOrderNumber = new System.Windows.Forms.Label();
			this.tBSerialNumber = new System.Windows.Forms.TextBox();
			this.lbStatisticsInfo = new System.Windows.Forms.Label();
			this.pBCaps = new System.Windows.Forms.PictureBox();
			this.SuspendLayout();
			// 
			// pBStockScan
			// 
			this.pBStockScan.Location = new System.Drawing.Point(0, 0);
			this.pBStockScan.Name = "pBStockScan";
			this.pBStockScan.Size = new System.Drawing.Size(240, 320);
			// 
			// pBStockScanQuery
			// 
			this.pBStockScanQuery.Location = new System.Drawing.Point(12, 59);
			this.pBStockScanQuery.Name = "pBStockScanQuery";
			this.pBStockScanQuery.Size = new System.Drawing.Size(81, 29);
			this.pBStockScanQuery.Click += new System.EventHandler(this.pBStockScanQuery_Click);
			// 
			// pBStockScanCancel
			// 
			this.pBStockScanCancel.Location = new System.Drawing.Point(12, 184);
			this.pBStockScanCancel.Name = "pBStockScanCancel";
			this.pBStockScanCancel.Size = new System.Drawing.Size(81, 29);
			this.pBStockScanCancel.Visible = false;
			this.pBStockScanCancel.Click += new System.EventHandler(this.pBStockScanCancel_Click);
			// 
			// pBStockScanFinishSubmit
			// 
			this.pBStockScanFinishSubmit.Location = new System.Drawing.Point(147, 184);
			this.pBStockScanFinishSubmit.Name = "pBStockScanFinishSubmit";
			this.pBStockScanFinishSubmit.Size = new System.Drawing.Size(81, 29);
			this.pBStockScanFinishSubmit.Click += new System.EventHandler(this.pBStockScanFinishSubmit_Click);
			// 
			// pbDestStationDown
			// 
			this.pbDestStationDown.Location = new System.Drawing.Point(191, 29);
			this.pbDestStationDown.Name = "pbDestStationDown";
			this.pbDestStationDown.Size = new System.Drawing.Size(37, 26);
			this.pbDestStationDown.Click += new System.EventHandler(this.pbDestStationDown_Click);
			// 
			// cbDestStation
			// 
			this.cbDestStation.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbDestStation.Font = new System.Drawing.Font("Microsoft Sans Serif", 16F, System.Drawing.FontStyle.Bold);
			this.cbDestStation.ForeColor = System.Drawing.Color.FromArgb(2, 51, 143);
			this.cbDestStation.Items.Add("站点");
			this.cbDestStation.Location = new System.Drawing.Point(74, 29);
			this.cbDestStation.Name = "cbDestStation";
			this.cbDestStation.Size = new System.Drawing.Size(154, 31);
			this.cbDestStation.TabIndex = 60;
			this.cbDestStation.SelectedIndexChanged += new System.EventHandler(this.cbDestStation_SelectedIndexChanged);
			this.cbDestStation.GotFocus += new System.EventHandler(this.cbDestStation_GotFocus);
			// 
			// lbStockCwbNum
			// 
			this.lbStockCwbNum.BackColor = System.Drawing.Color.White;
			this.lbStockCwbNum.Font = new System.Drawing.Font("NSimSun", 12F, System.Drawing.FontStyle.Regular);
			this.lbStockCwbNum.Location = new System.Drawing.Point(101, 63);
			this.lbStockCwbNum.Name = "lbStockCwbNum";
			this.lbStockCwbNum.Size = new System.Drawing.Size(125, 20);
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
			// pBStockScanDetail
			// 
			this.pBStockScanDetail.Location = new System.Drawing.Point(0, 216);
			this.pBStockScanDetail.Name = "pBStockScanDetail";
			this.pBStockScanDetail.Size = new System.Drawing.Size(240, 75);
			// 
			// lbLessCwbNum
			// 
			this.lbLessCwbNum.BackColor = System.Drawing.Color.White;
			this.lbLessCwbNum.Font = new System.Drawing.Font("NSimSun", 12F, System.Drawing.FontStyle.Regular);
			this.lbLessCwbNum.Location = new System.Drawing.Point(89, 272);
			this.lbLessCwbNum.Name = "lbLessCwbNum";
			this.lbLessCwbNum.Size = new System.Drawing.Size(137, 19);
			this.lbLessCwbNum.TextAlign = System.Drawing.ContentAlignment.TopRight;
			// 
			// lbSuccessCwbNum
			// 
			this.lbSuccessCwbNum.BackColor = System.Drawing.Color.White;
			this.lbSuccessCwbNum.Font = new System.Drawing.Font("NSimSun", 12F, System.Drawing.FontStyle.Regular);
			this.lbSuccessCwbNum.Location = new System.Drawing.Point(89, 223);
			this.lbSuccessCwbNum.Name = "lbSuccessCwbNum";
			this.lbSuccessCwbNum.Size = new System.Drawing.Size(137, 19);
			this.lbSuccessCwbNum.TextAlign = System.Drawing.ContentAlignment.TopRight;
			// 
			// lbMoreCwbNum
			// 
			this.lbMoreCwbNum.BackColor = System.Drawing.Color.White;
			this.lbMoreCwbNum.Font = new System.Drawing.Font("NSimSun", 12F, System.Drawing.FontStyle.Regular);
			this.lbMoreCwbNum.Location = new System.Drawing.Point(89, 247);
			this.lbMoreCwbNum.Name = "lbMoreCwbNum";
			this.lbMoreCwbNum.Size = new System.Drawing.Size(137, 19);
			this.lbMoreCwbNum.TextAlign = System.Drawing.ContentAlignment.TopRight;
			// 
			// pBInputMode
			// 
			this.pBInputMode.Location = new System.Drawing.Point(154, 0);
			this.pBInputMode.Name = "pBInputMode";
			this.pBInputMode.Size = new System.Drawing.Size(13, 26);
			this.pBInputMode.Click += new System.EventHandler(this.pBInputMode_Click);
			// 
			// pBStockScanEnterOrder
			// 
			this.pBStockScanEnterOrder.Location = new System.Drawing.Point(0, 92);
			this.pBStockScanEnterOrder.Name = "pBStockScanEnterOrder";
			this.pBStockScanEnterOrder.Size = new System.Drawing.Size(240, 89);
			this.pBStockScanEnterOrder.Visible = false;
			// 
			// lbOrderNumber
			// 
			this.lbOrderNumber.BackColor = System.Drawing.Color.White;
			this.lbOrderNumber.Font = new System.Drawing.Font("NSimSun", 10F, System.Drawing.FontStyle.Regular);
			this.lbOrderNumber.Location = new System.Drawing.Point(14, 131);
			this.lbOrderNumber.Name = "lbOrderNumber";
			this.lbOrderNumber.Size = new System.Drawing.Size(212, 20);
			this.lbOrderNumber.Visible = false;
			// 
			// tBSerialNumber
			// 
			this.tBSerialNumber.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.tBSerialNumber.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Bold);
			this.tBSerialNumber.Location = new System.Drawing.Point(14, 98);
			this.tBSerialNumber.Name = "tBSerialNumber";
			this.tBSerialNumber.Size = new System.Drawing.Size(212, 26);
			this.tBSerialNumber.TabIndex = 70;
			this.tBSerialNumber.Visible = false;
			// 
			// lbStatisticsInfo
			// 
			this.lbStatisticsInfo.BackColor = System.Drawing.Color.White;
			this.lbStatisticsInfo.Font = new System.Drawing.Font("NSimSun", 10F, System.Drawing.FontStyle.Regular);
			this.lbStatisticsInfo.Location = new System.Drawing.Point(14, 159);
			this.lbStatisticsInfo.Name = "lbStatisticsInfo";
			this.lbStatisticsInfo.Size = new System.Drawing.Size(212, 18);
			this.lbStatisticsInfo.TextAlign = System.Drawing.ContentAlignment.TopRight;
			this.lbStatisticsInfo.Visible = false;
			// 
			// pBCaps
			// 
			this.pBCaps.Location = new System.Drawing.Point(135, 0);
			this.pBCaps.Name = "pBCaps";
			this.pBCaps.Size = new System.Drawing.Size(13, 26);
			this.pBCaps.Visible = false;
			this.pBCaps.Click += new System.EventHandler(this.pBCaps_Click);
			// 
			// StockScanQuery
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.AutoScroll = true;
			this.ClientSize = new System.Drawing.Size(240, 320);
			this.Controls.Add(this.pBCaps);
			this.Controls.Add(this.lbOrderNumber);
			this.Controls.Add(this.tBSerialNumber);
			this.Controls.Add(this.lbStatisticsInfo);
			this.Controls.Add(this.pBStockScanEnterOrder);
			this.Controls.Add(this.pBInputMode);
			this.Controls.Add(this.lbLessCwbNum);
			this.Controls.Add(this.lbSuccessCwbNum);
			this.Controls.Add(this.lbMoreCwbNum);
			this.Controls.Add(this.pBStockScanDetail);
			this.Controls.Add(this.lbTime);
			this.Controls.Add(this.pBBT);
			this.Controls.Add(this.pBWiFi);
			this.Controls.Add(this.lbNameAndBranch);
			this.Controls.Add(this.lbStockCwbNum);
			this.Controls.Add(this.pBStockScanQuery);
			this.Controls.Add(this.pBStockScanCancel);
			this.Controls.Add(this.pBStockScanFinishSubmit);
			this.Controls.Add(this.pbDestStationDown);
			this.Controls.Add(this.cbDestStation);
			this.Controls.Add(this.pBStockScan);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.KeyPreview = true;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "StockScanQuery";
			this.Text = "库存盘点";
			this.Load += new System.EventHandler(this.StockScanQuery_Load);
			this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.StockScanQuery_KeyDown);
			this.ResumeLayout(false);
		}

		/// <summary>
		/// Requests the branch list for stock scanning and appends each branch name to the combo
		/// box while filling pstrDestStationID in the same order. It returns true only when the
		/// reply's status is "000000". An empty reply, another status, or a parse exception returns
		/// false.
		/// </summary>
		private bool GetDestStationList()
		{
			// Fixed URL key for this request, also used as the key under which the batch number is
			// cached in Win32Api.hst.
			String strUrl = "0_0_0_P15";
			XmlDocument xdResponse = null;
			XmlNodeList xnlData = null;

			strParam = strR + "selectbranchlist_forscanstock";

			strHttpResponse = Win32Api.HttpSubmitRequest(strUrl,strAuthToken,strParam,10000,true);
			// An empty string is the only failure signal checked from HttpSubmitRequest, and
			// nothing is parsed after it.
			if (strHttpResponse.Length == 0)
				return false;

			try
			{
				xdResponse = new XmlDocument();			
				xdResponse.LoadXml(strHttpResponse);
			
				xnlData = xdResponse.GetElementsByTagName("statuscode");
				// With several statuscode elements, the last one wins.
				foreach (XmlNode xn in xnlData)
					strStatusCode = xn.InnerText;

				xnlData = xdResponse.GetElementsByTagName("responsebatchno");
				foreach(XmlNode xn in xnlData)
				{	
					strBatchNoKey = xn.InnerText;
					if (strBatchNoKey != "")
					{
						// Removing an existing entry first means Add always meets a free key, so
						// the newest batch number replaces the old one.
						if (Win32Api.hst.Contains(strUrl))
							Win32Api.hst.Remove(strUrl);
						Win32Api.hst.Add(strUrl,strBatchNoKey);
					}
				}

				if (strStatusCode == "000000")
				{
					Int32 iIndex = 0;

					xnlData = xdResponse.GetElementsByTagName("branch");
					// The array has one slot per branch element. A branch skipped below leaves a
					// trailing slot null, because iIndex does not advance for it.
					pstrDestStationID = new String[xnlData.Count];
					foreach(XmlNode xn in xnlData)//Content
					{
						XmlDocument xd = new XmlDocument();
			   			xd.LoadXml(xn.OuterXml);

						XmlNodeList xnl = xd.GetElementsByTagName("branchid");
						// A branch without a branchid gets no combo item and no array slot, which
						// keeps combo positions and ID indexes aligned.
						if (xnl.Count == 0)
							continue;
						foreach (XmlNode xni in xnl)
						{
							// With several branchid elements in one branch, each overwrites the
							// same slot, so the last one is kept.
							pstrDestStationID[iIndex] = xni.InnerText;
						}

						xnl = xd.GetElementsByTagName("branchname");
						if (xnl.Count == 0)
						{
							// A placeholder name is added when branchname is missing, so the combo
							// item count still matches the stored ID.
							cbDestStation.Items.Add("空");
						}
						else
						{
							foreach (XmlNode xni in xnl)
							{
								cbDestStation.Items.Add(xni.InnerText);
							}
						}

						++iIndex;
					}
					return true;
				}
				else
				{
					// The error text is stored in the field but not shown here. The caller only
					// sees false.
					xnlData = xdResponse.GetElementsByTagName("errorinfo");
					foreach (XmlNode xn in xnlData)
						strErrorInfo = xn.InnerText;
				}

			}
			catch(Exception exp)
			{
				// Parse or other exceptions show a dialog with the message and stack trace, then
				// fall through to return false.
				if (exp.Message != "ThreadAbortException")
				{				
					MessageErrorInfoForm frmMessageErrorInfo = new MessageErrorInfoForm(exp.Message.ToString(),exp.Message+"\r\n"+exp.StackTrace+"\r\n","确定","");
					frmMessageErrorInfo.Location = new Point(20,89);
					frmMessageErrorInfo.ShowDialog();
				}
			}
			return false;
		}

		/// <summary>
		/// Loads the station list on first use, then sends the combo box a window message with
		/// wParam 1. The message goes out even when loading fails.
		/// </summary>
		private void pbDestStationDown_Click(object sender, System.EventArgs e)
		{
			if (!bDestStationListReady && GetDestStationList())
				bDestStationListReady = true;

			Win32Api.SendMessage(cbDestStation.Handle,(0x0100 + 0x4F),1,0);
		}

		private void cbDestStation_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// Moves focus to the serial box so the next scanned code lands there after a station
			// is picked.
			tBSerialNumber.Focus();
		}

		private void cbDestStation_GotFocus(object sender, System.EventArgs e)
		{
			// Same lazy load as the arrow button. The flag stops a second load from duplicating
			// items.
			if (!bDestStationListReady && GetDestStationList())
				bDestStationListReady = true;
		}

		private void StockScanQuery_Load(object sender, System.EventArgs e)
		{
			pbDestStationDown.Image = CALMEVIA.Properties.Resources.calmevia_import_down;

			pBWiFi.Image = CALMEVIA.Properties.Resources.calmevia_button_wireless;
			pBBT.Image = CALMEVIA.Properties.Resources.calmevia_button_bt;
			pBStockScanCancel.Image = CALMEVIA.Properties.Resources.calmevia_button_stock_scan_cancel;
			pBStockScanQuery.Image = CALMEVIA.Properties.Resources.calmevia_button_stock_scan_query;
			pBStockScanFinishSubmit.Image = CALMEVIA.Properties.Resources.calmevia_button_stock_scan_finish;
			pBStockScan.Image = CALMEVIA.Properties.Resources.calmevia_bg_stock_scan;
			pBStockScanDetail.Image = CALMEVIA.Properties.Resources.calmevia_bg_stock_scan_detail;
			pBStockScanEnterOrder.Image = CALMEVIA.Properties.Resources.calmevia_bg_stock_scan_enter_order;

			// Only the "UROVO" and "SEUIC" device types get status icons. Any other type keeps the
			// default images set above.
			switch(Win32Api.strDeviceType)
			{
				case "UROVO":
				{
					try
					{
						// A return value of 1 is treated as Wi-Fi on, and any other value shows
						// the closed icon.
						if (Urovo.Device.GetWlanPowerStatus() == 1)
						{
							pBWiFi.Image = CALMEVIA.Properties.Resources.calmevia_button_wireless;
						}
						else
						{
							pBWiFi.Image = CALMEVIA.Properties.Resources.calmevia_button_wireless_closed;
						}

						// When Bluetooth is on, the icon reflects whether the printer opens. When
						// it is off, the module is enabled, but the icon stays closed either way
						// because no printer is opened in that path.
						if (Urovo.Device.GetBthPowerStatus() == 1)
						{
							if (!JQSDK_JPL.jq_printer_open(8,115200))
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
								MessageErrorInfoForm frmMessageErrorInfo = new MessageErrorInfoForm("打开蓝牙模块失败","","确定","");
								frmMessageErrorInfo.Location = new Point(20,89);
								frmMessageErrorInfo.ShowDialog();
							}
							else
							{
								pBBT.Image = CALMEVIA.Properties.Resources.calmevia_button_bt_closed;
							}
						}
					}
					catch (Exception exp)
					{
						// Any SDK exception shows both radios as closed.
						pBWiFi.Image = CALMEVIA.Properties.Resources.calmevia_button_wireless_closed;
						pBBT.Image = CALMEVIA.Properties.Resources.calmevia_button_bt_closed;
					}

					try
					{
						//键盘标志
						switch(Urovo.Device.GetKeyboardMode())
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
					catch(Exception exp)
					{
						pBInputMode.Image = CALMEVIA.Properties.Resources.calmevia_button_input_123;
					}

					break;
				}
				case "SEUIC":
				{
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
							if (!JQSDK_JPL.jq_printer_open(8,115200))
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
							if (!SEUIC.D300CS.D300SysUI.BTEnable())
							{
								pBBT.Image = CALMEVIA.Properties.Resources.calmevia_button_bt_closed;
								MessageErrorInfoForm frmMessageErrorInfo = new MessageErrorInfoForm("打开蓝牙模块失败","","确定","");
								frmMessageErrorInfo.Location = new Point(20,89);
								frmMessageErrorInfo.ShowDialog();
							}
							else
							{
								pBBT.Image = CALMEVIA.Properties.Resources.calmevia_button_bt_closed;
							}
						}
					}
					catch (Exception exp)
					{
						pBWiFi.Image = CALMEVIA.Properties.Resources.calmevia_button_wireless_closed;
						pBBT.Image = CALMEVIA.Properties.Resources.calmevia_button_bt_closed;
					}

					break;
				}
			}

			// Selecting the placeholder makes every request handler refuse to run until a real
			// station is chosen.
			cbDestStation.SelectedIndex = 0;
			

			RegistryKey objCalmevia30 = Registry.LocalMachine.OpenSubKey("Software\\CALMEVIA30",true);
			// bPlaySound becomes true only when the value equals 1. Otherwise it keeps its false
			// default.
			if ((int)objCalmevia30.GetValue("SelectPlaySound") == 1)
			{
				bPlaySound = true;
			}

			// Both threads are background threads, so neither keeps the process alive once the
			// form's thread ends.
			thTRDWifi = new Thread(new ThreadStart(WifiRSSIThread));
			thTRDWifi.IsBackground = true;
			thTRDWifi.Start();

			thTRDQuit = new Thread(new ThreadStart(QuitThread));
			thTRDQuit.IsBackground = true;
			thTRDQuit.Start();

			tBSerialNumber.Focus();
		}

		//接收退出消息以便处理之后退出
		private void QuitThread()
		{
			// Blocks until another part of the program sets the shared quit event.
			Win32Api.mQuitEvent.WaitOne();
			safeQuit();
		}

		/// <summary>
		/// Parameterless delegate used to marshal Close onto the UI thread.
		/// </summary>
		private delegate void _SafeQuitCall();

		private void safeQuit()
		{
			// The status loop is aborted first, so it stops calling Invoke on controls while the
			// form closes. When called from QuitThread, InvokeRequired is true and Close is
			// marshalled to the UI thread.
			thTRDWifi.Abort();
			if (this.InvokeRequired)
			{
				// It's on a different thread, so use Invoke.
				_SafeQuitCall d = new _SafeQuitCall(() =>
				{
					this.Close();
				});
				this.Invoke(d);
			}
			else
			{
				// It's on the same thread, no need for Invoke
				this.Close();
			}
		}


		//网络和键盘状态等监测线程
		private void WifiRSSIThread()
		{
			// Runs until aborted. Each pass sleeps one second, then pushes the short-time clock
			// text and device status icons to the UI through the safe setters.
			while (true)
			{
				Thread.Sleep(1000);

				Int32 iLevel;
				DateTime dt;
				dt = new DateTime();
				dt = System.DateTime.Now;
				safeSetTimeText(dt.ToString("t"));

				switch(Win32Api.strDeviceType)
				{
					case "SEUIC":
					{
						try
						{//网络
							// When Wi-Fi is off, the icon is left unchanged. When it is on but the
							// network check fails, the icon shows disconnected.
							if (SEUIC.D300CS.D300SysUI.GetWifiStatus())
							{
								if (SEUIC.D300CS.D300SysUI.CheckNetworkStatus())
								{	
									iLevel = SEUIC.D300CS.D300SysUI.GetWifiStrength();
									// Strength 1 or 2 shows bad, 3 shows middle, and 4 or any
									// other value shows good.
									if (iLevel == 1)
										safeSetWifiPicture(CALMEVIA.Properties.Resources.calmevia_button_wireless_rssi_bad); 
									else if (iLevel == 2)
										safeSetWifiPicture(CALMEVIA.Properties.Resources.calmevia_button_wireless_rssi_bad); 
									else if (iLevel == 3)
										safeSetWifiPicture(CALMEVIA.Properties.Resources.calmevia_button_wireless_rssi_middle); 
									else if (iLevel == 4)
										safeSetWifiPicture(CALMEVIA.Properties.Resources.calmevia_button_wireless_rssi_good); 
									else
										safeSetWifiPicture(CALMEVIA.Properties.Resources.calmevia_button_wireless_rssi_good); 
								}
								else
									safeSetWifiPicture(CALMEVIA.Properties.Resources.calmevia_button_wireless_disconnected); 
							}
						}
						catch (Exception exp)
						{
						}
						// Refreshes bCP from the caps-lock state before the input-method switch
						// below reads it.
						safeClickButton();
						//键盘标志
						try
						{
							// Input method 1 shows 123, 2 shows A, 3 shows A or abc depending on
							// bCP, and 4 shows handwriting. Anything else or an exception shows
							// 123.
							switch(SEUIC.D300CS.D300SysUI.GetCurrentIM())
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
						catch(Exception exp)
						{
							safeSetInputModePicture(CALMEVIA.Properties.Resources.calmevia_button_input_123);
						}
						break;
					}
					case "UROVO":
					{
						//网络
						try
						{
							if (Urovo.Device.GetWlanPowerStatus() == 1)
							{
								// Signal level 0 shows disconnected. Above -55 shows good, -55
								// through -75 shows middle, and lower values show bad. For
								// example, -60 gives middle and -80 gives bad.
								iLevel = Urovo.Device.GetWlanSignalStrength();
								if (iLevel == 0)
									safeSetWifiPicture(CALMEVIA.Properties.Resources.calmevia_button_wireless_disconnected); 
								else if (iLevel > -55)
									safeSetWifiPicture(CALMEVIA.Properties.Resources.calmevia_button_wireless_rssi_good); 
								else if (iLevel <= -55 && iLevel >= -75)
									safeSetWifiPicture(CALMEVIA.Properties.Resources.calmevia_button_wireless_rssi_middle); 
								else
									safeSetWifiPicture(CALMEVIA.Properties.Resources.calmevia_button_wireless_rssi_bad); 
							}
						}
						catch (Exception exp)
						{
						}
						//键盘标志
						try
						{
							// Same keyboard-mode mapping as in Load, repeated every second so the
							// icon follows mode changes.
							switch(Urovo.Device.GetKeyboardMode())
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
						catch(Exception exp)
						{
							safeSetInputModePicture(CALMEVIA.Properties.Resources.calmevia_button_input_123);
						}

						break;
					}
				}
			}
		}
	
		/// <summary>
		/// Delegate type for marshalling an input-mode icon change to the UI thread.
		/// </summary>
		private delegate void _SafeSetInputModePictureCall(System.Drawing.Bitmap bmpFile);

		/// <summary>
		/// Called from the status thread. When InvokeRequired is true, the image is set through a
		/// synchronous Invoke, which blocks the thread until the UI thread applies it.
		/// </summary>
		private void safeSetInputModePicture(System.Drawing.Bitmap bmpFile)
		{
			if (this.pBInputMode.InvokeRequired)
			{
				// It's on a different thread, so use Invoke.
				_SafeSetInputModePictureCall d = new _SafeSetInputModePictureCall((bmpfile) =>
				{
					pBInputMode.Image = bmpfile;
				});
				this.pBInputMode.Invoke(d, new object[] { bmpFile });
			}
			else
			{
				// It's on the same thread, no need for Invoke
				pBInputMode.Image = bmpFile;
			}
		}

		private delegate void _SafeSetWifiPictureCall(System.Drawing.Bitmap bmpFile);

		/// <summary>
		/// Wi-Fi icon setter with the same marshalling pattern as safeSetInputModePicture.
		/// </summary>
		private void safeSetWifiPicture(System.Drawing.Bitmap bmpFile)
		{
			if (this.pBWiFi.InvokeRequired)
			{
				// It's on a different thread, so use Invoke.
				_SafeSetWifiPictureCall d = new _SafeSetWifiPictureCall((bmpfile) =>
				{
					pBWiFi.Image = bmpfile;
				});
				this.pBWiFi.Invoke(d, new object[] { bmpFile });
			}
			else
			{
				// It's on the same thread, no need for Invoke
				pBWiFi.Image = bmpFile;
			}
		}

		private delegate void _SafeSetTimeTextCall(string strText);

		/// <summary>
		/// Clock label setter with the same marshalling pattern. It receives text formatted with
		/// the "t" short-time pattern.
		/// </summary>
		private void safeSetTimeText(string strText)
		{
			if (this.lbTime.InvokeRequired)
			{
				// It's on a different thread, so use Invoke.
				_SafeSetTimeTextCall d = new _SafeSetTimeTextCall((strtext) =>
				{
					lbTime.Text = strtext;
				});
				this.lbTime.Invoke(d, new object[] { strText });
			}
			else
			{
				// It's on the same thread, no need for Invoke
				lbTime.Text = strText;
			}
		}

		/// <summary>
		/// Starts or queries the count for the selected station. On status "000000", it reveals the
		/// scan entry controls and shows the stock waybill count. On any other status, it hides
		/// them again, plays a server-supplied or default failure sound, and shows the error.
		/// </summary>
		private void pBStockScanQuery_Click(object sender, System.EventArgs e)
		{
			String strUrl = "";
			XmlDocument xdResponse = null;
			XmlNodeList xnlData = null;

			string strBranchParam = "&branchid=";
			string strStockCwbNum = "";
			

			// Index 0 is the placeholder, and it is also the only item when the station list has
			// not loaded.
			if (cbDestStation.SelectedIndex == 0)
			{
				MessageErrorInfoForm frmMessageErrorInfo = new MessageErrorInfoForm("请选择站点！","","确定","");
				frmMessageErrorInfo.Location = new Point(20,89);
				frmMessageErrorInfo.ShowDialog();
				return;
			}
			// Combo position minus one gives the ID slot. For example, selected item 3 reads
			// pstrDestStationID[2].
			strDestStationIDsubmit = pstrDestStationID[cbDestStation.SelectedIndex-1];
			iDestStationSelectedIndex = cbDestStation.SelectedIndex-1;
			
			// For station ID 12, this builds the URL key "0_12_0_P15", which also keys the cached
			// batch number.
			strUrl = "0_" + strDestStationIDsubmit + "_0_P15";
			strParam = strR + "stockscan_query" + strBranchParam + strDestStationIDsubmit;

			strHttpResponse = Win32Api.HttpSubmitRequest(strUrl,strAuthToken,strParam,10000,true);
			// An empty reply returns silently, with no dialog or sound.
			if (strHttpResponse.Length == 0)
				return;

			try
			{
				xdResponse = new XmlDocument();			
				xdResponse.LoadXml(strHttpResponse);
			
				xnlData = xdResponse.GetElementsByTagName("statuscode");
				foreach (XmlNode xn in xnlData)
					strStatusCode = xn.InnerText;

				string strDownloadSound;
				SoundPlayer playerDownloadSound;

				xnlData = xdResponse.GetElementsByTagName("responsebatchno");
				foreach(XmlNode xn in xnlData)
				{	
					strBatchNoKey = xn.InnerText;
					if (strBatchNoKey != "")
					{
						if (Win32Api.hst.Contains(strUrl))
							Win32Api.hst.Remove(strUrl);
						Win32Api.hst.Add(strUrl,strBatchNoKey);
					}
				}

				if (strStatusCode == "000000")
				{
					// Success makes the serial box, order and statistics labels, cancel button and
					// entry background visible, so scanning becomes possible.
					tBSerialNumber.Visible = true;
                    lbOrderNumber.Visible = true;
                    lbStatisticsInfo.Visible = true;
					pBStockScanCancel.Visible = true;
					pBStockScanEnterOrder.Visible = true;

					if (bPlaySound)
					{
						try
						{
							SoundPlayer playerSuccessSound = new SoundPlayer("\\ResidentFlash\\CALMEVIA30\\success.wav");
							playerSuccessSound.Play();
						}
						catch (Exception exp)
						{}
					}

					xnlData = xdResponse.GetElementsByTagName("stockcwbnum");
					// The label shows the last stockcwbnum element, and it is left unchanged if
					// the element is absent.
					foreach (XmlNode xn in xnlData)
					{
						strStockCwbNum = xn.InnerText;
						lbStockCwbNum.Text = "库存票数：" + strStockCwbNum;
					}
				}
				else
				{
					// Failure hides the scan entry controls, so a failed query ends any visible
					// scan session on screen.
					tBSerialNumber.Visible = false;
                    lbOrderNumber.Visible = false;
                    lbStatisticsInfo.Visible = false;
					pBStockScanCancel.Visible = false;
					pBStockScanEnterOrder.Visible = false;

					xnlData = xdResponse.GetElementsByTagName("errorinfo");
					foreach (XmlNode xn in xnlData)
						strErrorInfo = xn.InnerText;

					strDownloadSound = "";
					
					// When the reply names a sound, it is downloaded into the CALMEVIA30 folder
					// and played. Otherwise the bundled fail.wav plays. Both paths need
					// bPlaySound, and playback errors are ignored.
					xnlData = xdResponse.GetElementsByTagName("errorinfovediurl");
					foreach (XmlNode xn in xnlData)
						strDownloadSound = xn.InnerText;

					if (strDownloadSound != "")
					{
						if (bPlaySound)
						{
							string strWavFile = "";
							if (Win32Api.DownloadWavFile(strDownloadSound,"\\ResidentFlash\\CALMEVIA30\\",strAuthToken,ref strWavFile,false))
							{
								try
								{
									playerDownloadSound = new SoundPlayer("\\ResidentFlash\\CALMEVIA30\\" + strWavFile);
									playerDownloadSound.Play();
								}
								catch (Exception exp)
								{}
							}
						}
					}
					else
					{
						if (bPlaySound)
						{
							try
							{
								SoundPlayer playerFailSound = new SoundPlayer("\\ResidentFlash\\CALMEVIA30\\fail.wav");
								playerFailSound.Play();
							}
							catch (Exception exp)
							{}
						}
					}

					// strErrorInfo is the shared field, so a reply without errorinfo repeats the
					// previous message.
					MessageErrorInfoForm frmMessageErrorInfo = new MessageErrorInfoForm(strErrorInfo,"","确定","");
					frmMessageErrorInfo.Location = new Point(20,89);
					frmMessageErrorInfo.ShowDialog();
				}
			}
			catch(Exception exp)
			{
				if (exp.Message != "ThreadAbortException")
				{
					MessageErrorInfoForm frmMessageErrorInfo = new MessageErrorInfoForm(exp.Message.ToString(),exp.Message+"\r\n"+exp.StackTrace+"\r\n","确定","");
					frmMessageErrorInfo.Location = new Point(20,89);
					frmMessageErrorInfo.ShowDialog();
				}
			}
		}

		/// <summary>
		/// Sends stockscan_cancel for the selected station. Success only confirms with a dialog and
		/// leaves the scan controls and count labels as they are.
		/// </summary>
		private void pBStockScanCancel_Click(object sender, System.EventArgs e)
		{
			String strUrl = "";
			XmlDocument xdResponse = null;
			XmlNodeList xnlData = null;

			string strBranchParam = "&branchid=";

			if (cbDestStation.SelectedIndex == 0)
			{
				MessageErrorInfoForm frmMessageErrorInfo = new MessageErrorInfoForm("请选择站点！","","确定","");
				frmMessageErrorInfo.Location = new Point(20,89);
				frmMessageErrorInfo.ShowDialog();
				return;
			}
			strDestStationIDsubmit = pstrDestStationID[cbDestStation.SelectedIndex-1];
			iDestStationSelectedIndex = cbDestStation.SelectedIndex-1;
			
			strUrl = "0_" + strDestStationIDsubmit + "_0_P15";
			strParam = strR + "stockscan_cancel" + strBranchParam + strDestStationIDsubmit;

			strHttpResponse = Win32Api.HttpSubmitRequest(strUrl,strAuthToken,strParam,10000,true);
			if (strHttpResponse.Length == 0)
				return;

			try
			{
				xdResponse = new XmlDocument();			
                xdResponse.LoadXml(strHttpResponse);
			
				xnlData = xdResponse.GetElementsByTagName("statuscode");
				foreach (XmlNode xn in xnlData)
					strStatusCode = xn.InnerText;

				string strDownloadSound;
				SoundPlayer playerDownloadSound;

				xnlData = xdResponse.GetElementsByTagName("responsebatchno");
				foreach(XmlNode xn in xnlData)
				{	
					strBatchNoKey = xn.InnerText;
					if (strBatchNoKey != "")
					{
						if (Win32Api.hst.Contains(strUrl))
							Win32Api.hst.Remove(strUrl);
						Win32Api.hst.Add(strUrl,strBatchNoKey);
					}
				}

				// The failure path below follows the query handler: error text, then a downloaded
				// or default sound, then a dialog.
				if (strStatusCode == "000000")
				{
					if (bPlaySound)
					{
						try
						{
							SoundPlayer playerSuccessSound = new SoundPlayer("\\ResidentFlash\\CALMEVIA30\\success.wav");
							playerSuccessSound.Play();
						}
						catch (Exception exp)
						{}
					}

					MessageErrorInfoForm frmMessageErrorInfo = new MessageErrorInfoForm("盘点已取消","","确定","");
					frmMessageErrorInfo.Location = new Point(20,89);
					frmMessageErrorInfo.ShowDialog();
				}
				else
				{
					xnlData = xdResponse.GetElementsByTagName("errorinfo");
					foreach (XmlNode xn in xnlData)
						strErrorInfo = xn.InnerText;

					strDownloadSound = "";
					
					xnlData = xdResponse.GetElementsByTagName("errorinfovediurl");
					foreach (XmlNode xn in xnlData)
						strDownloadSound = xn.InnerText;

					if (strDownloadSound != "")
					{
						if (bPlaySound)
						{
							string strWavFile = "";
							if (Win32Api.DownloadWavFile(strDownloadSound,"\\ResidentFlash\\CALMEVIA30\\",strAuthToken,ref strWavFile,false))
							{
								try
								{
									playerDownloadSound = new SoundPlayer("\\ResidentFlash\\CALMEVIA30\\" + strWavFile);
									playerDownloadSound.Play();
								}
								catch (Exception exp)
								{}
							}
						}
					}
					else
					{
						if (bPlaySound)
						{
							try
							{
								SoundPlayer playerFailSound = new SoundPlayer("\\ResidentFlash\\CALMEVIA30\\fail.wav");
								playerFailSound.Play();
							}
							catch (Exception exp)
							{}
						}
					}

					MessageErrorInfoForm frmMessageErrorInfo = new MessageErrorInfoForm(strErrorInfo,"","确定","");
					frmMessageErrorInfo.Location = new Point(20,89);
					frmMessageErrorInfo.ShowDialog();
				}
			}
			catch(Exception exp)
			{
				if (exp.Message != "ThreadAbortException")
				{
					MessageErrorInfoForm frmMessageErrorInfo = new MessageErrorInfoForm(exp.Message.ToString(),exp.Message+"\r\n"+exp.StackTrace+"\r\n","确定","");
					frmMessageErrorInfo.Location = new Point(20,89);
					frmMessageErrorInfo.ShowDialog();
				}
			}
		}

		/// <summary>
		/// Submits the finished count for the selected station and, on status "000000", fills the
		/// success, extra and missing waybill labels from the reply.
		/// </summary>
		private void pBStockScanFinishSubmit_Click(object sender, System.EventArgs e)
		{
			String strUrl = "";
			XmlDocument xdResponse = null;
			XmlNodeList xnlData = null;

			string strBranchParam = "&branchid=";
			string strScanedSuccessNums = "";
			string strMoreNums = "";
			string strLessNums = "";
			// This local shadows the shared field, so each finish attempt starts with an empty
			// message. A reply without errorinfo shows an empty dialog rather than an older error.
			string strErrorInfo = "";

			if (cbDestStation.SelectedIndex == 0)
			{
				MessageErrorInfoForm frmMessageErrorInfo = new MessageErrorInfoForm("请选择站点！","","确定","");
				frmMessageErrorInfo.Location = new Point(20,89);
				frmMessageErrorInfo.ShowDialog();
				return;
			}
			strDestStationIDsubmit = pstrDestStationID[cbDestStation.SelectedIndex-1];
			iDestStationSelectedIndex = cbDestStation.SelectedIndex-1;
			
			strUrl = "0_" + strDestStationIDsubmit + "_0_P15";
			strParam = strR + "stockscan_finish_submit" + strBranchParam + strDestStationIDsubmit;

			strHttpResponse = Win32Api.HttpSubmitRequest(strUrl,strAuthToken,strParam,10000,true);
			if (strHttpResponse.Length == 0)
				return;

			try
			{
				xdResponse = new XmlDocument();			
				xdResponse.LoadXml(strHttpResponse);
			
				xnlData = xdResponse.GetElementsByTagName("statuscode");
				foreach (XmlNode xn in xnlData)
					strStatusCode = xn.InnerText;


				xnlData = xdResponse.GetElementsByTagName("responsebatchno");
				foreach(XmlNode xn in xnlData)
				{
				    strBatchNoKey = xn.InnerText;
					if (strBatchNoKey != "")
					{
						if (Win32Api.hst.Contains(strUrl))
							Win32Api.hst.Remove(strUrl);
						Win32Api.hst.Add(strUrl,strBatchNoKey);
					}
				}

				string strDownloadSound;
				SoundPlayer playerDownloadSound;

				if (strStatusCode == "000000")
				{

					if (bPlaySound)
					{
						try
						{
							SoundPlayer playerSuccessSound = new SoundPlayer("\\ResidentFlash\\CALMEVIA30\\success.wav");
							playerSuccessSound.Play();
						}
						catch (Exception exp)
						{}
					}

					// Each count label takes the last matching element. A missing element leaves
					// the label's previous text.
					xnlData = xdResponse.GetElementsByTagName("successcwbnum");
					foreach (XmlNode xn in xnlData)
					{
						strScanedSuccessNums = xn.InnerText;
						lbSuccessCwbNum.Text = strScanedSuccessNums;
					}

					xnlData = xdResponse.GetElementsByTagName("morecwbnum");
					foreach (XmlNode xn in xnlData)
					{
						strMoreNums = xn.InnerText;
						lbMoreCwbNum.Text = strMoreNums;
					}

					xnlData = xdResponse.GetElementsByTagName("lesscwbnum");
					foreach (XmlNode xn in xnlData)
					{
						strLessNums = xn.InnerText;
						lbLessCwbNum.Text = strLessNums;
					}
				}
				else
				{
					strDownloadSound = "";

					xnlData = xdResponse.GetElementsByTagName("errorinfovediurl");
					foreach (XmlNode xn in xnlData)
						strDownloadSound = xn.InnerText;

					if (strDownloadSound != "")
					{
						if (bPlaySound)
						{
							string strWavFile = "";
							if (Win32Api.DownloadWavFile(strDownloadSound,"\\ResidentFlash\\CALMEVIA30\\",strAuthToken,ref strWavFile,false))
							{
								try
								{
									playerDownloadSound = new SoundPlayer("\\ResidentFlash\\CALMEVIA30\\" + strWavFile);
									playerDownloadSound.Play();
								}
								catch (Exception exp)
								{}
							}
						}
					}
					else
					{
						if (bPlaySound)
						{
							try
							{
								SoundPlayer playerFailSound = new SoundPlayer("\\ResidentFlash\\CALMEVIA30\\fail.wav");
								playerFailSound.Play();
							}
							catch (Exception exp)
							{}
						}
					}

					xnlData = xdResponse.GetElementsByTagName("errorinfo");
					foreach (XmlNode xn in xnlData)
						strErrorInfo = xn.InnerText;

					MessageErrorInfoForm frmMessageErrorInfo = new MessageErrorInfoForm(strErrorInfo,"","确定","");
					frmMessageErrorInfo.Location = new Point(20,89);
					frmMessageErrorInfo.ShowDialog();
				}

				// Reached after both success and failure, so any finish attempt that parses ends
				// the scan state. The catch below clears it too.
				bScanOrder = false;
			}
			catch(Exception exp)
			{
				if (exp.Message != "ThreadAbortException")
				{
					MessageErrorInfoForm frmMessageErrorInfo = new MessageErrorInfoForm(exp.Message.ToString(),exp.Message+"\r\n"+exp.StackTrace+"\r\n","确定","");
					frmMessageErrorInfo.Location = new Point(20,89);
					frmMessageErrorInfo.ShowDialog();
				}

				bScanOrder = false;
			}
		}

		/// <summary>
		/// Because KeyPreview is on, this sees keys from every control. Enter submits the code
		/// typed or scanned into tBSerialNumber, Escape closes the screen, and F11 or F12 toggle
		/// the soft keyboard.
		/// </summary>
		private void StockScanQuery_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			String strUrl = "";
			XmlDocument xdResponse = null;
			XmlNodeList xnlData = null;

			string strBranchParam = "&branchid=";

			switch(e.KeyCode)
			{
				case Keys.Enter:
				{
					String strOrderCode = tBSerialNumber.Text;
					// An empty box is ignored, so a stray Enter sends nothing.
					if (strOrderCode == "")
						return;

					if (cbDestStation.SelectedIndex == 0)
					{
						MessageErrorInfoForm frmMessageErrorInfo = new MessageErrorInfoForm("请选择站点！","","确定","");
						frmMessageErrorInfo.Location = new Point(20,89);
						frmMessageErrorInfo.ShowDialog();
						return;
					}
					strDestStationIDsubmit = pstrDestStationID[cbDestStation.SelectedIndex-1];
					iDestStationSelectedIndex = cbDestStation.SelectedIndex-1;

					strUrl = "0_" + strDestStationIDsubmit + "_0_P15";
					// For code "ABC" at station 12, this gives
					// "&requestparam=stockscan_submit&cwb=ABC&branchid=12".
					strParam = strR + "stockscan_submit" + strN + strOrderCode + strBranchParam + strDestStationIDsubmit;
						
					strHttpResponse = Win32Api.HttpSubmitRequest(strUrl,strAuthToken,strParam,10000,true);
					// An empty reply returns before the box is cleared, so the code stays in place
					// for another Enter.
					if (strHttpResponse.Length == 0)
						return;

					try
					{
						xdResponse = new XmlDocument();			
						xdResponse.LoadXml(strHttpResponse);
			
						xnlData = xdResponse.GetElementsByTagName("statuscode");
						foreach (XmlNode xn in xnlData)
							strStatusCode = xn.InnerText;


						xnlData = xdResponse.GetElementsByTagName("responsebatchno");
						foreach(XmlNode xn in xnlData)
						{	
							strBatchNoKey = xn.InnerText;
							if (strBatchNoKey != "")
							{
								if (Win32Api.hst.Contains(strUrl))
									Win32Api.hst.Remove(strUrl);
								Win32Api.hst.Add(strUrl,strBatchNoKey);
							}
						}

						string strDownloadSound;
						SoundPlayer playerDownloadSound;

						// The label is cleared first, then shows the code in black for a
						// successful scan or in red for an exception scan.
						lbOrderNumber.Text = "";
						if (strStatusCode == "000000")
						{
							lbOrderNumber.ForeColor = Color.Black;
							lbOrderNumber.Text = strOrderCode + "（成功扫描）";
							bScanOrder = true;

							if (bPlaySound)
							{
								try
								{
									SoundPlayer playerSuccessSound = new SoundPlayer("\\ResidentFlash\\CALMEVIA30\\success.wav");
									playerSuccessSound.Play();
								}
								catch (Exception exp)
								{}
							}
						}
						else
						{
							bScanOrder = false;

							xnlData = xdResponse.GetElementsByTagName("errorinfo");
							foreach (XmlNode xn in xnlData)
								strErrorInfo = xn.InnerText;

							lbOrderNumber.ForeColor = Color.Red;
							lbOrderNumber.Text = strOrderCode + "（异常扫描）";

							strDownloadSound = "";
							
							xnlData = xdResponse.GetElementsByTagName("errorinfovediurl");
							foreach (XmlNode xn in xnlData)
								strDownloadSound = xn.InnerText;

							if (strDownloadSound != "")
							{
								if (bPlaySound)
								{
									string strWavFile = "";
									if (Win32Api.DownloadWavFile(strDownloadSound,"\\ResidentFlash\\CALMEVIA30\\",strAuthToken,ref strWavFile,false))
									{
										try
										{
											playerDownloadSound = new SoundPlayer("\\ResidentFlash\\CALMEVIA30\\" + strWavFile);
											playerDownloadSound.Play();
										}
										catch (Exception exp)
										{}
									}
								}
							}
							else
							{
								if (bPlaySound)
								{
									try
									{
										SoundPlayer playerFailSound = new SoundPlayer("\\ResidentFlash\\CALMEVIA30\\fail.wav");
										playerFailSound.Play();
									}
									catch (Exception exp)
									{}
								}
							}

							MessageErrorInfoForm frmMessageErrorInfo = new MessageErrorInfoForm(strErrorInfo,"","确定","");
							frmMessageErrorInfo.Location = new Point(20,89);
							frmMessageErrorInfo.ShowDialog();
						}
					}
					catch(Exception exp)
					{
						if (exp.Message != "ThreadAbortException")
						{
							MessageErrorInfoForm frmMessageErrorInfo = new MessageErrorInfoForm(exp.Message.ToString(),exp.Message+"\r\n"+exp.StackTrace+"\r\n","确定","");
							frmMessageErrorInfo.Location = new Point(20,89);
							frmMessageErrorInfo.ShowDialog();
						}
					}

					// Cleared after every parsed or failed-parse submit, so the box is ready for
					// the next scan.
					tBSerialNumber.Text = "";
					break;
				}
				case Keys.Escape:
				{
					// Both background threads are aborted before Close, so neither one touches the
					// form after it is gone.
					thTRDQuit.Abort();
					thTRDWifi.Abort();
					this.Close();
					break;
				}
				//软键盘处理
				case Keys.F12:
				case Keys.F11:
				{
					// Win32Api.bSIP holds the soft keyboard's shown state shared across forms, and
					// each key press flips it.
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

		/// <summary>
		/// Opens the Bluetooth printer setup modally. After it closes, the icon shows connected if
		/// the dialog reports a connection, and otherwise depends on a fresh printer open attempt.
		/// Exceptions leave the icon unchanged.
		/// </summary>
		private void pBBT_Click(object sender, System.EventArgs e)
		{
			BTPrinterCfgForm btPrinterCfgForm = new BTPrinterCfgForm();
			btPrinterCfgForm.ShowDialog();

			try
			{
				if (btPrinterCfgForm.bConnected)
				{
					pBBT.Image = CALMEVIA.Properties.Resources.calmevia_button_bt;
				}
				else
				{
					if (!JQSDK_JPL.jq_printer_open(8,115200))
					{
						pBBT.Image = CALMEVIA.Properties.Resources.calmevia_button_bt_closed;
					}
					else
					{
						pBBT.Image = CALMEVIA.Properties.Resources.calmevia_button_bt;
					}
				}
			}
			catch (Exception exp)
			{}
		}

		private void pBWiFi_Click(object sender, System.EventArgs e)
		{
			// Shows the soft keyboard and records that it is shown, then broadcasts a posted
			// message to all top-level windows.
			Win32Api.SipShowIM(Win32Api.SIPF_ON);
			Win32Api.bSIP = true;
			Win32Api.PostMessage((IntPtr)Win32Api.HWND_BROADCAST,0x8064,1,(IntPtr)0x203);
		}

		/// <summary>
		/// Delegate used to run pBCaps_Click on the UI thread.
		/// </summary>
		private delegate void _SafeClickButtonCall();

		/// <summary>
		/// Called once per second from the SEUIC branch of the status loop to refresh bCP through
		/// pBCaps_Click.
		/// </summary>
		private void safeClickButton()
		{
			if (this.InvokeRequired)
			{
				// It's on a different thread, so use Invoke.
				_SafeClickButtonCall d = new _SafeClickButtonCall(() =>
				{
					pBCaps_Click(null, null);
				});
				this.Invoke(d);
			}
			else
			{
				// It's on the same thread, no need for Invoke
				pBCaps_Click(null, null);
			}
		}

		/// <summary>
		/// Copies Win32Api.CapsLock into bCP. pBCaps stays hidden in this form, so this runs
		/// through safeClickButton.
		/// </summary>
		private void pBCaps_Click(object sender, System.EventArgs e)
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

		private void pBInputMode_Click(object sender, System.EventArgs e)
		{
			// Only SEUIC devices respond. Each click alternates between the number input method
			// and the method at index 2, with bIM tracking which one comes next, and SDK errors
			// are ignored.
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
				catch (Exception exp)
				{}
			}
		}
	}
}
