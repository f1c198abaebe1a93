// Stands in for FlexCell.Grid (a commercial grid control, not served): drawing, scrolling, mouse and keyboard,
// and the in-cell editor (a TextBox, or a ComboBox for ComboBox cells).
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;

namespace FlexCell
{
    public partial class Grid
    {
        private bool layoutDirty = true;
        private bool rowSelect;
        private bool dragging;
        private int sortCol = -1;
        private SortEnum sortOrder = SortEnum.Descending;
        private TextBox textEditor;
        private ComboBox comboEditor;
        private Control editor;
        private int editRow;
        private int editCol;

        internal void Redraw()
        {
            this.layoutDirty = true;
            if (this.autoRedraw)
            {
                this.Invalidate();
            }
        }

        public override void Refresh()
        {
            this.layoutDirty = true;
            base.Refresh();
        }

        /// <summary>The first scrollable row shown at the top.</summary>
        public int TopRow
        {
            get
            {
                int scrollY = -this.AutoScrollPosition.Y;
                for (int r = 1; r < this.Rows; r++)
                {
                    if (this.RowTop(r) + this.RowHeight(r) - scrollY > this.RowHeight(0))
                    {
                        return r;
                    }
                }
                return Math.Min(1, this.Rows - 1);
            }
            set
            {
                if (value >= 1 && value < this.Rows)
                {
                    this.UpdateScrollSize();
                    this.AutoScrollPosition = new Point(-this.AutoScrollPosition.X, this.RowTop(value) - this.RowHeight(0));
                    this.Invalidate();
                }
            }
        }

        #region layout

        internal int RowTop(int row)
        {
            int y = 0;
            for (int r = 0; r < row; r++)
            {
                y += this.RowHeight(r);
            }
            return y;
        }

        internal int ColLeft(int col)
        {
            int x = 0;
            for (int c = 0; c < col; c++)
            {
                x += this.columnList[c].Width;
            }
            return x;
        }

        private void UpdateScrollSize()
        {
            this.layoutDirty = false;
            Size size = new Size(this.ColLeft(this.Cols), this.RowTop(this.Rows));
            if (this.AutoScrollMinSize != size)
            {
                this.AutoScrollMinSize = size;
            }
        }

        /// <summary>Where a cell (or the merged area holding it) is drawn on screen.</summary>
        private Rectangle ScreenRect(int row, int col)
        {
            Rectangle m = this.MergeAt(row, col);
            Point scroll = this.AutoScrollPosition;
            int x = m.Left == 0 ? 0 : this.ColLeft(m.Left) + scroll.X;
            int y = m.Top == 0 ? 0 : this.RowTop(m.Top) + scroll.Y;
            return new Rectangle(x, y, this.ColLeft(m.Right) - this.ColLeft(m.Left), this.RowTop(m.Bottom) - this.RowTop(m.Top));
        }

        private bool HitTest(Point p, out int row, out int col)
        {
            Point scroll = this.AutoScrollPosition;
            row = -1;
            col = -1;
            int y = p.Y < this.RowHeight(0) ? p.Y : p.Y - scroll.Y;
            int x = p.X < this.columnList[0].Width ? p.X : p.X - scroll.X;
            for (int r = 0, top = 0; r < this.Rows; top += this.RowHeight(r), r++)
            {
                if (y >= top && y < top + this.RowHeight(r))
                {
                    row = r;
                    break;
                }
            }
            for (int c = 0, left = 0; c < this.Cols; left += this.columnList[c].Width, c++)
            {
                if (x >= left && x < left + this.columnList[c].Width)
                {
                    col = c;
                    break;
                }
            }
            return row >= 0 && col >= 0;
        }

        internal void ScrollToCell(int row, int col)
        {
            if (!this.IsHandleCreated || row < 1 || col < 1)
            {
                return;
            }
            this.UpdateScrollSize();
            int x = -this.AutoScrollPosition.X;
            int y = -this.AutoScrollPosition.Y;
            int top = this.RowTop(row), bottom = top + this.RowHeight(row);
            int left = this.ColLeft(col), right = left + this.columnList[col].Width;
            if (top - y < this.RowHeight(0))
            {
                y = top - this.RowHeight(0);
            }
            else if (bottom - y > this.ClientSize.Height)
            {
                y = Math.Min(bottom - this.ClientSize.Height, top - this.RowHeight(0));
            }
            if (left - x < this.columnList[0].Width)
            {
                x = left - this.columnList[0].Width;
            }
            else if (right - x > this.ClientSize.Width)
            {
                x = Math.Min(right - this.ClientSize.Width, left - this.columnList[0].Width);
            }
            this.AutoScrollPosition = new Point(x, y);
        }

        #endregion

        #region painting

        protected override void OnPaint(PaintEventArgs e)
        {
            if (this.layoutDirty)
            {
                this.UpdateScrollSize();
            }
            Graphics g = e.Graphics;
            g.Clear(this.BackColor);
            int fixedWidth = this.columnList[0].Width;
            int fixedHeight = this.RowHeight(0);
            Rectangle selection = this.SelectionArea();
            HashSet<Rectangle> drawn = new HashSet<Rectangle>();
            List<int> rows = this.VisibleRows(-this.AutoScrollPosition.Y, this.ClientSize.Height);
            List<int> cols = this.VisibleCols(-this.AutoScrollPosition.X, this.ClientSize.Width);

            g.SetClip(Rectangle.FromLTRB(fixedWidth, fixedHeight, this.ClientSize.Width, this.ClientSize.Height));
            foreach (int r in rows)
            {
                foreach (int c in cols)
                {
                    Rectangle m = this.MergeAt(r, c);
                    if (drawn.Add(m))
                    {
                        bool selected = selection.IntersectsWith(m) && !(m.Contains(this.activeCol, this.activeRow));
                        this.PaintCell(g, this.ScreenRect(r, c), m.Top, m.Left, selected ? Color.FromArgb(204, 224, 255) : this.BackColor, true);
                    }
                }
            }
            if (this.DisplayFocusRect && this.activeRow > 0 && this.activeCol > 0 && this.Focused)
            {
                Rectangle focus = this.ScreenRect(this.activeRow, this.activeCol);
                focus.Width -= 1;
                focus.Height -= 1;
                using (Pen pen = new Pen(Color.Black, 2))
                {
                    g.DrawRectangle(pen, focus);
                }
            }
            g.SetClip(Rectangle.FromLTRB(fixedWidth, 0, this.ClientSize.Width, fixedHeight));
            foreach (int c in cols)
            {
                this.PaintCell(g, this.ScreenRect(0, c), 0, c, SystemColors.Control, true);
            }
            g.SetClip(Rectangle.FromLTRB(0, fixedHeight, fixedWidth, this.ClientSize.Height));
            foreach (int r in rows)
            {
                this.PaintCell(g, this.ScreenRect(r, 0), r, 0, SystemColors.Control, true);
            }
            g.ResetClip();
            this.PaintCell(g, new Rectangle(0, 0, fixedWidth, fixedHeight), 0, 0, SystemColors.Control, true);
        }

        private List<int> VisibleRows(int scrollY, int height)
        {
            List<int> rows = new List<int>();
            for (int r = 1, top = this.RowHeight(0); r < this.Rows && top - scrollY < height; top += this.RowHeight(r), r++)
            {
                if (top + this.RowHeight(r) - scrollY > 0)
                {
                    rows.Add(r);
                }
            }
            return rows;
        }

        private List<int> VisibleCols(int scrollX, int width)
        {
            List<int> cols = new List<int>();
            for (int c = 1, left = this.columnList[0].Width; c < this.Cols && left - scrollX < width; left += this.columnList[c].Width, c++)
            {
                if (left + this.columnList[c].Width - scrollX > 0)
                {
                    cols.Add(c);
                }
            }
            return cols;
        }

        private Rectangle SelectionArea()
        {
            return Rectangle.FromLTRB(Math.Min(this.anchorCol, this.activeCol), Math.Min(this.anchorRow, this.activeRow),
                Math.Max(this.anchorCol, this.activeCol) + 1, Math.Max(this.anchorRow, this.activeRow) + 1);
        }

        /// <summary>Draws one cell (or merged area) into rect: background, content, grid lines. Used on screen and on paper.</summary>
        internal void PaintCell(Graphics g, Rectangle rect, int row, int col, Color back, bool gridLines)
        {
            if (rect.Width <= 0 || rect.Height <= 0)
            {
                return;
            }
            using (SolidBrush brush = new SolidBrush(back))
            {
                g.FillRectangle(brush, rect);
            }
            CellData data = this.Data(row, col);
            string text = data == null ? "" : data.Text;
            Rectangle inner = Rectangle.Inflate(rect, -2, -1);
            CellTypeEnum type = row == 0 || col == 0 ? CellTypeEnum.TextBox : this.CellTypeOf(row, col);
            if (col == 0 && row > 0)
            {
                if (text == "" && this.DisplayRowNumber)
                {
                    text = row.ToString(CultureInfo.InvariantCulture);
                }
                if (this.DisplayRowArrow && row == this.activeRow && gridLines)
                {
                    int mid = rect.Top + rect.Height / 2;
                    g.FillPolygon(Brushes.Black, new[] { new Point(rect.Left + 3, mid - 4), new Point(rect.Left + 7, mid), new Point(rect.Left + 3, mid + 4) });
                }
            }
            if (type == CellTypeEnum.CheckBox)
            {
                bool value = new Cell(this, row, col).BooleanValue;
                Image image = value ? this.CheckedImage : this.UncheckedImage;
                Rectangle box = new Rectangle(rect.Left + (rect.Width - 13) / 2, rect.Top + (rect.Height - 13) / 2, 13, 13);
                if (image != null)
                {
                    g.DrawImage(image, box);
                }
                else
                {
                    ControlPaint.DrawCheckBox(g, box, value ? ButtonState.Checked | ButtonState.Flat : ButtonState.Flat);
                }
                text = "";
            }
            else if (type == CellTypeEnum.Button)
            {
                ControlPaint.DrawButton(g, Rectangle.Inflate(rect, -1, -1), ButtonState.Normal);
            }
            else if (type == CellTypeEnum.Barcode)
            {
                BarcodePainter.Draw(g, inner, text, this.BarcodeTypeOf(row, col), this.printerDots);
                text = "";
            }
            Image cellImage = data != null && data.ImageKey != null ? this.Images[data.ImageKey] : null;
            AlignmentEnum alignment = this.AlignmentOf(row, col);
            if (cellImage != null)
            {
                float scale = Math.Min(1f, Math.Min((float)inner.Width / cellImage.Width, (float)inner.Height / cellImage.Height));
                int w = (int)(cellImage.Width * scale), h = (int)(cellImage.Height * scale);
                int x = alignment == AlignmentEnum.CenterCenter || alignment == AlignmentEnum.CenterAcrossSelection ? inner.Left + (inner.Width - w) / 2
                    : alignment == AlignmentEnum.RightCenter ? inner.Right - w : inner.Left;
                int y = alignment == AlignmentEnum.TopLeft ? inner.Top : inner.Top + (inner.Height - h) / 2;
                g.DrawImage(cellImage, new Rectangle(x, y, w, h));
            }
            if (text != "" && cellImage == null)   // a cell's image takes its text's place (a label's QR image, its text the code)
            {
                Font font = this.FontOf(row, col);
                Color fore = data != null && !data.ForeColor.IsEmpty ? data.ForeColor : this.ForeColor;
                using (StringFormat format = Format(alignment, text, data != null && data.WrapText))
                using (SolidBrush brush = new SolidBrush(fore))
                {
                    g.DrawString(text, font, brush, inner, format);
                }
            }
            if (gridLines)
            {
                using (Pen pen = new Pen(row == 0 || col == 0 ? SystemColors.ControlDark : this.GridColor))
                {
                    g.DrawLine(pen, rect.Right - 1, rect.Top, rect.Right - 1, rect.Bottom - 1);
                    g.DrawLine(pen, rect.Left, rect.Bottom - 1, rect.Right - 1, rect.Bottom - 1);
                }
            }
            if (row == 0 && col == this.sortCol && this.AllowUserSort && gridLines)
            {
                int x = rect.Right - 12, mid = rect.Top + rect.Height / 2;
                Point[] arrow = this.sortOrder == SortEnum.Ascending
                    ? new[] { new Point(x, mid + 3), new Point(x + 8, mid + 3), new Point(x + 4, mid - 3) }
                    : new[] { new Point(x, mid - 3), new Point(x + 8, mid - 3), new Point(x + 4, mid + 3) };
                if (this.SortIndicatorStyle == SortIndicatorStyleEnum.SolidTriangle)
                {
                    g.FillPolygon(Brushes.DimGray, arrow);
                }
                else
                {
                    g.DrawPolygon(Pens.DimGray, arrow);
                }
            }
        }

        private static StringFormat Format(AlignmentEnum alignment, string text, bool wrap)
        {
            StringFormat format = new StringFormat();
            double number;
            bool numeric = double.TryParse(text, NumberStyles.Float, CultureInfo.CurrentCulture, out number);
            switch (alignment)
            {
                case AlignmentEnum.GeneralCenter:
                    format.Alignment = numeric ? StringAlignment.Far : StringAlignment.Near;
                    format.LineAlignment = StringAlignment.Center;
                    break;
                case AlignmentEnum.TopLeft:
                    format.Alignment = StringAlignment.Near;
                    format.LineAlignment = StringAlignment.Near;
                    break;
                case AlignmentEnum.GeneralLeft:
                case AlignmentEnum.LeftCenter:
                    format.Alignment = StringAlignment.Near;
                    format.LineAlignment = StringAlignment.Center;
                    break;
                case AlignmentEnum.RightCenter:
                    format.Alignment = StringAlignment.Far;
                    format.LineAlignment = StringAlignment.Center;
                    break;
                default:
                    format.Alignment = StringAlignment.Center;
                    format.LineAlignment = StringAlignment.Center;
                    break;
            }
            if (!wrap)
            {
                format.FormatFlags |= StringFormatFlags.NoWrap;
                format.Trimming = StringTrimming.EllipsisCharacter;
            }
            return format;
        }

        protected override void OnScroll(ScrollEventArgs se)
        {
            this.CommitEdit();
            base.OnScroll(se);
            this.Invalidate();
        }

        protected override void OnMouseWheel(MouseEventArgs e)
        {
            this.CommitEdit();
            base.OnMouseWheel(e);
            this.Invalidate();
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            this.Invalidate();
        }

        protected override void OnGotFocus(EventArgs e)
        {
            base.OnGotFocus(e);
            this.Invalidate();
        }

        protected override void OnLostFocus(EventArgs e)
        {
            base.OnLostFocus(e);
            this.Invalidate();
        }

        #endregion

        #region mouse and keyboard

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            this.Focus();
            int row, col;
            if (e.Button != MouseButtons.Left || !this.HitTest(e.Location, out row, out col))
            {
                return;
            }
            bool shift = (Control.ModifierKeys & Keys.Shift) != 0;
            if (row == 0 && col > 0)
            {
                if (this.AllowUserSort)
                {
                    this.CommitEdit();
                    this.sortOrder = this.sortCol == col && this.sortOrder == SortEnum.Ascending ? SortEnum.Descending : SortEnum.Ascending;
                    this.sortCol = col;
                    this.SortRows(1, this.LastDataRow(), 0, this.Cols - 1, col, false, this.sortOrder);
                }
                return;
            }
            if (col == 0 && row > 0)
            {
                if (this.MoveTo(row, 1, shift && this.rowSelect))
                {
                    this.anchorCol = this.Cols - 1;
                    this.rowSelect = true;
                    this.dragging = true;
                }
                return;
            }
            if (row == 0 || col == 0)
            {
                return;
            }
            Rectangle m = this.MergeAt(row, col);
            bool wasActive = m.Contains(this.activeCol, this.activeRow) && !shift;
            if (!this.MoveTo(m.Top, m.Left, shift))
            {
                return;
            }
            this.rowSelect = false;
            this.dragging = true;
            CellTypeEnum type = this.CellTypeOf(m.Top, m.Left);
            if (type == CellTypeEnum.CheckBox && !this.Locked)
            {
                this.ToggleCheck(m.Top, m.Left);
            }
            else if (type == CellTypeEnum.Button)
            {
                this.RaiseButtonClick();
            }
            else if (wasActive && type == CellTypeEnum.ComboBox)
            {
                this.BeginEdit(null);
            }
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            int row, col;
            if (this.dragging && e.Button == MouseButtons.Left && this.HitTest(e.Location, out row, out col) && row > 0 && col > 0)
            {
                if (this.rowSelect)
                {
                    this.anchorRow = row;
                }
                else if (row != this.anchorRow || col != this.anchorCol)
                {
                    this.anchorRow = row;
                    this.anchorCol = col;
                }
                this.Invalidate();
            }
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            this.dragging = false;
        }

        protected override void OnDoubleClick(EventArgs e)
        {
            base.OnDoubleClick(e);
            CellTypeEnum type = this.CellTypeOf(this.activeRow, this.activeCol);
            if (type != CellTypeEnum.CheckBox && type != CellTypeEnum.Button)
            {
                this.BeginEdit(null);
            }
        }

        protected override bool IsInputKey(Keys keyData)
        {
            switch (keyData & Keys.KeyCode)
            {
                case Keys.Up:
                case Keys.Down:
                case Keys.Left:
                case Keys.Right:
                case Keys.Tab:
                case Keys.Enter:
                    return true;
            }
            return base.IsInputKey(keyData);
        }

        /// <summary>Letters typed on the grid start an edit: they are not the form's menu mnemonics.</summary>
        protected override bool IsInputChar(char charCode)
        {
            return true;
        }

        /// <summary>Tab in the open editor moves to the next cell (a single-line TextBox takes no Tab, even with AcceptsTab):
        /// it does not move the focus out of the grid.</summary>
        protected override bool ProcessDialogKey(Keys keyData)
        {
            if (this.editor != null && (keyData & Keys.KeyCode) == Keys.Tab)
            {
                this.EditorKeyDown(this.editor, new KeyEventArgs(keyData));
                return true;
            }
            return base.ProcessDialogKey(keyData);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            int row = this.activeRow, col = this.activeCol;
            switch (e.KeyCode)
            {
                case Keys.Up: this.MoveTo(row - 1 < 1 ? 1 : row - 1, col, e.Shift); break;
                case Keys.Down:
                case Keys.Enter: this.MoveTo(row + 1, col, e.Shift && e.KeyCode == Keys.Down); break;
                case Keys.Left: this.MoveTo(row, col - 1 < 1 ? 1 : col - 1, e.Shift); break;
                case Keys.Right:
                case Keys.Tab: this.MoveTo(row, col + 1, e.Shift && e.KeyCode == Keys.Right); break;
                case Keys.F2: this.BeginEdit(null); break;
                case Keys.Space:
                    if (this.CellTypeOf(row, col) == CellTypeEnum.CheckBox && !this.Locked)
                    {
                        this.ToggleCheck(row, col);
                        e.SuppressKeyPress = true;
                    }
                    break;
                case Keys.Delete: this.DeleteKey(); e.Handled = true; return;
                case Keys.C when e.Control:
                    this.Selection.CopyData();
                    e.SuppressKeyPress = true;
                    return;
                case Keys.V when e.Control:
                    if (this.AllowUserPaste != ClipboardDataEnum.None && !this.Locked)
                    {
                        this.Selection.PasteData();
                    }
                    e.SuppressKeyPress = true;
                    return;
                default:
                    return;
            }
            this.rowSelect = false;
            e.Handled = true;
        }

        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            base.OnKeyPress(e);
            if (e.Handled || char.IsControl(e.KeyChar) || e.KeyChar == ' ' && this.CellTypeOf(this.activeRow, this.activeCol) == CellTypeEnum.CheckBox)
            {
                return;
            }
            e.Handled = true;
            if (this.MaskAllows(this.activeCol, "", e.KeyChar))
            {
                this.BeginEdit(e.KeyChar.ToString());
            }
        }

        private void DeleteKey()
        {
            if (this.Locked)
            {
                return;
            }
            Rectangle area = this.SelectionArea();
            if (this.rowSelect)
            {
                if (this.RaiseBeforeUserDeleteRow())
                {
                    this.DeleteRows(area.Top, area.Bottom - 1);
                }
                return;
            }
            new Range(this, area.Top, area.Left, area.Bottom - 1, area.Right - 1).ClearText();
        }

        private void ToggleCheck(int row, int col)
        {
            this.SetText(row, col, new Cell(this, row, col).BooleanValue ? "False" : "True");
        }

        /// <summary>Last row holding data: the new-row of a bound grid is left out of user sorts.</summary>
        private int LastDataRow()
        {
            return this.allowAddNew && this.Rows > 1 && this.rowList[this.Rows - 1].DataRow == null ? this.Rows - 2 : this.Rows - 1;
        }

        #endregion

        #region editor

        /// <summary>True if the column's mask lets ch be typed after text.</summary>
        private bool MaskAllows(int col, string text, char ch)
        {
            ColumnData column = this.columnList[col];
            if (column.Mask != MaskEnum.NumericInteger)
            {
                return true;
            }
            if (char.IsDigit(ch) || ch == '-' && text.Length == 0)
            {
                return true;
            }
            string point = CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;
            if (column.DecimalLength > 0 && point.IndexOf(ch) >= 0 && !text.Contains(point))
            {
                return true;
            }
            this.RaiseMaskError(col);
            return false;
        }

        private void BeginEdit(string initial)
        {
            int row = this.activeRow, col = this.activeCol;
            if (this.Locked || row < 1 || col < 1 || this.editor != null)
            {
                return;
            }
            CellTypeEnum type = this.CellTypeOf(row, col);
            if (type == CellTypeEnum.CheckBox || type == CellTypeEnum.Button)
            {
                return;
            }
            if (type == CellTypeEnum.ComboBox)
            {
                if (this.comboEditor == null)
                {
                    this.comboEditor = new ComboBox { DropDownStyle = ComboBoxStyle.DropDown, Visible = false };
                    this.comboEditor.KeyDown += this.EditorKeyDown;
                    this.comboEditor.Leave += (s, e) => { if (this.editor == this.comboEditor) this.CommitEdit(); };
                }
                this.comboEditor.Items.Clear();
                this.comboEditor.Items.AddRange(Enumerable.Range(1, this.Rows - 1).Select(r => this.GetText(r, col))
                    .Where(t => t != "").Distinct().OrderBy(t => t).ToArray<object>());
                this.editor = this.comboEditor;
            }
            else
            {
                if (this.textEditor == null)
                {
                    this.textEditor = new TextBox { BorderStyle = BorderStyle.None, Visible = false };
                    this.textEditor.KeyDown += this.EditorKeyDown;
                    this.textEditor.KeyPress += (s, e) =>
                    {
                        if (!char.IsControl(e.KeyChar) && !this.MaskAllows(this.editCol, this.textEditor.Text.Remove(this.textEditor.SelectionStart, this.textEditor.SelectionLength), e.KeyChar))
                        {
                            e.Handled = true;
                        }
                    };
                    this.textEditor.Leave += (s, e) => { if (this.editor == this.textEditor) this.CommitEdit(); };
                }
                this.editor = this.textEditor;
            }
            this.editRow = row;
            this.editCol = col;
            this.ScrollToCell(row, col);
            Rectangle rect = this.ScreenRect(row, col);
            this.editor.Font = this.FontOf(row, col);
            this.editor.Bounds = new Rectangle(rect.Left + 1, rect.Top + 1, Math.Max(rect.Width - 2, 20), Math.Max(rect.Height - 2, 12));
            this.editor.Text = initial ?? this.GetText(row, col);
            this.Controls.Add(this.editor);
            this.editor.Visible = true;
            this.editor.Focus();
            if (this.editor == this.textEditor)
            {
                this.textEditor.SelectionStart = this.textEditor.Text.Length;
            }
            else
            {
                this.comboEditor.SelectionStart = this.comboEditor.Text.Length;   // the letter that began the edit stays
            }
        }

        private void EditorKeyDown(object sender, KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                case Keys.Escape:
                    this.CancelEdit();
                    break;
                case Keys.Enter:
                    this.CommitEdit();
                    this.MoveTo(this.activeRow + 1, this.activeCol, false);
                    break;
                case Keys.Tab:
                    this.CommitEdit();
                    this.MoveTo(this.activeRow, this.activeCol + 1, false);
                    break;
                case Keys.Up:
                case Keys.Down:
                    if (sender == this.comboEditor && this.comboEditor.DroppedDown)
                    {
                        return;
                    }
                    this.CommitEdit();
                    this.MoveTo(Math.Max(1, this.activeRow + (e.KeyCode == Keys.Up ? -1 : 1)), this.activeCol, false);
                    break;
                case Keys.Left:
                case Keys.Right:
                    // inside the text the caret moves; at its start (Left) or end (Right) the arrow leaves the cell
                    if (sender != this.textEditor || this.textEditor.SelectionLength > 0
                        || this.textEditor.SelectionStart != (e.KeyCode == Keys.Left ? 0 : this.textEditor.TextLength))
                    {
                        return;
                    }
                    this.CommitEdit();
                    this.MoveTo(this.activeRow, Math.Max(1, this.activeCol + (e.KeyCode == Keys.Left ? -1 : 1)), false);
                    break;
                default:
                    return;
            }
            e.Handled = true;
            e.SuppressKeyPress = true;
        }

        private void CancelEdit()
        {
            Control open = this.editor;
            this.editor = null;
            if (open != null)
            {
                this.CloseEditor(open);
            }
        }

        /// <summary>Takes the editor out of the grid, the keyboard back to the grid if the editor had it.</summary>
        private void CloseEditor(Control open)
        {
            // decided first: removing the editor moves the focus; removed, not only hidden, since Mono's ContainerControl
            // keeps a hidden child as its ActiveControl (null is not taken) and hands the grid's focus on to it
            bool focused = this.ContainsFocus;
            open.Visible = false;
            this.Controls.Remove(open);
            if (focused)
            {
                this.Focus();
            }
        }

        /// <summary>Writes the open editor's text into its cell and closes it.</summary>
        internal void CommitEdit()
        {
            Control open = this.editor;
            if (open == null)
            {
                return;
            }
            this.editor = null;
            string text = open.Text;
            this.CloseEditor(open);
            if (this.editRow < this.Rows && this.editCol < this.Cols)
            {
                try
                {
                    this.SetText(this.editRow, this.editCol, text);
                }
                catch (Exception ex) when (ex is FormatException || ex is InvalidCastException || ex is OverflowException)
                {
                    this.RaiseMaskError(this.editCol);
                }
            }
        }

        /// <summary>The editors are the grid's children only while open: disposed with the grid.</summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                this.textEditor?.Dispose();
                this.comboEditor?.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion
    }
}
