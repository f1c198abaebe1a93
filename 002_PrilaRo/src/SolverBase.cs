using System;
using System.Runtime.InteropServices;

// A solver of a KeyedGroupSet (several stock lengths with counts) that may work on maxThreads threads.
[ComVisible(false)]
public abstract class SolverBase
{
	public KeyedGroupSet problem;

	public int maxThreads = Environment.ProcessorCount;

	protected abstract void Run();

	public void Solve()
	{
		this.Run();
	}
}
