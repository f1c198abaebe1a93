/*
 * Searches one rectangular region for the best opening strip of pieces and returns the area that
 * strip covers. For each piece type from startIndex on, it tries 1 to N copies in a row in four
 * placements: stacked down or laid across, each either as given or rotated. Each try leaves two
 * rectangles, and ComputeBestFill may fill each one. Candidates are pruned against targetRatio and
 * the best so far, then scored by covered area, piece count and, in Mode 1, offcut area. The
 * winner goes to cutResults, Data.VerticalLines and Data.Kerf.
 */
using System;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using CutPlanner.Engine;
using Microsoft.VisualBasic;

namespace LabelPrinting
{
	internal partial class MainForm : Form
	{
		/// <summary>
		/// Returns the area covered by the best candidate found in region, or 0 if none is
		/// accepted. stock supplies the sheet area used in the pruning ratio, and usedArea and
		/// baseScore are the running waste and score carried in from the caller. Shared fields are
		/// overwritten as it goes, so callers must read cutResults, Data.VerticalLines and
		/// Data.Kerf before the next call. Each candidate's two leftover rectangles are passed to
		/// ComputeBestFill. The outputs of that call (bestItems, Data.ShortLines and a group of
		/// fields) are read right after it returns, so the call and these reads must stay next to
		/// each other.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private float OptimizeLayout(int startIndex, CutData.PartInfo region, CutData.PartInfo stock, float targetRatio, float usedArea, float baseScore, float tolerance)
		{
			// All eight offcut slots start inactive, so a region where no candidate is accepted
			// reports only the fallback set just below.
			cutResults[0].Active = 0;
			cutResults[1].Active = 0;
			cutResults[2].Active = 0;
			cutResults[3].Active = 0;
			cutResults[4].Active = 0;
			cutResults[5].Active = 0;
			cutResults[6].Active = 0;
			cutResults[7].Active = 0;
			// Fallback result: if the whole region is at least minOffcutSize on both sides, slot 0
			// holds it as one offcut at the region's own origin. Any accepted candidate later
			// replaces all eight slots.
			if (region.Width >= minOffcutSize & region.Height >= minOffcutSize)
			{
				cutResults[0].Active = 1;
				cutResults[0].Width = region.Width;
				cutResults[0].Height = region.Height;
				cutResults[0].X = 0f;
				cutResults[0].Y = 0f;
			}
			// Holds the total covered area of the current best candidate. It stays 0 when nothing
			// passes the acceptance test.
			float result = 0f;
			int i;
			// Line lists end at the first entry whose Quantity is 0, because a stored Quantity is
			// a 1-based piece index. Zeroing the leading run is therefore enough to empty the
			// list.
			for (i = 0; i <= 1999; i++)
			{
				if (Data.VerticalLines[i].Quantity > 0)
				{
					Data.VerticalLines[i].Quantity = 0;
				}
				else
				{
					break;
				}
			}
			// Only parts[1] and parts[2] are used: the leftover beside the strip and the leftover
			// past its end. They are rewritten for every candidate.
			CutData.PartInfo[] parts = new CutData.PartInfo[4];
			// Scratch line lists for one candidate: the strip itself, then the lines from filling
			// parts[1] and from filling parts[2]. They are copied into Data.VerticalLines only
			// when that candidate wins. Loops below use slots 0 to 1999 only.
			CutData.CutLine[] mainLines = new CutData.CutLine[2009];
			CutData.CutLine[] firstLines = new CutData.CutLine[2009];
			CutData.CutLine[] secondLines = new CutData.CutLine[2009];
			// Best-so-far trackers, used for tie-breaks on the offcut side. The count sentinels of
			// 10000 make the first candidate's count term large and positive, so it easily beats
			// the initial ratio of 0.
			float bestEdgeArea = 0f;
			float bestEdgeScore = 0f;
			int bestEdgeCount = 10000;
			int minLeft = 0;
			float bestRatio = 0f;
			float baseArea = 0f;
			int bestCount = 10000;
			// Converts sheetValueScale to the integer weight applied per piece of count
			// difference. In the checked context, a value outside the int range throws
			// OverflowException instead of wrapping.
			int countWeight = checked((int)Math.Round((double)sheetValueScale));
			leftTrim = 0;
			rightTrim = 0;
			topTrim = 0;
			// Candidates are built in region-local coordinates. Only area.Width and area.Height
			// are read below, and neither changes inside the piece loop.
			CutData.PartInfo bounds = region;
			CutData.RectMargins area = default(CutData.RectMargins);
			area.Width = bounds.Width;
			area.Height = bounds.Height;
			area.Right = bounds.Weight;
			area.Bottom = bounds.Cost;
			leftTrim = 0;
			rightTrim = 0;
			topTrim = 0;
			// Data.Trim is the piece-type count used as the bound here and in the WastePieces
			// resets. If it is 0 or less, or below startIndex, the loop does not run and the
			// fallback result stands.
			int lastIndex = checked(Data.Trim - 1);
			for (int pieceIndex = startIndex; pieceIndex <= lastIndex; pieceIndex++)
			{
				// This check runs before each piece type is tried, so a Gap of 0 stops the search.
				// The best candidate found up to that point is kept.
				if (Data.Gap == 0)
				{
					break;
				}
				// Clears the working offcut slots per piece type. Every candidate clears them
				// again before filling them.
				for (i = 0; i <= 7; i++)
				{
					resultItems[i].Active = 0;
				}
				// fillArea is reset per piece type, not per count. It holds the area returned by
				// the most recent parts[1] fill.
				float fillArea = 0f;

				// First placement: the piece as given, stacked downward in a column at the left
				// edge. minLeft stays 0, so this only requires a positive width.
				if (area.Width > minLeft & area.Height > 0f)
				{
					// Number of pieces that fit down the height, with one kerf fewer than pieces.
					// For example, height 800, kerf 4 and piece height 196 give Int(804 / 200) =
					// 4. Conversion.Int floors the value. A zero or NaN quotient denominator makes
					// the checked cast throw OverflowException.
					int maxCount = checked((int)Math.Round((double)Conversion.Int((float)(area.Height + kerfWidth) / (float)(Data.ActivePieces[pieceIndex].Height + kerfWidth))));
					// The column is one piece wide, so the region must be at least the piece's
					// width.
					if (area.Width >= Data.ActivePieces[pieceIndex].Width)
					{
						// columnCount caps how many pieces one strip may hold.
						if (maxCount > columnCount)
						{
							maxCount = columnCount;
						}
						// Tries the longest strip first and shrinks it by one. A shorter strip
						// leaves larger leftovers, which the fill step may use better.
						for (int count = maxCount; count >= 1; count--)
						{
							// WastePieces holds the per-type tally for the candidate being built.
							// It is rebuilt from zero for each count.
							for (i = 0; i < Data.Trim; i++)
							{
								Data.WastePieces[i].Quantity = 0;
							}
							// Demand left for this type is the active quantity minus what stock
							// already covers. For example, 10 needed and 7 covered leaves 3, so
							// counts above 3 are skipped.
							int stockCount = Data.StockPieces[pieceIndex].Quantity;
							if (checked(Data.ActivePieces[pieceIndex].Quantity - stockCount) >= count)
							{
								Data.WastePieces[pieceIndex].Quantity = count;
								float freeArea = 0f;
								// parts[1] is the strip to the right of the column, and Weight and
								// Cost hold its X and Y offset. For a 1000x800 area, a 300x196
								// piece, kerf 4 and count 4, this gives 696x796 at (304, 0).
								parts[1].Width = (float)(area.Width - Data.ActivePieces[pieceIndex].Width - kerfWidth);
								parts[1].Height = (float)(count * (Data.ActivePieces[pieceIndex].Height + kerfWidth) - kerfWidth);
								parts[1].Weight = (float)(Data.ActivePieces[pieceIndex].Width + kerfWidth);
								parts[1].Cost = 0f;
								// parts[2] is the full-width band below the column. In the same
								// example its height is 800 - 4*200 = 0, so it fails the offcut
								// size tests that follow.
								parts[2].Width = area.Width;
								parts[2].Height = (float)(area.Height - count * (Data.ActivePieces[pieceIndex].Height + kerfWidth));
								parts[2].Weight = 0f;
								parts[2].Cost = (float)(count * (Data.ActivePieces[pieceIndex].Height + kerfWidth));
								// When leftoverRangeCheck is on, a candidate is dropped if any
								// side of either leftover lies inside [leftoverRangeMin,
								// leftoverRangeMax]. For example, with a range of 50 to 150, a
								// parts[1] width of 120 rejects the candidate. Because & binds
								// tighter than |, the range test matters only when the check is
								// on.
								if (leftoverRangeCheck == 0 | (parts[1].Width < leftoverRangeMin | parts[1].Width > leftoverRangeMax) & (parts[1].Height < leftoverRangeMin | parts[1].Height > leftoverRangeMax) & (parts[2].Width < leftoverRangeMin | parts[2].Width > leftoverRangeMax) & (parts[2].Height < leftoverRangeMin | parts[2].Height > leftoverRangeMax))
								{
									// Slots 0 to 3 describe parts[1] and slots 4 to 7 describe
									// parts[2]. They are cleared so no slot carries over from an
									// earlier count.
									resultItems[0].Active = 0;
									resultItems[1].Active = 0;
									resultItems[2].Active = 0;
									resultItems[3].Active = 0;
									resultItems[4].Active = 0;
									resultItems[5].Active = 0;
									resultItems[6].Active = 0;
									resultItems[7].Active = 0;
									// Until a fill replaces them, each leftover large enough on
									// both sides is recorded as a plain offcut in the first slot
									// of its group.
									if (parts[1].Width >= minOffcutSize & parts[1].Height >= minOffcutSize)
									{
										resultItems[0].Active = 1;
										resultItems[0].Width = parts[1].Width;
										resultItems[0].Height = parts[1].Height;
										resultItems[0].X = parts[1].Weight;
										resultItems[0].Y = parts[1].Cost;
									}
									if (parts[2].Width >= minOffcutSize & parts[2].Height >= minOffcutSize)
									{
										resultItems[4].Active = 1;
										resultItems[4].Width = parts[2].Width;
										resultItems[4].Height = parts[2].Height;
										resultItems[4].X = parts[2].Weight;
										resultItems[4].Y = parts[2].Cost;
									}
									pieceHeight = sheetWidth + sheetHeight + pieceWidth;
									int placedCount = count;
									// A leftover counts as waste if either side is shorter than
									// Data.RightPieces[0].Height. Its area then goes into
									// freeArea, which both pruning tests use.
									if (parts[1].Width < Data.RightPieces[0].Height | parts[1].Height < Data.RightPieces[0].Height)
									{
										freeArea = parts[1].Width * parts[1].Height;
									}
									if (parts[2].Width < Data.RightPieces[0].Height | parts[2].Height < Data.RightPieces[0].Height)
									{
										freeArea = freeArea + parts[2].Width * parts[2].Height;
									}
									// Adds this type's per-piece value from sheetWidths once for
									// each piece in the strip. For example, 4 pieces at 0.01 add
									// 0.04.
									float score = (float)(baseScore + count * sheetWidths[pieceIndex]);
									float used = usedArea + freeArea;
									// Pruning test, read as (sheet test AND region test) OR Mode
									// == 1. The sheet test needs 1 - used/stockArea + score to
									// reach targetRatio + tolerance. For example, used 100000 on a
									// 2000x1000 sheet gives 0.95, plus score 0.02 gives 0.97,
									// which meets 0.9 + 0.05. The region test compares against
									// bestRatio after a count penalty. Mode 1 skips pruning. The
									// 1E-07 absorbs float rounding.
									if (1f - used / (stock.Width * stock.Height) + score + 1E-07 >= targetRatio + tolerance & 1f - (checked((placedCount - bestCount) * countWeight) + freeArea) / (bounds.Width * bounds.Height) + 1E-07 >= bestRatio | Mode == 1f)
									{
										float previousArea = 0f;
										float lineArea = 0f;
										float fillTotal = 0f;
										// Empties the strip list left from the previous candidate
										// before refilling it.
										for (i = 0; i <= 1999; i++)
										{
											if (mainLines[i].Quantity > 0)
											{
												mainLines[i].Quantity = 0;
											}
											else
											{
												break;
											}
										}
										// Slot 2004 lies past the 0 to 1999 list area and works as
										// a counter. It is zeroed here and set to 1 when the strip
										// holds at least one piece.
										Data.VerticalLines[2004].Quantity = 0;
										// The demand test above already holds, so this clamp
										// leaves lineCount equal to count. It keeps the strip
										// within demand if that test changes.
										int lineCount = count;
										if (checked(Data.ActivePieces[pieceIndex].Quantity - stockCount) < lineCount)
										{
											lineCount = checked(Data.ActivePieces[pieceIndex].Quantity - stockCount);
										}
										// Publishes the strip length and piece type in leftTrim
										// and gridColumns for later readers.
										leftTrim = lineCount;
										gridColumns = pieceIndex;
										if (lineCount > 0)
										{
											Data.VerticalLines[2004].Quantity = checked(Data.VerticalLines[2004].Quantity + 1);
											for (i = 0; i < lineCount; i++)
											{
												// Each strip entry stores pieceIndex + 1, so that 0
												// can mark the end of a list. Here the entries step
												// down by piece height plus kerf, with StartSide 0.
												mainLines[i].Quantity = checked(pieceIndex + 1);
												mainLines[i].X = 0f;
												mainLines[i].Y = (float)((Data.ActivePieces[pieceIndex].Height + kerfWidth) * i);
												mainLines[i].StartSide = 0;
											}
										}
										// Area covered by the strip, using each entry's stored
										// type to look up its piece size.
										for (i = 0; i < lineCount; i++)
										{
											lineArea = (float)(lineArea + checked(Data.ActivePieces[mainLines[i].Quantity - 1].Width * Data.ActivePieces[mainLines[i].Quantity - 1].Height));
										}
										// Empties the parts[1] fill list. If no fill runs, it
										// stays empty.
										for (i = 0; i <= 1999; i++)
										{
											if (firstLines[i].Quantity > 0)
											{
												firstLines[i].Quantity = 0;
											}
											else
											{
												break;
											}
										}
										// These fields mirror results of the parts[1] fill.
										// Zeroing them first means a candidate with no fill
										// publishes zeros instead of values left from an earlier
										// one.
										rightTrim = 0;
										rowSpacing = 0;
										sortColumnIndex = 0;
										sortDirection = 0;
										rotationCount = 0;
										seedValue = 0;
										iterationCount = 0;
										timeLimitSeconds = 0;
										// parts[1] is worth filling only if both sides reach
										// LeftPieces[Trim-1].Height and its area reaches that of
										// TopPieces[Trim-1]. Otherwise it stays as the plain
										// offcut set above.
										if (checked(parts[1].Width >= Data.LeftPieces[Data.Trim - 1].Height & parts[1].Height >= Data.LeftPieces[Data.Trim - 1].Height & parts[1].Width * parts[1].Height >= Data.TopPieces[Data.Trim - 1].Width * Data.TopPieces[Data.Trim - 1].Height))
										{
											// Passes in the running waste and score, so the fill's
											// own pruning sees this candidate's totals so far.
											fillArea = ComputeBestFill(parts[1], stock, targetRatio, used, score, tolerance);
											fillTotal = fillTotal + fillArea;
											// The fill's four result slots replace the plain
											// parts[1] offcut in slots 0 to 3.
											resultItems[0] = bestItems[0];
											resultItems[1] = bestItems[1];
											resultItems[2] = bestItems[2];
											resultItems[3] = bestItems[3];
											// Copies the fill's outcome fields into their
											// candidate-level counterparts. This must happen
											// before the parts[2] fill runs and changes them.
											rightTrim = bottomTrim;
											rowSpacing = borderWidth;
											sortColumnIndex = kerfWidth2;
											sortDirection = borderHeight;
											rotationCount = patternCount;
											seedValue = selectedPatternIndex;
											iterationCount = maxSheets;
											timeLimitSeconds = maxPieces;
											// Takes the fill's line list up to its first empty
											// entry. Each line adds one placed piece, one to its
											// type's WastePieces tally, and its type's value to
											// score.
											for (i = 0; i <= 1999; i++)
											{
												if (Data.ShortLines[i].Quantity > 0)
												{
													placedCount = checked(placedCount + 1);
													firstLines[i] = Data.ShortLines[i];
													checked
													{
														Data.WastePieces[firstLines[i].Quantity - 1].Quantity = Data.WastePieces[firstLines[i].Quantity - 1].Quantity + 1;
													}
													// Score is updated here only. Lines from the
													// parts[2] fill below add to count and tally but not
													// to score.
													score = (float)(score + sheetWidths[checked(firstLines[i].Quantity - 1)]);
												}
												else
												{
													break;
												}
											}
										}
										// Empties the parts[2] fill list for this candidate.
										for (i = 0; i <= 1999; i++)
										{
											if (secondLines[i].Quantity > 0)
											{
												secondLines[i].Quantity = 0;
											}
											else
											{
												break;
											}
										}
										// The part of parts[1] not covered by the fill now counts
										// as used and free area. The pruning test is then repeated
										// with these updated totals before any work goes into
										// parts[2].
										used = used + parts[1].Width * parts[1].Height - fillArea;
										freeArea = freeArea + parts[1].Width * parts[1].Height - fillArea;
										// Same pruning test as before, now with the updated used,
										// freeArea, placedCount and score. If it fails, parts[2]
										// is not filled, but the candidate is still scored below.
										if (1f - used / (stock.Width * stock.Height) + score + 1E-07 >= targetRatio + tolerance & 1f - (checked((placedCount - bestCount) * countWeight) + freeArea) / (bounds.Width * bounds.Height) + 1E-07 >= bestRatio | Mode == 1f)
										{
											// Same fill test as for parts[1], applied to the band
											// past the end of the strip.
											if (checked(parts[2].Width >= Data.LeftPieces[Data.Trim - 1].Height & parts[2].Height >= Data.LeftPieces[Data.Trim - 1].Height & parts[2].Width * parts[2].Height >= Data.TopPieces[Data.Trim - 1].Width * Data.TopPieces[Data.Trim - 1].Height))
											{
												fillTotal = fillTotal + ComputeBestFill(parts[2], stock, targetRatio, used, score, tolerance);
												// The fill results for parts[2] go to slots 4 to 7,
												// replacing its plain offcut.
												resultItems[4] = bestItems[0];
												resultItems[5] = bestItems[1];
												resultItems[6] = bestItems[2];
												resultItems[7] = bestItems[3];
												// Collects the parts[2] fill lines the same way as
												// for parts[1], but without adding to score.
												for (i = 0; i <= 1999; i++)
												{
													if (Data.ShortLines[i].Quantity > 0)
													{
														placedCount = checked(placedCount + 1);
														secondLines[i] = Data.ShortLines[i];
														checked
														{
															Data.WastePieces[secondLines[i].Quantity - 1].Quantity = Data.WastePieces[secondLines[i].Quantity - 1].Quantity + 1;
														}
													}
													else
													{
														break;
													}
												}
											}
										}
										// previousArea and baseArea are never changed from 0 in
										// this method, so total is the strip area plus both fill
										// areas.
										float total = previousArea + lineArea + baseArea + fillTotal;
										// This plain coverage ratio is the value stored as
										// bestRatio when the candidate wins.
										float totalRatio = total / (bounds.Width * bounds.Height);
										// Adjusts coverage by countWeight per piece of difference
										// from the best count, so fewer pieces score higher at
										// equal area. For example, bestCount 6, placedCount 4,
										// weight 50, total 300000 and a region of 1000000 give
										// (100 + 300000) / 1000000 = 0.3001.
										float weightedRatio = (checked((bestCount - placedCount) * countWeight) + total) / (bounds.Width * bounds.Height);
										float edgeArea = 0f;
										int edgeCount = 0;
										// Total area and number of the active offcut slots,
										// covering both plain offcuts and slots copied from fills.
										for (i = 0; i <= 7; i++)
										{
											if (resultItems[i].Active == 1)
											{
												edgeArea = edgeArea + resultItems[i].Width * resultItems[i].Height;
												edgeCount = checked(edgeCount + 1);
											}
										}
										// The offcut bonus is half the region share left as
										// offcuts. For example, 200000 in 1000000 gives 0.1.
										float edgeScore = edgeArea / (bounds.Width * bounds.Height) / 2f;
										// In Mode 0 the bonus is ignored on both sides of the
										// comparison. Offcut area and count still break ties.
										if (Mode == 0f)
										{
											edgeScore = 0f;
											bestEdgeScore = 0f;
										}
										// Accepts a higher weighted score. On an exact tie, it
										// prefers more offcut area, then fewer offcut pieces.
										// Later candidates must beat the earlier ones strictly, so
										// the earlier candidate wins any full tie.
										if (weightedRatio + edgeScore > bestRatio + bestEdgeScore | weightedRatio + edgeScore == bestRatio + bestEdgeScore & edgeArea > bestEdgeArea | weightedRatio + edgeScore == bestRatio + bestEdgeScore & edgeArea == bestEdgeArea & edgeCount < bestEdgeCount)
										{
											bestEdgeScore = edgeScore;
											bestCount = placedCount;
											bestEdgeArea = edgeArea;
											bestEdgeCount = edgeCount;
											for (i = 0; i <= 7; i++)
											{
												// Commits this candidate's offcut slots as the
												// method's reported offcuts.
												cutResults[i] = resultItems[i];
											}
											// Data.Kerf receives the winning piece count,
											// including pieces placed by the fills.
											Data.Kerf = bestCount;
											// Records the plain coverage ratio here, while
											// bestCount above takes the new count. The next
											// candidate's count penalty is measured from this
											// winner.
											bestRatio = totalRatio;
											result = total;
											// Empties the previous winner's lines before writing
											// the new ones. Clearing the leading run is enough
											// because lists are contiguous.
											for (i = 0; i <= 1999; i++)
											{
												if (Data.VerticalLines[i].Quantity > 0)
												{
													Data.VerticalLines[i].Quantity = 0;
												}
												else
												{
													break;
												}
											}
											// Joins the three lists one after another. With 3
											// strip lines, 2 parts[1] lines and 4 parts[2] lines,
											// they land at 0 to 2, 3 to 4 and 5 to 8. offset is
											// moved past each list when its end is found.
											int offset = 0;
											for (i = 0; i <= 1999; i++)
											{
												if (mainLines[i].Quantity > 0)
												{
													Data.VerticalLines[i] = mainLines[i];
												}
												else
												{
													offset = i;
													break;
												}
											}
											for (i = 0; i <= 1999; i++)
											{
												if (firstLines[i].Quantity > 0)
												{
													Data.VerticalLines[checked(i + offset)] = firstLines[i];
												}
												else
												{
													// Adds this list's length to offset so the next list
													// starts right after it.
													offset = checked(offset + i);
													break;
												}
											}
											for (i = 0; i <= 1999; i++)
											{
												if (secondLines[i].Quantity > 0)
												{
													Data.VerticalLines[checked(i + offset)] = secondLines[i];
												}
												else
												{
													offset = checked(offset + i);
													break;
												}
											}
										}
									}
								}
							}
						}
					}
				}

				// Second placement: the piece rotated and laid along the width in a row at the top
				// edge. It runs only when rotation is not locked for the job.
				if (area.Width > minLeft & area.Height > 0f & Data.RotationLocked == 0)
				{
					// Rotated pieces take up their height along the width. For example, width
					// 1000, kerf 4 and piece height 196 give Int(1004 / 200) = 5.
					int maxCount = checked((int)Math.Round((double)Conversion.Int((float)(area.Width + kerfWidth) / (float)(Data.ActivePieces[pieceIndex].Height + kerfWidth))));
					bool canPlace;
					// The rotated row is one piece width tall, and the piece must also allow
					// rotation.
					if (area.Height >= Data.ActivePieces[pieceIndex].Width)
					{
						canPlace = Data.ActivePieces[pieceIndex].CanRotate;
					}
					else
					{
						canPlace = false;
					}
					if (canPlace)
					{
						if (maxCount > columnCount)
						{
							maxCount = columnCount;
						}
						for (int count = maxCount; count >= 1; count--)
						{
							for (i = 0; i < Data.Trim; i++)
							{
								Data.WastePieces[i].Quantity = 0;
							}
							int stockCount = Data.StockPieces[pieceIndex].Quantity;
							if (checked(Data.ActivePieces[pieceIndex].Quantity - stockCount) >= count)
							{
								Data.WastePieces[pieceIndex].Quantity = count;
								// parts[1] lies below the row and is as wide as the row. For a
								// 1000x800 area, a 300x196 piece and count 5, it is 996x496 at (0,
								// 304).
								parts[1].Width = (float)(count * (Data.ActivePieces[pieceIndex].Height + kerfWidth) - kerfWidth);
								parts[1].Height = (float)(area.Height - Data.ActivePieces[pieceIndex].Width - kerfWidth);
								parts[1].Weight = 0f;
								parts[1].Cost = (float)(Data.ActivePieces[pieceIndex].Width + kerfWidth);
								// parts[2] is the full-height strip right of the row. In the same
								// example it is 0 wide.
								parts[2].Width = (float)(area.Width - count * (Data.ActivePieces[pieceIndex].Height + kerfWidth));
								parts[2].Height = area.Height;
								parts[2].Weight = (float)(count * (Data.ActivePieces[pieceIndex].Height + kerfWidth));
								parts[2].Cost = 0f;
								if (leftoverRangeCheck == 0 | (parts[1].Width < leftoverRangeMin | parts[1].Width > leftoverRangeMax) & (parts[1].Height < leftoverRangeMin | parts[1].Height > leftoverRangeMax) & (parts[2].Width < leftoverRangeMin | parts[2].Width > leftoverRangeMax) & (parts[2].Height < leftoverRangeMin | parts[2].Height > leftoverRangeMax))
								{
									resultItems[0].Active = 0;
									resultItems[1].Active = 0;
									resultItems[2].Active = 0;
									resultItems[3].Active = 0;
									resultItems[4].Active = 0;
									resultItems[5].Active = 0;
									resultItems[6].Active = 0;
									resultItems[7].Active = 0;
									if (parts[1].Width >= minOffcutSize & parts[1].Height >= minOffcutSize)
									{
										resultItems[0].Active = 1;
										resultItems[0].Width = parts[1].Width;
										resultItems[0].Height = parts[1].Height;
										resultItems[0].X = parts[1].Weight;
										resultItems[0].Y = parts[1].Cost;
									}
									if (parts[2].Width >= minOffcutSize & parts[2].Height >= minOffcutSize)
									{
										resultItems[4].Active = 1;
										resultItems[4].Width = parts[2].Width;
										resultItems[4].Height = parts[2].Height;
										resultItems[4].X = parts[2].Weight;
										resultItems[4].Y = parts[2].Cost;
									}
									pieceHeight = sheetWidth + sheetHeight + pieceWidth;
									// freeArea and placedCount follow the same rules as the first
									// placement. Only their position in the code differs.
									float freeArea = 0f;
									int placedCount = count;
									if (parts[1].Width < Data.RightPieces[0].Height | parts[1].Height < Data.RightPieces[0].Height)
									{
										freeArea = parts[1].Width * parts[1].Height;
									}
									if (parts[2].Width < Data.RightPieces[0].Height | parts[2].Height < Data.RightPieces[0].Height)
									{
										freeArea = freeArea + parts[2].Width * parts[2].Height;
									}
									float score = (float)(baseScore + count * sheetWidths[pieceIndex]);
									float used = usedArea + freeArea;
									// Declared outside the pruning test here. They are still only
									// read inside it, so the result matches the other placements.
									float previousArea = 0f;
									float lineArea = 0f;
									float fillTotal = 0f;
									// Same pruning test as the first placement.
									if (1f - used / (stock.Width * stock.Height) + score + 1E-07 >= targetRatio + tolerance & 1f - (checked((placedCount - bestCount) * countWeight) + freeArea) / (bounds.Width * bounds.Height) + 1E-07 >= bestRatio | Mode == 1f)
									{
										for (i = 0; i <= 1999; i++)
										{
											if (mainLines[i].Quantity > 0)
											{
												mainLines[i].Quantity = 0;
											}
											else
											{
												break;
											}
										}
										Data.VerticalLines[2004].Quantity = 0;
										int lineCount = count;
										if (checked(Data.ActivePieces[pieceIndex].Quantity - stockCount) < lineCount)
										{
											lineCount = checked(Data.ActivePieces[pieceIndex].Quantity - stockCount);
										}
										leftTrim = lineCount;
										gridColumns = pieceIndex;
										if (lineCount > 0)
										{
											Data.VerticalLines[2004].Quantity = checked(Data.VerticalLines[2004].Quantity + 1);
											for (i = 0; i < lineCount; i++)
											{
												mainLines[i].Quantity = checked(pieceIndex + 1);
												// The rotated strip runs across the width, so each
												// entry steps right by piece height plus kerf.
												// StartSide 1 marks the rotation.
												mainLines[i].X = (float)((Data.ActivePieces[pieceIndex].Height + kerfWidth) * i);
												mainLines[i].Y = 0f;
												mainLines[i].StartSide = 1;
											}
										}
										for (i = 0; i < lineCount; i++)
										{
											lineArea = (float)(lineArea + checked(Data.ActivePieces[mainLines[i].Quantity - 1].Width * Data.ActivePieces[mainLines[i].Quantity - 1].Height));
										}
										for (i = 0; i <= 1999; i++)
										{
											if (firstLines[i].Quantity > 0)
											{
												firstLines[i].Quantity = 0;
											}
											else
											{
												break;
											}
										}
										rightTrim = 0;
										rowSpacing = 0;
										sortColumnIndex = 0;
										sortDirection = 0;
										rotationCount = 0;
										seedValue = 0;
										iterationCount = 0;
										timeLimitSeconds = 0;
										if (checked(parts[1].Width >= Data.LeftPieces[Data.Trim - 1].Height & parts[1].Height >= Data.LeftPieces[Data.Trim - 1].Height & parts[1].Width * parts[1].Height >= Data.TopPieces[Data.Trim - 1].Width * Data.TopPieces[Data.Trim - 1].Height))
										{
											fillArea = ComputeBestFill(parts[1], stock, targetRatio, used, score, tolerance);
											fillTotal = fillTotal + fillArea;
											resultItems[0] = bestItems[0];
											resultItems[1] = bestItems[1];
											resultItems[2] = bestItems[2];
											resultItems[3] = bestItems[3];
											rightTrim = bottomTrim;
											rowSpacing = borderWidth;
											sortColumnIndex = kerfWidth2;
											sortDirection = borderHeight;
											rotationCount = patternCount;
											seedValue = selectedPatternIndex;
											iterationCount = maxSheets;
											timeLimitSeconds = maxPieces;
											for (i = 0; i <= 1999; i++)
											{
												if (Data.ShortLines[i].Quantity > 0)
												{
													placedCount = checked(placedCount + 1);
													firstLines[i] = Data.ShortLines[i];
													checked
													{
														Data.WastePieces[firstLines[i].Quantity - 1].Quantity = Data.WastePieces[firstLines[i].Quantity - 1].Quantity + 1;
													}
													// As in the first placement, only the parts[1] fill
													// lines add to score.
													score = (float)(score + sheetWidths[checked(firstLines[i].Quantity - 1)]);
												}
												else
												{
													break;
												}
											}
										}
										for (i = 0; i <= 1999; i++)
										{
											if (secondLines[i].Quantity > 0)
											{
												secondLines[i].Quantity = 0;
											}
											else
											{
												break;
											}
										}
										used = used + parts[1].Width * parts[1].Height - fillArea;
										freeArea = freeArea + parts[1].Width * parts[1].Height - fillArea;
										if (1f - used / (stock.Width * stock.Height) + score + 1E-07 >= targetRatio + tolerance & 1f - (checked((placedCount - bestCount) * countWeight) + freeArea) / (bounds.Width * bounds.Height) + 1E-07 >= bestRatio | Mode == 1f)
										{
											if (checked(parts[2].Width >= Data.LeftPieces[Data.Trim - 1].Height & parts[2].Height >= Data.LeftPieces[Data.Trim - 1].Height & parts[2].Width * parts[2].Height >= Data.TopPieces[Data.Trim - 1].Width * Data.TopPieces[Data.Trim - 1].Height))
											{
												fillTotal = fillTotal + ComputeBestFill(parts[2], stock, targetRatio, used, score, tolerance);
												resultItems[4] = bestItems[0];
												resultItems[5] = bestItems[1];
												resultItems[6] = bestItems[2];
												resultItems[7] = bestItems[3];
												for (i = 0; i <= 1999; i++)
												{
													if (Data.ShortLines[i].Quantity > 0)
													{
														placedCount = checked(placedCount + 1);
														secondLines[i] = Data.ShortLines[i];
														checked
														{
															Data.WastePieces[secondLines[i].Quantity - 1].Quantity = Data.WastePieces[secondLines[i].Quantity - 1].Quantity + 1;
														}
													}
													else
													{
														break;
													}
												}
											}
										}
										float total = previousArea + lineArea + baseArea + fillTotal;
										float totalRatio = total / (bounds.Width * bounds.Height);
										float weightedRatio = (checked((bestCount - placedCount) * countWeight) + total) / (bounds.Width * bounds.Height);
										float edgeArea = 0f;
										int edgeCount = 0;
										for (i = 0; i <= 7; i++)
										{
											if (resultItems[i].Active == 1)
											{
												edgeArea = edgeArea + resultItems[i].Width * resultItems[i].Height;
												edgeCount = checked(edgeCount + 1);
											}
										}
										float edgeScore = edgeArea / (bounds.Width * bounds.Height) / 2f;
										if (Mode == 0f)
										{
											edgeScore = 0f;
											bestEdgeScore = 0f;
										}
										// Same acceptance order as the first placement. All four
										// placements compete for one shared best.
										if (weightedRatio + edgeScore > bestRatio + bestEdgeScore | weightedRatio + edgeScore == bestRatio + bestEdgeScore & edgeArea > bestEdgeArea | weightedRatio + edgeScore == bestRatio + bestEdgeScore & edgeArea == bestEdgeArea & edgeCount < bestEdgeCount)
										{
											bestEdgeScore = edgeScore;
											bestCount = placedCount;
											bestEdgeArea = edgeArea;
											bestEdgeCount = edgeCount;
											for (i = 0; i <= 7; i++)
											{
												cutResults[i] = resultItems[i];
											}
											Data.Kerf = bestCount;
											bestRatio = totalRatio;
											result = total;
											for (i = 0; i <= 1999; i++)
											{
												if (Data.VerticalLines[i].Quantity > 0)
												{
													Data.VerticalLines[i].Quantity = 0;
												}
												else
												{
													break;
												}
											}
											int offset = 0;
											for (i = 0; i <= 1999; i++)
											{
												if (mainLines[i].Quantity > 0)
												{
													Data.VerticalLines[i] = mainLines[i];
												}
												else
												{
													offset = i;
													break;
												}
											}
											for (i = 0; i <= 1999; i++)
											{
												if (firstLines[i].Quantity > 0)
												{
													Data.VerticalLines[checked(i + offset)] = firstLines[i];
												}
												else
												{
													offset = checked(offset + i);
													break;
												}
											}
											for (i = 0; i <= 1999; i++)
											{
												if (secondLines[i].Quantity > 0)
												{
													Data.VerticalLines[checked(i + offset)] = secondLines[i];
												}
												else
												{
													offset = checked(offset + i);
													break;
												}
											}
										}
									}
								}
							}
						}
					}
				}

				// Third placement: the piece rotated and stacked downward in a column at the left
				// edge.
				if (area.Width > minLeft & area.Height > 0f & Data.RotationLocked == 0)
				{
					// The rotated column takes up piece width per step down the height. For
					// example, height 800, kerf 4 and piece width 300 give Int(804 / 304) = 2.
					int maxCount = checked((int)Math.Round((double)Conversion.Int((float)(area.Height + kerfWidth) / (float)(Data.ActivePieces[pieceIndex].Width + kerfWidth))));
					bool canPlace;
					// The rotated column is one piece height wide.
					if (area.Width >= Data.ActivePieces[pieceIndex].Height)
					{
						canPlace = Data.ActivePieces[pieceIndex].CanRotate;
					}
					else
					{
						canPlace = false;
					}
					if (canPlace)
					{
						if (maxCount > columnCount)
						{
							maxCount = columnCount;
						}
						for (int count = maxCount; count >= 1; count--)
						{
							for (i = 0; i < Data.Trim; i++)
							{
								Data.WastePieces[i].Quantity = 0;
							}
							int stockCount = Data.StockPieces[pieceIndex].Quantity;
							if (checked(Data.ActivePieces[pieceIndex].Quantity - stockCount) >= count)
							{
								Data.WastePieces[pieceIndex].Quantity = count;
								float freeArea = 0f;
								// parts[1] is to the right of the rotated column. For a 1000x800
								// area, a 300x196 piece and count 2, it is 800x604 at (200, 0).
								parts[1].Width = (float)(area.Width - Data.ActivePieces[pieceIndex].Height - kerfWidth);
								parts[1].Height = (float)(count * (Data.ActivePieces[pieceIndex].Width + kerfWidth) - kerfWidth);
								parts[1].Weight = (float)(Data.ActivePieces[pieceIndex].Height + kerfWidth);
								parts[1].Cost = 0f;
								// parts[2] is the full-width band below the column. In the same
								// example it is 1000x192 at (0, 608).
								parts[2].Width = area.Width;
								parts[2].Height = (float)(area.Height - count * (Data.ActivePieces[pieceIndex].Width + kerfWidth));
								parts[2].Weight = 0f;
								parts[2].Cost = (float)(count * (Data.ActivePieces[pieceIndex].Width + kerfWidth));
								if (leftoverRangeCheck == 0 | (parts[1].Width < leftoverRangeMin | parts[1].Width > leftoverRangeMax) & (parts[1].Height < leftoverRangeMin | parts[1].Height > leftoverRangeMax) & (parts[2].Width < leftoverRangeMin | parts[2].Width > leftoverRangeMax) & (parts[2].Height < leftoverRangeMin | parts[2].Height > leftoverRangeMax))
								{
									resultItems[0].Active = 0;
									resultItems[1].Active = 0;
									resultItems[2].Active = 0;
									resultItems[3].Active = 0;
									resultItems[4].Active = 0;
									resultItems[5].Active = 0;
									resultItems[6].Active = 0;
									resultItems[7].Active = 0;
									if (parts[1].Width >= minOffcutSize & parts[1].Height >= minOffcutSize)
									{
										resultItems[0].Active = 1;
										resultItems[0].Width = parts[1].Width;
										resultItems[0].Height = parts[1].Height;
										resultItems[0].X = parts[1].Weight;
										resultItems[0].Y = parts[1].Cost;
									}
									if (parts[2].Width >= minOffcutSize & parts[2].Height >= minOffcutSize)
									{
										resultItems[4].Active = 1;
										resultItems[4].Width = parts[2].Width;
										resultItems[4].Height = parts[2].Height;
										resultItems[4].X = parts[2].Weight;
										resultItems[4].Y = parts[2].Cost;
									}
									pieceHeight = sheetWidth + sheetHeight + pieceWidth;
									int placedCount = count;
									if (parts[1].Width < Data.RightPieces[0].Height | parts[1].Height < Data.RightPieces[0].Height)
									{
										freeArea = parts[1].Width * parts[1].Height;
									}
									if (parts[2].Width < Data.RightPieces[0].Height | parts[2].Height < Data.RightPieces[0].Height)
									{
										freeArea = freeArea + parts[2].Width * parts[2].Height;
									}
									float score = (float)(baseScore + count * sheetWidths[pieceIndex]);
									float used = usedArea + freeArea;
									// Same pruning test as the first placement.
									if (1f - used / (stock.Width * stock.Height) + score + 1E-07 >= targetRatio + tolerance & 1f - (checked((placedCount - bestCount) * countWeight) + freeArea) / (bounds.Width * bounds.Height) + 1E-07 >= bestRatio | Mode == 1f)
									{
										float previousArea = 0f;
										float lineArea = 0f;
										float fillTotal = 0f;
										for (i = 0; i <= 1999; i++)
										{
											if (mainLines[i].Quantity > 0)
											{
												mainLines[i].Quantity = 0;
											}
											else
											{
												break;
											}
										}
										Data.VerticalLines[2004].Quantity = 0;
										int lineCount = count;
										if (checked(Data.ActivePieces[pieceIndex].Quantity - stockCount) < lineCount)
										{
											lineCount = checked(Data.ActivePieces[pieceIndex].Quantity - stockCount);
										}
										leftTrim = lineCount;
										gridColumns = pieceIndex;
										if (lineCount > 0)
										{
											Data.VerticalLines[2004].Quantity = checked(Data.VerticalLines[2004].Quantity + 1);
											for (i = 0; i < lineCount; i++)
											{
												mainLines[i].Quantity = checked(pieceIndex + 1);
												mainLines[i].X = 0f;
												// Entries step down by piece width plus kerf, and
												// StartSide 1 marks the rotation.
												mainLines[i].Y = (float)((Data.ActivePieces[pieceIndex].Width + kerfWidth) * i);
												mainLines[i].StartSide = 1;
											}
										}
										for (i = 0; i < lineCount; i++)
										{
											lineArea = (float)(lineArea + checked(Data.ActivePieces[mainLines[i].Quantity - 1].Width * Data.ActivePieces[mainLines[i].Quantity - 1].Height));
										}
										for (i = 0; i <= 1999; i++)
										{
											if (firstLines[i].Quantity > 0)
											{
												firstLines[i].Quantity = 0;
											}
											else
											{
												break;
											}
										}
										rightTrim = 0;
										rowSpacing = 0;
										sortColumnIndex = 0;
										sortDirection = 0;
										rotationCount = 0;
										seedValue = 0;
										iterationCount = 0;
										timeLimitSeconds = 0;
										if (checked(parts[1].Width >= Data.LeftPieces[Data.Trim - 1].Height & parts[1].Height >= Data.LeftPieces[Data.Trim - 1].Height & parts[1].Width * parts[1].Height >= Data.TopPieces[Data.Trim - 1].Width * Data.TopPieces[Data.Trim - 1].Height))
										{
											fillArea = ComputeBestFill(parts[1], stock, targetRatio, used, score, tolerance);
											fillTotal = fillTotal + fillArea;
											resultItems[0] = bestItems[0];
											resultItems[1] = bestItems[1];
											resultItems[2] = bestItems[2];
											resultItems[3] = bestItems[3];
											rightTrim = bottomTrim;
											rowSpacing = borderWidth;
											sortColumnIndex = kerfWidth2;
											sortDirection = borderHeight;
											rotationCount = patternCount;
											seedValue = selectedPatternIndex;
											iterationCount = maxSheets;
											timeLimitSeconds = maxPieces;
											for (i = 0; i <= 1999; i++)
											{
												if (Data.ShortLines[i].Quantity > 0)
												{
													placedCount = checked(placedCount + 1);
													firstLines[i] = Data.ShortLines[i];
													checked
													{
														Data.WastePieces[firstLines[i].Quantity - 1].Quantity = Data.WastePieces[firstLines[i].Quantity - 1].Quantity + 1;
													}
													score = (float)(score + sheetWidths[checked(firstLines[i].Quantity - 1)]);
												}
												else
												{
													break;
												}
											}
										}
										for (i = 0; i <= 1999; i++)
										{
											if (secondLines[i].Quantity > 0)
											{
												secondLines[i].Quantity = 0;
											}
											else
											{
												break;
											}
										}
										used = used + parts[1].Width * parts[1].Height - fillArea;
										freeArea = freeArea + parts[1].Width * parts[1].Height - fillArea;
										// Second pruning test after the parts[1] fill, as in the
										// first placement.
										if (1f - used / (stock.Width * stock.Height) + score + 1E-07 >= targetRatio + tolerance & 1f - (checked((placedCount - bestCount) * countWeight) + freeArea) / (bounds.Width * bounds.Height) + 1E-07 >= bestRatio | Mode == 1f)
										{
											if (checked(parts[2].Width >= Data.LeftPieces[Data.Trim - 1].Height & parts[2].Height >= Data.LeftPieces[Data.Trim - 1].Height & parts[2].Width * parts[2].Height >= Data.TopPieces[Data.Trim - 1].Width * Data.TopPieces[Data.Trim - 1].Height))
											{
												fillTotal = fillTotal + ComputeBestFill(parts[2], stock, targetRatio, used, score, tolerance);
												resultItems[4] = bestItems[0];
												resultItems[5] = bestItems[1];
												resultItems[6] = bestItems[2];
												resultItems[7] = bestItems[3];
												for (i = 0; i <= 1999; i++)
												{
													if (Data.ShortLines[i].Quantity > 0)
													{
														placedCount = checked(placedCount + 1);
														secondLines[i] = Data.ShortLines[i];
														checked
														{
															Data.WastePieces[secondLines[i].Quantity - 1].Quantity = Data.WastePieces[secondLines[i].Quantity - 1].Quantity + 1;
														}
													}
													else
													{
														break;
													}
												}
											}
										}
										float total = previousArea + lineArea + baseArea + fillTotal;
										float totalRatio = total / (bounds.Width * bounds.Height);
										float weightedRatio = (checked((bestCount - placedCount) * countWeight) + total) / (bounds.Width * bounds.Height);
										float edgeArea = 0f;
										int edgeCount = 0;
										for (i = 0; i <= 7; i++)
										{
											if (resultItems[i].Active == 1)
											{
												edgeArea = edgeArea + resultItems[i].Width * resultItems[i].Height;
												edgeCount = checked(edgeCount + 1);
											}
										}
										float edgeScore = edgeArea / (bounds.Width * bounds.Height) / 2f;
										if (Mode == 0f)
										{
											edgeScore = 0f;
											bestEdgeScore = 0f;
										}
										// Same acceptance rule. A rotated column wins only if it
										// strictly beats the earlier placements.
										if (weightedRatio + edgeScore > bestRatio + bestEdgeScore | weightedRatio + edgeScore == bestRatio + bestEdgeScore & edgeArea > bestEdgeArea | weightedRatio + edgeScore == bestRatio + bestEdgeScore & edgeArea == bestEdgeArea & edgeCount < bestEdgeCount)
										{
											bestEdgeScore = edgeScore;
											bestCount = placedCount;
											bestEdgeArea = edgeArea;
											bestEdgeCount = edgeCount;
											for (i = 0; i <= 7; i++)
											{
												cutResults[i] = resultItems[i];
											}
											Data.Kerf = bestCount;
											bestRatio = totalRatio;
											result = total;
											for (i = 0; i <= 1999; i++)
											{
												if (Data.VerticalLines[i].Quantity > 0)
												{
													Data.VerticalLines[i].Quantity = 0;
												}
												else
												{
													break;
												}
											}
											int offset = 0;
											for (i = 0; i <= 1999; i++)
											{
												if (mainLines[i].Quantity > 0)
												{
													Data.VerticalLines[i] = mainLines[i];
												}
												else
												{
													offset = i;
													break;
												}
											}
											for (i = 0; i <= 1999; i++)
											{
												if (firstLines[i].Quantity > 0)
												{
													Data.VerticalLines[checked(i + offset)] = firstLines[i];
												}
												else
												{
													offset = checked(offset + i);
													break;
												}
											}
											for (i = 0; i <= 1999; i++)
											{
												if (secondLines[i].Quantity > 0)
												{
													Data.VerticalLines[checked(i + offset)] = secondLines[i];
												}
												else
												{
													offset = checked(offset + i);
													break;
												}
											}
										}
									}
								}
							}
						}
					}
				}

				// Fourth placement: the piece as given, laid along the width in a row at the top
				// edge. It runs even when rotation is locked.
				if (area.Width > minLeft & area.Height > 0f)
				{
					// Number of pieces across the width. For example, width 1000, kerf 4 and piece
					// width 300 give Int(1004 / 304) = 3.
					int maxCount = checked((int)Math.Round((double)Conversion.Int((float)(area.Width + kerfWidth) / (float)(Data.ActivePieces[pieceIndex].Width + kerfWidth))));
					// The row is one piece height tall.
					if (area.Height >= Data.ActivePieces[pieceIndex].Height)
					{
						if (maxCount > columnCount)
						{
							maxCount = columnCount;
						}
						for (int count = maxCount; count >= 1; count--)
						{
							for (i = 0; i < Data.Trim; i++)
							{
								Data.WastePieces[i].Quantity = 0;
							}
							int stockCount = Data.StockPieces[pieceIndex].Quantity;
							if (checked(Data.ActivePieces[pieceIndex].Quantity - stockCount) >= count)
							{
								Data.WastePieces[pieceIndex].Quantity = count;
								float freeArea = 0f;
								// parts[1] is below the row and as wide as it. For a 1000x800
								// area, a 300x196 piece and count 3, it is 908x600 at (0, 200).
								parts[1].Width = (float)(count * (Data.ActivePieces[pieceIndex].Width + kerfWidth) - kerfWidth);
								parts[1].Height = (float)(area.Height - Data.ActivePieces[pieceIndex].Height - kerfWidth);
								parts[1].Weight = 0f;
								parts[1].Cost = (float)(Data.ActivePieces[pieceIndex].Height + kerfWidth);
								// parts[2] is the full-height strip right of the row. In the same
								// example it is 88x800 at (912, 0).
								parts[2].Width = (float)(area.Width - count * (Data.ActivePieces[pieceIndex].Width + kerfWidth));
								parts[2].Height = area.Height;
								parts[2].Weight = (float)(count * (Data.ActivePieces[pieceIndex].Width + kerfWidth));
								parts[2].Cost = 0f;
								if (leftoverRangeCheck == 0 | (parts[1].Width < leftoverRangeMin | parts[1].Width > leftoverRangeMax) & (parts[1].Height < leftoverRangeMin | parts[1].Height > leftoverRangeMax) & (parts[2].Width < leftoverRangeMin | parts[2].Width > leftoverRangeMax) & (parts[2].Height < leftoverRangeMin | parts[2].Height > leftoverRangeMax))
								{
									resultItems[0].Active = 0;
									resultItems[1].Active = 0;
									resultItems[2].Active = 0;
									resultItems[3].Active = 0;
									resultItems[4].Active = 0;
									resultItems[5].Active = 0;
									resultItems[6].Active = 0;
									resultItems[7].Active = 0;
									if (parts[1].Width >= minOffcutSize & parts[1].Height >= minOffcutSize)
									{
										resultItems[0].Active = 1;
										resultItems[0].Width = parts[1].Width;
										resultItems[0].Height = parts[1].Height;
										resultItems[0].X = parts[1].Weight;
										resultItems[0].Y = parts[1].Cost;
									}
									if (parts[2].Width >= minOffcutSize & parts[2].Height >= minOffcutSize)
									{
										resultItems[4].Active = 1;
										resultItems[4].Width = parts[2].Width;
										resultItems[4].Height = parts[2].Height;
										resultItems[4].X = parts[2].Weight;
										resultItems[4].Y = parts[2].Cost;
									}
									pieceHeight = sheetWidth + sheetHeight + pieceWidth;
									int placedCount = count;
									if (parts[1].Width < Data.RightPieces[0].Height | parts[1].Height < Data.RightPieces[0].Height)
									{
										freeArea = parts[1].Width * parts[1].Height;
									}
									if (parts[2].Width < Data.RightPieces[0].Height | parts[2].Height < Data.RightPieces[0].Height)
									{
										freeArea = freeArea + parts[2].Width * parts[2].Height;
									}
									float score = (float)(baseScore + count * sheetWidths[pieceIndex]);
									float used = usedArea + freeArea;
									// Same pruning test as the first placement.
									if (1f - used / (stock.Width * stock.Height) + score + 1E-07 >= targetRatio + tolerance & 1f - (checked((placedCount - bestCount) * countWeight) + freeArea) / (bounds.Width * bounds.Height) + 1E-07 >= bestRatio | Mode == 1f)
									{
										float previousArea = 0f;
										float lineArea = 0f;
										float fillTotal = 0f;
										for (i = 0; i <= 1999; i++)
										{
											if (mainLines[i].Quantity > 0)
											{
												mainLines[i].Quantity = 0;
											}
											else
											{
												break;
											}
										}
										Data.VerticalLines[2004].Quantity = 0;
										int lineCount = count;
										if (checked(Data.ActivePieces[pieceIndex].Quantity - stockCount) < lineCount)
										{
											lineCount = checked(Data.ActivePieces[pieceIndex].Quantity - stockCount);
										}
										leftTrim = lineCount;
										gridColumns = pieceIndex;
										if (lineCount > 0)
										{
											Data.VerticalLines[2004].Quantity = checked(Data.VerticalLines[2004].Quantity + 1);
											for (i = 0; i < lineCount; i++)
											{
												mainLines[i].Quantity = checked(pieceIndex + 1);
												// Entries step right by piece width plus kerf, with
												// StartSide 0 for the unrotated row.
												mainLines[i].X = (float)((Data.ActivePieces[pieceIndex].Width + kerfWidth) * i);
												mainLines[i].Y = 0f;
												mainLines[i].StartSide = 0;
											}
										}
										for (i = 0; i < lineCount; i++)
										{
											lineArea = (float)(lineArea + checked(Data.ActivePieces[mainLines[i].Quantity - 1].Width * Data.ActivePieces[mainLines[i].Quantity - 1].Height));
										}
										for (i = 0; i <= 1999; i++)
										{
											if (firstLines[i].Quantity > 0)
											{
												firstLines[i].Quantity = 0;
											}
											else
											{
												break;
											}
										}
										rightTrim = 0;
										rowSpacing = 0;
										sortColumnIndex = 0;
										sortDirection = 0;
										rotationCount = 0;
										seedValue = 0;
										iterationCount = 0;
										timeLimitSeconds = 0;
										if (checked(parts[1].Width >= Data.LeftPieces[Data.Trim - 1].Height & parts[1].Height >= Data.LeftPieces[Data.Trim - 1].Height & parts[1].Width * parts[1].Height >= Data.TopPieces[Data.Trim - 1].Width * Data.TopPieces[Data.Trim - 1].Height))
										{
											fillArea = ComputeBestFill(parts[1], stock, targetRatio, used, score, tolerance);
											fillTotal = fillTotal + fillArea;
											resultItems[0] = bestItems[0];
											resultItems[1] = bestItems[1];
											resultItems[2] = bestItems[2];
											resultItems[3] = bestItems[3];
											rightTrim = bottomTrim;
											rowSpacing = borderWidth;
											sortColumnIndex = kerfWidth2;
											sortDirection = borderHeight;
											rotationCount = patternCount;
											seedValue = selectedPatternIndex;
											iterationCount = maxSheets;
											timeLimitSeconds = maxPieces;
											for (i = 0; i <= 1999; i++)
											{
												if (Data.ShortLines[i].Quantity > 0)
												{
													placedCount = checked(placedCount + 1);
													firstLines[i] = Data.ShortLines[i];
													checked
													{
														Data.WastePieces[firstLines[i].Quantity - 1].Quantity = Data.WastePieces[firstLines[i].Quantity - 1].Quantity + 1;
													}
													score = (float)(score + sheetWidths[checked(firstLines[i].Quantity - 1)]);
												}
												else
												{
													break;
												}
											}
										}
										for (i = 0; i <= 1999; i++)
										{
											if (secondLines[i].Quantity > 0)
											{
												secondLines[i].Quantity = 0;
											}
											else
											{
												break;
											}
										}
										used = used + parts[1].Width * parts[1].Height - fillArea;
										freeArea = freeArea + parts[1].Width * parts[1].Height - fillArea;
										// Second pruning test, now counting the uncovered part of
										// parts[1] as used.
										if (1f - used / (stock.Width * stock.Height) + score + 1E-07 >= targetRatio + tolerance & 1f - (checked((placedCount - bestCount) * countWeight) + freeArea) / (bounds.Width * bounds.Height) + 1E-07 >= bestRatio | Mode == 1f)
										{
											if (checked(parts[2].Width >= Data.LeftPieces[Data.Trim - 1].Height & parts[2].Height >= Data.LeftPieces[Data.Trim - 1].Height & parts[2].Width * parts[2].Height >= Data.TopPieces[Data.Trim - 1].Width * Data.TopPieces[Data.Trim - 1].Height))
											{
												fillTotal = fillTotal + ComputeBestFill(parts[2], stock, targetRatio, used, score, tolerance);
												resultItems[4] = bestItems[0];
												resultItems[5] = bestItems[1];
												resultItems[6] = bestItems[2];
												resultItems[7] = bestItems[3];
												for (i = 0; i <= 1999; i++)
												{
													if (Data.ShortLines[i].Quantity > 0)
													{
														placedCount = checked(placedCount + 1);
														secondLines[i] = Data.ShortLines[i];
														checked
														{
															Data.WastePieces[secondLines[i].Quantity - 1].Quantity = Data.WastePieces[secondLines[i].Quantity - 1].Quantity + 1;
														}
													}
													else
													{
														break;
													}
												}
											}
										}
										float total = previousArea + lineArea + baseArea + fillTotal;
										float totalRatio = total / (bounds.Width * bounds.Height);
										float weightedRatio = (checked((bestCount - placedCount) * countWeight) + total) / (bounds.Width * bounds.Height);
										float edgeArea = 0f;
										int edgeCount = 0;
										for (i = 0; i <= 7; i++)
										{
											if (resultItems[i].Active == 1)
											{
												edgeArea = edgeArea + resultItems[i].Width * resultItems[i].Height;
												edgeCount = checked(edgeCount + 1);
											}
										}
										float edgeScore = edgeArea / (bounds.Width * bounds.Height) / 2f;
										if (Mode == 0f)
										{
											edgeScore = 0f;
											bestEdgeScore = 0f;
										}
										// Same acceptance rule, applied to the last placement
										// tried for this piece type.
										if (weightedRatio + edgeScore > bestRatio + bestEdgeScore | weightedRatio + edgeScore == bestRatio + bestEdgeScore & edgeArea > bestEdgeArea | weightedRatio + edgeScore == bestRatio + bestEdgeScore & edgeArea == bestEdgeArea & edgeCount < bestEdgeCount)
										{
											bestEdgeScore = edgeScore;
											bestCount = placedCount;
											bestEdgeArea = edgeArea;
											bestEdgeCount = edgeCount;
											for (i = 0; i <= 7; i++)
											{
												cutResults[i] = resultItems[i];
											}
											// Data.Kerf takes the winner's piece count here as
											// well.
											Data.Kerf = bestCount;
											bestRatio = totalRatio;
											result = total;
											for (i = 0; i <= 1999; i++)
											{
												if (Data.VerticalLines[i].Quantity > 0)
												{
													Data.VerticalLines[i].Quantity = 0;
												}
												else
												{
													break;
												}
											}
											int offset = 0;
											for (i = 0; i <= 1999; i++)
											{
												if (mainLines[i].Quantity > 0)
												{
													Data.VerticalLines[i] = mainLines[i];
												}
												else
												{
													offset = i;
													break;
												}
											}
											for (i = 0; i <= 1999; i++)
											{
												if (firstLines[i].Quantity > 0)
												{
													Data.VerticalLines[checked(i + offset)] = firstLines[i];
												}
												else
												{
													offset = checked(offset + i);
													break;
												}
											}
											for (i = 0; i <= 1999; i++)
											{
												if (secondLines[i].Quantity > 0)
												{
													Data.VerticalLines[checked(i + offset)] = secondLines[i];
												}
												else
												{
													offset = checked(offset + i);
													break;
												}
											}
										}
									}
								}
							}
						}
					}
				}
			}
			// Returns the winner's covered area. The cutResults and Data.VerticalLines written by
			// the last accepted candidate are the matching layout.
			return result;
		}
	}
}
