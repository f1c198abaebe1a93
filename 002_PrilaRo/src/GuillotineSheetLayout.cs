/*
 * Adds guillotine rules to strip nesting: it tracks the skyline and used area, commits placed
 * rectangles inside an active band into part coordinates, and turns a snapshot of candidate
 * rectangles into cut-off pieces. Three IntVector states support trial, store and restore steps.
 * Initialize runs base.Solve and, on success, derives minimum remnant units. ValidateLayout checks
 * that no placed part or cut-off crosses a cut line, and that every edge of each placed part lies
 * on the sheet border or on a cut covering it, selecting each part's sheet before its edges are
 * checked.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace PrilaRo
{
    [ComVisible(false)]
    public class GuillotineSheetLayout : StripNesting
    {
		private int edgeTolerance = 6;

		private PartCollection cutOffParts;

		// indexes of the committed parts
		protected IntVector committedParts = new IntVector();

		/// <summary>
		/// Copied into candidateSnapshot when placements are committed, then emitted as cut-off
		/// pieces by DrawCandidateParts.
		/// </summary>
		protected List<PlacementRectangle> CandidateParts = new List<PlacementRectangle>();

		/// <summary>
		/// StoreTrialState copies trialState into storedState, and RestoreTrialState copies
		/// storedState into activeState rather than back into trialState.
		/// </summary>
		private IntVector trialState = new IntVector();

		private IntVector storedState = new IntVector();

		protected IntVector activeState = new IntVector();
		
		protected SegmentCollection extraSegments = new SegmentCollection();
		protected PartCollection extraParts = new PartCollection();

		protected LinearLayoutOptimizer linearOptimizer = new LinearLayoutOptimizer();

		protected bool IsCompleted;

		protected int PartLimit;
        protected double SheetLength;
		protected double UsedLength;
		protected double MaxLength;
		protected bool IsLocked;
		protected int MinPartY;
		protected int CurrentPass;
		protected bool IsDirty;
		protected SegmentCollection sheet;
		protected CutLineNode rootCut;
		protected CutLineNode currentCut;
		protected CutLineNode previousCut;
		protected PlacementRectangle[] candidateSnapshot;
		protected int MinWidthUnits;
		protected int MinHeightUnits;
		protected int CutIndex;
		protected IntVector partStack;


		/// <summary>
		/// Outside the Normal cut mode, sizes are converted to grid units with Math.Round, which
		/// rounds halves to even: 25 / 10 = 2.5 gives 2, while 35 / 10 gives 4.
		/// </summary>
		private void UpdateMinimumUnits()
		{
			if (GetCutMode() != CutMode.Normal)
			{
				MinWidthUnits = (int)Math.Round(GetMinRemnantSize() / gridUnit);
				MinHeightUnits = (int)Math.Round(GetReservedSize() / gridUnit);
				return;
			}
			MinWidthUnits = 0;
			MinHeightUnits = 0;
		}
		protected override void ResetState()
		{
			// Beyond the base reset, all three state vectors are emptied.
			base.ResetState();
			trialState.Clear();
			activeState.Clear();
			storedState.Clear();
		}

		protected override void ExtendSkyline()
		{
			// Every column under the current rectangle is raised to its top edge; a rectangle at x
			// = 3, width 2, y = 10, height 5 sets skyline[3] and skyline[4] to 15.
			int num = currentRect.positionY + currentRect.height;
			for (int i = currentRect.positionX + currentRect.width - 1; i >= currentRect.positionX; i--)
			{
				skyline[i] = num;
			}
			if (num > usedHeight)
			{
				usedHeight = num;
			}
		}

		protected override void AddUsedLength()
		{
			base.AddUsedLength();
			// Accumulates area in square grid units, kept in step with RemoveUsedLength.
			UsedLength += (double)currentRect.GetArea();
		}
		protected override void RemoveUsedLength()
		{
			base.RemoveUsedLength();
			UsedLength -= (double)currentRect.GetArea();
		}

		protected void FlushCurrentCut()
		{
			// The copy is taken before the current cut's children are detached, so the next cut
			// starts empty.
			previousCut.CopyFrom(currentCut);
			currentCut.SetSecondChild(null);
			currentCut.SetFirstChild(null);
		}

		/// <summary>
		/// Applies the positions of the placed parts within the active area.
		/// </summary>
		protected virtual void CommitPlacements()
		{
			// Rebuilt on every commit, so it lists only the parts committed this time.
			committedParts.SetCount(0);
			for (int i = 0; i < GetParts().GetCount(); i++)
			{
				PlacementRectangle gclass = rectangles[i];
				if (gclass.isPlaced)
				{
					if (IsWithinActiveArea(gclass))
					{
						Piece gclass2 = (Piece)GetParts().GetItem(i);	// part shape
						// The piece is reset to its original rotation, positioned from grid
						// coordinates, and then toggled only if the rectangle is rotated.
						if (originalRotation[i] != gclass2.IsRotated())
						{
							gclass2.ToggleRotation();
						}

						gclass2.SetX((double)gclass.positionX * gridUnit);
						gclass2.SetY((double)gclass.positionY * gridUnit);
						if (gclass.IsRotated())
						{
							gclass2.ToggleRotation();
						}

						committedParts.Add(i);

						gclass2.SetCutLayout(BuildKey(gclass.positionX, gclass.positionY, gclass.width, gclass.height));
					}
                }
            }

			// After the commit, the cut is flushed, the candidates are snapshotted and the trial
			// state is stored, in that order.
			FlushCurrentCut();
			SnapshotCandidateParts();
			StoreTrialState();
		}

		protected void StoreTrialState()
		{
			storedState.AssignFrom(trialState);
		}
		protected void RestoreTrialState()
		{
			activeState.AssignFrom(storedState);
		}
		protected void SnapshotCandidateParts()
		{
			// A fresh array, so later changes to CandidateParts do not alter the snapshot, though
			// the rectangles themselves are shared.
			candidateSnapshot = new PlacementRectangle[CandidateParts.Count];
			for (int i = 0; i < CandidateParts.Count; i++)
			{
				candidateSnapshot[i] = CandidateParts[i];
			}
		}

		/// <summary>
		/// Generates a shape instance for each candidate part.
		/// </summary>
		/// <param name="sheetIndex">Sheet</param>
		/// <param name="offsetY">Margin</param>
		protected void DrawCandidateParts(int sheetIndex, double offsetY)
		{
			// Nothing is drawn unless both a cut-off list and a snapshot exist; each piece is
			// fixed in rotation, shifted down by offsetY, and given a 1-based id from the list
			// count.
			if (GetCutOffParts() != null && candidateSnapshot != null)
			{
				for (int i = 0; i < candidateSnapshot.Length; i++)
				{
					PlacementRectangle gclass = candidateSnapshot[i];
					Piece gclass2 = new Piece((double)gclass.width * gridUnit, (double)gclass.height * gridUnit);
					gclass2.SetX((double)gclass.positionX * gridUnit);
					gclass2.SetY((double)gclass.positionY * gridUnit - offsetY);
					gclass2.SetRotatable(false);
					gclass2.SetSheetIndex(sheetIndex);
					gclass2.SetPlaced(true);
					GetCutOffParts().Add(gclass2);
					gclass2.SetId(GetCutOffParts().GetCount().ToString());
				}
			}
		}
		protected void UnmarkPlacedParts()
		{
			// Marks each committed rectangle placed again, lowering unplacedCount only for those
			// not already placed, so a repeat call does not double-count.
			for (int i = 0; i < committedParts.GetCount(); i++)
			{
				int num = committedParts.Values[i];
				PlacementRectangle gclass = rectangles[num];
				if (!gclass.isPlaced)
				{
					gclass.isPlaced = true;
					unplacedCount--;
				}
			}
		}
		protected bool IsWithinActiveArea(PlacementRectangle rectangle)
		{
			// The band is y ≥ MinPartY with x from GetStripStart inclusive to GetStripEnd
			// exclusive.
			return rectangle.positionY >= MinPartY && rectangle.positionX >= GetStripStart() && rectangle.positionX < GetStripEnd();
		}
		protected void RestorePartsInArea()
		{
			// Every placed rectangle in the band goes through ResetPosition and is counted as
			// unplaced again.
			for (int i = 0; i < rectangles.Length; i++)
			{
				PlacementRectangle gclass = rectangles[i];
				if (gclass.isPlaced && IsWithinActiveArea(gclass))
				{
					gclass.ResetPosition();
					unplacedCount++;
				}
			}
		}
		protected bool Initialize()
		{
			CurrentPass = 0;
			MinPartY = 0;
			// Pass and band floor are reset before solving; the minimum units are updated only
			// when base.Solve succeeds.
			if (base.Solve())
			{
				UpdateMinimumUnits();
				return true;
			}
			return false;
		}
		private bool HasCoveringCut(CutGeometry geometry, bool vertical, int sheetIndex, double x1, double y1, double x2, double y2)
		{
			int num = 0;
			int num2;
			// Sheet index −1 scans the lines of all sheets through GetLineOverall; any other value
			// scans that sheet only.
			if (sheetIndex == -1)
			{
				num2 = geometry.GetTotalLineCount();
			}
			else
			{
				num2 = geometry.GetLineCount(sheetIndex);
			}
			for (int i = 0; i < num2; i++)
			{
				double num3;
				double num4;
				double num5;
				double num6;
				if (sheetIndex == -1)
				{
					geometry.GetLineOverall(i, out num, out num3, out num4, out num5, out num6);
				}
				else
				{
					geometry.GetLine(sheetIndex, i, out num3, out num4, out num5, out num6);
				}
				// A line is vertical when its x ends agree within 0.0001.
				bool flag = MathUtil.AlmostEqualsWithin(num3, num5, 0.0001);
				if (vertical == flag)
				{
					if (flag)
					{
						// A covering cut shares the edge's axis and coordinate and spans it within
						// 0.0001; for example, the edge x = 50, y 10..30 is covered by a line at x
						// = 50 running from y = 0 to y = 40.
						if (MathUtil.AlmostEqualsWithin(x1, num3, 0.0001) && y1 + 0.0001 >= num4 && y2 <= num6 + 0.0001)
						{
							return true;
						}
					}
					else
					{
						if (MathUtil.AlmostEqualsWithin(y1, num4, 0.0001) && x1 + 0.0001 >= num3 && x2 <= num5 + 0.0001)
						{
							return true;
						}
					}
				}
			}
			return false;
		}
		private bool CheckEdgeOnCut(int sheetIndex, double x1, double y1, double x2, double y2, string side)
		{
			bool flag;
			double num;
			// Vertical edges on x = 0 or on the sheet width pass at once; horizontal edges use y =
			// 0 or a height taken from the current sheet, or from the sheet list when any sheet is
			// selected.
			if (flag = MathUtil.AlmostEqualsWithin(x1, x2, 0.0001))
			{
				if (MathUtil.AlmostEqualsWithin(x1, 0.0, 0.0001) || MathUtil.AlmostEqualsWithin(x2, GetSheets().GetWidth(), 0.0001))
				{
					return true;
				}
			}
			else
			{
				num = GetCurrentSheet().GetHeight();
				if (GetSheets().CountSelected() > 0)
				{
					num = GetSheets().GetHeight();
				}
				if (MathUtil.AlmostEqualsWithin(y1, 0.0, 0.0001) || MathUtil.AlmostEqualsWithin(y2, num, 0.0001))
				{
					return true;
				}
			}

			if (HasCoveringCut(GetSheet().GetOutput(), flag, sheetIndex, x1, y1, x2, y2))
			{
				return true;
			}

			// On failure, errorMessage names the side and coordinates, and ValidateLayout later
			// wraps it.
			errorMessage = string.Format("{4} side: X1={0}; X2={1}; Y1={2}; Y2={3}", x1, x2, y1, y2, side);
			return false;
		}
		private bool CheckPartCuts(int partIndex, Piece piece, CutGeometry geometry, string partKind, string cutKind)
		{
			// Checks only cut lines on the piece's own sheet and stops at the first one
			// PieceIntersects reports; an empty or null id falls back to the list index.
			int num = geometry.GetLineCount(piece.GetSheetIndex());
			string text = piece.GetId();
			if (text == null || text == string.Empty)
			{
				text = partIndex.ToString();
			}
			for (int i = 0; i < num; i++)
			{
				double x1;
				double y1;
				double x2;
				double y2;
				geometry.GetLine(piece.GetSheetIndex(), i, out x1, out y1, out x2, out y2);
				if (PieceIntersects(piece, piece.GetSheetIndex(), x1, y1, x2, y2))
				{
					errorMessage = string.Format("{0} part {1} and guillotine {4} cut intersection error. Sheet: {2}; Cut: {3}.\n X1={5}; Y1={6}; X2={7}; Y2={8}\n Please contact the vender.", new object[]
						{
							partKind,
							text,
							piece.GetSheetIndex(),
							i,
							cutKind,
							x1,
							y1,
							x2,
							y2
						});

                    return false;
				}
			}
			return true;
		}


		protected override bool ValidateLayout()
		{
			// Order matters: base checks, then placed parts against cuts, then cut-offs against
			// cuts, and finally edge coverage.
			if (!base.ValidateLayout())
			{
				return false;
			}
			for (int i = 0; i < GetParts().GetCount(); i++)
			{
				Piece @class = (Piece)GetParts().GetItem(i);
				if (@class.IsPlaced() && !CheckPartCuts(i, @class, GetSheet().GetOutput(), "Actual", "Regular"))
				{
					return false;
				}
			}
			if (GetCutOffParts() != null)
			{
				for (int i = 0; i < GetCutOffParts().GetCount(); i++)
				{
					Piece cutOffPiece = (Piece)GetCutOffParts().GetItem(i);
					if (!CheckPartCuts(i, cutOffPiece, GetSheet().GetOutput(), "Cut-off", "Regular"))
					{
						return false;
					}
				}
			}
			string partId = string.Empty;
			for (int i = 0; i < GetParts().GetCount(); i++)
			{
				Piece @class = (Piece)GetParts().GetItem(i);
				if (@class.IsPlaced())
				{
					// The part's sheet is selected before its edges are checked, because
					// CheckEdgeOnCut reads the current sheet's height.
					if (GetSheets().CountSelected() > 0)
					{
						GetSheets().SelectIndex(@class.GetSheetIndex());
						SelectSheet(GetSheets().GetSelectedIndex());
					}
					else
					{
						SelectSheet(@class.GetSheetIndex());
					}
					// Sides are checked left, top, right, bottom, and the first failing side stops
					// the rest.
					if (!CheckEdgeOnCut(@class.GetSheetIndex(), @class.GetX(), @class.GetY(), @class.GetX(), @class.GetY() + @class.GetHeight(), "left") || !CheckEdgeOnCut(@class.GetSheetIndex(), @class.GetX(), @class.GetY() + @class.GetHeight(), @class.GetX() + @class.GetWidth(), @class.GetY() + @class.GetHeight(), "top") || !CheckEdgeOnCut(@class.GetSheetIndex(), @class.GetX() + @class.GetWidth(), @class.GetY(), @class.GetX() + @class.GetWidth(), @class.GetY() + @class.GetHeight(), "right") || !CheckEdgeOnCut(@class.GetSheetIndex(), @class.GetX(), @class.GetY(), @class.GetX() + @class.GetWidth(), @class.GetY(), "bottom"))
					{
						if (@class.GetId() != null)
						{
							partId = @class.GetId();
						}
						else
						{
							partId = i.ToString();
						}
						errorMessage = string.Format("Lack of guillotine cutting plane. Part ID={0}, Sheet={1}: {2}. Please contact the vender.", partId, @class.GetSheetIndex(), errorMessage);
						return false;
					}
				}
			}
			return true;
		}

		public SegmentCollection GetSheet()
		{
			return sheet;
		}

		public void SetSheet(SegmentCollection value)
		{
			sheet = value;
		}

		public PartCollection GetCutOffParts()
		{
			return cutOffParts;
		}

		public void SetCutOffParts(PartCollection value)
		{
			cutOffParts = value;
		}

		public int GetEdgeTolerance()
		{
			return edgeTolerance;
		}

		public void SetEdgeTolerance(int value)
		{
			edgeTolerance = value;
		}
    }
}
