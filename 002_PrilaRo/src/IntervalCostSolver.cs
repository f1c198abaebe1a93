/*
 * Computes an integer estimate for the items in the group set, kept in result and read through
 * Result. Execute picks one of three methods by comparing the first and last item values with half
 * of GetStartKey: a rounded-up sum over the start key, one per unassigned item, or a mixed pass.
 * Each method adds GetGroupCount to its result. The mixed pass shares its working totals through
 * fields that BoundFor reads.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;

namespace PrilaRo
{
	[ComVisible(false)]
	public sealed class IntervalCostSolver : BoundBase
	{
		/// <summary>
		/// Example: values 6, 5 and 4 with a start key of 10 give 15 / 10 = 1.5, which rounds up to
		/// 2 before the group count is added.
		/// </summary>
		private void EstimateByAverage()
		{
			double num = 0.0;
			int num2 = this.groupSet.GetFirst();
			while (num2 != -1)
			{
				num += (double)this.groupSet.GetItemValues().Get(num2);
				num2 = this.groupSet.GetNext(num2);
			}
			num /= (double)this.groupSet.GetStartKey();
			this.result = (int)Math.Ceiling(num) + this.groupSet.GetGroupCount();
		}

		private void EstimateByCount()
		{
			this.result = this.groupSet.GetUnassignedCount() + this.groupSet.GetGroupCount();
		}

		/// <summary>
		/// Walks forward with GetNext while the index is no greater than to. It returns the sum and
		/// reports the number of items visited in itemCount.
		/// </summary>
		private int SumRange(int from, int to, out int itemCount)
		{
			itemCount = 0;
			int num = 0;
			while (from != -1 && from <= to)
			{
				num += this.groupSet.GetItemValues().Get(from);
				from = this.groupSet.GetNext(from);
				itemCount++;
			}
			return num;
		}

		/// <summary>
		/// Sums the run of values equal to the one at index and leaves index on the last item of
		/// the run. Example: values 7, 7, 5 return 14, with index on the second 7.
		/// </summary>
		private int SumEqualRun(ref int index)
		{
			int num = this.groupSet.GetItemValues().Get(index);
			int num2 = 0;
			for (int i = index; i != -1; i = this.groupSet.GetNext(i))
			{
				if (this.groupSet.GetItemValues().Get(i) != num)
				{
					break;
				}
				num2 += num;
				index = i;
			}
			return num2;
		}

		/// <summary>
		/// Computes ceil((total + pairedTotal) / startKey - pairedCount) + baseBound. Example:
		/// total 12, pairedTotal 6, start key 10 and pairedCount 1 give ceil(0.8) = 1, plus
		/// baseBound.
		/// </summary>
		private int BoundFor(int total)
		{
			double num = (double)(total + this.pairedTotal) / (double)this.groupSet.GetStartKey() - (double)this.pairedCount;
			num = Math.Ceiling(num);
			return this.baseBound + (int)num;
		}

		/// <summary>
		/// Steps back with GetPrevious while the value is no more than minimum and returns the last
		/// index that passed. If the start index fails, the start index is returned.
		/// </summary>
		private int FindFirstFitting(int index, int minimum)
		{
			int num = index;
			while (index != -1 && this.groupSet.GetItemValues().Get(index) <= minimum)
			{
				num = index;
				index = this.groupSet.GetPrevious(index);
			}
			return num;
		}

		/// <summary>
		/// Splits the items at the position found for half the start key. baseBound counts the
		/// items before it, largeTotal sums the items from it onward, and pairedTotal and
		/// pairedCount cover the earlier items that fit beside it.
		/// </summary>
		private void EstimateMixed()
		{
			int num = 0;
			int num2 = this.groupSet.SearchForward(this.groupSet.GetItemCount(), this.groupSet.GetStartKey() / 2);
			if (num2 == -1)
			{
				num2 = this.groupSet.SearchForward(this.groupSet.GetItemCount(), this.groupSet.GetStartKey() / 2);
			}
			this.baseBound = this.groupSet.CountPrecedingItems(num2);
			this.largeTotal = this.SumRange(num2, this.groupSet.GetItemCount() - 1, out num);
			int i = this.FindFirstFitting(num2, this.groupSet.GetStartKey() - this.groupSet.GetItemValues().Get(num2));
			this.pairedTotal = this.SumRange(i, num2 - 1, out this.pairedCount);
			int j = num2;
			this.runTotal = this.SumEqualRun(ref j);
			int num3 = this.baseBound;
			i = this.groupSet.GetPrevious(i);
			// Each pass adds the next run of equal values and pulls in the earlier items that
			// still fit beside the current value. It keeps the largest bound seen and stops once
			// the bound for all large items no longer exceeds it.
			while (j != -1)
			{
				num3 = Math.Max(num3, this.BoundFor(this.runTotal));
				j = this.groupSet.GetNext(j);
				if (j == -1)
				{
					break;
				}
				this.runTotal += this.SumEqualRun(ref j);
				while (i >= 0)
				{
					if (this.groupSet.GetItemValues().Get(i) > this.groupSet.GetStartKey() - this.groupSet.GetItemValues().Get(j))
					{
						break;
					}
					this.pairedCount++;
					this.pairedTotal += this.groupSet.GetItemValues().Get(i);
					i = this.groupSet.GetPrevious(i);
				}
				if (this.BoundFor(this.largeTotal) <= num3)
				{
					break;
				}
			}
			this.result = num3 + this.groupSet.GetGroupCount();
		}

		protected override void Execute()
		{
			// Nothing unassigned means an estimate of zero.
			this.result = 0;
			if (this.groupSet.GetUnassignedCount() == 0)
			{
				return;
			}
			if (this.groupSet.GetItemValues().Get(this.groupSet.GetFirst()) <= this.groupSet.GetStartKey() / 2)
			{
				this.EstimateByAverage();
				return;
			}
			if (this.groupSet.GetItemValues().Get(this.groupSet.GetLast()) > this.groupSet.GetStartKey() / 2)
			{
				this.EstimateByCount();
				return;
			}
			this.EstimateMixed();
		}

		public int Result()
		{
			return this.result;
		}

		private int result;

		private int baseBound;

		private int pairedCount;

		private int largeTotal;

		private int pairedTotal;

		private int runTotal;
	}
}
