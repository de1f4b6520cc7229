/*
 * Lets the user find, pair and connect a Bluetooth printer, and keeps a status bar with clock,
 * Wi-Fi and input-mode icons current. The constructor first tries to open a JQ printer port; if
 * that succeeds, the form starts in a connected state and scanning is disabled. A scan runs
 * DiscoverDevices on a worker thread. Each inquiry result is marshalled to the UI thread, stored
 * in deviceList and shown in listView1, and selecting a row fills the address box that
 * pbConnectPrinter_Click reads. Load starts a once-per-second monitor thread and a thread that
 * closes the form when Win32Api.mQuitEvent is signalled.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Net.NetworkInformation;
using System.Threading;
using System.Windows.Forms;
using Urovo;
using SEUIC.D300CS;

namespace CALMEVIA
{
    public class BTPrinterCfgForm : Form
    {
		/// <summary>
		/// Bluetooth wrapper used by both the scan worker thread and the UI handlers; its
		/// InquiryResult event is attached in the constructor and detached in Closing.
		/// </summary>
		private Bluetooth bth;
		/// <summary>
		/// Keeps one entry per device address, in step with the rows of listView1; only changed on
		/// the UI thread.
		/// </summary>
		private List<DeviceInfo> deviceList; //存储扫描结果
		/// <summary>
		/// True only while DiscoverDevices is blocked in bth.DiscoverDevice; it is written on the
		/// worker thread and read by Closing and the Escape key to refuse closing mid-scan.
		/// </summary>
		private bool discovering;
		private string addr;

		/// <summary>
		/// Set when the printer port opens in the constructor; once true, pbScanPrinter_Click
		/// returns at once.
		/// </summary>
		private bool bIsConnected = false;
		/// <summary>
		/// Set after a successful connect, or when bth already reports a connection; nothing in
		/// this class clears it.
		/// </summary>
		public bool bConnected = false;
		/// <summary>
		/// Both threads are created in Load; Escape aborts both, while safeQuit, which runs on the
		/// quit thread itself, aborts only the monitor thread.
		/// </summary>
		private Thread thTRDWifi = null;
		private Thread thTRDQuit = null;

		/// <summary>
		/// Remembers which input method pBInputMode_Click set last on SEUIC devices: true means
		/// index 2, false means the number method.
		/// </summary>
		private bool bIM = false;
		/// <summary>
		/// Mirrors Win32Api.CapsLock, refreshed every second through safeClickButton; it picks the
		/// A or abc icon when pinyin input is active.
		/// </summary>
		private bool bCP = false;

		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.MainMenu mainMenu1;
		private System.Windows.Forms.PictureBox pbBtPrinterCfg;
		private System.Windows.Forms.TextBox txtPin;
		private System.Windows.Forms.TextBox txtAddr;
		private System.Windows.Forms.ListView listView1;
		private System.Windows.Forms.ColumnHeader columnHeader1;
		private System.Windows.Forms.ColumnHeader columnHeader2;
		private System.Windows.Forms.PictureBox pbScanPrinter;
		private System.Windows.Forms.PictureBox pbConnectPrinter;
		private System.Windows.Forms.Label lbStatus;
		private System.Windows.Forms.PictureBox pBInputMode;
		private System.Windows.Forms.Label lbTime;
		private System.Windows.Forms.PictureBox pBWiFi;
		private System.Windows.Forms.PictureBox pBCaps;

		public BTPrinterCfgForm()
		{
			InitializeComponent();
			this.pbBtPrinterCfg.Image = CALMEVIA.Properties.Resources.calmevia_bg_bt_printer_cfg;
			this.pbScanPrinter.Image = CALMEVIA.Properties.Resources.calmevia_button_scan_printer;
			this.pbConnectPrinter.Image = CALMEVIA.Properties.Resources.calmevia_button_connect_printer;
			bth=new Bluetooth();
			deviceList = new List<DeviceInfo>();
			bth.InquiryResult += bth_InquiryResult;
            // On success the scan button shows the connected image, and bIsConnected blocks any
            // later scan.
            if(JQSDK_ZH.JQSDK_JPL.jq_printer_open(8,115200))
            {
				bIsConnected=true;
                this.pbScanPrinter.Image = CALMEVIA.Properties.Resources.calmevia_button_printer_connected;
            }
		}

		/// <summary>
		/// Control.Invoke runs the body on the UI thread and blocks the raising thread until it
		/// finishes, so deviceList and listView1 are only touched from the UI thread.
		/// </summary>
		void bth_InquiryResult(object sender, InquiryResultEventArgs e)
		{
			this.Invoke(new Action<DeviceInfo>((DeviceInfo info) =>
			{
				// Drops any earlier entry with the same address; the break matters because
				// continuing the foreach after Remove would fail on the changed list.
				foreach (DeviceInfo item in deviceList)
				{
					if (item.Address == info.Address)
					{
						deviceList.Remove(item);
						break;

					}

				}

				// This check runs after the removal, so a later report with an empty name removes
				// the stored entry but leaves its list row in place.
				if (string.IsNullOrEmpty(info.Name) || string.IsNullOrEmpty(info.Address))
				{
					return;
				}
				deviceList.Add(info);
				// Rows are matched on the address column (sub-item 1); a match only refreshes the
				// shown name, otherwise a new row of name and address is appended.
				foreach (ListViewItem item in listView1.Items)
				{
					if (item.SubItems[1].Text == info.Address)
					{
						item.Text = info.Name;
						return;
					}
				}

				listView1.Items.Add(new ListViewItem(new string[] { info.Name, info.Address }));
			}), e.Info);
		}

		/// <summary>
		/// Copies the address column of the first selected row into txtAddr; with nothing selected
		/// the box keeps its text.
		/// </summary>
		private void listView1_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (this.listView1.SelectedIndices.Count > 0)
			{
				int index = this.listView1.SelectedIndices[0];
				this.txtAddr.Text = this.listView1.Items[index].SubItems[1].Text;
			}
		}

		/// <summary>
		/// DiscoverDevices invokes onto the form once the scan ends, so closing is cancelled while
		/// discovering is true; otherwise the inquiry handler is detached from bth.
		/// </summary>
		private void BTPrinterCfgForm_Closing(object sender, CancelEventArgs e)
		{
			if (discovering)
			{
				e.Cancel = true;
				return;
			}
			bth.InquiryResult -= bth_InquiryResult;
		}

		/// <summary>
		/// KeyPreview is set, so keys reach this handler before the focused control. F11 and F12
		/// toggle the soft input panel, and Win32Api.bSIP records the state shared with
		/// pBWiFi_Click.
		/// </summary>
		private void  BTPrinterCfgForm_KeyDown(object sender, KeyEventArgs e)
{
    switch(e.KeyCode)
    {
    case Keys.Escape:
if (discovering)
    break;
// Relies on Load having created both threads before Escape arrives.
thTRDQuit.Abort();
thTRDWifi.Abort();
this.Close();
        break;
      
        case Keys.F11 :
case Keys.F12 :
if(Win32Api.bSIP == false)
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
	/// Clears the stored devices, the rows and the address box so results from an earlier scan are
	/// not mixed in; DiscoverDevices blocks, so it runs on its own thread and later restores the
	/// button image.
	/// </summary>
	private void pbScanPrinter_Click(object sender, EventArgs e)
		{
			if(bIsConnected)
			{
				return;
			}
      this.pbScanPrinter.Image = CALMEVIA.Properties.Resources.calmevia_button_scanning_printer;
			this.deviceList.Clear();
			this.listView1.Items.Clear();
			this.txtAddr.Text = "";
			Thread th = new Thread(DiscoverDevices);
			th.Start();
		}

		/// <summary>
		/// If bth already reports a connection, this only shows a message and sets bConnected.
		/// Otherwise it pairs with the typed address and PIN, then connects, writing red failure or
		/// black success text to lbStatus and stopping at the first failure.
		/// </summary>
		private void pbConnectPrinter_Click(object sender, EventArgs e)
		{
			if(bth.IsConnected)
			{
				MessageBox.Show("已连接");
				bConnected = true;
				return;
				
			}
			// Both fields must be non-empty; txtPin starts filled with a default value by
			// InitializeComponent.
			if (string.IsNullOrEmpty(txtAddr.Text) || string.IsNullOrEmpty(this.txtPin.Text))
			{
				lbStatus.ForeColor = Color.Red;
				lbStatus.Text = "请先输入打印机MAC地址或PIN码！";
				return;
			}
			string address=this.txtAddr.Text;
			string pin=this.txtPin.Text;
			if (!bth.Pair(address, pin))
			{
				addr = address;
				lbStatus.ForeColor = Color.Red;
				lbStatus.Text = "蓝牙打印机配对失败！";
				return;
				
			}
			else
			{
				lbStatus.ForeColor = Color.Black;
				lbStatus.Text = "蓝牙打印机配对成功！";
			}
			if (!bth.Connect(address))
			{
				lbStatus.ForeColor = Color.Red;
				lbStatus.Text = "蓝牙打印机连接失败！";
				return;
			}
			else
			{
				lbStatus.ForeColor = Color.Black;
				lbStatus.Text = "蓝牙打印机连接成功！";
				bConnected = true;
			}
		}

		/// <summary>
		/// Sets the first icons before the monitor thread's first tick, one second later, using the
		/// API of the detected device type; a call that throws falls back to the closed Wi-Fi or
		/// 123 icon. On SEUIC devices only the Wi-Fi icon is set here.
		/// </summary>
		private void BTPrinterCfgForm_Load(object sender, EventArgs e)
		{
            switch (Win32Api.strDeviceType)
            {
                case "UROVO": /*CI510*/
                    try
                    {
                        if (Device.GetWlanPowerStatus() == 1)
                        {
                            this.pBWiFi.Image = CALMEVIA.Properties.Resources.calmevia_button_wireless;
                        }
                        else
                        {
                            this.pBWiFi.Image = CALMEVIA.Properties.Resources.calmevia_button_wireless_closed;
                        }
                    }

                    catch (Exception)
                    {
                        this.pBWiFi.Image = CALMEVIA.Properties.Resources.calmevia_button_wireless_closed;
                    }
                    try
                    {
                        // Keyboard modes 0, 1 and 2 map to the 123, abc and A icons; any other
                        // value shows 123.
                        switch (Device.GetKeyboardMode())
                        {
                            case 0: //"123":
                                this.pBInputMode.Image = CALMEVIA.Properties.Resources.calmevia_button_input_123;
                                break;
                            case 1: //"abc":
                                this.pBInputMode.Image = CALMEVIA.Properties.Resources.calmevia_button_input_abc;
                                break;
                            case 2: //"Abc":
                                this.pBInputMode.Image = CALMEVIA.Properties.Resources.calmevia_button_input_A;
                                break;
                            default:
                                this.pBInputMode.Image = CALMEVIA.Properties.Resources.calmevia_button_input_123;
                                break;
                        }
                    }
                    catch (Exception)
                    {
                        this.pBInputMode.Image = CALMEVIA.Properties.Resources.calmevia_button_input_123;
                    }
                    break;
                case "SEUIC": /*D300CS*/
                    try
                    {
                        if (D300SysUI.GetWifiStatus())
                        {
                            this.pBWiFi.Image = CALMEVIA.Properties.Resources.calmevia_button_wireless;
                        }
                        else
                        {
                            this.pBWiFi.Image = CALMEVIA.Properties.Resources.calmevia_button_wireless_closed;
                        }
                    }

                    catch (Exception)
                    {
                        this.pBWiFi.Image = CALMEVIA.Properties.Resources.calmevia_button_wireless_closed;
                    }
                    break;
            }

			// IsBackground keeps these endless threads from holding the process open after the UI
			// exits.
			thTRDWifi = new Thread(WifiRSSIThread);
			thTRDWifi.IsBackground = true;
			thTRDWifi.Start();
			thTRDQuit = new Thread(QuitThread);
			thTRDQuit.IsBackground = true;
			thTRDQuit.Start();
		}

		// Perform secure quit
		private void safeQuit()
		{
            // Runs on the quit thread, so only the monitor thread is aborted here. Close goes
            // through BTPrinterCfgForm_Closing, so it is cancelled while a scan is running.
            thTRDWifi.Abort();
			if (this.InvokeRequired)
			{
				this.Invoke(new _SafeQuitCall(delegate()
				{
					this.Close();
				}));
			}
			else
			{
				this.Close();
			}
		}

		// Quit thread
		private void QuitThread()
		{
			// Blocks until another part of the program signals the shared quit event.
			Win32Api.mQuitEvent.WaitOne();

			safeQuit();
		}

		// Wifi RSSI monitor thread
		private void WifiRSSIThread()
		{
			// Loops until aborted. On each one-second tick it shows the time in the short "t"
			// pattern, then polls Wi-Fi and input mode for the device type. Device-call exceptions
			// are caught so one failed poll does not end the thread.
			while (true)
			{
				Thread.Sleep(1000);

				// Get current time

				DateTime dt = new DateTime();
				dt = DateTime.Now;
				string strTime = dt.ToString("t");
				safeSetTimeText(strTime);
				       switch (Win32Api.strDeviceType)
            {
				case "SEUIC":
                    // Get Wifi status
                    try
                    	{
                        // Get Wifi connect status
                        if (D300SysUI.GetWifiStatus())
                        {
                            if (D300SysUI.CheckNetworkStatus())
                            {
                                // Levels 1 and 2 both give the bad icon, 3 gives middle, and 4 or
                                // any other value gives good; for example, level 0 shows good.
                                int level = D300SysUI.GetWifiStrength();
                                if (level == 1)
                                {
                                    safeSetWifiPicture(CALMEVIA.Properties.Resources.calmevia_button_wireless_rssi_bad);
                                }
                                else if (level==2 )
                                {
                                    safeSetWifiPicture(CALMEVIA.Properties.Resources.calmevia_button_wireless_rssi_bad);
                                }
                                else if (level ==3 )
                                {
                                    safeSetWifiPicture(CALMEVIA.Properties.Resources.calmevia_button_wireless_rssi_middle);
                                }
                                else if (level==4 )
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
					// Refreshes bCP on the UI thread before the switch below reads it for the
					// pinyin case.
					safeClickButton();
					try
					{
						int iInputMode = D300SysUI.GetCurrentIM();
						switch(iInputMode)
						{
							case 1:	// 数字输入法
								safeSetInputModePicture(CALMEVIA.Properties.Resources.calmevia_button_input_123);
								break;
							case 2:	// 字母输入法
								safeSetInputModePicture(CALMEVIA.Properties.Resources.calmevia_button_input_A);
								break;
							case 3:	// 拼音输入法
								if(bCP == true)
									safeSetInputModePicture(CALMEVIA.Properties.Resources.calmevia_button_input_A);
								else
									safeSetInputModePicture(CALMEVIA.Properties.Resources.calmevia_button_input_abc);
								break;
							case 4:	// 手写输入法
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
                    // Get Wifi status
                    try
                    {
                        // Get Wifi power status
                        if (Device.GetWlanPowerStatus() == 1)
                        {
                            // A reading of 0 counts as disconnected; above -55 is good, -55 to -75
                            // inclusive is middle and lower is bad, so -60 shows middle. When WLAN
                            // power is off, the icon is left as it was.
                            int rssi = Device.GetWlanSignalStrength();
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
                        switch (Device.GetKeyboardMode())
                        {
                            case 0: //"123":
                                safeSetInputModePicture(CALMEVIA.Properties.Resources.calmevia_button_input_123);
                                break;
                            case 1: //"abc":
                                safeSetInputModePicture(CALMEVIA.Properties.Resources.calmevia_button_input_abc);
                                break;
                            case 2: //"Abc":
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
			}
		}

		// 设置输入法图标
		private void safeSetInputModePicture(Bitmap bmpFile)
		{
			// Called from the monitor thread; Invoke on the control runs the assignment on its UI
			// thread and waits for it. The Wi-Fi and time helpers below work the same way.
			if (this.pBInputMode.InvokeRequired)
			{
				this.pBInputMode.Invoke(new _SafeSetInputModePictureCall(delegate(Bitmap bmpfile)
				{
					pBInputMode.Image = bmpfile;
				}), bmpFile);
			}
			else
			{
				pBInputMode.Image = bmpFile;
			}
		}

		// 设置Wifi图标
		private void safeSetWifiPicture(Bitmap bmpFile)
		{
			if (this.pBWiFi.InvokeRequired)
			{
				this.pBWiFi.Invoke(new _SafeSetWifiPictureCall(delegate(Bitmap bmpfile)
				{
					pBWiFi.Image = bmpfile;
				}), bmpFile);
			}
			else
			{
				pBWiFi.Image = bmpFile;
			}
		}

		// 设置时间
		private void safeSetTimeText(string strText)
		{
			if (this.lbTime.InvokeRequired)
			{
				this.lbTime.Invoke(new _SafeSetTimeTextCall(delegate(string strtext)
				{
					lbTime.Text = strtext;
				}), strText);
			}
			else
			{
				lbTime.Text = strText;
			}
		}

		// Show input method panel
		private void pBWiFi_Click(object sender, EventArgs e)
		{
			// Tapping the Wi-Fi icon shows the soft input panel, records that in Win32Api.bSIP,
			// then broadcasts a window message.
			Win32Api.SipShowIM(Win32Api.SIPF_ON);
			Win32Api.bSIP = true;
			Win32Api.PostMessage((IntPtr)Win32Api.HWND_BROADCAST, 0x8064u, 1, (IntPtr)(0x0203));

		}

		// Refresh capital state on the UI thread
		private void safeClickButton()
		{
			// Runs pBCaps_Click on the UI thread with null arguments, which that handler never
			// reads.
			if (this.InvokeRequired == true)
			{
				this.Invoke(new _SafeClickButtonCall(delegate()
				{
					pBCaps_Click(null, null);
				}));
			}
			else
			{
				pBCaps_Click(null, null);
			}
		}

		// Capital click event handle
		private void pBCaps_Click(object sender, EventArgs e)
		{
			// pBCaps is created hidden, so this mainly runs through safeClickButton and copies
			// Win32Api.CapsLock into bCP.
			if (Win32Api.CapsLock == true)
			{
				// Current state is capital
				bCP = true;
			}
			else
			{
				// Current state isn't capital
				bCP = false;
			}
		}

		// Input method change click event handle
		private void pBInputMode_Click(object sender, EventArgs e)
		{
			// Only SEUIC devices switch. Because bIM starts false, the first tap selects index 2
			// and the next one selects the number method. A throwing call is ignored and leaves
			// bIM unchanged.
			if (Win32Api.strDeviceType == "SEUIC")
			{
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
				catch (Exception)
				{
				}
			}
		}
	/// <summary>
	/// Delegate types that match each Invoke call in the safe helpers.
	/// </summary>
	private delegate void _SafeQuitCall();
		private delegate void _SafeSetInputModePictureCall(Bitmap bmpFile);
        private delegate void _SafeSetWifiPictureCall(Bitmap bmpFile);
		private delegate void _SafeSetTimeTextCall(string strText);
        private delegate void _SafeClickButtonCall();

        /// <summary>
        /// Standard designer disposal of the component container before the base form cleans up.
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
        /// Lays out a fixed 240x320 borderless screen. pbConnectPrinter starts hidden until a scan
        /// lists a device. The background picture is added last, so it sits beneath every other
        /// control.
        /// </summary>
        private void InitializeComponent()
        {
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.pbBtPrinterCfg = new System.Windows.Forms.PictureBox();
            this.txtPin = new System.Windows.Forms.TextBox();
            this.txtAddr = new System.Windows.Forms.TextBox();
            this.listView1 = new System.Windows.Forms.ListView();
            this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
            this.pbScanPrinter = new System.Windows.Forms.PictureBox();
            this.pbConnectPrinter = new System.Windows.Forms.PictureBox();
            this.lbStatus = new System.Windows.Forms.Label();
            this.pBInputMode = new System.Windows.Forms.PictureBox();
            this.lbTime = new System.Windows.Forms.Label();
            this.pBWiFi = new System.Windows.Forms.PictureBox();
            this.pBCaps = new System.Windows.Forms.PictureBox();
            this.SuspendLayout();
            // 
            // pbBtPrinterCfg
            // 
            this.pbBtPrinterCfg.Location = new System.Drawing.Point(0, 0);
            this.pbBtPrinterCfg.Name = "pbBtPrinterCfg";
            this.pbBtPrinterCfg.Size = new System.Drawing.Size(240, 320);
            // 
            // txtPin
            // 
            this.txtPin.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.txtPin.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Bold);
            this.txtPin.Location = new System.Drawing.Point(71, 210);
            this.txtPin.Name = "txtPin";
            this.txtPin.Size = new System.Drawing.Size(154, 24);
            this.txtPin.TabIndex = 29;
            this.txtPin.Text = "0000";
            // 
            // txtAddr
            // 
            this.txtAddr.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.txtAddr.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Bold);
            this.txtAddr.Location = new System.Drawing.Point(71, 180);
            this.txtAddr.Name = "txtAddr";
            this.txtAddr.Size = new System.Drawing.Size(154, 24);
            this.txtAddr.TabIndex = 27;
            // 
            // listView1
            // 
            this.listView1.Columns.Add(this.columnHeader1);
            this.listView1.Columns.Add(this.columnHeader2);
            this.listView1.FullRowSelect = true;
            this.listView1.Location = new System.Drawing.Point(8, 77);
            this.listView1.Name = "listView1";
            this.listView1.Size = new System.Drawing.Size(224, 97);
            this.listView1.TabIndex = 26;
            this.listView1.View = System.Windows.Forms.View.Details;
            this.listView1.SelectedIndexChanged += new System.EventHandler(this.listView1_SelectedIndexChanged);
            // 
            // columnHeader1
            // 
            this.columnHeader1.Text = "名称";
            this.columnHeader1.Width = 95;
            // 
            // columnHeader2
            // 
            this.columnHeader2.Text = "地址";
            this.columnHeader2.Width = 125;
            // 
            // pbScanPrinter
            // 
            this.pbScanPrinter.Location = new System.Drawing.Point(8, 35);
            this.pbScanPrinter.Name = "pbScanPrinter";
            this.pbScanPrinter.Size = new System.Drawing.Size(224, 36);
            this.pbScanPrinter.Click += new System.EventHandler(this.pbScanPrinter_Click);
            // 
            // pbConnectPrinter
            // 
            this.pbConnectPrinter.Location = new System.Drawing.Point(8, 242);
            this.pbConnectPrinter.Name = "pbConnectPrinter";
            this.pbConnectPrinter.Size = new System.Drawing.Size(224, 36);
            this.pbConnectPrinter.Visible = false;
            this.pbConnectPrinter.Click += new System.EventHandler(this.pbConnectPrinter_Click);
            // 
            // lbStatus
            // 
            this.lbStatus.BackColor = System.Drawing.Color.FromArgb(0, 126, 210);
            this.lbStatus.Font = new System.Drawing.Font("SimSun", 12F, System.Drawing.FontStyle.Regular);
            this.lbStatus.ForeColor = System.Drawing.Color.White;
            this.lbStatus.Location = new System.Drawing.Point(0, 300);
            this.lbStatus.Name = "lbStatus";
            this.lbStatus.Size = new System.Drawing.Size(240, 20);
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
            this.lbTime.BackColor = System.Drawing.Color.FromArgb(0, 154, 255);
            this.lbTime.ForeColor = System.Drawing.Color.White;
            this.lbTime.Location = new System.Drawing.Point(200, 5);
            this.lbTime.Name = "lbTime";
            this.lbTime.Size = new System.Drawing.Size(40, 14);
            this.lbTime.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            //
            // pBWiFi
            // 
            this.pBWiFi.Location = new System.Drawing.Point(167, 0);
            this.pBWiFi.Name = "pBWiFi";
            this.pBWiFi.Size = new System.Drawing.Size(17, 26);
            this.pBWiFi.Click += new System.EventHandler(this.pBWiFi_Click);
            // 
            // pBCaps
            // 
            this.pBCaps.Location = new System.Drawing.Point(135, 0);
            this.pBCaps.Name = "pBCaps";
            this.pBCaps.Size = new System.Drawing.Size(13, 26);
            this.pBCaps.Visible = false;
            this.pBCaps.Click += new System.EventHandler(this.pBCaps_Click);
            // 
            // BTPrinterCfgForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(240, 320);
            this.Controls.Add(this.pBCaps);
            this.Controls.Add(this.pBWiFi);
            this.Controls.Add(this.lbTime);
            this.Controls.Add(this.pBInputMode);
            this.Controls.Add(this.lbStatus);
            this.Controls.Add(this.pbConnectPrinter);
            this.Controls.Add(this.pbScanPrinter);
            this.Controls.Add(this.txtPin);
            this.Controls.Add(this.txtAddr);
            this.Controls.Add(this.listView1);
            this.Controls.Add(this.pbBtPrinterCfg);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "BTPrinterCfgForm";
            this.Load += new System.EventHandler(this.BTPrinterCfgForm_Load);
			this.Closing += new CancelEventHandler(BTPrinterCfgForm_Closing);
            this.KeyDown += new KeyEventHandler(BTPrinterCfgForm_KeyDown);
			this.ResumeLayout(false);
        }

        /// <summary>
        /// Runs on the scan worker thread, and discovering is true only while bth.DiscoverDevice
        /// blocks and feeds results to bth_InquiryResult. Afterwards the UI thread restores the
        /// scan image and shows the connect button only if at least one row was listed.
        /// </summary>
        private void DiscoverDevices()
        {
					discovering = true;
					bth.DiscoverDevice();
					discovering = false;
					this.Invoke(new Action<bool>((bool bEnabled) =>
					{
						pbScanPrinter.Image = CALMEVIA.Properties.Resources.calmevia_button_scan_printer;
						if (listView1.Items.Count > 0)
						{
							pbConnectPrinter.Visible = true;
						}
					}), true);
				}
    }
}
