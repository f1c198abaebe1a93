/*
 * Builds cutting plans for the parts listed in sourceGrid on the sheet units checked in InfoGrid,
 * running several planning passes and keeping the pass whose row comes first in a sorted summary
 * table. Optimize reads both grids into partItems and sheetUnits and checks that each part fits
 * some unit. Each pass then repeatedly asks a cutter for its best sheet and hands it to
 * ApplyRoute, which sets how often that layout repeats and takes its parts and sheets out of the
 * pass's working lists. The chosen pass fills itemList, sheetResults and groupList, which
 * RefreshGrids writes back to both grids before calling RefreshReport. progressBar is shared:
 * ApplyRoute advances it whenever a part's remaining count reaches zero.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using PrilaRo;
using FlexCell;
using Geometry;
using Parts;
using CuttingStock;
using CuttingPlanner;
using Lookup;
using Model;

namespace LabelPrinting
{
	internal partial class MainForm : System.Windows.Forms.Form
	{
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]

		private void Optimize()
		{
			// Taken before any grid reading, so the elapsed time reported at the end covers input
			// checks and every pass.
			DateTime startTime = DateTime.Now;
			try
			{
				partItems = new ArrayList();
				var row = 1;
				// Rows start at 1, and a row with empty column 1 is skipped without ending the
				// loop, so gaps between part rows are allowed. Column 3 goes through
				// Conversion.Val, so non-numeric text gives a count of 0 instead of an exception.
				for (; row < sourceGrid.Rows; row++)
				{
					if (sourceGrid.Cell(row, 1).Text != "")
					{
						partItems.Add(new Parts.Item(row, sourceGrid.Cell(row, 4).Text, Convert.ToSingle(sourceGrid.Cell(row, 1).Text), Convert.ToSingle(sourceGrid.Cell(row, 2).Text), (int)Math.Round(Conversion.Val(sourceGrid.Cell(row, 3).Text)), sourceGrid.Cell(row, 7).BooleanValue, false));
					}
				}
				if (partItems.Count == 0)
				{
					Interaction.MsgBox(Resources2.StringTable.GetString(37660), MsgBoxStyle.Exclamation, Resources2.StringTable.GetString(37678));
					return;
				}
				sheetUnits = new ArrayList();
				var infoRow = 1;
				// Unlike the parts loop, this stops at the first row whose column 2 is empty, and
				// only rows with column 7 checked become units.
				for (; infoRow < InfoGrid.Rows; infoRow++)
				{
					if (InfoGrid.Cell(infoRow, 2).Text == "")
					{
						break;
					}
					if (InfoGrid.Cell(infoRow, 7).BooleanValue)
					{
						sheetUnits.Add(new Geometry.Unit(infoRow, InfoGrid.Cell(infoRow, 1).Text, Convert.ToSingle(InfoGrid.Cell(infoRow, 2).Text), Convert.ToSingle(InfoGrid.Cell(infoRow, 3).Text), Convert.ToInt32(InfoGrid.Cell(infoRow, 4).Text), 0f, 0f));
					}
				}
				if (sheetUnits.Count == 0)
				{
					Interaction.MsgBox(Resources2.StringTable.GetString(37690), MsgBoxStyle.Exclamation, Resources2.StringTable.GetString(37708));
					return;
				}
			}
			catch (Exception ex)
			{
				// A bad number in either grid makes Convert throw, which ends Optimize here with a
				// message before any planning runs.
				ProjectData.SetProjectError(ex);
				var error = ex;
				Interaction.MsgBox(error.Message, MsgBoxStyle.Exclamation, Resources2.StringTable.GetString(37720));
				ProjectData.ClearProjectError();
				return;
			}
			var lastItem = partItems.Count - 1;
			// A part fits a unit if its length fits the width and its width fits the height. A
			// rotatable part may also fit turned: 300x200 on a 250-wide, 400-high unit fails the
			// first way but passes the second. If p reaches sheetUnits.Count, no unit fits and
			// Optimize stops.
			for (var i = 0; i <= lastItem; i++)
			{
				var item = (Parts.Item)partItems[i];
				var lastPiece = sheetUnits.Count - 1;
				var p = 0;
				Geometry.Unit piece;
				for (; p <= lastPiece; p++)
				{
					piece = (Geometry.Unit)sheetUnits[p];
					if (item.GetRotatable())
					{
						if ((item.GetLength() > piece.GetWidth() || item.GetWidth() > piece.GetHeight()) && (item.GetLength() > piece.GetHeight() || item.GetWidth() > piece.GetWidth()))
						{
							continue;
						}
						break;
					}
					if (item.GetLength() <= piece.GetWidth() && item.GetWidth() <= piece.GetHeight())
					{
						break;
					}
				}
				if (p == sheetUnits.Count)
				{
					MessageBox.Show(string.Format(Resources2.StringTable.GetString(37732), item.GetId()), Resources2.StringTable.GetString(37768), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
					return;
				}
			}
			// One step per part cleared in each of the maxSortOrder+3 passes. For example, 10
			// parts with maxSortOrder 2 give a maximum of 50.
			progressBar.Maximum = partItems.Count * (maxSortOrder + 1 + 2);
			progressBar.Value = 0;
			// Slots 0 to maxSortOrder hold the StockCutter passes, one per sort order, and the
			// last two slots hold the CuttingOptimizer passes.
			var remainingItems = new ArrayList[maxSortOrder + 2 + 1];
			var remainingPieces = new ArrayList[maxSortOrder + 2 + 1];
			var results = new ArrayList[maxSortOrder + 2 + 1];
			var lastOrder = maxSortOrder;
			for (var order = 0; order <= lastOrder; order++)
			{
				// Each pass works on its own Clone results of partItems and sheetUnits, because
				// ApplyRoute lowers counts and removes entries from the lists it is given.
				remainingItems[order] = new ArrayList();
				var lastCopy = partItems.Count - 1;
				for (var i = 0; i <= lastCopy; i++)
				{
					remainingItems[order].Add(((Parts.Item)partItems[i]).Clone());
				}
				remainingPieces[order] = new ArrayList();
				var lastPieceCopy = sheetUnits.Count - 1;
				for (var i = 0; i <= lastPieceCopy; i++)
				{
					remainingPieces[order].Add(((Geometry.Unit)sheetUnits[i]).Clone());
				}
				results[order] = new ArrayList();
				// A new cutter is built each round on the reduced lists. The pass ends when all
				// parts are placed, when the cutter returns no sheet, or when no units remain.
				while (remainingItems[order].Count != 0)
				{
					var cutter = new CuttingStock.StockCutter(remainingPieces[order], remainingItems[order]);
					var settings = cutter;
					settings.SetThreshold(averageYield);
					settings.SetMinimumRemnantSize(0d);
					settings.SetSortOrder(Convert.ToInt16(order));
					settings.SetMaxPatternCount(columnWidthIndex);
					settings.Optimize();
					var sheet = cutter.GetBestSheet();
					if (sheet == null)
					{
						break;
					}
					// ApplyRoute has to run before the sheet is stored, because it sets the sheet
					// count on it and shrinks the lists the next cutter sees.
					ApplyRoute(sheet, remainingItems[order], remainingPieces[order]);
					results[order].Add(sheet);
					if (remainingPieces[order].Count == 0)
					{
						break;
					}
				}
			}
			var summary = new DataTable();
			summary.Columns.Add(Resources2.StringTable.GetString(37780), typeof(int));
			summary.Columns.Add(Resources2.StringTable.GetString(37794), typeof(double));
			summary.Columns.Add(Resources2.StringTable.GetString(37804), typeof(int));
			summary.Columns.Add(Resources2.StringTable.GetString(37816), typeof(int));
			// Pass 0 always gets a row. A later pass is added only when element 1 of its weighted
			// average is less than or equal to the best so far, so ties go to the later pass.
			var best = LookupHelper.ComputeWeightedAverage(results[0]);
			var summaryRows = summary.Rows;
			object[] firstRow = {0, best[0], best[1], results[0].Count};
			summaryRows.Add(firstRow);
			var lastCompared = maxSortOrder;
			for (var order = 1; order <= lastCompared; order++)
			{
				var average = LookupHelper.ComputeWeightedAverage(results[order]);
				if (best[1] >= average[1])
				{
					best = average;
					var orderRows = summary.Rows;
					object[] orderRow = {order, best[0], best[1], results[order].Count};
					orderRows.Add(orderRow);
				}
			}
			// The first CuttingOptimizer pass uses the same threshold and a zero tolerance, like
			// the StockCutter passes.
			remainingItems[maxSortOrder + 1] = new ArrayList();
			var lastItemIndex1 = partItems.Count - 1;
			for (var i = 0; i <= lastItemIndex1; i++)
			{
				remainingItems[maxSortOrder + 1].Add(((Parts.Item)partItems[i]).Clone());
			}
			remainingPieces[maxSortOrder + 1] = new ArrayList();
			var lastPieceIndex1 = sheetUnits.Count - 1;
			for (var i = 0; i <= lastPieceIndex1; i++)
			{
				remainingPieces[maxSortOrder + 1].Add(((Geometry.Unit)sheetUnits[i]).Clone());
			}
			results[maxSortOrder + 1] = new ArrayList();
			while (remainingItems[maxSortOrder + 1].Count != 0)
			{
				var optimizer = new CuttingPlanner.CuttingOptimizer(remainingPieces[maxSortOrder + 1], remainingItems[maxSortOrder + 1]);
				var options = optimizer;
				options.SetCompletionThreshold(averageYield);
				options.SetWasteTolerance(0d);
				options.SetMaxIterations(columnWidthIndex);
				options.Optimize();
				var sheet = optimizer.GetBestLayout();
				if (sheet == null)
				{
					break;
				}
				ApplyRoute(sheet, remainingItems[maxSortOrder + 1], remainingPieces[maxSortOrder + 1]);
				results[maxSortOrder + 1].Add(sheet);
				if (remainingPieces[maxSortOrder + 1].Count == 0)
				{
					break;
				}
			}
			// The second CuttingOptimizer pass uses a fixed 0.9 threshold and a tolerance of 20
			// instead of averageYield and 0.
			remainingItems[maxSortOrder + 2] = new ArrayList();
			var lastItemIndex2 = partItems.Count - 1;
			for (var i = 0; i <= lastItemIndex2; i++)
			{
				remainingItems[maxSortOrder + 2].Add(((Parts.Item)partItems[i]).Clone());
			}
			remainingPieces[maxSortOrder + 2] = new ArrayList();
			var lastPieceIndex2 = sheetUnits.Count - 1;
			for (var i = 0; i <= lastPieceIndex2; i++)
			{
				remainingPieces[maxSortOrder + 2].Add(((Geometry.Unit)sheetUnits[i]).Clone());
			}
			results[maxSortOrder + 2] = new ArrayList();
			while (remainingItems[maxSortOrder + 2].Count != 0)
			{
				var optimizer = new CuttingPlanner.CuttingOptimizer(remainingPieces[maxSortOrder + 2], remainingItems[maxSortOrder + 2]);
				var options = optimizer;
				options.SetCompletionThreshold(0.9);
				options.SetWasteTolerance(20d);
				options.SetMaxIterations(columnWidthIndex);
				options.Optimize();
				var sheet = optimizer.GetBestLayout();
				if (sheet == null)
				{
					break;
				}
				ApplyRoute(sheet, remainingItems[maxSortOrder + 2], remainingPieces[maxSortOrder + 2]);
				results[maxSortOrder + 2].Add(sheet);
				if (remainingPieces[maxSortOrder + 2].Count == 0)
				{
					break;
				}
			}
			var extra = maxSortOrder + 1;
			// Enumerable.Count gives the array length, maxSortOrder+3, so only the two
			// CuttingOptimizer passes are compared here, against the best carried over from the
			// sort-order passes.
			for (; extra < Enumerable.Count(results); extra++)
			{
				var average = LookupHelper.ComputeWeightedAverage(results[extra]);
				if (best[1] >= average[1])
				{
					best = average;
					var extraRows = summary.Rows;
					object[] extraRow = {extra, best[0], best[1], results[extra].Count};
					extraRows.Add(extraRow);
				}
			}
			// view and defaultView are the same DefaultView. Setting Sort and calling ToTable
			// gives a table in sorted order, so row 0 names the chosen pass.
			var view = summary.DefaultView;
			var defaultView = summary.DefaultView;
			defaultView.Sort = Resources2.StringTable.GetString(37826);
			summary = view.ToTable();
			var bestOrder = (int)summary.Rows[0][Resources2.StringTable.GetString(37866)];
			// If the chosen pass left parts unplaced, the user is asked first. Answering No keeps
			// the grids unchanged, but the progress bar and timing message still follow.
			if (remainingItems[bestOrder].Count <= 0 || Interaction.MsgBox(Resources2.StringTable.GetString(37880), MsgBoxStyle.YesNo | MsgBoxStyle.Question, Resources2.StringTable.GetString(37930)) != MsgBoxResult.No)
			{
				itemList = new ArrayList();
				sheetResults = new ArrayList();
				groupList = results[bestOrder];
				// A part that ApplyRoute removed from the leftover list was fully placed, so all
				// of it is consumed. Otherwise the consumed amount is the original count minus
				// what is left, for example 10 - 4 = 6.
				var lastCustomer = partItems.Count - 1;
				for (var i = 0; i <= lastCustomer; i++)
				{
					var consumable = new Parts.ConsumableItem((Parts.Item)partItems[i]);
					var leftover = LookupHelper.FindById(consumable.GetId(), remainingItems[bestOrder]);
					if (leftover == null)
					{
						consumable.Consume(consumable.GetCount());
					}
					else
					{
						consumable.Consume(consumable.GetCount() - leftover.GetCount());
					}
					itemList.Add(consumable);
				}
				var lastUnit = sheetUnits.Count - 1;
				for (var i = 0; i <= lastUnit; i++)
				{
					// Each unit starts with a fresh CountedUnit. Every layout in the chosen pass
					// then adds its sheet count and yield to the unit whose id matches its sheet.
					var result = new Geometry.CountedUnit((Geometry.Unit)sheetUnits[i]);
					sheetResults.Add(result);
				}
				var lastGroup = groupList.Count - 1;
				for (var i = 0; i <= lastGroup; i++)
				{
					var candidate = (Model.Candidate)groupList[i];
					((Geometry.CountedUnit)LookupHelper.FindByKey(candidate.GetSheet().GetId(), sheetResults)).AddCount(candidate.SheetCount(), candidate.Yield());
				}
				ReportMode = 0;
				RefreshGrids();
			}
			// Set to full because passes can end with parts left, so the steps counted by
			// ApplyRoute may not reach the maximum.
			progressBar.Value = progressBar.Maximum;
			var endTime = DateTime.Now;
			var elapsed = endTime.Subtract(startTime);
			// Seconds as a float, derived from milliseconds.
			elapsedSeconds2 = (float)elapsed.TotalMilliseconds / 1000f;
			MessageBox.Show(Resources2.StringTable.GetString(37942) + elapsedSeconds2 + Resources2.StringTable.GetString(37960), Resources2.StringTable.GetString(37966));
		}

		/// <summary>
		/// Merges the layout's parts by id, picks how many times the layout can repeat, and then
		/// charges those repeats to units and items. Every part in the layout must still be in
		/// items, and the layout must have at least one element. The return value is 0 in every
		/// case.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]

		private int ApplyRoute(Model.Candidate candidate, ArrayList items, ArrayList units)
		{
			// Holds one Clone per distinct part id with counts summed. For example, elements A(2),
			// B(1), A(1) give A(3), B(1).
			Parts.Item[] merged = null;
			var result = 0;
			var lastElement = candidate.GetElements().Count - 1;
			for (var i = 0; i <= lastElement; i++)
			{
				if (i == 0)
				{
					merged = new Parts.Item[1];
					merged[merged.Length - 1] = ((Parts.Item)candidate.GetElements()[0]).Clone();
				}
				else
				{
					var element = ((Parts.Item)candidate.GetElements()[i]).Clone();
					var lastMerged = merged.Length - 1;
					int k = 0;
					for (; k <= lastMerged; k++)
					{
						if (merged[k].GetId() == element.GetId())
						{
							break;
						}
					}
					// A k below merged.Length means the id was already present and its count
					// grows. A k equal to merged.Length means the array is grown by one and a new
					// Clone is appended.
					if (k < merged.Length)
					{
						var found = k;
						merged[found].SetCount(merged[found].GetCount() + element.GetCount());
					}
					if (k == merged.Length)
					{
						merged = (Parts.Item[])Utils.CopyArray(merged, new Parts.Item[merged.Length + 1]);
						merged[merged.Length - 1] = ((Parts.Item)candidate.GetElements()[i]).Clone();
					}
				}
			}
			// repeat is the smallest whole number of layouts the stock allows. If A needs 3 per
			// sheet with 10 left, that gives 3. If B needs 1 with 2 left, that gives 2, so repeat
			// is 2.
			var entry = merged[0];
			var repeat = (int)Math.Round(Conversion.Int(LookupHelper.FindById(entry.GetId(), items).GetCount() / (double)entry.GetCount()));
			var lastEntry = merged.Length - 1;
			Parts.Item stock;
			for (var i = 1; i <= lastEntry; i++)
			{
				entry = merged[i];
				stock = LookupHelper.FindById(entry.GetId(), items);
				if (repeat > Conversion.Int(stock.GetCount() / (double)entry.GetCount()))
				{
					repeat = (int)Math.Round(Conversion.Int(stock.GetCount() / (double)entry.GetCount()));
				}
			}
			var unit = LookupHelper.FindByKey(candidate.GetSheet().GetId(), units);
			// A limit of -1 means the unit has no cap. Otherwise the repeats are capped by the
			// limit: a limit of 1 cuts a repeat of 2 down to 1.
			if (unit.GetLimit() != -1 && unit.GetLimit() < repeat)
			{
				repeat = unit.GetLimit();
			}
			candidate.SetSheetCount(repeat);
			// The limit is lowered by the repeats used. At exactly 0, the unit with that id is
			// removed from units, so later cutters in the same pass no longer offer it.
			if (unit.GetLimit() != -1)
			{
				var limited = unit;
				limited.SetLimit(limited.GetLimit() - repeat);
			}
			if (unit.GetLimit() == 0)
			{
				var lastUnit = units.Count - 1;
				for (var u = 0; u <= lastUnit; u++)
				{
					var candidateUnit = (Geometry.Unit)units[u];
					if (candidateUnit.GetId() == unit.GetId())
					{
						units.Remove(candidateUnit);
						break;
					}
				}
			}
			// Each merged entry lowers the matching item by its per-sheet count times the sheet
			// count. An item that reaches exactly zero is removed and advances the progress bar,
			// and an id not found in items is skipped.
			var lastIndex = merged.Length - 1;
			for (var i = 0; i <= lastIndex; i++)
			{
				entry = merged[i];
				Parts.Item stockItem = null;
				var s = 0;
				for (; s != items.Count; s++)
				{
					stockItem = (Parts.Item)items[s];
					if (stockItem.GetId() == entry.GetId())
					{
						break;
					}
				}
				if (s == items.Count)
				{
					continue;
				}
				var target = stockItem;
				target.SetCount(target.GetCount() - entry.GetCount() * candidate.SheetCount());
				if (stockItem.GetCount() == 0)
				{
					items.Remove(stockItem);
					var bar = progressBar;
					bar.Value += 1;
				}
			}
			return result;
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]

		private void RefreshGrids()
		{
			// Redraw is off while every cell is rewritten, and is turned back on with a Refresh
			// once both grids are filled.
			InfoGrid.AutoRedraw = false;
			sourceGrid.AutoRedraw = false;
			// Each grid is resized down to its first row and back to its former row count before
			// the rows are refilled.
			var i = InfoGrid.Rows;
			InfoGrid.Rows = 1;
			InfoGrid.Rows = i;
			i = sourceGrid.Rows;
			sourceGrid.Rows = 1;
			sourceGrid.Rows = i;
			// Row 0 is left alone, so Count+1 rows are needed. When short, the grid grows to that
			// count with four spare rows.
			if (InfoGrid.Rows <= sheetResults.Count + 1)
			{
				InfoGrid.Rows = sheetResults.Count + 5;
			}
			// Rebuilt from scratch, with one segment appended per unit that has a nonzero count.
			ReportText = "";
			var grid = InfoGrid;
			var lastResult = sheetResults.Count - 1;
			for (i = 0; i <= lastResult; i++)
			{
				var unit = (Geometry.CountedUnit)sheetResults[i];
				grid.Cell(i + 1, 1).Text = unit.GetLabel();
				grid.Cell(i + 1, 2).Text = Conversions.ToString(unit.GetWidth());
				grid.Cell(i + 1, 3).Text = Conversions.ToString(unit.GetHeight());
				grid.Cell(i + 1, 4).Text = Conversions.ToString(unit.GetLimit());
				grid.Cell(i + 1, 5).Text = Conversions.ToString(unit.GetCount());
				if (unit.GetCount() > 0)
				{
					// The yield is rounded to four decimals and then scaled, so 0.87654 becomes
					// 0.8765 and then 87.65.
					grid.Cell(i + 1, 6).Text = Conversions.ToString(Math.Round(unit.GetAverageYield(), 4) * 100d) + Resources2.StringTable.GetString(37978);
					// For example, 2000 x 1000 with a count of 3 gives 6000000 / 1000000 = 6.
					double area = unit.GetWidth() * unit.GetHeight() * unit.GetCount() / 1000000f;
					object[] parts = {ReportText, unit.GetWidth().ToString(), Resources2.StringTable.GetString(37984), unit.GetHeight().ToString(), Resources2.StringTable.GetString(37990), unit.GetCount(), Resources2.StringTable.GetString(37996), area.ToString(Resources2.StringTable.GetString(38004)), Resources2.StringTable.GetString(38012)};
					ReportText = string.Concat(parts);
				}
				// Column 7 gets the same fixed string for every unit row, whatever the unit's
				// state.
				grid.Cell(i + 1, 7).Text = Resources2.StringTable.GetString(38022);
				grid.Cell(i + 1, 8).Text = Conversions.ToString(unit.GetDefense());
			}
			if (sourceGrid.Rows <= itemList.Count + 1)
			{
				sourceGrid.Rows = itemList.Count + 5;
			}
			var cells = sourceGrid;
			var lastItem = itemList.Count - 1;
			// Rows follow itemList order, which matches partItems order, not the source grid rows
			// that were read.
			for (i = 0; i <= lastItem; i++)
			{
				var consumable = (Parts.ConsumableItem)itemList[i];
				cells.Cell(i + 1, 1).Text = Conversions.ToString(consumable.GetLength());
				cells.Cell(i + 1, 2).Text = Conversions.ToString(consumable.GetWidth());
				cells.Cell(i + 1, 3).Text = Conversions.ToString(consumable.GetCount());
				cells.Cell(i + 1, 4).Text = Conversions.ToString(consumable.OriginalLabel);
				cells.Cell(i + 1, 5).Text = Conversions.ToString(consumable.GetConsumed());
				cells.Cell(i + 1, 6).Text = Conversions.ToString(consumable.GetRemaining());
				cells.Cell(i + 1, 7).Text = Conversions.ToString(consumable.GetRotatable());
			}
			InfoGrid.AutoRedraw = true;
			sourceGrid.AutoRedraw = true;
			InfoGrid.Refresh();
			sourceGrid.Refresh();
			// A new Candidate serves as the comparer. groupList is the chosen pass's results list
			// itself, so it is reordered in place before RefreshReport uses it.
			IComparer comparer = new Model.Candidate();
			groupList.Sort(comparer);
			RefreshReport();
		}
	}
}
