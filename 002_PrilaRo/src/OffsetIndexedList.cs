/*
 * Stores Unit entries in a list addressed by ushort keys counted from a base key, padding gaps
 * with null when a key beyond the end is set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

[DefaultMember("Item"), System.Runtime.InteropServices.ComVisible(false)]
public sealed class OffsetIndexedList
{

    private ushort baseIndex;

    private List<Unit> items = new List<Unit>();

    public OffsetIndexedList(ushort firstKey)
    {
        this.baseIndex = firstKey;
    }

    /// <summary>
    /// The ushort operands are promoted to int, so a key below the base gives a negative index,
    /// which the List indexer rejects with ArgumentOutOfRangeException instead of wrapping around.
    /// </summary>
    private int ToListIndex(ushort key)
    {
        return (int)(key - this.GetBaseIndex());
    }

    private void EnsureSize(int size)
    {
        for (int i = this.items.Count; i < size; i++)
        {
            this.items.Add(null);
        }
    }

    /// <summary>
    /// With base 100 and an empty list, key 103 pads slots 0..2 with null and stores a ScaledUnit
    /// at slot 3.
    /// </summary>
    public void SetEntry(ushort key, string symbol, string name, double factor)
    {
        int index = this.ToListIndex(key);
        if (this.items.Count <= index)
        {
            this.EnsureSize(index + 1);
        }
        this.items[index] = new ScaledUnit(symbol, name, factor);
    }

    public void SetItem(ushort key, Unit unit)
    {
        int index = this.ToListIndex(key);
        if (this.items.Count <= index)
        {
            this.EnsureSize(index + 1);
        }
        this.items[index] = unit;
    }

    public ushort GetBaseIndex()
    {
        return this.baseIndex;
    }

    public Unit GetItem(ushort key)
    {
        int index = this.ToListIndex(key);
        return this.items[index];
    }

    public int GetCount()
    {
        return this.items.Count;
    }

    public Unit GetItemAt(int index)
    {
        return this.items[index];
    }
}
