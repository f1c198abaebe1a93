/*
 * Base for a rectangle-placement model: Run rebuilds groups of equal-sized unplaced rectangles,
 * then returns the subclass's IsComplete result. ResetFlags sizes marks to one zeroed entry per
 * rectangle, so it has to run after rectangles is assigned and before ToggleItem, IsAvailable or
 * GetAvailableCount read marks.
 */
using System.Collections.Generic;

[System.Runtime.InteropServices.ComVisible(false)]
public abstract class ConstraintModel
{
	protected bool isFeasible;

	protected IntVector marks = new IntVector();

	protected IntVector widths = new IntVector();

	protected IntVector heights = new IntVector();

	/// <summary>
	/// Kept parallel to widths and heights; a start stored as -s-1 marks a rotated copy, with width
	/// and height swapped, of the group that starts at s.
	/// </summary>
	protected IntVector groupStarts = new IntVector();

	protected IntVector groupCounts = new IntVector();

	/// <summary>
	/// Gets one entry per group, whereas groupCounts also gets the enabled count of each rotated
	/// copy, so the two can differ in length.
	/// </summary>
	protected IntVector groupTotals = new IntVector();

	public PlacementRectangle[] rectangles;

	public int index;

	public int group;

	public int offset;

	protected int activeMark;

	public bool isFixed;

	protected List<IntVector> solutions;

	protected abstract bool IsComplete();

	protected void ResetList(IntVector vector)
	{
		vector.SetCapacity(this.rectangles.Length);
		vector.SetCount(0);
	}

	/// <summary>
	/// Groups are consecutive runs only, so equal-sized rectangles separated by another size form
	/// separate groups. Example: unplaced 2x3 enabled, 2x3 not enabled and 4x1 not enabled give
	/// groupStarts [0, -1, 2], widths [2, 3, 4], heights [3, 2, 1], groupCounts [2, 1, 1] and
	/// groupTotals [2, 1].
	/// </summary>
	protected virtual void BuildGroups()
	{
		this.ResetList(this.widths);
		this.ResetList(this.heights);
		this.ResetList(this.groupStarts);
		this.ResetList(this.groupCounts);
		this.ResetList(this.groupTotals);
		int currentWidth = 0;
		int currentHeight = 0;
		int num = 0;
		int num2 = 0;
		for (int j = 0; j < this.rectangles.Length; j++)
		{
			PlacementRectangle rectangle = this.rectangles[j];
			if (!rectangle.isPlaced)
			{
				if (rectangle.width != currentWidth || rectangle.height != currentHeight)
				{
					if (currentWidth > 0)
					{
						this.groupCounts.Add(num);
						this.groupTotals.Add(num);
						if (num2 > 0)
						{
							this.groupCounts.Add(num2);
							// num is reused as the index of the group just closed; widths.Get(num)
							// still reads the original width because the new entry was appended
							// after it.
							num = this.groupStarts.GetCount() - 1;
							this.groupStarts.Add(-this.groupStarts.Get(num) - 1);
							this.widths.Add(this.heights.Get(num));
							this.heights.Add(this.widths.Get(num));
						}
					}
					num2 = 0;
					num = 0;
					currentWidth = rectangle.width;
					currentHeight = rectangle.height;
					this.groupStarts.Add(j);
					this.widths.Add(currentWidth);
					this.heights.Add(currentHeight);
				}
				num++;
				if (rectangle.IsEnabled())
				{
					num2++;
				}
			}
		}
		// The last group is closed here, because the loop only closes a group when the size
		// changes.
		this.groupCounts.Add(num);
		this.groupTotals.Add(num);
		if (num2 > 0)
		{
			this.groupCounts.Add(num2);
			num = this.groupStarts.GetCount() - 1;
			this.groupStarts.Add(-this.groupStarts.Get(num) - 1);
			this.widths.Add(this.heights.Get(num));
			this.heights.Add(this.widths.Get(num));
		}
	}

	private int CountAvailable()
	{
		int num = 0;
		for (int i = 0; i < this.rectangles.Length; i++)
		{
			if (this.IsAvailable(i))
			{
				num++;
			}
		}
		return num;
	}

	public void ToggleItem(int itemIndex, bool include)
	{
		if (include)
		{
			this.marks.Set(itemIndex, this.activeMark);
			return;
		}
		this.marks.Set(itemIndex, -this.activeMark);
	}

	protected void UnmarkValue(int mark)
	{
		for (int i = 0; i < this.marks.GetCount(); i++)
		{
			if (this.marks.Get(i) == mark)
			{
				this.marks.Set(i, -mark);
			}
		}
	}

	protected void UnmarkCurrent()
	{
		this.UnmarkValue(this.activeMark);
	}

	public void ResetFlags()
	{
		this.marks.SetCount(this.rectangles.Length);
		for (int i = 0; i < this.marks.GetCount(); i++)
		{
			this.marks.Set(i, 0);
		}
		this.activeMark = 1;
	}

	/// <summary>
	/// Free means unplaced and not holding a positive mark; ToggleItem writes activeMark or its
	/// negation, and UnmarkValue turns matching marks negative.
	/// </summary>
	public bool IsAvailable(int itemIndex)
	{
		return !this.rectangles[itemIndex].isPlaced && this.marks.Get(itemIndex) <= 0;
	}

	public bool Run()
	{
		this.BuildGroups();
		return this.IsComplete();
	}

	public List<IntVector> GetSolutions()
	{
		return this.solutions;
	}

	public int GetAvailableCount()
	{
		return this.CountAvailable();
	}
}
