using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Xml.Linq;
using App.Labels;

namespace LabelPrinting
{
    // The label-template manager (MainForm.ShowTemplateManager): the templates are the FlexCell grid files "<name>.xml"
    // in the Setup Files folder beside the exe, each with its label layout "<name>.xmlc" (the Config that
    // GenerateLabels reads through LabelConfig: first label row, rows and columns of labels per page).
    internal class TempForm : Form
    {
        private IContainer components;

        private ListBox templateList;

        private FlexCell.Grid templateGrid;

        private TextBox nameTextBox;

        private TextBox rowLabNumTextBox;

        private TextBox labRowsTextBox;

        private TextBox labColumnTextBox;

        private Button newButton;

        private Button saveButton;

        private Button deleteButton;

        private LabelConfig labelConfig;

        internal TempForm()
        {
            this.InitializeComponent();
            this.LoadTemplateList();
        }

        private void InitializeComponent()
        {
            this.components = new Container();
            this.templateList = new ListBox();
            this.templateGrid = new FlexCell.Grid();
            this.nameTextBox = new TextBox();
            this.rowLabNumTextBox = new TextBox();
            this.labRowsTextBox = new TextBox();
            this.labColumnTextBox = new TextBox();
            this.newButton = new Button();
            this.saveButton = new Button();
            this.deleteButton = new Button();
            this.SuspendLayout();
            this.templateList.Location = new Point(12, 12);
            this.templateList.Size = new Size(180, 420);
            this.templateList.SelectedIndexChanged += new EventHandler(this.OpenTemplate);
            this.templateGrid.Location = new Point(200, 44);
            this.templateGrid.Size = new Size(580, 388);
            this.templateGrid.Rows = 10;
            this.templateGrid.Cols = 6;
            string[] captions = new string[] { "Name", "First row", "Rows", "Columns" };
            TextBox[] boxes = new TextBox[] { this.nameTextBox, this.rowLabNumTextBox, this.labRowsTextBox, this.labColumnTextBox };
            for (int i = 0; i < 4; i++)
            {
                Label caption = new Label();
                caption.Location = new Point(i == 0 ? 200 : 330 + i * 110, 16);
                caption.Size = new Size(i == 0 ? 40 : 60, 20);
                caption.Text = captions[i];
                boxes[i].Location = new Point(i == 0 ? 240 : 390 + i * 110, 12);
                boxes[i].Size = new Size(i == 0 ? 190 : 45, 20);
                this.Controls.Add(caption);
                this.Controls.Add(boxes[i]);
            }
            this.newButton.Location = new Point(545, 440);
            this.newButton.Size = new Size(75, 23);
            this.newButton.Text = "New";
            this.newButton.Click += new EventHandler(this.NewTemplate);
            this.saveButton.Location = new Point(625, 440);
            this.saveButton.Size = new Size(75, 23);
            this.saveButton.Text = "Save";
            this.saveButton.Click += new EventHandler(this.SaveTemplate);
            this.deleteButton.Location = new Point(705, 440);
            this.deleteButton.Size = new Size(75, 23);
            this.deleteButton.Text = "Delete";
            this.deleteButton.Click += new EventHandler(this.DeleteTemplate);
            this.ClientSize = new Size(792, 475);
            this.Controls.Add(this.templateList);
            this.Controls.Add(this.templateGrid);
            this.Controls.Add(this.newButton);
            this.Controls.Add(this.saveButton);
            this.Controls.Add(this.deleteButton);
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Label templates";
            this.ResumeLayout(false);
        }

        private string TemplateFolder
        {
            get
            {
                return Application.StartupPath + "\\Setup Files\\";
            }
        }

        private void LoadTemplateList()
        {
            this.templateList.Items.Clear();
            if (!Directory.Exists(this.TemplateFolder))
            {
                return;
            }
            foreach (FileInfo fi in new DirectoryInfo(this.TemplateFolder).GetFiles("*.xml"))
            {
                if (!string.Equals(fi.Extension, ".xml", StringComparison.OrdinalIgnoreCase))
                {
                    continue;
                }
                this.templateList.Items.Add(Path.GetFileNameWithoutExtension(fi.Name));
            }
        }

        private void OpenTemplate(object sender, EventArgs e)
        {
            if (this.templateList.SelectedItem == null)
            {
                return;
            }
            string path = this.TemplateFolder + this.templateList.SelectedItem.ToString() + ".xml";
            this.nameTextBox.Text = this.templateList.SelectedItem.ToString();
            this.templateGrid.OpenFile(path);
            this.labelConfig = new LabelConfig();
            if (File.Exists(path + "c") && this.labelConfig.LoadFromXml(path + "c"))
            {
                this.rowLabNumTextBox.Text = this.labelConfig.RowLabNum;
                this.labRowsTextBox.Text = this.labelConfig.LabRows;
                this.labColumnTextBox.Text = this.labelConfig.LabColumn;
            }
        }

        private void NewTemplate(object sender, EventArgs e)
        {
            this.templateList.ClearSelected();
            this.nameTextBox.Text = "";
            this.rowLabNumTextBox.Text = "1";
            this.labRowsTextBox.Text = "1";
            this.labColumnTextBox.Text = "1";
            this.labelConfig = new LabelConfig();
            this.templateGrid.Rows = 1;
            this.templateGrid.Rows = 10;
        }

        private void SaveTemplate(object sender, EventArgs e)
        {
            string name = this.nameTextBox.Text.Trim();
            if (name == "" || name.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0)
            {
                MessageBox.Show("Enter a template name.", this.Text);
                return;
            }
            int number;
            if (!int.TryParse(this.rowLabNumTextBox.Text, out number) || !int.TryParse(this.labRowsTextBox.Text, out number) || !int.TryParse(this.labColumnTextBox.Text, out number))
            {
                MessageBox.Show("First row, rows and columns are whole numbers.", this.Text);
                return;
            }
            string path = this.TemplateFolder + name + ".xml";
            Directory.CreateDirectory(this.TemplateFolder);
            this.templateGrid.SaveFile(path);
            new XElement("Config",
                new XElement("RowLabNum", this.rowLabNumTextBox.Text),
                new XElement("LabRows", this.labRowsTextBox.Text),
                new XElement("LabColumn", this.labColumnTextBox.Text),
                new XElement("GeneralLab", this.labelConfig == null ? null : this.labelConfig.GeneralLab),
                new XElement("LabContent", this.labelConfig == null ? null : this.labelConfig.LabContent)).Save(path + "c");
            this.LoadTemplateList();
            this.templateList.SelectedItem = name;
        }

        private void DeleteTemplate(object sender, EventArgs e)
        {
            if (this.templateList.SelectedItem == null || MessageBox.Show("Delete this template?", this.Text, MessageBoxButtons.YesNo) != DialogResult.Yes)
            {
                return;
            }
            string path = this.TemplateFolder + this.templateList.SelectedItem.ToString() + ".xml";
            File.Delete(path);
            File.Delete(path + "c");
            this.LoadTemplateList();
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
