using System.Runtime.InteropServices;

[ComVisible(false)]
public sealed class LinkRelaxer : OptimizerBase
{
    protected override void Relax()
    {
        this.changed = false;
        int index = this.graphCounter.GetFirstBranch();
        while (index != -1)
        {
            int num2 = this.graphCounter.GetLengthLeft(this.graphCounter.GetOwnerIndices().Get(index));
            if (num2 != -1)
            {
                this.graphCounter.SetQuality(index, num2);
            }
            else
            {
                this.graphCounter.SetQuality(index, this.graphCounter.GetTreeSheetSize(this.graphCounter.GetOwnerIndices().Get(index)));
            }
            index = this.graphCounter.GetNextBranch(index);
        }
    }
}
