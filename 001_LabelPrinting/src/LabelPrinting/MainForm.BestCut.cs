/*
 * Picks one piece type and grid layout to cut from a single rectangle, scoring each candidate by
 * the number of pieces it places, their area and the leftover strips it leaves. A first pass tries
 * entries of RightPieces in their stored orientation. Unless Data.RotationLocked is set, a second
 * pass tries UnrotatedPieces turned a quarter turn. Each candidate that scores higher overwrites
 * shared form state: the placements in Data.LongLines and up to two leftover rectangles in
 * candidateItems, which are read together with the returned used area. When bestWasteArea is above
 * zero no search runs.
 */
using System;
using System.Windows.Forms;
using System.Runtime.CompilerServices;
namespace LabelPrinting
{
	internal partial class MainForm : System.Windows.Forms.Form
	{
		/// <summary>
		/// Returns the total piece area of the accepted layout, or 0 when nothing was accepted or
		/// the search was skipped; the layout itself is left in Data.LongLines and candidateItems.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private float FindBestCut(CutPlanner.Engine.CutData.PartInfo part)
		{
			CutPlanner.Engine.CutData.RectMargins area = default(CutPlanner.Engine.CutData.RectMargins);
			// Both leftover slots start inactive so stale rectangles from an earlier call never
			// survive; each accepted candidate below sets them again.
			this.candidateItems[1].Active = 0;
			this.candidateItems[0].Active = 0;
			// Before any layout is chosen, the whole part counts as one leftover when both sides
			// reach minOffcutSize, positioned at the part's Weight and Cost fields used as
			// coordinates.
			if (part.Width >= this.minOffcutSize & part.Height >= this.minOffcutSize)
			{
				this.candidateItems[0].Active = 1;
				this.candidateItems[0].Width = part.Width;
				this.candidateItems[0].Height = part.Height;
				this.candidateItems[0].X = part.Weight;
				this.candidateItems[0].Y = part.Cost;
			}
			float usedArea = 0f;
			// The negated test also runs the search when bestWasteArea is NaN, not only when it is
			// zero or negative.
			if (!(this.bestWasteArea > 0))
			{
				float bestRatio = 0f;
				usedArea = 0f;
				float bestEdgeScore = 0f;
				// A checked cast throws OverflowException if the rounded scale does not fit in an
				// int.
				int valueScale = checked((int)System.Math.Round((double)this.sheetValueScale));
				// Starts far above any realistic count so the first candidate's (bestCount -
				// count) term is large; after each acceptance it holds that candidate's count.
				int bestCount = 10000;
				CutPlanner.Engine.CutData.PartInfo sheet = part;
				area.Width = sheet.Width;
				area.Height = sheet.Height;
				float originX;
				float originY;
				// With pieceCount equal to 2 placements are measured from (0,0); otherwise they
				// are offset by the part's own position.
				if (this.pieceCount == 2)
				{
					originX = 0f;
					originY = 0f;
				}
				else
				{
					originX = sheet.Weight;
					originY = sheet.Cost;
				}
				// Clears earlier placements, stopping at the first entry whose Quantity is not
				// positive, so placements must stay packed from index 0; the writers below keep
				// that rule.
				for (int line = 0; line <= 1999; line++)
				{
					if (this.Data.LongLines[line].Quantity > 0)
					{
						this.Data.LongLines[line].Quantity = 0;
					}
					else
					{
						break;
					}
				}
				// A zero or negative side skips both passes, which also keeps the divisions by
				// sheet area below away from zero.
				if (area.Width > 0f & area.Height > 0f)
				{
					int lastRight = this.Data.Trim - 1;
					for (int i = 0; i <= lastRight; i++)
					{
						if (this.Data.Gap == 0)
						{
							break;
						}
						int pieceIndex = this.Data.RightPieces[i].Id - 1;
						// The loop ends at the first entry taller than the area, so entries after
						// it are never tried, even shorter ones.
						if (this.Data.RightPieces[i].Height > area.Height)
						{
							break;
						}
						var piece = this.Data.ActivePieces[pieceIndex];
						if (piece.Width <= area.Width & piece.Height <= area.Height & piece.Quantity > 0)
						{
							// Adding one kerf to both sides counts n pieces with n-1 kerfs between
							// them; e.g. height 100, kerf 3, piece 30 gives Int(103/33) = 3 rows.
							int rows = checked((int)System.Math.Round((double)Microsoft.VisualBasic.Conversion.Int((area.Height + this.kerfWidth) / (piece.Height + this.kerfWidth))));
							int columns = checked((int)System.Math.Round((double)Microsoft.VisualBasic.Conversion.Int((area.Width + this.kerfWidth) / (piece.Width + this.kerfWidth))));
							// The same example leaves 103 mod 33 = 4, which equals 100 - 3*30 -
							// 2*3, the strip left beside the rows.
							int restHeight = checked((int)System.Math.Round((double)((area.Height + this.kerfWidth) % (piece.Height + this.kerfWidth))));
							int restWidth = checked((int)System.Math.Round((double)((area.Width + this.kerfWidth) % (piece.Width + this.kerfWidth))));
							// When the leftover falls inside the configured range, one row or
							// column is dropped, widening that leftover.
							if (this.leftoverRangeCheck == 1 & restHeight >= this.leftoverRangeMin & restHeight <= this.leftoverRangeMax)
							{
								rows--;
							}
							if (this.leftoverRangeCheck == 1 & restWidth >= this.leftoverRangeMin & restWidth <= this.leftoverRangeMax)
							{
								columns--;
							}
							if (columns > 0 & rows > 0)
							{
								float pieceArea = 0f;
								// Pieces already counted in StockPieces and WastePieces, plus
								// bottomTrim for the one index equal to borderWidth, are
								// subtracted from the required quantity.
								int placed = this.Data.StockPieces[pieceIndex].Quantity + this.Data.WastePieces[pieceIndex].Quantity;
								if (pieceIndex == this.borderWidth)
								{
									placed += this.bottomTrim;
								}
								if (placed < piece.Quantity)
								{
									// A grid larger than the remaining need is cut down: with 3
									// rows, 4 columns and 7 still needed, count is 7 and columns
									// become Floor(7/3) = 2.
									int count = checked(columns * rows);
									if (count > piece.Quantity - placed)
									{
										count = piece.Quantity - placed;
										if (System.Math.Floor((double)count / (double)rows) >= 1.0)
										{
											columns = checked((int)System.Math.Round(System.Math.Floor((double)count / (double)rows)));
											restWidth = checked((int)System.Math.Round((double)(area.Width - (piece.Width + this.kerfWidth) * columns)));
										}
										else
										{
											// When fewer pieces remain than one full column, they
											// are laid out as a single column of count rows.
											rows = count;
											columns = 1;
											restHeight = checked((int)System.Math.Round((double)(area.Height - (piece.Height + this.kerfWidth) * rows)));
											restWidth = checked((int)System.Math.Round((double)(area.Width - (piece.Width + this.kerfWidth))));
										}
									}
									if (rows > 0)
									{
										for (int k = 0; k <= count - 1; k++)
										{
											pieceArea += piece.Width * piece.Height;
										}
									}
									float ratio = pieceArea / (sheet.Width * sheet.Height);
									// Fewer pieces than the current best add (bestCount - count) *
									// valueScale to the area term, both divided by the sheet area.
									float score = (checked((bestCount - count) * valueScale) + pieceArea) / (sheet.Width * sheet.Height);
									float edgeScore = 0f;
									// A usable strip across the full width is scored first; the
									// strip beside the rows counts only with it, using the height
									// left above that strip, otherwise a full-height side strip is
									// scored alone.
									if (restHeight >= this.minOffcutSize & area.Width > this.minOffcutSize)
									{
										edgeScore += area.Width * restHeight;
										if (restWidth >= this.minOffcutSize & area.Height - restHeight > this.minOffcutSize)
										{
											edgeScore += (area.Height - restHeight) * restWidth;
										}
									}
									else if (restWidth >= this.minOffcutSize & area.Height > this.minOffcutSize)
									{
										edgeScore += area.Height * restWidth;
									}
									// Leftover area is divided by the sheet area and by 3, so it
									// weighs less than placed area.
									edgeScore = edgeScore / (sheet.Width * sheet.Height) / 3f;
									// With Mode 0 leftover strips add nothing and the comparison
									// uses the placement score alone.
									if (this.Mode == 0f)
									{
										edgeScore = 0f;
										bestEdgeScore = 0f;
									}
									// The sum is compared with the stored ratio plus edge score of
									// the best so far, and the count must stay below
									// Data.MaxWidth.
									if (score + edgeScore > bestRatio + bestEdgeScore & count <= this.Data.MaxWidth - 1)
									{
										bestCount = count;
										bestRatio = ratio;
										usedArea = pieceArea;
										bestEdgeScore = edgeScore;
										// Leftovers saved here match the ones just scored: slot 0
										// is the strip past the last row, slot 1 the strip past
										// the last column.
										if (restHeight >= this.minOffcutSize & area.Width > this.minOffcutSize)
										{
											this.candidateItems[0].Active = 1;
											this.candidateItems[0].Width = area.Width;
											this.candidateItems[0].Height = restHeight;
											this.candidateItems[0].X = originX;
											this.candidateItems[0].Y = originY + rows * (piece.Height + this.kerfWidth);
											if (restWidth >= this.minOffcutSize & area.Height - restHeight > this.minOffcutSize)
											{
												this.candidateItems[1].Active = 1;
												this.candidateItems[1].Width = restWidth;
												this.candidateItems[1].Height = area.Height - restHeight;
												this.candidateItems[1].X = originX + columns * (piece.Width + this.kerfWidth);
												this.candidateItems[1].Y = originY;
											}
											else
											{
												this.candidateItems[1].Active = 0;
											}
										}
										else
										{
											this.candidateItems[0].Active = 0;
											if (restWidth >= this.minOffcutSize & area.Height > this.minOffcutSize)
											{
												this.candidateItems[1].Active = 1;
												this.candidateItems[1].Width = restWidth;
												this.candidateItems[1].Height = area.Height;
												this.candidateItems[1].X = originX + columns * (piece.Width + this.kerfWidth);
												this.candidateItems[1].Y = originY;
											}
											else
											{
												this.candidateItems[1].Active = 0;
											}
										}
										// Placements of the previously accepted candidate are
										// wiped before the new ones are written.
										for (int line = 0; line <= 1999; line++)
										{
											if (this.Data.LongLines[line].Quantity > 0)
											{
												this.Data.LongLines[line].Quantity = 0;
											}
											else
											{
												break;
											}
										}
										int lineIndex = 0;
										// Filled column by column; Quantity holds the 1-based
										// piece index and the count check stops writing once every
										// counted piece is placed.
										for (int column = 0; column <= columns - 1; column++)
										{
											for (int row = 0; row <= rows - 1; row++)
											{
												if (count > 0)
												{
													this.Data.LongLines[lineIndex].Quantity = pieceIndex + 1;
													this.Data.LongLines[lineIndex].X = originX + (piece.Width + this.kerfWidth) * column;
													this.Data.LongLines[lineIndex].Y = originY + (piece.Height + this.kerfWidth) * row;
													// StartSide 0 marks the stored orientation; the
													// rotated pass writes 1.
													this.Data.LongLines[lineIndex].StartSide = 0;
													count--;
													lineIndex++;
												}
											}
										}
									}
								}
							}
						}
					}
				}
				// The second pass repeats the first with piece width and height swapped, for
				// pieces whose CanRotate is set.
				if (area.Width > 0f & area.Height > 0f & this.Data.RotationLocked == 0)
				{
					int lastUnrotated = this.Data.Trim - 1;
					for (int i = 0; i <= lastUnrotated; i++)
					{
						if (this.Data.Gap == 0)
						{
							break;
						}
						int pieceIndex = this.Data.UnrotatedPieces[i].Id - 1;
						// Setting i past the bound ends the loop after this iteration; the current
						// entry is still evaluated.
						if (this.Data.UnrotatedPieces[i].Width > area.Height && this.Data.UnrotatedPieces[pieceIndex].CanRotate)
						{
							i = this.Data.Trim + 1;
						}
						var piece = this.Data.ActivePieces[pieceIndex];
						if (piece.CanRotate && (piece.Height <= area.Width & piece.Width <= area.Height & piece.Quantity > 0))
						{
							// Rows now divide the area height by the piece width and columns
							// divide the width by the piece height.
							int rows = checked((int)System.Math.Round((double)Microsoft.VisualBasic.Conversion.Int((area.Height + this.kerfWidth) / (piece.Width + this.kerfWidth))));
							int columns = checked((int)System.Math.Round((double)Microsoft.VisualBasic.Conversion.Int((area.Width + this.kerfWidth) / (piece.Height + this.kerfWidth))));
							int restHeight = checked((int)System.Math.Round((double)((area.Height + this.kerfWidth) % (piece.Width + this.kerfWidth))));
							int restWidth = checked((int)System.Math.Round((double)((area.Width + this.kerfWidth) % (piece.Height + this.kerfWidth))));
							if (this.leftoverRangeCheck == 1 & restHeight >= this.leftoverRangeMin & restHeight <= this.leftoverRangeMax)
							{
								rows--;
							}
							if (this.leftoverRangeCheck == 1 & restWidth >= this.leftoverRangeMin & restWidth <= this.leftoverRangeMax)
							{
								columns--;
							}
							if (columns > 0 & rows > 0)
							{
								float pieceArea = 0f;
								int placed = this.Data.StockPieces[pieceIndex].Quantity + this.Data.WastePieces[pieceIndex].Quantity;
								if (pieceIndex == this.borderWidth)
								{
									placed += this.bottomTrim;
								}
								if (placed < piece.Quantity)
								{
									int count = checked(columns * rows);
									if (count > piece.Quantity - placed)
									{
										count = piece.Quantity - placed;
										if (System.Math.Floor((double)count / (double)rows) >= 1.0)
										{
											columns = checked((int)System.Math.Round(System.Math.Floor((double)count / (double)rows)));
											restWidth = checked((int)System.Math.Round((double)(area.Width - (piece.Height + this.kerfWidth) * columns)));
										}
										else
										{
											rows = count;
											columns = 1;
											restHeight = checked((int)System.Math.Round((double)(area.Height - (piece.Width + this.kerfWidth) * rows)));
											restWidth = checked((int)System.Math.Round((double)(area.Width - (piece.Height + this.kerfWidth))));
										}
									}
									if (rows > 0)
									{
										for (int k = 0; k <= count - 1; k++)
										{
											pieceArea += piece.Width * piece.Height;
										}
									}
									float ratio = pieceArea / (sheet.Width * sheet.Height);
									float score = (checked((bestCount - count) * valueScale) + pieceArea) / (sheet.Width * sheet.Height);
									float edgeScore = 0f;
									if (restHeight >= this.minOffcutSize & area.Width > this.minOffcutSize)
									{
										edgeScore += area.Width * restHeight;
										if (restWidth >= this.minOffcutSize & area.Height - restHeight > this.minOffcutSize)
										{
											edgeScore += (area.Height - restHeight) * restWidth;
										}
									}
									else if (restWidth >= this.minOffcutSize & area.Height > this.minOffcutSize)
									{
										edgeScore += area.Height * restWidth;
									}
									edgeScore = edgeScore / (sheet.Width * sheet.Height) / 3f;
									if (this.Mode == 0f)
									{
										edgeScore = 0f;
										bestEdgeScore = 0f;
									}
									// A rotated candidate must beat the best score from both
									// passes, so it can replace an unrotated layout.
									if (score + edgeScore > bestRatio + bestEdgeScore & count <= this.Data.MaxWidth - 1)
									{
										bestCount = count;
										bestRatio = ratio;
										usedArea = pieceArea;
										bestEdgeScore = edgeScore;
										if (restHeight >= this.minOffcutSize & area.Width > this.minOffcutSize)
										{
											this.candidateItems[0].Active = 1;
											this.candidateItems[0].Width = area.Width;
											this.candidateItems[0].Height = restHeight;
											this.candidateItems[0].X = originX;
											// Strip positions use the rotated step sizes: piece
											// width plus kerf down the rows, piece height plus
											// kerf across the columns.
											this.candidateItems[0].Y = originY + rows * (piece.Width + this.kerfWidth);
											if (restWidth >= this.minOffcutSize & area.Height - restHeight > this.minOffcutSize)
											{
												this.candidateItems[1].Active = 1;
												this.candidateItems[1].Width = restWidth;
												this.candidateItems[1].Height = area.Height - restHeight;
												this.candidateItems[1].X = originX + columns * (piece.Height + this.kerfWidth);
												this.candidateItems[1].Y = originY;
											}
											else
											{
												this.candidateItems[1].Active = 0;
											}
										}
										else
										{
											this.candidateItems[0].Active = 0;
											if (restWidth >= this.minOffcutSize & area.Height > this.minOffcutSize)
											{
												this.candidateItems[1].Active = 1;
												this.candidateItems[1].Width = restWidth;
												this.candidateItems[1].Height = area.Height;
												this.candidateItems[1].X = originX + columns * (piece.Height + this.kerfWidth);
												this.candidateItems[1].Y = originY;
											}
											else
											{
												this.candidateItems[1].Active = 0;
											}
										}
										for (int line = 0; line <= 1999; line++)
										{
											if (this.Data.LongLines[line].Quantity > 0)
											{
												this.Data.LongLines[line].Quantity = 0;
											}
											else
											{
												break;
											}
										}
										int lineIndex = 0;
										for (int column = 0; column <= columns - 1; column++)
										{
											for (int row = 0; row <= rows - 1; row++)
											{
												if (count > 0)
												{
													this.Data.LongLines[lineIndex].Quantity = pieceIndex + 1;
													this.Data.LongLines[lineIndex].X = originX + (piece.Height + this.kerfWidth) * column;
													this.Data.LongLines[lineIndex].Y = originY + (piece.Width + this.kerfWidth) * row;
													this.Data.LongLines[lineIndex].StartSide = 1;
													count--;
													lineIndex++;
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
			// Zero also comes back when bestWasteArea is above zero, with only the starting
			// leftover in candidateItems[0].
			return usedArea;
		}
	}
}
