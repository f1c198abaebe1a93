/*
 * Shared base for constraint models solved as a scan: it holds solver options (left/right
 * inclusion, min and max limits, reverse order and the dirty flag), the resulting ChainList of
 * node trees, and a running activeCount. Subclasses fill trees and then use the ApplyTo* walkers
 * to set the item for every node reached through ToggleItem. Changing the dirty flag calls
 * OnFlagChanged so that subclasses can rebuild their workers.
 */
using System.Runtime.InteropServices;

[ComVisible(false)]
public abstract class ScanlineBase : ConstraintModel
{
	private bool includeLeft = true;

	private bool includeRight = true;

	private int minLimit = 2147483647;

	private int maxLimit = 2147483647;

	private bool reverseOrder;

	private bool dirty;

	protected ChainList trees = new ChainList();

	protected NetworkTotals totals = new NetworkTotals();

	/// <summary>
	/// Lowered whenever a node's item is toggled on through CreateNode or RemoveSubtree, and raised
	/// when RemoveSubtree toggles one off.
	/// </summary>
	protected int activeCount;

	protected ScanlineBase()
	{
	}

	protected LayoutNode CreateNode(int itemIndex, bool marked)
	{
		ToggleItem(itemIndex, true);
		this.activeCount--;
		return new LayoutNode(itemIndex, marked);
	}

	/// <summary>
	/// Points totals at the current trees; a subclass that later assigns a new list to trees leaves
	/// totals on the old one until this runs again.
	/// </summary>
	protected override void BuildGroups()
	{
		base.BuildGroups();
		this.totals.Rectangles = this.rectangles;
		this.totals.Chains = this.GetTrees();
	}

	/// <summary>
	/// Empty nodes are only walked through. The right branch is always descended with the left
	/// branch included; the left branch of this node is walked only when includeLeftBranch is set.
	/// </summary>
	protected void RemoveSubtree(LayoutNode node, bool value, bool includeLeftBranch)
	{
		if (node == null)
		{
			return;
		}
		if (!node.IsEmpty())
		{
			this.ToggleItem(node.GetIndex(), value);
			if (value)
			{
				this.activeCount--;
			}
			else
			{
				this.activeCount++;
			}
		}
		this.RemoveSubtree(node.GetRight(), value, true);
		if (includeLeftBranch)
		{
			this.RemoveSubtree(node.GetLeft(), value, includeLeftBranch);
		}
	}

	/// <summary>
	/// Toggles every non-empty node in the tree without changing activeCount.
	/// </summary>
	public void ApplyToTree(LayoutNode node, bool value)
	{
		if (node == null)
		{
			return;
		}
		if (!node.IsEmpty())
		{
			this.ToggleItem(node.GetIndex(), value);
		}
		this.ApplyToTree(node.GetRight(), value);
		this.ApplyToTree(node.GetLeft(), value);
	}

	/// <summary>
	/// Walks a chain's Root tree, then its Next chains, then its Nested chains.
	/// </summary>
	public void ApplyToTreeList(NodeChain chain, bool value)
	{
		if (chain != null)
		{
			this.ApplyToTree(chain.Root, value);
			this.ApplyToTreeList(chain.Next, value);
			this.ApplyToTreeList(chain.Nested, value);
		}
	}

	public void ApplyToRange(ChainList chains, int first, int last, bool value)
	{
		for (int i = first; i <= last; i++)
		{
			this.ApplyToTreeList(chains.Get(i), value);
		}
	}

	/// <summary>
	/// An empty list gives a last index of -1, so nothing is touched.
	/// </summary>
	public void ApplyToAll(ChainList chains, bool value)
	{
		this.ApplyToRange(chains, 0, chains.GetCount() - 1, value);
	}

	/// <summary>
	/// int.MaxValue means the rectangle fits in neither orientation; rotation is tried only when
	/// IsEnabled. Otherwise the chosen dimension is returned, or the other one if rotation is
	/// allowed and it is smaller. Example: a 30×50 rectangle that allows rotation, in a 60×40 space
	/// with useHeight, fits rotated and gives 30.
	/// </summary>
	protected int ComputeClipPosition(PlacementRectangle rectangle, int availableWidth, int availableHeight, bool useHeight)
	{
		int result = 2147483647;
		if ((rectangle.height <= availableHeight && rectangle.width <= availableWidth) || (rectangle.IsEnabled() && rectangle.width <= availableHeight && rectangle.height <= availableWidth))
		{
			if (useHeight)
			{
				result = rectangle.height;
				if (rectangle.IsEnabled() && rectangle.width < result)
				{
					result = rectangle.width;
				}
			}
			else
			{
				result = rectangle.width;
				if (rectangle.IsEnabled() && rectangle.height < result)
				{
					result = rectangle.height;
				}
			}
		}
		return result;
	}

	protected virtual void OnFlagChanged()
	{
	}

	protected void FlushNode(LayoutNode node)
	{
		if (!this.isFeasible)
		{
			return;
		}
		int bucket = node.GetIndex() / 50;
		node.IsMarked();
	}

	public virtual void OnReset()
	{
	}

	public int GetMinLimit()
	{
		return this.minLimit;
	}

	public void SetMinLimit(int value)
	{
		this.minLimit = value;
	}

	public bool GetIncludeLeft()
	{
		return this.includeLeft;
	}

	public void SetIncludeLeft(bool value)
	{
		this.includeLeft = value;
	}

	public bool GetIncludeRight()
	{
		return this.includeRight;
	}

	public void SetIncludeRight(bool value)
	{
		this.includeRight = value;
	}

	public bool GetReverseOrder()
	{
		return this.reverseOrder;
	}

	public void SetReverseOrder(bool value)
	{
		this.reverseOrder = value;
	}

	public int GetMaxLimit()
	{
		return this.maxLimit;
	}

	public void SetMaxLimit(int value)
	{
		this.maxLimit = value;
	}

	public bool GetDirty()
	{
		return this.dirty;
	}

	/// <summary>
	/// OnFlagChanged runs only when the value actually changes.
	/// </summary>
	public void SetDirty(bool value)
	{
		if (this.dirty != value)
		{
			this.dirty = value;
			this.OnFlagChanged();
		}
	}

	public NetworkTotals GetResult()
	{
		return this.totals;
	}

	public ChainList GetTrees()
	{
		return this.trees;
	}

	public void MergeTrees(ChainList chains)
	{
		this.trees.Merge(chains, false);
	}

	public int GetTreeCount()
	{
		return this.trees.GetCount();
	}

	public NodeChain GetTree(int index)
	{
		return this.trees.Get(index);
	}
}
