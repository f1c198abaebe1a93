/*
 * Groups parts that share the same pair of dimensions and uses the group sizes to choose how many
 * identical layouts (stacks) the cutting search should aim for. OnSearchPrepared builds the groups
 * once, from parts that fit the sheet. After that, each GetCandidateBuckets call recounts the
 * enabled parts in each group, ranks the groups by count in countQueue and picks stackCount. When
 * stackCount is above one, it also fills the skip mask that IsValidMove reads. Group counts,
 * areas, usage and the key-to-index map are shared fields, so BuildGroups must run before any
 * counting or mask step.
 */
using System;
using System.Collections.Generic;
using System.Collections;

[System.Runtime.InteropServices.ComVisible(false)]
public sealed class PairFrequencyCounter : CuttingPlanSolver
{
    private System.Collections.BitArray skipMask;

    /// <summary>
    /// A part with a negative node id takes its dimensions from the part that indexMap gives for
    /// the converted id, so linked parts fall into that part's group.
    /// </summary>
    private long GetGroupKey(int partIndex)
    {
        int num = nodeIds.Get(partIndex);
        if (num < 0)
        {
            num = ToNonNegativeIndex(num);
            partIndex = indexMap.Get(num);
        }
        int num2 = GetWeightA(partIndex);
        int num3 = GetWeightB(partIndex);
        return MakeKey(num2, num3);
    }

    private int GetGroupIndex(int partIndex)
    {
        long key = GetGroupKey(partIndex);
        int result = -1;
        // Keys that BuildGroups never stored, such as those of parts that failed FitsSheet, give
        // -1.
        if (!groupIndexByKey.TryGetValue(key, out result))
        {
            result = -1;
        }
        return result;
    }

    private void BuildGroups()
    {
        groupIndexByKey.Clear();
        groupCounts.SetCount(0);
        groupAreas.SetCount(0);
        // The mask is sized from activeFlags and indexed by the converted node id, not by the part
        // index.
        skipMask = new BitArray(activeFlags.Length, false);
        for (int i = 0; i < nodeIds.GetCount(); i++)
        {
            if (nodeIds.Get(i) >= 0 && FitsSheet(i))
            {
                long key = GetGroupKey(i);
                int groupIndex;
                if (!groupIndexByKey.TryGetValue(key, out groupIndex))
                {
                    // Add returns the index of the new slot, so a new group starts with a count of
                    // one and its area is stored at that same index.
                    groupIndex = groupCounts.Add(1);
                    groupAreas.Add((double)GetWeightB(i) * (double)GetWeightA(i));
                    groupIndexByKey[key] = groupIndex;
                }
                else
                {
                    IntVector obj = groupCounts;
                    obj.Set(groupIndex, obj.Get(groupIndex) + 1);
                }
            }
        }
        // Gives each group one usage counter for BuildSkipMask.
        groupUsage.SetCount(groupCounts.GetCount());
    }

    protected override bool CanSkipNode()
    {
        return true;
    }

    protected override void OnSearchPrepared()
    {
        BuildGroups();
    }

    protected override bool IsValidMove(int partIndex, bool isStacking)
    {
        // Once more than one stack is chosen, a part may be placed outside stacking only if its
        // mask bit is set.
        if (!isStacking && stackCount > 1)
        {
            int key = ToNonNegativeIndex(nodeIds.Get(partIndex));
            return skipMask[key];
        }
        return true;
    }

    /// <summary>
    /// 计算其中的零件数。
    /// </summary>
    private void CountGroupParts()
    {
        if (groupCounts.GetCount() == 0)
        {
            return;
        }
        for (int i = 0; i < groupCounts.GetCount(); i++)
        {
            groupCounts.Set(i, 0);
        }
        for (int j = 0; j < nodeIds.GetCount(); j++)
        {
            if (IsEnabled(j, true) && nodeIds.Get(j) >= 0)
            {
                int num = GetGroupIndex(j);
                if (num != -1)
                {
                    IntVector obj = groupCounts;
                    obj.Set(num, obj.Get(num) + 1);
                }
            }
        }
    }

    private double GetGroupArea(int groupIndex, int stacks)
    {
        double num = groupAreas.GetValue(groupIndex);
        // Integer division counts only whole stacks, so an area of 50 with 7 parts and 3 stacks
        // gives 50 * 2 = 100.
        return num * (groupCounts.Get(groupIndex) / stacks);
    }

    private double GetTotalArea(int stacks)
    {
        double num = 0.0;
        int num2;
        int count = countQueue.GetMax(out num2);
        // Walks the distinct counts from highest to lowest through GetFloor, adding every group
        // with at least stacks parts, and stops at the sentinel or below stacks.
        while (!SortedMultiSet<int>.IsSentinelInt(count) && count >= stacks)
        {
            IntVector obj = countQueue.FindCounts(count);
            num2 = 0;
            while (num2 < obj.GetCount())
            {
                num += GetGroupArea(obj.Get(num2), stacks);
                num2++;
            }
            count = countQueue.GetFloor(count - 1);
        }
        return num;
    }

    /// <summary>
    /// 确定重叠份数。
    /// </summary>
    private void DetermineStackCount()
    {
        int maxCount;
        // Tries stack counts from half the largest group count, capped by maxRightCount, down to
        // 2, and keeps the first whose whole-stack area reaches SheetArea * fillRatio. For
        // example, a largest count of 10 starts the search at 5. If no count qualifies, stackCount
        // stays 1.
        int num = countQueue.GetMax(out maxCount) / 2;
        stackCount = 1;
        num = Math.Min(num, maxRightCount);
        while (num > 1)
        {
            if (GetTotalArea(num) >= SheetArea * fillRatio)
            {
                stackCount = num;
                break;
            }
            num--;
        }
    }

    private bool FitsSheet(int partIndex)
    {
        int num = GetWeightA(partIndex);
        int num2 = GetWeightB(partIndex);
        // Parts flagged in validIndices may fit in either orientation; all other parts are tested
        // only as given.
        if (validIndices[partIndex])
        {
            if (!IsCompatible(num, num2, sizeA, sizeB, true, 0, false))
            {
                return IsCompatible(num2, num, sizeA, sizeB, true, 0, false);
            }
            return true;
        }
        return IsCompatible(num, num2, sizeA, sizeB, true, 0, false);
    }

    /// <summary>
    /// 计算零件的不需要精确计算的索引掩码。
    /// </summary>
    private void BuildSkipMask()
    {
        for (int i = 0; i < groupUsage.GetCount(); i++)
        {
            groupUsage.Set(i, 0);
        }
        for (int j = 0; j < nodeIds.GetCount(); j++)
        {
            if (nodeIds.Get(j) >= 0 && IsEnabled(j, true))
            {
                int num = GetGroupIndex(j);
                if (num != -1)
                {
                    // Within each group, the first count / stackCount enabled parts in index order
                    // get their bit set and the rest are cleared, so a count of 7 with 3 stacks
                    // marks two parts.
                    int num2 = groupCounts.Get(num) / stackCount;
                    int num3 = ToNonNegativeIndex(nodeIds.Get(j));
                    skipMask[num3] = groupUsage.Get(num) < num2;
                    IntVector obj = groupUsage;
                    obj.Set(num, obj.Get(num) + 1);
                }
            }
        }
    }

    protected override BucketQueue GetCandidateBuckets()
    {
        // The mask is rebuilt only when stackCount exceeds one, because IsValidMove reads it only
        // in that case.
        CountGroupParts();
        countQueue.Clear();
        for (int i = 0; i < groupCounts.GetCount(); i++)
        {
            countQueue.AddWithCount(groupCounts.Get(i), i);
        }
        DetermineStackCount();
        if (stackCount > 1)
        {
            BuildSkipMask();
        }
        return base.GetCandidateBuckets();
    }

    public double GetRatio()
    {
        return fillRatio;
    }

    public void SetRatio(double value)
    {
        // Clamps the ratio to the range 0 to 1.
        if (value > 1.0)
        {
            fillRatio = 1.0;
        }
        else if (value < 0.0)
        {
            fillRatio = 0.0;
        }
        else
        {
            fillRatio = value;
        }
    }

    private IntVector groupCounts = new IntVector();
    private IntVector groupUsage = new IntVector();
    private DoubleArray groupAreas = new DoubleArray();
    private Dictionary<long, int> groupIndexByKey = new Dictionary<long, int>();
    private int stackCount = 1;
    private double fillRatio = 1.1;
    private BucketQueue countQueue = new BucketQueue();

    public PairFrequencyCounter()
    {
    }
}
