/*
 * Computes sizes and areas over chains of layout trees for a set of placement rectangles. The code
 * treats GetRight as leading to a node's first child and GetLeft to its next sibling. NodeChain
 * links Node trees through RightNode, with nested chains under LeftNode. A real node's cost is its
 * rectangle's width or height, swapped when the node is marked, while an empty node, a
 * DualValueNode, carries its own two values. The sum functions add these over a node, its
 * children, its siblings or a whole chain.
 */
using System.Runtime.InteropServices;

[ComVisible(false)]
public class NetworkTotals
{
    private int minimumLength;
    private int maximumLength;
    private int firstCost;
    private PlacementController owner;
    public ChainList Chains;
    public PlacementRectangle[] Rectangles;

    /// <summary>
    /// The forward cost is an empty node's second value; otherwise it is the rectangle's height, or
    /// its width once the node is marked. NodeCostBackward mirrors this with the first value, the
    /// width, or the height when marked.
    /// </summary>
    public virtual int NodeCostForward(LayoutNode node)
    {
        if (node == null)
        {
            return 0;
        }
        if (node.IsEmpty())
        {
            return ((DualValueNode)node).GetSecondValue();
        }
        if (node.IsMarked())
        {
            return this.Rectangles[node.GetIndex()].width;
        }
        return this.Rectangles[node.GetIndex()].height;
    }

    /// <summary>
    /// Adds the node and every following sibling, but not children, using one recursion level per
    /// sibling.
    /// </summary>
    public int SumForwardCost(LayoutNode node)
    {
        if (node == null)
        {
            return 0;
        }
        return this.NodeCostForward(node) + this.SumForwardCost(node.GetLeft());
    }

    public virtual int NodeCostBackward(LayoutNode node)
    {
        if (node == null)
        {
            return 0;
        }
        if (node.IsEmpty())
        {
            return ((DualValueNode)node).GetFirstValue();
        }
        if (node.IsMarked())
        {
            return this.Rectangles[node.GetIndex()].height;
        }
        return this.Rectangles[node.GetIndex()].width;
    }

    public int SumBackwardCost(LayoutNode node)
    {
        if (node == null)
        {
            return 0;
        }
        return this.NodeCostBackward(node) + this.SumBackwardCost(node.GetLeft());
    }

    /// <summary>
    /// Adds the node and its direct children only; grandchildren are not visited.
    /// </summary>
    public int AccumulateForwardCost(LayoutNode node, bool includeChildren)
    {
        int num = this.NodeCostForward(node);
        if (includeChildren)
        {
            node = node.GetRight();
            while (node != null)
            {
                num += this.NodeCostForward(node);
                node = node.GetLeft();
            }
        }
        return num;
    }

    /// <summary>
    /// The flag has the opposite sense to AccumulateForwardCost: true leaves the children out.
    /// </summary>
    public int AccumulateBackwardCost(LayoutNode node, bool skipChildren)
    {
        int num = this.NodeCostBackward(node);
        if (!skipChildren)
        {
            node = node.GetRight();
            while (node != null)
            {
                num += this.NodeCostBackward(node);
                node = node.GetLeft();
            }
        }
        return num;
    }

    /// <summary>
    /// Vertical links add the node and its direct children; other links add the node and its
    /// following siblings. GetLinkForwardCost swaps these two cases.
    /// </summary>
    public int GetLinkBackwardCost(NodeChain chain)
    {
        if (chain == null)
        {
            return 0;
        }
        if (chain.Vertical)
        {
            return this.NodeCostBackward(chain.Node) + this.SumBackwardCost(chain.Node.GetRight());
        }
        return this.SumBackwardCost(chain.Node);
    }

    /// <summary>
    /// Horizontal links add their own backward cost and continue into LeftNode. A vertical link
    /// with a LeftNode defers wholly to it, and one without a LeftNode adds its own cost and
    /// continues along RightNode.
    /// </summary>
    public int SumLinkBackwardCost(NodeChain chain)
    {
        if (chain == null)
        {
            return 0;
        }
        if (!chain.Vertical)
        {
            return this.GetLinkBackwardCost(chain) + this.SumLinkBackwardCost(chain.LeftNode);
        }
        if (chain.LeftNode != null)
        {
            return this.SumLinkBackwardCost(chain.LeftNode);
        }
        return this.GetLinkBackwardCost(chain) + this.SumLinkBackwardCost(chain.RightNode);
    }

    public int GetLinkForwardCost(NodeChain chain)
    {
        if (chain == null)
        {
            return 0;
        }
        if (!chain.Vertical)
        {
            return this.NodeCostForward(chain.Node) + this.SumForwardCost(chain.Node.GetRight());
        }
        return this.SumForwardCost(chain.Node);
    }

    public int SumLinkForwardCost(NodeChain chain)
    {
        if (chain == null)
        {
            return 0;
        }
        if (chain.Vertical)
        {
            return this.GetLinkForwardCost(chain) + this.SumLinkForwardCost(chain.LeftNode);
        }
        if (chain.LeftNode != null)
        {
            return this.SumLinkForwardCost(chain.LeftNode);
        }
        return this.GetLinkForwardCost(chain) + this.SumLinkForwardCost(chain.RightNode);
    }

    /// <summary>
    /// True if the node or any descendant is empty; siblings of the starting node are not checked,
    /// and node must not be null.
    /// </summary>
    public bool ContainsLeaf(LayoutNode node)
    {
        if (node.IsEmpty())
        {
            return true;
        }
        for (node = node.GetRight(); node != null; node = node.GetLeft())
        {
            if (this.ContainsLeaf(node))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Sums the first value times the second over the empty nodes in node's subtree; for example,
    /// an empty node with 4 and 5 adds 20.
    /// </summary>
    public double SumLeafProduct(LayoutNode node)
    {
        double num = 0;
        if (node == null)
        {
            return num;
        }
        if (node.IsEmpty())
        {
            DualValueNode leaf = (DualValueNode)node;
            num = leaf.GetSecondValue() * leaf.GetFirstValue();
        }
        for (node = node.GetRight(); node != null; node = node.GetLeft())
        {
            num += this.SumLeafProduct(node);
        }
        return num;
    }

    public int CountLeaves(LayoutNode node)
    {
        int num = 0;
        if (node == null)
        {
            return num;
        }
        if (node.IsEmpty())
        {
            num++;
        }
        for (node = node.GetRight(); node != null; node = node.GetLeft())
        {
            num += this.CountLeaves(node);
        }
        return num;
    }

    public double SumSiblingLeafProducts(LayoutNode node)
    {
        double num = 0;
        while (node != null)
        {
            num += this.SumLeafProduct(node);
            node = node.GetLeft();
        }
        return num;
    }

    public int CountSiblingLeaves(LayoutNode node)
    {
        int num = 0;
        while (node != null)
        {
            num += this.CountLeaves(node);
            node = node.GetLeft();
        }
        return num;
    }

    /// <summary>
    /// Adds the area of every non-empty node in the subtree; empty nodes add nothing, and node must
    /// not be null.
    /// </summary>
    public double SumNodeCost(LayoutNode node)
    {
        double num = 0;
        if (!node.IsEmpty())
        {
            num = this.Rectangles[node.GetIndex()].GetArea();
        }
        node = node.GetRight();
        while (node != null)
        {
            num += this.SumNodeCost(node);
            node = node.GetLeft();
        }
        return num;
    }

    public double SumSiblingNodeCost(LayoutNode node)
    {
        double num = 0;
        while (node != null)
        {
            num += this.SumNodeCost(node);
            node = node.GetLeft();
        }
        return num;
    }

    public int SumForwardCostFrom(LayoutNode node)
    {
        int num = this.NodeCostForward(node);
        for (node = node.GetRight(); node != null; node = node.GetLeft())
        {
            num += this.NodeCostForward(node);
        }
        return num;
    }

    public int SumBackwardCostFrom(LayoutNode node)
    {
        int num = this.NodeCostBackward(node);
        for (node = node.GetRight(); node != null; node = node.GetLeft())
        {
            num += this.NodeCostBackward(node);
        }
        return num;
    }

    /// <summary>
    /// Follows RightNode along the chain, adding each link's node, that node's siblings and their
    /// subtrees, and recursing into each LeftNode chain.
    /// </summary>
    public double SumLinkNodeCost(NodeChain chain)
    {
        double n = 0;
        while (chain != null)
        {
            if (chain.Node != null)
            {
                n += this.SumSiblingNodeCost(chain.Node);
            }
            n += this.SumLinkNodeCost(chain.LeftNode);
            chain = chain.RightNode;
        }
        return n;
    }

    public double SumLinkLeafProduct(NodeChain chain)
    {
        double n = 0;
        while (chain != null)
        {
            if (chain.Node != null)
            {
                n += this.SumSiblingLeafProducts(chain.Node);
            }
            n += this.SumLinkLeafProduct(chain.LeftNode);
            chain = chain.RightNode;
        }
        return n;
    }

    public int CountLinkLeaves(NodeChain chain)
    {
        int num = 0;
        while (chain != null)
        {
            if (chain.Node != null)
            {
                num += this.CountSiblingLeaves(chain.Node);
            }
            num += this.CountLinkLeaves(chain.LeftNode);
            chain = chain.RightNode;
        }
        return num;
    }

    /// <summary>
    /// Gives the total rectangle area held by all chains, including nested ones.
    /// </summary>
    public double ComputeTotalCost()
    {
        double num = 0;
        for (int i = 0; i < this.Chains.GetCount(); i++)
        {
            num += this.SumLinkNodeCost(this.Chains.GetHead(i));
        }
        return num;
    }

    /// <summary>
    /// Gives the cost in the link's own direction: vertical links use backward costs and others use
    /// forward costs, each over the node and its direct children.
    /// </summary>
    public int GetLinkCost(NodeChain chain)
    {
        if (chain == null)
        {
            return 0;
        }
        if (chain.Vertical)
        {
            return this.NodeCostBackward(chain.Node) + this.SumBackwardCost(chain.Node.GetRight());
        }
        return this.NodeCostForward(chain.Node) + this.SumForwardCost(chain.Node.GetRight());
    }

    /// <summary>
    /// Follows RightNode only; nested LeftNode chains are not added.
    /// </summary>
    public int SumLinkCosts(NodeChain chain)
    {
        int num = 0;
        while (chain != null)
        {
            num += this.GetLinkCost(chain);
            chain = chain.RightNode;
        }
        return num;
    }

    /// <summary>
    /// Works in the cross direction to GetLinkCost: vertical links take the forward cost of the
    /// node and its siblings, and others take the backward cost.
    /// </summary>
    public int GetLinkCostByDirection(NodeChain chain)
    {
        if (chain == null)
        {
            return 0;
        }
        if (chain.Vertical)
        {
            return this.GetLinkForwardCost(chain);
        }
        return this.GetLinkBackwardCost(chain);
    }

    /// <summary>
    /// Has no null check, so GetListCost needs a chain that has a head.
    /// </summary>
    public int SumLinkCostByDirection(NodeChain chain)
    {
        if (chain.Vertical)
        {
            return this.SumLinkBackwardCost(chain);
        }
        return this.SumLinkForwardCost(chain);
    }

    public int GetListCost(int index)
    {
        return this.SumLinkCostByDirection(this.Chains.GetHead(index));
    }

    /// <summary>
    /// Marks empty nodes and nodes whose rectangle is enabled, and reports whether it did. For real
    /// nodes, marking swaps width and height in the cost functions.
    /// </summary>
    public bool TryDetachNode(LayoutNode node)
    {
        if (node.IsEmpty())
        {
            node.Mark();
            return true;
        }
        if (this.Rectangles[node.GetIndex()].IsEnabled())
        {
            node.Mark();
            return true;
        }
        return false;
    }

    public PlacementController GetOwner()
    {
        return this.owner;
    }

    public void SetOwner(PlacementController owner)
    {
        this.owner = owner;
    }

    public int GetMinimumLength()
    {
        return this.minimumLength;
    }

    public void SetMinimumLength(int minimumLength)
    {
        this.minimumLength = minimumLength;
    }

    public int GetMaximumLength()
    {
        return this.maximumLength;
    }

    public void SetMaximumLength(int maximumLength)
    {
        this.maximumLength = maximumLength;
    }

    public int GetFirstCost()
    {
        return this.firstCost;
    }

    public void SetFirstCost(int firstCost)
    {
        this.firstCost = firstCost;
    }

    public int GetSecondCost()
    {
        return this.secondCost;
    }

    public void SetSecondCost(int secondCost)
    {
        this.secondCost = secondCost;
    }

    /// <summary>
    /// Defaults to int.MaxValue, while the other limits start at 0.
    /// </summary>
    private int secondCost = int.MaxValue;
}
