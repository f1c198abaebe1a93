/*
 * Manages a table of records in an OLE DB database and the part and settings data attached to each
 * record. LoadRecordsFromDatabase and SaveNewRecord bind the rows to ResultsDataGrid through a
 * DataSet and a BindingSource, and DeleteSelectedRecord and DeleteAllRecords remove rows by the id
 * in column 0. Cell edits are held per id in editedRows until SaveCachedRows writes them back in
 * one pass, and loading or deleting records resets or trims that cache. Selecting a row puts its
 * id in QuantityLabel and runs two queries keyed on it: one fills sourceGrid with parts, the other
 * fills InfoGrid and the settings controls. SaveGridRecords reads the id back from QuantityLabel
 * and replaces that record's part rows with the contents of sourceGrid.
 */
using System;
using System.Windows.Forms;
using System.Management;
using System.Data;
using System.Data.OleDb;
using System.Collections.Generic;
using Gma.QrCodeNet.Encoding;
using Gma.QrCodeNet.Encoding.Windows.Render;
using DataGridViewAutoFilter;




namespace LabelPrinting
{
    partial class MainForm : Form
    {
        /// <summary>
        /// Pending edits keyed by the id in grid column 0; each value holds the eight strings of
        /// columns 1 to 8 in column order. It stays null until LoadRecordsFromDatabase or
        /// CacheEditedRow creates it.
        /// </summary>
        private Dictionary<int, List<string>> editedRows;

        /// <summary>
        /// The part buttons act on sourceGrid and the sheet buttons act on InfoGrid, all through
        /// the same three grid helpers.
        /// </summary>
        void OnInsertPartRowClick(object sender, EventArgs e)
        {
            InsertGridRow(sourceGrid);
        }
        void OnDeletePartRowClick(object sender, EventArgs e)
        {
            DeleteGridRow(sourceGrid);
        }
        void OnInsertSheetRowClick(object sender, EventArgs e)
        {
            InsertGridRow(InfoGrid);
        }
        void OnDeleteSheetRowClick(object sender, EventArgs e)
        {
            DeleteGridRow(InfoGrid);
        }
        void OnClearPartRowsClick(object sender, EventArgs e)
        {
            ResetGridRows(sourceGrid);
        }
        void OnClearSheetRowsClick(object sender, EventArgs e)
        {
            ResetGridRows(InfoGrid);
        }
        void LoadRecordsFromDatabase(object sender, EventArgs e)
        {
            string query = Resources2.StringTable.GetString(31516);
            // A fresh DataSet replaces any earlier one, so SaveNewRecord appends to the table
            // loaded here and not to an older one.
            resultDataSet = new DataSet();
            OleDbDataAdapter adapter = new OleDbDataAdapter(query, Configuration.Database.OpenConnection());
            // Fill creates a table named by one string-table entry, and the next line looks it up
            // by another entry. Both must resolve to the same name, or the indexer returns null
            // and the grid binds to nothing.
            adapter.Fill(resultDataSet, Resources2.StringTable.GetString(31678));
            var bindingSource = new BindingSource { DataSource = resultDataSet.Tables[Resources2.StringTable.GetString(31684)] };
            ResultsDataGrid.DataSource = bindingSource;
            // Headers are set by position for columns 1 to 8, so the query must return at least
            // nine columns. Column 0 keeps its default header and holds the id that the other
            // handlers parse.
            ResultsDataGrid.Columns[1].HeaderText = Resources2.StringTable.GetString(31690);
            ResultsDataGrid.Columns[2].HeaderText = Resources2.StringTable.GetString(31702);
            ResultsDataGrid.Columns[3].HeaderText = Resources2.StringTable.GetString(31714);
            ResultsDataGrid.Columns[4].HeaderText = Resources2.StringTable.GetString(31722);
            ResultsDataGrid.Columns[5].HeaderText = Resources2.StringTable.GetString(31730);
            ResultsDataGrid.Columns[6].HeaderText = Resources2.StringTable.GetString(31742);
            ResultsDataGrid.Columns[7].HeaderText = Resources2.StringTable.GetString(31752);
            ResultsDataGrid.Columns[8].HeaderText = Resources2.StringTable.GetString(31760);
            // A new cache drops any edits still pending from before the reload, since they may
            // refer to rows that are no longer loaded.
            editedRows = new Dictionary<int, List<string>>();
        }
        void ClearRecordGrid(object sender, EventArgs e)
        {
            try
            {
                // Clears only the in-memory DataTable; the database rows are untouched. Any
                // exception, including Clear on a still-null editedRows, is caught and ignored,
                // which skips the steps after the one that failed.
                BindingSource sd = (BindingSource)ResultsDataGrid.DataSource;
                if (sd != null)
                {
                    DataTable dt = (DataTable)sd.DataSource;
                    dt.Clear();
                }
                ResultsDataGrid.DataSource = sd;
                TitlePrefixLabel.Text = Resources2.StringTable.GetString(31768);
                // An empty QuantityLabel means no record is selected, which makes SaveGridRecords
                // refuse to save.
                QuantityLabel.Text = "";
                editedRows.Clear();
            }
            catch (Exception)
            {
            }
        }
        void SaveNewRecord(object sender, EventArgs e)
        {
            string query = Resources2.StringTable.GetString(31780);
            // The new name is a string-table prefix plus the current row count, so with 3 rows the
            // suffix is "3". The current time fills one field, and the remaining five fields are
            // left empty.
            string sql = string.Format(query, Resources2.StringTable.GetString(32018) + ResultsDataGrid.Rows.Count, DateTime.Now.ToString(), "", "", "", "", "");
            // The returned value is used as the new row's id: it goes into the select query and
            // into column 0 of the local row. A value of zero or less is treated as failure.
            var rowsaffected = Configuration.Database.InsertAndGetId(sql);
            if (rowsaffected > 0)
            {
                // If nothing has been loaded yet, only the newly inserted row is fetched into a
                // new DataSet.
                if (resultDataSet == null)
                {                    
                    string selectSql = string.Format(Resources2.StringTable.GetString(32028), rowsaffected);
                    resultDataSet = new DataSet();
                    OleDbDataAdapter adapter = new OleDbDataAdapter(selectSql, Configuration.Database.OpenConnection());
                    adapter.Fill(resultDataSet, Resources2.StringTable.GetString(32218));
                    var bindingSource = new BindingSource { DataSource = resultDataSet.Tables[Resources2.StringTable.GetString(32224)] };
                    ResultsDataGrid.DataSource = bindingSource;
                }
                else
                {
                    // Otherwise the row is added locally with the same values: the id first, then
                    // the generated name, an empty third column and the timestamp in the fourth.
                    resultDataSet.Tables[0].Rows.Add(rowsaffected, Resources2.StringTable.GetString(32230) + ResultsDataGrid.Rows.Count, "", DateTime.Now.ToString(), "", "", "", "", "");
                    // Setting DataSource to null before assigning a new BindingSource makes the
                    // grid rebind to the table that now contains the added row.
                    ResultsDataGrid.DataSource = null;
                    ResultsDataGrid.DataSource = new BindingSource { DataSource = resultDataSet.Tables[0] };
                }
                // Headers are applied again because rebinding can regenerate the grid's columns
                // with default header texts.
                ResultsDataGrid.Columns[1].HeaderText = Resources2.StringTable.GetString(32240);
                ResultsDataGrid.Columns[2].HeaderText = Resources2.StringTable.GetString(32252);
                ResultsDataGrid.Columns[3].HeaderText = Resources2.StringTable.GetString(32264);
                ResultsDataGrid.Columns[4].HeaderText = Resources2.StringTable.GetString(32272);
                ResultsDataGrid.Columns[5].HeaderText = Resources2.StringTable.GetString(32280);
                ResultsDataGrid.Columns[6].HeaderText = Resources2.StringTable.GetString(32292);
                ResultsDataGrid.Columns[7].HeaderText = Resources2.StringTable.GetString(32302);
                ResultsDataGrid.Columns[8].HeaderText = Resources2.StringTable.GetString(32310);
            }
            else
            {
                MessageBox.Show(Resources2.StringTable.GetString(32318), Resources2.StringTable.GetString(32338), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
        void DeleteSelectedRecord(object sender, EventArgs e)
        {
            // Nothing happens unless the user confirms with OK.
            if (MessageBox.Show(Resources2.StringTable.GetString(32350), Resources2.StringTable.GetString(32382), MessageBoxButtons.OKCancel,MessageBoxIcon.Information)!=DialogResult.OK)
            {
                return;
            }
            // The id comes from column 0 of the row that holds the current cell.
            int id = int.Parse(ResultsDataGrid.Rows[ResultsDataGrid.CurrentCell.RowIndex].Cells[0].Value.ToString());
            string sql = string.Format(Resources2.StringTable.GetString(32394), id);
            if (Configuration.Database.ExecuteUpdate(sql)>0)
            {
                // The grid row is removed only if the database reports at least one affected row.
                ResultsDataGrid.Rows.RemoveAt(ResultsDataGrid.CurrentCell.RowIndex);
            }
            // The cached edit is dropped even if the delete failed, so SaveCachedRows never sends
            // an update for this id.
            if (editedRows.ContainsKey(id))
            {
                editedRows.Remove(id);
            }
        }
        void UpdateRecordCountLabels(object sender, DataGridViewBindingCompleteEventArgs e)
        {
            // Its signature matches DataGridView.DataBindingComplete, so it runs after each
            // binding pass.
            BindingSource bs = ResultsDataGrid.DataSource as BindingSource;
            if (bs == null || bs.DataSource == null) return;
            // Change notifications are turned off while the filter is removed, so the grid is not
            // refreshed or rebound just to count rows.
            bs.RaiseListChangedEvents = false;
            string oldFilter = bs.Filter;
            bs.Filter = null;
            // The total count is taken with no filter. For example, 10 rows with a filter that
            // shows 3 give the labels 10 and 3. The plural suffix is added only when a count is
            // above 1.
            int unfilteredCount = bs.Count;
            SecondaryLabel1.Text = string.Format(Resources2.StringTable.GetString(32456), unfilteredCount.ToString(), unfilteredCount <= 1 ? "" : Resources2.StringTable.GetString(32470));
            bs.Filter = oldFilter;
            bs.RaiseListChangedEvents = true;
            int filteredCount = bs.Count;
            SecondaryLabel3.Text = string.Format(Resources2.StringTable.GetString(32476), filteredCount.ToString(), filteredCount <= 1 ? "" : Resources2.StringTable.GetString(32492));
            string currentFilter = bs.Filter;
            // SecondaryButton7 is visible and enabled only while a filter string is set.
            if (string.IsNullOrEmpty(currentFilter))
            {
                SecondaryButton7.Visible = false;
                SecondaryButton7.Enabled = false;
            }
            else
            {
                SecondaryButton7.Visible = true;
                SecondaryButton7.Enabled = true;
            }
        }
        void RemoveGridFilter(object sender, EventArgs e)
        {
            // Uses the DataGridViewAutoFilter library to clear the column filters set on
            // ResultsDataGrid.
            DataGridViewAutoFilterColumnHeaderCell.RemoveFilter(this.ResultsDataGrid);
        }
        void LoadSelectedRecordDetails(object sender, EventArgs e)
        {
            if (ResultsDataGrid.CurrentCell != null)
            {
                int index = ResultsDataGrid.CurrentCell.RowIndex;
                // Selecting the row that is already loaded returns early, so it does not reload
                // sourceGrid and wipe unsaved part edits.
                if (exportIndex == index)
                {
                    return;
                }
                TitlePrefixLabel.Text = ResultsDataGrid.Rows[index].Cells[1].Value + Resources2.StringTable.GetString(32498);
                // QuantityLabel takes the record id from column 0; both queries below and
                // SaveGridRecords read the id from here.
                QuantityLabel.Text = ResultsDataGrid.Rows[index].Cells[0].Value.ToString();
                // Clears the layout list, the group list and Data's stock count for the newly
                // selected record.
                if (layoutList.Count > 0)
                {
                    layoutList.Clear();
                }
                if (Data != null)
                {
                    Data.StockCount = 0;
                }
                if (groupList.Count > 0)
                {
                    groupList.Clear();
                }
                exportIndex = index;
                //根据id查询显示
                string sql = string.Format(Resources2.StringTable.GetString(32504), int.Parse(QuantityLabel.Text));
                DataTable dt = Configuration.Database.QueryTable(sql, Resources2.StringTable.GetString(32746));
                // Setting Rows to 1 leaves only the header row before the part rows are appended.
                sourceGrid.Rows = 1;
                if (dt != null && dt.Rows.Count > 0)
                {
                    sourceGrid.AutoRedraw = false;
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        // Each part becomes one tab-separated row of seven fields. The sixth field
                        // is the first integer column minus the second, so 10 and 4 give 6.
                        sourceGrid.AddItem(dt.Rows[i][Resources2.StringTable.GetString(32766)].ToString() + '\t' + dt.Rows[i][Resources2.StringTable.GetString(32780)].ToString() + '\t' + dt.Rows[i][Resources2.StringTable.GetString(32794)].ToString() + '\t' + dt.Rows[i][Resources2.StringTable.GetString(32814)].ToString() + '\t' + dt.Rows[i][Resources2.StringTable.GetString(32826)].ToString() + '\t' + (Convert.ToInt32(dt.Rows[i][Resources2.StringTable.GetString(32848)]) - Convert.ToInt32(dt.Rows[i][Resources2.StringTable.GetString(32868)])).ToString() + '\t' + dt.Rows[i][Resources2.StringTable.GetString(32890)].ToString(), false);
                    }

                    // Adds one blank row below the data for entry. Redraw is turned off during the
                    // bulk add and restored afterwards.
                    sourceGrid.Rows += 1;
                    sourceGrid.AutoRedraw = true;
                    sourceGrid.Refresh();
                }
                else
                {
                    // With no parts, the grid keeps the header row plus one empty row.
                    sourceGrid.Rows = 2;
                }
                //参数重置
                UtilizationLabel.Text = "";
                PartsLabel6.Text = "";
                FirstValueLabel.Text = "";
                FirstHeaderLabel.Text = "";
                CostTotalLabel.Text = "";
                ExtendedTotalLabel.Text = "";
                summaryLabel.Text = "";
                // The second query loads the settings row for the same id.
                sql = string.Format(Resources2.StringTable.GetString(32914), int.Parse(QuantityLabel.Text));
                dt = Configuration.Database.QueryTable(sql, Resources2.StringTable.GetString(33070));
                try
                {
                    //分析数据到界面
                    if (dt.Rows.Count > 0)
                    {
                        // Column 0 holds pipe-separated size entries, each of them
                        // comma-separated. Column 1 holds at least 18 comma-separated settings,
                        // and fewer fields throw an exception that the catch below shows in a
                        // message box.
                        string[] sizearray = Convert.ToString(dt.Rows[0][0]).Split('|');
                        string[] peijian = Convert.ToString(dt.Rows[0][1]).Split(',');
                        OffsetTextBox.Text = peijian[0];
                        MarginTextBox.Text = peijian[1];
                        DepthTextBox.Text = peijian[2];
                        HeightTextBox2.Text = peijian[3];
                        BottomTextBox.Text = peijian[4];
                        EnableCheckBox2.Checked = Convert.ToBoolean(peijian[5]);
                        TargetComboBox.Text = peijian[6];
                        EnableCheckBox1.Checked = Convert.ToBoolean(peijian[7]);
                        // EnableCheckBox2 was already set from field 5, so field 8 decides its
                        // final state.
                        EnableCheckBox2.Checked = Convert.ToBoolean(peijian[8]);
                        SourceComboBox.Text = peijian[9];
                        UtilizationLabel.Text = peijian[10];
                        PartsLabel6.Text = peijian[11];
                        FirstValueLabel.Text = peijian[12];
                        FirstHeaderLabel.Text = peijian[13];
                        CostTotalLabel.Text = peijian[14];
                        ExtendedTotalLabel.Text = peijian[15];
                        summaryLabel.Text = peijian[16];
                        // Field 17 is compared with two string-table values; any other value
                        // selects ModeRadioButton2.
                        if (peijian[17] == Resources2.StringTable.GetString(33092))
                        {
                            ModeRadioButton3.Checked = true;
                        }
                        else if (peijian[17] == Resources2.StringTable.GetString(33098))
                        {
                            ModeRadioButton1.Checked = true;
                        }
                        else
                        {
                            ModeRadioButton2.Checked = true;
                        }

                        //先清空上一次的数据；
                        InfoGrid.Range(1, 1, InfoGrid.Rows - 1, 8).ClearText();
                        // Entry i-1 goes into InfoGrid row i, and the last pipe segment is never
                        // read. For example, "a|b|" has three segments, so only rows 1 and 2 are
                        // filled. Filling stops at the first entry whose first field is empty.
                        for (int i = 1; i < sizearray.Length; i++)
                        {
                            string[] item = sizearray[i-1].Split(',');
                            if (item[0]=="")
                            {
                                break;
                            }
                            InfoGrid.Cell(i, 1).Text = item[0];
                            InfoGrid.Cell(i, 2).Text = item[1];
                            InfoGrid.Cell(i, 3).Text = item[2];
                            InfoGrid.Cell(i, 4).Text = item[3];
                            // Fields 4 and 5 go into columns 6 and 5 respectively, and column 7
                            // gets a fixed string-table value. Each entry needs at least six
                            // fields.
                            InfoGrid.Cell(i, 5).Text = item[5];
                            InfoGrid.Cell(i, 6).Text = item[4];
                            InfoGrid.Cell(i, 7).Text = Resources2.StringTable.GetString(33104);
                        }
                    }
                    else
                    {
                        //无数据时清空一下数据
                        InfoGrid.Range(1, 5, InfoGrid.Rows - 1, 8).ClearText();
                    }

                    // The three result grids are cut back to their header rows. This step is
                    // reached only if nothing above threw.
                    sourceGrid2.Rows = 1;
                    ResultGrid.Rows = 1;
                    SplitGrid.Rows = 1;

                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.ToString());
                }
                // Totals are recalculated whether or not the settings were parsed.
                UpdateTotals();
            }
        }
        void CacheEditedRow(object sender, DataGridViewCellEventArgs e)
        {
            if (ResultsDataGrid.Rows.Count > 0)
            {
                // Takes a snapshot of the whole row, not just the edited cell. A later edit of the
                // same id replaces the earlier snapshot, so only the row's latest state is
                // written.
                int id = int.Parse(ResultsDataGrid.Rows[e.RowIndex].Cells[0].Value.ToString());
                string caixingstr = ResultsDataGrid.Rows[e.RowIndex].Cells[1].Value.ToString();
                string changdu = ResultsDataGrid.Rows[e.RowIndex].Cells[2].Value.ToString();
                string kuandu = ResultsDataGrid.Rows[e.RowIndex].Cells[3].Value.ToString();
                string shuliang = ResultsDataGrid.Rows[e.RowIndex].Cells[4].Value.ToString();
                string houdu = ResultsDataGrid.Rows[e.RowIndex].Cells[5].Value.ToString();
                string biaomhuahou = ResultsDataGrid.Rows[e.RowIndex].Cells[6].Value.ToString();
                string biaomianwan = ResultsDataGrid.Rows[e.RowIndex].Cells[7].Value.ToString();
                string beizhu = ResultsDataGrid.Rows[e.RowIndex].Cells[8].Value.ToString();
                if (editedRows == null)
                {
                    editedRows = new Dictionary<int, List<string>>();
                    editedRows.Add(id,new List<string> { caixingstr, changdu, kuandu, shuliang, houdu, biaomhuahou, biaomianwan, beizhu });
                }
                else
                {
                    if (!editedRows.ContainsKey(id))
                    {
                        editedRows.Add(id, new List<string> { caixingstr, changdu, kuandu, shuliang, houdu, biaomhuahou, biaomianwan, beizhu });
                    }else
                    {
                        editedRows[id]= new List<string> { caixingstr, changdu, kuandu, shuliang, houdu, biaomhuahou, biaomianwan, beizhu };
                    }
                }
            }
        }
        void SaveCachedRows(object sender, EventArgs e)
        {
            int result = 0;
            if (editedRows == null)
            {
                return;
            }
            foreach (KeyValuePair<int, List<string>> kvp in editedRows)
            {
                // The eight cached strings are escaped and passed in column order, with the id as
                // the ninth argument.
                string sql = string.Format(Resources2.StringTable.GetString(33116), EscapeSqlText(kvp.Value[0]), EscapeSqlText(kvp.Value[1]), EscapeSqlText(kvp.Value[2]), EscapeSqlText(kvp.Value[3]), EscapeSqlText(kvp.Value[4]), EscapeSqlText(kvp.Value[5]), EscapeSqlText(kvp.Value[6]), EscapeSqlText(kvp.Value[7]), kvp.Key);
                result += Configuration.Database.ExecuteUpdate(sql);
            }
            // The message appears only when the affected-row total equals the number of cached
            // ids. For example, 3 cached rows that update 3 rows show it; if one id matches
            // nothing, the total is 2 and no message appears.
            if (result > 0&&result==editedRows.Count)
            {
                MessageBox.Show(string.Format(Resources2.StringTable.GetString(33398),TitlePrefixLabel.Text, result), Resources2.StringTable.GetString(33420), MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            // The cache is cleared even when some updates affected nothing, so those edits are not
            // retried.
            editedRows.Clear();
        }
        void DeleteAllRecords(object sender, EventArgs e)
        {
            if (ResultsDataGrid.Rows.Count > 0)
            {
              
                DialogResult answer = MessageBox.Show(Resources2.StringTable.GetString(33432), Resources2.StringTable.GetString(33476), MessageBoxButtons.OKCancel, MessageBoxIcon.Information);
                if (answer != DialogResult.OK)
                {
                    return;
                }
                // Sends one delete per grid row by its id and ignores each result. While a filter
                // is active, the grid holds only the filtered rows.
                for (int i = 0; i < ResultsDataGrid.Rows.Count; i++)
                {
                    int id = int.Parse(ResultsDataGrid.Rows[i].Cells[0].Value.ToString());
                    string sql = string.Format(Resources2.StringTable.GetString(33488), id);
                    Configuration.Database.ExecuteUpdate(sql);
                }
                // Instead of changing the grid directly, it then raises SecondaryButton1's click.
                SecondaryButton1.PerformClick();
            }
        }
        void SaveGridRecords(object sender, EventArgs e)
        {
            // A save needs a record id in QuantityLabel; an empty label or the string-table
            // placeholder is rejected with a warning.
            if (QuantityLabel.Text == "" || QuantityLabel.Text == Resources2.StringTable.GetString(33550))
            {
                MessageBox.Show(Resources2.StringTable.GetString(33556), Resources2.StringTable.GetString(33622), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            //根据传过来的id；进行保存大片尺寸等信息
            //清除原来的信息
            string sql = string.Format(Resources2.StringTable.GetString(33634), int.Parse(QuantityLabel.Text));
            // All insert statements are built before the delete runs, so a value that float.Parse
            // rejects throws before any existing rows are removed.
            List<string> inserts = new List<string>();
            for (int i = 1; i < sourceGrid.Rows; i++)
            {
                // Collection stops at the first row whose column 3 is empty, which is where the
                // blank entry row usually sits.
                if (sourceGrid.Cell(i, 3).Text == "")
                {
                    break;
                }
                // An empty column 5 falls back to a string-table default before parsing. Column 6,
                // the computed difference, is not saved, and column 7 is saved as its boolean
                // value.
                inserts.Add(string.Format(Resources2.StringTable.GetString(33704), int.Parse(QuantityLabel.Text), float.Parse(sourceGrid.Cell(i, 1).Text), float.Parse(sourceGrid.Cell(i, 2).Text), float.Parse(sourceGrid.Cell(i, 3).Text), EscapeSqlText(sourceGrid.Cell(i, 4).Text), float.Parse(sourceGrid.Cell(i, 5).Text == "" ? Resources2.StringTable.GetString(33930) : sourceGrid.Cell(i, 5).Text), sourceGrid.Cell(i, 7).BooleanValue));
            }
            Configuration.Database.ExecuteUpdate(sql);
            int result = 0;
            foreach (string insert in inserts)
            {
                result += Configuration.Database.ExecuteUpdate(insert);
            }
            if (result > 0)
            {
                // The title is shown without its last character, which drops the suffix that
                // LoadSelectedRecordDetails appended.
                MessageBox.Show(string.Format(Resources2.StringTable.GetString(33936), TitlePrefixLabel.Text.Substring(0, TitlePrefixLabel.Text.Length - 1), result), Resources2.StringTable.GetString(33980), MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }
        static string EscapeSqlText(string value)
        {
            // Doubles each single quote for use inside SQL literals, so O'Neil becomes O''Neil;
            // null is returned as null.
            return value == null ? null : value.Replace("'", "''");
        }

    }
}
