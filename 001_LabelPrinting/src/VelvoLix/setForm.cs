using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;

namespace VelvoLix
{
    // The settings dialog (MainForm.OnSettingsClick): edits the nodes of yntStaticcnn.xml beside the exe that
    // OnSettingsClick reads back when the dialog closes.
    public class setForm : Form
    {
        private static readonly string[] nodeNames = new string[]
        {
            "HCagoIvicko", "HYpedobymu", "HvEfpevisy", "HreJylWxIss", "HcoaDowphox", "HLeftMargn", "HPanOffset", "HelNImokLoblj", "HfFjTOrdEntog"
        };

        private static readonly string[] nodeCaptions = new string[]
        {
            "Database file", "Layout", "Report", "Min. strip width", "Max. strip width", "Part width allowance", "Part height allowance", "Turn direction", "Best yield"
        };

        private IContainer components;

        private TextBox[] valueBoxes;

        private CheckBox directionCheckBox;

        private CheckBox yieldCheckBox;

        private Button okButton;

        private Button cancelButton;

        private XmlDocument settings;

        public setForm()
        {
            this.InitializeComponent();
        }

        private void InitializeComponent()
        {
            this.components = new Container();
            this.valueBoxes = new TextBox[7];
            this.directionCheckBox = new CheckBox();
            this.yieldCheckBox = new CheckBox();
            this.okButton = new Button();
            this.cancelButton = new Button();
            this.SuspendLayout();
            for (int i = 0; i < 7; i++)
            {
                Label caption = new Label();
                caption.Location = new Point(12, 15 + i * 28);
                caption.Size = new Size(130, 20);
                caption.Text = nodeCaptions[i];
                this.valueBoxes[i] = new TextBox();
                this.valueBoxes[i].Location = new Point(150, 12 + i * 28);
                this.valueBoxes[i].Size = new Size(260, 20);
                this.Controls.Add(caption);
                this.Controls.Add(this.valueBoxes[i]);
            }
            this.directionCheckBox.Location = new Point(150, 208);
            this.directionCheckBox.Size = new Size(260, 20);
            this.directionCheckBox.Text = nodeCaptions[7];
            this.yieldCheckBox.Location = new Point(150, 234);
            this.yieldCheckBox.Size = new Size(260, 20);
            this.yieldCheckBox.Text = nodeCaptions[8];
            this.okButton.Location = new Point(254, 266);
            this.okButton.Size = new Size(75, 23);
            this.okButton.Text = "OK";
            this.okButton.Click += new EventHandler(this.SaveSettings);
            this.cancelButton.DialogResult = DialogResult.Cancel;
            this.cancelButton.Location = new Point(335, 266);
            this.cancelButton.Size = new Size(75, 23);
            this.cancelButton.Text = "Cancel";
            this.AcceptButton = this.okButton;
            this.CancelButton = this.cancelButton;
            this.ClientSize = new Size(424, 301);
            this.Controls.Add(this.directionCheckBox);
            this.Controls.Add(this.yieldCheckBox);
            this.Controls.Add(this.okButton);
            this.Controls.Add(this.cancelButton);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Settings";
            this.Load += new EventHandler(this.LoadSettings);
            this.ResumeLayout(false);
        }

        private void LoadSettings(object sender, EventArgs e)
        {
            try
            {
                this.settings = new XmlDocument();
                this.settings.Load(Application.StartupPath + "\\yntStaticcnn.xml");
                for (int i = 0; i < 7; i++)
                {
                    this.valueBoxes[i].Text = this.settings.SelectSingleNode("/yntStaticcnn/" + nodeNames[i]).InnerText;
                }
                this.directionCheckBox.Checked = Convert.ToBoolean(this.settings.SelectSingleNode("/yntStaticcnn/" + nodeNames[7]).InnerText);
                this.yieldCheckBox.Checked = this.settings.SelectSingleNode("/yntStaticcnn/" + nodeNames[8]).InnerText == "OK";
            }
            catch (Exception ex)
            {
                this.settings = null;
                MessageBox.Show(ex.Message, this.Text, MessageBoxButtons.OK);
            }
        }

        private void SaveSettings(object sender, EventArgs e)
        {
            if (this.settings != null)
            {
                for (int i = 0; i < 7; i++)
                {
                    this.settings.SelectSingleNode("/yntStaticcnn/" + nodeNames[i]).InnerText = this.valueBoxes[i].Text;
                }
                this.settings.SelectSingleNode("/yntStaticcnn/" + nodeNames[7]).InnerText = this.directionCheckBox.Checked.ToString();
                this.settings.SelectSingleNode("/yntStaticcnn/" + nodeNames[8]).InnerText = this.yieldCheckBox.Checked ? "OK" : "NO";
                this.settings.Save(Application.StartupPath + "\\yntStaticcnn.xml");
            }
            this.DialogResult = DialogResult.OK;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
