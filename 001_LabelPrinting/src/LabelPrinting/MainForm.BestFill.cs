/*
 * Searches for the best way to start a rectangular stock region with a uniform grid block of one
 * piece type, then fill what is left, and keeps the winning layout in shared MainForm fields. Each
 * candidate piece is tried first in its listed orientation and then, unless rotation is locked,
 * with width and height swapped. The grid is sized with the kerf between pieces and capped at the
 * remaining demand. Then either one leftover strip is handed to FindBestCut or both leftover
 * regions are packed greedily with other pieces. Candidates are scored by placed area over stock
 * area, adjusted per piece against the current best count and, outside Mode 0, by spare offcut
 * area. A winner rewrites Data.ShortLines with its placements and bestItems with its offcuts, and
 * the method returns the winner's placed area, or 0 when no candidate is accepted.
 */
using System;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using CutPlanner.Engine;
using Microsoft.VisualBasic;

namespace LabelPrinting
{
	internal partial class MainForm : System.Windows.Forms.Form
	{
		/// <summary>
		/// The stock argument gives the region to fill: Width and Height are its size, and Weight
		/// and Cost are used as its x and y origin. The sheet, targetFill, wasteSoFar, valueSoFar
		/// and margin arguments only feed the acceptance test that decides whether a block
		/// candidate is passed to FindBestCut. The attribute keeps the JIT from inlining this
		/// method.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private float ComputeBestFill(CutData.PartInfo stock, CutData.PartInfo sheet, float targetFill, float wasteSoFar, float valueSoFar, float margin)
		{
			// bestBonus is the spare-offcut bonus of the current best candidate. It is added to
			// startX on the right side of every acceptance comparison, so a new candidate must
			// beat the best area plus the best's bonus.
			float bestBonus = 0f;
			int loopIndex;
			float wasteArea;
			int bestPieceCount;
			// All four offcut slots of the result start inactive. bestItems is only overwritten
			// when a candidate wins, so if none wins, slot 0 alone still describes the whole stock
			// as one offcut, provided it meets minOffcutSize in both directions.
			bestItems[0].Active = 0;
			bestItems[1].Active = 0;
			bestItems[2].Active = 0;
			bestItems[3].Active = 0;

			if (stock.Width >= minOffcutSize & stock.Height >= minOffcutSize)
			{
				bestItems[0].Active = 1;
				bestItems[0].Width = stock.Width;
				bestItems[0].Height = stock.Height;
				// Weight and Cost act as the x and y position of a region here and for every
				// stockSheets entry below, not as a weight or a price.
				bestItems[0].X = stock.Weight;
				bestItems[0].Y = stock.Cost;
			}
			// startX holds the winning candidate's placed-area fraction. Starting at 0, with
			// bestPieceCount at 10000, the first scored candidate wins whenever skippedCount is
			// not negative and it places any area, because its piece-count term is then positive.
			startX = 0f;
			float bestArea = 0f;
			// kerfWidth2, patternCount and maxSheets are written only when a candidate wins.
			// Resetting them here means they read 0 after the call if nothing was accepted.
			bottomTrim = 0;
			kerfWidth2 = 0;
			patternCount = 0;
			maxSheets = 0;
			// skippedCount is the weight, in area units, given to each piece fewer than the
			// current best. It is rounded from sheetValueScale under checked conversion, so a
			// value outside the int range throws OverflowException.
			skippedCount = checked((int)Math.Round(sheetValueScale));
			bestPieceCount = 10000;
			// currentSettings Width and Height drive all grid arithmetic below. stepX and stepY
			// are the region origin, and every placed coordinate and offcut position is offset by
			// them.
			currentStock = stock;
			currentSettings.Width = currentStock.Width;
			currentSettings.Height = currentStock.Height;
			stepX = currentStock.Weight;
			stepY = currentStock.Cost;
			loopIndex = 0;
			// The four offcut slots of the candidate being built are cleared once here and again
			// before each candidate.
			do
			{
				sheetItems[loopIndex].Active = 0;
				loopIndex = checked(loopIndex + 1);
			}
			while (loopIndex <= 3);
			// Item lists are terminated by the first entry whose Quantity is 0 or less. This loop
			// zeroes entries until it meets one, then sets loopIndex to 2100 to leave, and it
			// covers at most 2000 entries. The same pattern clears or copies every list below.
			loopIndex = 0;
			do
			{
				if (Data.ShortLines[loopIndex].Quantity > 0)
				{
					Data.ShortLines[loopIndex].Quantity = 0;
				}
				else
				{
					loopIndex = 2100;
				}
				loopIndex = checked(loopIndex + 1);
			}
			while (loopIndex <= 1999);
			int leftCount = 0;
			int rightCount = 0;
			int fitCount = 0;
			// A region with no positive width or height skips both passes, so the method returns 0
			// with only the reset state.
			if (currentSettings.Width > 0f & currentSettings.Height > 0f)
			{
				// Data.Trim serves as the number of entries in each piece-order list walked below,
				// and as the bound for ending those loops early.
				int lastSheet = checked(Data.Trim - 1);
				for (bestSheetIndex = 0; bestSheetIndex <= lastSheet; bestSheetIndex = checked(bestSheetIndex + 1))
				{
					// When Data.Gap is 0, the pass ends before any candidate is tried.
					if (Data.Gap == 0)
					{
						break;
					}
					borderWidth = 0;
					bottomTrim = 0;
					// Piece Ids are 1-based, so subtracting one gives the shared index into
					// ActivePieces, StockPieces, WastePieces and sheetWidths.
					lastPatternIndex = checked(Data.RightPieces[bestSheetIndex].Id - 1);
					// The scan stops at the first entry taller than the region, so later entries
					// in RightPieces are never tried. The loop variable is also pushed past the
					// end before the break.
					if (Data.RightPieces[bestSheetIndex].Height > currentSettings.Height)
					{
						bestSheetIndex = checked(Data.Trim + 1);
						break;
					}
					// Clearing the slots for each candidate keeps offcuts of a rejected candidate
					// from leaking into the next one's score or result.
					sheetItems[0].Active = 0;
					sheetItems[1].Active = 0;
					sheetItems[2].Active = 0;
					sheetItems[3].Active = 0;
					// The piece must fit the region in its listed orientation and still have
					// positive Quantity before any grid is computed.
					if (Data.ActivePieces[lastPatternIndex].Width <= currentSettings.Width & Data.ActivePieces[lastPatternIndex].Height <= currentSettings.Height & Data.ActivePieces[lastPatternIndex].Quantity > 0)
					{
						// n pieces with kerf k need n·p + (n−1)·k, so adding one kerf to the
						// region and dividing by p + k gives n. For example, H = 1000, ph = 196
						// and k = 4 give 1004 / 200 = 5.02, which is 5 rows.
						rowCount = checked((int)Math.Round(Conversion.Int((currentSettings.Height + kerfWidth) / (Data.ActivePieces[lastPatternIndex].Height + kerfWidth))));
						orderIndex = checked((int)Math.Round(Conversion.Int((currentSettings.Width + kerfWidth) / (Data.ActivePieces[lastPatternIndex].Width + kerfWidth))));
						// repeatCount is the leftover height and remainingCount the leftover
						// width, both rounded to int and measured with the extra kerf included.
						// For example, W = 1220, pw = 300 and k = 4 give 1224 mod 304 = 8, beside
						// 4 columns.
						repeatCount = checked((int)Math.Round((currentSettings.Height + kerfWidth) % (Data.ActivePieces[lastPatternIndex].Height + kerfWidth)));
						remainingCount = checked((int)Math.Round((currentSettings.Width + kerfWidth) % (Data.ActivePieces[lastPatternIndex].Width + kerfWidth)));
						// When leftoverRangeCheck is 1 and a leftover lies within
						// leftoverRangeMin..leftoverRangeMax, one row or column is dropped, so the
						// leftover grows by one pitch. For example, a leftover of 8 with a range
						// of 1..20 becomes 8 + 304 = 312. The counters are not re-derived after
						// this drop.
						if (leftoverRangeCheck == 1 & repeatCount >= leftoverRangeMin & repeatCount <= leftoverRangeMax)
						{
							rowCount = checked(rowCount - 1);
						}
						if (leftoverRangeCheck == 1 & remainingCount >= leftoverRangeMin & remainingCount <= leftoverRangeMax)
						{
							orderIndex = checked(orderIndex - 1);
						}
						// The count may have dropped to 0 through the leftover-range rule, and an
						// empty grid is not a candidate.
						if (orderIndex > 0 & rowCount > 0)
						{
							// bestScore accumulates the placed piece area of this candidate only.
							// Its block part, the strip or greedy part and FindBestCut's return
							// all add into it.
							bestScore = 0f;
							// sheetIndex counts pieces of this type already accounted for in
							// StockPieces and WastePieces. The candidate is only built while that
							// count is below the demand in ActivePieces.
							sheetIndex = checked(Data.StockPieces[lastPatternIndex].Quantity + Data.WastePieces[lastPatternIndex].Quantity);
							if (sheetIndex < Data.ActivePieces[lastPatternIndex].Quantity)
							{
								duplicateCount = checked(orderIndex * rowCount);
								// & binds tighter than |, so this reads: the block fits within
								// remaining demand, or maxCuts exceeds 20 while bestWasteArea is
								// 0. That path lays the block and may pass one strip to
								// FindBestCut. Otherwise the else path packs both leftover regions
								// itself.
								if (duplicateCount <= checked(Data.ActivePieces[lastPatternIndex].Quantity - sheetIndex) | maxCuts > 20 & bestWasteArea == 0)
								{
									// Reaching here means the full grid exceeds demand, so it is
									// cut down. With 5 rows and 7 still needed, 7 / 5 = 1.4 gives
									// 1 column of 5 pieces. With 3 still needed, 0.6 < 1 gives a
									// single column of 3 rows.
									if (duplicateCount > checked(Data.ActivePieces[lastPatternIndex].Quantity - sheetIndex))
									{
										duplicateCount = checked(Data.ActivePieces[lastPatternIndex].Quantity - sheetIndex);
										if (Conversion.Int((double)duplicateCount / rowCount) >= 1.0)
										{
											orderIndex = checked((int)Math.Round(Conversion.Int((double)duplicateCount / rowCount)));
											// After capping, the leftovers are measured from the
											// region edge without the extra kerf. For example, W =
											// 1220 with one column of pitch 304 leaves 916.
											remainingCount = checked((int)Math.Round(currentSettings.Width - (Data.ActivePieces[lastPatternIndex].Width + kerfWidth) * orderIndex));
										}
										else
										{
											rowCount = duplicateCount;
											orderIndex = 1;
											repeatCount = checked((int)Math.Round(currentSettings.Height - (Data.ActivePieces[lastPatternIndex].Height + kerfWidth) * rowCount));
											remainingCount = checked((int)Math.Round(currentSettings.Width - (Data.ActivePieces[lastPatternIndex].Width + kerfWidth)));
										}
									}
									// The nested loop adds pw·ph once per grid cell, so the block
									// contributes rows · columns · piece area. For example, 5 × 4
									// pieces of 300 × 196 add 1,176,000.
									if (rowCount > 0)
									{
										int lastRow = checked(rowCount - 1);
										firstPatternIndex = 0;
										while (firstPatternIndex <= lastRow)
										{
											int lastColumn = checked(orderIndex - 1);
											loopIndex = 0;
											while (loopIndex <= lastColumn)
											{
												bestScore = bestScore + Data.ActivePieces[lastPatternIndex].Width * Data.ActivePieces[lastPatternIndex].Height;
												loopIndex = checked(loopIndex + 1);
											}
											firstPatternIndex = checked(firstPatternIndex + 1);
										}
									}
									// borderWidth and bottomTrim record the block's piece index
									// and piece count. The greedy fill later adds that count to
									// the piece's used total, and a winner copies both values out.
									duplicateCount = checked(rowCount * orderIndex);
									borderWidth = lastPatternIndex;
									bottomTrim = checked(rowCount * orderIndex);
									lengthScale = 0f;
									// wasteArea starts from the caller's wasteSoFar. areaScale is
									// valueSoFar plus the per-piece value sheetWidths[p] times the
									// block count. Both feed only the first half of the acceptance
									// test.
									wasteArea = wasteSoFar;
									areaScale = valueSoFar;
									areaScale = (float)(areaScale + duplicateCount * sheetWidths[lastPatternIndex]);
									loopIndex = 0;
									// The left and right candidate lists are emptied here so that
									// each branch below starts from empty lists before it fills
									// them.
									do
									{
										if (leftItems[loopIndex].Quantity > 0)
										{
											leftItems[loopIndex].Quantity = 0;
										}
										else
										{
											loopIndex = 2100;
										}
										loopIndex = checked(loopIndex + 1);
									}
									while (loopIndex <= 1999);
									loopIndex = 0;
									do
									{
										if (rightItems[loopIndex].Quantity > 0)
										{
											rightItems[loopIndex].Quantity = 0;
										}
										else
										{
											loopIndex = 2100;
										}
										loopIndex = checked(loopIndex + 1);
									}
									while (loopIndex <= 1999);
									// The leftover strips are compared with RightPieces[0].Height.
									// When the strip above the block can hold that height and the
									// side strip cannot (or matches it exactly), the top strip is
									// the one filled further. For example, with R = 250,
									// repeatCount 300 and remainingCount 8 take this branch. When
									// both equal 250, this branch wins because it is tested first.
									if (repeatCount >= Data.RightPieces[0].Height & remainingCount <= Data.RightPieces[0].Height)
									{
										// lengthScale is the area beside the block that this
										// branch leaves empty: the side leftover width times the
										// block height including kerfs. For example, (1220 −
										// 4·304) × (5·200) = 4 × 1000 = 4000.
										lengthScale = (currentSettings.Width - orderIndex * (Data.ActivePieces[lastPatternIndex].Width + kerfWidth)) * (rowCount * (Data.ActivePieces[lastPatternIndex].Height + kerfWidth));
										wasteArea = wasteArea + lengthScale;
										// The test reads (first & second) | Mode == 1. First, 1
										// minus the waste fraction of sheet, plus areaScale, must
										// reach targetFill + margin. Second, 1 minus the
										// piece-count term and the empty side area over the stock
										// area must reach startX, which is the most this candidate
										// can score if everything else were filled. The 1E-07 lets
										// near-equal floats pass. Mode 1 forces the strip to be
										// filled.
										if (1f - wasteArea / (sheet.Width * sheet.Height) + areaScale + 1E-07 >= targetFill + margin & 1f - (checked((duplicateCount - bestPieceCount) * skippedCount) + lengthScale) / (currentStock.Width * currentStock.Height) + 1E-07 >= startX | Mode == 1f)
										{
											// stockSheets[0] becomes the full-width strip above
											// the block. Its height is the region minus the block
											// rows, and its y origin is moved past them. For
											// example, H = 1000 with 3 rows of pitch 200 leaves
											// 400 at y + 600.
											stockSheets[0].Width = currentSettings.Width;
											stockSheets[0].Height = currentSettings.Height - rowCount * (Data.ActivePieces[lastPatternIndex].Height + kerfWidth);
											stockSheets[0].Weight = stepX + 0f;
											stockSheets[0].Cost = stepY + rowCount * (Data.ActivePieces[lastPatternIndex].Height + kerfWidth);
											// FindBestCut's return is added as placed area. The
											// code then treats Data.LongLines as that strip's
											// placements and candidateItems[0] and [1] as its
											// offcuts.
											bestScore = bestScore + this.FindBestCut(stockSheets[0]);
											loopIndex = 0;
											// Each strip placement is copied into leftItems and
											// counted in duplicateCount, so the candidate's piece
											// count includes it. leftCount and rightCount are not
											// changed on this path.
											do
											{
												if (Data.LongLines[loopIndex].Quantity > 0)
												{
													duplicateCount = checked(duplicateCount + 1);
													leftItems[loopIndex] = Data.LongLines[loopIndex];
												}
												else
												{
													loopIndex = 2100;
												}
												loopIndex = checked(loopIndex + 1);
											}
											while (loopIndex <= 1999);
											// The strip's offcuts take slots 0 and 1, which leaves
											// slot 2 for the narrow piece beside the block.
											sheetItems[0] = candidateItems[0];
											sheetItems[1] = candidateItems[1];
											// The side offcut is remainingCount wide and H −
											// repeatCount high, placed right after the block
											// columns. There is no else branch, so slot 2 stays
											// inactive from the per-candidate reset when the piece
											// is too small.
											if (remainingCount >= minOffcutSize & currentSettings.Height - repeatCount >= minOffcutSize)
											{
												sheetItems[3].Active = 0;
												sheetItems[2].Active = 1;
												sheetItems[2].Width = remainingCount;
												sheetItems[2].Height = currentSettings.Height - repeatCount;
												sheetItems[2].X = stepX + orderIndex * (Data.ActivePieces[lastPatternIndex].Width + kerfWidth);
												sheetItems[2].Y = stepY + 0f;
											}
										}
										else if (repeatCount >= minOffcutSize & currentSettings.Width >= minOffcutSize)
										{
											// The candidate failed acceptance, so nothing is
											// filled. The top leftover becomes offcut slot 0 when
											// it and the region width reach minOffcutSize.
											sheetItems[1].Active = 0;
											sheetItems[0].Active = 1;
											sheetItems[0].Width = currentSettings.Width;
											sheetItems[0].Height = repeatCount;
											sheetItems[0].X = stepX + 0f;
											sheetItems[0].Y = stepY + rowCount * (Data.ActivePieces[lastPatternIndex].Height + kerfWidth);
											if (remainingCount >= minOffcutSize & currentSettings.Height - repeatCount >= minOffcutSize)
											{
												sheetItems[3].Active = 0;
												sheetItems[2].Active = 1;
												sheetItems[2].Width = remainingCount;
												sheetItems[2].Height = currentSettings.Height - repeatCount;
												sheetItems[2].X = stepX + orderIndex * (Data.ActivePieces[lastPatternIndex].Width + kerfWidth);
												sheetItems[2].Y = stepY + 0f;
											}
											else
											{
												sheetItems[3].Active = 0;
												sheetItems[2].Active = 0;
											}
										}
										else
										{
											// No top offcut qualifies here, so the side leftover,
											// if used, spans the full region height.
											sheetItems[1].Active = 0;
											sheetItems[0].Active = 0;
											if (remainingCount >= minOffcutSize & currentSettings.Height >= minOffcutSize)
											{
												sheetItems[3].Active = 0;
												sheetItems[2].Active = 1;
												sheetItems[2].Width = remainingCount;
												sheetItems[2].Height = currentSettings.Height;
												sheetItems[2].X = stepX + orderIndex * (Data.ActivePieces[lastPatternIndex].Width + kerfWidth);
												sheetItems[2].Y = stepY + 0f;
											}
											else
											{
												sheetItems[3].Active = 0;
												sheetItems[2].Active = 0;
											}
										}
									}
									else if (repeatCount <= Data.RightPieces[0].Height & remainingCount >= Data.RightPieces[0].Height)
									{
										// This is the mirror case: the side leftover can hold
										// RightPieces[0].Height and the top one cannot.
										// lengthScale is then the area above the block that stays
										// empty, which is the top leftover height times the block
										// width including kerfs.
										lengthScale = (currentSettings.Height - rowCount * (Data.ActivePieces[lastPatternIndex].Height + kerfWidth)) * (orderIndex * (Data.ActivePieces[lastPatternIndex].Width + kerfWidth));
										wasteArea = wasteArea + lengthScale;
										// The acceptance test is the same as in the top-strip
										// case, but it uses the empty area above the block.
										if (1f - wasteArea / (sheet.Width * sheet.Height) + areaScale + 1E-07 >= targetFill + margin & 1f - (checked((duplicateCount - bestPieceCount) * skippedCount) + lengthScale) / (currentStock.Width * currentStock.Height) + 1E-07 >= startX | Mode == 1f)
										{
											// stockSheets[1] becomes the full-height strip to the
											// right of the block, starting at x plus the block's
											// column pitches.
											stockSheets[1].Width = currentSettings.Width - orderIndex * (Data.ActivePieces[lastPatternIndex].Width + kerfWidth);
											stockSheets[1].Height = currentSettings.Height;
											stockSheets[1].Weight = stepX + orderIndex * (Data.ActivePieces[lastPatternIndex].Width + kerfWidth);
											stockSheets[1].Cost = stepY + 0f;
											// FindBestCut's placements go into rightItems and its
											// offcuts into slots 2 and 3, which keeps slot 0 free
											// for the piece above the block.
											bestScore = bestScore + FindBestCut(stockSheets[1]);
											loopIndex = 0;
											do
											{
												if (Data.LongLines[loopIndex].Quantity > 0)
												{
													duplicateCount = checked(duplicateCount + 1);
													rightItems[loopIndex] = Data.LongLines[loopIndex];
												}
												else
												{
													loopIndex = 2100;
												}
												loopIndex = checked(loopIndex + 1);
											}
											while (loopIndex <= 1999);
											sheetItems[2] = candidateItems[0];
											sheetItems[3] = candidateItems[1];
											// The offcut above the block spans only the block
											// width (W − remainingCount) and goes into slot 0.
											if (repeatCount >= minOffcutSize & currentSettings.Width - remainingCount >= minOffcutSize)
											{
												sheetItems[1].Active = 0;
												sheetItems[0].Active = 1;
												sheetItems[0].Width = currentSettings.Width - remainingCount;
												sheetItems[0].Height = repeatCount;
												sheetItems[0].X = stepX;
												sheetItems[0].Y = stepY + rowCount * (Data.ActivePieces[lastPatternIndex].Height + kerfWidth);
											}
										}
										else if (repeatCount >= minOffcutSize & currentSettings.Width >= minOffcutSize)
										{
											// When acceptance fails, the leftovers become offcuts
											// only, as in the top-strip case.
											sheetItems[1].Active = 0;
											sheetItems[0].Active = 1;
											sheetItems[0].Width = currentSettings.Width;
											sheetItems[0].Height = repeatCount;
											sheetItems[0].X = stepX + 0f;
											sheetItems[0].Y = stepY + rowCount * (Data.ActivePieces[lastPatternIndex].Height + kerfWidth);
											if (remainingCount >= minOffcutSize & currentSettings.Height - repeatCount >= minOffcutSize)
											{
												sheetItems[3].Active = 0;
												sheetItems[2].Active = 1;
												sheetItems[2].Width = remainingCount;
												sheetItems[2].Height = currentSettings.Height - repeatCount;
												sheetItems[2].X = stepX + orderIndex * (Data.ActivePieces[lastPatternIndex].Width + kerfWidth);
												sheetItems[2].Y = stepY + 0f;
											}
											else
											{
												sheetItems[3].Active = 0;
												sheetItems[2].Active = 0;
											}
										}
										else
										{
											sheetItems[1].Active = 0;
											sheetItems[0].Active = 0;
											if (remainingCount >= minOffcutSize & currentSettings.Height >= minOffcutSize)
											{
												sheetItems[3].Active = 0;
												sheetItems[2].Active = 1;
												sheetItems[2].Width = remainingCount;
												sheetItems[2].Height = currentSettings.Height;
												sheetItems[2].X = stepX + orderIndex * (Data.ActivePieces[lastPatternIndex].Width + kerfWidth);
												sheetItems[2].Y = stepY + 0f;
											}
											else
											{
												sheetItems[3].Active = 0;
												sheetItems[2].Active = 0;
											}
										}
									}
									else if (repeatCount >= minOffcutSize & currentSettings.Width >= minOffcutSize)
									{
										// This branch is reached when both leftovers exceed
										// RightPieces[0].Height or both fall below it. No strip is
										// passed to FindBestCut, and the leftovers can only become
										// offcuts.
										sheetItems[1].Active = 0;
										sheetItems[0].Active = 1;
										sheetItems[0].Width = currentSettings.Width;
										sheetItems[0].Height = repeatCount;
										sheetItems[0].X = stepX + 0f;
										sheetItems[0].Y = stepY + rowCount * (Data.ActivePieces[lastPatternIndex].Height + kerfWidth);
										if (remainingCount >= minOffcutSize & currentSettings.Height - repeatCount >= minOffcutSize)
										{
											sheetItems[3].Active = 0;
											sheetItems[2].Active = 1;
											sheetItems[2].Width = remainingCount;
											sheetItems[2].Height = currentSettings.Height - repeatCount;
											sheetItems[2].X = stepX + orderIndex * (Data.ActivePieces[lastPatternIndex].Width + kerfWidth);
											sheetItems[2].Y = stepY + 0f;
										}
										else
										{
											sheetItems[3].Active = 0;
											sheetItems[2].Active = 0;
										}
									}
									else
									{
										sheetItems[1].Active = 0;
										sheetItems[0].Active = 0;
										if (remainingCount >= minOffcutSize & currentSettings.Height >= minOffcutSize)
										{
											sheetItems[3].Active = 0;
											sheetItems[2].Active = 1;
											sheetItems[2].Width = remainingCount;
											sheetItems[2].Height = currentSettings.Height;
											sheetItems[2].X = stepX + orderIndex * (Data.ActivePieces[lastPatternIndex].Width + kerfWidth);
											sheetItems[2].Y = stepY + 0f;
										}
										else
										{
											sheetItems[3].Active = 0;
											sheetItems[2].Active = 0;
										}
									}
								}
								else
								{
									// This path is only reached when the block exceeds remaining
									// demand and the maxCuts test fails, so this cap always
									// applies here.
									if (duplicateCount > checked(Data.ActivePieces[lastPatternIndex].Quantity - sheetIndex))
									{
										duplicateCount = checked(Data.ActivePieces[lastPatternIndex].Quantity - sheetIndex);
										if (Conversion.Int((double)duplicateCount / rowCount) >= 1.0)
										{
											orderIndex = checked((int)Math.Round(Conversion.Int((double)duplicateCount / rowCount)));
											remainingCount = checked((int)Math.Round(currentSettings.Width - (Data.ActivePieces[lastPatternIndex].Width + kerfWidth) * orderIndex));
										}
										else
										{
											rowCount = duplicateCount;
											orderIndex = 1;
											repeatCount = checked((int)Math.Round(currentSettings.Height - (Data.ActivePieces[lastPatternIndex].Height + kerfWidth) * rowCount));
											remainingCount = checked((int)Math.Round(currentSettings.Width - (Data.ActivePieces[lastPatternIndex].Width + kerfWidth)));
										}
									}
									// The block area is summed here exactly as on the other path.
									if (rowCount > 0)
									{
										int lastRow = checked(rowCount - 1);
										firstPatternIndex = 0;
										while (firstPatternIndex <= lastRow)
										{
											int lastColumn = checked(orderIndex - 1);
											loopIndex = 0;
											while (loopIndex <= lastColumn)
											{
												bestScore = bestScore + Data.ActivePieces[lastPatternIndex].Width * Data.ActivePieces[lastPatternIndex].Height;
												loopIndex = checked(loopIndex + 1);
											}
											firstPatternIndex = checked(firstPatternIndex + 1);
										}
									}
									// The same bookkeeping as the other path records the block's
									// piece and count for the greedy fill's demand check.
									duplicateCount = checked(rowCount * orderIndex);
									borderWidth = lastPatternIndex;
									bottomTrim = checked(rowCount * orderIndex);
									lengthScale = 0f;
									wasteArea = wasteSoFar;
									areaScale = valueSoFar;
									areaScale = (float)(areaScale + duplicateCount * sheetWidths[lastPatternIndex]);
									loopIndex = 0;
									do
									{
										if (leftItems[loopIndex].Quantity > 0)
										{
											leftItems[loopIndex].Quantity = 0;
										}
										else
										{
											loopIndex = 2100;
										}
										loopIndex = checked(loopIndex + 1);
									}
									while (loopIndex <= 1999);
									loopIndex = 0;
									do
									{
										if (rightItems[loopIndex].Quantity > 0)
										{
											rightItems[loopIndex].Quantity = 0;
										}
										else
										{
											loopIndex = 2100;
										}
										loopIndex = checked(loopIndex + 1);
									}
									while (loopIndex <= 1999);
									// The leftover space is split into two regions. stockSheets[1]
									// is the full-width strip above the block. stockSheets[0] is
									// the area right of the block, as tall as the block minus its
									// trailing kerf. For example, 3 rows of pitch 200 with k = 4
									// give a height of 596.
									stockSheets[1].Width = currentSettings.Width;
									stockSheets[1].Height = currentSettings.Height - rowCount * (Data.ActivePieces[lastPatternIndex].Height + kerfWidth);
									stockSheets[1].Weight = stepX + 0f;
									stockSheets[1].Cost = stepY + rowCount * (Data.ActivePieces[lastPatternIndex].Height + kerfWidth);
									stockSheets[0].Width = currentSettings.Width - orderIndex * (Data.ActivePieces[lastPatternIndex].Width + kerfWidth);
									stockSheets[0].Height = rowCount * (Data.ActivePieces[lastPatternIndex].Height + kerfWidth) - kerfWidth;
									stockSheets[0].Weight = stepX + orderIndex * (Data.ActivePieces[lastPatternIndex].Width + kerfWidth);
									stockSheets[0].Cost = stepY + 0f;
									// leftCount and rightCount count greedy placements in each
									// region for this candidate. They feed its piece count and
									// score.
									leftCount = 0;
									rightCount = 0;
									int lastPiece = checked(Data.Trim - 1);
									int pieceIndex = 0;
									// Pieces are tried in Data.RotatedPieces order. Each piece
									// with demand first lays a band of rows in the left region and
									// then one in the right region. Each band shrinks that
									// region's height and moves its y origin up, so the next piece
									// fills the next band.
									while (pieceIndex <= lastPiece)
									{
										int pieceNo = checked(Data.RotatedPieces[pieceIndex].Id - 1);
										if (Data.ActivePieces[pieceNo].Quantity > 0)
										{
											// The left region uses the +kerf form of the grid
											// count, while the right region divides without it.
											// For example, a height of 596 with ph = 196 fits 600
											// / 200 = 3 rows here, but only 596 / 200 = 2 in the
											// right-region form.
											int rowsLeft = checked((int)Math.Round(Conversion.Int((stockSheets[0].Height + kerfWidth) / (Data.ActivePieces[pieceNo].Height + kerfWidth))));
											int colsLeft = checked((int)Math.Round(Conversion.Int((stockSheets[0].Width + kerfWidth) / (Data.ActivePieces[pieceNo].Width + kerfWidth))));
											float restLeftHeight = (stockSheets[0].Height + kerfWidth) % (Data.ActivePieces[pieceNo].Height + kerfWidth);
											float restLeftWidth = (stockSheets[0].Width + kerfWidth) % (Data.ActivePieces[pieceNo].Width + kerfWidth);
											if (leftoverRangeCheck == 1 & restLeftHeight >= leftoverRangeMin & restLeftHeight <= leftoverRangeMax)
											{
												rowsLeft = checked(rowsLeft - 1);
											}
											if (leftoverRangeCheck == 1 & restLeftWidth >= leftoverRangeMin & restLeftWidth <= leftoverRangeMax)
											{
												colsLeft = checked(colsLeft - 1);
											}
											if (colsLeft > 0 & rowsLeft > 0)
											{
												// The used count includes stock and waste
												// quantities. For the block's own piece it also
												// includes the block count, so the greedy fill never
												// exceeds that piece's demand.
												int usedLeft = checked(Data.StockPieces[pieceNo].Quantity + Data.WastePieces[pieceNo].Quantity);
												if (pieceNo == borderWidth)
												{
													usedLeft = checked(usedLeft + bottomTrim);
												}
												if (usedLeft < Data.ActivePieces[pieceNo].Quantity)
												{
													// The band is capped at the remaining demand. With 4
													// columns, 3 rows and 6 needed, 6 / 4 = 1.5 leaves 1
													// row of 4. With 2 needed, there is a single row of
													// 2.
													fitCount = checked(colsLeft * rowsLeft);
													if (fitCount > checked(Data.ActivePieces[pieceNo].Quantity - usedLeft))
													{
														fitCount = checked(Data.ActivePieces[pieceNo].Quantity - usedLeft);
														if (Conversion.Int((double)fitCount / colsLeft) >= 1.0)
														{
															rowsLeft = checked((int)Math.Round(Conversion.Int((double)fitCount / colsLeft)));
														}
														else
														{
															colsLeft = fitCount;
															rowsLeft = 1;
															restLeftWidth = stockSheets[0].Width - (Data.ActivePieces[pieceNo].Width + kerfWidth) * colsLeft;
														}
													}
													if (rowsLeft > 0)
													{
														int lastLeftColumn = checked(colsLeft - 1);
														firstPatternIndex = 0;
														while (firstPatternIndex <= lastLeftColumn)
														{
															int lastLeftRow = checked(rowsLeft - 1);
															loopIndex = 0;
															while (loopIndex <= lastLeftRow)
															{
																bestScore = bestScore + Data.ActivePieces[pieceNo].Width * Data.ActivePieces[pieceNo].Height;
																// Quantity holds the 1-based piece number. X steps
																// by column and Y by row from the region origin.
																// StartSide is 0 for placements in this pass and 1
																// in the swapped pass.
																leftItems[leftCount].Quantity = checked(pieceNo + 1);
																leftItems[leftCount].X = stockSheets[0].Weight + (Data.ActivePieces[pieceNo].Width + kerfWidth) * firstPatternIndex;
																leftItems[leftCount].Y = stockSheets[0].Cost + (Data.ActivePieces[pieceNo].Height + kerfWidth) * loopIndex;
																leftItems[leftCount].StartSide = 0;
																leftCount = checked(leftCount + 1);
																loopIndex = checked(loopIndex + 1);
															}
															firstPatternIndex = checked(firstPatternIndex + 1);
														}
													}
													// The region width stays the same, while its height
													// and origin move by the rows just laid, so later
													// pieces stack above this band.
													stockSheets[0].Height = stockSheets[0].Height - rowsLeft * (Data.ActivePieces[pieceNo].Height + kerfWidth);
													stockSheets[0].Weight = stockSheets[0].Weight + 0f;
													stockSheets[0].Cost = stockSheets[0].Cost + rowsLeft * (Data.ActivePieces[pieceNo].Height + kerfWidth);
												}
											}
											// The right region's counts divide its size without
											// the extra kerf.
											int rowsRight = checked((int)Math.Round(Conversion.Int(stockSheets[1].Height / (Data.ActivePieces[pieceNo].Height + kerfWidth))));
											int colsRight = checked((int)Math.Round(Conversion.Int(stockSheets[1].Width / (Data.ActivePieces[pieceNo].Width + kerfWidth))));
											float restRightHeight = stockSheets[1].Height % (Data.ActivePieces[pieceNo].Height + kerfWidth);
											float restRightWidth = stockSheets[1].Width % (Data.ActivePieces[pieceNo].Width + kerfWidth);
											if (leftoverRangeCheck == 1 & restRightHeight >= leftoverRangeMin & restRightHeight <= leftoverRangeMax)
											{
												rowsRight = checked(rowsRight - 1);
											}
											if (leftoverRangeCheck == 1 & restRightWidth >= leftoverRangeMin & restRightWidth <= leftoverRangeMax)
											{
												colsRight = checked(colsRight - 1);
											}
											if (colsRight > 0 & rowsRight > 0)
											{
												// fitCount is the value last set in the left-region
												// step. When that step ran for this piece, it holds
												// the capped left count, which lowers the demand the
												// right region sees.
												int usedRight = checked(fitCount + Data.StockPieces[pieceNo].Quantity + Data.WastePieces[pieceNo].Quantity);
												if (pieceNo == borderWidth)
												{
													usedRight = checked(usedRight + bottomTrim);
												}
												if (usedRight < Data.ActivePieces[pieceNo].Quantity)
												{
													int rightFit = checked(colsRight * rowsRight);
													if (rightFit > checked(Data.ActivePieces[pieceNo].Quantity - usedRight))
													{
														rightFit = checked(Data.ActivePieces[pieceNo].Quantity - usedRight);
														if (Conversion.Int((double)rightFit / colsRight) >= 1.0)
														{
															rowsRight = checked((int)Math.Round(Conversion.Int((double)rightFit / colsRight)));
														}
														else
														{
															colsRight = rightFit;
															rowsRight = 1;
															restRightWidth = stockSheets[1].Width - (Data.ActivePieces[pieceNo].Width + kerfWidth) * colsRight;
														}
													}
													if (rowsRight > 0)
													{
														int lastRightColumn = checked(colsRight - 1);
														firstPatternIndex = 0;
														while (firstPatternIndex <= lastRightColumn)
														{
															int lastRightRow = checked(rowsRight - 1);
															loopIndex = 0;
															while (loopIndex <= lastRightRow)
															{
																bestScore = bestScore + Data.ActivePieces[pieceNo].Width * Data.ActivePieces[pieceNo].Height;
																// Right-region placements are recorded like the left
																// ones, but in rightItems and with their own
																// counter.
																rightItems[rightCount].Quantity = checked(pieceNo + 1);
																rightItems[rightCount].X = stockSheets[1].Weight + (Data.ActivePieces[pieceNo].Width + kerfWidth) * firstPatternIndex;
																rightItems[rightCount].Y = stockSheets[1].Cost + (Data.ActivePieces[pieceNo].Height + kerfWidth) * loopIndex;
																rightItems[rightCount].StartSide = 0;
																rightCount = checked(rightCount + 1);
																loopIndex = checked(loopIndex + 1);
															}
															firstPatternIndex = checked(firstPatternIndex + 1);
														}
													}
													// The right region is used up band by band, like the
													// left region.
													stockSheets[1].Height = stockSheets[1].Height - rowsRight * (Data.ActivePieces[pieceNo].Height + kerfWidth);
													stockSheets[1].Weight = stockSheets[1].Weight + 0f;
													stockSheets[1].Cost = stockSheets[1].Cost + rowsRight * (Data.ActivePieces[pieceNo].Height + kerfWidth);
												}
											}
										}
										// The scan stops early once each region is smaller than
										// RightPieces[0].Height in some direction.
										if ((stockSheets[0].Width < Data.RightPieces[0].Height | stockSheets[0].Height < Data.RightPieces[0].Height) & (stockSheets[1].Width < Data.RightPieces[0].Height | stockSheets[1].Height < Data.RightPieces[0].Height))
										{
											pieceIndex = checked(Data.Trim + 1);
										}
										pieceIndex = checked(pieceIndex + 1);
									}
									// Whatever remains of each region becomes an offcut, left in
									// slot 0 and right in slot 2, when both of its sides reach
									// minOffcutSize.
									if (stockSheets[0].Width >= minOffcutSize & stockSheets[0].Height >= minOffcutSize)
									{
										sheetItems[1].Active = 0;
										sheetItems[0].Active = 1;
										sheetItems[0].Width = stockSheets[0].Width;
										sheetItems[0].Height = stockSheets[0].Height;
										sheetItems[0].X = stockSheets[0].Weight;
										sheetItems[0].Y = stockSheets[0].Cost;
									}
									else
									{
										sheetItems[1].Active = 0;
										sheetItems[0].Active = 0;
									}
									if (stockSheets[1].Width >= minOffcutSize & stockSheets[1].Height >= minOffcutSize)
									{
										sheetItems[3].Active = 0;
										sheetItems[2].Active = 1;
										sheetItems[2].Width = stockSheets[1].Width;
										sheetItems[2].Height = stockSheets[1].Height;
										sheetItems[2].X = stockSheets[1].Weight;
										sheetItems[2].Y = stockSheets[1].Cost;
									}
									else
									{
										sheetItems[2].Active = 0;
										sheetItems[3].Active = 0;
									}
								}
								// startY is the pure placed-area fraction, and it is what startX
								// keeps for a winner. fillRatio adds skippedCount for each piece
								// fewer than the best count. For example, 18 pieces against a best
								// of 20 with skippedCount 50 adds 100 area units.
								startY = bestScore / (currentStock.Width * currentStock.Height);
								fillRatio = (checked((bestPieceCount - duplicateCount - leftCount - rightCount) * skippedCount) + bestScore) / (currentStock.Width * currentStock.Height);
								// The loop sums the area of each sheetItems slot whose matching
								// resultItems slot is active. The total is then divided by the
								// stock area and by 3. For example, 200,000 on a 1220 × 2440 stock
								// gives about 0.0224.
								float spareArea = 0f;
								loopIndex = 0;
								do
								{
									if (resultItems[loopIndex].Active == 1)
									{
										spareArea = spareArea + sheetItems[loopIndex].Width * sheetItems[loopIndex].Height;
									}
									loopIndex = checked(loopIndex + 1);
								}
								while (loopIndex <= 3);
								spareArea = spareArea / (currentStock.Width * currentStock.Height) / 3f;
								// In Mode 0 offcut area does not count, and the stored bonus is
								// zeroed as well, so only fillRatio competes with startX.
								if (Mode == 0f)
								{
									spareArea = 0f;
									bestBonus = 0f;
								}
								// A candidate wins when its adjusted fill plus bonus exceeds the
								// best fill plus the best bonus. For example, an area of 399,950
								// with 18 pieces beats 400,000 with 20 when skippedCount is 50,
								// because 399,950 + 100 > 400,000. Ties keep the earlier
								// candidate.
								if (fillRatio + spareArea > startX + bestBonus)
								{
									// The winner's bonus, piece count, area fraction and placed
									// area become the reference for every later candidate,
									// including those of the swapped pass.
									bestBonus = spareArea;
									bestPieceCount = checked(duplicateCount + leftCount + rightCount);
									startX = startY;
									bestArea = bestScore;
									// Data.ShortLines is cleared and rebuilt as the block entries,
									// followed by the left list and then the right list.
									loopIndex = 0;
									do
									{
										if (Data.ShortLines[loopIndex].Quantity > 0)
										{
											Data.ShortLines[loopIndex].Quantity = 0;
										}
										else
										{
											loopIndex = 2100;
										}
										loopIndex = checked(loopIndex + 1);
									}
									while (loopIndex <= 1999);
									// All four offcut slots of the winner become the result
									// offcuts.
									loopIndex = 0;
									do
									{
										bestItems[loopIndex] = sheetItems[loopIndex];
										loopIndex = checked(loopIndex + 1);
									}
									while (loopIndex <= 3);
									// Block entries are written column by column from the region
									// origin. They hold the 1-based piece number and StartSide 0.
									placedCount = 0;
									int lastPlacedColumn = checked(orderIndex - 1);
									firstPatternIndex = 0;
									while (firstPatternIndex <= lastPlacedColumn)
									{
										int lastPlacedRow = checked(rowCount - 1);
										loopIndex = 0;
										while (loopIndex <= lastPlacedRow)
										{
											Data.ShortLines[placedCount].Quantity = checked(lastPatternIndex + 1);
											Data.ShortLines[placedCount].X = stepX + (Data.ActivePieces[lastPatternIndex].Width + kerfWidth) * firstPatternIndex;
											Data.ShortLines[placedCount].Y = stepY + (Data.ActivePieces[lastPatternIndex].Height + kerfWidth) * loopIndex;
											Data.ShortLines[placedCount].StartSide = 0;
											placedCount = checked(placedCount + 1);
											loopIndex = checked(loopIndex + 1);
										}
										firstPatternIndex = checked(firstPatternIndex + 1);
									}
									// The winner's block piece index and block count are kept in
									// borderHeight and kerfWidth2.
									borderHeight = borderWidth;
									kerfWidth2 = bottomTrim;
									loopIndex = 0;
									// Left items are appended after the block. At the list
									// terminator, placedCount advances by the left count.
									// patternCount ends as that count, and selectedPatternIndex as
									// the last left item's piece index.
									do
									{
										if (leftItems[loopIndex].Quantity > 0)
										{
											Data.ShortLines[checked(loopIndex + placedCount)] = leftItems[loopIndex];
											patternCount = checked(loopIndex + 1);
											selectedPatternIndex = checked(leftItems[loopIndex].Quantity - 1);
										}
										else
										{
											placedCount = checked(placedCount + loopIndex);
											loopIndex = 2100;
										}
										loopIndex = checked(loopIndex + 1);
									}
									while (loopIndex <= 1999);
									// Right items are appended after the left ones. maxSheets ends
									// as the right count, and maxPieces as the last right item's
									// piece index.
									loopIndex = 0;
									do
									{
										if (rightItems[loopIndex].Quantity > 0)
										{
											Data.ShortLines[checked(loopIndex + placedCount)] = rightItems[loopIndex];
											maxSheets = checked(loopIndex + 1);
											maxPieces = checked(rightItems[loopIndex].Quantity - 1);
										}
										else
										{
											placedCount = checked(placedCount + loopIndex);
											loopIndex = 2100;
										}
										loopIndex = checked(loopIndex + 1);
									}
									while (loopIndex <= 1999);
								}
							}
						}
					}
				}
			}
			// The swapped pass only runs when Data.RotationLocked is 0. startX, bestPieceCount and
			// bestBonus carry over, so a swapped candidate must beat the best from the first pass.
			if (currentSettings.Width > 0f & currentSettings.Height > 0f & Data.RotationLocked == 0)
			{
				int lastSheet = checked(Data.Trim - 1);
				for (bestSheetIndex = 0; bestSheetIndex <= lastSheet; bestSheetIndex = checked(bestSheetIndex + 1))
				{
					if (Data.Gap == 0)
					{
						break;
					}
					// This pass takes its candidate order from Data.UnrotatedPieces.
					lastPatternIndex = checked(Data.UnrotatedPieces[bestSheetIndex].Id - 1);
					// A rotatable entry whose width exceeds the region height pushes the loop
					// variable past the end. There is no break, so the rest of this iteration
					// still runs and the loop ends after it.
					if (Data.UnrotatedPieces[bestSheetIndex].CanRotate ? Data.UnrotatedPieces[bestSheetIndex].Width > currentSettings.Height : false)
					{
						bestSheetIndex = checked(Data.Trim + 1);
					}
					sheetItems[0].Active = 0;
					sheetItems[1].Active = 0;
					sheetItems[2].Active = 0;
					sheetItems[3].Active = 0;
					// Swapped fit: the piece's Height runs along the region width and its Width
					// along the height. The ActivePieces entry must also have CanRotate set.
					if (Data.ActivePieces[lastPatternIndex].CanRotate ? Data.ActivePieces[lastPatternIndex].Height <= currentSettings.Width & Data.ActivePieces[lastPatternIndex].Width <= currentSettings.Height & Data.ActivePieces[lastPatternIndex].Quantity > 0 : false)
					{
						// Rows are counted by piece Width and columns by piece Height, using the
						// same kerf arithmetic as the first pass.
						rowCount = checked((int)Math.Round(Conversion.Int((currentSettings.Height + kerfWidth) / (Data.ActivePieces[lastPatternIndex].Width + kerfWidth))));
						orderIndex = checked((int)Math.Round(Conversion.Int((currentSettings.Width + kerfWidth) / (Data.ActivePieces[lastPatternIndex].Height + kerfWidth))));
						repeatCount = checked((int)Math.Round((currentSettings.Height + kerfWidth) % (Data.ActivePieces[lastPatternIndex].Width + kerfWidth)));
						remainingCount = checked((int)Math.Round((currentSettings.Width + kerfWidth) % (Data.ActivePieces[lastPatternIndex].Height + kerfWidth)));
						if (leftoverRangeCheck == 1 & repeatCount >= leftoverRangeMin & repeatCount <= leftoverRangeMax)
						{
							rowCount = checked(rowCount - 1);
						}
						if (leftoverRangeCheck == 1 & remainingCount >= leftoverRangeMin & remainingCount <= leftoverRangeMax)
						{
							orderIndex = checked(orderIndex - 1);
						}
						// The short-circuit && and || used here give the same results as & and |
						// did above, because the operands have no side effects.
						if (orderIndex > 0 && rowCount > 0)
						{
							bestScore = 0f;
							sheetIndex = checked(Data.StockPieces[lastPatternIndex].Quantity + Data.WastePieces[lastPatternIndex].Quantity);
							if (sheetIndex < Data.ActivePieces[lastPatternIndex].Quantity)
							{
								duplicateCount = checked(orderIndex * rowCount);
								// || binds looser than &, so this condition groups the same way as
								// in the first pass.
								if (duplicateCount <= checked(Data.ActivePieces[lastPatternIndex].Quantity - sheetIndex) || maxCuts > 20 & bestWasteArea == 0)
								{
									if (duplicateCount > checked(Data.ActivePieces[lastPatternIndex].Quantity - sheetIndex))
									{
										duplicateCount = checked(Data.ActivePieces[lastPatternIndex].Quantity - sheetIndex);
										if (Conversion.Int((double)duplicateCount / rowCount) >= 1.0)
										{
											orderIndex = checked((int)Math.Round(Conversion.Int((double)duplicateCount / rowCount)));
											remainingCount = checked((int)Math.Round(currentSettings.Width - (Data.ActivePieces[lastPatternIndex].Height + kerfWidth) * orderIndex));
										}
										else
										{
											rowCount = duplicateCount;
											orderIndex = 1;
											repeatCount = checked((int)Math.Round(currentSettings.Height - (Data.ActivePieces[lastPatternIndex].Width + kerfWidth) * rowCount));
											remainingCount = checked((int)Math.Round(currentSettings.Width - (Data.ActivePieces[lastPatternIndex].Height + kerfWidth)));
										}
									}
									if (rowCount > 0)
									{
										int lastRow = checked(rowCount - 1);
										firstPatternIndex = 0;
										while (firstPatternIndex <= lastRow)
										{
											int lastColumn = checked(orderIndex - 1);
											loopIndex = 0;
											while (loopIndex <= lastColumn)
											{
												bestScore = bestScore + Data.ActivePieces[lastPatternIndex].Width * Data.ActivePieces[lastPatternIndex].Height;
												loopIndex = checked(loopIndex + 1);
											}
											firstPatternIndex = checked(firstPatternIndex + 1);
										}
									}
									duplicateCount = checked(rowCount * orderIndex);
									borderWidth = lastPatternIndex;
									bottomTrim = checked(rowCount * orderIndex);
									lengthScale = 0f;
									wasteArea = wasteSoFar;
									areaScale = valueSoFar;
									areaScale = (float)(areaScale + duplicateCount * sheetWidths[lastPatternIndex]);
									loopIndex = 0;
									do
									{
										if (leftItems[loopIndex].Quantity > 0)
										{
											leftItems[loopIndex].Quantity = 0;
										}
										else
										{
											loopIndex = 2100;
										}
										loopIndex = checked(loopIndex + 1);
									}
									while (loopIndex <= 1999);
									loopIndex = 0;
									do
									{
										if (rightItems[loopIndex].Quantity > 0)
										{
											rightItems[loopIndex].Quantity = 0;
										}
										else
										{
											loopIndex = 2100;
										}
										loopIndex = checked(loopIndex + 1);
									}
									while (loopIndex <= 1999);
									// The strict < here means a side leftover exactly equal to
									// RightPieces[0].Height does not pick this branch. For
									// example, with R = 250, remainingCount 250 and repeatCount
									// 300, the first pass fills the top strip, but here the
									// candidate falls through to offcuts only.
									if (repeatCount >= Data.RightPieces[0].Height & remainingCount < Data.RightPieces[0].Height)
									{
										// The empty side area uses the swapped pitches: Height +
										// kerf along the width and Width + kerf along the height.
										lengthScale = (currentSettings.Width - orderIndex * (Data.ActivePieces[lastPatternIndex].Height + kerfWidth)) * (rowCount * (Data.ActivePieces[lastPatternIndex].Width + kerfWidth));
										wasteArea = wasteArea + lengthScale;
										if (1f - wasteArea / (sheet.Width * sheet.Height) + areaScale + 1E-07 >= targetFill + margin & 1f - (checked((duplicateCount - bestPieceCount) * skippedCount) + lengthScale) / (currentStock.Width * currentStock.Height) + 1E-07 >= startX | Mode == 1f)
										{
											// The strip above the block begins after rows of Width
											// + kerf.
											stockSheets[0].Width = currentSettings.Width;
											stockSheets[0].Height = currentSettings.Height - rowCount * (Data.ActivePieces[lastPatternIndex].Width + kerfWidth);
											stockSheets[0].Weight = stepX + 0f;
											stockSheets[0].Cost = stepY + rowCount * (Data.ActivePieces[lastPatternIndex].Width + kerfWidth);
											bestScore = bestScore + this.FindBestCut(stockSheets[0]);
											loopIndex = 0;
											do
											{
												if (Data.LongLines[loopIndex].Quantity > 0)
												{
													duplicateCount = checked(duplicateCount + 1);
													leftItems[loopIndex] = Data.LongLines[loopIndex];
												}
												else
												{
													loopIndex = 2100;
												}
												loopIndex = checked(loopIndex + 1);
											}
											while (loopIndex <= 1999);
											// The strip's offcuts again take slots 0 and 1, with
											// slot 2 left for the side offcut.
											sheetItems[0] = candidateItems[0];
											sheetItems[1] = candidateItems[1];
											if (remainingCount >= minOffcutSize & currentSettings.Height - repeatCount >= minOffcutSize)
											{
												sheetItems[3].Active = 0;
												sheetItems[2].Active = 1;
												sheetItems[2].Width = remainingCount;
												sheetItems[2].Height = currentSettings.Height - repeatCount;
												sheetItems[2].X = stepX + orderIndex * (Data.ActivePieces[lastPatternIndex].Height + kerfWidth);
												sheetItems[2].Y = stepY + 0f;
											}
										}
										else if (repeatCount >= minOffcutSize & currentSettings.Width >= minOffcutSize)
										{
											// When acceptance fails, this fallback lays out
											// offcuts as in the first pass, using the swapped
											// column pitch.
											sheetItems[1].Active = 0;
											sheetItems[0].Active = 1;
											sheetItems[0].Width = currentSettings.Width;
											sheetItems[0].Height = repeatCount;
											sheetItems[0].X = stepX + 0f;
											sheetItems[0].Y = stepY + rowCount * (Data.ActivePieces[lastPatternIndex].Width + kerfWidth);
											if (remainingCount >= minOffcutSize & currentSettings.Height - repeatCount >= minOffcutSize)
											{
												sheetItems[3].Active = 0;
												sheetItems[2].Active = 1;
												sheetItems[2].Width = remainingCount;
												sheetItems[2].Height = currentSettings.Height - repeatCount;
												sheetItems[2].X = stepX + orderIndex * (Data.ActivePieces[lastPatternIndex].Height + kerfWidth);
												sheetItems[2].Y = stepY + 0f;
											}
											else
											{
												sheetItems[3].Active = 0;
												sheetItems[2].Active = 0;
											}
										}
										else
										{
											sheetItems[1].Active = 0;
											sheetItems[0].Active = 0;
											if (remainingCount >= minOffcutSize & currentSettings.Height >= minOffcutSize)
											{
												sheetItems[3].Active = 0;
												sheetItems[2].Active = 1;
												sheetItems[2].Width = remainingCount;
												sheetItems[2].Height = currentSettings.Height;
												sheetItems[2].X = stepX + orderIndex * (Data.ActivePieces[lastPatternIndex].Height + kerfWidth);
												sheetItems[2].Y = stepY + 0f;
											}
											else
											{
												sheetItems[3].Active = 0;
												sheetItems[2].Active = 0;
											}
										}
									}
									else if (repeatCount < Data.RightPieces[0].Height & remainingCount >= Data.RightPieces[0].Height)
									{
										// The mirror case also uses strict <, so a top leftover
										// exactly equal to RightPieces[0].Height cannot select it.
										lengthScale = (currentSettings.Height - rowCount * (Data.ActivePieces[lastPatternIndex].Width + kerfWidth)) * (orderIndex * (Data.ActivePieces[lastPatternIndex].Height + kerfWidth));
										wasteArea = wasteArea + lengthScale;
										if (1f - wasteArea / (sheet.Width * sheet.Height) + areaScale + 1E-07 >= targetFill + margin & 1f - (checked((duplicateCount - bestPieceCount) * skippedCount) + lengthScale) / (currentStock.Width * currentStock.Height) + 1E-07 >= startX | Mode == 1f)
										{
											// The full-height right strip starts after the swapped
											// column pitches.
											stockSheets[1].Width = currentSettings.Width - orderIndex * (Data.ActivePieces[lastPatternIndex].Height + kerfWidth);
											stockSheets[1].Height = currentSettings.Height;
											stockSheets[1].Weight = stepX + orderIndex * (Data.ActivePieces[lastPatternIndex].Height + kerfWidth);
											stockSheets[1].Cost = stepY + 0f;
											bestScore = bestScore + FindBestCut(stockSheets[1]);
											loopIndex = 0;
											do
											{
												if (Data.LongLines[loopIndex].Quantity > 0)
												{
													duplicateCount = checked(duplicateCount + 1);
													rightItems[loopIndex] = Data.LongLines[loopIndex];
												}
												else
												{
													loopIndex = 2100;
												}
												loopIndex = checked(loopIndex + 1);
											}
											while (loopIndex <= 1999);
											// The side strip's offcuts take slots 2 and 3, leaving
											// slot 0 for the piece above the block.
											sheetItems[2] = candidateItems[0];
											sheetItems[3] = candidateItems[1];
											if (repeatCount >= minOffcutSize & currentSettings.Width - remainingCount >= minOffcutSize)
											{
												sheetItems[1].Active = 0;
												sheetItems[0].Active = 1;
												sheetItems[0].Width = currentSettings.Width - remainingCount;
												sheetItems[0].Height = repeatCount;
												sheetItems[0].X = stepX;
												sheetItems[0].Y = stepY + rowCount * (Data.ActivePieces[lastPatternIndex].Width + kerfWidth);
											}
										}
										else if (repeatCount >= minOffcutSize & currentSettings.Width >= minOffcutSize)
										{
											sheetItems[1].Active = 0;
											sheetItems[0].Active = 1;
											sheetItems[0].Width = currentSettings.Width;
											sheetItems[0].Height = repeatCount;
											sheetItems[0].X = stepX + 0f;
											sheetItems[0].Y = stepY + rowCount * (Data.ActivePieces[lastPatternIndex].Width + kerfWidth);
											if (remainingCount >= minOffcutSize & currentSettings.Height - repeatCount >= minOffcutSize)
											{
												sheetItems[3].Active = 0;
												sheetItems[2].Active = 1;
												sheetItems[2].Width = remainingCount;
												sheetItems[2].Height = currentSettings.Height - repeatCount;
												sheetItems[2].X = stepX + orderIndex * (Data.ActivePieces[lastPatternIndex].Height + kerfWidth);
												sheetItems[2].Y = stepY + 0f;
											}
											else
											{
												sheetItems[3].Active = 0;
												sheetItems[2].Active = 0;
											}
										}
										else
										{
											sheetItems[1].Active = 0;
											sheetItems[0].Active = 0;
											if (remainingCount >= minOffcutSize & currentSettings.Height >= minOffcutSize)
											{
												sheetItems[3].Active = 0;
												sheetItems[2].Active = 1;
												sheetItems[2].Width = remainingCount;
												sheetItems[2].Height = currentSettings.Height;
												sheetItems[2].X = stepX + orderIndex * (Data.ActivePieces[lastPatternIndex].Height + kerfWidth);
												sheetItems[2].Y = stepY + 0f;
											}
											else
											{
												sheetItems[3].Active = 0;
												sheetItems[2].Active = 0;
											}
										}
									}
									else if (repeatCount >= minOffcutSize & currentSettings.Width >= minOffcutSize)
									{
										// When neither strip is passed to FindBestCut, the
										// leftovers become offcuts with the swapped pitches.
										sheetItems[1].Active = 0;
										sheetItems[0].Active = 1;
										sheetItems[0].Width = currentSettings.Width;
										sheetItems[0].Height = repeatCount;
										sheetItems[0].X = stepX + 0f;
										sheetItems[0].Y = stepY + rowCount * (Data.ActivePieces[lastPatternIndex].Width + kerfWidth);
										if (remainingCount >= minOffcutSize & currentSettings.Height - repeatCount >= minOffcutSize)
										{
											sheetItems[3].Active = 0;
											sheetItems[2].Active = 1;
											sheetItems[2].Width = remainingCount;
											sheetItems[2].Height = currentSettings.Height - repeatCount;
											sheetItems[2].X = stepX + orderIndex * (Data.ActivePieces[lastPatternIndex].Height + kerfWidth);
											sheetItems[2].Y = stepY + 0f;
										}
										else
										{
											sheetItems[3].Active = 0;
											sheetItems[2].Active = 0;
										}
									}
									else
									{
										sheetItems[1].Active = 0;
										sheetItems[0].Active = 0;
										if (remainingCount >= minOffcutSize & currentSettings.Height >= minOffcutSize)
										{
											sheetItems[3].Active = 0;
											sheetItems[2].Active = 1;
											sheetItems[2].Width = remainingCount;
											sheetItems[2].Height = currentSettings.Height;
											sheetItems[2].X = stepX + orderIndex * (Data.ActivePieces[lastPatternIndex].Height + kerfWidth);
											sheetItems[2].Y = stepY + 0f;
										}
										else
										{
											sheetItems[3].Active = 0;
											sheetItems[2].Active = 0;
										}
									}
								}
								else
								{
									// As in the first pass, this path always caps the block at the
									// remaining demand.
									if (duplicateCount > checked(Data.ActivePieces[lastPatternIndex].Quantity - sheetIndex))
									{
										duplicateCount = checked(Data.ActivePieces[lastPatternIndex].Quantity - sheetIndex);
										if (Conversion.Int((double)duplicateCount / rowCount) >= 1.0)
										{
											orderIndex = checked((int)Math.Round(Conversion.Int((double)duplicateCount / rowCount)));
											remainingCount = checked((int)Math.Round(currentSettings.Width - (Data.ActivePieces[lastPatternIndex].Width + kerfWidth) * orderIndex));
										}
										else
										{
											rowCount = duplicateCount;
											orderIndex = 1;
											repeatCount = checked((int)Math.Round(currentSettings.Height - (Data.ActivePieces[lastPatternIndex].Height + kerfWidth) * rowCount));
											remainingCount = checked((int)Math.Round(currentSettings.Width - (Data.ActivePieces[lastPatternIndex].Width + kerfWidth)));
										}
									}
									if (rowCount > 0)
									{
										int lastRow = checked(rowCount - 1);
										firstPatternIndex = 0;
										while (firstPatternIndex <= lastRow)
										{
											int lastColumn = checked(orderIndex - 1);
											loopIndex = 0;
											while (loopIndex <= lastColumn)
											{
												bestScore = bestScore + Data.ActivePieces[lastPatternIndex].Width * Data.ActivePieces[lastPatternIndex].Height;
												loopIndex = checked(loopIndex + 1);
											}
											firstPatternIndex = checked(firstPatternIndex + 1);
										}
									}
									// The block bookkeeping matches the first pass, so the greedy
									// fill counts the block against its piece's demand.
									duplicateCount = checked(rowCount * orderIndex);
									borderWidth = lastPatternIndex;
									bottomTrim = checked(rowCount * orderIndex);
									lengthScale = 0f;
									wasteArea = wasteSoFar;
									areaScale = valueSoFar;
									areaScale = (float)(areaScale + duplicateCount * sheetWidths[lastPatternIndex]);
									loopIndex = 0;
									do
									{
										if (leftItems[loopIndex].Quantity > 0)
										{
											leftItems[loopIndex].Quantity = 0;
										}
										else
										{
											loopIndex = 2100;
										}
										loopIndex = checked(loopIndex + 1);
									}
									while (loopIndex <= 1999);
									loopIndex = 0;
									do
									{
										if (rightItems[loopIndex].Quantity > 0)
										{
											rightItems[loopIndex].Quantity = 0;
										}
										else
										{
											loopIndex = 2100;
										}
										loopIndex = checked(loopIndex + 1);
									}
									while (loopIndex <= 1999);
									// The region split differs from the first pass. stockSheets[0]
									// is the area above the block, limited to the block width
									// minus its trailing kerf. stockSheets[1] is the full-height
									// strip right of the block.
									stockSheets[0].Width = orderIndex * (Data.ActivePieces[lastPatternIndex].Height + kerfWidth) - kerfWidth;
									stockSheets[0].Height = currentSettings.Height - rowCount * (Data.ActivePieces[lastPatternIndex].Width + kerfWidth);
									stockSheets[0].Weight = stepX + 0f;
									stockSheets[0].Cost = stepY + rowCount * (Data.ActivePieces[lastPatternIndex].Width + kerfWidth);
									stockSheets[1].Width = currentSettings.Width - orderIndex * (Data.ActivePieces[lastPatternIndex].Height + kerfWidth);
									stockSheets[1].Height = currentSettings.Height;
									stockSheets[1].Weight = stepX + orderIndex * (Data.ActivePieces[lastPatternIndex].Height + kerfWidth);
									stockSheets[1].Cost = stepY + 0f;
									leftCount = 0;
									rightCount = 0;
									int lastPiece = checked(Data.Trim - 1);
									int pieceIndex = 0;
									while (pieceIndex <= lastPiece)
									{
										// The greedy fill walks Data.LeftPieces and lays every
										// piece with width and height swapped.
										int pieceNo = checked(Data.LeftPieces[pieceIndex].Id - 1);
										if (Data.ActivePieces[pieceNo].Quantity > 0)
										{
											// Rows use piece Width and columns use piece Height,
											// with the +kerf form in the left region.
											int rowsLeft = checked((int)Math.Round(Conversion.Int((stockSheets[0].Height + kerfWidth) / (Data.ActivePieces[pieceNo].Width + kerfWidth))));
											int colsLeft = checked((int)Math.Round(Conversion.Int((stockSheets[0].Width + kerfWidth) / (Data.ActivePieces[pieceNo].Height + kerfWidth))));
											float restLeftHeight = (stockSheets[0].Height + kerfWidth) % (Data.ActivePieces[pieceNo].Width + kerfWidth);
											float restLeftWidth = (stockSheets[0].Width + kerfWidth) % (Data.ActivePieces[pieceNo].Height + kerfWidth);
											if (leftoverRangeCheck == 1 & restLeftHeight >= leftoverRangeMin & restLeftHeight <= leftoverRangeMax)
											{
												rowsLeft = checked(rowsLeft - 1);
											}
											if (leftoverRangeCheck == 1 & restLeftWidth >= leftoverRangeMin & restLeftWidth <= leftoverRangeMax)
											{
												colsLeft = checked(colsLeft - 1);
											}
											if (colsLeft > 0 & rowsLeft > 0)
											{
												int usedLeft = checked(Data.StockPieces[pieceNo].Quantity + Data.WastePieces[pieceNo].Quantity);
												if (pieceNo == borderWidth)
												{
													usedLeft = checked(usedLeft + bottomTrim);
												}
												if (usedLeft < Data.ActivePieces[pieceNo].Quantity)
												{
													fitCount = checked(colsLeft * rowsLeft);
													if (fitCount > checked(Data.ActivePieces[pieceNo].Quantity - usedLeft))
													{
														fitCount = checked(Data.ActivePieces[pieceNo].Quantity - usedLeft);
														// Here the cap keeps the rows and reduces the
														// columns instead. With 3 rows, 4 columns and 7
														// needed, 7 / 3 gives 2 columns, so 6 are placed.
														// With 2 needed, there are 2 rows in a single
														// column.
														if (Conversion.Int((double)fitCount / rowsLeft) >= 1.0)
														{
															colsLeft = checked((int)Math.Round(Conversion.Int((double)fitCount / rowsLeft)));
															restLeftWidth = stockSheets[0].Width - (Data.ActivePieces[pieceNo].Height + kerfWidth) * colsLeft;
														}
														else
														{
															rowsLeft = fitCount;
															colsLeft = 1;
															restLeftWidth = stockSheets[0].Width - (Data.ActivePieces[pieceNo].Height + kerfWidth);
														}
													}
													if (rowsLeft > 0)
													{
														int lastLeftColumn = checked(colsLeft - 1);
														firstPatternIndex = 0;
														while (firstPatternIndex <= lastLeftColumn)
														{
															int lastLeftRow = checked(rowsLeft - 1);
															loopIndex = 0;
															while (loopIndex <= lastLeftRow)
															{
																bestScore = bestScore + Data.ActivePieces[pieceNo].Width * Data.ActivePieces[pieceNo].Height;
																leftItems[leftCount].Quantity = checked(pieceNo + 1);
																leftItems[leftCount].X = stockSheets[0].Weight + (Data.ActivePieces[pieceNo].Height + kerfWidth) * firstPatternIndex;
																leftItems[leftCount].Y = stockSheets[0].Cost + (Data.ActivePieces[pieceNo].Width + kerfWidth) * loopIndex;
																// StartSide 1 marks placements made in this swapped
																// pass.
																leftItems[leftCount].StartSide = 1;
																leftCount = checked(leftCount + 1);
																loopIndex = checked(loopIndex + 1);
															}
															firstPatternIndex = checked(firstPatternIndex + 1);
														}
													}
													// Each band uses rowsLeft pitches of Width + kerf
													// from the left region's height.
													stockSheets[0].Height = stockSheets[0].Height - rowsLeft * (Data.ActivePieces[pieceNo].Width + kerfWidth);
													stockSheets[0].Weight = stockSheets[0].Weight + 0f;
													stockSheets[0].Cost = stockSheets[0].Cost + rowsLeft * (Data.ActivePieces[pieceNo].Width + kerfWidth);
												}
											}
											// The right region again divides without the extra
											// kerf, with swapped dimensions.
											int rowsRight = checked((int)Math.Round(Conversion.Int(stockSheets[1].Height / (Data.ActivePieces[pieceNo].Width + kerfWidth))));
											int colsRight = checked((int)Math.Round(Conversion.Int(stockSheets[1].Width / (Data.ActivePieces[pieceNo].Height + kerfWidth))));
											float restRightHeight = stockSheets[1].Height % (Data.ActivePieces[pieceNo].Width + kerfWidth);
											float restRightWidth = stockSheets[1].Width % (Data.ActivePieces[pieceNo].Height + kerfWidth);
											if (leftoverRangeCheck == 1 & restRightHeight >= leftoverRangeMin & restRightHeight <= leftoverRangeMax)
											{
												rowsRight = checked(rowsRight - 1);
											}
											if (leftoverRangeCheck == 1 & restRightWidth >= leftoverRangeMin & restRightWidth <= leftoverRangeMax)
											{
												colsRight = checked(colsRight - 1);
											}
											if (colsRight > 0 & rowsRight > 0)
											{
												// The demand check for the right region matches the
												// first pass, including the fitCount carried from
												// the left step.
												int usedRight = checked(fitCount + Data.StockPieces[pieceNo].Quantity + Data.WastePieces[pieceNo].Quantity);
												if (pieceNo == borderWidth)
												{
													usedRight = checked(usedRight + bottomTrim);
												}
												if (usedRight < Data.ActivePieces[pieceNo].Quantity)
												{
													int rightFit = checked(colsRight * rowsRight);
													if (rightFit > checked(Data.ActivePieces[pieceNo].Quantity - usedRight))
													{
														rightFit = checked(Data.ActivePieces[pieceNo].Quantity - usedRight);
														if (Conversion.Int((double)rightFit / rowsRight) >= 1.0)
														{
															colsRight = checked((int)Math.Round(Conversion.Int((double)rightFit / rowsRight)));
															restRightWidth = stockSheets[1].Width - (Data.ActivePieces[pieceNo].Height + kerfWidth) * colsRight;
														}
														else
														{
															rowsRight = rightFit;
															colsRight = 1;
															restRightWidth = stockSheets[1].Width - (Data.ActivePieces[pieceNo].Height + kerfWidth);
														}
													}
													if (rowsRight > 0)
													{
														int lastRightColumn = checked(colsRight - 1);
														firstPatternIndex = 0;
														while (firstPatternIndex <= lastRightColumn)
														{
															int lastRightRow = checked(rowsRight - 1);
															loopIndex = 0;
															while (loopIndex <= lastRightRow)
															{
																bestScore = bestScore + Data.ActivePieces[pieceNo].Width * Data.ActivePieces[pieceNo].Height;
																rightItems[rightCount].Quantity = checked(pieceNo + 1);
																rightItems[rightCount].X = stockSheets[1].Weight + (Data.ActivePieces[pieceNo].Height + kerfWidth) * firstPatternIndex;
																rightItems[rightCount].Y = stockSheets[1].Cost + (Data.ActivePieces[pieceNo].Width + kerfWidth) * loopIndex;
																// Right-region placements in this pass also carry
																// StartSide 1.
																rightItems[rightCount].StartSide = 1;
																rightCount = checked(rightCount + 1);
																loopIndex = checked(loopIndex + 1);
															}
															firstPatternIndex = checked(firstPatternIndex + 1);
														}
													}
													stockSheets[1].Height = stockSheets[1].Height - rowsRight * (Data.ActivePieces[pieceNo].Width + kerfWidth);
													stockSheets[1].Weight = stockSheets[1].Weight + 0f;
													stockSheets[1].Cost = stockSheets[1].Cost + rowsRight * (Data.ActivePieces[pieceNo].Width + kerfWidth);
												}
											}
										}
										// The same early stop applies once both regions are too
										// small for RightPieces[0].Height.
										if ((stockSheets[0].Width < Data.RightPieces[0].Height | stockSheets[0].Height < Data.RightPieces[0].Height) & (stockSheets[1].Width < Data.RightPieces[0].Height | stockSheets[1].Height < Data.RightPieces[0].Height))
										{
											pieceIndex = checked(Data.Trim + 1);
										}
										pieceIndex = checked(pieceIndex + 1);
									}
									// The remnants become offcut slots 0 and 2 under the same
									// minOffcutSize rule.
									if (stockSheets[0].Width >= minOffcutSize & stockSheets[0].Height >= minOffcutSize)
									{
										sheetItems[1].Active = 0;
										sheetItems[0].Active = 1;
										sheetItems[0].Width = stockSheets[0].Width;
										sheetItems[0].Height = stockSheets[0].Height;
										sheetItems[0].X = stockSheets[0].Weight;
										sheetItems[0].Y = stockSheets[0].Cost;
									}
									else
									{
										sheetItems[1].Active = 0;
										sheetItems[0].Active = 0;
									}
									if (stockSheets[1].Width >= minOffcutSize & stockSheets[1].Height >= minOffcutSize)
									{
										sheetItems[3].Active = 0;
										sheetItems[2].Active = 1;
										sheetItems[2].Width = stockSheets[1].Width;
										sheetItems[2].Height = stockSheets[1].Height;
										sheetItems[2].X = stockSheets[1].Weight;
										sheetItems[2].Y = stockSheets[1].Cost;
									}
									else
									{
										sheetItems[2].Active = 0;
										sheetItems[3].Active = 0;
									}
								}
								// Scoring is identical to the first pass, so both passes compete
								// on one scale.
								startY = bestScore / (currentStock.Width * currentStock.Height);
								fillRatio = (checked((bestPieceCount - duplicateCount - leftCount - rightCount) * skippedCount) + bestScore) / (currentStock.Width * currentStock.Height);
								float spareArea = 0f;
								loopIndex = 0;
								do
								{
									if (resultItems[loopIndex].Active == 1)
									{
										spareArea = spareArea + sheetItems[loopIndex].Width * sheetItems[loopIndex].Height;
									}
									loopIndex = checked(loopIndex + 1);
								}
								while (loopIndex <= 3);
								spareArea = spareArea / (currentStock.Width * currentStock.Height) / 3f;
								if (Mode == 0f)
								{
									spareArea = 0f;
									bestBonus = 0f;
								}
								// A swapped winner replaces any first-pass winner and all of its
								// recorded state.
								if (fillRatio + spareArea > startX + bestBonus)
								{
									bestBonus = spareArea;
									bestPieceCount = checked(duplicateCount + leftCount + rightCount);
									startX = startY;
									bestArea = bestScore;
									loopIndex = 0;
									do
									{
										if (Data.ShortLines[loopIndex].Quantity > 0)
										{
											Data.ShortLines[loopIndex].Quantity = 0;
										}
										else
										{
											loopIndex = 2100;
										}
										loopIndex = checked(loopIndex + 1);
									}
									while (loopIndex <= 1999);
									loopIndex = 0;
									do
									{
										bestItems[loopIndex] = sheetItems[loopIndex];
										loopIndex = checked(loopIndex + 1);
									}
									while (loopIndex <= 3);
									// Block entries advance by Height + kerf per column and Width
									// + kerf per row, and are marked with StartSide 1.
									placedCount = 0;
									int lastPlacedColumn = checked(orderIndex - 1);
									firstPatternIndex = 0;
									while (firstPatternIndex <= lastPlacedColumn)
									{
										int lastPlacedRow = checked(rowCount - 1);
										loopIndex = 0;
										while (loopIndex <= lastPlacedRow)
										{
											Data.ShortLines[placedCount].Quantity = checked(lastPatternIndex + 1);
											Data.ShortLines[placedCount].X = stepX + (Data.ActivePieces[lastPatternIndex].Height + kerfWidth) * firstPatternIndex;
											Data.ShortLines[placedCount].Y = stepY + (Data.ActivePieces[lastPatternIndex].Width + kerfWidth) * loopIndex;
											Data.ShortLines[placedCount].StartSide = 1;
											placedCount = checked(placedCount + 1);
											loopIndex = checked(loopIndex + 1);
										}
										firstPatternIndex = checked(firstPatternIndex + 1);
									}
									borderHeight = borderWidth;
									kerfWidth2 = bottomTrim;
									// The left and right lists are appended after the block, with
									// the same counters as the first pass.
									loopIndex = 0;
									do
									{
										if (leftItems[loopIndex].Quantity > 0)
										{
											Data.ShortLines[checked(loopIndex + placedCount)] = leftItems[loopIndex];
											patternCount = checked(loopIndex + 1);
											selectedPatternIndex = checked(leftItems[loopIndex].Quantity - 1);
										}
										else
										{
											placedCount = checked(placedCount + loopIndex);
											loopIndex = 2100;
										}
										loopIndex = checked(loopIndex + 1);
									}
									while (loopIndex <= 1999);
									loopIndex = 0;
									do
									{
										if (rightItems[loopIndex].Quantity > 0)
										{
											Data.ShortLines[checked(loopIndex + placedCount)] = rightItems[loopIndex];
											maxSheets = checked(loopIndex + 1);
											maxPieces = checked(rightItems[loopIndex].Quantity - 1);
										}
										else
										{
											placedCount = checked(placedCount + loopIndex);
											loopIndex = 2100;
										}
										loopIndex = checked(loopIndex + 1);
									}
									while (loopIndex <= 1999);
								}
							}
						}
					}
				}
			}
			// bestArea is the summed piece area of the last accepted candidate, including
			// FindBestCut's contribution, or 0 when nothing was accepted. The placements and
			// offcuts themselves are left in Data.ShortLines and bestItems.
			return bestArea;
		}
	}
}
