using System.Collections.Generic;
using PrilaRo;
using Xunit;

namespace LabelPrinting.Tests
{
    // SheetCutter (the skyline cutter; no caller yet) through NestingBase.Run: when every part must be placed
    // (GetCheckSheetWidth) a part left over fails the run; otherwise the parts that fit are placed inside the sheet.
    public class SheetCutterTests
    {
        [Theory]
        [InlineData(true, false, 0)]
        [InlineData(false, true, 1)]
        public void PartLeftOverFailsOnlyWhenAllMustBePlaced(bool placeAll, bool solved, int placed)
        {
            SheetCutter cutter = new SheetCutter();
            PartCollection parts = new PartCollection();
            for (int i = 0; i < 2; i++)
            {
                Piece piece = new Piece(60, 60);
                piece.SetId(i.ToString());
                piece.SetRotatable(false);
                parts.Add(piece);
            }
            ItemCollectionModel sheets = new ItemCollectionModel(0, 0);
            sheets.AddItem(100, 80);
            cutter.SetParts(parts);
            cutter.SetSheets(sheets);
            cutter.SetSheetGroups(new List<WeightedEdge>());
            cutter.SetCheckSheetWidth(placeAll);
            Assert.Equal(solved, cutter.Run());
            Assert.Equal(solved ? string.Empty : "无法排出所有成品", cutter.GetErrorMessage());
            Assert.Equal(placed, cutter.GetPlacedCount());
            for (int i = 0; i < parts.GetCount(); i++)
            {
                Piece piece = (Piece)parts.GetItem(i);
                if (piece.IsPlaced())
                {
                    Assert.True(piece.GetSheetIndex() == 0 && piece.GetX() + 60 <= 100 && piece.GetY() + 60 <= 80);
                }
            }
        }

        // the turned sheet's layout needs fewer sheets: it is the one kept, with its parts still marked placed
        [Fact]
        public void BetterTurnedLayoutIsRestoredPlaced()
        {
            int[,] sizes = { { 7, 28, 0 }, { 39, 26, 1 }, { 56, 6, 0 }, { 2, 15, 1 }, { 59, 41, 0 }, { 17, 37, 0 }, { 42, 57, 1 }, { 10, 23, 0 }, { 10, 47, 1 }, { 49, 53, 0 } };
            SheetCutter cutter = new SheetCutter();
            PartCollection parts = new PartCollection();
            for (int i = 0; i < sizes.GetLength(0); i++)
            {
                Piece piece = new Piece(sizes[i, 0], sizes[i, 1]);
                piece.SetId(i.ToString());
                piece.SetRotatable(sizes[i, 2] == 1);
                parts.Add(piece);
            }
            ItemCollectionModel sheets = new ItemCollectionModel(0, 0);
            for (int i = 0; i < 4; i++)
            {
                sheets.AddItem(100, 80);
            }
            cutter.SetParts(parts);
            cutter.SetSheets(sheets);
            cutter.SetSheetGroups(new List<WeightedEdge>());
            Assert.True(cutter.Run(), cutter.GetErrorMessage());
            Assert.Equal(10, cutter.GetPlacedCount());
            for (int i = 0; i < parts.GetCount(); i++)
            {
                Assert.True(((Piece)parts.GetItem(i)).IsPlaced());
            }
        }
    }
}
