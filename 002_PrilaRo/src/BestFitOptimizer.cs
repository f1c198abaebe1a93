/*
 * Places every item of the group set into a group. It walks items from GetFirst through GetNext
 * until -1. Each item goes to the group FindNextGroupFrom returns for its value, or to a new group
 * made for that value when the call returns -1.
 */
using System.Runtime.InteropServices;

[ComVisible(false)]
public sealed class BestFitOptimizer : OptimizerBase
{
    protected override void Execute()
    {
        this.pending = false;
        int index = this.groupSet.GetFirst();
        while (index != -1)
        {
            int num2 = this.groupSet.FindNextGroupFrom(this.groupSet.GetItemValues().Get(index));
            if (num2 != -1)
            {
                this.groupSet.AssignToGroup(index, num2);
            }
            else
            {
                this.groupSet.AssignToGroup(index, this.groupSet.AddGroupForItem(this.groupSet.GetItemValues().Get(index)));
            }
            index = this.groupSet.GetNext(index);
        }
    }
}
