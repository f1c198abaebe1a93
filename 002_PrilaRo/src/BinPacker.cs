/*
 * Packs items into as few groups as possible, with each group's capacity given by
 * groupSet.GetStartKey(). It runs a chain of heuristic and bounding solvers that all work on one
 * shared groupSet. Execute links the solvers, derives lower bounds from the total size and the
 * interval solver, and takes stageRunner's packing as the count to beat. Bound checking and two
 * branching stages then try to close the gap, saving groupSet state whenever they improve on it. A
 * depth-first search over candidate item sets for each group, ranked by the nested comparer, runs
 * only when IsExhaustiveSearchEnabled returns true.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

[ComVisible(false)]
public sealed class BinPacker : OptimizerBase
{
	/// <summary>
	/// Orders candidate sets by total item value, largest first, with ties going to the set with
	/// fewer items and nulls sorted last. For example, {10} sorts before {7,3}, while {7,3} and
	/// {6,4} compare equal.
	/// </summary>
	private class CandidateComparer : IComparer<IntVector>
	{
		private CapacitatedGroupSet groupSet;

		public CandidateComparer(CapacitatedGroupSet groupSet)
		{
			this.groupSet = groupSet;
		}

		int IComparer<IntVector>.Compare(IntVector first, IntVector second)
		{
			if (first == null)
			{
				if (second != null)
				{
					return 1;
				}
				return 0;
			}
			else
			{
				if (second == null)
				{
					return -1;
				}
				int firstSum = 0;
				int secondSum = 0;
				for (int i = 0; i < first.GetCount(); i++)
				{
					firstSum += groupSet.GetItemValues().Get(first.Get(i));
				}
				for (int i = 0; i < second.GetCount(); i++)
				{
					secondSum += groupSet.GetItemValues().Get(second.Get(i));
				}
				// The reversed subtraction gives descending order: sums 12 and 9 give 9 - 12 = -3,
				// so the set summing to 12 comes first.
				int result = secondSum - firstSum;
				if (result == 0)
				{
					result = first.GetCount() - second.GetCount();
				}
				return result;
			}
		}
	}
	/// <summary>
	/// Stores item sets as per-class counts in a linked list, so sets that differ only by swapping
	/// equal-valued items are seen as the same. Each count is held in a byte.
	/// </summary>
	private class PatternSet
	{
		private class PatternNode
		{
			public byte[] counts;

			public PatternNode next;

			public PatternNode(int size)
			{
				this.counts = new byte[size];
				for (int i = 0; i < size; i++)
				{
					this.counts[i] = 0;
				}
			}
		}
		private IntVector itemClasses;

		private int classCount;

		private BinPacker.PatternSet.PatternNode head;

		private BinPacker.PatternSet.PatternNode tail;

		public PatternSet(IntVector itemClasses)
		{
			this.itemClasses = itemClasses;
			// Takes the class of the last entry as the highest class index and adds one to get the
			// size of each count array.
			this.classCount = this.itemClasses.Get(this.itemClasses.GetCount() - 1) + 1;
		}
		private void CountClasses(ref byte[] counts, IntVector items)
		{
			for (int i = 0; i < this.classCount; i++)
			{
				counts[i] = 0;
			}
			for (int i = 0; i < items.GetCount(); i++)
			{
				int itemClass = this.itemClasses.Get(items.Get(i));
				counts[itemClass]++;
			}
		}
		/// <summary>
		/// A stored pattern matches when every class the given items use has the same count in it.
		/// Classes the items do not use are not compared, so items counted as [2,0,1] match a
		/// stored [2,5,1].
		/// </summary>
		public bool Contains(IntVector items)
		{
			BinPacker.PatternSet.PatternNode node = this.head;
			byte[] counts = new byte[this.classCount];
			this.CountClasses(ref counts, items);
			while (node != null)
			{
				bool matches = true;
				int index = 0;
				while (index < this.classCount && matches)
				{
					if (counts[index] != 0 && counts[index] != node.counts[index])
					{
						matches = false;
					}
					index++;
				}
				if (matches)
				{
					return true;
				}
				node = node.next;
			}
			return false;
		}
		public void Add(IntVector items)
		{
			BinPacker.PatternSet.PatternNode node = new BinPacker.PatternSet.PatternNode(this.classCount);
			this.CountClasses(ref node.counts, items);
			if (this.head != null)
			{
				this.tail.next = node;
				this.tail = node;
			}
			else
			{
				this.head = node;
				this.tail = node;
			}
		}
	}
	/// <summary>
	/// These solvers only see the shared groupSet after LinkSolvers copies it into them, so none of
	/// them may run before that call.
	/// </summary>
	private StageRunner stageRunner = new StageRunner();
	private IntervalCostSolver intervalSolver = new IntervalCostSolver();
	private BoundChecker boundChecker = new BoundChecker();
	private PairMatchSolver pairSolver = new PairMatchSolver();
	private BranchStageOne stageOne = new BranchStageOne();
	private BranchStageTwo stageTwo = new BranchStageTwo();
	private BinPacker.CandidateComparer candidateComparer;

	private IntVector remainingItems = new IntVector();
	private IntVector itemMarks = new IntVector();
	private IntVector itemClasses = new IntVector();
	private int lowerBound;
	private int bestGroupCount;
	private int slackBudget;
	private int totalSize;
	/// <summary>
	/// Stamp for itemMarks. Incrementing it invalidates every earlier mark without clearing the
	/// vector.
	/// </summary>
	private int markStamp;
	private bool finished;
	private bool stopped;
	private void LinkSolvers()
	{
		this.stageRunner.groupSet = this.groupSet;
		this.pairSolver.groupSet = this.groupSet;
		this.intervalSolver.groupSet = this.groupSet;
		this.boundChecker.groupSet = this.groupSet;
		this.boundChecker.intervalSolver = this.intervalSolver;
		this.boundChecker.pairSolver = this.pairSolver;
		this.stageOne.groupSet = this.groupSet;
		this.stageTwo.groupSet = this.groupSet;
	}
	private bool IsExhaustiveSearchEnabled()
	{
		return false;
	}
	private void AssignItems(IntVector items, int group)
	{
		for (int i = 0; i < items.GetCount(); i++)
		{
			int item = items.Get(i);
			this.groupSet.AssignToGroup(item, group);
		}
	}
	/// <summary>
	/// Walks items in groupSet list order and gives each a class index that goes up by one whenever
	/// the value differs from the previous item's, so neighbouring equal values share a class.
	/// Returns false when a run that just ended had more than 255 repeats after its first item.
	/// </summary>
	private bool BuildItemClasses()
	{
		this.itemClasses.SetCount(this.groupSet.GetItemCount());
		int runLength = 0;
		int item = this.groupSet.GetFirst();
		int lastValue = -1;
		int classIndex = -1;
		while (item != -1)
		{
			if (this.groupSet.GetItemValues().Get(item) != lastValue)
			{
				lastValue = this.groupSet.GetItemValues().Get(item);
				classIndex++;
				if (runLength > 255)
				{
					return false;
				}
				runLength = 0;
			}
			else
			{
				runLength++;
			}
			this.itemClasses.Set(item, classIndex);
			item = this.groupSet.GetNext(item);
		}
		return true;
	}
	/// <summary>
	/// Rebuilds remainingItems in groupSet list order and returns their value sum. BuildCandidates
	/// uses both the list and the sum.
	/// </summary>
	private int CollectRemainingItems()
	{
		this.remainingItems.SetCount(0);
		int item = this.groupSet.GetFirst();
		int sum = 0;
		while (item != -1)
		{
			sum += this.groupSet.GetItemValues().Get(item);
			this.remainingItems.Add(item);
			item = this.groupSet.GetNext(item);
		}
		return sum;
	}
	/// <summary>
	/// Relies on FilterCandidates having marked every surviving candidate's items with the current
	/// stamp. If some item is unmarked, the candidate is rejected when the value of the groupSet's
	/// first item is at least the sum of the candidate's last two values. It is kept when it has
	/// fewer than two items or when every item is marked.
	/// </summary>
	private bool IsDominatedByLargest(IntVector candidate)
	{
		if (candidate.GetCount() < 2)
		{
			return false;
		}
		int smallestPair = this.groupSet.GetItemValues().Get(candidate.Get(candidate.GetCount() - 1)) + this.groupSet.GetItemValues().Get(candidate.Get(candidate.GetCount() - 2));
		int item = this.groupSet.GetFirst();
		while (item != -1)
		{
			if (this.itemMarks.Get(item) < this.markStamp)
			{
				return this.groupSet.GetItemValues().Get(this.groupSet.GetFirst()) >= smallestPair;
			}
			item = this.groupSet.GetNext(item);
		}
		return false;
	}
	private void MarkItems(IntVector candidate)
	{
		for (int i = 0; i < candidate.GetCount(); i++)
		{
			this.itemMarks.Set(candidate.Get(i), this.markStamp);
		}
	}
	/// <summary>
	/// Marks other's items under a fresh stamp, then finds the first item of candidate that other
	/// lacks. Returns true when that item's value is at least the sum of other's last two values.
	/// For example, if other's last two values are 2 and 1, a candidate item of 4 that other lacks
	/// gives true.
	/// </summary>
	private bool IsDominated(IntVector candidate, IntVector other)
	{
		if (other.GetCount() < 2)
		{
			return false;
		}
		this.markStamp++;
		for (int i = 0; i < other.GetCount(); i++)
		{
			this.itemMarks.Set(other.Get(i), this.markStamp);
		}
		int smallestPair = this.groupSet.GetItemValues().Get(other.Get(other.GetCount() - 1)) + this.groupSet.GetItemValues().Get(other.Get(other.GetCount() - 2));
		for (int i = 0; i < candidate.GetCount(); i++)
		{
			if (this.itemMarks.Get(candidate.Get(i)) != this.markStamp)
			{
				return this.groupSet.GetItemValues().Get(candidate.Get(i)) >= smallestPair;
			}
		}
		return false;
	}
	/// <summary>
	/// Sorts with the comparer and keeps at most the first five. It then nulls out sets rejected by
	/// IsDominated or IsDominatedByLargest and returns the rest, still in sorted order, in a new
	/// list.
	/// </summary>
	private List<IntVector> FilterCandidates(List<IntVector> candidates)
	{
		candidates.Sort(this.candidateComparer);
		int maxCandidates = 5;
		if (candidates.Count > maxCandidates)
		{
			candidates.RemoveRange(maxCandidates, candidates.Count - maxCandidates);
		}
		for (int i = 0; i < candidates.Count; i++)
		{
			IntVector candidate = candidates[i];
			if (candidate != null)
			{
				for (int j = i + 1; j < candidates.Count; j++)
				{
					IntVector other = candidates[j];
					if (other != null)
					{
						if (this.IsDominated(candidate, other))
						{
							candidates[j] = null;
						}
						else if (this.IsDominated(other, candidate))
						{
							candidates[i] = null;
							break;
						}
					}
				}
			}
		}
		// A fresh stamp marks only the surviving sets' items, which is what lets
		// IsDominatedByLargest find an item that no candidate uses.
		this.markStamp++;
		for (int i = 0; i < candidates.Count; i++)
		{
			IntVector candidate = candidates[i];
			if (candidate != null)
			{
				this.MarkItems(candidate);
			}
		}
		for (int i = 0; i < candidates.Count; i++)
		{
			IntVector candidate = candidates[i];
			if (candidate != null && this.IsDominatedByLargest(candidate))
			{
				candidates[i] = null;
			}
		}
		List<IntVector> list = new List<IntVector>();
		for (int j = 0; j < candidates.Count; j++)
		{
			if (candidates[j] != null)
			{
				list.Add(candidates[j]);
			}
		}
		return list;
	}
	private void AddCandidateCopy(List<IntVector> candidates, IntVector candidate)
	{
		IntVector copy = new IntVector();
		copy.SetCount(candidate.GetCount());
		for (int i = 0; i < candidate.GetCount(); i++)
		{
			copy.Set(i, candidate.Get(i));
		}
		candidates.Add(copy);
	}
	/// <summary>
	/// Walks the groupSet list backwards from its last item while walking candidate backwards from
	/// its end. Returns the value of the first list item that does not line up with the candidate,
	/// or 0 when the list runs out or every step lines up. Example: list values 9,7,4,2 and a
	/// candidate holding the 9, 4 and 2 items gives 7.
	/// </summary>
	private int GetSmallestUnusedValue(IntVector candidate)
	{
		int item = this.groupSet.GetLast();
		for (int i = candidate.GetCount() - 1; i >= 0; i--)
		{
			if (item == -1)
			{
				break;
			}
			if (item != candidate.Get(i))
			{
				return this.groupSet.GetItemValues().Get(item);
			}
			item = this.groupSet.GetPrevious(item);
		}
		return 0;
	}
	/// <summary>
	/// Adds each remaining item from position onward that still fits, recurses, then truncates the
	/// candidate back on return. A set is stored only when remainingCapacity is below
	/// GetSmallestUnusedValue. New branches stop once 100000 sets exist. Example: capacity 10 after
	/// taking a 6 leaves 4, so a 3 is tried and a 5 is skipped.
	/// </summary>
	private void EnumerateCandidates(List<IntVector> candidates, IntVector candidate, int remainingCapacity, int position)
	{
		if (position >= this.remainingItems.GetCount())
		{
			int smallestUnused = this.GetSmallestUnusedValue(candidate);
			if (remainingCapacity < smallestUnused)
			{
				this.AddCandidateCopy(candidates, candidate);
			}
			return;
		}
		bool extended = false;
		while (position < this.remainingItems.GetCount() && candidates.Count < 100000)
		{
			int item = this.remainingItems.Get(position);
			if (this.groupSet.GetItemValues().Get(item) <= remainingCapacity)
			{
				int previousCount = candidate.GetCount();
				candidate.Add(item);
				int value = this.groupSet.GetItemValues().Get(item);
				this.EnumerateCandidates(candidates, candidate, remainingCapacity - value, position + 1);
				candidate.SetCount(previousCount);
				extended = true;
			}
			position++;
		}
		if (!extended)
		{
			int smallestUnused = this.GetSmallestUnusedValue(candidate);
			if (remainingCapacity < smallestUnused)
			{
				this.AddCandidateCopy(candidates, candidate);
			}
		}
	}
	/// <summary>
	/// If the remaining values fit within GetStartKey, the only candidate is every item. Otherwise
	/// each candidate begins with the first remaining item and is filled from the items after it.
	/// </summary>
	private List<IntVector> BuildCandidates()
	{
		int remainingSum = this.CollectRemainingItems();
		List<IntVector> list = new List<IntVector>();
		IntVector candidate = new IntVector();
		if (remainingSum <= this.groupSet.GetStartKey())
		{
			int item = this.groupSet.GetFirst();
			while (item != -1)
			{
				candidate.Add(item);
				item = this.groupSet.GetNext(item);
			}
			list.Add(candidate);
		}
		else
		{
			candidate.Add(this.remainingItems.Get(0));
			this.EnumerateCandidates(list, candidate, this.groupSet.GetStartKey() - this.SumValues(candidate), 1);
			list = this.FilterCandidates(list);
		}
		return list;
	}
	/// <summary>
	/// Called once every item is assigned. Saves state when groupSet asks for it, sets finished
	/// when the count reaches lowerBound, and keeps the smallest count seen.
	/// </summary>
	private void RecordSolution()
	{
		if (this.groupSet.ShouldRestore())
		{
			this.groupSet.SaveState();
		}
		if (this.groupSet.GetGroupCount() <= this.lowerBound)
		{
			this.finished = true;
		}
		if (this.groupSet.GetGroupCount() < this.bestGroupCount)
		{
			this.bestGroupCount = this.groupSet.GetGroupCount();
		}
	}
	private int SumValues(IntVector items)
	{
		int sum = 0;
		for (int i = 0; i < items.GetCount(); i++)
		{
			sum += this.groupSet.GetItemValues().Get(items.Get(i));
		}
		return sum;
	}
	/// <summary>
	/// Unused capacity summed over existing groups: capacity 10 with loads 8 and 9 gives 3.
	/// </summary>
	private int GetTotalSlack()
	{
		int slack = 0;
		for (int i = 0; i < this.groupSet.GetGroupLoads().GetCount(); i++)
		{
			slack += this.groupSet.GetStartKey() - this.groupSet.GetGroupLoads().Get(i);
		}
		return slack;
	}
	/// <summary>
	/// Ceiling of unassigned value over capacity: a sum of 21 with capacity 10 needs at least 3
	/// more groups.
	/// </summary>
	private int GetRemainingLowerBound()
	{
		double sum = 0.0;
		int item = this.groupSet.GetFirst();
		while (item != -1)
		{
			sum += this.groupSet.GetItemValues().Get(item);
			item = this.groupSet.GetNext(item);
		}
		sum = Math.Ceiling(sum / this.groupSet.GetStartKey());
		return (int)sum;
	}
	/// <summary>
	/// Puts candidate into a new group, lets pairSolver assign what it can, then records, prunes or
	/// branches. version is read before any change so RollbackToStamp can undo this level. Children
	/// whose leftover space is within the current slack are tried first. When stopped or finished
	/// it returns without rolling back.
	/// </summary>
	private void Search(IntVector candidate, int depth)
	{
        this.stopped = this.stopped || base.IsTimeUp();
		if (this.stopped)
		{
			return;
		}
		int version = this.groupSet.GetVersion();
		this.groupSet.IncrementStamp();
		this.AssignItems(candidate, this.groupSet.AddGroupForItem(0));
		this.pairSolver.Run();
		if (this.groupSet.GetUnassignedCount() == 0)
		{
			this.RecordSolution();
			this.groupSet.RollbackToStamp(version);
			return;
		}
		// Prunes when the bound cannot beat the best: 4 groups plus 3 more against a best of 7
		// returns.
		if (this.groupSet.GetGroupCount() + this.GetRemainingLowerBound() >= this.bestGroupCount)
		{
			this.groupSet.RollbackToStamp(version);
			return;
		}
		List<IntVector> list = this.BuildCandidates();
		int[] sums = new int[list.Count];
		int slack = this.GetTotalSlack();
		for (int i = 0; i < list.Count; i++)
		{
			sums[i] = this.SumValues(list[i]);
			if (this.groupSet.GetStartKey() - sums[i] <= slack)
			{
				this.Search(list[i], depth + 1);
				if (this.stopped || this.finished)
				{
					return;
				}
			}
		}
		for (int i = 0; i < list.Count; i++)
		{
			if (this.groupSet.GetStartKey() - sums[i] > slack)
			{
				this.Search(list[i], depth + 1);
				if (this.stopped || this.finished)
				{
					return;
				}
			}
		}
		if (!this.finished)
		{
			this.groupSet.RollbackToStamp(version);
		}
	}
	/// <summary>
	/// slackBudget is the spare room a packing into lowerBound groups would have: lowerBound 3,
	/// capacity 10 and total 27 give 3. Sets wasting no more than that are tried first. If that
	/// does not end the search, lowerBound rises by one before the more wasteful sets are tried.
	/// </summary>
	private void SearchFromRoot()
	{
		this.slackBudget = this.lowerBound * this.groupSet.GetStartKey() - this.totalSize;
		List<IntVector> list = this.BuildCandidates();
		int[] sums = new int[list.Count];
		for (int i = 0; i < list.Count; i++)
		{
			sums[i] = this.SumValues(list[i]);
			if (this.groupSet.GetStartKey() - sums[i] <= this.slackBudget)
			{
				this.Search(list[i], 1);
				if (this.stopped || this.finished)
				{
					return;
				}
			}
		}
		this.lowerBound++;
		for (int i = 0; i < list.Count; i++)
		{
			if (this.groupSet.GetStartKey() - sums[i] > this.slackBudget)
			{
				this.Search(list[i], 1);
				if (this.stopped || this.finished)
				{
					break;
				}
			}
		}
	}
	private void ComputeTotalSize()
	{
		this.totalSize = 0;
		for (int i = 0; i < this.groupSet.GetItemValues().GetCount(); i++)
		{
			this.totalSize += this.groupSet.GetItemValues().Get(i);
		}
	}
	protected override void Execute()
	{
		this.finished = true;
		this.pending = true;
		// IsTimeUp in Search checks against this limit.
		this.SetTimeLimit(20000);
		this.LinkSolvers();
		this.ComputeTotalSize();
		// pairSolver may assign everything on its own, in which case no further work is needed.
		this.pairSolver.Run();
		if (this.groupSet.GetUnassignedCount() == 0)
		{
			return;
		}
		// Capacity bound: total 27 with capacity 10 gives 3.
		this.lowerBound = (int)Math.Ceiling((double)this.totalSize / (double)this.groupSet.GetStartKey());
		this.intervalSolver.Run();
		this.lowerBound = Math.Max(this.lowerBound, this.intervalSolver.Result());
		// stageRunner's packing sets the first best count. If it equals the lower bound, it is
		// optimal.
		this.stageRunner.Solve();
		this.bestGroupCount = this.groupSet.GetGroupCount();
		if (this.bestGroupCount <= this.lowerBound)
		{
			return;
		}
		// boundChecker starts from a cleared groupSet. When its bound reaches the best count,
		// RestoreState brings back the saved packing.
		this.groupSet.Clear();
		this.boundChecker.Run();
		if (this.boundChecker.IsSolved())
		{
			return;
		}
		this.lowerBound = Math.Max(this.lowerBound, this.boundChecker.GetLowerBound());
		if (this.bestGroupCount <= this.lowerBound)
		{
			this.groupSet.RestoreState();
			return;
		}
		this.stageOne.lowerBound = this.lowerBound;
		this.stageOne.bestGroupCount = this.bestGroupCount;
		this.stageOne.Solve();
		if (this.stageOne.IsOptimal())
		{
			return;
		}
		// A stage result is adopted only when it is strictly better. Saving it lets the final
		// RestoreState return it.
		if (this.stageOne.bestGroupCount < this.bestGroupCount)
		{
			this.groupSet.SaveState();
			this.bestGroupCount = this.stageOne.bestGroupCount;
		}
		this.stageTwo.lowerBound = this.lowerBound;
		this.stageTwo.bestGroupCount = this.bestGroupCount;
		this.stageTwo.Solve();
		if (this.stageTwo.IsOptimal())
		{
			return;
		}
		if (this.stageTwo.bestGroupCount < this.bestGroupCount)
		{
			this.groupSet.SaveState();
			this.bestGroupCount = this.stageTwo.bestGroupCount;
		}
		if (this.IsExhaustiveSearchEnabled())
		{
			this.SearchFromRoot();
		}
		// Brings back the last saved packing after the stages and any search.
		this.groupSet.RestoreState();
	}
	public bool IsSearchFinished()
	{
		return this.finished;
	}
}
