/*
 * Shows two progress bars, result labels and text boxes, many of them public fields, and lets the
 * user stop the owner's SolveWorker with Button1. Before it cancels, the click handler either
 * zeroes the owner's Data.Gap or, when labYhl is empty, copies FallbackValue into the owner's
 * TotalSheets.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices.ComTypes;
using PrilaRo;
using Resources2;
using LabelPrinting;
using System.Windows.Forms;
using System.Drawing;

namespace VelvoLix
{
    public class progress : Form
    {
        public int FallbackValue;

        private IContainer components;

        private GroupBox groupBox1;

        private Label labLayoutCoutCaption;

        private Label labYhlAndWasteCaption;

        public Label labSheetArea;

        public Label labLayoutCout;

        public Label labYhlAndWaste;

        public Label labYhl1;

        public Label labPartCt;

        public Label labPartArea;

        public Label labYhl;

        private Label labSheetAreaCaption;

        private Label labPartAreaCaption;

        private Label labYhl1Caption;

        private Label labYhlCaption;

        private Label labPartCtCaption;

        public Button Button1;

        private Button button2;

        public ProgressBar progressBar1;

        public ProgressBar progressBar2;

        private Label label1;

        private Label label2;

        private TextBox textBox1;

        public TextBox textBox2;

        public progress()
        {
            // Button1_Click uses this value when labYhl is empty; because the field is public, it
            // can be changed before the click.
            this.FallbackValue = 4;
            this.InitializeComponent();
        }

        private void Button1_Click(object sender, EventArgs e)
        {
            // Owner must be a MainForm. Any other owner throws InvalidCastException, and a null
            // owner fails at the first member access.
            MainForm base3 = (MainForm)this.Owner;
            if (this.labYhl.Text != "")
            {
                base3.Data.Gap = 0;
            }
            else
            {
                base3.TotalSheets = this.FallbackValue;
            }
            // Cancellation is requested in both branches, after the owner's value is set.
            // CancelAsync only flags the request, and it throws if the worker does not support
            // cancellation.
            base3.SolveWorker.CancelAsync();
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
            ComponentResourceManager resources = new ComponentResourceManager(typeof(progress));
            this.groupBox1 = new GroupBox();
            this.labLayoutCoutCaption = new Label();
            this.labSheetArea = new Label();
            this.labLayoutCout = new Label();
            this.labYhl1 = new Label();
            this.labPartCt = new Label();
            this.labPartArea = new Label();
            this.labYhl = new Label();
            this.labSheetAreaCaption = new Label();
            this.labPartAreaCaption = new Label();
            this.labYhl1Caption = new Label();
            this.labYhlCaption = new Label();
            this.labPartCtCaption = new Label();
            this.labYhlAndWasteCaption = new Label();
            this.labYhlAndWaste = new Label();
            this.Button1 = new Button();
            this.button2 = new Button();
            this.progressBar1 = new ProgressBar();
            this.progressBar2 = new ProgressBar();
            this.label1 = new Label();
            this.label2 = new Label();
            this.textBox1 = new TextBox();
            this.textBox2 = new TextBox();
            this.groupBox1.SuspendLayout();
            base.SuspendLayout();
            this.groupBox1.Anchor = (AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Top);
            this.groupBox1.Controls.Add(this.labLayoutCoutCaption);
            this.groupBox1.Controls.Add(this.labSheetArea);
            this.groupBox1.Controls.Add(this.labLayoutCout);
            this.groupBox1.Controls.Add(this.labYhl1);
            this.groupBox1.Controls.Add(this.labPartCt);
            this.groupBox1.Controls.Add(this.labPartArea);
            this.groupBox1.Controls.Add(this.labYhl);
            this.groupBox1.Controls.Add(this.labSheetAreaCaption);
            this.groupBox1.Controls.Add(this.labPartAreaCaption);
            this.groupBox1.Controls.Add(this.labYhl1Caption);
            this.groupBox1.Controls.Add(this.labYhlCaption);
            this.groupBox1.Controls.Add(this.labPartCtCaption);
            this.groupBox1.Font = new Font(StringTable.GetString(44464), 9.75f, FontStyle.Regular, GraphicsUnit.Point, 134);
            this.groupBox1.Location = new Point(11, 60);
            this.groupBox1.Name = StringTable.GetString(44472);
            this.groupBox1.Size = new Size(217, 172);
            this.groupBox1.TabIndex = 1;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = StringTable.GetString(44494);
            this.labLayoutCoutCaption.AutoSize = true;
            this.labLayoutCoutCaption.Font = new Font(StringTable.GetString(44510), 9.75f, FontStyle.Regular, GraphicsUnit.Point, 134);
            this.labLayoutCoutCaption.ForeColor = SystemColors.ControlText;
            this.labLayoutCoutCaption.Location = new Point(6, 148);
            this.labLayoutCoutCaption.Name = StringTable.GetString(44518);
            this.labLayoutCoutCaption.Size = new Size(72, 13);
            this.labLayoutCoutCaption.TabIndex = 146;
            this.labLayoutCoutCaption.Text = StringTable.GetString(44536);
            this.labSheetArea.AutoSize = true;
            this.labSheetArea.ForeColor = Color.Red;
            this.labSheetArea.Location = new Point(149, 123);
            this.labSheetArea.Name = StringTable.GetString(44550);
            this.labSheetArea.Size = new Size(14, 13);
            this.labSheetArea.TabIndex = 144;
            this.labSheetArea.Text = StringTable.GetString(44578);
            this.labLayoutCout.AutoSize = true;
            this.labLayoutCout.ForeColor = Color.Red;
            this.labLayoutCout.Location = new Point(149, 148);
            this.labLayoutCout.Name = StringTable.GetString(44584);
            this.labLayoutCout.Size = new Size(14, 13);
            this.labLayoutCout.TabIndex = 144;
            this.labLayoutCout.Text = StringTable.GetString(44614);
            this.labYhl1.AutoSize = true;
            this.labYhl1.ForeColor = Color.Red;
            this.labYhl1.Location = new Point(149, 48);
            this.labYhl1.Name = StringTable.GetString(44620);
            this.labYhl1.Size = new Size(14, 13);
            this.labYhl1.TabIndex = 144;
            this.labYhl1.Text = StringTable.GetString(44638);
            this.labPartCt.AutoSize = true;
            this.labPartCt.ForeColor = Color.Red;
            this.labPartCt.Location = new Point(149, 73);
            this.labPartCt.Name = StringTable.GetString(44644);
            this.labPartCt.Size = new Size(14, 13);
            this.labPartCt.TabIndex = 144;
            this.labPartCt.Text = StringTable.GetString(44666);
            this.labPartArea.AutoSize = true;
            this.labPartArea.ForeColor = Color.Red;
            this.labPartArea.Location = new Point(149, 98);
            this.labPartArea.Name = StringTable.GetString(44672);
            this.labPartArea.Size = new Size(14, 13);
            this.labPartArea.TabIndex = 144;
            this.labPartArea.Text = StringTable.GetString(44698);
            this.labYhl.AutoSize = true;
            this.labYhl.ForeColor = Color.Red;
            this.labYhl.Location = new Point(149, 23);
            this.labYhl.Name = StringTable.GetString(44704);
            this.labYhl.Size = new Size(14, 13);
            this.labYhl.TabIndex = 144;
            this.labYhl.Text = StringTable.GetString(44720);
            this.labSheetAreaCaption.AutoSize = true;
            this.labSheetAreaCaption.Font = new Font(StringTable.GetString(44726), 9.75f, FontStyle.Regular, GraphicsUnit.Point, 134);
            this.labSheetAreaCaption.ForeColor = SystemColors.ControlText;
            this.labSheetAreaCaption.Location = new Point(6, 123);
            this.labSheetAreaCaption.Name = StringTable.GetString(44734);
            this.labSheetAreaCaption.Size = new Size(112, 13);
            this.labSheetAreaCaption.TabIndex = 143;
            this.labSheetAreaCaption.Text = StringTable.GetString(44752);
            this.labPartAreaCaption.AutoSize = true;
            this.labPartAreaCaption.Font = new Font(StringTable.GetString(44774), 9.75f, FontStyle.Regular, GraphicsUnit.Point, 134);
            this.labPartAreaCaption.ForeColor = SystemColors.ControlText;
            this.labPartAreaCaption.Location = new Point(6, 98);
            this.labPartAreaCaption.Name = StringTable.GetString(44782);
            this.labPartAreaCaption.Size = new Size(112, 13);
            this.labPartAreaCaption.TabIndex = 142;
            this.labPartAreaCaption.Text = StringTable.GetString(44800);
            this.labYhl1Caption.AutoSize = true;
            this.labYhl1Caption.Font = new Font(StringTable.GetString(44822), 9.75f, FontStyle.Regular, GraphicsUnit.Point, 134);
            this.labYhl1Caption.ForeColor = SystemColors.ControlText;
            this.labYhl1Caption.Location = new Point(6, 48);
            this.labYhl1Caption.Name = StringTable.GetString(44830);
            this.labYhl1Caption.Size = new Size(137, 13);
            this.labYhl1Caption.TabIndex = 140;
            this.labYhl1Caption.Text = StringTable.GetString(44848);
            this.labYhlCaption.AutoSize = true;
            this.labYhlCaption.Font = new Font(StringTable.GetString(44872), 9.75f, FontStyle.Regular, GraphicsUnit.Point, 134);
            this.labYhlCaption.ForeColor = SystemColors.ControlText;
            this.labYhlCaption.Location = new Point(6, 23);
            this.labYhlCaption.Name = StringTable.GetString(44880);
            this.labYhlCaption.Size = new Size(59, 13);
            this.labYhlCaption.TabIndex = 138;
            this.labYhlCaption.Text = StringTable.GetString(44896);
            this.labPartCtCaption.AutoSize = true;
            this.labPartCtCaption.Font = new Font(StringTable.GetString(44908), 9.75f, FontStyle.Regular, GraphicsUnit.Point, 134);
            this.labPartCtCaption.ForeColor = SystemColors.ControlText;
            this.labPartCtCaption.Location = new Point(6, 73);
            this.labPartCtCaption.Name = StringTable.GetString(44916);
            this.labPartCtCaption.Size = new Size(72, 13);
            this.labPartCtCaption.TabIndex = 139;
            this.labPartCtCaption.Text = StringTable.GetString(44934);
            this.labYhlAndWasteCaption.AutoSize = true;
            this.labYhlAndWasteCaption.Font = new Font(StringTable.GetString(44948), 9.75f, FontStyle.Regular, GraphicsUnit.Point, 134);
            this.labYhlAndWasteCaption.ForeColor = SystemColors.Control;
            this.labYhlAndWasteCaption.Location = new Point(17, 235);
            this.labYhlAndWasteCaption.Name = StringTable.GetString(44956);
            this.labYhlAndWasteCaption.Size = new Size(137, 13);
            this.labYhlAndWasteCaption.TabIndex = 145;
            this.labYhlAndWasteCaption.Text = StringTable.GetString(44974);
            this.labYhlAndWasteCaption.Visible = false;
            this.labYhlAndWaste.AutoSize = true;
            this.labYhlAndWaste.ForeColor = SystemColors.Control;
            this.labYhlAndWaste.Location = new Point(161, 236);
            this.labYhlAndWaste.Name = StringTable.GetString(44998);
            this.labYhlAndWaste.Size = new Size(11, 12);
            this.labYhlAndWaste.TabIndex = 144;
            this.labYhlAndWaste.Text = StringTable.GetString(45030);
            this.labYhlAndWaste.Visible = false;
            this.Button1.Location = new Point(255, 192);
            this.Button1.Name = StringTable.GetString(45036);
            this.Button1.Size = new Size(75, 23);
            this.Button1.TabIndex = 2;
            this.Button1.Text = StringTable.GetString(45054);
            this.Button1.UseVisualStyleBackColor = true;
            this.Button1.Click += new EventHandler(this.Button1_Click);
            this.button2.Location = new Point(255, 231);
            this.button2.Name = StringTable.GetString(45066);
            this.button2.Size = new Size(75, 23);
            this.button2.TabIndex = 2;
            this.button2.Text = StringTable.GetString(45084);
            this.button2.UseVisualStyleBackColor = true;
            this.progressBar1.Location = new Point(75, 5);
            this.progressBar1.Name = StringTable.GetString(45096);
            this.progressBar1.Size = new Size(283, 20);
            this.progressBar1.TabIndex = 3;
            this.progressBar2.Location = new Point(75, 34);
            this.progressBar2.Name = StringTable.GetString(45124);
            this.progressBar2.Size = new Size(283, 20);
            this.progressBar2.TabIndex = 3;
            this.label1.AutoSize = true;
            this.label1.Location = new Point(12, 9);
            this.label1.Name = StringTable.GetString(45152);
            this.label1.Size = new Size(53, 12);
            this.label1.TabIndex = 4;
            this.label1.Text = StringTable.GetString(45168);
            this.label2.AutoSize = true;
            this.label2.Location = new Point(12, 38);
            this.label2.Name = StringTable.GetString(45180);
            this.label2.Size = new Size(41, 12);
            this.label2.TabIndex = 4;
            this.label2.Text = StringTable.GetString(45196);
            this.textBox1.Location = new Point(234, 64);
            this.textBox1.Multiline = true;
            this.textBox1.Name = StringTable.GetString(45206);
            this.textBox1.Size = new Size(124, 122);
            this.textBox1.TabIndex = 5;
            this.textBox1.Text = StringTable.GetString(45226);
            this.textBox2.BackColor = SystemColors.Control;
            this.textBox2.BorderStyle = BorderStyle.None;
            this.textBox2.Location = new Point(340, 192);
            this.textBox2.Name = StringTable.GetString(45400);
            this.textBox2.Size = new Size(10, 14);
            this.textBox2.TabIndex = 6;
            this.textBox2.Visible = false;
            base.AutoScaleDimensions = new SizeF(6f, 12f);
            base.AutoScaleMode = AutoScaleMode.Font;
            base.ClientSize = new Size(370, 259);
            base.Controls.Add(this.textBox2);
            base.Controls.Add(this.labYhlAndWasteCaption);
            base.Controls.Add(this.textBox1);
            base.Controls.Add(this.labYhlAndWaste);
            base.Controls.Add(this.label2);
            base.Controls.Add(this.label1);
            base.Controls.Add(this.progressBar2);
            base.Controls.Add(this.progressBar1);
            base.Controls.Add(this.button2);
            base.Controls.Add(this.Button1);
            base.Controls.Add(this.groupBox1);
            base.Icon = (Icon)resources.GetObject(StringTable.GetString(45420));
            base.Name = StringTable.GetString(45444);
            base.StartPosition = FormStartPosition.CenterScreen;
            this.Text = StringTable.GetString(45464);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            base.ResumeLayout(false);
            base.PerformLayout();
        }
    }
}
