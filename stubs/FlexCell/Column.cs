// Stands in for FlexCell.Grid (a commercial grid control, not served): one column of the grid.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace FlexCell
{
    public class Column
    {
        private readonly Grid grid;
        private readonly int col;

        internal Column(Grid grid, int col)
        {
            this.grid = grid;
            this.col = col;
        }

        private Grid.ColumnData Data
        {
            get { return this.grid.columnList[this.col]; }
        }

        public int Width
        {
            get { return this.Data.Width; }
            set { this.Data.Width = Math.Max(value, 0); this.grid.Redraw(); }
        }

        public AlignmentEnum Alignment
        {
            get { return this.Data.Alignment; }
            set { this.Data.Alignment = value; this.grid.Redraw(); }
        }

        public CellTypeEnum CellType
        {
            get { return this.Data.CellType; }
            set { this.Data.CellType = value; this.grid.Redraw(); }
        }

        /// <summary>What the user may type in this column; a refused key raises MaskError.</summary>
        public MaskEnum Mask
        {
            get { return this.Data.Mask; }
            set { this.Data.Mask = value; }
        }

        /// <summary>Digits allowed after the decimal point under a numeric mask.</summary>
        public int DecimalLength
        {
            get { return this.Data.DecimalLength; }
            set { this.Data.DecimalLength = value; }
        }

        /// <summary>The field of the bound table shown in this column.</summary>
        public string DataPropertyName
        {
            get { return this.Data.DataPropertyName; }
            set { this.Data.DataPropertyName = value ?? ""; this.grid.LoadBoundColumn(this.col); }
        }

        /// <summary>Widens or narrows the column to its widest text.</summary>
        public void AutoFit()
        {
            int width = 8;
            for (int r = 0; r < this.grid.Rows; r++)
            {
                string text = this.grid.GetText(r, this.col);
                if (text != "" && this.grid.MergeAt(r, this.col).Width == 1)
                {
                    width = Math.Max(width, TextRenderer.MeasureText(text, this.grid.FontOf(r, this.col)).Width + 6);
                }
            }
            this.Width = width;
        }

        /// <summary>Sorts the grid's rows by this column.</summary>
        public void Sort(SortEnum order)
        {
            this.grid.SortRows(1, this.grid.Rows - 1, 0, this.grid.Cols - 1, this.col, false, order);
        }
    }
}
