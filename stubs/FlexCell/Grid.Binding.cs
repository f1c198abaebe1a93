// Stands in for FlexCell.Grid (a commercial grid control, not served): binding to a table of a DataSet.
// Each grid row keeps its DataRow; a column shows the field its DataPropertyName names, and edits are written back.
using System;
using System.Data;
using System.Globalization;

namespace FlexCell
{
    public partial class Grid
    {
        private DataTable boundTable;
        private bool allowAddNew;

        /// <summary>
        /// Shows the table dataMember of dataSource (a DataSet, or a DataTable). Its fields fill the columns from
        /// firstColumn on, until DataPropertyName says otherwise; with allowAddNew a last empty row takes new records.
        /// </summary>
        public void SetDataBinding(object dataSource, string dataMember, bool allowAddNew, int firstColumn)
        {
            DataSet dataSet = dataSource as DataSet;
            this.boundTable = dataSet != null ? dataSet.Tables[dataMember] : dataSource as DataTable;
            this.allowAddNew = allowAddNew;
            if (this.boundTable == null)
            {
                throw new ArgumentException("No table " + dataMember + " to bind to.");
            }
            bool saved = this.autoRedraw;
            this.autoRedraw = false;
            int needed = firstColumn + this.boundTable.Columns.Count;
            if (this.Cols < needed)
            {
                this.Cols = needed;
            }
            for (int c = firstColumn; c < this.Cols && c - firstColumn < this.boundTable.Columns.Count; c++)
            {
                DataColumn field = this.boundTable.Columns[c - firstColumn];
                this.columnList[c].DataPropertyName = field.ColumnName;
            }
            this.rowList.RemoveRange(1, this.rowList.Count - 1);
            foreach (DataRow dataRow in this.boundTable.Rows)
            {
                if (dataRow.RowState != DataRowState.Deleted)
                {
                    RowData row = this.NewRow();
                    row.DataRow = dataRow;
                    this.rowList.Add(row);
                }
            }
            this.EnsureNewRow();
            for (int c = 1; c < this.Cols; c++)
            {
                this.LoadBoundColumn(c);
            }
            this.ClampActiveCell();
            this.autoRedraw = saved;
            this.Redraw();
        }

        /// <summary>Closes the cell editor and ends the edit of the current record.</summary>
        public void EndCurrentEdit()
        {
            this.CommitEdit();
            DataRow dataRow = this.rowList[this.activeRow].DataRow;
            if (dataRow != null && dataRow.RowState != DataRowState.Deleted)
            {
                dataRow.EndEdit();
            }
        }

        /// <summary>Fills column col from the bound field it names (header and cells).</summary>
        internal void LoadBoundColumn(int col)
        {
            if (this.boundTable == null)
            {
                return;
            }
            DataColumn field = this.BoundField(col);
            if (field == null)
            {
                return;
            }
            this.DataForWrite(0, col).Text = field.ColumnName;
            if (field.DataType == typeof(bool) || this.columnList[col].CellType == CellTypeEnum.CheckBox)
            {
                this.columnList[col].CellType = field.DataType == typeof(bool) ? CellTypeEnum.CheckBox : CellTypeEnum.TextBox;
            }
            for (int r = 1; r < this.Rows; r++)
            {
                DataRow dataRow = this.rowList[r].DataRow;
                if (dataRow != null && dataRow.RowState != DataRowState.Deleted)
                {
                    object value = dataRow[field];
                    this.DataForWrite(r, col).Text = value == DBNull.Value ? "" : Convert.ToString(value, CultureInfo.CurrentCulture);
                }
            }
            this.Redraw();
        }

        private DataColumn BoundField(int col)
        {
            string name = this.columnList[col].DataPropertyName;
            return name != "" && this.boundTable.Columns.Contains(name) ? this.boundTable.Columns[name] : null;
        }

        /// <summary>Writes a cell's new text to its record; text typed in the new-row starts a new record.</summary>
        internal void WriteThrough(int row, int col, string text)
        {
            if (this.boundTable == null || row < 1)
            {
                return;
            }
            DataColumn field = this.BoundField(col);
            if (field == null)
            {
                return;
            }
            RowData rowData = this.rowList[row];
            if (rowData.DataRow == null)
            {
                if (!this.allowAddNew || row != this.Rows - 1)
                {
                    return;
                }
                rowData.DataRow = this.boundTable.NewRow();
                this.boundTable.Rows.Add(rowData.DataRow);
                this.EnsureNewRow();
            }
            rowData.DataRow[field] = text == "" ? DBNull.Value
                : field.DataType == typeof(bool) ? (object)FlexCell.Cell.ToBoolean(text)
                : Convert.ChangeType(text, field.DataType, CultureInfo.CurrentCulture);
        }

        /// <summary>Keeps one empty row at the end of a grid bound with allowAddNew.</summary>
        private void EnsureNewRow()
        {
            if (this.boundTable != null && this.allowAddNew && (this.Rows < 2 || this.rowList[this.Rows - 1].DataRow != null))
            {
                this.rowList.Add(this.NewRow());
                this.Redraw();
            }
        }
    }
}
