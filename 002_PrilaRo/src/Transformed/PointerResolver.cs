using System.Runtime.InteropServices;

namespace PrilaRo
{
	[ComVisible(false)]
	public sealed class PointerResolver : OptimizerBase
	{
		protected override void Execute()
		{
			this.bool_0 = false;
			int i = this.gclass28_0.method_32();
			while (i != -1)
			{
				int num = this.gclass28_0.method_27(this.gclass28_0.method_42().Get(i));
				if (num != -1)
				{
					this.gclass28_0.method_10(i, num);
				}
				else
				{
					this.gclass28_0.method_10(i, this.gclass28_0.method_20(this.gclass28_0.method_42().Get(i)));
				}
				i = this.gclass28_0.vmethod_4(i);
			}
		}
	}
}
