/*
 * A print-preview window that hosts a grid report viewer control. FillReport passes the Report
 * object and DatatableName to a shared utility that fills the report with the table's records.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data;

namespace quavotra.Repprt
{
	public partial class Report3 : System.Windows.Forms.Form
	{
		private grproLib.GridppReport Report = null;
		public string GrpFilename;
		public System.Data.DataTable DatatableName;
		private System.ComponentModel.IContainer components;
		private AxgrproLib.AxGRPrintViewer GRPViewer;
	
		private void InitializeReport()
		{
		}

		private void FillReport()
		{
			BRILARIO.DB.Utility.FillRecordToReport(Report, DatatableName);
		}

		/// <summary>
		/// 清理所有正在使用的资源。
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// The components container is released only on explicit disposal, and the base form is
			// disposed in both cases.
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows 窗体设计器生成的代码
		/// <summary>
		/// 设计器支持所需的方法 - 不要使用代码编辑器修改
		/// 此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Report3));
			this.GRPViewer = new AxgrproLib.AxGRPrintViewer();
			((System.ComponentModel.ISupportInitialize)(this.GRPViewer)).BeginInit();
			this.SuspendLayout();
			// 
			// GRPViewer
			// 
			this.GRPViewer.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
			this.GRPViewer.Enabled = true;
			this.GRPViewer.Location = new System.Drawing.Point(-8, 4);
			this.GRPViewer.Name = "GRPViewer";
			this.GRPViewer.OcxState = ((System.Windows.Forms.AxHost.State)(resources.GetObject("GRPViewer.OcxState")));
			this.GRPViewer.Size = new System.Drawing.Size(891, 534);
			this.GRPViewer.TabIndex = 0;
			// 
			// Report3
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(194)), ((System.Byte)(214)), ((System.Byte)(241)));
			this.ClientSize = new System.Drawing.Size(884, 537);
			this.Controls.Add(this.GRPViewer);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Name = "Report3";
			this.Text = "打印预览";
			this.Load += new System.EventHandler(this.Report3_Load);
			((System.ComponentModel.ISupportInitialize)(this.GRPViewer)).EndInit();
            this.ResumeLayout(false);
		}
		#endregion
	}
}
