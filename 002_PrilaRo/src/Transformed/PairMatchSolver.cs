using System.Runtime.InteropServices;

namespace PrilaRo
{
	[ComVisible(false)]
	public sealed class PairMatchSolver : BoundBase
	{
		private int CountFitting(int remaining, int skip)
		{
			int num = 0;
			int index = this.gclass28_0.method_33();
			while (index != -1 && remaining > 0)
			{
				if (index != skip)
				{
					remaining -= this.gclass28_0.method_42().Get(index);
					if (remaining >= 0)
					{
						num++;
					}
				}
				index = this.gclass28_0.vmethod_5(index);
			}
			return num;
		}

		private void FindBestPair(int target, int skip, ref int first, ref int second)
		{
			int num = 0;
			int left = first;
			int right = second;
			if (left == skip)
			{
				left = this.gclass28_0.vmethod_4(left);
			}
			if (right == skip)
			{
				right = this.gclass28_0.vmethod_5(right);
			}
			while (left < right)
			{
				int num2 = this.gclass28_0.method_42().Get(left) + this.gclass28_0.method_42().Get(right);
				if (num2 == target)
				{
					first = left;
					second = right;
					return;
				}
				if (num2 > target)
				{
					left = this.gclass28_0.vmethod_4(left);
					if (left == skip)
					{
						left = this.gclass28_0.vmethod_4(left);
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
					right = this.gclass28_0.vmethod_5(right);
					if (right == skip)
					{
						right = this.gclass28_0.vmethod_5(right);
					}
				}
			}
		}

		protected override void Execute()
		{
			this.selected.SetCapacity(3);
			this.count = 0;
			int num = this.gclass28_0.method_32();
			this.gclass28_0.method_35();
			while (num != -1)
			{
				bool flag = false;
				this.selected.SetCount(0);
				int num2 = num;
				int remaining = this.gclass28_0.method_44() - this.gclass28_0.method_42().Get(num2);
				int fitting = this.CountFitting(remaining, num2);
				if (fitting > 0)
				{
					int num3 = this.gclass28_0.method_9(0, this.gclass28_0.method_56(), remaining);
					if (num2 == num3)
					{
						num3 = this.gclass28_0.vmethod_4(num2);
					}
					if (fitting == 1 || this.gclass28_0.method_42().Get(num2) + this.gclass28_0.method_42().Get(num3) == this.gclass28_0.method_44())
					{
						this.selected.Add(num2);
						this.selected.Add(num3);
					}
					else if (fitting == 2)
					{
						int first = this.gclass28_0.method_32();
						int second = this.gclass28_0.method_33();
						this.FindBestPair(remaining, num2, ref first, ref second);
						if (this.gclass28_0.method_42().Get(num3) >= this.gclass28_0.method_42().Get(first) + this.gclass28_0.method_42().Get(second))
						{
							this.selected.Add(num2);
							this.selected.Add(num3);
						}
						else
						{
							int third = this.gclass28_0.vmethod_5(second);
							int fourth = this.gclass28_0.vmethod_5(third);
							if (this.gclass28_0.method_42().Get(num3) == this.gclass28_0.method_42().Get(first) && (fourth <= first || this.gclass28_0.method_42().Get(num2) + this.gclass28_0.method_42().Get(third) + this.gclass28_0.method_42().Get(fourth) > this.gclass28_0.method_44()))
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
					this.selected.Add(num2);
				}
				if (this.selected.GetCount() > 0)
				{
					int target = this.gclass28_0.method_20(0);
					this.count++;
					for (int i = 0; i < this.selected.GetCount(); i++)
					{
						int index = this.selected.Get(i);
						if (index == num)
						{
							num = this.gclass28_0.vmethod_4(num);
							flag = true;
						}
						this.gclass28_0.method_10(index, target);
					}
				}
				if (!flag)
				{
					num = this.gclass28_0.vmethod_4(num);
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
