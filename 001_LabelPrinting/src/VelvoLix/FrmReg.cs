/*
 * Registration dialog that shows this machine's number from Codec.getMNum as read-only text,
 * copies it to the clipboard on request, and checks an entered registration code. A code is
 * accepted when it equals the first 24 characters of Codec.Encode(Codec.EncryptMD5(machine
 * number)). It is then written to the antiquesms row with collnum = 1 through
 * Database.ExecuteUpdate, and the application exits.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace VelvoLix
{
	public class FrmReg : System.Windows.Forms.Form
	{
		private System.Windows.Forms.ToolStripButton btnRegister;
		private System.Windows.Forms.ToolStripButton btnCopy;
		private System.Windows.Forms.ToolStripButton btnExit;
		private System.Windows.Forms.TextBox txtRegCode;
		private System.Windows.Forms.TextBox txtMachineNo;
		private System.Windows.Forms.Label lblRegCode;
		private System.Windows.Forms.Label lblMachineNo;
		private System.Windows.Forms.ToolStrip toolStrip;
		private System.ComponentModel.IContainer components;
		
		public FrmReg()
		{
			InitializeComponent();
		}
		
		
		void FrmRegLoad(object sender, EventArgs e)
		{
			txtMachineNo.Text = Codec.getMNum();
			txtMachineNo.ReadOnly = true;
		}
		
		void BtnExitClick(object sender, EventArgs e)
		{
			// Application.Exit ends the whole application, not just this form.
			Application.Exit();
		}
		
		void BtnRegisterClick(object sender, EventArgs e)
		{
			// The input is trimmed and compared case-sensitively; Substring(0, 24) throws if the
			// encoded value is shorter than 24 characters.
			if( txtRegCode.Text.Trim() == Codec.Encode(Codec.EncryptMD5( Codec.getMNum())).Substring(0, 24) )
			{
				// Doubling single quotes keeps the entered code inside one SQL string literal.
				string str = "Update antiquesms set validateCode = '"+ txtRegCode.Text.Trim().Replace("'", "''") +"' where collnum = 1";
			    // ExecuteUpdate returns 0 both on a database error and when no row has collnum =
			    // 1, so either case shows the failure message.
			    if (Configuration.Database.ExecuteUpdate(str) > 0)
				{
					MessageBox.Show("×¢²á³É¹¦","ºÁÑ×");
					Application.Exit();
				}
				else
				{
					MessageBox.Show("×¢²áÊ§°Ü.","ºÁÑ×");
				}
			}
			else
			{
				MessageBox.Show("×¢²áÂë´íÎó.","ºÁÑ×");
			}
		}
		
		void BtnCopyClick(object sender, EventArgs e)
		{
			// Copies the machine number text, which FrmRegLoad filled when the form loaded.
			Clipboard.SetDataObject(txtMachineNo.Text);
			MessageBox.Show("ÒÑÂú×ãÏîÄ¿ÐèÇó","ºÁÑ×");
		}
		
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing) {
				if (components != null)
					components.Dispose();
			}
			base.Dispose(disposing);
		}
		
		/// <summary>
		/// This method is required for Windows Forms designer support.
		/// Do not change the method contents inside the source code editor. The Forms designer might
		/// not be able to load this method if it was changed manually.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FrmReg));
			this.lblRegCode = new System.Windows.Forms.Label();
			this.lblMachineNo = new System.Windows.Forms.Label();
			this.txtRegCode = new System.Windows.Forms.TextBox();
			this.txtMachineNo = new System.Windows.Forms.TextBox();
			this.toolStrip = new System.Windows.Forms.ToolStrip();
			this.btnRegister = new System.Windows.Forms.ToolStripButton();
			this.btnExit = new System.Windows.Forms.ToolStripButton();
			this.btnCopy = new System.Windows.Forms.ToolStripButton();
			this.toolStrip.SuspendLayout();
			this.SuspendLayout();
			// 
			// lblRegCode
			// 
			this.lblRegCode.AutoSize = true;
			this.lblRegCode.Location = new System.Drawing.Point(8, 90);
			this.lblRegCode.Name = "A7RdVW7SEe";
			this.lblRegCode.Size = new System.Drawing.Size(47, 12);
			this.lblRegCode.TabIndex = 22;
			this.lblRegCode.Text = "×¢²áÂë:";
			// 
			// lblMachineNo
			// 
			this.lblMachineNo.AutoSize = true;
			this.lblMachineNo.Location = new System.Drawing.Point(8, 45);
			this.lblMachineNo.Name = "SNId9awxBI";
			this.lblMachineNo.Size = new System.Drawing.Size(47, 12);
			this.lblMachineNo.TabIndex = 21;
			this.lblMachineNo.Text = "±àºÅ:";
			// 
			// txtRegCode
			// 
			this.txtRegCode.Font = new System.Drawing.Font("ËÎÌå", 10F);
			this.txtRegCode.Location = new System.Drawing.Point(61, 87);
			this.txtRegCode.Name = "cItd4x1sVI";
			this.txtRegCode.Size = new System.Drawing.Size(271, 23);
			this.txtRegCode.TabIndex = 20;
			// 
			// txtMachineNo
			// 
			this.txtMachineNo.Font = new System.Drawing.Font("ËÎÌå", 10F);
			this.txtMachineNo.Location = new System.Drawing.Point(61, 42);
			this.txtMachineNo.Name = "SlUdCuwKFS";
			this.txtMachineNo.Size = new System.Drawing.Size(271, 23);
			this.txtMachineNo.TabIndex = 19;
			// 
			// toolStrip
			// 
			this.toolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
									this.btnRegister,
									this.btnCopy,
									this.btnExit});
			this.toolStrip.Location = new System.Drawing.Point(0, 0);
			this.toolStrip.Name = "wwddexo3jH";
			this.toolStrip.Size = new System.Drawing.Size(344, 25);
			this.toolStrip.TabIndex = 23;
			this.toolStrip.Text = "toolStrip1";
			// 
			// btnRegister
			// 
			this.btnRegister.Image = ((System.Drawing.Image)(resources.GetObject("MhLdnKlI5Y.Image")));
			this.btnRegister.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.btnRegister.Name = "MhLdnKlI5Y";
			this.btnRegister.Size = new System.Drawing.Size(52, 22);
			this.btnRegister.Text = "×¢²á";
			this.btnRegister.Click += new System.EventHandler(this.BtnRegisterClick);
			// 
			// btnExit
			// 
			this.btnExit.Image = ((System.Drawing.Image)(resources.GetObject("MTEdvs4qYk.Image")));
			this.btnExit.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.btnExit.Name = "MTEdvs4qYk";
			this.btnExit.Size = new System.Drawing.Size(52, 22);
			this.btnExit.Text = "ÍË³ö";
			this.btnExit.Click += new System.EventHandler(this.BtnExitClick);
			// 
			// btnCopy
			// 
			this.btnCopy.Image = ((System.Drawing.Image)(resources.GetObject("NZ9dS8lYnN.Image")));
			this.btnCopy.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.btnCopy.Name = "NZ9dS8lYnN";
			this.btnCopy.Size = new System.Drawing.Size(88, 22);
			this.btnCopy.Text = "¸´ÖÆµ½¼ôÌù";
			this.btnCopy.Click += new System.EventHandler(this.BtnCopyClick);
			// 
			// FrmReg
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(344, 130);
			this.Controls.Add(this.toolStrip);
			this.Controls.Add(this.lblRegCode);
			this.Controls.Add(this.lblMachineNo);
			this.Controls.Add(this.txtRegCode);
			this.Controls.Add(this.txtMachineNo);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.Name = "FrmReg";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "²ÊÆ½ÇÐ¸î";
			this.Load += new System.EventHandler(this.FrmRegLoad);
			this.toolStrip.ResumeLayout(false);
			this.toolStrip.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
