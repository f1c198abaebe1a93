/*
 * Picks a subset of pieces whose Sizes sum is as large as IsWithinSpacing and IsWithinWidth allow,
 * over iterationLimit rounds. Each round fills greedily, first in random order and then in index
 * order, tries swaps that raise the sum, and releases its picks. The best round's picks are copied
 * into Selection. roundMarks records the round that picked each piece so that no round picks a
 * piece twice. The fixed seed makes every run repeat the same draws.
 */
using System;
using System.Runtime.InteropServices;

namespace PrilaRo
{
	[ComVisible(false)]
	public sealed class RandomRestartSolver : SubsetSolverBase
	{
		public int GetIterationLimit()
		{
			return this.iterationLimit;
		}

		public void SetIterationLimit(int limit)
		{
			this.iterationLimit = limit;
		}

		/// <summary>
		/// Rebuilds Selection from scratch, so only the pieces in chosen stay marked.
		/// </summary>
		private void SaveBest()
		{
			this.Selection.SetAll(false);
			for (int i = 0; i < this.chosen.GetCount(); i++)
			{
				this.Selection[this.chosen.Get(i)] = true;
			}
		}

		/// <summary>
		/// The random pass stops entirely at the first draw that would break spacing or width.
		/// Repeated draws are skipped through the round marks. The ordered pass then adds every
		/// remaining piece that still fits.
		/// </summary>
		private void FillRandomly()
		{
			for (int i = 0; i < this.GetPieceCount(); i++)
			{
				int index = this.random.Next(this.GetPieceCount() - 1);
				if (this.CanSelect(index) && this.roundMarks.Get(index) < this.round)
				{
					int num = this.Sizes.Get(index);
					if (!this.IsWithinSpacing(this.BestSum + num) || !this.IsWithinWidth(this.chosen.GetCount() + 1))
					{
						break;
					}
					this.BestSum += num;
					this.chosen.Add(index);
					this.roundMarks.Set(index, this.round);
					this.SelectIndex(index);
				}
			}
			for (int j = 0; j < this.GetPieceCount(); j++)
			{
				if (this.CanSelect(j) && this.roundMarks.Get(j) < this.round)
				{
					int num2 = this.Sizes.Get(j);
					if (this.IsWithinSpacing(this.BestSum + num2) && this.IsWithinWidth(this.chosen.GetCount() + 1))
					{
						this.BestSum += num2;
						this.chosen.Add(j);
						this.roundMarks.Set(j, this.round);
						this.SelectIndex(j);
					}
				}
			}
		}

		/// <summary>
		/// Scans sortedIndexes downward from start for a piece that can be selected and was not
		/// taken this round.
		/// </summary>
		private int FindAvailableBelow(int start)
		{
			for (int i = start; i >= 0; i--)
			{
				int num = this.sortedIndexes.Get(i);
				if (this.CanSelect(num) && this.roundMarks.Get(num) != this.round)
				{
					return i;
				}
			}
			return -1;
		}

		private int FindReplacement(int removedSize)
		{
			// The room is the space left if the removed piece were dropped. Example: target 100,
			// sum 90 and removed size 20 give room 30.
			int num = this.TargetSum - (this.BestSum - removedSize);
			if (num < this.Sizes.Get(this.sortedIndexes.Get(this.GetPieceCount() - 1)))
			{
				return -1;
			}
			int value = this.GetPieceCount() / 2;
			int i = value;
			int num2;
			// Halves the step from the middle of sortedIndexes, moving toward a size equal to the
			// room.
			while (value > 0)
			{
				num2 = this.Sizes.Get(this.sortedIndexes.Get(i));
				if (num2 == num)
				{
					break;
				}
				value /= 2;
				if (num2 > num)
				{
					i += value;
				}
				else
				{
					i -= value;
				}
			}
			i = this.FindAvailableBelow(i);
			if (i == -1)
			{
				return -1;
			}
			num2 = this.Sizes.Get(this.sortedIndexes.Get(i));
			if (num2 > num)
			{
				i++;
			}
			int num3 = this.sortedIndexes.Get(i);
			num2 = this.Sizes.Get(num3);
			// CurrentCount is lowered around CanSelect so the check treats the removed piece as
			// already gone.
			this.CurrentCount--;
			bool flag = this.CanSelect(num3);
			this.CurrentCount++;
			// The replacement must be larger than the removed piece and fit the room, so each
			// accepted swap raises the sum.
			if (num2 > removedSize && num2 <= num && flag && this.roundMarks.Get(num3) != this.round && this.IsWithinSpacing(this.BestSum - removedSize + num2))
			{
				return num3;
			}
			return -1;
		}

		private void ImproveBySwaps()
		{
			for (int i = 0; i < this.chosen.GetCount(); i++)
			{
				// Picks random slots as many times as there are chosen pieces. It stops early when
				// the sum hits the target exactly.
				int index = this.random.Next(this.chosen.GetCount() - 1);
				int num = this.chosen.Get(index);
				int num2 = this.FindReplacement(this.Sizes.Get(num));
				if (num2 != -1)
				{
					this.BestSum += this.Sizes.Get(num2) - this.Sizes.Get(num);
					this.chosen.Set(index, num2);
					// The removed piece is marked -1 so this round can pick it again.
					this.roundMarks.Set(num, -1);
					this.DeselectIndex(num);
					this.roundMarks.Set(num2, this.round);
					this.SelectIndex(num2);
				}
				if (this.BestSum == this.TargetSum)
				{
					break;
				}
			}
		}

		/// <summary>
		/// Deselects every piece picked this round, so the next round starts with none selected.
		/// </summary>
		private void ReleaseRound()
		{
			for (int i = 0; i < this.roundMarks.GetCount(); i++)
			{
				if (this.roundMarks.Get(i) == this.round)
				{
					this.DeselectIndex(i);
				}
			}
		}

		protected override void SolveCore()
		{
			// The index and mark arrays start as identity and -1 before sorting.
			this.sortedIndexes.SetCount(this.GetPieceCount());
			this.roundMarks.SetCount(this.GetPieceCount());
			for (int i = 0; i < this.GetPieceCount(); i++)
			{
				this.sortedIndexes.Set(i, i);
				this.roundMarks.Set(i, -1);
			}
			this.chosen.SetCapacity(this.GetPieceCount());
			this.chosen.SetCount(0);
			this.Sizes.SortByIndexesRange(this.sortedIndexes, false);
			int num = 0;
			this.round = 1;
			while (this.round <= this.iterationLimit)
			{
				this.BestSum = 0;
				this.chosen.SetCount(0);
				this.FillRandomly();
				this.ImproveBySwaps();
				this.ReleaseRound();
				this.CurrentCount = this.chosen.GetCount();
				// A higher sum always wins. A sum equal to the target with fewer pieces is also
				// kept. num starts at 0, so a round with sum 0 is never saved.
				if (this.BestSum > num)
				{
					num = this.BestSum;
					this.SaveBest();
				}
				else if (this.BestSum == this.TargetSum && this.chosen.GetCount() < this.BestCount)
				{
					this.BestCount = this.chosen.GetCount();
					this.SaveBest();
				}
				this.round++;
			}
			// BestSum ends holding the best sum over all rounds, not the last round's.
			this.BestSum = num;
		}

		private int round;

		private int iterationLimit = 50;

		private IntVector chosen = new IntVector();

		private IntVector roundMarks = new IntVector();

		private Random random = new Random(123875566);

		private IntVector sortedIndexes = new IntVector();
	}
}
