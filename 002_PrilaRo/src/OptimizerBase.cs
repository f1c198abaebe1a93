using System;
using System.Runtime.InteropServices;

// A pass over the items of a CapacitatedGroupSet: Solve() runs the pass that Execute() holds.
[ComVisible(false)]
public abstract class OptimizerBase
{
	public CapacitatedGroupSet groupSet;

	protected bool pending;

	private DateTime startTime;

	private int timeLimit;

	protected abstract void Execute();

	public void Solve()
	{
		this.startTime = DateTime.Now;
		this.timeLimit = 0;
		this.Execute();
	}

	// Milliseconds the pass may run; 0 for no limit.
	protected void SetTimeLimit(int milliseconds)
	{
		this.timeLimit = milliseconds;
	}

	protected bool IsTimeUp()
	{
		return this.timeLimit > 0 && (DateTime.Now - this.startTime).TotalMilliseconds > (double)this.timeLimit;
	}
}
