using System;
using System.ComponentModel;
using System.Reflection;
using System.Windows.Forms;
using CutPlanner.Engine;
using Xunit;

namespace LabelPrinting.Tests
{
    // The main window and the other forms, each made as its caller makes it, and the cut-to-the-same solve (RunLayout);
    // behind the licence checks (MainForm is constructed directly).
    public class MainFormTests
    {
        [Theory]
        [InlineData("setForm")]
        [InlineData("TempForm")]
        [InlineData("CustomGridReport")]
        [InlineData("MainForm")]
        [InlineData("OrderEntry")]
        [InlineData("SheetManage")]
        [InlineData("progress")]
        [InlineData("FrmAbout")]
        public void FormIsConstructedAsItsCallerDoes(string name)
        {
            using (MainForm main = new MainForm())
            using (Form form = name == "setForm" ? new VelvoLix.setForm()
                : name == "TempForm" ? new TempForm()
                : name == "CustomGridReport" ? new VelvoLix.CustomGridReport()
                : name == "MainForm" ? main
                : name == "OrderEntry" ? new OrderEntry.MainForm(main)
                : name == "SheetManage" ? new VelvoLix.SheetManage()
                : name == "progress" ? new VelvoLix.progress()
                : (Form)new VelvoLix.FrmAbout())
            {
                Assert.False(form.IsDisposed);
            }
        }

        [Fact]
        public void RunLayoutPlacesEveryPartOnTheSheetsAsTheWorkerCompletionReadsThem()
        {
            using (MainForm form = new MainForm())
            {
                // 2 parts 500x400 and 3 parts 300x300 on sheets 1000x800 (two available), as LoadReportData reads them
                form.Data = new CutData();
                form.Data.Mode = 5; // as StartCalculation sets it with labels shown; mode 0 adds the trims from the view's boxes
                Set(form, "Groups", new[] { Piece(1, 500, 400, 2), Piece(2, 300, 300, 3), default(CutData.PieceInfo) });
                Set(form, "sourceSegments", new[] { new CutData.PartInfo { Rotation = 1, Width = 1000, Height = 800, Number = 2, Label = "True" }, default(CutData.PartInfo) });
                Set(form, "orderLines", new CutData.StockInfo[1]);
                Set(form, "cuttingOrder", new[] { 2, 1, 0 });
                foreach (string array in new[] { "Exposures", "CumulativeReturns", "RiskLimits", "RiskWeights", "Totals", "TotalReturns", "NetReturns", "NetRisks", "barScales" })
                {
                    Set(form, array, new float[22]);
                }
                Set(form, "Counts", new int[22]);
                Set(form, "Period", 2.5f);
                // the sizes ResetState gives them
                Set(form, "candidateItems", new CutData.CutEdge[3]);
                Set(form, "bestItems", new CutData.CutEdge[5]);
                Set(form, "sheetItems", new CutData.CutEdge[5]);
                Set(form, "cutResults", new CutData.CutEdge[9]);
                Set(form, "resultItems", new CutData.CutEdge[9]);
                Set(form, "stockSheets", new CutData.PartInfo[3]);
                Set(form, "leftItems", new CutData.CutLine[2009]);
                Set(form, "rightItems", new CutData.CutLine[2009]);
                form.SolveWorker = new BackgroundWorker { WorkerReportsProgress = true };

                form.RunLayout();

                // the best candidate: Priority sheet layouts in AltLineCells, each repeated [.., 2000].Id times on sheet [.., 2001]
                Assert.True(form.Data.Priority > 0);
                int[] placed = new int[2];
                for (int row = 0; row < form.Data.Priority; row++)
                {
                    Assert.Equal(1, form.Data.AltLineCells[row, 2001].Quantity);
                    for (int j = 0; form.Data.AltLineCells[row, j].Quantity > 0; j++)
                    {
                        placed[form.Data.AltLineCells[row, j].Quantity - 1] += form.Data.AltLineCells[row, 2000].Id;
                    }
                }
                Assert.Equal(new[] { 2, 3 }, placed);
            }
        }

        private static CutData.PieceInfo Piece(int id, float width, float height, int quantity)
        {
            return new CutData.PieceInfo { Id = id, Width = width, Height = height, Quantity = quantity, Text = "", CanRotate = true };
        }

        private static void Set(MainForm form, string field, object value)
        {
            typeof(MainForm).GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(form, value);
        }
    }
}
