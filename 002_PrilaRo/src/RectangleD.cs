[System.Runtime.InteropServices.ComVisible(false)]
public struct RectangleD
{
	public double OriginX;
	public double OriginY;
	public double SpanX;
	public double SpanY;
	public RectangleD(double originX, double originY, double spanX, double spanY)
	{
		this.OriginX = originX;
		this.OriginY = originY;
		this.SpanX = spanX;
		this.SpanY = spanY;
	}
	public double EndX()
	{
		return this.OriginX + this.SpanX;
	}
	public double EndY()
	{
		return this.OriginY + this.SpanY;
	}
}
