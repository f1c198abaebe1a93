using System;
using System.Collections;

// A point of a cut line.
[System.Runtime.InteropServices.ComVisible(false)]
public struct PointD
{
	public double X;

	public double Y;
}

// Points sorted by their X coordinate; IntVector, DoubleArray and FloatColumn copy them as their sort keys.
[System.Runtime.InteropServices.ComVisible(false)]
public sealed class PointCollection : SortableCollection
{
	public PointD[] points;

	public double GetSortKey(PointD point)
	{
		return point.X;
	}

	protected override void ResizeStorage(int oldCapacity, int newCapacity)
	{
		PointD[] copy = new PointD[newCapacity];
		if (oldCapacity > 0)
		{
			Array.Copy(this.points, copy, Math.Min(this.points.Length, newCapacity));
		}
		this.points = copy;
	}

	protected override void CopyValuesFrom(SortableCollection source)
	{
		Array.Copy(((PointCollection)source).points, this.points, source.GetCount());
	}

	protected override void CopyValuesByIndex(SortableCollection source, IntVector indexes)
	{
		PointCollection points = (PointCollection)source;
		for (int i = 0; i < source.GetCount(); i++)
		{
			this.points[i] = points.points[indexes.Values[i]];
		}
	}

	protected override int CompareAt(int first, int second)
	{
		return this.GetSortKey(this.points[first]).CompareTo(this.GetSortKey(this.points[second]));
	}

	protected override void MoveRange(int from, int to, int count)
	{
		Array.Copy(this.points, from, this.points, to, count);
	}

	protected override void CopyFiltered(SortableCollection source, BitArray mask)
	{
		PointCollection points = (PointCollection)source;
		int target = 0;
		for (int i = 0; i < points.GetCount(); i++)
		{
			if (mask[i])
			{
				this.points[target] = points.points[i];
				target++;
			}
		}
	}

	public override void SwapElements(int first, int second)
	{
		PointD temp = this.points[second];
		this.points[second] = this.points[first];
		this.points[first] = temp;
	}

	public override void RemoveAt(int index)
	{
		this.MoveRange(index + 1, index, this.GetCount() - index - 1);
		this.SetCount(this.GetCount() - 1);
	}

	public override void ReorderByIndexes(IntVector order)
	{
		PointD[] copy = (PointD[])this.points.Clone();
		for (int i = 0; i < this.GetCount(); i++)
		{
			this.points[i] = copy[order.Values[i]];
		}
	}
}
