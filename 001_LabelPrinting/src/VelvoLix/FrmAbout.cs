/*
 * Shows an about dialog whose layout is built by InitializeComponent and whose edition text is
 * chosen on Load from Launcher.Program.launchMode. Modes 0 and 1 hide the licensed-user count and
 * the license link. Any other value shows both, and clicking the link opens FrmReg as a modal
 * dialog.
 */
#pragma warning disable 1591

namespace VelvoLix
{
    
    
    public class FrmAbout : global::System.Windows.Forms.Form
    {
        
        /// <summary>
        /// Holds designer-created components; it stays null when none were added, hence the null
        /// check in Dispose.
        /// </summary>
        private global::System.ComponentModel.IContainer components;
        
        private System.Windows.Forms.GroupBox groupBoxMain;
        
        private System.Windows.Forms.GroupBox groupBoxLicense;
        
        private System.Windows.Forms.RichTextBox richTextBoxCopyright;
        
        private System.Windows.Forms.Label labelTitle;
        
        private System.Windows.Forms.PictureBox pictureBoxLogo;
        
        private System.Windows.Forms.Label labelPhone;
        
        private System.Windows.Forms.Label labelFax;
        
        private System.Windows.Forms.Label labelUsers;
        
        private System.Windows.Forms.LinkLabel linkLabelLicense;

        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected override void Dispose(bool disposing)
        {
            // The contained components are released only on an explicit Dispose, not during
            // finalization; the base call runs in both cases.
            if (((disposing && (this.components != null))))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region  Windows 窗体设计器生成的代码

        /// <summary>
        ///设计器支持所需的方法 - 不要使用代码编辑器修改
        ///此方法的内容。
        ///</summary>
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void InitializeComponent()
        {
			global::System.ComponentModel.ComponentResourceManager resources = new global::System.ComponentModel.ComponentResourceManager(typeof(VelvoLix.FrmAbout));
			this.groupBoxMain = new System.Windows.Forms.GroupBox();
			this.labelUsers = new System.Windows.Forms.Label();
			this.labelPhone = new System.Windows.Forms.Label();
			this.labelFax = new System.Windows.Forms.Label();
			this.pictureBoxLogo = new System.Windows.Forms.PictureBox();
			this.groupBoxLicense = new System.Windows.Forms.GroupBox();
			this.richTextBoxCopyright = new System.Windows.Forms.RichTextBox();
			this.labelTitle = new System.Windows.Forms.Label();
			this.linkLabelLicense = new System.Windows.Forms.LinkLabel();
			this.groupBoxMain.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.pictureBoxLogo)).BeginInit();
			this.groupBoxLicense.SuspendLayout();
			this.SuspendLayout();
			// 
			// groupBoxMain
			// 
			this.groupBoxMain.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.groupBoxMain.Controls.Add(this.labelUsers);
			this.groupBoxMain.Controls.Add(this.labelPhone);
			this.groupBoxMain.Controls.Add(this.labelFax);
			this.groupBoxMain.Controls.Add(this.pictureBoxLogo);
			this.groupBoxMain.Controls.Add(this.groupBoxLicense);
			this.groupBoxMain.Controls.Add(this.labelTitle);
			this.groupBoxMain.Location = new System.Drawing.Point(3, -4);
			this.groupBoxMain.Name = "lLRYyuEcxf";
			this.groupBoxMain.Size = new System.Drawing.Size(624, 314);
			this.groupBoxMain.TabIndex = 1;
			this.groupBoxMain.TabStop = false;
			// 
			// labelUsers
			// 
			this.labelUsers.ForeColor = System.Drawing.Color.Red;
			this.labelUsers.Location = new System.Drawing.Point(198, 47);
			this.labelUsers.Name = "Ox5Y8Tkvlv";
			this.labelUsers.Size = new System.Drawing.Size(342, 23);
			this.labelUsers.TabIndex = 16;
			// 
			// labelPhone
			// 
			this.labelPhone.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
			this.labelPhone.Location = new System.Drawing.Point(196, 101);
			this.labelPhone.Name = "gKdYrCX9MX";
			this.labelPhone.Size = new System.Drawing.Size(259, 20);
			this.labelPhone.TabIndex = 15;
			this.labelPhone.Text = "电话: +86 531 8872 0995";
			this.labelPhone.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// labelFax
			// 
			this.labelFax.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
			this.labelFax.Location = new System.Drawing.Point(196, 72);
			this.labelFax.Name = "Y5AYfQmRgD";
			this.labelFax.Size = new System.Drawing.Size(228, 20);
			this.labelFax.TabIndex = 14;
			this.labelFax.Text = "传真: +86 531 8872 0995";
			this.labelFax.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// pictureBoxLogo
			// 
			this.pictureBoxLogo.Image = ((System.Drawing.Image)(resources.GetObject("jK8YccUtdM.Image")));
			this.pictureBoxLogo.Location = new System.Drawing.Point(6, 16);
			this.pictureBoxLogo.Name = "jK8YccUtdM";
			this.pictureBoxLogo.Size = new System.Drawing.Size(166, 286);
			this.pictureBoxLogo.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
			this.pictureBoxLogo.TabIndex = 13;
			this.pictureBoxLogo.TabStop = false;
			// 
			// groupBoxLicense
			// 
			this.groupBoxLicense.Controls.Add(this.linkLabelLicense);
			this.groupBoxLicense.Controls.Add(this.richTextBoxCopyright);
			this.groupBoxLicense.Location = new System.Drawing.Point(181, 124);
			this.groupBoxLicense.Name = "KoKYmCJ4DP";
			this.groupBoxLicense.Size = new System.Drawing.Size(431, 178);
			this.groupBoxLicense.TabIndex = 2;
			this.groupBoxLicense.TabStop = false;
			// 
			// richTextBoxCopyright
			// 
			this.richTextBoxCopyright.BackColor = System.Drawing.SystemColors.GradientInactiveCaption;
			this.richTextBoxCopyright.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.richTextBoxCopyright.Location = new System.Drawing.Point(17, 19);
			this.richTextBoxCopyright.Name = "pPPYEknKsL";
			this.richTextBoxCopyright.ReadOnly = true;
			this.richTextBoxCopyright.Size = new System.Drawing.Size(401, 148);
			this.richTextBoxCopyright.TabIndex = 0;
			this.richTextBoxCopyright.Text = resources.GetString("pPPYEknKsL.Text");
			// 
			// labelTitle
			// 
			this.labelTitle.Font = new System.Drawing.Font("宋体", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
			this.labelTitle.Location = new System.Drawing.Point(210, 14);
			this.labelTitle.Name = "eWvYD6v2nG";
			this.labelTitle.Size = new System.Drawing.Size(400, 20);
			this.labelTitle.TabIndex = 1;
			this.labelTitle.Text = "obdemex";
			this.labelTitle.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// linkLabelLicense
			// 
			this.linkLabelLicense.AutoSize = true;
			this.linkLabelLicense.Location = new System.Drawing.Point(359, 149);
			this.linkLabelLicense.Name = "quqYjOlSaI";
			this.linkLabelLicense.Size = new System.Drawing.Size(53, 12);
			this.linkLabelLicense.TabIndex = 17;
			this.linkLabelLicense.TabStop = true;
			this.linkLabelLicense.Text = "许可授权";
			this.linkLabelLicense.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabelLicense_LinkClicked);
			// 
			// FrmAbout
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.Color.FromArgb(194, 214, 241);
			this.ClientSize = new System.Drawing.Size(631, 310);
			this.Controls.Add(this.groupBoxMain);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FrmAbout";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "关于JSAm2015C型二维切割优化软件";
			this.Load += new global::System.EventHandler(this.FrmAbout_Load);
			this.groupBoxMain.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.pictureBoxLogo)).EndInit();
			this.groupBoxLicense.ResumeLayout(false);
			this.groupBoxLicense.PerformLayout();
			this.ResumeLayout(false);
		}
		#endregion

		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public FrmAbout()
		{
			InitializeComponent();
		}

		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void FrmAbout_Load(object sender, global::System.EventArgs e)
		{
			#region 版本设置
			// Caption, title and visibility are all overwritten here, so the designer text of
			// labelTitle never shows once loaded. Mode 0 gives the trial edition (试用版), mode 1
			// standard (标准版), and every other value the advanced edition (高级版).
			if (Launcher.Program.launchMode == 0)
			{ 
				this.Text = "试用版";
				labelTitle.Text = "试用版：试用时间为30天，完成后的套料结果将有所限制！";
				labelUsers.Visible = false;
				linkLabelLicense.Visible = false;
			}
			else if(Launcher.Program.launchMode==1)
            {
				this.Text = "标准版";
				labelTitle.Text = "标准版：具有本软件的核心切割和套料优化功能";
				labelUsers.Visible = false;
				linkLabelLicense.Visible = false;

			}
			else
            {
				this.Text = "高级版";
				labelTitle.Text = "高级版：具有本软件的所有切割套料优化报表和下料程序生成功能";
				// Shows runCount plus one, labelled as including the trial edition: runCount 4
				// displays 5.
				this.labelUsers.Text = "授权用户数："+(Launcher.Program.runCount+1).ToString()+"(含试用版)";
				linkLabelLicense.Visible = true;
				labelUsers.Visible = true;
			}
			#endregion
		}
		
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void linkLabelLicense_LinkClicked(object sender, global::System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			VelvoLix.FrmReg regForm = new VelvoLix.FrmReg();
			// ShowDialog blocks this handler until the registration form is closed.
			regForm.ShowDialog();
		}
	}
}
