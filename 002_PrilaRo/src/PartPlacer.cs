/// <summary>
/// Packs items into groups repeatedly with a rising number of passes, each round starting from the
/// group set state recorded when Execute begins. Each pass takes the first remaining item and finds
/// or adds a group for its value. It then assigns, in list order, every item that still fits the
/// group's limit minus its load. While items remain after the passes, SwapOptimizer runs on the
/// shared groupSet and the state is saved when ShouldRestore says so. RestoreState runs after all
/// MaxCount rounds.
/// </summary>
[System.Runtime.InteropServices.ComVisible(false)]
public sealed class PartPlacer : OptimizerBase
{

    private int startState;

    private SwapOptimizer swapOptimizer = new SwapOptimizer();

    public int MaxCount = 10;

    private bool TryPlace(int passes)
    {
        this.groupSet.RollbackToStamp(this.startState);
        while (passes > 0)
        {
            int item = this.groupSet.GetFirst();
            if (item == -1)
            {
                return false;
            }
            int slot = this.groupSet.FindNextGroupFrom(this.groupSet.GetItemValues().Get(item));
            if (slot == -1)
            {
                slot = this.groupSet.AddGroupForItem(this.groupSet.GetItemValues().Get(item));
            }
            while (item != -1)
            {
                if (this.groupSet.GetItemValues().Get(item) <= this.groupSet.GetGroupLimits().Get(slot) - this.groupSet.GetGroupLoads().Get(slot))
                {
                    this.groupSet.AssignToGroup(item, slot);
                }
                item = this.groupSet.GetNext(item);
            }
            passes--;
        }
        return this.groupSet.GetFirst() != -1;
    }

    protected override void Execute()
    {
        this.pending = false;
        this.startState = this.groupSet.GetVersion();
        this.swapOptimizer.groupSet = this.groupSet;
        for (int i = 1; i <= this.MaxCount; i++)
        {
            if (this.TryPlace(i))
            {
                this.swapOptimizer.Solve();
                if (this.groupSet.ShouldRestore())
                {
                    this.groupSet.SaveState();
                }
            }
        }
        this.groupSet.RestoreState();
    }
}
