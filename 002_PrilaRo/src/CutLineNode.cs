using System.Runtime.InteropServices;

// A node of a sheet's cut-line tree (one tree per sheet in a SegmentCollection): a cut from Start to End,
// the cut that follows it (first child) and a branch (second child). The statics hold the sizes of the sheets
// and the offsets of the sheet that is being worked on.
[ComVisible(false)]
public sealed class CutLineNode
{
	public static DoubleArray Widths = new DoubleArray();

	public static DoubleArray Heights = new DoubleArray();

	public static double HorizontalTrim;

	public static int CurrentIndex = -1;

	public static double WidthOffset;

	public static double HeightOffset;

	public PointD Start;

	public PointD End;

	public CutType Type;

	public int Level;

	private CutLineNode firstChild;

	private CutLineNode secondChild;

	private bool flagged;

	// the sizes are known once the sheets' geometry is assigned; 0 before
	public static double GetCurrentWidth()
	{
		if (CurrentIndex < 0 || CurrentIndex >= Widths.GetCount())
		{
			return 0.0;
		}
		return Widths.GetValue(CurrentIndex);
	}

	public static double GetCurrentHeight()
	{
		if (CurrentIndex < 0 || CurrentIndex >= Heights.GetCount())
		{
			return 0.0;
		}
		return Heights.GetValue(CurrentIndex);
	}

	public CutLineNode GetFirstChild()
	{
		return this.firstChild;
	}

	public void SetFirstChild(CutLineNode node)
	{
		this.firstChild = node;
	}

	public CutLineNode GetSecondChild()
	{
		return this.secondChild;
	}

	public void SetSecondChild(CutLineNode node)
	{
		this.secondChild = node;
	}

	// the last node of the first-child list
	public CutLineNode GetLast()
	{
		CutLineNode node = this;
		while (node.firstChild != null)
		{
			node = node.firstChild;
		}
		return node;
	}

	public bool IsFlagged()
	{
		return this.flagged;
	}

	public void SetFlag()
	{
		this.flagged = true;
	}

	public void ClearFlag()
	{
		this.flagged = false;
		if (this.firstChild != null)
		{
			this.firstChild.ClearFlag();
		}
		if (this.secondChild != null)
		{
			this.secondChild.ClearFlag();
		}
	}

	public void CopyFrom(CutLineNode source)
	{
		this.Start = source.Start;
		this.End = source.End;
		this.Type = source.Type;
		this.Level = source.Level;
		this.flagged = source.flagged;
		this.firstChild = source.firstChild;
		this.secondChild = source.secondChild;
	}

	public CutLineNode Clone()
	{
		CutLineNode copy = new CutLineNode();
		copy.CopyFrom(this);
		if (this.firstChild != null)
		{
			copy.firstChild = this.firstChild.Clone();
		}
		if (this.secondChild != null)
		{
			copy.secondChild = this.secondChild.Clone();
		}
		return copy;
	}

	// moves the cuts down by offset
	public void Shift(double offset)
	{
		this.Start.Y += offset;
		this.End.Y += offset;
		if (this.firstChild != null)
		{
			this.firstChild.Shift(offset);
		}
		if (this.secondChild != null)
		{
			this.secondChild.Shift(offset);
		}
	}

	// from layout coordinates (trims off, a kerf added) to sheet coordinates: the cut runs through the middle of the kerf
	public void ApplyGeometry(double left, double top, double offset)
	{
		this.Start.X += left + offset;
		this.Start.Y += top + offset;
		this.End.X += left + offset;
		this.End.Y += top + offset;
		if (this.firstChild != null)
		{
			this.firstChild.ApplyGeometry(left, top, offset);
		}
		if (this.secondChild != null)
		{
			this.secondChild.ApplyGeometry(left, top, offset);
		}
	}

	// Start before End on both axes
	public void Normalize()
	{
		if (this.End.X < this.Start.X)
		{
			double x = this.Start.X;
			this.Start.X = this.End.X;
			this.End.X = x;
		}
		if (this.End.Y < this.Start.Y)
		{
			double y = this.Start.Y;
			this.Start.Y = this.End.Y;
			this.End.Y = y;
		}
		if (this.firstChild != null)
		{
			this.firstChild.Normalize();
		}
		if (this.secondChild != null)
		{
			this.secondChild.Normalize();
		}
	}
}
