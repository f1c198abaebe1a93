/*
 * Orders stored rectangles into a guillotine cut sequence. Callers add rectangles with
 * SetCoordinates, call Partition, then read them back in cut order through GetCount and
 * TryGetRectangle. Partition takes the bounding box and hands it to CollectColumn and CollectRow,
 * which call each other. Each one takes the unused rectangles that exactly fill one band in one
 * direction, appends them to order sorted by position, and then goes into every sub-band between
 * their edges in the other direction. The used bitmap keeps any rectangle from being emitted
 * twice.
 */
using System;
using System.Collections;
using System.Runtime.InteropServices;

[ComVisible(false)]
public sealed class RectangleSubdivider
{
	/// <summary>
	/// Parallel arrays indexed by insertion order; order holds indexes into them.
	/// </summary>
	private DoubleArray lefts = new DoubleArray();
	private DoubleArray tops = new DoubleArray();
	private DoubleArray rights = new DoubleArray();
	private DoubleArray bottoms = new DoubleArray();
	private IntVector order = new IntVector();
	/// <summary>
	/// Set only by Partition, so CollectColumn and CollectRow must not run before it.
	/// </summary>
	private BitArray used;
	private double boundLeft;
	private double boundRight;
	private double boundTop;
	private double boundBottom;

	public RectangleSubdivider()
	{
	}

	public void Clear()
	{
		this.lefts.Clear();
		this.tops.Clear();
		this.rights.Clear();
		this.bottoms.Clear();
		this.order.Clear();
		this.used = null;
	}

	/// <summary>
	/// Also appends the identity index to order, so before Partition the rectangles read back in
	/// insertion order.
	/// </summary>
	public void SetCoordinates(double left, double top, double right, double bottom)
	{
		this.lefts.Add(left);
		this.tops.Add(top);
		this.rights.Add(right);
		this.bottoms.Add(bottom);
		this.order.Add(this.order.GetCount());
	}

	private bool MatchesRight(int index, double value)
	{
		double right = this.rights.GetValue(index);
		return (Math.Abs(right - value) < 1e-08);
	}

	private bool MatchesBottom(int index, double value)
	{
		double bottom = this.bottoms.GetValue(index);
		return (Math.Abs(bottom - value) < 1e-08);
	}

	/// <summary>
	/// Collects unused rectangles whose left and right match the band within 1e-08 and that lie
	/// between top and bottom. Their tops, with the band's own top and bottom added, become cut
	/// positions. Every pair of positions, not only neighbours, is then searched as a row band.
	/// Example: one rectangle with top 0 in the band 0..100 gives the positions [0,0,…,100]; the
	/// pair (0,0) is rejected at once by CollectRow's zero-height check.
	/// </summary>
	private void CollectColumn(double left, double right, double top, double bottom)
	{
		if (Math.Abs(left - right) < 1e-08)
		{
			return;
		}
		DoubleArray coordinates = new DoubleArray();
		IntVector candidates = new IntVector();
		IntVector sortOrder = new IntVector();
		for (int i = 0; i < this.lefts.GetCount(); i++)
		{
			if (!this.used[i] && this.tops.GetValue(i) >= top && this.bottoms.GetValue(i) <= bottom && Math.Abs(this.lefts.GetValue(i) - left) < 1e-08 && this.MatchesRight(i, right))
			{
				candidates.Add(i);
				sortOrder.Add(sortOrder.GetCount());
				coordinates.Add(this.tops.GetValue(i));
				this.used[i] = true;
			}
		}
		if (coordinates.GetCount() == 0)
		{
			return;
		}
		// After sorting, sortOrder.Get(j) is read as the candidate that comes j-th by coordinate,
		// which fixes the order in which rectangles are appended.
		coordinates.SortByIndexesRange(sortOrder, true);
		for (int j = 0; j < coordinates.GetCount(); j++)
		{
			this.order.Add(candidates.Get(sortOrder.Get(j)));
		}
		coordinates.ReorderByIndexes(sortOrder);
		coordinates.InsertAt(0, top);
		coordinates.Add(bottom);
		for (int k = 0; k < coordinates.GetCount() - 1; k++)
		{
			for (int l = k + 1; l < coordinates.GetCount(); l++)
			{
				this.CollectRow(left, right, coordinates.GetValue(k), coordinates.GetValue(l));
			}
		}
	}

	/// <summary>
	/// Mirror of CollectColumn: matches top and bottom exactly and sorts by left edge, then
	/// searches every pair of left positions as a column band.
	/// </summary>
	private void CollectRow(double left, double right, double top, double bottom)
	{
		if (Math.Abs(top - bottom) < 1e-08)
		{
			return;
		}
		DoubleArray coordinates = new DoubleArray();
		IntVector candidates = new IntVector();
		IntVector sortOrder = new IntVector();
		for (int i = 0; i < this.tops.GetCount(); i++)
		{
			if (!this.used[i] && this.lefts.GetValue(i) >= left && this.rights.GetValue(i) <= right && Math.Abs(this.tops.GetValue(i) - top) < 1e-08 && this.MatchesBottom(i, bottom))
			{
				candidates.Add(i);
				sortOrder.Add(sortOrder.GetCount());
				coordinates.Add(this.lefts.GetValue(i));
				this.used[i] = true;
			}
		}
		if (coordinates.GetCount() == 0)
		{
			return;
		}
		coordinates.SortByIndexesRange(sortOrder, true);
		for (int j = 0; j < coordinates.GetCount(); j++)
		{
			this.order.Add(candidates.Get(sortOrder.Get(j)));
		}
		coordinates.ReorderByIndexes(sortOrder);
		coordinates.InsertAt(0, left);
		coordinates.Add(right);
		for (int k = 0; k < coordinates.GetCount() - 1; k++)
		{
			for (int l = k + 1; l < coordinates.GetCount(); l++)
			{
				this.CollectColumn(coordinates.GetValue(k), coordinates.GetValue(l), top, bottom);
			}
		}
	}

	/// <summary>
	/// Clears order, so after this call only rectangles reached by the recursion are listed. A
	/// column pass runs first only when the bounding width is at least sheetWidth minus trim; a row
	/// pass always follows, using the same used bitmap.
	/// </summary>
	public void Partition(double sheetWidth, double sheetHeight, double trim)
	{
		this.order.SetCount(0);
		if (this.lefts.GetCount() == 0 || this.tops.GetCount() == 0)
		{
			return;
		}
		this.boundLeft = this.lefts.GetValue(this.lefts.FindMinIndex());
		this.boundRight = this.rights.GetValue(this.rights.FindMaxIndex());
		this.boundTop = this.tops.GetValue(this.tops.FindMinIndex());
		this.boundBottom = this.bottoms.GetValue(this.bottoms.FindMaxIndex());
		this.used = new BitArray(this.lefts.GetCount());
		this.used.SetAll(false);
		if (this.boundRight - this.boundLeft >= sheetWidth - trim)
		{
			this.CollectColumn(this.boundLeft, this.boundRight, this.boundTop, this.boundBottom);
		}
		this.CollectRow(this.boundLeft, this.boundRight, this.boundTop, this.boundBottom);
	}

	public int GetCount()
	{
		return this.order.GetCount();
	}

	/// <summary>
	/// The position is mapped through order, so results follow the cut sequence, not insertion
	/// order.
	/// </summary>
	public bool TryGetRectangle(int position, out double left, out double top, out double right, out double bottom)
	{
		left = 0.0;
		top = 0.0;
		right = 0.0;
		bottom = 0.0;
		if (position >= this.GetCount())
		{
			return false;
		}
		position = this.order.Get(position);
		left = this.lefts.GetValue(position);
		top = this.tops.GetValue(position);
		right = this.rights.GetValue(position);
		bottom = this.bottoms.GetValue(position);
		return true;
	}
}
