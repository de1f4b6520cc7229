/*
 * A settings screen that loads print, sound and print-fee toggles plus three numeric print
 * parameters from an application registry key under LocalMachine, and writes the toggles back only
 * when the user confirms. Load also sets Wi-Fi, Bluetooth and input-mode icons for the current
 * device type. It then starts two background threads: one refreshes the clock, signal and
 * input-mode icons every second, and the other waits on a shared quit event and closes the form.
 * The update button starts a third thread that fetches a list of sound files over HTTP and
 * downloads each one; bDowningWavFiles blocks closing and a second start while it runs. Worker
 * threads reach controls only through the safeSet helpers, which marshal the change onto the UI
 * thread with Invoke.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Threading;
using System.Xml;
using Microsoft.Win32;
using SEUIC.D300CS;

namespace CALMEVIA
{	
	public class SystemConfigForm : System.Windows.Forms.Form
	{
		///////////////////////////////////////////////////////////////////////////////////////////
		// 与网络连接有关的变量
		private System.Windows.Forms.MainMenu mainMenu1;
		/// <summary>
		/// Prefix placed in front of the request name to build strParam for the HTTP call.
		/// </summary>
		private string strR="&requestparam=";
		/// <summary>
		/// Kept from the constructor and passed to the list request and to each file download.
		/// </summary>
		private string strAuthToken;
		private string strParam;
		/// <summary>
		/// Written by the download thread. Because it is a field, it keeps the previous run's
		/// status until a new response overwrites it.
		/// </summary>
		private string strStatusCode="";
		private string strErrorInfo="";
		private string strHttpResponse="";
		///////////////////////////////////////////////////////////////////////////////////////////
		// 设置页面的图片
		private System.Windows.Forms.PictureBox pbSystemConfig;
		/// <summary>
		/// The visible toggles are these 16x16 picture boxes. The matching checkboxes are hidden in
		/// the designer and only hold the state that gets saved.
		/// </summary>
		private System.Windows.Forms.PictureBox pbSelectPrinter;
		private System.Windows.Forms.PictureBox pbSelectPlaySound;
		private System.Windows.Forms.CheckBox chbPrint;
		private System.Windows.Forms.CheckBox chbPlaySound;
		private System.Windows.Forms.Label lbNameAndBranch;
		private System.Windows.Forms.PictureBox pbWifiCfg;
		private System.Windows.Forms.PictureBox pbBTCfg;
		///////////////////////////////////////////////////////////////////////////////////////////
		private Microsoft.Win32.RegistryKey key;
		private System.Windows.Forms.PictureBox pbSelectPrintFee;
		private System.Windows.Forms.CheckBox chbPrintFee;

		/// <summary>
		/// These fields keep the threads so the close paths can abort them. thTRDDown stays null
		/// until the first update click.
		/// </summary>
		private System.Threading.Thread thTRDWifi;
		private System.Threading.Thread thTRDQuit;
		private System.Threading.Thread thTRDDown;

		/// <summary>
		/// Set on the UI thread before the download thread starts and cleared by that thread when
		/// it ends. While it is set, OK, Cancel, Return, Escape and further update clicks are
		/// ignored.
		/// </summary>
		private bool bDowningWavFiles=false;

		private System.Windows.Forms.PictureBox pBWiFi;
		private System.Windows.Forms.PictureBox pBBT; 
		private System.Windows.Forms.Label lbTime;
		private System.Windows.Forms.PictureBox pBUpdateWavFiles;
		private System.Windows.Forms.ProgressBar pbUpdateProgress;
		private System.Windows.Forms.PictureBox pBInputMode;
		private System.Windows.Forms.PictureBox pBCaps;
		private System.Windows.Forms.TextBox tBL;
		private System.Windows.Forms.TextBox tBW;
		private System.Windows.Forms.TextBox tBC;

		/// <summary>
		/// Tracks only what pBInputMode_Click last chose, not the device's actual input method.
		/// </summary>
		private bool bIM=false;
		/// <summary>
		/// Mirror of the caps-lock state, refreshed once per tick by the monitor thread. It decides
		/// whether input method 3 shows the upper- or lower-case icon.
		/// </summary>
		private bool bCP=false;
		private System.ComponentModel.IContainer components;

		/////////////// 系统设置菜单 /////////////////////
		public SystemConfigForm(string strUName,string strAToken,string strRName,string strBName) //构造函数
		{
			// Controls must exist before the label below is touched.
			InitializeComponent();
			strAuthToken=strAToken;
			// The label is hidden only when both names are empty. If just one is empty, the text
			// still shows with an extra space.
			if(strRName.Length==0&&strBName.Length==0)
			{
				this.lbNameAndBranch.Visible=false;
			}
			else
			{
				this.lbNameAndBranch.Text=Win32Api.strCompanyInfo+" "+strBName+" "+strRName;
			}
		}
		
		private void SystemConfigForm_Load(object sender, System.EventArgs e)
		{
			// The key and the values read below must exist. A missing key or value leaves null and
			// the casts throw, and the casts also need DWORD values.
			key=Microsoft.Win32.Registry.LocalMachine.OpenSubKey("Software\\CALMEVIA30",true);
			///////////////////// 设置菜单图片 start /////////////////////////////////
			this.pbSystemConfig.Image=CALMEVIA.Properties.Resources.calmevia_bg_system_config;
			this.pbWifiCfg.Image=CALMEVIA.Properties.Resources.calmevia_button_ok;
			this.pbBTCfg.Image=CALMEVIA.Properties.Resources.calmevia_button_cancel;
			this.pBUpdateWavFiles.Image=CALMEVIA.Properties.Resources.calmevia_button_update_wav_files;
	
			// Each toggle is restored as a pair: the icon for the user and the hidden checkbox for
			// saving.
			if((int)key.GetValue("SelectPrint")==1)
			{
				pbSelectPrinter.Image=CALMEVIA.Properties.Resources.calmevia_import_selected;
				this.chbPrint.Checked=true;
			}
			else
			{
				pbSelectPrinter.Image=CALMEVIA.Properties.Resources.calmevia_import_no_selected;
				this.chbPrint.Checked=false;
			}

			if((int)key.GetValue("SelectPlaySound")==1)
			{
				pbSelectPlaySound.Image=CALMEVIA.Properties.Resources.calmevia_import_selected;
				this.chbPlaySound.Checked=true;
			}
			else
			{
				pbSelectPlaySound.Image=CALMEVIA.Properties.Resources.calmevia_import_no_selected;
				this.chbPlaySound.Checked=false;
			}

			if((int)key.GetValue("SelectPrintFee")==1)
			{
				pbSelectPrintFee.Image=CALMEVIA.Properties.Resources.calmevia_import_selected;
				this.chbPrintFee.Checked=true;
			}
			else
			{
				pbSelectPrintFee.Image=CALMEVIA.Properties.Resources.calmevia_import_no_selected;
				this.chbPrintFee.Checked=false;
			}

			// Setting Text fires the TextChanged handlers wired in InitializeComponent, so loading
			// also validates each value and writes it back to the registry.
			this.tBL.Text=((int)key.GetValue("PrintLength")).ToString();
			this.tBW.Text=((int)key.GetValue("PrintWidth")).ToString();
			this.tBC.Text=((int)key.GetValue("PrintCharCount")).ToString();
			///////////////////// 设置菜单图片 end /////////////////////////////////

			switch(Win32Api.strDeviceType)
			{
				// Wi-Fi icon follows the power state. With Bluetooth on, the icon shows whether
				// the printer open call succeeds. With it off, the code tries to power the module
				// and shows an error dialog on failure, and the icon stays closed in both outcomes
				// because no printer is opened.
				case "UROVO":
					try
					{
						if(Urovo.Device.GetWlanPowerStatus()==1) //wifi打开
						{
							pBWiFi.Image=CALMEVIA.Properties.Resources.calmevia_button_wireless;
						}
						else
						{
							pBWiFi.Image=CALMEVIA.Properties.Resources.calmevia_button_wireless_closed;
						}
						
						if(Urovo.Device.GetBthPowerStatus()==1) //bt打开
						{
							// Same printer open call and arguments as in pBBT_Click.
							if(!JQSDK_ZH.JQSDK_JPL.jq_printer_open(8,115200))
							{
								pBBT.Image=CALMEVIA.Properties.Resources.calmevia_button_bt_closed;
							}
							else
							{
								pBBT.Image=CALMEVIA.Properties.Resources.calmevia_button_bt;
							}
						}
						else
						{
							// Even when enabling succeeds the icon stays closed, since no printer
							// connection is attempted in this branch.
							if(!Urovo.Device.EnableBthModule())
							{		
								this.pBBT.Image=CALMEVIA.Properties.Resources.calmevia_button_bt_closed;
								MessageErrorInfoForm MEF=new MessageErrorInfoForm("打开蓝牙模块失败","","确定","");
								MEF.Location=new Point(20,89);
								MEF.ShowDialog();
							}
							else
							{
								pBBT.Image=CALMEVIA.Properties.Resources.calmevia_button_bt_closed;
							}
						}
					}
					catch(Exception exc)
					{
						// Any failure of the device calls falls back to both closed icons.
						pBWiFi.Image=CALMEVIA.Properties.Resources.calmevia_button_wireless_closed;
						pBBT.Image=CALMEVIA.Properties.Resources.calmevia_button_bt_closed;
					}
					break;
				// Same logic as the case above, through the other device API. Its Wi-Fi status is
				// a bool and its Bluetooth status an int.
				case "SEUIC":
					try
					{
						if(SEUIC.D300CS.D300SysUI.GetWifiStatus()) //wifi打开
						{
							pBWiFi.Image=CALMEVIA.Properties.Resources.calmevia_button_wireless;
						}
						else
						{
							pBWiFi.Image=CALMEVIA.Properties.Resources.calmevia_button_wireless_closed;
						}
						
						if(SEUIC.D300CS.D300SysUI.BTGetStatus()==1) //bt打开
						{
							if(!JQSDK_ZH.JQSDK_JPL.jq_printer_open(8,115200))
							{
								pBBT.Image=CALMEVIA.Properties.Resources.calmevia_button_bt_closed;
							}
							else
							{
								pBBT.Image=CALMEVIA.Properties.Resources.calmevia_button_bt;
							}
						}
						else
						{
							if(!SEUIC.D300CS.D300SysUI.BTEnable())
							{		
								this.pBBT.Image=CALMEVIA.Properties.Resources.calmevia_button_bt_closed;
								MessageErrorInfoForm MEF=new MessageErrorInfoForm("打开蓝牙模块失败","","确定","");
								MEF.Location=new Point(20,89);
								MEF.ShowDialog();
							}
							else
							{
								pBBT.Image=CALMEVIA.Properties.Resources.calmevia_button_bt_closed;
							}
						}
					}
					catch(Exception exc)
					{
						pBWiFi.Image=CALMEVIA.Properties.Resources.calmevia_button_wireless_closed;
						pBBT.Image=CALMEVIA.Properties.Resources.calmevia_button_bt_closed;
					}
					break;
				default:
					break;
			}
				
				
			// Only this device type gets an input-mode icon at load. The other type gets its icon
			// on the first tick of WifiRSSIThread.
			switch(Win32Api.strDeviceType)
			{
				case "UROVO":
					try
					{
						// Mode 0 shows the numeric icon, 1 lower case and 2 upper case. Any other
						// value or an exception falls back to numeric.
						switch(Urovo.Device.GetKeyboardMode())
						{
							case 0:
								pBInputMode.Image=CALMEVIA.Properties.Resources.calmevia_button_input_123;
								break;
							case 1:
								pBInputMode.Image=CALMEVIA.Properties.Resources.calmevia_button_input_abc;
								break;
							case 2:
								pBInputMode.Image=CALMEVIA.Properties.Resources.calmevia_button_input_A;
								break;
							default:
								pBInputMode.Image=CALMEVIA.Properties.Resources.calmevia_button_input_123;
								break;
						}
					}
					catch(Exception exc)
					{
						pBInputMode.Image=CALMEVIA.Properties.Resources.calmevia_button_input_123;
					}
					break;
				default:
					break;
			}

			// Both threads are background threads, so they do not keep the process alive once the
			// UI exits.
			thTRDWifi=new Thread(new ThreadStart(WifiRSSIThread));
			thTRDWifi.IsBackground=true;
			thTRDWifi.Start();
			
			thTRDQuit=new Thread(new ThreadStart(QuitThread));
			thTRDQuit.IsBackground=true;
			thTRDQuit.Start();
		}
		
		private void QuitThread()
		{
			// Blocks until other code signals the shared quit event, then closes this form from
			// this thread.
			Win32Api.mQuitEvent.WaitOne();
			safeQuit();
		}
		
		private void safeQuit()
		{			
			// Runs on the quit thread, so it aborts the other workers but not itself. The download
			// thread is aborted only if an update was ever started.
			thTRDWifi.Abort();
			Win32Api.SipShowIM(Win32Api.SIPF_OFF);
			if(thTRDDown!=null)
				thTRDDown.Abort();

			// InvokeRequired is true here when called from QuitThread, so Close is marshalled onto
			// the UI thread.
			if(this.InvokeRequired)
			{
				_SafeQuitCall _sSafeQuitCall=new _SafeQuitCall(delegate(){
					this.Close();
				});
				this.Invoke(_sSafeQuitCall);
			}else
			{
				this.Close();
			}
		}

		private void WifiRSSIThread() 
		{
			// The loop never exits on its own; it ends only when a close path aborts the thread.
			while(true)
			{
				Thread.Sleep(1000);

				int wifiStrength=0;

				DateTime now=new DateTime();
				now=DateTime.Now;
				string strTmp;
				// The "t" pattern is the culture's short time, e.g. 14:05 or 2:05 PM, written into
				// the 40-pixel label.
				strTmp=now.ToString("t");
				safeSetTimeText(strTmp);
				switch(Win32Api.strDeviceType)
				{
					case "SEUIC":
						try
						{
							// Icons change only while Wi-Fi is on. If it is off, the last icon
							// stays. Failing connectivity shows disconnected. Strength 1 and 2
							// show bad, 3 middle, and 4 or any other value good.
							if(SEUIC.D300CS.D300SysUI.GetWifiStatus()) //wifi开着
							{
								if(SEUIC.D300CS.D300SysUI.CheckNetworkStatus())
								{
									wifiStrength=SEUIC.D300CS.D300SysUI.GetWifiStrength();
									if(wifiStrength==1)
										safeSetWifiPicture(CALMEVIA.Properties.Resources.calmevia_button_wireless_rssi_bad);
									else if(wifiStrength==2)
										safeSetWifiPicture(CALMEVIA.Properties.Resources.calmevia_button_wireless_rssi_bad);
									else if(wifiStrength==3)
										safeSetWifiPicture(CALMEVIA.Properties.Resources.calmevia_button_wireless_rssi_middle);
									else if(wifiStrength==4)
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
						catch(Exception exc)
						{
						}

						// Refreshes bCP on the UI thread first so case 3 below picks the icon from
						// the current caps state.
						safeClickButton();

						try
						{				
							// 1 shows numeric, 2 upper case, 3 upper or lower case depending on
							// bCP, and 4 handwriting. Anything else or a failure shows numeric.
							int CIM=SEUIC.D300CS.D300SysUI.GetCurrentIM();
							switch (CIM)
							{
								case 1:
									safeSetInputModePicture(CALMEVIA.Properties.Resources.calmevia_button_input_123);
									break;
								case 2:
									safeSetInputModePicture(CALMEVIA.Properties.Resources.calmevia_button_input_A);
									break;
								case 3:
									if(bCP)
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
						catch(Exception exc)
						{
							safeSetInputModePicture(CALMEVIA.Properties.Resources.calmevia_button_input_123);
						}
						break;
					case "UROVO":
						try
						{
							// Strength 0 means not connected. Above -55 shows good, -55 to -75
							// middle, and lower bad. For example, -60 gives middle and -80 gives
							// bad.
							if(Urovo.Device.GetWlanPowerStatus()==1) //wifi开着
							{
								wifiStrength=Urovo.Device.GetWlanSignalStrength();
								if(wifiStrength==0) //没接入
								{
									safeSetWifiPicture(CALMEVIA.Properties.Resources.calmevia_button_wireless_disconnected);
								}
								else if(wifiStrength>-55) 
								{
									safeSetWifiPicture(CALMEVIA.Properties.Resources.calmevia_button_wireless_rssi_good);
								}
								else if(wifiStrength<=-55&&wifiStrength>=-75)
								{
									safeSetWifiPicture(CALMEVIA.Properties.Resources.calmevia_button_wireless_rssi_middle);
								}
								else
								{
									safeSetWifiPicture(CALMEVIA.Properties.Resources.calmevia_button_wireless_rssi_bad);
								}
							}
						}
						catch(Exception exc)
						{
						}

						try
						{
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
						catch(Exception exc)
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
		/// The safeSet helpers share one pattern: from a worker thread, Invoke runs the change on
		/// the UI thread and blocks the caller until it is done; on the UI thread, the control is
		/// set directly.
		/// </summary>
		private void safeSetInputModePicture(System.Drawing.Bitmap bmpFile)
		{
			if(this.pBInputMode.InvokeRequired)
			{
				_SafeSetInputModePictureCall _sSafeSetInputModePictureCall=new _SafeSetInputModePictureCall(delegate(System.Drawing.Bitmap bmpfile){
					this.pBInputMode.Image=bmpfile;
				});
				this.pBInputMode.Invoke(_sSafeSetInputModePictureCall,bmpFile);
			}else
			{
				this.pBInputMode.Image=bmpFile;
			}
		}
		
		private void safeSetWifiPicture(System.Drawing.Bitmap bmpFile)
		{
			if(this.pBWiFi.InvokeRequired)
			{
				_SafeSetWifiPictureCall _sSafeSetWifiPictureCall=new _SafeSetWifiPictureCall(delegate(System.Drawing.Bitmap bmpfile){
					this.pBWiFi.Image=bmpfile;
				});
				this.pBWiFi.Invoke(_sSafeSetWifiPictureCall,bmpFile);
			}else
			{
				this.pBWiFi.Image=bmpFile;
			}
		}

		private void safeSetTimeText(string strText)
		{
			if(this.lbTime.InvokeRequired)
			{
				_SafeSetTimeTextCall _sSafeSetTimeTextCall=new _SafeSetTimeTextCall(delegate(string strtext){
					this.lbTime.Text=strtext;
				});
				this.lbTime.Invoke(_sSafeSetTimeTextCall,strText);
			}else
			{
				this.lbTime.Text=strText;
			}
		}

		/// <summary>
		/// KeyPreview is on, so these keys reach the form even while a text box has focus.
		/// </summary>
		private void SystemConfigForm_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			switch(e.KeyCode)
			{
				case Keys.Return: //点击确定
				{
					// Return and Escape do nothing while a download runs, so the form cannot close
					// under the worker.
					if(bDowningWavFiles)
						return;
					// String values with DWord kind are converted to integers by SetValue. The
					// three print parameters need no save here because their TextChanged handlers
					// already wrote them.
					if(this.chbPrint.Checked)
						key.SetValue("SelectPrint","1",Microsoft.Win32.RegistryValueKind.DWord);
					else
						key.SetValue("SelectPrint","0",Microsoft.Win32.RegistryValueKind.DWord);
					
					if(this.chbPrintFee.Checked)
						key.SetValue("SelectPrintFee","1",Microsoft.Win32.RegistryValueKind.DWord);
					else
						key.SetValue("SelectPrintFee","0",Microsoft.Win32.RegistryValueKind.DWord);
				
					if(this.chbPlaySound.Checked)
						key.SetValue("SelectPlaySound","1",Microsoft.Win32.RegistryValueKind.DWord);
					else
						key.SetValue("SelectPlaySound","0",Microsoft.Win32.RegistryValueKind.DWord);
				
					// Aborting the quit thread keeps a later quit event from calling safeQuit on a
					// closed form. Aborting the monitor thread stops its Invoke calls on disposed
					// controls.
					thTRDQuit.Abort();
					thTRDWifi.Abort();
					Win32Api.SipShowIM(Win32Api.SIPF_OFF);
					this.Close();
					break;
				}
				
				case Keys.Escape: //点击取消
				{
					if(bDowningWavFiles)
						return;

					thTRDQuit.Abort();
					thTRDWifi.Abort();
					Win32Api.SipShowIM(Win32Api.SIPF_OFF);
					this.Close();
					break;
				}
					
				// Either key toggles the soft input panel. The shared Win32Api.bSIP flag records
				// which state was last set, so other forms see the same state.
				case Keys.F11:
				case Keys.F12:
				{
					if(Win32Api.bSIP==false)
					{
						Win32Api.SipShowIM(Win32Api.SIPF_ON);
						Win32Api.bSIP=true;
					}
					else
					{
						Win32Api.SipShowIM(Win32Api.SIPF_OFF);
						Win32Api.bSIP=false;
					}
					break;
				}
					
				default:
					break;
			}
		}
	

		/// <summary>
		/// The toggle handlers only flip the hidden checkbox and swap the icon. Nothing reaches the
		/// registry until OK or Return.
		/// </summary>
		private void pbSelectPrinter_Click(object sender, System.EventArgs e)
		{
			if(chbPrint.Checked)
			{
				pbSelectPrinter.Image=global::CALMEVIA.Properties.Resources.calmevia_import_no_selected;
				this.chbPrint.Checked=false;
			}
			else
			{
				pbSelectPrinter.Image=global::CALMEVIA.Properties.Resources.calmevia_import_selected;
				this.chbPrint.Checked=true;
			}
		}

		private void pbSelectPlaySound_Click(object sender, System.EventArgs e)
		{
			if(chbPlaySound.Checked)
			{
				pbSelectPlaySound.Image=global::CALMEVIA.Properties.Resources.calmevia_import_no_selected;
				this.chbPlaySound.Checked=false;
			}
			else
			{
				pbSelectPlaySound.Image=global::CALMEVIA.Properties.Resources.calmevia_import_selected;
				this.chbPlaySound.Checked=true;
			}
		}

		private void pbSelectPrintFee_Click(object sender, System.EventArgs e)
		{
			if(chbPrintFee.Checked)
			{
				pbSelectPrintFee.Image=global::CALMEVIA.Properties.Resources.calmevia_import_no_selected;
				this.chbPrintFee.Checked=false;
			}
			else
			{
				pbSelectPrintFee.Image=global::CALMEVIA.Properties.Resources.calmevia_import_selected;
				this.chbPrintFee.Checked=true;
			}
		}

		/// <summary>
		/// This is the OK button (its image is set in Load). It saves like Return, and is likewise
		/// ignored while bDowningWavFiles is set.
		/// </summary>
		private void pbWifiCfg_Click(object sender, System.EventArgs e)
		{
			if(bDowningWavFiles)
				return;
			if(this.chbPrint.Checked)
			{
				key.SetValue("SelectPrint","1",Microsoft.Win32.RegistryValueKind.DWord);
			}
			else
			{
				key.SetValue("SelectPrint","0",Microsoft.Win32.RegistryValueKind.DWord);
			}
			
			if(this.chbPrintFee.Checked)
			{
				key.SetValue("SelectPrintFee","1",Microsoft.Win32.RegistryValueKind.DWord);
			}
			else
			{
				key.SetValue("SelectPrintFee","0",Microsoft.Win32.RegistryValueKind.DWord);
			}
		
			if(this.chbPlaySound.Checked)
			{
				key.SetValue("SelectPlaySound","1",Microsoft.Win32.RegistryValueKind.DWord);
			}
			else
			{
				key.SetValue("SelectPlaySound","0",Microsoft.Win32.RegistryValueKind.DWord);
			}
				
			// Same close sequence as the Return key, and the two must stay in step.
			thTRDQuit.Abort();
			thTRDWifi.Abort();
			Win32Api.SipShowIM(Win32Api.SIPF_OFF);
			this.Close();
		}

		/// <summary>
		/// Cancel discards toggle changes, but the print length, width and character count are
		/// already stored by their TextChanged handlers.
		/// </summary>
		private void pbBTCfg_Click(object sender, System.EventArgs e)
		{
			if(bDowningWavFiles)
				return;
			thTRDQuit.Abort();
			thTRDWifi.Abort();
			Win32Api.SipShowIM(Win32Api.SIPF_OFF);
			this.Close();
		}

		/// <summary>
		/// Shows the input panel, records it in bSIP and broadcasts a posted message with the
		/// constant arguments given here.
		/// </summary>
		private void pBWiFi_Click(object sender, System.EventArgs e)
		{
			Win32Api.SipShowIM(Win32Api.SIPF_ON);
			Win32Api.bSIP=true;
			Win32Api.PostMessage((IntPtr)Win32Api.HWND_BROADCAST,0x8064,1,(IntPtr)0x203);
		}
		
		
		/// <summary>
		/// After the modal Bluetooth dialog closes, the icon is refreshed: connected in that
		/// dialog, or a successful printer open, shows the active icon.
		/// </summary>
		private void pBBT_Click(object sender, System.EventArgs e)
		{
			BTPrinterCfgForm BPCF=new BTPrinterCfgForm();
			BPCF.ShowDialog();
			//////////////// 刷新蓝牙图片 start 20130926 /////////////////////
			try
			{
				if(BPCF.bConnected) //蓝牙连接上了
				{
					pBBT.Image=CALMEVIA.Properties.Resources.calmevia_button_bt;
				}
				else
				{
					if(JQSDK_ZH.JQSDK_JPL.jq_printer_open(8,115200)==false)
					{
						pBBT.Image=CALMEVIA.Properties.Resources.calmevia_button_bt_closed;
					}
					else
					{
						pBBT.Image=CALMEVIA.Properties.Resources.calmevia_button_bt;
					}
				}
			}
			catch(Exception exc)
			{
			}
			//////////////// 刷新蓝牙图片 end 20130926 /////////////////////
	
		}
		
		/// <summary>
		/// Runs on thTRDDown. It requests the file list and records any returned batch number. On
		/// the success status it splits the comma-separated names and downloads each one while
		/// updating the progress bar. It then reports the counts, restores the button and clears
		/// bDowningWavFiles.
		/// </summary>
		private void HttpDownWavFilesThread() 
		{
			XmlDocument xmlDoc=null;
			XmlNodeList xnList=null;
			string[] arrayFile=null;
			int iFileCount=0;
			int iIndex=0;
			int iPart=-1;
			int ii=0;
			int iFTSuccessCount=0;

			// Set again here even though the click handler already set it before starting this
			// thread.
			bDowningWavFiles=true;
			safeSetUpdateButtonPicture(CALMEVIA.Properties.Resources.calmevia_button_update_wav_files_ing);

			string strBatchNo="0_0_0_P17";
			string strWavFiles="";
			string strError="";
			
			strParam=strR+"selectwavfiles_submit";
			// An empty response is treated as a failed request. The button is restored and the
			// flag cleared before returning.
			strHttpResponse=Win32Api.HttpSubmitRequest(strBatchNo,strAuthToken,strParam,10000,true);
			if(strHttpResponse.Length==0)
			{
				safeSetUpdateButtonPicture(CALMEVIA.Properties.Resources.calmevia_button_update_wav_files);
				MessageErrorInfoForm msgForm=new MessageErrorInfoForm("请求文件列表失败","","确定","");
				msgForm.Location=new Point(20,89);
				msgForm.ShowDialog();
				bDowningWavFiles=false;
				return;
			}
				
			try
			{
				xmlDoc=new XmlDocument();
				xmlDoc.LoadXml(strHttpResponse);
				xnList=xmlDoc.GetElementsByTagName("statuscode");
				// When several statuscode elements exist, the loop keeps the last one's text.
				foreach (XmlNode xn in xnList)
					strStatusCode=xn.InnerText;

				xnList=xmlDoc.GetElementsByTagName("responsebatchno");
				foreach (XmlNode xn in xnList)
				{
					string strBatchNoTemp;
					strBatchNoTemp=xn.InnerText;
					if(strBatchNoTemp!="")  
					{
						// Hashtable.Add throws on a duplicate key, so any earlier entry for this
						// batch number is removed first.
						if(Win32Api.hst.Contains(strBatchNo))
						{
							Win32Api.hst.Remove(strBatchNo);
						}
						Win32Api.hst.Add(strBatchNo,strBatchNoTemp);
					}
				}

				// Only the status "000000" is treated as success. Any other status shows the
				// server's error text and returns.
				if(strStatusCode=="000000") //成功
				{
					xnList=xmlDoc.GetElementsByTagName("wavfilenames");
					foreach (XmlNode xn in xnList)
						strWavFiles=xn.InnerText;
				}
				else //未成功
				{
					xnList=xmlDoc.GetElementsByTagName("errorinfo");
					foreach (XmlNode xn in xnList)
						strError=xn.InnerText;
					MessageErrorInfoForm msgForm=new MessageErrorInfoForm(strError,"","确定","");
					msgForm.Location=new Point(20,89);
					msgForm.ShowDialog();
					bDowningWavFiles=false;
					return;
				}
				
				// The first pass counts commas plus one as an upper bound. The second pass stores
				// the non-empty pieces and lowers iFileCount for each empty one. For example,
				// "a,,b" counts 3 and stores "a" and then "b" at index 1, ending at 2; "a,b,"
				// leaves the empty tail at index 2 and also ends at 2.
				if(strWavFiles!="")
				{
					iIndex=strWavFiles.IndexOf(",",0);
					while(iIndex!=-1)
					{
						iFileCount++;
						iPart=iIndex+1;
						iIndex=strWavFiles.IndexOf(",",iPart);
					}
					iFileCount++;
					arrayFile=new string[iFileCount];
					iPart=0;
					iIndex=-1;

					iIndex=strWavFiles.IndexOf(",",iPart);
					while(iIndex!=-1)
					{
						arrayFile[ii]=strWavFiles.Substring(iPart,iIndex-iPart);
						if(arrayFile[ii]!="")
						{
							ii++;
						}
						else
						{
							iFileCount--;
						}
						iPart=iIndex+1;
						iIndex=strWavFiles.IndexOf(",",iPart);
					}
					arrayFile[ii]=strWavFiles.Substring(iPart);			
					if(arrayFile[ii]=="")
					{
						iFileCount--;
					}
					safeSetProgressVisible(true);
					// Only the first iFileCount entries are valid after the skips above.
					for(ii=0;ii<iFileCount;ii++)
					{
						string strFTPError="";
						// Each name is fetched from under /wav/ into the local CALMEVIA30 folder. A
						// failure is only counted, and the loop goes on to the next file.
						if(Win32Api.DownloadWavFile("/wav/"+arrayFile[ii],"\\ResidentFlash\\CALMEVIA30\\",strAuthToken,ref strFTPError,true))
							iFTSuccessCount++;

						// Integer percentage after each file. With 3 files it moves to 33, 66 and
						// then 100, within the bar's default 0 to 100 range.
						safeSetProgress(100*(ii+1)/iFileCount);
					}
					safeSetProgressVisible(false);
					// Reports successes and failures. Failures are the files whose download call
					// returned false.
					MessageErrorInfoForm msgForm=new MessageErrorInfoForm("下载完毕，成功"+iFTSuccessCount.ToString()+"个，失败"+(iFileCount-iFTSuccessCount).ToString()+"个","","确定","");
					msgForm.Location=new Point(20,89);
					msgForm.ShowDialog();
				}
			}
			catch(Exception exc)
			{
				MessageErrorInfoForm msgForm=new MessageErrorInfoForm("服务器响应异常","","确定","");
				msgForm.Location=new Point(20,89);
				msgForm.ShowDialog();
			}

			safeSetUpdateButtonPicture(CALMEVIA.Properties.Resources.calmevia_button_update_wav_files);

			bDowningWavFiles=false;
		}
		

		private void pBUpdateWavFiles_Click(object sender, System.EventArgs e)
		{
			// A click starts a worker only when none is running, and thTRDDown keeps it. That is
			// the thread safeQuit aborts.
			if(bDowningWavFiles)
				return;
			// Set on the UI thread before Start, so a second click before the worker runs is
			// already ignored.
			bDowningWavFiles=true;
			thTRDDown=new Thread(new ThreadStart(HttpDownWavFilesThread));
			thTRDDown.IsBackground=true;
			thTRDDown.Start();
		}

		private void safeSetUpdateButtonPicture(System.Drawing.Bitmap bmpFile)
		{
			if(this.pBUpdateWavFiles.InvokeRequired)
			{
				_SafeSetUpdateButtonPictureCall _sSafeSetUpdateButtonPictureCall=new _SafeSetUpdateButtonPictureCall(delegate(System.Drawing.Bitmap bmpfile){
					this.pBUpdateWavFiles.Image=bmpfile;
				});
				this.pBUpdateWavFiles.Invoke(_sSafeSetUpdateButtonPictureCall,bmpFile);
			}else
			{
				this.pBUpdateWavFiles.Image=bmpFile;
			}
		}

		private void safeSetProgressVisible(bool Visible)
		{
			if(this.pbUpdateProgress.InvokeRequired)
			{
				_SafeSetProgressVisibleCall _sSafeSetProgressVisibleCall=new _SafeSetProgressVisibleCall(delegate(bool visible){
					this.pbUpdateProgress.Visible=visible;
				});
				this.pbUpdateProgress.Invoke(_sSafeSetProgressVisibleCall,Visible);
			}else
			{
				this.pbUpdateProgress.Visible=Visible;
			}
		}
		
		private void safeSetProgress(int iProgress)
		{
			if(this.pbUpdateProgress.InvokeRequired)
			{
				_SafeSetProgressCall _sSafeSetProgressCall=new _SafeSetProgressCall(delegate(int iprogress){
					this.pbUpdateProgress.Value=iprogress;
				});
				this.pbUpdateProgress.Invoke(_sSafeSetProgressCall,iProgress);
			}else
			{
				this.pbUpdateProgress.Value=iProgress;
			}
		}

		/// <summary>
		/// Calls pBCaps_Click on the UI thread with null arguments, which the handler does not use.
		/// </summary>
		private void safeClickButton()
		{
			if(this.InvokeRequired)
			{
				_SafeClickButtonCall _sSafeClickButtonCall=new _SafeClickButtonCall(delegate(){
					pBCaps_Click(null,null);
				});
				this.Invoke(_sSafeClickButtonCall);
			}else
			{
				pBCaps_Click(null,null);
			}
		}

		/// <summary>
		/// pBCaps is hidden, so this runs mainly through safeClickButton once per monitor tick.
		/// </summary>
		private void pBCaps_Click(object sender, System.EventArgs e)
		{
			if(Win32Api.CapsLock)
			{
				bCP=true;
			}
			else
			{
				bCP=false;
			}
		}

		/// <summary>
		/// On one device type only, clicks alternate between the index-2 input method and the
		/// numeric one. The first click after load picks index 2 because bIM starts false.
		/// </summary>
		private void pBInputMode_Click(object sender, System.EventArgs e)
		{
			switch(Win32Api.strDeviceType)
			{
				case "SEUIC":
					try
					{
						if(bIM)
						{
							SEUIC.D300CS.D300SysUI.SetNumberIM();
							bIM=false;
						}
						else
						{
							SEUIC.D300CS.D300SysUI.SetCurrentIMByIndex(2);
							bIM=true;
						}
					}
					catch(Exception exc)
					{
					}
					break;
				default:
					break;
			}
		}

		/// <summary>
		/// Length accepts 1 to 7. A number out of range becomes 7, and text that does not parse,
		/// including an empty box mid-edit, becomes 6. Resetting Text fires this handler again with
		/// a valid value, which stores it, so typing 9 ends with 7 stored twice.
		/// </summary>
		private void tBL_TextChanged(object sender, System.EventArgs e)
		{
			try
			{
				if(int.Parse(tBL.Text)<8&&int.Parse(tBL.Text)>0)
				{
					key.SetValue("PrintLength",tBL.Text,Microsoft.Win32.RegistryValueKind.DWord);
				}
				else
				{
					tBL.Text="7";
					key.SetValue("PrintLength","7",Microsoft.Win32.RegistryValueKind.DWord);
				}
			}
			catch
			{
				tBL.Text="6";
				key.SetValue("PrintLength","6",Microsoft.Win32.RegistryValueKind.DWord);
			}
		}

		/// <summary>
		/// Width accepts 1 to 7. Out-of-range numbers become 7 and unparsable text becomes 4, with
		/// the same re-entry through TextChanged as above.
		/// </summary>
		private void tBW_TextChanged(object sender, System.EventArgs e)
		{
			try
			{
				if(int.Parse(tBW.Text)<8&&int.Parse(tBW.Text)>0)
				{
					key.SetValue("PrintWidth",tBW.Text,Microsoft.Win32.RegistryValueKind.DWord);
				}
				else
				{
					tBW.Text="7";
					key.SetValue("PrintWidth","7",Microsoft.Win32.RegistryValueKind.DWord);
				}
			}
			catch
			{
				tBW.Text="4";
				key.SetValue("PrintWidth","4",Microsoft.Win32.RegistryValueKind.DWord);
			}
		}

		/// <summary>
		/// Character count accepts 1 to 20. Out-of-range numbers become 20 and unparsable text
		/// becomes 4.
		/// </summary>
		private void tBC_TextChanged(object sender, System.EventArgs e)
		{
			try
			{
				if(int.Parse(tBC.Text)<21&&int.Parse(tBC.Text)>0)
				{
					key.SetValue("PrintCharCount",tBC.Text,Microsoft.Win32.RegistryValueKind.DWord);
				}
				else
				{
					tBC.Text="20";
					key.SetValue("PrintCharCount","20",Microsoft.Win32.RegistryValueKind.DWord);
				}
			}
			catch
			{
				tBC.Text="4";
				key.SetValue("PrintCharCount","4",Microsoft.Win32.RegistryValueKind.DWord);
			}
		}


		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.mainMenu1 = new System.Windows.Forms.MainMenu();
			this.chbPrint = new System.Windows.Forms.CheckBox();
			this.chbPlaySound = new System.Windows.Forms.CheckBox();
			this.lbNameAndBranch = new System.Windows.Forms.Label();
			this.chbPrintFee = new System.Windows.Forms.CheckBox();
			this.lbTime = new System.Windows.Forms.Label();
			this.pbUpdateProgress = new System.Windows.Forms.ProgressBar();
			this.tBL = new System.Windows.Forms.TextBox();
			this.tBW = new System.Windows.Forms.TextBox();
			this.tBC = new System.Windows.Forms.TextBox();
			this.pBCaps = new System.Windows.Forms.PictureBox();
			this.pBInputMode = new System.Windows.Forms.PictureBox();
			this.pBUpdateWavFiles = new System.Windows.Forms.PictureBox();
			this.pBBT = new System.Windows.Forms.PictureBox();
			this.pBWiFi = new System.Windows.Forms.PictureBox();
			this.pbSelectPrintFee = new System.Windows.Forms.PictureBox();
			this.pbBTCfg = new System.Windows.Forms.PictureBox();
			this.pbWifiCfg = new System.Windows.Forms.PictureBox();
			this.pbSelectPlaySound = new System.Windows.Forms.PictureBox();
			this.pbSelectPrinter = new System.Windows.Forms.PictureBox();
			this.pbSystemConfig = new System.Windows.Forms.PictureBox();
			this.SuspendLayout();
			// 
			// chbPrint
			// 
			this.chbPrint.Location = new System.Drawing.Point(199, 77);
			this.chbPrint.Name = "chbPrint";
			this.chbPrint.Size = new System.Drawing.Size(23, 20);
			this.chbPrint.TabIndex = 3;
			this.chbPrint.Visible = false;
			// 
			// chbPlaySound
			// 
			this.chbPlaySound.Location = new System.Drawing.Point(199, 43);
			this.chbPlaySound.Name = "chbPlaySound";
			this.chbPlaySound.Size = new System.Drawing.Size(23, 20);
			this.chbPlaySound.TabIndex = 4;
			this.chbPlaySound.Visible = false;
			// 
			// lbNameAndBranch
			// 
			this.lbNameAndBranch.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(126)), ((System.Byte)(210)));
			this.lbNameAndBranch.Font = new System.Drawing.Font("NSimSun", 11F, System.Drawing.FontStyle.Regular);
			this.lbNameAndBranch.ForeColor = System.Drawing.Color.White;
			this.lbNameAndBranch.Location = new System.Drawing.Point(0, 300);
			this.lbNameAndBranch.Name = "lbNameAndBranch";
			this.lbNameAndBranch.Size = new System.Drawing.Size(240, 20);
			this.lbNameAndBranch.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			// 
			// chbPrintFee
			// 
			this.chbPrintFee.Location = new System.Drawing.Point(199, 113);
			this.chbPrintFee.Name = "chbPrintFee";
			this.chbPrintFee.Size = new System.Drawing.Size(23, 20);
			this.chbPrintFee.TabIndex = 10;
			this.chbPrintFee.Visible = false;
			// 
			// lbTime
			// 
			this.lbTime.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(154)), ((System.Byte)(255)));
			this.lbTime.ForeColor = System.Drawing.Color.White;
			this.lbTime.Location = new System.Drawing.Point(200, 5);
			this.lbTime.Name = "lbTime";
			this.lbTime.Size = new System.Drawing.Size(40, 14);
			this.lbTime.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			// 
			// pbUpdateProgress
			// 
			this.pbUpdateProgress.Location = new System.Drawing.Point(0, 280);
			this.pbUpdateProgress.Name = "pbUpdateProgress";
			this.pbUpdateProgress.Size = new System.Drawing.Size(240, 20);
			this.pbUpdateProgress.Visible = false;
			// 
			// tBL
			// 
			this.tBL.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.tBL.Location = new System.Drawing.Point(114, 148);
			this.tBL.Name = "tBL";
			this.tBL.Size = new System.Drawing.Size(95, 23);
			this.tBL.TabIndex = 18;
			this.tBL.TextChanged += new System.EventHandler(this.tBL_TextChanged);
			// 
			// tBW
			// 
			this.tBW.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.tBW.Location = new System.Drawing.Point(114, 172);
			this.tBW.Name = "tBW";
			this.tBW.Size = new System.Drawing.Size(95, 23);
			this.tBW.TabIndex = 18;
			this.tBW.TextChanged += new System.EventHandler(this.tBW_TextChanged);
			// 
			// tBC
			// 
			this.tBC.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.tBC.Location = new System.Drawing.Point(114, 196);
			this.tBC.Name = "tBC";
			this.tBC.Size = new System.Drawing.Size(95, 23);
			this.tBC.TabIndex = 19;
			this.tBC.TextChanged += new System.EventHandler(this.tBC_TextChanged);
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
			// pBUpdateWavFiles
			// 
			this.pBUpdateWavFiles.Location = new System.Drawing.Point(10, 251);
			this.pBUpdateWavFiles.Name = "pBUpdateWavFiles";
			this.pBUpdateWavFiles.Size = new System.Drawing.Size(216, 29);
			this.pBUpdateWavFiles.Click += new System.EventHandler(this.pBUpdateWavFiles_Click);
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
			// pbSelectPrintFee
			// 
			this.pbSelectPrintFee.Location = new System.Drawing.Point(199, 113);
			this.pbSelectPrintFee.Name = "pbSelectPrintFee";
			this.pbSelectPrintFee.Size = new System.Drawing.Size(16, 16);
			this.pbSelectPrintFee.Click += new System.EventHandler(this.pbSelectPrintFee_Click);
			// 
			// pbBTCfg
			// 
			this.pbBTCfg.Location = new System.Drawing.Point(130, 219);
			this.pbBTCfg.Name = "pbBTCfg";
			this.pbBTCfg.Size = new System.Drawing.Size(96, 29);
			this.pbBTCfg.Click += new System.EventHandler(this.pbBTCfg_Click);
			// 
			// pbWifiCfg
			// 
			this.pbWifiCfg.Location = new System.Drawing.Point(10, 219);
			this.pbWifiCfg.Name = "pbWifiCfg";
			this.pbWifiCfg.Size = new System.Drawing.Size(96, 29);
			this.pbWifiCfg.Click += new System.EventHandler(this.pbWifiCfg_Click);
			// 
			// pbSelectPlaySound
			// 
			this.pbSelectPlaySound.Location = new System.Drawing.Point(199, 43);
			this.pbSelectPlaySound.Name = "pbSelectPlaySound";
			this.pbSelectPlaySound.Size = new System.Drawing.Size(16, 16);
			this.pbSelectPlaySound.Click += new System.EventHandler(this.pbSelectPlaySound_Click);
			// 
			// pbSelectPrinter
			// 
			this.pbSelectPrinter.Location = new System.Drawing.Point(199, 77);
			this.pbSelectPrinter.Name = "pbSelectPrinter";
			this.pbSelectPrinter.Size = new System.Drawing.Size(16, 16);
			this.pbSelectPrinter.Click += new System.EventHandler(this.pbSelectPrinter_Click);
			// 
			// pbSystemConfig
			// 
			this.pbSystemConfig.Location = new System.Drawing.Point(0, 0);
			this.pbSystemConfig.Name = "pbSystemConfig";
			this.pbSystemConfig.Size = new System.Drawing.Size(240, 320);
			// 
			// SystemConfigForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.AutoScroll = true;
			this.ClientSize = new System.Drawing.Size(238, 295);
			this.Controls.Add(this.tBC);
			this.Controls.Add(this.tBW);
			this.Controls.Add(this.tBL);
			this.Controls.Add(this.pBCaps);
			this.Controls.Add(this.pBInputMode);
			this.Controls.Add(this.pbUpdateProgress);
			this.Controls.Add(this.pBUpdateWavFiles);
			this.Controls.Add(this.lbTime);
			this.Controls.Add(this.pBBT);
			this.Controls.Add(this.pBWiFi);
			this.Controls.Add(this.chbPrintFee);
			this.Controls.Add(this.pbSelectPrintFee);
			this.Controls.Add(this.pbBTCfg);
			this.Controls.Add(this.pbWifiCfg);
			this.Controls.Add(this.lbNameAndBranch);
			this.Controls.Add(this.chbPlaySound);
			this.Controls.Add(this.chbPrint);
			this.Controls.Add(this.pbSelectPlaySound);
			this.Controls.Add(this.pbSelectPrinter);
			this.Controls.Add(this.pbSystemConfig);
			this.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.KeyPreview = true;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "SystemConfigForm";
			this.Text = "系统设置";
			this.Load += new System.EventHandler(this.SystemConfigForm_Load);
			this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.SystemConfigForm_KeyDown);
			this.ResumeLayout(false);
		}
		#endregion
	
		/// <summary>
		/// One delegate type per helper, matching the signature of the anonymous method each one
		/// passes to Invoke.
		/// </summary>
		private delegate void  _SafeClickButtonCall();
		private delegate void  _SafeQuitCall();
		private delegate void  _SafeSetInputModePictureCall(Bitmap bmpFile);
		private delegate void  _SafeSetProgressCall(int iProgress);
		private delegate void  _SafeSetProgressVisibleCall(bool Visible);
		private delegate void  _SafeSetTimeTextCall(string strText);
		private delegate void  _SafeSetUpdateButtonPictureCall(Bitmap bmpFile);
		private delegate void  _SafeSetWifiPictureCall(Bitmap bmpFile);
	}
}
