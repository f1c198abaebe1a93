/*
 * Static numeric helpers: base-2 logarithms, rounding to powers of two, "nice" steps, decimal
 * places, halves and significant digits, plus tolerance checks, gcd, 2×2 determinants and real
 * quadratic roots. A further group packs small integer fields into the bit pattern of a negative
 * double and reads them back, so that such a value can carry a whole, a fraction and optionally a
 * feet part. Every method is independent and keeps no state.
 */
using System;
using System.Runtime.InteropServices;

[ComVisible(false)]
public sealed class MathUtil
{
	public static double Log2(double value)
	{
		return (Math.Log10(value)/Math.Log10(2.0));
	}

	/// <summary>
	/// Values of 2 or more round to the nearest power of two in log scale; smaller ones round the
	/// exponent of their reciprocal. Example: 0.3 gives log2(3.33)≈1.74, which rounds to 2, so the
	/// result is 1/4 = 0.25.
	/// </summary>
	public static double RoundToPowerOfTwo(double value)
	{
		double exponent = 0.0;
		exponent = ((!(value < 2.0)) ? MathUtil.Log2(value) : MathUtil.Log2(1.0 / value));
		exponent = Math.Round(exponent);
		return ((!(value < 2.0)) ? Math.Pow(2.0, exponent) : (1.0 / Math.Pow(2.0, exponent)));
	}

	/// <summary>
	/// Splits value into a power of ten and a mantissa in [1,10), then snaps the mantissa to the
	/// nearer neighbour in steps, taking the lower one on a tie. Example: 330 gives a magnitude of
	/// 100 and a mantissa of 3.3; its neighbours are 2.5 and 4.0, and 0.8 &gt; 0.7, so the result
	/// is 400.
	/// </summary>
	public static double RoundToNiceValue(double value)
	{
		double[] steps = new double[]
		{
			1.0,
			1.25,
			1.600000023841858,
			2.0,
			2.5,
			4.0,
			5.0,
			6.25,
			8.0,
			10.0
		};
		double magnitude = Math.Pow(10.0, Math.Floor(Math.Log10(value)));
		double mantissa = value / magnitude;
		int lower;
		for (lower = steps.Length - 1; lower > 0; lower--)
		{
			if (steps[lower] < mantissa)
			{
				break;
			}
		}
		int upper = 1;
		while (upper < steps.Length && steps[upper] <= mantissa)
		{
			upper++;
		}
		mantissa = ((mantissa - steps[lower] > steps[upper] - mantissa) ? steps[upper] : steps[lower]);
		return mantissa * magnitude;
	}

	/// <summary>
	/// A place of zero or below rounds to -place decimals; a positive place rounds to a multiple of
	/// 10^place, so 1234 with place 2 gives 1200.
	/// </summary>
	public static double RoundToDecimalPlace(double value, int place)
	{
		if (place <= 0)
		{
			return Math.Round(value, -place);
		}
		double factor = Math.Pow(10.0, (double) place);
		return factor * Math.Round(value / factor);
	}

	/// <summary>
	/// Example: 1234 with place 2 gives 1200 here and 1300 from CeilingToPlace.
	/// </summary>
	public static double FloorToPlace(double value, int place)
	{
		double factor = Math.Pow(10.0, (double) place);
		return factor * Math.Floor(value / factor);
	}

	public static double CeilingToPlace(double value, int place)
	{
		double factor = Math.Pow(10.0, (double) place);
		return factor * Math.Ceiling(value / factor);
	}

	/// <summary>
	/// Looks at the first tenth after the whole part of value/10^place: below 2.5 drops to the
	/// whole, above 7.5 goes up to the next whole, otherwise lands on .5. Example: 1.37 with place
	/// 0 has a fraction of 3.7, so it gives 1.5.
	/// </summary>
	public static double RoundToNearestHalf(double value, int place)
	{
		double factor = Math.Pow(10.0, (double) place);
		double scaled = value / factor;
		double whole = Math.Floor(scaled);
		double fraction = (scaled - whole) * 10.0;
		fraction = ((!(fraction < 2.5)) ? ((!(fraction > 7.5)) ? 5.0 : 10.0) : 0.0);
		scaled = whole + fraction / 10.0;
		return factor * scaled;
	}

	/// <summary>
	/// Any nonzero fraction below five tenths drops to the whole, otherwise to .5; 1.7 gives 1.5.
	/// </summary>
	public static double FloorToNearestHalf(double value, int place)
	{
		double factor = Math.Pow(10.0, (double) place);
		double scaled = value / factor;
		double whole = Math.Floor(scaled);
		double fraction = (scaled - whole) * 10.0;
		if (fraction != 0.0)
		{
			fraction = ((fraction < 5.0) ? 0.0 : 5.0);
		}
		scaled = whole + fraction / 10.0;
		return factor * scaled;
	}

	/// <summary>
	/// The fraction is measured down from the ceiling: up to five tenths keeps the ceiling, more
	/// subtracts .5. Example: 1.3 has a ceiling of 2 and a distance of 7 tenths, so it gives 1.5.
	/// </summary>
	public static double CeilingToNearestHalf(double value, int place)
	{
		double factor = Math.Pow(10.0, (double) place);
		double scaled = value / factor;
		double whole = Math.Ceiling(scaled);
		double fraction = (whole - scaled) * 10.0;
		if (fraction != 0.0)
		{
			fraction = ((fraction <= 5.0) ? 0.0 : -5.0);
		}
		scaled = whole + fraction / 10.0;
		return factor * scaled;
	}

	/// <summary>
	/// Zero is returned directly because Log10(0) is negative infinity. Example: 1234.5 with 2
	/// digits scales to 1.2345, rounds to 1.2 and gives 1200.
	/// </summary>
	public static double RoundToSignificant(double value, int digits)
	{
		if (value != 0.0)
		{
			double magnitude = Math.Pow(10.0, Math.Floor(Math.Log10(Math.Abs(value))));
			double rounded = Math.Round(value / magnitude, digits - 1);
			return rounded * magnitude;
		}
		return 0.0;
	}

	public static bool AlmostEquals(double first, double second)
	{
		return MathUtil.AlmostEqualsWithin(first, second, 1E-15);
	}

	/// <summary>
	/// Uses an absolute difference, so the tolerance does not scale with the size of the inputs.
	/// </summary>
	public static bool AlmostEqualsWithin(double first, double second, double tolerance)
	{
		return Math.Abs(first - second) < tolerance;
	}

	public static bool IsNearZero(double value)
	{
		return Math.Abs(value) < 1E-20;
	}

	/// <summary>
	/// The sign is stripped and put back at the end. Magnitudes of 1 or less become powers of two;
	/// magnitudes above 10 round their leading digit, so 3700 gives 4 × 1000 = 4000; in between,
	/// the result is 1 below 3, 10 above 7.5 and 5 otherwise.
	/// </summary>
	public static double RoundToNiceStep(double value)
	{
		float sign = 1f;
		if (value < 0.0)
		{
			sign = -1f;
		}
		value /= sign;
		if (value <= 1.0)
		{
			return sign * MathUtil.RoundToPowerOfTwo(value);
		}
		if (value > 10.0)
		{
			double magnitude = Math.Floor(Math.Log10(value));
			magnitude = Math.Pow(10.0, magnitude);
			value /= magnitude;
			return magnitude * Math.Round(value) * sign;
		}
		if (value < 3.0)
		{
			return sign * 1f;
		}
		if (value > 7.5)
		{
			return sign * 10f;
		}
		return sign * 5f;
	}

	public static double RoundToMultiple(double value, double step)
	{
		double count = value / step;
		count = Math.Round(count);
		return count * step;
	}

	public static int GreatestCommonDivisor(int first, int second)
	{
		if (second != 0)
		{
			return MathUtil.GreatestCommonDivisor(second, first % second);
		}
		return first;
	}

	/// <summary>
	/// The gcd is worked out in long but cast to int on return.
	/// </summary>
	public static int GreatestCommonDivisorLong(long first, long second)
	{
		if (second != 0L)
		{
			return MathUtil.GreatestCommonDivisorLong(second, first % second);
		}
		return (int) first;
	}

	/// <summary>
	/// Widening to long before multiplying keeps the int products from overflowing.
	/// </summary>
	public static long IntegerDeterminant(int a, int b, int c, int d)
	{
		return (long) a * (long) d - (long) b * (long) c;
	}

	public static double Determinant(double a, double b, double c, double d)
	{
		return a * d - b * c;
	}

	/// <summary>
	/// A discriminant within 1e-20 of zero counts as a double root; a clearly negative one returns
	/// false with both roots left at 0. When a is positive, root1 is the smaller root.
	/// </summary>
	public static bool SolveQuadratic(double a, double b, double c, ref double root1, ref double root2)
	{
		root1 = 0.0;
		root2 = 0.0;
		double discriminant = b * b - 4.0 * a * c;
		if (discriminant > 0.0)
		{
			discriminant = Math.Sqrt(discriminant);
			root1 = (-b - discriminant) / (2.0 * a);
			root2 = (-b + discriminant) / (2.0 * a);
			return true;
		}
		if (MathUtil.IsNearZero(discriminant))
		{
			root1 = -b / (2.0 * a);
			root2 = root1;
			return true;
		}
		return false;
	}

	/// <summary>
	/// Sets bit 61, which UnpackDoubleBits reads as the extended flag, and puts four 15-bit fields
	/// at bits 45, 30, 15 and 0. The result is negated because only negative doubles are unpacked.
	/// </summary>
	public static double PackFourIntsToDouble(int first, int second, int third, int fourth)
	{
		long bits = 2305843009213693952L;
		long part = (long) first;
		bits = 2305843009213693952L + (part << 45);
		part = (long) second;
		bits += part << 30;
		part = (long) third;
		bits += part << 15;
		part = (long) fourth;
		bits += part;
		return -BitConverter.Int64BitsToDouble(bits);
	}

	/// <summary>
	/// Three 20-bit fields at bits 40, 20 and 0 with bit 61 clear, also negated.
	/// </summary>
	public static double PackThreeIntsToDouble(int first, int second, int third)
	{
		long part = (long) first;
		long bits = part << 40;
		part = (long) second;
		bits += part << 20;
		part = (long) third;
		bits += part;
		return -BitConverter.Int64BitsToDouble(bits);
	}

	/// <summary>
	/// Non-negative inputs return false with every out value zero. Negating first clears the sign
	/// bit, so the fields are read from the same bit pattern the pack methods built.
	/// </summary>
	public static bool UnpackDoubleBits(double value, out bool isExtended, out int feet, out int whole, out int numerator, out int denominator)
	{
		isExtended = false;
		feet = 0;
		whole = 0;
		numerator = 0;
		denominator = 0;
		if (value >= 0.0)
		{
			return false;
		}
		long bits = BitConverter.DoubleToInt64Bits(-value);
		isExtended = ((bits >> 61 & 1L) == 1L);
		if (isExtended)
		{
			feet = (int) (bits >> 45) & 32767;
			whole = (int) (bits >> 30) & 32767;
			numerator = (int) (bits >> 15) & 32767;
			denominator = (int) bits & 32767;
		}
		else
		{
			whole = (int) (bits >> 40) & 1048575;
			numerator = (int) (bits >> 20) & 1048575;
			denominator = (int) bits & 1048575;
		}
		return true;
	}

	/// <summary>
	/// Example: an extended value with fields 1, 2, 3 and 4 decodes to 2 + 3/4 + 1×12 = 14.75. A
	/// zero denominator adds no fraction, and non-packed values are returned unchanged.
	/// </summary>
	public static double DecodeFractionalValue(double value)
	{
		bool isExtended;
		int feet;
		int whole;
		int numerator;
		int denominator;
		if (MathUtil.UnpackDoubleBits(value, out isExtended, out feet, out whole, out numerator, out denominator))
		{
			double result = whole + ((denominator > 0) ? ((double) numerator / (double) denominator) : 0.0);
			if (isExtended)
			{
				result += feet * 12.0;
			}
			return result;
		}
		return value;
	}
}
