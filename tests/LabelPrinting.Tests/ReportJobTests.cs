using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using ClosedXML.Excel;
using Configuration;
using Xunit;
using ZXing;

namespace LabelPrinting.Tests
{
    // The main window's output jobs through its own handlers: cutting reports and their export, labels, the
    // cutting history, saved layouts, help and about. Behind the licence checks (MainForm constructed directly, the cut
    // engine built behind its access-code check, as the engine's constructor builds it).
    public class ReportJobTests : IDisposable
    {
        private const BindingFlags Members = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public;
        private readonly TestDatabase database = new TestDatabase();
        private readonly Dialogs dialogs = new Dialogs();
        private readonly MainForm form = new MainForm();
        private readonly string directory = Path.Combine(Path.GetTempPath(), "lp-out-" + Guid.NewGuid().ToString("N"));

        public ReportJobTests()
        {
            Directory.CreateDirectory(this.directory);
            this.form.Show();   // without a settings file beside the runner the load says so and points the database elsewhere
            Application.DoEvents();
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

        private void Call(string handler, params object[] arguments)
        {
            MethodInfo method = typeof(MainForm).GetMethod(handler, Members);
            method.Invoke(this.form, arguments.Length == 0 && method.GetParameters().Length == 2 ? new object[] { null, EventArgs.Empty } : arguments);
        }

        // a handler that asks where to save, answered with a file in the temp directory
        private string Save(string handler, string name)
        {
            this.dialogs.FileName = Path.Combine(this.directory, name);
            Call(handler);
            return Path.Combine(this.directory, name);
        }

        private T Get<T>(string field)
        {
            return (T)typeof(MainForm).GetField(field, Members).GetValue(this.form);
        }

        // rows typed into a grid from column 1, cells split at '|'
        private void Type(string grid, params string[] rows)
        {
            for (int r = 0; r < rows.Length; r++)
            {
                string[] cells = rows[r].Split('|');
                for (int c = 0; c < cells.Length; c++)
                {
                    Get<FlexCell.Grid>(grid).Cell(r + 1, c + 1).Text = cells[c];
                }
            }
        }

        // an order whose shelves are all cut, its doors 2 of 5, chosen in the order list
        private void ChooseOrder()
        {
            Database.ExecuteUpdate("INSERT INTO OrderList (ID, OrderName, Customer, Address, Linkman) VALUES (1, 'Kitchen', 'ACME', 'Main St 1', 'Bob')");
            Database.ExecuteUpdate("INSERT INTO PartList (OrderID, SizeX, SizeY, Quantity, Name, Thickness, Completed) VALUES (1, 600, 400, 5, 'Door', 18, 2), (1, 300, 200, 2, 'Shelf', 18, 2)");
            Call("LoadRecordsFromDatabase");
            DataGridView orders = Get<DataGridView>("ResultsDataGrid");
            orders.CurrentCell = orders.Rows[0].Cells[1];
            Application.DoEvents();
            Type("InfoGrid", "Oak|2440|1220|10|||1|40");
        }

        // the Run button in a mode, over 5 doors 600 x 400 and 2 shelves 300 x 200 on 2440 x 1220 sheets
        private void Run(string mode)
        {
            foreach (string box in new[] { "OffsetTextBox", "MarginTextBox", "DepthTextBox", "HeightTextBox2", "BottomTextBox", "ThresholdTextBox", "HeightTextBox" })
            {
                Get<TextBox>(box).Text = box == "OffsetTextBox" ? "4" : "0";
            }
            Type("InfoGrid", "Oak|2440|1220|10|||1|40");
            Type("sourceGrid", "600|400|5|Door", "300|200|2|Shelf");
            typeof(MainForm).GetField("cutEngine", Members).SetValue(this.form, OptimisationTests.EngineBehindItsCheck());
            Get<RadioButton>(mode).Checked = true;
            Get<CheckBox>("SaveDetailsCheckBox").Checked = false;   // no order to save the run with
            Call("OnProcessClick");
            for (DateTime end = DateTime.Now.AddSeconds(60); Get<System.ComponentModel.BackgroundWorker>("SolveWorker").IsBusy && DateTime.Now < end;)
            {
                Application.DoEvents();
            }
            Application.DoEvents();
            this.dialogs.Seen.Clear();
        }

        // the printed report of each mode (BuildReportGrid2, BuildReportGrid, BuildReport): the sheet, the parts' sheets and
        // a caption per sheet layout over its drawing; the text report lists the sheets used (the cut-to-the-same count
        // waits for its solve's remaining counts)
        [Theory]
        [InlineData("ModeRadioButton1", 2, "2440×1220:")]
        [InlineData("ModeRadioButton2", 1, "2440×1220:1张 2.98㎡")]
        [InlineData("ModeRadioButton3", 0, "2440×1220×1张 2.98㎡")]
        public void CuttingReportIsExportedToExcelAndPdfAndPreviewed(string mode, int reportMode, string sheets)
        {
            Run(mode);
            Assert.Equal(reportMode, Get<int>("ReportMode"));
            Assert.Contains(sheets, Get<RichTextBox>("logBox").Text);
            // the names the dialogs make with the program's filters
            string xls = Save("OnExportExcelClick", "report") + ".xls", pdf = Save("OnExportPdfClick", "report") + ".pdf";
            Assert.Equal(new[] { "FileDialog: Save As", "MessageBoxForm: 导出Excel: 导出Excel文件成功！", "FileDialog: Save As", "MessageBoxForm: 导出PDF: 导出PDF文件成功！" }, this.dialogs.Seen);
            using (XLWorkbook book = new XLWorkbook(File.OpenRead(xls)))
            {
                string[] cells = book.Worksheet(1).CellsUsed().Select(c => c.GetString()).ToArray();
                Assert.Equal("DETAILS OF CUTTING INDENT", cells[0]);
                Assert.Contains("Total 7 Cutting Patterns", cells);
                Assert.Contains("1)Sheet No: 600X400 - 5", cells);
                Assert.Contains("2)Sheet No: 300X200 - 2", cells);
                Assert.Contains(cells, c => c.StartsWith("1) Nest of 2440×1220×1 , Piece Qty = "));
            }
            Assert.StartsWith("%PDF", File.ReadAllText(pdf));
            Call("OnPrintPreviewClick");
            Assert.Equal(5, this.dialogs.Seen.Count);
        }

        // OnExportClick saves the engine's layouts (ReportMode 1) or the cut-to-the-same plan (2); DeserializeFromBytes reads them
        [Theory]
        [InlineData("ModeRadioButton1")]
        [InlineData("ModeRadioButton2")]
        public void SavedLayoutFileReadsBack(string mode)
        {
            Run(mode);
            byte[] file = File.ReadAllBytes(Save("OnExportClick", "plan.lay"));
            MethodInfo read = typeof(MainForm).GetMethod("DeserializeFromBytes", Members);
            if (mode == "ModeRadioButton2")
            {
                VelvoLix.LayoutList layouts = (VelvoLix.LayoutList)read.MakeGenericMethod(typeof(VelvoLix.LayoutList)).Invoke(this.form, new object[] { file, true });
                Assert.Equal(new[] { 2440.0, 1220.0 }, new[] { layouts[0].fWidth, layouts[0].fLength });
                Assert.Equal(7, layouts.fLayouts.Sum(l => l.fStockCount * l.fParts_List.Count(p => !p.fIsWaste)));
            }
            else
            {
                var plan = (CutPlanner.Reporting.LayoutExporter)read.MakeGenericMethod(typeof(CutPlanner.Reporting.LayoutExporter)).Invoke(this.form, new object[] { file, true });
                Assert.Equal(Get<string[]>("ReportFields"), plan.Labels);
                Assert.Equal(new[] { 600f, 300f }, plan.ActivePieces.Take(2).Select(p => p.Width));
            }
            Assert.Equal(typeof(VelvoLix.LayoutList), new MainForm.LocalTypeBinder().BindToType("any", "VelvoLix.LayoutList"));
        }

        // a template of Setup Files (Label.xml: 4 rows x 2 columns a label, three labels a row) chosen after the template
        // manager closes; a label per part to cut, of the order's part list or of a run's layouts (the same labels in
        // every mode), placeholders filled, QR codes drawn
        [Theory]
        [InlineData(null, "P-1 1/5", "600 x 400", "P-2 2/2", "Shelf 300x200 P-2")]
        [InlineData("ModeRadioButton1", "P1 (1/5)", "400 x 600", "P1 (2/2)", "Shelf 200x300 P1")]
        public void LabelsFillTheChosenTemplateOncePerPartWithItsQrCode(string mode, string first, string size, string last, string lastQr)
        {
            string name = Template(true);
            this.dialogs.CloseAlso = typeof(TempForm);
            Call("ShowTemplateManager");
            Get<ComboBox>("ExportComboBox").SelectedItem = name;
            ChooseOrder();   // its parts fill the part list
            if (mode != null)
            {
                Run(mode);
            }
            Get<TextBox>("titleTextBox").Text = "Kitchen";
            Call("GenerateLabels");
            File.Delete(Application.StartupPath + "\\Setup Files\\" + name);
            File.Delete(Application.StartupPath + "\\Setup Files\\" + name + "c");
            Assert.Equal(mode == null ? 1 : 0, this.dialogs.Seen.Count);   // the template manager
            FlexCell.Grid labels = Get<FlexCell.Grid>("outputGrid");
            Assert.Equal(new[] { 13, 7 }, new[] { labels.Rows, labels.Cols });
            Assert.Equal(new[] { "ACME", first, "Door", size, "Oak", "Kitchen", "Shelf", last, "" },
                new[] { labels.Cell(1, 1), labels.Cell(1, 2), labels.Cell(2, 1), labels.Cell(3, 1), labels.Cell(4, 1), labels.Cell(4, 2),
                    labels.Cell(6, 5), labels.Cell(9, 2), labels.Cell(9, 3) }.Select(c => c.Text));
            // the last label's QR code (in a copy of the first label's cells), read back from the screen; the preview puts
            // the third label of each row on a second page
            Assert.Equal(lastQr, Read(labels, 10, 2, 1, BarcodeFormat.QR_CODE));
            Call("OnPreviewClick");
            Assert.Equal(2, this.dialogs.Pages);
        }

        // the barcode the grid shows in a row's cells col.. (cols of them) as it draws them on screen, read by ZXing
        // through a magnifier (three times, each screen pixel whole)
        private static string Read(FlexCell.Grid grid, int row, int col, int cols, BarcodeFormat format)
        {
            Func<int, int> top = r => Enumerable.Range(0, r).Sum(i => grid.Row(i).Height);
            Func<int, int> left = c => Enumerable.Range(0, c).Sum(i => grid.Column(i).Width);
            Rectangle cell = Rectangle.FromLTRB(left(col) - 4, top(row) - 4, left(col + cols) + 4, top(row + 1) + 4);
            using (Bitmap screen = new Bitmap(grid.Width, grid.Height))
            using (Bitmap shown = new Bitmap(cell.Width * 3, cell.Height * 3))
            {
                grid.DrawToBitmap(screen, new Rectangle(Point.Empty, grid.Size));
                for (int y = 0; y < shown.Height; y++)
                {
                    for (int x = 0; x < shown.Width; x++)
                    {
                        shown.SetPixel(x, y, screen.GetPixel(cell.X + x / 3, cell.Y + y / 3));
                    }
                }
                return new BarcodeReader { Options = { PossibleFormats = new[] { format } } }.Decode(shown)?.Text;
            }
        }

        // a copy of Label.xml in Setup Files, with or without its layout file
        private static string Template(bool withLayout)
        {
            string name = "lp-" + Guid.NewGuid().ToString("N") + ".xml", folder = Application.StartupPath + "\\Setup Files\\";
            Directory.CreateDirectory(folder);
            foreach (string file in withLayout ? new[] { "", "c" } : new[] { "" })
            {
                File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Setup Files", "Label.xml" + file), folder + name + file);
            }
            return name;
        }

        // labels of a run three to a row: title, size, count (with the layout line or sheet), part, barcode of the size;
        // GenerateLabels2 QR codes on 5 rows a label, OnGenerateClick Code39 on 6; by layout, or by the part list (the same
        // in every mode; sorted by width: shelves first, each with its own part's name)
        [Theory]
        [InlineData("ModeRadioButton1", "GenerateLabels2", "600:400", "{1(5)} Ln:1", "600:400", "{2(2)} Ln:1")]
        [InlineData("ModeRadioButton2", "GenerateLabels2", "600:400", "〈1(5)〉 Ln:1", "600:400", "〈2(2)〉 Ln:1")]
        [InlineData("ModeRadioButton3", "GenerateLabels2", "600×400", "[1(5)] Ln:1", "600:400", "[2(2)] Ln:1")]
        [InlineData("ModeRadioButton1", "OnGenerateClick", "600:400", "{1(5)} Ln:1", "600:400", "{2(2)} Ln:1")]
        [InlineData("ModeRadioButton2", "OnGenerateClick", "600:400", "〈1(5)〉 Ln:1", "600:400", "〈2(2)〉 Ln:1")]
        [InlineData("ModeRadioButton3", "OnGenerateClick", "600×400", "[1(5)] Ln:1", "600:400", "[2(2)] Ln:1")]
        [InlineData("ModeRadioButton1", "GenerateLabels2", "300:200", "(1/2) #1#", "300@200", "(5/5) #1#")]
        [InlineData("ModeRadioButton1", "OnGenerateClick", "300:200", "(1/2) #1#", "300@200", "(5/5) #1#")]
        [InlineData("ModeRadioButton3", "GenerateLabels2", "300:200", "(1/2) #1#", "300@200", "(5/5) #1#")]
        [InlineData("ModeRadioButton2", "OnGenerateClick", "300:200", "(1/2) #1#", "300@200", "(5/5) #1#")]
        public void LabelsOfARunCarryEachPartsSizeCountAndBarcode(string mode, string handler, string size, string first, string code, string seventh)
        {
            bool byLayout = first.Contains("Ln:"), qr = handler == "GenerateLabels2";
            Run(mode);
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
            Func<int, int, string> text = (r, c) => labels.Cell(r, c).Text;
            int height = qr ? 5 : 6, count = qr ? 2 : 4, countCol = qr ? 2 : 1;   // GenerateLabels2 puts the count beside the size
            Assert.Equal(new[] { "Kitchen", size, first, code, seventh }, new[] { text(1, 1), text(2, 1), text(count, countCol), text(height - 1, 1), text(2 * height + count, countCol) });
            string[] parts = { text(3, 1), text(2 * height + 3, 1) };   // of the first and the seventh label
            Assert.All(parts, p => Assert.Contains(p, new[] { "Door", "Shelf" }));
            Assert.Equal(byLayout ? new[] { "Door", "Shelf" } : new[] { "Shelf", "Door" }, parts);
            // the first label's barcode, read back from the screen; the preview shows all labels on one page
            Assert.Equal(code, Read(labels, height - 1, 1, 2, qr ? BarcodeFormat.QR_CODE : BarcodeFormat.CODE_39));
            Call("OnPreviewClick");
            Assert.Equal(1, this.dialogs.Pages);
        }

        // history and labels need an order chosen, labels a template with its layout file, reports, labels and layout files a run
        [Theory]
        [InlineData("OnExportExcelClick", false, "没有可以导出的数据！")]
        [InlineData("OnExportClick", false, "没有可以导出的排版数据！")]
        [InlineData("GenerateReport", false, "请先选择一个订单！")]
        [InlineData("GenerateLabels", false, "请先选择一个订单！")]
        [InlineData("GenerateLabels", true, "读取失败：")]
        [InlineData("GenerateLabels2", true, "定額配置も部品リストも入力して下さい。")]
        [InlineData("OnGenerateClick", true, "定額配置も部品リストも入力して下さい。")]
        public void WithoutItsDataTheJobGivesTheCodesMessage(string handler, bool order, string message)
        {
            if (order)
            {
                ChooseOrder();
            }
            string name = Template(false);
            Get<ComboBox>("ExportComboBox").Items.Add(name);
            Get<ComboBox>("ExportComboBox").SelectedItem = name;
            Call(handler);
            File.Delete(Application.StartupPath + "\\Setup Files\\" + name);
            Assert.Contains(message, this.dialogs.Seen.Last());   // LabelConfig shows its own read error first
            Assert.Equal(0, Get<DataGridView>("HistoryGrid").Rows.Count);
            Assert.DoesNotContain("ACME", Get<FlexCell.Grid>("outputGrid").Cell(1, 1).Text);
        }

        // the parts left to cut with their area and cost; a click recalculates a row; the cut is recorded only on Yes
        [Theory]
        [InlineData(DialogResult.Yes, 3L)]
        [InlineData(DialogResult.No, 2L)]
        public void HistoryListsThePartsLeftToCutAndRecordsTheCutOnYes(DialogResult answer, long completed)
        {
            ChooseOrder();
            Call("GenerateReport");
            DataGridView history = Get<DataGridView>("HistoryGrid");
            DataGridViewRow row = history.Rows.Cast<DataGridViewRow>().Single();
            Assert.Equal(new[] { "ACME", "Oak", "Door", "3", "40", "0.72", "28.8" },
                new[] { "Customer", "SheetName", "Name", "Qt", "UPrice", "AreaM2", "Cost" }.Select(c => string.Format("{0:0.##}", row.Cells[c].Value)));
            row.Cells["Qt"].Value = "1";
            Call("OnGridCellClick", null, new DataGridViewCellEventArgs(0, 0));
            Assert.Equal(0.24f, Convert.ToSingle(row.Cells["AreaM2"].Value), 3);
            this.dialogs.Answer = answer;
            string[] record = null;   // the record Report3's viewer lists: the history's row as it stands
            this.dialogs.Inspect = report => record = record ?? new[] { "客户名称", "板材名称", "零件名称", "总数量", "已完成数量", "本次数量", "面积" }
                .Select(c => ((DataGridView)report.Controls[0].Controls[0]).Rows.Cast<DataGridViewRow>().Single().Cells[c].Value.ToString()).ToArray();
            Call("ExportGridToReport");
            Assert.StartsWith("Report3: ", this.dialogs.Seen[0]);
            Assert.Equal(new[] { "ACME", "Oak", "Door", "5", "2", "1", "0.24" }, record);
            Assert.Contains("是否把本次裁切数量记入订单", this.dialogs.Seen[1]);
            Assert.Equal(completed, Database.GetScalar("select Completed from PartList where Name = 'Door'"));
            Assert.Equal(answer == DialogResult.Yes ? 3 : 2, this.dialogs.Seen.Count);   // "1 record updated"
            history.CurrentCell = row.Cells["Name"];   // a click on a cell selects its row
            Call("RemoveSelectedRows");
            Assert.Equal(0, history.Rows.Count);
        }

        // the edge-banding options mark every part row (a row with a quantity) in the part list's column 10, 11 or 12
        [Theory]
        [InlineData("ExportCheckBox3", 10)]
        [InlineData("ExportCheckBox2", 11)]
        [InlineData("ExportCheckBox1", 12)]
        [InlineData("长边", 10)]
        [InlineData("短边", 11)]
        [InlineData("四边", 12)]
        public void EdgeOptionMarksThePartRowsColumn(string option, int column)
        {
            Type("sourceGrid", "600|400|5", "300|200|2");
            FlexCell.Grid parts = Get<FlexCell.Grid>("sourceGrid");
            if (option.StartsWith("Export"))
            {
                Get<CheckBox>(option).Checked = true;
            }
            else
            {
                Get<ComboBox>("ExportFormatComboBox").SelectedItem = option;
            }
            Assert.Equal(new[] { "是", "是", "" }, Enumerable.Range(1, 3).Select(r => parts.Cell(r, column).Text));
            Assert.Equal(new[] { "", "" }, Enumerable.Range(10, 3).Where(c => c != column).Select(c => parts.Cell(1, c).Text));
        }

        // per direction and edge length, two edges a part less the trim at each end; a part of a listed size adds to its row
        [Fact]
        public void EdgeBandingSummaryAndPartListAreExportedToExcel()
        {
            Type("sourceGrid", "600|400|5", "400|300|2", "600|300|1");
            Get<TextBox>("ExportPathTextBox").Text = "2";
            string summary = Save("BuildSummaryAndExport", "banding.xlsx"), list = Save("OnExportClicked", "parts.xlsx");
            Assert.Equal(new[] { "FileDialog: Save As", "MessageBoxForm: 系统提示: 导出成功！", "FileDialog: Save As", "MessageBoxForm: 提示: 导出成功！" }, this.dialogs.Seen);
            using (XLWorkbook book = new XLWorkbook(summary))
            {
                IXLWorksheet sheet = book.Worksheet(1);
                Assert.Equal("封边条用量统计", sheet.Cell(1, 1).GetString());
                Assert.Equal(new[] { "1", "596", "12", "7152", "600×400×10 600×300×2", "长", "600" }, Enumerable.Range(1, 7).Select(c => sheet.Cell(3, c).GetString()));
                Assert.Equal(new[] { "4", "296", "6", "1776", "400×300×4 600×300×2", "宽", "300" }, Enumerable.Range(1, 7).Select(c => sheet.Cell(6, c).GetString()));
                Assert.Equal(new[] { "合计", "", "32", "14472" }, Enumerable.Range(1, 4).Select(c => sheet.Cell(7, c).GetString()));
            }
            using (XLWorkbook book = new XLWorkbook(list))
            {
                Assert.Equal(new[] { "600", "300", "1" }, Enumerable.Range(1, 3).Select(c => book.Worksheet(1).Cell(3, c).GetString()));
            }
        }

        [Fact]
        public void LabelFontsAndPreviewAndCustomReportOpenTheirDialogs()
        {
            Font body = Get<Font>("bodyFont");
            this.dialogs.Answer = DialogResult.Cancel;
            Call("OnBodyFontClick");
            Assert.Same(body, Get<Font>("bodyFont"));
            this.dialogs.Answer = DialogResult.OK;
            Call("OnBodyFontClick");
            Call("OnHeaderFontClick");
            // the dialogs' fonts (Mono's font dialog offers whole sizes)
            Assert.Equal(new[] { 10f, 12f }, new[] { (float)Math.Floor(Get<Font>("bodyFont").Size), Get<Font>("headerFont").Size });
            Assert.True(Get<Font>("headerFont").Bold);
            Assert.Equal(Color.Red, Get<Color>("errorColor"));
            Call("OnPreviewClick");
            Call("OpenCustomReport");
            Assert.Equal(5, this.dialogs.Seen.Count);
            Assert.StartsWith("CustomGridReport: ", this.dialogs.Seen[4]);
        }

        // the about box shows the launch mode's edition, refresh its name among the status values; no help file here
        [Theory]
        [InlineData(0, "试用版", "TUMBLE MODE!")]
        [InlineData(2, "高级版", "NEST LIB. by Sam Doe")]
        public void AboutRefreshAndHelp(int launchMode, string edition, string status)
        {
            int mode = Launcher.Program.launchMode;
            Launcher.Program.launchMode = launchMode;
            Call("HandleAboutClick");
            Call("HandleRefreshClick");
            Launcher.Program.launchMode = mode;
            using (Form about = Application.OpenForms.OfType<VelvoLix.FrmAbout>().Single())
            {
                Assert.Equal(edition, about.Text);
                Assert.Equal(launchMode == 2, ((Label)typeof(VelvoLix.FrmAbout).GetField("labelUsers", Members).GetValue(about)).Visible);
            }
            Assert.Equal(status, Get<string[]>("configValues")[6]);
            Call("OpenHelpFile");
            Assert.Contains("没有找到帮助文件", this.dialogs.Seen.Single());
        }
    }
}
