/*
 * Packs items, each with two integer weights and a node id, into chains of layout nodes that fit
 * two size limits, and holds the shared bookkeeping for derived solvers. Configure stores the
 * limits and runs Prepare, which indexes node ids, drops repeated square items and fills the
 * weight-keyed queues; activeFlags, indexMap and the queues are only usable after that.
 * BuildBestChain filters candidate items and groups them by one weight. It asks a subset solver
 * for chains group by group, then uses a knapsack solver in CombineChains to choose among them,
 * reassigning nodes whose items were already taken, before SortChains orders the result.
 * activeFlags records which node indices are still free: building or cloning a chain clears their
 * bits, and temporary or failed work sets them back.
 */
using System;
using System.Collections;
using System.Collections.Generic;

[System.Runtime.InteropServices.ComVisible(false)]
public abstract class NetworkSolverBase
{
    /// <summary>
    /// Maps a non-negative node index to the position of its item in the parallel weight vectors;
    /// BuildIndex sizes and fills it, and ComputeNodeCost and the side counts read it.
    /// </summary>
    protected IntVector indexMap = new IntVector();
    /// <summary>
    /// Holds the result of FilterCandidates, but TryBuildChain and RemoveDuplicates also overwrite
    /// it as scratch, so its content only lasts until the next such call.
    /// </summary>
    protected IntVector candidates = new IntVector();
    /// <summary>
    /// Per-entry lengths used as knapsack weights: per item in SelectByKnapsack, per chain in
    /// BuildBestChain and CombineChains, where PenalizeConflicts may raise an entry to the full
    /// capacity.
    /// </summary>
    protected IntVector itemLengths = new IntVector();
    /// <summary>
    /// Holds either one extent per chain built in BuildBestChain, indexed like the chain list, or
    /// the integer values ScaleToIntegers produces for the knapsack solver.
    /// </summary>
    protected IntVector workList = new IntVector();
    /// <summary>
    /// Per-entry size: item weights handed to the subset solver in TryBuildChain, later chain side
    /// totals compared in PenalizeConflicts.
    /// </summary>
    protected IntVector itemSizes = new IntVector();
    /// <summary>
    /// Per-entry area that is scaled into integer knapsack values; ReassignNodes lowers an entry
    /// when a node has to leave its chain.
    /// </summary>
    protected DoubleArray itemAreas = new DoubleArray();
    protected IntVector auxListA = new IntVector();
    protected IntVector auxListB = new IntVector();
    /// <summary>
    /// Keyed by weightA, with item positions as values; FindAvailableItem looks for replacement
    /// items here.
    /// </summary>
    protected BucketQueue queueByWeightA = new BucketQueue();
    protected BucketQueue queueByWeightB = new BucketQueue();
    protected BucketQueue auxQueue = new BucketQueue();
    /// <summary>
    /// Keyed by each candidate's weight across the packing direction, with item positions as
    /// values, so BuildBestChain can take candidates group by group in ascending key order.
    /// </summary>
    private BucketQueue candidateQueue = new BucketQueue();
    /// <summary>
    /// Counts accepted items per (weightA, weightB) pair under MakeKey so TryReserve can cap equal
    /// items by the limit area; each FilterCandidates clears it first.
    /// </summary>
    private Dictionary<long, int> usageCounts = new Dictionary<long, int>();
    private AdaptiveSolver knapsackSolver = new AdaptiveSolver();
    protected bool useOrdering = true;

    protected bool allowReverse = true;
    protected bool allowMerge = true;
    /// <summary>
    /// SetIterationLimit keeps this between 1 and 6, and AdjustIterationLimit can only lower it.
    /// </summary>
    private int iterationLimit = 6;
    protected ConflictGraph conflicts = new ConflictGraph();
    protected Evaluator evaluator = new Evaluator();
    public int maxLeftCount = int.MaxValue;
    public int maxRightCount = int.MaxValue;

    /// <summary>
    /// Largest non-negative node index found by BuildIndex; the flag arrays and indexMap have
    /// maxIndex + 1 entries.
    /// </summary>
    protected int maxIndex;
    /// <summary>
    /// Moves by one on each real flip in SetFlag and SetNodeFlag; BuildIndex starts it at the
    /// number of items with a non-negative id.
    /// </summary>
    protected int activeCount;
    /// <summary>
    /// Prepare sets this to the smaller of the least weightA and the least weightB.
    /// </summary>
    protected int minLevelCount;

    /// <summary>
    /// Sum of weightA × weightB over items with non-negative ids, from BuildIndex; Configure
    /// divides it by the limit area to get groupCount.
    /// </summary>
    protected double totalWeight;
    protected int groupCount;
    protected SubsetSolverBase subsetSolver;
    /// <summary>
    /// One bit per node index; true means the index is still free to be placed. BuildIndex and
    /// RemoveDuplicates leave every bit true.
    /// </summary>
    protected BitArray activeFlags;
    /// <summary>
    /// Marks indices whose item IsLarge judged large; read only when useFlaggedNodes is set.
    /// </summary>
    private BitArray largeItems;
    protected bool useFlaggedNodes;
    protected int sizeA;
    protected int sizeB;
    /// <summary>
    /// IsAllowedGap rejects any nonzero gap below this value; with 0, only negative gaps are
    /// rejected.
    /// </summary>
    public int minimumGap;
    public double ratio;
    public IntVector weightsA;
    public IntVector weightsB;
    /// <summary>
    /// Node id per item, parallel to weightsA and weightsB; a negative id -1 - k refers to node
    /// index k, see ToNonNegativeIndex.
    /// </summary>
    public IntVector nodeIds;
    /// <summary>
    /// Read only for negative ids, at the index they map to.
    /// </summary>
    public BitArray validIndices;

    protected abstract void OnChainUpdated(NodeChain chain, int limitA, int limitB);

    protected abstract void OnParametersSet(int limitA, int limitB);

    /// <summary>
    /// Flips the bit for the item's node index only when it changes, keeping activeCount in step,
    /// and passes the item position to OnBitChanged. A negative id maps to its non-negative index,
    /// so both signs of an id share one bit.
    /// </summary>
    protected void SetFlag(int item, bool value)
    {
        int index = this.nodeIds.Get(item);
        index = this.ToNonNegativeIndex(index);
        if (value != this.activeFlags[index])
        {
            this.activeFlags[index] = value;
            if (value)
            {
                this.activeCount++;
            }
            else
            {
                this.activeCount--;
            }
            this.OnBitChanged(item, value);
        }
    }

    /// <summary>
    /// Hook for subclasses, called once per real flag change; it does nothing here.
    /// </summary>
    protected virtual void OnBitChanged(int item, bool value)
    {
    }

    protected void SetFlags(IntVector items, bool value)
    {
        for (int i = 0; i < items.GetCount(); i++)
        {
            this.SetFlag(items.Get(i), value);
        }
    }

    protected void SetFlagsForGroups(List<IntVector> groups, bool value)
    {
        for (int i = 0; i < groups.Count; i++)
        {
            this.SetFlags(groups[i], value);
        }
    }

    /// <summary>
    /// Costs the node and both of its subtrees; includeEmpty decides whether empty nodes add their
    /// stored area.
    /// </summary>
    protected double ComputeCostWithFlag(LayoutNode node, bool includeEmpty)
    {
        return this.ComputeNodeCost(node, true, true, includeEmpty);
    }

    protected double ComputeCost(LayoutNode node)
    {
        return this.ComputeNodeCost(node, true, true, false);
    }

    /// <summary>
    /// Adds weightA × weightB of the node's item, found through indexMap, to the cost of the chosen
    /// subtrees. Products are taken in long so int weights cannot overflow before widening to
    /// double. Example: a node of 40 × 25 with one 10 × 10 child gives 1000 + 100 = 1100.
    /// </summary>
    protected double ComputeNodeCost(LayoutNode node, bool includeRight, bool includeLeft, bool includeEmpty)
    {
        if (node == null)
        {
            return 0.0;
        }
        if (!node.IsEmpty())
        {
            int item = this.indexMap.Get(node.GetIndex());
            double cost = (double)((long)this.weightsA.Get(item) * (long)this.weightsB.Get(item));
            if (includeRight)
            {
                cost += this.ComputeCostWithFlag(node.GetRight(), includeEmpty);
            }
            if (includeLeft)
            {
                cost += this.ComputeCostWithFlag(node.GetLeft(), includeEmpty);
            }
            return cost;
        }
        // Empty nodes are DualValueNode instances whose two stored values are multiplied into an
        // area only when asked.
        if (includeEmpty)
        {
            DualValueNode dualNode = (DualValueNode)node;
            return (double)((long)dualNode.GetSecondValue() * (long)dualNode.GetFirstValue());
        }
        return 0.0;
    }

    /// <summary>
    /// Recurses over the root tree, the nested chain and the following chains, so the sum covers
    /// everything reachable from chain.
    /// </summary>
    protected double ComputeChainCost(NodeChain chain, bool includeEmpty)
    {
        if (chain != null)
        {
            return this.ComputeCostWithFlag(chain.Root, includeEmpty) + this.ComputeChainCost(chain.Nested, includeEmpty) + this.ComputeChainCost(chain.Next, includeEmpty);
        }
        return 0.0;
    }

    protected double ComputeChainBaseCost(NodeChain chain)
    {
        return this.ComputeChainCost(chain, false);
    }

    /// <summary>
    /// Returns the area of the chain's first strip minus the area its real nodes cover. A row uses
    /// sizeB times its side-B total, a column uses its side-A total times sizeA. Example: a row
    /// with side-B total 30 and sizeB 60 spans 1800; nodes covering 1500 leave 300.
    /// </summary>
    protected double ComputeRelativeGain(NodeChain chain)
    {
        double area;
        if (chain.IsRow)
        {
            area = (double)this.sizeB * (double)this.SumSideB(chain, true);
        }
        else
        {
            area = (double)this.SumSideA(chain, true) * (double)this.sizeA;
        }
        return area - this.ComputeCost(chain.Root);
    }

    /// <summary>
    /// Empty nodes report their second value; a marked node reports weightB instead of weightA, so
    /// marking swaps the two sides of its item.
    /// </summary>
    protected int GetSideACount(LayoutNode node)
    {
        if (node == null)
        {
            return 0;
        }
        if (node.IsEmpty())
        {
            return ((DualValueNode)node).GetSecondValue();
        }
        if (node.IsMarked())
        {
            return this.weightsA.Get(this.indexMap.Get(node.GetIndex()));
        }
        return this.weightsB.Get(this.indexMap.Get(node.GetIndex()));
    }

    /// <summary>
    /// Mirror of GetSideACount: empty nodes give their first value, and marked nodes give weightA.
    /// </summary>
    protected int GetSideBCount(LayoutNode node)
    {
        if (node == null)
        {
            return 0;
        }
        if (node.IsEmpty())
        {
            return ((DualValueNode)node).GetFirstValue();
        }
        if (node.IsMarked())
        {
            return this.weightsB.Get(this.indexMap.Get(node.GetIndex()));
        }
        return this.weightsA.Get(this.indexMap.Get(node.GetIndex()));
    }

    /// <summary>
    /// Adds the root's side-B count to the nodes linked by left from one child, starting at the
    /// right child for a row and at the left child for a column. With firstOnly false a row
    /// continues into Next, while a column stops after its own strip.
    /// </summary>
    protected int SumSideB(NodeChain chain, bool firstOnly)
    {
        if (chain != null)
        {
            int sum = this.GetSideBCount(chain.Root);
            LayoutNode node = chain.Root.GetRight();
            if (!chain.IsRow)
            {
                node = chain.Root.GetLeft();
            }
            while (node != null)
            {
                sum += this.GetSideBCount(node);
                node = node.GetLeft();
            }
            if (chain.IsRow && !firstOnly)
            {
                sum += this.SumSideB(chain.Next, false);
            }
            return sum;
        }
        return 0;
    }

    /// <summary>
    /// Returns the side-B total over the chain and, for a row, over all its Next chains.
    /// </summary>
    protected int CountChainLeaves(NodeChain chain)
    {
        return this.SumSideB(chain, false);
    }

    /// <summary>
    /// Mirror of SumSideB: a row starts at the root's left child and a column at its right child,
    /// and only columns continue into Next when firstOnly is false.
    /// </summary>
    protected int SumSideA(NodeChain chain, bool firstOnly)
    {
        if (chain != null)
        {
            int sum = this.GetSideACount(chain.Root);
            LayoutNode node = chain.Root.GetRight();
            if (chain.IsRow)
            {
                node = chain.Root.GetLeft();
            }
            while (node != null)
            {
                sum += this.GetSideACount(node);
                node = node.GetLeft();
            }
            if (!chain.IsRow && !firstOnly)
            {
                sum += this.SumSideA(chain.Next, false);
            }
            return sum;
        }
        return 0;
    }

    protected int SumSideAFlat(NodeChain chain)
    {
        return this.SumSideA(chain, false);
    }

    /// <summary>
    /// Both extents come from an evaluator run with its flag set true and zero offsets; a null
    /// chain measures 0.
    /// </summary>
    protected int GetMinLength(NodeChain chain)
    {
        if (chain != null)
        {
            CutNode result = this.evaluator.Evaluate(chain, true, 0, 0, 0);
            return this.evaluator.GetExtentA(result);
        }
        return 0;
    }

    protected int GetMaxLength(NodeChain chain)
    {
        if (chain != null)
        {
            CutNode result = this.evaluator.Evaluate(chain, true, 0, 0, 0);
            return this.evaluator.GetExtentB(result);
        }
        return 0;
    }

    /// <summary>
    /// Picks the side along the chain's own direction: side A for a column, side B for a row.
    /// Unlike SumChainOtherSide it does not accept null.
    /// </summary>
    protected int SumChainSide(NodeChain chain, bool firstOnly)
    {
        if (!chain.IsRow)
        {
            return this.SumSideA(chain, firstOnly);
        }
        return this.SumSideB(chain, firstOnly);
    }

    protected int SumChainOtherSide(NodeChain chain, bool firstOnly)
    {
        if (chain == null)
        {
            return 0;
        }
        if (!chain.IsRow)
        {
            return this.SumSideB(chain, firstOnly);
        }
        return this.SumSideA(chain, firstOnly);
    }

    /// <summary>
    /// Reads the bit at the node's raw index, so it expects the non-negative index stored on nodes.
    /// </summary>
    protected bool IsActiveNode(LayoutNode node)
    {
        return node != null && !node.IsEmpty() && this.activeFlags[node.GetIndex()];
    }

    /// <summary>
    /// Same bookkeeping as SetFlag but keyed by the node's own index; empty nodes are ignored, and
    /// OnBitChanged receives the index instead of an item position.
    /// </summary>
    protected void SetNodeFlag(LayoutNode node, bool value)
    {
        if (node != null && !node.IsEmpty())
        {
            int index = node.GetIndex();
            if (value != this.activeFlags[index])
            {
                this.activeFlags[index] = value;
                if (value)
                {
                    this.activeCount++;
                }
                else
                {
                    this.activeCount--;
                }
                this.OnBitChanged(index, value);
            }
        }
    }

    public void SetSubtreeFlag(LayoutNode node, bool value)
    {
        this.SetSubtreeFlagOptional(node, value, true, true);
    }

    /// <summary>
    /// An empty node ends the walk, so its children are never visited; below the first node both
    /// subtrees are always walked.
    /// </summary>
    public void SetSubtreeFlagOptional(LayoutNode node, bool value, bool includeRight, bool includeLeft)
    {
        if (node != null && !node.IsEmpty())
        {
            this.SetNodeFlag(node, value);
            if (includeRight)
            {
                this.SetSubtreeFlag(node.GetRight(), value);
            }
            if (includeLeft)
            {
                this.SetSubtreeFlag(node.GetLeft(), value);
            }
        }
    }

    /// <summary>
    /// Visits the root tree, the nested chain and the following chains, so one call covers a whole
    /// structure built by CreateChain or CloneChain.
    /// </summary>
    public void SetChainFlags(NodeChain chain, bool value)
    {
        if (chain != null)
        {
            this.SetSubtreeFlag(chain.Root, value);
            this.SetChainFlags(chain.Nested, value);
            this.SetChainFlags(chain.Next, value);
        }
    }

    public void SetChainsFlags(ChainList chains, bool value)
    {
        for (int i = 0; i < chains.GetCount(); i++)
        {
            this.SetChainFlags(chains.Get(i), value);
        }
    }

    /// <summary>
    /// Non-negative ids are always valid; a negative id -1 - k is valid only when validIndices[k]
    /// is set. Example: id -3 checks validIndices[2].
    /// </summary>
    protected bool IsIndexValid(int id)
    {
        int index = id;
        if (id < 0)
        {
            index = -1 - id;
        }
        return id >= 0 || this.validIndices[index];
    }

    /// <summary>
    /// An item is usable when its id is valid, its node index is still free and the subclass's
    /// IsValidMove accepts it.
    /// </summary>
    protected bool IsEnabled(int item, bool strict)
    {
        int index = this.nodeIds.Get(item);
        if (!this.IsIndexValid(index))
        {
            return false;
        }
        index = this.ToNonNegativeIndex(index);
        return this.activeFlags[index] && this.IsValidMove(item, strict);
    }

    private bool IsLargeItem(int item)
    {
        if (this.useFlaggedNodes)
        {
            int index = this.ToNonNegativeIndex(this.nodeIds.Get(item));
            return this.largeItems[index];
        }
        return false;
    }

    protected bool IsEnabledDefault(int item)
    {
        return this.IsEnabled(item, false);
    }

    protected virtual bool IsValidMove(int item, bool strict)
    {
        return true;
    }

    /// <summary>
    /// Values are positions 0..n-1, so each weight key leads to the items that carry it.
    /// </summary>
    private void FillQueue(BucketQueue queue, IntVector keys)
    {
        queue.Clear();
        for (int i = 0; i < keys.GetCount(); i++)
        {
            queue.AddWithCount(keys.Get(i), i);
        }
    }

    private void FillQueueWithValues(BucketQueue queue, IntVector keys, IntVector values)
    {
        queue.Clear();
        for (int i = 0; i < keys.GetCount(); i++)
        {
            queue.AddWithCount(keys.Get(i), values.Get(i));
        }
    }

    /// <summary>
    /// Large means the bigger weight exceeds half the smaller limit. Example: limits 100 and 60
    /// give a threshold of 30, so an item of 20 × 31 is large.
    /// </summary>
    private bool IsLarge(int weightA, int weightB)
    {
        int minSize = (this.sizeA > this.sizeB) ? this.sizeB : this.sizeA;
        int maxWeight = (weightA > weightB) ? weightA : weightB;
        return maxWeight > minSize >> 1;
    }

    /// <summary>
    /// Must run before anything reads activeFlags, largeItems or indexMap, because it sizes them
    /// from the largest index. Items with negative ids still get a true bit but are left out of
    /// indexMap, activeCount and totalWeight.
    /// </summary>
    private void BuildIndex()
    {
        this.maxIndex = 0;
        this.totalWeight = 0.0;
        for (int i = 0; i < this.nodeIds.GetCount(); i++)
        {
            int index = this.ToNonNegativeIndex(this.nodeIds.Get(i));
            if (index > this.maxIndex)
            {
                this.maxIndex = index;
            }
        }
        this.activeFlags = new BitArray(this.maxIndex + 1, true);
        this.largeItems = new BitArray(this.maxIndex + 1, false);
        this.indexMap.SetCount(this.maxIndex + 1);
        this.activeCount = 0;
        for (int i = 0; i < this.nodeIds.GetCount(); i++)
        {
            int id = this.nodeIds.Get(i);
            // Only non-negative ids own their index here; a negative id shares the bit of the
            // index it maps to.
            if (id >= 0)
            {
                this.indexMap.Set(id, i);
                this.activeCount++;
                this.totalWeight += (double)((long)this.weightsA.Get(i) * (long)this.weightsB.Get(i));
                this.largeItems[id] = this.IsLarge(this.weightsA.Get(i), this.weightsB.Get(i));
            }
        }
    }

    /// <summary>
    /// A gap passes when it is exactly zero or at least minimumGap. Example with minimumGap 5: gaps
    /// 0 and 7 pass, while 3 and any negative gap fail.
    /// </summary>
    protected bool IsAllowedGap(int gap)
    {
        return gap == 0 || !(gap < this.minimumGap);
    }

    protected int GetWeightA(int item)
    {
        return this.weightsA.Get(item);
    }

    /// <summary>
    /// Arguments are item positions into weightsA, not node ids.
    /// </summary>
    protected int SumWeightA(IntVector items)
    {
        int sum = 0;
        for (int i = 0; i < items.GetCount(); i++)
        {
            sum += this.GetWeightA(items.Get(i));
        }
        return sum;
    }

    protected int GetWeightB(int item)
    {
        return this.weightsB.Get(item);
    }

    protected int SumWeightB(IntVector items)
    {
        int sum = 0;
        for (int i = 0; i < items.GetCount(); i++)
        {
            sum += this.GetWeightB(items.Get(i));
        }
        return sum;
    }

    protected int GetWeight(int item, bool useA)
    {
        if (useA)
        {
            return this.GetWeightA(item);
        }
        return this.GetWeightB(item);
    }

    /// <summary>
    /// useA picks weightA for every item; SumOtherWeight gives the opposite side.
    /// </summary>
    protected int SumWeight(IntVector items, bool useA)
    {
        int sum = 0;
        for (int i = 0; i < items.GetCount(); i++)
        {
            sum += this.GetWeight(items.Get(i), useA);
        }
        return sum;
    }

    protected int GetOtherWeight(int item, bool useA)
    {
        if (useA)
        {
            return this.GetWeightB(item);
        }
        return this.GetWeightA(item);
    }

    protected int SumOtherWeight(IntVector items, bool useA)
    {
        if (useA)
        {
            return this.SumWeightB(items);
        }
        return this.SumWeightA(items);
    }

    /// <summary>
    /// Maps a negative id -1 - k back to k and returns non-negative ids unchanged. Example: -1
    /// gives 0 and -4 gives 3.
    /// </summary>
    protected int ToNonNegativeIndex(int id)
    {
        if (id < 0)
        {
            return -1 - id;
        }
        return id;
    }

    /// <summary>
    /// For each node index, finds the list position of an item with a negative id and one with a
    /// non-negative id for that index, and links the two positions in the conflict graph the subset
    /// solver reads. Only the last position per sign is kept, and negative list entries are
    /// skipped.
    /// </summary>
    protected void BuildConflicts(IntVector items)
    {
        this.conflicts.Reset(items.GetCount());
        IntVector forward = new IntVector();
        forward.SetCount(this.activeFlags.Length);
        IntVector reversed = new IntVector();
        reversed.SetCount(forward.GetCount());
        for (int i = 0; i < forward.GetCount(); i++)
        {
            forward.Set(i, -1);
            reversed.Set(i, -1);
        }
        for (int i = 0; i < items.GetCount(); i++)
        {
            int item = items.Get(i);
            if (item >= 0)
            {
                int id = this.nodeIds.Get(item);
                int index = this.ToNonNegativeIndex(id);
                if (id < 0)
                {
                    reversed.Set(index, i);
                }
                else
                {
                    forward.Set(index, i);
                }
            }
        }
        for (int i = 0; i < items.GetCount(); i++)
        {
            int item = items.Get(i);
            if (item >= 0)
            {
                int id = this.nodeIds.Get(item);
                int index = this.ToNonNegativeIndex(id);
                if (reversed.Get(index) != -1 && forward.Get(index) != -1)
                {
                    this.conflicts.AddEdge(reversed.Get(index), forward.Get(index), false);
                    // Clearing the reversed slot stops a later entry with the same index from
                    // adding the edge again.
                    reversed.Set(index, -1);
                }
            }
        }
    }

    /// <summary>
    /// Puts high in the upper 32 bits and adds low. Example: (3, 5) gives 3 × 2^32 + 5.
    /// </summary>
    protected long MakeKey(int high, int low)
    {
        long key = (long)high;
        key <<= 32;
        return key + (long)low;
    }

    /// <summary>
    /// Accepts one more item of these dimensions only while all accepted copies together stay
    /// within limit. Example: limit 6000 and a 20 × 30 item allow ten copies; the eleventh would
    /// need 6600 and is refused without being counted.
    /// </summary>
    private bool TryReserve(int weightA, int weightB, long limit)
    {
        long key = this.MakeKey(weightA, weightB);
        long area = (long)weightA;
        area *= weightB;
        int used = 0;
        if (!this.usageCounts.TryGetValue(key, out used))
        {
            used = 0;
        }
        if ((used + 1) * area > limit)
        {
            return false;
        }
        this.usageCounts[key] = used + 1;
        return true;
    }

    /// <summary>
    /// Non-exact mode needs allowed gaps between reference and the item's weightA (weightB when
    /// reverse), and between each limit and the matching weight, so the item fits inside both
    /// limits. Exact mode only checks that the item fills the limit along its direction.
    /// </summary>
    protected bool IsCompatible(int weightA, int weightB, int limitA, int limitB, bool reverse, int reference, bool exact)
    {
        if (!exact)
        {
            return (reverse ? this.IsAllowedGap(Math.Abs(reference - weightB)) : this.IsAllowedGap(Math.Abs(reference - weightA))) && this.IsAllowedGap(limitB - weightB) && this.IsAllowedGap(limitA - weightA);
        }
        if (!reverse)
        {
            return weightA == limitA;
        }
        return weightB == limitB;
    }

    protected bool IsCompatibleAt(int item, int limitA, int limitB, bool reverse)
    {
        int weightA = this.GetWeightA(item);
        int weightB = this.GetWeightB(item);
        return this.IsCompatible(weightA, weightB, limitA, limitB, reverse, 0, false);
    }

    /// <summary>
    /// Reservation is tried only after compatibility passes, so incompatible items never use up
    /// usageCounts.
    /// </summary>
    private bool IsCompatibleAndAvailable(int weightA, int weightB, int limitA, int limitB, long limit, bool reverse, int reference, bool exact)
    {
        bool result;
        if (result = this.IsCompatible(weightA, weightB, limitA, limitB, reverse, reference, exact))
        {
            result = this.TryReserve(weightA, weightB, limit);
        }
        return result;
    }

    /// <summary>
    /// Scans every enabled item and keeps those that fit the limits and whose dimensions still have
    /// room in the limit area. If any kept item is large, only large items reach candidates.
    /// </summary>
    protected void FilterCandidates(int limitA, int limitB, int reference, bool reverse, bool exact)
    {
        this.candidates.SetCount(0);
        this.workList.SetCount(0);
        this.usageCounts.Clear();
        // limit is the area limitA × limitB, computed in long.
        long limit = (long)limitA;
        limit *= limitB;
        bool hasLarge = false;
        for (int i = 0; i < this.nodeIds.GetCount(); i++)
        {
            int item = i;
            if (this.IsEnabledDefault(item))
            {
                int weightB = this.GetWeightB(item);
                int weightA = this.GetWeightA(item);
                if (this.IsCompatibleAndAvailable(weightA, weightB, limitA, limitB, limit, reverse, reference, exact))
                {
                    if (this.IsLargeItem(i))
                    {
                        hasLarge = true;
                    }
                    this.workList.Add(item);
                }
            }
        }
        // Items dropped in this pass still count in usageCounts until the next FilterCandidates.
        for (int i = 0; i < this.workList.GetCount(); i++)
        {
            int item = this.workList.Get(i);
            if (hasLarge)
            {
                if (this.IsLargeItem(item))
                {
                    this.candidates.Add(item);
                }
            }
            else
            {
                this.candidates.Add(item);
            }
        }
        this.workList.SetCount(0);
    }

    protected void CopyWeights(IntVector items, bool useB, IntVector target)
    {
        target.SetCount(items.GetCount());
        for (int i = 0; i < items.GetCount(); i++)
        {
            int item = items.Get(i);
            target.Set(i, useB ? this.GetWeightB(item) : this.GetWeightA(item));
        }
    }

    /// <summary>
    /// Removes each later item that repeats an already seen node index and has equal weights, using
    /// activeFlags as a seen-set and candidates as the removal list. Example: positions 2 and 7
    /// both with index 4 and weights 10 × 10 drop only position 7. Every bit is set back to true
    /// afterwards.
    /// </summary>
    protected void RemoveDuplicates()
    {
        this.activeFlags.SetAll(false);
        this.candidates.SetCount(0);
        for (int i = 0; i < this.weightsA.GetCount(); i++)
        {
            int index = this.ToNonNegativeIndex(this.nodeIds.Get(i));
            if (this.activeFlags[index] && this.weightsA.Get(i) == this.weightsB.Get(i))
            {
                this.candidates.Add(i);
            }
            this.activeFlags[index] = true;
        }
        this.weightsA.RemoveAtIndexes(this.candidates);
        this.weightsB.RemoveAtIndexes(this.candidates);
        this.nodeIds.RemoveAtIndexes(this.candidates);
        this.activeFlags.SetAll(true);
    }

    /// <summary>
    /// Needs itemSizes to hold one size per entry of items, as TryBuildChain prepares it; conflicts
    /// and minimumGap are handed to the solver before Solve.
    /// </summary>
    private void SelectBySubsetSolver(IntVector items, int capacity, BitArray selection)
    {
        this.BuildConflicts(items);
        this.subsetSolver = SubsetSolverFactory.CreateSolver(this.itemSizes, capacity);
        this.subsetSolver.Conflicts = this.conflicts;
        this.subsetSolver.MinSpacing = this.minimumGap;
        this.subsetSolver.Solve();
        for (int i = 0; i < items.GetCount(); i++)
        {
            selection[i] = this.subsetSolver.IsSelected(i);
        }
    }

    /// <summary>
    /// Only items whose cross weight does not exceed their length take part, and positions maps the
    /// solver's entries back to list positions. The scaled areas in workList are the values and the
    /// lengths are the weights.
    /// </summary>
    private void SelectByKnapsack(IntVector items, int capacity, bool reverse, BitArray selection)
    {
        IntVector positions = new IntVector();
        this.itemLengths.SetCount(0);
        this.itemAreas.SetCount(0);
        for (int i = 0; i < items.GetCount(); i++)
        {
            int item = items.Get(i);
            int length = reverse ? this.GetWeightB(item) : this.GetWeightA(item);
            double width = (double)(reverse ? this.GetWeightA(item) : this.GetWeightB(item));
            if (width <= (double)length)
            {
                positions.Add(i);
                this.itemLengths.Add(length);
                this.itemAreas.Add(width * (double)length);
            }
        }
        // With no eligible item the selection stays as the caller created it.
        if (positions.GetCount() == 0)
        {
            return;
        }
        SubsetSearchSolver.ScaleToIntegers(this.itemAreas, this.workList);
        this.knapsackSolver.SetValues(this.workList);
        this.knapsackSolver.SetWeights(this.itemLengths);
        this.knapsackSolver.SetCapacity(capacity);
        this.knapsackSolver.Solve();
        // If the space left over would be a disallowed gap, the solve is repeated with capacity
        // reduced by minimumGap.
        if (!this.IsAllowedGap(capacity - this.knapsackSolver.GetBestValue()))
        {
            this.knapsackSolver.SetCapacity(capacity - this.minimumGap);
            this.knapsackSolver.Solve();
        }
        selection.SetAll(false);
        for (int i = 0; i < positions.GetCount(); i++)
        {
            if (this.knapsackSolver.IsSelected(i))
            {
                int position = positions.Get(i);
                selection[position] = true;
            }
        }
    }

    /// <summary>
    /// Chooses items from the list, then totals their weights: the packing side is summed and the
    /// other side takes the maximum. Example, not reverse, with items 20 × 10 and 30 × 15: totalA
    /// is 50 and totalB is 15. Returns false for an empty list or an empty selection.
    /// </summary>
    protected bool TrySelectChain(IntVector items, int capacity, bool reverse, bool useKnapsack, out IntVector selected, out int totalA, out int totalB)
    {
        selected = null;
        totalB = 0;
        totalA = 0;
        if (items.GetCount() == 0)
        {
            return false;
        }
        BitArray selection = new BitArray(items.GetCount(), false);
        if (useKnapsack)
        {
            this.SelectByKnapsack(items, capacity, reverse, selection);
        }
        else
        {
            this.SelectBySubsetSolver(items, capacity, selection);
        }
        selected = new IntVector();
        for (int i = 0; i < items.GetCount(); i++)
        {
            if (selection[i])
            {
                int item = items.Get(i);
                selected.Add(item);
                int weightB = this.GetWeightB(item);
                int weightA = this.GetWeightA(item);
                if (reverse)
                {
                    totalB += weightB;
                    totalA = Math.Max(totalA, weightA);
                }
                else
                {
                    totalA += weightA;
                    totalB = Math.Max(totalB, weightB);
                }
            }
        }
        return selected.GetCount() > 0;
    }

    /// <summary>
    /// Builds one chain from the enabled items in the list and records its extent along the packing
    /// side. The chain's bits are then cleared, so a repeated call works on what remains and the
    /// caller's loop ends once nothing more can be picked.
    /// </summary>
    private bool TryBuildChain(int capacity, IntVector items, bool reverse, ChainList chains, IntVector extents)
    {
        this.candidates.SetCount(0);
        for (int i = 0; i < items.GetCount(); i++)
        {
            int item = items.Get(i);
            if (this.IsEnabledDefault(item))
            {
                this.candidates.Add(item);
            }
        }
        if (this.candidates.GetCount() == 0)
        {
            return false;
        }
        // Sizes run along the chain: weightB for a row build, weightA for a column build.
        this.itemSizes.SetCount(this.candidates.GetCount());
        for (int i = 0; i < this.candidates.GetCount(); i++)
        {
            int item = this.candidates.Get(i);
            if (reverse)
            {
                this.itemSizes.Set(i, this.GetWeightB(item));
            }
            else
            {
                this.itemSizes.Set(i, this.GetWeightA(item));
            }
        }
        IntVector selected;
        int totalA;
        int totalB;
        if (this.TrySelectChain(this.candidates, capacity, reverse, false, out selected, out totalA, out totalB))
        {
            NodeChain chain = this.CreateChain(selected, reverse);
            if (reverse)
            {
                extents.Add(totalB);
            }
            else
            {
                extents.Add(totalA);
            }
            chains.Add(chain);
            this.SetChainFlags(chain, false);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Keeps the selected chain with the largest area unchanged and claims its nodes first. Each
    /// other selected chain walks its left-linked nodes and claims free ones. A node whose index is
    /// already taken is retargeted to another free item of the same dimensions, or unlinked when
    /// none exists, which lowers that chain's area and makes the result false.
    /// </summary>
    private bool ReassignNodes(BitArray selection, IntVector selected, ChainList chains, bool reverse)
    {
        int bestIndex = -1;
        double bestArea = 0.0;
        for (int i = 0; i < selected.GetCount(); i++)
        {
            int index = selected.Get(i);
            if (this.itemAreas.GetValue(index) > bestArea)
            {
                bestArea = this.itemAreas.GetValue(index);
                bestIndex = index;
            }
        }
        this.SetChainFlags(chains.Get(bestIndex), false);
        bool result = true;
        for (int i = 0; i < selected.GetCount(); i++)
        {
            int index = selected.Get(i);
            if (index != bestIndex)
            {
                NodeChain chain = chains.Get(index);
                double length = (double)this.itemLengths.Get(index);
                LayoutNode node = chain.Root;
                LayoutNode previous = null;
                while (node != null)
                {
                    if (!this.IsActiveNode(node))
                    {
                        int sideB = this.GetSideBCount(node);
                        int sideA = this.GetSideACount(node);
                        // The node's side-B count is passed as the weightA to look for, and its
                        // side-A count as weightB.
                        int replacement = this.FindAvailableItem(sideB, sideA, false);
                        if (replacement == -1)
                        {
                            // Example: a chain of length 50 that loses a node of side 10 loses 500
                            // of area.
                            bestArea = (double)(reverse ? this.GetSideACount(node) : this.GetSideBCount(node));
                            this.itemAreas.SetValue(index, this.itemAreas.GetValue(index) - length * bestArea);
                            result = false;
                            if (previous != null)
                            {
                                previous.AttachLeft(node.GetLeft());
                            }
                            else
                            {
                                chain.Root = node.GetLeft();
                            }
                        }
                        else
                        {
                            node.SetIndex(this.nodeIds.Get(replacement));
                            previous = node;
                            this.SetNodeFlag(node, false);
                        }
                    }
                    else
                    {
                        this.SetNodeFlag(node, false);
                        previous = node;
                    }
                    node = node.GetLeft();
                }
            }
        }
        // Every bit of these chains is set back to true, so the claims above only detect overlap;
        // CombineChains clears the bits of the chosen result.
        this.SetChainsFlags(chains, true);
        return result;
    }

    /// <summary>
    /// Repeats knapsack selection over the chains until ReassignNodes succeeds. It then returns the
    /// selected chains with non-empty roots, linked by Next in list order, or null once nothing is
    /// selected.
    /// </summary>
    private NodeChain CombineChains(int capacity, ChainList chains, bool reverse)
    {
        if (this.minimumGap > 0)
        {
            this.PenalizeConflicts(chains, capacity);
        }
        for (int i = 0; i < chains.GetCount(); i++)
        {
            this.SetChainFlags(chains.Get(i), true);
        }
        this.knapsackSolver.SetCapacity(capacity);
        this.knapsackSolver.SetValues(this.workList);
        this.knapsackSolver.SetWeights(this.itemLengths);
        IntVector selected = new IntVector();
        BitArray selection = new BitArray(chains.GetCount(), false);
        for (; ; )
        {
            // Values are rescaled from itemAreas on every pass, so area cuts from a failed
            // ReassignNodes change the next choice.
            SubsetSearchSolver.ScaleToIntegers(this.itemAreas, this.workList);
            this.knapsackSolver.Solve();
            if (!this.IsAllowedGap(capacity - this.knapsackSolver.GetBestValue()))
            {
                // The reduced capacity stays in force for later passes of the loop.
                this.knapsackSolver.SetCapacity(capacity - this.minimumGap);
                this.knapsackSolver.Solve();
            }
            selected.SetCount(0);
            for (int j = 0; j < chains.GetCount(); j++)
            {
                selection[j] = this.knapsackSolver.IsSelected(j);
                if (selection[j])
                {
                    selected.Add(j);
                }
            }
            if (selected.GetCount() == 0)
            {
                break;
            }
            if (this.ReassignNodes(selection, selected, chains, reverse))
            {
                NodeChain first = null;
                NodeChain last = null;
                for (int k = 0; k < chains.GetCount(); k++)
                {
                    // Chains whose nodes were all unlinked by ReassignNodes are left out.
                    if (this.knapsackSolver.IsSelected(k) && chains.Get(k).Root != null)
                    {
                        if (last != null)
                        {
                            last.Next = chains.Get(k);
                            last = last.Next;
                        }
                        else
                        {
                            first = chains.Get(k);
                            last = first;
                        }
                    }
                }
                this.SetChainFlags(first, false);
                return first;
            }
        }
        return null;
    }

    /// <summary>
    /// Walks chains in the order obtained by sorting itemAreas. When a later kept chain's size
    /// differs from an earlier one by a disallowed gap, its length becomes the full capacity, so
    /// the knapsack can only take it alone, and it is compared no further. Example with minimumGap
    /// 5: sizes 40 and 43 differ by 3, so the second gets length capacity.
    /// </summary>
    private void PenalizeConflicts(ChainList chains, int capacity)
    {
        IntVector order = new IntVector();
        order.SetIdentity(this.itemAreas.GetCount());
        this.itemAreas.SortByIndexesRange(order, false);
        BitArray kept = new BitArray(order.GetCount(), true);
        for (int i = 0; i < order.GetCount(); i++)
        {
            if (kept[i])
            {
                int size = this.itemSizes.Get(order.Get(i));
                for (int j = i + 1; j < order.GetCount(); j++)
                {
                    if (kept[j])
                    {
                        int other = order.Get(j);
                        int otherSize = this.itemSizes.Get(other);
                        if (!this.IsAllowedGap(Math.Abs(size - otherSize)))
                        {
                            this.itemLengths.Set(other, capacity);
                            kept[j] = false;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Fills candidates, groups them by the weight across the packing direction and, for each group
    /// in ascending key order, builds chains until no more can be made. Each chain's extent, length
    /// and area are then computed, and CombineChains picks among them before SortChains orders the
    /// result. Returns null when there is no candidate or no chain.
    /// </summary>
    protected NodeChain BuildBestChain(int limitA, int limitB, int reference, bool reverse, bool exact)
    {
        this.FilterCandidates(limitA, limitB, reference, reverse, exact);
        if (this.candidates.GetCount() == 0)
        {
            return null;
        }
        // Sizes across the packing direction: weightB for a column build and weightA for a row
        // build; they become the queue keys.
        this.CopyWeights(this.candidates, !reverse, this.itemSizes);
        this.FillQueueWithValues(this.candidateQueue, this.itemSizes, this.candidates);
        int processed = 0;
        int minCount;
        int key = this.candidateQueue.GetMin(out minCount);
        ChainList chains = new ChainList();
        this.workList.SetCount(0);
        // GetCeiling(key + 1) moves to the next larger key, and the sentinel marks the end of the
        // queue.
        while (!SortedMultiSet<int>.IsSentinelInt(key))
        {
            IntVector items = this.candidateQueue.FindCounts(key);
            if (reverse)
            {
                do
                {
                }
                while (this.TryBuildChain(limitB, items, reverse, chains, this.workList));
            }
            else
            {
                do
                {
                }
                while (this.TryBuildChain(limitA, items, reverse, chains, this.workList));
            }
            // Chains built for this group free their nodes again, so later groups may reuse the
            // same items; ReassignNodes settles the overlaps.
            for (int i = processed; i < chains.GetCount(); i++)
            {
                this.SetChainFlags(chains.Get(i), true);
            }
            processed = chains.GetCount();
            key = this.candidateQueue.GetCeiling(key + 1);
        }
        // workList holds one extent per chain, so its count is the number of chains.
        if (this.workList.GetCount() == 0)
        {
            return null;
        }
        this.itemLengths.SetCount(this.workList.GetCount());
        this.itemAreas.SetCount(this.workList.GetCount());
        this.itemSizes.SetCount(this.workList.GetCount());
        for (int k = 0; k < this.workList.GetCount(); k++)
        {
            if (reverse)
            {
                this.itemLengths.Set(k, this.CountChainLeaves(chains.Get(k)));
                this.itemSizes.Set(k, this.SumSideAFlat(chains.Get(k)));
            }
            else
            {
                this.itemLengths.Set(k, this.SumSideAFlat(chains.Get(k)));
                this.itemSizes.Set(k, this.CountChainLeaves(chains.Get(k)));
            }
            // Area is extent × length. Example: extent 40 and length 25 give 1000.
            this.itemAreas.SetValue(k, (double)this.workList.Get(k) * (double)this.itemLengths.Get(k));
        }
        // Capacity is the limit across the packing direction: limitA for a reverse build, limitB
        // otherwise.
        NodeChain combined = this.CombineChains(reverse ? limitA : limitB, chains, reverse);
        return this.SortChains(combined, reverse);
    }

    /// <summary>
    /// Links one node per item by left, in the order SortByIndexesRange gives for the weight along
    /// the direction, with the first in that order as root; IsRow follows reverse.
    /// </summary>
    protected NodeChain CreateChain(IntVector items, bool reverse)
    {
        if (items == null || items.GetCount() == 0)
        {
            return null;
        }
        NodeChain chain = new NodeChain();
        chain.IsRow = reverse;
        if (items.GetCount() == 1)
        {
            chain.Root = new LayoutNode(this.nodeIds.Get(items.Get(0)));
            return chain;
        }
        LayoutNode last = null;
        IntVector order = new IntVector();
        order.SetCount(items.GetCount());
        IntVector weights = new IntVector();
        weights.SetCount(items.GetCount());
        for (int i = 0; i < items.GetCount(); i++)
        {
            // GetWeight with !reverse picks weightA for a column build and weightB for a row
            // build.
            weights.Set(i, this.GetWeight(items.Get(i), !reverse));
            order.Set(i, i);
        }
        weights.SortByIndexesRange(order, false);
        for (int i = 0; i < items.GetCount(); i++)
        {
            int item = items.Get(order.Get(i));
            LayoutNode node = new LayoutNode(this.nodeIds.Get(item));
            if (last != null)
            {
                last.AttachLeft(node);
            }
            last = node;
            if (chain.Root == null)
            {
                chain.Root = last;
            }
        }
        return chain;
    }

    /// <summary>
    /// Appends each following part after the last chain reachable from the current one, so chains
    /// already linked to a part stay in place; order must not be empty.
    /// </summary>
    private NodeChain LinkChains(NodeChain[] chains, IntVector order)
    {
        NodeChain first = chains[order.Get(0)];
        NodeChain current = first;
        for (int i = 1; i < order.GetCount(); i++)
        {
            current.GetLast().Next = chains[order.Get(i)];
            current = chains[order.Get(i)];
        }
        return first;
    }

    /// <summary>
    /// Cuts the Next sequence into single chains, keys each by its first strip's side-A total when
    /// reverse or side-B total otherwise, sorts them and relinks. Nested chains stay with their
    /// part.
    /// </summary>
    private NodeChain SortChains(NodeChain chain, bool reverse)
    {
        if (chain == null)
        {
            return null;
        }
        NodeChain[] parts = new NodeChain[chain.GetLength()];
        IntVector keys = new IntVector();
        keys.SetCount(parts.Length);
        IntVector order = new IntVector();
        order.SetCount(keys.GetCount());
        int count = 0;
        NodeChain current = chain;
        while (current != null)
        {
            parts[count] = current;
            current = current.Next;
            // Detaching Next keeps each part a single chain while it is keyed and sorted.
            parts[count].Next = null;
            if (reverse)
            {
                keys.Set(count, this.SumSideA(parts[count], true));
            }
            else
            {
                keys.Set(count, this.SumSideB(parts[count], true));
            }
            order.Set(count, count);
            count++;
        }
        keys.SortByIndexesRange(order, false);
        return this.LinkChains(parts, order);
    }

    /// <summary>
    /// Works like SortChains, but a chain that has a nested chain absorbs itself and following
    /// chains until their first-strip totals cover the nested chain's full total, and such a group
    /// is keyed by evaluator length. Example: nested total 30 and strips of 12, 10 and 8 starting
    /// at that chain leave 18, 8 and 0, so all three form one part.
    /// </summary>
    protected NodeChain SplitChain(NodeChain chain, bool reverse)
    {
        NodeChain[] parts = new NodeChain[chain.GetLength()];
        IntVector keys = new IntVector();
        keys.SetCount(parts.Length);
        IntVector order = new IntVector();
        order.SetCapacity(keys.GetCount());
        int count = 0;
        NodeChain current = chain;
        while (current != null)
        {
            parts[count] = current;
            if (current.Nested == null)
            {
                keys.Set(count, reverse ? this.SumSideA(current, true) : this.SumSideB(current, true));
                current = current.Next;
                parts[count].Next = null;
            }
            else
            {
                int remaining = reverse ? this.SumSideB(current.Nested, false) : this.SumSideA(current.Nested, false);
                NodeChain tail = current;
                while (current != null)
                {
                    int amount = reverse ? this.SumSideB(current, true) : this.SumSideA(current, true);
                    remaining -= amount;
                    tail = current;
                    current = current.Next;
                    if (remaining <= 0)
                    {
                        break;
                    }
                }
                // Cutting after tail makes the group a standalone part for sorting.
                tail.Next = null;
                keys.Set(count, reverse ? this.GetMinLength(parts[count]) : this.GetMaxLength(parts[count]));
            }
            order.Add(count);
            count++;
        }
        keys.SortByIndexesRange(order, false);
        return this.LinkChains(parts, order);
    }

    /// <summary>
    /// Walks the Next sequence and keeps the largest evaluator length; a null chain gives 0.
    /// </summary>
    protected int MaxChainLength(NodeChain chain, bool useMin)
    {
        int maxLength = 0;
        while (chain != null)
        {
            int length = useMin ? this.GetMinLength(chain) : this.GetMaxLength(chain);
            maxLength = Math.Max(maxLength, length);
            chain = chain.Next;
        }
        return maxLength;
    }

    /// <summary>
    /// Unlike GetMinLength and GetMaxLength, this runs the evaluator with its flag set false.
    /// </summary>
    protected int ChainMeasure(NodeChain chain, bool useA)
    {
        CutNode result = this.evaluator.Evaluate(chain, false, 0, 0, 0);
        if (!useA)
        {
            return this.evaluator.GetExtentB(result);
        }
        return this.evaluator.GetExtentA(result);
    }

    /// <summary>
    /// Prepare hands this to the evaluator as its ChainOrderer; it measures only the first strip.
    /// </summary>
    private int MeasureChain(NodeChain chain, bool useB)
    {
        if (!useB)
        {
            return this.SumSideA(chain, true);
        }
        return this.SumSideB(chain, true);
    }

    protected void NotifyChains(ChainList chains, int limitA, int limitB)
    {
        for (int i = 0; i < chains.GetCount(); i++)
        {
            this.OnChainUpdated(chains.Get(i), limitA, limitB);
        }
    }

    protected virtual bool CanSkipNode()
    {
        return false;
    }

    /// <summary>
    /// Looks among items whose weightA equals the first argument for one with a matching weightB
    /// that IsEnabled accepts, returning the first such item or -1.
    /// </summary>
    private int FindAvailableItem(int weightA, int weightB, bool strict)
    {
        IntVector items = this.queueByWeightA.FindCounts(weightA);
        for (int i = 0; i < items.GetCount(); i++)
        {
            int item = items.Get(i);
            if (item >= 0 && this.weightsB.Get(item) == weightB && this.IsEnabled(item, strict))
            {
                return item;
            }
        }
        return -1;
    }

    /// <summary>
    /// Copies empty nodes whole and replaces every real node with a free item of the same
    /// dimensions, claiming it at once so sibling clones cannot take it. success turns false when
    /// no item is found, and the left side is skipped after a failure.
    /// </summary>
    private LayoutNode CloneNode(LayoutNode node, ref bool success)
    {
        if (node == null)
        {
            return null;
        }
        if (node.IsEmpty())
        {
            return node.CloneTree();
        }
        int item = this.FindAvailableItem(this.GetSideBCount(node), this.GetSideACount(node), true);
        if (item == -1)
        {
            success = false;
            return null;
        }
        LayoutNode clone = new LayoutNode(this.nodeIds.Get(item));
        this.SetSubtreeFlag(clone, false);
        clone.AttachRight(this.CloneNode(node.GetRight(), ref success));
        if (success)
        {
            clone.AttachLeft(this.CloneNode(node.GetLeft(), ref success));
        }
        return clone;
    }

    /// <summary>
    /// Clones the root, then the nested chain, then the following chains. If any part fails, the
    /// bits claimed by the partial clone are set back and null is returned.
    /// </summary>
    public NodeChain CloneChain(NodeChain chain)
    {
        NodeChain clone = new NodeChain();
        clone.IsRow = chain.IsRow;
        bool success = true;
        clone.Root = this.CloneNode(chain.Root, ref success);
        if (!success)
        {
            this.SetChainFlags(clone, true);
            return null;
        }
        if (chain.Nested != null)
        {
            clone.Nested = this.CloneChain(chain.Nested);
            if (clone.Nested == null)
            {
                this.SetChainFlags(clone, true);
                return null;
            }
        }
        if (chain.Next != null)
        {
            clone.Next = this.CloneChain(chain.Next);
            if (clone.Next == null)
            {
                this.SetChainFlags(clone, true);
                return null;
            }
        }
        return clone;
    }

    /// <summary>
    /// Indexes are built before duplicates are removed; the weight queues are then filled from the
    /// remaining items, and minLevelCount comes from their smallest keys.
    /// </summary>
    public void Prepare()
    {
        this.BuildIndex();
        this.RemoveDuplicates();
        this.FillQueue(this.queueByWeightA, this.weightsA);
        this.FillQueue(this.queueByWeightB, this.weightsB);
        int count;
        this.minLevelCount = Math.Min(this.queueByWeightB.GetMin(out count), this.queueByWeightA.GetMin(out count));
        this.evaluator.Orderer = new ChainOrderer(this.MeasureChain);
    }

    /// <summary>
    /// The number of items per group picks the limit: above 300 gives 3, above 100 gives 4,
    /// otherwise 6, never above the current limit. Example: 1000 items and groupCount 4 give 200
    /// per group, so the limit is 4.
    /// </summary>
    protected void AdjustIterationLimit()
    {
        int perGroup = this.weightsA.GetCount() / (this.groupCount + 1);
        int limit = 6;
        if (perGroup > 300)
        {
            limit = 3;
        }
        else if (perGroup > 100)
        {
            limit = 4;
        }
        if (limit > this.iterationLimit)
        {
            limit = this.iterationLimit;
        }
        this.iterationLimit = limit;
    }

    /// <summary>
    /// Stores the options and sizes, runs Prepare, then estimates groupCount as total item area
    /// over limit area, rounded up. Example: area 25000 with limits 100 × 60 gives 4.17, so 5.
    /// OnParametersSet is called last, once all state is ready.
    /// </summary>
    public void Configure(int limitA, int limitB, bool reverse, bool merge, bool ordering)
    {
        this.useOrdering = ordering;
        this.allowReverse = reverse;
        this.allowMerge = merge;
        this.sizeA = limitA;
        this.sizeB = limitB;
        this.Prepare();
        this.groupCount = (int)Math.Ceiling(this.totalWeight / ((double)limitA * (double)limitB));
        this.AdjustIterationLimit();
        this.OnParametersSet(limitA, limitB);
    }

    public int GetIterationLimit()
    {
        return this.iterationLimit;
    }

    /// <summary>
    /// Clamps the limit to the range 1..6.
    /// </summary>
    public void SetIterationLimit(int limit)
    {
        if (limit > 6)
        {
            this.iterationLimit = 6;
            return;
        }
        if (limit < 1)
        {
            this.iterationLimit = 1;
            return;
        }
        this.iterationLimit = limit;
    }
}
