/*
 * Stores doubles in a growable Values array behind the SortableCollection base, which drives
 * sorting, filtering and resizing through the hooks overridden here. Count tracks the used slots
 * and Capacity the allocated ones, so Values can be longer than Count. The copy hooks convert from
 * integer, float, double and point collections, using each point's sort key for the last.
 */
using System;
using System.Collections;

[System.Reflection.DefaultMember("Item"), System.Runtime.InteropServices.ComVisible(false)]
public sealed class DoubleArray : SortableCollection
{
	public double[] Values;

	/// <summary>
	/// Keeps the existing values, up to the smaller of the old length and the new capacity; when
	/// oldCapacity is zero a fresh zeroed array is allocated instead.
	/// </summary>
	protected override void ResizeStorage(int oldCapacity, int newCapacity)
	{
		if (oldCapacity > 0)
		{
			int num = this.Values.Length;
			double[] array = new double[num];
			for (int i = 0; i < num; i++)
			{
				array[i] = this.Values[i];
			}
			this.Values = new double[newCapacity];
			if (num > newCapacity)
			{
				num = newCapacity;
			}
			for (int i = 0; i < num; i++)
			{
				this.Values[i] = array[i];
			}
			return;
		}
		this.Values = new double[newCapacity];
	}

	/// <summary>
	/// Values must already have room for source.GetCount() entries; a source of any other type
	/// leaves Values untouched.
	/// </summary>
	protected override void CopyValuesFrom(SortableCollection source)
	{
		if (source is IntVector)
		{
			IntVector ints = (IntVector)source;
			for (int i = 0; i < source.GetCount(); i++)
			{
				this.Values[i] = (double)ints.Values[i];
			}
			return;
		}
		if (source is FloatColumn)
		{
			FloatColumn floats = (FloatColumn)source;
			for (int i = 0; i < source.GetCount(); i++)
			{
				this.Values[i] = (double)floats.values[i];
			}
			return;
		}
		if (source is DoubleArray)
		{
			DoubleArray doubles = (DoubleArray)source;
			for (int i = 0; i < source.GetCount(); i++)
			{
				this.Values[i] = doubles.Values[i];
			}
			return;
		}
		if (source is PointCollection)
		{
			PointCollection points = (PointCollection)source;
			for (int i = 0; i < source.GetCount(); i++)
			{
				this.Values[i] = points.GetSortKey(points.points[i]);
			}
		}
	}

	/// <summary>
	/// Slot i receives source[indexes[i]] for every i below the source count, so indexes must hold
	/// that many valid positions.
	/// </summary>
	protected override void CopyValuesByIndex(SortableCollection source, IntVector indexes)
	{
		if (source is IntVector)
		{
			IntVector ints = (IntVector)source;
			for (int i = 0; i < source.GetCount(); i++)
			{
				this.Values[i] = (double)ints.Values[indexes.Values[i]];
			}
			return;
		}
		if (source is FloatColumn)
		{
			FloatColumn floats = (FloatColumn)source;
			for (int i = 0; i < source.GetCount(); i++)
			{
				this.Values[i] = (double)floats.values[indexes.Values[i]];
			}
			return;
		}
		if (source is DoubleArray)
		{
			DoubleArray doubles = (DoubleArray)source;
			for (int i = 0; i < source.GetCount(); i++)
			{
				this.Values[i] = doubles.Values[indexes.Values[i]];
			}
			return;
		}
		if (source is PointCollection)
		{
			PointCollection points = (PointCollection)source;
			for (int i = 0; i < source.GetCount(); i++)
			{
				this.Values[i] = points.GetSortKey(points.points[indexes.Values[i]]);
			}
		}
	}

	protected override int CompareAt(int first, int second)
	{
		return this.Values[first].CompareTo(this.Values[second]);
	}

	/// <summary>
	/// Copies backwards when moving right and forwards when moving left, so overlapping ranges
	/// never overwrite values still to be read. Example: from 0 to 1 with length 3 copies slot 2 to
	/// 3, then 1 to 2, then 0 to 1.
	/// </summary>
	protected override void MoveRange(int from, int to, int length)
	{
		if (from == to)
		{
			return;
		}
		if (from < to)
		{
			for (int i = length - 1; i >= 0; i--)
			{
				this.Values[to + i] = this.Values[from + i];
			}
			return;
		}
		for (int i = 0; i < length; i++)
		{
			this.Values[to + i] = this.Values[from + i];
		}
	}

	/// <summary>
	/// Packs the entries whose filter bit is set into the front of Values, keeping their order;
	/// source must be a DoubleArray.
	/// </summary>
	protected override void CopyFiltered(SortableCollection source, BitArray filter)
	{
		DoubleArray doubles = (DoubleArray)source;
		int num = 0;
		for (int i = 0; i < doubles.GetCount(); i++)
		{
			if (filter[i])
			{
				this.Values[num] = doubles.Values[i];
				num++;
			}
		}
	}

	public override void SwapElements(int first, int second)
	{
		double num = this.Values[second];
		this.Values[second] = this.Values[first];
		this.Values[first] = num;
	}

	/// <summary>
	/// Grows the storage first when it is full, then returns the index where the value was stored.
	/// </summary>
	public int Add(double value)
	{
		if (this.Count == this.Capacity)
		{
			this.GrowCapacity();
		}
		this.Values[this.Count] = value;
		int result = this.Count;
		this.Count++;
		return result;
	}

	public override void RemoveAt(int index)
	{
		for (int i = index + 1; i < this.GetCount(); i++)
		{
			this.Values[i - 1] = this.Values[i];
		}
		this.SetCount(this.GetCount() - 1);
	}

	/// <summary>
	/// Slot i receives the old value at order[i], read from a snapshot copy so that later reads are
	/// not disturbed by earlier writes.
	/// </summary>
	public override void ReorderByIndexes(IntVector order)
	{
		order.GetCount();
		double[] array = new double[this.GetCount()];
		for (int i = 0; i < this.GetCount(); i++)
		{
			array[i] = this.Values[i];
		}
		for (int i = 0; i < this.GetCount(); i++)
		{
			this.Values[i] = array[order.Values[i]];
		}
	}

	/// <summary>
	/// Raises the count first, then shifts the tail right by one, starting from the end, so that
	/// index is free for the new value.
	/// </summary>
	public void InsertAt(int index, double value)
	{
		this.SetCount(this.GetCount() + 1);
		for (int i = this.GetCount() - 1; i >= index + 1; i--)
		{
			this.Values[i] = this.Values[i - 1];
		}
		this.Values[index] = value;
	}

	public double GetValue(int index)
	{
		return this.Values[index];
	}

	public void SetValue(int index, double value)
	{
		this.Values[index] = value;
	}
}
