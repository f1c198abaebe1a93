using System;
using System.Linq;
using System.Runtime.InteropServices;

namespace PrilaRo
{
	[ComVisible(false)]
	public sealed class IntervalCostSolver : BoundBase
	{
		private void EstimateByAverage()
		{
			double num = 0.0;
			int num2 = this.gclass28_0.method_32();
			while (num2 != -1)
			{
				num += (double)this.gclass28_0.method_42().Get(num2);
				num2 = this.gclass28_0.vmethod_4(num2);
			}
			num /= (double)this.gclass28_0.method_44();
			this.result = (int)Math.Ceiling(num) + this.gclass28_0.method_43();
		}

		private void EstimateByCount()
		{
			this.result = this.gclass28_0.method_34() + this.gclass28_0.method_43();
		}

		private int SumRange(int from, int to, out int itemCount)
		{
			itemCount = 0;
			int num = 0;
			while (from != -1 && from <= to)
			{
				num += this.gclass28_0.method_42().Get(from);
				from = this.gclass28_0.vmethod_4(from);
				itemCount++;
			}
			return num;
		}

		private int SumEqualRun(ref int index)
		{
			int num = this.gclass28_0.method_42().Get(index);
			int num2 = 0;
			for (int i = index; i != -1; i = this.gclass28_0.vmethod_4(i))
			{
				if (this.gclass28_0.method_42().Get(i) != num)
				{
					break;
				}
				num2 += num;
				index = i;
			}
			return num2;
		}

		private int BoundFor(int total)
		{
			double num = (double)(total + this.pairedTotal) / (double)this.gclass28_0.method_44() - (double)this.pairedCount;
			num = Math.Ceiling(num);
			return this.baseBound + (int)num;
		}

		private int FindFirstFitting(int index, int minimum)
		{
			int num = index;
			while (index != -1 && this.gclass28_0.method_42().Get(index) >= minimum)
			{
				num = index;
				index = this.gclass28_0.vmethod_5(index);
			}
			return num;
		}

		private void EstimateMixed()
		{
			int num = 0;
			int num2 = this.gclass28_0.method_8(this.gclass28_0.method_56(), this.gclass28_0.method_44() / 2);
			if (num2 == -1)
			{
				num2 = this.gclass28_0.method_8(this.gclass28_0.method_56(), this.gclass28_0.method_44() / 2);
			}
			this.baseBound = this.gclass28_0.method_41(num2);
			this.largeTotal = this.SumRange(num2, this.gclass28_0.method_56() - 1, out num);
			int i = this.FindFirstFitting(num2, this.gclass28_0.method_44() - this.gclass28_0.method_42().Get(num2));
			this.pairedTotal = this.SumRange(i, num2 - 1, out this.pairedCount);
			int j = num2;
			this.runTotal = this.SumEqualRun(ref j);
			int num3 = this.baseBound;
			i = this.gclass28_0.vmethod_5(i);
			while (j != -1)
			{
				num3 = Math.Max(num3, this.BoundFor(this.runTotal));
				j = this.gclass28_0.vmethod_4(j);
				if (j == -1)
				{
					break;
				}
				this.runTotal += this.SumEqualRun(ref j);
				while (i >= 0)
				{
					if (this.gclass28_0.method_42().Get(i) > this.gclass28_0.method_44() - this.gclass28_0.method_42().Get(j))
					{
						break;
					}
					this.pairedCount++;
					this.pairedTotal += this.gclass28_0.method_42().Get(i);
					i = this.gclass28_0.vmethod_5(i);
				}
				if (this.BoundFor(this.largeTotal) <= num3)
				{
					break;
				}
			}
			this.result = num3 + this.gclass28_0.method_43();
		}

		protected override void Evaluate()
		{
			this.result = 0;
			if (this.gclass28_0.method_34() == 0)
			{
				return;
			}
			if (this.gclass28_0.method_42().Get(this.gclass28_0.method_32()) <= this.gclass28_0.method_44() / 2)
			{
				this.EstimateByAverage();
				return;
			}
			if (this.gclass28_0.method_42().Get(this.gclass28_0.method_33()) > this.gclass28_0.method_44() / 2)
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
