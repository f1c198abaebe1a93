// The knapsack front end of NetworkSolverBase: the expanding core search of SubsetSearcher on the items given.
[System.Runtime.InteropServices.ComVisible(false)]
public sealed class AdaptiveSolver
{
	private SubsetSearcher searcher = new SubsetSearcher();

	public void Solve()
	{
		this.searcher.Solve();
	}

	// The weight the chosen items fill (SubsetSearchSolver.BestValue).
	public int GetBestValue()
	{
		return this.searcher.BestValue;
	}

	public bool IsSelected(int index)
	{
		return this.searcher.IsSelected(index);
	}

	public IntVector GetWeights()
	{
		return this.searcher.GetWeights();
	}

	public void SetWeights(IntVector value)
	{
		this.searcher.SetWeights(value);
	}

	public IntVector GetValues()
	{
		return this.searcher.GetValues();
	}

	public void SetValues(IntVector value)
	{
		this.searcher.SetValues(value);
	}

	public int GetCapacity()
	{
		return this.searcher.GetCapacity();
	}

	public void SetCapacity(int value)
	{
		this.searcher.SetCapacity(value);
	}

	public int GetItemCount()
	{
		return this.searcher.GetItemCount();
	}
}
