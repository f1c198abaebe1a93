/*
 * Packs free items, in free-list order, into the current last group, and opens a new group through
 * AddGroupForItem whenever an item would overflow it.
 */
using System.Runtime.InteropServices;

[ComVisible(false)]
public sealed class NextFitOptimizer : OptimizerBase
{
	protected override void Execute()
	{
		this.pending = false;
		int item = this.groupSet.GetFirst();
		int group = this.groupSet.GetGroupCount() - 1;
		while (item != -1)
		{
			int remaining;
			if (group != -1)
			{
				remaining = this.groupSet.GetGroupLimits().Get(group) - this.groupSet.GetGroupLoads().Get(group) - this.groupSet.GetItemValues().Get(item);
			}
			else
			{
				group = this.groupSet.AddGroupForItem(this.groupSet.GetItemValues().Get(item));
				remaining = this.groupSet.GetGroupLimits().Get(group) - this.groupSet.GetItemValues().Get(item);
			}
			// remaining is the room left after adding the item. Exactly zero fills the group and
			// opens a fresh one, while a negative value opens a group sized for the item.
			if (remaining == 0)
			{
				this.groupSet.AssignToGroup(item, group);
				group = this.groupSet.AddGroupForItem(0);
			}
			else if (remaining < 0)
			{
				group = this.groupSet.AddGroupForItem(this.groupSet.GetItemValues().Get(item));
				this.groupSet.AssignToGroup(item, group);
			}
			else
			{
				this.groupSet.AssignToGroup(item, group);
			}
			// Unlink keeps the assigned item's next link, so this still steps to the following
			// free item.
			item = this.groupSet.GetNext(item);
		}
	}
}
