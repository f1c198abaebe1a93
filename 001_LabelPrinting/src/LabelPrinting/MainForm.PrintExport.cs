/*
 * Merges grid rows that share their first two columns, builds the grid for the active report mode
 * and sends it to print preview, Excel or PDF, and reloads display settings from an XML file after
 * a settings dialog closes. It also lets the user jump to a page listed in a split-grid cell, and
 * converts objects to byte arrays with binary serialization, optionally Deflate-compressed, and
 * back. PrepareActivePrintGrid is the shared first step: the preview and both export handlers call
 * it and then use the previewGrid field it sets. The merge methods rebuild their grid in place, so
 * row indexes taken before they run no longer match.
 */
namespace LabelPrinting
{
    using FlexCell;
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Diagnostics;
    using System.IO;
    using System.IO.Compression;
    using System.Runtime.CompilerServices;
    using System.Runtime.Serialization;
    using System.Runtime.Serialization.Formatters.Binary;
    using System.Windows.Forms;
    using System.Xml;

    internal partial class MainForm : Form
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void MergeRowsByKey(object sender, EventArgs e)
        {
            // Row 0 survives the rebuild below, so data rows start at 1; a null quantity cell in
            // the first data row means there is nothing to merge.
            if (sourceGrid.Cell(1, 3) == null)
            {
                return;
            }
            // Maps the tab-joined, trimmed text of columns 1 and 2 to a row holding the untrimmed
            // column 1, column 2, quantity and column 4.
            Dictionary<string, string[]> merged = new Dictionary<string, string[]>();
            string[] entry = new string[4];
            string key = "";
            // Stops at the first row whose quantity is empty; rows after it are discarded when the
            // grid is cut back to its header.
            for (int i = 1; i <= sourceGrid.Rows - 1; i++)
            {
                if (sourceGrid.Cell(i, 3).Text == "")
                {
                    break;
                }
                // Trimming makes "A " and "A" the same key, so rows (A, B, 2) and (A , B, 3) merge
                // into one entry with quantity 5.
                key = sourceGrid.Cell(i, 1).Text.Trim() + '\t' + sourceGrid.Cell(i, 2).Text.Trim();
                string quantity = sourceGrid.Cell(i, 3).Text;
                if (merged.ContainsKey(key))
                {
                    entry = merged[key];
                    // Quantities are kept as strings and reparsed on every merge, so a non-integer
                    // quantity makes int.Parse throw. Column 4 comes from the first row seen for
                    // the key.
                    entry[2] = (int.Parse(entry[2]) + int.Parse(quantity)).ToString();
                    merged[key] = entry;
                }
                else
                {
                    merged.Add(key, new string[] { sourceGrid.Cell(i, 1).Text, sourceGrid.Cell(i, 2).Text, quantity, sourceGrid.Cell(i, 4).Text });
                }
            }
            // Keeps only the header row, then adds one row per key. The key already holds the
            // trimmed columns 1 and 2 split by a tab, so each added line fills columns 1 to 4.
            sourceGrid.Rows = 1;
            foreach (KeyValuePair<string, string[]> pair in merged)
            {
                sourceGrid.AddItem(pair.Key + '\t' + pair.Value[2] + '\t' + pair.Value[3], false);
            }
            // Leaves an empty row after the merged data, and its blank quantity ends the scan on
            // the next run.
            sourceGrid.Rows++;
            // Runs after the rebuild, so it sees the merged rows.
            this.UpdateTotals();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SumRowsByKey()
        {
            if (ResultGrid.Cell(1, 3) == null)
            {
                return;
            }
            // Same merge as MergeRowsByKey, but on ResultGrid with three columns, summing column 3
            // as a float.
            Dictionary<string, float[]> totals = new Dictionary<string, float[]>();
            float[] entry = new float[3];
            string key = "";
            // The extra empty row gives the scan, which runs up to Rows inclusive, a blank column
            // 3 to stop at.
            this.ResultGrid.Rows++;
            for (int i = 1; i <= this.ResultGrid.Rows; i++)
            {
                if (this.ResultGrid.Cell(i, 3).Text == "")
                {
                    break;
                }
                key = this.ResultGrid.Cell(i, 1).Text.Trim() + '\t' + this.ResultGrid.Cell(i, 2).Text.Trim();
                float amount = float.Parse(this.ResultGrid.Cell(i, 3).Text);
                if (totals.ContainsKey(key))
                {
                    entry = totals[key];
                    entry[2] += amount;
                    totals[key] = entry;
                }
                else
                {
                    totals.Add(key, new float[3]);
                    // Columns 1 and 2 are parsed as floats even though only the key text is
                    // written back, so non-numeric text there makes float.Parse throw.
                    totals[key][0] = float.Parse(this.ResultGrid.Cell(i, 1).Text);
                    totals[key][1] = float.Parse(this.ResultGrid.Cell(i, 2).Text);
                    totals[key][2] = amount;
                }
            }
            this.ResultGrid.Rows = 1;
            foreach (KeyValuePair<string, float[]> pair in totals)
            {
                // Writes the key columns and the summed amount. For example, rows (10, 20, 1.5)
                // and (10, 20, 2) become one row (10, 20, 3.5).
                this.ResultGrid.AddItem(pair.Key + '\t' + pair.Value[2], false);
            }
            this.ResultGrid.Rows++;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnPrintPreviewClick(object sender, EventArgs e)
        {
            // Previews only when the active mode has data. Otherwise the click does nothing.
            if (this.PrepareActivePrintGrid())
            {
                this.previewGrid.PrintPreview();
            }
        }

        /// <summary>
        /// Picks the builder that matches ReportMode: mode 1 needs layoutList entries, mode 2 needs
        /// Data.StockCount above zero, and mode 0 needs groupList entries. For any other mode, or
        /// an empty source, it returns false and leaves previewGrid unchanged, so callers must
        /// check the result before using previewGrid.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool PrepareActivePrintGrid()
        {
            bool flag = false;
            if (this.ReportMode == 1 && this.layoutList.Count > 0)
            {
                flag = true;
                this.previewGrid = this.BuildReportGrid();
            }
            if (this.ReportMode == 2 && this.Data.StockCount > 0)
            {
                flag = true;
                this.previewGrid = this.BuildReportGrid2();
            }
            if (this.ReportMode == 0 && this.groupList.Count > 0)
            {
                flag = true;
                this.previewGrid = this.BuildReport();
            }
            return flag;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnSettingsClick(object sender, EventArgs e)
        {
            // The dialog is modal, so the settings file is read only after it closes, in whatever
            // state the dialog left it.
            VelvoLix.setForm form = new VelvoLix.setForm();
            form.ShowDialog(this);
            XmlDocument settings = new XmlDocument();
            try
            {
                // The path is the startup folder joined with a string-table entry.
                settings.Load(Application.StartupPath + 
                    Resources2.StringTable.GetString(33992));
                this.reportTitle = settings.SelectSingleNode(Resources2.StringTable.GetString(34022)).InnerText;
                this.SelectedLayout = settings.SelectSingleNode(Resources2.StringTable.GetString(34076)).InnerText;
                this.ColorScheme = settings.SelectSingleNode(Resources2.StringTable.GetString(34144)).InnerText;
                // Malformed text makes Convert throw, and a missing node makes InnerText throw on
                // null. Either way the catch shows the exception, and fields assigned before the
                // failure keep their new values.
                this.leftoverRangeMin = Convert.ToSingle(settings.SelectSingleNode(Resources2.StringTable.GetString(34214)).InnerText);
                this.leftoverRangeMax = Convert.ToSingle(settings.SelectSingleNode(Resources2.StringTable.GetString(34274)).InnerText);
                this.avoidLeftoverRange = Convert.ToBoolean(settings.SelectSingleNode(Resources2.StringTable.GetString(34334)).InnerText);
                // fitToPage is true only when the node text exactly equals one string-table entry.
                this.fitToPage = settings.SelectSingleNode(Resources2.StringTable.GetString(34394)).InnerText == Resources2.StringTable.GetString(34450);
                this.leftMargin = Convert.ToSingle(settings.SelectSingleNode(Resources2.StringTable.GetString(34456)).InnerText);
                this.panOffsetX = Convert.ToSingle(settings.SelectSingleNode(Resources2.StringTable.GetString(34508)).InnerText);
            }
            catch (Exception exception)
            {
                MessageBox.Show(exception.ToString(), Resources2.StringTable.GetString(34560), MessageBoxButtons.OK);
            }
            // Reached on both paths, because the catch does not rethrow.
            form.Dispose();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnExportExcelClick(object sender, EventArgs e)
        {
            // Same check as the preview: with nothing to export it shows a message and stops.
            if (!this.PrepareActivePrintGrid())
            {
                MessageBox.Show(Resources2.StringTable.GetString(34572), Resources2.StringTable.GetString(34604));
                return;
            }
            SaveFileDialog dialog = new SaveFileDialog {
                InitialDirectory = Directory.GetCurrentDirectory(),
                Filter = Resources2.StringTable.GetString(34616),
                FilterIndex = 1
            };
            // Cancelling the dialog ends the export without writing anything.
            if (dialog.ShowDialog() != DialogResult.OK)
            {
                return;
            }
            string machinedata = dialog.FileName;
            // The file is opened and the message shown only when the grid reports a successful
            // export.
            if (this.previewGrid.ExportToExcel(machinedata, false, false))
            {
                try
                {
                    Environment.GetFolderPath(Environment.SpecialFolder.System);
                    ProcessStartInfo info = new ProcessStartInfo {
                        FileName = machinedata,
                        UseShellExecute = true
                    };
                    // UseShellExecute opens the file with the program registered for its
                    // extension. Any failure to start it is swallowed, and the message below still
                    // appears.
                    Process.Start(info);
                }
                catch (Exception)
                {
                }
                MessageBox.Show(Resources2.StringTable.GetString(34662), Resources2.StringTable.GetString(34690), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnExportPdfClick(object sender, EventArgs e)
        {
            if (!this.PrepareActivePrintGrid())
            {
                MessageBox.Show(Resources2.StringTable.GetString(34708), Resources2.StringTable.GetString(34740));
                return;
            }
            SaveFileDialog dialog = new SaveFileDialog {
                InitialDirectory = Directory.GetCurrentDirectory(),
                Filter = Resources2.StringTable.GetString(34752),
                FilterIndex = 1
            };
            if (dialog.ShowDialog() != DialogResult.OK)
            {
                return;
            }
            string machinedata = dialog.FileName;
            // Mirrors the Excel path: the file is opened and confirmed only if the PDF export
            // succeeds.
            if (this.previewGrid.ExportToPDF(machinedata))
            {
                try
                {
                    Environment.GetFolderPath(Environment.SpecialFolder.System);
                    ProcessStartInfo info = new ProcessStartInfo {
                        FileName = machinedata,
                        UseShellExecute = true
                    };
                    Process.Start(info);
                }
                catch (Exception)
                {
                }
                MessageBox.Show(Resources2.StringTable.GetString(34798), Resources2.StringTable.GetString(34826), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void PopulatePageSelector(object sender, Grid.EnterRowEventArgs e)
        {
            // Row 0 is ignored, as in the other grids whose data starts at row 1.
            if (e.Row == 0)
            {
                return;
            }
            string text = this.SplitGrid.Cell(e.Row, 4).Text;
            if (text == "")
            {
                return;
            }
            this.TargetComboBox2.Items.Clear();
            // Column 4 holds space-separated tokens of the form number#rest, and only the part
            // before '#' is listed. The loop stops before the last token, so "3#a 7#b " splits
            // into "3#a", "7#b" and an empty token, listing 3 and 7.
            string[] pages = text.Split(new char[] { ' ' });
            for (int i = 0; i < (pages.Length - 1); i++)
            {
                string page = pages[i];
                char[] separator = new char[] { '#' };
                string[] parts = page.Split(separator);
                this.TargetComboBox2.Items.Add(parts[0]);
            }
            this.TargetComboBox2.SelectedIndex = 0;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnPageSelected(object sender, EventArgs e)
        {
            // The combo box shows 1-based page numbers while PrintCounter is 0-based. Page 3 draws
            // layout 2 and reads sourceGrid2 row 3, because that grid's data starts at row 1.
            this.PrintCounter = int.Parse(this.TargetComboBox2.Text) - 1;
            this.DrawLayout(this.PrintCounter);
            this.TargetTextBox.Text = this.sourceGrid2.Cell(this.PrintCounter + 1, 1).Text;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal byte[] SerializeToBytes(object value, bool compress = true)
        {
            // When the runtime type name equals a string-table entry, the value is cast to
            // DataTable and switched to binary remoting format before serializing.
            if (Resources2.StringTable.GetString(34844) == value.GetType().Name)
            {
                ((DataTable) value).RemotingFormat = SerializationFormat.Binary;
            }
            byte[] buffer;
            using (MemoryStream stream = new MemoryStream())
            {
                stream.Position = 0L;
                IFormatter formatter = new BinaryFormatter();
                if (compress)
                {
                    // The DeflateStream must be disposed before ToArray so its last compressed
                    // block reaches the memory stream. ToArray still works after that stream is
                    // closed.
                    using (DeflateStream stream2 = new DeflateStream(stream, CompressionMode.Compress))
                    {
                        formatter.Serialize(stream2, value);
                    }
                }
                else
                {
                    formatter.Serialize(stream, value);
                }
                buffer = stream.ToArray();
            }
            return buffer;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal T DeserializeFromBytes<T>(byte[] data, bool compressed = true)
        {
            // Reverses SerializeToBytes, and compressed must match the flag used when the bytes
            // were produced.
            T result;
            try
            {
                using (MemoryStream stream = new MemoryStream(data))
                {
                    IFormatter formatter = new BinaryFormatter();
                    if (compressed)
                    {
                        using (DeflateStream stream2 = new DeflateStream(stream, CompressionMode.Decompress))
                        {
                            return (T) formatter.Deserialize(stream2);
                        }
                    }
                    return (T) formatter.Deserialize(stream);
                }
            }
            catch (Exception exception)
            {
                // Any failure, including a cast to the wrong T, is shown to the user and yields
                // default(T). Callers therefore get null for reference types instead of an
                // exception.
                MessageBox.Show(exception.Message);
                T defaultValue = default(T);
                result = defaultValue;
            }
            return result;
        }
    }
}
