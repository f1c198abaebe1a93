/*
 * Converts Reaumur to the base scale by ×5/4 and back by ×4/5: 80 becomes 100 and returns as 80.
 */
using System.Runtime.InteropServices;

[ComVisible(false)]
public sealed class ReaumurScale : Unit
{
	public ReaumurScale() : base("шr", "Reaumur")
	{
	}

	public override double ConvertToBase(double value)
	{
		return value * 5.0 / 4.0;
	}

	public override double ConvertFromBase(double value)
	{
		return value * 4.0 / 5.0;
	}
}
