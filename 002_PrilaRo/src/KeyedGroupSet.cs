/*
 * Extends the group set with a weighted catalogue of keys that serve as group limits. AddKeyWeight
 * records how many groups each key may back, and keyTotals counts how many groups currently use
 * it. keyIndex maps a key to its slot, so OnLoadChanged can adjust those totals as groups open and
 * close. New groups take the smallest open key at or above an item's value that meets the minimum
 * gap, and a zero key makes the base decline to open a group.
 */
using System;
using System.Runtime.InteropServices;

[ComVisible(false)]
public sealed class KeyedGroupSet : CapacitatedGroupSet
{
	public KeyedGroupSet() : base(0)
	{
	}

	/// <summary>
	/// Adds delta to the total of the key slot at or above key, which is a group's limit.
	/// </summary>
	protected override void OnLoadChanged(int key, int delta)
	{
		int index;
		this.keyIndex.GetCeilingWithCount(key, out index);
		this.keyTotals.Set(index, this.keyTotals.Get(index) + delta);
	}

	/// <summary>
	/// All groups are dropped, so every key total returns to zero.
	/// </summary>
	public override void Clear()
	{
		base.Clear();
		for (int i = 0; i < this.keyTotals.GetCount(); i++)
		{
			this.keyTotals.Set(i, 0);
		}
	}

	protected override int GetDefaultGroupKey(int value)
	{
		return this.FindNextOpenKey(value);
	}

	/// <summary>
	/// Walks keys upward from value and returns the first whose total is below its count and whose
	/// distance from value passes IsGapAllowed, or 0 when none does. Example: keys 5 and 8 with
	/// counts 1 and 2, totals 1 and 0, minimumGap 2, value 4. Key 5 is full, and key 8 has room
	/// with gap 4, so the result is 8.
	/// </summary>
	public int FindNextOpenKey(int value)
	{
		int key = value;
		while (true)
		{
			int index;
			key = this.keyIndex.GetCeilingWithCount(key, out index);
			if (SortedMultiSet<int>.IsSentinelInt(index))
			{
				break;
			}
			if (this.keyTotals.Get(index) < this.keyCounts.Get(index) && this.IsGapAllowed(key - value))
			{
				return key;
			}
			key++;
		}
		return 0;
	}

	public int FindKeyIndex(int key, bool exact)
	{
		if (exact && !this.keyIndex.Contains(key))
		{
			return -1;
		}
		int index;
		this.keyIndex.GetCeilingWithCount(key, out index);
		if (!SortedMultiSet<int>.IsSentinelInt(index))
		{
			return index;
		}
		return -1;
	}

	/// <summary>
	/// For an existing key, its count grows by weight. A new key is appended with a zero total and
	/// indexed at its slot, and the first key added also becomes startKey. totalWeight grows in
	/// both cases.
	/// </summary>
	public void AddKeyWeight(int key, int weight)
	{
		this.totalWeight += weight;
		int index = this.FindKeyIndex(key, true);
		if (index != -1)
		{
			this.keyCounts.Set(index, this.keyCounts.Get(index) + weight);
			return;
		}
		if (this.keys.GetCount() == 0)
		{
			this.startKey = key;
		}
		this.keys.Add(key);
		this.keyCounts.Add(weight);
		this.keyIndex.AddWithCount(key, this.keyCounts.GetCount() - 1);
		this.keyTotals.Add(0);
	}

	/// <summary>
	/// Builds valueIndex from item values on first use, then returns the first free item whose
	/// value equals value, or -1.
	/// </summary>
	public int FindFreeItemForValue(int value)
	{
		int item;
		if (this.valueIndex.IsEmpty())
		{
			for (item = 0; item < this.GetItemValues().GetCount(); item++)
			{
				this.valueIndex.AddWithCount(this.GetItemValues().Get(item), item);
			}
		}
		IntVector candidates = this.valueIndex.FindCounts(value);
		if (candidates != null && candidates.GetCount() != 0)
		{
			for (int i = 0; i < candidates.GetCount(); i++)
			{
				int candidate = candidates.Get(i);
				if (this.GetAssignments().Get(candidate) == -1)
				{
					return candidate;
				}
			}
			return -1;
		}
		return -1;
	}

	/// <summary>
	/// Sorts keys, moves counts and totals with them, then re-indexes each key at its new slot.
	/// </summary>
	public void RebuildKeyIndex()
	{
		IntVector order = new IntVector();
		order.SetIdentity(this.keys.GetCount());
		this.keys.SortByIndexesRange(order, false);
		this.keys.ReorderByIndexes(order);
		this.keyCounts.ReorderByIndexes(order);
		this.keyTotals.ReorderByIndexes(order);
		this.keyIndex.Clear();
		for (int i = 0; i < this.keys.GetCount(); i++)
		{
			this.keyIndex.AddWithCount(this.keys.Get(i), i);
		}
	}

	/// <summary>
	/// Orders groups by descending key of their limit, breaking ties by descending load.
	/// </summary>
	private int CompareGroupsByKey(int first, int second)
	{
		int firstKey = this.FindKeyIndex(this.GetGroupLimits().Get(first), false);
		int secondKey = this.FindKeyIndex(this.GetGroupLimits().Get(second), false);
		int result = this.keys.Get(secondKey) - this.keys.Get(firstKey);
		if (result == 0)
		{
			result = this.GetGroupLoads().Get(second) - this.GetGroupLoads().Get(first);
		}
		return result;
	}

	public void SortByKeys()
	{
		this.SortGroupsBy(new IntComparison(this.CompareGroupsByKey));
	}

	public void CopyKeyStateFrom(KeyedGroupSet other)
	{
		this.CopyStateFrom(other);
		this.keys.AssignFrom(other.keys);
		this.keyCounts.AssignFrom(other.keyCounts);
		this.keyTotals.AssignFrom(other.keyTotals);
		this.keyIndex.CopyFrom(other.keyIndex);
		this.totalWeight = other.totalWeight;
		this.valueIndex.CopyFrom(other.valueIndex);
	}

	public KeyedGroupSet DuplicateKeyed()
	{
		KeyedGroupSet copy = new KeyedGroupSet();
		copy.CopyKeyStateFrom(this);
		return copy;
	}

	/// <summary>
	/// Builds a new base set with startKey maxValue. It holds, unassigned and in free-list order,
	/// the free items whose value is at most maxValue, and it copies the gap and user value.
	/// </summary>
	public CapacitatedGroupSet ExtractUpTo(int maxValue)
	{
		CapacitatedGroupSet result = new CapacitatedGroupSet(maxValue);
		for (int i = this.GetFirst(); i != -1; i = this.GetNext(i))
		{
			if (this.GetItemValues().Get(i) <= maxValue)
			{
				result.AppendItem(this.GetItemValues().Get(i));
			}
		}
		result.SetMinimumGap(this.GetMinimumGap());
		result.SetUserValue(this.GetUserValue());
		return result;
	}

	/// <summary>
	/// Fills values, and indexes when not null, with the free items of value at most maxValue, in
	/// index order.
	/// </summary>
	public void CollectOpenItems(IntVector values, IntVector indexes, int maxValue)
	{
		values.SetCapacity(this.GetItemValues().GetCapacity());
		values.SetCount(0);
		if (indexes != null)
		{
			indexes.SetCapacity(values.GetCapacity());
			indexes.SetCount(0);
		}
		for (int i = 0; i < this.GetItemValues().GetCount(); i++)
		{
			if (this.GetItemValues().Get(i) <= maxValue && this.IsItemFree(i))
			{
				values.Add(this.GetItemValues().Get(i));
				if (indexes != null)
				{
					indexes.Add(i);
				}
			}
		}
	}

	public void CollectAllOpenItems(IntVector values)
	{
		this.CollectOpenItems(values, null, 2147483647);
	}

	public IntVector GetDistinctKeys()
	{
		return this.keys;
	}

	public IntVector GetKeyCounts()
	{
		return this.keyCounts;
	}

	public IntVector GetKeyTotals()
	{
		return this.keyTotals;
	}

	public BucketQueue GetKeyIndex()
	{
		return this.keyIndex;
	}

	/// <summary>
	/// Reports the summed key weights rather than the group count.
	/// </summary>
	public override int GetActiveCount()
	{
		return this.totalWeight;
	}

	private int totalWeight;

	private IntVector keys = new IntVector();

	private IntVector keyCounts = new IntVector();

	private IntVector keyTotals = new IntVector();

	private BucketQueue keyIndex = new BucketQueue();

	private BucketQueue valueIndex = new BucketQueue();
}
