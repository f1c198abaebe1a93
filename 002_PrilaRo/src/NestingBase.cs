using System;
using System.Collections;
using System.Collections.Generic;

[System.Runtime.InteropServices.ComVisible(false)]
public abstract class NestingBase {
	private sealed class PartOrderComparer : IComparer<Widget> {
		public int Compare(Widget first, Widget second)
		{
			Piece piece = (Piece)first;
			Piece piece2 = (Piece)second;
			if (piece.IsPlaced() == piece2.IsPlaced()) {
				int num = piece.GetSheetIndex() - piece2.GetSheetIndex();
				if (num == 0) {
					num = Math.Sign(piece.GetY() - piece2.GetY());
					if (num == 0) {
						num = Math.Sign(piece.GetX() - piece2.GetX());
					}
				}
				return num;
			}
			if (piece.IsPlaced()) {
				return -1;
			}
			return 1;
		}
	}
	private PartCollection parts;
	private ItemCollectionModel sheets;
	private CutGeometry cutGeometry;
	private List<IndexRange> sheetGroups;
	private double wasteRatio;
	private int currentSheetIndex;
	private int placedCount;
	private double maxCutLength = 1E+20;
	private bool checkSheetWidth = true;
	private CutDirection cutDirection = CutDirection.Both;
	private CutMode cutMode = CutMode.Normal;
	private double minRemnantSize;
	private double reservedSize;
	protected int stageCount = 1;
	protected PartCollection savedParts = new PartCollection();
	protected ItemCollectionModel savedSheets = new ItemCollectionModel(0.0, 0.0);
	private bool optionEnabled;
	protected WidgetGroup currentSheet;
	protected string errorMessage;
	protected SegmentProvider segmentProvider;
	protected int currentStage;
	protected int unplacedCount;
	protected int savedStageCount;
	public bool ignoreHeightCheck;
	protected abstract bool Solve();
	protected abstract void CreateSegmentProvider();
	protected int GetCurrentSheetIndex()
	{
		return this.currentSheetIndex;
	}
	protected void ComputeWasteRatio()
	{
		double num = 1.0;
		if (this.GetSheets().CountSelected() == 0) {
			if (this.currentSheet != null) {
				num = this.currentSheet.GetArea();
			}
		} else {
			num = this.GetSheets().TotalValue();
		}
		double num2 = this.GetSheets().TotalSelectedValue();
		this.wasteRatio = 1.0 - num2 / num;
	}
	protected virtual bool ValidateSheets()
	{
		if (this.GetParts() != null && this.GetSheets() != null) {
			for (int i = 0; i < this.GetSheets().Count(); i++) {
				if (this.GetSheets().GetItem(i).GetWidth() <= 0.0 || this.GetSheets().GetItem(i).GetHeight() <= 0.0) {
					this.errorMessage = string.Format("原板序号{0}尺寸不正确。", i + 1);
					return false;
				}
				if (i > 100) {
					return true;
				}
			}
			return true;
		}
		return false;
	}
	protected void SelectWidestSheet()
	{
		double num = 0.0;
		for (int i = 0; i < this.sheets.Count(); i++) {
			if (this.sheets.GetItem(i).GetWidth() > num) {
				this.currentSheet = this.sheets.GetItem(i);
				num = this.currentSheet.GetWidth();
			}
		}
	}
	protected virtual void OnSheetChanged()
	{
	}
	protected void SelectFirstSheet()
	{
		this.currentSheetIndex = 0;
		this.currentSheet = this.sheets.GetItem(this.currentSheetIndex);
		this.OnSheetChanged();
	}
	protected void SelectSheet(int index)
	{
		this.sheets.SelectIndex(index);
		this.currentSheetIndex = this.sheets.GetSelectedIndex();
		this.currentSheet = this.sheets.GetItem(this.currentSheetIndex);
		this.OnSheetChanged();
	}
	protected virtual bool SelectNextSheet()
	{
		this.currentSheetIndex++;
		if (this.currentSheetIndex < this.sheets.Count()) {
			this.SelectSheet(this.currentSheetIndex);
			return true;
		}
		this.currentSheet = null;
		return false;
	}
	protected virtual bool AllowRotation()
	{
		return false;
	}
	protected virtual void SaveState()
	{
		this.savedParts.CopyFrom(this.GetParts());
		this.savedSheets.CopyFrom(this.GetSheets());
		this.savedStageCount = this.GetStageCount();
	}
	protected virtual void RestoreState()
	{
		this.GetParts().CopyFrom(this.savedParts);
		this.GetSheets().CopyFrom(this.savedSheets);
		this.stageCount = this.savedStageCount;
	}
	protected virtual void ComputeStageCounts()
	{
	}
	protected virtual void OnBeforeCuts()
	{
	}
	protected void SwapAxes(PartCollection collection)
	{
		if (collection == null) {
			return;
		}
		for (int i = 0; i < collection.GetCount(); i++) {
			Widget widget = collection.GetItem(i);
			double num = widget.GetX();
			widget.SetX(widget.GetY());
			widget.SetY(num);
			num = widget.GetWidth();
			widget.SetWidth(widget.GetHeight());
			widget.SetHeight(num);
		}
	}
	protected void SwapAllAxes()
	{
		this.SwapAxes(this.GetParts());
		this.GetSheets().Rotate();
	}
	protected bool CheckPiecesFitWidth(double limit, string reason)
	{
		for (int i = 0; i < this.GetParts().GetCount(); i++) {
			Piece piece = (Piece)this.GetParts().GetItem(i);
			if ((!piece.CanRotate() && piece.GetWidth() > limit) || (piece.CanRotate() && piece.GetWidth() > limit && piece.GetHeight() > limit)) {
				this.errorMessage = string.Format("{0},成品id{1}不能排板", reason, PieceNumber(piece, i));
				return false;
			}
		}
		return true;
	}
	// the number a message gives a piece: its id + 1, or its position + 1 when the id is no number
	protected static int PieceNumber(Piece piece, int index)
	{
		int id;
		if (!int.TryParse(piece.GetId(), out id)) {
			id = index;
		}
		return id + 1;
	}
	protected virtual bool ValidatePieceSizes()
	{
		return this.CheckPiecesFitWidth(this.GetCurrentSheet().GetWidth(), "原板宽度过小");
	}
	private bool ValidateRemnantSizes()
	{
		if (this.GetCutMode() == CutMode.Normal) {
			return true;
		}
		for (int i = 0; i < this.GetParts().GetCount(); i++) {
			Piece piece = (Piece)this.GetParts().GetItem(i);
			if (this.GetCutMode() == CutMode.Remnant) {
				if (piece.GetWidth() < this.GetMinRemnantSize()) {
					string text;
					if (piece.GetId() == string.Empty) {
						text = i.ToString();
					} else {
						text = piece.GetId();
					}
					this.errorMessage = string.Format("成品id{0}尺寸W={1} 小于余料尺寸 ({2})", text, piece.GetWidth(), this.GetMinRemnantSize());
					return false;
				}
				if (!this.ignoreHeightCheck && piece.GetHeight() < this.GetMinRemnantSize()) {
					string text;
					if (piece.GetId() == string.Empty) {
						text = i.ToString();
					} else {
						text = piece.GetId();
					}
					this.errorMessage = string.Format("成品id{0}(H={1}) 小于最小余料尺寸 ({2})", text, piece.GetHeight(), this.GetMinRemnantSize());
					return false;
				}
			}
		}
		return true;
	}
	protected bool CheckPiecesWithinLength(double limit)
	{
		for (int i = 0; i < this.GetParts().GetCount(); i++) {
			Piece piece = (Piece)this.GetParts().GetItem(i);
			if (piece.GetWidth() > limit || piece.GetHeight() > limit) {
				string text;
				if (piece.GetId() == string.Empty) {
					text = i.ToString();
				} else {
					text = piece.GetId();
				}
				this.errorMessage = string.Format("成品id{0} 大于最大切割长度", text);
				return false;
			}
		}
		return true;
	}
	protected bool ValidateMaxCutLength()
	{
		bool flag = this.GetMaxCutLength() < this.GetCurrentSheet().GetWidth();
		if (this.AllowRotation()) {
			if (this.GetMaxCutLength() < this.GetCurrentSheet().GetHeight()) {
				if (flag) {
					this.errorMessage = "Maximum cut length is smaller then sheet width or height.";
					return false;
				}
				this.SetCutDirection(CutDirection.Horizontal);
			} else if (flag) {
				this.SetCutDirection(CutDirection.Vertical);
			}
			return true;
		}
		if (flag) {
			this.errorMessage = "Maximum cut length is smaller then coil width.";
			return false;
		}
		return this.CheckPiecesWithinLength(this.GetMaxCutLength());
	}
	private bool PiecesOverlap(int firstIndex, int secondIndex)
	{
		Piece piece = (Piece)this.GetParts().GetItem(firstIndex);
		Piece piece2 = (Piece)this.GetParts().GetItem(secondIndex);
		return piece.IsPlaced() && piece2.IsPlaced() && piece.GetSheetIndex() == piece2.GetSheetIndex() && (piece.GetX() + 0.0001 < piece2.GetX() + piece2.GetWidth() && piece.GetX() + piece.GetWidth() > piece2.GetX() + 0.0001 && piece.GetY() + piece.GetHeight() > piece2.GetY() + 0.0001 && piece.GetY() + 0.0001 < piece2.GetY() + piece2.GetHeight());
	}
	protected bool PieceIntersects(int pieceIndex, int sheetIndex, double left, double top, double right, double bottom)
	{
		return this.PieceIntersects((Piece)this.GetParts().GetItem(pieceIndex), sheetIndex, left, top, right, bottom);
	}
	protected bool PieceIntersects(Piece piece, int sheetIndex, double left, double top, double right, double bottom)
	{
		return piece.IsPlaced() && piece.GetSheetIndex() == sheetIndex && (piece.GetX() + 0.0001 < right && piece.GetX() + piece.GetWidth() > left + 0.0001 && piece.GetY() + piece.GetHeight() > top + 0.0001 && piece.GetY() + 0.0001 < bottom);
	}
	protected virtual bool ValidateLayout()
	{
		for (int i = 0; i < this.GetParts().GetCount(); i++) {
			for (int j = i + 1; j < this.GetParts().GetCount(); j++) {
				if (this.PiecesOverlap(i, j)) {
					Piece piece = (Piece)this.GetParts().GetItem(i);
					Piece piece2 = (Piece)this.GetParts().GetItem(j);
					if (string.IsNullOrEmpty(piece.GetId())) {
						piece.SetId(i.ToString());
					}
					if (string.IsNullOrEmpty(piece2.GetId())) {
						piece2.SetId(j.ToString());
					}
					this.errorMessage = string.Format("内部交叉错误表{0}({1}:{2})。请与销售商联系", piece.GetSheetIndex(), piece.GetId(), piece2.GetId());
					return false;
				}
			}
		}
		return true;
	}
	protected virtual bool ValidateSegments()
	{
		if (this.GetSegmentProvider() == null) {
			return true;
		}
		Pair start = new Pair(0.0, 0.0);
		Pair end = new Pair(0.0, 0.0);
		for (int i = 0; i < this.GetParts().GetCount(); i++) {
			if (((Piece)this.GetParts().GetItem(i)).IsPlaced()) {
				int num = this.GetSegmentProvider().GetSegmentCount(i);
				int num2 = this.GetSegmentProvider().GetCategory(i);
				for (int j = 0; j < num; j++) {
					this.GetSegmentProvider().GetSegment(i, j, ref start, ref end);
					for (int k = 0; k < this.GetParts().GetCount(); k++) {
						if (this.PieceIntersects(k, num2, start.First, start.Second, end.First, end.Second)) {
							this.errorMessage = string.Format("嵌套交叉错误({0}.{1}:{2})， 请与销售商联系。", i, j, ((Piece)this.GetParts().GetItem(k)).GetId());
							return false;
						}
					}
				}
			}
		}
		return true;
	}
	protected bool AllowsVertical()
	{
		return this.GetCutDirection() == CutDirection.Vertical || this.GetCutDirection() == CutDirection.Both;
	}
	protected bool AllowsHorizontal()
	{
		return this.GetCutDirection() == CutDirection.Horizontal || this.GetCutDirection() == CutDirection.Both;
	}
	protected virtual int GetMaxGroupSize()
	{
		return 1000000000;
	}
	protected virtual void OnFinishSheet()
	{
		int num = this.GetMaxGroupSize();
		this.sheetGroups.Clear();
		string text = string.Empty;
		int num2 = -1;
		for (int i = 0; i < this.GetSheets().Count(); i++) {
			WidgetGroup sheet = this.GetSheets().GetItem(i);
			if (!sheet.IsVisible()) {
				text = string.Empty;
				if (num2 != -1) {
					this.sheetGroups.Add(new IndexRange(num2, i - num2));
				}
				num2 = -1;
			} else if (sheet.GetTitle() != text || i - num2 == num) {
				text = sheet.GetTitle();
				if (num2 != -1) {
					this.sheetGroups.Add(new IndexRange(num2, i - num2));
				}
				num2 = i;
			}
		}
		if (num2 != -1) {
			this.sheetGroups.Add(new IndexRange(num2, this.GetSheets().Count() - num2));
		}
	}
	public bool Run()
	{
		this.errorMessage = string.Empty;
		if (!this.ValidateSheets()) {
			return false;
		}
		this.SelectWidestSheet();
		if (this.currentSheet == null) {
			this.errorMessage = "没有原板。";
			return false;
		}
		if (this.GetCheckSheetWidth() && !this.ValidatePieceSizes()) {
			return false;
		}
		if (!this.ValidateMaxCutLength()) {
			return false;
		}
		if (!this.ValidateRemnantSizes()) {
			return false;
		}
		this.ComputeStageCounts();
		bool flag = false;
		try {
			flag = this.Solve();
		} catch (Exception ex) {
			this.errorMessage = "内部错误: " + ex.Message;
		}
		if (flag) {
			this.OnBeforeCuts();
			if (flag = this.ValidateLayout()) {
				this.ComputeWasteRatio();
				this.GetParts().Sort(new NestingBase.PartOrderComparer());
				this.CreateSegmentProvider();
				if ((flag = this.ValidateSegments()) && this.GetSheetGroups() != null) {
					this.OnFinishSheet();
				}
				this.placedCount = this.GetParts().GetCount() - this.unplacedCount;
			}
		}
		return flag;
	}
	public WidgetGroup GetCurrentSheet()
	{
		return this.currentSheet;
	}
	public PartCollection GetParts()
	{
		return this.parts;
	}
	public void SetParts(PartCollection value)
	{
		this.parts = value;
	}
	public ItemCollectionModel GetSheets()
	{
		return this.sheets;
	}
	public void SetSheets(ItemCollectionModel value)
	{
		this.sheets = value;
	}
	public string GetErrorMessage()
	{
		return this.errorMessage;
	}
	public int GetStageCount()
	{
		return this.stageCount;
	}
	public double GetWasteRatio()
	{
		return this.wasteRatio;
	}
	public SegmentProvider GetSegmentProvider()
	{
		return this.segmentProvider;
	}
	public CutDirection GetCutDirection()
	{
		return this.cutDirection;
	}
	public void SetCutDirection(CutDirection value)
	{
		this.cutDirection = value;
	}
	public CutMode GetCutMode()
	{
		return this.cutMode;
	}
	public void SetCutMode(CutMode value)
	{
		this.cutMode = value;
	}
	public double GetMinRemnantSize()
	{
		return this.minRemnantSize;
	}
	public void SetMinRemnantSize(double value)
	{
		this.minRemnantSize = value;
	}
	public double GetReservedSize()
	{
		return this.reservedSize;
	}
	public void SetReservedSize(double value)
	{
		this.reservedSize = value;
	}
	public double GetMaxCutLength()
	{
		return this.maxCutLength;
	}
	public void SetMaxCutLength(double value)
	{
		this.maxCutLength = value;
	}
	public List<IndexRange> GetSheetGroups()
	{
		return this.sheetGroups;
	}
	public void SetSheetGroups(List<IndexRange> value)
	{
		this.sheetGroups = value;
	}
	public CutGeometry GetCutGeometry()
	{
		return this.cutGeometry;
	}
	public void SetCutGeometry(CutGeometry value)
	{
		this.cutGeometry = value;
	}
	public bool GetCheckSheetWidth()
	{
		return this.checkSheetWidth;
	}
	public void SetCheckSheetWidth(bool value)
	{
		this.checkSheetWidth = value;
	}
	public bool GetOptionEnabled()
	{
		return this.optionEnabled;
	}
	public void SetOptionEnabled(bool value)
	{
		this.optionEnabled = value;
	}
	public int GetPlacedCount()
	{
		return this.placedCount;
	}
}
