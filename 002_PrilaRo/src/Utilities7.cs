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
		this.order.SetCount(0);
		this.sortValues.SetCount(0);
		IntVector positions = new IntVector();
		for (int i = 0; i < this.linkCount; i++)
		{
			if (this.linkGroups.Get(i) == group)
			{
				positions.Add(this.order.GetCount());
				this.order.Add(i);
				this.sortValues.Add(this.linkArray[i].GetRatio());
				this.linkGroups.Set(i, 0);
			}
		}
		if (positions.GetCount() <= 1)
		{
			return;
		}
		this.sortValues.SortByIndexesRange(positions, true);
		LayoutNode[] sortedNodes = new LayoutNode[this.order.GetCount()];
		for (int j = 0; j < this.order.GetCount(); j++)
		{
			int link = this.order.Get(positions.Get(j));
			sortedNodes[j] = this.linkArray[link].Node;
		}
		for (int k = 0; k < this.order.GetCount(); k++)
		{
			int link = this.order.Get(k);
			this.linkArray[link].Node = sortedNodes[k];
		}
	}

	public void Rebalance()
	{
		this.BuildLinkArray(false, false);
		this.WriteLinkCosts();
		for (int i = 0; i < this.linkCount; i++)
		{
			if (this.linkGroups.Get(i) > 0)
			{
				this.ReorderGroup(this.linkGroups.Get(i));
			}
		}
		for (int j = 0; j < this.chains.GetCount(); j++)
		{
			this.MergeEmptyNodes(this.chains.GetChain(j));
		}
	}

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
		int cost = this.GetLinkBackwardCost(chain);
		if (chain.IsForward)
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
		if (emptyCost == 0)
		{
			return;
		}
		this.MoveEmptyNodesToEnd(chain);
		if (!last.Node.IsEmpty())
		{
			NodeChain added = new NodeChain();
			added.IsForward = last.IsForward;
			last.Next = added;
			last = added;
		}
		if (chain.IsForward)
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
		this.order.SetCount(this.chains.GetCount());
		this.keyValues.SetCount(this.chains.GetCount());
		this.linkArray = new NodeChain[this.chains.GetCount()];
		for (int i = 0; i < this.chains.GetCount(); i++)
		{
			this.linkArray[i] = this.chains.GetChain(i);
			this.order.Set(i, i);
			this.keyValues.SetValue(i, (double)this.SumLinkNodeCost(this.chains.GetChain(i)));
		}
		this.keyValues.SortByIndexesRange(this.order, false);
		for (int j = 0; j < this.chains.GetCount(); j++)
		{
			this.chains.SetChain(j, this.linkArray[this.order.Get(j)]);
		}
	}

	public NodeChain SortChainByRatio(NodeChain chain)
	{
		this.linkArray = new NodeChain[chain.GetLength()];
		this.order.SetCount(0);
		this.sortValues.SetCount(0);
		int position = 0;
		NodeChain link = chain;
		while (link != null)
		{
			this.linkArray[position] = link;
			this.order.Add(position);
			this.sortValues.Add(link.GetRatio());
			NodeChain detached = link;
			link = link.Next;
			detached.Next = null;
			position++;
		}
		this.sortValues.SortByIndexesRange(this.order, true);
		link = this.linkArray[this.order.Get(0)];
		chain = link;
		for (position = 1; position < this.order.GetCount(); position++)
		{
			link.Next = this.linkArray[this.order.Get(position)];
			link = link.Next;
		}
		return chain;
	}

	public void SortAllChainsByRatio()
	{
		for (int i = 0; i < this.chains.GetCount(); i++)
		{
			this.chains.SetChain(i, this.SortChainByRatio(this.chains.GetChain(i)));
		}
	}

	public NodeChain SortChainByWeight(NodeChain chain)
	{
		this.linkArray = new NodeChain[chain.GetLength()];
		this.order.SetCount(0);
		this.sortValues.SetCount(0);
		int position = 0;
		NodeChain link = chain;
		while (link != null)
		{
			this.linkArray[position] = link;
			this.order.Add(position);
			this.sortValues.Add(this.SumSiblingLeafProducts(link.Node));
			NodeChain detached = link;
			link = link.Next;
			detached.Next = null;
			position++;
		}
		this.sortValues.SortByIndexesRange(this.order, true);
		link = this.linkArray[this.order.Get(0)];
		chain = link;
		for (position = 1; position < this.order.GetCount(); position++)
		{
			link.Next = this.linkArray[this.order.Get(position)];
			link = link.Next;
		}
		return chain;
	}

	public void SortAllChainsByWeight(ChainList chainList)
	{
		for (int i = 0; i < chainList.GetCount(); i++)
		{
			chainList.SetChain(i, this.SortChainByWeight(chainList.GetChain(i)));
		}
	}

	private LayoutNode SortTree(LayoutNode root)
	{
		if (root == null)
		{
			return null;
		}
		LayoutNode node = root;
		int count = 0;
		while (node != null)
		{
			node.AttachRight(this.SortTree(node.GetRight()));
			node = node.GetLeft();
			count++;
		}
		this.keyValues.SetCount(count);
		this.order.SetCount(count);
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
				this.keyValues.SetValue(count, 1E+30);
			}
			this.nodes[count] = node;
			node = node.GetLeft();
			this.nodes[count].AttachLeft(null);
			this.order.Set(count, count);
			count++;
		}
		this.keyValues.SortByIndexesRange(this.order, true);
		LayoutNode result = this.nodes[this.order.Get(0)];
		node = result;
		for (int i = 1; i < this.order.GetCount(); i++)
		{
			node.AttachLeft(this.nodes[this.order.Get(i)]);
			node = node.GetLeft();
		}
		return result;
	}

	public void ReorderAllTrees()
	{
		for (int i = 0; i < this.chains.GetCount(); i++)
		{
			NodeChain link = this.chains.GetChain(i);
			while (link != null)
			{
				link.Node.AttachLeft(this.SortTree(link.Node.GetLeft()));
				link = link.Next;
			}
		}
	}

	public void SortChains()
	{
		this.chains.Sort(new TreeRebalancer.ChainComparer(true, this));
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
			return Math.Sign(rightValue - leftValue) * (int)this.direction;
		}
	}
}
