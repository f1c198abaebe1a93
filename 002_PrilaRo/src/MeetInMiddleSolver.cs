/*
 * Picks a subset of sizes that IsImprovement ranks best, recording each choice as a bitmask with
 * one bit per piece. With at most 12 sizes it walks every include/exclude branch recursively.
 * Otherwise it enumerates each half of the indices into mask, sum and count arrays, orders them by
 * sum and pairs them with two pointers. SelectIndex and DeselectIndex keep conflict locks and
 * CurrentCount in step during recursion, and AreCompatible rechecks conflicts across halves. The
 * winning mask is finally unpacked into Selection.
 */
using System;
using System.Runtime.InteropServices;

[ComVisible(false)]
public sealed class MeetInMiddleSolver : SubsetSolverBase
{
	private uint[] bitMasks;

	private uint[] clearMasks;

	private uint bestMask;

	private uint currentMask;

	private uint[] leftMasks;

	private uint[] rightMasks;

	private int halfCombinations;

	private int halfSize;

	private int writeIndex;

	private int rangeStart;

	private int rangeEnd;

	public static int MaxBruteForcePieces = 24;

	private uint[] targetMasks;

	private IntVector leftSums = new IntVector();

	private IntVector rightSums = new IntVector();

	private IntVector leftCounts = new IntVector();

	private IntVector rightCounts = new IntVector();

	private IntVector targetSums;

	private IntVector targetCounts;

	/// <summary>
	/// The exclude branch runs first, then the include branch when conflicts allow it. At a leaf,
	/// an improving sum stores sum, count and mask as the best found so far.
	/// </summary>
	private void EnumerateAll(int index, int sum)
	{
		if (index >= GetPieceCount())
		{
			if (IsImprovement(sum))
			{
				BestSum = sum;
				BestCount = CurrentCount;
				bestMask = currentMask;
			}
			return;
		}
		// currentMask is shared across the whole recursion, so the bit is cleared explicitly in
		// case a sibling include branch left it set.
		currentMask &= clearMasks[index];
		EnumerateAll(index + 1, sum);
		if (CanSelect(index))
		{
			SelectIndex(index);
			currentMask |= bitMasks[index];
			EnumerateAll(index + 1, sum + Sizes.Get(index));
			// Undoing the lock and the count restores the state that the caller's remaining
			// branches expect.
			DeselectIndex(index);
		}
	}

	private void AllocateHalves()
	{
		// halfSize is n/2 rounded up, e.g. 13 pieces gives 7, so both arrays get 2^7 = 128 slots.
		// The right half has only 6 pieces, which leaves its unused slots zeroed (mask 0, sum 0,
		// count 0).
		halfSize = GetPieceCount() / 2;
		if ((GetPieceCount() % 2) != 0)
		{
			halfSize++;
		}
		halfCombinations = (int) System.Math.Pow(2, halfSize);
		leftMasks = new uint[halfCombinations];
		rightMasks = new uint[halfCombinations];
		leftSums.SetCount(halfCombinations);
		rightSums.SetCount(halfCombinations);
		leftCounts.SetCount(halfCombinations);
		rightCounts.SetCount(halfCombinations);
		for (int i = 0; i < halfCombinations; i++)
		{
			leftMasks[i] = 0;
			rightMasks[i] = 0;
			leftSums.Set(i, 0);
			rightSums.Set(i, 0);
			leftCounts.Set(i, 0);
			rightCounts.Set(i, 0);
		}
	}

	/// <summary>
	/// Writes one entry at writeIndex for each conflict-free subset of indices
	/// rangeStart..rangeEnd, into whichever arrays the target fields currently point at.
	/// </summary>
	private void EnumerateHalf(int index, int sum)
	{
		if (index > rangeEnd)
		{
			targetMasks[writeIndex] = currentMask;
			targetSums.Set(writeIndex, sum);
			targetCounts.Set(writeIndex, CurrentCount);
			writeIndex++;
			return;
		}
		currentMask &= clearMasks[index];
		EnumerateHalf(index + 1, sum);
		if (CanSelect(index))
		{
			SelectIndex(index);
			currentMask |= bitMasks[index];
			EnumerateHalf(index + 1, sum + Sizes.Get(index));
			DeselectIndex(index);
		}
	}

	/// <summary>
	/// currentMask and CurrentCount are reset before each half, so right-half counts do not include
	/// left-half selections.
	/// </summary>
	private void SolveByHalves()
	{
		AllocateHalves();
		targetMasks = leftMasks;
		targetSums = leftSums;
		targetCounts = leftCounts;
		writeIndex = 0;
		rangeStart = 0;
		rangeEnd = halfSize - 1;
		currentMask = 0;
		CurrentCount = 0;
		EnumerateHalf(rangeStart, 0);
		targetMasks = rightMasks;
		targetSums = rightSums;
		targetCounts = rightCounts;
		writeIndex = 0;
		rangeStart = halfSize;
		rangeEnd = GetPieceCount() - 1;
		currentMask = 0;
		CurrentCount = 0;
		EnumerateHalf(rangeStart, 0);
		CombineHalves();
	}

	/// <summary>
	/// Every piece in the left mask is locked in the graph, then each right-mask piece is tested
	/// against those locks. Without a graph every pair is compatible.
	/// </summary>
	private bool AreCompatible(uint leftMask, uint rightMask)
	{
		if (Conflicts == null)
		{
			return true;
		}
		Conflicts.ClearLocks();
		uint bit = 1;
		for (int i = 0; i < GetPieceCount(); i++)
		{
			if ((leftMask & bit) > 0)
			{
				Conflicts.Lock(i);
			}
			bit <<= 1;
		}
		bit = 1;
		for (int i = 0; i < GetPieceCount(); i++)
		{
			if ((rightMask & bit) > 0 && (! Conflicts.IsAllowed(i)))
			{
				return false;
			}
			bit <<= 1;
		}
		return true;
	}

	/// <summary>
	/// The pointer moves assume sums ordered so that advancing left lowers the total and stepping
	/// right back raises it. An overshoot advances left, a shortfall steps right back.
	/// </summary>
	private void CombineHalves()
	{
		IntVector leftOrder = new IntVector();
		IntVector rightOrder = new IntVector();
		leftOrder.SetCount(halfCombinations);
		rightOrder.SetCount(halfCombinations);
		int j;
		for (j = 0; j < halfCombinations; j++)
		{
			leftOrder.Set(j, j);
			rightOrder.Set(j, j);
		}
		leftSums.SortByIndexesRange(leftOrder, false);
		rightSums.SortByIndexesRange(rightOrder, false);
		int left = 0, right = halfCombinations - 1, mark = -1;
		while (left < halfCombinations && right >= 0)
		{
			int sum = leftSums.Get(leftOrder.Get(left)) + rightSums.Get(rightOrder.Get(right));
			CurrentCount = leftCounts.Get(leftOrder.Get(left)) + rightCounts.Get(rightOrder.Get(right));
			if (IsImprovement(sum) && AreCompatible(leftMasks[leftOrder.Get(left)], rightMasks[rightOrder.Get(right)]))
			{
				BestSum = sum;
				bestMask = leftMasks[leftOrder.Get(left)] | rightMasks[rightOrder.Get(right)];
				BestCount = CurrentCount;
			}
			// On an exact hit the first matching right position is remembered and right keeps
			// stepping, so every partner of that total is tried. On the next non-matching total,
			// left advances and right rewinds to the remembered position.
			if (sum == TargetSum)
			{
				if (mark == -1)
				{
					mark = right;
				}
				right--;
			}
			else if (mark != -1)
			{
				left++;
				right = mark;
			}
			else if (sum > TargetSum)
			{
				left++;
			}
			else if (sum < TargetSum)
			{
				right--;
			}
		}
	}

	protected override void SolveCore()
	{
		// bitMasks[i] holds the single bit for piece i, and clearMasks[i] holds its complement for
		// clearing.
		bitMasks = new uint[GetPieceCount()];
		clearMasks = new uint[GetPieceCount()];
		for (int i = 0; i < GetPieceCount(); i++)
		{
			bitMasks[i] = (uint) (1 << i);
			clearMasks[i] = ~(bitMasks[i]);
		}
		bestMask = 0;
		if (Sizes.GetCount() <= 12)
		{
			currentMask = 0;
			EnumerateAll(0, 0);
		}
		else
		{
			SolveByHalves();
		}
		// currentMask is reused here as a walking bit: 1, 2, 4, … tests each piece's bit in
		// bestMask.
		currentMask = 1;
		for (int i = 0; i < GetPieceCount(); i++)
		{
			Selection.Set(i, (((bestMask & currentMask) != 0) ? true : false));
			currentMask <<= 1;
		}
	}
}
