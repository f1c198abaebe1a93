// Stands in for FlexCell.Grid (a commercial grid control, not served): the grid's cells, rows and columns,
// active cell and selection, and its events. Row 0 and column 0 are the fixed header cells; Rows and Cols count them.
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;

namespace FlexCell
{
    public partial class Grid : UserControl
    {
        internal sealed class CellData
        {
            public string Text = "";
            public AlignmentEnum? Alignment;
            public bool? FontBold;
            public float? FontSize;
            public Font Font;
            public Color ForeColor = Color.Empty;
            public bool WrapText;
            public CellTypeEnum? CellType;
            public BarcodeTypeEnum? BarcodeType;
            public string ImageKey;
        }

        internal sealed class RowData
        {
            public int Height = -1;
            public List<CellData> Cells = new List<CellData>();
            public DataRow DataRow;
            public bool PageBreak;
        }

        internal sealed class ColumnData
        {
            public int Width = 72;
            public AlignmentEnum Alignment = AlignmentEnum.GeneralCenter;
            public CellTypeEnum CellType = CellTypeEnum.TextBox;
            public MaskEnum Mask = MaskEnum.None;
            public int DecimalLength;
            public BarcodeTypeEnum BarcodeType = BarcodeTypeEnum.Code39;
            public string DataPropertyName = "";
        }

        internal readonly List<RowData> rowList = new List<RowData>();
        internal readonly List<ColumnData> columnList = new List<ColumnData>();
        internal readonly List<Rectangle> merges = new List<Rectangle>(); // X = first col, Y = first row, Right/Bottom exclusive

        private int activeRow = 1;
        private int activeCol = 1;
        private int anchorRow = 1;
        private int anchorCol = 1;
        private bool autoRedraw = true;
        private int defaultRowHeight = 18;
        private Font defaultFont;

        public Grid()
        {
            this.DoubleBuffered = true;
            this.AutoScroll = true;
            this.BackColor = SystemColors.Window;
            this.Images = new ImageCollection();
            this.HPageBreaks = new PageBreaks(this);
            this.PageSetup = new PageSetup();
            this.Cols = 5;
            this.Rows = 10;
        }

        #region events

        public class CellChangeEventArgs : EventArgs
        {
            public CellChangeEventArgs(int row, int col) { this.Row = row; this.Col = col; }
            public int Row { get; }
            public int Col { get; }
        }

        public class EnterRowEventArgs : EventArgs
        {
            public EnterRowEventArgs(int row) { this.Row = row; }
            public int Row { get; }
        }

        public class LeaveRowEventArgs : EventArgs
        {
            public LeaveRowEventArgs(int row) { this.Row = row; }
            public int Row { get; }
            public bool Cancel { get; set; }
        }

        public class ButtonClickEventArgs : EventArgs
        {
        }

        public class MaskErrorEventArgs : EventArgs
        {
            public MaskErrorEventArgs(int col) { this.Col = col; }
            public int Col { get; }
        }

        public class BeforeUserDeleteRowEventArgs : EventArgs
        {
            public bool Cancel { get; set; }
        }

        public delegate void CellChangeEventHandler(object sender, CellChangeEventArgs e);
        public delegate void EnterRowEventHandler(object sender, EnterRowEventArgs e);
        public delegate void LeaveRowEventHandler(object sender, LeaveRowEventArgs e);
        public delegate void ButtonClickEventHandler(object sender, ButtonClickEventArgs e);
        public delegate void MaskErrorEventHandler(object sender, MaskErrorEventArgs e);
        public delegate void BeforeUserDeleteRowEventHandler(object sender, BeforeUserDeleteRowEventArgs e);

        /// <summary>A cell's text changed (by the user or by code).</summary>
        public event CellChangeEventHandler CellChange;
        public event EnterRowEventHandler EnterRow;
        /// <summary>The active cell is about to leave its row; Cancel keeps it there.</summary>
        public event LeaveRowEventHandler LeaveRow;
        /// <summary>The user clicked a Button cell.</summary>
        public event ButtonClickEventHandler ButtonClick;
        /// <summary>The user typed a character that the column's mask refuses.</summary>
        public event MaskErrorEventHandler MaskError;
        /// <summary>The user is about to delete the selected rows; Cancel keeps them.</summary>
        public event BeforeUserDeleteRowEventHandler BeforeUserDeleteRow;

        #endregion

        #region properties

        public int Rows
        {
            get { return this.rowList.Count; }
            set
            {
                value = Math.Max(value, 1);
                while (this.rowList.Count < value)
                {
                    this.rowList.Add(this.NewRow());
                }
                if (this.rowList.Count > value)
                {
                    this.rowList.RemoveRange(value, this.rowList.Count - value);
                    this.merges.RemoveAll(m => m.Bottom > value);
                }
                this.ClampActiveCell();
                this.Redraw();
            }
        }

        public int Cols
        {
            get { return this.columnList.Count; }
            set
            {
                value = Math.Max(value, 1);
                while (this.columnList.Count < value)
                {
                    this.columnList.Add(new ColumnData());
                }
                if (this.columnList.Count > value)
                {
                    this.columnList.RemoveRange(value, this.columnList.Count - value);
                    this.merges.RemoveAll(m => m.Right > value);
                }
                foreach (RowData row in this.rowList)
                {
                    this.FitCells(row);
                }
                this.ClampActiveCell();
                this.Redraw();
            }
        }

        /// <summary>When false the grid does not repaint until AutoRedraw is set back and Refresh is called.</summary>
        public bool AutoRedraw
        {
            get { return this.autoRedraw; }
            set { this.autoRedraw = value; }
        }

        /// <summary>The user may not edit any cell.</summary>
        public bool Locked { get; set; }
        public ClipboardDataEnum AllowUserPaste { get; set; }
        public bool AllowUserSort { get; set; }
        public bool DisplayFocusRect { get; set; } = true;
        public bool DisplayRowArrow { get; set; }
        public bool DisplayRowNumber { get; set; }
        public bool BoldFixedCell { get; set; } = true;
        public SortIndicatorStyleEnum SortIndicatorStyle { get; set; }
        public Color GridColor { get; set; } = Color.FromArgb(192, 192, 192);
        public Image CheckedImage { get; set; }
        public Image UncheckedImage { get; set; }
        public ImageCollection Images { get; }
        public PageBreaks HPageBreaks { get; }
        public PageSetup PageSetup { get; }

        public new Font DefaultFont
        {
            get { return this.defaultFont ?? this.Font; }
            set { this.defaultFont = value; this.Redraw(); }
        }

        public int DefaultRowHeight
        {
            get { return this.defaultRowHeight; }
            set { this.defaultRowHeight = value; this.Redraw(); }
        }

        public Cell ActiveCell
        {
            get { return new Cell(this, this.activeRow, this.activeCol); }
        }

        public Range Selection
        {
            get { return new Range(this, this.anchorRow, this.anchorCol, this.activeRow, this.activeCol); }
        }

        #endregion

        #region cells, rows, columns, ranges

        /// <summary>The cell at (row, col), or null when the grid has no such cell.</summary>
        public Cell Cell(int row, int col)
        {
            if (row < 0 || col < 0 || row >= this.Rows || col >= this.Cols)
            {
                return null;
            }
            return new Cell(this, row, col);
        }

        public Column Column(int col)
        {
            return new Column(this, col);
        }

        public Row Row(int row)
        {
            return new Row(this, row);
        }

        public Range Range(int firstRow, int firstCol, int lastRow, int lastCol)
        {
            return new Range(this, firstRow, firstCol, lastRow, lastCol);
        }

        /// <summary>Adds a row at the end; the tab-separated fields fill columns 1, 2, ...</summary>
        public void AddItem(string item, bool redraw)
        {
            bool saved = this.autoRedraw;
            this.autoRedraw = false;
            this.Rows = this.Rows + 1;
            string[] fields = (item ?? "").Split('\t');
            for (int i = 0; i < fields.Length && i + 1 < this.Cols; i++)
            {
                this.SetText(this.Rows - 1, i + 1, fields[i]);
            }
            this.autoRedraw = saved;
            if (redraw)
            {
                this.Redraw();
            }
        }

        /// <summary>Inserts count empty rows before row.</summary>
        public void InsertRow(int row, int count)
        {
            this.InsertRows(row, count);
        }

        internal RowData NewRow()
        {
            RowData row = new RowData();
            this.FitCells(row);
            return row;
        }

        private void FitCells(RowData row)
        {
            while (row.Cells.Count < this.Cols)
            {
                row.Cells.Add(null);
            }
            if (row.Cells.Count > this.Cols)
            {
                row.Cells.RemoveRange(this.Cols, row.Cells.Count - this.Cols);
            }
        }

        internal CellData Data(int row, int col)
        {
            return this.rowList[row].Cells[col];
        }

        internal CellData DataForWrite(int row, int col)
        {
            List<CellData> cells = this.rowList[row].Cells;
            return cells[col] ?? (cells[col] = new CellData());
        }

        internal string GetText(int row, int col)
        {
            CellData data = this.Data(row, col);
            return data == null ? "" : data.Text;
        }

        /// <summary>Sets a cell's text; writes it through to the bound row and raises CellChange when it changed.</summary>
        internal void SetText(int row, int col, string text)
        {
            text = text ?? "";
            if (this.GetText(row, col) == text)
            {
                return;
            }
            this.WriteThrough(row, col, text);
            this.DataForWrite(row, col).Text = text;
            this.Redraw();
            this.CellChange?.Invoke(this, new CellChangeEventArgs(row, col));
        }

        internal CellTypeEnum CellTypeOf(int row, int col)
        {
            CellData data = this.Data(row, col);
            return data != null && data.CellType.HasValue ? data.CellType.Value : this.columnList[col].CellType;
        }

        internal BarcodeTypeEnum BarcodeTypeOf(int row, int col)
        {
            CellData data = this.Data(row, col);
            return data != null && data.BarcodeType.HasValue ? data.BarcodeType.Value : this.columnList[col].BarcodeType;
        }

        internal AlignmentEnum AlignmentOf(int row, int col)
        {
            CellData data = this.Data(row, col);
            return data != null && data.Alignment.HasValue ? data.Alignment.Value : this.columnList[col].Alignment;
        }

        internal Font FontOf(int row, int col)
        {
            CellData data = this.Data(row, col);
            Font font = data != null && data.Font != null ? data.Font : this.DefaultFont;
            bool bold = data != null && data.FontBold.HasValue ? data.FontBold.Value
                : font.Bold || (this.BoldFixedCell && (row == 0 || col == 0));
            float size = data != null && data.FontSize.HasValue ? data.FontSize.Value : font.Size;
            if (bold == font.Bold && size == font.Size)
            {
                return font;
            }
            FontStyle style = bold ? font.Style | FontStyle.Bold : font.Style & ~FontStyle.Bold;
            return new Font(font.FontFamily, size, style);
        }

        internal int RowHeight(int row)
        {
            int height = this.rowList[row].Height;
            return height < 0 ? this.defaultRowHeight : height;
        }

        internal void InsertRows(int row, int count)
        {
            if (count <= 0)
            {
                return;
            }
            row = Math.Max(1, Math.Min(row, this.Rows));
            for (int i = 0; i < count; i++)
            {
                this.rowList.Insert(row, this.NewRow());
            }
            for (int i = 0; i < this.merges.Count; i++)
            {
                Rectangle m = this.merges[i];
                if (m.Top >= row)
                {
                    m.Y += count;
                }
                else if (m.Bottom > row)
                {
                    m.Height += count;
                }
                this.merges[i] = m;
            }
            this.Redraw();
        }

        internal void DeleteRows(int firstRow, int lastRow)
        {
            firstRow = Math.Max(firstRow, 1);
            lastRow = Math.Min(lastRow, this.Rows - 1);
            if (lastRow < firstRow)
            {
                return;
            }
            int count = lastRow - firstRow + 1;
            for (int r = firstRow; r <= lastRow; r++)
            {
                DataRow dataRow = this.rowList[r].DataRow;
                if (dataRow != null && dataRow.RowState != DataRowState.Detached && dataRow.RowState != DataRowState.Deleted)
                {
                    dataRow.Delete();
                }
            }
            this.rowList.RemoveRange(firstRow, count);
            this.merges.RemoveAll(m => m.Top <= lastRow && m.Bottom > firstRow);
            for (int i = 0; i < this.merges.Count; i++)
            {
                Rectangle m = this.merges[i];
                if (m.Top > lastRow)
                {
                    m.Y -= count;
                }
                this.merges[i] = m;
            }
            this.EnsureNewRow();
            this.ClampActiveCell();
            this.Redraw();
        }

        /// <summary>Sorts rows firstRow..lastRow by column key. Blank cells go last either way.</summary>
        internal void SortRows(int firstRow, int lastRow, int firstCol, int lastCol, int key, bool numeric, SortEnum order)
        {
            firstRow = Math.Max(firstRow, 1);
            lastRow = Math.Min(lastRow, this.Rows - 1);
            if (lastRow <= firstRow || key < 0 || key >= this.Cols)
            {
                return;
            }
            int sign = order == SortEnum.Descending ? -1 : 1;
            List<RowData> rows = this.rowList.GetRange(firstRow, lastRow - firstRow + 1);
            List<RowData> sorted = rows.OrderBy(r => r, Comparer<RowData>.Create((a, b) =>
            {
                string x = a.Cells[key] == null ? "" : a.Cells[key].Text;
                string y = b.Cells[key] == null ? "" : b.Cells[key].Text;
                if (x == "" || y == "")
                {
                    return (x == "" ? 1 : 0) - (y == "" ? 1 : 0);
                }
                return sign * CompareValues(x, y, numeric);
            })).ToList();
            if (firstCol <= 1 && lastCol >= this.Cols - 1)
            {
                for (int i = 0; i < sorted.Count; i++)
                {
                    this.rowList[firstRow + i] = sorted[i];
                }
            }
            else
            {
                List<List<CellData>> cells = sorted.Select(r => r.Cells.GetRange(firstCol, lastCol - firstCol + 1)).ToList();
                for (int i = 0; i < cells.Count; i++)
                {
                    for (int c = firstCol; c <= lastCol; c++)
                    {
                        this.rowList[firstRow + i].Cells[c] = cells[i][c - firstCol];
                    }
                }
            }
            this.Redraw();
        }

        private static int CompareValues(string x, string y, bool numeric)
        {
            double a, b;
            bool na = double.TryParse(x, NumberStyles.Float, CultureInfo.CurrentCulture, out a);
            bool nb = double.TryParse(y, NumberStyles.Float, CultureInfo.CurrentCulture, out b);
            if (na && nb)
            {
                return a.CompareTo(b);
            }
            if (numeric)
            {
                return (na ? 0 : 1) - (nb ? 0 : 1);
            }
            return string.Compare(x, y, StringComparison.CurrentCulture);
        }

        internal void Merge(int firstRow, int firstCol, int lastRow, int lastCol, bool merge)
        {
            Rectangle area = Rectangle.FromLTRB(firstCol, firstRow, lastCol + 1, lastRow + 1);
            this.merges.RemoveAll(m => m.IntersectsWith(area));
            if (merge && (area.Width > 1 || area.Height > 1))
            {
                this.merges.Add(area);
            }
            this.Redraw();
        }

        /// <summary>The merged area holding the cell, or the cell alone.</summary>
        internal Rectangle MergeAt(int row, int col)
        {
            foreach (Rectangle m in this.merges)
            {
                if (m.Contains(col, row))
                {
                    return m;
                }
            }
            return new Rectangle(col, row, 1, 1);
        }

        #endregion

        #region active cell

        /// <summary>Moves the active cell, raising LeaveRow and EnterRow when the row changes. False if LeaveRow cancelled.</summary>
        internal bool MoveTo(int row, int col, bool extend)
        {
            row = Math.Max(0, Math.Min(row, this.Rows - 1));
            col = Math.Max(0, Math.Min(col, this.Cols - 1));
            this.CommitEdit();
            if (row != this.activeRow)
            {
                LeaveRowEventArgs leave = new LeaveRowEventArgs(this.activeRow);
                this.LeaveRow?.Invoke(this, leave);
                if (leave.Cancel)
                {
                    return false;
                }
            }
            int oldRow = this.activeRow;
            this.activeRow = row;
            this.activeCol = col;
            if (!extend)
            {
                this.anchorRow = row;
                this.anchorCol = col;
            }
            this.ScrollToCell(row, col);
            this.Redraw();
            if (row != oldRow)
            {
                this.EnterRow?.Invoke(this, new EnterRowEventArgs(row));
            }
            return true;
        }

        internal void Select(int firstRow, int firstCol, int lastRow, int lastCol)
        {
            if (this.MoveTo(firstRow, firstCol, false))
            {
                this.anchorRow = Math.Max(0, Math.Min(lastRow, this.Rows - 1));
                this.anchorCol = Math.Max(0, Math.Min(lastCol, this.Cols - 1));
                this.Redraw();
            }
        }

        private void ClampActiveCell()
        {
            this.activeRow = Math.Max(Math.Min(1, this.Rows - 1), Math.Min(this.activeRow, this.Rows - 1));
            this.activeCol = Math.Max(Math.Min(1, this.Cols - 1), Math.Min(this.activeCol, this.Cols - 1));
            this.anchorRow = Math.Max(Math.Min(1, this.Rows - 1), Math.Min(this.anchorRow, this.Rows - 1));
            this.anchorCol = Math.Max(Math.Min(1, this.Cols - 1), Math.Min(this.anchorCol, this.Cols - 1));
        }

        internal void RaiseButtonClick()
        {
            this.ButtonClick?.Invoke(this, new ButtonClickEventArgs());
        }

        internal void RaiseMaskError(int col)
        {
            this.MaskError?.Invoke(this, new MaskErrorEventArgs(col));
        }

        internal bool RaiseBeforeUserDeleteRow()
        {
            BeforeUserDeleteRowEventArgs e = new BeforeUserDeleteRowEventArgs();
            this.BeforeUserDeleteRow?.Invoke(this, e);
            return !e.Cancel;
        }

        #endregion
    }
}
