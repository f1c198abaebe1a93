// Stands in for FlexCell.Grid (a commercial grid control, not served): a block of cells.
using System;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

namespace FlexCell
{
    public class Range
    {
        private readonly Grid grid;
        private readonly int firstRow;
        private readonly int firstCol;
        private readonly int lastRow;
        private readonly int lastCol;

        internal Range(Grid grid, int row1, int col1, int row2, int col2)
        {
            this.grid = grid;
            this.firstRow = Math.Max(0, Math.Min(row1, row2));
            this.lastRow = Math.Min(grid.Rows - 1, Math.Max(row1, row2));
            this.firstCol = Math.Max(0, Math.Min(col1, col2));
            this.lastCol = Math.Min(grid.Cols - 1, Math.Max(col1, col2));
        }

        private void ForEach(Action<Grid.CellData> set)
        {
            for (int r = this.firstRow; r <= this.lastRow; r++)
            {
                for (int c = this.firstCol; c <= this.lastCol; c++)
                {
                    set(this.grid.DataForWrite(r, c));
                }
            }
            this.grid.Redraw();
        }

        public bool MergeCells
        {
            get { return this.grid.merges.Contains(Rectangle.FromLTRB(this.firstCol, this.firstRow, this.lastCol + 1, this.lastRow + 1)); }
            set { this.grid.Merge(this.firstRow, this.firstCol, this.lastRow, this.lastCol, value); }
        }

        public void Merge()
        {
            this.MergeCells = true;
        }

        public AlignmentEnum Alignment
        {
            set { this.ForEach(d => d.Alignment = value); }
        }

        public Font Font
        {
            set { this.ForEach(d => d.Font = value); }
        }

        public Color ForeColor
        {
            set { this.ForEach(d => d.ForeColor = value); }
        }

        public bool WrapText
        {
            set { this.ForEach(d => d.WrapText = value); }
        }

        public CellTypeEnum CellType
        {
            set { this.ForEach(d => d.CellType = value); }
        }

        public BarcodeTypeEnum BarcodeType
        {
            set { this.ForEach(d => d.BarcodeType = value); }
        }

        public void ClearText()
        {
            for (int r = this.firstRow; r <= this.lastRow; r++)
            {
                for (int c = this.firstCol; c <= this.lastCol; c++)
                {
                    this.grid.SetText(r, c, "");
                }
            }
        }

        /// <summary>Makes this range the selection, its first cell the active cell.</summary>
        public void SelectCells()
        {
            this.grid.Select(this.firstRow, this.firstCol, this.lastRow, this.lastCol);
        }

        /// <summary>Puts the cells on the clipboard as tab-separated text, one line a row.</summary>
        public void CopyData()
        {
            StringBuilder text = new StringBuilder();
            for (int r = this.firstRow; r <= this.lastRow; r++)
            {
                for (int c = this.firstCol; c <= this.lastCol; c++)
                {
                    text.Append(this.grid.GetText(r, c));
                    if (c < this.lastCol)
                    {
                        text.Append('\t');
                    }
                }
                text.Append("\r\n");
            }
            Clipboard.SetText(text.ToString());
        }

        /// <summary>Writes the clipboard's tab-separated text into the grid from this range's first cell on.</summary>
        public void PasteData()
        {
            string text = Clipboard.GetText();
            if (string.IsNullOrEmpty(text))
            {
                return;
            }
            string[] lines = text.Replace("\r\n", "\n").Split('\n');
            int count = lines[lines.Length - 1] == "" ? lines.Length - 1 : lines.Length;
            for (int i = 0; i < count && this.firstRow + i < this.grid.Rows; i++)
            {
                string[] fields = lines[i].Split('\t');
                for (int j = 0; j < fields.Length && this.firstCol + j < this.grid.Cols; j++)
                {
                    this.grid.SetText(this.firstRow + i, this.firstCol + j, fields[j]);
                }
            }
        }

        /// <summary>Inserts as many empty rows as the range has, before its first row.</summary>
        public void InsertRows()
        {
            this.grid.InsertRows(this.firstRow, this.lastRow - this.firstRow + 1);
        }

        /// <summary>Deletes the whole rows the range covers.</summary>
        public void DeleteByRow()
        {
            this.grid.DeleteRows(this.firstRow, this.lastRow);
        }

        /// <summary>Sorts the range's rows by the grid column col.</summary>
        public void Sort(int col, SortTypeEnum sortType, SortEnum order)
        {
            this.grid.SortRows(this.firstRow, this.lastRow, this.firstCol, this.lastCol, col, sortType == SortTypeEnum.Numeric, order);
        }
    }
}
