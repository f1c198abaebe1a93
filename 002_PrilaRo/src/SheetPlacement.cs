/*
 * Placeable item that also carries a sheet number and an X/Y position. These are stored as
 * SheetNo, X and Y after the base attributes, both when reading and when writing.
 */
using System.Runtime.InteropServices;

[ComVisible(false)]
public sealed class SheetPlacement : PlaceableItem
{
	private int sheetNumber;

	private double xPosition;

	private double yPosition;

	protected override void OnReadAttributes()
	{
		base.OnReadAttributes();
		sheetNumber = this.ReadInt("SheetNo");
		xPosition = this.ReadDouble("X");
		yPosition = this.ReadDouble("Y");
	}

	protected override void OnWriteAttributes()
	{
		base.OnWriteAttributes();
		this.WriteInt("SheetNo", sheetNumber);
		this.WriteDouble("X", xPosition);
		this.WriteDouble("Y", yPosition);
	}

	public override void CopyFrom(PlaceableItem source)
	{
		base.CopyFrom(source);
		// Copying from any other item type copies only the base fields and keeps this placement's
		// sheet number and position.
		if (source is SheetPlacement)
		{
			SheetPlacement placement = (SheetPlacement) source;
			sheetNumber = placement.GetSheetNumber();
			xPosition = placement.GetXPosition();
			yPosition = placement.GetYPosition();
		}
	}

	public int GetSheetNumber()
	{
		return sheetNumber;
	}

	public void SetSheetNumber(int value)
	{
		sheetNumber = value;
	}

	public double GetXPosition()
	{
		return xPosition;
	}

	public void SetXPosition(double value)
	{
		xPosition = value;
	}

	public double GetYPosition()
	{
		return yPosition;
	}

	public void SetYPosition(double value)
	{
		yPosition = value;
	}
}
