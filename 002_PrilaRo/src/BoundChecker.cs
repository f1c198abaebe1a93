using System;
using System.Runtime.InteropServices;

// BinPacker's lower bound on a cleared group set: the pair reduction, then the larger of the interval and the
// large/medium item bounds on what the reduction leaves. When the reduction places every item it is the answer.
[ComVisible(false)]
public sealed class BoundChecker : BoundBase
{
	public PairMatchSolver pairSolver;

	public IntervalCostSolver intervalSolver;

	private BoundCalculator calculator = new BoundCalculator();

	private int lowerBound;

	private bool solved;

	protected override void Execute()
	{
		this.pairSolver.Run();
		this.lowerBound = this.groupSet.GetGroupCount();
		this.solved = this.groupSet.GetUnassignedCount() == 0;
		if (this.solved)
		{
			return;
		}
		this.intervalSolver.Run();
		this.calculator.groupSet = this.groupSet;
		this.calculator.Run();
		this.lowerBound = Math.Max(this.intervalSolver.Result(), this.groupSet.GetGroupCount() + this.calculator.GetLowerBound());
	}

	public int GetLowerBound()
	{
		return this.lowerBound;
	}

	public bool IsSolved()
	{
		return this.solved;
	}
}
