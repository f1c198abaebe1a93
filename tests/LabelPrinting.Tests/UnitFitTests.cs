using Xunit;

namespace LabelPrinting.Tests
{
    // Geometry.Unit.TryGetFit: how many of a part fit across and down a sheet, kerf (attack) included;
    // VB's Int rounds down, and the part's quantity (category) caps each count.
    public class UnitFitTests
    {
        [Theory]
        [InlineData(false, 9, true, 5, 4)]
        [InlineData(true, 9, true, 2, 9)]
        [InlineData(false, 0, false, 0, 0)]
        public void PartsPerSheetRoundDownAndStopAtTheQuantity(bool rotated, int quantity, bool fits, int rows, int columns)
        {
            Geometry.Unit sheet = new Geometry.Unit(1, "S", 1000f, 500f, 1, 4f, 0f);
            Parts.Item part = new Parts.Item(1, "P", 219f, 96f, quantity, true, false);
            int r = 0, c = 0;
            Assert.Equal(fits, sheet.TryGetFit(part, rotated, ref r, ref c));
            Assert.Equal(rows, r);
            Assert.Equal(columns, c);
        }
    }
}
