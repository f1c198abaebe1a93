using System;
using System.Collections;

// The common part of IntVector, DoubleArray, FloatColumn and PointCollection: a growable array with its count and
// capacity, copying between the kinds, and sorting through vectors of indexes.
[System.Runtime.InteropServices.ComVisible(false)]
public abstract class SortableCollection
{
	public int Count;

	public int Capacity;

	protected abstract void ResizeStorage(int oldCapacity, int newCapacity);

	protected abstract void CopyValuesFrom(SortableCollection source);

	protected abstract void CopyValuesByIndex(SortableCollection source, IntVector indexes);

	protected abstract int CompareAt(int first, int second);

	protected abstract void MoveRange(int from, int to, int count);

	protected abstract void CopyFiltered(SortableCollection source, BitArray mask);

	public abstract void SwapElements(int first, int second);

	public abstract void RemoveAt(int index);

	public abstract void ReorderByIndexes(IntVector order);

	public int GetCount()
	{
		return this.Count;
	}

	public void SetCount(int count)
	{
		if (count > this.Capacity)
		{
			this.SetCapacity(count);
		}
		this.Count = count;
	}

	public int GetCapacity()
	{
		return this.Capacity;
	}

	public void SetCapacity(int capacity)
	{
		this.ResizeStorage(this.Capacity, capacity);
		this.Capacity = capacity;
		if (this.Count > capacity)
		{
			this.Count = capacity;
		}
	}

	public void GrowCapacity()
	{
		this.SetCapacity(this.Capacity < 8 ? 16 : this.Capacity * 2);
	}

	public void Clear()
	{
		this.Count = 0;
	}

	public void AssignFrom(SortableCollection source)
	{
		this.SetCount(source.GetCount());
		this.CopyValuesFrom(source);
	}

	public int FindMinIndex()
	{
		int result = this.Count > 0 ? 0 : -1;
		for (int i = 1; i < this.Count; i++)
		{
			if (this.CompareAt(i, result) < 0)
			{
				result = i;
			}
		}
		return result;
	}

	public int FindMaxIndex()
	{
		int result = this.Count > 0 ? 0 : -1;
		for (int i = 1; i < this.Count; i++)
		{
			if (this.CompareAt(i, result) > 0)
			{
				result = i;
			}
		}
		return result;
	}

	// Sorts the indexes held in order by the values they point at; equal values keep the order of their indexes.
	public void SortByIndexesRange(IntVector order, bool ascending)
	{
		int sign = ascending ? 1 : -1;
		this.SortIndexes(order, (first, second) => sign * this.CompareAt(first, second));
	}

	public void SortByIndexesWithComparer(IntVector order, IntComparison comparison)
	{
		this.SortIndexes(order, (first, second) => comparison(first, second));
	}

	private void SortIndexes(IntVector order, Comparison<int> comparison)
	{
		int[] indexes = new int[order.GetCount()];
		Array.Copy(order.Values, indexes, indexes.Length);
		Array.Sort(indexes, delegate(int first, int second)
		{
			int result = comparison(first, second);
			return result != 0 ? result : first - second;
		});
		Array.Copy(indexes, order.Values, indexes.Length);
	}

	// Sorts the elements in place; the comparison is given the positions of the two elements (a heap sort).
	public void SortWithComparer(IntComparison comparison)
	{
		for (int i = this.Count / 2 - 1; i >= 0; i--)
		{
			this.SiftDown(i, this.Count, comparison);
		}
		for (int end = this.Count - 1; end > 0; end--)
		{
			this.SwapElements(0, end);
			this.SiftDown(0, end, comparison);
		}
	}

	private void SiftDown(int root, int count, IntComparison comparison)
	{
		while (2 * root + 1 < count)
		{
			int child = 2 * root + 1;
			if (child + 1 < count && comparison(child, child + 1) < 0)
			{
				child++;
			}
			if (comparison(root, child) >= 0)
			{
				return;
			}
			this.SwapElements(root, child);
			root = child;
		}
	}

	public void RemoveAtIndexes(IntVector indexes)
	{
		BitArray keep = new BitArray(this.Count, true);
		for (int i = 0; i < indexes.GetCount(); i++)
		{
			keep[indexes.Get(i)] = false;
		}
		int count = this.Count - indexes.GetCount();
		this.CopyFiltered(this, keep);
		this.Count = count;
	}
}
