using System;
using System.Collections;

// The 0/1 knapsack: the items with their weights and values, the capacity, and the chosen items. As the solvers
// keep them, BestValue is the weight the chosen items fill and BestWeight the value they carry.
[System.Runtime.InteropServices.ComVisible(false)]
public abstract class SubsetSearchSolver
{
	protected IntVector weights;

	protected IntVector values;

	protected int capacity;

	protected int itemCount;

	protected BitArray selected;

	protected ConflictGraph chain;

	public int BestValue;

	public int BestWeight;

	protected abstract void InitializeSelection();

	public void Solve()
	{
		this.itemCount = this.weights.GetCount();
		this.BestValue = 0;
		this.BestWeight = 0;
		this.selected = new BitArray(this.itemCount, false);
		this.InitializeSelection();
	}

	// Values scaled to integers in the same ratios, their sum kept well inside an int.
	public static void ScaleToIntegers(DoubleArray source, IntVector target)
	{
		double total = 0.0;
		for (int i = 0; i < source.GetCount(); i++)
		{
			total += Math.Abs(source.GetValue(i));
		}
		double scale = total > 0.0 ? 100000000.0 / total : 0.0;
		target.SetCount(source.GetCount());
		for (int j = 0; j < source.GetCount(); j++)
		{
			target.Set(j, (int)Math.Round(source.GetValue(j) * scale));
		}
	}

	protected bool IsAllowed(int index)
	{
		return this.chain == null || this.chain.IsAllowed(index);
	}

	public bool IsSelected(int index)
	{
		return this.selected[index];
	}

	public IntVector GetWeights()
	{
		return this.weights;
	}

	public void SetWeights(IntVector value)
	{
		this.weights = value;
	}

	public IntVector GetValues()
	{
		return this.values;
	}

	public void SetValues(IntVector value)
	{
		this.values = value;
	}

	public int GetCapacity()
	{
		return this.capacity;
	}

	public void SetCapacity(int value)
	{
		this.capacity = value;
	}

	public int GetItemCount()
	{
		return this.itemCount;
	}
}
