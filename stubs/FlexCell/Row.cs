// Stands in for FlexCell.Grid (a commercial grid control, not served): one row of the grid.
using System;

namespace FlexCell
{
    public class Row
    {
        private readonly Grid grid;
        private readonly int row;

        internal Row(Grid grid, int row)
        {
            this.grid = grid;
            this.row = row;
        }

        public int Height
        {
            get { return this.grid.RowHeight(this.row); }
            set { this.grid.rowList[this.row].Height = Math.Max(value, 0); this.grid.Redraw(); }
        }

        public void Delete()
        {
            this.grid.DeleteRows(this.row, this.row);
        }
    }
}
