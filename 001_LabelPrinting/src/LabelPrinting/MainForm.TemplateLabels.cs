/*
 * Builds printable label sheets in outputGrid from a chosen template and a parts list, alongside a
 * few toolbar handlers. GenerateLabels loads the template grid and its XML settings. It collects
 * one data row per label, either from the manual sourceGrid or from the sourceGrid2 layouts, and
 * tiles the template's first block across the sheet. It then calls ReplacePlaceholders for values
 * shared by every label, FillOutputGrid for each label's own values, and EmbedQrCodes for marked
 * cells, in that order, because each step works on the text the previous one left. The fields
 * firstRowIndex, labelRows and columnsPerPage, set in GenerateLabels, drive the block arithmetic
 * that FillOutputGrid repeats.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using FlexCell;
using Gma.QrCodeNet.Encoding;
using Gma.QrCodeNet.Encoding.Windows.Render;
using Microsoft.VisualBasic;
using VelvoLix;
using App.Labels;
using Model;
using Parts;


namespace LabelPrinting
{
    internal partial class MainForm : Form
    {
        /// <summary>
        /// Opens the order-entry form modally with this form as its argument; the using block
        /// disposes it once the dialog closes.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
		private void ShowSheetStockDialog(object sender, EventArgs e)
		{
			using (global::OrderEntry.MainForm settingsForm = new global::OrderEntry.MainForm(this))
			{
				settingsForm.ShowDialog();
			}
		}

		/// <summary>
		/// Exports sourceGrid to Excel and shows the message only when ExportToExcel reports
		/// success.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnExportClicked(object sender, EventArgs e)
		{
			if (this.sourceGrid.ExportToExcel("", false, false))
			{
				MessageBox.Show(global::Resources2.StringTable.GetString(39964), global::Resources2.StringTable.GetString(39978), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
			}
		}

		/// <summary>
		/// Appends ten empty rows to sourceGrid by calling InsertGridRow once per row.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void AddTenPartRows(object sender, EventArgs e)
		{
			this.InsertGridRow(sourceGrid);
			this.InsertGridRow(sourceGrid);
			this.InsertGridRow(sourceGrid);
			this.InsertGridRow(sourceGrid);
			this.InsertGridRow(sourceGrid);
			this.InsertGridRow(sourceGrid);
			this.InsertGridRow(sourceGrid);
			this.InsertGridRow(sourceGrid);
			this.InsertGridRow(sourceGrid);
			this.InsertGridRow(sourceGrid);
		}

		/// <summary>
		/// Sets the title prefix to column 1 of the row holding the current cell, followed by a
		/// fixed suffix string.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnRecordRowSelected(object sender, DataGridViewCellEventArgs e)
		{
			this.TitlePrefixLabel.Text = this.ResultsDataGrid.Rows[ResultsDataGrid.CurrentCell.RowIndex].Cells[1].Value + global::Resources2.StringTable.GetString(39986);
		}

		/// <summary>
		/// Reloads the file list after the template dialog closes, so changes made in the dialog
		/// are picked up.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void ShowTemplateManager(object sender, EventArgs e)
		{
			TempForm tempForm = new TempForm();
			tempForm.ShowDialog();
			this.LoadFileList();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void GenerateLabels(object sender, EventArgs e)
		{
			// When config entry 6 equals this string, generation is refused and only a message is
			// shown.
			if (this.configValues[6] == global::Resources2.StringTable.GetString(39992))
			{
				MessageBox.Show(global::Resources2.StringTable.GetString(40006), global::Resources2.StringTable.GetString(40030), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
			}
			else if (this.ExportComboBox.SelectedItem != null && this.ExportComboBox.SelectedItem.ToString() != "")
			{
				// The label fields below are read from CurrentRow, so a selection is required
				// before anything is built.
				if (this.ResultsDataGrid.SelectedRows.Count <= 0)
				{
					MessageBox.Show(global::Resources2.StringTable.GetString(40042), global::Resources2.StringTable.GetString(40064));
				}
				else
				{
					try
					{
						progressBar.Maximum = 100;
						// The template grid path is the startup folder plus a fixed subpath plus
						// the selected name; its settings file is the same path with a suffix
						// added.
						string text = Application.StartupPath + global::Resources2.StringTable.GetString(40076) + ExportComboBox.SelectedItem.ToString();
						outputGrid.OpenFile(text);
						string fileName = text + global::Resources2.StringTable.GetString(40100);
						LabelConfig labelConfig = new LabelConfig();
						if (labelConfig.LoadFromXml(fileName))
						{
							// int.Parse throws on non-numeric settings; the outer catch then shows
							// the full exception text.
							firstRowIndex = int.Parse(labelConfig.RowLabNum);
							labelRows = int.Parse(labelConfig.LabRows);
							columnsPerPage = int.Parse(labelConfig.LabColumn);
							// Name/value pairs that ReplacePlaceholders later substitutes into
							// every cell of the sheet: three fields from the current record, the
							// title box and the InfoGrid choice.
							DataTable dataTable = new DataTable();
							dataTable.Columns.Add(global::Resources2.StringTable.GetString(40106));
							dataTable.Columns.Add(global::Resources2.StringTable.GetString(40118));
							DataRow dataRow = dataTable.NewRow();
							dataRow[global::Resources2.StringTable.GetString(40132)] = global::Resources2.StringTable.GetString(40144);
							dataRow[global::Resources2.StringTable.GetString(40156)] = this.ResultsDataGrid.CurrentRow.Cells[global::Resources2.StringTable.GetString(40170)].Value.ToString();
							dataTable.Rows.Add(dataRow);
							DataRow dataRow2 = dataTable.NewRow();
							dataRow2[global::Resources2.StringTable.GetString(40190)] = global::Resources2.StringTable.GetString(40202);
							dataRow2[global::Resources2.StringTable.GetString(40214)] = this.ResultsDataGrid.CurrentRow.Cells[global::Resources2.StringTable.GetString(40228)].Value.ToString();
							dataTable.Rows.Add(dataRow2);
							DataRow dataRow3 = dataTable.NewRow();
							dataRow3[global::Resources2.StringTable.GetString(40246)] = global::Resources2.StringTable.GetString(40258);
							dataRow3[global::Resources2.StringTable.GetString(40266)] = this.ResultsDataGrid.CurrentRow.Cells[global::Resources2.StringTable.GetString(40280)].Value.ToString();
							dataTable.Rows.Add(dataRow3);
							DataRow dataRow4 = dataTable.NewRow();
							dataRow4[global::Resources2.StringTable.GetString(40298)] = global::Resources2.StringTable.GetString(40310);
							dataRow4[global::Resources2.StringTable.GetString(40322)] = this.titleTextBox.Text.ToString();
							dataTable.Rows.Add(dataRow4);
							DataRow dataRow5 = dataTable.NewRow();
							string text2 = "";
							// Takes column 1 of the first InfoGrid row whose column 7 is checked;
							// the value stays empty if none is checked.
							for (int k = 1; k < InfoGrid.Rows; k++)
							{
								if (InfoGrid.Cell(k, 7).BooleanValue)
								{
									text2 = InfoGrid.Cell(k, 1).Text;
									break;
								}
							}
							dataRow5[global::Resources2.StringTable.GetString(40336)] = global::Resources2.StringTable.GetString(40348);
							dataRow5[global::Resources2.StringTable.GetString(40360)] = text2;
							dataTable.Rows.Add(dataRow5);
							// One row per physical label, with five columns filled by position (0
							// to 4) and substituted per label block by FillOutputGrid.
							DataTable dataTable2 = new DataTable();
							dataTable2.Columns.Add(global::Resources2.StringTable.GetString(40374));
							dataTable2.Columns.Add(global::Resources2.StringTable.GetString(40380));
							dataTable2.Columns.Add(global::Resources2.StringTable.GetString(40386));
							dataTable2.Columns.Add(global::Resources2.StringTable.GetString(40398));
							dataTable2.Columns.Add(global::Resources2.StringTable.GetString(40408));
							string value = "";
							string value2 = "";
							int num = 0;
							// num2 is the expected label total used only to scale the progress
							// bar; for example, with num2 = 50, after 10 labels the bar shows 20.
							int num2 = (int)Conversion.Val(FirstValueLabel.Text);
							int num3 = sourceGrid2.Rows - 2;
							int num4;
							int i;
							DataRow dataRow6;
							int num5,num6;
							// Without layout rows in sourceGrid2, or with a zero total, labels
							// come straight from sourceGrid, one per unit of the quantity in
							// column 3.
							if (num3 < 1 || num2 == 0)
							{
								num4 = 1;
								while (num4 < sourceGrid.Rows)
								{
									// An empty quantity cell falls back to a string-table default;
									// for example, quantity 3 produces three rows with i = 1, 2
									// and 3.
									for (i = 1;
										i <= int.Parse(!(sourceGrid.Cell(num4, 3).Text == "") ? sourceGrid.Cell(num4, 3).Text : global::Resources2.StringTable.GetString(40436)); i++)
									{
										dataRow6 = dataTable2.NewRow();
										dataRow6[0] = sourceGrid.Cell(num4, 1).Text;
										dataRow6[1] = sourceGrid.Cell(num4, 2).Text;
										dataRow6[2] = sourceGrid.Cell(num4, 4).Text;
										dataRow6[3] = global::Resources2.StringTable.GetString(40422) + num4;
										dataRow6[4] = i + global::Resources2.StringTable.GetString(40430) +	
											sourceGrid.Cell(num4, 3).Text;
										dataTable2.Rows.Add(dataRow6);
										num++;
									}
									num4++;
								}
							}
							else
							{
								// Running count per part id, shared across all layout rows, so
								// numbering continues; for example, six labels of id 4 in layout 1
								// and two in layout 2 are numbered 1-6 and then 7-8.
								Dictionary<int, int> dictionary = new Dictionary<int, int>();
								// Row 0 and the last row of sourceGrid2 are skipped; row num4 maps
								// to list index num4 - 1.
								for (num4 = 1; num4 < sourceGrid2.Rows - 1; num4++)
								{
									if (ReportMode == 0)
									{
										// Mode 0 reads the candidate for this layout; each element
										// yields its count times the candidate's sheet count in
										// labels.
										Candidate candidate = (Candidate)groupList[num4 - 1];
										value = global::Resources2.StringTable.GetString(40442) + num4;
										int count = candidate.GetElements().Count;
										for (i = 0; i < count; i++)
										{
											Item element = (Item)candidate.GetElements()[i];
											// Item ids are 1-based, hence the - 1 into itemList.
											ConsumableItem consumable = (ConsumableItem)itemList[
												element.GetId() - 1];
											if (!dictionary.ContainsKey(element.GetId()))
											{
												dictionary.Add(element.GetId(), 0);
											}
											num5 = element.GetCount() * candidate.SheetCount();
											for (num6 = 1; num6 <= num5; num6++)
											{
												dictionary[element.GetId()] = dictionary[element.GetId()] + 1;
												value2 = global::Resources2.StringTable.GetString(40448) + dictionary[element.GetId()] + global::Resources2.StringTable.GetString(40454) + consumable.GetConsumed() + global::Resources2.StringTable.GetString(40460);
												dataRow6 = dataTable2.NewRow();
												dataRow6[0] = element.GetWidth();
												dataRow6[1] = element.GetLength();
												dataRow6[2] = element.GetLabel();
												dataRow6[3] = value;
												dataRow6[4] = value2;
												dataTable2.Rows.Add(dataRow6);
												num++;
												progressBar.Value = (int)(100.0 / (double)num2 * (double)num);
											}
										}
										continue;
									}
									if (ReportMode == 1)
									{
										// An empty layout list ends the whole method before the
										// sheet is built.
										if (layoutList.Count == 0)
										{
											return;
										}
										// The third '×'-separated part of column 1 multiplies the
										// per-page counts.
										string[] array = sourceGrid2.Cell(num4, 1).Text.Split('×');
										layoutList.CurrentLayout = num4 - 1;
										// Keys in this map are 0-based item indexes, so they are
										// shifted by one to share the 1-based numbering
										// dictionary.
										Dictionary<int, int> dictionary3 = PageItemIndex[num4 - 1];
										value = global::Resources2.StringTable.GetString(40466) + num4;
										foreach (KeyValuePair<int, int> item in dictionary3)
										{
											if (!dictionary.ContainsKey(item.Key + 1))
											{
												dictionary.Add(item.Key + 1, 0);
											}
											for (num5 = 1; num5 <= item.Value * int.Parse(array[2]); num5++)
											{
												dictionary[item.Key + 1] = dictionary[item.Key + 1] + 1;
												value2 = global::Resources2.StringTable.GetString(40472) + dictionary[item.Key + 1] + global::Resources2.StringTable.GetString(40478) + ItemRows[item.Key][4] + global::Resources2.StringTable.GetString(40484);
												dataRow6 = dataTable2.NewRow();
												dataRow6[0] = ItemRows[item.Key][1];
												dataRow6[1] = ItemRows[item.Key][0];
												dataRow6[2] = ItemRows[item.Key][3];
												dataRow6[3] = value;
												dataRow6[4] = value2;
												dataTable2.Rows.Add(dataRow6);
												num++;
												progressBar.Value = (int)(100.0 / (double)num2 * (double)num);
											}
										}
										continue;
									}
									// In any other mode, column 3 holds space-separated "a×b×n"
									// entries aligned by index with RowMembers; n is the label
									// count and a, b are swapped into columns 1 and 0, so
									// "600×400×2" gives two labels with 400 then 600.
									value = global::Resources2.StringTable.GetString(40490) + num4;
									List<int> list = RowMembers[num4 - 1];
									string[] array2 = sourceGrid2.Cell(num4, 3).Text.Split(' ');
									for (int j = 0; j < list.Count; j++)
									{
										if (!dictionary.ContainsKey(list[j]))
										{
											dictionary.Add(list[j], 0);
										}
										string[] array3 = array2[j].Split('×');
										for (num5 = 1; num5 <= int.Parse(array3[2]); num5++)
										{
											dictionary[list[j]] = dictionary[list[j]] + 1;
											value2 = global::Resources2.StringTable.GetString(40496) + dictionary[list[j]] +
											         global::Resources2.StringTable.GetString(40502) + ItemRows[list[j] - 1][2] +
											         global::Resources2.StringTable.GetString(40508);
											dataRow6 = dataTable2.NewRow();
											dataRow6[0] = array3[1];
											dataRow6[1] = array3[0];
											dataRow6[2] = ItemRows[list[j] - 1][3];
											dataRow6[3] = value;
											dataRow6[4] = value2;
											dataTable2.Rows.Add(dataRow6);
											num++;
											progressBar.Value = (int)(100.0 / (double)num2 * (double)num);
										}
									}
								}
							}
							int rows = dataTable2.Rows.Count;
							// The sheet holds firstRowIndex label blocks per band, each block
							// being labelRows by columnsPerPage cells; for example, 7 labels with
							// values 3, 4 and 2 give 3 bands, so 13 rows and 7 columns, the extra
							// one covering index 0, which the loops skip.
							outputGrid.Rows =
								Convert.ToInt32(Math.Ceiling(Convert.ToDouble(rows) / Convert.ToDouble(firstRowIndex))) * labelRows + 1;
							outputGrid.Cols = columnsPerPage * firstRowIndex + 1;

							// Row heights and column widths repeat with the block's period, so
							// every block keeps the template block's sizing.
							for (i = labelRows + 1; i < outputGrid.Rows; i++)
							{
								outputGrid.Row(i).Height = outputGrid.Row(i - labelRows).Height;
							}

							for (i = columnsPerPage + 1; i < outputGrid.Cols; i++)
							{
								outputGrid.Column(i).Width = outputGrid.Column(i - columnsPerPage).Width;
							}

							int num8 = 1;
							int num9, num10;
							// Copies the template block at (1,1) into each label's slot; num8
							// cycles 1..firstRowIndex across a band, so with the values above
							// label 5 lands at rows 5-8, columns 3-4.
							for (num4 = 1; num4 <= rows; num4++)
							{
								num9 = (Convert.ToInt32(
									Math.Ceiling(Convert.ToDouble(num4) / Convert.ToDouble(firstRowIndex))) - 1) *
								       labelRows + 1;
								if (num8 > firstRowIndex)
								{
									num8 = 1;
									num10 = (num8 - 1) * columnsPerPage + 1;
								}
								else
								{
									num10 = (num8 - 1) * columnsPerPage + 1;
								}

								num8++;
								outputGrid.Range(1, 1, labelRows, columnsPerPage).SelectCells();
								outputGrid.Selection.CopyData();
								outputGrid.Range(num9, num10, num9 + labelRows - 1, num10 + columnsPerPage - 1).SelectCells();
								outputGrid.Selection.PasteData();
							}

							// Shared values go in first, while every block still holds template
							// text; per-label values follow, and QR images come last, so their
							// text already contains the substituted values.
							this.ReplacePlaceholders(dataTable);
							this.FillOutputGrid(dataTable2);
							EmbedQrCodes();
						}
						else
							MessageBox.Show(global::Resources2.StringTable.GetString(40514) + fileName,
								global::Resources2.StringTable.GetString(40528));
					}
					catch (Exception ex)
					{
						MessageBox.Show(ex.ToString());
					}
				}
			}
		}

		/// <summary>
		/// Replaces the delimited token built from each row's column 0 with its column 1 value in
		/// every cell except row and column 0.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void ReplacePlaceholders(DataTable table)
		{
			for (int i = 0; i <= table.Rows.Count - 1; i++)
			{
				string text = table.Rows[i][0].ToString();
				string text2 = table.Rows[i][1].ToString();
				int cols = outputGrid.Cols;
				int rows = outputGrid.Rows;
				for (int j = 1; j <= cols - 1; j++)
				{
					for (int k = 1; k <= rows - 1; k++)
					{
						if (outputGrid.Cell(k, j).Text != null)
						{
							string text3 = outputGrid.Cell(k, j).Text;
							string text4 = text3.Replace(global::Resources2.StringTable.GetString(40540) + text + global::Resources2.StringTable.GetString(40546),
								text2 ?? "");
							outputGrid.Cell(k, j).Text = text4;
						}
					}
				}
			}
		}

		/// <summary>
		/// Resizes the grid with the same formula as GenerateLabels, then substitutes each data
		/// row's values, keyed by column name, only inside that label's own block.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void FillOutputGrid(DataTable table)
		{
			int rows = table.Rows.Count;
			outputGrid.Rows = Convert.ToInt32(Math.Ceiling(Convert.ToDouble(rows) / Convert.ToDouble(firstRowIndex))) *
			                  labelRows + 1;
			outputGrid.Cols = columnsPerPage * firstRowIndex + 1;
			int columns = table.Columns.Count;
			int num2 = 1;
			int num5,num3;
			for (int i = 1; i <= table.Rows.Count; i++)
			{
				// num5 is the block's top row and num3 its left column, found with the same band
				// and cycle arithmetic as the tiling loop.
				num5 = (Convert.ToInt32(Math.Ceiling(Convert.ToDouble(i) / Convert.ToDouble(firstRowIndex))) - 1) * labelRows +
				       1;
				if (num2 > firstRowIndex)
				{
					num2 = 1;
					num3 = (num2 - 1) * columnsPerPage + 1;
				}
				else
				{
					num3 = (num2 - 1) * columnsPerPage + 1;
				}

				num2++;
				for (int j = 1; j <= columns; j++)
				{
					string value = table.Rows[i - 1][j - 1].ToString();
					string columnName = table.Columns[j - 1].ColumnName;
					// Columns with an empty name are skipped, so a bare delimiter pair is never
					// replaced.
					if (columnName == "")
					{
						continue;
					}

					for (int k = num5; k <= num5 + labelRows - 1; k++)
					{
						for (int l = num3; l <= num3 + columnsPerPage - 1; l++)
						{
							if (outputGrid.Cell(k, l).Text != null)
							{
								string text = outputGrid.Cell(k, l).Text;
								string text2 = "";
								text2 = text2 + text.Replace(global::Resources2.StringTable.GetString(40552) + columnName + global::Resources2.StringTable.GetString(40558),
									value ?? "");
								outputGrid.Cell(k, l).Text = text2;
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Any cell whose text is longer than five characters and starts with the five-character
		/// marker gets the remaining text rendered as a QR code. The image is stored in the grid's
		/// image list under a key built from the column and row, and that key is then assigned to
		/// the cell.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void EmbedQrCodes()
		{
			int cols = outputGrid.Cols;
			int rows = outputGrid.Rows;
			for (int i = 1; i <= cols - 1; i++)
			{
				for (int j = 1; j <= rows - 1; j++)
				{
					if (outputGrid.Cell(j, i).Text != null)
					{
						string text = outputGrid.Cell(j, i).Text;
						if (text.Length > 5)
						{
							string strA = text.Substring(0, 5);
							if (strA == global::Resources2.StringTable.GetString(40564))
							{
								string text2 = text.Substring(5);
								MemoryStream memoryStream = new MemoryStream();
								WriteQrCodePng(text2, memoryStream);
								System.Drawing.Image image = System.Drawing.Image.FromStream(memoryStream);
								outputGrid.Images.Add(image,
									global::Resources2.StringTable.GetString(40578) + i + global::Resources2.StringTable.GetString(40584) + j + global::Resources2.StringTable.GetString(40590));
								outputGrid.Cell(j, i).SetImage(global::Resources2.StringTable.GetString(40596) + i + global::Resources2.StringTable.GetString(40602) + j + global::Resources2.StringTable.GetString(40608));
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Encodes text at error-correction level M with a two-module quiet zone and 12-pixel
		/// modules, writing a PNG into stream; it returns false without writing when the text
		/// cannot be encoded.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static bool WriteQrCodePng(string text, MemoryStream stream)
		{
			Gma.QrCodeNet.Encoding.ErrorCorrectionLevel level = ErrorCorrectionLevel.M;
			string content = text;
			QuietZoneModules quietZones = QuietZoneModules.Two;
			int moduleSize = 12;
			QrEncoder qrEncoder = new QrEncoder(level);
			QrCode qrCode;
			if (qrEncoder.TryEncode(content, out qrCode))
			{
				GraphicsRenderer graphicsRenderer =
					new GraphicsRenderer(new FixedModuleSize(moduleSize, quietZones));
				graphicsRenderer.WriteToStream(qrCode.Matrix, ImageFormat.Png, stream);
				System.Drawing.Image.FromStream(stream);
			}
			else
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// Suppresses Ctrl+C when config entry 6 equals this string.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void BlockCopyShortcut(object sender, KeyEventArgs e)
		{
			if (configValues[6] == global::Resources2.StringTable.GetString(40614) && e.Control && e.KeyCode == Keys.C)
			{
				e.Handled = true;
			}
		}

		/// <summary>
		/// Rows with a non-empty quantity in column 3 get column 10 set to one of two strings
		/// depending on ExportCheckBox3; rows with an empty quantity are left untouched.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void UpdateAltTextCells(object sender, EventArgs e)
		{
			for (int i = 1; i < sourceGrid.Rows; i++)
			{
				if (sourceGrid.Cell(i, 3).Text != "")
				{
					sourceGrid.Cell(i, 10).Text = !this.ExportCheckBox3.Checked
						? global::Resources2.StringTable.GetString(40628)
						: global::Resources2.StringTable.GetString(40634);
				}
			}
		}
	}
}
