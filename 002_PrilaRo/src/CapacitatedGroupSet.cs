/*
 * Tracks integer-valued items packed into groups that each have a capacity limit. Each item's slot
 * in assignments holds -1 when free, -2 when set aside, or a group index. Free items are also
 * chained in index order through nextFree/previousFree, and that chain is rebuilt lazily whenever
 * linksDirty is set. capacityIndex keys each group by its remaining room (limit minus load), and
 * every assignment or release removes and re-adds that entry so lookups stay current. A version
 * stamp tags new groups and assignments so RollbackToStamp can undo later work, while
 * SaveState/RestoreState keep a separate snapshot.
 */
using System.Reflection;
using System.Runtime.InteropServices;

[DefaultMember("Item"), ComVisible(false)]
public class CapacitatedGroupSet
{
	/// <summary>
	/// Sizes the per-item arrays to itemCount with no groups, then ResetAssignments marks each item
	/// free and chains them from 0 to itemCount-1.
	/// </summary>
	public CapacitatedGroupSet(int startKey, int itemCount)
	{
		this.startKey = startKey;
		this.groupLoads.SetCount(0);
		this.groupLimits.SetCount(0);
		this.groupVersions.SetCount(0);
		this.itemValues.SetCount(itemCount);
		this.assignments.SetCount(itemCount);
		this.assignmentVersions.SetCount(itemCount);
		this.nextFree.SetCount(itemCount);
		this.previousFree.SetCount(itemCount);
		this.firstFree = 0;
		this.lastFree = itemCount - 1;
		this.version = 0;
		this.ResetAssignments();
	}

	/// <summary>
	/// Starts with no items and no groups; linksDirty makes the first query rebuild the free list
	/// before reading it.
	/// </summary>
	public CapacitatedGroupSet(int startKey)
	{
		this.startKey = startKey;
		this.groupLoads.SetCount(0);
		this.groupLimits.SetCount(0);
		this.groupVersions.SetCount(0);
		this.version = 0;
		this.linksDirty = true;
	}

	/// <summary>
	/// Splices item out of the free list by pointing its neighbours at each other, moving firstFree
	/// or lastFree when item was an end. The item's own next/previous entries are left as they
	/// were, so a caller walking the list can still step past an item it has just assigned.
	/// </summary>
	private void Unlink(int item)
	{
		int linked;
		if (this.firstFree == item)
		{
			linked = this.nextFree.Get(item);
			this.firstFree = linked;
		}
		if (this.lastFree == item)
		{
			linked = this.previousFree.Get(item);
			this.lastFree = linked;
		}
		linked = this.previousFree.Get(item);
		int next = this.nextFree.Get(item);
		if (linked != -1)
		{
			this.nextFree.Set(linked, this.nextFree.Get(item));
		}
		if (next != -1)
		{
			this.previousFree.Set(next, this.previousFree.Get(item));
		}
	}

	/// <summary>
	/// Linear scan of assignments for the next free index after item, bounded by lastFree; -1 if
	/// there is none. FindPreviousFree mirrors this downward to firstFree.
	/// </summary>
	private int FindNextFree(int item)
	{
		for (int i = item + 1; i <= this.lastFree; i++)
		{
			if (this.assignments.Get(i) == -1)
			{
				return i;
			}
		}
		return -1;
	}

	private int FindPreviousFree(int item)
	{
		for (int i = item - 1; i >= this.firstFree; i--)
		{
			if (this.assignments.Get(i) == -1)
			{
				return i;
			}
		}
		return -1;
	}

	/// <summary>
	/// Reinserts item into the free list at its index position. There are four cases: empty list,
	/// new head, new tail, or somewhere inside, where the successor is found by scanning
	/// assignments rather than by following links. An item equal to firstFree or lastFree matches
	/// no case and changes nothing.
	/// </summary>
	private void Link(int item)
	{
		if (this.firstFree == -1 || this.lastFree == -1)
		{
			this.firstFree = item;
			this.lastFree = item;
			this.nextFree.Set(item, -1);
			this.previousFree.Set(item, -1);
			return;
		}
		if (this.firstFree > item)
		{
			this.nextFree.Set(item, this.firstFree);
			this.previousFree.Set(this.firstFree, item);
			this.previousFree.Set(item, -1);
			this.firstFree = item;
			return;
		}
		if (this.lastFree < item)
		{
			this.nextFree.Set(this.lastFree, item);
			this.previousFree.Set(item, this.lastFree);
			this.nextFree.Set(item, -1);
			this.lastFree = item;
			return;
		}
		if (this.firstFree < item && this.lastFree > item)
		{
			// Example: free items 2 and 9, item 5. The next free item is 9, its previous is 2, and
			// the chain becomes 2→5→9.
			int next = this.FindNextFree(item);
			int previous = this.previousFree.Get(next);
			this.nextFree.Set(previous, item);
			this.previousFree.Set(next, item);
			this.nextFree.Set(item, next);
			this.previousFree.Set(item, previous);
		}
	}

	private void ResetAssignments()
	{
		for (int i = 0; i < this.assignments.GetCount(); i++)
		{
			this.assignments.Set(i, -1);
		}
		this.RebuildLinks(false);
	}

	/// <summary>
	/// Walks every item once and rebuilds the ascending free chain and unassignedCount from
	/// assignments alone. With releaseRemoved, items at -2 become free first. firstFree and
	/// lastFree stay -1 when nothing is free.
	/// </summary>
	private void RebuildLinks(bool releaseRemoved)
	{
		int previous = -1;
		this.lastFree = -1;
		this.firstFree = -1;
		this.unassignedCount = 0;
		for (int i = 0; i < this.assignments.GetCount(); i++)
		{
			if (releaseRemoved && this.assignments.Get(i) == -2)
			{
				this.assignments.Set(i, -1);
			}
			if (this.assignments.Get(i) == -1)
			{
				if (previous == -1)
				{
					this.firstFree = i;
					this.previousFree.Set(i, -1);
				}
				else
				{
					this.nextFree.Set(previous, i);
					this.previousFree.Set(i, previous);
				}
				previous = i;
				this.unassignedCount++;
			}
		}
		if (previous != -1)
		{
			this.nextFree.Set(previous, -1);
			this.lastFree = previous;
		}
		this.linksDirty = false;
	}

	public int SearchBackward(int end, double value)
	{
		return this.SearchBackwardInRange(0, end, value);
	}

	/// <summary>
	/// Runs BoundBase's lower-bound search of itemValues for value between start and end. If that
	/// slot is taken, it steps toward index 0 to the nearest free item, giving -1 if none lies at
	/// or below it. Indexes outside the item range are returned unchanged.
	/// </summary>
	public int SearchBackwardInRange(int start, int end, double value)
	{
		if (this.linksDirty)
		{
			this.RebuildLinks(false);
		}
		int index = BoundBase.FindLowerBound(start, end, this.itemValues, value);
		if (index < this.assignments.GetCount() && index > -1)
		{
			if (this.assignments.Get(index) != -1)
			{
				while (--index >= 0 && this.assignments.Get(index) != -1)
				{
				}
				return index;
			}
			return index;
		}
		return index;
	}

	public int SearchForward(int end, double value)
	{
		return this.SearchForwardInRange(0, end, value);
	}

	/// <summary>
	/// Mirrors the backward search but uses the upper bound and steps toward the end, returning -1
	/// if no free item follows.
	/// </summary>
	public int SearchForwardInRange(int start, int end, double value)
	{
		if (this.linksDirty)
		{
			this.RebuildLinks(false);
		}
		int index = BoundBase.FindUpperBound(start, end, this.itemValues, value);
		if (index < this.assignments.GetCount() && index > -1)
		{
			if (this.assignments.Get(index) != -1)
			{
				while (this.assignments.Get(index) != -1)
				{
					if (++index >= this.assignments.GetCount())
					{
						return -1;
					}
				}
				return index;
			}
			return index;
		}
		return index;
	}

	/// <summary>
	/// Moves an item into group. The group's capacityIndex entry must be removed under its old room
	/// before the load changes, then re-added under the new room. Example: limit 10, load 3, item
	/// value 4: entry 7 is removed, the load becomes 7, and entry 3 is added. The item is stamped
	/// with the current version for rollback. The item is treated as free without being checked.
	/// </summary>
	public void AssignToGroup(int item, int group)
	{
		if (this.linksDirty)
		{
			this.RebuildLinks(false);
		}
		int free = this.groupLimits.Get(group) - this.groupLoads.Get(group);
		this.capacityIndex.RemoveWithCount(free, group);
		this.groupLoads.Set(group, this.groupLoads.Get(group) + this.itemValues.Get(item));
		this.assignments.Set(item, group);
		this.assignmentVersions.Set(item, this.version);
		this.Unlink(item);
		free = this.groupLimits.Get(group) - this.groupLoads.Get(group);
		this.capacityIndex.AddWithCount(free, group);
		this.unassignedCount--;
	}

	public void AssignAllToGroup(IntVector items, int group)
	{
		for (int i = 0; i < items.GetCount(); i++)
		{
			this.AssignToGroup(items.Get(i), group);
		}
	}

	/// <summary>
	/// Does nothing unless item is in group. Otherwise it reverses AssignToGroup: the room grows by
	/// the item's value, the item rejoins the free list at its index, and its version becomes -1 so
	/// a rollback skips it.
	/// </summary>
	public void ReleaseFromGroup(int item, int group)
	{
		if (this.linksDirty)
		{
			this.RebuildLinks(false);
		}
		if (this.assignments.Get(item) != group)
		{
			return;
		}
		int free = this.groupLimits.Get(group) - this.groupLoads.Get(group);
		this.capacityIndex.RemoveWithCount(free, group);
		this.groupLoads.Set(group, this.groupLoads.Get(group) - this.itemValues.Get(item));
		free += this.itemValues.Get(item);
		this.assignments.Set(item, -1);
		this.assignmentVersions.Set(item, -1);
		this.Link(item);
		this.capacityIndex.AddWithCount(free, group);
		this.unassignedCount++;
	}

	/// <summary>
	/// Pops count groups off the end, one at a time. For each group, its members are relinked and
	/// freed, OnLoadChanged reports the group's limit with -1, and its capacityIndex entry is
	/// removed before the per-group arrays shrink by one.
	/// </summary>
	public void RemoveLastGroups(int count)
	{
		if (this.linksDirty)
		{
			this.RebuildLinks(false);
		}
		while (count > 0)
		{
			int group = this.groupLoads.GetCount() - 1;
			for (int i = 0; i < this.GetItemCount(); i++)
			{
				if (this.assignments.Get(i) == group)
				{
					this.Link(i);
					this.assignments.Set(i, -1);
					this.assignmentVersions.Set(i, -1);
					this.unassignedCount++;
				}
			}
			this.OnLoadChanged(this.groupLimits.Get(group), -1);
			int free = this.groupLimits.Get(group) - this.groupLoads.Get(group);
			this.capacityIndex.RemoveWithCount(free, group);
			this.groupLoads.SetCount(this.groupLoads.GetCount() - 1);
			this.groupLimits.SetCount(this.groupLimits.GetCount() - 1);
			this.groupVersions.SetCount(this.groupVersions.GetCount() - 1);
			count--;
		}
	}

	/// <summary>
	/// Hook called with a group's limit and +1 when AddGroup opens a group, or -1 when
	/// RemoveLastGroups drops one; the base does nothing.
	/// </summary>
	protected virtual void OnLoadChanged(int key, int delta)
	{
	}

	/// <summary>
	/// Sets an item aside as -2. It leaves the free list and the unassigned count but joins no
	/// group, until PurgeRemoved or a rebuild with releaseRemoved frees it.
	/// </summary>
	public void MarkRemoved(int item)
	{
		if (this.linksDirty)
		{
			this.RebuildLinks(false);
		}
		this.assignments.Set(item, -2);
		this.Unlink(item);
		this.unassignedCount--;
	}

	public void PurgeRemoved()
	{
		this.RebuildLinks(true);
	}

	/// <summary>
	/// Fills pendingOrder with item indexes ordered by item value and reorders itemValues by it.
	/// Returns early when pendingOrder already has one entry per item.
	/// </summary>
	public void CapturePendingOrder()
	{
		if (this.pendingOrder.GetCount() == this.assignments.GetCount())
		{
			return;
		}
		this.pendingOrder.SetCount(this.assignments.GetCount());
		for (int i = 0; i < this.pendingOrder.GetCount(); i++)
		{
			this.pendingOrder.Set(i, i);
		}
		this.itemValues.SortByIndexesRange(this.pendingOrder, false);
		this.itemValues.ReorderByIndexes(this.pendingOrder);
	}

	/// <summary>
	/// Writes the inverse of the captured permutation into nextFree (original index → captured
	/// position) and reorders itemValues and assignments with it. nextFree is used as scratch here,
	/// which is why linksDirty must be set so the free list is rebuilt.
	/// </summary>
	public void ApplyPendingOrder()
	{
		if (this.pendingOrder.GetCount() == 0)
		{
			return;
		}
		for (int i = 0; i < this.pendingOrder.GetCount(); i++)
		{
			int original = this.pendingOrder.Get(i);
			this.nextFree.Set(original, i);
		}
		this.itemValues.ReorderByIndexes(this.nextFree);
		this.assignments.ReorderByIndexes(this.nextFree);
		this.pendingOrder.SetCount(0);
		this.linksDirty = true;
	}

	public void SortGroups()
	{
		this.SortGroupsBy(null);
	}

	/// <summary>
	/// Orders groups by load, or by comparison when one is given, moves loads, limits and versions
	/// together, and rebuilds capacityIndex from scratch. Assigned items are then renumbered
	/// through the inverse permutation. Example: order = [2, 0, 1] turns old group 2 into 0, old 0
	/// into 1, and old 1 into 2.
	/// </summary>
	public void SortGroupsBy(IntComparison comparison)
	{
		IntVector order = new IntVector();
		order.SetIdentity(this.groupLoads.GetCount());
		if (comparison == null)
		{
			this.groupLoads.SortByIndexesRange(order, false);
		}
		else
		{
			this.groupLoads.SortByIndexesWithComparer(order, comparison);
		}
		this.groupLoads.ReorderByIndexes(order);
		this.groupLimits.ReorderByIndexes(order);
		this.groupVersions.ReorderByIndexes(order);
		this.capacityIndex.Clear();
		for (int i = 0; i < this.groupLoads.GetCount(); i++)
		{
			this.capacityIndex.AddWithCount(this.groupLimits.Get(i) - this.groupLoads.Get(i), i);
		}
		IntVector inverse = new IntVector();
		inverse.SetCount(order.GetCount());
		for (int j = 0; j < order.GetCount(); j++)
		{
			inverse.Set(order.Get(j), j);
		}
		for (int k = 0; k < this.assignments.GetCount(); k++)
		{
			int group = this.assignments.Get(k);
			if (group != -1)
			{
				int newGroup = inverse.Get(group);
				this.assignments.Set(k, newGroup);
			}
		}
	}

	/// <summary>
	/// Limit used when a group is opened for an item; the base ignores value and returns startKey.
	/// </summary>
	protected virtual int GetDefaultGroupKey(int value)
	{
		return this.startKey;
	}

	public int AddGroupForItem(int value)
	{
		return this.AddGroup(this.GetDefaultGroupKey(value));
	}

	public int AddGroupOfSize(int limit)
	{
		return this.AddGroup(limit);
	}

	/// <summary>
	/// A zero limit opens nothing and returns -1. Otherwise the group starts empty with room equal
	/// to its limit, and it is stamped with the current version so CountGroupsAfter can find it.
	/// </summary>
	protected int AddGroup(int limit)
	{
		if (limit == 0)
		{
			return -1;
		}
		int group = this.groupLoads.Add(0);
		this.groupLimits.Add(limit);
		this.groupVersions.Add(this.version);
		this.capacityIndex.AddWithCount(limit, group);
		this.OnLoadChanged(limit, 1);
		return group;
	}

	/// <summary>
	/// Appends a free item and grows the link arrays; the item is not chained into the free list or
	/// counted here.
	/// </summary>
	public void AppendItem(int value)
	{
		this.itemValues.Add(value);
		this.assignments.Add(-1);
		this.assignmentVersions.Add(-1);
		this.nextFree.SetCount(this.nextFree.GetCount() + 1);
		this.previousFree.SetCount(this.previousFree.GetCount() + 1);
	}

	public void RemoveItemAt(int capacity)
	{
		this.itemValues.SetCapacity(capacity);
		this.assignments.SetCapacity(capacity);
		this.assignmentVersions.SetCapacity(capacity);
		this.nextFree.SetCapacity(capacity);
		this.previousFree.SetCapacity(capacity);
	}

	/// <summary>
	/// Frees every item, including set-aside ones, drops all groups and their capacity entries,
	/// resets the version to 0 and marks the free list for rebuild.
	/// </summary>
	public virtual void Clear()
	{
		for (int i = 0; i < this.assignments.GetCount(); i++)
		{
			this.assignments.Set(i, -1);
			this.assignmentVersions.Set(i, -1);
		}
		this.groupLoads.SetCount(0);
		this.groupLimits.SetCount(0);
		this.groupVersions.SetCount(0);
		this.linksDirty = true;
		this.capacityIndex.Clear();
		this.version = 0;
	}

	/// <summary>
	/// Tries to empty the last group. For each of its items, it scans capacityIndex keys upward
	/// from the item's value to the first key that holds a group other than the last, and moves the
	/// item there. Items with no such group stay put, and a lone group is left alone.
	/// </summary>
	public void RedistributeLastGroup()
	{
		if (this.GetGroupCount() <= 1)
		{
			return;
		}
		int lastGroup = this.GetGroupCount() - 1;
		for (int i = 0; i < this.GetItemCount(); i++)
		{
			if (this.GetAssignments().Get(i) == lastGroup)
			{
				int key = this.GetBucketIndex().GetCeiling(this.GetItemValues().Get(i));
				int target = -1;
				while (target == -1 && !SortedMultiSet<int>.IsSentinelInt(key))
				{
					IntVector groups = this.GetBucketIndex().FindCounts(key);
					for (int j = 0; j < groups.GetCount(); j++)
					{
						if (groups.Get(j) != lastGroup)
						{
							target = groups.Get(j);
							break;
						}
					}
					key = this.GetBucketIndex().GetCeiling(key + 1);
				}
				if (target != -1)
				{
					this.ReleaseFromGroup(i, lastGroup);
					this.AssignToGroup(i, target);
				}
			}
		}
	}

	/// <summary>
	/// Counts trailing groups stamped after stamp, stopping at the first group from the end that is
	/// not newer.
	/// </summary>
	private int CountGroupsAfter(int stamp)
	{
		int count = 0;
		int i = this.groupVersions.GetCount() - 1;
		while (i >= 0 && this.groupVersions.Get(i) > stamp)
		{
			count++;
			i--;
		}
		return count;
	}

	/// <summary>
	/// Returns the group whose room is the smallest value at or above capacity (the ceiling in
	/// capacityIndex), or -1 if there is none.
	/// </summary>
	public int FindNextGroupFrom(int capacity)
	{
		int group;
		this.capacityIndex.GetCeilingWithCount(capacity, out group);
		if (!SortedMultiSet<int>.IsSentinelInt(group))
		{
			return group;
		}
		return -1;
	}

	/// <summary>
	/// Takes the group with the most room. Returns -1 when there are no groups, or when that room
	/// is non-negative but below minimum. With minimum -1, as in FindAnyGroup, any group passes.
	/// </summary>
	public int FindGroupWithMinimum(int minimum)
	{
		int group;
		int capacity = this.capacityIndex.GetMax(out group);
		if (SortedMultiSet<int>.IsSentinelInt(group))
		{
			return -1;
		}
		if (capacity >= 0 && capacity < minimum)
		{
			return -1;
		}
		return group;
	}

	public int FindAnyGroup()
	{
		return this.FindGroupWithMinimum(-1);
	}

	/// <summary>
	/// Returns the group with the least room, or -1 when there are no groups.
	/// </summary>
	public int FindFirstGroup()
	{
		int group;
		this.capacityIndex.GetMin(out group);
		if (!SortedMultiSet<int>.IsSentinelInt(group))
		{
			return group;
		}
		return -1;
	}

	/// <summary>
	/// Overwrites this set's item, group, free-list, version, snapshot and index state with
	/// other's.
	/// </summary>
	public void CopyStateFrom(CapacitatedGroupSet other)
	{
		this.groupLoads.AssignFrom(other.groupLoads);
		this.itemValues.AssignFrom(other.itemValues);
		this.assignments.AssignFrom(other.assignments);
		this.pendingOrder.AssignFrom(other.pendingOrder);
		this.groupLimits.AssignFrom(other.groupLimits);
		this.minimumGap = other.minimumGap;
		this.nextFree.AssignFrom(other.nextFree);
		this.previousFree.AssignFrom(other.previousFree);
		this.firstFree = other.firstFree;
		this.lastFree = other.lastFree;
		this.assignmentVersions.AssignFrom(other.assignmentVersions);
		this.groupVersions.AssignFrom(other.groupVersions);
		this.version = other.version;
		this.savedAssignments.AssignFrom(other.savedAssignments);
		this.savedLimits.AssignFrom(other.savedLimits);
		this.savedGroupCount = other.savedGroupCount;
		this.savedUnassignedCount = other.savedUnassignedCount;
		this.savedUtilization = other.savedUtilization;
		this.startKey = other.startKey;
		this.unassignedCount = other.unassignedCount;
		this.linksDirty = other.linksDirty;
		this.capacityIndex.CopyFrom(other.capacityIndex);
	}

	/// <summary>
	/// The one-argument constructor skips sizing arrays that CopyStateFrom then overwrites.
	/// </summary>
	public virtual CapacitatedGroupSet Clone()
	{
		CapacitatedGroupSet copy = new CapacitatedGroupSet(this.startKey);
		copy.CopyStateFrom(this);
		return copy;
	}

	/// <summary>
	/// This and the other free-list getters rebuild a dirty list before reading it; -1 means there
	/// is no free item.
	/// </summary>
	public int GetFirst()
	{
		if (this.linksDirty)
		{
			this.RebuildLinks(false);
		}
		return this.firstFree;
	}

	public int GetLast()
	{
		if (this.linksDirty)
		{
			this.RebuildLinks(false);
		}
		return this.lastFree;
	}

	public int GetUnassignedCount()
	{
		if (this.linksDirty)
		{
			this.RebuildLinks(false);
		}
		return this.unassignedCount;
	}

	public virtual int GetNext(int item)
	{
		if (this.linksDirty)
		{
			this.RebuildLinks(false);
		}
		return this.nextFree.Get(item);
	}

	public virtual int GetPrevious(int item)
	{
		if (this.linksDirty)
		{
			this.RebuildLinks(false);
		}
		return this.previousFree.Get(item);
	}

	public void IncrementStamp()
	{
		this.version++;
	}

	/// <summary>
	/// Undoes work done after stamp. Later groups are popped first, which frees their items and
	/// clears their versions; then any remaining item assigned later is released. Finally the
	/// version counter is set back to stamp.
	/// </summary>
	public void RollbackToStamp(int stamp)
	{
		int count = this.CountGroupsAfter(stamp);
		this.RemoveLastGroups(count);
		for (int i = this.assignmentVersions.GetCount() - 1; i >= 0; i--)
		{
			if (this.assignmentVersions.Get(i) > stamp)
			{
				this.ReleaseFromGroup(i, this.assignments.Get(i));
			}
		}
		this.version = stamp;
	}

	public bool ShouldRestore()
	{
		return this.ShouldRestoreFor(this.savedGroupCount, this.savedUnassignedCount, this.savedUtilization);
	}

	/// <summary>
	/// With no saved groups the result is true. If both the given and the current unassigned counts
	/// are zero, true means current utilization is higher. Otherwise true means fewer items are
	/// unassigned now; for example, 3 unassigned before and 1 now gives true.
	/// </summary>
	public bool ShouldRestoreFor(int groupCount, int unassigned, double utilization)
	{
		if (groupCount == 0)
		{
			return true;
		}
		double current = this.GetUtilization();
		if (unassigned == 0 && this.GetUnassignedCount() == 0)
		{
			return current > utilization;
		}
		return unassigned > this.GetUnassignedCount();
	}

	/// <summary>
	/// Snapshots the group count, unassigned count, per-item assignments, group limits and
	/// utilization. Loads are not stored, because RestoreState recomputes them by reassigning.
	/// </summary>
	public void SaveState()
	{
		this.savedGroupCount = this.GetGroupCount();
		this.savedUnassignedCount = this.GetUnassignedCount();
		this.savedAssignments.SetCount(this.assignments.GetCount());
		for (int i = 0; i < this.assignments.GetCount(); i++)
		{
			this.savedAssignments.Set(i, this.assignments.Get(i));
		}
		this.savedLimits.SetCount(this.groupLimits.GetCount());
		for (int j = 0; j < this.groupLimits.GetCount(); j++)
		{
			this.savedLimits.Set(j, this.groupLimits.Get(j));
		}
		this.savedUtilization = this.GetUtilization();
	}

	/// <summary>
	/// Does nothing when the snapshot has no groups. Otherwise it clears, reopens groups with the
	/// saved limits in order, then replays set-aside and assigned items, which recomputes loads and
	/// capacityIndex.
	/// </summary>
	public void RestoreState()
	{
		if (this.savedGroupCount == 0)
		{
			return;
		}
		this.Clear();
		for (int i = 0; i < this.savedLimits.GetCount(); i++)
		{
			this.AddGroup(this.savedLimits.Get(i));
		}
		for (int j = 0; j < this.savedAssignments.GetCount(); j++)
		{
			if (this.savedAssignments.Get(j) == -2)
			{
				this.MarkRemoved(j);
			}
			else if (this.savedAssignments.Get(j) != -1)
			{
				this.AssignToGroup(j, this.savedAssignments.Get(j));
			}
		}
	}

	/// <summary>
	/// Counts free items with a lower index than item through repeated scans of assignments down to
	/// firstFree.
	/// </summary>
	public int CountPrecedingItems(int item)
	{
		int count = 0;
		item = this.FindPreviousFree(item);
		while (item != -1)
		{
			count++;
			item = this.FindPreviousFree(item);
		}
		return count;
	}

	public IntVector GetItemValues()
	{
		return this.itemValues;
	}

	public int GetGroupCount()
	{
		return this.groupLoads.GetCount();
	}

	public int GetStartKey()
	{
		return this.startKey;
	}

	public IntVector GetGroupLoads()
	{
		return this.groupLoads;
	}

	public IntVector GetGroupLimits()
	{
		return this.groupLimits;
	}

	protected double SumLimitsFrom(int start)
	{
		double sum = 0.0;
		for (int i = start; i < this.groupLimits.GetCount(); i++)
		{
			sum += this.groupLimits.Get(i);
		}
		return sum;
	}

	protected double SumLoadsFrom(int start)
	{
		double sum = 0.0;
		for (int i = start; i < this.groupLoads.GetCount(); i++)
		{
			sum += this.groupLoads.Get(i);
		}
		return sum;
	}

	public bool IsItemFree(int item)
	{
		return this.GetAssignments().Get(item) == -1;
	}

	/// <summary>
	/// The absolute difference must be zero or at least minimumGap. With minimumGap 3, gaps 0, 3
	/// and -5 pass and 2 fails.
	/// </summary>
	protected bool IsGapAllowed(int gap)
	{
		if (gap < 0)
		{
			gap = -gap;
		}
		return gap == 0 || gap >= this.minimumGap;
	}

	public double GetTotalLimit()
	{
		return this.SumLimitsFrom(0);
	}

	public double GetTotalLoad()
	{
		return this.SumLoadsFrom(0);
	}

	/// <summary>
	/// Total load divided by total limit; with no groups this is 0.0/0.0, which gives NaN.
	/// </summary>
	public double GetUtilization()
	{
		return this.GetTotalLoad() / this.GetTotalLimit();
	}

	public IntVector GetAssignments()
	{
		return this.assignments;
	}

	public int GetAssignment(int item)
	{
		return this.assignments.Get(item);
	}

	public int GetItemCount()
	{
		return this.assignments.GetCount();
	}

	public BucketQueue GetBucketIndex()
	{
		return this.capacityIndex;
	}

	public int GetVersion()
	{
		return this.version;
	}

	public int GetMinimumGap()
	{
		return this.minimumGap;
	}

	public void SetMinimumGap(int value)
	{
		this.minimumGap = value;
	}

	public int GetUserValue()
	{
		return this.userValue;
	}

	public void SetUserValue(int value)
	{
		this.userValue = value;
	}

	public virtual int GetActiveCount()
	{
		return this.GetGroupCount();
	}

	private int minimumGap;

	private int userValue;

	/// <summary>
	/// Ends of the free-item chain, -1 when it is empty.
	/// </summary>
	private int firstFree;

	private int lastFree;

	/// <summary>
	/// Stamp written into new groups and assignments; IncrementStamp advances it.
	/// </summary>
	private int version;

	private int savedGroupCount;

	private int savedUnassignedCount;

	private double savedUtilization;

	/// <summary>
	/// Limit that the base class gives new groups through GetDefaultGroupKey.
	/// </summary>
	protected int startKey;

	private int unassignedCount;

	/// <summary>
	/// Set when the free list or unassigned count may be stale; readers call RebuildLinks first.
	/// </summary>
	private bool linksDirty;

	/// <summary>
	/// groupLoads, groupLimits and groupVersions share one group index.
	/// </summary>
	private IntVector groupLoads = new IntVector();

	private IntVector itemValues = new IntVector();

	/// <summary>
	/// Per item: a group index, -1 when free, or -2 when set aside.
	/// </summary>
	private IntVector assignments = new IntVector();

	private IntVector pendingOrder = new IntVector();

	private IntVector groupLimits = new IntVector();

	/// <summary>
	/// Free-list links by item index, -1 at the ends.
	/// </summary>
	private IntVector nextFree = new IntVector();

	private IntVector previousFree = new IntVector();

	/// <summary>
	/// Stamp of each item's assignment, -1 when unassigned.
	/// </summary>
	private IntVector assignmentVersions = new IntVector();

	private IntVector groupVersions = new IntVector();

	private IntVector savedAssignments = new IntVector();

	private IntVector savedLimits = new IntVector();

	/// <summary>
	/// Maps room (limit − load) to group index, with several groups allowed per key.
	/// </summary>
	private BucketQueue capacityIndex = new BucketQueue();
}
