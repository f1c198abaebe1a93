using System;
using System.Data;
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
    // The main window's order jobs (issue 11), through its own handlers and wired controls, behind the licence check:
    // the order list and its parts, plan and offcuts in the database, the parts list editing, the sheet catalogues,
    // the settings reload and the Excel import.
    public class OrderJobTests : IDisposable
    {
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
            return (T)typeof(MainForm).GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(this.form);
        }

        private void Call(string method, params object[] arguments)
        {
            typeof(MainForm).GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(this.form, arguments);
        }

        private void Click(string button)
        {
            object control = this.Get<object>(button);
            if (control is ToolStripItem item) item.PerformClick(); else ((Button)control).PerformClick();
            Application.DoEvents();
        }

        private Grid Grid(string name)
        {
            return this.Get<Grid>(name);
        }

        private static long Order(string name, string sheets, string settings)
        {
            return Database.InsertAndGetId(string.Format("insert into OrderList (OrderName,SheetRows,Settings) values ('{0}','{1}','{2}')", name, sheets, settings));
        }

        private DataGridView Orders()
        {
            return this.Get<DataGridView>("ResultsDataGrid");
        }

        private void Pick(int row)
        {
            this.Orders().CurrentCell = this.Orders().Rows[row].Cells[1];
            Application.DoEvents();
        }

        private static void Row(Grid grid, int row, params string[] cells)
        {
            for (int col = 1; col <= cells.Length; col++)
            {
                grid.Cell(row, col).Text = cells[col - 1];
            }
        }

        private static string Text(Grid grid, int row, int cols)
        {
            string[] cells = new string[cols];
            for (int col = 1; col <= cols; col++)
            {
                cells[col - 1] = grid.Cell(row, col).Text;
            }
            return string.Join(",", cells);
        }

        private string Totals()
        {
            return this.Get<ToolStripStatusLabel>("RowCountLabel").Text + " " + this.Get<ToolStripStatusLabel>("QuantityTotalLabel").Text + " " + this.Get<ToolStripStatusLabel>("PerimeterTotalLabel").Text;
        }

        private Grid PartsList()
        {
            Grid parts = this.Grid("sourceGrid");
            this.Get<TabControl>("MainTabControl").SelectedIndex = 0;
            this.Get<SplitContainer>("GridSplit").ActiveControl = parts;   // the user works in the parts list
            parts.Rows = 5;
            Row(parts, 1, "600", "400", "5");
            Row(parts, 2, "300", "200", "2");
            Row(parts, 3, "600", "400", "1");
            return parts;
        }

        [Fact]
        public void PartsListCopyPasteInsertDeleteMoveAndClearKeepTheTotals()
        {
            Grid parts = this.PartsList();
            Assert.Equal("3 8 14", this.Totals());
            parts.Range(1, 1, 2, 3).SelectCells();
            this.Click("ContextButton1");
            parts.Cell(3, 1).SetFocus();
            this.Click("ContextButton2");
            Assert.Equal("600,400,5", Text(parts, 3, 3));
            Assert.Equal("300,200,2", Text(parts, 4, 3));
            Assert.Equal("3 12 22", this.Totals());   // the last row counts on the next full count (UpdateTotals)
            parts.Cell(1, 1).SetFocus();
            this.Click("ViewButton4");   // down
            Assert.Equal("300,200,2", Text(parts, 1, 3));
            Assert.Equal("600,400,5", Text(parts, 2, 3));
            this.Click("ViewButton3");   // back up
            Assert.Equal("600,400,5", Text(parts, 1, 3));
            int rows = parts.Rows;
            parts.Cell(2, 1).SetFocus();
            this.Click("ViewButton1");
            Assert.Equal(rows + 1, parts.Rows);
            Assert.Equal(",,", Text(parts, 2, 3));
            parts.Cell(3, 1).SetFocus();
            this.Click("ViewButton2");   // deletes 300x200
            Assert.Equal(rows, parts.Rows);
            Assert.Equal("3 12 22", this.Totals());
            this.Click("ContextButton3");
            Assert.Equal(rows, parts.Rows);
            Assert.Equal(",,", Text(parts, 1, 3));
            Assert.Equal("0 0 0", this.Totals());
        }

        [Fact]
        public void PartsListMergesSortsScalesTogglesAndGrows()
        {
            Grid parts = this.PartsList();
            this.Click("ViewButton7");
            Assert.Equal("600,400,6", Text(parts, 1, 3));
            Assert.Equal("300,200,2", Text(parts, 2, 3));
            Assert.Equal(",,", Text(parts, 3, 3));
            Assert.Equal("2 8 14", this.Totals());
            this.Click("ViewButton5");
            Assert.Equal("300,200,2", Text(parts, 1, 3));
            this.Click("ViewButton6");
            Assert.Equal("600,400,6", Text(parts, 1, 3));
            parts.Cell(1, 10).Text = "True";   // twice as many
            Assert.Equal("12", parts.Cell(1, 3).Text);
            parts.Cell(1, 10).Text = "False";
            Assert.Equal("6", parts.Cell(1, 3).Text);
            parts.Cell(1, 7).Text = "1";
            parts.Cell(2, 7).Text = "0";
            parts.Cell(1, 7).SetFocus();
            typeof(Grid).GetMethod("OnMouseUp", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(parts, new object[] { new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0) });
            Assert.Equal("True,False", parts.Cell(1, 7).Text + "," + parts.Cell(2, 7).Text);
            int rows = parts.Rows;
            this.Click("ViewSettingsButton3");
            Assert.Equal(rows + 10, parts.Rows);
        }

        private static void Type(Grid grid, int row, int col, string text)
        {
            // as the user types into a cell: the key opens the cell's editor, leaving the cell commits it
            grid.Cell(row, col).SetFocus();
            typeof(Grid).GetMethod("OnKeyPress", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(grid, new object[] { new KeyPressEventArgs(text[0]) });
            Control editor = grid.Controls.Cast<Control>().First(c => c.Visible);
            editor.Text = text;
            typeof(Grid).GetMethod("CommitEdit", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(grid, null);
        }

        private static void Press(Form form, string button)
        {
            ((ToolStripItem)form.GetType().GetField(button, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(form)).PerformClick();
            Application.DoEvents();
        }

        [Fact]
        public void SheetCatalogueKeepsIntegerCodesAndSendsItsCheckedSheetsToTheSheetList()
        {
            Database.ExecuteUpdate("insert into SheetCode (MT_Name,MT_Code,MT_Level,MT_Remark,MT_Number,MT_Select) values ('MDF',1,0,'white',2440,1)");
            using (VelvoLix.SheetManage sheets = new VelvoLix.SheetManage { Owner = this.form })
            {
                sheets.Show();
                Application.DoEvents();
                Grid grid = sheets.Controls.OfType<Grid>().Single();
                Assert.Equal("MDF,1,0,white,2440", Text(grid, 1, 5));
                Type(grid, 1, 2, "x");   // not an integer: the code's message, the code stays
                Assert.Contains(this.dialogs.Seen, s => s.Contains("请填写整数类型的板材编号"));
                Assert.Equal("1", grid.Cell(1, 2).Text);
                Row(grid, 2, "HDF", "2", "1", "", "1830");
                Press(sheets, "tbtn_Save");
                Assert.Equal("MDF/1,HDF/2", Database.GetScalar("select group_concat(MT_Name || '/' || MT_Code) from SheetCode"));
                grid.Cell(1, 1).SetFocus();
                Press(sheets, "tbtn_NewRow");   // named NewRow, it deletes the row
                Press(sheets, "tbtn_Save");
                Assert.Equal("HDF", Database.GetScalar("select group_concat(MT_Name) from SheetCode"));
                grid.Cell(1, 6).Text = "True";
                this.Grid("InfoGrid").Cell(1, 1).SetFocus();
                Press(sheets, "tbtn_Select");
                Assert.Equal("HDF,2,1,,,,1,1830", Text(this.Grid("InfoGrid"), 1, 8));
            }
        }

        [Fact]
        public void SheetLengthsRequireTheirCellsAndSendTheirCheckedRowsToTheInputList()
        {
            Database.ExecuteUpdate("insert into Levha (Metraj,O_Hat,K_Hat,P_Hat,B_Hat,kesimindex) values (3000,1,2,3,4,0)");
            using (OrderEntry.MainForm lengths = new OrderEntry.MainForm(this.form))
            {
                lengths.Show();
                Application.DoEvents();
                Grid grid = lengths.Controls.OfType<Grid>().Single();
                Assert.Equal("3000,1,2,3,4", Text(grid, 1, 5));
                Row(grid, 2, "2500", "5", "", "7", "8", "True");
                grid.Cell(2, 1).SetFocus();
                grid.Cell(1, 1).SetFocus();   // leaving the row with K empty: the code's message, the row is kept
                Assert.Contains(this.dialogs.Seen, s => s.Contains("K-O Hattı Hücreleri Boş Geçilemez"));
                Assert.Equal(2, grid.ActiveCell.Row);
                grid.Cell(2, 3).Text = "6";
                Press(lengths, "saveButton");
                Assert.Equal("2500.0/6.0,3000.0/2.0", Database.GetScalar("select group_concat(Metraj || '/' || K_Hat) from (select * from Levha order by Metraj)"));
                this.Grid("InfoGrid").Cell(1, 1).SetFocus();
                Press(lengths, "addCheckedButton");
                Grid input = this.Grid("InputGrid");
                Assert.Equal("2500,5,6,7", Text(input, 1, 4));
                Assert.Equal("8", input.Cell(1, 8).Text);
                Assert.StartsWith("_", input.Cell(1, 7).Text);
                Assert.Equal("", input.Cell(2, 1).Text);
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

        private string Workbook(params object[][] rows)
        {
            string file = Path.Combine(Path.GetDirectoryName(this.database.FileName), "parts.xlsx");
            using (XLWorkbook book = new XLWorkbook())
            {
                IXLWorksheet sheet = book.AddWorksheet("Parts");
                for (int r = 0; r < rows.Length; r++)
                {
                    for (int c = 0; c < rows[r].Length; c++)
                    {
                        sheet.Cell(r + 1, c + 1).Value = rows[r][c];
                    }
                }
                book.SaveAs(file);
            }
            return file;
        }

        [Fact]
        public void ExcelSelectionIsImportedIntoThePartsListAndRepeatsMerged()
        {
            Environment.SetEnvironmentVariable("LABELPRINTING_EXCEL_WORKBOOK", this.Workbook(new object[] { 600, 400, 5, "door" }, new object[] { 300, 200, 2, "shelf" }, new object[] { 600, 400, 1, "door" }));
            try
            {
                this.dialogs.Answer = DialogResult.Yes;   // "merge the repeated part?"
                this.Click("MainToolbarButton1");
                Grid parts = this.Grid("sourceGrid");
                Assert.Equal("600,400,6,door", Text(parts, 1, 4));
                Assert.Equal("300,200,2,shelf", Text(parts, 2, 4));
                Assert.Equal(",,,", Text(parts, 3, 4));
            }
            finally
            {
                Environment.SetEnvironmentVariable("LABELPRINTING_EXCEL_WORKBOOK", null);
            }
        }

        [Theory]
        [InlineData("none", "Không mở được modul Excel.")]   // Excel not running
        [InlineData("2 columns", "Đề nghị chọn đúng vùng dữ liệu import")]
        [InlineData("header", "Chưa có tên SP ở dòng đầu tiên")]
        public void ExcelSelectionThatDoesNotFitIsRefusedWithTheCodesMessage(string selection, string message)
        {
            Environment.SetEnvironmentVariable("LABELPRINTING_EXCEL_WORKBOOK", selection == "none" ? null
                : selection == "header" ? this.Workbook(new object[] { "Length", "Width", "Qty" }, new object[] { 600, 400, 5 })
                : this.Workbook(new object[] { 600, 400 }));
            try
            {
                Grid parts = this.Grid("sourceGrid");
                int rows = parts.Rows;
                Row(parts, 1, "1", "2", "3");
                this.Click("MainToolbarButton1");
                Assert.Contains(this.dialogs.Seen, s => s.Contains(message));
                Assert.Equal(rows, parts.Rows);
                Assert.Equal("1,2,3,", Text(parts, 1, 4));
            }
            finally
            {
                Environment.SetEnvironmentVariable("LABELPRINTING_EXCEL_WORKBOOK", null);
            }
        }

        [Fact]
        public void OrderListFiltersAndPickingAnOrderFillsItsPartsSheetsAndSettings()
        {
            Order("B", "", "");
            long a = Order("A", "2440,1220,18,MDF,5,9|1830,915,12,HDF,6,8|", "5,6,7,8,9,True,T,False,True,S,u,p,f,h,c,x,s,3");
            Database.ExecuteUpdate("insert into PartList (OrderID,SizeX,SizeY,Quantity,Name,Thickness,Completed,RotateFlag) values (" + a + ",600,400,5,'door',18,2,1)");
            this.Click("SecondaryButton1");
            Assert.Equal(2, this.Orders().Rows.Count);
            Assert.Equal("2 records", this.Get<ToolStripLabel>("SecondaryLabel1").Text);
            // the pick of "A" in the order name column's AutoFilter drop-down
            DataGridViewColumnHeaderCell header = this.Orders().Columns[1].HeaderCell;
            header.GetType().GetMethod("ApplyFilter", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(header, new object[] { this.Orders(), this.Orders().DataSource, "A" });
            Assert.Equal(1, this.Orders().Rows.Count);
            Assert.Equal("1 record shown", this.Get<ToolStripLabel>("SecondaryLabel3").Text);
            Assert.True(this.Get<ToolStripButton>("SecondaryButton7").Enabled);
            this.Click("SecondaryButton7");
            Assert.Equal(2, this.Orders().Rows.Count);
            Assert.Equal("2 records shown", this.Get<ToolStripLabel>("SecondaryLabel3").Text);
            Assert.False(this.Get<ToolStripButton>("SecondaryButton7").Enabled);

            this.Pick(1);
            Assert.Equal("A:", this.Get<ToolStripLabel>("TitlePrefixLabel").Text);
            Grid parts = this.Grid("sourceGrid");
            Assert.Equal(new[] { "600", "400", "5", "door", "18", "3" }, new[] { parts.Cell(1, 1).Text, parts.Cell(1, 2).Text, parts.Cell(1, 3).Text, parts.Cell(1, 4).Text, parts.Cell(1, 5).Text, parts.Cell(1, 6).Text });
            Grid sheets = this.Grid("InfoGrid");
            Assert.Equal(new[] { "1830", "915", "12", "HDF", "8", "6", "True" }, new[] { sheets.Cell(2, 1).Text, sheets.Cell(2, 2).Text, sheets.Cell(2, 3).Text, sheets.Cell(2, 4).Text, sheets.Cell(2, 5).Text, sheets.Cell(2, 6).Text, sheets.Cell(2, 7).Text });
            Assert.Equal("", sheets.Cell(3, 1).Text);
            Assert.Equal("5", this.Get<TextBox>("OffsetTextBox").Text);
            Assert.True(this.Get<RadioButton>("ModeRadioButton3").Checked);
        }

        [Fact]
        public void NewOrderIsEditedSavedAndDeleted()
        {
            Order("old", "", "");
            this.Click("SecondaryButton1");
            this.Click("SecondaryButton2");
            DataTable rows = Database.QueryTable("select ID,OrderName from OrderList order by ID", "T");
            Assert.Equal("订单-1", rows.Rows[1][1]);
            Assert.Equal(2, this.Orders().Rows.Count);
            this.Orders().Rows[1].Cells[2].Value = "O'Neil";
            this.Call("CacheEditedRow", this.Orders(), new DataGridViewCellEventArgs(2, 1));
            this.Click("SecondaryButton4");
            Assert.Equal("O'Neil", Database.GetScalar("select Customer from OrderList where ID=" + rows.Rows[1][0]));

            this.Pick(1);
            this.Click("SecondaryButton3");
            Assert.Equal(1, this.Orders().Rows.Count);
            Assert.Equal("old", Database.GetScalar("select group_concat(OrderName) from OrderList"));
            this.Click("SecondaryButton6");
            Assert.Equal(0L, Database.GetScalar("select count(*) from OrderList"));
            Assert.Equal(0, this.Orders().Rows.Count);
        }

        [Fact]
        public void PartsAndOffcutsAreSavedForThePickedOrderOnly()
        {
            this.Click("SecondaryButton5");   // no order picked: the code's own message, nothing saved
            Assert.Contains(this.dialogs.Seen, s => s.Contains("请先在订单列表中选择一个订单"));
            long a = Order("A", "", "");
            Database.ExecuteUpdate("insert into PartList (OrderID,SizeX,SizeY,Quantity,Name) values (" + a + ",1,1,1,'old')");
            this.Click("SecondaryButton1");
            this.Pick(0);
            Grid parts = this.Grid("sourceGrid");
            parts.Rows = 4;
            parts.Cell(1, 1).Text = "600"; parts.Cell(1, 2).Text = "400"; parts.Cell(1, 3).Text = "5"; parts.Cell(1, 4).Text = "it's";
            parts.Cell(2, 1).Text = "300"; parts.Cell(2, 2).Text = "200"; parts.Cell(2, 3).Text = "2"; parts.Cell(2, 5).Text = "12";
            this.Click("SecondaryButton5");
            DataTable saved = Database.QueryTable("select SizeX,SizeY,Quantity,Name,Thickness from PartList order by PartID", "T");
            Assert.Equal(2, saved.Rows.Count);
            Assert.Equal("600,400,5,it's,0", string.Join(",", saved.Rows[0].ItemArray));
            Assert.Equal("300,200,2,,12", string.Join(",", saved.Rows[1].ItemArray));

            this.Grid("InfoGrid").Cell(1, 1).Text = "MDF";
            Grid offcuts = this.Grid("ResultGrid");
            offcuts.Rows = 3;
            offcuts.Cell(1, 1).Text = "800"; offcuts.Cell(1, 2).Text = "300"; offcuts.Cell(1, 3).Text = "2";
            this.Click("ReportButton5");
            DataTable kept = Database.QueryTable("select Material,SizeX,SizeY,Quantity from Offcut", "T");
            Assert.Equal("MDF,800,300,2", string.Join(",", kept.Rows[0].ItemArray));
            Assert.Equal(1, kept.Rows.Count);
        }
    }
}
