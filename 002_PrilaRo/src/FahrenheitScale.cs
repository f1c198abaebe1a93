/*
 * Converts Fahrenheit to and from the base scale: (212 − 32) × 5/9 = 100 going in, and 100 × 9/5 +
 * 32 = 212 coming back.
 */
using System.Runtime.InteropServices;

[ComVisible(false)]
public sealed class FahrenheitScale : Unit
{
	public FahrenheitScale() : base("шF", "Fahrenheit")
	{
	}

	public override double ConvertToBase(double value)
	{
		return (value - 32.0) * 5.0 / 9.0;
	}

	public override double ConvertFromBase(double value)
	{
		return value * 9.0 / 5.0 + 32.0;
	}
}
