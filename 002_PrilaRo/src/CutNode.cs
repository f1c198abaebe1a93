using System;
using System.Runtime.InteropServices;

// A strip of a guillotine tree laid out: its chain, its place and size, and the laid out strips to its right
// (Beside) and below it (Below).
[ComVisible(false)]
public sealed class CutNode
{
	public NodeChain Chain;

	public int Width;

	public int Height;

	public int X;

	public int Y;

	public CutNode Beside;

	public CutNode Below;

	public CutNode(NodeChain chain, int x, int y, int width, int height)
	{
		this.Chain = chain;
		this.X = x;
		this.Y = y;
		this.Width = width;
		this.Height = height;
	}

	public int GetRight()
	{
		return this.X + this.Width;
	}

	public int GetBottom()
	{
		return this.Y + this.Height;
	}

	// the right edge of this strip and all laid out with it
	public int GetExtentRight()
	{
		int right = this.GetRight();
		if (this.Beside != null)
		{
			right = Math.Max(right, this.Beside.GetExtentRight());
		}
		if (this.Below != null)
		{
			right = Math.Max(right, this.Below.GetExtentRight());
		}
		return right;
	}

	// the bottom edge of this strip and all laid out with it
	public int GetExtentBottom()
	{
		int bottom = this.GetBottom();
		if (this.Beside != null)
		{
			bottom = Math.Max(bottom, this.Beside.GetExtentBottom());
		}
		if (this.Below != null)
		{
			bottom = Math.Max(bottom, this.Below.GetExtentBottom());
		}
		return bottom;
	}
}
