// Stands in for FlexCell.Grid (a commercial grid control, not served): one cell of the grid.
using System;
using System.Globalization;

namespace FlexCell
{
    public class Cell
    {
        private readonly Grid grid;

        internal Cell(Grid grid, int row, int col)
        {
            this.grid = grid;
            this.Row = row;
            this.Col = col;
        }

        public int Row { get; }
        public int Col { get; }

        public string Text
        {
            get { return this.grid.GetText(this.Row, this.Col); }
            set { this.grid.SetText(this.Row, this.Col, value); }
        }

        /// <summary>True for "True", "Yes" or a non-zero number.</summary>
        public bool BooleanValue
        {
            get { return ToBoolean(this.Text); }
        }

        /// <summary>A check cell's text as a bool: True/False, Yes, or a number other than 0.</summary>
        internal static bool ToBoolean(string text)
        {
            text = text.Trim();
            bool value;
            if (bool.TryParse(text, out value))
            {
                return value;
            }
            double number;
            return text.Equals("Yes", StringComparison.OrdinalIgnoreCase)
                || double.TryParse(text, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.CurrentCulture, out number) && number != 0;
        }

        public long LongValue
        {
            get { return (long)this.DoubleValue; }
        }

        public short ShortValue
        {
            get { return (short)this.DoubleValue; }
        }

        private double DoubleValue
        {
            get
            {
                double value;
                return double.TryParse(this.Text, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.CurrentCulture, out value) ? value : 0;
            }
        }

        public AlignmentEnum Alignment
        {
            get { return this.grid.AlignmentOf(this.Row, this.Col); }
            set { this.grid.DataForWrite(this.Row, this.Col).Alignment = value; this.grid.Redraw(); }
        }

        public bool FontBold
        {
            get { return this.grid.FontOf(this.Row, this.Col).Bold; }
            set { this.grid.DataForWrite(this.Row, this.Col).FontBold = value; this.grid.Redraw(); }
        }

        public float FontSize
        {
            get { return this.grid.FontOf(this.Row, this.Col).Size; }
            set { this.grid.DataForWrite(this.Row, this.Col).FontSize = value; this.grid.Redraw(); }
        }

        public bool WrapText
        {
            get { Grid.CellData data = this.grid.Data(this.Row, this.Col); return data != null && data.WrapText; }
            set { this.grid.DataForWrite(this.Row, this.Col).WrapText = value; this.grid.Redraw(); }
        }

        /// <summary>Makes this the active cell.</summary>
        public void SetFocus()
        {
            this.grid.MoveTo(this.Row, this.Col, false);
        }

        /// <summary>Shows the image added to the grid's Images under key.</summary>
        public void SetImage(string key)
        {
            this.grid.DataForWrite(this.Row, this.Col).ImageKey = key;
            this.grid.Redraw();
        }
    }
}
