using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;
using Configuration;
using Xunit;

namespace LabelPrinting.Tests
{
    // The Run button (OnProcessClick) in its three modes, and the layouts it draws; behind the licence checks (the main
    // window constructed directly, its cut engine built behind its access-code check, as the engine's constructor builds it).
    public class OptimisationTests : IDisposable
    {
        private readonly TestDatabase database = new TestDatabase();
        private readonly string settings = Path.Combine(Application.StartupPath, "yntStaticcnn.xml");
        private readonly Dialogs dialogs = new Dialogs();
        private readonly MainForm form;

        public OptimisationTests()
        {
            XmlDocument xml = new XmlDocument();
            xml.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "yntStaticcnn.xml"));
            xml.SelectSingleNode("/yntStaticcnn/HCagoIvicko").InnerText = this.database.FileName;
            xml.Save(this.settings);
            this.form = new MainForm();
            typeof(MainForm).GetField("cutEngine", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(this.form, EngineBehindItsCheck());
            this.form.Show();
            Application.DoEvents();
        }

        // MainForm's engine, made with MainForm's code "CUT_", builds nothing (CutEngine's access-code check stays in force);
        // behind the check, the tests build in it what its constructor builds
        internal static TelvoLio.CutEngine EngineBehindItsCheck()
        {
            TelvoLio.CutEngine engine = new TelvoLio.CutEngine("CUT_");
            TextXmlJobStorage job = new TextXmlJobStorage();
            PanelNester manager = new PanelNester();
            manager.SetOptions(job);
            typeof(TelvoLio.CutEngine).GetField("StockTask", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(engine, job);
            typeof(TelvoLio.CutEngine).GetField("Manager", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(engine, manager);
            return engine;
        }

        public void Dispose()
        {
            this.form.Dispose();
            this.dialogs.Dispose();
            File.Delete(this.settings);
            this.database.Dispose();
        }

        private T Get<T>(string name)
        {
            return (T)typeof(MainForm).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(this.form);
        }

        // parts "w h qty" in sourceGrid (rotatable), sheets "w h count" in InfoGrid (checked), as a user types them
        private void Enter(string[] parts, string[] sheets)
        {
            foreach (var rows in new[] { Tuple.Create("sourceGrid", parts, new[] { 1, 2, 3 }), Tuple.Create("InfoGrid", sheets, new[] { 2, 3, 4 }) })
            {
                FlexCell.Grid grid = this.Get<FlexCell.Grid>(rows.Item1);
                for (int i = 0; i < rows.Item2.Length; i++)
                {
                    string[] values = rows.Item2[i].Split(' ');
                    for (int j = 0; j < 3; j++)
                    {
                        grid.Cell(i + 1, rows.Item3[j]).Text = values[j];
                    }
                    grid.Cell(i + 1, rows.Item3[0] == 1 ? 4 : 1).Text = "N" + (i + 1);
                    grid.Cell(i + 1, 7).Text = "True";
                }
            }
        }

        private void Run(string mode)
        {
            this.Get<RadioButton>(mode).Checked = true;
            this.Get<Button>("RunButton").PerformClick();
            DateTime end = DateTime.Now.AddSeconds(60);
            while (this.Get<System.ComponentModel.BackgroundWorker>("SolveWorker").IsBusy && DateTime.Now < end)
            {
                Application.DoEvents();
                System.Threading.Thread.Sleep(20);
            }
            Application.DoEvents();
        }

        // non-white pixels of the layout panel as the screen shows it
        private int Ink()
        {
            Panel panel = this.Get<Panel>("ThirdPanel");
            using (Bitmap bitmap = new Bitmap(panel.Width, panel.Height))
            {
                using (Graphics graphics = Graphics.FromImage(bitmap))
                {
                    graphics.CopyFromScreen(panel.PointToScreen(Point.Empty), Point.Empty, panel.Size);
                }
                int ink = 0;
                for (int x = 0; x < bitmap.Width; x += 2)
                {
                    for (int y = 0; y < bitmap.Height; y += 2)
                    {
                        ink += bitmap.GetPixel(x, y).ToArgb() == Color.White.ToArgb() ? 0 : 1;
                    }
                }
                return ink;
            }
        }

        [Theory]
        [InlineData("ModeRadioButton1", 2)]   // cut to the same: the worker's strip layouts, repeated
        [InlineData("ModeRadioButton2", 1)]   // guillotine: the cut engine
        [InlineData("ModeRadioButton3", 1)]   // linear: StockCutter's patterns
        [InlineData("ModeRadioButton2", 1, "1000.5 800.5 3")]   // a sheet size with decimals
        public void RunFillsTheResultGridsWithAValidLayoutSavesItWithTheOrderAndDrawsIt(string mode, int sheets, string sheet = "1000 800 3")
        {
            int order = Database.InsertAndGetId("INSERT INTO OrderList (OrderName) VALUES ('A1')");
            this.Get<ToolStripLabel>("QuantityLabel").Text = order.ToString();   // as choosing the order does
            this.Enter(new[] { "500 400 2", "300 300 3" }, new[] { sheet });
            this.Get<FlexCell.Grid>("InfoGrid").Cell(1, 1).Text = "N'1";   // a sheet name with a quote
            this.Get<FlexCell.Grid>("InfoGrid").Cell(1, 8).Text = "50";   // the sheet's price
            this.Run(mode);

            Assert.DoesNotContain(this.dialogs.Seen, s => s.Contains("Exception") && !s.Contains("Setup Files"));
            FlexCell.Grid split = this.Get<FlexCell.Grid>("SplitGrid");
            FlexCell.Grid layouts = this.Get<FlexCell.Grid>("sourceGrid2");
            Assert.Equal(3, split.Rows);
            for (int row = 1; row <= 2; row++)
            {
                // each part's layouts "page#×count " add up to the count required
                Assert.Equal(split.Cell(row, 3).Text, split.Cell(row, 4).Text.Split(' ').Where(p => p != "").Sum(p => int.Parse(p.Split('×')[1])).ToString());
            }
            int used = 0;
            for (int row = 1; row < layouts.Rows - 1; row++)
            {
                used += int.Parse(layouts.Cell(row, 1).Text.Split('×')[2]);
                Assert.InRange(double.Parse(layouts.Cell(row, 2).Text.TrimEnd('%', ' ')), 1, 100);
            }
            Assert.Equal(sheets, used);
            Assert.Matches("用板" + sheets + "张.*零件面积0.670?㎡", layouts.Cell(layouts.Rows - 1, 1).Text);
            if (mode == "ModeRadioButton2")
            {
                Assert.Equal(40, double.Parse(this.Get<Label>("ExtendedTotalLabel").Text), 0);   // 0.8㎡ at 50
                // every part of each sheet layout inside the sheet, none overlapping another
                foreach (VelvoLix.PartLayout layout in this.Get<VelvoLix.LayoutList>("layoutList").fLayouts)
                {
                    RectangleF[] parts = layout.fParts_List.Where(p => !p.fIsWaste).Cast<VelvoLix.Part_Rect>().Select(p => new RectangleF(
                        (float)(double)Field(p, "fX"), (float)(double)Field(p, "fY"), (float)p.fWidth, (float)p.fHeight)).ToArray();
                    Assert.Equal(5, parts.Length * layout.fStockCount);
                    Assert.All(parts, p => Assert.True(new RectangleF(0, 0, (float)layout.fWidth, (float)layout.fLength).Contains(p)));
                    Assert.All(parts, p => Assert.Single(parts, q => q.IntersectsWith(p) && RectangleF.Intersect(p, q).Width * RectangleF.Intersect(p, q).Height > 0));
                }
            }
            if (mode != "ModeRadioButton3")
            {
                Assert.Contains("1000", (string)Database.GetScalar("SELECT SheetRows FROM OrderList WHERE ID = " + order));
                Assert.Contains("N'1", (string)Database.GetScalar("SELECT SheetRows FROM OrderList WHERE ID = " + order));
            }

            // the first page of the first part's layouts is drawn, and drawn again when the panel repaints
            this.Get<TabControl>("MainTabControl").SelectedTab = this.Get<TabPage>("SecondTabPage");
            split.Cell(2, 1).SetFocus();
            split.Cell(1, 1).SetFocus();
            Application.DoEvents();
            Assert.Equal("1", this.Get<ComboBox>("TargetComboBox2").Text);
            Assert.True(this.Ink() > 1000);
            this.Get<Panel>("ThirdPanel").Refresh();
            Assert.True(this.Ink() > 1000);
        }

        private static object Field(object owner, string name)
        {
            return typeof(VelvoLix.Part_Base).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(owner);
        }

        [Theory]
        [InlineData("ModeRadioButton1", "", "没有可排版的零件！")]
        [InlineData("ModeRadioButton2", "", "请先输入要排版的零件！")]
        [InlineData("ModeRadioButton3", "", "请输入零件数据")]
        [InlineData("ModeRadioButton1", "1200 300 1", null)]   // no message: no layout places every part
        [InlineData("ModeRadioButton2", "1200 300 1", "成品序号2尺寸超过了原板大小")]
        [InlineData("ModeRadioButton3", "1200 300 1", "第2号零件尺寸大于所有板材！")]
        public void RefusedPartsGiveTheCodesMessageAndNoLayout(string mode, string part, string message)
        {
            this.Enter(part == "" ? new string[0] : new[] { "500 400 2", part }, new[] { "1000 800 3" });
            this.Run(mode);
            Assert.Equal(message == null ? new string[0] : new[] { message }, this.dialogs.Seen.Select(s => s.Substring(s.LastIndexOf(": ") + 2)).Where(s => !s.Contains("Setup Files")));
            Assert.Equal(1, this.Get<FlexCell.Grid>("sourceGrid2").Rows);
        }
    }
}
