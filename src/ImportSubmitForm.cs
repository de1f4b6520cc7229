/*
 * Submits numbers typed or scanned into a text box to the server, tagged with a customer ID and a
 * driver ID picked from two combo boxes. In sync mode Enter sends the request at once through
 * Win32Api.HttpSubmitRequest; in async mode, or after a failed request plus a failed link probe,
 * the request string is queued with Win32Api.SaveAsyncOperateTypeAndSerialNumber instead. XML
 * replies go to HandleSubmitSuccess, which turns their errorinfo, printinfo, shouldShock, wavPath
 * and popupConfig elements into label text, printing, vibration, sound and popups, and a popup can
 * start further requests on worker threads. A count of successful submits kept under "P02"
 * persists between runs and is shown in lbSuccessCwbNum. Two background threads run beside the UI:
 * one refreshes the clock, Wi-Fi and input-mode icons each second, the other waits for
 * Win32Api.mQuitEvent to close the form, so control updates from them go through the Invoke-based
 * safe* setters.
 */
using System;
using System.Xml;
using System.Drawing;
using System.Windows.Forms;
using System.Threading;
using System.ComponentModel;
using Microsoft.Win32;
using System.Media;
using SEUIC.D300CS;

namespace CALMEVIA
{
	public class ImportSubmitForm : Form
	{
		private IContainer components;
		private MainMenu mainMenu1;
		private PictureBox pBImportSubmit;
		private ComboBox cbCustomer;
		private ComboBox cbDriver;
		private TextBox tBSerialNumber;
		private Label lbOrderNumber;
		private PictureBox pBImportDamaged;
		private PictureBox pBImportExSize;
		private PictureBox pBImportExWeight;
		private PictureBox pbDriverDown;
		private PictureBox pbCustomerDown;
		private PictureBox pBMultiCwbNum;
		private PictureBox pBWareHouseFinishImportSubmit;
		private CheckBox chbPrint;
		private PictureBox pbSelectPrinter;
		private Label lbTime;
		private PictureBox pBBT;
		private PictureBox pBWiFi;
		private Label lbNameAndBranch;
		private PictureBox pBInputMode;
		private PictureBox pBCaps;
		private Label lbSuccessCwbNum;
		private PictureBox pBSync;
		private PictureBox pBAsync;
		private PictureBox pBCheckAsyncUD;
		private PictureBox pBLoadOfflineData;     
        /// <summary>
        /// The three separators are joined in front of the values they name when request strings
        /// are built, e.g. "&amp;requestparam=warehouseimport_submit&amp;cwb=" followed by the
        /// scanned number.
        /// </summary>
        private const string PARAM_SEPARATOR = "&requestparam=";
        private const string PARAM_CWB_SEPARATOR = "&cwb=";
        private const string PARAM_MARK_SEPARATOR = "&csremarkid=";
		private string strParam;
		private string strUserName;
		private string strAuthToken;
		private string strRealName;
        private string strBranchName;
        private string strcwbsumbit;
        private string strCustomerIDsumbit;
        private string strDriverIDsumbit;
        /// <summary>
        /// Field form of the batch key, set only by the remark path; ImportSubmit,
        /// FinishImportSubmit and the list fetches each build a local of the same name instead.
        /// </summary>
        private string strBatchNoKey;
        private string strStatusCode;
        private string strErrorInfo;
        /// <summary>
        /// Customer IDs in the order their names were added to cbCustomer after the placeholder
        /// item at index 0, so combo index n maps to pstrCustomerID[n - 1]; null until a list fetch
        /// has run.
        /// </summary>
        private string[] pstrCustomerID;
        /// <summary>
        /// Driver IDs, kept in step with cbDriver the same way as the customer array is with
        /// cbCustomer.
        /// </summary>
        private string[] pstrDriverID;
        /// <summary>
        /// Last raw reply; an empty string is how each submit helper here detects a failed request.
        /// </summary>
        private string strHttpResponse = "";
        /// <summary>
        /// Number from the most recent Enter press; the remark buttons resubmit against it and do
        /// nothing while it is empty.
        /// </summary>
        private string strLastCWB = "";
        /// <summary>
        /// Set only after a fetch succeeds, so a failed fetch is retried on the next focus or arrow
        /// tap, and a successful one is never repeated, which would append the names a second time.
        /// </summary>
        private bool bCustomerListReady;
        private bool bDriverListReady;
        /// <summary>
        /// True sends each scan immediately; false queues it for later upload. Changed only by
        /// pBSync_Click and pBAsync_Click, so the icons and the two overlapping buttons stay in
        /// step with it.
        /// </summary>
        private bool bSync = true;
		private bool bPlaySound;
		private bool bPrint;
		private bool bPrintFee;
		private int iSuccess;
        private Thread thTRDWifi;
        private Thread thTRDQuit;
        private bool bScanOrder;
        /// <summary>
        /// Toggle for pBInputMode_Click, choosing which input method the next tap selects.
        /// </summary>
        private bool bIM;
        /// <summary>
        /// Copy of Win32Api.CapsLock, refreshed every second through safeClickButton; it picks
        /// between the A and abc icons for input method 3.
        /// </summary>
        private bool bCP;
		private AutoResetEvent asyncEvent;
		
		protected override void Dispose(bool disposing)
		{
			if(disposing && this.components != null)components.Dispose();
			base.Dispose(disposing);
		}
		
		/// <summary>
		/// KeyPreview is turned on so ImportSubmitForm_KeyDown sees Enter, Escape and F11/F12 even
		/// while tBSerialNumber has focus. Each combo starts with one placeholder item, which makes
		/// index 0 mean no selection everywhere else. Controls added first sit on top of the
		/// z-order, so pBImportSubmit, the full 240x320 background, is added last to stay behind
		/// the rest. pBCheckAsyncUD and pBLoadOfflineData share the location 154,130, and the sync
		/// and async handlers show only one of them at a time.
		/// </summary>
		private void InitializeComponent()
		{
			this.mainMenu1=new MainMenu();
			this.cbCustomer=new ComboBox();
			this.cbDriver=new ComboBox();
			this.tBSerialNumber=new TextBox();
			this.lbOrderNumber=new Label();
			this.chbPrint=new CheckBox();
			this.lbTime=new Label();
			this.lbNameAndBranch=new Label();
			this.lbSuccessCwbNum=new Label();
			this.pBAsync=new PictureBox();
			this.pBSync=new PictureBox();
			this.pBCaps=new PictureBox();
			this.pBInputMode=new PictureBox();
			this.pbSelectPrinter=new PictureBox();
			this.pBBT=new PictureBox();
			this.pBWiFi=new PictureBox();
			this.pBWareHouseFinishImportSubmit=new PictureBox();
			this.pBMultiCwbNum=new PictureBox();
			this.pbCustomerDown=new PictureBox();
			this.pbDriverDown=new PictureBox();
			this.pBImportExWeight=new PictureBox();
			this.pBImportExSize=new PictureBox();
			this.pBImportDamaged=new PictureBox();
			this.pBImportSubmit=new PictureBox();
			this.pBCheckAsyncUD=new PictureBox();
			this.pBLoadOfflineData=new PictureBox();
			base.SuspendLayout();
			this.cbCustomer.DropDownStyle=ComboBoxStyle.DropDownList;
			this.cbCustomer.Font=new Font("Microsoft Sans Serif",16F,FontStyle.Bold);
			this.cbCustomer.ForeColor=Color.FromArgb(2, 51, 143);
			this.cbCustomer.Items.Add("供应商");
			this.cbCustomer.Location=new Point(74,69);
			this.cbCustomer.Name="cbCustomer";
			this.cbCustomer.Size=new Size(150,31);
			this.cbCustomer.TabIndex=5;
			this.cbCustomer.SelectedIndexChanged+=new EventHandler(this.cbCustomer_SelectedIndexChanged);
			this.cbCustomer.GotFocus+=new EventHandler(this.cbCustomer_GotFocus);
			this.cbDriver.DropDownStyle=ComboBoxStyle.DropDownList;
			this.cbDriver.Font=new Font("Microsoft Sans Serif",16F,FontStyle.Bold);
			this.cbDriver.ForeColor=Color.FromArgb(2, 51, 143);
			this.cbDriver.Items.Add("司机");
			this.cbDriver.Location=new Point(74,100);
			this.cbDriver.Name="cbDriver";
			this.cbDriver.Size=new Size(150,31);
			this.cbDriver.TabIndex=6;
			this.cbDriver.SelectedIndexChanged+=new EventHandler(this.cbDriver_SelectedIndexChanged);
			this.cbDriver.GotFocus+=new EventHandler(this.cbDriver_GotFocus);
			this.tBSerialNumber.BorderStyle=BorderStyle.None;
			this.tBSerialNumber.Font=new Font("Tahoma",12F,FontStyle.Bold);
			this.tBSerialNumber.Location=new Point(10,135);
			this.tBSerialNumber.Name="tBSerialNumber";
			this.tBSerialNumber.Size=new Size(138,26);
			this.tBSerialNumber.TabIndex=4;
			this.lbOrderNumber.BackColor=Color.White;
			this.lbOrderNumber.Font=new Font("Tahoma",14F,FontStyle.Regular);
			this.lbOrderNumber.ForeColor=Color.Red;
			this.lbOrderNumber.Location=new Point(10,166);
			this.lbOrderNumber.Name="lbOrderNumber";
			this.lbOrderNumber.Size=new Size(221,40);
			this.chbPrint.Location=new Point(10,242);
			this.chbPrint.Name="chbPrint";
			this.chbPrint.Size=new Size(23,20);
			this.chbPrint.TabIndex=35;
			this.chbPrint.Visible=false;
			this.lbTime.BackColor=Color.FromArgb(0, 154, 255);
			this.lbTime.ForeColor=Color.White;
			this.lbTime.Location=new Point(200,5);
			this.lbTime.Name="lbTime";
			this.lbTime.Size=new Size(40,14);
			this.lbTime.TextAlign=ContentAlignment.MiddleCenter;
			this.lbNameAndBranch.BackColor=Color.FromArgb(0, 126, 210);
			this.lbNameAndBranch.Font=new Font("NSimSun",11F,FontStyle.Regular);
			this.lbNameAndBranch.ForeColor=Color.White;
			this.lbNameAndBranch.Location=new Point(0,300);
			this.lbNameAndBranch.Name="lbNameAndBranch";
			this.lbNameAndBranch.Size=new Size(240,20);
			this.lbNameAndBranch.TextAlign=ContentAlignment.MiddleCenter;
			this.lbSuccessCwbNum.BackColor=Color.White;
			this.lbSuccessCwbNum.Font=new Font("Tahoma",12F,FontStyle.Bold);
			this.lbSuccessCwbNum.Location=new Point(107,268);
			this.lbSuccessCwbNum.Name="lbSuccessCwbNum";
			this.lbSuccessCwbNum.Size=new Size(124,21);
			this.pBAsync.Location=new Point(65,32);
			this.pBAsync.Name="pBAsync";
			this.pBAsync.Size=new Size(51,28);
			this.pBAsync.Click+=new EventHandler(this.pBAsync_Click);
			this.pBSync.Location=new Point(10,32);
			this.pBSync.Name="pBSync";
			this.pBSync.Size=new Size(51,28);
			this.pBSync.Click+=new EventHandler(this.pBSync_Click);
			this.pBCaps.Location=new Point(135,0);
			this.pBCaps.Name="pBCaps";
			this.pBCaps.Size=new Size(13,26);
			this.pBCaps.Visible=false;
			this.pBCaps.Click+=new EventHandler(this.pBCaps_Click);
			this.pBInputMode.Location=new Point(154,0);
			this.pBInputMode.Name="pBInputMode";
			this.pBInputMode.Size=new Size(13,26);
			this.pBInputMode.Click+=new EventHandler(this.pBInputMode_Click);
			this.pbSelectPrinter.Location=new Point(10,246);
			this.pbSelectPrinter.Name="pbSelectPrinter";
			this.pbSelectPrinter.Size=new Size(16,16);
			this.pbSelectPrinter.Click+=new EventHandler(this.pbSelectPrinter_Click);
			this.pBBT.Location=new Point(184,0);
			this.pBBT.Name="pBBT";
			this.pBBT.Size=new Size(16,26);
			this.pBBT.Click+=new EventHandler(this.pBBT_Click);
			this.pBWiFi.Location=new Point(167,0);
			this.pBWiFi.Name="pBWiFi";
			this.pBWiFi.Size=new Size(17,26);
			this.pBWiFi.Click+=new EventHandler(this.pBWiFi_Click);
			this.pBWareHouseFinishImportSubmit.Location=new Point(148,235);
			this.pBWareHouseFinishImportSubmit.Name="pBWareHouseFinishImportSubmit";
			this.pBWareHouseFinishImportSubmit.Size=new Size(81,29);
			this.pBWareHouseFinishImportSubmit.Click+=new EventHandler(this.pBWareHouseFinishImportSubmit_Click);
			this.pBMultiCwbNum.Location=new Point(156,211);
			this.pBMultiCwbNum.Name="pBMultiCwbNum";
			this.pBMultiCwbNum.Size=new Size(73,21);
			this.pBMultiCwbNum.Visible=false;
			this.pBMultiCwbNum.Click+=new EventHandler(this.pBMultiCwbNum_Click);
			this.pbCustomerDown.Location=new Point(190,69);
			this.pbCustomerDown.Name="pbCustomerDown";
			this.pbCustomerDown.Size=new Size(37,26);
			this.pbCustomerDown.Click+=new EventHandler(this.pbCustomerDown_Click);
			this.pbDriverDown.Location=new Point(190,100);
			this.pbDriverDown.Name="pbDriverDown";
			this.pbDriverDown.Size=new Size(37,26);
			this.pbDriverDown.Click+=new EventHandler(this.pbDriverDown_Click);
			this.pBImportExWeight.Location=new Point(108,211);
			this.pBImportExWeight.Name="pBImportExWeight";
			this.pBImportExWeight.Size=new Size(41,21);
			this.pBImportExWeight.Visible=false;
			this.pBImportExWeight.Click+=new EventHandler(this.pBImportExWeight_Click);
			this.pBImportExSize.Location=new Point(61,211);
			this.pBImportExSize.Name="pBImportExSize";
			this.pBImportExSize.Size=new Size(41,21);
			this.pBImportExSize.Visible=false;
			this.pBImportExSize.Click+=new EventHandler(this.pBImportExSize_Click);
			this.pBImportDamaged.Location=new Point(12,211);
			this.pBImportDamaged.Name="pBImportDamaged";
			this.pBImportDamaged.Size=new Size(41,21);
			this.pBImportDamaged.Visible=false;
			this.pBImportDamaged.Click+=new EventHandler(this.pBImportDamaged_Click);
			this.pBImportSubmit.Location=new Point(0,0);
			this.pBImportSubmit.Name="pBImportSubmit";
			this.pBImportSubmit.Size=new Size(240,320);
			this.pBCheckAsyncUD.Location=new Point(154,130);
			this.pBCheckAsyncUD.Name="pBCheckAsyncUD";
			this.pBCheckAsyncUD.Size=new Size(79,28);
			this.pBCheckAsyncUD.Visible=false;
			this.pBCheckAsyncUD.Click+=new EventHandler(this.pBCheckAsyncUD_Click);
			this.pBLoadOfflineData.Location=new Point(154,130);
			this.pBLoadOfflineData.Name="pBLoadOfflineData";
			this.pBLoadOfflineData.Size=new Size(79,28);
			this.pBLoadOfflineData.Click+=new EventHandler(this.pBLoadOfflineData_Click);
			this.AutoScaleDimensions=new SizeF(96F, 96F);
			this.AutoScaleMode=AutoScaleMode.Dpi;
			this.AutoScroll=true;
			base.ClientSize=new Size(240,320);
			base.Controls.Add(this.pBLoadOfflineData);
			base.Controls.Add(this.pBCheckAsyncUD);
			base.Controls.Add(this.pBAsync);
			base.Controls.Add(this.pBSync);
			base.Controls.Add(this.lbSuccessCwbNum);
			base.Controls.Add(this.pBCaps);
			base.Controls.Add(this.pBInputMode);
			base.Controls.Add(this.chbPrint);
			base.Controls.Add(this.pbSelectPrinter);
			base.Controls.Add(this.lbTime);
			base.Controls.Add(this.pBBT);
			base.Controls.Add(this.pBWiFi);
			base.Controls.Add(this.lbNameAndBranch);
			base.Controls.Add(this.pBWareHouseFinishImportSubmit);
			base.Controls.Add(this.pBMultiCwbNum);
			base.Controls.Add(this.pbCustomerDown);
			base.Controls.Add(this.pbDriverDown);
			base.Controls.Add(this.pBImportExWeight);
			base.Controls.Add(this.pBImportExSize);
			base.Controls.Add(this.pBImportDamaged);
			base.Controls.Add(this.lbOrderNumber);
			base.Controls.Add(this.tBSerialNumber);
			base.Controls.Add(this.cbDriver);
			base.Controls.Add(this.cbCustomer);
			base.Controls.Add(this.pBImportSubmit);
			base.FormBorderStyle=FormBorderStyle.None;
			base.KeyPreview=true;
			base.MaximizeBox=false;
			base.MinimizeBox=false;
			base.Name="ImportSubmitForm";
			this.Text="入库扫描";
			base.Load+=new EventHandler(this.ImportSubmitForm_Load);
			base.KeyDown+=new KeyEventHandler(this.ImportSubmitForm_KeyDown);
			base.ResumeLayout(false);
		}
		/// <summary>
		/// Keeps the login values for later use: strAuthToken goes with every HTTP call, and the
		/// user, real and branch names are passed on to LoadOffLineDataForm.
		/// </summary>
		public ImportSubmitForm(string strUName,string strAToken,string strRName,string strBName)
		{
			this.InitializeComponent();
			this.strUserName=strUName;
			this.strAuthToken=strAToken;
			this.strRealName=strRName;
			this.strBranchName=strBName;
			// The parts are joined with single spaces, e.g. company info "X", branch "B1" and name
			// "N" give "X B1 N".
			this.lbNameAndBranch.Text=string.Concat(new string[]
			{
				Win32Api.strCompanyInfo,
				" ",
				strBName,
				" ",
				strRName
			});
		}
		/// <summary>
		/// Sets the images, probes the device radios and keyboard mode, reads the saved settings,
		/// starts both background threads, and then offers to resume the stored count.
		/// </summary>
		private void ImportSubmitForm_Load(object sender,EventArgs e)
		{
			this.pBImportSubmit.Image=Properties.Resources.calmevia_bg_import_submit;
			this.pBImportDamaged.Image=Properties.Resources.calmevia_import_damaged;
			this.pBImportExSize.Image=Properties.Resources.calmevia_import_ex_size;
			this.pBImportExWeight.Image=Properties.Resources.calmevia_import_ex_weight;
			this.pBMultiCwbNum.Image=Properties.Resources.calmevia_import_multicwbnum;
			this.pBWareHouseFinishImportSubmit.Image=Properties.Resources.calmevia_branch_finishimport_submit;
			this.pBAsync.Image=Properties.Resources.calmevia_button_async_disable;
			this.pBSync.Image=Properties.Resources.calmevia_button_sync_enable;
			this.pBCheckAsyncUD.Image=Properties.Resources.calmevia_check_async_upload_data;
			this.pBLoadOfflineData.Image=Properties.Resources.calmevia_load_offline_data;            
			asyncEvent = new AutoResetEvent(false);
			// The two device branches differ only in which SDK they query. Any other device type
			// skips these probes, and the Wi-Fi, Bluetooth and input icons get no image here.
			if(Win32Api.strDeviceType == "UROVO")
			{
				try
				{
					if(Urovo.Device.GetWlanPowerStatus() == 1)
					{
						this.pBWiFi.Image=Properties.Resources.calmevia_button_wireless;
					}
					else
					{
						this.pBWiFi.Image=Properties.Resources.calmevia_button_wireless_closed;
					}
					// With Bluetooth already on, the icon shows connected only if jq_printer_open
					// succeeds. With it off, the module is enabled but the icon stays closed
					// either way, and only a failed enable raises a dialog.
					if(Urovo.Device.GetBthPowerStatus() == 1)
					{
						if(JQSDK_ZH.JQSDK_JPL.jq_printer_open(8, 115200) == false)
						{
							this.pBBT.Image=Properties.Resources.calmevia_button_bt_closed;
						}
						else
						{
							this.pBBT.Image=Properties.Resources.calmevia_button_bt;
						}
					}
					else
					{
						if(Urovo.Device.EnableBthModule() == false)
						{
							this.pBBT.Image=Properties.Resources.calmevia_button_bt_closed;
							new MessageErrorInfoForm("打开蓝牙模块失败","","确定","")
							{
								Location=new Point(20,89)
							}.ShowDialog();
						}
						else
						{
							this.pBBT.Image=Properties.Resources.calmevia_button_bt_closed;
						}
					}
				}
				catch(Exception)
				{
					this.pBWiFi.Image=Properties.Resources.calmevia_button_wireless_closed;
					this.pBBT.Image=Properties.Resources.calmevia_button_bt_closed;
				}
				try
				{
					// Mode 0, any unknown value and an exception all show the 123 icon.
					switch(Urovo.Device.GetKeyboardMode())
					{
					case 0:
						this.pBInputMode.Image=Properties.Resources.calmevia_button_input_123;
						break;
					case 1:
						this.pBInputMode.Image=Properties.Resources.calmevia_button_input_abc;
						break;
					case 2:
						this.pBInputMode.Image=Properties.Resources.calmevia_button_input_A;
						break;
					default:
						this.pBInputMode.Image=Properties.Resources.calmevia_button_input_123;
						break;
					}
				}
				catch(Exception)
				{
					this.pBInputMode.Image=Properties.Resources.calmevia_button_input_123;
				}
			}
			else
			{
				if(Win32Api.strDeviceType == "SEUIC")
				{
					try
					{
						// Mirrors the branch above with the D300SysUI calls: Wi-Fi state picks the
						// wireless icon, and Bluetooth state decides between trying the printer
						// and enabling the module.
						if(D300SysUI.GetWifiStatus() == true)
						{
							this.pBWiFi.Image=Properties.Resources.calmevia_button_wireless;
						}
						else
						{
							this.pBWiFi.Image=Properties.Resources.calmevia_button_wireless_closed;
						}
						if (D300SysUI.BTGetStatus() == 1)
						{
                            if (JQSDK_ZH.JQSDK_JPL.jq_printer_open(8, 115200) == false)
							{
								this.pBBT.Image = Properties.Resources.calmevia_button_bt_closed;
							}
							else
							{
								this.pBBT.Image = Properties.Resources.calmevia_button_bt;
							}
						}
                        else if (D300SysUI.BTEnable() == false)
						{
							this.pBBT.Image=Properties.Resources.calmevia_button_bt_closed;
							new MessageErrorInfoForm("打开蓝牙模块失败","","确定","")
							{
								Location=new Point(20,89)
							}.ShowDialog();
						}
						else
						{
							this.pBBT.Image=Properties.Resources.calmevia_button_bt_closed;
						}
					}
					catch(Exception)
					{
						this.pBWiFi.Image=Properties.Resources.calmevia_button_wireless_closed;
						this.pBBT.Image=Properties.Resources.calmevia_button_bt_closed;
					}
				}
			}
			this.pbDriverDown.Image=Properties.Resources.calmevia_import_down;
			this.pbCustomerDown.Image=Properties.Resources.calmevia_import_down;
			// Index 0 selects the placeholder items, meaning no customer and no driver; the change
			// also raises SelectedIndexChanged, which focuses the text box.
			this.cbCustomer.SelectedIndex=0;
			this.cbDriver.SelectedIndex=0;
			// Opened writable under HKLM. Each setting is read as an int, and only the value 1
			// turns its flag on, so any other value leaves that flag false.
			using (RegistryKey registryKey = Registry.LocalMachine.OpenSubKey("Software\\CALMEVIA30", true))
			{
				if ((int)registryKey.GetValue("SelectPlaySound") == 1)
				{
					bPlaySound = true;
				}
				if ((int)registryKey.GetValue("SelectPrint") == 1)
				{
					bPrint = true;
					chbPrint.Checked = true;
					this.pbSelectPrinter.Image = Properties.Resources.calmevia_import_selected;
				}
				else
				{
					chbPrint.Checked = false;
					this.pbSelectPrinter.Image = Properties.Resources.calmevia_import_no_selected;
				}
				if ((int)registryKey.GetValue("SelectPrintFee") == 1)
				{
					bPrintFee = true;
				}
				// The refresh thread is skipped under Win32Api.bVirtualMachineDebug. safeQuit and
				// the Escape key apply the same check before aborting it, so thTRDWifi is only
				// touched when it was created.
				if (Win32Api.bVirtualMachineDebug == false)
				{
					this.thTRDWifi = new Thread(new ThreadStart(this.WifiRSSIThread));
					this.thTRDWifi.IsBackground = true;
					this.thTRDWifi.Start();
				}
				// The quit watcher starts on every device and in debug mode too.
				this.thTRDQuit = new Thread(new ThreadStart(this.QuitThread));
				this.thTRDQuit.IsBackground = true;
				this.thTRDQuit.Start();
				this.tBSerialNumber.Focus();
				// GetHandledSerialNum keeps the success count for "P02" between runs. For example,
				// a stored 12 asks whether to continue: Yes shows 12, and No resets both the
				// storage and the label to 0. A stored 0 simply shows 0.
				int handledSerialNum = Win32Api.GetHandledSerialNum("P02");
				if(handledSerialNum > 0)
				{
					MessageErrorInfoForm messageErrorInfoForm = new MessageErrorInfoForm("上次操作未完成，是否继续？","","是","否");
					messageErrorInfoForm.Location=new Point(20,89);
					messageErrorInfoForm.ShowDialog();
					if(messageErrorInfoForm.bOK)
					{
						this.lbSuccessCwbNum.Text=handledSerialNum.ToString();
						return;
					}
					Win32Api.SetHandledSerialNum("P02",0);
					this.lbSuccessCwbNum.Text="0";
					return;
				}
				else
				{
					this.lbSuccessCwbNum.Text=handledSerialNum.ToString();
				}
			}
		}
		/// <summary>
		/// Blocks on the shared Win32Api.mQuitEvent; once it is signalled, safeQuit runs on this
		/// worker thread.
		/// </summary>
		private void QuitThread()
		{
			Win32Api.mQuitEvent.WaitOne();
			this.safeQuit();
		}
		/// <summary>
		/// Stops the refresh thread first, then closes. Close has to run on the UI thread, so a
		/// call from QuitThread goes through Invoke, and the direct call serves only callers
		/// already on the UI thread.
		/// </summary>
		private void safeQuit()
		{
			if(Win32Api.bVirtualMachineDebug==false)
			{
				this.thTRDWifi.Abort();
			}
			if(this.InvokeRequired)
			{
				ImportSubmitForm._SafeQuitCall method=delegate
				{
					base.Close();
				};
				base.Invoke(method);
				return;
			}
			base.Close();
		}
		/// <summary>
		/// Loops forever with a one-second pause, updating the time label in short time format and,
		/// by device type, the Wi-Fi and input-mode icons; it ends only when aborted.
		/// </summary>
		private void WifiRSSIThread()
		{
			while(true)
			{
				Thread.Sleep(1000);
				int wifiStrength;
				this.safeSetTimeText(DateTime.Now.ToString("t"));
				string deviceType;
				// A null device type skips the icon work, but the clock is still updated.
				if ((deviceType = Win32Api.strDeviceType) != null)
				{
					if (!(deviceType == "SEUIC"))
					{
						if (deviceType == "UROVO")
						{
							try
							{
								// Signal strength is read only while WLAN power is on; with it
								// off, the previous icon stays. 0 counts as disconnected, above
								// -55 as good, -55 to -75 inclusive as middle, and anything lower
								// as bad, e.g. -60 gives middle and -80 gives bad.
								if (Urovo.Device.GetWlanPowerStatus() == 1)
								{
									wifiStrength = Urovo.Device.GetWlanSignalStrength();
									if (wifiStrength == 0)
									{
										this.safeSetWifiPicture(Properties.Resources.calmevia_button_wireless_disconnected);
									}
									else if (wifiStrength > -55)
									{
										this.safeSetWifiPicture(Properties.Resources.calmevia_button_wireless_rssi_good);
                                    }
									else if (wifiStrength <= -55 && wifiStrength >= -75)
									{
										this.safeSetWifiPicture(Properties.Resources.calmevia_button_wireless_rssi_middle);
                                    }
                                    else
                                    {
                                        this.safeSetWifiPicture(Properties.Resources.calmevia_button_wireless_rssi_bad);
									}
								}
							}
							catch(Exception)
							{
							}
							try
							{
								switch(Urovo.Device.GetKeyboardMode())
								{
								case 0:
									this.safeSetInputModePicture(Properties.Resources.calmevia_button_input_123);
									break;
								case 1:
									this.safeSetInputModePicture(Properties.Resources.calmevia_button_input_abc);
									break;
								case 2:
									this.safeSetInputModePicture(Properties.Resources.calmevia_button_input_A);
									break;
								default:
									this.safeSetInputModePicture(Properties.Resources.calmevia_button_input_123);
									break;
								}
							}
							catch(Exception)
							{
								this.safeSetInputModePicture(Properties.Resources.calmevia_button_input_123);
							}
						}
					}
					else
					{
						try
						{
							// Here the strength is a level: 1 and 2 show bad, 3 shows middle, and
							// 4 or any other value shows good. A failed CheckNetworkStatus shows
							// disconnected, and with Wi-Fi off the icon is left unchanged.
							bool wifiStatus = D300SysUI.GetWifiStatus();
							if (wifiStatus == true)
							{
								if (D300SysUI.CheckNetworkStatus())
								{
									wifiStrength = D300SysUI.GetWifiStrength();
									if (wifiStrength == 1)
									{
										this.safeSetWifiPicture(Properties.Resources.calmevia_button_wireless_rssi_bad);
									}
									else if (wifiStrength == 2)
									{
                                        this.safeSetWifiPicture(Properties.Resources.calmevia_button_wireless_rssi_bad);
                                    }
									else if (wifiStrength == 3)
									{
										this.safeSetWifiPicture(Properties.Resources.calmevia_button_wireless_rssi_middle);
                                    }
                                    else if (wifiStrength == 4)
                                    {
                                        this.safeSetWifiPicture(Properties.Resources.calmevia_button_wireless_rssi_good);
									}
									else
									{
										this.safeSetWifiPicture(Properties.Resources.calmevia_button_wireless_rssi_good);
                                    }
                                }
                                else
                                {
                                    this.safeSetWifiPicture(Properties.Resources.calmevia_button_wireless_disconnected);
								}
							}
						}
						catch(Exception)
						{
						}
						// Refreshes bCP from the Caps Lock state on the UI thread before the input
						// method is read, so case 3 below sees the current value.
						this.safeClickButton();
						try
						{
							int currentIM = D300SysUI.GetCurrentIM();
							// Each matched case ends with continue, which restarts the while loop;
							// only an unmatched value reaches the 123 fallback after the switch.
							switch (currentIM)
							{
								case 1:
									this.safeSetInputModePicture(Properties.Resources.calmevia_button_input_123);
									continue;
								case 2:
									this.safeSetInputModePicture(Properties.Resources.calmevia_button_input_A);
									continue;
								case 3:
									if (bCP == true)
									{
										this.safeSetInputModePicture(Properties.Resources.calmevia_button_input_A);
									}
									else
									{
										this.safeSetInputModePicture(Properties.Resources.calmevia_button_input_abc);
									}
									continue;
								case 4:
									this.safeSetInputModePicture(Properties.Resources.calmevia_button_input_handwrite);
									continue;
							}
							this.safeSetInputModePicture(Properties.Resources.calmevia_button_input_123);
						}
						catch(Exception)
						{
							this.safeSetInputModePicture(Properties.Resources.calmevia_button_input_123);
						}
					}
				}
			}
		}
		/// <summary>
		/// Like the other safe* setters, it uses Invoke when called from a background thread, which
		/// blocks the caller until the UI thread has applied the value, and it sets the property
		/// directly on the UI thread.
		/// </summary>
		private void safeSetInputModePicture(Bitmap bmpFile)
		{
			if(this.pBInputMode.InvokeRequired)
			{
				ImportSubmitForm._SafeSetInputModePictureCall method=delegate(Bitmap bmpfile)
				{
					this.pBInputMode.Image=bmpfile;
				};
				this.pBInputMode.Invoke(method,new object[]
				{
					bmpFile
				});
				return;
			}
			this.pBInputMode.Image=bmpFile;
		}
		private void safeSetWifiPicture(Bitmap bmpFile)
		{
			if(this.pBWiFi.InvokeRequired)
			{
				ImportSubmitForm._SafeSetWifiPictureCall method=delegate(Bitmap bmpfile)
				{
					this.pBWiFi.Image=bmpfile;
				};
				this.pBWiFi.Invoke(method,new object[]
				{
					bmpFile
				});
				return;
			}
			this.pBWiFi.Image=bmpFile;
		}
		private void safeSetTimeText(string strText)
		{
			if(this.lbTime.InvokeRequired)
			{
				ImportSubmitForm._SafeSetTimeTextCall method=delegate(string strtext)
				{
					this.lbTime.Text=strtext;
				};
				this.lbTime.Invoke(method,new object[]
				{
					strText
				});
				return;
			}
			this.lbTime.Text=strText;
		}
		/// <summary>
		/// Resubmits the last entered number with a remark ID and returns true only when a reply
		/// arrived and parsed; the click handlers ignore the result. It uses the customer and
		/// driver IDs stored by the last Enter press, not the current combo selections.
		/// </summary>
		private bool HandleWarehouseImportSubmitForreMark(string strMarkID)
		{
			XmlDocument xmlDocument = null;
			XmlNodeList xmlNodeList = null;
			string strErrorInfo = "";
			string strPrintInfo = "";
			string strShouldShock = "";
			string strWavPath = "";
			string strMultiCwbNum = "0";
			if (this.strLastCWB == "")
			{
				return false;
			}
			// Remark "4" first asks for a count, and cancelling that prompt ends without a
			// request; every other remark sends multicwbnum=0.
			if (strMarkID == "4")
			{
				EnterNum enterNum = new EnterNum("请输入件数：");
				enterNum.Location = new Point(20, 89);
				enterNum.ShowDialog();
				if (enterNum.bOK)
				{
					strMultiCwbNum = enterNum.strNum;
				}
				else
				{
					return false;
				}
			}
			// For example, customer "17" and no driver give the key "17_0__P02" and a request such
			// as &requestparam=warehouseimport_submit_forremark&cwb=N&csremarkid=2&multicwbnum=0.
			this.strBatchNoKey = this.strCustomerIDsumbit + "_0_" + this.strDriverIDsumbit + "_P02";
			this.strParam = PARAM_SEPARATOR + "warehouseimport_submit_forremark" + PARAM_CWB_SEPARATOR + this.strLastCWB + PARAM_MARK_SEPARATOR + strMarkID + "&multicwbnum=" + strMultiCwbNum;
			this.strHttpResponse = Win32Api.HttpSubmitRequest(this.strBatchNoKey, this.strAuthToken, this.strParam, 10000, true);
			// An empty reply returns false without any message.
			if (this.strHttpResponse.Length == 0)
			{
				return false;
			}
			try
			{
				xmlDocument = new XmlDocument();
				xmlDocument.LoadXml(this.strHttpResponse);
				this.HandleSubmitSuccess(ref strErrorInfo, ref strPrintInfo, ref strShouldShock, ref strWavPath, xmlDocument, ref xmlNodeList);
				return true;
			}
			catch (Exception ex)
			{
				// The dialog is skipped only when the exception message equals
				// "ThreadAbortException"; every other failure shows its message and stack trace
				// and returns false.
				if (ex.Message != "ThreadAbortException")
				{
					new MessageErrorInfoForm(ex.Message.ToString(), ex.Message + "\r\n" + ex.StackTrace + "\r\n", "确定", "")
					{
						Location = new Point(20, 89)
					}.ShowDialog();
				}
				return false;
			}
		}
		/// <summary>
		/// The four remark buttons pass the IDs "1" to "4". ImportSubmit shows them only after a
		/// "000000" reply.
		/// </summary>
		private void pBImportDamaged_Click(object sender,EventArgs e)
		{
			this.HandleWarehouseImportSubmitForreMark("1");
		}
		private void pBImportExSize_Click(object sender,EventArgs e)
		{
			this.HandleWarehouseImportSubmitForreMark("2");
		}
		private void pBImportExWeight_Click(object sender,EventArgs e)
		{
			this.HandleWarehouseImportSubmitForreMark("3");
		}
		private void pBMultiCwbNum_Click(object sender,EventArgs e)
		{
			this.HandleWarehouseImportSubmitForreMark("4");
		}
        /// <summary>
        /// Fetches the list and appends one combo item per customer element that has a customerid
        /// child, storing the ID at the matching position in pstrCustomerID. Elements without an ID
        /// add no item and leave a trailing null slot, because the array is sized by the total
        /// element count. A missing customername adds the text "空", so positions still match. A
        /// parse error returns false, possibly after some items were already added.
        /// </summary>
        private bool GetCustomerList()
        {
            XmlDocument xmlDocument = null;
            XmlNodeList xmlNodeList = null;
            XmlDocument xmlDocument2 = null;
            XmlNodeList xmlNodeList2 = null;
            string strBatchNoKey = "0_0_0_P02";
            strParam = PARAM_SEPARATOR + "selectcustomerlist";
            strHttpResponse = Win32Api.HttpSubmitRequest(strBatchNoKey, strAuthToken, strParam, 20000, true);
            if (strHttpResponse.Length == 0)
            {
                return false;
            }
            try
            {
                xmlDocument = new XmlDocument();
                xmlDocument.LoadXml(strHttpResponse);
                int num = 0;
                xmlNodeList = xmlDocument.GetElementsByTagName("customer");
                pstrCustomerID = new string[xmlNodeList.Count];
                foreach (XmlNode xmlNode in xmlNodeList)
                {
                    xmlDocument2 = new XmlDocument();
                    xmlDocument2.LoadXml(xmlNode.OuterXml);
                    xmlNodeList2 = xmlDocument2.GetElementsByTagName("customerid");
                    if (xmlNodeList2.Count != 0)
                    {
                        // If one customer has several customerid children, the last one wins.
                        foreach (XmlNode xmlNode2 in xmlNodeList2)
                        {
                            pstrCustomerID[num] = xmlNode2.InnerText;
                        }
                        xmlNodeList2 = xmlDocument2.GetElementsByTagName("customername");
                        if (xmlNodeList2.Count == 0)
                        {
                            this.cbCustomer.Items.Add("空");
                        }
                        else
                        {
                            foreach (XmlNode xmlNode3 in xmlNodeList2)
                            {
                                this.cbCustomer.Items.Add(xmlNode3.InnerText);
                            }
                        }
                        num++;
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
        /// Same flow as GetCustomerList, using the user, userid and username tags to fill cbDriver
        /// and pstrDriverID.
        /// </summary>
        private bool GetDriverList()
        {
            XmlDocument xmlDocument = null;
            XmlNodeList xmlNodeList = null;
            XmlDocument xmlDocument2 = null;
            XmlNodeList xmlNodeList2 = null;
            string strBatchNoKey = "0_0_0_P02";
            strParam = PARAM_SEPARATOR + "selectdriverlist";
            strHttpResponse = Win32Api.HttpSubmitRequest(strBatchNoKey, strAuthToken, strParam, 10000, true);
            if (strHttpResponse.Length == 0)
            {
                return false;
            }
            try
            {
                xmlDocument = new XmlDocument();
                xmlDocument.LoadXml(strHttpResponse);
                int num = 0;
                xmlNodeList = xmlDocument.GetElementsByTagName("user");
                pstrDriverID = new string[xmlNodeList.Count];
                foreach (XmlNode xmlNode in xmlNodeList)
                {
                    xmlDocument2 = new XmlDocument();
                    xmlDocument2.LoadXml(xmlNode.OuterXml);
                    xmlNodeList2 = xmlDocument2.GetElementsByTagName("userid");
                    if (xmlNodeList2.Count != 0)
                    {
                        foreach (XmlNode xmlNode2 in xmlNodeList2)
                        {
                            pstrDriverID[num] = xmlNode2.InnerText;
                        }
                        xmlNodeList2 = xmlDocument2.GetElementsByTagName("username");
                        if (xmlNodeList2.Count == 0)
                        {
                            this.cbDriver.Items.Add("空");
                        }
                        else
                        {
                            foreach (XmlNode xmlNode3 in xmlNodeList2)
                            {
                                this.cbDriver.Items.Add(xmlNode3.InnerText);
                            }
                        }
                        num++;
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
		/// The fetch finishes before SendMessage, so any new names are already in cbCustomer when
		/// the message reaches it.
		/// </summary>
		private void pbCustomerDown_Click(object sender,EventArgs e)
		{
			if (!this.bCustomerListReady && this.GetCustomerList())
			{
				this.bCustomerListReady = true;
			}
			Win32Api.SendMessage(this.cbCustomer.Handle,335,1,0);
		}
		private void pbDriverDown_Click(object sender,EventArgs e)
		{
			if (!this.bDriverListReady && this.GetDriverList())
			{
				this.bDriverListReady = true;
			}
			Win32Api.SendMessage(this.cbDriver.Handle,335,1,0);
		}
		/// <summary>
		/// Submits one number. In sync mode the reply's statuscode decides the count and the remark
		/// buttons; in async mode the request string is queued with its batch key and nothing is
		/// sent. The text box is cleared afterwards, except when the sync request failed but the
		/// link probe still answered.
		/// </summary>
		private void ImportSubmit(string strCID, string strDID, string strNumber)
		{
			XmlDocument xmlDocument = null;
			XmlNodeList xmlNodeList = null;
			string strBatchNoKey = strCID + "_0_" + strDID + "_P02";
			string strErrorInfo = "";
			string strPrintInfo = "";
			string strShouldShock = "";
			string strWavPath = "";
			string strCustomerSeparator = "&customerid=";
			string strDriverSeparator = "&driverid=";
			// For customer "17" and no driver:
			// &requestparam=warehouseimport_submit&cwb=ABC123&customerid=17&driverid=
			this.strParam = PARAM_SEPARATOR + "warehouseimport_submit" + PARAM_CWB_SEPARATOR + strNumber + strCustomerSeparator + strCID + strDriverSeparator + strDID;
            if (this.bSync)
			{
				this.strHttpResponse = Win32Api.HttpSubmitRequest(strBatchNoKey, this.strAuthToken, this.strParam, 10000, true);
				if (this.strHttpResponse.Length == 0)
				{
					// An empty reply may mean a server fault rather than a dropped link, so a
					// second short probe decides. Only if that probe also fails does the form
					// switch to async mode and queue this waybill. If the probe succeeds, an error
					// is shown and the scan is kept for a retry.
					if (Win32Api.HttpSubmitRequestTime(5000, true).Length == 0)
					{
						new MessageErrorInfoForm("网络断开,进入异步模式!", "", "确定", "")
						{
							Location = new Point(20, 89)
						}.ShowDialog();
						this.safeClickAsyncButton();
						string strSaveResult = Win32Api.SaveAsyncOperateTypeAndSerialNumber("P02", this.strcwbsumbit, strBatchNoKey, this.strAuthToken, this.strParam);
						if (strSaveResult != "")
						{
							new MessageErrorInfoForm(strSaveResult, "", "确定", "")
							{
								Location = new Point(20, 89)
							}.ShowDialog();
						}
						else
						{
							this.safeSetOrderNumberText("单号：" + this.strcwbsumbit + "已提交后台异步提交");
						}
					}
					else
					{
						MessageErrorInfoForm retryErrorInfoForm = new MessageErrorInfoForm("提交失败,请重试!", "", "确定", "");
						retryErrorInfoForm.Location = new Point(20, 89);
						retryErrorInfoForm.ShowDialog();
						return;
					}
					this.tBSerialNumber.Text = "";
					return;
				}
				try
				{
					xmlDocument = new XmlDocument();
					xmlDocument.LoadXml(this.strHttpResponse);
					// The last statuscode element wins; without one, the field keeps the value
					// from the previous submit.
					xmlNodeList = xmlDocument.GetElementsByTagName("statuscode");
					foreach (XmlNode xmlNode in xmlNodeList)
					{
						this.strStatusCode = xmlNode.InnerText;
					}
					this.lbOrderNumber.Text = "";
					// On "000000" the stored count goes up by one (e.g. 4 becomes 5), the label
					// shows the re-read value, and the remark buttons appear; any other code hides
					// them again.
					if (this.strStatusCode == "000000")
					{
						Win32Api.SetHandledSerialNum("P02", Win32Api.GetHandledSerialNum("P02") + 1);
						this.lbSuccessCwbNum.Text = Win32Api.GetHandledSerialNum("P02").ToString();
						this.safeSetDamagedVisable(true);
						this.safeSetExSizeVisable(true);
						this.safeSetExWeightVisable(true);
						this.safeSetMultiCwbNumVisable(true);
					}
					else
					{
						this.safeSetDamagedVisable(false);
						this.safeSetExSizeVisable(false);
						this.safeSetExWeightVisable(false);
						this.safeSetMultiCwbNumVisable(false);
					}
					// Runs for every parsed reply, not only for successful ones, so server error
					// text, print jobs and popups apply to rejected numbers as well.
					this.HandleSubmitSuccess(ref strErrorInfo, ref strPrintInfo, ref strShouldShock, ref strWavPath, xmlDocument, ref xmlNodeList);
				}
				catch (Exception ex)
				{
					if (ex.Message != "ThreadAbortException")
					{
						new MessageErrorInfoForm(ex.Message.ToString(), ex.Message + "\r\n" + ex.StackTrace + "\r\n", "确定", "")
						{
							Location = new Point(20, 89)
						}.ShowDialog();
					}
				}
			}
			else
			{
				// A non-empty return is an error text to show; an empty one means the request was
				// stored.
				string strSaveResult = Win32Api.SaveAsyncOperateTypeAndSerialNumber("P02", strNumber, strBatchNoKey, this.strAuthToken, this.strParam);
				if (strSaveResult != "")
				{
					new MessageErrorInfoForm(strSaveResult, "", "确定", "")
					{
						Location = new Point(20, 89)
					}.ShowDialog();
				}
				else
				{
					this.safeSetOrderNumberText("单号：" + strNumber + "已提交后台异步提交");
				}
			}
			this.tBSerialNumber.Text = "";
		}
		/// <summary>
		/// Enter with an empty box does nothing. Otherwise the number is stored in both
		/// strcwbsumbit and strLastCWB, and the combo selections are mapped to IDs before
		/// submitting.
		/// </summary>
		private void ImportSubmitForm_KeyDown(object sender,KeyEventArgs e)
		{
			switch (e.KeyCode)
			{
			case Keys.Return:
				this.strcwbsumbit=this.tBSerialNumber.Text;
				if(this.strcwbsumbit=="")
				{
					return;
				}
				this.strLastCWB=this.tBSerialNumber.Text;
				if(this.cbCustomer.SelectedIndex==0)
				{
					this.strCustomerIDsumbit="";
				}
				else
				{
					// Index 0 is the placeholder and maps to an empty ID; index n maps to entry n
					// - 1, e.g. the third customer name, at index 3, gives pstrCustomerID[2].
					this.strCustomerIDsumbit=this.pstrCustomerID[this.cbCustomer.SelectedIndex-1];
				}
				if(this.cbDriver.SelectedIndex==0)
				{
					this.strDriverIDsumbit="";
				}
				else
				{
					this.strDriverIDsumbit=this.pstrDriverID[this.cbDriver.SelectedIndex-1];
				}
				ImportSubmit(strCustomerIDsumbit,strDriverIDsumbit,strcwbsumbit);
				break;
			// Aborts both background threads before closing, with the same debug-mode check that
			// safeQuit uses for the refresh thread.
			case Keys.Escape:
				if (!Win32Api.bVirtualMachineDebug)
				{
					this.thTRDWifi.Abort();
				}
				this.thTRDQuit.Abort();
				base.Close();
				break;
			// F11 and F12 both toggle the soft input panel and keep the shared Win32Api.bSIP flag
			// in step with it.
			case Keys.F11:
			case Keys.F12:
				if (!Win32Api.bSIP)
				{
					Win32Api.SipShowIM(Win32Api.SIPF_ON);
					Win32Api.bSIP = true;
					break;
				}
				Win32Api.SipShowIM(Win32Api.SIPF_OFF);
				Win32Api.bSIP = false;
				break;
			}
		}
		/// <summary>
		/// Runs on a worker thread started from a popup choice and fetches the given URL directly.
		/// It writes labels only through the safe* setters, uses a local strStatusCode so the field
		/// used by ImportSubmit is untouched, and counts a "000000" reply like a normal submit. Its
		/// reply goes back into HandleSubmitSuccess, so a reply carrying another popupConfig leads
		/// to a further popup and request.
		/// </summary>
		private void HttpSubmitRequestThread(string strUrl)
		{
			XmlDocument xmlDocument = null;
			XmlNodeList xmlNodeList = null;
			string strErrorInfo = "";
			string strPrintInfo = "";
			string strShouldShock = "";
			string strWavPath = "";
			string strStatusCode = "";
			string strHttpResponse=Win32Api.HttpSubmitRequestURL(strUrl,this.strAuthToken,10000);
			// An empty reply ends the thread silently.
			if(strHttpResponse.Length==0)
			{
				return;
			}
			try
			{
				xmlDocument=new XmlDocument();
				xmlDocument.LoadXml(strHttpResponse);
				xmlNodeList=xmlDocument.GetElementsByTagName("statuscode");
				foreach(XmlNode xmlNode in xmlNodeList)
				{
					strStatusCode=xmlNode.InnerText;
				}
				this.safeSetOrderNumberText("");
				if(strStatusCode=="000000")
				{
					Win32Api.SetHandledSerialNum("P02",Win32Api.GetHandledSerialNum("P02")+1);
					this.safeSetFinishSubmitInfoText(Win32Api.GetHandledSerialNum("P02").ToString());
				}
				this.HandleSubmitSuccess(ref strErrorInfo,ref strPrintInfo,ref strShouldShock,ref strWavPath,xmlDocument,ref xmlNodeList);
			}
			catch(Exception ex)
			{
				if(ex.Message!="ThreadAbortException")
				{
					new MessageErrorInfoForm(ex.Message.ToString(),ex.Message+"\r\n"+ex.StackTrace+"\r\n","确定","")
					{
						Location=new Point(20,89)
					}.ShowDialog();
				}
			}
		}
		/// <summary>
		/// Reads optional elements from anywhere in the reply with GetElementsByTagName, so their
		/// nesting does not matter, and an absent element does nothing. The ref strings end up
		/// holding the last value found for each element, and xnList is left at the last list
		/// queried.
		/// </summary>
		private void HandleSubmitSuccess(ref string strErrorInfo,ref string strPrintInfo,ref string strShouldShock,ref string strWavPath,XmlDocument xmldoc,ref XmlNodeList xnList)
		{
			string strCancelText = "";
			string strCancelUrl = "";
			string strOKText = "";
			string strOKUrl = "";
			string strText = "";
			xnList = xmldoc.GetElementsByTagName("errorinfo");
			// Each errorinfo turns the label red and shows its text; with several, the last one
			// stays on screen.
			foreach (XmlNode xmlNode in xnList)
			{
				strErrorInfo = xmlNode.InnerText;
				this.safeSetOrderNumberColor(Color.Red);
				this.safeSetOrderNumberText(strErrorInfo);
			}
			xnList = xmldoc.GetElementsByTagName("printinfo");
			foreach (XmlNode xmlNode in xnList)
			{
				strPrintInfo = xmlNode.InnerText;
				// Each non-empty printinfo is printed, but only while bPrint is on.
				if (!(strPrintInfo == "") && bPrint)
				{
					Win32Api.PrintInfomation(strPrintInfo, "");
				}
			}
			xnList = xmldoc.GetElementsByTagName("shouldShock");
			foreach (XmlNode xmlNode in xnList)
			{
				strShouldShock = xmlNode.InnerText;
				// Vibration runs on its own background thread, so this method does not wait for
				// it.
				if (strShouldShock == "true")
				{
					new Thread(new ThreadStart(Win32Api.VibrateDevice))
					{
						IsBackground = true
					}.Start();
				}
			}
			xnList = xmldoc.GetElementsByTagName("wavPath");
			foreach (XmlNode xmlNode in xnList)
			{
				strWavPath = xmlNode.InnerText;
				if (bPlaySound)
				{
					string strDetailInfo = "";
					// DownloadWavFile fills strDetailInfo with the name appended to the folder to
					// build the play path. A failed download, or an exception during playback,
					// means nothing is played.
					if (Win32Api.DownloadWavFile(strWavPath, "\\ResidentFlash\\CALMEVIA30\\", strAuthToken, ref strDetailInfo, false))
					{
						try
						{
							SoundPlayer soundPlayer = new SoundPlayer("\\ResidentFlash\\CALMEVIA30\\" + strDetailInfo);
							soundPlayer.Play();
						}
						catch(Exception)
						{
						}
					}
				}
			}
			xnList = xmldoc.GetElementsByTagName("popupConfig");
			// Only the presence of popupConfig matters. The texts and URLs are again searched
			// across the whole reply, the last match wins and missing ones stay empty, e.g. a
			// reply with okUrl but no cancelUrl sends a request only when OK is chosen.
			if (xnList.Count != 0)
			{
				xnList = xmldoc.GetElementsByTagName("cancelText");
				foreach (XmlNode xmlNode in xnList)
				{
					strCancelText = xmlNode.InnerText;
				}
				xnList = xmldoc.GetElementsByTagName("cancelUrl");
				foreach (XmlNode xmlNode in xnList)
				{
					strCancelUrl = xmlNode.InnerText;
				}
				xnList = xmldoc.GetElementsByTagName("okText");
				foreach (XmlNode xmlNode in xnList)
				{
					strOKText = xmlNode.InnerText;
				}
				xnList = xmldoc.GetElementsByTagName("okUrl");
				foreach (XmlNode xmlNode in xnList)
				{
					strOKUrl = xmlNode.InnerText;
				}
				xnList = xmldoc.GetElementsByTagName("text");
				foreach (XmlNode xmlNode in xnList)
				{
					strText = xmlNode.InnerText;
				}
				MessageErrorInfoForm messageErrorInfoForm = new MessageErrorInfoForm(strText, "", strOKText, strCancelText);
				messageErrorInfoForm.Location = new Point(20, 89);
				messageErrorInfoForm.ShowDialog();
				// OK sends okUrl and Cancel sends cancelUrl, each on a background thread; an empty
				// URL sends nothing.
				if (messageErrorInfoForm.bOK)
				{
					if (strOKUrl != "")
					{
						Thread thread = null;
						// The popup's chosen URL is passed to the worker thread.
						thread = new Thread(new ThreadStart(() => this.HttpSubmitRequestThread(strOKUrl)));
						thread.IsBackground = true;
						thread.Start();
						return;
					}
				}
				else
				{
					if (strCancelUrl != "")
					{
						Thread thread2 = null;
						thread2 = new Thread(new ThreadStart(() => this.HttpSubmitRequestThread(strCancelUrl)));
						thread2.IsBackground = true;
						thread2.Start();
					}
				}
			}
		}
		/// <summary>
		/// Focusing the combo triggers the same one-time load as the arrow button.
		/// </summary>
		private void cbCustomer_GotFocus(object sender,EventArgs e)
		{
			if (!this.bCustomerListReady && this.GetCustomerList())
			{
				this.bCustomerListReady = true;
			}
		}
		private void cbDriver_GotFocus(object sender,EventArgs e)
		{
			if (!this.bDriverListReady && this.GetDriverList())
			{
				this.bDriverListReady = true;
			}
		}
		/// <summary>
		/// Returns focus to the text box so the next scan lands in it.
		/// </summary>
		private void cbCustomer_SelectedIndexChanged(object sender,EventArgs e)
		{
			this.tBSerialNumber.Focus();
		}
		private void cbDriver_SelectedIndexChanged(object sender,EventArgs e)
		{
			this.tBSerialNumber.Focus();
		}
		/// <summary>
		/// Picks a font size from a display width in which characters above code 255 count as two
		/// and all others as one: up to 10 gives 24pt, 11 to 14 gives 18pt, 15 to 16 gives 16pt, 17
		/// to 20 gives 14pt, and more gives 12pt. For example, "ABC123" (width 6) uses 24pt, and
		/// "单号：" plus a ten-digit number (6 + 10 = 16) uses 16pt. An empty string has width 0,
		/// matches no range and keeps the current font.
		/// </summary>
		private void safeSetOrderNumberText(string strText)
		{
			int iStr1Len = 0;
			for(int i=0;i<strText.Length;i++)
			{
				if(strText[i]>255)
				{
					iStr1Len+=2;
				}
				else
				{
					iStr1Len++;
				}
			}
			// The width is computed on the calling thread and captured by the delegate, which
			// repeats the same size ladder on the UI thread.
			if(this.lbOrderNumber.InvokeRequired)
			{
				ImportSubmitForm._SafeSetOrderNumberTextCall method=delegate(string strtext)
				{
					if(iStr1Len>0&&iStr1Len<=10)
					{
						this.lbOrderNumber.Font=new Font("Tahoma",24F,FontStyle.Regular);
					}
					else
					{
						if(iStr1Len>10&&iStr1Len<=14)
						{
							this.lbOrderNumber.Font=new Font("Tahoma",18F,FontStyle.Regular);
						}
						else
						{
							if(iStr1Len>14&&iStr1Len<=16)
							{
								this.lbOrderNumber.Font=new Font("Tahoma",16F,FontStyle.Regular);
							}
							else
							{
								if(iStr1Len>16&&iStr1Len<=20)
								{
									this.lbOrderNumber.Font=new Font("Tahoma",14F,FontStyle.Regular);
								}
								else
								{
									if(iStr1Len>20)
									{
										this.lbOrderNumber.Font=new Font("Tahoma",12F,FontStyle.Regular);
									}
								}
							}
						}
					}
					this.lbOrderNumber.Text=strtext;
				};
				this.lbOrderNumber.Invoke(method,new object[]
				{
					strText
				});
				return;
			}
			if(iStr1Len>0&&iStr1Len<=10)
			{
				this.lbOrderNumber.Font=new Font("Tahoma",24F,FontStyle.Regular);
			}
			else
			{
				if(iStr1Len>10&&iStr1Len<=14)
				{
					this.lbOrderNumber.Font=new Font("Tahoma",18F,FontStyle.Regular);
				}
				else
				{
					if(iStr1Len>14&&iStr1Len<=16)
					{
						this.lbOrderNumber.Font=new Font("Tahoma",16F,FontStyle.Regular);
					}
					else
					{
						if(iStr1Len>16&&iStr1Len<=20)
						{
							this.lbOrderNumber.Font=new Font("Tahoma",14F,FontStyle.Regular);
						}
						else
						{
							if(iStr1Len>20)
							{
								this.lbOrderNumber.Font=new Font("Tahoma",12F,FontStyle.Regular);
							}
						}
					}
				}
			}
			this.lbOrderNumber.Text=strText;
		}
		private void safeSetOrderNumberColor(Color CLR)
		{
			if(this.lbOrderNumber.InvokeRequired)
			{
				ImportSubmitForm._SafeSetOrderNumberColorCall method=delegate(Color clr)
				{
					this.lbOrderNumber.ForeColor=clr;
				};
				this.lbOrderNumber.Invoke(method,new object[]
				{
					CLR
				});
				return;
			}
			this.lbOrderNumber.ForeColor=CLR;
		}
		private void safeSetDamagedVisable(bool bVisable)
		{
			if(this.pBImportDamaged.InvokeRequired)
			{
				ImportSubmitForm._SafeSetDamagedVisableCall method=delegate(bool bvisable)
				{
					this.pBImportDamaged.Visible=bvisable;
				};
				this.pBImportDamaged.Invoke(method,new object[]
				{
					bVisable
				});
				return;
			}
			this.pBImportDamaged.Visible=bVisable;
		}
		private void safeSetExSizeVisable(bool bVisable)
		{
			if(this.pBImportExSize.InvokeRequired)
			{
				ImportSubmitForm._SafeSetExSizeVisableCall method=delegate(bool bvisable)
				{
					this.pBImportExSize.Visible=bvisable;
				};
				this.pBImportExSize.Invoke(method,new object[]
				{
					bVisable
				});
				return;
			}
			this.pBImportExSize.Visible=bVisable;
		}
		private void safeSetExWeightVisable(bool bVisable)
		{
			if(this.pBImportExWeight.InvokeRequired)
			{
				ImportSubmitForm._SafeSetExWeightVisableCall method=delegate(bool bvisable)
				{
					this.pBImportExWeight.Visible=bvisable;
				};
				this.pBImportExWeight.Invoke(method,new object[]
				{
					bVisable
				});
				return;
			}
			this.pBImportExWeight.Visible=bVisable;
		}
		private void safeSetMultiCwbNumVisable(bool bVisable)
		{
			if(this.pBMultiCwbNum.InvokeRequired)
			{
				ImportSubmitForm._SafeSetMultiCwbNumVisableCall method=delegate(bool bvisable)
				{
					this.pBMultiCwbNum.Visible=bvisable;
				};
				this.pBMultiCwbNum.Invoke(method,new object[]
				{
					bVisable
				});
				return;
			}
			this.pBMultiCwbNum.Visible=bVisable;
		}
		private void safeSetWareHouseFinishImportSubmitVisable(bool bVisable)
		{
			if(this.pBWareHouseFinishImportSubmit.InvokeRequired)
			{
				ImportSubmitForm._SafeSetWareHouseFinishImportSubmitVisableCall method=delegate(bool bvisable)
				{
					this.pBWareHouseFinishImportSubmit.Visible=bvisable;
				};
				this.pBWareHouseFinishImportSubmit.Invoke(method,new object[]
				{
					bVisable
				});
				return;
			}
			this.pBWareHouseFinishImportSubmit.Visible=bVisable;
		}
		/// <summary>
		/// Only resets the stored "P02" count and its label; no request is sent.
		/// </summary>
		private void pBWareHouseFinishImportSubmit_Click(object sender,EventArgs e)
		{
            Win32Api.SetHandledSerialNum("P02", 0);
			this.lbSuccessCwbNum.Text="0";
		}
		/// <summary>
		/// The strCID and strDID arguments are overwritten by the current combo selections before
		/// use, with the same placeholder mapping as the Enter handler. It sends a
		/// warehouse_finishimport_submit request and passes any parsed reply to
		/// HandleSubmitSuccess; an empty reply returns before bScanOrder is cleared.
		/// </summary>
		private void FinishImportSubmit(string strCID,string strDID)
		{
			XmlDocument xmlDocument = null;
			XmlNodeList xmlNodeList = null;
			if(this.cbCustomer.SelectedIndex==0)
			{
				strCID="";
			}
			else
			{
				strCID=this.pstrCustomerID[this.cbCustomer.SelectedIndex-1];
			}
			if(this.cbDriver.SelectedIndex==0)
			{
				strDID="";
			}
			else
			{
				strDID=this.pstrDriverID[this.cbDriver.SelectedIndex-1];
			}
            string strBatchNoKey = strCID + "_0_" + strDID + "_P02";
			string strErrorInfo = "";
			string strPrintInfo = "";
			string strShouldShock = "";
			string strWavPath = "";
			string strCustomerSeparator = "&customerid=";
			string strDriverSeparator = "&driverid=";
			this.strParam=PARAM_SEPARATOR+"warehouse_finishimport_submit"+strCustomerSeparator+strCID+strDriverSeparator+strDID;
			this.strHttpResponse=Win32Api.HttpSubmitRequest(strBatchNoKey,this.strAuthToken,this.strParam,10000,true);
			if(this.strHttpResponse.Length==0)
			{
				return;
			}
			try
			{
				xmlDocument=new XmlDocument();
				xmlDocument.LoadXml(this.strHttpResponse);
				this.lbOrderNumber.Text="";
				this.HandleSubmitSuccess(ref strErrorInfo,ref strPrintInfo,ref strShouldShock,ref strWavPath,xmlDocument,ref xmlNodeList);
			}
			catch(Exception ex)
			{
				if(ex.Message!="ThreadAbortException")
				{
					new MessageErrorInfoForm(ex.Message.ToString(),ex.Message+"\r\n"+ex.StackTrace+"\r\n","确定","")
					{
						Location=new Point(20,89)
					}.ShowDialog();
				}
			}
			this.bScanOrder=false;
		}
		private void pbSelectPrinter_Click(object sender,EventArgs e)
		{
			// The checkbox, the icon and bPrint, which gates printing in
			// HandleSubmitSuccess, change together here.
			if (this.chbPrint.Checked)
			{
				this.pbSelectPrinter.Image = Properties.Resources.calmevia_import_no_selected;
				this.chbPrint.Checked = false;
				this.bPrint = false;
				return;
			}
			this.pbSelectPrinter.Image = Properties.Resources.calmevia_import_selected;
			this.chbPrint.Checked = true;
			this.bPrint = true;
		}
		/// <summary>
		/// After the configuration dialog closes, the icon shows connected if the dialog reports a
		/// connection; otherwise a fresh jq_printer_open attempt decides. An exception leaves the
		/// icon as it was.
		/// </summary>
		private void pBBT_Click(object sender, EventArgs e)
        {
			BTPrinterCfgForm printerForm = new BTPrinterCfgForm();
			printerForm.ShowDialog();
			try
			{
				if (printerForm.bConnected)
				{
					this.pBBT.Image = Properties.Resources.calmevia_button_bt;
				}
				else if (JQSDK_ZH.JQSDK_JPL.jq_printer_open(8, 115200) == false)
				{
					this.pBBT.Image = Properties.Resources.calmevia_button_bt_closed;
				}
				else
				{
					this.pBBT.Image = Properties.Resources.calmevia_button_bt;
				}
			}
			catch (Exception)
			{
			}
		}
		/// <summary>
		/// Shows the soft input panel, sets Win32Api.bSIP so the F11/F12 toggle stays consistent,
		/// and posts a message to all top-level windows through HWND_BROADCAST.
		/// </summary>
		private void pBWiFi_Click(object sender,EventArgs e)
		{
			Win32Api.SipShowIM(Win32Api.SIPF_ON);
			Win32Api.bSIP=true;
			Win32Api.PostMessage((IntPtr)Win32Api.HWND_BROADCAST,32868U,1,new IntPtr(515));
		}
		/// <summary>
		/// Runs pBCaps_Click on the UI thread with null arguments, which the handler never reads.
		/// </summary>
		private void safeClickButton()
		{
			if(base.InvokeRequired)
			{
				ImportSubmitForm._SafeClickButtonCall method=()=>
				{
					this.pBCaps_Click(null,null);
				};
				base.Invoke(method);
				return;
			}
			this.pBCaps_Click(null,null);
		}

        /// <summary>
        /// Lets ImportSubmit switch to async mode through the same handler as a tap; pBAsync_Click
        /// does nothing if the form is already in async mode.
        /// </summary>
        private void safeClickAsyncButton()
        {
            if (base.InvokeRequired)
            {
                ImportSubmitForm._SafeClickAsyncButtonCall method = () =>this.pBAsync_Click(null, null);
                base.Invoke(method);
                return;
            }
            this.pBAsync_Click(null, null);
        }
		/// <summary>
		/// Both a tap and the once-a-second refresh copy Win32Api.CapsLock into bCP.
		/// </summary>
		private void pBCaps_Click(object sender,EventArgs e)
		{
			if(Win32Api.CapsLock)
			{
				this.bCP=true;
				return;
			}
			this.bCP=false;
		}
		/// <summary>
		/// Only SEUIC devices react. bIM starts false, so the first tap selects input method index
		/// 2 and the next tap returns to the number method; an SDK exception leaves bIM unchanged.
		/// </summary>
		private void pBInputMode_Click(object sender,EventArgs e)
		{
			if(Win32Api.strDeviceType=="SEUIC")
			{
				try
				{
					if(this.bIM)
					{
						SEUIC.D300CS.D300SysUI.SetNumberIM();
						this.bIM=false;
					}
					else
					{
						SEUIC.D300CS.D300SysUI.SetCurrentIMByIndex(2);
						this.bIM=true;
					}
				}
				catch(Exception)
				{
				}
			}
		}
		/// <summary>
		/// Lets HttpSubmitRequestThread update the count label from its worker thread.
		/// </summary>
		private void safeSetFinishSubmitInfoText(string strText)
		{
			if(this.lbSuccessCwbNum.InvokeRequired)
			{
				ImportSubmitForm._SafeSetFinishSubmitInfoTextCall method=delegate(string strtext)
				{
					this.lbSuccessCwbNum.Text=strtext;
				};
				this.lbSuccessCwbNum.Invoke(method,new object[]
				{
					strText
				});
				return;
			}
			this.lbSuccessCwbNum.Text=strText;
		}
		/// <summary>
		/// Leaving async mode swaps the icons, hides the async-data viewer button and shows the
		/// offline loader in the same spot; calling it while already in sync mode does nothing.
		/// </summary>
		private void pBSync_Click(object sender,EventArgs e)
		{
			if(this.bSync==false)
			{
				this.pBAsync.Image=Properties.Resources.calmevia_button_async_disable;
				this.pBSync.Image=Properties.Resources.calmevia_button_sync_enable;
				this.pBCheckAsyncUD.Visible=false;
				this.pBLoadOfflineData.Visible=true;
                this.lbOrderNumber.Text = "";
				this.bSync=true;
			}
		}
		/// <summary>
		/// The reverse of pBSync_Click, and likewise a no-op when the form is already in async
		/// mode.
		/// </summary>
		private void pBAsync_Click(object sender,EventArgs e)
		{
			if(this.bSync==true)
			{
				this.pBAsync.Image=Properties.Resources.calmevia_button_async_enable;
				this.pBSync.Image=Properties.Resources.calmevia_button_sync_disable;
				this.pBCheckAsyncUD.Visible=true;
				this.pBLoadOfflineData.Visible=false;
                this.lbOrderNumber.Text = "";
				this.bSync=false;
			}
		}
		/// <summary>
		/// Builds the batch key and a request prefix from the current combo selections and passes
		/// them, with the login values, to LoadOffLineDataForm. The prefix, held in strCustomerID,
		/// ends with "&amp;cwb=" and carries no number, e.g.
		/// "&amp;requestparam=warehouseimport_submit&amp;customerid=17&amp;driverid=&amp;cwb=" for
		/// customer 17 and no driver. It also overwrites strCustomerIDsumbit and strDriverIDsumbit,
		/// which the remark buttons read.
		/// </summary>
		private void pBLoadOfflineData_Click(object sender,EventArgs e)
		{
			string strCustomerID = "";
			if(this.cbCustomer.SelectedIndex==0)
			{
				this.strCustomerIDsumbit="";
			}
			else
			{
				this.strCustomerIDsumbit=this.pstrCustomerID[this.cbCustomer.SelectedIndex-1];
			}
			if(this.cbDriver.SelectedIndex==0)
			{
				this.strDriverIDsumbit="";
			}
			else
			{
				this.strDriverIDsumbit=this.pstrDriverID[this.cbDriver.SelectedIndex-1];
			}
            string strBatchNoKey = strCustomerIDsumbit + "_0_" + strDriverIDsumbit + "_P02";
			string text = "&customerid=";
			string text2 = "&driverid=";
			strCustomerID = PARAM_SEPARATOR + "warehouseimport_submit" + text + strCustomerIDsumbit + text2 + strDriverIDsumbit + PARAM_CWB_SEPARATOR;
            LoadOffLineDataForm loadOffLineDataForm = new LoadOffLineDataForm("P02", this.strUserName, this.strAuthToken, this.strRealName, this.strBranchName, "入库扫描-脱机版", strBatchNoKey, strCustomerID);
			loadOffLineDataForm.ShowDialog();
		}
		/// <summary>
		/// Opens the viewer for data queued under "P02"; it does not depend on the combo
		/// selections.
		/// </summary>
		private void pBCheckAsyncUD_Click(object sender,EventArgs e)
		{
            CheckUploadDataForm checkUploadDataForm = new CheckUploadDataForm("P02", "入库扫描-查看异步数据");
			checkUploadDataForm.ShowDialog();
		}

		/// <summary>
		/// Delegate types for the Invoke calls in the safe* helpers; each signature matches the
		/// value its helper passes.
		/// </summary>
		private delegate void _SafeClickAsyncButtonCall();
		private delegate void _SafeClickButtonCall();
		private delegate void _SafeQuitCall();
		private delegate void _SafeSetDamagedVisableCall(bool bVisable);
		private delegate void _SafeSetExSizeVisableCall(bool bVisable);
		private delegate void _SafeSetExWeightVisableCall(bool bVisable);
		private delegate void _SafeSetFinishSubmitInfoTextCall(string strText);
		private delegate void _SafeSetInputModePictureCall(Bitmap bmpFile);
		private delegate void _SafeSetMultiCwbNumVisableCall(bool bVisable);
		private delegate void _SafeSetOrderNumberColorCall(Color CLR);
		private delegate void _SafeSetOrderNumberTextCall(string strText);
		private delegate void _SafeSetTimeTextCall(string strText);
		private delegate void _SafeSetWareHouseFinishImportSubmitVisableCall(bool bVisable);
		private delegate void _SafeSetWifiPictureCall(Bitmap bmpFile);
	}
}
