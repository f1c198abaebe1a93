using System.IO;
using System.Linq;
using System.Xml;
using Xunit;

namespace LabelPrinting.Tests
{
    // The engine's lower layer: the multiset the 1D solvers look sizes up in, fractions and feet-inches, index
    // sorting, the part and stock lists' XML, unit conversion.
    public class EngineFoundationTests
    {
        [Fact]
        public void MultisetFloorAndCeilingFollowAddsAndRemovals()
        {
            BucketQueue queue = new BucketQueue();
            for (int i = 0; i < 200; i++)
            {
                queue.AddWithCount(i * 37 % 200 * 3, i); // 0, 3, ..., 597 scattered, so the tree splits and merges
            }
            for (int i = 0; i < 200; i++)
            {
                if (i * 37 % 200 % 2 == 0)
                {
                    queue.RemoveWithCount(i * 37 % 200 * 3, i); // leaves 3, 9, 15, ...
                }
            }
            int id;
            for (int probe = 3; probe < 597; probe += 7)
            {
                int floor = probe - (probe - 3) % 6, ceiling = floor == probe ? probe : floor + 6;
                Assert.Equal(floor, queue.GetFloorWithCount(probe, out id));
                Assert.Equal(floor, id * 37 % 200 * 3);
                Assert.Equal(ceiling, queue.GetCeilingWithCount(probe, out id));
                Assert.Equal(ceiling, id * 37 % 200 * 3);
            }
            Assert.True(BucketQueue.IsSentinelInt(queue.GetFloorWithCount(2, out id)));
            Assert.True(BucketQueue.IsSentinelInt(queue.GetCeilingWithCount(598, out id)));
            queue.AddWithCount(301, 1000);
            queue.AddWithCount(301, 1001);
            Assert.Equal(2, queue.FindCounts(301).GetCount());
            queue.RemoveWithCount(301, 1000);
            Assert.Equal(301, queue.GetCeilingWithCount(300, out id));
            Assert.Equal(1001, id);
        }

        [Theory]
        [InlineData("1' 2 3/4\"", 14.75, ValueKind.FeetInches, "1' 2 3/4\"")]
        [InlineData("2'", 24.0, ValueKind.FeetInches, "2'")]
        [InlineData("3/8", 0.375, ValueKind.Fraction, "3/8\"")]
        [InlineData("12.5", 12.5, ValueKind.Decimal, "12.5")]
        public void FlexibleValueParsesPrintsAndStores(string text, double value, ValueKind kind, string printed)
        {
            FlexibleValue number = new FlexibleValue();
            number.AssignRaw(text);
            Assert.Equal(value, number.GetNumericValue(), 9);
            Assert.Equal(kind, number.GetKind());
            Assert.Equal(printed, number.GetFormattedText());
            FlexibleValue stored = new FlexibleValue();
            stored.Assign(number.GetDisplayText());
            Assert.Equal(value, stored.GetNumericValue(), 9);
        }

        [Theory]
        [InlineData("0/16\"", 14.75, "1' 2 3/4\"")]
        [InlineData("0/8", 0.3333333, "1/3\"")]
        [InlineData("0/8", 0.95, "1\"")] // no fraction with a one-digit denominator comes nearer
        [InlineData("0/100", 0.37, "37/100\"")]
        public void NumbersBecomeTheNearestFractionTheFormatAllows(string format, double value, string printed)
        {
            FlexibleValue number = new FlexibleValue();
            number.SetFormat(format);
            number.SetNumericValue(value);
            Assert.Equal(printed, number.GetFormattedText());
        }

        [Fact]
        public void IndexSortingOrdersIndexesAndElements()
        {
            DoubleArray values = new DoubleArray();
            new[] { 3.0, 1.0, 3.0, 2.0 }.ToList().ForEach(v => values.Add(v));
            IntVector order = new IntVector();
            order.SetIdentity(4);
            values.SortByIndexesRange(order, false);
            Assert.Equal(new[] { 0, 2, 3, 1 }, order.Values.Take(4)); // descending, ties keep their order
            values.SortByIndexesRange(order, true);
            Assert.Equal(new[] { 1, 3, 0, 2 }, order.Values.Take(4));
            IntVector ints = Vector(5, 9, 1, 7, 3);
            ints.SortWithComparer((first, second) => ints.Get(second) - ints.Get(first)); // given positions
            Assert.Equal(new[] { 9, 7, 5, 3, 1 }, ints.Values.Take(5));
            ints.RemoveAtIndexes(Vector(0, 3));
            Assert.Equal(new[] { 7, 5, 1 }, ints.Values.Take(ints.GetCount()));
        }

        [Fact]
        public void PartAndStockListsRoundTripThroughXml()
        {
            DetailedPartList stocks = new DetailedPartList();
            PrioritizedItem stock = (PrioritizedItem)stocks.GetPart(stocks.AddPart(new PrioritizedItem()));
            stock.SetId("S-1");
            stock.GetWidthDimension().AssignRaw("8' 1/2\"");
            stock.SetHeight(1220.5);
            stock.SetCount(3);
            stock.SetActive(true);
            stock.SetRotatable(false);
            stock.SetPriority(2);
            PartList parts = new PartList();
            parts.AddPart(new PlaceableItem());
            parts.GetPart(0).GetHeightDimension().AssignRaw("3/4");

            PrioritizedItem read = (PrioritizedItem)RoundTrip(stocks, new DetailedPartList()).GetPart(0);
            Assert.Equal(new object[] { "S-1", 96.5, ValueKind.FeetInches, 1220.5, 3, true, false, 2 },
                new object[] { read.GetId(), read.GetWidth(), read.GetWidthDimension().GetKind(), read.GetHeight(), read.GetCount(), read.GetActive(), read.GetRotatable(), read.GetPriority() });
            PlaceableItem part = RoundTrip(parts, new PartList()).GetPart(0);
            Assert.Equal(0.75, part.GetHeight(), 9);
            Assert.True(part.GetRotatable());
        }

        [Theory]
        [InlineData(1.0, 4100, 4099, 12.0)]       // ft -> in
        [InlineData(100.0, 20480, 20482, 212.0)]  // °C -> °F
        [InlineData(0.0, 20480, 20481, 273.15)]   // °C -> K
        [InlineData(80.0, 20484, 20480, 100.0)]   // °Ré -> °C
        [InlineData(671.67, 20483, 20482, 212.0)] // °R -> °F
        public void UnitsConvertThroughTheirBase(double value, int from, int to, double expected)
        {
            Assert.Equal(expected, UnitRegistry.Instance().ConvertValue(value, (ushort)from, (ushort)to), 4);
        }

        private static T RoundTrip<T>(T list, T empty) where T : PartList
        {
            StringWriter text = new StringWriter();
            using (XmlWriter writer = XmlWriter.Create(text))
            {
                list.WriteTo(writer, "Parts");
            }
            empty.ReadFrom(XmlReader.Create(new StringReader(text.ToString())), "Parts");
            Assert.Equal(list.GetCount(), empty.GetCount());
            return empty;
        }

        internal static IntVector Vector(params int[] values)
        {
            IntVector vector = new IntVector();
            foreach (int value in values)
            {
                vector.Add(value);
            }
            return vector;
        }
    }
}
