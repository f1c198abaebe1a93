// How remnants bound the cutting: Normal ignores the minimum waste size, Remnant keeps every waste piece at least
// that size, LimitedSheets also leaves the strip limit unset.
[System.Runtime.InteropServices.ComVisible(false)]
public enum CutMode
{
	Normal,
	Remnant,
	LimitedSheets
}
