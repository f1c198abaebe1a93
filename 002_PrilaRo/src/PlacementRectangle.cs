/*
 * Holds a rectangle's size, position, rotation and placed/enabled flags, with area and
 * right/bottom edges derived from them.
 */
using System.Runtime.InteropServices;

[ComVisible(false)]
public sealed class PlacementRectangle
{
	public PlacementRectangle(int width, int height)
	{
		this.width = width;
		this.height = height;
	}

	public PlacementRectangle(int positionX, int positionY, int width, int height)
	{
		this.positionX = positionX;
		this.positionY = positionY;
		this.width = width;
		this.height = height;
	}

	/// <summary>
	/// Also swaps width and height back when the rectangle is rotated, so its size returns to the
	/// unrotated orientation.
	/// </summary>
	public void ResetPosition()
	{
		this.positionX = 0;
		this.positionY = 0;
		this.isPlaced = false;
		if (this.rotated)
		{
			this.Rotate();
		}
	}

	/// <summary>
	/// Swaps width and height and toggles rotated, so two calls restore the original state.
	/// </summary>
	public void Rotate()
	{
		int previousWidth = this.width;
		this.width = this.height;
		this.height = previousWidth;
		this.rotated = !this.rotated;
	}

	public void CopyFrom(PlacementRectangle other)
	{
		this.rotated = other.IsRotated();
		this.enabled = other.IsEnabled();
		this.positionX = other.positionX;
		this.positionY = other.positionY;
		this.width = other.width;
		this.height = other.height;
		this.isPlaced = other.isPlaced;
	}

	public bool IsRotated()
	{
		return this.rotated;
	}

	/// <summary>
	/// Multiplies as long because int would overflow: 50000 × 50000 = 2,500,000,000.
	/// </summary>
	public long GetArea()
	{
		return (long)this.width * (long)this.height;
	}

	public bool IsEnabled()
	{
		return this.enabled;
	}

	public void SetEnabled(bool value)
	{
		this.enabled = value;
	}

	public int GetRight()
	{
		return this.positionX + this.width;
	}

	public int GetBottom()
	{
		return this.positionY + this.height;
	}

	private bool rotated;

	/// <summary>
	/// Rectangles start enabled.
	/// </summary>
	private bool enabled = true;

	public int positionX;

	public int positionY;

	public int width;

	public int height;

	public bool isPlaced;
}
