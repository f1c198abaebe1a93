/*
 * Plans how parts are spread over stock sheets grouped by size. Solve groups equal-length sheets,
 * wires the placement controller and builders to the shared rectangles, runs the planning passes,
 * and lays out bestColony's chains only if it holds any capacity. A planning pass repeatedly asks
 * every group for a trial chain on its next unused sheet. It commits the best trial into a working
 * colony and keeps a copy whenever that colony beats bestColony. MarkPatternUsed flags chain
 * pieces as used or free in the controller, and trials are unflagged again so the other groups can
 * reuse those pieces.
 */
using System.Collections.Generic;
using System.Runtime.InteropServices;

[ComVisible(false)]
public sealed class SheetCuttingPlanner : CuttingStepBase
{
	private delegate void CandidateAction(CandidatePlan plan);

	private PlacementController placementController = new PlacementController();

	private CutLayoutBuilder layoutBuilder = new CutLayoutBuilder();

	private Colony bestColony = new Colony();

	private ArrangementSolver arrangementSolver = new ArrangementSolver();

	private PieceStore pieceStore = new PieceStore();

	private IntVector groupStarts = new IntVector();

	private IntVector groupCounts = new IntVector();

	private System.Collections.Generic.Dictionary<int, int> groupByLength = new System.Collections.Generic.Dictionary<int, int>();

	private IntVector groupLengths = new IntVector();

	private Colony candidateColony = new Colony();

	private void ConfigureController(PlacementController controller)
	{
		controller.GetEngine().SetMinLimit(this.GetEdgeTolerance());
		controller.GetEngine().rectangles = rectangles;
		controller.GetEngine().GetResult().Rectangles = rectangles;
		// In LimitedSheets mode the engine offset is zero; every other mode uses MinWidthUnits.
		if (this.GetCutMode() != CutMode.LimitedSheets)
		{
			controller.GetEngine().offset = this.MinWidthUnits;
		}
		else
		{
			controller.GetEngine().offset = 0;
		}
		controller.GetEngine().SetIncludeRight(this.AllowsHorizontal());
		controller.GetEngine().SetIncludeLeft(this.AllowsVertical());
		controller.GetEngine().SetMinLimit(this.GetEdgeTolerance());
		controller.GetEngine().ResetFlags();
		controller.GetEngine().SetDirty(this.GetOptionEnabled());
	}

	private void ConfigureBuilders()
	{
		layoutBuilder.Segments = this.GetSheet();
		layoutBuilder.Rectangles = rectangles;
		layoutBuilder.Parts = this.GetParts();
		layoutBuilder.RotationFlags = originalRotation;
		layoutBuilder.Scale = gridUnit;
		layoutBuilder.CutOffParts = this.GetCutOffParts();
		layoutBuilder.SetOwner(placementController);
		pieceStore.Rectangles = rectangles;
		pieceStore.SetOwner(placementController);
	}

	/// <summary>
	/// An empty chain places nothing. The sheet must be selected before UpdateSheetCount so the
	/// builder gets that sheet's length. Each chain occupies one sheet, so sheets sheetIndex onward
	/// are made visible, and placed parts are subtracted from unplacedCount.
	/// </summary>
	private void PlaceChain(ChainList chain, int sheetIndex)
	{
		if (chain.GetCount() == 0)
		{
			return;
		}
		this.SelectSheet(sheetIndex);
		this.UpdateSheetCount();
		layoutBuilder.Chains = chain;
		RecordCutPattern(layoutBuilder.Chains, sheetIndex);
		layoutBuilder.SheetOffset = sheetIndex;
		layoutBuilder.SetMaximumLength(SheetCount);
		layoutBuilder.SetFirstCost(GetStripEnd());
		layoutBuilder.Arrange();
		unplacedCount -= layoutBuilder.GetPlacedCount();
		stageCount += layoutBuilder.Chains.GetCount();
		for (int i = sheetIndex; i < sheetIndex + layoutBuilder.Chains.GetCount(); i++)
		{
			GetSheets().GetItem(i).SetVisible(true);
		}
		MarkPatternUsed(layoutBuilder.Chains, true);
	}

	protected override void OnBeforeCuts()
	{
	}

	protected void MarkPatternUsed(ChainList chain, bool used)
	{
		placementController.AddPieces(chain, used);
	}

	/// <summary>
	/// Each sheet group becomes a key equal to the strip end of its first sheet, weighted by the
	/// group's sheet count. Then every rectangle width is appended as an item.
	/// </summary>
	private KeyedGroupSet BuildGroupSet()
	{
		KeyedGroupSet groups = new KeyedGroupSet();
		groups.SetMinimumGap(MinWidthUnits);
		for (int i = 0; i < groupCounts.GetCount(); i++)
		{
			int count = groupCounts.Get(i);
			int start = groupStarts.Get(i);
			SelectSheet(start);
			UpdateSheetCount();
			groups.AddKeyWeight(GetStripEnd(), count);
		}
		for (int k = 0; k < rectangles.Length; k++)
		{
			groups.AppendItem(rectangles[k].width);
		}
		return groups;
	}

	private void SolveWithGroups()
	{
		KeyedGroupSet groups = BuildGroupSet();
		groups.CapturePendingOrder();
		arrangementSolver.groupSet = groups;
		arrangementSolver.Solve();
		// The order captured before solving is applied afterwards. Each key that yields a chain is
		// then mapped back to its group through groupByLength and added at the group's first
		// sheet.
		groups.ApplyPendingOrder();
		Colony colony = new Colony();
		pieceStore.SetMaximumLength(SheetCount);
		for (int i = 0; i < groups.GetKeyTotals().GetCount(); i++)
		{
			int key = groups.GetDistinctKeys().Get(i);
			ChainList chain = pieceStore.BuildChains(groups, key);
			if (chain != null)
			{
				int group = groupByLength[key];
				int start = groupStarts.Get(group);
				colony.AddOrUpdate(start, group, chain, true, key);
			}
		}
		SelectBestColony(colony);
	}

	private ChainList BuildChainForGroup(Colony target, Colony used, int group, int tolerance, bool engineOption, bool placeOption)
	{
		ChainList chain = null;
		// Sheets already used by this group are skipped, e.g. a 5-sheet group starting at sheet 10
		// with 2 used tries sheet 12 with 3 remaining.
		int usedCount = used != null ? used.GetCountById(group) : 0;
		int remaining = groupCounts.Get(group) - usedCount;
		if (remaining > 0)
		{
			int start = groupStarts.Get(group) + usedCount;
			chain = TryPlaceGroup(target, start, group, remaining, tolerance, engineOption, placeOption);
		}
		return chain;
	}

	private CandidatePlan FindBestCandidate(int tolerance, Colony used, bool engineOption, bool firstPass, bool placeOption)
	{
		candidateColony.Clear();
		// Each group's trial marks its pieces used inside TryPlaceGroup. It is unmarked right
		// after merging, so every group is tried against the same free pieces.
		for (int i = 0; i < groupCounts.GetCount(); i++)
		{
			Colony colony = new Colony();
			BuildChainForGroup(colony, used, i, tolerance, engineOption, placeOption);
			candidateColony.MergeFrom(colony, false);
			MarkColony(colony, false);
		}
		// The sheet-width check applies only on the first pass. If that gives nothing with parts,
		// the first pass retries without the check; later passes stop.
		CandidatePlan best = candidateColony.FindBest(unplacedCount, GetCheckSheetWidth() && firstPass, GetOptionEnabled());
		if (best == null || best.chains.CountParts() == 0)
		{
			best = null;
			if (candidateColony.Items.Count > 0)
			{
				if (firstPass)
				{
					best = candidateColony.FindBest(unplacedCount, false, GetOptionEnabled());
				}
			}
		}
		return best;
	}

	private void RunCandidateLoop(int tolerance, CandidateAction action, bool engineOption, bool placeOption)
	{
		Colony used = new Colony();
		bool firstPass = true;
		while (true)
		{
			CandidatePlan plan = FindBestCandidate(tolerance, used, engineOption, firstPass, placeOption);
			if (plan == null)
			{
				break;
			}
			firstPass = false;
			// The chosen plan is committed by marking its pieces and merging it into used, and
			// used is then offered as a new best.
			MarkCandidate(plan, true);
			used.MergeEntry(plan, true);
			SelectBestColony(used);
			if (action != null)
			{
				// The plan is taken out of used and unmarked before the action reshapes it. It is
				// then re-marked and merged back, so used reflects the reshaped plan.
				MarkCandidate(plan, false);
				used.Release(plan.depth, plan.chains.GetCount());
				action(plan);
				MarkCandidate(plan, true);
				used.MergeEntry(plan, false);
			}
		}
		// Unmarking everything in used leaves the controller's pieces free for the next loop.
		MarkColony(used, false);
	}

	private void ShrinkCandidate(CandidatePlan plan)
	{
		double ratio = 0.61;
		// The target fraction is the first utilization value times 0.39, e.g. 0.8 gives 0.312.
		plan.ShrinkToFraction(placementController, plan.chains.GetUtilization().GetValue(0) * (1d - ratio));
	}

	private void TrimCandidate(CandidatePlan plan)
	{
		double fraction = 0.03;
		plan.TrimFromSecond(placementController, fraction);
	}

	private void RunCandidateLoops(int tolerance, CandidateAction action)
	{
		// All four combinations of the engine flag and the place option are tried, each with a
		// fresh used colony, while bestColony persists across them.
		RunCandidateLoop(tolerance, action, false, true);
		RunCandidateLoop(tolerance, action, false, false);
		RunCandidateLoop(tolerance, action, true, true);
		RunCandidateLoop(tolerance, action, true, false);
	}

	private bool RunSearch(int tolerance)
	{
		// Shrink and trim post-processing run only with more than one sheet group; a single group
		// searches without any action.
		if (groupCounts.GetCount() > 1)
		{
			RunCandidateLoops(tolerance, new CandidateAction(ShrinkCandidate));
			RunCandidateLoops(tolerance, new CandidateAction(TrimCandidate));
		}
		else
		{
			RunCandidateLoops(tolerance, null);
		}
		if (bestColony != null)
		{
			bestColony.AdvanceAll();
			return true;
		}
		return false;
	}

	private ChainList TryPlaceGroup(Colony target, int sheetIndex, int group, int count, int tolerance, bool engineOption, bool placeOption)
	{
		placementController.GetEngine().SetMinLimit(tolerance);
		placementController.GetEngine().SetDirty(engineOption);
		currentStage = sheetIndex;
		SelectSheet(currentStage);
		UpdateSheetCount();
		ChainList chain = null;
		// The engine result is cloned so later engine runs cannot alter the stored chain. The plan
		// value is the group length when the height check is ignored, otherwise the sheet area.
		if (placementController.CanPlace(GetStripEnd(), SheetCount, count, placeOption))
		{
			chain = placementController.GetEngine().GetTrees();
			if (chain != null)
			{
				chain = chain.Clone();
				double value;
				if (ignoreHeightCheck)
				{
					value = groupLengths.Get(group);
				}
				else
				{
					value = GetSheets().GetItem(sheetIndex).GetWidth() * GetSheets().GetItem(sheetIndex).GetHeight();
				}
				target.AddOrUpdate(sheetIndex, group, chain, false, value);
				MarkPatternUsed(chain, true);
			}
		}
		return chain;
	}

	protected void RecordCutPattern(ChainList chain, int sheetIndex)
	{
		SegmentBuilder builder = new SegmentBuilder();
		builder.SetOwner(placementController);
		builder.Chains = chain;
		builder.Rectangles = rectangles;
		builder.SetSegments(GetSheetGroups());
		builder.Build(sheetIndex);
	}

	protected override void OnFinishSheet()
	{
	}

	private void PlaceColony(Colony colony)
	{
		// unplacedCount is reset to all parts because each PlaceChain subtracts what it places.
		unplacedCount = GetParts().GetCount();
		for (int i = 0; i < colony.Items.Count; i++)
		{
			CandidatePlan plan = colony.Items[i];
			PlaceChain(plan.chains, plan.order);
		}
	}

	private void MarkColony(Colony colony, bool used)
	{
		if (colony == null)
		{
			return;
		}
		for (int i = 0; i < colony.Items.Count; i++)
		{
			MarkCandidate(colony.Items[i], used);
		}
	}

	private void MarkCandidate(CandidatePlan plan, bool used)
	{
		if (plan != null)
		{
			MarkPatternUsed(plan.chains, used);
		}
	}

	private void BuildSheetGroups()
	{
		ResetState();
		// Groups are taken from the boundaries after sorting, e.g. boundaries 0, 3, 7 over 10
		// sheets give groups (start 0, 3 sheets), (3, 4) and (7, 3).
		GetSheets().SortByDescending(true);
		IntVector boundaries = GetSheetSizeGroups();
		groupStarts.SetCount(0);
		groupCounts.SetCount(0);
		int previous = -1;
		for (int i = 0; i < boundaries.GetCount(); i++)
		{
			if (previous > -1)
			{
				groupStarts.Add(previous);
				groupCounts.Add(boundaries.Get(i) - previous);
			}
			previous = boundaries.Get(i);
		}
		groupStarts.Add(previous);
		groupCounts.Add(GetSheets().Count() - previous);
		groupByLength.Clear();
		groupLengths.Clear();
		for (int k = 0; k < groupStarts.GetCount(); k++)
		{
			SelectSheet(groupStarts.Get(k));
			UpdateSheetCount();
			// When two groups share a strip end, the later group overwrites the map entry.
			groupByLength[GetStripEnd()] = k;
			groupLengths.Add(GetStripEnd());
		}
	}

	private void SelectBestColony(Colony colony)
	{
		Colony better = Colony.SelectBetter(bestColony, colony, unplacedCount, GetCheckSheetWidth(), GetOptionEnabled());
		if (object.ReferenceEquals(better, colony))
		{
			// The winner is copied into bestColony rather than referenced, so later edits to the
			// working colony leave the best unchanged.
			bestColony.Clear();
			bestColony.MergeFrom(colony, true);
		}
	}

	private void RunPlanning()
	{
		stageCount = 0;
		// With the height check on, tolerance 2 is tried first when the edge tolerance is larger,
		// then the edge tolerance itself. Otherwise a grouped solve seeds the search, which runs
		// at tolerance 3.
		if (!ignoreHeightCheck)
		{
			if (GetEdgeTolerance() > 2)
			{
				RunSearch(2);
			}
			RunSearch(GetEdgeTolerance());
			return;
		}
		SolveWithGroups();
		RunSearch(3);
		pieceStore.ReleaseColony(bestColony);
	}

	protected override bool Solve()
	{
		bool result = true;
		if (!Initialize())
		{
			return false;
		}
		// Groups must exist before planning, and the builders take the controller configured just
		// above. Outputs from any earlier run are cleared and the sheet is sized to the sheet
		// count before planning starts.
		BuildSheetGroups();
		ConfigureController(placementController);
		ConfigureBuilders();
		if (GetCutOffParts() != null)
		{
			GetCutOffParts().Clear();
		}
		GetSheetGroups().Clear();
		bestColony.Clear();
		GetSheet().Reset();
		GetSheet().Resize(GetSheets().Count());
		RunPlanning();
		if (bestColony.TotalCapacity() == 0)
		{
			// With no capacity, the error message depends on whether the cut mode limits sheet
			// count.
			if (GetCutMode() != CutMode.LimitedSheets)
			{
				errorMessage = "不能放置所有成品，请放松浪费部分大小限制。";
			}
			else
			{
				errorMessage = "不能排出所有成品，请增加原片数量或允许部分裁切！";
			}
			return false;
		}
		PlaceColony(bestColony);
		return result;
	}
}
