/*
 * Chooses items whose summed weights stay within the capacity while trying to maximize their
 * summed values, as a 0/1 knapsack. InitializeSelection sorts the items through the sorter and
 * greedily selects the prefix that fits. It then tries single additions and break-item swaps,
 * followed by a step-limited recursive search around the break position. ExpandRange widens the
 * sorted core lazily. Improvements are kept in changes as item indices to flip, which ApplyChanges
 * toggles in selected.
 */
using System;

[System.Runtime.InteropServices.ComVisible(false)]
public sealed class SubsetSearcher : SubsetSearchSolver
{
	private IndexSorter sorter = new IndexSorter();

	/// <summary>
	/// Indices of the items whose selected flag differs between the greedy selection and the best
	/// solution found so far.
	/// </summary>
	private IntVector changes = new IntVector();

	private int resultStart;

	private int resultEnd;

	private int splitIndex;

	private int lowBound;

	private int highBound;

	private int remainingCapacity;

	private int baseValue;

	private int bestFound;

	private int steps;

	private int minValue;

	private void PrepareOrder()
	{
		this.sorter.SetPrimaryKeys(this.GetWeights());
		this.sorter.SetSecondaryKeys(this.GetValues());
		this.sorter.SetThreshold(this.GetCapacity());
		this.sorter.Sort();
		this.resultStart = this.sorter.GetResultStart();
		this.resultEnd = this.sorter.GetResultEnd();
		this.splitIndex = this.resultStart;
		this.BestValue = this.sorter.GetLastWeight();
		this.remainingCapacity = this.GetCapacity() - this.BestValue;
		this.lowBound = this.resultStart;
		this.highBound = this.resultEnd;
		// Greedy fill from the core start: splitIndex stops at the first item that does not fit,
		// which is the break item, and remainingCapacity is the room the greedy prefix leaves.
		for (int i = this.splitIndex; i < this.GetItemCount(); i++)
		{
			int num = this.GetWeights().Get(this.sorter.GetOrder().Get(i));
			if (num > this.remainingCapacity)
			{
				break;
			}
			this.remainingCapacity -= num;
			this.splitIndex++;
		}
	}

	private int SumValuesInRange(int from, int to)
	{
		int num = 0;
		for (int i = from; i <= to; i++)
		{
			num += this.GetValues().Get(this.sorter.GetOrder().Get(i));
		}
		return num;
	}

	private int SumWeightsInRange(int from, int to)
	{
		int num = 0;
		for (int i = from; i <= to; i++)
		{
			num += this.GetWeights().Get(this.sorter.GetOrder().Get(i));
		}
		return num;
	}

	/// <summary>
	/// Adds one item at a time; changes keeps only the best single addition that beats bestFound.
	/// </summary>
	private void TryAddSingle()
	{
		for (int i = this.splitIndex; i < this.GetItemCount(); i++)
		{
			int num = this.sorter.GetOrder().Get(i);
			if (this.BestValue + this.GetWeights().Get(num) <= this.GetCapacity())
			{
				int num2 = this.BestWeight + this.GetValues().Get(num);
				if (num2 > this.bestFound)
				{
					this.bestFound = num2;
					this.changes.SetCount(0);
					this.changes.Add(num);
				}
			}
		}
	}

	/// <summary>
	/// Adds the break item and drops one selected item before it. A better pair that fits replaces
	/// changes with both indices, so ApplyChanges flips one item in and one out. Requires
	/// splitIndex to be below the item count.
	/// </summary>
	private void TrySwapPair()
	{
		int num = this.sorter.GetOrder().Get(this.splitIndex);
		int num2 = this.BestWeight + this.GetValues().Get(num);
		int num3 = this.BestValue + this.GetWeights().Get(num);
		for (int i = 0; i < this.splitIndex; i++)
		{
			int num4 = this.sorter.GetOrder().Get(i);
			if (num3 - this.GetWeights().Get(num4) <= this.GetCapacity())
			{
				int num5 = num2 - this.GetValues().Get(num4);
				if (num5 > this.bestFound)
				{
					this.bestFound = num5;
					this.changes.SetCount(0);
					this.changes.Add(num);
					this.changes.Add(num4);
				}
			}
		}
	}

	private void TryQuickImprovements()
	{
		this.TryAddSingle();
		this.TrySwapPair();
	}

	private void SortRange(int from, int to)
	{
		if (to < this.splitIndex)
		{
			this.sorter.SortSegment(from, to, 0);
		}
		else
		{
			this.sorter.SortSegment(from, to, this.GetCapacity());
		}
		if (this.lowBound > this.sorter.GetResultStart())
		{
			this.lowBound = this.sorter.GetResultStart();
		}
		if (this.highBound < this.sorter.GetResultEnd())
		{
			this.highBound = this.sorter.GetResultEnd();
		}
	}

	/// <summary>
	/// For a left range, items are scanned from its right end. When the determinant test against
	/// the break item is positive, the item goes to the front and is fixed as selected; otherwise
	/// it is moved into the slots left of lowBound. If nothing was moved, one element is still
	/// swapped into lowBound-1. On return, from..to is the newly taken range. A right range mirrors
	/// this, fixing items as unselected and filling the slots past highBound.
	/// </summary>
	private void PartitionRange(ref int from, ref int to)
	{
		int num = this.values.Get(this.sorter.GetOrder().Get(this.splitIndex));
		int num2 = this.weights.Get(this.sorter.GetOrder().Get(this.splitIndex));
		if (to < this.splitIndex)
		{
			int i = this.lowBound - 1;
			while (from <= to && i >= 0)
			{
				int num3 = this.sorter.GetOrder().Get(to);
				long num4 = MathUtil.IntegerDeterminant(this.bestFound + 1 - this.baseValue + this.values.Get(num3), this.remainingCapacity + this.weights.Get(num3), num, num2);
				if (num4 > 0L)
				{
					this.sorter.GetOrder().SwapElements(from, to);
					this.selected[num3] = true;
					from++;
				}
				else
				{
					this.sorter.GetOrder().SwapElements(to, i);
					to--;
					i--;
				}
			}
			if (i == this.lowBound - 1)
			{
				this.sorter.GetOrder().SwapElements(to, i);
				i--;
			}
			from = i + 1;
			to = this.lowBound - 1;
			return;
		}
		int j = this.highBound + 1;
		while (from <= to && j < this.GetItemCount())
		{
			int num3 = this.sorter.GetOrder().Get(from);
			long num5 = MathUtil.IntegerDeterminant(this.bestFound + 1 - this.baseValue - this.values.Get(num3), this.remainingCapacity - this.weights.Get(num3), num, num2);
			if (num5 > 0L)
			{
				this.sorter.GetOrder().SwapElements(from, to);
				this.selected[num3] = false;
				to--;
			}
			else
			{
				this.sorter.GetOrder().SwapElements(from, j);
				from++;
				j++;
			}
		}
		if (j == this.highBound + 1)
		{
			this.sorter.GetOrder().SwapElements(from, j);
			j++;
		}
		from = this.highBound + 1;
		to = j - 1;
	}

	/// <summary>
	/// Pops the newest unsorted range on the chosen side; false means that side has no range left
	/// to pull into the core.
	/// </summary>
	private bool ExpandRange(bool fromRight)
	{
		int num = 0;
		int num2 = 0;
		if (fromRight)
		{
			int num3 = this.sorter.GetRightRangeCount() - 1;
			if (num3 < 0)
			{
				return false;
			}
			this.sorter.GetRightRange(num3, ref num, ref num2);
			this.sorter.RemoveRightRange(num3);
		}
		else
		{
			int num4 = this.sorter.GetLeftRangeCount() - 1;
			if (num4 < 0)
			{
				return false;
			}
			this.sorter.GetLeftRange(num4, ref num, ref num2);
			this.sorter.RemoveLeftRange(num4);
		}
		this.PartitionRange(ref num, ref num2);
		this.SortRange(num, num2);
		return true;
	}

	private void SelectInitial()
	{
		for (int i = 0; i < this.splitIndex; i++)
		{
			int num = this.sorter.GetOrder().Get(i);
			this.selected[num] = true;
		}
	}

	/// <summary>
	/// Out-of-range positions return sentinels (value 1 and weight 0 on the left, value 0 and
	/// weight 1 on the right), so the bound test can run past either end without reading the order.
	/// </summary>
	private int ValueAt(int position)
	{
		if (position < 0)
		{
			return 1;
		}
		if (position >= this.GetItemCount())
		{
			return 0;
		}
		position = this.sorter.GetOrder().Get(position);
		return this.GetValues().Get(position);
	}

	private int WeightAt(int position)
	{
		if (position < 0)
		{
			return 0;
		}
		if (position >= this.GetItemCount())
		{
			return 1;
		}
		position = this.sorter.GetOrder().Get(position);
		return this.GetWeights().Get(position);
	}

	/// <summary>
	/// value and weight are the current totals; lower and upper are the next sorted positions to
	/// remove or add. A feasible state records a new best and tries additions to the right; an
	/// overweight state tries removals to the left. Once 10000 steps are used, calls return false.
	/// When a child call returns true, this level appends its item, so changes rebuilds the path to
	/// the latest best after that best cleared it.
	/// </summary>
	private bool Search(int value, int weight, int lower, int upper)
	{
		bool result = false;
		if (this.steps > 10000 || value < this.minValue)
		{
			return false;
		}
		this.steps++;
		if (weight <= this.GetCapacity())
		{
			if (value > this.bestFound)
			{
				this.changes.SetCount(0);
				result = true;
				this.bestFound = value;
			}
			while (upper <= this.highBound || this.ExpandRange(true) || upper <= this.GetItemCount())
			{
				if (MathUtil.IntegerDeterminant(value - this.bestFound - 1, weight - this.GetCapacity(), this.ValueAt(upper), this.WeightAt(upper)) < 0L)
				{
					return result;
				}
				if (this.Search(value + this.ValueAt(upper), weight + this.WeightAt(upper), lower, upper + 1))
				{
					result = true;
					this.changes.Add(this.sorter.GetOrder().Get(upper));
				}
				upper++;
			}
			return result;
		}
		while (lower >= this.lowBound || this.ExpandRange(false) || lower >= 0)
		{
			if (MathUtil.IntegerDeterminant(value - this.bestFound - 1, weight - this.GetCapacity(), this.ValueAt(lower), this.WeightAt(lower)) < 0L)
			{
				return result;
			}
			if (this.Search(value - this.ValueAt(lower), weight - this.WeightAt(lower), lower - 1, upper))
			{
				result = true;
				this.changes.Add(this.sorter.GetOrder().Get(lower));
			}
			lower--;
		}
		return result;
	}

	/// <summary>
	/// BestWeight accumulates the values and BestValue the weights of the selected items, and the
	/// rest of the class reads them that way.
	/// </summary>
	private void RecomputeTotals()
	{
		this.BestWeight = 0;
		this.BestValue = 0;
		for (int i = 0; i < this.selected.Count; i++)
		{
			if (this.selected[i])
			{
				this.BestWeight += this.values.Get(i);
				this.BestValue += this.weights.Get(i);
			}
		}
	}

	private void ApplyChanges()
	{
		for (int i = 0; i < this.changes.GetCount(); i++)
		{
			int num = this.changes.Get(i);
			this.selected[num] = !this.selected[num];
		}
	}

	/// <summary>
	/// The quick improvements run before Search so that bestFound already reflects them. If Search
	/// finds nothing better, changes still holds the quick improvement and ApplyChanges applies it.
	/// The final RecomputeTotals runs in both branches so that the totals match selected.
	/// </summary>
	protected override void InitializeSelection()
	{
		this.PrepareOrder();
		this.SelectInitial();
		if (this.splitIndex < this.itemCount)
		{
			this.changes.SetCapacity(this.itemCount);
			this.changes.SetCount(0);
			// Needed because the BestValue set in PrepareOrder omits the items that the greedy
			// loop added.
			this.RecomputeTotals();
			this.bestFound = this.BestWeight;
			this.baseValue = this.BestWeight;
			this.TryQuickImprovements();
			this.steps = 0;
			this.minValue = this.values.Get(this.values.FindMaxIndex());
			this.Search(this.BestWeight, this.BestValue, this.splitIndex - 1, this.splitIndex);
			this.ApplyChanges();
		}
		this.RecomputeTotals();
	}
}
