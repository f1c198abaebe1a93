using System.Runtime.InteropServices;

// Packs the items of a KeyedGroupSet into its stock lengths: the scoring heuristics, then the threaded pattern
// search; whichever packs best stays in the group set.
[ComVisible(false)]
public sealed class ArrangementSolver
{
	public KeyedGroupSet groupSet;

	private ScoringPass scoringPass = new ScoringPass();

	private ThreadedScheduler scheduler = new ThreadedScheduler();

	public void Solve()
	{
		this.scoringPass.groupSet = this.groupSet;
		this.scoringPass.Solve();
		this.groupSet.Clear();
		this.scheduler.problem = this.groupSet;
		this.scheduler.Solve();
	}
}
