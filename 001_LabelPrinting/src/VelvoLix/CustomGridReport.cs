/*
 * Hosts a report designer: a GridppReport is created, attached to the embedded AxGRDesigner,
 * loaded from a file under the startup directory and redisplayed. The constructor and the Resize
 * handler keep the designer 30 pixels narrower and 50 pixels shorter than the form.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices.ComTypes;
using System.Runtime.InteropServices;
using PrilaRo;
using Resources2;
using System.Windows.Forms;
using System.Drawing;
using grproLib;
using AxgrdesLib;

namespace VelvoLix
{
    public class CustomGridReport : Form
    {
        private GridppReport report;

        public CustomGridReport()
        {
            this.report = new GridppReport();
            this.InitializeComponent();
            // The designer exists only after InitializeComponent, so the report is attached here.
            // Reload runs after LoadFromFile so that the control shows the loaded layout.
            this.designer.Report = this.report;
            this.report.LoadFromFile(Application.StartupPath + StringTable.GetString(45562));
            this.designer.Reload();
            this.designer.Size = new Size(this.Size.Width - 30, this.Size.Height - 50);
        }
        private void CustomGridReport_Resize(object sender, EventArgs e)
        {
            this.designer.Size = new Size(this.Size.Width - 30, this.Size.Height - 50);
        }
        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(CustomGridReport));
            this.designer = new AxGRDesigner();
            this.designer.BeginInit();
            base.SuspendLayout();
            this.designer.Enabled = true;
            this.designer.Location = new Point(2, 1);
            this.designer.Name = StringTable.GetString(45586);
            this.designer.OcxState = (AxHost.State)resources.GetObject(StringTable.GetString(45616));
            this.designer.Size = new Size(933, 529);
            this.designer.TabIndex = 0;
            base.AutoScaleDimensions = new SizeF(6f, 12f);
            base.AutoScaleMode = AutoScaleMode.Font;
            base.ClientSize = new Size(937, 543);
            base.Controls.Add(this.designer);
            base.Name = StringTable.GetString(45664);
            this.Text = StringTable.GetString(45700);
            base.Resize += new EventHandler(this.CustomGridReport_Resize);
            this.designer.EndInit();
            base.ResumeLayout(false);
        }

        private IContainer components;

        private AxGRDesigner designer;
    }
}
