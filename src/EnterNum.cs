/*
 * Shows a small borderless prompt with a message, a text box and OK/Cancel images, and vibrates
 * while open. The constructor starts a background vibration thread, and Load starts a second
 * thread that waits for Win32Api.mQuitEvent and then closes the form. OK stores the entry and
 * closes; Cancel just closes. Closing stops the vibration thread and disables vibration.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Threading;
using CALMEVIA.Properties;

namespace CALMEVIA
{
    public class EnterNum : Form
    {
        private System.ComponentModel.IContainer components = null;
        private MainMenu mainMenu1;
        private PictureBox pBEnterNum;
        private TextBox tBNum;
        private PictureBox pbInfoCancel;
        private PictureBox pbInfoOK;
        private Label lbErrorInfo;

        /// <summary>
        /// strNum is set only by a successful OK. bOK stays false after Cancel or an external quit,
        /// so callers check bOK after the form closes.
        /// </summary>
        public string strNum;
        public bool bOK = false;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.mainMenu1 = new MainMenu();
            this.pBEnterNum = new PictureBox();
            this.tBNum = new TextBox();
            this.pbInfoCancel = new PictureBox();
            this.pbInfoOK = new PictureBox();
            this.lbErrorInfo = new Label();
            this.SuspendLayout();
            // 
            // pBEnterNum
            // 
            this.pBEnterNum.Location = new Point(0, 0);
            this.pBEnterNum.Name = "pBEnterNum";
            this.pBEnterNum.Size = new Size(199, 142);
            // 
            // tBNum
            // 
            this.tBNum.Location = new Point(24, 72);
            this.tBNum.Name = "tBNum";
            this.tBNum.Size = new Size(151, 23);
            this.tBNum.TabIndex = 10;
            // 
            // pbInfoCancel
            // 
            this.pbInfoCancel.Location = new Point(110, 106);
            this.pbInfoCancel.Name = "pbInfoCancel";
            this.pbInfoCancel.Size = new Size(65, 30);
            this.pbInfoCancel.Click += new EventHandler(this.pbInfoCancel_Click);
            // 
            // pbInfoOK
            // 
            this.pbInfoOK.Location = new Point(24, 106);
            this.pbInfoOK.Name = "pbInfoOK";
            this.pbInfoOK.Size = new Size(65, 30);
            this.pbInfoOK.Click += new EventHandler(this.pbInfoOK_Click);
            // 
            // lbErrorInfo
            // 
            this.lbErrorInfo.BackColor = Color.White;
            this.lbErrorInfo.Font = new Font("Tahoma", 12F, FontStyle.Bold);
            this.lbErrorInfo.ForeColor = Color.Red;
            this.lbErrorInfo.Location = new Point(0, 28);
            this.lbErrorInfo.Name = "lbErrorInfo";
            this.lbErrorInfo.Size = new Size(199, 41);
            this.lbErrorInfo.TextAlign = ContentAlignment.TopCenter;
            // 
            // EnterNum
            // 
            this.AutoScaleDimensions = new SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new Size(199, 142);
            this.Controls.Add(this.tBNum);
            this.Controls.Add(this.pbInfoCancel);
            this.Controls.Add(this.pbInfoOK);
            this.Controls.Add(this.lbErrorInfo);
            this.Controls.Add(this.pBEnterNum);
            this.FormBorderStyle = FormBorderStyle.None;
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "EnterNum";
            this.Text = "EnterNum";
            this.Load += new EventHandler(this.EnterNum_Load);
            this.Closing += new System.ComponentModel.CancelEventHandler(this.EnterNum_Closing);
            this.ResumeLayout(false);
        }

        public EnterNum(string strInfo)
        {
            InitializeComponent();

            lbErrorInfo.Text = strInfo;

            // A background thread does not keep the process alive; it is aborted in safeQuit and
            // in Closing.
            thTRD = new Thread(Win32Api.VibrateDevice);
            thTRD.IsBackground = true;
            thTRD.Start();
        }
        Thread thTRD ;
        Thread thTRDQuit;

        private void pbInfoCancel_Click(object sender, EventArgs e)
        {

            thTRDQuit.Abort();

            this.Close();

        }

        private void pbInfoOK_Click(object sender, EventArgs e)
        {
            // Empty input is ignored: the form stays open and neither bOK nor strNum changes.
            if (tBNum.Text != "")
            {
                bOK = true;
                strNum = tBNum.Text;
                thTRDQuit.Abort();

                this.Close();

            }
        }

        private void EnterNum_Load(object sender, EventArgs e)
        {
            this.pBEnterNum.Image = Resources.calmevia_error_info_background;
            this.pbInfoOK.Image = Resources.calmevia_info_ok;
            this.pbInfoCancel.Image = Resources.calmevia_info_cancel;

            // This starts in Load, once the window handle exists, so that safeQuit's Invoke can
            // reach the UI thread.
            thTRDQuit = new Thread(QuitThread);
            thTRDQuit.IsBackground = true;
            thTRDQuit.Start();
        }

        void QuitThread()
        {
            // This blocks until another part of the program signals the shared quit event.
            Win32Api.mQuitEvent.WaitOne();
            safeQuit();
        }
        private delegate void _SafeQuitCall();
        private void safeQuit()
        {
            try
            {
                thTRD.Abort();
                Urovo.Device.DisableVibrateModule();
            }
            catch (Exception)
            {
            }

            // safeQuit runs on the watcher thread, so Close is marshalled to the UI thread.
            if (this.InvokeRequired)
            {
                _SafeQuitCall safe = delegate
                {
                    this.Close();
                };
                Invoke(safe);
            }
            else
            {
                this.Close();
            }

        }
        private void EnterNum_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Errors are swallowed so that a failure to stop vibration does not stop the form from
            // closing.
            try
            {
                thTRD.Abort();
                Urovo.Device.DisableVibrateModule();
            }
            catch (Exception)
            {
            }
        }
    }
}
