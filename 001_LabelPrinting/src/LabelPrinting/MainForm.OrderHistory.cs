/*
 * Fills HistoryGrid with a table built from a database query, and lets the user remove rows from
 * that grid. GenerateReport first checks a configuration value and that ResultsDataGrid has a
 * selection. It then runs a query formatted with the number in QuantityLabel. For each result row
 * whose first pair of numeric fields gives a positive difference, it builds a new row from three
 * sources: database fields, cells of the current ResultsDataGrid row, and two cells of the first
 * checked InfoGrid row. After binding, it hides, renames, locks and sizes columns, then calls
 * RecalculateRowTotals. RemoveSelectedRows deletes whichever of those HistoryGrid rows are
 * selected.
 */
using Configuration;
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.Data;
using System.Data.SqlClient;
using System.Windows.Forms.VisualStyles;
using FlexCell;
using System.Runtime.CompilerServices;

namespace LabelPrinting
{
    partial class MainForm : Form
    {
        /// <summary>
        /// Event handler that rebuilds HistoryGrid's contents from scratch each time it runs; any
        /// rows previously shown are replaced by the new DataSource.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void GenerateReport(object sender, EventArgs e)
        {
            // When the seventh configuration value equals this string-table entry, a warning is
            // shown and the method returns before touching any grid.
            if (configValues[6] == Resources2.StringTable.GetString(40914))
            {
                MessageBox.Show(Resources2.StringTable.GetString(40928), Resources2.StringTable.GetString(40952), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return;
            }
            // At least one ResultsDataGrid row must be selected, but the values copied later are
            // read from CurrentRow, not from SelectedRows.
            if (this.ResultsDataGrid.SelectedRows.Count <= 0)
            {
                MessageBox.Show(Resources2.StringTable.GetString(40964), Resources2.StringTable.GetString(40986));
                return;
            }
            // The new-row placeholder and row headers are turned off before binding, so the bound
            // grid shows only the built rows.
            this.HistoryGrid.AllowUserToAddRows = false;
            this.HistoryGrid.RowHeadersVisible = false;
            // int.Parse throws a FormatException if QuantityLabel does not hold an integer, so no
            // query runs in that case.
            string strSQL = string.Format(Resources2.StringTable.GetString(40998), int.Parse(this.QuantityLabel.Text));
            DataTable dataTable = Database.QueryTable(strSQL, Resources2.StringTable.GetString(41262));
            // Nineteen columns are added by name only, so each is string-typed; the grid columns
            // created on binding take these names.
            DataTable dataTable2 = new DataTable();
            dataTable2.Columns.Add(Resources2.StringTable.GetString(41282));
            dataTable2.Columns.Add(Resources2.StringTable.GetString(41298));
            dataTable2.Columns.Add(Resources2.StringTable.GetString(41318));
            dataTable2.Columns.Add(Resources2.StringTable.GetString(41340));
            dataTable2.Columns.Add(Resources2.StringTable.GetString(41358));
            dataTable2.Columns.Add(Resources2.StringTable.GetString(41372));
            dataTable2.Columns.Add(Resources2.StringTable.GetString(41386));
            dataTable2.Columns.Add(Resources2.StringTable.GetString(41406));
            dataTable2.Columns.Add(Resources2.StringTable.GetString(41418));
            dataTable2.Columns.Add(Resources2.StringTable.GetString(41440));
            dataTable2.Columns.Add(Resources2.StringTable.GetString(41464));
            dataTable2.Columns.Add(Resources2.StringTable.GetString(41486));
            dataTable2.Columns.Add(Resources2.StringTable.GetString(41494));
            dataTable2.Columns.Add(Resources2.StringTable.GetString(41510));
            dataTable2.Columns.Add(Resources2.StringTable.GetString(41526));
            dataTable2.Columns.Add(Resources2.StringTable.GetString(41538));
            dataTable2.Columns.Add(Resources2.StringTable.GetString(41550));
            dataTable2.Columns.Add(Resources2.StringTable.GetString(41560));
            dataTable2.Columns.Add(Resources2.StringTable.GetString(41570));
            // Both stay empty strings if no InfoGrid row is checked, and the rows built below then
            // carry empty values for them.
            string text = "";
            string text2 = "";
            // Starts at row 1, skipping row 0; column 7 is read as a checkbox and the loop stops
            // at the first checked row, so later checked rows are ignored.
            for (int i = 1; i < this.InfoGrid.Rows; i++)
            {
                if (this.InfoGrid.Cell(i, 7).BooleanValue)
                {
                    text = this.InfoGrid.Cell(i, 1).Text;
                    text2 = this.InfoGrid.Cell(i, 8).Text;
                    break;
                }
            }
			// Each query row is tested on its own; rows failing the test below are simply left out
			// of dataTable2.
			for (int j = 0; j < dataTable.Rows.Count; j++)
			{
                string num;
                // An empty field, which includes a database null since its ToString is empty,
                // falls back to a default from the string table; int.Parse below throws if the
                // chosen text is not an integer.
                if (dataTable.Rows[j][Resources2.StringTable.GetString(41588)].ToString() != "")
                {
                    num = dataTable.Rows[j][Resources2.StringTable.GetString(41608)].ToString();
                }
                else
                {
                    num = Resources2.StringTable.GetString(41628);
                }

                int num1 =int.Parse(num);
                string num2;
                // Same empty-field fallback, applied to the second operand of the filter
                // difference.
                if (dataTable.Rows[j][Resources2.StringTable.GetString(41634)].ToString() != "")
                {
                    num2 = dataTable.Rows[j][Resources2.StringTable.GetString(41656)].ToString();
                }
                else
                {
                    num2 = Resources2.StringTable.GetString(41678);
                }

                // Only a positive difference keeps the row: with 5 and 3 the difference is 2 and
                // the row is added, with 3 and 3 it is 0 and the row is skipped.
                if (num1 - int.Parse(num2) > 0)
				{
					DataRow dataRow = dataTable2.NewRow();
					dataRow[Resources2.StringTable.GetString(41684)] = dataTable.Rows[j][Resources2.StringTable.GetString(41700)].ToString();
					// These cells come from ResultsDataGrid's current row, so every row added in
					// this loop gets the same values for them.
					dataRow[Resources2.StringTable.GetString(41716)] = this.ResultsDataGrid.CurrentRow.Cells[Resources2.StringTable.GetString(41736)].Value.ToString();
					// Values from the checked InfoGrid row found above, shared by all rows added
					// in this loop.
					dataRow[Resources2.StringTable.GetString(41756)] = text;
					dataRow[Resources2.StringTable.GetString(41778)] = this.ResultsDataGrid.CurrentRow.Cells[Resources2.StringTable.GetString(41796)].Value.ToString();
					dataRow[Resources2.StringTable.GetString(41814)] = this.ResultsDataGrid.CurrentRow.Cells[Resources2.StringTable.GetString(41826)].Value.ToString();
					dataRow[Resources2.StringTable.GetString(41838)] = this.ResultsDataGrid.CurrentRow.Cells[Resources2.StringTable.GetString(41848)].Value.ToString();
					dataRow[Resources2.StringTable.GetString(41858)] = this.ResultsDataGrid.CurrentRow.Cells[Resources2.StringTable.GetString(41868)].Value.ToString();
					dataRow[Resources2.StringTable.GetString(41878)] = this.ResultsDataGrid.CurrentRow.Cells[Resources2.StringTable.GetString(41896)].Value.ToString();
					dataRow[Resources2.StringTable.GetString(41914)] = dataTable.Rows[j][Resources2.StringTable.GetString(41928)].ToString();
					dataRow[Resources2.StringTable.GetString(41942)] = dataTable.Rows[j][Resources2.StringTable.GetString(41956)].ToString();
					dataRow[Resources2.StringTable.GetString(41970)] = dataTable.Rows[j][Resources2.StringTable.GetString(41990)].ToString();
					dataRow[Resources2.StringTable.GetString(42010)] = text2;
					dataRow[Resources2.StringTable.GetString(42026)] = dataTable.Rows[j][Resources2.StringTable.GetString(42038)].ToString();
					dataRow[Resources2.StringTable.GetString(42050)] = dataTable.Rows[j][Resources2.StringTable.GetString(42072)].ToString();
					dataRow[Resources2.StringTable.GetString(42094)] = dataTable.Rows[j][Resources2.StringTable.GetString(42118)].ToString();
					dataRow[Resources2.StringTable.GetString(42142)] = dataTable.Rows[j][Resources2.StringTable.GetString(42164)].ToString();
					// targetRow refers to the same DataRow as dataRow, so the value set through it
					// lands in the row added below.
					DataRow targetRow = dataRow;
					string columnName = Resources2.StringTable.GetString(42186);

                    // Reuses num for a second difference, with the same empty-field fallback to a
                    // string-table default for each operand.
                    if (dataTable.Rows[j][Resources2.StringTable.GetString(42194)].ToString() != "")
                    {
                        num = dataTable.Rows[j][Resources2.StringTable.GetString(42214)].ToString();
                    }
                    else
                    {
                        num = Resources2.StringTable.GetString(42234);
                    }

                    int num4 = int.Parse(num);
					string num5;

                    if (dataTable.Rows[j][Resources2.StringTable.GetString(42240)].ToString() != "")
                    {
                        num5 = dataTable.Rows[j][Resources2.StringTable.GetString(42262)].ToString();
                    }
                    else
                    {
                        num5 = Resources2.StringTable.GetString(42284);
                    }
					// Stores the second difference, e.g. 10 and 4 stores 6, in the string-typed
					// column named by columnName.
					targetRow[columnName] = (object)(num4 - int.Parse(num5));
					// The row is appended only after every field is set, so dataTable2 never holds
					// half-filled rows.
					dataTable2.Rows.Add(dataRow);
				}
			}
			// Binding creates one grid column per dataTable2 column, and the names looked up below
			// must match those names for the column accesses to succeed.
			this.HistoryGrid.DataSource = dataTable2;
			// Several columns are hidden rather than removed, so they stay in the bound table for
			// later use while not being shown.
			this.HistoryGrid.Columns[Resources2.StringTable.GetString(42290)].Visible = false;
			this.HistoryGrid.Columns[Resources2.StringTable.GetString(42306)].HeaderText = Resources2.StringTable.GetString(42326);
			this.HistoryGrid.Columns[Resources2.StringTable.GetString(42338)].ReadOnly = true;
			this.HistoryGrid.Columns[Resources2.StringTable.GetString(42358)].HeaderText = Resources2.StringTable.GetString(42380);
			this.HistoryGrid.Columns[Resources2.StringTable.GetString(42392)].ReadOnly = true;
			this.HistoryGrid.Columns[Resources2.StringTable.GetString(42414)].HeaderText = Resources2.StringTable.GetString(42432);
			this.HistoryGrid.Columns[Resources2.StringTable.GetString(42444)].ReadOnly = true;
			this.HistoryGrid.Columns[Resources2.StringTable.GetString(42462)].HeaderText = Resources2.StringTable.GetString(42476);
			this.HistoryGrid.Columns[Resources2.StringTable.GetString(42482)].ReadOnly = true;
			// Widths are fixed pixel values (60, 80 and 90 below) for the narrower columns; unset
			// columns keep the grid's default width.
			this.HistoryGrid.Columns[Resources2.StringTable.GetString(42496)].Width = 60;
			this.HistoryGrid.Columns[Resources2.StringTable.GetString(42510)].HeaderText = Resources2.StringTable.GetString(42524);
			this.HistoryGrid.Columns[Resources2.StringTable.GetString(42530)].ReadOnly = true;
			this.HistoryGrid.Columns[Resources2.StringTable.GetString(42544)].Width = 60;
			this.HistoryGrid.Columns[Resources2.StringTable.GetString(42558)].HeaderText = Resources2.StringTable.GetString(42578);
			this.HistoryGrid.Columns[Resources2.StringTable.GetString(42586)].ReadOnly = true;
			this.HistoryGrid.Columns[Resources2.StringTable.GetString(42606)].Width = 80;
			this.HistoryGrid.Columns[Resources2.StringTable.GetString(42626)].HeaderText = Resources2.StringTable.GetString(42638);
			this.HistoryGrid.Columns[Resources2.StringTable.GetString(42650)].ReadOnly = true;
			this.HistoryGrid.Columns[Resources2.StringTable.GetString(42662)].Visible = false;
			this.HistoryGrid.Columns[Resources2.StringTable.GetString(42684)].Visible = false;
			this.HistoryGrid.Columns[Resources2.StringTable.GetString(42708)].HeaderText = Resources2.StringTable.GetString(42730);
			this.HistoryGrid.Columns[Resources2.StringTable.GetString(42744)].ReadOnly = true;
			this.HistoryGrid.Columns[Resources2.StringTable.GetString(42766)].HeaderText = Resources2.StringTable.GetString(42774);
			this.HistoryGrid.Columns[Resources2.StringTable.GetString(42786)].Width = 90;
			// Gives this column a CadetBlue background to set it apart from the other columns.
			this.HistoryGrid.Columns[Resources2.StringTable.GetString(42794)].DefaultCellStyle.BackColor = Color.CadetBlue;
			this.HistoryGrid.Columns[Resources2.StringTable.GetString(42802)].HeaderText = Resources2.StringTable.GetString(42818);
			this.HistoryGrid.Columns[Resources2.StringTable.GetString(42826)].ReadOnly = true;
			this.HistoryGrid.Columns[Resources2.StringTable.GetString(42842)].Width = 80;
			this.HistoryGrid.Columns[Resources2.StringTable.GetString(42858)].HeaderText = Resources2.StringTable.GetString(42874);
			this.HistoryGrid.Columns[Resources2.StringTable.GetString(42882)].ReadOnly = true;
			this.HistoryGrid.Columns[Resources2.StringTable.GetString(42898)].Width = 80;
			this.HistoryGrid.Columns[Resources2.StringTable.GetString(42914)].HeaderText = Resources2.StringTable.GetString(42926);
			this.HistoryGrid.Columns[Resources2.StringTable.GetString(42934)].ReadOnly = true;
			this.HistoryGrid.Columns[Resources2.StringTable.GetString(42946)].Width = 80;
			this.HistoryGrid.Columns[Resources2.StringTable.GetString(42958)].HeaderText = Resources2.StringTable.GetString(42970);
			this.HistoryGrid.Columns[Resources2.StringTable.GetString(42982)].ReadOnly = true;
			this.HistoryGrid.Columns[Resources2.StringTable.GetString(42994)].HeaderText = Resources2.StringTable.GetString(43004);
			this.HistoryGrid.Columns[Resources2.StringTable.GetString(43014)].ReadOnly = true;
			this.HistoryGrid.Columns[Resources2.StringTable.GetString(43024)].HeaderText = Resources2.StringTable.GetString(43034);
			this.HistoryGrid.Columns[Resources2.StringTable.GetString(43042)].ReadOnly = true;
			this.HistoryGrid.Columns[Resources2.StringTable.GetString(43052)].HeaderText = Resources2.StringTable.GetString(43070);
			this.HistoryGrid.Columns[Resources2.StringTable.GetString(43078)].ReadOnly = true;
			// Runs after binding and column setup, so it works on the rows just built rather than
			// the previous contents.
			this.RecalculateRowTotals();
        }
        /// <summary>
        /// Event handler that removes every selected HistoryGrid row; with no selection the loop
        /// does not run.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void RemoveSelectedRows(object sender, EventArgs e)
        {
            // Walks the selection from its last index down to zero, so each index used is still
            // within SelectedRows after earlier removals shrink it.
            int num = this.HistoryGrid.SelectedRows.Count;
			while (num>0)
			{
				this.HistoryGrid.Rows.Remove(this.HistoryGrid.SelectedRows[num-1]);
                num = num-1;
			}
		}
	}
}
