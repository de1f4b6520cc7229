/*
 * Shows a borderless, topmost error dialog with image-backed OK, Cancel and Quit areas whose
 * captions are drawn by their Paint handlers. The constructors store the message, stack text and
 * captions. The Load handler then decides which areas appear and where, sizes the message font,
 * and appends any stack text to a timestamped log file. The public bOK flag is set only by the OK
 * area, so after closing it tells whether OK was chosen. Quit also signals Win32Api.mQuitEvent.
 */
using System;
using System.Drawing;
using System.Threading;
using System.ComponentModel;
using System.Windows.Forms;
using System.Text;
using System.IO;

namespace CALMEVIA
{
	public class MessageErrorInfoForm : System.Windows.Forms.Form
	{// Error information
		private System.Windows.Forms.MainMenu mainMenu1;
		private string strOKText = "";
		/// <summary>
		/// An empty Cancel caption makes the Load handler use the one-button layout.
		/// </summary>
		private string strCancelText = "";
		private string strStackTrace = "";
		/// <summary>
		/// Stays false when the form closes through Cancel, Escape or Quit.
		/// </summary>
		public bool bOK;
		/// <summary>
		/// Only the second constructor sets this, so the first constructor never shows a Quit area.
		/// </summary>
		public bool bQuitApp;
		private Thread thTRD;

		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.Label lbErrorInfo;
		private System.Windows.Forms.PictureBox pbInfoOK;
		private System.Windows.Forms.PictureBox pbInfoCancel;
		private System.Windows.Forms.PictureBox pbErrorInfo;
		private System.Windows.Forms.Button btnOK;
		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.Button btnQuit;
		private System.Windows.Forms.PictureBox pbInfoQuit;

		public MessageErrorInfoForm(string strInfo, string strStack, string strOK, string strCancel)
		{// Con 1
			//
			// Windows 窗体设计器支持所必需的
			//
			InitializeComponent();
			lbErrorInfo.Text = strInfo;
			strStackTrace = strStack;
			strOKText = strOK;
			strCancelText = strCancel;
		}

		public MessageErrorInfoForm(string strInfo, string strStack, string strOK, string strCancel, bool bQuit)
		{// Con 2
			//
			// Windows 窗体设计器支持所必需的
			//
			InitializeComponent();
			lbErrorInfo.Text = strInfo;
			strStackTrace = strStack;
			strOKText = strOK;
			strCancelText = strCancel;
			bQuitApp = bQuit;
		}

		private void MessageErrorInfoForm_Load(object sender, System.EventArgs e)
		{
			pbErrorInfo.Image = CALMEVIA.Properties.Resources.calmevia_error_info_background_small;
			pbInfoOK.Image = CALMEVIA.Properties.Resources.calmevia_button_background;
			pbInfoCancel.Image = CALMEVIA.Properties.Resources.calmevia_button_background;
			pbInfoQuit.Image = CALMEVIA.Properties.Resources.calmevia_button_background;
			pbInfoOK.Visible = true;
			// In the 199-wide form, a lone OK sits at x 67, which is (199-65)/2. With Quit, OK and
			// Quit sit at 24 and 110. With three buttons, all keep their designer positions of 0,
			// 67 and 134.
			if(strCancelText == "")
			{// One button
				if(bQuitApp)
				{
					pbInfoQuit.Visible = true;
					pbInfoQuit.Location = new System.Drawing.Point(110, 70);
					pbInfoOK.Location = new System.Drawing.Point(24, 70);
				}
				else
				{
					pbInfoOK.Location = new System.Drawing.Point(67, 70);
				}
			}
			else
			{// Two button
				pbInfoCancel.Visible = true;
				if(bQuitApp)
				{
					pbInfoQuit.Visible = true;
				}
				else
				{
					pbInfoCancel.Location = new System.Drawing.Point(110, 70);
					pbInfoOK.Location = new System.Drawing.Point(24, 70);
				}
			}
			// Short messages of up to five characters get the large 25-point font; longer ones
			// drop to 12 points so they fit the 199 by 41 label.
			if(lbErrorInfo.Text.Length > 5)
			{
				lbErrorInfo.Font = new Font("方正兰亭黑_GB18030", 12, FontStyle.Bold);
			}
			else
			{
				lbErrorInfo.Font = new Font("方正兰亭黑_GB18030", 25, FontStyle.Bold);
			}
			// An empty stack text writes no log.
			if(strStackTrace != "")
			{// Save log
				FileStream fileStream = null;
				try
				{
					// Date parts are not zero-padded, so names follow
					// Year-Month-Day-Hour-Minute-Second-EXP.txt. OpenOrCreate plus the seek to the
					// end means a second error in the same second is appended rather than
					// overwriting the file.
					fileStream = new FileStream(@"\ResidentFlash\CALMEVIA30\LOG\" + 
						DateTime.Now.Year.ToString() + "-" + 
						DateTime.Now.Month.ToString() + "-" + 
						DateTime.Now.Day.ToString() + "-" + 
						DateTime.Now.Hour.ToString() + "-" + 
						DateTime.Now.Minute.ToString() + "-" + 
						DateTime.Now.Second.ToString() + 
						"-EXP.txt", FileMode.OpenOrCreate);
				}
				catch(System.Exception)
				{
					// If the file cannot be opened, for example because the folder is missing, the
					// dialog still shows and logging is skipped.
					fileStream = null;
				}
				if(fileStream != null)
				{
					fileStream.Seek(0, SeekOrigin.End);
					Encoding encoding = new UTF8Encoding();
					byte[] returnBytes = encoding.GetBytes(DateTime.Now.ToLocalTime().ToString() + "  *OFE  " + strStackTrace + "\r\n");
					fileStream.Write(returnBytes, 0, returnBytes.Length);
					fileStream.Flush();
					fileStream.Close();
					fileStream = null;
				}
			}
			this.TopMost = true;
		}

		private void MessageErrorInfoForm_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			switch(e.KeyCode)
			{
				// Enter is swallowed without closing. Escape closes the form like Cancel, leaving
				// bOK false.
				case Keys.Enter:
					return;
				case Keys.Escape:
					this.Close();
					break;
			}
		}

		private void pbInfoOK_Click(object sender, System.EventArgs e)
		{
			bOK = true;
			this.Close();
		}

		private void pbInfoCancel_Click(object sender, System.EventArgs e)
		{
			this.Close();
		}

		private void pbInfoQuit_Click(object sender, System.EventArgs e)
		{
			// The shared event is signalled before closing, and bOK stays false.
			Win32Api.mQuitEvent.Set();
			this.Close();
		}

		private void MessageErrorInfoForm_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
		}

		private void btnOK_Click(object sender, System.EventArgs e)
		{
		}

		private void btnCancel_Click(object sender, System.EventArgs e)
		{
		}

		private void btnQuit_Click(object sender, System.EventArgs e)
		{
		}

		private void pbInfoOK_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			// The caption is drawn white at offset 13,5 over the button background image. An empty
			// caption draws nothing.
			e.Graphics.DrawString(strOKText, 
				new Font("Microsoft Sans Serif", 14, FontStyle.Bold), 
				new SolidBrush(Color.White), 
				13, 5);
		}

		private void pbInfoCancel_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			e.Graphics.DrawString(strCancelText, 
				new Font("Microsoft Sans Serif", 14, FontStyle.Bold), 
				new SolidBrush(Color.White), 
				13, 5);
		}

		private void pbInfoQuit_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			e.Graphics.DrawString("退出", 
				new Font("Microsoft Sans Serif", 14, FontStyle.Bold), 
				new SolidBrush(Color.White), 
				13, 5);
		}

		protected override void Dispose(bool disposing)
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows 窗体设计器生成的代码
		/// <summary>
		/// Every picture area starts hidden here. MessageErrorInfoForm_Load decides which ones
		/// become visible and moves them, so layout changes belong there.
		/// </summary>
		private void InitializeComponent()
		{
			this.mainMenu1 = new System.Windows.Forms.MainMenu();
			this.lbErrorInfo = new System.Windows.Forms.Label();
			this.pbInfoCancel = new System.Windows.Forms.PictureBox();
			this.pbInfoOK = new System.Windows.Forms.PictureBox();
			this.pbErrorInfo = new System.Windows.Forms.PictureBox();
			this.btnOK = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.btnQuit = new System.Windows.Forms.Button();
			this.pbInfoQuit = new System.Windows.Forms.PictureBox();
			this.SuspendLayout();
			// 
			// lbErrorInfo
			// 
			this.lbErrorInfo.BackColor = System.Drawing.Color.White;
			this.lbErrorInfo.Font = new System.Drawing.Font("Tahoma", 26F, System.Drawing.FontStyle.Bold);
			this.lbErrorInfo.ForeColor = System.Drawing.Color.Red;
			this.lbErrorInfo.Location = new System.Drawing.Point(0, 28);
			this.lbErrorInfo.Name = "lbErrorInfo";
			this.lbErrorInfo.Size = new System.Drawing.Size(199, 41);
			this.lbErrorInfo.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			// 
			// pbInfoCancel
			// 
			this.pbInfoCancel.Location = new System.Drawing.Point(67, 70);
			this.pbInfoCancel.Name = "pbInfoCancel";
			this.pbInfoCancel.Size = new System.Drawing.Size(65, 30);
			this.pbInfoCancel.Visible = false;
			this.pbInfoCancel.Click += new System.EventHandler(this.pbInfoCancel_Click);
			this.pbInfoCancel.Paint += new System.Windows.Forms.PaintEventHandler(this.pbInfoCancel_Paint);
			// 
			// pbInfoOK
			// 
			this.pbInfoOK.Location = new System.Drawing.Point(0, 70);
			this.pbInfoOK.Name = "pbInfoOK";
			this.pbInfoOK.Size = new System.Drawing.Size(65, 30);
			this.pbInfoOK.Visible = false;
			this.pbInfoOK.Click += new System.EventHandler(this.pbInfoOK_Click);
			this.pbInfoOK.Paint += new System.Windows.Forms.PaintEventHandler(this.pbInfoOK_Paint);
			// 
			// pbErrorInfo
			// 
			this.pbErrorInfo.Location = new System.Drawing.Point(0, 0);
			this.pbErrorInfo.Name = "pbErrorInfo";
			this.pbErrorInfo.Size = new System.Drawing.Size(199, 105);
			// 
			// btnOK
			// 
			this.btnOK.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(39)), ((System.Byte)(102)), ((System.Byte)(182)));
			this.btnOK.Enabled = false;
			this.btnOK.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Bold);
			this.btnOK.ForeColor = System.Drawing.Color.White;
			this.btnOK.Location = new System.Drawing.Point(0, 38);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new System.Drawing.Size(65, 30);
			this.btnOK.TabIndex = 4;
			this.btnOK.Text = "确定";
			this.btnOK.Visible = false;
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			// 
			// btnCancel
			// 
			this.btnCancel.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(39)), ((System.Byte)(102)), ((System.Byte)(182)));
			this.btnCancel.Enabled = false;
			this.btnCancel.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Bold);
			this.btnCancel.ForeColor = System.Drawing.Color.White;
			this.btnCancel.Location = new System.Drawing.Point(67, 38);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(65, 30);
			this.btnCancel.TabIndex = 4;
			this.btnCancel.Text = "取消";
			this.btnCancel.Visible = false;
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			// 
			// btnQuit
			// 
			this.btnQuit.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(39)), ((System.Byte)(102)), ((System.Byte)(182)));
			this.btnQuit.Enabled = false;
			this.btnQuit.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Bold);
			this.btnQuit.ForeColor = System.Drawing.Color.White;
			this.btnQuit.Location = new System.Drawing.Point(134, 38);
			this.btnQuit.Name = "btnQuit";
			this.btnQuit.Size = new System.Drawing.Size(65, 30);
			this.btnQuit.TabIndex = 9;
			this.btnQuit.Text = "退出";
			this.btnQuit.Visible = false;
			this.btnQuit.Click += new System.EventHandler(this.btnQuit_Click);
			// 
			// pbInfoQuit
			// 
			this.pbInfoQuit.Location = new System.Drawing.Point(134, 70);
			this.pbInfoQuit.Name = "pbInfoQuit";
			this.pbInfoQuit.Size = new System.Drawing.Size(65, 30);
			this.pbInfoQuit.Visible = false;
			this.pbInfoQuit.Click += new System.EventHandler(this.pbInfoQuit_Click);
			this.pbInfoQuit.Paint += new System.Windows.Forms.PaintEventHandler(this.pbInfoQuit_Paint);
			// 
			// MessageErrorInfoForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.AutoScroll = true;
			this.ClientSize = new System.Drawing.Size(199, 105);
			this.Controls.Add(this.pbInfoQuit);
			this.Controls.Add(this.btnQuit);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.pbInfoCancel);
			this.Controls.Add(this.pbInfoOK);
			this.Controls.Add(this.lbErrorInfo);
			this.Controls.Add(this.pbErrorInfo);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.KeyPreview = true;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "MessageErrorInfoForm";
			this.Text = "提示";
			this.Load += new System.EventHandler(this.MessageErrorInfoForm_Load);
			this.Closing += new System.ComponentModel.CancelEventHandler(this.MessageErrorInfoForm_Closing);
			this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.MessageErrorInfoForm_KeyDown);
			this.ResumeLayout(false);
		}
		#endregion
	}
}
