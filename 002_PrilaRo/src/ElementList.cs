/*
 * A PartList whose CreatePart makes SheetPlacement objects; GetElement casts the stored part at an
 * index back to that type.
 */
using System.Reflection;

[System.Runtime.InteropServices.ComVisible(false)]
[DefaultMember("Item")]
public sealed class ElementList : PartList
{
	protected override PlaceableItem CreatePart()
	{
		return new SheetPlacement();
	}

	public SheetPlacement GetElement(int index)
	{
		return (SheetPlacement)this.parts[index];
	}
}
