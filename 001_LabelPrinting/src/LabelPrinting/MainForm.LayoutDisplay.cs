using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;
using System.Resources;
using System.Runtime.CompilerServices;
using PrilaRo;
using VelvoLix;
using FlexCell;
using System.Text;
using System.Management;
using Microsoft.VisualBasic;
using Model;
using Plans;
using Parts;
using Configuration;
namespace LabelPrinting
{
	internal partial class MainForm : Form
	{
		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		private void RunOptimization()
		{
			if (engineResult != "")
			{
				MessageBox.Show(engineResult, Resources2.StringTable.GetString(28998), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
				return;
			}
			// The result grids are filled before ReportMode is set to 1, because OnLayoutPaint and
			// DrawLayout use ReportMode 1 to pick the layoutList drawing branch.
			RenderLayoutResults(cutEngine);
			ReportMode = 1;
			sourceGrid2.Cell(1, 3).SetFocus();
			ThirdSplitContainer.Panel2.Refresh();
			// elapsedSeconds2 keeps a float copy of the run time, while the message below shows
			// the double value.
			elapsedSeconds2 = (float)cutEngine.ElapsedTime;
			string message = Resources2.StringTable.GetString(29010);
			double elapsedTime = cutEngine.ElapsedTime;
			MessageBox.Show(message + elapsedTime.ToString());
			progressBar.Value = 0;
			// Slots 10 to 17 of ReportFields are copied from the summary labels only after
			// RenderLayoutResults has run, so the report row carries the totals of this run.
			ReportFields[10] = UtilizationLabel.Text;
			ReportFields[11] = PartsLabel6.Text;
			ReportFields[12] = FirstValueLabel.Text;
			ReportFields[13] = FirstHeaderLabel.Text;
			ReportFields[14] = CostTotalLabel.Text;
			ReportFields[15] = ExtendedTotalLabel.Text;
			ReportFields[16] = summaryLabel.Text;
			ReportFields[17] = Resources2.StringTable.GetString(29028);
			// The run is saved only when a quantity is shown and the details box is ticked;
			// int.Parse below throws if QuantityLabel.Text is not a whole number.
			if (QuantityLabel.Text != "" && SaveDetailsCheckBox.Checked)
			{
				string text = string.Join(Resources2.StringTable.GetString(29034), Array.ConvertAll(ReportFields, EscapeSqlText));
				StringBuilder stringBuilder = new StringBuilder();
				// Each PrimaryRows row is escaped field by field, joined with a separator, and
				// followed by a terminator string, so the builder holds one segment per row. With
				// no rows it stays empty.
				for (int i = 0; i < PrimaryRows.Count; i++)
				{
					string value = string.Join(Resources2.StringTable.GetString(29040), PrimaryRows[i].ConvertAll(EscapeSqlText));
					stringBuilder.Append(value);
					stringBuilder.Append(Resources2.StringTable.GetString(29046));
				}
				// The format string receives the row segments as {0}, the joined report fields as
				// {1} and the parsed quantity as {2}.
				string value2 = string.Format(Resources2.StringTable.GetString(29052), stringBuilder, text, int.Parse(QuantityLabel.Text));
				// A failed command only shows a message; nothing is retried, and PrintCounter is
				// still reset below.
				if (!Database.ExecuteCommand(value2))
				{
					MessageBox.Show(Resources2.StringTable.GetString(29178), Resources2.StringTable.GetString(29206));
				}
			}
			// PrintCounter goes back to 0, so the next paint draws the first layout.
			PrintCounter = 0;
		}
		/// <summary>
		/// Rebuilds the item grid, the info grid, the per-layout grid, the per-item split grid and
		/// the waste grid from ItemRows, PrimaryRows and layoutList. It also fills PageItemIndex,
		/// which DrawLayout reads for its legend.
		/// </summary>
		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		private void RefreshLayoutGrids()
		{
			// Cutting Rows to 1 keeps only the header, so AddItem appends onto an empty grid.
			sourceGrid.Rows = 1;
			for (int i = 0; i < ItemRows.Count; i++)
			{
				// Each item becomes one tab-separated row. The sixth column is field 2 minus field
				// 4 as integers, so 10 and 3 give 7; Convert.ToInt32 throws on non-numeric text.
				sourceGrid.AddItem(string.Concat(new object[]
				{
					ItemRows[i][0],
					'\t',
					ItemRows[i][1],
					'\t',
					ItemRows[i][2],
					'\t',
					ItemRows[i][3],
					'\t',
					ItemRows[i][4],
					'\t',
					Convert.ToInt32(ItemRows[i][2]) - Convert.ToInt32(ItemRows[i][4]),
					'\t',
					ItemRows[i][5]
				}), false);
			}
			// Only the text in columns 1 to 8 below the header is cleared. Columns 5 and 6 then
			// take fields 5 and 4 in that swapped order, and column 7 gets a fixed string.
			InfoGrid.Range(1, 1, InfoGrid.Rows - 1, 8).ClearText();
			for (int j = 0; j < PrimaryRows.Count; j++)
			{
				InfoGrid.Cell(j + 1, 1).Text = PrimaryRows[j][0];
				InfoGrid.Cell(j + 1, 2).Text = PrimaryRows[j][1];
				InfoGrid.Cell(j + 1, 3).Text = PrimaryRows[j][2];
				InfoGrid.Cell(j + 1, 4).Text = PrimaryRows[j][3];
				InfoGrid.Cell(j + 1, 5).Text = PrimaryRows[j][5];
				InfoGrid.Cell(j + 1, 6).Text = PrimaryRows[j][4];
				InfoGrid.Cell(j + 1, 7).Text = Resources2.StringTable.GetString(29218);
			}
			sourceGrid.Rows++;
			sourceGrid.AutoRedraw = true;
			sourceGrid.Refresh();
			int num = 0;
			// Redraw stays off while many cells are written and is turned back on before each
			// Refresh.
			sourceGrid2.AutoRedraw = false;
			SplitGrid.AutoRedraw = false;
			// Setting Rows to 1 and then to the target count drops old contents. Both grids get a
			// header, one row per layout and a trailing summary row.
			sourceGrid2.Rows = 1;
			sourceGrid2.Rows = layoutList.Count + 2;
			ResultGrid.Rows = 1;
			ResultGrid.Rows = layoutList.Count + 2;
			SplitGrid.Rows = 1;
			SplitGrid.Rows = ItemRows.Count + 1;
			// PageItemIndex maps each layout index to a part-id-to-count map. The local dictionary
			// sums usable waste pieces across all layouts, keyed by width and height text.
			PageItemIndex = new Dictionary<int, Dictionary<int, int>>();
			Dictionary<string, int> dictionary = new Dictionary<string, int>();
			for (int k = 0; k < layoutList.Count; k++)
			{
				PartLayout partLayout = layoutList[k];
				int fStockCount = partLayout.fStockCount;
				float fWidth = (float)partLayout.fWidth;
				float fLength = (float)partLayout.fLength;
				// num accumulates the sheet count of every layout for the summary row and
				// summaryLabel.
				num += fStockCount;
				List<Part_Base> fParts_List = partLayout.fParts_List;
				float count = (float)fParts_List.Count;
				Dictionary<int, int> dictionary2 = new Dictionary<int, int>();
				for (int l = 0; l < count; l++)
				{
					Part_Rect part_Rect = (Part_Rect)fParts_List[l];
					if (part_Rect.fIsWaste)
					{
						// Waste counts only when both sides reach the limits in ThresholdTextBox
						// and HeightTextBox. With limits 100 and 50, a 120 by 40 offcut is
						// skipped. A counted piece adds fStockCount, because the layout is cut on
						// that many sheets: 3 sheets add 3.
						if (!(part_Rect.fWidth < float.Parse(ThresholdTextBox.Text)) && !(part_Rect.fHeight < float.Parse(HeightTextBox.Text)))
						{
							string text = part_Rect.fWidth.ToString() + Resources2.StringTable.GetString(29230) + part_Rect.fHeight.ToString();
							if (dictionary.ContainsKey(text))
							{
								dictionary[text] = dictionary[text] + fStockCount;
							}
							else
							{
								dictionary.Add(text, fStockCount);
							}
						}
					}
					else
					{
						// partid is parsed as an int and later used directly as an ItemRows index
						// and as a SplitGrid row (index + 1), so ids must be zero-based item
						// positions.
						int num2 = int.Parse(part_Rect.partid);
						if (dictionary2.ContainsKey(num2))
						{
							dictionary2[num2] = dictionary2[num2] + 1;
						}
						else
						{
							dictionary2.Add(num2, 1);
						}
					}
				}
				// For every item in this layout, the part list is appended to the layout's row.
				// The item's SplitGrid row gets the one-based layout number and the total pieces,
				// value times fStockCount; for example, 2 per sheet on 5 sheets gives 10.
				foreach (KeyValuePair<int, int> current in dictionary2)
				{
					int value = current.Value;
					sourceGrid2.Cell(k + 1, 3).Text = string.Concat(new object[]
					{
						sourceGrid2.Cell(k + 1, 3).Text,
						ItemRows[current.Key][0],
						Resources2.StringTable.GetString(29236),
						ItemRows[current.Key][1],
						Resources2.StringTable.GetString(29242),
						value,
						Resources2.StringTable.GetString(29248)
					});
					SplitGrid.Cell(current.Key + 1, 4).Text = string.Concat(new string[]
					{
						SplitGrid.Cell(current.Key + 1, 4).Text,
						(k + 1).ToString(),
						Resources2.StringTable.GetString(29254),
						(value * fStockCount).ToString(),
						Resources2.StringTable.GetString(29262)
					});
					// An item's identity columns are written only the first time it appears, while
					// column 1 is still empty after the reset above.
					if (SplitGrid.Cell(current.Key + 1, 1).Text == "")
					{
						SplitGrid.Cell(current.Key + 1, 1).Text = ItemRows[current.Key][0];
						SplitGrid.Cell(current.Key + 1, 2).Text = ItemRows[current.Key][1];
						SplitGrid.Cell(current.Key + 1, 3).Text = ItemRows[current.Key][2];
					}
				}
				if (!Convert.ToBoolean(configValues[6]) && k % 2 == 0)
				{
					sourceGrid2.Cell(k, 3).Text = Resources2.StringTable.GetString(29268);
				}
				PageItemIndex.Add(k, dictionary2);
				// Column 1 holds width, length and stock count. DrawLayout splits this text on '×'
				// and reads parts 0, 1 and 2, so the format must keep that shape.
				sourceGrid2.Cell(k + 1, 1).Text = string.Format(Resources2.StringTable.GetString(29278), fWidth, fLength, fStockCount);
				sourceGrid2.Cell(k + 1, 2).Text = headerNames[k];
			}
			// The last row is merged across all three columns to hold the totals sentence.
			sourceGrid2.Range(sourceGrid2.Rows - 1, 1, sourceGrid2.Rows - 1, 3).Merge();
			sourceGrid2.Cell(sourceGrid2.Rows - 1, 1).Text = string.Format(Resources2.StringTable.GetString(29304), new object[]
			{
				layoutList.Count,
				num,
				CostTotalLabel.Text,
				FirstHeaderLabel.Text,
				UtilizationLabel.Text
			});
			sourceGrid2.Range(1, 3, sourceGrid2.Rows - 1, 3).WrapText = true;
			sourceGrid2.Cell(sourceGrid2.Rows - 1, 1).WrapText = true;
			sourceGrid2.AutoRedraw = true;
			SplitGrid.Range(1, 4, SplitGrid.Rows - 1, 4).WrapText = true;
			SplitGrid.AutoRedraw = true;
			sourceGrid2.Refresh();
			// num4 starts below the header. ResultGrid grows by a row whenever there are more
			// waste entries than prepared rows.
			int num4 = 1;
			Dictionary<string, int>.Enumerator enumerator2 = dictionary.GetEnumerator();
			while (enumerator2.MoveNext())
			{
				KeyValuePair<string, int> current2 = enumerator2.Current;
				if (num4 >= ResultGrid.Rows)
				{
					ResultGrid.Rows++;
				}
				string key = current2.Key;
				char[] array = new char[1];
				array[0] = ',';
				// array2[1] exists only if the key built from width and height contains a comma.
				string[] array2 = key.Split(array);
				ResultGrid.Cell(num4, 1).Text = array2[0];
				ResultGrid.Cell(num4, 2).Text = array2[1];
				ResultGrid.Cell(num4, 3).Text = current2.Value.ToString();
				num4++;
			}
			if (ResultGrid.Rows > 1)
			{
				// The grid is sorted three times in descending numeric order; the last sort, on
				// column 1, sets the primary order.
				ResultGrid.Range(1, 1, ResultGrid.Rows - 1, 3).Sort(3, SortTypeEnum.Numeric, SortEnum.Descending);
				ResultGrid.Range(1, 1, ResultGrid.Rows - 1, 3).Sort(2, SortTypeEnum.Numeric, SortEnum.Descending);
				ResultGrid.Range(1, 1, ResultGrid.Rows - 1, 3).Sort(1, SortTypeEnum.Numeric, SortEnum.Descending);
			}
			SplitGrid.Column(1).AutoFit();
			SplitGrid.Column(2).AutoFit();
			SplitGrid.Column(3).AutoFit();
			SplitGrid.Refresh();
			summaryLabel.Text = string.Concat(new object[]
			{
				num,
				Resources2.StringTable.GetString(29396),
				layoutList.Count
			});
			UpdateTotals();
			ReportMode = 1;
			ModeRadioButton2.Checked = true;
		}
		/// <summary>
		/// Ignores the header row and the trailing summary row. For any other row, the row number
		/// becomes the only entry in TargetComboBox2, and the row's dimension text is copied to
		/// TargetTextBox.
		/// </summary>
		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		private void OnGridEnterRow(object sender, FlexCell.Grid.EnterRowEventArgs e)
		{
			if (e == null)
			{
				return;
			}
			if (e.Row != 0 && e.Row != sourceGrid2.Rows - 1)
			{
				TargetComboBox2.Items.Clear();
				TargetComboBox2.Items.Add(e.Row);
				TargetComboBox2.SelectedIndex = 0;
				TargetTextBox.Text = sourceGrid2.Cell(e.Row, 1).Text;
			}
		}
		/// <summary>
		/// Draws nothing until Data is set and sourceGrid2 has rows past the header. Because
		/// &amp;&amp; binds tighter than ||, groupList counts only in ReportMode 0, while layouts
		/// or stock in Data allow drawing in any mode.
		/// </summary>
		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		private void OnLayoutPaint(object sender, PaintEventArgs e)
		{
			if (Data == null)
			{
				return;
			}
			if (sourceGrid2.Rows > 1)
			{
				if (layoutList.Count > 0 || Data.StockCount > 0 || ReportMode == 0 && groupList.Count > 0)
				{
					DrawLayout(PrintCounter);
				}
			}
		}
		/// <summary>
		/// Draws the page at index into ThirdPanel. ReportMode 0 draws a group candidate,
		/// ReportMode 2 hands off to DrawStep, and any other mode draws from layoutList.
		/// </summary>
		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		private void DrawLayout(int index)
		{
			// The fill brushes are rebuilt on every call from ColorScheme; an unmatched scheme
			// falls back to the last pair.
			if (ColorScheme == Resources2.StringTable.GetString(29402))
			{
				PrimaryBrush = new SolidBrush(Color.White);
				SecondaryBrush = new SolidBrush(Color.Azure);
			}
			else if (ColorScheme == Resources2.StringTable.GetString(29412))
			{
				PrimaryBrush = new SolidBrush(Color.LightBlue);
				SecondaryBrush = new SolidBrush(Color.Azure);
			}
			else
			{
				PrimaryBrush = new SolidBrush(Color.LightCyan);
				SecondaryBrush = new SolidBrush(Color.Silver);
			}
			Font drawFont = new Font(Resources2.StringTable.GetString(29422), 9f);
			SolidBrush brush = new SolidBrush(Color.Black);
			SolidBrush brush2 = new SolidBrush(Color.Magenta);
			Font font = new Font(Resources2.StringTable.GetString(29436), 14.5f);
			Font font2 = new Font(Resources2.StringTable.GetString(29444), 12f);
			if (ReportMode == 0)
			{
				Graphics graphics = ThirdPanel.CreateGraphics();
				graphics.Clear(ThirdPanel.BackColor);
				// The index is clamped to the last group; with an empty groupList it becomes -1.
				if (index >= groupList.Count)
				{
					index = groupList.Count - 1;
				}
				string text = sourceGrid2.Cell(index + 1, 1).Text;
				char[] array = new char[1];
				array[0] = '×';
				string[] array2 = text.Split(array);
				// The scale fits the sheet into the panel less 100 px in width and 55 px in
				// height. For a 700 by 455 panel and a 2440 by 1220 sheet, min(600/2440, 400/1220)
				// = 0.2459.
				double scaleFactor = (double)Math.Min(((float)ThirdPanel.Width - 100f) / float.Parse(array2[0]), ((float)ThirdPanel.Height - 55f) / float.Parse(array2[1]));
				// Unless configValues[6] is true, odd indexes are drawn only as an outline with a
				// caption.
				if (Convert.ToBoolean(configValues[6]) || index % 2 == 0)
				{
					float[] array3 = new float[2];
					array3[0] = float.Parse(ThresholdTextBox.Text);
					array3[1] = float.Parse(HeightTextBox.Text);
					float[] array4 = array3;
					new PlanRenderer((Candidate)groupList[index], graphics, ThirdPanel.Width - 100, ThirdPanel.Height - 55, array4);
					Candidate candidate = (Candidate)groupList[index];
					// x is the right edge of the scaled sheet. A 300 px strip from there is
					// painted over in the back color before the legend is written.
					float x = (float)(float.Parse(array2[0]) * scaleFactor);
					float num = 2f;
					graphics.FillRectangle(new SolidBrush(ThirdPanel.BackColor), new RectangleF(x + 1f, num - 2f, 300f, (float)(ThirdPanel.Height - 55)));
					graphics.DrawString(Resources2.StringTable.GetString(29452) + sourceGrid2.Cell(index + 1, 1).Text + Resources2.StringTable.GetString(29462), new Font(Resources2.StringTable.GetString(29468), 9f, FontStyle.Bold), brush, x + 5f, num);
					for (int i = 0; i < candidate.GetElements().Count; i++)
					{
						Item item = (Item)candidate.GetElements()[i];
						string s = string.Concat(new object[]
						{
							item.GetId(),
							Resources2.StringTable.GetString(29476),
							item.GetLength(),
							Resources2.StringTable.GetString(29484),
							item.GetWidth(),
							Resources2.StringTable.GetString(29490),
							item.GetCount() * candidate.SheetCount()
						});
						// Each legend line sits 12 px below the previous one, starting from y = 2.
						num += 12f;
						graphics.DrawString(s, drawFont, brush, x + 5f, num);
					}
				}
				else
				{
					graphics.DrawRectangle(Pens.Navy, 0f, 0f, (float)(float.Parse(array2[0]) * scaleFactor), (float)(float.Parse(array2[1]) * scaleFactor));
					graphics.DrawString(Resources2.StringTable.GetString(29496), font, brush2, 20f, 30f);
				}
				// Drawing goes straight onto a CreateGraphics surface, which is disposed here.
				// Nothing is retained, so every repaint has to draw again.
				graphics.Dispose();
				return;
			}
			if (ReportMode == 2)
			{
				DrawStep(index);
				return;
			}
			if (layoutList.Count == 0)
			{
				return;
			}
			Graphics graphics2 = ThirdPanel.CreateGraphics();
			graphics2.Clear(ThirdPanel.BackColor);
			string text2 = sourceGrid2.Cell(index + 1, 1).Text;
			char[] array5 = new char[1];
			array5[0] = '×';
			string[] array6 = text2.Split(array5);
			double scaleFactor2 = (double)Math.Min(((float)ThirdPanel.Width - 100f) / float.Parse(array6[0]), ((float)ThirdPanel.Height - 55f) / float.Parse(array6[1]));
			if (Convert.ToBoolean(configValues[6]) || index % 2 == 0)
			{
				// CurrentLayout comes from PrintCounter, not from index; OnLayoutPaint passes
				// PrintCounter, so the two agree on that path.
				layoutList.CurrentLayout = PrintCounter;
				layoutList.Draw(graphics2, ThirdPanel.Width - 100, ThirdPanel.Height - 55, SecondaryBrush, PrimaryBrush);
				float x2 = (float)(float.Parse(array6[0]) * scaleFactor2);
				float num2 = 2f;
				graphics2.DrawString(Resources2.StringTable.GetString(29530) + sourceGrid2.Cell(index + 1, 1).Text + Resources2.StringTable.GetString(29540), new Font(Resources2.StringTable.GetString(29546), 9f, FontStyle.Bold), brush, x2 + 5f, num2);
				// Legend quantities are per-sheet counts times the stock count, parsed from the
				// third '×' part of column 1. Item numbers are shown one-based.
				Dictionary<int, int> dictionary = PageItemIndex[index];
				foreach (KeyValuePair<int, int> current in dictionary)
				{
					string text3 = string.Concat(new object[]
					{
						current.Key + 1,
						Resources2.StringTable.GetString(29554),
						ItemRows[current.Key][0],
						Resources2.StringTable.GetString(29562),
						ItemRows[current.Key][1],
						Resources2.StringTable.GetString(29568),
						current.Value * int.Parse(array6[2])
					});
					num2 += 12f;
					graphics2.DrawString(text3, drawFont, brush, x2 + 5f, num2);
				}
			}
			else
			{
				graphics2.DrawRectangle(Pens.Navy, 0f, 0f, (float)(float.Parse(array6[0]) * scaleFactor2), (float)(float.Parse(array6[1]) * scaleFactor2));
				graphics2.DrawString(Resources2.StringTable.GetString(29574), font, brush2, 20f, 30f);
			}
			graphics2.Dispose();
		}
		/// <summary>
		/// Writes the current control values into nodes of the settings XML, saves it, and then
		/// disposes the form. If loading fails or any SelectSingleNode returns null, the exception
		/// is shown, nothing is saved, and Dispose is skipped.
		/// </summary>
		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		private void SaveSettingsOnClose(object sender, FormClosedEventArgs e)
		{
			XmlDocument xmlDocument = new XmlDocument();
			try
			{
				xmlDocument.Load(appDirectory + Resources2.StringTable.GetString(29608));
				xmlDocument.SelectSingleNode(Resources2.StringTable.GetString(29638)).InnerText = TargetComboBox.Text;
				xmlDocument.SelectSingleNode(Resources2.StringTable.GetString(29694)).InnerText = GetBusy().ToString();
				xmlDocument.SelectSingleNode(Resources2.StringTable.GetString(29754)).InnerText = EnableCheckBox2.Checked.ToString();
				xmlDocument.SelectSingleNode(Resources2.StringTable.GetString(29816)).InnerText = EnableCheckBox1.Checked.ToString();
				xmlDocument.SelectSingleNode(Resources2.StringTable.GetString(29874)).InnerText = SourceComboBox.Text;
				xmlDocument.SelectSingleNode(Resources2.StringTable.GetString(29934)).InnerText = OffsetTextBox.Text;
				xmlDocument.SelectSingleNode(Resources2.StringTable.GetString(29992)).InnerText = ThresholdTextBox.Text;
				xmlDocument.SelectSingleNode(Resources2.StringTable.GetString(30042)).InnerText = HeightTextBox.Text;
				xmlDocument.SelectSingleNode(Resources2.StringTable.GetString(30092)).InnerText = MarginTextBox.Text;
				xmlDocument.SelectSingleNode(Resources2.StringTable.GetString(30152)).InnerText = DepthTextBox.Text;
				xmlDocument.SelectSingleNode(Resources2.StringTable.GetString(30214)).InnerText = HeightTextBox2.Text;
				xmlDocument.SelectSingleNode(Resources2.StringTable.GetString(30272)).InnerText = BottomTextBox.Text;
				xmlDocument.SelectSingleNode(Resources2.StringTable.GetString(30336)).InnerText = reportTitle;
				xmlDocument.Save(appDirectory + Resources2.StringTable.GetString(30390));
				base.Dispose();
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.ToString(), Resources2.StringTable.GetString(30420), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
			}
		}
		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		private void InsertGridRow(FlexCell.Grid grid)
		{
			// A grid holding only its header first gets one data row, so there is a row for
			// InsertRows to work on.
			if (grid.Rows == 1)
			{
				grid.Rows = 2;
			}
			grid.Selection.InsertRows();
		}
		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		private void DeleteGridRow(FlexCell.Grid grid)
		{
			// For the matching name, rows are deleted from sourceGrid's selection rather than from
			// the passed grid, and totals are recomputed. Other grids lose only the active cell's
			// row.
			if (grid.Name == Resources2.StringTable.GetString(30432))
			{
				sourceGrid.Selection.DeleteByRow();
				UpdateTotals();
				return;
			}
			grid.Row(grid.ActiveCell.Row).Delete();
		}
		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		private void ResetGridRows(FlexCell.Grid grid)
		{
			// The message is shown for the matching grid, but the reset still goes ahead.
			if (grid.Name == Resources2.StringTable.GetString(30452))
			{
				MessageBox.Show(Resources2.StringTable.GetString(30472));
			}
			// Dropping to the header row and then restoring the old count clears every cell while
			// keeping the row count. Focus then moves to the first data cell.
			int rows = grid.Rows;
			grid.AutoRedraw = false;
			grid.Rows = 1;
			grid.Rows = rows;
			grid.AutoRedraw = true;
			grid.Refresh();
			grid.Cell(1, 1).SetFocus();
			if (grid.Name == Resources2.StringTable.GetString(30492))
			{
				UpdateTotals();
			}
		}
	}
}
