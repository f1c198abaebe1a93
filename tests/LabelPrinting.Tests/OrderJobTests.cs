using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;
using ClosedXML.Excel;
using Configuration;
using FlexCell;
using Xunit;

namespace LabelPrinting.Tests
{
    // The main window's order jobs through its own handlers and wired controls, behind the licence check:
    // orders with their parts, plan and offcuts, the parts list, the sheet catalogues, the settings reload, the Excel import.
    public class OrderJobTests : IDisposable
    {
        private const BindingFlags Members = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public;
        private readonly TestDatabase database = new TestDatabase();
        private readonly Dialogs dialogs = new Dialogs();
        private readonly MainForm form = new MainForm();

        public OrderJobTests()
        {
            Launcher.Program.launchMode = 1;
            this.form.Show();
            Application.DoEvents();
            // LoadFormState points the connection at the settings file's database; the test's own is used instead
            Database.connection.Close();
            Database.connectionString = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + this.database.FileName;
            this.dialogs.Seen.Clear();
        }

        public void Dispose()
        {
            this.form.Dispose();
            this.dialogs.Dispose();
            this.database.Dispose();
        }

        private T Get<T>(string field)
        {
            return (T)typeof(MainForm).GetField(field, Members).GetValue(this.form);
        }

        private static void Invoke(object target, string method, params object[] arguments)
        {
            target.GetType().GetMethod(method, Members).Invoke(target, arguments);
        }

        private void Click(string button, Form form = null)
        {
            ((ToolStripItem)(form ?? this.form).GetType().GetField(button, Members).GetValue(form ?? this.form)).PerformClick();
            Application.DoEvents();
        }

        private DataGridView Orders => this.Get<DataGridView>("ResultsDataGrid");
        private Grid Parts => this.Get<Grid>("sourceGrid");
        private Grid Sheets => this.Get<Grid>("InfoGrid");
        private string Totals => this.Get<ToolStripStatusLabel>("RowCountLabel").Text + " " + this.Get<ToolStripStatusLabel>("QuantityTotalLabel").Text + " " + this.Get<ToolStripStatusLabel>("PerimeterTotalLabel").Text;

        private static void Row(Grid grid, int row, params string[] cells)
        {
            for (int col = 1; col <= cells.Length; col++)
            {
                grid.Cell(row, col).Text = cells[col - 1];
            }
        }

        private static string Text(Grid grid, int row, int cols)
        {
            return string.Join(",", Enumerable.Range(1, cols).Select(col => grid.Cell(row, col).Text));
        }

        private static long Order(string name, string sheets = "", string settings = "")
        {
            return Database.InsertAndGetId(string.Format("insert into OrderList (OrderName,SheetRows,Settings) values ('{0}','{1}','{2}')", name, sheets, settings));
        }

        private void Pick(int row)
        {
            this.Orders.CurrentCell = this.Orders.Rows[row].Cells[1];
            Application.DoEvents();
        }

        [Fact]
        public void OrderListFiltersAndPickingAnOrderFillsItsPartsSheetsAndSettings()
        {
            Order("B");
            long a = Order("A", "2440,1220,18,MDF,5,9|1830,915,12,HDF,6,8|", "5,6,7,8,9,True,T,False,True,S,u,p,f,h,c,x,s,3");
            Database.ExecuteUpdate("insert into PartList (OrderID,SizeX,SizeY,Quantity,Name,Thickness,Completed) values (" + a + ",600,400,5,'door',18,2)");
            this.Click("SecondaryButton1");
            Assert.Equal("2 records", this.Get<ToolStripLabel>("SecondaryLabel1").Text);
            DataGridViewColumnHeaderCell header = this.Orders.Columns[1].HeaderCell;
            Invoke(header, "ApplyFilter", this.Orders, this.Orders.DataSource, "A");   // "A" picked in the AutoFilter drop-down
            Assert.Equal("1 record shown", this.Get<ToolStripLabel>("SecondaryLabel3").Text);
            this.Click("SecondaryButton7");
            Assert.Equal("2 records shown", this.Get<ToolStripLabel>("SecondaryLabel3").Text);
            Assert.False(this.Get<ToolStripButton>("SecondaryButton7").Enabled);

            this.Pick(1);
            Assert.Equal("A:", this.Get<ToolStripLabel>("TitlePrefixLabel").Text);
            Assert.Equal("600,400,5,door,18,3", Text(this.Parts, 1, 6));   // 3 still to cut
            Assert.Equal("1830,915,12,HDF,8,6,True", Text(this.Sheets, 2, 7));
            Assert.Equal("5", this.Get<TextBox>("OffsetTextBox").Text);
            Assert.True(this.Get<RadioButton>("ModeRadioButton3").Checked);
        }

        [Fact]
        public void NewOrdersAreEditedSavedAndDeleted()
        {
            this.Click("SecondaryButton2");   // before any list: the list shows the new order
            this.Click("SecondaryButton2");
            Assert.Equal("2 records", this.Get<ToolStripLabel>("SecondaryLabel1").Text);   // the list still counts
            Assert.Equal("订单-0,订单-1", Database.GetScalar("select group_concat(OrderName) from OrderList"));
            Assert.Equal("订单-1", this.Orders.Rows[1].Cells[1].Value);
            this.Orders.Rows[1].Cells[2].Value = "O'Neil";
            Invoke(this.form, "CacheEditedRow", this.Orders, new DataGridViewCellEventArgs(2, 1));
            this.Click("SecondaryButton4");
            Assert.Equal("订单-1/O'Neil", Database.GetScalar("select OrderName||'/'||Customer from OrderList where Customer<>''"));
            this.Pick(1);
            this.Click("SecondaryButton3");
            Assert.Equal("订单-0", Database.GetScalar("select group_concat(OrderName) from OrderList"));
            this.Click("SecondaryButton6");
            Assert.Equal(0L, Database.GetScalar("select count(*) from OrderList"));
            Assert.Equal(0, this.Orders.Rows.Count);
        }

        [Fact]
        public void PartsAndOffcutsAreSavedForThePickedOrderOnly()
        {
            this.Click("SecondaryButton5");   // no order picked: the code's own message
            Assert.Contains(this.dialogs.Seen, s => s.Contains("请先在订单列表中选择一个订单"));
            long a = Order("A");
            Database.ExecuteUpdate("insert into PartList (OrderID,SizeX,SizeY,Quantity,Name) values (" + a + ",1,1,1,'old'),(" + (a + 1) + ",1,1,1,'other')");
            this.Click("SecondaryButton1");
            this.Pick(0);
            this.Parts.Rows = 4;
            Row(this.Parts, 1, "600", "400", "5", "it's");
            Row(this.Parts, 2, "300", "200", "2", "", "12");
            this.Click("SecondaryButton5");
            Assert.Equal("600.0/400.0/5/it's/0.0,300.0/200.0/2//12.0", Database.GetScalar("select group_concat(SizeX||'/'||SizeY||'/'||Quantity||'/'||Name||'/'||Thickness) from PartList where OrderID=" + a));
            Assert.Equal("other", Database.GetScalar("select group_concat(Name) from PartList where OrderID<>" + a));
            Row(this.Parts, 2, "3OO", "200", "2");   // letters O for zeros: the saved parts stay
            Assert.Throws<FormatException>(() => this.Click("SecondaryButton5"));
            Assert.Equal(2L, Database.GetScalar("select count(*) from PartList where OrderID=" + a));
            this.Sheets.Cell(1, 1).Text = "MDF";
            Grid offcuts = this.Get<Grid>("ResultGrid");
            offcuts.Rows = 3;
            Row(offcuts, 1, "800", "300", "2");
            this.Click("ReportButton5");
            Assert.Equal("MDF/800.0/300.0/2", Database.GetScalar("select group_concat(Material||'/'||SizeX||'/'||SizeY||'/'||Quantity) from Offcut"));
        }

        private static Control Focused(Control control)
        {
            return control.Focused ? control : control.Controls.Cast<Control>().Select(Focused).FirstOrDefault(c => c != null);
        }

        // keys typed as the message loop hands them to the focused control: first its pre-processing (dialog keys,
        // mnemonics), then its window; text as key-down and character, Keys as key-down only
        private void Press(params object[] keys)
        {
            foreach (object key in keys)
            {
                foreach (char ch in key as string ?? " ")
                {
                    Control focused = Focused(this.form);
                    Assert.NotNull(focused);
                    Send(focused, 0x100, key is Keys ? (int)key : char.ToUpperInvariant(ch));   // WM_KEYDOWN
                    if (key is string)
                    {
                        Send(focused, 0x102, ch);   // WM_CHAR
                    }
                }
            }
        }

        private static void Send(Control control, int message, int key)
        {
            Message m = Message.Create(control.Handle, message, (IntPtr)key, IntPtr.Zero);
            if (control.PreProcessControlMessage(ref m) != PreProcessControlState.MessageProcessed)
            {
                Invoke(control, "WndProc", m);
            }
        }

        [Fact]
        public void PartsAreTypedIntoThePartsListWithTabReturnAndArrows()
        {
            this.Parts.Cell(1, 1).SetFocus();
            this.Parts.Focus();
            // F and E are menu letters of the main window: typed on a cell, they begin its edit
            this.Press("400", Keys.Tab, "250", Keys.Tab, "2", Keys.Tab, "Frame", Keys.Return, "Edge", Keys.Up);
            Assert.Equal("400,250,2,Frame|,,,Edge", Text(this.Parts, 1, 4) + "|" + Text(this.Parts, 2, 4));
            Assert.Equal(1, this.Parts.ActiveCell.Row);
        }

        private Grid PartsList()
        {
            this.Get<TabControl>("MainTabControl").SelectedIndex = 0;
            this.Get<SplitContainer>("GridSplit").ActiveControl = this.Parts;   // the user works in the parts list
            this.Parts.Rows = 5;
            Row(this.Parts, 1, "600", "400", "5");
            Row(this.Parts, 2, "300", "200", "2");
            Row(this.Parts, 3, "600", "400", "1");
            return this.Parts;
        }

        [Fact]
        public void PartsListCopyPasteInsertDeleteMoveAndClearKeepTheTotals()
        {
            Grid parts = this.PartsList();
            Assert.Equal("3 8 14", this.Totals);
            parts.Range(1, 1, 2, 3).SelectCells();
            this.Click("ContextButton1");
            parts.Cell(3, 1).SetFocus();
            this.Click("ContextButton2");
            Assert.Equal("600,400,5|300,200,2", Text(parts, 3, 3) + "|" + Text(parts, 4, 3));
            Assert.Equal("4 14 24", this.Totals);
            parts.Cell(1, 1).SetFocus();
            this.Click("ViewButton4");   // down
            Assert.Equal("300,200,2|600,400,5", Text(parts, 1, 3) + "|" + Text(parts, 2, 3));
            this.Click("ViewButton3");   // back up
            parts.Cell(2, 1).SetFocus();
            this.Click("ViewButton1");
            Assert.Equal(",,|300,200,2", Text(parts, 2, 3) + "|" + Text(parts, 3, 3));
            parts.Cell(3, 1).SetFocus();
            this.Click("ViewButton2");
            Assert.Equal("600,400,5 3 12 22", Text(parts, 3, 3) + " " + this.Totals);
            this.Click("ContextButton3");
            Assert.Equal(",, 0 0 0", Text(parts, 1, 3) + " " + this.Totals);
        }

        [Fact]
        public void PartsListMergesSortsScalesTogglesAndGrows()
        {
            Grid parts = this.PartsList();
            this.Click("ViewButton7");
            Assert.Equal("600,400,6|300,200,2|,,", Text(parts, 1, 3) + "|" + Text(parts, 2, 3) + "|" + Text(parts, 3, 3));
            Assert.Equal("2 8 14", this.Totals);
            this.Click("ViewButton5");
            Assert.Equal("300,200,2", Text(parts, 1, 3));
            this.Click("ViewButton6");
            Assert.Equal("600,400,6", Text(parts, 1, 3));
            parts.Cell(1, 10).Text = "True";   // twice as many
            string twice = parts.Cell(1, 3).Text;
            parts.Cell(1, 10).Text = "False";
            Assert.Equal("12 6", twice + " " + parts.Cell(1, 3).Text);
            parts.Cell(1, 7).Text = "1";
            parts.Cell(2, 7).Text = "0";
            parts.Cell(1, 7).SetFocus();
            Invoke(parts, "OnMouseUp", new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0));   // a click on the check column flips every part's flag
            Assert.Equal("False,True", parts.Cell(1, 7).Text + "," + parts.Cell(2, 7).Text);
            int rows = parts.Rows;
            this.Click("ViewSettingsButton3");
            Assert.Equal(rows + 10, parts.Rows);
        }

        [Fact]
        public void SheetCatalogueKeepsIntegerCodesAndSendsItsCheckedSheetsToTheSheetList()
        {
            Database.ExecuteUpdate("insert into SheetCode (MT_Name,MT_Code,MT_Level,MT_Remark,MT_Number) values ('MDF',1,0,'white',2440)");
            using (VelvoLix.SheetManage form = new VelvoLix.SheetManage { Owner = this.form })
            {
                form.Show();
                Application.DoEvents();
                Grid grid = form.Controls.OfType<Grid>().Single();
                grid.Cell(1, 2).SetFocus();   // "x" typed as the code: the code's message, the code stays
                Invoke(grid, "OnKeyPress", new KeyPressEventArgs('x'));
                Invoke(grid, "CommitEdit");
                Assert.Contains(this.dialogs.Seen, s => s.Contains("请填写整数类型的板材编号"));
                Assert.Equal("1", grid.Cell(1, 2).Text);
                Row(grid, 2, "HDF", "2", "1", "", "1830");
                this.Click("tbtn_Save", form);
                Assert.Equal("MDF/1,HDF/2", Database.GetScalar("select group_concat(MT_Name||'/'||MT_Code) from SheetCode"));
                grid.Cell(1, 1).SetFocus();
                this.Click("tbtn_NewRow", form);   // named NewRow, it deletes the row
                this.Click("tbtn_Save", form);
                Assert.Equal("HDF", Database.GetScalar("select group_concat(MT_Name) from SheetCode"));
                grid.Cell(1, 6).Text = "True";
                this.Sheets.Cell(1, 1).SetFocus();
                this.Click("tbtn_Select", form);
                Assert.Equal("HDF,2,1,,,,1,1830", Text(this.Sheets, 1, 8));
            }
        }

        [Fact]
        public void SheetLengthsRequireTheirCellsAndSendTheirCheckedRowsToTheInputList()
        {
            Database.ExecuteUpdate("insert into Levha (Metraj,O_Hat,K_Hat,P_Hat,B_Hat) values (3000,1,2,3,4)");
            using (OrderEntry.MainForm form = new OrderEntry.MainForm(this.form))
            {
                form.Show();
                Application.DoEvents();
                Grid grid = form.Controls.OfType<Grid>().Single();
                Row(grid, 2, "2500", "5", "", "7", "8", "True");
                grid.Cell(2, 1).SetFocus();
                grid.Cell(1, 1).SetFocus();   // leaving the row with K empty: the code's message, the row is kept
                Assert.Contains(this.dialogs.Seen, s => s.Contains("K-O Hattı Hücreleri Boş Geçilemez"));
                Assert.Equal(2, grid.ActiveCell.Row);
                grid.Cell(2, 3).Text = "6";
                this.Click("saveButton", form);
                Assert.Equal("2500.0/6.0/1,3000.0/2.0/0", Database.GetScalar("select group_concat(Metraj||'/'||K_Hat||'/'||kesimindex) from (select * from Levha order by Metraj)"));
                this.Sheets.Cell(1, 1).SetFocus();
                this.Click("addCheckedButton", form);
                Grid input = this.Get<Grid>("InputGrid");
                Assert.Matches("^2500,5,6,7,,,_[0-9]{10},8\\|$", Text(input, 1, 8) + "|" + input.Cell(2, 1).Text);
            }
        }

        [Fact]
        public void SettingsDialogIsFollowedByAReloadOfTheSettingsFile()
        {
            string file = Path.Combine(Application.StartupPath, "yntStaticcnn.xml");
            XmlDocument xml = new XmlDocument();
            xml.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "yntStaticcnn.xml"));
            xml.SelectSingleNode("/yntStaticcnn/HCagoIvicko").InnerText = "orders.db";
            xml.SelectSingleNode("/yntStaticcnn/HLeftMargn").InnerText = "12.5";
            xml.Save(file);
            try
            {
                this.dialogs.Answer = DialogResult.Cancel;
                this.Click("OptionsMenuItem");
                Assert.StartsWith("setForm: ", this.dialogs.Seen[0]);
                Assert.Equal("orders.db", this.Get<string>("reportTitle"));
                Assert.Equal(12.5f, this.Get<float>("leftMargin"));
            }
            finally
            {
                File.Delete(file);
            }
        }

        // Clicks the import with the Excel stand-in's active workbook holding these rows.
        private void Import(params object[][] rows)
        {
            string file = this.database.FileName + ".xlsx";
            using (XLWorkbook book = new XLWorkbook())
            {
                book.AddWorksheet("Parts").Cell(1, 1).InsertData(rows);
                book.SaveAs(file);
            }
            Environment.SetEnvironmentVariable("LABELPRINTING_EXCEL_WORKBOOK", file);
            this.Click("MainToolbarButton1");
            Environment.SetEnvironmentVariable("LABELPRINTING_EXCEL_WORKBOOK", null);
        }

        [Fact]
        public void ExcelSelectionIsImportedIntoThePartsListAndRepeatsMerged()
        {
            this.dialogs.Answer = DialogResult.Yes;   // "merge the repeated part?"
            this.Import(new object[] { 600, 400, 5, "door" }, new object[] { 300, 200, 2, "shelf" }, new object[] { 600, 400, 1, "door" });
            Assert.Equal("600,400,6,door|300,200,2,shelf|,,,", Text(this.Parts, 1, 4) + "|" + Text(this.Parts, 2, 4) + "|" + Text(this.Parts, 3, 4));
        }

        [Theory]
        [InlineData(2, "Đề nghị chọn đúng vùng dữ liệu import")]   // 2 columns
        [InlineData(3, "Chưa có tên SP ở dòng đầu tiên")]   // a header row first
        public void ExcelSelectionThatDoesNotFitIsRefusedWithTheCodesMessage(int columns, string message)
        {
            int rows = this.Parts.Rows;
            Row(this.Parts, 1, "1", "2", "3");
            this.Import(columns == 2 ? new[] { new object[] { 600, 400 } } : new[] { new object[] { "Length", "Width", "Qty" }, new object[] { 600, 400, 5 } });
            Assert.Contains(this.dialogs.Seen, s => s.Contains(message));
            Assert.Equal(rows, this.Parts.Rows);
            Assert.Equal("1,2,3,", Text(this.Parts, 1, 4));
        }
    }
}
