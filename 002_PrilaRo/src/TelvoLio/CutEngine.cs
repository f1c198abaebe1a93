/*
 * Exposes the cutting engine to COM clients as a thin facade over two objects made in the
 * constructor. A TextXmlJobStorage holds the job settings, and a PanelNester takes parts and
 * stock, runs the calculation and holds the results. Callers set options, add parts and stock,
 * call Execute or ExecuteLinear, then read layouts, placed parts, waste pieces and cuts by index.
 * Placed-part indexes are given and returned in input order, and the nester's two index maps
 * translate to and from its result order. License calls go to Registration and copy its limits
 * into the nester.
 */
using System;
using System.Runtime.InteropServices;

namespace TelvoLio
{
    [Guid("404EB788-78DB-443B-BF75-E369DD9AE03A")]
    [ClassInterface(ClassInterfaceType.None)]
    [ProgId("CutGLib.CutEngine")]
    public class CutEngine : _CutEngine
    {
        /// <summary>
        /// Holds the job settings; the nester is pointed at this same object in the constructor.
        /// </summary>
        private TextXmlJobStorage StockTask;
        private PanelNester Manager;
        #region Task Properties
        /// <summary>
        /// Each task property forwards straight to the matching getter and setter of the settings
        /// object.
        /// </summary>
        public double SawWidth
        {
            set
            {
                this.StockTask.SetSawWidth(value);
            }
            get
            {
                return this.StockTask.GetSawWidth();
            }
        }

        public double TrimLeft
        {
            set
            {
                this.StockTask.SetTrimLeft(value);
            }
            get
            {
                return this.StockTask.GetTrimLeft();
            }
        }

        public double TrimTop
        {
            set
            {
                this.StockTask.SetTrimTop(value);
            }
            get
            {
                return this.StockTask.GetTrimTop();
            }
        }

        public double TrimRight
        {
            set
            {
                this.StockTask.SetTrimRight(value);
            }
            get
            {
                return this.StockTask.GetTrimRight();
            }
        }

        public double TrimBottom
        {
            set
            {
                this.StockTask.SetTrimBottom(value);
            }
            get
            {
                return this.StockTask.GetTrimBottom();
            }
        }
        public bool CompleteMode
        {
            set
            {
                this.StockTask.SetCompleteMode(value);
            }
            get
            {
                return this.StockTask.GetCompleteMode();
            }
        }
        public double WasteSizeMin
        {
            set
            {
                this.StockTask.SetWasteSizeMin(value);
            }
            get
            {
                return this.StockTask.GetWasteSizeMin();
            }
        }

        /// <summary>
        /// Stored as a pattern scale: true writes 100 and false writes 0. The getter reports true
        /// for any positive scale, so a scale of 50 set elsewhere still reads as true.
        /// </summary>
        public bool UseLayoutMinimization
        {
            set
            {
                if (value)
                {
                    StockTask.SetPatternScale(100.0);
                }
                else
                {
                    StockTask.SetPatternScale(0.0);
                }
            }
            get
            {
                return StockTask.GetPatternScale() > 0.0;
            }
        }

        public int MaxCutLevel
        {
            set { this.StockTask.SetMaxCutLevel(value); }
            get { return this.StockTask.GetMaxCutLevel(); }
        }
        #endregion
        #region Readonly Results
        /// <summary>
        /// Zu zersägende Teile
        /// </summary>
        public int PartCount
        {
            // Falls back to the part count held in the settings object while the nester has no
            // source parts.
            get
            {
                if (Manager.GetSourceParts().GetCount() == 0)
                {
                    return StockTask.GetParts().GetCount();
                }
                return Manager.GetSourceParts().GetCount();
            }
        }

        /// <summary>
        /// Teilmenge die nicht passt
        /// </summary>
        public int RemainingPartCount
        {
            get
            {
                return this.Manager.GetTargetParts().GetCount();
            }
        }

        /// <summary>
        /// Stockanzahl
        /// </summary>
        public int StockCount
        {
            get
            {
                return this.Manager.GetBoundSize().Count();
            }
        }

        /// <summary>
        /// Benutzte Stockanzahl
        /// </summary>
        public int UsedStockCount
        {
            get
            {
                return this.Manager.GetSheetCount();
            }
        }

        /// <summary>
        /// Counted from the settings object's stock sheets rather than from the nester, unlike
        /// StockCount.
        /// </summary>
        public int LinearStockCount
        {
            get
            {
                return this.StockTask.GetStockSheet().GetCount();
            }
        }

        public int UsedLinearStockCount
        {
            // Returns the same nester sheet count as UsedStockCount.
            get
            {
                return this.UsedStockCount;
            }
        }

        /// <summary>
        /// Layout-Anzahl
        /// </summary>
        public int LayoutCount
        {
            get
            {
                return this.Manager.GetResultRegions().Count;
            }
        }

        /// <summary>
        /// Read back from the nester, where the license methods store Registration's unit limit;
        /// MaxSizeSizes does the same with the count limit.
        /// </summary>
        public int MaxPartSizes
        {
            get
            {
                return this.Manager.GetMaxSourceKinds();
            }
        }

        public int MaxSizeSizes
        {
            get
            {
                return this.Manager.GetMaxTargetKinds();
            }
        }

        public double ElapsedTime
        {
            get
            {
                return this.Manager.GetElapsedSeconds();
            }
        }
        #endregion
        #region Solution Properties
        public int PlacedPartCount
        {
            get
            {
                return this.Manager.GetPieceCount();
            }
        }

        public string Version
        {
            get
            {
                return "";
            }
        }
        #endregion
        /// <summary>
        /// Unless the argument equals the expected access string, the constructor returns early and
        /// both fields stay null, so every later member that uses them throws
        /// NullReferenceException. On success the nester receives the settings object through
        /// SetOptions.
        /// </summary>
        public CutEngine(string mybz)
        {
            if (mybz != "ACCESS_CODE_PLACEHOLDER")
            {
                return;
            }
            this.StockTask = new TextXmlJobStorage();
            this.Manager = new PanelNester();
            this.Manager.SetOptions(this.StockTask);
        }
        #region Private methods
        private string InternalCalculate(bool aIsLinear)
        {
            return this.Manager.Calculate(aIsLinear);
        }

        /// <summary>
        /// Maps input order to the nester's result order; GetResultPart and the per-part cut
        /// methods go through this map.
        /// </summary>
        private int Inp2ResPartIndex(int aInputIndex)
        {
            return Manager.GetSourceIndexMap().Get(aInputIndex);
        }

        /// <summary>
        /// Maps result order back to input order, for part indexes read from a stock's group.
        /// </summary>
        private int Res2InpPartIndex(int aResultIndex)
        {
            return Manager.GetTargetIndexMap().Get(aResultIndex);
        }

        /// <summary>
        /// True only when IsRegistered returns 0 and the status code is zero or negative.
        /// </summary>
        private bool PartIntersection()
        {
            return Registration.IsRegistered() == 0 && !(Registration.GetStatusCode() > 0);
        }
        #endregion
        #region _CutEngine Members

        public void Clear()
        {
            Manager.Reset();
        }

        public string ComputerHardwareCode()
        {
            return Registration.GetKey();
        }

        /// <summary>
        /// Passes the key on, then copies Registration's unit and count limits into the nester,
        /// where MaxPartSizes and MaxSizeSizes read them back.
        /// </summary>
        public void SetComputerLicenseKey(string aLicenseKey)
        {
            Registration.SetKey(aLicenseKey);
            Manager.SetMaxSourceKinds(Registration.GetUnitLimit());
            Manager.SetMaxTargetKinds(Registration.GetCountLimit());
        }

        /// <summary>
        /// Works like SetComputerLicenseKey, except that the key goes through ValidateKey instead
        /// of SetKey.
        /// </summary>
        public void SetSiteLicenseKey(string aLicenseKey)
        {
            Registration.ValidateKey(aLicenseKey);
            Manager.SetMaxSourceKinds(Registration.GetUnitLimit());
            Manager.SetMaxTargetKinds(Registration.GetCountLimit());
        }
        /// <summary>
        /// A call with four arguments binds to the next overload, because C# prefers a candidate
        /// that needs no default argument; both end in the same TryAddSource call with an empty id.
        /// </summary>
        public bool AddPart(double AWidth, double AHeight, int aCount, bool ARotatable, string id = "")
        {
            return this.Manager.TryAddSource(AWidth, AHeight, aCount, id, ARotatable);
        }

        public bool AddPart(double AWidth, double AHeight, int aCount, bool ARotatable)
        {
            return Manager.TryAddSource(AWidth, AHeight, aCount, string.Empty, ARotatable);
        }

        /// <summary>
        /// The short overloads default to one copy, rotation allowed and an empty id.
        /// </summary>
        public bool AddPart(double AWidth, double AHeight, bool ARotatable)
        {
            return this.AddPart(AWidth, AHeight, 1, ARotatable, string.Empty);
        }

        public bool AddPart(double AWidth, double AHeight, int aCount)
        {
            return this.AddPart(AWidth, AHeight, aCount, true, string.Empty);
        }

        public bool AddPart(double AWidth, double AHeight)
        {
            return this.AddPart(AWidth, AHeight, 1, true, string.Empty);
        }

        public void SetVerticalCutDirection()
        {
            StockTask.SetOrientation(CutDirection.Vertical);
        }

        public void SetHorizontalCutDirection()
        {
            StockTask.SetOrientation(CutDirection.Horizontal);
        }

        public void SetAutoCutDirection()
        {
            StockTask.SetOrientation(CutDirection.Both);
        }

        /// <summary>
        /// Every stock overload reaches TryAddTarget with the same trailing 0; the shorter ones use
        /// an empty id and a count of 1.
        /// </summary>
        public bool AddStock(double AWidth, double AHeight, string Id, int aCount)
        {
            return Manager.TryAddTarget(AWidth, AHeight, aCount, Id, 0);
        }

        public bool AddStock(double AWidth, double AHeight, int aCount)
        {
            return Manager.TryAddTarget(AWidth, AHeight, aCount, string.Empty, 0);
        }

        public bool AddStock(double AWidth, double AHeight)
        {
            return this.AddStock(AWidth, AHeight, 1);
        }

        /// <summary>
        /// Execute and ExecuteLinear differ only in the flag handed to Calculate, and the returned
        /// string comes straight from the nester.
        /// </summary>
        public string Execute()
        {
            return InternalCalculate(false);
        }
        public string ExecuteLinear()
        {
            return InternalCalculate(true);
        }

        /// <summary>
        /// A valid layout reports its region's First and Count; an index outside the region list
        /// returns false with both outputs zero.
        /// </summary>
        public bool GetLayoutInfo(int aLayout, out int aFirstStock, out int aStockCount)
        {
            if (aLayout < Manager.GetResultRegions().Count && aLayout >= 0)
            {
                IndexRange region = Manager.GetResultRegions()[aLayout];
                aFirstStock = region.First;
                aStockCount = region.Count;
                return true;
            }
            aFirstStock = 0;
            aStockCount = 0;
            return false;
        }

        /// <summary>
        /// A stock without a part group yields 0 instead of failing.
        /// </summary>
        public int GetPartCountOnStock(int aStock)
        {
            IntVector parts = Manager.GetSourceGroupAt(aStock);
            if (parts != null)
            {
                return parts.GetCount();
            }
            return 0;
        }

        /// <summary>
        /// Returns -1 for a stock without a group or for a position outside it. Otherwise it maps
        /// the stored result index back to input order, so the value can be passed to
        /// GetResultPart.
        /// </summary>
        public int GetPartIndexOnStock(int aStock, int aPart)
        {
            IntVector parts = Manager.GetSourceGroupAt(aStock);
            if (parts != null)
            {
                if (aPart >= 0 && aPart < parts.GetCount())
                {
                    return Res2InpPartIndex(parts.Get(aPart));
                }
                return -1;
            }
            return -1;
        }

        public int GetWastePartCountOnStock(int aStock)
        {
            IntVector wasteParts = Manager.GetTargetGroupAt(aStock);
            if (wasteParts != null)
            {
                return wasteParts.GetCount();
            }
            return 0;
        }

        /// <summary>
        /// Waste indexes are returned as stored, without the index map, and GetRemainingPart
        /// likewise passes its index straight to the nester.
        /// </summary>
        public int GetWastePartIndexOnStock(int aStock, int aPart)
        {
            IntVector wasteParts = Manager.GetTargetGroupAt(aStock);
            if (wasteParts != null)
            {
                if (aPart >= 0 && aPart < wasteParts.GetCount())
                {
                    return wasteParts.Get(aPart);
                }
                return -1;
            }
            return -1;
        }

        /// <summary>
        /// Maps the input index to result order before the lookup and discards the id output.
        /// </summary>
        public bool GetResultPart(int aPart, out int aStock, out double aWidth, out double aHeight, out double aX, out double aY, out bool aRotated)
        {
            string id = string.Empty;
            return Manager.TryGetSourcePart(Inp2ResPartIndex(aPart), out aStock, out aWidth, out aHeight, out aX, out aY, out aRotated, out id);
        }

        public bool GetResultPart(int aPart, out int aStock, out double aWidth, out double aHeight, out double aX, out double aY, out bool aRotated, out string id)
        {
            return Manager.TryGetSourcePart(Inp2ResPartIndex(aPart), out aStock, out aWidth, out aHeight, out aX, out aY, out aRotated, out id);
        }

        public bool GetRemainingPart(int aPart, out int aStock, out double aWidth, out double aHeight, out double aX, out double aY)
        {
            string id = string.Empty;
            return Manager.TryGetTargetPart(aPart, out aStock, out aWidth, out aHeight, out aX, out aY, out id);
        }

        /// <summary>
        /// Outputs are reset first, so a false return leaves zeros, false and an empty id. Stock
        /// info is available only once the nester has source parts and the index is below the stock
        /// count.
        /// </summary>
        public bool GetStockInfo(int aStock, out double aWidth, out double aHeight, out bool aActive, out string id)
        {
            aWidth = 0.0;
            aHeight = 0.0;
            aActive = false;
            id = "";
            if (Manager.HasSourceParts() && aStock < Manager.GetBoundSize().Count())
            {
                WidgetGroup stock = Manager.GetBoundSize().GetItem(aStock);
                aWidth = stock.GetWidth();
                aHeight = stock.GetHeight();
                aActive = stock.IsVisible();
                id = stock.GetName();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Runs the same checks as the overload above, without the id.
        /// </summary>
        public bool GetStockInfo(int aStock, out double aWidth, out double aHeight, out bool aActive)
        {
            aWidth = 0.0;
            aHeight = 0.0;
            aActive = false;
            if (Manager.HasSourceParts() && aStock < Manager.GetBoundSize().Count())
            {
                WidgetGroup stock = Manager.GetBoundSize().GetItem(aStock);
                aWidth = stock.GetWidth();
                aHeight = stock.GetHeight();
                aActive = stock.IsVisible();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Maps to result order and returns 0 when there is no last placement or the index is
        /// outside its range.
        /// </summary>
        public int GetPartCutsCount(int aPart)
        {
            int resultIndex = Inp2ResPartIndex(aPart);
            if (Manager.GetLastPlacement() != null && resultIndex >= 0 && resultIndex < Manager.GetLastPlacement().GetCellCount())
            {
                return Manager.GetLastPlacement().GetSegmentCount(resultIndex);
            }
            return 0;
        }

        /// <summary>
        /// Outputs start at stock -1 and zero coordinates, and keep those values on a false return.
        /// The cut index must be below the part's cut count, and the segment's start and end pairs
        /// are copied out with First as X and Second as Y.
        /// </summary>
        public bool GetPartCut(int aPart, int aCut, out int aStock, out double aStart_X, out double aStart_Y, out double aEnd_X, out double aEnd_Y)
        {
            aStock = -1;
            aStart_X = 0.0;
            aStart_Y = 0.0;
            aEnd_X = 0.0;
            aEnd_Y = 0.0;
            int resultIndex = Inp2ResPartIndex(aPart);
            if (resultIndex >= 0 && resultIndex < Manager.GetLastPlacement().GetCellCount() && aCut < GetPartCutsCount(aPart))
            {
                aStock = Manager.GetLastPlacement().GetCategory(resultIndex);
                Pair start = new Pair(0.0, 0.0);
                Pair end = new Pair(0.0, 0.0);
                Manager.GetLastPlacement().GetSegment(resultIndex, aCut, ref start, ref end);
                aStart_X = start.First;
                aStart_Y = start.Second;
                aEnd_X = end.First;
                aEnd_Y = end.Second;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Job-wide and per-stock cut lines come from the nesting cache output, while the per-stock
        /// trim cuts further down come from the grid settings instead.
        /// </summary>
        public int GetCutsCount()
        {
            return this.Manager.GetNestingCache().GetOutput().GetTotalLineCount();
        }

        public bool GetCut(int aCut, out int aStock, out double aStart_X, out double aStart_Y, out double aEnd_X, out double aEnd_Y)
        {
            return Manager.GetNestingCache().GetOutput().GetLineOverall(aCut, out aStock, out aStart_X, out aStart_Y, out aEnd_X, out aEnd_Y);
        }

        public int GetStockCutCount(int aStock)
        {
            return Manager.GetNestingCache().GetOutput().GetLineCount(aStock);
        }

        public bool GetStockCut(int aStock, int aCut, out double aStart_X, out double aStart_Y, out double aEnd_X, out double aEnd_Y)
        {
            return Manager.GetNestingCache().GetOutput().GetLine(aStock, aCut, out aStart_X, out aStart_Y, out aEnd_X, out aEnd_Y);
        }

        public int GetStockTrimCutCount(int aStock)
        {
            return Manager.GetGridSettings().GetLineCount(aStock);
        }

        public bool GetStockTrimCut(int aStock, int aCut, out double aStart_X, out double aStart_Y, out double aEnd_X, out double aEnd_Y)
        {
            return Manager.GetGridSettings().GetLine(aStock, aCut, out aStart_X, out aStart_Y, out aEnd_X, out aEnd_Y);
        }
        #endregion
    }
}
