/*
 * Holds the state of a cutting plan as plain serializable fields: two-dimensional grids of cut
 * lines and edges, one-dimensional line arrays, and arrays of piece, part and stock records
 * declared as nested structs. The constructor allocates only the grids and the four line arrays.
 * Every piece, part and stock array and Labels stay null until a caller assigns them.
 * LayoutExporter reads the first StockCount rows of LineCells and EdgeCells, one row per stock,
 * and copies several of the arrays by reference.
 */
using System;

namespace CutPlanner.Engine
{
    [Serializable]
    internal class CutData
    {
        /// <summary>
        /// One row per stock, with 2501 columns. LayoutExporter reads columns 0 to 1999 as entries
        /// that count only when Quantity is above zero. It copies columns 2000 to 2003 as they are,
        /// and it stamps the Id in column 2000 onto that row's edges.
        /// </summary>
        public CutLine[,] LineCells;
        /// <summary>
        /// Each row has 22 entries. LayoutExporter reads the whole row only when entry 1 has a
        /// Value above zero, and within the row it keeps only entries whose Active is 1.
        /// </summary>
        public CutEdge[,] EdgeCells;
        public CutLine[,] AltLineCells;
        public CutEdge[,] AltEdgeCells;
        public CutLine[] HorizontalLines;
        public CutLine[] VerticalLines;
        public CutLine[] ShortLines;
        public CutLine[] LongLines;
        public PieceInfo[] StockPieces;
        public PieceInfo[] WastePieces;
        public PieceInfo[] FixedPieces;
        public PieceInfo[] FreePieces;
        public PieceInfo[] ActivePieces;
        public PieceInfo[] PlacedPieces;
        public PieceInfo[] UnplacedPieces;
        public IndexPair[,] IndexGrid;
        public IndexPair[,] AltIndexGrid;
        public PartInfo[] PartInfos;
        public StockInfo[] StockInfos;
        public PartInfo[] AltPartInfos;
        public StockInfo[] AltStockInfos;
        public PartInfo[] BackPartInfos;
        public StockInfo[] BackStockInfos;
        /// <summary>
        /// The number of leading rows that LayoutExporter reads. It must not exceed the 1001
        /// allocated rows, or the grid indexing throws.
        /// </summary>
        public int StockCount;
        public int LayoutCount;
        internal int Mode;
        public string Name;
        public int MinWidth;
        public int MaxWidth;
        public int MinLength;
        public int MaxLength;
        public int Kerf;
        public float Margin;
        public int Trim;
        public int Spacing;
        public int Gap;
        public int Border;
        public int Columns;
        public int StockInfoCount;
        public int Stocks;
        public int Pieces;
        public string Description;
        public PieceInfo[] RotatedPieces;
        public PieceInfo[] UnrotatedPieces;
        public PieceInfo[] LeftPieces;
        public PieceInfo[] RightPieces;
        public PieceInfo[] TopPieces;
        public PieceInfo[] BottomPieces;
        public int Priority;
        public int SortOrder;
        public string[] Labels;
        public int RotationLocked;

        /// <summary>
        /// Each full-size line grid holds 1001 × 2501 = 2,503,501 structs, and there are two of
        /// them. Building a CutData therefore allocates a large block of memory, even for a small
        /// plan.
        /// </summary>
        public CutData()
        {
            LineCells = new CutLine[1001, 2501];
            EdgeCells = new CutEdge[1001, 22];
            AltLineCells = new CutLine[1001, 2501];
            AltEdgeCells = new CutEdge[1001, 22];
            HorizontalLines = new CutLine[2009];
            VerticalLines = new CutLine[2009];
            ShortLines = new CutLine[2009];
            LongLines = new CutLine[2009];
            // Both index grids are fixed at 2 × 2, so valid indexes are 0 and 1 in each dimension.
            IndexGrid = new IndexPair[2, 2];
            AltIndexGrid = new IndexPair[2, 2];
        }

        [Serializable]
        internal struct StockInfo
        {
            public float X;
            public float Y;
            public int Number;
            public int Index;
            public float Offset;
            public string Label;
            public int Group;
            public float Width;
            public float Height;
            public float UnitPrice;
        }

        [Serializable]
        internal struct IndexPair
        {
            public int PieceNumber;
            public int Remaining;
        }

        [Serializable]
        internal struct CutEdge
        {
            public float X;
            public float Y;
            public int Active;
            public float Width;
            public float Height;
            public float Value;
            public float Weight;
        }

        [Serializable]
        internal struct CutLine
        {
            public float X;
            public float Y;
            public int Quantity;
            public byte StartSide;
            public byte EndSide;
            public float Length;
            public float Offset;
            public int Id;
            public float Rate;
        }

        /// <summary>
        /// This struct has no [Serializable] attribute, but no field of CutData has this type, so
        /// serializing CutData does not depend on it.
        /// </summary>
        internal struct RectMargins
        {
            public float Width;
            public float Height;
            public float Right;
            public float Bottom;
        }

        [Serializable]
        internal struct PartInfo
        {
            public string Name;
            public float Width;
            public float Height;
            public int Number;
            public int Rotation;
            public float Area;
            public string Label;
            public int Group;
            public float Weight;
            public float Cost;
            public float UnitPrice;
            public float Offset;
        }

        [Serializable]
        internal struct PieceInfo
        {
            public float Width;
            public float Height;
            public int Quantity;
            public int Id;
            public string Text;
            public int Sequence;
            public bool CanRotate;
        }
    }
}
