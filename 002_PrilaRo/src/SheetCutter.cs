/*
 * Packs rectangular pieces onto a sequence of sheets with a skyline heuristic in integer grid
 * units, each sheet being a strip stacked along the length axis after the strips already filled.
 * For every strip it runs up to 24 variants of the gap-filling search, differing in placement
 * strategy and in how FindNextPiece weighs rotated pieces, and commits the variant that placed the
 * most area. Solve tries both axis orientations and, when sheets come in several size groups, each
 * group as a starting sheet, keeping the lowest waste ratio.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;

[ComVisible(false)]
public sealed class SheetCutter : StripNesting
{
	private void UpdateSheetLength()
	{
		// Sheet height in grid units, rounded: 2440 with a grid unit of 0.5 gives 4880.
		this.sheetLength = (int)Math.Round(this.GetCurrentSheet().GetHeight() / this.gridUnit);
	}

	private bool CheckPieceSizes()
	{
		this.UpdateSheetLength();
		if (this.rectangles.Length > 0)
		{
			for (int i = 0; i < this.rectangles.Length; i++)
			{
				int width = this.rectangles[i].width;
				int height = this.rectangles[i].height;
				// A piece fails when its width exceeds both the sheet length and the strip end, or
				// its height exceeds the sheet length; an empty rectangle array is reported as an
				// error too.
				if ((width > this.sheetLength & width > this.GetStripEnd()) | height > this.sheetLength)
				{
					int number = PieceNumber((Piece)this.GetParts().GetItem(i), i);
					this.errorMessage = string.Format("成品序号{0}尺寸超过原板大小。", number.ToString());
					return false;
				}
			}
			return true;
		}
		this.errorMessage = "部分没有计算。";
		return false;
	}

	protected override bool AllowRotation()
	{
		return true;
	}

	protected override bool FindNextPiece(int availableWidth)
	{
		int selected = -1;
		int candidate = -1;
		int candidateHeight = -1;
		bool rotate = false;
		for (int i = 0; i < this.rectangles.Length; i++)
		{
			PlacementRectangle rectangle = this.rectangles[i];
			// Only unplaced pieces whose height still fits below stripLimit above the gap level
			// are considered; the first one that fits the gap unrotated ends the scan.
			if (!rectangle.isPlaced & this.gapLevel + rectangle.height <= this.stripLimit)
			{
				if (rectangle.width > availableWidth)
				{
					if (rectangle.IsEnabled() && this.gapLevel + rectangle.width <= this.stripLimit)
					{
						// A rotated exact fit is taken at once: with matchGapWidth its height must
						// equal the gap, otherwise both its height and the gap must span the whole
						// strip.
						if ((this.matchGapWidth && rectangle.height == availableWidth) || (!this.matchGapWidth && rectangle.height == this.GetStripEnd() && availableWidth == this.GetStripEnd()))
						{
							selected = i;
							rotate = true;
							break;
						}
						// Otherwise the first rotated piece with the largest height below the gap
						// width is kept as candidate.
						if (rectangle.height < availableWidth)
						{
							if (candidate == -1)
							{
								candidate = i;
							}
							else if (candidateHeight < rectangle.height)
							{
								candidate = i;
							}
							candidateHeight = this.rectangles[candidate].height;
						}
					}
				}
				else
				{
					if (rectangle.width == availableWidth || candidate == -1)
					{
						selected = i;
						break;
					}
					// Chooses between this unrotated piece and the rotated candidate, by width
					// against the candidate's height or by area when compareByArea is set, with
					// invertPreference flipping the test. For a gap of 600, a candidate height of
					// 500 and a width of 450, 450 <= 500 picks the candidate unless inverted.
					if ((this.invertPreference ^ ((!this.compareByArea & rectangle.width <= this.rectangles[candidate].height) | (this.compareByArea & rectangle.GetArea() <= this.rectangles[candidate].GetArea()))) && rectangle.IsEnabled())
					{
						selected = candidate;
						rotate = true;
						break;
					}
					selected = i;
					break;
				}
			}
		}
		return this.SelectRectangle(candidate, selected, rotate);
	}

	protected override void AddUsedLength()
	{
		base.AddUsedLength();
		this.placedArea += this.currentRect.GetArea();
	}

	protected override void RemoveUsedLength()
	{
		base.RemoveUsedLength();
		this.placedArea -= this.currentRect.GetArea();
	}

	private void FillGaps()
	{
		while (this.unplacedCount > 0)
		{
			bool placed = false;
			this.FindLowestGap();
			while (this.gapWidth > 0)
			{
				if (this.FindNextPiece(this.gapWidth))
				{
					placed = true;
					if (this.strategy != StripNesting.PackingStrategy.Default)
					{
						this.PlaceInGap((sbyte)this.strategy);
					}
					else
					{
						this.PlaceAtGapStart();
					}
				}
				else
				{
					// Nothing fits a gap spanning the whole strip and nothing was placed in this
					// round, so the strip can take no more pieces.
					if (!placed && this.gapWidth == this.GetStripEnd())
					{
						return;
					}
					this.RaiseGap();
					this.gapWidth = 0;
				}
			}
		}
	}

	/// <summary>
	/// Repeatedly lifts the top rectangle, when it is taller than wide, enabled and its height fits
	/// within the strip end, and places it rotated in the lowest gap wide enough for it. This goes
	/// on while the used height does not grow; the move that made it grow is undone by restoring
	/// the used height and position, rotating back and rebuilding the skyline.
	/// </summary>
	private void ImproveByRotation()
	{
		int placedIndex = 0;
		int lastOrder;
		int savedY;
		int savedX;
		do
		{
			this.FindTopRectangle(ref this.currentIndex, ref this.usedHeight);
			if (this.currentIndex == -1)
			{
				return;
			}
			this.currentRect = this.rectangles[this.currentIndex];
			if (this.currentRect.height <= this.currentRect.width || this.currentRect.height > this.GetStripEnd() || !this.currentRect.IsEnabled())
			{
				return;
			}
			this.RemoveFromSkyline();
			lastOrder = this.usedHeight;
			savedY = this.currentRect.positionY;
			savedX = this.currentRect.positionX;
			this.Unplace(ref this.currentRect);
			this.FindTopRectangle(ref placedIndex, ref this.usedHeight);
			this.currentRect.Rotate();
			while (true)
			{
				this.FindWidestLowestGap();
				if (this.gapWidth >= this.currentRect.width)
				{
					break;
				}
				this.RaiseGap();
			}
			if (this.strategy != StripNesting.PackingStrategy.Default)
			{
				this.PlaceInGap((sbyte)this.strategy);
			}
			else
			{
				this.PlaceAtGapStart();
			}
		}
		while (this.usedHeight <= lastOrder);
		this.usedHeight = lastOrder;
		this.currentRect.positionY = savedY;
		this.currentRect.positionX = savedX;
		this.currentRect.Rotate();
		this.RemoveFromSkyline();
	}

	// the strip's skyline taken again from the rectangles placed on it (gaps RaiseGap closed open again)
	private void RemoveFromSkyline()
	{
		this.RebuildSkyline();
		// Columns below stripOffset belong to earlier strips and are lifted to it: with
		// stripOffset 4880, a column rebuilt at 0 becomes 4880.
		for (int i = this.GetStripStart(); i < this.GetStripEnd(); i++)
		{
			if (this.skyline[i] < this.stripOffset)
			{
				this.skyline[i] = this.stripOffset;
			}
		}
	}

	private void ResetStripPieces()
	{
		for (int i = 0; i < this.GetParts().GetCount(); i++)
		{
			PlacementRectangle rectangle = this.rectangles[i];
			// Only pieces of the current strip, at or above stripOffset, are taken back; earlier
			// strips stay fixed.
			if (rectangle.isPlaced & rectangle.positionY >= this.stripOffset)
			{
				rectangle.ResetPosition();
				this.unplacedCount++;
			}
		}
	}

	private void StoreBestPlacement()
	{
		this.bestPlacement.SetCount(0);
		double offset = (double)this.stripOffset * this.gridUnit;
		for (int i = 0; i < this.GetParts().GetCount(); i++)
		{
			PlacementRectangle rectangle = this.rectangles[i];
			if (rectangle.isPlaced & rectangle.positionY >= this.stripOffset)
			{
				Piece piece = (Piece)this.GetParts().GetItem(i);
				// The piece is first returned to its original rotation so that stores from several
				// runs do not pile up toggles, then toggled once if the rectangle is rotated.
				if (this.originalRotation[i] != piece.IsRotated())
				{
					piece.ToggleRotation();
				}
				piece.SetX((double)rectangle.positionX * this.gridUnit);
				// Y becomes relative to the sheet: grid unit 0.5, stripOffset 4880 and positionY
				// 5000 give 2500 - 2440 = 60.
				piece.SetY((double)rectangle.positionY * this.gridUnit - offset);
				piece.SetSheetIndex(this.GetCurrentSheetIndex());
				if (rectangle.IsRotated())
				{
					piece.ToggleRotation();
				}
				this.bestPlacement.Add(i);
				piece.SetCutLayout(this.BuildKey(rectangle.positionX, rectangle.positionY, rectangle.width, rectangle.height));
			}
		}
	}

	private void RunStrategy(StripNesting.PackingStrategy packingStrategy, ref long bestArea)
	{
		this.strategy = packingStrategy;
		this.ResetSkyline();
		this.ResetStripPieces();
		this.placedArea = 0L;
		long previousArea = -1L;
		// Alternates filling and rotation until a pass adds no area; a run replaces the best only
		// with strictly more area, so earlier runs win ties.
		while (previousArea < this.placedArea)
		{
			previousArea = this.placedArea;
			this.FillGaps();
			this.ImproveByRotation();
		}
		if (this.placedArea > bestArea)
		{
			bestArea = this.placedArea;
			this.StoreBestPlacement();
		}
	}

	private void ResetSkyline()
	{
		for (int i = this.GetStripStart(); i < this.GetStripEnd(); i++)
		{
			this.skyline[i] = this.stripOffset;
		}
	}

	private void ApplyBestPlacement()
	{
		this.ResetStripPieces();
		for (int i = 0; i < this.bestPlacement.GetCount(); i++)
		{
			// The best run's rectangles are flagged placed again; their coordinates were already
			// written to the pieces by StoreBestPlacement.
			this.rectangles[this.bestPlacement.Values[i]].isPlaced = true;
		}
		this.unplacedCount -= this.bestPlacement.GetCount();
	}

	private void RunAllStrategies(ref long bestArea)
	{
		// Four preference settings times three strategies give twelve runs per call.
		this.invertPreference = false;
		this.compareByArea = false;
		this.RunStrategy(StripNesting.PackingStrategy.Default, ref bestArea);
		this.RunStrategy(StripNesting.PackingStrategy.Backward, ref bestArea);
		this.RunStrategy(StripNesting.PackingStrategy.Forward, ref bestArea);
		this.compareByArea = true;
		this.RunStrategy(StripNesting.PackingStrategy.Default, ref bestArea);
		this.RunStrategy(StripNesting.PackingStrategy.Backward, ref bestArea);
		this.RunStrategy(StripNesting.PackingStrategy.Forward, ref bestArea);
		this.invertPreference = true;
		this.compareByArea = false;
		this.RunStrategy(StripNesting.PackingStrategy.Default, ref bestArea);
		this.RunStrategy(StripNesting.PackingStrategy.Backward, ref bestArea);
		this.RunStrategy(StripNesting.PackingStrategy.Forward, ref bestArea);
		this.compareByArea = true;
		this.RunStrategy(StripNesting.PackingStrategy.Default, ref bestArea);
		this.RunStrategy(StripNesting.PackingStrategy.Backward, ref bestArea);
		this.RunStrategy(StripNesting.PackingStrategy.Forward, ref bestArea);
	}

	private void FillStrip()
	{
		int previousCount = this.unplacedCount;
		long bestArea = 0L;
		this.bestPlacement.SetCount(0);
		this.matchGapWidth = true;
		this.RunAllStrategies(ref bestArea);
		// The second pass with exact gap matching off is also skipped when there are more than 200
		// parts.
		if (!this.fastMode && this.GetParts().GetCount() <= 200)
		{
			this.matchGapWidth = false;
			this.RunAllStrategies(ref bestArea);
		}
		this.ApplyBestPlacement();
		// The sheet is shown only when this strip placed at least one piece.
		this.GetCurrentSheet().SetVisible(previousCount > this.unplacedCount);
	}

	private bool SolveAllStrips()
	{
		base.Solve();
		if (!this.CheckPieceSizes())
		{
			return false;
		}
		this.stageCount = 0;
		this.stripOffset = 0;
		this.stripLimit = 0;
		this.unplacedCount = this.rectangles.Length;
		this.InitSkyline();
		this.SelectSheet(this.startIndex);
		while (this.unplacedCount > 0)
		{
			this.UpdateSheetLength();
			this.stripLimit = this.stripOffset + this.sheetLength;
			this.FillStrip();
			// Only a used sheet advances stripOffset; an unused one leaves the same band for the
			// next sheet.
			if (this.GetCurrentSheet().IsVisible())
			{
				this.GetCurrentSheet().SetTitle(this.BuildStageKey(this.GetCurrentSheetIndex()));
				this.GetCurrentSheet().SetWeight(this.GetStageArea(this.GetCurrentSheetIndex()));
				this.stageCount++;
				this.stripOffset += this.sheetLength;
			}
			if (!this.SelectNextSheet())
			{
				// Running out of sheets is an error only when pieces remain and the sheet-width
				// check is on; otherwise the run counts as solved.
				if (this.unplacedCount > 0 && this.GetCheckSheetWidth())
				{
					this.errorMessage = "无法排出所有成品";
					return false;
				}
				return true;
			}
		}
		return true;
	}

	protected bool TrySolveFrom(int index)
	{
		bool solved = false;
		this.savedStageCount = 2000000000;
		this.startIndex = index;
		// The vertical pass swaps both axes, solves and swaps them back; its result is saved only
		// when a horizontal pass follows that could overwrite it.
		if (this.AllowsVertical())
		{
			this.SwapAllAxes();
			base.Solve();
			if (this.SolveAllStrips())
			{
				solved = true;
			}
			this.SwapAllAxes();
			if (solved && this.AllowsHorizontal())
			{
				this.SaveBestResult();
			}
		}
		if (this.AllowsHorizontal())
		{
			base.Solve();
			if (this.SolveAllStrips())
			{
				solved = true;
				// The vertical result is restored when savedStageCount is lower; the starting
				// 2000000000 keeps the horizontal result if nothing lowered it.
				if (this.savedStageCount < this.GetStageCount())
				{
					this.RestoreBestResult();
				}
			}
			else if (solved)
			{
				this.RestoreBestResult();
			}
		}
		return solved;
	}

	// SaveState keeps the pieces; StripNesting's RestoreState takes the placed flags back from them
	private void SaveBestResult()
	{
		this.ApplyPlacedFlags();
		this.SaveState();
	}

	private void RestoreBestResult()
	{
		this.RestoreState();
		// The restored state can differ in which pieces are placed, so the count is taken again.
		this.unplacedCount = this.CountUnplaced();
	}

	protected override bool Solve()
	{
		bool result = false;
		int bestStart = -1;
		double bestCost = 10000000000.0;
		this.GetSheets().SetSortingFlag(true);
		this.SortSheets();
		IntVector order = this.GetSheetSizeGroups();
		int lastRemaining = this.GetParts().GetCount();
		// Start sheets are searched only with several sheets, more than one size group and sheets
		// times strip end under 10000000; 5 sheets with a strip end of 3000 give 15000.
		if (this.GetSheets().Count() > 1 && this.GetSheets().Count() * this.GetStripEnd() < 10000000 && order.GetCount() > 1)
		{
			for (int i = 0; i < this.GetSheets().Count();)
			{
				// A start counts only if it leaves no more pieces unplaced than the last accepted
				// one; among those the lowest waste ratio wins.
				if (this.TrySolveFrom(i) && this.unplacedCount <= lastRemaining)
				{
					this.ComputeWasteRatio();
					if (this.GetWasteRatio() < bestCost)
					{
						bestStart = i;
						bestCost = this.GetWasteRatio();
						result = true;
					}
					lastRemaining = this.unplacedCount;
				}
				if (!this.AdvanceToNextGroup(ref i, order))
				{
					break;
				}
			}
			if (result)
			{
				// The loop leaves the last trial's layout in place, so the best start is solved
				// again.
				this.TrySolveFrom(bestStart);
			}
		}
		else
		{
			result = this.TrySolveFrom(0);
		}
		return result;
	}

	private IntVector bestPlacement = new IntVector();

	private int sheetLength;

	/// <summary>
	/// stripOffset + sheetLength, the far end of the current strip in grid units.
	/// </summary>
	private int stripLimit;

	/// <summary>
	/// Total length of the sheets used so far, where the current strip begins.
	/// </summary>
	private int stripOffset;

	private long placedArea;

	// sheet the search starts from (TrySolveFrom)
	private int startIndex;

	// FindNextPiece's preferences, set by RunAllStrategies and FillStrip
	private bool invertPreference;

	private bool compareByArea;

	private bool matchGapWidth;

	// skips FillStrip's second pass (pieces not matched to the gap width)
	public bool fastMode;
}
