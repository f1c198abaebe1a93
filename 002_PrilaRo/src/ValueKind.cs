// How a FlexibleValue holds its number.
[System.Runtime.InteropServices.ComVisible(false)]
public enum ValueKind
{
	Decimal,
	Fraction,
	FeetInches
}
