using System;
using System.Linq;
using System.Runtime.InteropServices;

[ComVisible(false)]
public sealed class SheetCutter : StripNesting
{
	private void UpdateSheetLength()
	{
		this.sheetLength = (int)Math.Round(this.GetSheet().GetHeight() / this.gridSize);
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
				if ((width > this.sheetLength & width > this.GetSheetWidth()) | height > this.sheetLength)
				{
					int number = int.Parse(((Piece)this.GetPieces().GetItem(i)).GetId()) + 1;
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
			if (!rectangle.isPlaced & this.gapY + rectangle.height <= this.stripLimit)
			{
				if (rectangle.width > availableWidth)
				{
					if (rectangle.IsEnabled() && this.gapY + rectangle.width <= this.stripLimit)
					{
						if ((this.matchGapWidth && rectangle.height == availableWidth) || (!this.matchGapWidth && rectangle.height == this.GetSheetWidth()))
						{
							selected = i;
							rotate = true;
							break;
						}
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
		return this.SelectPiece(candidate, selected, rotate);
	}

	protected override void AddUsedLength()
	{
		base.AddUsedLength();
		this.placedArea += this.currentRectangle.GetArea();
	}

	protected override void RemoveUsedLength()
	{
		base.RemoveUsedLength();
		this.placedArea -= this.currentRectangle.GetArea();
	}

	private void FillGaps()
	{
		while (this.remainingCount > 0)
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
						this.PlaceSelectedAligned(this.strategy);
					}
					else
					{
						this.PlaceSelected();
					}
				}
				else
				{
					if (!placed && this.gapWidth == this.GetSheetWidth())
					{
						return;
					}
					this.CloseGap();
					this.gapWidth = 0;
				}
			}
		}
	}

	private void ImproveByRotation()
	{
		int placedIndex = 0;
		int lastOrder;
		int savedY;
		int savedX;
		do
		{
			this.FindLastPlaced(ref this.lastPlacedIndex, ref this.lastPlacedOrder);
			if (this.lastPlacedIndex == -1)
			{
				return;
			}
			this.currentRectangle = this.rectangles[this.lastPlacedIndex];
			if (this.currentRectangle.height <= this.currentRectangle.width || this.currentRectangle.height > this.GetSheetWidth() || !this.currentRectangle.IsEnabled())
			{
				return;
			}
			this.RemoveFromSkyline();
			lastOrder = this.lastPlacedOrder;
			savedY = this.currentRectangle.positionY;
			savedX = this.currentRectangle.positionX;
			this.UnplaceRectangle(ref this.currentRectangle);
			this.FindLastPlaced(ref placedIndex, ref this.lastPlacedOrder);
			this.currentRectangle.Rotate();
			while (true)
			{
				this.FindGap();
				if (this.gapWidth >= this.currentRectangle.width)
				{
					break;
				}
				this.CloseGap();
			}
			if (this.strategy != StripNesting.PackingStrategy.Default)
			{
				this.PlaceSelectedAligned(this.strategy);
			}
			else
			{
				this.PlaceSelected();
			}
		}
		while (this.lastPlacedOrder <= lastOrder);
		this.lastPlacedOrder = lastOrder;
		this.currentRectangle.positionY = savedY;
		this.currentRectangle.positionX = savedX;
		this.currentRectangle.Rotate();
	}

	private void ResetStripPieces()
	{
		for (int i = 0; i < this.GetPieces().GetCount(); i++)
		{
			PlacementRectangle rectangle = this.rectangles[i];
			if (rectangle.isPlaced & rectangle.positionY >= this.stripOffset)
			{
				rectangle.ResetPosition();
				this.remainingCount++;
			}
		}
	}

	private void StoreBestPlacement()
	{
		this.bestPlacement.SetCount(0);
		double offset = (double)this.stripOffset * this.gridSize;
		for (int i = 0; i < this.GetPieces().GetCount(); i++)
		{
			PlacementRectangle rectangle = this.rectangles[i];
			if (rectangle.isPlaced & rectangle.positionY >= this.stripOffset)
			{
				Piece piece = (Piece)this.GetPieces().GetItem(i);
				if (this.initialRotation[i] != piece.IsRotated())
				{
					piece.ToggleRotation();
				}
				piece.SetX((double)rectangle.positionX * this.gridSize);
				piece.SetY((double)rectangle.positionY * this.gridSize - offset);
				piece.SetSheetIndex(this.GetSheetCount());
				if (rectangle.IsRotated())
				{
					piece.ToggleRotation();
				}
				this.bestPlacement.Add(i);
				piece.SetCutLayout(this.BuildCutLayout(rectangle.positionX, rectangle.positionY, rectangle.width, rectangle.height));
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
		for (int i = this.GetSheetLeft(); i < this.GetSheetWidth(); i++)
		{
			this.skyline[i] = this.stripOffset;
		}
	}

	private void ApplyBestPlacement()
	{
		this.ResetStripPieces();
		for (int i = 0; i < this.bestPlacement.GetCount(); i++)
		{
			this.rectangles[this.bestPlacement.Values[i]].isPlaced = true;
		}
		this.remainingCount -= this.bestPlacement.GetCount();
	}

	private void RunAllStrategies(ref long bestArea)
	{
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
		int previousCount = this.remainingCount;
		long bestArea = 0L;
		this.bestPlacement.SetCount(0);
		this.matchGapWidth = true;
		this.RunAllStrategies(ref bestArea);
		if (!this.fastMode && this.GetPieces().GetCount() <= 200)
		{
			this.matchGapWidth = false;
			this.RunAllStrategies(ref bestArea);
		}
		this.ApplyBestPlacement();
		this.GetSheet().SetVisible(previousCount > this.remainingCount);
	}

	private bool SolveAllStrips()
	{
		base.Solve();
		if (!this.CheckPieceSizes())
		{
			return false;
		}
		this.sheetIndex = 0;
		this.stripOffset = 0;
		this.stripLimit = 0;
		this.remainingCount = this.rectangles.Length;
		this.InitializeSkyline();
		this.ApplyStartIndex(this.startIndex);
		while (this.remainingCount > 0)
		{
			this.UpdateSheetLength();
			this.stripLimit = this.stripOffset + this.sheetLength;
			this.FillStrip();
			if (this.GetSheet().IsVisible())
			{
				this.GetSheet().SetCutPattern(this.GetCutPattern(this.sheetIndex));
				this.GetSheet().SetCutLayout(this.GetCutLayout(this.sheetIndex));
				this.sheetIndex++;
				this.stripOffset += this.sheetLength;
			}
			if (!this.MoveToNextSheet())
			{
				if (this.remainingCount > 0 && this.MustPlaceAll())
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
		this.bestSheetCount = 2000000000;
		this.startIndex = index;
		if (this.TryRotatedSheet())
		{
			this.RotateSheet();
			base.Solve();
			if (this.SolveAllStrips())
			{
				solved = true;
			}
			this.RotateSheet();
			if (solved && this.TryNormalSheet())
			{
				this.SaveBestResult();
			}
		}
		if (this.TryNormalSheet())
		{
			base.Solve();
			if (this.SolveAllStrips())
			{
				solved = true;
				if (this.bestSheetCount < this.GetSheetCount())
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

	protected override bool Solve()
	{
		bool result = false;
		int bestStart = -1;
		double bestCost = 10000000000.0;
		this.GetPieceModel().SetSortingFlag(true);
		this.PrepareStartIndexes();
		IntVector order = this.GetStartIndexes();
		int lastRemaining = this.GetPieces().GetCount();
		if (this.GetPieceModel().Count() > 1 && this.GetPieceModel().Count() * this.GetSheetWidth() < 10000000 && order.GetCount() > 1)
		{
			for (int i = 0; i < this.GetPieceModel().Count();)
			{
				if (this.TrySolveFrom(i) && this.remainingCount <= lastRemaining)
				{
					this.CalculateCost();
					if (this.GetCost() < bestCost)
					{
						bestStart = i;
						bestCost = this.GetCost();
						result = true;
					}
					lastRemaining = this.remainingCount;
				}
				if (!this.AdvanceStartIndex(ref i, order))
				{
					break;
				}
			}
			if (result)
			{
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

	private int stripLimit;

	private int stripOffset;

	private long placedArea;
}
