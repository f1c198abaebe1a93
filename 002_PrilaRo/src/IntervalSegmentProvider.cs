/*
 * Builds the line segments of each placed part's outline on a grid of square cells, leaving out
 * edges that lie on the sheet border or against an earlier part. The constructor first turns every
 * part into an IntervalBin of inclusive cell ranges. It then processes sheet 0, or each visible
 * sheet when the model has a selection. Within a sheet, parts are visited in collection order:
 * each one collects its top and left segments against the grid state left by the parts before it,
 * then marks itself into that state. Callers then read labels, categories and segment end points
 * per part, scaled back and shifted by SetOffsets.
 */
using System;
using System.Collections;
using System.Runtime.InteropServices;

[ComVisible(false)]
public sealed class IntervalSegmentProvider : SegmentProvider
{
    /// <summary>
    /// For each column, the last row (endY) of the most recently marked part covering it, or -1 for
    /// none; AddTopSegments compares this with a part's startY - 1.
    /// </summary>
    private int[] columnBottoms;
    /// <summary>
    /// For each column, lazily allocated flags for the rows occupied by parts whose right column
    /// (endX) is that column; AddLeftSegments reads the column just left of a part.
    /// </summary>
    private BitArray[] columnCells;
    private IntervalBin[] bins;
    private double cellSize;
    private int rowCount;
    /// <summary>
    /// The bin being processed; CollectSegments, MarkCurrent and the segment helpers all work on
    /// it.
    /// </summary>
    private IntervalBin current;
    private int columnCount;
    /// <summary>
    /// Set by SetOffsets to minus half the spacing; it stays zero until then, as do the two
    /// offsets.
    /// </summary>
    private double margin;
    private double offsetX;
    private double offsetY;

    public IntervalSegmentProvider(PartCollection parts, ItemCollectionModel model, double width, double height, double cellSize)
        : base(parts)
    {
        this.cellSize = cellSize;
        // Builds one bin per part, indexed like parts. Unplaced parts get a bin too, but it keeps
        // no stored segments.
        this.bins = new IntervalBin[this.parts.GetCount()];
        for (int index = 0; index < this.parts.GetCount(); index++)
        {
            this.bins[index] = new IntervalBin(this.cellSize, (Piece)this.parts.GetItem(index));
        }
        // With a selection, every visible sheet is built and the width and height arguments are
        // not used.
        if (model.CountSelected() > 0)
        {
            this.BuildForSheets(model);
            return;
        }
        this.BuildForSheet(0, width, height);
    }

    private void FillColumnBottoms(int value)
    {
        for (int index = 0; index < this.columnBottoms.Length; index++)
        {
            this.columnBottoms[index] = value;
        }
    }

    private void ClearColumnCells()
    {
        for (int index = 0; index < this.columnCells.Length; index++)
        {
            this.columnCells[index] = null;
        }
    }

    /// <summary>
    /// Allocates the row flags on first use, so a column that was never marked reads as all false.
    /// </summary>
    private BitArray GetColumnCells(int column)
    {
        if (this.columnCells[column] == null)
        {
            this.columnCells[column] = new BitArray(this.rowCount);
        }
        return this.columnCells[column];
    }

    /// <summary>
    /// Must run after CollectSegments, because it overwrites columnBottoms over the part's columns
    /// and would hide the part above from AddTopSegments.
    /// </summary>
    private void MarkCurrent()
    {
        // hasLeft keeps the bottom-edge segment only when the part ends above the last row, and
        // hasRight keeps the right-edge segment only when it ends before the last column. For
        // example, with 10 rows, endY 9 gives hasLeft false.
        this.current.hasLeft = this.current.endY < this.rowCount - 1;
        this.current.hasRight = this.current.endX < this.columnCount - 1;
        for (int column = this.current.startX; column <= this.current.endX; column++)
        {
            this.columnBottoms[column] = this.current.endY;
        }
        // Only the part's right column is flagged, which is the column that AddLeftSegments reads
        // for a part starting just to the right.
        BitArray cells = this.GetColumnCells(this.current.endX);
        for (int row = this.current.startY; row <= this.current.endY; row++)
        {
            cells[row] = true;
        }
    }

    /// <summary>
    /// Stores a horizontal segment on the part's top boundary, y = startY, as two points in
    /// cell-boundary coordinates.
    /// </summary>
    private void AddHorizontalSegment(int fromX, int toX)
    {
        this.current.xs.Add(fromX);
        this.current.ys.Add(this.current.startY);
        this.current.xs.Add(toX);
        this.current.ys.Add(this.current.startY);
    }

    /// <summary>
    /// Stores a vertical segment on the part's left boundary, x = startX.
    /// </summary>
    private void AddVerticalSegment(int fromY, int toY)
    {
        this.current.xs.Add(this.current.startX);
        this.current.ys.Add(fromY);
        this.current.xs.Add(this.current.startX);
        this.current.ys.Add(toY);
    }

    /// <summary>
    /// Walks the part's columns from right to left and emits runs of columns that have no part
    /// ending directly above (columnBottoms == startY - 1). For example, columns 2..4 with only
    /// column 3 covered give segments from x 5 to 4 and from 3 to 2; with no column covered, there
    /// is one segment from 5 to 2.
    /// </summary>
    private void AddTopSegments()
    {
        int runEnd = this.current.endX;
        int runStart = runEnd;
        for (int column = this.current.endX; column >= this.current.startX; column--)
        {
            if (this.columnBottoms[column] == this.current.startY - 1)
            {
                if (runStart < runEnd)
                {
                    // The run covers columns runStart+1 to runEnd, so its boundaries run leftwards
                    // from runEnd+1 to runStart+1.
                    this.AddHorizontalSegment(runEnd + 1, runStart + 1);
                }
                runEnd = column - 1;
            }
            else
            {
                runStart = column - 1;
            }
        }
        if (runStart < runEnd)
        {
            this.AddHorizontalSegment(runEnd + 1, runStart + 1);
        }
    }

    /// <summary>
    /// Walks the part's rows from top to bottom and emits vertical runs of rows that are not
    /// occupied in the column just to its left. For example, rows 0..2 with row 1 occupied give y 0
    /// to 1 and y 2 to 3; with no row occupied, there is one segment from 0 to 3.
    /// </summary>
    private void AddLeftSegments()
    {
        int runStart = this.current.startY;
        int runEnd = runStart;
        BitArray leftCells = this.GetColumnCells(this.current.startX - 1);
        for (int row = this.current.startY; row <= this.current.endY; row++)
        {
            if (leftCells[row])
            {
                if (runEnd > runStart)
                {
                    this.AddVerticalSegment(runStart, runEnd);
                }
                runStart = row + 1;
                runEnd = runStart;
            }
            else
            {
                runEnd = row + 1;
            }
        }
        if (runEnd > runStart)
        {
            this.AddVerticalSegment(runStart, runEnd);
        }
    }

    private void CollectSegments()
    {
        // Parts touching the top or left sheet border get no segments on that side; the checks
        // also keep startX - 1 from indexing column -1.
        if (this.current.startY > 0)
        {
            this.AddTopSegments();
        }
        if (this.current.startX > 0)
        {
            this.AddLeftSegments();
        }
    }

    private void BuildForSheet(int sheetIndex, double width, double height)
    {
        // Math.Round rounds halves to even, so 2.5 cells become 2. MarkCurrent indexes
        // columnBottoms by a part's columns, so every placed part on this sheet must fall within
        // columnCount.
        this.rowCount = (int)Math.Round(height / this.cellSize);
        this.columnCount = (int)Math.Round(width / this.cellSize);
        this.columnBottoms = new int[this.columnCount];
        this.columnCells = new BitArray[this.columnCount];
        // Reset for each sheet so that one sheet's parts never hide edges on another sheet; the
        // bins' stored segments still accumulate across passes.
        this.FillColumnBottoms(-1);
        this.ClearColumnCells();
        for (int index = 0; index < this.parts.GetCount(); index++)
        {
            if (((Piece)this.parts.GetItem(index)).IsPlaced())
            {
                this.current = this.bins[index];
                // category holds the part's sheet index, so each bin is processed only in its own
                // sheet's pass.
                if (this.current.category == sheetIndex)
                {
                    this.CollectSegments();
                    this.MarkCurrent();
                }
            }
        }
    }

    private void BuildForSheets(ItemCollectionModel model)
    {
        for (int index = 0; index < model.Count(); index++)
        {
            if (model.GetItem(index).IsVisible())
            {
                // SelectIndex is called before GetWidth and GetHeight, which take no index.
                model.SelectIndex(index);
                this.BuildForSheet(index, model.GetWidth(), model.GetHeight());
            }
        }
    }

    public override void SetOffsets(double offsetX, double offsetY, double spacing)
    {
        // Shifts segments half a spacing up and to the left. GetSegment reads these fields, so
        // they apply only after this call.
        this.margin = -spacing / 2.0;
        this.offsetX = offsetX;
        this.offsetY = offsetY;
    }

    public override string GetLabel(int index)
    {
        return this.bins[index].label;
    }

    public override int GetCategory(int index)
    {
        return this.bins[index].category;
    }

    public override int GetSegmentCount(int index)
    {
        return this.bins[index].CountSegments();
    }

    public override void GetSegment(int index, int segment, ref Pair start, ref Pair end)
    {
        this.bins[index].GetSegmentSpan(segment, this.cellSize, this.margin, this.offsetX, this.offsetY, ref start, ref end);
    }

    private sealed class IntervalBin
    {
        public string label;
        public int category;
        public int startX;
        public int startY;
        public int endX;
        public int endY;
        public IntVector xs = new IntVector();
        public IntVector ys = new IntVector();
        public bool hasLeft = true;
        public bool hasRight = true;

        public IntervalBin(double cellSize, Piece piece)
        {
            // Converts the piece to inclusive cell ranges. For example, with cellSize 10, x 20 and
            // width 30 give startX 2 and endX round(50/10) - 1 = 4.
            this.startX = (int)Math.Round(piece.GetX() / cellSize);
            this.startY = (int)Math.Round(piece.GetY() / cellSize);
            this.endX = (int)Math.Round((piece.GetX() + piece.GetWidth()) / cellSize) - 1;
            this.endY = (int)Math.Round((piece.GetY() + piece.GetHeight()) / cellSize) - 1;
            this.category = piece.GetSheetIndex();
            this.label = piece.GetId();
        }

        /// <summary>
        /// Counts the stored segments plus the bottom and right edges when their flags hold, so a
        /// bin that was never processed counts 2.
        /// </summary>
        public int CountSegments()
        {
            int count = this.xs.GetCount() / 2;
            if (this.hasLeft)
            {
                count++;
            }
            if (this.hasRight)
            {
                count++;
            }
            return count;
        }

        public void GetSegmentSpan(int index, double cellSize, double margin, double offsetX, double offsetY, ref Pair start, ref Pair end)
        {
            // Segment indexes run through the stored segments first, then the bottom edge if
            // hasLeft, then the right edge if hasRight. With n stored segments, index n gives
            // remaining -2 and index n + 1 gives -4.
            int position = index * 2;
            int remaining = this.xs.GetCount() - position - 2;
            if (remaining >= 0)
            {
                start.First = this.xs.Values[position] * cellSize;
                start.Second = this.ys.Values[position] * cellSize;
                end.First = this.xs.Values[position + 1] * cellSize;
                end.Second = this.ys.Values[position + 1] * cellSize;
            }
            else if (remaining < -2)
            {
                if (!this.hasRight)
                {
                    throw new Exception(string.Format("GetSegment: Index out of bounds {0}", index));
                }
                // Right edge, drawn from the bottom-right corner up to the top.
                start.First = (this.endX + 1) * cellSize;
                start.Second = (this.endY + 1) * cellSize;
                end.First = (this.endX + 1) * cellSize;
                end.Second = this.startY * cellSize;
            }
            else if (this.hasLeft)
            {
                // Bottom edge, drawn left to right along y = endY + 1.
                start.First = this.startX * cellSize;
                start.Second = (this.endY + 1) * cellSize;
                end.First = (this.endX + 1) * cellSize;
                end.Second = (this.endY + 1) * cellSize;
            }
            else
            {
                if (!this.hasRight)
                {
                    throw new Exception(string.Format("GetSegment: Index out of bounds {0}", index));
                }
                start.First = (this.endX + 1) * cellSize;
                start.Second = (this.endY + 1) * cellSize;
                end.First = (this.endX + 1) * cellSize;
                end.Second = this.startY * cellSize;
            }
            // For example, with cellSize 10, spacing 4 and offset 0, boundary 3 maps to 30 - 2 =
            // 28, while boundary 0 maps to -2 and is clamped to 0.
            start.First += margin + offsetX;
            start.Second += margin + offsetY;
            end.First += margin + offsetX;
            end.Second += margin + offsetY;
            if (start.First < 0.0)
            {
                start.First = 0.0;
            }
            if (start.Second < 0.0)
            {
                start.Second = 0.0;
            }
            if (end.First < 0.0)
            {
                end.First = 0.0;
            }
            if (end.Second < 0.0)
            {
                end.Second = 0.0;
            }
        }
    }
}
