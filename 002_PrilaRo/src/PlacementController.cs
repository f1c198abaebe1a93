/*
 * Front end for an IntervalSweeper: pieces and containers are passed to its Apply methods with an
 * include flag, and CanPlace configures the sweeper and runs it.
 */
using System.Runtime.InteropServices;

[ComVisible(false)]
public sealed class PlacementController
{
	/// <summary>
	/// Resets the sweeper and loads start, position, limit and order. Succeeds only if Run returns
	/// true and leaves at least one tree.
	/// </summary>
	private bool EvaluatePlacement(int start, int position, int maxLimit, bool reverseOrder)
	{
		this.sweeper.OnReset();
		this.sweeper.group = position;
		this.sweeper.index = start;
		this.sweeper.SetMaxLimit(maxLimit);
		this.sweeper.SetReverseOrder(reverseOrder);
		return this.sweeper.Run() && this.sweeper.GetTrees().GetCount() > 0;
	}

	public bool CanPlace(int start, int position, int maxLimit, bool reverseOrder)
	{
		return this.EvaluatePlacement(start, position, maxLimit, reverseOrder);
	}

	public void AddPiece(NodeChain chain, bool include)
	{
		this.sweeper.ApplyToTreeList(chain, include);
	}

	public void AddContainer(LayoutNode node, bool include)
	{
		this.sweeper.ApplyToTree(node, include);
	}

	public void AddPieces(ChainList chains, bool include)
	{
		for (int i = 0; i < chains.GetCount(); i++)
		{
			this.sweeper.ApplyToTreeList(chains.Get(i), include);
		}
	}

	/// <summary>
	/// Passes false for every chain from start on, then truncates the list to start; a start at or
	/// past the end changes nothing.
	/// </summary>
	public void RemovePiecesFrom(ChainList chains, int start)
	{
		if (start >= chains.GetCount())
		{
			return;
		}
		for (int i = start; i < chains.GetCount(); i++)
		{
			this.sweeper.ApplyToTreeList(chains.Get(i), false);
		}
		chains.TruncateTo(start);
	}

	public ScanlineBase GetEngine()
	{
		return this.sweeper;
	}

	private IntervalSweeper sweeper = new IntervalSweeper();
}
