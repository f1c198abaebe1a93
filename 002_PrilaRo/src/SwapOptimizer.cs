/*
 * Assigns free items to groups, choosing for each item the group with the smallest room that still
 * fits it. Sometimes it fills that group with a pair of free items instead, and it opens a new
 * group for an item that no group can take.
 */
using System.Runtime.InteropServices;

[ComVisible(false)]
public sealed class SwapOptimizer : OptimizerBase
{
	/// <summary>
	/// Two pointers walk the free list from both ends. A sum above capacity advances the front
	/// pointer; otherwise the pair is kept when its sum is at least the best so far, and the rear
	/// pointer steps back. Returns whether some pair summing between minimum and capacity was
	/// found.
	/// </summary>
	private bool FindBestPair(int start, int capacity, int minimum, out int first, out int second)
	{
		first = -1;
		second = -1;
		int best = minimum;
		int i = this.groupSet.GetFirst();
		int j = this.groupSet.GetLast();
		while (i != -1 && i < j)
		{
			int sum = this.groupSet.GetItemValues().Get(i) + this.groupSet.GetItemValues().Get(j);
			if (sum > capacity)
			{
				i = this.groupSet.GetNext(i);
			}
			else
			{
				if (sum >= best)
				{
					first = i;
					second = j;
					best = sum;
				}
				j = this.groupSet.GetPrevious(j);
			}
		}
		return first != -1 && second != -1;
	}

	protected override void Execute()
	{
		if (this.groupSet.GetLast() == -1)
		{
			return;
		}
		this.pending = false;
		int first = 0;
		int second = 0;
		this.maxItemValue = this.groupSet.GetItemValues().Get(this.groupSet.GetLast());
		int item = this.groupSet.GetFirst();
		while (item != -1)
		{
			bool flag = false;
			int group = this.groupSet.FindNextGroupFrom(this.groupSet.GetItemValues().Get(item));
			if (group != -1)
			{
				int load = this.groupSet.GetGroupLoads().Get(group) + this.groupSet.GetItemValues().Get(item);
				// The pair search runs only when the item leaves room in the group but the value
				// of the last free item, maxItemValue, would then overflow it. A pair summing to
				// at least the item's value fills the group instead, and the same item is tried
				// again.
				if (load < this.groupSet.GetGroupLimits().Get(group) && load + this.maxItemValue > this.groupSet.GetGroupLimits().Get(group))
				{
					if (flag = this.FindBestPair(item + 1, this.groupSet.GetGroupLimits().Get(group) - this.groupSet.GetGroupLoads().Get(group), this.groupSet.GetItemValues().Get(item), out first, out second))
					{
						this.groupSet.AssignToGroup(first, group);
						this.groupSet.AssignToGroup(second, group);
					}
				}
				if (!flag)
				{
					flag = true;
					this.groupSet.AssignToGroup(item, group);
					item = this.groupSet.GetNext(item);
				}
			}
			if (!flag)
			{
				this.groupSet.AssignToGroup(item, this.groupSet.AddGroupForItem(this.groupSet.GetItemValues().Get(item)));
				item = this.groupSet.GetNext(item);
			}
		}
	}

	private int maxItemValue;
}
