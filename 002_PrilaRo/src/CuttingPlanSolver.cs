/*
 * Builds a guillotine cutting plan for one sheet of the given width and height. OnParametersSet
 * buckets the items by area, then BuildPlan runs up to three searches. Each search collects
 * candidate layouts as NodeChain trees, sorts them by measure and lets the BinPacker split them
 * into capacity-bounded groups. Each group becomes one entry of a ChainList, ranked by the share
 * of the sheet it covers. The recursive builders (ExtendChain, BuildStrip, FillRemainder,
 * FindBestSubChain) call each other with a growing depth and stop above GetIterationLimit().
 */
using System;
using System.Collections.Generic;

[System.Runtime.InteropServices.ComVisible(false)]
public class CuttingPlanSolver : GuillotinePacker
{
    /// <summary>
    /// Group solver used by AssignGroups; it receives a CapacitatedGroupSet through its groupSet
    /// field before each Solve call.
    /// </summary>
    private OptimizerBase optimizer = new BinPacker();
    /// <summary>
    /// Indexed by the value decoded from a negative node id; each slot holds the item carrying that
    /// encoded id, or -1 when there is none (filled in PrepareCandidates).
    /// </summary>
    private IntVector pairedItems = new IntVector();
    /// <summary>
    /// Items keyed by the product of their two weights, so BuildFromBuckets can visit the
    /// largest-area items first.
    /// </summary>
    protected BucketQueue candidateBuckets = new BucketQueue();
    /// <summary>
    /// Scratch list of items for the strip under construction. BuildSingleStrip and BuildStrips
    /// fill it, and BuildStrip reads it through CreateChain before any recursive call refills it.
    /// </summary>
    private IntVector stripItems = new IntVector();
    /// <summary>
    /// Result of the last OnParametersSet call, returned by GetBestSolution.
    /// </summary>
    private ChainList bestSolution = new ChainList();
    /// <summary>
    /// Permutation of chain indexes produced by SortChains and then applied to the chains and to
    /// both aux lists.
    /// </summary>
    private IntVector sortOrder = new IntVector();
    /// <summary>
    /// Item area at one third of the distinct areas in ascending order, or 0 when there are fewer
    /// than three distinct areas.
    /// </summary>
    private int areaThreshold;
    /// <summary>
    /// Width times height of the current sheet; the divisor for every utilization value and for
    /// CountFilledSheets.
    /// </summary>
    protected double SheetArea;

    /// <summary>
    /// Set by SortChains just before sorting so the CompareMeasures callback can read them; primary
    /// decides the order and secondary breaks ties.
    /// </summary>
    private IntVector primaryMeasures;
    private IntVector secondaryMeasures;

    /// <summary>
    /// Packs the sorted chains into groups whose total measure along the split axis fits within
    /// capacity. It returns the number of groups and writes one group index per chain into
    /// assignments. The measures come from auxListA or auxListB, so SortChains must already have
    /// put those lists in the same order as the chains.
    /// </summary>
    private int AssignGroups(int width, int height, bool vertical, IntVector assignments)
    {
        // Capacity is the width when the split is vertical and the height otherwise.
        int capacity = height;
        if (vertical)
        {
            capacity = width;
        }
        CapacitatedGroupSet groups = new CapacitatedGroupSet(capacity);
        for (int j = 0; j < auxListA.GetCount(); j++)
        {
            if (vertical)
            {
                groups.AppendItem(auxListA.Get(j));
            }
            else
            {
                groups.AppendItem(auxListB.Get(j));
            }
        }
        groups.SetMinimumGap(minimumGap);
        optimizer.groupSet = groups;
        // The solver runs between CapturePendingOrder and ApplyPendingOrder, so GetAssignment(k)
        // is read only after the pending order has been applied back to the items.
        groups.CapturePendingOrder();
        optimizer.Solve();
        groups.ApplyPendingOrder();
        assignments.SetCount(groups.GetItemCount());
        for (int k = 0; k < groups.GetItemCount(); k++)
        {
            assignments.Set(k, groups.GetAssignment(k));
        }
        return groups.GetGroupCount();
    }

    /// <summary>
    /// Sets each chain's utilization to its base cost divided by the sheet area; for example, a
    /// cost of 4500 on a 100 by 60 sheet gives 0.75.
    /// </summary>
    private void UpdateUtilization(ChainList chains)
    {
        chains.GetUtilization().SetCount(chains.GetCount());
        for (int i = 0; i < chains.GetCount(); i++)
        {
            chains.GetUtilization().SetValue(i, ComputeChainBaseCost(chains.Get(i)) / SheetArea);
        }
    }

    /// <summary>
    /// Walks the chain tree to the slot where a new chain can hang. A chain whose orientation
    /// differs from vertical is followed into Nested, and a chain that matches is followed along
    /// Next. The walk stops at the first chain whose link on that path is null.
    /// </summary>
    private NodeChain FindAttachPoint(NodeChain chain, bool vertical)
    {
        if (chain.IsRow != vertical)
        {
            if (chain.Nested == null)
            {
                return chain;
            }
            return FindAttachPoint(chain.Nested, vertical);
        }
        if (chain.Next == null)
        {
            return chain;
        }
        return FindAttachPoint(chain.Next, vertical);
    }

    /// <summary>
    /// Hangs chain at the end of target's tree in the position found by FindAttachPoint: after the
    /// last chain of a same-orientation run, or as (or after) the nested chain of a
    /// cross-orientation chain.
    /// </summary>
    private void AttachChain(NodeChain target, NodeChain chain, bool vertical)
    {
        NodeChain attachPoint = FindAttachPoint(target, vertical);
        if (attachPoint.IsRow == vertical)
        {
            attachPoint.Next = chain;
            return;
        }
        if (attachPoint.Nested != null)
        {
            attachPoint.Nested.GetLast().Next = chain;
            return;
        }
        attachPoint.Nested = chain;
    }

    /// <summary>
    /// Turns the group assignments into a ChainList with one head per group and attaches later
    /// chains of the same group to that head. It then ranks the groups by utilization, keeps at
    /// most maxLeftCount of them and trims trailing entries whose utilization is below ratio.
    /// Finally it records how many distinct layouts remain.
    /// </summary>
    private ChainList BuildChainList(List<NodeChain> chains, IntVector assignments, bool vertical)
    {
        ChainList result = new ChainList();
        for (int i = 0; i < chains.Count; i++)
        {
            int group = assignments.Get(i);
            NodeChain chain = chains[i];
            // Resizes the list to group + 1 slots before Get(group) is read, because group indexes
            // can arrive out of order; for example, assignments 0, 2, 1 grow the list to 1 and
            // then to 3.
            if (result.GetCount() <= group)
            {
                result.TruncateTo(group + 1);
            }
            if (result.Get(group) == null)
            {
                result.SetHead(group, chain);
            }
            else
            {
                AttachChain(result.Get(group), chain, vertical);
            }
        }
        UpdateUtilization(result);
        result.SortByUtilization();
        if (result.GetCount() > maxLeftCount)
        {
            result.TruncateTo(maxLeftCount);
        }
        // Walking from the end, each entry below ratio drops one element from the tail of the
        // list.
        for (int l = result.GetCount() - 1; l >= 0; l--)
        {
            if (result.GetUtilization().GetValue(l) < ratio)
            {
                ChainList list = result;
                list.TruncateTo(list.GetCount() - 1);
            }
        }
        // The count of distinct layout signatures is stored on the list and compared by
        // ChooseBetterList when CanSkipNode() is true.
        result.sampleCount = CountDistinctLayouts(result);
        return result;
    }

    /// <summary>
    /// Rebuilds the search state for a new sheet: it resets the pairing table, pairs items that
    /// carry negative node ids and buckets every item by weightA * weightB. It then derives
    /// areaThreshold from the sorted distinct areas and ends by calling the OnSearchPrepared hook.
    /// </summary>
    private void PrepareCandidates()
    {
        candidateBuckets.Clear();
        pairedItems.SetCount(maxIndex + 1);
        int index = 0;
        int value;
        while (index < pairedItems.GetCount())
        {
            pairedItems.Set(index, -1);
            index++;
        }
        int item = 0;
        while (item < nodeIds.GetCount())
        {
            value = nodeIds.Get(item);
            // A negative id encodes an index as -1 - id; for example, id -3 decodes to 2, so
            // pairedItems[2] becomes this item when validIndices[2] is set.
            if (value < 0)
            {
                value = -1 - value;
                if (validIndices[value])
                {
                    pairedItems.Set(value, item);
                }
            }
            candidateBuckets.AddWithCount(weightsA.Get(item) * weightsB.Get(item), item);
            item++;
        }
        IntVector areas = new IntVector();
        // Lists the distinct bucket keys in ascending order: start at the minimum and then keep
        // asking for the smallest key at least one above the current one, until the sentinel comes
        // back.
        int area = candidateBuckets.GetMin(out value);
        while (!SortedMultiSet<int>.IsSentinelInt(area))
        {
            areas.Add(area);
            area = candidateBuckets.GetCeiling(area + 1);
        }
        // With areas 4, 6, 9, 12, 20 the index is 5 / 3 = 1, so areaThreshold becomes 6.
        if (areas.GetCount() > 2)
        {
            value = areas.GetCount() / 3;
            areaThreshold = areas.Get(value);
        }
        else
        {
            areaThreshold = 0;
        }
        OnSearchPrepared();
    }

    /// <summary>
    /// Hook called at the end of PrepareCandidates; it does nothing here and can be overridden by
    /// subclasses.
    /// </summary>
    protected virtual void OnSearchPrepared()
    {
    }

    /// <summary>
    /// Picks the chain with the higher score, and a null chain always loses to the other one.
    /// Scores equal within MathUtil.AlmostEquals go to the chain with fewer nodes, and if the node
    /// counts are also equal the first chain wins.
    /// </summary>
    private NodeChain ChooseBetter(NodeChain first, NodeChain second, double firstScore, double secondScore)
    {
        if (first == null)
        {
            return second;
        }
        if (second == null)
        {
            return first;
        }
        if (MathUtil.AlmostEquals(firstScore, secondScore))
        {
            if (first.CountNodes() > second.CountNodes())
            {
                return second;
            }
            return first;
        }
        else
        {
            if (firstScore > secondScore)
            {
                return first;
            }
            return second;
        }
    }

    /// <summary>
    /// Builds one strip from stripItems across a span of the given length and fills the free area
    /// beside it recursively. The score returned is the strip's base cost over its own area (strip
    /// thickness times length). A strip that is not last consumes its thickness from remaining. The
    /// last strip takes whatever remains and competes as a whole against extensions in both
    /// orientations.
    /// </summary>
    private NodeChain BuildStrip(int depth, int length, bool vertical, bool isLast, ref int remaining, out double score)
    {
        score = 0.0;
        if (depth > GetIterationLimit())
        {
            return null;
        }
        // The chain is created across the opposite axis; strips that are not last have their root
        // children swapped and are reoriented to vertical so they stack along the split.
        NodeChain chain = CreateChain(stripItems, !vertical);
        if (!isLast)
        {
            chain.Root.SwapChildren();
            chain.IsRow = vertical;
        }
        SetChainFlags(chain, false);
        int sideB = SumSideB(chain, true);
        int sideA = SumSideA(chain, true);
        int width;
        int height;
        if (vertical)
        {
            if (isLast)
            {
                width = remaining;
            }
            else
            {
                // For example, with remaining 100 and a strip width of 30, this strip spans width
                // 30 and leaves 70 for the next strips.
                width = sideB;
                remaining -= sideB;
            }
            // The height left over beyond the strip's summed side A is where nested chains can be
            // placed.
            height = length - sideA;
        }
        else
        {
            width = length - sideB;
            if (isLast)
            {
                height = remaining;
            }
            else
            {
                height = sideA;
                remaining -= sideA;
            }
        }
        double verticalScore = 0.0;
        double horizontalScore = 0.0;
        // The last strip below the depth limit is extended from clones in both orientations, and
        // the better result replaces the whole chain. Otherwise a fresh chain is built for the
        // leftover area and hung under Nested.
        if (isLast && (depth < GetIterationLimit()))
        {
            NodeChain horizontalChain = ExtendChain(chain.Clone(), depth + 1, width, height, 0, false, out horizontalScore);
            // Flags are cleared again between the two trials, so the vertical trial starts from
            // the same flag state as the horizontal one.
            SetChainFlags(chain, false);
            NodeChain verticalChain = ExtendChain(chain.Clone(), depth + 1, width, height, 0, true, out verticalScore);
            chain = ChooseBetter(horizontalChain, verticalChain, horizontalScore, verticalScore);
        }
        else
        {
            NodeChain horizontalChain = ExtendChain(null, depth + 1, width, height, 0, false, out horizontalScore);
            NodeChain verticalChain = ExtendChain(null, depth + 1, width, height, 0, true, out verticalScore);
            chain.Nested = ChooseBetter(horizontalChain, verticalChain, horizontalScore, verticalScore);
        }
        if (vertical)
        {
            // For example, with sideB 20, length 100 and base cost 1500, the score is 1500 / 2000
            // = 0.75.
            score = ComputeChainBaseCost(chain) / (((double)sideB) * length);
        }
        else
        {
            score = ComputeChainBaseCost(chain) / (((double)sideA) * length);
        }
        SetChainFlags(chain, true);
        return chain;
    }

    /// <summary>
    /// Builds a strip holding only the given item, spanning the height for a vertical split or the
    /// width otherwise, with no remaining budget since it is not treated as the last strip.
    /// </summary>
    private NodeChain BuildSingleStrip(int item, int depth, int width, int height, bool vertical, out double score)
    {
        stripItems.SetCount(0);
        stripItems.Add(item);
        int remaining = 0;
        int length = vertical ? height : width;
        return BuildStrip(depth, length, vertical, false, ref remaining, out score);
    }

    /// <summary>
    /// Orders items by their chosen weight (A or B). It sorts the weight values together with an
    /// index permutation in itemSizes and then applies that same permutation to items. It reuses
    /// the inherited candidates and itemSizes lists as scratch.
    /// </summary>
    private void SortByWeight(IntVector items, int limit, bool useWeightA)
    {
        SetFlags(items, false);
        candidates.SetCount(items.GetCount());
        itemSizes.SetCount(items.GetCount());
        for (int i = 0; i < items.GetCount(); i++)
        {
            candidates.Set(i, useWeightA ? GetWeightA(items.Get(i)) : GetWeightB(items.Get(i)));
            itemSizes.Set(i, i);
        }
        candidates.SortByIndexesRange(itemSizes, false);
        items.ReorderByIndexes(itemSizes);
    }

    /// <summary>
    /// Tries a sub-chain for the given area in both orientations and returns the better one only
    /// when it beats bestScore, which is updated through ref. Repeated calls therefore keep only
    /// strict improvements; otherwise it returns null. Near-equal scores pick the chain with fewer
    /// nodes, and the vertical one on a node-count tie.
    /// </summary>
    private NodeChain FindBestSubChain(int depth, int height, int width, int fixedSize, ref double bestScore)
    {
        if (depth > GetIterationLimit())
        {
            return null;
        }
        NodeChain best = null;
        double verticalScore;
        double horizontalScore;
        NodeChain verticalChain = ExtendChain(null, depth, width, height, fixedSize, true, out verticalScore);
        NodeChain horizontalChain = ExtendChain(null, depth, width, height, fixedSize, false, out horizontalScore);
        if (MathUtil.AlmostEquals(verticalScore, horizontalScore) && (verticalScore > bestScore))
        {
            if (verticalChain.CountNodes() > horizontalChain.CountNodes())
            {
                best = horizontalChain;
            }
            else
            {
                best = verticalChain;
            }
            bestScore = verticalScore;
        }
        else if ((verticalScore > horizontalScore) && (verticalScore > bestScore))
        {
            best = verticalChain;
            bestScore = verticalScore;
        }
        else if ((horizontalScore > verticalScore) && (horizontalScore > bestScore))
        {
            best = horizontalChain;
            bestScore = horizontalScore;
        }
        return best;
    }

    /// <summary>
    /// Records each chain in the Next run: its summed side A for a row chain, or its summed side B
    /// otherwise. This is the extent each strip takes up across the split.
    /// </summary>
    private void CollectSideLengths(NodeChain chain, IntVector lengths)
    {
        bool vertical = chain.IsRow;
        lengths.SetCount(0);
        while (chain != null)
        {
            lengths.Add(vertical ? SumSideA(chain, true) : SumSideB(chain, true));
            chain = chain.Next;
        }
    }

    /// <summary>
    /// Gives the space a strip occupies before the free area beside it starts. The last strip
    /// returns its own length. Any other strip adds minimumGap unless the difference to the next
    /// strip is an allowed gap. For example, lengths 10 and 8 with a disallowed delta of 2 give 10
    /// + minimumGap.
    /// </summary>
    private int GetOffset(IntVector lengths, int index)
    {
        if (index == lengths.GetCount() - 1)
        {
            return lengths.Get(index);
        }
        int delta = lengths.Get(index) - lengths.Get(index + 1);
        if (IsAllowedGap(delta))
        {
            return lengths.Get(index);
        }
        return lengths.Get(index) + minimumGap;
    }

    /// <summary>
    /// For each strip in chain's Next run, computes the free rectangle beside it and searches it
    /// with FindBestSubChain. The single best-scoring sub-chain found is hung under its host
    /// strip's Nested. It does nothing past the depth limit or when either side is below
    /// minLevelCount.
    /// </summary>
    private void FillRemainder(NodeChain chain, int depth, int width, int height)
    {
        if ((depth <= GetIterationLimit()) && (width >= minLevelCount) && (height >= minLevelCount))
        {
            NodeChain current = chain;
            NodeChain bestSubChain = null;
            int sideB = 0;
            int sideA = 0;
            bool vertical = chain.IsRow;
            // remaining is the span not yet passed along the run; each strip's free area reaches
            // from its own start to the far edge, so it shrinks as the walk advances.
            int remaining = vertical ? width : height;
            double bestScore = 0.0;
            NodeChain bestHost = null;
            IntVector lengths = new IntVector();
            CollectSideLengths(chain, lengths);
            int index = 0;
            while (current != null)
            {
                int offset = GetOffset(lengths, index);
                int subHeight;
                int subWidth;
                if (vertical)
                {
                    subHeight = height - offset;
                    subWidth = remaining;
                    sideB = SumSideB(current, true);
                    remaining -= sideB;
                }
                else
                {
                    subHeight = remaining;
                    subWidth = width - offset;
                    sideA = SumSideA(current, true);
                    remaining -= sideA;
                }
                // Because bestScore is shared across all strips, a later strip replaces the
                // earlier host only with a strictly better score.
                NodeChain candidate = FindBestSubChain(depth, subHeight, subWidth, vertical ? sideB : sideA, ref bestScore);
                if (candidate != null)
                {
                    bestSubChain = candidate;
                    bestHost = current;
                }
                current = current.Next;
                index++;
            }
            if (bestSubChain != null)
            {
                bestHost.Nested = bestSubChain;
                // Flags of the kept sub-chain are cleared; sub-chains that were not kept are
                // simply dropped.
                SetChainFlags(bestSubChain, false);
            }
        }
    }

    /// <summary>
    /// Appends chain at the end of target's tree, following Nested across orientation changes and
    /// Next along matching orientation until a null link is found.
    /// </summary>
    private void AppendChain(NodeChain target, NodeChain chain)
    {
        if (target.IsRow != chain.IsRow)
        {
            if (target.Nested != null)
            {
                AppendChain(target.Nested, chain);
            }
            else
            {
                target.Nested = chain;
            }
        }
        else if (target.Next != null)
        {
            AppendChain(target.Next, chain);
        }
        else
        {
            target.Next = chain;
        }
    }

    /// <summary>
    /// Builds the best new chain for a width by height area and merges it with an existing chain
    /// when one is given. The new chain is split, and FillRemainder fills its leftover space. The
    /// score is the merged chain's base cost over the grown area minus the existing chain's base
    /// cost. It is 1.0 when activeCount is 0, and 0 with a null result past the depth limit.
    /// </summary>
    private NodeChain ExtendChain(NodeChain existing, int depth, int width, int height, int fixedSize, bool vertical, out double score)
    {
        score = 0.0;
        if (depth > GetIterationLimit())
        {
            return null;
        }
        double existingCost = (existing != null) ? ComputeChainBaseCost(existing) : 0.0;
        // When a side is zero nothing can be added, so the existing chain is returned with its own
        // cost as the score.
        if ((existing != null) && ((width == 0) || (height == 0)))
        {
            score = existingCost;
            return existing;
        }
        // The last argument tells BuildBestChain that this call is exactly at the depth limit.
        NodeChain chain = BuildBestChain(width, height, fixedSize, vertical, (depth == GetIterationLimit()));
        if (chain != null)
        {
            // An existing chain of the same orientation is linked after the new run before
            // splitting, and the area grows by its extent so the score covers both.
            if ((existing != null) && (existing.IsRow == vertical))
            {
                if (vertical)
                {
                    width += SumSideB(existing, true);
                }
                else
                {
                    height += SumSideA(existing, true);
                }
                if (chain.Next != null)
                {
                    chain.Next.GetLast().Next = existing;
                }
                else
                {
                    chain.Next = existing;
                }
            }
            chain = SplitChain(chain, vertical);
            FillRemainder(chain, depth + 1, width, height);
            // An existing chain of the other orientation is attached only after FillRemainder, so
            // the remainder search uses the new chain's own area.
            if ((existing != null) && (existing.IsRow != vertical))
            {
                if (vertical)
                {
                    height += SumSideA(existing, true);
                }
                else
                {
                    width += SumSideB(existing, true);
                }
                AppendChain(chain, existing);
            }
        }
        else
        {
            chain = existing;
        }
        if (chain != null)
        {
            if (activeCount > 0)
            {
                score = (ComputeChainBaseCost(chain) / ((width) * ((double)height))) - existingCost;
            }
            else
            {
                score = 1.0;
            }
            SetChainFlags(chain, true);
        }
        return chain;
    }

    /// <summary>
    /// Cuts items into consecutive strips using groupSizes as the item count per strip, and links
    /// them in one Next run. The last group is built as the last strip and takes the space left
    /// after the earlier strips. The score is the run's base cost over width times height.
    /// </summary>
    private NodeChain BuildStrips(IntVector items, IntVector groupSizes, int depth, int width, int height, bool vertical, out double score)
    {
        NodeChain result = null;
        score = 0.0;
        int position = 0;
        int remaining = vertical ? width : height;
        for (int i = 0; i < groupSizes.GetCount(); i++)
        {
            stripItems.SetCount(0);
            int count = groupSizes.Get(i);
            while (count > 0)
            {
                stripItems.Add(items.Get(position));
                count--;
                position++;
            }
            double stripScore;
            NodeChain strip = BuildStrip(depth, vertical ? height : width, vertical, i == (groupSizes.GetCount() - 1), ref remaining, out stripScore);
            SetChainFlags(strip, false);
            if (result == null)
            {
                result = strip;
                continue;
            }
            result.GetLast().Next = strip;
        }
        double area = ((double)width) * ((double)height);
        score = ComputeChainBaseCost(result) / area;
        return result;
    }

    /// <summary>
    /// Builds a layout around a seed item. For a vertical split the seed reduces the free width by
    /// its weight A and fixes the free height to its weight B; a horizontal split mirrors this.
    /// Other candidates that fit that space are selected and sorted, and the seed goes first. A
    /// negative item means no seed and the full area is used. It returns null when nothing is
    /// selected.
    /// </summary>
    private NodeChain BuildFromItem(int item, int depth, int width, int height, bool vertical, bool alternate, out double score)
    {
        score = 0.0;
        int availableWidth = width;
        int availableHeight = height;
        if (item >= 0)
        {
            if (vertical)
            {
                availableWidth -= GetWeightA(item);
                availableHeight = GetWeightB(item);
            }
            else
            {
                availableWidth = GetWeightA(item);
                availableHeight -= GetWeightB(item);
            }
            // The seed's flag is cleared before filtering candidates for the free space.
            SetFlag(item, false);
        }
        FilterCandidates(availableWidth, availableHeight, 0, !vertical, false);
        CopyWeights(candidates, !vertical, itemSizes);
        IntVector selected;
        int first;
        int second;
        // alternate is passed to TrySelectChain, so TryBuild can compare two selections for the
        // same seed.
        if (TrySelectChain(candidates, vertical ? availableWidth : availableHeight, !vertical, alternate, out selected, out first, out second))
        {
            SortByWeight(selected, vertical ? availableHeight : availableWidth, !vertical);
        }
        else
        {
            selected = new IntVector();
        }
        if (item >= 0)
        {
            selected.Insert(0, item);
        }
        if (selected.GetCount() > 0)
        {
            return GroupAndBuild(selected, depth, width, height, vertical, out score);
        }
        return null;
    }

    /// <summary>
    /// Splits items into runs of equal weight along the other axis, and each run becomes one strip.
    /// For example, weights 30, 30, 20 give group sizes 2 and 1. At the depth limit every item gets
    /// its own strip.
    /// </summary>
    private NodeChain GroupAndBuild(IntVector items, int depth, int width, int height, bool vertical, out double score)
    {
        int index = 0;
        IntVector groupSizes = new IntVector();
        while (index < items.GetCount())
        {
            int count = 0;
            int first = items.Get(index);
            int weight = GetOtherWeight(first, vertical);
            if (depth < GetIterationLimit())
            {
                while (index < items.GetCount())
                {
                    if (GetOtherWeight(items.Get(index), vertical) != weight)
                    {
                        break;
                    }
                    count++;
                    index++;
                }
            }
            else
            {
                count++;
                index++;
            }
            groupSizes.Add(count);
        }
        return BuildStrips(items, groupSizes, depth, width, height, vertical, out score);
    }

    /// <summary>
    /// Builds a chain for one item: with fullSearch it compares the two TrySelectChain variants of
    /// BuildFromItem, and otherwise it builds a single-item strip. It returns false with a score of
    /// 0 when no chain results.
    /// </summary>
    private bool TryBuild(int item, int depth, int width, int height, bool fullSearch, bool vertical, out NodeChain chain, out double score)
    {
        double firstScore = 0.0;
        double secondScore = 0.0;
        if (fullSearch)
        {
            NodeChain firstChain = BuildFromItem(item, depth, width, height, vertical, false, out firstScore);
            SetChainFlags(firstChain, true);
            NodeChain secondChain = BuildFromItem(item, depth, width, height, vertical, true, out secondScore);
            SetChainFlags(secondChain, true);
            chain = ChooseBetter(firstChain, secondChain, firstScore, secondScore);
            // The score must match the chain ChooseBetter returned, which is why it is picked by
            // reference comparison.
            score = (chain == firstChain) ? firstScore : secondScore;
        }
        else
        {
            chain = BuildSingleStrip(item, depth, width, height, vertical, out score);
        }
        if (chain == null)
        {
            score = 0.0;
            return false;
        }
        SetChainFlags(chain, true);
        return true;
    }

    /// <summary>
    /// Records two measures per chain: ChainMeasure(true) goes to auxListB and ChainMeasure(false)
    /// to auxListA, at the same index as the chain in chains.
    /// </summary>
    private void CollectMeasures(List<NodeChain> chains, int width, int height)
    {
        auxListB.Clear();
        auxListA.Clear();
        for (int i = 0; i < chains.Count; i++)
        {
            NodeChain chain = chains[i];
            int measureA = ChainMeasure(chain, true);
            if (measureA > height)
            {
                measureA = ChainMeasure(chain, true);
            }
            auxListB.Add(measureA);
            int measureB = ChainMeasure(chain, false);
            if (measureB > width)
            {
                measureB = ChainMeasure(chain, false);
            }
            auxListA.Add(measureB);
        }
    }

    /// <summary>
    /// Adds chain and then copies from CloneChain until it returns null, so one layout can be
    /// reused while items allow it. When collect is true, at most maxRightCount copies go into
    /// chains and the count reached is returned. When collect is false nothing is added and 1 is
    /// returned.
    /// </summary>
    private int ExpandChain(NodeChain chain, List<NodeChain> chains, bool collect)
    {
        int count = 1;
        if (collect)
        {
            chains.Add(chain);
        }
        SetChainFlags(chain, false);
        for (NodeChain copy = CloneChain(chain); copy != null; copy = CloneChain(chain))
        {
            if (collect)
            {
                if (count >= maxRightCount)
                {
                    break;
                }
                chains.Add(copy);
                count++;
            }
            SetChainFlags(copy, false);
        }
        return count;
    }

    private void SetChainsFlags(List<NodeChain> chains, bool value)
    {
        for (int i = 0; i < chains.Count; i++)
        {
            NodeChain chain = chains[i];
            SetChainFlags(chain, value);
        }
    }

    /// <summary>
    /// Builds a chain for item and, when tryPair is set and the item's node id is non-negative,
    /// also for the item paired with that id in pairedItems if it fits. The higher score wins, and
    /// a tie keeps the item's own chain. CanSkipNode() forces a full search.
    /// </summary>
    private NodeChain BuildForItem(int item, int depth, int width, int height, bool tryPair, bool fullSearch, bool vertical, out double score)
    {
        NodeChain chain = null;
        NodeChain pairChain = null;
        double chainScore = 0.0;
        double pairScore = 0.0;
        if (CanSkipNode())
        {
            fullSearch = true;
        }
        TryBuild(item, depth, width, height, fullSearch, vertical, out chain, out chainScore);
        if (tryPair)
        {
            int index = nodeIds.Get(item);
            if (index >= 0)
            {
                int pair = pairedItems.Get(index);
                if ((pair != -1) && IsCompatibleAt(pair, width, height, vertical))
                {
                    TryBuild(pair, depth, width, height, fullSearch, vertical, out pairChain, out pairScore);
                }
            }
        }
        if (chainScore >= pairScore)
        {
            score = chainScore;
            return chain;
        }
        score = pairScore;
        return pairChain;
    }

    protected virtual BucketQueue GetCandidateBuckets()
    {
        return candidateBuckets;
    }

    /// <summary>
    /// Visits bucket keys from the largest area downward and builds from the first item that is
    /// enabled and fits the area, returning at once. It returns null when no item in any bucket
    /// qualifies.
    /// </summary>
    private NodeChain BuildFromBuckets(int depth, int width, int height, bool tryPair, bool fullSearch, bool vertical, out double score)
    {
        BucketQueue buckets = GetCandidateBuckets();
        score = 0.0;
        IntVector tried = new IntVector();
        int item;
        int key = buckets.GetMax(out item);
        while (!SortedMultiSet<int>.IsSentinelInt(key))
        {
            IntVector bucket = buckets.FindCounts(key);
            for (int i = 0; i < bucket.GetCount(); i++)
            {
                item = bucket.Get(i);
                if ((IsEnabledDefault(item) && IsCompatibleAt(item, width, height, vertical)))
                {
                    tried.Add(item);
                    return BuildForItem(item, depth, width, height, tryPair, fullSearch, vertical, out score);
                }
            }
            // Moves to the largest key below the current one; the sentinel ends the scan.
            key = buckets.GetFloorWithCount(key - 1, out item);
        }
        return null;
    }

    /// <summary>
    /// Repeatedly builds a chain from the remaining items and adds it and its clones to chains. It
    /// stops when no items are active, when no chain results, or when the score falls below ratio.
    /// A full search also stops when chains reaches maxLeftCount, and a bucket search once the
    /// chains' total cost fills maxLeftCount sheets. It returns the number of chains built, not
    /// counting clones.
    /// </summary>
    private int CollectChains(int depth, int width, int height, bool fullSearch, bool vertical, List<NodeChain> chains)
    {
        double score = 0.0;
        int count = 0;
        while (activeCount > 0)
        {
            NodeChain chain;
            if (!fullSearch)
            {
                chain = BuildFromBuckets(depth, width, height, true, fullSearch, vertical, out score);
            }
            else
            {
                chain = BuildForItem(-1, depth, width, height, false, fullSearch, vertical, out score);
            }
            if ((chain == null) || (score < ratio))
            {
                break;
            }
            ExpandChain(chain, chains, true);
            count++;
            if (fullSearch)
            {
                if (chains.Count == maxLeftCount)
                {
                    break;
                }
                continue;
            }
            if (CountFilledSheets(chains) >= maxLeftCount)
            {
                break;
            }
        }
        return count;
    }

    /// <summary>
    /// Writes a node as "sideBCount:sideACount;" (skipped for empty nodes) and then visits the
    /// right subtree before the left one, so equal layouts produce equal strings.
    /// </summary>
    private void AppendNodeSignature(System.Text.StringBuilder builder, LayoutNode node)
    {
        if (!node.IsEmpty())
        {
            builder.Append(string.Format("{0}:{1};", GetSideBCount(node), GetSideACount(node)));
        }
        if (node.GetRight() != null)
        {
            AppendNodeSignature(builder, node.GetRight());
        }
        if (node.GetLeft() != null)
        {
            AppendNodeSignature(builder, node.GetLeft());
        }
    }

    /// <summary>
    /// Writes every chain in the Next run, with each one's nested chains written right after its
    /// own root.
    /// </summary>
    private void AppendChainSignature(System.Text.StringBuilder builder, NodeChain chain)
    {
        while (chain != null)
        {
            AppendNodeSignature(builder, chain.Root);
            if (chain.Nested != null)
            {
                AppendChainSignature(builder, chain.Nested);
            }
            chain = chain.Next;
        }
    }

    /// <summary>
    /// Counts chain layouts whose signatures differ. The builder is cleared per entry so each
    /// signature starts empty.
    /// </summary>
    private int CountDistinctLayouts(ChainList chains)
    {
        Dictionary<string, int> seen = new Dictionary<string, int>();
        System.Text.StringBuilder builder = new System.Text.StringBuilder();
        int count = 0;
        for (int i = 0; i < chains.GetCount(); i++)
        {
            builder.Length = 0;
            AppendChainSignature(builder, chains.Get(i));
            string signature = builder.ToString();
            if (!seen.ContainsKey(signature))
            {
                seen[signature] = i;
                count++;
            }
        }
        return count;
    }

    /// <summary>
    /// Comparer over chain indexes: a larger primary measure sorts first, and a larger secondary
    /// measure breaks ties. Equal measures compare as 0.
    /// </summary>
    private int CompareMeasures(int first, int second)
    {
        first = sortOrder.Get(first);
        second = sortOrder.Get(second);
        int result = Math.Sign(primaryMeasures.Get(second) - primaryMeasures.Get(first));
        if (result == 0)
        {
            result = Math.Sign(secondaryMeasures.Get(second) - secondaryMeasures.Get(first));
        }
        return result;
    }

    /// <summary>
    /// Sorts chains by the two measure lists and applies the same permutation to auxListA and
    /// auxListB. This keeps each chain aligned with its measures for AssignGroups.
    /// </summary>
    private void SortChains(List<NodeChain> chains, IntVector primary, IntVector secondary)
    {
        sortOrder.SetIdentity(primary.GetCount());
        primaryMeasures = primary;
        secondaryMeasures = secondary;
        sortOrder.SortWithComparer(CompareMeasures);
        NodeChain[] sorted = new NodeChain[chains.Count];
        for (int i = 0; i < sortOrder.GetCount(); i++)
        {
            sorted[i] = chains[sortOrder.Get(i)];
        }
        for (int j = 0; j < sortOrder.GetCount(); j++)
        {
            chains[j] = sorted[j];
        }
        auxListA.ReorderByIndexes(sortOrder);
        auxListB.ReorderByIndexes(sortOrder);
    }

    /// <summary>
    /// Runs one full search. It collects chains, measures and sorts them, sets all their flags and
    /// groups them. It returns true only when at least one chain was collected and at least one
    /// group was formed.
    /// </summary>
    private bool TryBuildPlan(int width, int height, bool fullSearch, bool useFlagged, bool vertical, List<NodeChain> chains, IntVector assignments)
    {
        useFlaggedNodes = useFlagged;
        chains.Clear();
        CollectChains(1, width, height, fullSearch, vertical, chains);
        if (chains.Count == 0)
        {
            return false;
        }
        CollectMeasures(chains, width, height);
        // The measure along the split axis decides the order, and the other measure breaks ties.
        SortChains(chains, vertical ? auxListB : auxListA, vertical ? auxListA : auxListB);
        SetChainsFlags(chains, true);
        return AssignGroups(width, height, vertical, assignments) > 0;
    }

    /// <summary>
    /// Scores a plan either as the average utilization of every entry except the last, or, with
    /// useLast, as 1 over the last entry's utilization. For example, utilizations 0.9, 0.8, 0.5
    /// give (0.9 + 0.8) / 2 = 0.85, or 1 / 0.5 = 2.
    /// </summary>
    private double ScoreChainList(ChainList chains, bool useLast)
    {
        double score = 0.0;
        if (useLast)
        {
            score = 1.0 / chains.GetUtilization().GetValue(chains.GetCount() - 1);
        }
        else
        {
            for (int i = 0; i < (chains.GetUtilization().GetCount() - 1); i++)
            {
                score += chains.GetUtilization().GetValue(i);
            }
            score /= Math.Max(1, chains.GetUtilization().GetCount() - 1);
        }
        return score;
    }

    /// <summary>
    /// Picks between two plans. A null plan loses, and an empty one loses to the other. When
    /// CanSkipNode() is true, the plan with fewer distinct layouts wins and a tie goes to second.
    /// Otherwise the higher average utilization wins, with near-equal averages decided by the
    /// last-entry score. Equal final scores go to second.
    /// </summary>
    private ChainList ChooseBetterList(ChainList first, ChainList second)
    {
        if ((first != null) && (second != null))
        {
            if (first.GetCount() == 0)
            {
                return second;
            }
            if (second.GetCount() == 0)
            {
                return first;
            }
            if (CanSkipNode())
            {
                if (first.sampleCount >= second.sampleCount)
                {
                    return second;
                }
                return first;
            }
            double firstScore = ScoreChainList(first, false);
            double secondScore = ScoreChainList(second, false);
            if (MathUtil.AlmostEquals(firstScore, secondScore))
            {
                firstScore = ScoreChainList(first, true);
                secondScore = ScoreChainList(second, true);
            }
            if (firstScore > secondScore)
            {
                return first;
            }
            return second;
        }
        if (first == null)
        {
            return second;
        }
        return first;
    }

    /// <summary>
    /// Builds up to three candidate plans and keeps the best. The flagged and plain full searches
    /// run only when GetIterationLimit() exceeds 2, and the quick bucket search only when
    /// CanSkipNode() is false. The winner has its utilization recomputed and its entries re-sorted
    /// before it is returned; it is null when no search produced a plan.
    /// </summary>
    private ChainList BuildPlan(int width, int height, bool vertical)
    {
        List<NodeChain> flaggedChains = new List<NodeChain>();
        IntVector flaggedAssignments = new IntVector();
        List<NodeChain> plainChains = new List<NodeChain>();
        IntVector plainAssignments = new IntVector();
        ChainList flaggedPlan = null;
        ChainList plainPlan = null;
        if (GetIterationLimit() > 2)
        {
            if (TryBuildPlan(width, height, !CanSkipNode(), true, vertical, flaggedChains, flaggedAssignments))
            {
                flaggedPlan = BuildChainList(flaggedChains, flaggedAssignments, vertical);
            }
            if (TryBuildPlan(width, height, !CanSkipNode(), false, vertical, plainChains, plainAssignments))
            {
                plainPlan = BuildChainList(plainChains, plainAssignments, vertical);
            }
        }
        List<NodeChain> quickChains = new List<NodeChain>();
        IntVector quickAssignments = new IntVector();
        ChainList quickPlan = null;
        if (!CanSkipNode() && TryBuildPlan(width, height, false, false, vertical, quickChains, quickAssignments))
        {
            quickPlan = BuildChainList(quickChains, quickAssignments, vertical);
        }
        ChainList best = ChooseBetterList(ChooseBetterList(flaggedPlan, plainPlan), quickPlan);
        if (best == null)
        {
            return null;
        }
        UpdateUtilization(best);
        best.SortByUtilization();
        return best;
    }

    /// <summary>
    /// Counts whole sheets covered by the chains' total base cost; for example, a total of 250 on a
    /// sheet of area 100 gives 2.
    /// </summary>
    private int CountFilledSheets(List<NodeChain> chains)
    {
        double total = 0.0;
        for (int i = 0; i < chains.Count; i++)
        {
            total += ComputeChainBaseCost(chains[i]);
        }
        return (int)Math.Floor((double)(total / SheetArea));
    }

    /// <summary>
    /// Entry point for a new sheet size. It sets SheetArea first because utilization and sheet
    /// counts divide by it, and resets the candidates before any search reads the buckets. It then
    /// builds a plan and merges it into bestSolution.
    /// </summary>
    protected override void OnParametersSet(int width, int height)
    {
        SheetArea = ((double)width) * height;
        PrepareCandidates();
        bestSolution.Clear();
        bool fitsWidth = allowReverse && (minimumGap < width);
        bool fitsHeight = allowMerge && (minimumGap < height);
        // When both directions are allowed, useOrdering chooses the split orientation; otherwise
        // the split is vertical exactly when the width allows it.
        ChainList plan = (fitsWidth && fitsHeight) ? BuildPlan(width, height, useOrdering) : BuildPlan(width, height, fitsWidth);
        if (plan != null)
        {
            bestSolution.Merge(plan, true);
            NotifyChains(bestSolution, width, height);
        }
    }

    /// <summary>
    /// Returns the plan held from the last OnParametersSet call; it is empty when no plan was
    /// found.
    /// </summary>
    public ChainList GetBestSolution()
    {
        return bestSolution;
    }

}
