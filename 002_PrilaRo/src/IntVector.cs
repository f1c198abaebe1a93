/*
 * Keeps a growable list of ints in a public array whose length is the capacity, while the element
 * count comes from the SortableCollection base. The protected overrides give the base its
 * element-level resize, copy, compare and move steps. Conversions from the other collection types
 * truncate to int. Instances also act as index lists, for example the permutation that SetIdentity
 * builds.
 */
using System.Linq;
using System.Reflection;

[DefaultMember("Item"), System.Runtime.InteropServices.ComVisible(false)]
public sealed class IntVector : SortableCollection
{

    /// <summary>
    /// Only the first GetCount() slots are meaningful; later slots may still hold stale values
    /// after RemoveAt.
    /// </summary>
    public int[] Values;

    /// <summary>
    /// Snapshots the old array, reallocates, then copies back min(old length, newCapacity) entries,
    /// so shrinking from 8 to 5 keeps entries 0..4. When oldCapacity is zero the old array is never
    /// read.
    /// </summary>
    protected override void ResizeStorage(int oldCapacity, int newCapacity)
    {
        if (oldCapacity > 0)
        {
            int length = this.Values.Length;
            int[] copy = new int[length];
            for (int i = 0; i < length; i++)
            {
                copy[i] = this.Values[i];
            }
            this.Values = new int[newCapacity];
            if (length > newCapacity)
            {
                length = newCapacity;
            }
            for (int j = 0; j < length; j++)
            {
                this.Values[j] = copy[j];
            }
            return;
        }
        this.Values = new int[newCapacity];
    }

    /// <summary>
    /// Overwrites the first source.GetCount() slots. Float and double values are cast, truncating
    /// toward zero, so 2.9 becomes 2 and -2.9 becomes -2. Points give their truncated sort key. A
    /// source of any other type leaves this vector unchanged.
    /// </summary>
    protected override void CopyValuesFrom(SortableCollection source)
    {
        if (source is IntVector)
        {
            IntVector ints = (IntVector)source;
            for (int i = 0; i < source.GetCount(); i++)
            {
                this.Values[i] = ints.Values[i];
            }
            return;
        }
        if (source is FloatColumn)
        {
            FloatColumn floats = (FloatColumn)source;
            for (int j = 0; j < source.GetCount(); j++)
            {
                this.Values[j] = (int)floats.values[j];
            }
            return;
        }
        if (source is DoubleArray)
        {
            DoubleArray doubles = (DoubleArray)source;
            for (int k = 0; k < source.GetCount(); k++)
            {
                this.Values[k] = (int)doubles.Values[k];
            }
            return;
        }
        if (source is PointCollection)
        {
            PointCollection points = (PointCollection)source;
            for (int l = 0; l < source.GetCount(); l++)
            {
                this.Values[l] = (int)points.GetSortKey(points.points[l]);
            }
        }
    }

    /// <summary>
    /// Gathers values: slot i gets the source element at indexes[i], converted as in
    /// CopyValuesFrom, so indexes [2,0,1] over [a,b,c] yield [c,a,b].
    /// </summary>
    protected override void CopyValuesByIndex(SortableCollection source, IntVector indexes)
    {
        if (source is IntVector)
        {
            IntVector ints = (IntVector)source;
            for (int i = 0; i < source.GetCount(); i++)
            {
                this.Values[i] = ints.Values[indexes.Values[i]];
            }
            return;
        }
        if (source is FloatColumn)
        {
            FloatColumn floats = (FloatColumn)source;
            for (int j = 0; j < source.GetCount(); j++)
            {
                this.Values[j] = (int)floats.values[indexes.Values[j]];
            }
            return;
        }
        if (source is DoubleArray)
        {
            DoubleArray doubles = (DoubleArray)source;
            for (int k = 0; k < source.GetCount(); k++)
            {
                this.Values[k] = (int)doubles.Values[indexes.Values[k]];
            }
            return;
        }
        if (source is PointCollection)
        {
            PointCollection points = (PointCollection)source;
            for (int l = 0; l < source.GetCount(); l++)
            {
                this.Values[l] = (int)points.GetSortKey(points.points[indexes.Values[l]]);
            }
        }
    }

    protected override int CompareAt(int first, int second)
    {
        return this.Values[first] - this.Values[second];
    }

    /// <summary>
    /// Moves ranges safely when they overlap: a move to the right runs from the end, so shifting
    /// [a,b,c] from 0 to 1 writes index 3, then 2, then 1, and never reads a value it has already
    /// overwritten.
    /// </summary>
    protected override void MoveRange(int from, int to, int count)
    {
        if (from == to)
        {
            return;
        }
        if (from < to)
        {
            for (int i = count - 1; i >= 0; i--)
            {
                this.Values[to + i] = this.Values[from + i];
            }
            return;
        }
        for (int j = 0; j < count; j++)
        {
            this.Values[to + j] = this.Values[from + j];
        }
    }

    /// <summary>
    /// Packs the source elements whose mask bit is set into the front, keeping their order; mask
    /// [true,false,true] over [4,5,6] writes [4,6].
    /// </summary>
    protected override void CopyFiltered(SortableCollection source, System.Collections.BitArray mask)
    {
        IntVector ints = (IntVector)source;
        int target = 0;
        for (int i = 0; i < ints.GetCount(); i++)
        {
            if (mask[i])
            {
                this.Values[target] = ints.Values[i];
                target++;
            }
        }
    }

    public void SetIdentity(int count)
    {
        this.SetCount(count);
        for (int i = 0; i < this.GetCount(); i++)
        {
            this.Values[i] = i;
        }
    }

    public override void SwapElements(int first, int second)
    {
        int temp = this.Values[second];
        this.Values[second] = this.Values[first];
        this.Values[first] = temp;
    }

    /// <summary>
    /// Returns the index the value landed at, which is the count before the call.
    /// </summary>
    public int Add(int value)
    {
        if (this.Count == this.Capacity)
        {
            this.GrowCapacity();
        }
        this.Values[this.Count] = value;
        int result = this.Count;
        this.Count++;
        return result;
    }

    public override void RemoveAt(int index)
    {
        for (int i = index + 1; i < this.GetCount(); i++)
        {
            this.Values[i - 1] = this.Values[i];
        }
        this.SetCount(this.GetCount() - 1);
    }

    /// <summary>
    /// Works from a snapshot because writing in place would overwrite values still to be read;
    /// [10,20,30] with order [2,0,1] becomes [30,10,20].
    /// </summary>
    public override void ReorderByIndexes(IntVector order)
    {
        order.GetCount();
        int[] copy = new int[this.GetCount()];
        for (int i = 0; i < this.GetCount(); i++)
        {
            copy[i] = this.Values[i];
        }
        for (int j = 0; j < this.GetCount(); j++)
        {
            this.Values[j] = copy[order.Values[j]];
        }
    }

    /// <summary>
    /// Inserting 5 at 1 into [1,2,3] shifts the tail right from the end and gives [1,5,2,3].
    /// </summary>
    public void Insert(int index, int value)
    {
        this.SetCount(this.GetCount() + 1);
        for (int i = this.GetCount() - 1; i >= index + 1; i--)
        {
            this.Values[i] = this.Values[i - 1];
        }
        this.Values[index] = value;
    }

    public int Get(int index)
    {
        return this.Values[index];
    }

    public void Set(int index, int value)
    {
        this.Values[index] = value;
    }
}
