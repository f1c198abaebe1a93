/*
 * Event handlers that fill text columns of sourceGrid from checkbox and combobox choices, and
 * build a summary in ExportGrid before exporting it to Excel. Every handler walks sourceGrid from
 * row 1 and acts only on rows where column 3 is non-empty. The summary handler rebuilds ExportGrid
 * from scratch, so it can be rerun after the source rows change.
 */
using System;
using System.Windows.Forms;

namespace LabelPrinting
{
    internal partial class MainForm : Form
    {
        /// <summary>
        /// Sets column 11 of each row with a non-empty column 3 to one of two table strings, chosen
        /// by ExportCheckBox2; rows with an empty column 3 keep their old text.
        /// </summary>
        private void UpdateColumn11Text(object sender, EventArgs e)
        {
            for (int i = 1; i < sourceGrid.Rows; i++)
            {
                if (sourceGrid.Cell(i, 3).Text != "")
                {
                    sourceGrid.Cell(i, 11).Text = ExportCheckBox2.Checked
                        ? Resources2.StringTable.GetString(40646)
                        : Resources2.StringTable.GetString(40640);
                }
            }
        }

        /// <summary>
        /// Same pattern as UpdateColumn11Text, but writes column 12 and is driven by
        /// ExportCheckBox1.
        /// </summary>
        private void UpdateColumn12Text(object sender, EventArgs e)
        {
            for (int i = 1; i < sourceGrid.Rows; i++)
            {
                if (sourceGrid.Cell(i, 3).Text != "")
                {
                    sourceGrid.Cell(i, 12).Text = ExportCheckBox1.Checked
                        ? Resources2.StringTable.GetString(40658)
                        : Resources2.StringTable.GetString(40652);
                }
            }
        }

        private void ApplyModeSelection(object sender, EventArgs e)
        {
            for (int i = 1; i < sourceGrid.Rows; i++)
            {
                if (sourceGrid.Cell(i, 3).Text != "")
                {
                    // The three checks are independent ifs on the same combobox text, so at most
                    // the one column whose string matches is overwritten; if none match, no cell
                    // changes.
                    if (ExportFormatComboBox.Text == Resources2.StringTable.GetString(40664))
                    {
                        sourceGrid.Cell(i, 10).Text = Resources2.StringTable.GetString(40672);
                    }
                    if (ExportFormatComboBox.Text == Resources2.StringTable.GetString(40678))
                    {
                        sourceGrid.Cell(i, 11).Text = Resources2.StringTable.GetString(40686);
                    }
                    if (ExportFormatComboBox.Text == Resources2.StringTable.GetString(40692))
                    {
                        sourceGrid.Cell(i, 12).Text = Resources2.StringTable.GetString(40700);
                    }
                }
            }
        }

        private void BuildSummaryAndExport(object sender, EventArgs e)
        {
            // Resetting to 2 rows drops any earlier summary; row 1 becomes the merged title and
            // AddItem below appends the heading row as row 2, so data rows start at row 3.
            ExportGrid.Rows = 2;
            ExportGrid.Range(1, 1, 1, 5).Merge();
            ExportGrid.Cell(1, 1).Text = Resources2.StringTable.GetString(40706);
            ExportGrid.AddItem(
                Resources2.StringTable.GetString(40728) + '\t'
                + Resources2.StringTable.GetString(40736) + '\t'
                + Resources2.StringTable.GetString(40744) + '\t'
                + Resources2.StringTable.GetString(40752) + '\t'
                + Resources2.StringTable.GetString(40762) + '\t'
                + Resources2.StringTable.GetString(40778) + '\t'
                + Resources2.StringTable.GetString(40786), false);
            int margin = 0;
            // A blank or non-numeric ExportPathTextBox leaves margin at 0, so no length is
            // trimmed.
            int.TryParse(ExportPathTextBox.Text, out margin);
            for (int row = 1; row < sourceGrid.Rows; row++)
            {
                // Rows whose column 3 is not a positive integer are skipped. Each kept row adds
                // two entries: one keyed by the column 1 length and one keyed by the column 2
                // length, each with count quantity * 2.
                if (int.TryParse(sourceGrid.Cell(row, 3).Text, out int quantity) && quantity > 0)
                {
                    bool found = false;
                    int foundRow = 0;
                    // Finds the first summary row whose column 6 equals the table tag and whose
                    // column 7 holds the untrimmed column 1 text; the break stops at the first
                    // match.
                    for (int summaryRow = 1; summaryRow < ExportGrid.Rows; summaryRow++)
                    {
                        if (ExportGrid.Cell(summaryRow, 6).Text == Resources2.StringTable.GetString(40796) && ExportGrid.Cell(summaryRow, 7).Text == sourceGrid.Cell(row, 1).Text)
                        {
                            found = true;
                            foundRow = summaryRow;
                        }
                        if (found) break;
                    }
                    if (found)
                    {
                        // Merging adds quantity * 2 to the count, then recomputes column 4 as
                        // trimmed length times the new count rather than adding to it. Example:
                        // length 1190 with count 6, plus quantity 3, gives count 12 and total
                        // 14280.
                        ExportGrid.Cell(foundRow, 3).Text = (int.Parse(ExportGrid.Cell(foundRow, 3).Text) + quantity * 2).ToString();
                        ExportGrid.Cell(foundRow, 4).Text = (int.Parse(ExportGrid.Cell(foundRow, 2).Text) * int.Parse(ExportGrid.Cell(foundRow, 3).Text)).ToString();
                        // The source row's lengths and its added count are appended to the
                        // existing description text, so column 5 lists every contributing row.
                        ExportGrid.Cell(foundRow, 5).Text += Resources2.StringTable.GetString(40802)
                            + sourceGrid.Cell(row, 1).Text + Resources2.StringTable.GetString(40808)
                            + sourceGrid.Cell(row, 2).Text + Resources2.StringTable.GetString(40814)
                            + "" + (quantity * 2);
                    }
                    else
                    {
                        // New rows are numbered Rows - 2, so the first data row (appended when
                        // Rows is 3) gets 1. Example: column 1 = 1200, margin 5, quantity 3 gives
                        // length 1190, count 6, total 7140. int.Parse throws if column 1 is not an
                        // integer.
                        ExportGrid.AddItem((ExportGrid.Rows - 2).ToString()
                            + '\t' + (int.Parse(sourceGrid.Cell(row, 1).Text) - 2 * margin)
                            + '\t' + (quantity * 2)
                            + '\t' + ((int.Parse(sourceGrid.Cell(row, 1).Text) - 2 * margin) * (quantity * 2))
                            + '\t'
                            + sourceGrid.Cell(row, 1).Text + Resources2.StringTable.GetString(40820)
                            + sourceGrid.Cell(row, 2).Text + Resources2.StringTable.GetString(40826)
                            + (quantity * 2)
                            + '\t' + Resources2.StringTable.GetString(40832)
                            + '\t' + sourceGrid.Cell(row, 1).Text, false);
                    }
                    // Both flags are reset because the same lookup runs again for the column 2
                    // length.
                    found = false;
                    foundRow = 0;
                    for (int summaryRow = 1; summaryRow < ExportGrid.Rows; summaryRow++)
                    {
                        if (ExportGrid.Cell(summaryRow, 6).Text == Resources2.StringTable.GetString(40838) && ExportGrid.Cell(summaryRow, 7).Text == sourceGrid.Cell(row, 2).Text)
                        {
                            found = true;
                            foundRow = summaryRow;
                        }
                        if (found) break;
                    }
                    if (found)
                    {
                        ExportGrid.Cell(foundRow, 3).Text = (int.Parse(ExportGrid.Cell(foundRow, 3).Text) + quantity * 2).ToString();
                        ExportGrid.Cell(foundRow, 4).Text = (int.Parse(ExportGrid.Cell(foundRow, 2).Text) * int.Parse(ExportGrid.Cell(foundRow, 3).Text)).ToString();
                        ExportGrid.Cell(foundRow, 5).Text += Resources2.StringTable.GetString(40844)
                            + sourceGrid.Cell(row, 1).Text + Resources2.StringTable.GetString(40850)
                            + sourceGrid.Cell(row, 2).Text + Resources2.StringTable.GetString(40856)
                            + "" + (quantity * 2);
                    }
                    else
                    {
                        // Mirrors the column 1 branch, keyed on the column 2 length and tagged
                        // with a different table string.
                        ExportGrid.AddItem((ExportGrid.Rows - 2).ToString()
                            + '\t' + (int.Parse(sourceGrid.Cell(row, 2).Text) - 2 * margin)
                            + '\t' + (quantity * 2)
                            + '\t' + ((int.Parse(sourceGrid.Cell(row, 2).Text) - 2 * margin) * (quantity * 2))
                            + '\t'
                            + sourceGrid.Cell(row, 1).Text + Resources2.StringTable.GetString(40862)
                            + sourceGrid.Cell(row, 2).Text + Resources2.StringTable.GetString(40868)
                            + (quantity * 2)
                            + '\t' + Resources2.StringTable.GetString(40874)
                            + '\t' + sourceGrid.Cell(row, 2).Text, false);
                    }
                }
            }
            int totalCount = 0;
            long totalLength = 0;
            // Starts at row 3 to skip the title and heading rows. Column 4 is summed as long
            // because counts times lengths across many rows can exceed int.
            for (int summaryRow = 3; summaryRow < ExportGrid.Rows; summaryRow++)
            {
                totalCount += int.Parse(ExportGrid.Cell(summaryRow, 3).Text);
                totalLength += long.Parse(ExportGrid.Cell(summaryRow, 4).Text);
            }
            // The totals row leaves the number and length columns empty and fills only count and
            // length totals.
            ExportGrid.AddItem((Resources2.StringTable.GetString(40880) + '\t'
                + '\t'
                + totalCount.ToString() + '\t'
                + totalLength.ToString() + '\t'
                + '\t' + '\t'), false);
            // Adds one more empty row after the totals row before the grid is redrawn.
            ExportGrid.Rows++;
            ExportGrid.AutoRedraw = true;
            ExportGrid.Refresh();
            // The confirmation box appears only when ExportToExcel returns true; otherwise nothing
            // is shown.
            if (ExportGrid.ExportToExcel("", false, false))
            {
                MessageBox.Show(Resources2.StringTable.GetString(40888), Resources2.StringTable.GetString(40902), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
        }
    }
}
