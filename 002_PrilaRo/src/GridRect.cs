/// <summary>
/// Integer rectangle with corner (X, Y) and a size; Right and Bottom return X+Width and Y+Height.
/// </summary>
[System.Runtime.InteropServices.ComVisible(false)]
public struct GridRect
{
	public int X;

	public int Y;

	public int Width;

	public int Height;

	public GridRect(int x, int y, int width, int height)
	{
		this.X = x;
		this.Y = y;
		this.Width = width;
		this.Height = height;
	}

	public int Right()
	{
		return this.X + this.Width;
	}

	public int Bottom()
	{
		return this.Y + this.Height;
	}
}
