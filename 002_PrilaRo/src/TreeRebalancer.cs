/*
 * Reorders the nodes and chains of the NetworkOptimizer it extends. Rebalance groups links by
 * their label in linkCosts, permutes the nodes within each group by ratio, then folds the empty
 * nodes of each chain into one trailing DualValueNode. Other methods sort chains by ratio or
 * weight, reorder chain heads by cost, or sort the sibling lists in each node's tree. These
 * methods share and overwrite links, extraCosts, nodes, sortValues and keyValues, so their calls
 * must not overlap.
 */
using System;
using System.Collections.Generic;

[System.Runtime.InteropServices.ComVisible(false)]
public sealed class TreeRebalancer : NetworkOptimizer
{
	private LayoutNode[] nodes;

	private DoubleArray sortValues = new DoubleArray();

	private DoubleArray keyValues = new DoubleArray();

	private void ReorderGroup(int group)
	{
		this.extraCosts.SetCount(0);
		this.sortValues.SetCount(0);
		IntVector positions = new IntVector();
		// Records positions 0..n-1 into extraCosts and sortValues and zeroes each collected link's
		// label, so Rebalance does not handle this group again.
		for (int i = 0; i < this.linkCount; i++)
		{
			if (this.linkCosts.Get(i) == group)
			{
				positions.Add(this.extraCosts.GetCount());
				this.extraCosts.Add(i);
				this.sortValues.Add(this.links[i].GetRatio());
				this.linkCosts.Set(i, 0);
			}
		}
		// A group of one link has nothing to permute, but its label is already cleared.
		if (positions.GetCount() <= 1)
		{
			return;
		}
		this.sortValues.SortByIndexesRange(positions, true);
		LayoutNode[] sortedNodes = new LayoutNode[this.extraCosts.GetCount()];
		// The links stay in place and only their nodes move: link k receives the node that sorted
		// into position k.
		for (int j = 0; j < this.extraCosts.GetCount(); j++)
		{
			int link = this.extraCosts.Get(positions.Get(j));
			sortedNodes[j] = this.links[link].Node;
		}
		for (int k = 0; k < this.extraCosts.GetCount(); k++)
		{
			int link = this.extraCosts.Get(k);
			this.links[link].Node = sortedNodes[k];
		}
	}

	public void Rebalance()
	{
		this.BuildLinkArray(false, false);
		this.WriteLinkCosts();
		// Labels above zero name groups; ReorderGroup clears every link of a group, so later links
		// with the same label are skipped.
		for (int i = 0; i < this.linkCount; i++)
		{
			if (this.linkCosts.Get(i) > 0)
			{
				this.ReorderGroup(this.linkCosts.Get(i));
			}
		}
		for (int j = 0; j < this.Chains.GetCount(); j++)
		{
			this.MergeEmptyNodes(this.Chains.Get(j));
		}
	}

	/// <summary>
	/// Stable partition of the chain's nodes: A, e1, B, e2 becomes A, B, e1, e2 while the links
	/// stay unchanged.
	/// </summary>
	private void MoveEmptyNodesToEnd(NodeChain chain)
	{
		LayoutNode[] ordered = new LayoutNode[chain.GetLength()];
		int position = 0;
		for (NodeChain link = chain; link != null; link = link.Next)
		{
			if (!link.Node.IsEmpty())
			{
				ordered[position] = link.Node;
				position++;
			}
		}
		for (NodeChain link = chain; link != null; link = link.Next)
		{
			if (link.Node.IsEmpty())
			{
				ordered[position] = link.Node;
				position++;
			}
		}
		position = 0;
		for (NodeChain link = chain; link != null; link = link.Next)
		{
			link.Node = ordered[position];
			position++;
		}
	}

	private void MergeEmptyNodes(NodeChain chain)
	{
		NodeChain last = chain.GetLast();
		// Rows use the forward link cost and columns the backward one, and this becomes the other
		// value of the merged node.
		int cost = this.GetLinkBackwardCost(chain);
		if (chain.IsRow)
		{
			cost = this.GetLinkForwardCost(chain);
		}
		int emptyCost = 0;
		for (NodeChain link = chain; link != null; link = link.Next)
		{
			if (link.Node.IsEmpty())
			{
				emptyCost += this.GetLinkCost(link);
			}
		}
		// A chain whose empty nodes add up to no cost is left as it is.
		if (emptyCost == 0)
		{
			return;
		}
		this.MoveEmptyNodesToEnd(chain);
		if (!last.Node.IsEmpty())
		{
			NodeChain added = new NodeChain();
			added.IsRow = last.IsRow;
			last.Next = added;
			last = added;
		}
		// Example for a row A, e1, B, e2 whose empty links cost 2 and 4: after the move the last
		// link gets DualValueNode(6, cost) and the loop below unlinks e1, leaving A, B and the
		// merged node.
		if (chain.IsRow)
		{
			last.Node = new DualValueNode(emptyCost, cost);
		}
		else
		{
			last.Node = new DualValueNode(cost, emptyCost);
		}
		NodeChain current = chain.Next;
		NodeChain previous = chain;
		while (current != null)
		{
			if (current == last)
			{
				break;
			}
			if (current.Node.IsEmpty())
			{
				previous.Next = current.Next;
			}
			else
			{
				previous = current;
			}
			current = current.Next;
		}
	}

	public void BuildIndexOrder()
	{
		this.extraCosts.SetCount(this.Chains.GetCount());
		this.keyValues.SetCount(this.Chains.GetCount());
		// links keeps the original heads so the SetHead calls below cannot lose a chain whose slot
		// was already overwritten.
		this.links = new NodeChain[this.Chains.GetCount()];
		for (int i = 0; i < this.Chains.GetCount(); i++)
		{
			this.links[i] = this.Chains.Get(i);
			this.extraCosts.Set(i, i);
			this.keyValues.SetValue(i, (double)this.SumLinkNodeCost(this.Chains.Get(i)));
		}
		this.keyValues.SortByIndexesRange(this.extraCosts, false);
		for (int j = 0; j < this.Chains.GetCount(); j++)
		{
			this.Chains.SetHead(j, this.links[this.extraCosts.Get(j)]);
		}
	}

	public NodeChain SortChainByRatio(NodeChain chain)
	{
		this.links = new NodeChain[chain.GetLength()];
		this.extraCosts.SetCount(0);
		this.sortValues.SetCount(0);
		int position = 0;
		NodeChain link = chain;
		while (link != null)
		{
			this.links[position] = link;
			this.extraCosts.Add(position);
			this.sortValues.Add(link.GetRatio());
			// Each link is detached as it is recorded, so after relinking in sorted order the new
			// last link has no Next; the caller must store the returned head.
			NodeChain detached = link;
			link = link.Next;
			detached.Next = null;
			position++;
		}
		this.sortValues.SortByIndexesRange(this.extraCosts, true);
		link = this.links[this.extraCosts.Get(0)];
		chain = link;
		for (position = 1; position < this.extraCosts.GetCount(); position++)
		{
			link.Next = this.links[this.extraCosts.Get(position)];
			link = link.Next;
		}
		return chain;
	}

	public void SortAllChainsByRatio()
	{
		for (int i = 0; i < this.Chains.GetCount(); i++)
		{
			this.Chains.SetHead(i, this.SortChainByRatio(this.Chains.Get(i)));
		}
	}

	public NodeChain SortChainByWeight(NodeChain chain)
	{
		this.links = new NodeChain[chain.GetLength()];
		this.extraCosts.SetCount(0);
		this.sortValues.SetCount(0);
		int position = 0;
		NodeChain link = chain;
		while (link != null)
		{
			this.links[position] = link;
			this.extraCosts.Add(position);
			this.sortValues.Add(this.SumSiblingLeafProducts(link.Node));
			NodeChain detached = link;
			link = link.Next;
			detached.Next = null;
			position++;
		}
		this.sortValues.SortByIndexesRange(this.extraCosts, true);
		link = this.links[this.extraCosts.Get(0)];
		chain = link;
		for (position = 1; position < this.extraCosts.GetCount(); position++)
		{
			link.Next = this.links[this.extraCosts.Get(position)];
			link = link.Next;
		}
		return chain;
	}

	public void SortAllChainsByWeight(ChainList chainList)
	{
		for (int i = 0; i < chainList.GetCount(); i++)
		{
			chainList.SetHead(i, this.SortChainByWeight(chainList.Get(i)));
		}
	}

	private LayoutNode SortTree(LayoutNode root)
	{
		if (root == null)
		{
			return null;
		}
		// Recurses into each sibling's right subtree first, because the recursion reuses
		// keyValues, extraCosts and nodes, which are filled only after it returns.
		LayoutNode node = root;
		int count = 0;
		while (node != null)
		{
			node.AttachRight(this.SortTree(node.GetRight()));
			node = node.GetLeft();
			count++;
		}
		this.keyValues.SetCount(count);
		this.extraCosts.SetCount(count);
		this.nodes = new LayoutNode[count];
		count = 0;
		node = root;
		while (node != null)
		{
			if (!node.IsEmpty())
			{
				this.keyValues.SetValue(count, this.SumLeafProduct(node));
			}
			else
			{
				// Empty nodes get a key of 1E+30, far above any ordinary product, so they sort to
				// the high end.
				this.keyValues.SetValue(count, 1E+30);
			}
			this.nodes[count] = node;
			node = node.GetLeft();
			// Clearing each left link here leaves the last node of the rebuilt list without a
			// successor.
			this.nodes[count].AttachLeft(null);
			this.extraCosts.Set(count, count);
			count++;
		}
		this.keyValues.SortByIndexesRange(this.extraCosts, true);
		LayoutNode result = this.nodes[this.extraCosts.Get(0)];
		node = result;
		for (int i = 1; i < this.extraCosts.GetCount(); i++)
		{
			node.AttachLeft(this.nodes[this.extraCosts.Get(i)]);
			node = node.GetLeft();
		}
		return result;
	}

	public void ReorderAllTrees()
	{
		for (int i = 0; i < this.Chains.GetCount(); i++)
		{
			NodeChain link = this.Chains.Get(i);
			while (link != null)
			{
				link.Node.AttachLeft(this.SortTree(link.Node.GetLeft()));
				link = link.Next;
			}
		}
	}

	public void SortChains()
	{
		this.Chains.Sort(new TreeRebalancer.ChainComparer(true, this));
	}

	private sealed class ChainComparer : IComparer<NodeChain>
	{
		private sbyte direction = 1;

		private NetworkTotals totals;

		public ChainComparer(bool ascending, NetworkTotals totals)
		{
			if (!ascending)
			{
				this.direction = -1;
			}
			this.totals = totals;
		}

		public int Compare(NodeChain left, NodeChain right)
		{
			// The key is the chain's SumLinkCostByDirection divided by its length, not counting a
			// trailing empty node; a chain with nothing left to count gets 1E+20.
			double leftValue = 1E+20;
			double rightValue = 1E+20;
			double length = (double)left.GetLength();
			if (left.GetLast().Node.IsEmpty())
			{
				length -= 1.0;
			}
			if (length > 0.0)
			{
				leftValue = this.totals.SumLinkCostByDirection(left) / length;
			}
			length = (double)right.GetLength();
			if (right.GetLast().Node.IsEmpty())
			{
				length -= 1.0;
			}
			if (length > 0.0)
			{
				rightValue = this.totals.SumLinkCostByDirection(right) / length;
			}
			// With direction 1 the larger average sorts first: averages 4 and 5 give sign(5 - 4) =
			// 1, which places right before left.
			return Math.Sign(rightValue - leftValue) * (int)this.direction;
		}
	}
}
