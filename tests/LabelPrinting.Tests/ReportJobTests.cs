using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Configuration;
using Xunit;

namespace LabelPrinting.Tests
{
    // The main window's output jobs (issue 13), through its own handlers: cutting reports and their export, labels,
    // the cutting history, saved layouts, help and about. Behind the licence checks (MainForm is constructed directly).
    public class ReportJobTests : IDisposable
    {
        private readonly TestDatabase database = new TestDatabase();
        private readonly Dialogs dialogs = new Dialogs();
        private readonly MainForm form = new MainForm();
        private readonly string directory = Path.Combine(Path.GetTempPath(), "lp-out-" + Guid.NewGuid().ToString("N"));

        public ReportJobTests()
        {
            Directory.CreateDirectory(this.directory);
            this.form.Show();   // no settings file beside the runner: the load says so and points the database elsewhere
            Application.DoEvents();
            string connection = Database.connectionString;
            Database.connection.Close();
            Database.connectionString = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + this.database.FileName;
            this.dialogs.Seen.Clear();
        }

        public void Dispose()
        {
            this.form.Dispose();
            this.dialogs.Dispose();
            this.database.Dispose();
            Directory.Delete(this.directory, true);
        }

        private object Call(string method, params object[] arguments)
        {
            MethodInfo info = typeof(MainForm).GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
            return info.Invoke(this.form, arguments.Length == 0 && info.GetParameters().Length == 2 ? new object[] { null, EventArgs.Empty } : arguments);
        }

        private T Get<T>(string name)
        {
            return (T)typeof(MainForm).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(this.form);
        }

        private void Set(string name, object value)
        {
            typeof(MainForm).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(this.form, value);
        }

        // an order with two parts, one of them already cut in full, selected in the order list as the user does
        private void SelectOrder()
        {
            Database.ExecuteUpdate("INSERT INTO OrderList (ID, OrderName, Customer, Tel, Address, Linkman, Due, Memo) VALUES (1, 'Kitchen', 'ACME', '555', 'Main St 1', 'Bob', 'Friday', 'rush')");
            Database.ExecuteUpdate("INSERT INTO PartList (OrderID, SizeX, SizeY, Quantity, Name, Thickness, Completed) VALUES (1, 600, 400, 5, 'Door', 18, 2)");
            Database.ExecuteUpdate("INSERT INTO PartList (OrderID, SizeX, SizeY, Quantity, Name, Thickness, Completed) VALUES (1, 300, 200, 2, 'Shelf', 18, 2)");
            Call("LoadRecordsFromDatabase");
            DataGridView orders = Get<DataGridView>("ResultsDataGrid");
            orders.CurrentCell = orders.Rows[0].Cells[1];
            orders.Rows[0].Selected = true;
            Application.DoEvents();
        }

        // the cut is recorded in the order only on Yes
        [Theory]
        [InlineData(DialogResult.Yes, 3L)]
        [InlineData(DialogResult.No, 2L)]
        public void HistoryListsThePartsLeftToCutAndRecordsTheCutOnYes(DialogResult answer, long completed)
        {
            SelectOrder();
            FlexCell.Grid sheets = Get<FlexCell.Grid>("InfoGrid");
            sheets.Cell(1, 1).Text = "Oak 18";
            sheets.Cell(1, 2).Text = "2440";
            sheets.Cell(1, 7).Text = "1";
            sheets.Cell(1, 8).Text = "40";
            Call("GenerateReport");
            DataGridView history = Get<DataGridView>("HistoryGrid");
            Assert.Equal(1, history.Rows.Count);
            DataGridViewRow row = history.Rows[0];
            Assert.Equal(new object[] { "ACME", "Oak 18", "Door", "3", "40" },
                new[] { "Customer", "SheetName", "Name", "Qt", "UPrice" }.Select(c => row.Cells[c].Value.ToString()).ToArray());
            // 3 doors of 0.6 x 0.4 m at 40 a square metre
            Assert.Equal(0.72f, Convert.ToSingle(row.Cells["AreaM2"].Value), 3);
            Assert.Equal(28.8, Convert.ToDouble(row.Cells["Cost"].Value), 2);
            row.Cells["Qt"].Value = "1";
            Call("OnGridCellClick", null, new DataGridViewCellEventArgs(0, 0));
            Assert.Equal(0.24f, Convert.ToSingle(row.Cells["AreaM2"].Value), 3);

            this.dialogs.Answer = answer;
            Call("ExportGridToReport");
            Assert.StartsWith("Report3: ", this.dialogs.Seen[0]);
            Assert.Contains("是否把本次裁切数量记入订单", this.dialogs.Seen[1]);
            Assert.Equal(completed, Database.GetScalar("select Completed from PartList where Name = 'Door'"));
            Assert.Equal(answer == DialogResult.Yes ? 3 : 2, this.dialogs.Seen.Count);   // "1 record updated"

            history.Rows[0].Selected = true;
            Call("RemoveSelectedRows");
            Assert.Equal(0, history.Rows.Count);
        }

        // history and labels need an order chosen, labels a template with its layout file, or a run
        [Theory]
        [InlineData("GenerateReport", false, "请先选择一个订单！")]
        [InlineData("GenerateLabels", false, "请先选择一个订单！")]
        [InlineData("GenerateLabels", true, "读取失败：")]
        [InlineData("GenerateLabels2", true, "定額配置も部品リストも入力して下さい。")]
        [InlineData("OnGenerateClick", true, "定額配置も部品リストも入力して下さい。")]
        public void WithoutItsDataTheJobGivesTheCodesMessage(string handler, bool order, string message)
        {
            if (order)
            {
                SelectOrder();
            }
            // a template without its layout file
            string template = Application.StartupPath + "\\Setup Files\\lp-" + Guid.NewGuid().ToString("N") + ".xml";
            Directory.CreateDirectory(Path.GetDirectoryName(template));
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Setup Files", "Label.xml"), template);
            Get<ComboBox>("ExportComboBox").Items.Add(Path.GetFileName(template));
            Get<ComboBox>("ExportComboBox").SelectedItem = Path.GetFileName(template);
            try
            {
                Call(handler);
            }
            finally
            {
                File.Delete(template);
            }
            Assert.Contains(message, this.dialogs.Seen.Last());   // LabelConfig shows its own read error first
            Assert.Equal(0, Get<DataGridView>("HistoryGrid").Rows.Count);
            Assert.DoesNotContain("ACME", Get<FlexCell.Grid>("outputGrid").Cell(1, 1).Text);   // no label filled (the template may be open)
        }
        [Fact]
        public void LabelsFillTheChosenTemplateOncePerPartWithItsQrCode()
        {
            // a template as the template manager saves it, chosen after the manager closes (ShowTemplateManager reloads the list)
            string folder = Application.StartupPath + "\\Setup Files\\";
            string name = "lp-" + Guid.NewGuid().ToString("N") + ".xml";
            Directory.CreateDirectory(folder);
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Setup Files", "Label.xml"), folder + name);
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Setup Files", "Label.xmlc"), folder + name + "c");
            try
            {
                this.dialogs.CloseAlso = typeof(TempForm);
                Call("ShowTemplateManager");
                Assert.StartsWith("TempForm: ", this.dialogs.Seen.Single());
                ComboBox templates = Get<ComboBox>("ExportComboBox");
                templates.SelectedItem = name;
                SelectOrder();
                FlexCell.Grid sheets = Get<FlexCell.Grid>("InfoGrid");
                sheets.Cell(1, 1).Text = "Oak 18";
                sheets.Cell(1, 7).Text = "1";
                Get<TextBox>("titleTextBox").Text = "Kitchen";
                Call("GenerateLabels");
                Assert.Single(this.dialogs.Seen);   // the template manager only
                // the order's 5 doors and 2 shelves, three labels of 4 rows x 2 columns a row
                FlexCell.Grid labels = Get<FlexCell.Grid>("outputGrid");
                Assert.Equal(new[] { 13, 7 }, new[] { labels.Rows, labels.Cols });
                Assert.Equal(new[] { "ACME", "P-1 1/5", "Door", "600 x 400", "Oak 18", "Kitchen" },
                    new[] { labels.Cell(1, 1), labels.Cell(1, 2), labels.Cell(2, 1), labels.Cell(3, 1), labels.Cell(4, 1), labels.Cell(4, 2) }.Select(c => c.Text).ToArray());
                Assert.Equal(new[] { "P-2 1/2", "Shelf", "P-2 2/2", "" }, new[] { labels.Cell(5, 6), labels.Cell(6, 5), labels.Cell(9, 2), labels.Cell(9, 3) }.Select(c => c.Text).ToArray());
                // the QR cell shows the PNG WriteQrCodePng made, under the key EmbedQrCodes gives it
                System.Drawing.Image qr = (System.Drawing.Image)labels.Images.GetType().GetProperty("Item", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(labels.Images, new object[] { "Q2_2." });
                Assert.True(qr.Width > 12 * 21);
            }
            finally
            {
                File.Delete(folder + name);
                File.Delete(folder + name + "c");
            }
        }

        // a run of the route optimiser (the Run button in its Linear mode) over two parts on 2440 x 1220 sheets
        private void RunCutting(string mode = "ModeRadioButton3")
        {
            foreach (string box in new[] { "OffsetTextBox", "MarginTextBox", "DepthTextBox", "HeightTextBox2", "BottomTextBox", "ThresholdTextBox", "HeightTextBox" })
            {
                Get<TextBox>(box).Text = box == "OffsetTextBox" ? "4" : "0";
            }
            FlexCell.Grid sheets = Get<FlexCell.Grid>("InfoGrid");
            string[] sheet = { "Oak 18", "2440", "1220", "10", "", "", "1", "40" };
            for (int c = 0; c < sheet.Length; c++)
            {
                sheets.Cell(1, c + 1).Text = sheet[c];
            }
            FlexCell.Grid parts = Get<FlexCell.Grid>("sourceGrid");
            string[][] rows = { new[] { "600", "400", "5", "Door" }, new[] { "300", "200", "2", "Shelf" } };
            for (int r = 0; r < rows.Length; r++)
            {
                for (int c = 0; c < 4; c++)
                {
                    parts.Cell(r + 1, c + 1).Text = rows[r][c];
                }
            }
            Set("cutEngine", new TelvoLio.CutEngine("ACCESS_CODE_PLACEHOLDER"));   // behind the engine's access code
            Get<RadioButton>(mode).Checked = true;
            Get<CheckBox>("SaveDetailsCheckBox").Checked = false;   // no order chosen to save the run with
            Call("OnProcessClick");
            for (DateTime end = DateTime.Now.AddSeconds(60); Get<System.ComponentModel.BackgroundWorker>("SolveWorker").IsBusy && DateTime.Now < end; )
            {
                Application.DoEvents();   // the cut-to-the-same mode solves on a worker
            }
            Application.DoEvents();
        }

        // the printed report of each Run mode (BuildReportGrid2, BuildReportGrid, BuildReport): the parts, each part's sheets
        // and a nest caption per sheet layout, with its drawing
        [Theory]
        [InlineData("ModeRadioButton1", 2)]
        [InlineData("ModeRadioButton2", 1)]
        [InlineData("ModeRadioButton3", 0)]
        public void CuttingReportIsExportedToExcelAndPdfAndPreviewed(string mode, int reportMode)
        {
            RunCutting(mode);
            Assert.Equal(reportMode, Get<int>("ReportMode"));
            // the run's text report: the sheets used by size (the cut-to-the-same count waits for its solve's remaining counts)
            Assert.Matches(reportMode == 2 ? "2440×1220:" : "2440×1220[:×]1张 2.98㎡", Get<RichTextBox>("logBox").Text);
            this.dialogs.Seen.Clear();
            string xlsx = Path.Combine(this.directory, "report.xlsx");
            this.dialogs.FileName = xlsx;
            Call("OnExportExcelClick");
            string pdf = Path.Combine(this.directory, "report.pdf");
            this.dialogs.FileName = pdf;
            Call("OnExportPdfClick");
            Assert.Equal(new[] { "FileDialog: Save As", "MessageBoxForm: 导出Excel: 导出Excel文件成功！", "FileDialog: Save As", "MessageBoxForm: 导出PDF: 导出PDF文件成功！" }, this.dialogs.Seen);
            using (var book = new ClosedXML.Excel.XLWorkbook(xlsx))
            {
                string[] cells = book.Worksheet(1).CellsUsed().Select(c => c.GetString()).ToArray();
                Assert.Equal("DETAILS OF CUTTING INDENT", cells[0]);
                Assert.Contains("Total 7 Cutting Patterns", cells);
                Assert.Contains("1)Sheet No: 600X400 - 5", cells);
                Assert.Contains("2)Sheet No: 300X200 - 2", cells);
                Assert.Contains(cells, c => c.StartsWith("1) Nest of 2440×1220×1 , Piece Qty = "));
            }
            Assert.StartsWith("%PDF", File.ReadAllText(pdf));
            this.dialogs.Seen.Clear();
            Call("OnPrintPreviewClick");
            Assert.Single(this.dialogs.Seen);
        }

        // labels three to a row, each: title, size, count (and the layout line or sheet), part name, barcode of the size;
        // GenerateLabels2 draws QR codes on 5 rows a label, OnGenerateClick Code39 on 6; by layout, or by the part list
        // (sorted by width, so the shelves come first)
        [Theory]
        [InlineData("GenerateLabels2", true, 5, "QR", "600×400", "[1(5)] Ln:1", "Door", "600:400", "[2(2)] Ln:1")]
        [InlineData("GenerateLabels2", false, 5, "QR", "300:200", "(1/2) #1#", null, "300@200", "(5/5) #1#")]
        [InlineData("OnGenerateClick", true, 6, "Code39", "600×400", "[1(5)] Ln:1", "Door", "600:400", "[2(2)] Ln:1")]
        [InlineData("OnGenerateClick", false, 6, "Code39", "300:200", "(1/2) #1#", null, "300@200", "(5/5) #1#")]
        public void LabelsOfARunCarryEachPartsSizeCountAndBarcode(string handler, bool byLayout, int height, string barcode, string size, string first, string name, string code, string last)
        {
            RunCutting();
            Assert.Contains("计算完成", this.dialogs.Seen.Single());   // "calculation done"
            this.dialogs.Seen.Clear();
            Get<TextBox>("titleTextBox").Text = "Kitchen";
            Get<RadioButton>("ReportRadioButton1").Checked = byLayout;
            Get<RadioButton>("ReportRadioButton2").Checked = !byLayout;
            foreach (string option in new[] { "ReportCheckBox2", "ReportCheckBox3", "ReportCheckBox4" })
            {
                Get<CheckBox>(option).Checked = true;
            }
            Call(handler);
            Assert.Empty(this.dialogs.Seen);
            FlexCell.Grid labels = Get<FlexCell.Grid>("outputGrid");
            int count = height == 5 ? 2 : 4, barcodeRow = height - 1;   // GenerateLabels2 puts the count beside the size
            Assert.Equal(new[] { "Kitchen", size, first, code }, new[] { labels.Cell(1, 1).Text, labels.Cell(2, 1).Text,
                height == 5 ? labels.Cell(2, 2).Text : labels.Cell(4, 1).Text, labels.Cell(barcodeRow, 1).Text });
            if (name != null)
            {
                Assert.Equal(name, labels.Cell(3, 1).Text);
            }
            // the seventh label starts the third row of labels
            Assert.Equal(last, height == 5 ? labels.Cell(2 * height + 2, 2).Text : labels.Cell(2 * height + 4, 1).Text);
            string file = Path.Combine(this.directory, "labels.xml");
            labels.SaveFile(file);
            Assert.Contains(System.Xml.Linq.XDocument.Load(file).Descendants("Cell"), e => (string)e.Attribute("Row") == barcodeRow.ToString()
                && (string)e.Attribute("Col") == "1" && (string)e.Attribute("BarcodeType") == barcode && (string)e.Attribute("CellType") == "Barcode");
        }

        [Fact]
        public void ReportsAndLayoutFilesWaitForACalculation()
        {
            Call("OnExportExcelClick");
            Call("OnExportClick");
            Set("ReportMode", 0);
            Call("OnExportClick");
            Assert.Equal(new[] { "MessageBoxForm: 系统提示: 没有可以导出的数据！", "MessageBoxForm: 系统错误: 没有可以导出的排版数据！", "MessageBoxForm: 系统提示: 请先进行排版计算！" }, this.dialogs.Seen);
        }

        // OnExportClick saves the sheet engine's layouts (ReportMode 1) or the cut-to-the-same plan (2); DeserializeFromBytes reads them back
        [Theory]
        [InlineData("ModeRadioButton1")]
        [InlineData("ModeRadioButton2")]
        public void SavedLayoutFileReadsBack(string mode)
        {
            RunCutting(mode);
            string file = Path.Combine(this.directory, "plan.lay");
            this.dialogs.FileName = file;
            Call("OnExportClick");
            MethodInfo read = typeof(MainForm).GetMethod("DeserializeFromBytes", BindingFlags.Instance | BindingFlags.NonPublic);
            if (mode == "ModeRadioButton2")
            {
                VelvoLix.LayoutList layouts = (VelvoLix.LayoutList)read.MakeGenericMethod(typeof(VelvoLix.LayoutList)).Invoke(this.form, new object[] { File.ReadAllBytes(file), true });
                Assert.Equal(new[] { 2440.0, 1220.0 }, new[] { layouts[0].fWidth, layouts[0].fLength });
                Assert.Equal(7, layouts.fLayouts.Sum(l => l.fStockCount * l.fParts_List.Count(p => !p.fIsWaste)));
            }
            else
            {
                CutPlanner.Reporting.LayoutExporter plan = (CutPlanner.Reporting.LayoutExporter)read.MakeGenericMethod(typeof(CutPlanner.Reporting.LayoutExporter)).Invoke(this.form, new object[] { File.ReadAllBytes(file), true });
                Assert.Equal(Get<string[]>("ReportFields"), plan.Labels);
                Assert.Equal(new[] { 600f, 300f }, plan.ActivePieces.Take(2).Select(p => p.Width));
            }
            Assert.Equal(typeof(VelvoLix.LayoutList), new MainForm.LocalTypeBinder().BindToType("any", "VelvoLix.LayoutList"));
        }

        // the edge-banding options mark every part row (rows with a quantity) in the part list's columns 10-12
        [Theory]
        [InlineData("ExportCheckBox3", 10)]
        [InlineData("ExportCheckBox2", 11)]
        [InlineData("ExportCheckBox1", 12)]
        [InlineData("长边", 10)]
        [InlineData("短边", 11)]
        [InlineData("四边", 12)]
        public void EdgeOptionMarksThePartRowsColumn(string option, int column)
        {
            FlexCell.Grid parts = Get<FlexCell.Grid>("sourceGrid");
            parts.Cell(1, 3).Text = "5";
            parts.Cell(2, 3).Text = "2";
            if (option.StartsWith("Export"))
            {
                Get<CheckBox>(option).Checked = true;
                Assert.Equal(new[] { "是", "是", "" }, new[] { parts.Cell(1, column).Text, parts.Cell(2, column).Text, parts.Cell(3, column).Text });
                Get<CheckBox>(option).Checked = false;
                Assert.Equal("否", parts.Cell(1, column).Text);
            }
            else
            {
                Get<ComboBox>("ExportFormatComboBox").SelectedItem = option;
                Assert.Equal(new[] { "是", "是", "" }, new[] { parts.Cell(1, column).Text, parts.Cell(2, column).Text, parts.Cell(3, column).Text });
                Assert.Equal(new[] { "", "" }, Enumerable.Range(10, 3).Where(c => c != column).Select(c => parts.Cell(1, c).Text));
            }
        }

        [Fact]
        public void EdgeBandingSummaryAndPartListAreExportedToExcel()
        {
            FlexCell.Grid parts = Get<FlexCell.Grid>("sourceGrid");
            string[][] rows = { new[] { "600", "400", "5" }, new[] { "400", "300", "2" }, new[] { "600", "300", "1" } };
            for (int r = 0; r < rows.Length; r++)
            {
                for (int c = 0; c < 3; c++)
                {
                    parts.Cell(r + 1, c + 1).Text = rows[r][c];
                }
            }
            Get<TextBox>("ExportPathTextBox").Text = "2";   // the trim taken off each end
            string summary = Path.Combine(this.directory, "banding.xlsx");
            this.dialogs.FileName = summary;
            Call("BuildSummaryAndExport");
            string list = Path.Combine(this.directory, "parts.xlsx");
            this.dialogs.FileName = list;
            Call("OnExportClicked");
            Assert.Equal(new[] { "FileDialog: Save As", "MessageBoxForm: 系统提示: 导出成功！", "FileDialog: Save As", "MessageBoxForm: 提示: 导出成功！" }, this.dialogs.Seen);
            using (var book = new ClosedXML.Excel.XLWorkbook(summary))
            {
                var sheet = book.Worksheet(1);
                // an edge length per direction and size, two edges a part, less the trim at each end; a part of a size already
                // listed adds to its row
                Assert.Equal("封边条用量统计", sheet.Cell(1, 1).GetString());
                Assert.Equal(new[] { "1", "596", "12", "7152", "600×400×10 600×300×2", "长", "600" }, Enumerable.Range(1, 7).Select(c => sheet.Cell(3, c).GetString()));
                Assert.Equal(new[] { "4", "296", "6", "1776", "400×300×4 600×300×2", "宽", "300" }, Enumerable.Range(1, 7).Select(c => sheet.Cell(6, c).GetString()));
                Assert.Equal(new[] { "合计", "", "32", "14472" }, Enumerable.Range(1, 4).Select(c => sheet.Cell(7, c).GetString()));
            }
            using (var book = new ClosedXML.Excel.XLWorkbook(list))
            {
                Assert.Equal(new[] { "600", "300", "1" }, Enumerable.Range(1, 3).Select(c => book.Worksheet(1).Cell(3, c).GetString()));
            }
        }

        [Fact]
        public void LabelFontsAndPreviewAndCustomReportOpenTheirDialogs()
        {
            System.Drawing.Font body = Get<System.Drawing.Font>("bodyFont");
            this.dialogs.Answer = DialogResult.Cancel;
            Call("OnBodyFontClick");
            Assert.Same(body, Get<System.Drawing.Font>("bodyFont"));
            this.dialogs.Answer = DialogResult.OK;
            Call("OnBodyFontClick");
            Call("OnHeaderFontClick");
            // the dialogs' fonts (Mono's font dialog offers whole sizes only)
            Assert.NotSame(body, Get<System.Drawing.Font>("bodyFont"));
            Assert.Equal(new[] { 10f, 12f }, new[] { Math.Floor(Get<System.Drawing.Font>("bodyFont").Size), Get<System.Drawing.Font>("headerFont").Size }.Select(f => (float)f));
            Assert.True(Get<System.Drawing.Font>("headerFont").Bold);
            Assert.Equal(System.Drawing.Color.Red, Get<System.Drawing.Color>("errorColor"));
            Call("OnPreviewClick");
            Call("OpenCustomReport");
            Assert.Equal(5, this.dialogs.Seen.Count);
            Assert.StartsWith("CustomGridReport: ", this.dialogs.Seen[4]);
        }

        [Fact]
        public void AboutShowsTheEditionOfTheLaunchMode()
        {
            int mode = Launcher.Program.launchMode;
            Launcher.Program.launchMode = 2;
            try
            {
                Call("HandleAboutClick");
                Form about = Application.OpenForms.OfType<VelvoLix.FrmAbout>().Single();
                Assert.Equal("高级版", about.Text);
                Assert.Contains(Controls(about), c => c.Text == "授权用户数：" + (Launcher.Program.runCount + 1) + "(含试用版)");
                about.Close();
                Call("HandleRefreshClick");
                Assert.Equal("NEST LIB. by Sam Doe", Get<string[]>("configValues")[6]);
            }
            finally
            {
                Launcher.Program.launchMode = mode;
            }
        }

        [Fact]
        public void AMissingHelpFileGivesTheCodesMessage()
        {
            Assert.False(File.Exists(Application.StartupPath + "/Help/UserGuide.pdf"));
            Call("OpenHelpFile");
            Application.DoEvents();
            Assert.Contains("没有找到帮助文件", this.dialogs.Seen.Single());
        }

        private static System.Collections.Generic.IEnumerable<Control> Controls(Control parent)
        {
            foreach (Control child in parent.Controls)
            {
                yield return child;
                foreach (Control grandchild in Controls(child))
                {
                    yield return grandchild;
                }
            }
        }
    }
}
