using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using Xunit;

namespace LabelPrinting.Tests
{
    // The main window's dialogs: settings and label templates.
    public class MainWindowDialogTests
    {
        [Fact]
        public void SettingsDialogSavesTheNodesTheMainWindowReloads()
        {
            string file = Application.StartupPath + "\\yntStaticcnn.xml";
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "yntStaticcnn.xml"), file, true);
            try
            {
                using (VelvoLix.setForm form = new VelvoLix.setForm())
                {
                    form.Show();
                    Application.DoEvents();
                    TextBox database = form.Controls.OfType<TextBox>().First();
                    Assert.Equal("", database.Text);
                    database.Text = "orders.db";
                    form.Controls.OfType<CheckBox>().Last().Checked = false;
                    form.Controls.OfType<Button>().First(b => b.Text == "OK").PerformClick();
                    Assert.Equal(DialogResult.OK, form.DialogResult);
                }
                XmlDocument settings = new XmlDocument();
                settings.Load(file);
                Assert.Equal("orders.db", settings.SelectSingleNode("/yntStaticcnn/HCagoIvicko").InnerText);
                Assert.NotEqual("OK", settings.SelectSingleNode("/yntStaticcnn/HfFjTOrdEntog").InnerText);
                Assert.Equal("4", settings.SelectSingleNode("/yntStaticcnn/HZooveytGHIk").InnerText);
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Fact]
        public void TemplateManagerSavesATemplateWithTheLayoutGenerateLabelsReads()
        {
            string folder = Application.StartupPath + "\\Setup Files\\";
            try
            {
                using (TempForm form = new TempForm())
                {
                    form.Show();
                    Application.DoEvents();
                    form.Controls.OfType<Button>().First(b => b.Text == "New").PerformClick();
                    TextBox[] boxes = form.Controls.OfType<TextBox>().ToArray();
                    boxes[0].Text = "Shelf label";
                    boxes[2].Text = "8";
                    FlexCell.Grid grid = form.Controls.OfType<FlexCell.Grid>().Single();
                    grid.Cell(1, 1).Text = "{Part_No}";
                    form.Controls.OfType<Button>().First(b => b.Text == "Save").PerformClick();
                    Assert.Equal("Shelf label", form.Controls.OfType<ListBox>().Single().SelectedItem);
                }
                App.Labels.LabelConfig config = new App.Labels.LabelConfig();
                Assert.True(config.LoadFromXml(folder + "Shelf label.xmlc"));
                Assert.Equal(new[] { "1", "8", "1" }, new[] { config.RowLabNum, config.LabRows, config.LabColumn });
                FlexCell.Grid opened = new FlexCell.Grid();
                opened.OpenFile(folder + "Shelf label.xml");
                Assert.Equal("{Part_No}", opened.Cell(1, 1).Text);
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }
    }
}
