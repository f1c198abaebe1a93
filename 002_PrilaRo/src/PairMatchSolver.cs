/*
 * Forms groups of up to three items whose values are measured against GetStartKey and counts the
 * groups made. Execute walks from the first item, computes the room left beside it, and asks
 * CountFitting how many others fit. It then chooses a single partner found by SearchForwardInRange
 * or a pair found by FindBestPair. The chosen items go into one new group, and the walk cursor
 * moves past the current item when that item was taken.
 */
using System.Runtime.InteropServices;

namespace PrilaRo
{
	[ComVisible(false)]
	public sealed class PairMatchSolver : BoundBase
	{
		/// <summary>
		/// Starts from the last item and subtracts each value except skip, counting the items while
		/// the room stays at zero or above. Example: room 10 and values 3, 4, 5 leave 7, 3 and -2,
		/// so the count is 2.
		/// </summary>
		private int CountFitting(int remaining, int skip)
		{
			int num = 0;
			int index = this.groupSet.GetLast();
			while (index != -1 && remaining > 0)
			{
				if (index != skip)
				{
					remaining -= this.groupSet.GetItemValues().Get(index);
					if (remaining >= 0)
					{
						num++;
					}
				}
				index = this.groupSet.GetPrevious(index);
			}
			return num;
		}

		/// <summary>
		/// Two pointers move inward from first and second, passing over skip. An exact sum returns
		/// at once. Otherwise the best sum below target is kept. If no sum falls below target,
		/// first and second keep their input values. The pointer moves assume values do not rise
		/// from first to last.
		/// </summary>
		private void FindBestPair(int target, int skip, ref int first, ref int second)
		{
			int num = 0;
			int left = first;
			int right = second;
			if (left == skip)
			{
				left = this.groupSet.GetNext(left);
			}
			if (right == skip)
			{
				right = this.groupSet.GetPrevious(right);
			}
			while (left < right)
			{
				int num2 = this.groupSet.GetItemValues().Get(left) + this.groupSet.GetItemValues().Get(right);
				if (num2 == target)
				{
					first = left;
					second = right;
					return;
				}
				if (num2 > target)
				{
					left = this.groupSet.GetNext(left);
					if (left == skip)
					{
						left = this.groupSet.GetNext(left);
					}
				}
				else
				{
					if (num2 > num)
					{
						num = num2;
						first = left;
						second = right;
					}
					right = this.groupSet.GetPrevious(right);
					if (right == skip)
					{
						right = this.groupSet.GetPrevious(right);
					}
				}
			}
		}

		protected override void Execute()
		{
			// Three slots, since one group takes at most three items.
			this.selected.SetCapacity(3);
			this.count = 0;
			int num = this.groupSet.GetFirst();
			this.groupSet.IncrementStamp();
			while (num != -1)
			{
				bool flag = false;
				this.selected.SetCount(0);
				int num2 = num;
				int remaining = this.groupSet.GetStartKey() - this.groupSet.GetItemValues().Get(num2);
				int fitting = this.CountFitting(remaining, num2);
				if (fitting > 0)
				{
					int num3 = this.groupSet.SearchForwardInRange(0, this.groupSet.GetItemCount(), remaining);
					// The search may land on the current item itself, so its successor is used
					// instead.
					if (num2 == num3)
					{
						num3 = this.groupSet.GetNext(num2);
					}
					// Pairs with the partner when it is the only item that fits or when the two
					// exactly fill the start key. When more than two fit without an exact fill,
					// nothing is grouped for this item.
					if (fitting == 1 || this.groupSet.GetItemValues().Get(num2) + this.groupSet.GetItemValues().Get(num3) == this.groupSet.GetStartKey())
					{
						this.selected.Add(num2);
						this.selected.Add(num3);
					}
					else if (fitting == 2)
					{
						int first = this.groupSet.GetFirst();
						int second = this.groupSet.GetLast();
						this.FindBestPair(remaining, num2, ref first, ref second);
						// The partner alone wins unless the best pair sums higher. The trio is
						// taken only when the partner's value equals the pair's first value and no
						// two further items could join instead.
						if (this.groupSet.GetItemValues().Get(num3) >= this.groupSet.GetItemValues().Get(first) + this.groupSet.GetItemValues().Get(second))
						{
							this.selected.Add(num2);
							this.selected.Add(num3);
						}
						else
						{
							int third = this.groupSet.GetPrevious(second);
							int fourth = this.groupSet.GetPrevious(third);
							if (this.groupSet.GetItemValues().Get(num3) == this.groupSet.GetItemValues().Get(first) && (fourth <= first || this.groupSet.GetItemValues().Get(num2) + this.groupSet.GetItemValues().Get(third) + this.groupSet.GetItemValues().Get(fourth) > this.groupSet.GetStartKey()))
							{
								this.selected.Add(num2);
								this.selected.Add(first);
								this.selected.Add(second);
							}
						}
					}
				}
				else
				{
					// Nothing fits beside this item, so it forms a group alone.
					this.selected.Add(num2);
				}
				if (this.selected.GetCount() > 0)
				{
					int target = this.groupSet.AddGroupForItem(0);
					this.count++;
					for (int i = 0; i < this.selected.GetCount(); i++)
					{
						int index = this.selected.Get(i);
						// The cursor advances before the item is assigned, and the flag stops a
						// second advance below.
						if (index == num)
						{
							num = this.groupSet.GetNext(num);
							flag = true;
						}
						this.groupSet.AssignToGroup(index, target);
					}
				}
				if (!flag)
				{
					num = this.groupSet.GetNext(num);
				}
			}
		}

		public int GetCount()
		{
			return this.count;
		}

		private int count;

		private IntVector selected = new IntVector();
	}
}
