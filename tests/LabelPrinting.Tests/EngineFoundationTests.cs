using System.Collections.Generic;
using System.IO;
using System.Xml;
using Xunit;

namespace LabelPrinting.Tests
{
    // The engine's lower layer: the sorted multiset the 1D solvers look sizes up in, numbers held as fractions or
    // feet-inches, index sorting, the part and stock lists' XML, and unit conversion.
    public class EngineFoundationTests
    {
        [Fact]
        public void MultisetFloorAndCeilingFollowAddsAndRemovals()
        {
            BucketQueue queue = new BucketQueue();
            Dictionary<int, int> idOf = new Dictionary<int, int>();
            for (int i = 0; i < 200; i++)
            {
                int key = (i * 37 % 200) * 3; // 0, 3, ..., 597 in scattered order, so the tree splits and merges
                idOf[key] = i;
                queue.AddWithCount(key, i);
            }
            for (int key = 0; key < 600; key += 6)
            {
                queue.RemoveWithCount(key, idOf[key]);
            }
            int id;
            for (int probe = 3; probe < 597; probe += 7)
            {
                int floor = probe - (probe - 3) % 6;
                Assert.Equal(floor, queue.GetFloorWithCount(probe, out id));
                Assert.Equal(idOf[floor], id);
                int ceiling = floor == probe ? probe : floor + 6;
                Assert.Equal(ceiling, queue.GetCeilingWithCount(probe, out id));
                Assert.Equal(idOf[ceiling], id);
            }
            Assert.True(BucketQueue.IsSentinelInt(queue.GetFloorWithCount(2, out id)));
            Assert.True(BucketQueue.IsSentinelInt(queue.GetCeilingWithCount(598, out id)));

            queue.AddWithCount(301, 1000);
            queue.AddWithCount(301, 1001);
            Assert.Equal(2, queue.FindCounts(301).GetCount());
            queue.RemoveWithCount(301, 1000);
            Assert.Equal(301, queue.GetCeilingWithCount(300, out id));
            Assert.Equal(1001, id);
            queue.Clear();
            Assert.True(queue.IsEmpty());
        }

        [Theory]
        [InlineData("1' 2 3/4\"", 14.75, ValueKind.FeetInches, "1' 2 3/4\"")]
        [InlineData("7 1/2\"", 7.5, ValueKind.FeetInches, "7 1/2\"")]
        [InlineData("2'", 24.0, ValueKind.FeetInches, "2'")]
        [InlineData("3/8", 0.375, ValueKind.Fraction, "3/8\"")]
        [InlineData("12.5", 12.5, ValueKind.Decimal, "12.5")]
        public void FlexibleValueParsesAndPrints(string text, double value, ValueKind kind, string printed)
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
        [InlineData("0/8", 0.95, "1\"")]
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
            foreach (double v in new[] { 3.0, 1.0, 3.0, 2.0 })
            {
                values.Add(v);
            }
            IntVector order = new IntVector();
            order.SetIdentity(4);
            values.SortByIndexesRange(order, false);
            Assert.Equal(new[] { 0, 2, 3, 1 }, Take(order)); // descending, ties keep their order
            values.SortByIndexesRange(order, true);
            Assert.Equal(new[] { 1, 3, 0, 2 }, Take(order));
            Assert.Equal(1.0, values.GetValue(1)); // the values themselves stay in place

            IntVector ints = new IntVector();
            foreach (int v in new[] { 5, 9, 1, 7, 3 })
            {
                ints.Add(v);
            }
            ints.SortWithComparer((first, second) => ints.Get(second) - ints.Get(first)); // positions, largest first
            Assert.Equal(new[] { 9, 7, 5, 3, 1 }, Take(ints));
            IntVector remove = new IntVector();
            remove.Add(0);
            remove.Add(3);
            ints.RemoveAtIndexes(remove);
            Assert.Equal(new[] { 7, 5, 1 }, Take(ints));
            Assert.Equal(2, ints.FindMinIndex());
        }

        [Fact]
        public void IndexSorterFindsTheKnapsackSplitItem()
        {
            // weights and values; by value per weight the order is 3, 1, {2, 4}, {0, 6}, 5 and a capacity of 10 breaks in {2, 4}
            IndexSorter sorter = new IndexSorter();
            sorter.SetPrimaryKeys(Vector(5, 4, 6, 3, 7, 2, 8));
            sorter.SetSecondaryKeys(Vector(10, 40, 30, 50, 35, 2, 16));
            sorter.SetThreshold(10);
            sorter.Sort();
            int[] order = Take(sorter.GetOrder());
            Assert.Equal(new[] { 3, 1 }, new[] { order[0], order[1] });
            Assert.Equal(2, sorter.GetResultStart());
            Assert.Equal(3, sorter.GetResultEnd());
            Assert.Equal(7, sorter.GetLastWeight());
            Assert.Equal(new[] { 2, 4 }, new SortedSet<int> { order[2], order[3] });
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
            PlaceableItem part = parts.GetPart(parts.AddPart(new PlaceableItem()));
            part.SetId("P");
            part.GetHeightDimension().AssignRaw("3/4");
            part.SetCount(5);

            DetailedPartList stocksRead = RoundTrip(stocks, new DetailedPartList());
            PartList partsRead = RoundTrip(parts, new PartList());

            PrioritizedItem stockRead = (PrioritizedItem)stocksRead.GetPart(0);
            Assert.Equal(1, stocksRead.GetCount());
            Assert.Equal("S-1", stockRead.GetId());
            Assert.Equal(96.5, stockRead.GetWidth(), 9);
            Assert.Equal(ValueKind.FeetInches, stockRead.GetWidthDimension().GetKind());
            Assert.Equal(1220.5, stockRead.GetHeight(), 9);
            Assert.Equal(3, stockRead.GetCount());
            Assert.True(stockRead.GetActive());
            Assert.False(stockRead.GetRotatable());
            Assert.Equal(2, stockRead.GetPriority());
            Assert.Equal(0.75, partsRead.GetPart(0).GetHeight(), 9);
            Assert.Equal(5, partsRead.GetPart(0).GetCount());
            Assert.True(partsRead.GetPart(0).GetRotatable());
        }

        [Theory]
        [InlineData(1.0, 4100, 4099, 12.0)]       // ft -> in
        [InlineData(2.0, 8196, 8195, 288.0)]      // ft² -> in²
        [InlineData(100.0, 20480, 20482, 212.0)]  // °C -> °F
        [InlineData(0.0, 20480, 20481, 273.15)]   // °C -> K
        [InlineData(80.0, 20484, 20480, 100.0)]   // °Ré -> °C
        [InlineData(671.67, 20483, 20482, 212.0)] // °R -> °F
        public void UnitsConvertThroughTheirBase(double value, int from, int to, double expected)
        {
            Assert.Equal(expected, UnitRegistry.Instance().ConvertValue(value, (ushort)from, (ushort)to), 4);
        }

        private static T RoundTrip<T>(T list, T empty) where T : XmlSerializerBase
        {
            StringWriter text = new StringWriter();
            using (XmlWriter writer = XmlWriter.Create(text))
            {
                list.WriteTo(writer, "Parts");
            }
            using (XmlReader reader = XmlReader.Create(new StringReader(text.ToString())))
            {
                empty.ReadFrom(reader, "Parts");
            }
            return empty;
        }

        private static IntVector Vector(params int[] values)
        {
            IntVector vector = new IntVector();
            foreach (int v in values)
            {
                vector.Add(v);
            }
            return vector;
        }

        private static int[] Take(IntVector vector)
        {
            int[] values = new int[vector.GetCount()];
            System.Array.Copy(vector.Values, values, values.Length);
            return values;
        }
    }
}
