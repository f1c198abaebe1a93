using System;
using System.Runtime.InteropServices;

// Branch and bound over the free items, largest first: each item goes into an open group with room (groups with
// equal room tried once) or into a new group, while the groups so far plus the room still needed stay below the best
// count. A better packing is saved in the group set and left in it; one at the lower bound ends the search.
[ComVisible(false)]
public class BranchStageOne : OptimizerBase
{
	public int lowerBound;

	public int bestGroupCount;

	private bool optimal;

	private bool improved;

	private int nodeCount;

	private int nodeLimit = 100000;

	protected override void Execute()
	{
		this.pending = true;
		this.optimal = false;
		this.improved = false;
		this.nodeCount = 0;
		this.SetTimeLimit(5000);
		int version = this.groupSet.GetVersion();
		if (this.Search())
		{
			return;
		}
		this.groupSet.RollbackToStamp(version);
		if (this.improved)
		{
			this.groupSet.RestoreState();
		}
	}

	// The open groups that can take value, in the order they are tried.
	protected virtual void CollectGroups(int value, IntVector groups)
	{
		groups.SetCount(0);
		for (int i = 0; i < this.groupSet.GetGroupCount(); i++)
		{
			if (this.GetRoom(i) >= value)
			{
				groups.Add(i);
			}
		}
	}

	protected int GetRoom(int group)
	{
		return this.groupSet.GetGroupLimits().Get(group) - this.groupSet.GetGroupLoads().Get(group);
	}

	private int GetGroupsNeeded()
	{
		int remaining = 0;
		for (int item = this.groupSet.GetFirst(); item != -1; item = this.groupSet.GetNext(item))
		{
			remaining += this.groupSet.GetItemValues().Get(item);
		}
		int room = 0;
		for (int i = 0; i < this.groupSet.GetGroupCount(); i++)
		{
			room += Math.Max(0, this.GetRoom(i));
		}
		return this.groupSet.GetGroupCount() + (int)Math.Ceiling((double)Math.Max(0, remaining - room) / (double)this.groupSet.GetStartKey());
	}

	// True when the search is to stop with the group set as it stands.
	private bool Search()
	{
		int item = this.groupSet.GetFirst();
		if (item == -1)
		{
			if (this.groupSet.GetGroupCount() < this.bestGroupCount)
			{
				this.bestGroupCount = this.groupSet.GetGroupCount();
				this.groupSet.SaveState();
				this.improved = true;
			}
			this.optimal = this.bestGroupCount <= this.lowerBound;
			return this.optimal;
		}
		this.nodeCount++;
		if (this.nodeCount > this.nodeLimit || this.IsTimeUp() || this.GetGroupsNeeded() >= this.bestGroupCount)
		{
			return false;
		}
		int value = this.groupSet.GetItemValues().Get(item);
		IntVector groups = new IntVector();
		this.CollectGroups(value, groups);
		BucketQueue tried = new BucketQueue();
		for (int i = 0; i < groups.GetCount(); i++)
		{
			int room = this.GetRoom(groups.Get(i));
			if (!tried.Contains(room))
			{
				tried.Add(room);
				if (this.TryAssign(item, groups.Get(i)))
				{
					return true;
				}
			}
		}
		if (this.groupSet.GetGroupCount() + 1 < this.bestGroupCount)
		{
			int version = this.groupSet.GetVersion();
			this.groupSet.IncrementStamp();
			this.groupSet.AssignToGroup(item, this.groupSet.AddGroupForItem(value));
			if (this.Search())
			{
				return true;
			}
			this.groupSet.RollbackToStamp(version);
		}
		return false;
	}

	private bool TryAssign(int item, int group)
	{
		int version = this.groupSet.GetVersion();
		this.groupSet.IncrementStamp();
		this.groupSet.AssignToGroup(item, group);
		if (this.Search())
		{
			return true;
		}
		this.groupSet.RollbackToStamp(version);
		return false;
	}

	public bool IsOptimal()
	{
		return this.optimal;
	}
}
