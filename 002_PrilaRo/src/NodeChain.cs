using System.Runtime.InteropServices;

// One strip of a guillotine tree: a tree of LayoutNodes (Root), the next strip beside it (Next) and the
// chain nested in the space it leaves (Nested). IsRow: the root's left list runs down, Next lies to the right
// and Nested below; otherwise the other way round.
[ComVisible(false)]
public sealed class NodeChain
{
	public LayoutNode Root;

	public NodeChain Next;

	public NodeChain Nested;

	public bool IsRow;

	public LayoutNode Node
	{
		get { return this.Root; }
		set { this.Root = value; }
	}

	public NodeChain RightNode
	{
		get { return this.Next; }
		set { this.Next = value; }
	}

	public NodeChain LeftNode
	{
		get { return this.Nested; }
		set { this.Nested = value; }
	}

	public bool Vertical
	{
		get { return this.IsRow; }
		set { this.IsRow = value; }
	}

	// the last strip of the Next list
	public NodeChain GetLast()
	{
		NodeChain last = this;
		while (last.Next != null)
		{
			last = last.Next;
		}
		return last;
	}

	// the number of strips in the Next list
	public int GetLength()
	{
		int count = 0;
		for (NodeChain link = this; link != null; link = link.Next)
		{
			count++;
		}
		return count;
	}

	// the parts (not the waste leaves) in the whole tree
	public int CountNodes()
	{
		int count = (this.Root != null) ? this.Root.CountNodes() : 0;
		if (this.Nested != null)
		{
			count += this.Nested.CountNodes();
		}
		if (this.Next != null)
		{
			count += this.Next.CountNodes();
		}
		return count;
	}

	// the share of parts among the nodes of the root tree
	public double GetRatio()
	{
		int all = CountAll(this.Root);
		if (all == 0)
		{
			return 0.0;
		}
		return (double)this.Root.CountNodes() / (double)all;
	}

	private static int CountAll(LayoutNode node)
	{
		if (node == null)
		{
			return 0;
		}
		return 1 + CountAll(node.GetRight()) + CountAll(node.GetLeft());
	}

	// a deep copy of the tree
	public NodeChain Clone()
	{
		NodeChain copy = new NodeChain();
		copy.IsRow = this.IsRow;
		if (this.Root != null)
		{
			copy.Root = this.Root.CloneTree();
		}
		if (this.Nested != null)
		{
			copy.Nested = this.Nested.Clone();
		}
		if (this.Next != null)
		{
			copy.Next = this.Next.Clone();
		}
		return copy;
	}
}
