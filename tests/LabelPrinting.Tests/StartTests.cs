using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;
using Configuration;
using Xunit;

namespace LabelPrinting.Tests
{
    // The start: Launcher.Program.Main runs the dongle, activation and trial checks; with none of them passed here it runs
    // the registration form. Behind the check, the main window loads the settings file into its controls and writes them
    // back when it closes.
    public class StartTests : IDisposable
    {
        private readonly TestDatabase database = new TestDatabase();

        public void Dispose()
        {
            this.database.Dispose();
        }

        private static object Run(string method, params object[] arguments)
        {
            return typeof(Launcher.Program).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Static).Invoke(null, arguments);
        }

        [Fact]
        public void WithoutDongleActivationOrTrialTheStartRunsRegistration()
        {
            using (Dialogs dialogs = new Dialogs { CloseAlso = typeof(VelvoLix.FrmReg) })
            {
                Run("Main", new object[] { new string[0] });
                Assert.Equal(2, Launcher.Program.launchMode);   // dongle and activation refused
                Assert.Contains(dialogs.Seen, s => s.Contains("未检测到加密锁"));   // the dongle check's message
                Assert.Contains(dialogs.Seen, s => s.Contains("NullReferenceException"));   // no trial count in the registry
                Assert.StartsWith("FrmReg: ", dialogs.Seen[dialogs.Seen.Count - 1]);
            }
        }

        [Fact]
        public void ActivationRefusesACodeNotMadeForThisMachine()
        {
            string other = VelvoLix.Codec.Encode(VelvoLix.Codec.EncryptMD5("another machine")).Substring(0, 24);
            Assert.Equal(1, Database.ExecuteUpdate("Update antiquesms set validateCode = '" + other + "' where collnum = 1"));
            Assert.False((bool)Run("IsActivated"));
        }

        [Fact]
        public void MainWindowLoadsTheSettingsIntoItsControlsAndWritesThemBackOnClose()
        {
            // LoadFormState reads <StartupPath>\yntStaticcnn.xml (StartupPath is the test runner's directory here)
            string settings = Path.Combine(Application.StartupPath, "yntStaticcnn.xml");
            Assert.False(File.Exists(settings));
            XmlDocument xml = new XmlDocument();
            xml.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "yntStaticcnn.xml"));
            xml.SelectSingleNode("/yntStaticcnn/HBrowserForm").InnerText = "4.5";
            xml.SelectSingleNode("/yntStaticcnn/HzbfWufooqo").InnerText = "7";
            xml.SelectSingleNode("/yntStaticcnn/HrBrowseEnabled").InnerText = "True";
            xml.SelectSingleNode("/yntStaticcnn/HCagoIvicko").InnerText = this.database.FileName;
            xml.Save(settings);
            Launcher.Program.launchMode = 1;
            try
            {
                using (Dialogs dialogs = new Dialogs())
                {
                    MainForm form = new MainForm();
                    form.Show();
                    Application.DoEvents();
                    Assert.Equal("Lectra GCOD Coordinator", form.Text);
                    Assert.Equal("4.5", form.Controls.Find("OffsetTextBox", true)[0].Text);
                    Assert.Equal("7", form.Controls.Find("BottomTextBox", true)[0].Text);
                    Assert.True(((CheckBox)form.Controls.Find("EnableCheckBox2", true)[0]).Checked);
                    Assert.EndsWith(this.database.FileName + ";User ID=Admin", Database.connectionString);
                    Assert.Equal("Sheet Size", ((FlexCell.Grid)form.Controls.Find("InfoGrid", true)[0]).Cell(0, 1).Text);
                    form.Controls.Find("OffsetTextBox", true)[0].Text = "3";
                    form.Close();
                }
                xml.Load(settings);
                Assert.Equal("3", xml.SelectSingleNode("/yntStaticcnn/HBrowserForm").InnerText);
                Assert.Equal("7", xml.SelectSingleNode("/yntStaticcnn/HzbfWufooqo").InnerText);
            }
            finally
            {
                File.Delete(settings);
            }
        }
    }
}
