/*
 * Mutable value type holding two doubles in public fields.
 */
using System.Runtime.InteropServices;

[ComVisible(false)]
public struct Pair
{
	public double First;

	public double Second;

	public Pair(double first, double second)
	{
		this.First = first;
		this.Second = second;
	}
}
