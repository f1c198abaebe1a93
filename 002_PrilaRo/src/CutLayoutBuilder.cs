/*
 * Turns each sheet's layout node tree into placed parts, cut-off pieces and an ordered chain of
 * guillotine cuts. Arrange first rotates every rectangle to match its node's mark. Then, for each
 * sheet, BuildSheetCuts has the evaluator build a CutNode tree, and PlaceTree walks it to position
 * parts and waste pieces, collecting the four edges of each as cut lines in grid units. Those
 * lines are grouped by coordinate, and collinear touching lines are merged. The result is sorted
 * with full-span cuts first and linked into a CutLineNode chain hung under the sheet's segment.
 * cutLines, cutLineKeys and mergedCutLines are per-sheet state, cleared before each sheet is
 * built.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Runtime.InteropServices;

namespace PrilaRo
{
    /// <summary>
    /// Auto guillotine cutting generator
    /// </summary>
    [ComVisible(false)]
    public sealed class CutLayoutBuilder : NetworkTotals
    {
        /// <summary>
        /// One cut line in grid units; a segment whose two x values are equal counts as vertical,
        /// any other as horizontal.
        /// </summary>
        private sealed class Segment
        {
            public int X1;
            public int X2;
            public int Y1;
            public int Y2;
            public bool IsVertical;
            public Segment(int x1, int y1, int x2, int y2)
            {
                X1 = x1;
                Y1 = y1;

                X2 = x2;
                Y2 = y2;

                IsVertical = (X1 == X2);
            }

            // extends this line by a touching or overlapping line on the same axis
            public bool MergeWith(CutLayoutBuilder.Segment other)
            {
                if (IsVertical != other.IsVertical)
                    return false;

                if (IsVertical)
                {
                    if (X1 != other.X1)
                        return false;

                    // Touching or overlapping: the end grows to the farther of the two ends, so a
                    // vertical 0..10 merged with 10..20 becomes 0..20, and 0..10 with 4..8 stays
                    // 0..10.
                    if (Y2 >= other.Y1)
                    {
                        Y2 = Math.Max(Y2, other.Y2);
                        return true;
                    }
                    if (Y2 >= other.Y2)
                    {
                        return true;
                    }
                }
                else
                {
                    if (Y1 != other.Y1)
                        return false;

                    if (X2 >= other.X1)
                    {
                        X2 = Math.Max(X2, other.X2);
                        return true;
                    }
                    if (X2 >= other.X2)
                    {
                        return true;
                    }

                }
                return false;
            }

            /// <summary>
            /// True only when the line spans the whole sheet from edge to edge, meaning it is a
            /// through cut.
            /// </summary>
            public bool IsOnBoundary(int width, int height)
            {
                if (IsVertical)
                    return (Y1 == 0) && (Y2 == height);

                return (X1 == 0) && (X2 == width);
            }
            public int GetLength()
            {
                if (IsVertical)
                    return Y2 - Y1;
                return X2 - X1;
            }
        }

        /// <summary>
        /// Sheet being placed; added to SheetOffset to give piece sheet indexes and the segment
        /// looked up in Segments.
        /// </summary>
        private int currentSheet;
        /// <summary>
        /// Counts nodes placed during the last Arrange; reset to zero at its start.
        /// </summary>
        private int placedCount;
        private int sheetCount;
        public SegmentCollection Segments;
        public PartCollection Parts;
        public PartCollection CutOffParts;
        /// <summary>
        /// Factor from grid units to output coordinates, applied to piece positions, waste sizes
        /// and cut endpoints.
        /// </summary>
        public double Scale;
        /// <summary>
        /// Per-part rotation baseline, indexed like Parts and Rectangles; PlaceNode first brings
        /// each piece back to this state.
        /// </summary>
        public BitArray RotationFlags;
        public int SheetOffset;

        /// <summary>
        /// Deduplicated edge lines of the current sheet; MergeCutLines later lengthens these same
        /// objects in place.
        /// </summary>
        private List<CutLayoutBuilder.Segment> cutLines = new List<CutLayoutBuilder.Segment>();
        /// <summary>
        /// Maps a line's text key to its index in cutLines, so an identical edge shared by two
        /// neighbours is stored once.
        /// </summary>
        private Dictionary<string, int> cutLineKeys = new Dictionary<string, int>();
        /// <summary>
        /// Merged and ordered lines that LinkCuts turns into the output chain.
        /// </summary>
        private List<CutLayoutBuilder.Segment> mergedCutLines = new List<CutLayoutBuilder.Segment>();

        // hor cut lines
        private BucketQueue horizontalLines = new BucketQueue();

        // ver cut lines
        private BucketQueue verticalLines = new BucketQueue();

        /// <summary>
        /// Generator
        /// </summary>
        protected Evaluator evaluator = new Evaluator();

        /// <summary>
        /// Retrieves the height of a node.
        /// </summary>
        /// <param name="node"><see cref="LayoutNode"/> object.</param>
        /// <returns>Height</returns>
        public override int NodeCostForward(LayoutNode node)
        {
            // An empty node is waste and carries its own size, with its second value as the
            // height; any other node takes the height of its rectangle after AlignRotation.
            if (node == null)
                return 0;

            if (node.IsEmpty())
                return ((DualValueNode)(node)).GetSecondValue();

            PlacementRectangle gclass = Rectangles[node.GetIndex()];
            return gclass.height;
        }
        /// <summary>
        /// Retrieves the width of a node.
        /// </summary>
        /// <param name="node"><see cref="LayoutNode"/> object.</param>
        /// <returns>Width</returns>
        public override int NodeCostBackward(LayoutNode node)
        {
            // Same rule as NodeCostForward, but an empty node gives its first value as the width.
            if (node == null)
                return 0;

            if (node.IsEmpty())
                return ((DualValueNode)(node)).GetFirstValue();

            PlacementRectangle gclass = Rectangles[node.GetIndex()];
            return gclass.width;
        }
        // returns a unique string for a line
        private string GetCutLineKey(int x1, int y1, int x2, int y2)
        {
            // All four values are joined with separators, so distinct lines give distinct keys;
            // the x pair comes before the y pair, so (3,7)-(9,7) gives "3_9_7_7".
            return string.Format("{0}_{1}_{2}_{3}", x1, x2, y1, y2);
        }
        // adds a cut line unless it lies on the sheet border
        private void AddCutLine(int x1, int y1, int x2, int y2)
        {
            // Vertical lines at x = 0 and horizontal lines at y = 0 lie on the sheet border and
            // need no cut; the next two checks drop the opposite borders at GetFirstCost() and
            // GetMaximumLength().
            if (x1 == 0 && x2 == 0)
                return;

            if (y1 == 0 && y2 == 0)
                return;

            if (x1 == GetFirstCost() && x2 == GetFirstCost())
                return;

            if (y1 == GetMaximumLength() && y2 == GetMaximumLength())
                return;

            string text;
            int value;
            text = GetCutLineKey(x1, y1, x2, y2);

            // Only exact duplicates are dropped here; partly overlapping lines get different keys
            // and are joined later by MergeCutLines.
            if (!cutLineKeys.ContainsKey(text))
            {
                value = cutLines.Count;
                cutLines.Add(new CutLayoutBuilder.Segment(x1, y1, x2, y2));

                cutLineKeys.Add(text, value);
            }
        }
        // on sheet cut lines around a rectangle
        private void AddRectangleCutLines(int x, int y, int width, int height)
        {
            // With nonnegative width and height, each edge runs from its lower to its higher
            // coordinate, which MergeWith and GetLength rely on.
            AddCutLine(x, y, x + width, y); // horizontal
            AddCutLine(x, y + height, x + width, y + height); // horizontal
            AddCutLine(x, y, x, y + height); // vertical
            AddCutLine(x + width, y, x + width, y + height); // vertical
        }
        // sorts the cut lines by coordinates
        private int CompareByPosition(CutLayoutBuilder.Segment first, CutLayoutBuilder.Segment second)
        {
            // Horizontal lines sort before vertical ones; vertical lines are ordered by Y1 then
            // X1, and horizontal lines by X1 then Y1, so within one bucket the order follows the
            // start position.
            if (first.IsVertical != second.IsVertical)
                return first.IsVertical ? 1 : -1;
            if (first.IsVertical)
            {
                if (first.Y1 == second.Y1)
                {
                    return Math.Sign(first.X1 - second.X1);
                }
                return Math.Sign(first.Y1 - second.Y1);
            }
            if (first.X1 == second.X1)
            {
                return Math.Sign(first.Y1 - second.Y1);
            }
            return Math.Sign(first.X1 - second.X1);
        }

        // lines crossing the whole sheet first, ordered by position,
        // then the others by descending length
        private int CompareForCutting(CutLayoutBuilder.Segment first, CutLayoutBuilder.Segment second)
        {
            // Through cuts come first, ordered by position; the rest go by descending length, for
            // example lengths 30 and 12 give a sign of 12 − 30 → −1, so the 30 line goes first;
            // equal lengths fall back to position.
            bool flag = first.IsOnBoundary(GetFirstCost(), GetMaximumLength());
            bool flag2 = second.IsOnBoundary(GetFirstCost(), GetMaximumLength());

            if (flag)
            {
                if (flag2)
                    return CompareByPosition(first, second);
            }
            if (flag)
                return -1;
            if (flag2)
                return 1;

            int num = Math.Sign(second.GetLength() - first.GetLength());
            if (num == 0)
                num = CompareByPosition(first, second);

            return num;
        }
        // groups the cut lines by their x (vertical) or y (horizontal) coordinate
        private void BucketCutLines()
        {
            // Each queue is keyed by the shared coordinate (X1 for vertical lines, Y1 for
            // horizontal ones) and stores indexes into cutLines.
            horizontalLines.Clear();
            verticalLines.Clear();
            for (int i = 0; i < cutLines.Count; i++)
            {
                CutLayoutBuilder.Segment @class = cutLines[i];
                if (@class.IsVertical)
                {
                    verticalLines.AddWithCount(@class.X1, i);
                }
                else
                {
                    horizontalLines.AddWithCount(@class.Y1, i);
                }
            }
        }
        // concatenate lines
        private void MergeCutLines(BucketQueue lines)
        {
            // Visits keys in ascending order through GetMin and GetCeiling(num + 1) until the
            // sentinel; within a key the lines are sorted and swept, each folded into the current
            // run or starting a new one.
            int num = lines.GetMin();

            List<Segment> list = new List<CutLayoutBuilder.Segment>();
            while (!SortedMultiSet<int>.IsSentinelInt(num))
            {
                //retrieves lines with the same x or y coordinate value.
                IntVector @class = lines.FindCounts(num);
                list.Clear();
                for (int i = 0; i < @class.GetCount(); i++)
                {
                    list.Add(cutLines[@class.Get(i)]);
                }
                list.Sort(CompareByPosition);
                CutLayoutBuilder.Segment class2 = list[0];
                mergedCutLines.Add(class2);
                for (int i = 1; i < list.Count; i++)
                {
                    CutLayoutBuilder.Segment class3 = list[i];
                    if (!class2.MergeWith(class3))
                    {
                        class2 = class3;
                        mergedCutLines.Add(class2);
                    }
                }
                num = lines.GetCeiling(num + 1);
            }
        }
        // find and order guillotine cuts
        private void OrderCutLines()
        {
            // Cleared first so lines from the previous sheet are not carried over; with no lines
            // it stays empty and LinkCuts returns null.
            mergedCutLines.Clear();
            if (cutLines.Count == 0)
                return;

            BucketCutLines();
            MergeCutLines(horizontalLines);
            MergeCutLines(verticalLines);
            mergedCutLines.Sort(CompareForCutting);
        }

        private CutLineNode LinkCuts()
        {
            // Builds a single chain rather than a tree: each cut becomes the first child of the
            // one before, so the chain order is the cutting order from CompareForCutting.
            if (mergedCutLines.Count == 0)
            {
                return null;
            }
            Segment class2 = mergedCutLines[0];
            CutLineNode gclass = CreateCut(class2);
            CutLineNode gclass2 = gclass;
            for (int i = 1; i < mergedCutLines.Count; i++)
            {
                class2 = mergedCutLines[i];
                gclass2.SetFirstChild(CreateCut(class2));
                gclass2 = gclass2.GetFirstChild();
            }
            return gclass;
        }

        // places the children of a node
        private void PlaceChildren(LayoutNode node, int x, int y, int width, int height, bool horizontal)
        {
            // When horizontal, the right child starts past the node's right edge with the
            // orientation flipped, and the left child starts on top with the same orientation; for
            // a 40×20 node at (0,0) these are (40,0) vertical and (0,20) horizontal.
            if (node.GetRight() != null)
            {
                if (horizontal)
                {
                    PlaceNode(node.GetRight(), x + width, y, !horizontal);
                }
                else
                {
                    PlaceNode(node.GetRight(), x, y + height, !horizontal);
                }
            }
            if (node.GetLeft() != null)
            {
                if (horizontal)
                {
                    PlaceNode(node.GetLeft(), x, y + height, horizontal);
                    return;
                }
                PlaceNode(node.GetLeft(), x + width, y, horizontal);
            }
        }

        // places a node and its children
        private void PlaceNode(LayoutNode node, int x, int y, bool horizontal)
        {
            // Empty nodes carry no part and are emitted as cut-off waste of their own size.
            if (node.IsEmpty())
            {
                AddWastePiece((DualValueNode)(node), x, y);
                return;
            }
            int num = node.GetIndex();
            PlacementRectangle gclass = Rectangles[num];

            Piece gclass2 = (Piece)Parts.GetItem(num);
            // The piece is first reset to its RotationFlags baseline, then positioned, then
            // toggled again only if the node is marked, so its final rotation follows the layout.
            if (RotationFlags[num] != gclass2.IsRotated())
            {
                gclass2.ToggleRotation();
            }
            gclass2.SetX((double)x * Scale);
            gclass2.SetY((double)y * Scale);
            gclass2.SetSheetIndex(currentSheet + SheetOffset);

            if (node.IsMarked())
            {
                gclass2.ToggleRotation();
            }
            // Both the rectangle and the part are flagged, and placedCount grows by one for each
            // part node visited.
            gclass.isPlaced = true;
            gclass2.SetPlaced(true);
            placedCount++;

            // Edges are added in unscaled grid units; Scale is applied only when the cuts are
            // created.
            AddRectangleCutLines(x, y, gclass.width, gclass.height);
            PlaceChildren(node, x, y, gclass.width, gclass.height, horizontal);
        }

        /// <summary>
        /// Each CutNode places its chain at its own origin, then recurses into Beside and Below, so
        /// a null link ends that branch.
        /// </summary>
        private void PlaceTree(CutNode cutNode)
        {
            if (cutNode == null)
            {
                return;
            }
            PlaceNode(cutNode.Chain.Root, cutNode.X, cutNode.Y, cutNode.Chain.IsRow);
            PlaceTree(cutNode.Beside);
            PlaceTree(cutNode.Below);
        }

        // create waste shape
        private void AddWastePiece(DualValueNode node, int x, int y)
        {
            // Width comes from the first value and height from the second, both scaled; the id is
            // the list count after adding, so it is 1-based and keeps growing across sheets while
            // CutOffParts is not cleared.
            Piece gclass = new Piece(node.GetFirstValue() * Scale, node.GetSecondValue() * Scale); //width, height
            gclass.SetX((double)x * Scale); //x
            gclass.SetY((double)y * Scale); //y
            gclass.SetSheetIndex(currentSheet + SheetOffset);

            gclass.SetPlaced(true);
            CutOffParts.Add(gclass);
            gclass.SetId(CutOffParts.GetCount().ToString());
            // add in done
            AddRectangleCutLines(x, y, node.GetFirstValue(), node.GetSecondValue());
        }
        private CutLineNode CreateCut(Segment line)
        {
            // Converts grid endpoints to output coordinates; for example X1 = 10 with Scale 0.5
            // gives Start.X = 5.
            CutLineNode gclass = new CutLineNode();
            gclass.Start.X = (double)line.X1 * Scale;
            gclass.End.X = (double)line.X2 * Scale;
            gclass.Start.Y = (double)line.Y1 * Scale;
            gclass.End.Y = (double)line.Y2 * Scale;
            gclass.Type = CutType.Line;
            return gclass;
        }

        // aligns the rotation of every rectangle with its layout node
        private void AlignRotation(LayoutNode node)
        {
            // Rotates a rectangle only when its state differs from the node mark, so the widths
            // and heights used by the cost methods and PlaceNode match the layout; children are
            // visited only under non-empty nodes.
            if (node != null)
            {
                if (!node.IsEmpty())
                {
                    PlacementRectangle gclass = Rectangles[node.GetIndex()];
                    if (gclass.IsRotated() != node.IsMarked())
                    {
                        gclass.Rotate();
                    }

                    AlignRotation(node.GetRight());
                    AlignRotation(node.GetLeft());
                }
            }
        }
        // retrieves all sheet trees within a sheet
        private void AlignChain(NodeChain chain)
        {
            // Walks the Next list iteratively and descends into Nested chains recursively.
            while (chain != null)
            {
                AlignRotation(chain.Root);
                if (chain.Nested != null)
                {
                    AlignChain(chain.Nested);
                }
                chain = chain.Next;
            }
        }
        // traverses all sheet trees on sheets
        private void AlignAllSheets()
        {
            int i = 0;
            while (i < Chains.GetCount())
            {
                AlignChain(Chains.Get(i));
                i++;
            }
        }

        private void CountSheets()
        {
            sheetCount = Chains.GetCount();
        }
        // find guillotine cuts of on sheet
        private CutLineNode BuildSheetCuts(NodeChain chain)
        {
            // Clears the per-sheet line state before placement; PlaceTree must run before
            // OrderCutLines because placement is what fills cutLines.
            cutLines.Clear();
            cutLineKeys.Clear();
            CutNode cutNode = evaluator.Evaluate(chain, false, 0, 0, 0);

            PlaceTree(cutNode);
            OrderCutLines();
            return LinkCuts();
        }

        /// <summary>
        /// Check if any parts and sheets
        /// </summary>
        /// <returns>Error mesaage</returns>
        private string CheckInput()
        {
            // Returns an empty string when input is usable; Arrange treats anything else as an
            // error and stops.
            if (Parts.GetCount() == 0)
                return "Number of parts must be more than zero";
            if (Chains.GetCount() == 0)
                return "Number of sheet root nodes must be more than zero";

            return string.Empty;
        }

        /// <summary>
        /// Passed as the ChainOrderer callback; the flag picks the backward or forward link cost.
        /// </summary>
        private int GetChainCost(NodeChain chain, bool backward)
        {
            if (!backward)
            {
                return GetLinkForwardCost(chain);
            }
            return GetLinkBackwardCost(chain);
        }
        /// <summary>
        /// Places the parts on their sheets and builds the cut lines.
        /// </summary>
        /// <returns>Error message</returns>
        public string Arrange()
        {
            placedCount = 0;
            string result = CheckInput();
            if (result != string.Empty)
            {
                return result;
            }
            Segments.SetEnabled(false);
            // Rotation is aligned before any evaluation so chain costs and placement use the final
            // rectangle dimensions.
            AlignAllSheets();
            CountSheets();
            evaluator.Orderer = new ChainOrderer(GetChainCost);

            for (currentSheet = 0; currentSheet < sheetCount; currentSheet++)
            {
                // New cuts hang below the last node already in this sheet's segment, which is
                // found at SheetOffset plus the sheet number.
                CutLineNode sheetCut = Segments.GetSegment(SheetOffset + currentSheet);
                int i = currentSheet;
                // If the sheet has a node tree
                if (Chains.GetCount() > i)
                {
                    CutLineNode cuts = BuildSheetCuts(Chains.Get(i));
                    // add into solution
                    sheetCut.GetLast().SetFirstChild(cuts);
                }
            }

            // Empty string on success, matching CheckInput.
            return result;
        }
        /// <summary>
        /// Number of placed parts
        /// </summary>
        /// <returns></returns>
        public int GetPlacedCount()
        {
            return placedCount;
        }
    }
}
