/*
 * Binary tree of integer-valued nodes in which a negative Value encodes a marked index as -1 -
 * index, so index 0 marked is stored as -1 and index 5 as -6. Child links go through overridable
 * setters and emptiness through an overridable hook. The recursive searches, counts, depth and
 * cloning visit the right subtree before the left, and an empty node ends counting and depth at
 * that point.
 */
using System.Runtime.InteropServices;

[ComVisible(false)]
public class LayoutNode
{
    /// <summary>
    /// With marked set, value 3 is stored as -4; GetIndex turns -4 back into 3 and IsMarked reports
    /// true.
    /// </summary>
    public LayoutNode(int value, bool marked)
    {
        if (marked)
        {
            this.Value = -1 - value;
            return;
        }
        this.Value = value;
    }

    public LayoutNode(int value)
    {
        this.Value = value;
    }

    public LayoutNode()
    { }

    protected virtual bool ComputeIsEmpty()
    {
        return false;
    }

    public bool IsEmpty()
    {
        return this.ComputeIsEmpty();
    }

    protected virtual void SetLeft(LayoutNode node)
    {
        this.left = node;
    }

    public LayoutNode GetLeft()
    {
        return this.left;
    }

    public void AttachLeft(LayoutNode node)
    {
        this.SetLeft(node);
    }

    protected virtual void SetRight(LayoutNode node)
    {
        this.right = node;
    }

    public LayoutNode GetRight()
    {
        return this.right;
    }

    public void AttachRight(LayoutNode node)
    {
        this.SetRight(node);
    }

    /// <summary>
    /// Follows only left links and returns the last node on that chain, which is this node itself
    /// when it has no left child.
    /// </summary>
    public LayoutNode GetRoot()
    {
        if (this.left != null)
        {
            return this.left.GetRoot();
        }
        return this;
    }

    /// <summary>
    /// Copies the raw Value, so the mark survives, building a plain LayoutNode for this node and
    /// attaching clones of the children through AttachRight and AttachLeft.
    /// </summary>
    public virtual LayoutNode CloneTree()
    {
        LayoutNode copy = new LayoutNode(this.Value, false);
        if (this.GetRight() != null)
        {
            copy.AttachRight(this.GetRight().CloneTree());
        }
        if (this.GetLeft() != null)
        {
            copy.AttachLeft(this.GetLeft().CloneTree());
        }
        return copy;
    }

    public bool IsMarked()
    {
        return this.Value < 0;
    }

    public int GetIndex()
    {
        if (this.Value < 0)
        {
            return -this.Value - 1;
        }
        return this.Value;
    }

    public int GetRawValue()
    {
        return this.Value;
    }

    /// <summary>
    /// Toggles rather than sets: 3 becomes -4, and a second call turns -4 back into 3.
    /// </summary>
    public virtual void Mark()
    {
        this.Value = -this.Value - 1;
    }

    /// <summary>
    /// Writes the fields directly, so overrides of SetLeft and SetRight are not called.
    /// </summary>
    public void SwapChildren()
    {
        LayoutNode temp = this.left;
        this.left = this.right;
        this.right = temp;
    }

    /// <summary>
    /// Walks the left chain only and cuts off the first empty left child together with its whole
    /// subtree; right children are not examined.
    /// </summary>
    public void RemoveEmptyChildren()
    {
        if (this.left == null)
        {
            return;
        }
        if (this.left.IsEmpty())
        {
            this.left = null;
            return;
        }
        this.left.RemoveEmptyChildren();
    }

    public void SetIndex(int value)
    {
        this.Value = value;
    }

    /// <summary>
    /// Preorder search returning the first match or null; a hit in the right subtree wins over one
    /// in the left.
    /// </summary>
    public LayoutNode FindByRawValue(int value)
    {
        if (this.Value == value)
        {
            return this;
        }
        LayoutNode found = null;
        if (this.GetRight() != null)
        {
            found = this.GetRight().FindByRawValue(value);
            if (found != null)
            {
                return found;
            }
        }
        if (this.GetLeft() != null)
        {
            found = this.GetLeft().FindByRawValue(value);
        }
        return found;
    }

    /// <summary>
    /// Compares decoded indexes, so a marked and an unmarked node with the same index both match.
    /// </summary>
    public LayoutNode FindByIndex(int index)
    {
        if (this.GetIndex() == index)
        {
            return this;
        }
        LayoutNode found = null;
        if (this.GetRight() != null)
        {
            found = this.GetRight().FindByIndex(index);
            if (found != null)
            {
                return found;
            }
        }
        if (this.GetLeft() != null)
        {
            found = this.GetLeft().FindByIndex(index);
        }
        return found;
    }

    public int CountNodes()
    {
        if (this.IsEmpty())
        {
            return 0;
        }
        int result = 1;
        if (this.GetRight() != null)
        {
            result += this.GetRight().CountNodes();
        }
        if (this.GetLeft() != null)
        {
            result += this.GetLeft().CountNodes();
        }
        return result;
    }

    /// <summary>
    /// A right child adds a level and a left child does not: depth is the larger of 1 plus the
    /// right depth and the left depth, so a right chain of 2 and a left chain of 3 give max(3, 3) =
    /// 3.
    /// </summary>
    public int MeasureDepth()
    {
        if (this.IsEmpty())
        {
            return 0;
        }
        int depth = 1;
        if (this.GetRight() != null)
        {
            depth += this.GetRight().MeasureDepth();
        }
        if (this.GetLeft() != null)
        {
            int leftDepth = this.GetLeft().MeasureDepth();
            if (leftDepth > depth)
            {
                depth = leftDepth;
            }
        }
        return depth;
    }

    protected int Value;

    private LayoutNode left;

    private LayoutNode right;
}
