using System.Collections.Generic;
using System.Runtime.InteropServices;

// Runs the stages that CreateStages() makes on one KeyedGroupSet; each stage saves its packing when it is the best
// so far, and the best is restored at the end.
[ComVisible(false)]
public abstract class ScoringStageBase
{
	public KeyedGroupSet groupSet;

	protected List<Stage> stages = new List<Stage>();

	protected abstract void CreateStages();

	public void Solve()
	{
		this.CreateStages();
		for (int i = 0; i < this.stages.Count; i++)
		{
			this.stages[i].Run();
		}
		this.groupSet.RestoreState();
	}
}
