using System.Collections.Generic;
using System.Runtime.InteropServices;

// The guillotine trees of a plan: one NodeChain head per sheet, with the share of each sheet that its parts use.
[ComVisible(false)]
public sealed class ChainList
{
	private List<NodeChain> heads = new List<NodeChain>();

	private DoubleArray utilization = new DoubleArray();

	// how many different layouts the plan holds
	public int sampleCount;

	public int GetCount()
	{
		return this.heads.Count;
	}

	public NodeChain Get(int index)
	{
		return this.heads[index];
	}

	public NodeChain GetHead(int index)
	{
		return this.Get(index);
	}

	public void SetHead(int index, NodeChain chain)
	{
		this.heads[index] = chain;
	}

	public void Add(NodeChain chain)
	{
		this.heads.Add(chain);
		this.utilization.SetCount(this.heads.Count);
	}

	public DoubleArray GetUtilization()
	{
		if (this.utilization.GetCount() != this.heads.Count)
		{
			this.utilization.SetCount(this.heads.Count);
		}
		return this.utilization;
	}

	public void Clear()
	{
		this.heads.Clear();
		this.utilization.SetCount(0);
		this.sampleCount = 0;
	}

	// cuts the list to count heads, or lengthens it with empty ones
	public void TruncateTo(int count)
	{
		if (count < 0)
		{
			count = 0;
		}
		if (count < this.heads.Count)
		{
			this.heads.RemoveRange(count, this.heads.Count - count);
		}
		while (this.heads.Count < count)
		{
			this.heads.Add(null);
		}
		this.GetUtilization().SetCount(count);
	}

	// the parts the trees place
	public int CountParts()
	{
		int count = 0;
		for (int i = 0; i < this.heads.Count; i++)
		{
			if (this.heads[i] != null)
			{
				count += this.heads[i].CountNodes();
			}
		}
		return count;
	}

	// drops the empty heads
	public void Compact()
	{
		DoubleArray values = this.GetUtilization();
		int kept = 0;
		for (int i = 0; i < this.heads.Count; i++)
		{
			if (this.heads[i] != null)
			{
				this.heads[kept] = this.heads[i];
				values.SetValue(kept, values.GetValue(i));
				kept++;
			}
		}
		this.TruncateTo(kept);
	}

	// appends the trees of another list; sorted: puts the best used sheets first again
	public void Merge(ChainList other, bool sorted)
	{
		DoubleArray values = this.GetUtilization();
		DoubleArray otherValues = other.GetUtilization();
		for (int i = 0; i < other.GetCount(); i++)
		{
			this.heads.Add(other.Get(i));
			values.Add(otherValues.GetValue(i));
		}
		this.sampleCount += other.sampleCount;
		if (sorted)
		{
			this.SortByUtilization();
		}
	}

	public ChainList Clone()
	{
		ChainList copy = new ChainList();
		DoubleArray values = this.GetUtilization();
		for (int i = 0; i < this.heads.Count; i++)
		{
			copy.Add((this.heads[i] != null) ? this.heads[i].Clone() : null);
			copy.utilization.SetValue(i, values.GetValue(i));
		}
		copy.sampleCount = this.sampleCount;
		return copy;
	}

	// puts the heads in the given order
	public void Reorder(IntVector order)
	{
		DoubleArray values = this.GetUtilization();
		NodeChain[] chains = this.heads.ToArray();
		double[] shares = new double[chains.Length];
		for (int i = 0; i < chains.Length; i++)
		{
			shares[i] = values.GetValue(i);
		}
		for (int i = 0; i < order.GetCount(); i++)
		{
			this.heads[i] = chains[order.Get(i)];
			values.SetValue(i, shares[order.Get(i)]);
		}
	}

	// the best used sheets first
	public void SortByUtilization()
	{
		IntVector order = new IntVector();
		order.SetCount(this.heads.Count);
		for (int i = 0; i < this.heads.Count; i++)
		{
			order.Set(i, i);
		}
		this.GetUtilization().SortByIndexesRange(order, false);
		this.Reorder(order);
	}

	public void Sort(IComparer<NodeChain> comparer)
	{
		IntVector order = new IntVector();
		order.SetCount(this.heads.Count);
		List<int> indexes = new List<int>();
		for (int i = 0; i < this.heads.Count; i++)
		{
			indexes.Add(i);
		}
		indexes.Sort((first, second) => comparer.Compare(this.heads[first], this.heads[second]));
		for (int i = 0; i < indexes.Count; i++)
		{
			order.Set(i, indexes[i]);
		}
		this.Reorder(order);
	}
}
