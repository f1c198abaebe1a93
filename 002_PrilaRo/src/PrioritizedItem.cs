/*
 * Adds an integer Priority attribute to a placeable item, read and written after the base
 * attributes.
 */
using System.Runtime.InteropServices;

[ComVisible(false)]
public sealed class PrioritizedItem : PlaceableItem
{
    private int priority;

    protected override void OnReadAttributes()
    {
        base.OnReadAttributes();
        this.priority = this.ReadInt("Priority");
    }

    protected override void OnWriteAttributes()
    {
        base.OnWriteAttributes();
        this.WriteInt("Priority", this.priority);
    }

    public int GetPriority()
    {
        return this.priority;
    }

    public void SetPriority(int priority)
    {
        this.priority = priority;
    }
}
