/// <summary>
/// A LayoutNode that carries a second int beside Value and always reports itself empty;
/// TreeRebalancer creates one as the merged node at the end of a chain. Mark swaps Value and the
/// second value, so calling it twice restores them.
/// </summary>
[System.Runtime.InteropServices.ComVisible(false)]
public sealed class DualValueNode : LayoutNode
{
	private int secondValue;

	public DualValueNode(int firstValue, int secondValue) : base(firstValue)
	{
		this.secondValue = secondValue;
	}

	protected override bool ComputeIsEmpty()
	{
		return true;
	}

	protected override void SetLeft(LayoutNode node)
	{
		base.SetLeft(node);
	}

	protected override void SetRight(LayoutNode node)
	{
		base.SetRight(node);
	}

	public override void Mark()
	{
		int previous = this.Value;
		this.Value = this.secondValue;
		this.secondValue = previous;
	}

	public int GetSecondValue()
	{
		return this.secondValue;
	}

	public void SetSecondValue(int value)
	{
		this.secondValue = value;
	}

	public int GetFirstValue()
	{
		return this.Value;
	}

	public void SetFirstValue(int value)
	{
		this.Value = value;
	}

	/// <summary>
	/// Rebuilds this node and recursively clones the right subtree and then the left one through
	/// their own CloneTree.
	/// </summary>
	public override LayoutNode CloneTree()
	{
		DualValueNode clone = new DualValueNode(this.Value, this.secondValue);
		if (this.GetRight() != null)
		{
			clone.AttachRight(this.GetRight().CloneTree());
		}
		if (this.GetLeft() != null)
		{
			clone.AttachLeft(this.GetLeft().CloneTree());
		}
		return clone;
	}
}
