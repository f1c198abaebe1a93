/*
 * Handles the editing commands for the two grids on the first tab: copy, paste, moving a row up or
 * down, inserting, deleting and clearing rows. Each command picks sourceGrid or InfoGrid by
 * comparing the name of GridSplit's active control with string-table entries, and does nothing
 * when the active control matches neither. Changes to sourceGrid cells feed a per-row calculation
 * of perimeter and area from columns 1 to 3. UpdateTotals rescans the whole of sourceGrid and
 * writes the row count and the quantity, perimeter and area totals to the status labels.
 */
using System;
using System.Data;
using System.Text;
using System.Windows.Forms;
using Gma.QrCodeNet.Encoding;
using Gma.QrCodeNet.Encoding.Windows.Render;
using System.Management;
using FlexCell;
using System.Drawing.Printing;

namespace LabelPrinting
{
	internal partial class MainForm : Form
	{
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void CopySelection(object sender, EventArgs e)
		{
            // Stays null when a tab other than the first is selected, so the check below turns the
            // command into a no-op there.
            Grid @this = null;

            if (MainTabControl.SelectedIndex == 0)
            {
                if (GridSplit.ActiveControl.Name == Resources2.StringTable.GetString(30512))
                {
                    @this = sourceGrid;
                }
                else if (GridSplit.ActiveControl.Name == Resources2.StringTable.GetString(30532))
                {
                    @this = InfoGrid;
                }
                else
                {
                    return;
                }
            }
            if (@this == null)
            {
                return;
            }
            @this.Selection.CopyData();
		}

        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void PasteSelection(object sender, EventArgs e)
		{
            // Unlike copy, this checks for a null active control before reading its name.
            if (MainTabControl.SelectedIndex != 0 || GridSplit.ActiveControl == null)
            {
                return;
            }

            if (GridSplit.ActiveControl.Name == Resources2.StringTable.GetString(30554))
            {
                Grid @this = sourceGrid;
                try
                {
                    string s = Clipboard.GetText();
                    if(string.IsNullOrEmpty(s))
                    {
                        return;
                    }
                    // Each clipboard line becomes one grid row, so the line count decides how many
                    // rows the paste needs from the active row downward.
                    string[] row_arrs = s.Split(new char[] { '\n' });
                    // Rows missing below the active row. For example, 3 lines pasted at active row
                    // 5 of a 6-row grid gives 3 + 5 - 6 = 2, so two rows are inserted at the
                    // active row before pasting. A zero or negative result means the grid already
                    // has room.
                    int insert_count = row_arrs.Length + @this.ActiveCell.Row - @this.Rows;
                    if (insert_count > 0)
                    {
                        @this.InsertRow(@this.ActiveCell.Row, insert_count);
                    }
                    @this.Selection.PasteData();
                }
                catch (Exception ex)
                {
                    // Any failure in reading the clipboard, inserting or pasting is shown to the
                    // user in full rather than passed on to the caller.
                    MessageBox.Show(ex.ToString());
                }
            }
            else if (GridSplit.ActiveControl.Name == Resources2.StringTable.GetString(30574))
            {
                // The info grid gets no rows inserted, so a paste can only fill rows that already
                // exist there.
                InfoGrid.Selection.PasteData();
            }
        }

        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void MoveRowDown(object sender, EventArgs e)
        {
            if (MainTabControl.SelectedIndex != 0)
            {
                return;
            }

            Grid @this;
            if (GridSplit.ActiveControl.Name == Resources2.StringTable.GetString(30596))
            {
                @this = sourceGrid;
            }
            else if (GridSplit.ActiveControl.Name == Resources2.StringTable.GetString(30616))
            {
                @this = InfoGrid;
            }
            else
            {
                return;
            }


            // 交换向下
            int row = @this.ActiveCell.Row;
            // The last row has nothing below it, so the command does nothing there.
            if (row != @this.Rows - 1)
            {
                // Holds columns 1 through Cols-1 at index col-1. Column 0 is neither saved nor
                // swapped, so it keeps its place while the rest of the row moves.
                string[] temp_col = new string[@this.Cols - 2 + 1];
                string[] col2 = new string[@this.Cols - 2 + 1];


                // 保存
                for (int col = 1; col <= @this.Cols - 1; ++col)
                {
                    // Both rows are read in full before any cell is written. Writing straight
                    // across would overwrite one row before it was copied.
                    temp_col[col - 1] = @this.Cell(row, col).Text;
                    col2[col - 1]     = @this.Cell(row + 1, col).Text;
                }

                // 交换
                for (int col = 1; col <= @this.Cols - 1; ++col) 
                {
                    @this.Cell(row, col).Text     = col2[col - 1];
                    @this.Cell(row + 1, col).Text = temp_col[col - 1];
                }

                // Focus follows the moved row, so pressing the command again keeps moving the same
                // row down, in the same column.
                @this.Cell(row + 1, @this.ActiveCell.Col).SetFocus();
            }
        }

        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void MoveRowUp(object sender, EventArgs e)
        {
            if (MainTabControl.SelectedIndex != 0)
            {
                return;
            }

            Grid @this;
            if (GridSplit.ActiveControl.Name == Resources2.StringTable.GetString(30638))
            {
                @this = sourceGrid;
            }
            else if (GridSplit.ActiveControl.Name == Resources2.StringTable.GetString(30658))
            {
                @this = InfoGrid;
            }
            else
            {
                return;
            }


            int row = @this.ActiveCell.Row;
            // Row 1 is the first data row, so the command only works from row 2 down.
            if (row > 1)
            {
                string[] temp_col = new string[@this.Cols - 2 + 1];
                string[] col2 = new string[@this.Cols - 2 + 1];

                // 保存
                for (int col = 1; col <= @this.Cols - 1; ++col)
                {
                    temp_col[col - 1] = @this.Cell(row, col).Text;
                    col2[col - 1] = @this.Cell(row - 1, col).Text;
                }

                // 交换
                for (int col = 1; col <= @this.Cols - 1; ++col) 
                {
                    @this.Cell(row, col).Text = col2[col - 1];
                    @this.Cell(row - 1, col).Text = temp_col[col - 1];
                }

                // Focus moves up with the row, so repeated presses carry it further up.
                @this.Cell(row - 1, @this.ActiveCell.Col).SetFocus();
            }
        }

        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void InsertRowClick(object sender, EventArgs e)
		{
            if (MainTabControl.SelectedIndex != 0)
            {
                return;
            }

            Grid @this;
            if (GridSplit.ActiveControl.Name == Resources2.StringTable.GetString(30680))
            {
                @this = sourceGrid;
                // The source grid inserts through its current selection, while the info grid below
                // inserts exactly one row at the active cell.
                @this.Selection.InsertRows();
            }
            else if (GridSplit.ActiveControl.Name == Resources2.StringTable.GetString(30700))
            {
                @this = InfoGrid;
                @this.InsertRow(@this.ActiveCell.Row, 1);
            }
		}
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void DeleteRowClick(object sender, EventArgs e)
		{
            if (MainTabControl.SelectedIndex != 0)
            {
                return;
            }

            if (GridSplit.ActiveControl.Name == Resources2.StringTable.GetString(30722))
            {
                // The deleted rows may have held quantities and sizes, so the totals are
                // recomputed straight after.
                sourceGrid.Selection.DeleteByRow();
                UpdateTotals();
            }
            else if (GridSplit.ActiveControl.Name == Resources2.StringTable.GetString(30742))
            {
                Grid @this = InfoGrid;
                // Only the row holding the active cell is removed, whatever the selection covers.
                @this.Row(@this.ActiveCell.Row).Delete();
            }
		}
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void ClearRows(object sender, EventArgs e)
		{
            if(MainTabControl.SelectedIndex != 0)
            {
                return;
            }


            Grid @this;
            if (GridSplit.ActiveControl.Name == Resources2.StringTable.GetString(30764))
            {
                @this = sourceGrid;
            }
            else if (GridSplit.ActiveControl.Name == Resources2.StringTable.GetString(30784))
            {
                @this = InfoGrid;
            }
            else
            {
                return;
            }

            int rows = @this.Rows;
            @this.AutoRedraw = false;
            // Cutting the grid down to its first row drops every data row, and restoring the old
            // count brings back the same number of empty rows. Redraw is switched off so the grid
            // is repainted once, at the end.
            @this.Rows = 1;
            @this.Rows = rows;
            @this.AutoRedraw = true;
            @this.Refresh();
            @this.Cell(1, 1).SetFocus();
            // Always recomputes from sourceGrid, even when the info grid was the one cleared.
            this.UpdateTotals();
        }

        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void OnCellChanged(object sender, Grid.CellChangeEventArgs e)
        {
            // Every change is applied to sourceGrid, no matter which grid raised the event.
            Grid @this = sourceGrid;
            // A quantity edit in column 3 updates the totals, except on the grid's last row.
            if (e.Row >= 1 && e.Row < @this.Rows - 1)
            {
                if (e.Col == 3)
                {
                    this.UpdateTotals();
                }
            }

            if (e.Row >= 1)
            {
                if (@this.Cell(e.Row, 1).Text != "" && @this.Cell(e.Row, 2).Text != "" && @this.Cell(e.Row, 3).Text != "")
                {
                    float length = @this.Cell(e.Row, 1).LongValue;
                    float width = @this.Cell(e.Row, 2).LongValue;
                    float quantity = @this.Cell(e.Row, 3).LongValue;

                    // Length and width are divided by 1000 before use. For example, length 1200,
                    // width 800 and quantity 5 give a perimeter of (1.2 + 0.8) × 2 × 5 = 20 and an
                    // area of 1.2 × 0.8 × 5 = 4.8.
                    float circumference   = (length / 1000.0f + width / 1000.0f) * 2.0f * quantity;
                    float area = (length / 1000.0f) * (width / 1000.0f) * quantity;

                    @this.Cell(e.Row, 8).Text = circumference.ToString(Resources2.StringTable.GetString(30806));
                    @this.Cell(e.Row, 9).Text = area.ToString(Resources2.StringTable.GetString(30820));
                }
            }

            // Check columns 10, 11 and 12 scale the quantity by 2, 3 and 4 each time they are
            // toggled.
            if (e.Row >= 1 && e.Col == 10)
            {
                ScaleQuantity(e.Row, e.Col, 2);
            }
            if (e.Row >= 1 && e.Col == 11)
            {
                ScaleQuantity(e.Row, e.Col, 3);
            }
            if (e.Row >= 1 && e.Col == 12)
            {
                ScaleQuantity(e.Row, e.Col, 4);
            }
        }
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void ScaleQuantity(int row, int col, int factor)
        {
            // An empty quantity is left alone. A non-integer quantity makes int.Parse throw a
            // FormatException.
            if (sourceGrid.Cell(row, 3).Text != "")
            {
                if (sourceGrid.Cell(row, col).BooleanValue)
                {
                    // When the cell reads as checked, the quantity is multiplied. When it reads as
                    // unchecked, the quantity is divided with integer division, which truncates:
                    // 21 checked by 3 and then unchecked gives back 7, but 7 unchecked by 2 gives
                    // 3.
                    sourceGrid.Cell(row, 3).Text = (int.Parse(sourceGrid.Cell(row, 3).Text) * factor).ToString();
                }
                else
                {
                    sourceGrid.Cell(row, 3).Text = (int.Parse(sourceGrid.Cell(row, 3).Text) / factor).ToString();
                }
            }
        }
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void UpdateTotals()
        {
            /*
             * 统计件数、总量
             */

            long num_totlen = 0;
            long qty_totlen = 0;
            float circumference_totlen = 0.0f;
            float area_totlen = 0.0f;
            {
                Grid @this = sourceGrid;
                // Walks every row from 1 up to but not including Rows. A row counts toward the row
                // and quantity totals when its column 3 has text.
                for (int i = 1; i < @this.Rows; ++i)
                {
                    if (@this.Cell(i, 3).Text != "")
                    {
                        ++num_totlen;
                        qty_totlen += sourceGrid.Cell(i, 3).LongValue;
                        // Column 7 of each counted row is set to a fixed string-table value, which
                        // replaces whatever that cell held before.
                        @this.Cell(i, 7).Text = Resources2.StringTable.GetString(30834);
                    }

                    if (@this.Cell(i, 1).Text != "" && @this.Cell(i, 2).Text != "" && @this.Cell(i, 3).Text != "")
                    {
                        float length = @this.Cell(i, 1).LongValue;
                        float width = @this.Cell(i, 2).LongValue;
                        float quantity = @this.Cell(i, 3).LongValue;

                        float circumference =  ( length / 1000.0f +  width / 1000.0f) * 2.0f * quantity;
                        float area          =  ( length / 1000.0f) * ( width / 1000.0f) * quantity;

                        // The per-row value is formatted and parsed back before it is added. The
                        // total therefore sums the figures as they are formatted rather than the
                        // raw floats.
                        circumference_totlen = circumference_totlen + float.Parse(circumference.ToString(Resources2.StringTable.GetString(30846)));
                        area_totlen = area_totlen + float.Parse(area.ToString(Resources2.StringTable.GetString(30860)));
                        @this.Cell(i, 8).Text = circumference.ToString(Resources2.StringTable.GetString(30874));
                        @this.Cell(i, 9).Text = area.ToString(Resources2.StringTable.GetString(30888));
                    }
                }
            }

            // 统计显示
            PerimeterTotalLabel.Text= circumference_totlen.ToString();
            // ReportStatusLabel3 displays the area total.
            ReportStatusLabel3.Text = area_totlen.ToString();

            QuantityTotalLabel.Text = qty_totlen.ToString(); ;
            RowCountLabel.Text = num_totlen.ToString();
        }

        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void ToggleCheckColumn(object sender, MouseEventArgs e)
        {
            Grid @this = sourceGrid;

            // Acts only on a left click while the active cell is in column 7, the column that
            // UpdateTotals fills.
            bool c = (e.Button == MouseButtons.Left && @this.ActiveCell.Col == 7) ? true : false;
            if(c)
            {
                // Works down from row 1 and stops at the first row whose column 1 is empty. Rows
                // below a gap are never toggled.
                for (int i = 1; i < @this.Rows; ++i)
                {
                    if (@this.Cell(i,1) == null ||  @this.Cell(i, 1).Text == "") 
                    {
                        return;
                    }

                    // Flips each row's column 7 between two string-table values, chosen by how the
                    // cell currently reads as a boolean.
                    if (@this.Cell(i, 7).BooleanValue)
                    {
                        @this.Cell(i, 7).Text = Resources2.StringTable.GetString(30902);
                    }
                    else
                    {
                        @this.Cell(i, 7).Text = Resources2.StringTable.GetString(30916);
                    }
                }
            }
        }

        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void OnCalculateClick(object sender, Grid.ButtonClickEventArgs e)
        {
            // Forwards a button click inside the grid to CalculateButton, so both paths run that
            // button's own Click handler.
            CalculateButton.PerformClick();
        }

        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void OnNoOpClick(object sender, EventArgs e)
        {
        }

        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void OpenSheetManager(object sender, EventArgs e)
        {
            VelvoLix.SheetManage frm = new VelvoLix.SheetManage();
            frm.Owner = this;
            // Opens modally, owned by this form. It is disposed once it closes, because a form
            // shown with ShowDialog is not disposed automatically.
            frm.ShowDialog();
            frm.Dispose();
        }
	}
}
