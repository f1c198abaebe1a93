/*
 * Keeps one tree of CutLineNode cuts per sheet and turns them into a CutGeometry of drawable
 * lines. AssignGeometry stores each sheet's size, trims and kerf offset in CutLineNode's static
 * fields and positions every tree, and RemoveDuplicates hides border and repeated lines by setting
 * Start.X to -1. GetOutput builds the geometry lazily by walking each tree; the methods that
 * change trees or sheet sizes clear it so the next call rebuilds. Reset also clears the static
 * CutLineNode state that all collections share.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.InteropServices;

[ComVisible(false), DefaultMember("Item")]
public sealed class SegmentCollection
{
	/// <summary>
	/// A negative Start.X marks a removed segment and a length under 1E-05 a degenerate one. Line
	/// segments are hidden too when they lie along the x = 0 or y = 0 edge, or along the bottom or
	/// right edge, taken as the current sheet size minus the static offsets.
	/// </summary>
	private bool IsVisibleSegment(CutLineNode node)
	{
		if (node.Start.X < 0.0)
		{
			return false;
		}
		double length = Math.Sqrt(Math.Pow(node.Start.X - node.End.X, 2.0) + Math.Pow(node.Start.Y - node.End.Y, 2.0));
		if (length < 1E-05)
		{
			return false;
		}
		if (node.Type == CutType.Line)
		{
			if ((MathUtil.IsNearZero(node.Start.X) && MathUtil.IsNearZero(node.End.X)) || (MathUtil.IsNearZero(node.Start.Y) && MathUtil.IsNearZero(node.End.Y)))
			{
				return false;
			}
			double bottom = CutLineNode.GetCurrentHeight() - CutLineNode.HeightOffset;
			double right = CutLineNode.GetCurrentWidth() - CutLineNode.WidthOffset;
			if ((MathUtil.AlmostEquals(node.Start.Y, bottom) && MathUtil.AlmostEquals(node.End.Y, bottom)) || (MathUtil.AlmostEquals(node.Start.X, right) && MathUtil.AlmostEquals(node.End.X, right)))
			{
				return false;
			}
		}
		return true;
	}

	private void CollectSegments(CutLineNode node)
	{
		if (node == null)
		{
			return;
		}
		// While the collection is enabled, a flagged node hides its whole subtree; the second
		// child is walked before the first.
		if (node.IsFlagged() && this.IsEnabled())
		{
			return;
		}
		if (this.IsVisibleSegment(node) && node.Type == CutType.Line)
		{
			this.output.AddLine(this.currentIndex, node.Start.X, node.Start.Y, node.End.X, node.End.Y);
		}
		if (node.GetSecondChild() != null)
		{
			this.CollectSegments(node.GetSecondChild());
		}
		if (node.GetFirstChild() != null)
		{
			this.CollectSegments(node.GetFirstChild());
		}
	}

	private void BuildOutput()
	{
		this.output.Clear();
		this.output.SetSheetCount(this.GetCount());
		for (int i = 0; i < this.GetCount(); i++)
		{
			this.currentIndex = i;
			CutLineNode.CurrentIndex = i;
			this.CollectSegments(this.GetSegment(i));
			// Sheet sizes are written only when the widths and heights stored by AssignGeometry
			// match the segment count.
			if (CutLineNode.Widths.GetCount() == this.GetCount() && CutLineNode.Heights.GetCount() == this.GetCount())
			{
				this.output.SetSheetSize(i, CutLineNode.Widths.GetValue(i), CutLineNode.Heights.GetValue(i), CutLineNode.HorizontalTrim);
			}
		}
	}

	private void ClearOutput()
	{
		this.output.Clear();
	}

	public int AddSegment(CutLineNode node)
	{
		this.segments.Add(node);
		return this.segments.Count - 1;
	}

	/// <summary>
	/// Replaces every tree with a fresh node; a count of zero or less leaves the list empty.
	/// </summary>
	public void Resize(int count)
	{
		this.segments.Clear();
		while (count > 0)
		{
			this.segments.Add(new CutLineNode());
			count--;
		}
	}

	public void Reset()
	{
		this.segments.Clear();
		this.ClearOutput();
		this.currentIndex = 0;
		this.enabled = true;
		CutLineNode.Widths.Clear();
		CutLineNode.Heights.Clear();
		CutLineNode.HorizontalTrim = 0.0;
		CutLineNode.CurrentIndex = -1;
	}

	public void CopyFrom(SegmentCollection source)
	{
		// Reset also clears the shared static sheet sizes; when source is this collection its list
		// is already empty at the loop, so nothing is copied.
		this.Reset();
		for (int i = 0; i < source.segments.Count; i++)
		{
			this.AddSegment(source.GetSegment(i).Clone());
		}
	}

	public void ShiftAll(double offset)
	{
		for (int i = 0; i < this.GetCount(); i++)
		{
			this.GetSegment(i).Shift(offset);
		}
		this.ClearOutput();
	}

	private void StoreSizes(ItemCollectionModel model, double leftTrim, double rightTrim)
	{
		CutLineNode.Widths.SetCount(0);
		CutLineNode.Heights.SetCount(0);
		for (int i = 0; i < this.GetCount(); i++)
		{
			model.SelectIndex(i);
			CutLineNode.Widths.Add(model.GetWidth());
			CutLineNode.Heights.Add(model.GetHeight());
		}
		CutLineNode.HorizontalTrim = leftTrim + rightTrim;
	}

	public void AssignGeometry(double leftTrim, double rightTrim, double topTrim, double bottomTrim, double kerf, ItemCollectionModel model)
	{
		this.StoreSizes(model, leftTrim, rightTrim);
		// The kerf is split across both sides of a cut: a kerf of 4 gives an offset of -2, so
		// HeightOffset becomes bottomTrim - 2 and WidthOffset rightTrim - 2.
		double offset = -kerf / 2.0;
		CutLineNode.HeightOffset = bottomTrim + offset;
		CutLineNode.WidthOffset = rightTrim + offset;
		for (int i = 0; i < this.GetCount(); i++)
		{
			model.SelectIndex(i);
			CutLineNode.CurrentIndex = i;
			this.GetSegment(i).ApplyGeometry(leftTrim, topTrim, offset);
			this.GetSegment(i).Normalize();
		}
		this.ClearOutput();
	}

	public CutLineNode GetSegment(int index)
	{
		return this.segments[index];
	}

	public void SetSegment(int index, CutLineNode node)
	{
		this.segments[index] = node;
	}

	public void InsertSegment(CutLineNode node, CutType type, double length, double position)
	{
		// Horizontal cut from (0, position) to (length, position): length 1200 at position 300
		// gives (0, 300) to (1200, 300).
		this.InsertSegmentDetailed(node, type, 0.0, position, length, position, 0);
	}

	public void InsertSegmentBetween(CutLineNode node, CutType type, double startX, double startY, double endX, double endY)
	{
		this.InsertSegmentDetailed(node, type, startX, startY, endX, endY, 0);
	}

	public void InsertSegmentDetailed(CutLineNode node, CutType type, double startX, double startY, double endX, double endY, int level)
	{
		// The node keeps its identity but takes on the new cut: its former content moves into a
		// copy hung as the first child and its second child is cleared, so a root held in the list
		// becomes the new cut without being replaced.
		CutLineNode copy = new CutLineNode();
		copy.CopyFrom(node);
		node.SetFirstChild(copy);
		node.SetSecondChild(null);
		node.Start.X = startX;
		node.Start.Y = startY;
		node.End.X = endX;
		node.End.Y = endY;
		node.Type = type;
		node.Level = level;
	}

	private void RemoveBorderSegments(CutLineNode node)
	{
		if (node == null)
		{
			return;
		}
		// Flagged or already removed nodes end the walk, so their subtrees are left as they are.
		if (!node.IsFlagged() && node.Start.X >= 0.0)
		{
			if (node.Type == CutType.Line)
			{
				if ((MathUtil.IsNearZero(node.Start.X) && MathUtil.IsNearZero(node.End.X)) || (MathUtil.IsNearZero(node.Start.Y) && MathUtil.IsNearZero(node.End.Y)))
				{
					node.Start.X = -1.0;
				}
			}
			this.RemoveBorderSegments(node.GetSecondChild());
			this.RemoveBorderSegments(node.GetFirstChild());
		}
	}

	private void RemoveDuplicateSegments(CutLineNode node)
	{
		if (node == null)
		{
			return;
		}
		if (!node.IsFlagged() && node.Start.X >= 0.0)
		{
			if (node.Type == CutType.Line)
			{
				// Packs the four coordinates into one key with factors of 10^6 between them: start
				// (1, 2) and end (3, 4) give 1 + 2E6 + 3E12 + 4E18.
				decimal key = (decimal)node.Start.X + (decimal)(node.Start.Y * 1000000.0) + (decimal)(node.End.X * 1000000.0 * 1000000.0) + (decimal)(node.End.Y * 1000000.0 * 1000000.0 * 1000000.0);
				if (this.seenKeys.ContainsValue(key))
				{
					node.Start.X = -1.0;
				}
				else
				{
					this.seenKeys.Add(key, key);
				}
			}
			this.RemoveDuplicateSegments(node.GetSecondChild());
			this.RemoveDuplicateSegments(node.GetFirstChild());
		}
	}

	public void RemoveDuplicates()
	{
		// Duplicates are matched within one sheet only, since the key set is cleared per sheet; a
		// line removed as a border, with its subtree, is skipped by the duplicate pass.
		for (int i = 0; i < this.GetCount(); i++)
		{
			this.RemoveBorderSegments(this.GetSegment(i));
			this.seenKeys.Clear();
			this.currentIndex = i;
			this.RemoveDuplicateSegments(this.GetSegment(i));
		}
	}

	public void MoveSegment(int fromIndex, int toIndex)
	{
		// toIndex counts after the removal, so moving 0 to 2 in [a, b, c, d] gives [b, c, a, d].
		CutLineNode value = this.segments[fromIndex];
		this.segments.RemoveAt(fromIndex);
		this.segments.Insert(toIndex, value);
	}

	public void ClearFlags()
	{
		for (int i = 0; i < this.GetCount(); i++)
		{
			this.GetSegment(i).ClearFlag();
		}
	}

	public int GetCount()
	{
		return this.segments.Count;
	}

	public CutGeometry GetOutput()
	{
		// An empty output is taken as not yet built.
		if (this.output.GetCount() == 0)
		{
			this.BuildOutput();
		}
		return this.output;
	}

	public bool IsEnabled()
	{
		return this.enabled;
	}

	public void SetEnabled(bool value)
	{
		this.enabled = value;
	}

	private int currentIndex;

	private List<CutLineNode> segments = new List<CutLineNode>();

	private CutGeometry output = new CutGeometry();

	private Dictionary<decimal, decimal> seenKeys = new Dictionary<decimal, decimal>();

	private bool enabled = true;
}
