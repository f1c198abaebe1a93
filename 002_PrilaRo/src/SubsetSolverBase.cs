/*
 * Chooses items from Sizes whose total approaches TargetSum, subject to MinSpacing, MaxWidth and
 * an optional conflict graph. Solve resets the best values and runs the subclass's SolveCore
 * unless MaxWidth is 1 or 2. It then rebuilds locks from Selection, merges selected items by
 * exact-size swaps and finally tries the best pair and single, timing the whole run. IsImprovement
 * is the shared acceptance test, and SelectIndex/DeselectIndex keep locks and CurrentCount
 * consistent.
 */
using System;
using System.Collections;
using System.Reflection;
using System.Runtime.InteropServices;

[DefaultMember("Item"), ComVisible(false)]
public abstract class SubsetSolverBase
{
	private int attemptCount;

	private double elapsedSeconds;

	protected IntVector Sizes;

	protected int TargetSum;

	protected int BestSum;

	protected System.Collections.BitArray Selection;

	protected int PieceCount;

	protected int CurrentCount;

	protected int BestCount;

	public ConflictGraph Conflicts;

	public int MinSpacing;

	public int MaxWidth;

	private BucketQueue bucketQueue = new BucketQueue();

	private IntVector swapPath = new IntVector();

	protected abstract void SolveCore();

	protected void SelectIndex(int index)
	{
		if (Conflicts != null)
		{
			Conflicts.Lock(index);
		}
		CurrentCount += 1;
	}

	protected void DeselectIndex(int index)
	{
		if (Conflicts != null)
		{
			Conflicts.Unlock(index);
		}
		CurrentCount -= 1;
	}

	protected void ResetSelection()
	{
		if (Conflicts != null)
		{
			Conflicts.ClearLocks();
		}
		CurrentCount = 0;
	}

	protected bool TrySelectPair(int first, int second)
	{
		if (Conflicts != null)
		{
			Conflicts.Lock(first);
			bool allowed = Conflicts.IsAllowed(second);
			Conflicts.Unlock(first);
			return allowed;
		}
		return true;
	}

	protected bool CanSelect(int index)
	{
		return Conflicts == null || Conflicts.IsAllowed(index);
	}

	/// <summary>
	/// The leftover is TargetSum minus sum and must be zero or at least MinSpacing. With target 100
	/// and MinSpacing 5, sum 97 fails and 95 passes; an overshoot leaves a negative leftover, which
	/// fails for any MinSpacing of 0 or more.
	/// </summary>
	protected bool IsWithinSpacing(int sum)
	{
		sum = TargetSum - sum;
		return (sum == 0) || !(sum < MinSpacing);
	}

	protected bool IsWithinWidth(int count)
	{
		// A MaxWidth of zero puts no limit on the item count.
		return (MaxWidth == 0) || (count <= MaxWidth);
	}

	protected bool IsImprovement(int sum)
	{
		// A higher sum wins, and an equal sum wins only with fewer items.
		return IsWithinSpacing(sum) && IsWithinWidth(CurrentCount) && ((sum > BestSum) || ((sum == BestSum) && (CurrentCount < BestCount)));
	}

	private void ClearSelection()
	{
		for (int i = 0; i < PieceCount; i++)
		{
			Selection.Set(i, false);
		}
	}

	private void RecountSelection()
	{
		ResetSelection();
		for (int i = 0; i < PieceCount; i++)
		{
			if (Selection.Get(i))
			{
				SelectIndex(i);
			}
		}
	}

	private void FillQueue()
	{
		// The queue holds each item that is neither selected nor blocked by a lock, keyed by its
		// size.
		bucketQueue.Clear();
		for (int i = 0; i < PieceCount; i++)
		{
			if (!(Selection.Get(i) || !(CanSelect(i))))
			{
				bucketQueue.AddWithCount(Sizes.Get(i), i);
			}
		}
	}

	private void UpdateQueue(int index, bool select)
	{
		// A conflict partner leaves the queue together with its item and comes back together with
		// it.
		int partner = (Conflicts != null) ? Conflicts.GetPartner(index) : -1;
		if (select)
		{
			SelectIndex(index);
			bucketQueue.RemoveWithCount(Sizes.Get(index), index);
			if (partner != -1)
			{
				bucketQueue.RemoveWithCount(Sizes.Get(partner), partner);
			}
		}
		else
		{
			DeselectIndex(index);
			bucketQueue.AddWithCount(Sizes.Get(index), index);
			if (partner != -1)
			{
				bucketQueue.AddWithCount(Sizes.Get(partner), partner);
				DeselectIndex(partner);
			}
		}
	}

	/// <summary>
	/// Depth-first search over paths of selected items. When a path of 2 to 4 items totals exactly
	/// the size the queue returns for that total, the found item replaces them all. E.g. selected
	/// 30 and 20 plus an unselected 50 leave the same sum with one item fewer. The attempt budget
	/// is shared across the search and caps it at 1000 steps.
	/// </summary>
	private bool TrySwap(IntVector path, int start, int sum)
	{
		if (path.GetCount() > 4 || attemptCount > 1000)
		{
			return false;
		}
		attemptCount++;
		int found;
		if (path.GetCount() > 1 && bucketQueue.GetFloorWithCount(sum, out found) == sum)
		{
			UpdateQueue(found, true);
			Selection.Set(found, true);
			for (int i = 0; i < path.GetCount(); i++)
			{
				found = path.Get(i);
				UpdateQueue(found, false);
				Selection.Set(found, false);
			}
			return true;
		}
		for (int j = start; j < PieceCount; j++)
		{
			if (Selection.Get(j))
			{
				path.Add(j);
				if (TrySwap(path, j + 1, sum + Sizes.Get(j)))
				{
					return true;
				}
				// The path is popped back so the next candidate j starts from the same prefix.
				path.SetCount(path.GetCount() - 1);
			}
		}
		return false;
	}

	private void ImproveBySwaps()
	{
		FillQueue();
		attemptCount = 0;
		// Swaps repeat until none is found or the shared budget runs out.
		while (attemptCount < 1000)
		{
			swapPath.SetCount(0);
			if (!TrySwap(swapPath, 0, 0))
			{
				break;
			}
		}
	}

	private void TryPairsAndSingles()
	{
		IntVector order = new IntVector();
		order.SetIdentity(Sizes.GetCount());
		Sizes.SortByIndexesRange(order, false);
		int low = 0, high = Sizes.GetCount() - 1, bestFirst = -1, bestSecond = -1, mark = -1;
		ResetSelection();
		// CurrentCount is forced to 2 so IsImprovement judges pairs; TrySelectPair checks
		// conflicts without leaving locks.
		CurrentCount = 2;
		while (low < high)
		{
			int first = order.Get(low), second = order.Get(high);
			int sum = Sizes.Get(first) + Sizes.Get(second);
			if (TrySelectPair(first, second) && IsImprovement(sum))
			{
				BestSum = sum;
				BestCount = CurrentCount;
				bestFirst = first;
				bestSecond = second;
			}
			// Equal totals use the same remember-and-rewind walk as the half combiner, so every
			// pair hitting the target is seen.
			if (sum == TargetSum)
			{
				if (mark == -1)
				{
					mark = high;
				}
				high--;
			}
			else if (mark != -1)
			{
				low++;
				high = mark;
			}
			else if (sum > TargetSum)
			{
				low++;
			}
			else if (sum < TargetSum)
			{
				high--;
			}
		}
		// Selection is replaced only when some pair beat the previous best.
		if (bestFirst != -1 && bestSecond != -1)
		{
			ClearSelection();
			Selection.Set(bestFirst, true);
			Selection.Set(bestSecond, true);
		}
		// Singles are scanned in sorted order with count 1, and the first improving size replaces
		// the whole selection.
		CurrentCount = 1;
		for (int q = 0; q < order.GetCount(); q++)
		{
			int index = order.Get(q), size = Sizes.Get(index);
			if (IsImprovement(size))
			{
				BestSum = size;
				BestCount = CurrentCount;
				ClearSelection();
				Selection.Set(index, true);
				return;
			}
		}
	}

	public void Solve()
	{
		elapsedSeconds = 0;
		BestSum = 0;
		CurrentCount = 0;
		// BestCount starts at the item count, so any later equal-sum selection with fewer items
		// counts as better.
		BestCount = Sizes.GetCount();
		PieceCount = Sizes.GetCount();
		long ticks;
		System.DateTime start = System.DateTime.Now; ticks = start.Ticks;
		Selection = new BitArray(GetPieceCount(), false);
		// With MaxWidth 1 or 2, SolveCore is skipped and only the pair and single passes pick
		// items.
		if (MaxWidth == 0 || MaxWidth > 2)
		{
			SolveCore();
		}
		// Locks and CurrentCount are re-derived from Selection, because SolveCore sets bits
		// without keeping them selected.
		RecountSelection();
		ImproveBySwaps();
		TryPairsAndSingles();
		ticks = System.DateTime.Now.Ticks - ticks;
		// DateTime ticks are 100 ns, so dividing by 10^7 gives seconds.
		elapsedSeconds = (double) ticks / 10000000.0;
	}

	/// <summary>
	/// Valid means the selected sizes add up to BestSum and no free, allowed item would still fit
	/// in the gap. E.g. target 100 with 90 selected fails if an allowed item of size 7 is
	/// unselected.
	/// </summary>
	public bool IsValidSelection()
	{
		int sum = 0;
		for (int i = 0; i < PieceCount; i++)
		{
			if (Selection.Get(i))
			{
				sum += Sizes.Get(i);
			}
		}
		if (BestSum != sum)
		{
			return false;
		}
		sum = TargetSum - sum;
		for (int j = 0; j < PieceCount; j++)
		{
			if (!Selection.Get(j) && CanSelect(j) && Sizes.Get(j) < sum)
			{
				return false;
			}
		}
		return true;
	}

	public IntVector GetPieceSizes()
	{
		return Sizes;
	}

	public void SetPieceSizes(IntVector sizes)
	{
		Sizes = sizes;
	}

	public int GetTargetSum()
	{
		return TargetSum;
	}

	public void SetTargetSum(int value)
	{
		TargetSum = value;
	}

	public int GetBestSum()
	{
		return BestSum;
	}

	public int GetPieceCount()
	{
		return PieceCount;
	}

	public bool IsSelected(int index)
	{
		return Selection.Get(index);
	}

	public System.Collections.BitArray GetSelection()
	{
		return Selection;
	}

	public double GetElapsedSeconds()
	{
		return elapsedSeconds;
	}
}
