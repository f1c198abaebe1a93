using System.Runtime.InteropServices;

// Worst fit: each free item goes to the group with the most room left, or to a new group when none holds it.
[ComVisible(false)]
public sealed class WorstFitOptimizer : OptimizerBase
{
	protected override void Execute()
	{
		this.pending = false;
		int item = this.groupSet.GetFirst();
		while (item != -1)
		{
			int next = this.groupSet.GetNext(item);
			int value = this.groupSet.GetItemValues().Get(item);
			int group = this.groupSet.FindGroupWithMinimum(value);
			if (group == -1)
			{
				group = this.groupSet.AddGroupForItem(value);
			}
			this.groupSet.AssignToGroup(item, group);
			item = next;
		}
	}
}
