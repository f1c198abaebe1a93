using System.Runtime.InteropServices;

// The branch and bound of BranchStageOne, trying the groups with the least room first (best fit).
[ComVisible(false)]
public sealed class BranchStageTwo : BranchStageOne
{
	protected override void CollectGroups(int value, IntVector groups)
	{
		base.CollectGroups(value, groups);
		groups.SortWithComparer((first, second) => this.GetRoom(groups.Get(first)) - this.GetRoom(groups.Get(second)));
	}
}
