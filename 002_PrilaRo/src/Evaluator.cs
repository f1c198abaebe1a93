using System.Runtime.InteropServices;

// Lays out a guillotine tree: every strip gets its place from the sizes the Orderer gives
// (Orderer(chain, true): width, Orderer(chain, false): height). A row strip has its Next to the right and
// its Nested below; a column strip has its Next below and its Nested to the right.
[ComVisible(false)]
public sealed class Evaluator
{
	public ChainOrderer Orderer;

	// single: lay out the first strip without the strips that follow it.
	// width, height and gap: the region the tree fills and its smallest waste, as the caller knows them;
	// the tree is laid from the region's top left corner.
	public CutNode Evaluate(NodeChain chain, bool single, int width, int height, int gap)
	{
		return this.Place(chain, !single, 0, 0);
	}

	private CutNode Place(NodeChain chain, bool withNext, int x, int y)
	{
		if (chain == null)
		{
			return null;
		}
		CutNode node = new CutNode(chain, x, y, this.Orderer(chain, true), this.Orderer(chain, false));
		NodeChain next = withNext ? chain.Next : null;
		if (chain.IsRow)
		{
			node.Beside = this.Place(next, true, node.GetRight(), y);
			node.Below = this.Place(chain.Nested, true, x, node.GetBottom());
		}
		else
		{
			node.Beside = this.Place(chain.Nested, true, node.GetRight(), y);
			node.Below = this.Place(next, true, x, node.GetBottom());
		}
		return node;
	}

	// the height the laid out tree takes
	public int GetExtentA(CutNode node)
	{
		if (node == null)
		{
			return 0;
		}
		return node.GetExtentBottom() - node.Y;
	}

	// the width the laid out tree takes
	public int GetExtentB(CutNode node)
	{
		if (node == null)
		{
			return 0;
		}
		return node.GetExtentRight() - node.X;
	}
}
