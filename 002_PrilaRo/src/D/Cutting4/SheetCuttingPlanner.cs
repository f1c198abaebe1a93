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
		controller.GetEngine().method_19(this.GetEdgeTolerance());
		controller.GetEngine().gclass115_0 = gclass115_0;
		controller.GetEngine().method_30().gclass115_0 = gclass115_0;
		if (this.method_28() != CutMode.LimitedSheets)
		{
			controller.GetEngine().int_2 = this.MinWidthUnits;
		}
		else
		{
			controller.GetEngine().int_2 = 0;
		}
		controller.GetEngine().method_23(this.method_15());
		controller.GetEngine().method_21(this.method_14());
		controller.GetEngine().method_19(this.GetEdgeTolerance());
		controller.GetEngine().method_5();
		controller.GetEngine().method_29(this.method_42());
	}

	private void ConfigureBuilders()
	{
		layoutBuilder.gclass77_0 = this.gclass77_0;
		layoutBuilder.gclass115_0 = gclass115_0;
		layoutBuilder.gclass65_0 = this.method_18();
		layoutBuilder.RotationFlags = bitArray_0;
		layoutBuilder.Scale = double_4;
		layoutBuilder.gclass65_1 = this.GetCutOffParts();
		layoutBuilder.SetOwner(placementController);
		pieceStore.gclass115_0 = gclass115_0;
		pieceStore.SetOwner(placementController);
	}

	private void PlaceChain(ChainList chain, int sheetIndex)
	{
		if (chain.method_19() == 0)
		{
			return;
		}
		this.method_4(sheetIndex);
		this.UpdateSheetCount();
		layoutBuilder.gclass91_0 = chain;
		RecordCutPattern(layoutBuilder.gclass91_0, sheetIndex);
		layoutBuilder.SheetOffset = sheetIndex;
		layoutBuilder.SetMaximumLength(SheetCount);
		layoutBuilder.SetFirstCost(int_8);
		layoutBuilder.Arrange();
		int_4 -= layoutBuilder.GetPlacedCount();
		int_2 += layoutBuilder.gclass91_0.method_19();
		for (int i = sheetIndex; i < sheetIndex + layoutBuilder.gclass91_0.method_19(); i++)
		{
			method_20().GetItem(i).SetVisible(true);
		}
		MarkPatternUsed(layoutBuilder.gclass91_0, true);
	}

	protected override void OnBeforeCuts()
	{
	}

	protected void MarkPatternUsed(ChainList chain, bool used)
	{
		placementController.AddPieces(chain, used);
	}

	private KeyedGroupSet BuildGroupSet()
	{
		KeyedGroupSet groups = new KeyedGroupSet();
		groups.SetMinimumGap(MinWidthUnits);
		for (int i = 0; i < groupCounts.GetCount(); i++)
		{
			int count = groupCounts.Get(i);
			int start = groupStarts.Get(i);
			method_4(start);
			UpdateSheetCount();
			groups.AddKeyWeight(int_8, count);
		}
		for (int k = 0; k < gclass115_0.Length; k++)
		{
			groups.AppendItem(gclass115_0[k].int_2);
		}
		return groups;
	}

	private void SolveWithGroups()
	{
		KeyedGroupSet groups = BuildGroupSet();
		groups.CapturePendingOrder();
		arrangementSolver.groupSet = groups;
		arrangementSolver.Solve();
		groups.ApplyPendingOrder();
		Colony colony = new Colony();
		pieceStore.SetMaximumLength(SheetCount);
		for (int i = 0; i < groups.GetKeyTotals().GetCount(); i++)
		{
			int key = groups.GetDistinctKeys().Get(i);
			ChainList chain = pieceStore.method_41(groups, key);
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
		for (int i = 0; i < groupCounts.GetCount(); i++)
		{
			Colony colony = new Colony();
			BuildChainForGroup(colony, used, i, tolerance, engineOption, placeOption);
			candidateColony.MergeFrom(colony, false);
			MarkColony(colony, false);
		}
		CandidatePlan best = candidateColony.FindBest(int_4, method_40() && firstPass, method_42());
		if (best == null || best.gclass91_0.method_16() == 0)
		{
			best = null;
			if (candidateColony.Items.Count > 0)
			{
				if (firstPass)
				{
					best = candidateColony.FindBest(int_4, false, method_42());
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
			MarkCandidate(plan, true);
			used.MergeEntry(plan, true);
			SelectBestColony(used);
			if (action != null)
			{
				MarkCandidate(plan, false);
				used.Release(plan.depth, plan.gclass91_0.method_19());
				action(plan);
				MarkCandidate(plan, true);
				used.MergeEntry(plan, false);
			}
		}
		MarkColony(used, false);
	}

	private void ShrinkCandidate(CandidatePlan plan)
	{
		double ratio = 0.61;
		plan.ShrinkToFraction(placementController, plan.gclass91_0.method_13().method_31(0) * (1d - ratio));
	}

	private void TrimCandidate(CandidatePlan plan)
	{
		double fraction = 0.03;
		plan.TrimFromSecond(placementController, fraction);
	}

	private void RunCandidateLoops(int tolerance, CandidateAction action)
	{
		RunCandidateLoop(tolerance, action, false, true);
		RunCandidateLoop(tolerance, action, false, false);
		RunCandidateLoop(tolerance, action, true, true);
		RunCandidateLoop(tolerance, action, true, false);
	}

	private bool RunSearch(int tolerance)
	{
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
		placementController.GetEngine().method_19(tolerance);
		placementController.GetEngine().method_29(engineOption);
		int_3 = sheetIndex;
		method_4(int_3);
		UpdateSheetCount();
		ChainList chain = null;
		if (placementController.CanPlace(int_8, SheetCount, count, placeOption))
		{
			chain = placementController.GetEngine().method_31();
			if (chain != null)
			{
				chain = chain.method_4();
				double value;
				if (bool_2)
				{
					value = groupLengths.Get(group);
				}
				else
				{
					value = method_20().GetItem(sheetIndex).GetWidth() * method_20().GetItem(sheetIndex).GetHeight();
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
		builder.gclass91_0 = chain;
		builder.gclass115_0 = gclass115_0;
		builder.SetSegments(method_36());
		builder.Build(sheetIndex);
	}

	protected override void OnFinishSheet()
	{
	}

	private void PlaceColony(Colony colony)
	{
		int_4 = method_18().GetCount();
		for (int i = 0; i < colony.Items.Count; i++)
		{
			CandidatePlan plan = colony.Items[i];
			PlaceChain(plan.gclass91_0, plan.order);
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
			MarkPatternUsed(plan.gclass91_0, used);
		}
	}

	private void BuildSheetGroups()
	{
		ResetState();
		method_20().method_34(true);
		IntVector boundaries = method_52();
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
		groupCounts.Add(method_20().Count() - previous);
		groupByLength.Clear();
		groupLengths.Clear();
		for (int k = 0; k < groupStarts.GetCount(); k++)
		{
			method_4(groupStarts.Get(k));
			UpdateSheetCount();
			groupByLength[int_8] = k;
			groupLengths.Add(int_8);
		}
	}

	private void SelectBestColony(Colony colony)
	{
		Colony better = Colony.SelectBetter(bestColony, colony, int_4, method_40(), method_42());
		if (object.ReferenceEquals(better, colony))
		{
			bestColony.Clear();
			bestColony.MergeFrom(colony, true);
		}
	}

	private void RunPlanning()
	{
		int_2 = 0;
		if (!bool_2)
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
		pieceStore.method_45(bestColony);
	}

	protected override bool Solve()
	{
		bool result = true;
		if (!Initialize())
		{
			return false;
		}
		BuildSheetGroups();
		ConfigureController(placementController);
		ConfigureBuilders();
		if (GetCutOffParts() != null)
		{
			GetCutOffParts().Clear();
		}
		method_36().Clear();
		bestColony.Clear();
		GetSheet().method_6();
		GetSheet().method_5(method_20().Count());
		RunPlanning();
		if (bestColony.TotalCapacity() == 0)
		{
			if (method_28() != CutMode.LimitedSheets)
			{
				string_0 = "不能放置所有成品，请放松浪费部分大小限制。";
			}
			else
			{
				string_0 = "不能排出所有成品，请增加原片数量或允许部分裁切！";
			}
			return false;
		}
		PlaceColony(bestColony);
		return result;
	}
}
