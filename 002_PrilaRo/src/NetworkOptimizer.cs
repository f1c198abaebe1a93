/*
 * Adds chain editing on top of NetworkTotals. BuildLinkArray flattens every chain into the links
 * array and records each link's chain index. WriteLinkCosts then caches each link's cost, and
 * WriteHeadCosts caches the cost of each chain's last link when that link holds an empty node.
 * RemoveLink and SwapLink move links between chains, while UpdateLinkCost keeps the trailing empty
 * node and headCosts in step. The cached arrays are indexed by link position, so BuildLinkArray
 * must run before the cost writers and the moves.
 */
using System.Runtime.InteropServices;

[ComVisible(false)]
public class NetworkOptimizer : NetworkTotals
{
    protected int linkCount;
    protected NodeChain[] links;
    protected int[] linkOwnerIndices;

    /// <summary>
    /// Makes two passes over the RightNode chains: the first counts links to size the arrays, and
    /// the second fills them in chain order. With skipEmpty, links whose node is empty are left out
    /// of both passes.
    /// </summary>
    protected void BuildLinkArray(bool detach, bool skipEmpty)
    {
        this.linkCount = 0;
        for (int i = 0; i < this.Chains.GetCount(); i++)
        {
            for (NodeChain sHEET = this.Chains.GetHead(i); sHEET != null; sHEET = sHEET.RightNode)
            {
                if (sHEET.Node.IsEmpty())
                {
                    if (!skipEmpty)
                    {
                        this.linkCount++;
                    }
                }
                else
                {
                    this.linkCount++;
                }
            }
        }
        this.links = new NodeChain[this.linkCount];
        this.linkOwnerIndices = new int[this.linkCount];
        int num2 = 0;
        for (int j = 0; j < this.Chains.GetCount(); j++)
        {
            NodeChain sheet = this.Chains.GetHead(j);
            while (sheet != null)
            {
                // The next link is read before RightNode is cleared, so detaching does not end the
                // walk; skipped links are detached too.
                if (sheet.Node.IsEmpty() && skipEmpty)
                {
                    NodeChain sheet2 = sheet;
                    sheet = sheet.RightNode;
                    if (detach)
                    {
                        sheet2.RightNode = null;
                    }
                }
                else
                {
                    this.links[num2] = sheet;
                    this.linkOwnerIndices[num2] = j;
                    sheet = sheet.RightNode;
                    if (detach)
                    {
                        this.links[num2].RightNode = null;
                    }
                    num2++;
                }
            }
        }
    }

    protected void WriteLinkCosts()
    {
        // Indexes follow the links array, so BuildLinkArray must have run first.
        this.linkCosts.SetCount(this.linkCount);
        for (int i = 0; i < this.linkCount; i++)
        {
            this.linkCosts.Set(i, this.GetLinkCost(this.links[i]));
        }
    }

    protected void WriteHeadCosts()
    {
        this.headCosts.SetCount(this.Chains.GetCount());
        for (int i = 0; i < this.Chains.GetCount(); i++)
        {
            // Calling GetLast on the head means every chain needs at least one link; a chain
            // ending in a real node gets a cost of 0.
            NodeChain sheet = this.Chains.GetHead(i).GetLast();
            if (sheet.Node.IsEmpty())
            {
                this.headCosts.Set(i, this.GetLinkCost(sheet));
            }
            else
            {
                this.headCosts.Set(i, 0);
            }
        }
    }

    protected void RemoveLink(int linkIndex)
    {
        NodeChain sheet = this.links[linkIndex];
        int index = this.linkOwnerIndices[linkIndex];
        // A non-head link's predecessor is taken to be links[linkIndex - 1], which holds when the
        // array mirrors chain order as BuildLinkArray records it.
        if (this.Chains.GetHead(index) != sheet)
        {
            this.links[linkIndex - 1].RightNode = sheet.RightNode;
        }
        else
        {
            this.Chains.SetHead(index, sheet.RightNode);
        }
        sheet.RightNode = null;
        // The removed link's cost is added to the owner chain's tail cost; for example, a tail of
        // 50 and a link of 20 give 70.
        this.UpdateLinkCost(index, this.headCosts.Get(index) + this.linkCosts.Get(linkIndex));
    }

    protected void SwapLink(int listIndex, int linkIndex)
    {
        // Inserts the link right after the head of chain listIndex and subtracts its cost from
        // that chain's tail; for example, a tail of 70 and a link of 20 give 50.
        NodeChain sheet = this.links[linkIndex];
        NodeChain sheet2 = this.Chains.GetHead(listIndex);
        sheet.RightNode = sheet2.RightNode;
        sheet2.RightNode = sheet;
        this.UpdateLinkCost(listIndex, this.headCosts.Get(listIndex) - this.linkCosts.Get(linkIndex));
    }

    /// <summary>
    /// Finds the chain's last link and its predecessor (null for a one-link chain), then makes the
    /// tail match cost. A positive cost is written into an existing empty last node, or into a new
    /// empty node appended after a real one. A cost of zero or less removes an empty last node
    /// unless it is the only link.
    /// </summary>
    protected void UpdateLinkCost(int listIndex, int cost)
    {
        NodeChain sheet2 = this.Chains.GetHead(listIndex);
        if (sheet2 == null)
        {
            this.headCosts.Set(listIndex, cost);
            return;
        }
        NodeChain sheet = sheet2.GetLast();
        if (sheet2 != sheet)
        {
            while (sheet2.RightNode != sheet)
            {
                sheet2 = sheet2.RightNode;
            }
        }
        else
        {
            sheet2 = null;
        }
        if (sheet.Node.IsEmpty())
        {
            if (cost > 0)
            {
                DualValueNode equal = (DualValueNode)sheet.Node;
                // Vertical links store the cost as the first value and others as the second, which
                // are the values NodeCostBackward and NodeCostForward read.
                if (sheet.Vertical)
                {
                    equal.SetFirstValue(cost);
                }
                else
                {
                    equal.SetSecondValue(cost);
                }
            }
            else
            {
                if (sheet2 != null)
                {
                    sheet2.RightNode = null;
                }
            }
        }
        else
        {
            if (cost > 0)
            {
                sheet.RightNode = new NodeChain();
                sheet.RightNode.Vertical = sheet.Vertical;
                sheet2 = sheet;
                sheet = sheet.RightNode;
                if (sheet.Vertical)
                {
                    // The node's other value is the forward or backward cost of the link it
                    // follows.
                    sheet.Node = new DualValueNode(cost, this.GetLinkForwardCost(sheet2));
                }
                else
                {
                    sheet.Node = new DualValueNode(this.GetLinkBackwardCost(sheet2), cost);
                }
            }
        }
        // Stored even when the chain is empty or nothing was appended.
        this.headCosts.Set(listIndex, cost);
    }

    public int GetLinkCount()
    {
        return this.linkCount;
    }

    /// <summary>
    /// Returns the live array, not a copy.
    /// </summary>
    public NodeChain[] GetLinks()
    {
        return this.links;
    }

    public IntVector GetLinkCostSeries()
    {
        return this.linkCosts;
    }

    public int[] GetLinkOwnerIndices()
    {
        return this.linkOwnerIndices;
    }

    public IntVector GetHeadCostSeries()
    {
        return this.headCosts;
    }

    protected IntVector linkCosts = new IntVector();

    protected IntVector headCosts = new IntVector();

    protected IntVector extraCosts = new IntVector();
}
