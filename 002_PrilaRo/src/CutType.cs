// The kind of a node in a sheet's cut-line tree.
[System.Runtime.InteropServices.ComVisible(false)]
public enum CutType
{
	Line,
	Regular
}
