using System.Drawing;
using System.Windows.Forms;

namespace CALMEVIA
{
    partial class CALMEVIASubmitDetailForm
    {
        private System.Windows.Forms.MainMenu mainMenu1;
        private PictureBox pbCALMEVIASubmitDetailBG;
        private Label lbNameAndBranch;
        private Label lbLessCwbNum;
        private Label lbMoreCwbNum;
        private Label lbSuccessCwbNum;
        private Label lbTime;
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows 窗体设计器生成的代码
        /// <summary>
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.pbCALMEVIASubmitDetailBG = new System.Windows.Forms.PictureBox();
            this.lbNameAndBranch = new System.Windows.Forms.Label();
            this.lbLessCwbNum = new System.Windows.Forms.Label();
            this.lbMoreCwbNum = new System.Windows.Forms.Label();
            this.lbSuccessCwbNum = new System.Windows.Forms.Label();
            this.lbTime = new System.Windows.Forms.Label();
            this.pBBT = new System.Windows.Forms.PictureBox();
            this.pBWiFi = new System.Windows.Forms.PictureBox();
            this.pBInputMode = new System.Windows.Forms.PictureBox();
            this.pBCaps = new System.Windows.Forms.PictureBox();
            this.SuspendLayout();
            // 
            // pbCALMEVIASubmitDetailBG
            // 
            this.pbCALMEVIASubmitDetailBG.Location = new System.Drawing.Point(0, 0);
            this.pbCALMEVIASubmitDetailBG.Name = "pbCALMEVIASubmitDetailBG";
            this.pbCALMEVIASubmitDetailBG.Size = new System.Drawing.Size(240, 320);
            // 
            // lbNameAndBranch
            // 
            this.lbNameAndBranch.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(126)))), ((int)(((byte)(210)))));
            this.lbNameAndBranch.Font = new System.Drawing.Font("NSimSun", 11F, System.Drawing.FontStyle.Regular);
            this.lbNameAndBranch.ForeColor = System.Drawing.Color.White;
            this.lbNameAndBranch.Location = new System.Drawing.Point(0, 300);
            this.lbNameAndBranch.Name = "lbNameAndBranch";
            this.lbNameAndBranch.Size = new System.Drawing.Size(240, 20);
            this.lbNameAndBranch.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // lbLessCwbNum
            // 
            this.lbLessCwbNum.BackColor = System.Drawing.Color.White;
            this.lbLessCwbNum.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Bold);
            this.lbLessCwbNum.Location = new System.Drawing.Point(92, 97);
            this.lbLessCwbNum.Name = "lbLessCwbNum";
            this.lbLessCwbNum.Size = new System.Drawing.Size(133, 21);
            // 
            // lbMoreCwbNum
            // 
            this.lbMoreCwbNum.BackColor = System.Drawing.Color.White;
            this.lbMoreCwbNum.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Bold);
            this.lbMoreCwbNum.Location = new System.Drawing.Point(92, 69);
            this.lbMoreCwbNum.Name = "lbMoreCwbNum";
            this.lbMoreCwbNum.Size = new System.Drawing.Size(133, 21);
            // 
            // lbSuccessCwbNum
            // 
            this.lbSuccessCwbNum.BackColor = System.Drawing.Color.White;
            this.lbSuccessCwbNum.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Bold);
            this.lbSuccessCwbNum.Location = new System.Drawing.Point(92, 41);
            this.lbSuccessCwbNum.Name = "lbSuccessCwbNum";
            this.lbSuccessCwbNum.Size = new System.Drawing.Size(133, 21);
            // 
            // lbTime
            // 
            this.lbTime.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(154)))), ((int)(((byte)(255)))));
            this.lbTime.ForeColor = System.Drawing.Color.White;
            this.lbTime.Location = new System.Drawing.Point(200, 5);
            this.lbTime.Name = "lbTime";
            this.lbTime.Size = new System.Drawing.Size(40, 14);
            this.lbTime.TextAlign = System.Drawing.ContentAlignment.TopCenter;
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
            // CALMEVIASubmitDetailForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(238, 295);
            this.Controls.Add(this.pBCaps);
            this.Controls.Add(this.pBInputMode);
            this.Controls.Add(this.lbTime);
            this.Controls.Add(this.pBBT);
            this.Controls.Add(this.pBWiFi);
            this.Controls.Add(this.lbLessCwbNum);
            this.Controls.Add(this.lbMoreCwbNum);
            this.Controls.Add(this.lbSuccessCwbNum);
            this.Controls.Add(this.lbNameAndBranch);
            this.Controls.Add(this.pbCALMEVIASubmitDetailBG);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "CALMEVIASubmitDetailForm";
            this.Text = "提交详情";
            this.Load += new System.EventHandler(this.CALMEVIASubmitDetailForm_Load);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.CALMEVIASubmitDetailForm_KeyDown);
            this.ResumeLayout(false);

        }

        #endregion

        private PictureBox pBBT;
        private PictureBox pBWiFi;
        private PictureBox pBInputMode;
        private PictureBox pBCaps;
    }
}
