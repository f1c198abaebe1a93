[System.Runtime.InteropServices.ComVisible(false)]
public sealed class PartPlacer : OptimizerBase
{

    private int startState;

    private SwapOptimizer swapOptimizer = new SwapOptimizer();

    public int MaxCount = 10;

    private bool TryPlace(int passes)
    {
        this.gclass28_0.method_36(this.startState);
        while (passes > 0)
        {
            int item = this.gclass28_0.method_32();
            if (item == -1)
            {
                return false;
            }
            int slot = this.gclass28_0.method_27(this.gclass28_0.method_42().Get(item));
            if (slot == -1)
            {
                slot = this.gclass28_0.method_20(this.gclass28_0.method_42().Get(item));
            }
            while (item != -1)
            {
                if (this.gclass28_0.method_42().Get(item) <= this.gclass28_0.method_46().Get(slot) - this.gclass28_0.method_45().Get(slot))
                {
                    this.gclass28_0.method_10(item, slot);
                }
                item = this.gclass28_0.vmethod_4(item);
            }
            passes--;
        }
        return this.gclass28_0.method_32() != -1;
    }

    protected override void RunPass()
    {
        this.bool_0 = false;
        this.startState = this.gclass28_0.method_58();
        this.swapOptimizer.gclass28_0 = this.gclass28_0;
        for (int i = 1; i <= this.MaxCount; i++)
        {
            if (this.TryPlace(i))
            {
                this.swapOptimizer.method_4();
                if (this.gclass28_0.method_37())
                {
                    this.gclass28_0.method_39();
                }
            }
        }
        this.gclass28_0.method_40();
    }
}
