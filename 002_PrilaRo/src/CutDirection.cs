// The direction of the first cuts on a sheet.
[System.Runtime.InteropServices.ComVisible(false)]
public enum CutDirection
{
	Both,
	Horizontal,
	Vertical
}
