/*
 * Extends a sized item with a count, an active flag and a rotatable flag. These are read from and
 * written to attributes after the base ID, width and height.
 */
using System.Runtime.InteropServices;

[ComVisible(false)]
public class PlaceableItem : SizedItem
{
    protected override void OnReadAttributes()
    {
        base.OnReadAttributes();
        this.count = this.ReadInt("Count");
        this.active = this.ReadBool("Active");
        // A missing Rotatable attribute reads as true; Count and Active get no such default here.
        this.rotatable = this.ReadBoolOrDefault("Rotatable", true);
    }

    protected override void OnWriteAttributes()
    {
        base.OnWriteAttributes();
        this.WriteInt("Count", this.count);
        this.WriteBool("Active", this.active);
        this.WriteBool("Rotatable", this.rotatable);
    }

    /// <summary>
    /// Copies the size and the flags but not the ID.
    /// </summary>
    public virtual void CopyFrom(PlaceableItem source)
    {
        this.SetWidth(source.GetWidth());
        this.SetHeight(source.GetHeight());
        this.count = source.GetCount();
        this.active = source.GetActive();
        this.rotatable = source.GetRotatable();
    }

    public int GetCount()
    {
        return this.count;
    }

    public void SetCount(int count)
    {
        this.count = count;
    }

    public bool GetActive()
    {
        return this.active;
    }

    public void SetActive(bool active)
    {
        this.active = active;
    }

    public bool GetRotatable()
    {
        return this.rotatable;
    }

    public void SetRotatable(bool rotatable)
    {
        this.rotatable = rotatable;
    }

    /// <summary>
    /// Defaults for items built in code: one copy, active and rotatable.
    /// </summary>
    private int count = 1;
    private bool active = true;
    private bool rotatable = true;
}
