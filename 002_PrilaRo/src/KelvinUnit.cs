/*
 * Unit "K" whose base conversion subtracts the Kelvin offset (273.15, stored single-precision) and
 * whose reverse conversion adds it back.
 */
using System.Runtime.InteropServices;

[ComVisible(false)]
public sealed class KelvinUnit : Unit
{
	public KelvinUnit() : base("K", "Kelvin")
	{
	}

	public override double ConvertToBase(double value)
	{
		return value - 273.1499938964844;
	}

	public override double ConvertFromBase(double value)
	{
		return value + 273.1499938964844;
	}
}
