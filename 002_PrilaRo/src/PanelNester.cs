/*
 * Runs a panel cutting calculation and keeps its results for callers to read. Pieces and stock
 * sheets are queued through TryAddSource and TryAddTarget into the CuttingJob passed to
 * SetOptions; that job must be set first, because the add methods, Calculate and Reset all read
 * it. Calculate hands the job's lists, trims, waste limits and precision to a solver from
 * SolverFactory. On success it applies trims and offsets, records timing and scale, and rebuilds
 * the per-sheet groups and index maps that the getters read. On failure it clears the source
 * parts, so the part getters return false until a later run succeeds.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

[ComVisible(false)]
public sealed class PanelNester
    {
      private SegmentCollection nestingCache = new SegmentCollection();
      private CutGeometry gridSettings = new CutGeometry();
      private PartCollection sourceParts = new PartCollection();
      private PartCollection targetParts = new PartCollection();
      private ItemCollectionModel boundSize = new ItemCollectionModel(0.0, 0.0);
      private List<IndexRange> resultRegions = new List<IndexRange>();
      private List<IntVector> sourceGroups = new List<IntVector>();
      private List<IntVector> targetGroups = new List<IntVector>();
      /// <summary>
      /// Upper limit on distinct piece sizes accepted by TryAddSource; the target limit below does
      /// the same job for stock sizes.
      /// </summary>
      private int maxSourceKinds = 1000;
      private int maxTargetKinds = 100;
      /// <summary>
      /// Maps a piece's tag (its position in the job) to its position in sourceParts, or -1 if the
      /// piece was not placed; filled by BuildIndexMaps.
      /// </summary>
      private IntVector sourceIndexMap = new IntVector();
      private IntVector targetIndexMap = new IntVector();
      private CuttingJob options;
      private SegmentProvider lastPlacement;
      /// <summary>
      /// Distinct quantized width/height keys seen by TryAddSource; the count of keys is checked
      /// against maxSourceKinds.
      /// </summary>
      private Dictionary<long, long> sourceSizeKeys = new Dictionary<long, long>();
      private Dictionary<long, long> targetSizeKeys = new Dictionary<long, long>();
      private double elapsedSeconds;
      /// <summary>
      /// Grid unit of the last successful solver run; stays 1.0 until Calculate succeeds.
      /// </summary>
      private double scaleFactor = 1.0;
      /// <summary>
      /// Number of pieces the solver placed; SortPiecesById sizes its work array from it.
      /// </summary>
      private int pieceCount;

      private void BuildIndexMaps()
      {
        // Both maps are sized to the number of source parts, and each piece's tag is cast to int
        // and used as an index into sourceIndexMap, so every tag must be below that count.
        this.sourceIndexMap.SetCount(this.sourceParts.GetCount());
        this.targetIndexMap.SetCount(this.sourceParts.GetCount());
        for (int index1 = 0; index1 < this.sourceParts.GetCount(); ++index1)
        {
          Piece piece = (Piece) this.GetSourceParts().GetItem(index1);
          int index2 = (int) piece.GetTag();
          if (piece.IsPlaced())
          {
            this.sourceIndexMap.Values[index2] = index1;
            this.targetIndexMap.Set(index1, index2);
          }
          else
          {
            this.sourceIndexMap.Values[index2] = -1;
            this.targetIndexMap.Set(index1, -1);
          }
        }
      }

      private long QuantizeSize(double value)
      {
        // Keeps six significant digits. For 1234.5, Log10 gives 3.09, floor 3, minus 5 is -2, and
        // 1234.5 / 10^-2 rounds to 123450; for 600 the exponent is -3 and the result is 600000.
        // Any positive input yields a value from 100000 to 999999.
        double f = Math.Floor(Math.Log10(value)) - 5.0;
        return (long) Math.Round(value / Math.Pow(10.0, f));
      }

      private int RegisterSize(Dictionary<long, long> sizeKeys, double width, double height)
      {
        // Quantized values stay below 10^7, so width and height occupy separate decimal ranges:
        // widths 1234.5 and 600 give 123450 * 10^7 + 600000 = 1234500600000. The key is also the
        // value, so ContainsValue acts as a key lookup and duplicates are not added.
        long index = this.QuantizeSize(width) * 10000000L + this.QuantizeSize(height);
        if (!sizeKeys.ContainsValue(index))
          sizeKeys.Add(index, index);
        // The result is the number of distinct sizes, including the one just registered, which
        // callers compare with their kind limit.
        return sizeKeys.Count;
      }

      private int CompareIds(string first, string second)
      {
        // Shorter ids order first, and only ids of equal length fall back to string.Compare; so
        // "9" sorts before "10", which gives numeric order for ids made only of digits.
        int num = Math.Sign(first.Length - second.Length);
        if (num == 0)
          num = string.Compare(first, second);
        return num;
      }

      private void SortPiecesById()
      {
        Piece temp = new Piece(0.0, 0.0);
        // Placed pieces are gathered sheet by sheet in group order; the array assumes the groups
        // hold exactly pieceCount placed pieces.
        Piece[] pieces = new Piece[this.pieceCount];
        int num1 = 0;
        for (int index1 = 0; index1 < this.GetBoundSize().Count(); ++index1)
        {
          IntVector group = this.sourceGroups[index1];
          for (int index2 = 0; index2 < group.GetCount(); ++index2)
          {
            Piece piece = (Piece) this.sourceParts.GetItem(group.Get(index2));
            if (piece.IsPlaced())
            {
              pieces[num1] = piece;
              ++num1;
            }
          }
        }
        for (int index1 = 0; index1 < this.pieceCount; ++index1)
        {
          Piece pieceA = pieces[index1];
          for (int index2 = 0; index2 < this.pieceCount; ++index2)
          {
            Piece pieceB = pieces[index2];
            // Only pieces of nearly equal width are compared, so pieces of different widths keep
            // their slots.
            if (MathUtil.AlmostEquals(pieceA.GetWidth(), pieceB.GetWidth()))
            {
              int num2 = this.CompareIds(pieceA.GetId(), pieceB.GetId());
              if (num2 < 0)
              {
                // A copy of pieceA is taken first, because pieceA's X and sheet index are
                // overwritten before pieceB receives them.
                temp.CopyFrom(pieceA);
                // Only X and sheet index are exchanged; width, height and Y stay with each piece,
                // so two pieces of equal width trade positions, and the array slots are swapped to
                // match.
                pieceA.SetX(pieceB.GetX());
                pieceA.SetSheetIndex(pieceB.GetSheetIndex());
                pieceB.SetX(temp.GetX());
                pieceB.SetSheetIndex(temp.GetSheetIndex());
                pieces[index2] = pieceA;
                pieceA = pieceB;
                pieces[index1] = pieceA;
              }
            }
          }
        }
      }

      private void BuildGroups()
      {
        // One group per entry in the bound-size list; a placed piece's sheet index must be below
        // that count or the indexer throws.
        this.sourceGroups.Clear();
        this.targetGroups.Clear();
        for (int index = 0; index < this.GetBoundSize().Count(); ++index)
        {
          this.sourceGroups.Add(new IntVector());
          this.targetGroups.Add(new IntVector());
        }
        for (int index = 0; index < this.sourceParts.GetCount(); ++index)
        {
          Piece piece = (Piece) this.sourceParts.GetItem(index);
          if (piece.IsPlaced())
            this.sourceGroups[piece.GetSheetIndex()].Add(index);
        }
        for (int index = 0; index < this.targetParts.GetCount(); ++index)
        {
          Piece piece = (Piece) this.targetParts.GetItem(index);
          if (piece.IsPlaced())
            this.targetGroups[piece.GetSheetIndex()].Add(index);
        }
      }

      public string Calculate(bool detailed)
      {
        this.elapsedSeconds = 0.0;
        DateTime now = DateTime.Now;
        long num1 = now.Ticks;
        // An empty job returns a fixed error string at once, leaving elapsedSeconds at 0 and the
        // earlier results untouched.
        if (this.GetOptions().GetParts().GetCount() == 0)
          return "成品数量必须大于0";
        // The waste size is expanded before the solver reads it and shrunk again only after a
        // successful run, so a failed run returns without the ShrinkWasteSize call.
        this.GetOptions().ExpandWasteSize();
        NestingBase nesting = SolverFactory.Create(detailed, this.GetOptions().GetMaxCutLevel(), this.GetNestingCache(), this.GetTargetParts(), this.GetResultRegions(), this.GetOptions().GetTrimLeft(), this.GetOptions().GetTrimTop(), this.GetOptions().GetTrimRight(), this.GetOptions().GetTrimBottom(), this.GetOptions().GetWasteSizeMin(), this.GetOptions().GetPatternScale(), this.GetOptions().GetMaxPatternSize(), this.GetOptions().Precision);
        nesting.SetCheckSheetWidth(this.GetOptions().GetCompleteMode());
        // Target parts are cleared before the run and source parts are reloaded from the job, so
        // nothing from an earlier run is mixed in.
        this.GetTargetParts().Clear();
        this.GetOptions().ExportParts(this.GetSourceParts());
        nesting.SetParts(this.GetSourceParts());
        this.GetOptions().BuildLabels(this.GetBoundSize());
        nesting.SetSheets(this.GetBoundSize());
        // Cleared before the run so that after a failure GetLastPlacement returns null.
        this.lastPlacement = (SegmentProvider) null;
        this.GetNestingCache().Reset();
        nesting.SetCutDirection(this.GetOptions().GetOrientation());
        if (nesting.Run())
        {
          // The cast requires the factory to have returned a StripNesting; any other solver type
          // throws here.
          this.scaleFactor = ((StripNesting) nesting).GetGridUnit();
          this.pieceCount = nesting.GetPlacedCount();
          this.GetOptions().ShrinkWasteSize();
          this.GetOptions().ApplyTrims(this.GetSourceParts(), detailed);
          this.GetOptions().ApplyTrims(this.GetTargetParts(), detailed);
          this.GetOptions().OffsetLayout(nesting.GetSheets());
          this.GetNestingCache().AssignGeometry(this.GetOptions().GetTrimLeft(), this.GetOptions().GetTrimRight(), this.GetOptions().GetTrimTop(), this.GetOptions().GetTrimBottom(), this.GetOptions().GetSawWidth(), nesting.GetSheets());
          if (nesting.GetSegmentProvider() != null)
            nesting.GetSegmentProvider().SetOffsets(this.GetOptions().GetTrimLeft(), this.GetOptions().GetTrimTop(), this.GetOptions().GetSawWidth());
          if (nesting.GetCurrentSheet() != null)
            this.GetOptions().GetStockSheet().SetHeight(nesting.GetCurrentSheet().GetHeight());
          else
            this.GetOptions().GetStockSheet().SetHeight(0.0);
          this.GetOptions().GetStockSheet().SetCount(nesting.GetStageCount());
          this.GetOptions().SetDefaultOffset(nesting.GetWasteRatio());
          this.lastPlacement = nesting.GetSegmentProvider();
          this.GetOptions().DrawTrimLines(nesting.GetSheets(), this.GetGridSettings(), this.GetOptions().GetSawWidth(), this.GetOptions().GetOrientation() == CutDirection.Vertical);
          long num2 = DateTime.Now.Ticks - num1;
          // DateTime ticks are 100 ns units, 10,000,000 per second, so 25,000,000 ticks give 2.5
          // seconds; the time stops before the index maps and groups are built.
          this.elapsedSeconds = (double) num2 / 10000000.0;
          this.BuildIndexMaps();
          this.BuildGroups();
          if (detailed)
          {
            this.SortPiecesById();
            // SortPiecesById moves pieces between sheets, so the groups built from the old sheet
            // indices are rebuilt.
            this.BuildGroups();
          }
          return string.Empty;
        }
        // Clearing the source parts makes HasSourceParts false, so both TryGet methods return
        // false after a failed run.
        this.GetSourceParts().Clear();
        return nesting.GetErrorMessage();
      }

      public void Reset()
      {
        // Job settings, part lists, cache, grid, sheets, regions and size keys are cleared;
        // groups, index maps, pieceCount and scaleFactor keep their values until the next
        // successful Calculate.
        this.GetOptions().ResetDefaults();
        this.GetTargetParts().Clear();
        this.GetSourceParts().Clear();
        this.GetNestingCache().Reset();
        this.GetGridSettings().Reset();
        this.GetBoundSize().ClearAll();
        this.resultRegions.Clear();
        this.sourceSizeKeys.Clear();
        this.targetSizeKeys.Clear();
      }

      public bool TryAddSource(double width, double height, int count, string id, bool rotatable)
      {
        // The checks run left to right and stop at the first true one, so zero sizes are rejected
        // before RegisterSize, whose logarithm cannot handle 0. The job may hold at most 1,000,000
        // piece entries and maxSourceKinds distinct sizes.
        if (this.GetOptions().GetParts().GetCount() >= 1000000 || MathUtil.IsNearZero(width) || (MathUtil.IsNearZero(height) || this.RegisterSize(this.sourceSizeKeys, width, height) > this.maxSourceKinds))
          return false;
        this.GetOptions().AddParts(width, height, count, id, rotatable);
        return true;
      }

      public bool TryAddTarget(double width, double height, int count, string id, int priority)
      {
        // The same checks as TryAddSource, with a limit of 100,000 stock entries and
        // maxTargetKinds distinct sizes.
        if (this.GetOptions().GetStocks().GetCount() >= 100000 || MathUtil.IsNearZero(width) || (MathUtil.IsNearZero(height) || this.RegisterSize(this.targetSizeKeys, width, height) > this.maxTargetKinds))
          return false;
        this.GetOptions().AddStocks(width, height, count, id, priority);
        return true;
      }

      public bool TryGetSourcePart(int index, out int sheetIndex, out double width, out double height, out double x, out double y, out bool rotated, out string id)
      {
        // All out values get defaults first, so a false return still leaves them defined: sheet
        // -1, zero geometry, empty id.
        rotated = false;
        sheetIndex = -1;
        x = 0.0;
        y = 0.0;
        height = 0.0;
        width = 0.0;
        id = string.Empty;
        if (this.HasSourceParts() && index >= 0 && index < this.sourceParts.GetCount())
        {
          Piece piece = (Piece) this.sourceParts.GetItem(index);
          rotated = piece.IsRotated();
          sheetIndex = piece.GetSheetIndex();
          x = piece.GetX();
          y = piece.GetY();
          id = piece.GetId();
          // For a rotated piece the stored width and height are reported swapped.
          if (rotated)
          {
            width = piece.GetHeight();
            height = piece.GetWidth();
          }
          else
          {
            height = piece.GetHeight();
            width = piece.GetWidth();
          }
          return true;
        }
        return false;
      }

      public bool TryGetTargetPart(int index, out int sheetIndex, out double width, out double height, out double x, out double y, out string id)
      {
        sheetIndex = -1;
        x = 0.0;
        y = 0.0;
        height = 0.0;
        width = 0.0;
        id = string.Empty;
        // Success depends on the source list being non-empty, which holds only after a successful
        // Calculate.
        if (this.HasSourceParts() && index < this.targetParts.GetCount())
        {
          Piece piece = (Piece) this.targetParts.GetItem(index);
          sheetIndex = piece.GetSheetIndex();
          x = piece.GetX();
          y = piece.GetY();
          id = piece.GetId();
          height = piece.GetHeight();
          width = piece.GetWidth();
          return true;
        }
        return false;
      }

      /// <summary>
      /// An out-of-range index clears the target vector instead of throwing.
      /// </summary>
      public void CopySourceGroup(int index, IntVector target)
      {
        if (index >= 0 && index < this.sourceGroups.Count)
          target.AssignFrom(this.sourceGroups[index]);
        else
          target.Clear();
      }

      public void CopyTargetGroup(int index, IntVector target)
      {
        if (index >= 0 && index < this.targetGroups.Count)
          target.AssignFrom(this.targetGroups[index]);
        else
          target.Clear();
      }

      /// <summary>
      /// Returns the stored vector itself, so changes made by the caller alter the group; an index
      /// out of range returns null.
      /// </summary>
      public IntVector GetSourceGroupAt(int index)
      {
        if (index >= 0 && index < this.sourceGroups.Count)
          return this.sourceGroups[index];
        return (IntVector) null;
      }

      public IntVector GetTargetGroupAt(int index)
      {
        if (index >= 0 && index < this.targetGroups.Count)
          return this.targetGroups[index];
        return (IntVector) null;
      }

      public int GetSourceGroupCount(int index)
      {
        if (index >= 0 && index < this.sourceGroups.Count)
          return this.sourceGroups[index].GetCount();
        return 0;
      }

      /// <summary>
      /// Returns -1 when either the sheet index or the position is out of range.
      /// </summary>
      public int GetSourceGroupItem(int index, int position)
      {
        if (index < 0 || index >= this.sourceGroups.Count)
          return -1;
        IntVector group = this.sourceGroups[index];
        if (position >= 0 && position < group.GetCount())
          return group.Get(position);
        return -1;
      }

      public int GetPieceCount()
      {
        return this.pieceCount;
      }

      public int GetSheetCount()
      {
        // Counts only the selected entries of the bound-size list, not all of them.
        return this.GetBoundSize().CountSelected();
      }

      public SegmentCollection GetNestingCache()
      {
        return this.nestingCache;
      }

      public CutGeometry GetGridSettings()
      {
        return this.gridSettings;
      }

      public PartCollection GetSourceParts()
      {
        return this.sourceParts;
      }

      public PartCollection GetTargetParts()
      {
        return this.targetParts;
      }

      public ItemCollectionModel GetBoundSize()
      {
        return this.boundSize;
      }

      public List<IndexRange> GetResultRegions()
      {
        return this.resultRegions;
      }

      public CuttingJob GetOptions()
      {
        return this.options;
      }

      public void SetOptions(CuttingJob value)
      {
        this.options = value;
      }

      public SegmentProvider GetLastPlacement()
      {
        return this.lastPlacement;
      }

      public double GetElapsedSeconds()
      {
        return this.elapsedSeconds;
      }

      public IntVector GetSourceIndexMap()
      {
        return this.sourceIndexMap;
      }

      public IntVector GetTargetIndexMap()
      {
        return this.targetIndexMap;
      }

      public int GetMaxSourceKinds()
      {
        return this.maxSourceKinds;
      }

      public void SetMaxSourceKinds(int value)
      {
        this.maxSourceKinds = value;
      }

      public int GetMaxTargetKinds()
      {
        return this.maxTargetKinds;
      }

      public void SetMaxTargetKinds(int value)
      {
        this.maxTargetKinds = value;
      }

      public bool HasSourceParts()
      {
        return this.GetSourceParts().GetCount() > 0;
      }

      public double GetScaleFactor()
      {
        return this.scaleFactor;
      }
    }
