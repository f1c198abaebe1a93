using System.Collections;
using Xunit;

namespace LabelPrinting.Tests
{
    // CuttingStock.StockCutter: the sheet plan MainForm's optimisation runs for each sort order.
    public class StockCutterTests
    {
        private static Model.Candidate Cut(Geometry.Unit sheet, Parts.Item part)
        {
            CuttingStock.StockCutter cutter = new CuttingStock.StockCutter(new ArrayList { sheet }, new ArrayList { part });
            cutter.SetThreshold(0.9);
            cutter.SetMaxPatternCount(1000);
            cutter.Optimize();
            return cutter.GetBestSheet();
        }

        [Fact]
        public void PartsThatTileTheSheetFillItWhole()
        {
            Model.Candidate plan = Cut(new Geometry.Unit(1, "S", 1000f, 500f, 1, 0f, 0f), new Parts.Item(1, "P", 250f, 250f, 8, false, false));
            Assert.Equal(1.0, plan.Yield());
            int placed = 0;
            foreach (Parts.Item item in plan.GetElements())
            {
                placed += item.GetCount();
            }
            Assert.Equal(8, placed);
        }

        // A part that fits the sheet only turned: its "may rotate" flag (Item.GetRotatable, which Unit.CanFitAny
        // reads by late binding) decides whether the sheet can take it at all.
        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void APartThatFitsOnlyTurnedIsCutOnlyIfItMayRotate(bool mayRotate)
        {
            Geometry.Unit sheet = new Geometry.Unit(1, "S", 1000f, 500f, 1, 0f, 0f);
            Parts.Item part = new Parts.Item(1, "P", 400f, 800f, 1, mayRotate, false);
            Assert.Equal(mayRotate, sheet.CanFitAny(new ArrayList { part }));
            Model.Candidate plan = Cut(sheet, part);
            Assert.Equal(mayRotate, plan != null);
            if (mayRotate)
            {
                Assert.Single(plan.GetElements());
                Assert.True(((Parts.Item)plan.GetElements()[0]).GetRotated());
            }
        }
    }
}
