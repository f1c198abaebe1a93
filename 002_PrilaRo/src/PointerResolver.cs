/*
 * Places each item reached from GetFirst into a group. The item joins the group FindNextGroupFrom
 * returns for its value, or a new group created with that value when the result is -1.
 */
using System.Runtime.InteropServices;

namespace PrilaRo
{
	[ComVisible(false)]
	public sealed class PointerResolver : OptimizerBase
	{
		protected override void Execute()
		{
			this.pending = false;
			int i = this.groupSet.GetFirst();
			while (i != -1)
			{
				int num = this.groupSet.FindNextGroupFrom(this.groupSet.GetItemValues().Get(i));
				if (num != -1)
				{
					this.groupSet.AssignToGroup(i, num);
				}
				else
				{
					this.groupSet.AssignToGroup(i, this.groupSet.AddGroupForItem(this.groupSet.GetItemValues().Get(i)));
				}
				i = this.groupSet.GetNext(i);
			}
		}
	}
}
