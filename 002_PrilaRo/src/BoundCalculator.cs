/*
 * Computes a lower bound on how many groups of capacity GetStartKey are needed for the items of
 * groupSet. ClassifyItems counts items above half and above a third of the capacity, PairItems
 * removes mediums that fit beside a large item and halves the rest, and ComputeExcess adds the
 * largest extra term it finds while pairing small items with larges. Execute runs them in that
 * order because each step reads fields the previous one set.
 */
using System;

[System.Runtime.InteropServices.ComVisible(false)]
public sealed class BoundCalculator : BoundBase
{
	private int lowerBound;

	private double largeCount;

	private double mediumCount;

	private double excess;

	private int mediumSum;

	private int lastLarge;

	private int lastMedium;

	private bool ClassifyItems()
	{
		double half = this.groupSet.GetStartKey() * 0.5;
		double third = this.groupSet.GetStartKey() / 3.0;
		int item = this.groupSet.GetFirst();
		this.largeCount = 0.0;
		this.mediumCount = 0.0;
		this.lastLarge = -1;
		this.lastMedium = -1;
		this.mediumSum = 0;
		while (item != -1)
		{
			if (this.groupSet.GetItemValues().Get(item) > half)
			{
				this.largeCount += 1.0;
				this.lastLarge = item;
			}
			else if (this.groupSet.GetItemValues().Get(item) > third)
			{
				this.mediumCount += 1.0;
				this.mediumSum += this.groupSet.GetItemValues().Get(item);
				this.lastMedium = item;
			}
			item = this.groupSet.GetNext(item);
		}
		// The bound stays 0 unless at least one large and one medium item exist.
		return this.lastLarge != -1 && this.lastMedium != -1;
	}

	private void PairItems()
	{
		int large = this.lastLarge;
		int medium = this.groupSet.GetNext(this.lastLarge);
		// Walks larges backwards from the last one while mediums move forward, matching each
		// medium that fits. Example with capacity 100 and items 60, 55, 40, 35, 20: 55+40 and
		// 60+35 both fit, so mediumCount drops from 2 to 0, excess stays 0 and the bound is ceil(2
		// + 0 + 0) = 2.
		while (large != -1 && medium != -1 && medium <= this.lastMedium)
		{
			if (this.groupSet.GetItemValues().Get(large) + this.groupSet.GetItemValues().Get(medium) <= this.groupSet.GetStartKey())
			{
				this.mediumCount -= 1.0;
				large = this.groupSet.GetPrevious(large);
			}
			medium = this.groupSet.GetNext(medium);
		}
		this.mediumCount *= 0.5;
	}

	private void ComputeExcess()
	{
		int pairedSum = 0;
		int smallSum = 0;
		int pairedCount = 0;
		int large = this.lastLarge;
		int small = this.groupSet.GetNext(this.lastMedium);
		this.excess = 0.0;
		while (large != -1)
		{
			if (small == -1)
			{
				break;
			}
			int smallValue = this.groupSet.GetItemValues().Get(small);
			if (this.groupSet.GetItemValues().Get(large) <= this.groupSet.GetStartKey() - smallValue)
			{
				pairedSum += this.groupSet.GetItemValues().Get(large);
				pairedCount++;
				large = this.groupSet.GetPrevious(large);
			}
			smallSum += smallValue;
			small = this.groupSet.GetNext(small);
			double candidate = (pairedSum + smallSum) / this.groupSet.GetStartKey() - pairedCount - this.mediumCount;
			if (candidate > this.excess)
			{
				this.excess = candidate;
			}
		}
	}

	protected override void Execute()
	{
		this.lowerBound = 0;
		if (this.groupSet.GetUnassignedCount() == 0)
		{
			return;
		}
		if (this.ClassifyItems())
		{
			this.PairItems();
			this.ComputeExcess();
			this.lowerBound = (int)Math.Ceiling(this.largeCount + this.mediumCount + this.excess);
		}
	}

	public int GetLowerBound()
	{
		return this.lowerBound;
	}
}
