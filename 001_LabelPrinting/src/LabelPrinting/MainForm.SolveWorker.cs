/*
 * Runs the cut-layout search on a BackgroundWorker and turns its result into the rows the form
 * shows. HandleWorkerDoWork calls RunLayout, which tries each candidate strip limit, writes one
 * Data.LineCells/EdgeCells row per distinct sheet layout and passes each complete candidate to
 * EvaluateCandidate. Its ReportProgress calls reach HandleProgressChanged, which keeps the
 * progress window's labels at the highest figures reported so far. HandleWorkerCompleted then
 * restores the sheet counts, expands the AltLineCells rows from layout groups into piece numbers
 * (splitting a row when the same pieces can't fill every copy) and orders the rows stock first.
 */
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using CutPlanner.Engine;
namespace LabelPrinting
{
	internal partial class MainForm : Form
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static string ToHalfWidth(string text)
		{
			// A null input gives null back instead of throwing.
			bool flag = text == null;
			string result;
			if (flag)
			{
				result = null;
			}
			else
			{
				char[] array = text.ToCharArray();
				int num = 0;
				while (true)
				{
					int num2 = num;
					int upperBound = ((Array)array).GetUpperBound(0);
					if (num2 > upperBound)
					{
						break;
					}
					// U+3000, the ideographic space, becomes an ordinary space.
					bool flag2 = (int)array[num] == 12288;
					if (flag2)
					{
						array[num] = ' ';
					}
					else
					{
						// The open range 65280..65375 is U+FF01..U+FF5E, the full-width forms of
						// the printable ASCII characters '!'..'~'.
						bool flag3 = (int)array[num] > 65280 && (int)array[num] < 65375;
						if (flag3)
						{
							// Subtracting 0xFEE0 maps each full-width form onto its ASCII code,
							// e.g. full-width 'Ａ' 65313 - 65248 = 65, 'A'; every other character
							// is kept as it is.
							array[num] = (char)((int)array[num] - 65248);
						}
					}
					num++;
				}
				result = new string(array);
			}
			return result;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal void HandleWorkerDoWork(object sender, DoWorkEventArgs e)
		{
			// DoWork is raised on the worker thread, so RunLayout must reach the form only through
			// Data and ReportProgress; its labels are updated in HandleProgressChanged.
			this.RunLayout();
		}

		// The solve worker's driver: each of the TotalSheets + 1 candidates (0: strips of any length, b: strips of at
		// most b parts) lays the parts out sheet by sheet, remnant stock first, repeating each sheet layout while the
		// parts and sheets last; EvaluateCandidate keeps the best complete one in AltLineCells/AltEdgeCells.
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal void RunLayout()
		{
			// Both the candidate loop and the sheet loop continue only while Gap is 1, so it is
			// reset before either starts.
			this.Data.Gap = 1;
			this.FilterAndCopyParts();
			this.kerfWidth = this.kerf;
			this.sheetWidths = new float[checked(this.Data.Trim + 1)];
			this.BestRatio = 0f;
			// total is the number of pieces the candidate has to place; the sheet loop ends once
			// placed reaches it.
			int total = 0;
			for (int k = 0; k < this.Data.Trim; k++)
			{
				total = checked(total + this.Data.ActivePieces[k].Quantity);
			}
			for (int b = 0; b <= this.TotalSheets & this.Data.Gap == 1; b++)
			{
				// A limit of 2000 matches the 2000 line slots a row can hold, so candidate 0 is in
				// effect unlimited.
				this.columnCount = b == 0 ? 2000 : b;
				// StockPieces counts the pieces of each type placed so far and is rebuilt for each
				// candidate.
				this.Data.StockPieces = new CutData.PieceInfo[checked(this.Data.Trim + 1)];
				int[] partsUsed = new int[checked(this.Data.Columns + 1)];
				int[] stocksUsed = new int[checked(this.Data.StockInfoCount + 1)];
				int placed = 0;
				this.Data.StockCount = 0;
				// The 1000 cap matches the rows HandleWorkerCompleted clears; a candidate that
				// stops early never reaches placed == total and is not evaluated.
				while (placed < total & this.Data.Gap == 1 & this.Data.StockCount < 1000)
				{
					int sheet = -1;
					bool fromStock = false;
					CutData.PartInfo region = default(CutData.PartInfo);
					// Remnant stock is tried before new sheets, and the first entry with copies
					// left is taken; the & in the condition stops each search once a sheet is
					// found.
					for (int k = 0; k < this.Data.StockInfoCount & sheet < 0; k++)
					{
						if (stocksUsed[k] < this.Data.StockInfos[k].Number)
						{
							sheet = k;
							fromStock = true;
							region.Width = this.Data.StockInfos[k].X;
							region.Height = this.Data.StockInfos[k].Y;
						}
					}
					for (int k = 0; k < this.Data.Columns & sheet < 0; k++)
					{
						if (partsUsed[k] < this.Data.PartInfos[k].Number)
						{
							sheet = k;
							region.Width = this.Data.PartInfos[k].Width;
							region.Height = this.Data.PartInfos[k].Height;
						}
					}
					if (sheet < 0)
					{
						break;
					}
					this.OptimizeLayout(0, region, region, 0f, 0f, 0f, 0f);
					// An empty first line means nothing fitted on this sheet, so the candidate is
					// abandoned.
					if (this.Data.VerticalLines[0].Quantity == 0)
					{
						break;
					}
					int row = this.Data.StockCount;
					int[] counts = new int[checked(this.Data.Trim + 1)];
					// Slots 0..2500 are cleared so no lines or trailer values from an earlier
					// candidate remain in the row.
					for (int j = 0; j <= 2500; j++)
					{
						this.Data.LineCells[row, j] = default(CutData.CutLine);
					}
					for (int j = 0; j <= 1999 && this.Data.VerticalLines[j].Quantity > 0; j++)
					{
						this.Data.LineCells[row, j] = this.Data.VerticalLines[j];
						// Each line's Quantity is a 1-based piece type, so counts[t] is how many
						// pieces of type t+1 one copy of this layout cuts.
						counts[this.Data.VerticalLines[j].Quantity - 1]++;
					}
					// repeat starts at the copies of this sheet still unused and is cut down so no
					// piece type is overfilled. Example: 10 needed, 3 placed, 2 per layout gives 7
					// / 2 = 3; with 5 sheets left repeat is 3.
					int repeat = fromStock ? this.Data.StockInfos[sheet].Number - stocksUsed[sheet] : this.Data.PartInfos[sheet].Number - partsUsed[sheet];
					for (int k = 0; k < this.Data.Trim; k++)
					{
						if (counts[k] > 0)
						{
							repeat = Math.Min(repeat, (this.Data.ActivePieces[k].Quantity - this.Data.StockPieces[k].Quantity) / counts[k]);
						}
					}
					// repeat is 0 when any piece type in the layout would exceed its quantity, and
					// the candidate stops here.
					if (repeat < 1)
					{
						break;
					}
					for (int k = 0; k < this.Data.Trim; k++)
					{
						this.Data.StockPieces[k].Quantity = checked(this.Data.StockPieces[k].Quantity + counts[k] * repeat);
						placed = checked(placed + counts[k] * repeat);
					}
					if (fromStock)
					{
						stocksUsed[sheet] = checked(stocksUsed[sheet] + repeat);
					}
					else
					{
						partsUsed[sheet] = checked(partsUsed[sheet] + repeat);
					}
					// Slots 2000..2002 of each row hold the copy count, the 1-based sheet index
					// and the 5/0 stock marker that HandleWorkerCompleted sorts on.
					this.Data.LineCells[row, 2000].Id = repeat;
					this.Data.LineCells[row, 2001].Quantity = checked(sheet + 1);
					this.Data.LineCells[row, 2002].Quantity = fromStock ? 5 : 0;
					for (int k = 0; k <= 21; k++)
					{
						// Slots 2..9 take cutResults[0..7] and the rest are cleared; slot 1 is
						// cleared at k = 1 before any area is added to it, so it ends as the
						// summed Width*Height of the active entries.
						this.Data.EdgeCells[row, k] = k >= 2 & k <= 9 ? this.cutResults[k - 2] : default(CutData.CutEdge);
						if (this.Data.EdgeCells[row, k].Active == 1)
						{
							this.Data.EdgeCells[row, 1].Value = this.Data.EdgeCells[row, 1].Value + this.Data.EdgeCells[row, k].Width * this.Data.EdgeCells[row, k].Height;
						}
					}
					this.Data.EdgeCells[row, 0].Value = repeat;
					this.Data.StockCount = checked(row + 1);
					// total is above 0 here, since the loop only runs while placed < total.
					this.SolveWorker.ReportProgress(checked(placed * 100) / total);
				}
				if (placed == total)
				{
					// EvaluateCandidate keeps the sheets' counts as the best candidate leaves them (what is left of each)
					for (int k = 0; k < this.Data.Columns; k++)
					{
						this.Data.PartInfos[k].Number = checked(this.Data.PartInfos[k].Number - partsUsed[k]);
					}
					for (int k = 0; k < this.Data.StockInfoCount; k++)
					{
						this.Data.StockInfos[k].Number = checked(this.Data.StockInfos[k].Number - stocksUsed[k]);
					}
					this.EvaluateCandidate(b);
					for (int k = 0; k < this.Data.Columns; k++)
					{
						this.Data.PartInfos[k].Number = checked(this.Data.PartInfos[k].Number + partsUsed[k]);
					}
					for (int k = 0; k < this.Data.StockInfoCount; k++)
					{
						this.Data.StockInfos[k].Number = checked(this.Data.StockInfos[k].Number + stocksUsed[k]);
					}
				}
				// CompletedSheets drives the second progress bar and is read in
				// HandleProgressChanged.
				this.CompletedSheets = b;
				this.SolveWorker.ReportProgress(100);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal void HandleProgressChanged(object sender, ProgressChangedEventArgs e)
		{
			// ProgressChanged is raised on the thread that started the worker, so the controls can
			// be set directly.
			this.layoutProgress.progressBar1.Value = e.ProgressPercentage;
			this.layoutProgress.progressBar2.Value = (int)((double)this.CompletedSheets / (double)this.TotalSheets * 100.0);
			this.layoutProgress.labLayoutCout.Text = this.Data.Priority.ToString();
			// Mode 0 ranks candidates by net part area over net sheet area; any other mode uses a
			// score in which offcut area counts at 1/OffcutAreaDivisor.
			bool flag = this.Mode == 0f;
			if (flag)
			{
				bool flag2 = this.CandidateNetSheetArea[0] > 0f & this.CandidateNetPartArea[0] > this.minUsage - 1f;
				if (flag2)
				{
					// The new ratio is formatted and parsed back, then compared with the number
					// now shown in labYhl1, so the labels act as the running best and change only
					// when it is beaten at the displayed precision.
					bool flag3 = Conversions.ToDouble(Strings.Format(this.CandidateNetPartArea[0] / this.CandidateNetSheetArea[0] * 100f, Resources2.StringTable.Get(36404))) > Conversion.Val(this.layoutProgress.labYhl1.Text);
					if (flag3)
					{
						this.layoutProgress.labYhlAndWaste.Text = Strings.Format(this.CandidatePartAndOffcutArea[0] / this.CandidateSheetArea[0] * 100f, Resources2.StringTable.Get(36420));
						if (this.CandidateNetSheetArea[0] > 0f)
						{
							this.layoutProgress.labYhl1.Text = Strings.Format(this.CandidateNetPartArea[0] / this.CandidateNetSheetArea[0] * 100f, Resources2.StringTable.Get(36436));
						}
						this.layoutProgress.labYhl.Text = Strings.Format(this.CandidatePartArea[0] / this.CandidateSheetArea[0] * 100f, Resources2.StringTable.Get(36452));
						// Areas are shown divided by 1,000,000.
						this.layoutProgress.labPartArea.Text = Strings.Format(this.CandidatePartArea[0] / 1000000f, Resources2.StringTable.Get(36468));
						this.layoutProgress.labSheetArea.Text = Strings.Format(this.CandidateSheetArea[0] / 1000000f, Resources2.StringTable.Get(36482));
						this.layoutProgress.labPartCt.Text = Conversions.ToString(this.Counts[0]);
					}
					this.layoutProgress.Button1.Enabled = true;
				}
				// Slots 1..21 are also shown when their gross ratio beats labYhl, which slot 0
				// does not check.
				for (int i = 1; i <= 21; i++)
				{
					bool flag4 = this.CandidateNetSheetArea[i] > 0f & this.CandidateNetPartArea[i] > this.minUsage - 1f;
					if (flag4)
					{
						bool flag5 = Conversions.ToDouble(Strings.Format(this.CandidateNetPartArea[i] / this.CandidateNetSheetArea[i] * 100f, Resources2.StringTable.Get(36496))) > Conversion.Val(this.layoutProgress.labYhl1.Text) | this.CandidatePartArea[i] / this.CandidateSheetArea[i] * 100f > Conversion.Val(this.layoutProgress.labYhl.Text);
						if (flag5)
						{
							this.layoutProgress.labYhlAndWaste.Text = Strings.Format(this.CandidatePartAndOffcutArea[i] / this.CandidateSheetArea[i] * 100f, Resources2.StringTable.Get(36512));
							if (this.CandidateNetSheetArea[i] > 0f)
							{
								this.layoutProgress.labYhl1.Text = Strings.Format(this.CandidateNetPartArea[i] / this.CandidateNetSheetArea[i] * 100f, Resources2.StringTable.Get(36528));
							}
							this.layoutProgress.labYhl.Text = Strings.Format(this.CandidatePartArea[i] / this.CandidateSheetArea[i] * 100f, Resources2.StringTable.Get(36544));
							this.layoutProgress.labPartArea.Text = Strings.Format(this.CandidatePartArea[i] / 1000000f, Resources2.StringTable.Get(36560));
							this.layoutProgress.labSheetArea.Text = Strings.Format(this.CandidateSheetArea[i] / 1000000f, Resources2.StringTable.Get(36574));
							this.layoutProgress.labPartCt.Text = Conversions.ToString(this.Counts[i]);
						}
						this.layoutProgress.Button1.Enabled = true;
					}
				}
			}
			else
			{
				bool flag6 = this.CandidateSheetArea[0] > 0f & this.CandidatePartAndOffcutArea[0] > this.minUsage - 1f;
				if (flag6)
				{
					// Weighted score example: part area 60, part plus offcut 80, divisor 2, sheet
					// 100 gives (60 + 20 / 2) / 100 * 100 = 70, compared with textBox2.
					bool flag7 = Conversions.ToDouble(Strings.Format((this.CandidatePartArea[0] + (this.CandidatePartAndOffcutArea[0] - this.CandidatePartArea[0]) / this.OffcutAreaDivisor) / this.CandidateSheetArea[0] * 100f, Resources2.StringTable.Get(36588))) > Conversion.Val(this.layoutProgress.textBox2.Text);
					if (flag7)
					{
						this.layoutProgress.textBox2.Text = Strings.Format((this.CandidatePartArea[0] + (this.CandidatePartAndOffcutArea[0] - this.CandidatePartArea[0]) / this.OffcutAreaDivisor) / this.CandidateSheetArea[0] * 100f, Resources2.StringTable.Get(36604));
						this.layoutProgress.labYhlAndWaste.Text = Strings.Format(this.CandidatePartAndOffcutArea[0] / this.CandidateSheetArea[0] * 100f, Resources2.StringTable.Get(36620));
						if (this.CandidateNetSheetArea[0] > 0f)
						{
							this.layoutProgress.labYhl1.Text = Strings.Format(this.CandidateNetPartArea[0] / this.CandidateNetSheetArea[0] * 100f, Resources2.StringTable.Get(36636));
						}
						this.layoutProgress.labYhl.Text = Strings.Format(this.CandidatePartArea[0] / this.CandidateSheetArea[0] * 100f, Resources2.StringTable.Get(36652));
						this.layoutProgress.labPartArea.Text = Strings.Format(this.CandidatePartArea[0] / 1000000f, Resources2.StringTable.Get(36668));
						this.layoutProgress.labSheetArea.Text = Strings.Format(this.CandidateSheetArea[0] / 1000000f, Resources2.StringTable.Get(36682));
						this.layoutProgress.labPartCt.Text = Conversions.ToString(this.Counts[0]);
					}
					this.layoutProgress.Button1.Enabled = true;
				}
				for (int j = 1; j <= 21; j++)
				{
					bool flag8 = this.CandidateSheetArea[j] > 0f & this.CandidatePartAndOffcutArea[j] > this.minUsage - 1f;
					if (flag8)
					{
						// Slots 1..21 are chosen by the gross or net ratio here, yet the weighted
						// score is still written to textBox2 below.
						bool flag9 = Conversions.ToDouble(Strings.Format(this.CandidatePartArea[j] / this.CandidateSheetArea[j] * 100f, Resources2.StringTable.Get(36696))) > Conversion.Val(this.layoutProgress.labYhl.Text) | this.CandidateNetPartArea[j] / this.CandidateNetSheetArea[j] * 100f > Conversion.Val(this.layoutProgress.labYhl1.Text);
						if (flag9)
						{
							this.layoutProgress.textBox2.Text = Strings.Format((this.CandidatePartArea[j] + (this.CandidatePartAndOffcutArea[j] - this.CandidatePartArea[j]) / this.OffcutAreaDivisor) / this.CandidateSheetArea[j] * 100f, Resources2.StringTable.Get(36712));
							this.layoutProgress.labYhlAndWaste.Text = Strings.Format(this.CandidatePartAndOffcutArea[j] / this.CandidateSheetArea[j] * 100f, Resources2.StringTable.Get(36728));
							if (this.CandidateNetSheetArea[j] > 0f)
							{
								this.layoutProgress.labYhl1.Text = Strings.Format(this.CandidateNetPartArea[j] / this.CandidateNetSheetArea[j] * 100f, Resources2.StringTable.Get(36744));
							}
							this.layoutProgress.labYhl.Text = Strings.Format(this.CandidatePartArea[j] / this.CandidateSheetArea[j] * 100f, Resources2.StringTable.Get(36760));
							this.layoutProgress.labPartArea.Text = Strings.Format(this.CandidatePartArea[j] / 1000000f, Resources2.StringTable.Get(36776));
							this.layoutProgress.labSheetArea.Text = Strings.Format(this.CandidateSheetArea[j] / 1000000f, Resources2.StringTable.Get(36790));
							this.layoutProgress.labPartCt.Text = Conversions.ToString(this.Counts[j]);
						}
						this.layoutProgress.Button1.Enabled = true;
					}
				}
			}
			// Button1 is also enabled once more than one candidate has finished, and FallbackValue
			// takes the latest candidate number.
			bool flag10 = this.CompletedSheets > 1;
			if (flag10)
			{
				this.layoutProgress.Button1.Enabled = true;
				this.layoutProgress.FallbackValue = this.CompletedSheets;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal void HandleWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
		{
			// RunLayout and EvaluateCandidate change the sheet counts; these loops put back the
			// copies held in BackPartInfos and BackStockInfos.
			for (int i = 0; i < this.Data.Columns; i++)
			{
				this.Data.PartInfos[i] = this.Data.BackPartInfos[i];
			}
			for (int i = 0; i < this.Data.StockInfoCount; i++)
			{
				this.Data.StockInfos[i] = this.Data.BackStockInfos[i];
			}
			// StockCount takes the row count from Priority, the value shown as the layout count
			// during the run, and the rows are read from AltLineCells.
			this.Data.StockCount = this.Data.Priority;
			for (int i = 0; i < this.Data.Spacing; i++)
			{
				// UnplacedPieces keeps the piece quantities before the loop below draws them down,
				// and becomes ActivePieces afterwards.
				this.Data.UnplacedPieces[i] = this.Data.PlacedPieces[i];
			}
			for (int row = 0; row <= 999; row++)
			{
				for (int k = 0; k <= 499; k++)
				{
					this.Data.LineCells[row, 2000 + k].Id = 0;
				}
				for (int k = 0; k <= 2100; k++)
				{
					this.Data.LineCells[row, k].Quantity = 0;
				}
			}
			int stockCount = this.Data.StockCount;
			for (int source = 0; source < this.Data.StockCount; source++)
			{
				int split = 0;
				// Slot 2000 of a source row holds its copy count, so line walks its copies, 0 to
				// count - 1.
				int lineCount = checked(this.Data.AltLineCells[source, 2000].Id - 1);
				for (int line = 0; line <= lineCount; line++)
				{
					int target = source;
					// The first copy group reuses the source row; each later group is appended
					// after the current last row.
					if (split > 0)
					{
						stockCount = checked(stockCount + 1);
						target = checked(stockCount - 1);
					}
					// Slots 2000..2010 carry the row's trailer, including the sheet index at 2001
					// and the stock marker at 2002.
					for (int k = 0; k <= 10; k++)
					{
						this.Data.LineCells[target, 2000 + k].Quantity = this.Data.AltLineCells[source, 2000 + k].Quantity;
					}
					for (int cell = 0; cell <= 1999; cell++)
					{
						if (this.Data.AltLineCells[source, cell].Quantity <= 0)
						{
							break;
						}
						this.Data.LineCells[target, cell] = this.Data.AltLineCells[source, cell];
						// A layout cell names a 1-based group; the first IndexGrid entry of that
						// group with pieces left supplies the actual piece number, and slot 2000 +
						// piece counts that piece in this layout.
						int group = checked(this.Data.AltLineCells[source, cell].Quantity - 1);
						for (int k = 0; k < this.Data.Spacing; k++)
						{
							if (this.Data.IndexGrid[group, k].Remaining > 0)
							{
								int piece = this.Data.IndexGrid[group, k].PieceNumber;
								this.Data.LineCells[target, cell].Quantity = piece;
								this.Data.LineCells[target, 2000 + piece].Id = checked(this.Data.LineCells[target, 2000 + piece].Id + 1);
								this.Data.IndexGrid[group, k].Remaining = checked(this.Data.IndexGrid[group, k].Remaining - 1);
								this.Data.PlacedPieces[piece - 1].Quantity = checked(this.Data.PlacedPieces[piece - 1].Quantity - 1);
								break;
							}
						}
					}
					// repeat starts at the copies left after this one and is limited by the stock
					// of each piece this layout uses. Example: count 4 gives 3; a piece used twice
					// with 5 left gives Int(5 / 2) = 2, so this row covers 2 + 1 = 3 copies and
					// the fourth goes to a new row.
					int repeat = checked(this.Data.AltLineCells[source, 2000].Id - 1);
					for (int k = 0; k < this.Data.Spacing; k++)
					{
						if (this.Data.LineCells[target, k + 2001].Id > 0)
						{
							int possible = checked((int)Math.Round(Conversion.Int((double)this.Data.PlacedPieces[k].Quantity / (double)this.Data.LineCells[target, k + 2001].Id)));
							if (possible < repeat)
							{
								repeat = possible;
							}
						}
					}
					repeat = checked(repeat + 1);
					if (repeat > 0)
					{
						for (int k = 0; k <= 21; k++)
						{
							this.Data.EdgeCells[target, k] = this.Data.AltEdgeCells[source, k];
							this.Data.EdgeCells[target, 0].Value = repeat;
						}
					}
					if (target == 1)
					{
						this.firstSheetCount = repeat;
					}
					// The extra copies draw down IndexGrid and PlacedPieces in the same way but
					// write no cells, as they share this row.
					for (int copy = 1; copy <= repeat - 1; copy++)
					{
						for (int cell = 0; cell <= 1999; cell++)
						{
							if (this.Data.AltLineCells[source, cell].Quantity <= 0)
							{
								break;
							}
							int group = checked(this.Data.AltLineCells[source, cell].Quantity - 1);
							for (int k = 0; k < this.Data.Spacing; k++)
							{
								if (this.Data.IndexGrid[group, k].Remaining > 0)
								{
									this.Data.IndexGrid[group, k].Remaining = checked(this.Data.IndexGrid[group, k].Remaining - 1);
									int piece = this.Data.IndexGrid[group, k].PieceNumber;
									this.Data.PlacedPieces[piece - 1].Quantity = checked(this.Data.PlacedPieces[piece - 1].Quantity - 1);
									break;
								}
							}
						}
					}
					// Together with the loop's own increment this moves line past all repeat
					// copies now covered by the row.
					line = checked(line + repeat - 1);
					this.Data.LineCells[target, 2000].Id = repeat;
					split = 1;
				}
			}
			this.Data.StockCount = stockCount;
			// Trim and ActivePieces are reset to the full piece list as it stood before the
			// expansion.
			this.Data.Trim = this.Data.Spacing;
			for (int i = 0; i < this.Data.Spacing; i++)
			{
				this.Data.ActivePieces[i] = this.Data.UnplacedPieces[i];
			}
			// The expanded rows are staged in AltLineCells so the loops below can rewrite
			// LineCells in a new order.
			for (int row = 0; row < this.Data.StockCount; row++)
			{
				for (int cell = 0; cell <= 2499; cell++)
				{
					this.Data.AltLineCells[row, cell] = this.Data.LineCells[row, cell];
				}
				for (int cell = 0; cell <= 21; cell++)
				{
					this.Data.AltEdgeCells[row, cell] = this.Data.EdgeCells[row, cell];
				}
			}
			int next = 0;
			// Rows cut from stock (marker 5) come first, grouped by stock entry in order, then
			// rows cut from new sheets grouped by sheet entry; next is the next free output row.
			for (int stock = 0; stock < this.Data.StockInfoCount; stock++)
			{
				for (int row = 0; row < this.Data.StockCount; row++)
				{
					if (this.Data.AltLineCells[row, 2001].Quantity == checked(stock + 1) & this.Data.AltLineCells[row, 2002].Quantity == 5)
					{
						for (int cell = 0; cell <= 2499; cell++)
						{
							this.Data.LineCells[next, cell] = this.Data.AltLineCells[row, cell];
						}
						for (int cell = 0; cell <= 21; cell++)
						{
							this.Data.EdgeCells[next, cell] = this.Data.AltEdgeCells[row, cell];
						}
						next = checked(next + 1);
					}
				}
			}
			for (int stock = 0; stock < this.Data.Columns; stock++)
			{
				for (int row = 0; row < this.Data.StockCount; row++)
				{
					if (this.Data.AltLineCells[row, 2001].Quantity == checked(stock + 1) & !(this.Data.AltLineCells[row, 2002].Quantity == 5))
					{
						for (int cell = 0; cell <= 2499; cell++)
						{
							this.Data.LineCells[next, cell] = this.Data.AltLineCells[row, cell];
						}
						for (int cell = 0; cell <= 21; cell++)
						{
							this.Data.EdgeCells[next, cell] = this.Data.AltEdgeCells[row, cell];
						}
						next = checked(next + 1);
					}
				}
			}
			this.UtilizationLabel.Text = Conversion.Val(this.layoutProgress.labYhl.Text).ToString(Resources2.StringTable.Get(36804));
			this.PartsLabel6.Text = Conversion.Val(this.layoutProgress.labYhl1.Text).ToString() + Resources2.StringTable.Get(36812);
			this.layoutProgress.Close();
			this.RecalculateGrids();
			checked
			{
				// startTicks turns into the elapsed ticks; DateTime ticks are 100 ns, so dividing
				// by 10,000,000 gives seconds.
				this.startTicks = DateTime.Now.Ticks - this.startTicks;
			}
			this.elapsedSeconds = (double)this.startTicks / 10000000.0;
			this.logBox.AppendText(Resources2.StringTable.Get(36818) + this.elapsedSeconds.ToString(Resources2.StringTable.Get(36832)) + Resources2.StringTable.Get(36840));
		}
	}
}
