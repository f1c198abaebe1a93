/*
 * Turns a solved layout into explicit part and waste rectangles on a stock sheet and keeps the
 * chain structure in step with them. OnChainUpdated asks the base evaluator for a tree of cuts.
 * CollectRegions then walks that tree, recording each cut as a part and creating waste chains for
 * the free space to its right and below, linked into the cut's chain. The waste list is clipped
 * against parts, trimmed where waste regions overlap, pruned of regions lying inside others and
 * merged with flush neighbours, with a re-sort before each step that sets which regions are
 * handled first. Resizes and removals go through ApplyPlacement, which either writes the new size
 * into the chain's root node or unlinks the chain and sets the entry's Chain to null, so the
 * searches skip it. The run ends with a minimum-size check and an area balance check, and either
 * one throws on failure.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

[ComVisible(false)]
public abstract class GuillotinePacker : NetworkSolverBase
{
	/// <summary>
	/// A rectangle on the stock plus the chain it belongs to. For waste, Parent is the chain it was
	/// linked under, which ApplyPlacement needs in order to unlink it; a null Chain marks the entry
	/// as removed.
	/// </summary>
	private sealed class Placement
	{
		public int X;

		public int Y;

		public int Width;

		public int Height;

		public NodeChain Chain;

		/// <summary>
		/// True only for waste created next to an existing neighbouring cut, and always false for
		/// parts; the comparers sort true entries ahead of false ones.
		/// </summary>
		public bool IsHorizontal;

		public NodeChain Parent;

		public Placement(NodeChain chain, int x, int y, int width, int height, bool isHorizontal)
		{
			X = x;
			Y = y;
			Width = width;
			Height = height;
			Chain = chain;
			IsHorizontal = isHorizontal;
		}

		public int GetBottom()
		{
			return Y + Height;
		}

		public int GetRight()
		{
			return X + Width;
		}
	}

	/// <summary>
	/// Stock size for the current run, set by OnChainUpdated before any region is built; waste that
	/// reaches the sheet edge is measured against it.
	/// </summary>
	private int stockWidth;

	private int stockHeight;

	/// <summary>
	/// Both lists are cleared at the start of each run and re-sorted several times, so an index
	/// kept across a Sort points at a different entry.
	/// </summary>
	private List<GuillotinePacker.Placement> partRects = new List<GuillotinePacker.Placement>();

	private List<GuillotinePacker.Placement> wasteRects = new List<GuillotinePacker.Placement>();

	/// <summary>
	/// Returns null for a zero or negative side, so no empty node is made.
	/// </summary>
	private LayoutNode CreateNode(int width, int height)
	{
		if (width > 0 && height > 0)
		{
			return new DualValueNode(width, height);
		}
		return null;
	}

	/// <summary>
	/// Wraps a new size node in a chain whose IsRow comes from the caller. Returns null for an
	/// empty region, so callers test the result before linking it.
	/// </summary>
	private NodeChain CreateChain(int width, int height, bool horizontal)
	{
		if (width > 0 && height > 0)
		{
			return new NodeChain
			{
				IsRow = horizontal,
				Root = new DualValueNode(width, height)
			};
		}
		return null;
	}

	/// <summary>
	/// Where a node's extent falls short of the region it sits in, this gives the shortfall to the
	/// node's right child. In horizontal mode with width 100 and a side-B count of 60, the right
	/// child gets a region 40 wide and as tall as the node's side-A count. It either recurses into
	/// an existing right child with the orientation flipped or attaches a new node of that size.
	/// The left child is then processed with the same orientation and full width, using its own
	/// side-A count; the vertical case mirrors this with height.
	/// </summary>
	private void FillGaps(LayoutNode node, bool horizontal, int width, int height)
	{
		int sideB = GetSideBCount(node);
		int sideA = GetSideACount(node);
		if (horizontal)
		{
			if (sideB < width)
			{
				if (node.GetRight() != null)
				{
					FillGaps(node.GetRight(), !horizontal, width - sideB, sideA);
				}
				else
				{
					node.AttachRight(this.CreateNode(width - sideB, sideA));
				}
			}
			if (node.GetLeft() != null)
			{
				sideA = GetSideACount(node.GetLeft());
				FillGaps(node.GetLeft(), horizontal, width, sideA);
			}
			return;
		}
		if (sideA < height)
		{
			if (node.GetRight() != null)
			{
				FillGaps(node.GetRight(), !horizontal, sideB, height - sideA);
			}
			else
			{
				node.AttachRight(this.CreateNode(sideB, height - sideA));
			}
		}
		if (node.GetLeft() != null)
		{
			sideB = GetSideBCount(node.GetLeft());
			FillGaps(node.GetLeft(), horizontal, sideB, height);
		}
	}

	/// <summary>
	/// Gap filling starts at the chain's root, using the cut's size and the chain's row flag as the
	/// first orientation.
	/// </summary>
	private void FillNodeGaps(CutNode cut)
	{
		FillGaps(cut.Chain.Root, cut.Chain.IsRow, cut.Width, cut.Height);
	}

	private void AddPart(CutNode cut)
	{
		partRects.Add(new GuillotinePacker.Placement(cut.Chain, cut.X, cut.Y, cut.Width, cut.Height, false));
	}

	private void AddWaste(NodeChain chain, NodeChain parent, int x, int y, int width, int height, bool isHorizontal)
	{
		wasteRects.Add(new GuillotinePacker.Placement(chain, x, y, width, height, isHorizontal)
		{
			Parent = parent
		});
	}

	/// <summary>
	/// A missing neighbour never extends past the limit.
	/// </summary>
	private bool ExtendsPastY(CutNode cut, int limit)
	{
		return cut != null && cut.GetExtentBottom() > limit;
	}

	private bool ExtendsPastX(CutNode cut, int limit)
	{
		return cut != null && cut.GetExtentRight() > limit;
	}

	/// <summary>
	/// Depth-first over the cut tree: the cut itself, then its Beside subtree, then its Below
	/// subtree. The cut's chain is gap-filled and recorded as a part before any waste is derived
	/// from it.
	/// </summary>
	private void CollectRegions(CutNode cut)
	{
		if (cut == null)
		{
			return;
		}
		FillNodeGaps(cut);
		AddPart(cut);
		NodeChain rightWaste = null;
		NodeChain bottomWaste = null;
		// A cut with no neighbours takes everything right of it down to the sheet bottom, and
		// everything below it across to the sheet's right edge; both regions include the area
		// below and to the right of the cut.
		if (cut.Beside == null && cut.Below == null)
		{
			int width = stockWidth - cut.GetRight();
			int height = stockHeight - cut.Y;
			rightWaste = CreateChain(width, height, cut.Chain.IsRow);
			if (rightWaste != null)
			{
				AddWaste(rightWaste, cut.Chain, cut.GetRight(), cut.Y, width, height, false);
			}
			width = stockWidth - cut.X;
			height = stockHeight - cut.GetBottom();
			bottomWaste = CreateChain(width, height, cut.Chain.IsRow);
			if (bottomWaste != null)
			{
				AddWaste(bottomWaste, cut.Chain, cut.X, cut.GetBottom(), width, height, false);
			}
		}
		else
		{
			// Right waste spans the gap up to the Beside cut, or up to the sheet edge. Example: a
			// cut at X 0 with width 40 and Beside at X 50 gives a strip 10 wide.
			int extent = ((cut.Beside != null) ? (cut.Beside.X - cut.GetRight()) : (stockWidth - cut.GetRight()));
			if (extent > 0)
			{
				// If the Below cut reaches past this cut's right edge, the strip stops at the
				// cut's own height so it does not run into Below; otherwise it runs to the sheet
				// bottom.
				int height = (ExtendsPastX(cut.Below, cut.GetRight()) ? cut.Height : (stockHeight - cut.Y));
				rightWaste = CreateChain(extent, height, cut.Chain.IsRow);
				if (rightWaste != null)
				{
					AddWaste(rightWaste, cut.Chain, cut.GetRight(), cut.Y, extent, height, cut.Beside != null);
				}
			}
			// The strip below follows the same rule: it is bounded by the Below cut's Y, and
			// limited to the cut's width when Beside reaches lower than this cut's bottom.
			extent = ((cut.Below != null) ? (cut.Below.Y - cut.GetBottom()) : (stockHeight - cut.GetBottom()));
			if (extent > 0)
			{
				int width = (ExtendsPastY(cut.Beside, cut.GetBottom()) ? cut.Width : (stockWidth - cut.X));
				bottomWaste = CreateChain(width, extent, cut.Chain.IsRow);
				if (bottomWaste != null)
				{
					AddWaste(bottomWaste, cut.Chain, cut.X, cut.GetBottom(), width, extent, cut.Below != null);
				}
			}
		}
		// A row chain takes its right waste as its next chain. A column chain takes it as its
		// nested chain, pushing any existing nested chain behind it. When a Beside cut exists, the
		// old next chain is kept after the waste; otherwise the waste replaces it.
		if (rightWaste != null)
		{
			if (cut.Chain.IsRow)
			{
				if (cut.Beside != null)
				{
					rightWaste.Next = cut.Chain.Next;
				}
				cut.Chain.Next = rightWaste;
			}
			else
			{
				if (cut.Chain.Nested != null)
				{
					rightWaste.Nested = cut.Chain.Nested;
				}
				cut.Chain.Nested = rightWaste;
			}
		}
		// Bottom waste uses the opposite slots: the next chain for a column chain, the nested
		// chain for a row chain.
		if (bottomWaste != null)
		{
			if (!cut.Chain.IsRow)
			{
				if (cut.Below != null)
				{
					bottomWaste.Next = cut.Chain.Next;
				}
				cut.Chain.Next = bottomWaste;
			}
			else
			{
				if (cut.Chain.Nested != null)
				{
					bottomWaste.Nested = cut.Chain.Nested;
				}
				cut.Chain.Nested = bottomWaste;
			}
		}
		CollectRegions(cut.Beside);
		CollectRegions(cut.Below);
	}

	/// <summary>
	/// Puts horizontal-flagged entries first; equal flags give 0 so the calling comparer decides.
	/// </summary>
	private int CompareOrientation(GuillotinePacker.Placement first, GuillotinePacker.Placement second)
	{
		if (first.IsHorizontal == second.IsHorizontal)
		{
			return 0;
		}
		if (!first.IsHorizontal)
		{
			return 1;
		}
		return -1;
	}

	/// <summary>
	/// Larger area comes first. Sides are multiplied as long, so the product of two ints cannot
	/// overflow. Example: 20x30 (600) sorts before 10x50 (500); ties fall back to position.
	/// </summary>
	private int CompareByArea(GuillotinePacker.Placement first, GuillotinePacker.Placement second)
	{
		int result = CompareOrientation(first, second);
		if (result != 0)
		{
			return result;
		}
		long firstArea = (long)first.Width * (long)first.Height;
		long secondArea = (long)second.Width * (long)second.Height;
		result = Math.Sign(secondArea - firstArea);
		if (result == 0)
		{
			return CompareByPosition(first, second);
		}
		return result;
	}

	/// <summary>
	/// Regions with a zero or negative side sort first. The rest sort by long side over short side,
	/// most square first. Example: 30x20 (ratio 1.5) sorts before 10x40 (ratio 4.0).
	/// </summary>
	private int CompareByAspect(GuillotinePacker.Placement first, GuillotinePacker.Placement second)
	{
		int result = CompareOrientation(first, second);
		if (result != 0)
		{
			return result;
		}
		bool firstEmpty = first.Height <= 0 || first.Width <= 0;
		bool secondEmpty = second.Height <= 0 || second.Width <= 0;
		if (firstEmpty && secondEmpty)
		{
			return 0;
		}
		if (firstEmpty)
		{
			return -1;
		}
		if (secondEmpty)
		{
			return 1;
		}
		double firstRatio = ((first.Width <= first.Height) ? ((double)first.Height / (double)first.Width) : ((double)first.Width / (double)first.Height));
		double secondRatio = ((second.Width <= second.Height) ? ((double)second.Height / (double)second.Width) : ((double)second.Width / (double)second.Height));
		result = Math.Sign(firstRatio - secondRatio);
		if (result == 0)
		{
			return CompareByPosition(first, second);
		}
		return result;
	}

	/// <summary>
	/// Top to bottom, then left to right, within each orientation group.
	/// </summary>
	private int CompareByPosition(GuillotinePacker.Placement first, GuillotinePacker.Placement second)
	{
		int result = CompareOrientation(first, second);
		if (result != 0)
		{
			return result;
		}
		result = Math.Sign(first.Y - second.Y);
		if (result == 0)
		{
			result = Math.Sign(first.X - second.X);
		}
		return result;
	}

	/// <summary>
	/// Contact along an edge does not count as overlap. Such pairs pass the first test, but the
	/// last test rejects any pair whose facing edges coincide. Example: (0,0,10,10) and
	/// (10,0,20,10) share x = 10 and return false, while (5,5,15,15) against the first one returns
	/// true.
	/// </summary>
	private bool RectanglesOverlap(int left, int top, int right, int bottom, int otherLeft, int otherTop, int otherRight, int otherBottom)
	{
		if (otherRight < left || otherLeft > right || otherBottom < top || otherTop > bottom)
		{
			return false;
		}
		if (left == otherLeft && top == otherBottom)
		{
			return false;
		}
		if (top == otherTop && left == otherRight)
		{
			return false;
		}
		if (right != otherLeft && bottom != otherTop && left != otherRight && top != otherBottom)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Returns the index of the first live entry at or after start, other than skipIndex, that
	/// overlaps the rectangle, or -1 if there is none. Callers resume from the returned index plus
	/// one to visit every overlap.
	/// </summary>
	private int FindOverlap(int left, int top, int right, int bottom, List<GuillotinePacker.Placement> placements, int start, int skipIndex)
	{
		for (int i = start; i < placements.Count; i++)
		{
			if (i == skipIndex)
			{
				continue;
			}
			GuillotinePacker.Placement other = placements[i];
			if (other.Chain != null && RectanglesOverlap(left, top, right, bottom, other.X, other.Y, other.X + other.Width, other.Y + other.Height))
			{
				return i;
			}
		}
		return -1;
	}

	private int FindOverlapping(GuillotinePacker.Placement placement, List<GuillotinePacker.Placement> placements, int start, int skipIndex)
	{
		return FindOverlap(placement.X, placement.Y, placement.X + placement.Width, placement.Y + placement.Height, placements, start, skipIndex);
	}

	/// <summary>
	/// Matches live entries lying wholly inside the placement, edges included, so an identical
	/// rectangle counts as contained.
	/// </summary>
	private int FindContained(GuillotinePacker.Placement placement, List<GuillotinePacker.Placement> placements, int start, int skipIndex)
	{
		for (int i = start; i < placements.Count; i++)
		{
			if (i != skipIndex)
			{
				GuillotinePacker.Placement other = placements[i];
				if (other.Chain != null && other.X >= placement.X && other.GetRight() <= placement.GetRight() && other.Y >= placement.Y && other.GetBottom() <= placement.GetBottom())
				{
					return i;
				}
			}
		}
		return -1;
	}

	/// <summary>
	/// A positive size is written into the chain's root, which is cast to DualValueNode. A zero or
	/// negative side instead unlinks the chain. The parent slot that pointed at it (the nested slot
	/// if it matches, otherwise the next slot) is handed to the chain's next chain, or to its
	/// nested chain when there is no next.
	/// </summary>
	private void ApplyPlacement(GuillotinePacker.Placement placement)
	{
		if (placement.Width > 0 && placement.Height > 0)
		{
			DualValueNode node = (DualValueNode)placement.Chain.Root;
			node.SetFirstValue(placement.Width);
			node.SetSecondValue(placement.Height);
			return;
		}
		if (placement.Parent.Nested == placement.Chain)
		{
			if (placement.Chain.Next != null)
			{
				placement.Parent.Nested = placement.Chain.Next;
			}
			else
			{
				placement.Parent.Nested = placement.Chain.Nested;
			}
		}
		else if (placement.Chain.Next != null)
		{
			placement.Parent.Next = placement.Chain.Next;
		}
		else
		{
			placement.Parent.Next = placement.Chain.Nested;
		}
		// Clearing Chain marks the entry as removed; later searches and merges skip it.
		placement.Chain = null;
		placement.Parent = null;
	}

	/// <summary>
	/// Strict interior test, so a point on an edge is outside; a removed entry contains no point.
	/// </summary>
	private bool ContainsPoint(int x, int y, GuillotinePacker.Placement placement)
	{
		return placement.Chain != null && x > placement.X && y > placement.Y && x < placement.X + placement.Width && y < placement.Y + placement.Height;
	}

	/// <summary>
	/// Shrinks the region by one on each side and returns true once each of the four inset corners
	/// lies strictly inside some part, not necessarily the same part. Example: region (10,0)-(20,5)
	/// tests (11,1), (19,1), (11,4) and (19,4).
	/// </summary>
	private bool IsCoveredByParts(int left, int top, int right, int bottom)
	{
		left++;
		top++;
		right--;
		bottom--;
		bool topLeft = false;
		bool bottomLeft = false;
		bool topRight = false;
		bool bottomRight = false;
		for (int i = 0; i < partRects.Count; i++)
		{
			GuillotinePacker.Placement part = partRects[i];
			topLeft = topLeft || ContainsPoint(left, top, part);
			bottomLeft = bottomLeft || ContainsPoint(left, bottom, part);
			topRight = topRight || ContainsPoint(right, top, part);
			bottomRight = bottomRight || ContainsPoint(right, bottom, part);
			if (topLeft && bottomLeft && topRight && bottomRight)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// The same corner test run against waste, skipping skipIndex and any region whose origin lies
	/// above minY or left of minX.
	/// </summary>
	private bool IsCoveredByWaste(int left, int top, int right, int bottom, int minX, int minY, int skipIndex)
	{
		left++;
		top++;
		right--;
		bottom--;
		bool topLeft = false;
		bool bottomLeft = false;
		bool topRight = false;
		bool bottomRight = false;
		for (int i = 0; i < wasteRects.Count; i++)
		{
			if (i == skipIndex)
			{
				continue;
			}
			GuillotinePacker.Placement waste = wasteRects[i];
			if (waste.Y >= minY && waste.X >= minX)
			{
				if (ContainsPoint(left, top, waste))
				{
					topLeft = true;
				}
				if (ContainsPoint(left, bottom, waste))
				{
					bottomLeft = true;
				}
				if (ContainsPoint(right, top, waste))
				{
					topRight = true;
				}
				if (ContainsPoint(right, bottom, waste))
				{
					bottomRight = true;
				}
				if (topLeft && bottomLeft && topRight && bottomRight)
				{
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Trims waste entry index back to the blocker's X or Y. With checkOnly set, nothing changes
	/// and the result says whether the trimmed size would pass the base IsAllowedGap test. A trim
	/// that leaves a zero or negative side removes the waste through ApplyPlacement.
	/// </summary>
	private bool ResolveOverlap(int index, GuillotinePacker.Placement blocker, bool checkOnly)
	{
		if (blocker.Chain == null)
		{
			return true;
		}
		GuillotinePacker.Placement waste = wasteRects[index];
		int gapX = blocker.X - waste.X;
		int gapY = blocker.Y - waste.Y;
		// The waste starts above and to the left of the blocker, so it can be cut either way. The
		// width is cut when the strip right of the blocker's X and above its top is already
		// covered by parts. The height is cut when the strip left of the blocker's X and below its
		// top is covered. The same two tests are then made against waste lying right of or below
		// the blocker; if none holds, nothing changes.
		if (waste.X < blocker.X && waste.Y < blocker.Y)
		{
			if (IsCoveredByParts(blocker.X, waste.Y, waste.X + waste.Width, blocker.Y))
			{
				if (checkOnly)
				{
					return IsAllowedGap(gapX);
				}
				waste.Width = gapX;
				ApplyPlacement(waste);
				return true;
			}
			if (IsCoveredByParts(waste.X, blocker.Y, blocker.X, waste.Y + waste.Height))
			{
				if (checkOnly)
				{
					return IsAllowedGap(gapY);
				}
				waste.Height = gapY;
				ApplyPlacement(waste);
				return true;
			}
			if (IsCoveredByWaste(blocker.X, waste.Y, waste.X + waste.Width, blocker.Y, blocker.X, -1, index))
			{
				if (checkOnly)
				{
					return IsAllowedGap(gapX);
				}
				waste.Width = gapX;
				ApplyPlacement(waste);
				return true;
			}
			if (IsCoveredByWaste(waste.X, blocker.Y, blocker.X, waste.Y + waste.Height, -1, blocker.Y, index))
			{
				if (checkOnly)
				{
					return IsAllowedGap(gapY);
				}
				waste.Height = gapY;
				ApplyPlacement(waste);
				return true;
			}
			return true;
		}
		// When the waste shares the blocker's left edge, it keeps only the part above the
		// blocker's top. Example: waste at Y 0 and a blocker at Y 30 give height 30.
		if (waste.X == blocker.X)
		{
			if (checkOnly)
			{
				return IsAllowedGap(gapY);
			}
			waste.Height = gapY;
			ApplyPlacement(waste);
			return true;
		}
		if (waste.Y == blocker.Y)
		{
			if (checkOnly)
			{
				return IsAllowedGap(gapX);
			}
			waste.Width = gapX;
			ApplyPlacement(waste);
			return true;
		}
		if (waste.X < blocker.X)
		{
			if (checkOnly)
			{
				return IsAllowedGap(gapX);
			}
			waste.Width = gapX;
			ApplyPlacement(waste);
			return true;
		}
		if (waste.Y < blocker.Y)
		{
			if (checkOnly)
			{
				return IsAllowedGap(gapY);
			}
			waste.Height = gapY;
			ApplyPlacement(waste);
			return true;
		}
		if (waste.X <= blocker.X || waste.Y <= blocker.Y)
		{
			return true;
		}
		// Reaching here means the waste starts right of and below the blocker's origin, so it is
		// removed outright.
		if (checkOnly)
		{
			return true;
		}
		waste.Width = 0;
		ApplyPlacement(waste);
		return true;
	}

	/// <summary>
	/// Each waste is trimmed against every part it overlaps. Each search restarts after the last
	/// hit, using the trimmed rectangle, and stops once the waste has been removed.
	/// </summary>
	private void ClipWasteAgainstParts()
	{
		for (int i = 0; i < wasteRects.Count; i++)
		{
			GuillotinePacker.Placement waste = wasteRects[i];
			for (int found = FindOverlapping(waste, partRects, 0, -1); found != -1; found = FindOverlapping(waste, partRects, found + 1, -1))
			{
				if (waste.Chain == null)
				{
					break;
				}
				ResolveOverlap(i, partRects[found], false);
			}
		}
	}

	/// <summary>
	/// Each live waste acts as the blocker for the others that overlap it. All of those trims are
	/// first checked with checkOnly, and they are applied only if every one is allowed, so no trim
	/// for this blocker leaves a remnant below the allowed size. Returns true when any trim was
	/// attempted.
	/// </summary>
	private bool ResolveWasteOverlaps()
	{
		bool changed = false;
		for (int i = 0; i < wasteRects.Count; i++)
		{
			GuillotinePacker.Placement waste = wasteRects[i];
			if (waste.Chain == null)
			{
				continue;
			}
			bool canResolve = true;
			for (int found = FindOverlapping(waste, wasteRects, 0, i); found != -1; found = FindOverlapping(waste, wasteRects, found + 1, i))
			{
				if (!ResolveOverlap(found, waste, true))
				{
					canResolve = false;
					break;
				}
			}
			if (!canResolve)
			{
				continue;
			}
			for (int found = FindOverlapping(waste, wasteRects, 0, i); found != -1; found = FindOverlapping(waste, wasteRects, found + 1, i))
			{
				changed = true;
				ResolveOverlap(found, waste, false);
			}
		}
		return changed;
	}

	/// <summary>
	/// Removes each live waste lying inside another live one by giving it zero width.
	/// </summary>
	private bool RemoveContainedWaste()
	{
		bool changed = false;
		for (int i = 0; i < wasteRects.Count; i++)
		{
			GuillotinePacker.Placement waste = wasteRects[i];
			if (waste.Chain == null)
			{
				continue;
			}
			for (int found = FindContained(waste, wasteRects, 0, i); found != -1; found = FindContained(waste, wasteRects, found + 1, i))
			{
				changed = true;
				GuillotinePacker.Placement contained = wasteRects[found];
				contained.Width = 0;
				ApplyPlacement(contained);
			}
		}
		return changed;
	}

	/// <summary>
	/// Overlap passes repeat while a pass reports a change; then containment passes repeat the same
	/// way.
	/// </summary>
	private void NormalizeWaste()
	{
		while (ResolveWasteOverlaps())
		{
		}
		while (RemoveContainedWaste())
		{
		}
	}

	/// <summary>
	/// Absorbs later waste that sits flush below with the same X and width, or flush right with the
	/// same Y and height. Right and bottom are recomputed on each iteration because the placement
	/// grows. Example: A (0,0) 10x5, B (0,5) 10x5 and C (0,10) 10x5 become one 10x15 region, and B
	/// and C are removed by their zero height.
	/// </summary>
	private void MergeWithFollowing(GuillotinePacker.Placement placement, int start)
	{
		for (int i = start; i < wasteRects.Count; i++)
		{
			int right = placement.X + placement.Width;
			int bottom = placement.Y + placement.Height;
			GuillotinePacker.Placement other = wasteRects[i];
			if (other.Chain == null)
			{
				continue;
			}
			if (placement.X == other.X && bottom == other.Y)
			{
				if (placement.Width == other.Width)
				{
					placement.Height += other.Height;
					other.Height = 0;
				}
			}
			else if (placement.Y == other.Y && right == other.X)
			{
				if (placement.Height == other.Height)
				{
					placement.Width += other.Width;
					other.Width = 0;
				}
			}
			else
			{
				continue;
			}
			ApplyPlacement(placement);
			ApplyPlacement(other);
		}
	}

	/// <summary>
	/// The preceding position sort puts touching regions below or to the right after the region
	/// they touch, within the same orientation group, so the forward-only scan reaches them.
	/// </summary>
	private void MergeAdjacentWaste()
	{
		for (int i = 0; i < wasteRects.Count; i++)
		{
			GuillotinePacker.Placement waste = wasteRects[i];
			if (waste.Chain != null)
			{
				MergeWithFollowing(waste, i + 1);
			}
		}
	}

	/// <summary>
	/// Fails when any live waste has a width the base IsAllowedGap rejects, or a height it rejects
	/// that is shorter than the given height; waste at least that tall skips the height test.
	/// </summary>
	private bool CheckMinimumWaste(int height)
	{
		for (int i = 0; i < wasteRects.Count; i++)
		{
			GuillotinePacker.Placement waste = wasteRects[i];
			if (waste.Chain != null && (!IsAllowedGap(waste.Width) || (height > waste.Height && !IsAllowedGap(waste.Height))))
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Subtracts the chain cost from the stock area and accepts the result when MathUtil treats it
	/// as zero.
	/// </summary>
	private bool IsAreaBalanced(NodeChain chain)
	{
		double remaining = (double)stockWidth * (double)stockHeight;
		remaining -= ComputeChainCost(chain, true);
		return MathUtil.IsNearZero(remaining);
	}

	/// <summary>
	/// Rebuilds every region for the given stock size from scratch, since both lists are cleared
	/// before the evaluator runs.
	/// </summary>
	protected override void OnChainUpdated(NodeChain chain, int width, int height)
	{
		stockWidth = width;
		stockHeight = height;
		partRects.Clear();
		wasteRects.Clear();
		CutNode startNode = base.evaluator.Evaluate(chain, false, width, height, base.minimumGap);
		CollectRegions(startNode);
		partRects.Sort(CompareByPosition);
		// Area order makes clipping visit larger waste first, after the horizontal-flagged
		// entries.
		wasteRects.Sort(CompareByArea);
		ClipWasteAgainstParts();
		// Aspect order makes the most square regions act as blockers first when waste overlaps are
		// resolved.
		wasteRects.Sort(CompareByAspect);
		NormalizeWaste();
		wasteRects.Sort(CompareByPosition);
		MergeAdjacentWaste();
		// The minimum-size check runs only when the base minimumGap is positive; the area check
		// always runs.
		if (base.minimumGap > 0 && !CheckMinimumWaste(height))
		{
			throw new Exception("Waste part is smaller than allowed minimal waste size. Please contact the vender.");
		}
		if (!IsAreaBalanced(chain))
		{
			throw new Exception("Waste Area + Part Area not equal to stock area. Please contact the vender.");
		}
	}
}
