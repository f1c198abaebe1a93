using System.Collections.Generic;
using System.Runtime.InteropServices;

// Turns the 1D packing of a KeyedGroupSet (items = part lengths, keys = sheet lengths) into guillotine trees:
// one tree per packed group of a sheet length, the parts side by side from the left, the rest of the length a
// waste leaf. Used by SheetCuttingPlanner when it plans by groups (linear cutting).
[ComVisible(false)]
public sealed class PieceStore : NetworkTotals
{
	// the trees of the groups packed into sheets of length key; null if none is
	public ChainList BuildChains(KeyedGroupSet groups, int key)
	{
		ChainList chains = new ChainList();
		Dictionary<string, int> patterns = new Dictionary<string, int>();
		for (int group = 0; group < groups.GetGroupCount(); group++)
		{
			if (groups.GetGroupLimits().Get(group) != key)
			{
				continue;
			}
			NodeChain chain = new NodeChain();
			LayoutNode last = null;
			int used = 0;
			string pattern = string.Empty;
			for (int item = 0; item < groups.GetItemCount(); item++)
			{
				if (groups.GetAssignment(item) != group)
				{
					continue;
				}
				PlacementRectangle rectangle = this.Rectangles[item];
				LayoutNode node = new LayoutNode(item, rectangle.IsRotated());
				if (last == null)
				{
					chain.Root = node;
				}
				else
				{
					last.AttachLeft(node);
				}
				last = node;
				used += rectangle.width;
				pattern += rectangle.width + ";";
			}
			if (last == null)
			{
				continue;
			}
			if (used < key)
			{
				last.AttachLeft(new DualValueNode(key - used, this.NodeCostForward(chain.Root)));
			}
			patterns[pattern] = 0;
			chains.Add(chain);
			chains.GetUtilization().SetValue(chains.GetCount() - 1, (double)used / (double)key);
		}
		if (chains.GetCount() == 0)
		{
			return null;
		}
		chains.SortByUtilization();
		chains.sampleCount = patterns.Count;
		return chains;
	}

	// takes the parts of the colony's trees out of the owner's placement again
	public void ReleaseColony(Colony colony)
	{
		for (int i = 0; i < colony.Items.Count; i++)
		{
			this.GetOwner().AddPieces(colony.Items[i].chains, false);
		}
	}
}
