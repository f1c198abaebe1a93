using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;

[System.Runtime.InteropServices.ComVisible(false)]
public partial class StripNesting : NestingBase {
	protected IntVector sizeGroupStarts = new IntVector();
	protected IntVector rectangleGroups = new IntVector();
	protected IntVector groupRemaining = new IntVector();
	protected Dictionary<int, IntVector> rectanglesBySize = new Dictionary<int, IntVector>();
	protected int stripLength;
	private int stripStart;
	private int stripEnd;
	protected double gridUnit;
	protected PlacementRectangle[] rectangles;
	protected int searchStart;
	protected int usedHeight;
	protected PlacementRectangle currentRect;
	protected bool done;
	protected int[] skyline;
	protected BitArray originalRotation;
	protected int currentIndex = -1;
	protected bool firstOption = true;
	protected bool secondOption = true;
	public int precisionDigits = 3;
	protected StripNesting.PackingStrategy strategy;
	protected int gapLevel;
	protected int gapWidth;
	protected int gapStart;
	protected int GetStripStart()
	{
		return this.stripStart;
	}
	protected void SetStripStart(int value)
	{
		this.stripStart = value;
		this.stripLength = this.stripEnd - this.stripStart;
	}
	protected int GetStripEnd()
	{
		return this.stripEnd;
	}
	protected void SetStripEnd(int value)
	{
		this.stripEnd = value;
		this.stripLength = this.stripEnd - this.stripStart;
	}
	private void PreparePieces()
	{
		for (int i = 0; i < this.GetParts().GetCount(); i++) {
			Piece piece = (Piece)this.GetParts().GetItem(i);
			piece.SetPlaced(false);
			if (piece.GetHeight() > piece.GetWidth() && piece.CanRotate()) {
				piece.ToggleRotation();
			}
		}
		this.GetParts().SortBySize(false);
		this.originalRotation = new BitArray(this.GetParts().GetCount());
		for (int j = 0; j < this.GetParts().GetCount(); j++) {
			Piece piece2 = (Piece)this.GetParts().GetItem(j);
			this.originalRotation[j] = piece2.IsRotated();
		}
	}
	protected void SortSheets()
	{
		this.GetSheets().SortByDescending(true);
	}
	private void ComputeGridUnit()
	{
		MinimumDistanceFinder finder = new MinimumDistanceFinder();
		double num = Math.Pow(10.0, (double)this.precisionDigits);
		int num2 = 1;
		int num3 = 1;
		for (int i = 0; i < this.GetParts().GetCount(); i++) {
			Piece piece = (Piece)this.GetParts().GetItem(i);
			piece.GetScaledSize(this.precisionDigits, ref num3, ref num2);
			finder.AddFirstValue(num3);
			finder.AddFirstValue(num2);
		}
		if (this.AllowRotation()) {
			for (int j = 0; j < this.GetSheets().Count(); j++) {
				WidgetGroup sheet = this.GetSheets().GetItem(j);
				sheet.GetScaledSize(this.precisionDigits, ref num3, ref num2);
				finder.AddFirstValue(num3);
				finder.AddFirstValue(num2);
				for (int k = 0; k < sheet.GetChildCount(); k++) {
					Widget child = sheet.GetChild(k);
					num3 = (int)Math.Floor(child.GetX() * num);
					if (num3 > 0) {
						finder.AddFirstValue(num3);
					}
					num3 = (int)Math.Floor(child.GetY() * num);
					if (num3 > 0) {
						finder.AddFirstValue(num3);
					}
					child.GetScaledSize(this.precisionDigits, ref num3, ref num2);
					finder.AddFirstValue(num3);
					finder.AddFirstValue(num2);
				}
			}
		}
		while (this.TryGetNextStage(num, ref num3)) {
			finder.AddFirstValue(num3);
		}
		num2 = finder.FindMinimumDistance();
		this.gridUnit = (double)num2 * Math.Pow(10.0, (double)(-(double)this.precisionDigits));
	}
	protected virtual bool TryGetNextStage(double scale, ref int value)
	{
		value = 0;
		return false;
	}
	protected IntVector GetSheetSizeGroups()
	{
		IntVector groups = new IntVector();
		double num = 0.0;
		double num2 = 0.0;
		for (int i = 0; i < this.GetSheets().Count(); i++) {
			WidgetGroup sheet = this.GetSheets().GetItem(i);
			if (!MathUtil.AlmostEquals(sheet.GetWidth(), num) || !MathUtil.AlmostEquals(sheet.GetHeight(), num2)) {
				num = sheet.GetWidth();
				num2 = sheet.GetHeight();
				groups.Add(i);
			}
		}
		return groups;
	}
	protected override void OnSheetChanged()
	{
		this.UpdateStripWidth();
	}
	protected string BuildStageKey(int sheetIndex)
	{
		StringBuilder stringBuilder = new StringBuilder();
		for (int i = 0; i < this.GetParts().GetCount(); i++) {
			if (this.rectangles[i].isPlaced) {
				Piece piece = (Piece)this.GetParts().GetItem(i);
				if (piece.GetSheetIndex() == sheetIndex) {
					stringBuilder.Append(piece.GetId());
					stringBuilder.Append('_');
				}
			}
		}
		return stringBuilder.ToString();
	}
	protected double GetStageArea(int sheetIndex)
	{
		double num = 0.0;
		for (int i = 0; i < this.GetParts().GetCount(); i++) {
			if (this.rectangles[i].isPlaced) {
				Piece piece = (Piece)this.GetParts().GetItem(i);
				if (piece.GetSheetIndex() == sheetIndex) {
					num += piece.GetArea();
				}
			}
		}
		return num;
	}
	protected bool AdvanceToNextGroup(ref int index, IntVector groupStarts)
	{
		int num = -1;
		int i;
		for (i = 0; i < groupStarts.GetCount(); i++) {
			if (groupStarts.Get(i) > index) {
				num = groupStarts.Get(i);
				break;
			}
		}
		if (num == -1) {
			return false;
		}
		int num2 = num - this.GetStageCount() + 1;
		if (num2 > index) {
			index = num2;
		} else {
			index = index + 1;
		}
		return true;
	}
	protected bool UpdateStripWidth()
	{
		double num = (double)this.GetCurrentSheet().GetWidth() / this.gridUnit;
		if (num > 1E+06) {
			this.errorMessage = string.Format("尺寸精度过高，最多只能是5位数值！\n\nFor r例如,10.065438必须减少为5位数精度10.065", num);
			return false;
		}
		this.SetStripEnd((int)Math.Round(num));
		return true;
	}
	private void CreateRectangles()
	{
		this.rectangles = new PlacementRectangle[this.GetParts().GetCount()];
		for (int i = 0; i < this.GetParts().GetCount(); i++) {
			Piece piece = (Piece)this.GetParts().GetItem(i);
			piece.SetPlaced(false);
			PlacementRectangle rect = new PlacementRectangle((int)Math.Round(piece.GetWidth() / this.gridUnit), (int)Math.Round(piece.GetHeight() / this.gridUnit));
			rect.SetEnabled(piece.CanRotate());
			this.rectangles[i] = rect;
		}
		this.searchStart = 0;
		this.BuildSizeGroups();
		this.BuildSizeIndex();
	}
	protected void ApplyPlacedFlags()
	{
		for (int i = 0; i < this.GetParts().GetCount(); i++) {
			Piece piece = (Piece)this.GetParts().GetItem(i);
			piece.SetPlaced(this.rectangles[i].isPlaced);
		}
	}
	private void BuildSizeGroups()
	{
		this.sizeGroupStarts.Clear();
		this.rectangleGroups.SetCount(this.rectangles.Length);
		int num = 0;
		int num2 = 0;
		for (int i = 0; i < this.rectangles.Length; i++) {
			PlacementRectangle rect = this.rectangles[i];
			if (rect.width != num || rect.height != num2) {
				this.sizeGroupStarts.Add(i);
				num = rect.width;
				num2 = rect.height;
			}
			this.rectangleGroups.Set(i, this.sizeGroupStarts.GetCount() - 1);
		}
	}
	private void BuildSizeIndex()
	{
		this.rectanglesBySize.Clear();
		for (int i = 0; i < this.rectangles.Length; i++) {
			PlacementRectangle rect = this.rectangles[i];
			IntVector indexes;
			this.rectanglesBySize.TryGetValue(rect.height, out indexes);
			if (indexes == null) {
				indexes = new IntVector();
				this.rectanglesBySize.Add(rect.height, indexes);
			}
			indexes.Add(i);
			if (rect.IsEnabled()) {
				this.rectanglesBySize.TryGetValue(rect.width, out indexes);
				if (indexes == null) {
					indexes = new IntVector();
					this.rectanglesBySize.Add(rect.width, indexes);
				}
				indexes.Add(-i - 1);
			}
		}
	}
	protected void CountRemainingPerGroup()
	{
		this.groupRemaining.SetCount(this.sizeGroupStarts.GetCount());
		for (int i = 0; i < this.sizeGroupStarts.GetCount(); i++) {
			int num;
			if (i == this.sizeGroupStarts.GetCount() - 1) {
				num = this.rectangles.Length;
			} else {
				num = this.sizeGroupStarts.Get(i + 1);
			}
			int num2 = 0;
			for (int j = this.sizeGroupStarts.Get(i); j < num; j++) {
				if (!this.rectangles[j].isPlaced) {
					num2++;
				}
			}
			this.groupRemaining.Set(i, num2);
		}
	}
	protected virtual bool SelectRectangle(int fallbackIndex, int index, bool rotate)
	{
		if (index == -1) {
			index = fallbackIndex;
			rotate = true;
		}
		if (index != -1) {
			this.currentRect = this.rectangles[index];
			if (rotate) {
				this.currentRect.Rotate();
			}
		} else {
			this.currentRect = null;
		}
		this.currentIndex = index;
		return this.currentIndex != -1;
	}
	protected virtual void ExtendSkyline()
	{
		for (int i = this.currentRect.positionX + this.currentRect.width - 1; i >= this.currentRect.positionX; i--) {
			this.skyline[i] += this.currentRect.height;
		}
		if (this.currentRect.positionY + this.currentRect.height > this.usedHeight) {
			this.usedHeight = this.currentRect.positionY + this.currentRect.height;
		}
	}
	private void ShrinkSkyline()
	{
		for (int i = this.currentRect.positionX + this.currentRect.width - 1; i >= this.currentRect.positionX; i--) {
			this.skyline[i] -= this.currentRect.height;
		}
	}
	protected virtual void ResetState()
	{
		for (int i = 0; i < this.rectangles.Length; i++) {
			this.rectangles[i].ResetPosition();
		}
		this.searchStart = 0;
		this.unplacedCount = this.rectangles.Length;
	}
	protected void InitSkyline()
	{
		this.skyline = new int[this.GetStripEnd()];
		for (int i = this.GetStripStart(); i < this.GetStripEnd(); i++) {
			this.skyline[i] = 0;
		}
		this.gapLevel = 0;
		this.gapWidth = this.GetStripEnd();
		this.gapStart = this.GetStripStart();
		this.usedHeight = 0;
	}
	protected void ApplyPlacements()
	{
		for (int i = 0; i < this.GetParts().GetCount(); i++) {
			PlacementRectangle rect = this.rectangles[i];
			if (rect.isPlaced) {
				Piece piece = (Piece)this.GetParts().GetItem(i);
				if (this.originalRotation[i] != piece.IsRotated()) {
					piece.ToggleRotation();
				}
				piece.SetX((double)rect.positionX * this.gridUnit);
				piece.SetY((double)rect.positionY * this.gridUnit);
				piece.SetSheetIndex(0);
				if (rect.IsRotated()) {
					piece.ToggleRotation();
				}
			}
		}
		this.GetCurrentSheet().SetHeight((double)this.usedHeight * this.gridUnit);
	}
	protected void FindWidestLowestGap()
	{
		this.gapLevel = this.skyline[this.GetStripStart()];
		this.gapWidth = 0;
		this.gapStart = 0;
		int num = 0;
		int num2 = 1;
		for (int i = this.GetStripStart() + 1; i < this.GetStripEnd(); i++) {
			if (this.skyline[i] < this.gapLevel) {
				this.gapLevel = this.skyline[i];
				num2 = 1;
				num = i;
				this.gapWidth = 0;
			} else if (this.skyline[i] == this.gapLevel) {
				num2++;
				if (num == -1) {
					num = i;
				}
			} else if (this.skyline[i] > this.gapLevel) {
				if (num2 > this.gapWidth) {
					this.gapStart = num;
					this.gapWidth = num2;
				}
				num = -1;
				num2 = 0;
			}
		}
		if (num2 > this.gapWidth) {
			this.gapStart = num;
			this.gapWidth = num2;
		}
	}
	protected void FindLowestGap()
	{
		this.gapLevel = this.skyline[this.GetStripStart()];
		this.gapWidth = 1;
		this.gapStart = 0;
		bool flag = false;
		for (int i = this.GetStripStart() + 1; i < this.GetStripEnd(); i++) {
			if (this.skyline[i] < this.gapLevel) {
				this.gapLevel = this.skyline[i];
				this.gapWidth = 1;
				this.gapStart = i;
				flag = false;
			} else if (this.skyline[i] == this.gapLevel) {
				if (!flag) {
					this.gapWidth++;
				}
			} else if (this.skyline[i] > this.gapLevel) {
				flag = true;
			}
		}
	}
	protected int GetLeftHeight(int position)
	{
		if (position > this.GetStripStart()) {
			return this.skyline[position - 1];
		}
		return 2000000000;
	}
	protected int GetRightHeight(int position)
	{
		if (position < this.GetStripEnd()) {
			return this.skyline[position];
		}
		return 2000000000;
	}
	protected void GetGapNeighbours(ref int leftHeight, ref int rightHeight)
	{
		leftHeight = this.GetLeftHeight(this.gapStart);
		rightHeight = this.GetRightHeight(this.gapStart + this.gapWidth);
	}
	protected void GetExtendedGapNeighbours(ref int leftHeight, ref int rightHeight)
	{
		leftHeight = 0;
		rightHeight = 0;
		int i = this.gapStart;
		int num = this.gapStart + this.gapWidth;
		leftHeight = this.GetLeftHeight(i);
		if (leftHeight == 2000000000) {
			return;
		}
		rightHeight = this.GetRightHeight(num);
		if (rightHeight == 2000000000) {
			return;
		}
		while (leftHeight == rightHeight) {
			while (leftHeight <= rightHeight) {
				i--;
				leftHeight = this.GetLeftHeight(i);
				if (leftHeight == 2000000000) {
					return;
				}
			}
			int num2 = rightHeight;
			while (rightHeight <= num2) {
				num++;
				rightHeight = this.GetRightHeight(num);
				if (rightHeight == 2000000000) {
					return;
				}
			}
		}
	}
	protected void RaiseGap()
	{
		int num = 0;
		int num2 = 0;
		this.GetGapNeighbours(ref num, ref num2);
		if (num > num2) {
			num = num2;
		}
		for (int i = this.gapStart + this.gapWidth - 1; i >= this.gapStart; i--) {
			this.skyline[i] = num;
		}
	}
	protected void FillSkyline(int level)
	{
		for (int i = this.GetStripStart(); i < this.GetStripEnd(); i++) {
			this.skyline[i] = level;
		}
	}
	protected void PlaceAtGapStart()
	{
		this.currentRect.positionX = this.gapStart;
		this.currentRect.positionY = this.skyline[this.gapStart];
		this.currentRect.isPlaced = true;
		this.gapStart += this.currentRect.width;
		this.gapWidth -= this.currentRect.width;
		this.AddUsedLength();
	}
	protected void PlaceInGap(sbyte side)
	{
		int num = 0;
		int num2 = 0;
		this.GetExtendedGapNeighbours(ref num, ref num2);
		this.currentRect.positionY = this.skyline[this.gapStart];
		if ((num2 - num) * (int)side > 0) {
			this.currentRect.positionX = this.gapStart + this.gapWidth - this.currentRect.width;
		} else {
			this.currentRect.positionX = this.gapStart;
			this.gapStart += this.currentRect.width;
		}
		this.currentRect.isPlaced = true;
		this.gapWidth -= this.currentRect.width;
		this.AddUsedLength();
	}
	protected virtual void AddUsedLength()
	{
		this.unplacedCount--;
		this.ExtendSkyline();
	}
	protected void Unplace(ref PlacementRectangle rect)
	{
		rect.isPlaced = false;
		if (this.searchStart > this.currentIndex) {
			this.searchStart = this.currentIndex;
		}
		this.RemoveUsedLength();
	}
	protected virtual void RemoveUsedLength()
	{
		this.unplacedCount++;
		this.ShrinkSkyline();
	}
	protected virtual bool FindNextPiece(int index)
	{
		return false;
	}
	protected void FindTopRectangle(ref int index, ref int top)
	{
		top = 0;
		for (int i = this.rectangles.Length - 1; i >= 0; i--) {
			if (this.rectangles[i].isPlaced) {
				int num = this.rectangles[i].positionY + this.rectangles[i].height;
				if (num > top) {
					index = i;
					top = num;
				}
			}
		}
	}
	protected void RebuildSkyline()
	{
		for (int i = this.GetStripEnd() - 1; i >= this.GetStripStart(); i--) {
			this.skyline[i] = 0;
		}
		for (int i = this.rectangles.Length - 1; i >= 0; i--) {
			PlacementRectangle rect = this.rectangles[i];
			if (rect.isPlaced) {
				int num = rect.positionX + rect.width;
				if (num <= this.GetStripEnd()) {
					int num2 = rect.positionY + rect.height;
					for (int j = num - 1; j >= rect.positionX; j--) {
						if (num2 > this.skyline[j]) {
							this.skyline[j] = num2;
						}
					}
				}
			}
		}
	}
	protected override void RestoreState()
	{
		base.RestoreState();
		for (int i = 0; i < this.GetParts().GetCount(); i++) {
			this.rectangles[i].isPlaced = ((Piece)this.GetParts().GetItem(i)).IsPlaced();
		}
	}
	protected override void ComputeStageCounts()
	{
		this.ComputeGridUnit();
	}
	protected override void OnBeforeCuts()
	{
		this.ApplyPlacedFlags();
	}
	protected override bool Solve()
	{
		this.PreparePieces();
		this.GetSheets().ResetItems();
		this.SortSheets();
		this.currentSheet = this.GetSheets().GetItem(this.GetSheets().FindBestIndex(false));
		if (!this.UpdateStripWidth()) {
			return false;
		}
		this.CreateRectangles();
		return true;
	}
	protected string BuildKey(int first, int second, int third, int fourth)
	{
		string text = first.ToString();
		string text2 = second.ToString();
		string text3 = third.ToString();
		string text4 = fourth.ToString();
		StringBuilder stringBuilder = new StringBuilder(text.Length + text2.Length + text3.Length + text4.Length + 3);
		stringBuilder.Append(text);
		stringBuilder.Append('_');
		stringBuilder.Append(text2);
		stringBuilder.Append('_');
		stringBuilder.Append(text3);
		stringBuilder.Append('_');
		stringBuilder.Append(text4);
		return stringBuilder.ToString();
	}
	protected override void CreateSegmentProvider()
	{
		if (this.GetCurrentSheet() != null) {
			this.segmentProvider = new IntervalSegmentProvider(this.GetParts(), this.GetSheets(), this.GetCurrentSheet().GetWidth(), this.GetCurrentSheet().GetHeight(), this.gridUnit);
			return;
		}
		this.segmentProvider = new IntervalSegmentProvider(this.GetParts(), this.GetSheets(), 0.0, 0.0, this.gridUnit);
	}
	public int CountUnplaced()
	{
		int num = 0;
		for (int i = 0; i < this.rectangles.Length; i++) {
			if (!this.rectangles[i].isPlaced) {
				num++;
			}
		}
		return num;
	}
	public double GetGridUnit()
	{
		return this.gridUnit;
	}
}
