using System.Runtime.InteropServices;

// One pass of a ScoringStageBase over its KeyedGroupSet.
[ComVisible(false)]
public abstract class Stage
{
	private KeyedGroupSet groupSet;

	protected Stage(KeyedGroupSet groupSet)
	{
		this.groupSet = groupSet;
	}

	protected abstract void Execute();

	public void Run()
	{
		this.Execute();
	}

	public KeyedGroupSet GetGroupSet()
	{
		return this.groupSet;
	}
}
