/*
 * Holds the settings of a cutting job: saw width, the four trims, thicknesses, cutting method,
 * units and waste limits, plus the part, hole and stock lists. It saves and loads them through the
 * base class's attribute and child hooks. LoadFile and SaveFile depend on OpenReader and
 * OpenWriter, which return null in the base class, so only a subclass such as TextXmlJobStorage
 * actually touches files. For layout, ExportPartOutlines and AddSheet grow parts by the saw width
 * and shrink sheets by the trims. ApplyTrims and OffsetLayout then apply the reverse adjustments
 * to the results.
 */
using System;
using System.Xml;

/// <summary>
/// Проект.
/// </summary>
[System.Runtime.InteropServices.ComVisible(false)]
public class CuttingJob : XmlSerializerBase
{
	/// <summary>
	/// Set by SetUnits when the unit changes and cleared after a successful LoadFile.
	/// </summary>
	private bool isDirty;

	private int cuttingMethod;

	private int units;

	private string title;

	private double defaultOffset;

	/// <summary>
	/// Supplies the sheet size when the method is simple or the stock list is empty.
	/// </summary>
	private PrioritizedItem stockSheet = new PrioritizedItem();

	private FlexibleValue sawWidth = new FlexibleValue();

	private PartList parts = new PartList();

	/// <summary>
	/// Each hole carries a sheet number that AddSheet matches against the index of the sheet it has
	/// just added.
	/// </summary>
	private ElementList holes = new ElementList();

	/// <summary>
	/// Holds a StockList instance, and BuildLabels casts its items to PrioritizedItem.
	/// </summary>
	private PartList stocks = new StockList();

	/// <summary>
	/// Set by BuildLabels; it is true when sheets come from the 500 default copies or the stock
	/// list reports detection.
	/// </summary>
	private bool stockDetection;

	private int maxPatternSize;

	private FlexibleValue trimLeft = new FlexibleValue();

	private FlexibleValue trimTop = new FlexibleValue();

	private FlexibleValue trimRight = new FlexibleValue();

	private FlexibleValue trimBottom = new FlexibleValue();

	/// <summary>
	/// The same value is the reading default and is restored by ResetDefaults.
	/// </summary>
	private int maxCutLevel = 2147483647;

	private FlexibleValue sheetThickness = new FlexibleValue();

	private FlexibleValue maxThickness = new FlexibleValue();

	private string unitLabel = "cm";

	private CutMode wastePartControl = CutMode.Normal;

	private FlexibleValue wasteSizeMin = new FlexibleValue();

	private FlexibleValue patternScale = new FlexibleValue();

	private bool useMaxCutLength = false;

	private bool completeMode = true;

	private CutDirection orientation = CutDirection.Both;

	/// <summary>
	/// Number of decimal places Math.Round keeps in most setters and in sheet and part sizes.
	/// </summary>
	public int Precision = 3;

	/// <summary>
	/// Number of stock copies AddStocks creates when it is given a count of 0 or less.
	/// </summary>
	public int DefaultPatternCount = 10000;

	public CuttingJob()
	{
		this.ResetDefaults();
	}

	/// <summary>
	/// Units goes through SetUnits so that unitLabel and the dirty flag follow it. The OrDefault
	/// reads fall back to the same values ResetDefaults sets, so files without those attributes
	/// still load.
	/// </summary>
	protected override void OnReadAttributes()
	{
		this.sawWidth.Assign(this.ReadAttribute("SawWidth"));
		this.cuttingMethod = this.ReadInt("Method");
		this.SetUnits(this.ReadInt("Units"));
		this.title = this.ReadAttribute("Title");
		this.trimLeft.Assign(this.ReadAttribute("TrimLeft"));
		this.trimTop.Assign(this.ReadAttribute("TrimTop"));
		this.trimRight.Assign(this.ReadAttribute("TrimRight"));
		this.trimBottom.Assign(this.ReadAttribute("TrimBottom"));
		this.sheetThickness.Assign(this.ReadAttribute("SheetThickness"));
		this.maxThickness.Assign(this.ReadAttribute("MaxThickness"));
		this.wastePartControl = (CutMode)this.ReadIntOrDefault("WastePartControl", (int)CutMode.Normal);
		this.wasteSizeMin.Assign(this.ReadAttribute("WasteSizeMin"));
		this.maxPatternSize = this.ReadInt("MaxPatternSize");
		this.patternScale.Assign(this.ReadAttribute("PatternScale"));
		this.useMaxCutLength = this.ReadBoolOrDefault("UseMaxCutLength", false);
		this.completeMode = this.ReadBoolOrDefault("CompleteMode", true);
		this.orientation = (CutDirection)this.ReadIntOrDefault("Orientation", (int)CutDirection.Both);
		this.maxCutLevel = this.ReadIntOrDefault("MaxCutLevel", int.MaxValue);

	}

	/// <summary>
	/// Children are read in the same order OnWriteChildren writes them: Stock, Parts, Holes,
	/// Stocks.
	/// </summary>
	protected override void OnReadChildren()
	{
		this.stockSheet.ReadFrom(reader, "Stock");
		this.parts.ReadFrom(reader, "Parts");
		this.holes.ReadFrom(reader, "Holes");
		this.stocks.ReadFrom(reader, "Stocks");
	}

	protected override void OnWriteAttributes()
	{
		this.WriteAttribute("SawWidth", this.sawWidth.GetDisplayText());
		this.WriteInt("Method", this.cuttingMethod);
		this.WriteInt("Units", this.units);
		this.WriteAttribute("Title", this.title);
		this.WriteAttribute("TrimLeft", this.trimLeft.GetDisplayText());
		this.WriteAttribute("TrimTop", this.trimTop.GetDisplayText());
		this.WriteAttribute("TrimRight", this.trimRight.GetDisplayText());
		this.WriteAttribute("TrimBottom", this.trimBottom.GetDisplayText());
		this.WriteAttribute("SheetThickness", this.sheetThickness.GetDisplayText());
		this.WriteAttribute("MaxThickness", this.maxThickness.GetDisplayText());
		this.WriteInt("WastePartControl", (int)this.wastePartControl);
		this.WriteAttribute("WasteSizeMin", this.wasteSizeMin.GetDisplayText());
		this.WriteAttribute("PatternScale", this.patternScale.GetDisplayText());
		this.WriteInt("MaxPatternSize", this.maxPatternSize);
		this.WriteBool("UseMaxCutLength", this.useMaxCutLength);
		this.WriteBool("CompleteMode", this.completeMode);
		this.WriteInt("Orientation", (int)this.orientation);
		this.WriteInt("MaxCutLevel", this.maxCutLevel);
	}

	protected override void OnWriteChildren()
	{
		this.stockSheet.WriteTo(this.writer, "Stock");
		this.parts.WriteTo(this.writer, "Parts");
		this.holes.WriteTo(this.writer, "Holes");
		this.stocks.WriteTo(this.writer, "Stocks");
	}

	/// <summary>
	/// Units, title, unitLabel and the dirty flag are left as they are. Method 3 counts for
	/// UsesStockCuts but not for IsSimpleMethod.
	/// </summary>
	public void ResetDefaults()
	{
		this.stockSheet.SetWidth(0.0);
		this.stockSheet.SetHeight(0.0);
		this.sawWidth.SetNumericValue(0.0);
		this.trimLeft.SetNumericValue(0.0);
		this.trimTop.SetNumericValue(0.0);
		this.trimRight.SetNumericValue(0.0);
		this.trimBottom.SetNumericValue(0.0);
		this.sheetThickness.SetNumericValue(0.0);
		this.maxThickness.SetNumericValue(0.0);
		this.wastePartControl = CutMode.Normal;
		this.wasteSizeMin.SetNumericValue(0.0);
		this.patternScale.SetNumericValue(0.0);
		this.completeMode = true;
		this.useMaxCutLength = false;
		this.maxPatternSize = 0;
		this.orientation = CutDirection.Both;
		this.maxCutLevel = int.MaxValue;
		this.cuttingMethod = 3;
		this.parts.Clear();
		this.holes.Clear();
		this.stocks.Clear();
	}

	protected virtual XmlReader OpenReader(string fileName)
	{
		return null;
	}

	/// <summary>
	/// If no reader is returned, nothing happens. The dirty flag is cleared only when ReadFrom
	/// finishes without an exception, and the reader is closed either way.
	/// </summary>
	public void LoadFile(string fileName)
	{
		XmlReader xmlReader = this.OpenReader(fileName);
		if (xmlReader != null)
		{
			try
			{
				this.ReadFrom(xmlReader, "Root");
				this.SetIsDirty(false);
				return;
			}
			finally
			{
				xmlReader.Close();
			}
		}
	}

	protected virtual XmlWriter OpenWriter(string fileName)
	{
		return null;
	}

	/// <summary>
	/// Leaves the dirty flag unchanged, and the writer is closed even if WriteTo throws.
	/// </summary>
	public void SaveFile(string fileName)
	{
		XmlWriter xmlWriter = this.OpenWriter(fileName);
		if (xmlWriter != null)
		{
			try
			{
				this.WriteTo(xmlWriter, "Root");
			}
			finally
			{
				xmlWriter.Close();
			}
		}
	}

	/// <summary>
	/// Each active part with count n adds n separate pieces. Each size is rounded to Precision and
	/// then grows by the saw width. For example, 100.12345 with Precision 3 and a saw width of 0.4
	/// gives 100.523. Pieces keep the part's id, rotatability and tag.
	/// </summary>
	public void ExportPartOutlines(PartList partList, PartCollection pieces)
	{
		pieces.Clear();
		double saw = this.GetSawWidth();
		for (int i = 0; i < partList.GetCount(); i++)
		{
			PlaceableItem part = partList.GetPart(i);
			if (part.GetActive())
			{
				for (int j = 0; j < part.GetCount(); j++)
				{
					Piece piece = new Piece(Math.Round(part.GetWidth(), this.Precision) + saw, Math.Round(part.GetHeight(), this.Precision) + saw);
					piece.SetId(part.GetId());
					piece.SetRotatable(part.GetRotatable());
					piece.SetTag(part.GetTag());
					pieces.Add(piece);
				}
			}
		}
	}

	public void ExportParts(PartCollection pieces)
	{
		this.ExportPartOutlines(this.GetParts(), pieces);
	}

	private void AddSheet(ItemCollectionModel model, double width, double height, int priority, string name)
	{
		// The usable size is the size plus the saw width minus both trims on that axis. For
		// example, a width of 2000 with a saw width of 4 and trims of 10 and 10 gives 1984.
		WidgetGroup sheet = model.AddItemWithOptions(width + this.GetSawWidth() - this.GetTrimLeft() - this.GetTrimRight(), height + this.GetSawWidth() - this.GetTrimTop() - this.GetTrimBottom(), false, priority, name);
		// The new sheet's index is its position in the model, so holes only land correctly if
		// sheets are added in the order their numbers refer to.
		int sheetIndex = model.Count() - 1;
		for (int i = 0; i < this.GetHoles().GetCount(); i++)
		{
			SheetPlacement hole = this.GetHoles().GetElement(i);
			if (hole.GetSheetNumber() == sheetIndex)
			{
				// Hole positions are shifted by the left and top trims into the trimmed sheet's
				// coordinates.
				sheet.AddChild(hole.GetXPosition() - this.GetTrimLeft(), hole.GetYPosition() - this.GetTrimTop(), hole.GetWidth(), hole.GetHeight());
			}
		}
	}

	/// <summary>
	/// The model is filled in one of three ways: one strip sheet for simple methods, one sheet per
	/// active stock copy, or 500 copies of the stock sheet named "0" to "499".
	/// </summary>
	public void BuildLabels(ItemCollectionModel model)
	{
		model.ClearAll();
		this.stockDetection = false;
		if (this.IsSimpleMethod())
		{
			// The height is padded with both trims, so after AddSheet subtracts them the sheet is
			// 1 plus the saw width high.
			this.AddSheet(model, Math.Round(this.GetStockSheet().GetWidth(), this.Precision), 1.0 + this.GetTrimTop() + this.GetTrimBottom(), 0, string.Empty);
			return;
		}
		if (this.GetStocks().GetCount() > 0)
		{
			this.stockDetection = this.GetStocks().GetIsDetection();
			for (int i = 0; i < this.GetStocks().GetCount(); i++)
			{
				PlaceableItem item = this.GetStocks().GetPart(i);
				PrioritizedItem stock = (PrioritizedItem)item;
				if (stock.GetActive())
				{
					for (int j = 0; j < stock.GetCount(); j++)
					{
						this.AddSheet(model, Math.Round(stock.GetWidth(), this.Precision), Math.Round(stock.GetHeight(), this.Precision), stock.GetPriority(), stock.GetId());
					}
				}
			}
			return;
		}
		this.stockDetection = true;
		for (int k = 0; k < 500; k++)
		{
			this.AddSheet(model, Math.Round(this.GetStockSheet().GetWidth(), this.Precision), Math.Round(this.GetStockSheet().GetHeight(), this.Precision), 0, k.ToString());
		}
	}

	/// <summary>
	/// A count of 0 or less creates DefaultPatternCount copies and switches the stock list to
	/// detection. With an empty id, each copy takes the stock count before it is added, so the ids
	/// become "0", "1" and so on.
	/// </summary>
	public void AddStocks(double width, double height, int count, string id, int priority)
	{
		if (count <= 0)
		{
			count = this.DefaultPatternCount;
			this.GetStocks().SetIsDetection(true);
		}
		for (int i = 0; i < count; i++)
		{
			PrioritizedItem stock = new PrioritizedItem();
			if (id == string.Empty)
			{
				stock.SetId(this.GetStocks().GetCount().ToString());
			}
			else
			{
				stock.SetId(id);
			}
			stock.SetWidth(width);
			stock.SetHeight(height);
			stock.SetCount(1);
			stock.SetActive(true);
			stock.SetRotatable(false);
			stock.SetPriority(priority);
			this.GetStocks().AddPart(stock);
		}
	}

	/// <summary>
	/// Each copy's tag is the part count before it is added, so the tags run in sequence. A count
	/// of 0 or less adds nothing.
	/// </summary>
	public void AddParts(double width, double height, int count, string id, bool rotatable)
	{
		for (int i = 0; i < count; i++)
		{
			PlaceableItem part = new PlaceableItem();
			part.SetId(id);
			part.SetTag(this.GetParts().GetCount());
			part.SetWidth(width);
			part.SetHeight(height);
			part.SetCount(1);
			part.SetActive(true);
			part.SetRotatable(rotatable);
			this.GetParts().AddPart(part);
		}
	}

	/// <summary>
	/// Draws no lines for simple methods, beyond clearing the geometry. Hidden sheets still count
	/// toward the sheet count, but they get no lines. Each line sits half a line width outside the
	/// trimmed area. For example, a line width of 2 with a left trim of 10 puts the line at x = 9.
	/// </summary>
	public void DrawTrimLines(ItemCollectionModel model, CutGeometry geometry, double lineWidth, bool verticalFirst)
	{
		geometry.Clear();
		if (this.IsSimpleMethod())
		{
			return;
		}
		geometry.SetSheetCount(model.Count());
		double half = lineWidth * 0.5;
		for (int i = 0; i < model.Count(); i++)
		{
			Widget sheet = model.GetItem(i);
			if (sheet.IsVisible())
			{
				double left = this.GetTrimLeft();
				double top = this.GetTrimTop();
				double right = sheet.GetRight() - this.GetTrimRight();
				double bottom = sheet.GetBottom() - this.GetTrimBottom();
				// When verticalFirst is set, the vertical trim lines run the full sheet height and
				// the horizontal ones only span between the side trims. Otherwise the roles swap.
				if (verticalFirst)
				{
					if (this.GetTrimLeft() > 0.0)
					{
						geometry.AddLine(i, left - half, 0.0, left - half, sheet.GetBottom());
					}
					if (this.GetTrimRight() > 0.0)
					{
						geometry.AddLine(i, right + half, 0.0, right + half, sheet.GetBottom());
					}
					if (this.GetTrimTop() > 0.0)
					{
						geometry.AddLine(i, left, top - half, right, top - half);
					}
					if (this.GetTrimBottom() > 0.0)
					{
						geometry.AddLine(i, left, bottom + half, right, bottom + half);
					}
				}
				else
				{
					if (this.GetTrimTop() > 0.0)
					{
						geometry.AddLine(i, 0.0, top - half, sheet.GetRight(), top - half);
					}
					if (this.GetTrimBottom() > 0.0)
					{
						geometry.AddLine(i, 0.0, bottom + half, sheet.GetRight(), bottom + half);
					}
					if (this.GetTrimLeft() > 0.0)
					{
						geometry.AddLine(i, left - half, top, left - half, bottom);
					}
					if (this.GetTrimRight() > 0.0)
					{
						geometry.AddLine(i, right + half, top, right + half, bottom);
					}
				}
			}
		}
	}

	public void ApplyTrims(PartCollection pieces, bool keepHeight)
	{
		// The loop goes backwards so that RemoveAt does not shift pieces that have not been
		// visited yet.
		for (int i = pieces.GetCount() - 1; i >= 0; i--)
		{
			Widget piece = pieces.GetItem(i);
			// Removes the saw width that ExportPartOutlines added and moves the piece out of
			// trimmed coordinates. With keepHeight set, height and Y are left alone.
			piece.SetWidth(piece.GetWidth() - this.GetSawWidth());
			if (!keepHeight)
			{
				piece.SetHeight(piece.GetHeight() - this.GetSawWidth());
			}
			piece.SetX(piece.GetX() + this.GetTrimLeft());
			if (!keepHeight)
			{
				piece.SetY(piece.GetY() + this.GetTrimTop());
			}
			// Pieces reduced to zero or negative size are dropped.
			if (piece.GetWidth() <= 0.0 || piece.GetHeight() <= 0.0)
			{
				pieces.RemoveAt(i);
			}
		}
	}

	/// <summary>
	/// A zero or negative minimum is left unchanged.
	/// </summary>
	public void ExpandWasteSize()
	{
		if (this.GetWasteSizeMin() > 0.0)
		{
			this.SetWasteSizeMin(this.GetWasteSizeMin() + this.GetSawWidth());
		}
	}

	/// <summary>
	/// Subtracts whatever the current value is, so a zero minimum becomes minus the saw width.
	/// </summary>
	public void ShrinkWasteSize()
	{
		this.SetWasteSizeMin(this.GetWasteSizeMin() - this.GetSawWidth());
	}

	/// <summary>
	/// Undoes AddSheet's sizing on every sheet by adding back the trims minus the saw width. For
	/// example, 1984 + 20 - 4 gives 2000. Children are moved by the left and top trims, and the
	/// model takes the largest width and height among the visible sheets.
	/// </summary>
	public void OffsetLayout(ItemCollectionModel model)
	{
		double extraWidth = this.GetTrimLeft() + this.GetTrimRight() - this.GetSawWidth();
		double extraHeight = this.GetTrimTop() + this.GetTrimBottom() - this.GetSawWidth();
		double maxHeight = 0.0;
		double maxWidth = 0.0;
		for (int i = 0; i < model.Count(); i++)
		{
			WidgetGroup sheet = model.GetItem(i);
			sheet.SetWidth(sheet.GetWidth() + extraWidth);
			sheet.SetHeight(sheet.GetHeight() + extraHeight);
			if (sheet.IsVisible())
			{
				maxHeight = Math.Max(maxHeight, sheet.GetHeight());
				maxWidth = Math.Max(maxWidth, sheet.GetWidth());
			}
			for (int j = 0; j < sheet.GetChildCount(); j++)
			{
				Widget child = sheet.GetChild(j);
				child.SetX(child.GetX() + this.GetTrimLeft());
				child.SetY(child.GetY() + this.GetTrimTop());
			}
		}
		model.SetWidth(maxWidth);
		model.SetHeight(maxHeight);
	}

	public PartList GetParts()
	{
		return this.parts;
	}

	public ElementList GetHoles()
	{
		return this.holes;
	}

	public PartList GetStocks()
	{
		return this.stocks;
	}

	public double GetSawWidth()
	{
		return this.sawWidth.GetNumericValue();
	}

	public void SetSawWidth(double value)
	{
		// Like the other numeric setters, this rounds to Precision. SetPatternScale is the one
		// that stores its value unrounded.
		this.sawWidth.SetNumericValue(Math.Round(value, this.Precision));
	}

	public FlexibleValue GetSawWidthSetting()
	{
		return this.sawWidth;
	}

	public PrioritizedItem GetStockSheet()
	{
		return this.stockSheet;
	}

	public bool GetIsDirty()
	{
		return this.isDirty;
	}

	public void SetIsDirty(bool value)
	{
		this.isDirty = value;
	}

	public int GetCuttingMethod()
	{
		return this.cuttingMethod;
	}

	public void SetCuttingMethod(int value)
	{
		this.cuttingMethod = value;
	}

	/// <summary>
	/// Every method listed here is also listed in UsesStockCuts.
	/// </summary>
	public bool IsSimpleMethod()
	{
		return this.GetCuttingMethod() == 2 || this.GetCuttingMethod() == 0 || this.GetCuttingMethod() == 4 || this.GetCuttingMethod() == 9 || this.GetCuttingMethod() == 10 || this.GetCuttingMethod() == 6;
	}

	public bool UsesStockCuts()
	{
		return this.GetCuttingMethod() == 5 || this.GetCuttingMethod() == 4 || this.GetCuttingMethod() == 2 || this.GetCuttingMethod() == 3 || this.GetCuttingMethod() == 6 || this.GetCuttingMethod() == 9 || this.GetCuttingMethod() == 10 || this.GetCuttingMethod() == 11 || this.GetCuttingMethod() == 12 || this.GetCuttingMethod() == 7;
	}

	public double GetTrimLeft()
	{
		return this.trimLeft.GetNumericValue();
	}

	public void SetTrimLeft(double value)
	{
		this.trimLeft.SetNumericValue(Math.Round(value, this.Precision));
	}

	public FlexibleValue GetTrimLeftSetting()
	{
		return this.trimLeft;
	}

	public double GetTrimTop()
	{
		return this.trimTop.GetNumericValue();
	}

	public void SetTrimTop(double value)
	{
		this.trimTop.SetNumericValue(Math.Round(value, this.Precision));
	}

	public FlexibleValue GetTrimTopSetting()
	{
		return this.trimTop;
	}

	public double GetTrimRight()
	{
		return this.trimRight.GetNumericValue();
	}

	public void SetTrimRight(double value)
	{
		this.trimRight.SetNumericValue(Math.Round(value, this.Precision));
	}

	public FlexibleValue GetTrimRightSetting()
	{
		return this.trimRight;
	}

	public double GetTrimBottom()
	{
		return this.trimBottom.GetNumericValue();
	}

	public void SetTrimBottom(double value)
	{
		this.trimBottom.SetNumericValue(Math.Round(value, this.Precision));
	}

	public FlexibleValue GetTrimBottomSetting()
	{
		return this.trimBottom;
	}

	public int GetMaxCutLevel()
	{
		return this.maxCutLevel;
	}

	public void SetMaxCutLevel(int value)
	{
		this.maxCutLevel = value;
	}

	public double GetSheetThickness()
	{
		return this.sheetThickness.GetNumericValue();
	}

	public void SetSheetThickness(double value)
	{
		this.sheetThickness.SetNumericValue(Math.Round(value, this.Precision));
	}

	public FlexibleValue GetSheetThicknessSetting()
	{
		return this.sheetThickness;
	}

	public double GetMaxThickness()
	{
		return this.maxThickness.GetNumericValue();
	}

	public void SetMaxThickness(double value)
	{
		this.maxThickness.SetNumericValue(Math.Round(value, this.Precision));
	}

	public FlexibleValue GetMaxThicknessSetting()
	{
		return this.maxThickness;
	}

	public bool HasTrim()
	{
		// The saw width alone is enough to make this true.
		return this.GetSawWidth() > 0.0 || this.GetTrimLeft() > 0.0 || this.GetTrimTop() > 0.0 || this.GetTrimRight() > 0.0 || this.GetTrimBottom() > 0.0;
	}

	public bool HasThickness()
	{
		return this.GetMaxThickness() > 0.0 || this.GetSheetThickness() > 0.0;
	}

	public double GetDefaultOffset()
	{
		return this.defaultOffset;
	}

	public void SetDefaultOffset(double value)
	{
		this.defaultOffset = value;
	}

	public string GetTitle()
	{
		return this.title;
	}

	public void SetTitle(string value)
	{
		this.title = value;
	}

	public int GetUnits()
	{
		return this.units;
	}

	/// <summary>
	/// The dirty flag is set only when the value actually changes. Unit 2 selects "inch" and any
	/// other value selects "cm", replacing any label set through SetUnitLabel.
	/// </summary>
	public void SetUnits(int value)
	{
		if (this.units != value)
		{
			this.SetIsDirty(true);
		}
		this.units = value;
		if (this.units == 2)
		{
			this.unitLabel = "inch";
			return;
		}
		this.unitLabel = "cm";
	}

	public string GetUnitLabel()
	{
		return this.unitLabel;
	}

	public void SetUnitLabel(string value)
	{
		this.unitLabel = value;
	}

	public int GetMaxPatternSize()
	{
		return this.maxPatternSize;
	}

	public void SetMaxPatternSize(int value)
	{
		this.maxPatternSize = value;
	}

	public CutMode GetWastePartControl()
	{
		return this.wastePartControl;
	}

	public void SetWastePartControl(CutMode value)
	{
		this.wastePartControl = value;
	}

	public double GetWasteSizeMin()
	{
		return this.wasteSizeMin.GetNumericValue();
	}

	public void SetWasteSizeMin(double value)
	{
		this.wasteSizeMin.SetNumericValue(Math.Round(value, this.Precision));
	}

	public FlexibleValue GetWasteSizeMinSetting()
	{
		return this.wasteSizeMin;
	}

	public double GetPatternScale()
	{
		return this.patternScale.GetNumericValue();
	}

	public void SetPatternScale(double value)
	{
		this.patternScale.SetNumericValue(value);
	}

	public FlexibleValue GetPatternScaleSetting()
	{
		return this.patternScale;
	}

	public bool GetCompleteMode()
	{
		return this.completeMode;
	}

	public void SetCompleteMode(bool value)
	{
		this.completeMode = value;
	}

	public bool GetUseMaxCutLength()
	{
		return this.useMaxCutLength;
	}

	public void SetUseMaxCutLength(bool value)
	{
		this.useMaxCutLength = value;
	}

	public CutDirection GetOrientation()
	{
		return this.orientation;
	}

	public void SetOrientation(CutDirection value)
	{
		this.orientation = value;
	}
}

/// <summary>
/// Чтение и запись из регулярного формата XML.
/// </summary>
[System.Runtime.InteropServices.ComVisible(false)]
public sealed class TextXmlJobStorage : CuttingJob
{
	/// <summary>
	/// Whitespace nodes are skipped, and with the resolver set to null, external references in the
	/// file are not resolved.
	/// </summary>
	protected override XmlReader OpenReader(string fileName)
	{
		XmlTextReader xmlTextReader = new XmlTextReader(fileName);
		xmlTextReader.WhitespaceHandling = WhitespaceHandling.None;
		xmlTextReader.XmlResolver = null;
		return xmlTextReader;
	}

	protected override XmlWriter OpenWriter(string fileName)
	{
		// With a null encoding, XmlTextWriter writes UTF-8.
		return new XmlTextWriter(fileName, null);
	}
}
