/*
 * Base class for sources of outline segments per part. Subclasses supply segment counts, end
 * points and offsets, while this class supplies the part count, a default label equal to the index
 * and a default category of 0.
 */
using System.Runtime.InteropServices;

[ComVisible(false)]
public abstract class SegmentProvider
{
    protected PartCollection parts;

    public abstract void SetOffsets(double offsetX, double offsetY, double spacing);

    public abstract int GetSegmentCount(int index);

    public abstract void GetSegment(int index, int segment, ref Pair start, ref Pair end);

    public SegmentProvider(PartCollection parts)
    {
        this.parts = parts;
    }

    public int GetCellCount()
    {
        return this.parts.GetCount();
    }

    public virtual string GetLabel(int index)
    {
        return index.ToString();
    }

    public virtual int GetCategory(int index)
    {
        return 0;
    }
}
