/*
 * Runs a panel-cutting job from the main form and reports on it. CommitLayoutRows feeds checked
 * stock rows and part rows from the grids into cutEngine, recording them in PrimaryRows and
 * ItemRows. RunCutting stores the engine's result text in engineResult, and AnimateProgress moves
 * a progress bar until that text becomes empty. RenderLayoutResults reads each layout back into
 * layoutList, the result grids, the summary labels and the log. The string tags handed to the
 * engine are parsed back as indexes into PrimaryRows and ItemRows, so rows must be committed
 * before results are rendered. OnExportClick writes either layoutList or a report exporter to a
 * file, depending on ReportMode.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text;
using System.Windows.Forms;

namespace LabelPrinting
{
	partial class MainForm : Form
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnExportClick(object sender, EventArgs e)
		{
			bool hasData;

			// Data is present in mode 1 when layouts exist, and in mode 2 when Data holds stock.
			// Any ReportMode other than 0, 1 or 2 leaves hasData false and ends at the error
			// message below.
			hasData = false;
			if (ReportMode == 1 && layoutList.Count > 0)
			{
				hasData = true;
			}
			if (ReportMode == 2 && Data.StockCount > 0)
			{
				hasData = true;
			}
			// Mode 0 gets its own informational message and returns before the empty-data check.
			if (ReportMode == 0)
			{
				MessageBox.Show(Resources2.StringTable.GetString(27990), Resources2.StringTable.GetString(28018), MessageBoxButtons.OK, MessageBoxIcon.Information);
				return;
			}
			else
			{
				if (!hasData)
				{
					MessageBox.Show(Resources2.StringTable.GetString(28030), Resources2.StringTable.GetString(28058), MessageBoxButtons.OK, MessageBoxIcon.Hand);
					return;
				}
			}
			// The dialog opens in the process's current directory. Its filter is set only for
			// modes 1 and 2, which are the only modes that can reach this point.
			SaveFileDialog dialog = new SaveFileDialog();
			dialog.InitialDirectory = Directory.GetCurrentDirectory();

			if (ReportMode == 1)
			{
				dialog.Filter = Resources2.StringTable.GetString(28070);
			}
			if (ReportMode == 2)
			{
				dialog.Filter = Resources2.StringTable.GetString(28112);
			}

			dialog.FilterIndex = 1;

			if (dialog.ShowDialog() != DialogResult.OK)
			{
				return;
			}

			string fileName;
			fileName = dialog.FileName;

			byte[] bytes;
			// Mode 1 serializes the layout list as it is. Mode 2 first copies ReportFields into
			// Data. It then builds an exporter whose threshold is parsed from ThresholdTextBox,
			// and float.Parse throws if that text is not a number.
			if (ReportMode == 1)
			{
				bytes = SerializeToBytes(layoutList, true);
			}
			else
			{
				Data.Labels = ReportFields;
				reportOptions = new CutPlanner.Reporting.LayoutExporter(Data, float.Parse(ThresholdTextBox.Text));
				bytes = SerializeToBytes(reportOptions, true);
			}

			FileStream stream;
			// FileMode.Create replaces any existing file of that name. Closing the writer also
			// closes the stream, so the second Close has no further effect.
			stream = new FileStream(fileName, FileMode.Create);
			BinaryWriter writer;
			writer = new BinaryWriter(stream);
			writer.Write(bytes);
			writer.Close();
			stream.Close();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private string CommitLayoutRows()
		{
			double width, height;
			int quantity;
			string label;

			bool hasStock;
			hasStock = false;
			int index;
			index = 0;

			int row, partRow;
			for (row = 1; row < InfoGrid.Rows; row++)
			{
				// A blank width cell marks the end of the stock list, and later rows are not read.
				if (InfoGrid.Cell(row, 2).Text == "")
				{
					break;
				}
				if (InfoGrid.Cell(row, 7).BooleanValue == true)
				{
					string countText;
					// One particular string-table text in the count column is replaced by another
					// string-table value before conversion. Convert.ToInt32 throws on any other
					// non-numeric text.
					if (!(InfoGrid.Cell(row, 4).Text == Resources2.StringTable.GetString(28322)))
					{
						countText = InfoGrid.Cell(row, 4).Text;
					}
					else
					{
						countText = Resources2.StringTable.GetString(28330);
					}

					quantity = Convert.ToInt32(countText);
					// A zero or negative count stops the whole load and returns a message that
					// includes the grid row number.
					if (quantity <= 0)
					{
						return Resources2.StringTable.GetString(28344) + row.ToString() + Resources2.StringTable.GetString(28350);
					}
					// The stock tag is the running index, which advances only when AddStock
					// succeeds and a row is appended. This keeps the tag equal to that row's
					// position among the rows added here. Column 8 is stored at PrimaryRows
					// position 4, where RenderLayoutResults reads it as a per-area cost factor.
					if (cutEngine.AddStock(Convert.ToDouble(InfoGrid.Cell(row, 2).Text), Convert.ToDouble(InfoGrid.Cell(row, 3).Text), index.ToString(), quantity) != false)
					{
						PrimaryRows.Add(new List<string> { InfoGrid.Cell(row, 1).Text, InfoGrid.Cell(row, 2).Text, InfoGrid.Cell(row, 3).Text, quantity.ToString(), InfoGrid.Cell(row, 8).Text, Resources2.StringTable.GetString(28372) });
						hasStock = true;
						index++;
					}
				}
			}

			// Without at least one accepted stock row, the parts are never loaded.
			if (hasStock != true)
			{
				return Resources2.StringTable.GetString(28378);
			}

			index = 0;
			// The max-layers total is reset and then grows by each part row's quantity.
			// AnimateProgress divides this total to size its progress steps.
			SetMaxLayers(0);
			for (partRow = 1; partRow < sourceGrid.Rows; partRow++)
			{
				if (sourceGrid.Cell(partRow, 1).Text == "")
				{
					break;
				}
				// Sizes are rounded to one decimal; for example, 600.26 becomes 600.3. Quantity
				// goes through Val, which yields 0 for text without a leading number, so such rows
				// add nothing to the total.
				width = Math.Round(double.Parse(sourceGrid.Cell(partRow, 1).Text), 1);
				height = Math.Round(double.Parse(sourceGrid.Cell(partRow, 2).Text), 1);
				quantity = (int)Math.Round(Microsoft.VisualBasic.Conversion.Val(sourceGrid.Cell(partRow, 3).Text));
				label = sourceGrid.Cell(partRow, 4).Text;
				// The part tag is the row's zero-based position, partRow - 1. RenderLayoutResults
				// parses it back as an index into ItemRows.
				if (cutEngine.AddPart(width, height, quantity, sourceGrid.Cell(partRow, 7).BooleanValue, (partRow - 1).ToString()) != false)
				{
					ItemRows.Add(new List<string>() { width.ToString(), height.ToString(), quantity.ToString(), label.ToString(), Resources2.StringTable.GetString(28410), sourceGrid.Cell(partRow, 7).Text });
					index++;
				}
				else
				{
					MessageBox.Show(Resources2.StringTable.GetString(28416));
				}

				// The quantity is added even when AddPart rejects the row.
				SetMaxLayers(GetMaxLayers() + quantity);
			}
			// A zero total means no part row asked for any pieces, so the engine has nothing to
			// cut.
			if (GetMaxLayers() == 0)
			{
				return Resources2.StringTable.GetString(28430);
			}
			return "";
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void AnimateProgress()
		{
			progressBar.Maximum = 100;
			do
			{
				int steps;
				steps = GetMaxLayers() / 60;

				int step;
				for (step = 1; step <= steps; step++)
				{
					progressBar.Value = 100 / steps * step;
					System.Threading.Thread.Sleep(600);

					if (engineResult == "")
					{
						progressBar.Value = 100;
						return;
					}
				}

			} while (engineResult == Resources2.StringTable.GetString(28460));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void RunCutting()
		{
			// engineResult holds a string-table value until Execute returns, and is then replaced
			// by the engine's own result text.
			engineResult = Resources2.StringTable.GetString(28466);
			engineResult = cutEngine.Execute();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void RenderLayoutResults(TelvoLio.CutEngine engine)
		{
			int stockIndex = 0, layoutQty = 0, i, partIndex, partId = 0;
			double stockWidth = 0, stockHeight = 0, count;
			double partWidth = 0;
			double partHeight = 0;
			double partX = 0;
			double partY = 0;
			string partTag = null;
			int itemIndex;
			string stockTag = "";
			bool stockFlag = false, rotated = false;
			Dictionary<int, int> placedCounts = new Dictionary<int, int>();
			Dictionary<string, double[]> stockTotals = new Dictionary<string, double[]>();

			// Redraw is suspended on the two grids while they are refilled, and turned back on
			// near the end.
			layoutList.Clear();
			sourceGrid2.AutoRedraw = false;
			SplitGrid.AutoRedraw = false;

			// Dropping to the header row before resizing means earlier results do not carry over.
			// The size is the header, one row per layout, and a summary row.
			sourceGrid2.Rows = 1;
			sourceGrid2.Rows = engine.LayoutCount + 2;

			ResultGrid.Rows = 1;
			ResultGrid.Rows = engine.LayoutCount + 2;

			headerNames = new string[engine.LayoutCount];

			Dictionary<int, int> pageItems;
			VelvoLix.PartLayout layout;
			float stockArea, partArea, areaWithoutWorst, partAreaWithoutWorst, totalCost;
			stockArea = 0;
			partArea = 0;
			areaWithoutWorst = 0;
			partAreaWithoutWorst = 0;
			totalCost = 0;
			int totalParts, offcutRow;

			int layoutIndex;
			totalParts = 0;
			offcutRow = 1;
			for (layoutIndex = 0; layoutIndex < engine.LayoutCount; layoutIndex++)
			{
				float layoutArea;

				engine.GetLayoutInfo(layoutIndex, out stockIndex, out layoutQty);
				engine.GetStockInfo(stockIndex, out stockWidth, out stockHeight, out stockFlag, out stockTag);
				layout = layoutList.AddRectLayout(layoutQty, stockWidth, stockHeight);

				count = engine.GetPartCountOnStock(stockIndex);
				// Areas are divided by 1,000,000. For example, a 2440 × 1220 sheet cut 3 times
				// gives 2440 × 1220 × 3 / 1e6 = 8.9304. Cost multiplies this area by the factor
				// stored in the stock's PrimaryRows entry at position 4.
				layoutArea = (float)(stockHeight * stockWidth * layoutQty / (1000.0*1000));

				stockArea += layoutArea;
				totalParts += (int)(count * layoutQty);
				totalCost += layoutArea * (float)Microsoft.VisualBasic.Conversion.Val(PrimaryRows[int.Parse(stockTag)][4]);

				Dictionary<int, string[]> layoutItems;
				layoutItems = new Dictionary<int, string[]>();

				float usedArea;
				usedArea = 0;
				for (i = 0; i < count; i++)
				{
					partIndex = engine.GetPartIndexOnStock(stockIndex, i);
					engine.GetResultPart(partIndex, out partId, out partWidth, out partHeight, out partX, out partY, out rotated, out partTag);

					itemIndex = int.Parse(partTag);
					// layoutItems counts the pieces of each part on one sheet. The first hit
					// stores a string-table value, which later hits parse as an integer and
					// increment.
					if (layoutItems.ContainsKey(itemIndex))
					{
						string[] entry = layoutItems[itemIndex];
						entry[0] = (int.Parse(entry[0]) + 1).ToString();
						entry[1] = ItemRows[itemIndex][3];
						layoutItems[itemIndex] = entry;
					}
					else
					{
						layoutItems.Add(itemIndex, new string[] { Resources2.StringTable.GetString(28472), ItemRows[itemIndex][3] });
					}

					// placedCounts totals across all layouts and adds layoutQty per piece. Two
					// pieces of a part on a layout cut 3 times count as 6.
					if (placedCounts.ContainsKey(itemIndex))
					{
						placedCounts[itemIndex] = placedCounts[itemIndex] + layoutQty;
					}
					else
					{
						placedCounts.Add(itemIndex, layoutQty);
					}

					string[] itemInfo;
					itemInfo = layoutItems[itemIndex];

					usedArea += (float)((partWidth * partHeight / (1000.0 * 1000)) * 1);
					layout.AddRectPart(partX, partY, partWidth, partHeight, rotated, new string[] { partTag, ItemRows[itemIndex][3], itemInfo[0] });
				}

				// For each part on this sheet, a listing is appended to the layout's column 3. The
				// layout number and piece count (per-sheet count × layoutQty) are appended to
				// SplitGrid column 4 of the part's row. Dimensions are filled only the first time
				// that row is reached.
				SplitGrid.Rows = ItemRows.Count + 1;
				pageItems = new Dictionary<int, int>();
				foreach (KeyValuePair<int, string[]> pair in layoutItems)
				{
					string[] values;
					values = pair.Value;

					sourceGrid2.Cell(layoutIndex + 1, 3).Text = sourceGrid2.Cell(layoutIndex + 1, 3).Text + ItemRows[pair.Key][0] + Resources2.StringTable.GetString(28478) + ItemRows[pair.Key][1] + Resources2.StringTable.GetString(28484) + values[0] + Resources2.StringTable.GetString(28490);

					SplitGrid.Cell(pair.Key + 1, 4).Text = SplitGrid.Cell(pair.Key + 1, 4).Text + (layoutIndex + 1) + Resources2.StringTable.GetString(28496) + (int.Parse(values[0]) * layoutQty) + Resources2.StringTable.GetString(28504);
					if (SplitGrid.Cell(pair.Key + 1, 1).Text == "")
					{
						SplitGrid.Cell(pair.Key + 1, 1).Text = ItemRows[pair.Key][0];
						SplitGrid.Cell(pair.Key + 1, 2).Text = ItemRows[pair.Key][1];
					}
					pageItems.Add(pair.Key, int.Parse(values[0]));
				}
				SplitGrid.Range(1, 4, SplitGrid.Rows - 1, 4).WrapText = true;
				PageItemIndex.Add(layoutIndex, pageItems);

				partArea += usedArea * layoutQty;

				// Waste pieces are drawn on the layout and summed into wasteArea.
				count = engine.GetWastePartCountOnStock(stockIndex);
				float wasteArea;
				wasteArea = 0;
				for (i = 0; i < count; i++)
				{
					partIndex = engine.GetWastePartIndexOnStock(stockIndex, i);
					engine.GetRemainingPart(partIndex, out partId, out partWidth, out partHeight, out partX, out partY);

					layout.AddRectWastePart(partX, partY, partWidth, partHeight);

					wasteArea += (float)(partWidth * partHeight / (1000.0 * 1000));

					// Offcuts at least as wide as ThresholdTextBox and as tall as HeightTextBox
					// are listed in ResultGrid, which gains a row whenever offcutRow reaches its
					// end.
					if (partWidth >= float.Parse(ThresholdTextBox.Text) && partHeight >= float.Parse(HeightTextBox.Text))
					{
						if (offcutRow >= ResultGrid.Rows)
						{
							ResultGrid.Rows = ResultGrid.Rows + 1;
						}
						ResultGrid.Cell(offcutRow, 1).Text = partWidth.ToString();
						ResultGrid.Cell(offcutRow, 2).Text = partHeight.ToString();
						ResultGrid.Cell(offcutRow, 3).Text = layoutQty.ToString();
						offcutRow++;
					}
				}

				float rate;
				// Rate is the sheet's share not lost to waste. For example, 0.5 of waste on a
				// 2.9768 sheet gives 1 - 0.5 / 2.9768 ≈ 0.832.
				rate = (float)(1 - wasteArea / (stockHeight * stockWidth/(1000*1000)));

				sourceGrid2.Cell(layoutIndex + 1, 1).Text = string.Format(Resources2.StringTable.GetString(28510), stockWidth, stockHeight, layoutQty);
				sourceGrid2.Cell(layoutIndex + 1, 2).Text = rate.ToString(Resources2.StringTable.GetString(28536));

				headerNames[layoutIndex]= rate.ToString(Resources2.StringTable.GetString(28544));

				// When configuration entry 6 is false, every odd-indexed layout has its part
				// listing replaced with a string-table text.
				if ((Convert.ToBoolean(configValues[6])) == false && (layoutIndex % 2) == 1)
				{
					sourceGrid2.Cell(layoutIndex + 1, 3).Text = Resources2.StringTable.GetString(28552);
				}

				// Per stock tag, the totals array holds the summed cut count, part area, sheet
				// area and last stock width. The totals are used below for the per-stock
				// utilization.
				if (stockTotals.ContainsKey(stockTag) == true)
				{
					double[] totals;
					totals = stockTotals[stockTag];
					stockTotals[stockTag] = new double[] { totals[0] + layoutQty, totals[1] + usedArea * layoutQty, totals[2] + layoutArea, stockWidth };
				}
				else
				{
					stockTotals.Add(stockTag, new double[] { layoutQty, usedArea * layoutQty, layoutArea, stockWidth });
				}
			}

			// The final grid row is merged into one summary cell listing the layout count, sheets
			// used, total areas and overall ratio.
			sourceGrid2.Range(sourceGrid2.Rows - 1, 1, sourceGrid2.Rows - 1, 3).Merge();
			sourceGrid2.Cell(sourceGrid2.Rows - 1, 1).Text = string.Format(Resources2.StringTable.GetString(28562), engine.LayoutCount, engine.UsedStockCount, stockArea.ToString(Resources2.StringTable.GetString(28654)), partArea.ToString(Resources2.StringTable.GetString(28662)), (partArea / stockArea).ToString(Resources2.StringTable.GetString(28670)));
			sourceGrid2.Range(1, 3, sourceGrid2.Rows - 1, 3).WrapText = true;
			sourceGrid2.Cell(sourceGrid2.Rows - 1, 1).WrapText = true;

			sourceGrid2.AutoRedraw = true;

			// Offcuts are sorted by quantity, then height, then width, with the width sort applied
			// last.
			ResultGrid.Range(1, 1, ResultGrid.Rows - 1, 3).Sort(3, FlexCell.SortTypeEnum.Numeric, FlexCell.SortEnum.Ascending);
			ResultGrid.Range(1, 1, ResultGrid.Rows - 1, 3).Sort(2, FlexCell.SortTypeEnum.Numeric, FlexCell.SortEnum.Ascending);
			ResultGrid.Range(1, 1, ResultGrid.Rows - 1, 3).Sort(1, FlexCell.SortTypeEnum.Numeric, FlexCell.SortEnum.Ascending);

			SplitGrid.Column(1).AutoFit();
			SplitGrid.Column(2).AutoFit();
			SplitGrid.Column(3).AutoFit();

			float minRate;
			string[] dims;
			float minArea;
			System.Collections.IDictionaryEnumerator placedEnumerator;
			// The rate text is parsed back by trimming '%' and dividing by 100. The scan starts at
			// the last layout row and moves up, and the strict comparison keeps the lowest-placed
			// row on ties.
			minRate = Convert.ToSingle(Convert.ToDecimal(sourceGrid2.Cell(sourceGrid2.Rows - 2, 2).Text.TrimEnd('%')) / (100));
			int minRow, rowIndex;
			minRow = sourceGrid2.Rows - 2;
			for (rowIndex = sourceGrid2.Rows - 2; rowIndex > 0; rowIndex--)
			{
				if (minRate > Convert.ToSingle(Convert.ToDecimal(sourceGrid2.Cell(rowIndex, 2).Text.TrimEnd('%')) / (100)))
				{
					minRate = Convert.ToSingle(Convert.ToDecimal(sourceGrid2.Cell(rowIndex, 2).Text.TrimEnd('%')) / (100));
					minRow = rowIndex;
				}
			}

			// The worst layout's column 1 text must split on '×' into width, height and cut count.
			// These three multiply, divided by 1e6, into that layout's total area.
			dims = sourceGrid2.Cell(minRow, 1).Text.Split('×');
			minArea = (float.Parse(dims[0]) * float.Parse(dims[1]) * float.Parse(dims[2])) / (1000f * 1000f);

			// Taking out the worst layout: with total stock 10, total parts 8, and a worst layout
			// of area 2 at rate 0.5, the ratio becomes (8 - 1) / (10 - 2) = 0.875.
			areaWithoutWorst = stockArea - minArea;
			partAreaWithoutWorst = partArea - minArea * minRate;
			UtilizationLabel.Text = (partArea / stockArea).ToString(Resources2.StringTable.GetString(28678));
			PartsLabel6.Text = (partAreaWithoutWorst / areaWithoutWorst).ToString(Resources2.StringTable.GetString(28686));

			FirstValueLabel.Text = totalParts.ToString();
			FirstHeaderLabel.Text = partArea.ToString();
			CostTotalLabel.Text = stockArea.ToString();
			ExtendedTotalLabel.Text = totalCost.ToString();
			summaryLabel.Text = engine.UsedStockCount + Resources2.StringTable.GetString(28694) + layoutList.Count;

			// Placed-count columns 5–6 are cleared first, so parts placed nowhere keep blank
			// cells. For placed parts, column 6 is the requested quantity minus the placed
			// quantity.
			sourceGrid.Range(1, 5, sourceGrid.Rows - 1, 6).ClearText();

			placedEnumerator = placedCounts.GetEnumerator();
			try
			{
				while ((placedEnumerator.MoveNext()))
				{
					KeyValuePair<int, int> placed;
					placed = (KeyValuePair<int, int>)placedEnumerator.Current;

					sourceGrid.Cell(placed.Key + 1, 5).Text = placed.Value.ToString();
					sourceGrid.Cell(placed.Key + 1, 6).Text = (int.Parse(ItemRows[placed.Key][2]) - placed.Value).ToString();
					ItemRows[placed.Key][4] = placed.Value.ToString();
					SplitGrid.Cell(placed.Key + 1, 3).Text = placed.Value.ToString();
				}
			}
			finally
			{
				if (placedEnumerator is IDisposable)
				{
					((IDisposable)placedEnumerator).Dispose();
				}
			}

			// Each stock total is written to every InfoGrid row whose width and height text match
			// the stock's PrimaryRows entry. The search stops at the first blank count cell.
			InfoGrid.Range(1, 5, InfoGrid.Rows - 1, 6).ClearText();
			ReportText = "";
			System.Collections.IDictionaryEnumerator stockEnumerator;
			stockEnumerator = stockTotals.GetEnumerator();
			try
			{
				while ((stockEnumerator.MoveNext()))
				{
					KeyValuePair<string, double[]> stockPair;
					stockPair = (KeyValuePair<string, double[]>)stockEnumerator.Current;
					int gridRow;
					for (gridRow = 1; gridRow < InfoGrid.Rows; gridRow++)
					{
						if (InfoGrid.Cell(gridRow, 4).Text == "")
						{
							break;
						}
						if (InfoGrid.Cell(gridRow, 2).Text == PrimaryRows[int.Parse(stockPair.Key)][1] && InfoGrid.Cell(gridRow, 3).Text == PrimaryRows[int.Parse(stockPair.Key)][2])
						{
							InfoGrid.Cell(gridRow, 5).Text = (stockPair.Value[0]).ToString();
							InfoGrid.Cell(gridRow, 6).Text = (stockPair.Value[1]/stockPair.Value[2]).ToString(Resources2.StringTable.GetString(28700));
							ReportText += InfoGrid.Cell(gridRow, 2).Text + Resources2.StringTable.GetString(28708) + InfoGrid.Cell(gridRow, 3).Text + Resources2.StringTable.GetString(28714) + stockPair.Value[0].ToString() + Resources2.StringTable.GetString(28720) + stockPair.Value[2].ToString(Resources2.StringTable.GetString(28728)) + Resources2.StringTable.GetString(28736);
						}
					}
					// Position 4 of the stock row, which earlier held the cost factor, is replaced
					// here by the stock's utilization. Position 5 receives the summed cut count.
					PrimaryRows[int.Parse(stockPair.Key)][4] = (stockPair.Value[1] / stockPair.Value[2]).ToString(Resources2.StringTable.GetString(28746));
					PrimaryRows[int.Parse(stockPair.Key)][5] = stockPair.Value[0].ToString();
				}
			}
			finally
			{
				if (stockEnumerator is IDisposable)
				{
					((IDisposable)stockEnumerator).Dispose();
				}
			}

			sourceGrid2.AutoRedraw = true;
			SplitGrid.AutoRedraw = true;
			sourceGrid2.Refresh();
			SplitGrid.Refresh();

			string title, summary;
			title = TitlePrefixLabel.Text + QuantityLabel.Text + Resources2.StringTable.GetString(28754) + DateTime.Now.ToLongTimeString().ToString();
			summary = Resources2.StringTable.GetString(28760) +
				FirstValueLabel.Text + Resources2.StringTable.GetString(28774) +
				FirstHeaderLabel.Text + Resources2.StringTable.GetString(28792) +
				engine.UsedStockCount + Resources2.StringTable.GetString(28810) +
				CostTotalLabel.Text + Resources2.StringTable.GetString(28828);

			// A red separator is added only when the log already holds an earlier run.
			if (logBox.TextLength > 0)
			{
				AppendColored(Color.Red, Resources2.StringTable.GetString(28846));
			}
			AppendColored(Color.Blue, title);
			if (ReportFields[5] == Resources2.StringTable.GetString(28936))
			{
				AppendColored(Color.Red, Resources2.StringTable.GetString(28950));
			}
			else
			{
				AppendColored(Color.Red, Resources2.StringTable.GetString(28962));
			}
			AppendColored(Color.Black, summary);

			logBox.SelectionColor = Color.Blue;
			logBox.AppendText(UtilizationLabel.Text + Resources2.StringTable.GetString(28984) + engine.LayoutCount);
			AppendColored(Color.Black, ReportText);

			// The layout list receives one header text per layout, and its source is cleared and
			// refilled with ItemRows, PrimaryRows and ReportFields in that order.
			layoutList.yhllist = headerNames;
			layoutList.source.Clear();
			layoutList.source.Add(ItemRows);
			layoutList.source.Add(PrimaryRows);
			layoutList.source.Add(ReportFields);
		}
	}
}
