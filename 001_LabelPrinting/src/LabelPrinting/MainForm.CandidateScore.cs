/*
 * Scores one candidate cutting plan, stored in slot b, by reading the layouts in Data.LineCells
 * and totalling part area, sheet area and edge value across every stock layout. It derives a
 * whole-plan ratio and a net ratio that can leave out a single trailing sheet. If the candidate
 * beats BestRatio under the current Mode, it records slot b as best and copies the layout, edge,
 * part and stock arrays into their Alt and Back counterparts.
 */
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using CutPlanner.Engine;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;

namespace LabelPrinting
{
	internal partial class MainForm : Form
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal void EvaluateCandidate(int b)
		{
			// Indexed by zero-based piece index; zeroed again for each layout before counting.
			int[] pieceCounts = new int[checked(this.Data.Trim + 1)];
			this.CandidatePartAndOffcutArea[b] = 0f;
			this.CandidatePartArea[b] = 0f;
			this.CandidateSheetArea[b] = 0f;
			this.Counts[b] = 0;
			this.CandidateSheetPartArea[b] = 0f;
			this.CandidateSheetYield[b] = 0f;
			float lastStockWaste = 0f;
			float lastStockUsed = 0f;
			float lastStockArea = 0f;
			float edgeTotal = 0f;
			// Each stock layout i is one row of LineCells; only the last row's waste and area are
			// tracked separately.
			int lastStock = checked(this.Data.StockCount - 1);
			for (int i = 0; i <= lastStock; i = checked(i + 1))
			{
				// Edge value adds the product of columns 1 and 0 of that layout's EdgeCells row.
				edgeTotal = edgeTotal + this.Data.EdgeCells[i, 1].Value * this.Data.EdgeCells[i, 0].Value;
				int lastTrim = checked(this.Data.Trim - 1);
				for (int k = 0; k <= lastTrim; k = checked(k + 1))
				{
					pieceCounts[k] = 0;
				}
				this.CandidateSheetPartArea[b] = 0f;
				this.Totals[b] = 0f;
				// Column 2000 holds how many times this layout repeats; columns 0 to 1999 hold
				// one-based piece indexes, ended by the first zero.
				int repeat = this.Data.LineCells[i, 2000].Id;
				for (int j = 0; j <= 1999; j++)
				{
					if (this.Data.LineCells[i, j].Quantity == 0)
					{
						break;
					}
					int pieceIndex = checked(this.Data.LineCells[i, j].Quantity - 1);
					pieceCounts[pieceIndex] = checked(pieceCounts[pieceIndex] + repeat);
					var pieceArea = checked(this.Data.ActivePieces[pieceIndex].Width * this.Data.ActivePieces[pieceIndex].Height);
					this.CandidateSheetPartArea[b] = pieceArea * repeat + this.CandidateSheetPartArea[b];
					if (i == lastStock)
					{
						// Counts each piece once, without the repeat, so it measures a single copy
						// of the last sheet.
						lastStockWaste = pieceArea + lastStockWaste;
					}
				}
				lastStockUsed = lastStockWaste;
				int sheetIndex = checked(this.Data.LineCells[i, 2001].Quantity - 1);
				// Column 2001 gives the one-based sheet index; a column 2002 value of 5 selects
				// StockInfos, anything else selects PartInfos.
				bool fromStock = this.Data.LineCells[i, 2002].Quantity == 5;
				if (!fromStock)
				{
					var sheetArea = checked(this.Data.PartInfos[sheetIndex].Width * this.Data.PartInfos[sheetIndex].Height);
					// Dividing by repeat gives one sheet's part area: parts of 600 repeated 3
					// times on a 1000 sheet give 1800/3/1000*100 = 60.
					this.CandidateSheetYield[b] = this.CandidateSheetPartArea[b] / repeat / sheetArea * 100f;
					if (i == lastStock)
					{
						// Turns the last sheet's used part area into its unused area.
						lastStockWaste = sheetArea - lastStockWaste;
						lastStockArea = sheetArea;
					}
				}
				else
				{
					var sheetArea = checked(this.Data.StockInfos[sheetIndex].X * this.Data.StockInfos[sheetIndex].Y);
					this.CandidateSheetYield[b] = this.CandidateSheetPartArea[b] / repeat / sheetArea * 100f;
					if (i == lastStock)
					{
						lastStockWaste = sheetArea - lastStockWaste;
						lastStockArea = sheetArea;
					}
				}
				this.CandidatePartArea[b] = this.CandidatePartArea[b] + this.CandidateSheetPartArea[b];
				this.CandidatePartAndOffcutArea[b] = this.CandidatePartArea[b];
				if (!fromStock)
				{
					this.CandidateSheetArea[b] = this.CandidateSheetArea[b] + checked(this.Data.PartInfos[sheetIndex].Width * this.Data.PartInfos[sheetIndex].Height) * repeat;
				}
				else
				{
					this.CandidateSheetArea[b] = this.CandidateSheetArea[b] + checked(this.Data.StockInfos[sheetIndex].X * this.Data.StockInfos[sheetIndex].Y) * repeat;
				}
			}
			this.CandidatePartAndOffcutArea[b] = this.CandidatePartAndOffcutArea[b] + edgeTotal;
			for (int i = 0; i <= lastStock; i = checked(i + 1))
			{
				for (int j = 0; j <= 1999; j++)
				{
					if (this.Data.LineCells[i, j].Quantity <= 0)
					{
						break;
					}
					// Adds the layout's repeat once per filled piece slot, so 4 pieces on a layout
					// repeated 3 times add 12.
					this.Counts[b] = checked(this.Counts[b] + this.Data.LineCells[i, 2000].Id);
				}
			}
			if (this.CandidateSheetArea[b] > 0f)
			{
				// The ratio is formatted with a string-table format and parsed back to a float
				// before comparison.
				float score = Conversions.ToSingle(Strings.Format(this.CandidatePartArea[b] / this.CandidateSheetArea[b], Resources2.StringTable.GetString(25440)));
				// With more than one layout and a last layout that runs once, the last sheet is
				// left out: parts 900 on sheets 1200, with the last using 100 of 400, give 800/800
				// = 1.0 instead of 0.75.
				if (this.Data.StockCount > 1 & this.Data.LineCells[checked(this.Data.StockCount - 1), 2000].Id == 1)
				{
					this.CandidateNetPartArea[b] = this.CandidatePartArea[b] - lastStockUsed;
					this.CandidateNetSheetArea[b] = this.CandidateSheetArea[b] - lastStockArea;
				}
				else
				{
					this.CandidateNetPartArea[b] = this.CandidatePartArea[b];
					this.CandidateNetSheetArea[b] = this.CandidateSheetArea[b];
				}
				float ratio = Conversions.ToSingle(Strings.Format(this.CandidateNetPartArea[b] / this.CandidateNetSheetArea[b], Resources2.StringTable.GetString(25460)));
				// Mode 0 ranks candidates by the net ratio alone.
				if (ratio > this.BestRatio & this.Mode == 0f)
				{
					this.BestRatio = ratio;
					this.BestScore = score;
					this.bestLastSheetWaste = lastStockWaste;
					this.BestIndex = b;
					this.Data.Priority = this.Data.StockCount;
					int stockEnd = checked(this.Data.StockCount - 1);
					// Snapshots the winning layout: 2500 LineCells columns and 16 EdgeCells
					// columns per stock row.
					for (int i = 0; i <= stockEnd; i = checked(i + 1))
					{
						for (int j = 0; j <= 2499; j++)
						{
							this.Data.AltLineCells[i, j] = this.Data.LineCells[i, j];
						}
						for (int j = 0; j <= 15; j++)
						{
							this.Data.AltEdgeCells[i, j] = this.Data.EdgeCells[i, j];
						}
					}
					int columnEnd = checked(this.Data.Columns - 1);
					for (int i = 0; i <= columnEnd; i = checked(i + 1))
					{
						this.Data.BackPartInfos[i] = this.Data.PartInfos[i];
					}
					int stockInfoEnd = checked(this.Data.StockInfoCount - 1);
					for (int i = 0; i <= stockInfoEnd; i = checked(i + 1))
					{
						this.Data.BackStockInfos[i] = this.Data.StockInfos[i];
					}
					// The edge total is kept in AltEdgeCells[0, 2] for the saved best plan.
					this.Data.AltEdgeCells[0, 2].Value = edgeTotal;
				}
				// Mode 1 ranks by the whole-plan ratio plus edge value per unit of sheet area,
				// scaled down by OffcutAreaDivisor.
				if (score + edgeTotal / this.CandidateSheetArea[b] / this.OffcutAreaDivisor > this.BestRatio & this.Mode == 1f)
				{
					this.BestRatio = score + edgeTotal / this.CandidateSheetArea[b] / this.OffcutAreaDivisor;
					this.bestLastSheetWaste = lastStockWaste;
					this.BestIndex = b;
					this.Data.Priority = this.Data.StockCount;
					int stockEnd = checked(this.Data.StockCount - 1);
					for (int i = 0; i <= stockEnd; i = checked(i + 1))
					{
						for (int j = 0; j <= 2499; j++)
						{
							this.Data.AltLineCells[i, j] = this.Data.LineCells[i, j];
						}
						for (int j = 0; j <= 15; j++)
						{
							this.Data.AltEdgeCells[i, j] = this.Data.EdgeCells[i, j];
						}
					}
					int columnEnd = checked(this.Data.Columns - 1);
					for (int i = 0; i <= columnEnd; i = checked(i + 1))
					{
						this.Data.BackPartInfos[i] = this.Data.PartInfos[i];
					}
					int stockInfoEnd = checked(this.Data.StockInfoCount - 1);
					for (int i = 0; i <= stockInfoEnd; i = checked(i + 1))
					{
						this.Data.BackStockInfos[i] = this.Data.StockInfos[i];
					}
					this.Data.AltEdgeCells[0, 2].Value = edgeTotal;
				}
			}
		}
	}
}
