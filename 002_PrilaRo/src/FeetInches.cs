/*
 * Holds a length in inches as an unreduced fraction numerator/denominator, where a zero
 * denominator marks an unset value. Text such as 5' 3 1/2" is parsed into it and formatted back by
 * ToString, doubles are turned into fractions by ToFraction within limits set by
 * denominatorPrecision and maxDenominator, and the operators combine fractions by
 * cross-multiplying. Results are never reduced unless Reduce is called.
 */
using System;

[System.Runtime.InteropServices.ComVisible(false)]
public sealed class FeetInches : IComparable
{
	private int numerator;

	private int denominator;

	/// <summary>
	/// Largest denominator SetValue may pick; SetDenominatorPrecision keeps it at 10^precision - 1,
	/// capped at 500.
	/// </summary>
	private int maxDenominator = 500;

	/// <summary>
	/// Decimal digits allowed in a denominator chosen by SetValue; parsing sets it from the parsed
	/// denominator, or to 0 when no fraction is given.
	/// </summary>
	private int denominatorPrecision = 2;

	public FeetInches()
	{
		this.numerator = 0;
		this.denominator = 0;
	}

	public FeetInches(int numerator, int denominator)
	{
		this.numerator = numerator;
		this.denominator = denominator;
	}

	/// <summary>
	/// Example: 5 ft 3 1/2 in gives 1 + 3*2 + 5*12*2 = 127 over 2, that is 63.5 inches.
	/// </summary>
	public FeetInches(int feet, int inches, int fractionNumerator, int fractionDenominator)
	{
		this.numerator = fractionNumerator + inches * fractionDenominator + feet * 12 * fractionDenominator;
		this.denominator = fractionDenominator;
	}

	/// <summary>
	/// Reads the given range as an integer, multiplied by 12 if it ends in an apostrophe and with a
	/// trailing double quote dropped; any failure, including an empty range, is rethrown as a plain
	/// Exception.
	/// </summary>
	private int ParseWholePart(string text, int start, int length)
	{
		int result;
		try
		{
			if (text[start + length - 1] == '\'')
			{
				result = int.Parse(text.Substring(start, length - 1)) * 12;
				return result;
			}
			if (text[start + length - 1] == '"')
			{
				result = int.Parse(text.Substring(start, length - 1));
				return result;
			}
			result = int.Parse(text.Substring(start, length));
		}
		catch
		{
			throw new Exception("FeetInches Erorr. Incorrect whole part format.");
		}
		return result;
	}

	private void ParseText(string text)
	{
		int feetInches = 0;
		int inches = 0;
		int fractionNumerator = 0;
		int fractionDenominator = 1;
		// Tracing "5' 3 1/2\"": the apostrophe gives 60 inches of feet, skipping it and the space
		// leaves "3 1/2\"", the last space gives inches 3 (int.Parse accepts the trailing space),
		// and the slash splits numerator 1 from denominator 2, so the result is (60 + 3) * 2 + 1 =
		// 127 over 2.
		int position = text.IndexOf('\'');
		if (position != -1)
		{
			feetInches = this.ParseWholePart(text, 0, position + 1);
			// Skips the apostrophe and one separator character; for "5'" alone remaining is
			// negative and the rest of the text becomes empty.
			position += 2;
			int remaining = text.Length - position;
			if (remaining > 0)
			{
				text = text.Substring(position, remaining);
			}
			else
			{
				text = string.Empty;
			}
		}
		if (text != string.Empty)
		{
			position = text.LastIndexOf(' ');
			if (position != -1)
			{
				position++;
				inches = this.ParseWholePart(text, 0, position);
			}
			else
			{
				position = 0;
			}
			int slash = text.IndexOf('/');
			if (slash != -1)
			{
				try
				{
					fractionNumerator = int.Parse(text.Substring(position, slash - position));
				}
				catch
				{
					throw new Exception("FeetInches Erorr. Incorrect nominator format.");
				}
				try
				{
					fractionDenominator = this.ParseWholePart(text, slash + 1, text.Length - slash - 1);
					if (fractionDenominator <= 0)
					{
						throw new Exception("FeetInches Erorr. Denominator must be more than zero.");
					}
					// Digit count of the denominator: ceil(log10 d), plus one when d is an exact
					// power of ten, so 8 gives 1, 10 gives 2 and 1 gives 1.
					this.denominatorPrecision = (int)Math.Ceiling(Math.Log10((double)fractionDenominator));
					if (Math.Pow(10.0, (double)this.denominatorPrecision) == (double)fractionDenominator)
					{
						this.denominatorPrecision++;
					}
				}
				catch
				{
					throw new Exception("FeetInches Erorr. Incorrect denominator format.");
				}
			}
			else
			{
				this.denominatorPrecision = 0;
				// With no space and no slash the whole remaining text is one number of inches,
				// such as "7\"" giving 7 over 1.
				if (position == 0)
				{
					try
					{
						inches = this.ParseWholePart(text, 0, text.Length);
					}
					catch
					{
						throw new Exception("FeetInches Erorr. Incorrect whole part format.");
					}
				}
			}
		}
		this.numerator = (feetInches + inches) * fractionDenominator + fractionNumerator;
		this.denominator = fractionDenominator;
	}

	// The nearest fraction to value whose denominator has at most precision digits and is at most maxDenominator;
	// of equally near fractions the one with the smallest denominator.
	public static void ToFraction(double value, int precision, int maxDenominator, ref int num, ref int den)
	{
		// The limit is also bounded by the digit count: precision 2 allows at most 99, and
		// precision 0 allows nothing above 1, so the result is just the rounded integer.
		int limit = Math.Min(maxDenominator, (int)Math.Pow(10.0, (double)precision) - 1);
		num = (int)Math.Round(value);
		den = 1;
		double best = Math.Abs(value - (double)num);
		// Tries every denominator up to the limit and keeps a candidate only if it is closer by
		// more than 1e-12, so ties keep the smaller denominator; the loop stops once the error is
		// within 1e-9. Example: 0.375 with precision 2 improves at 1/2, 1/3 and 2/5 and stops at
		// 3/8 with zero error.
		for (int d = 2; d <= limit && best > 1e-09; d++)
		{
			int n = (int)Math.Round(value * (double)d);
			double error = Math.Abs(value - (double)n / (double)d);
			if (error < best - 1e-12)
			{
				best = error;
				num = n;
				den = d;
			}
		}
	}

	private void SetFromDouble(double value)
	{
		// Uses this instance's precision and limit, so the same double can yield a different
		// fraction after SetDenominatorPrecision.
		FeetInches.ToFraction(value, this.denominatorPrecision, this.GetMaxDenominator(), ref this.numerator, ref this.denominator);
	}

	public static bool operator >(FeetInches left, FeetInches right)
	{
		// Cross-multiplies, which orders the values correctly only when both denominators are
		// positive.
		return left.numerator * right.denominator > right.numerator * left.denominator;
	}

	public static bool operator <(FeetInches left, FeetInches right)
	{
		return left.numerator * right.denominator < right.numerator * left.denominator;
	}

	public static bool operator ==(FeetInches left, FeetInches right)
	{
		return left.numerator == right.numerator && left.denominator == right.denominator;
	}

	public static bool operator !=(FeetInches left, FeetInches right)
	{
		return left.numerator != right.numerator || left.denominator != right.denominator;
	}

	public static FeetInches operator +(FeetInches left, FeetInches right)
	{
		FeetInches result = new FeetInches();
		// A zero denominator marks an unset operand, so the other operand is returned; equal
		// denominators just add numerators, and otherwise 1/2 + 1/3 gives 5/6 over the product of
		// the denominators.
		if (left.denominator == right.denominator)
		{
			result.denominator = left.denominator;
			result.numerator = left.numerator + right.numerator;
		}
		else if (left.denominator == 0)
		{
			result.denominator = right.denominator;
			result.numerator = right.numerator;
		}
		else if (right.denominator == 0)
		{
			result.denominator = left.denominator;
			result.numerator = left.numerator;
		}
		else
		{
			result.denominator = left.denominator * right.denominator;
			result.numerator = left.numerator * right.denominator + right.numerator * left.denominator;
		}
		return result;
	}

	public static FeetInches operator -(FeetInches left, FeetInches right)
	{
		FeetInches result = new FeetInches();
		if (left.denominator == right.denominator)
		{
			result.denominator = left.denominator;
			result.numerator = left.numerator - right.numerator;
		}
		else if (left.denominator == 0)
		{
			result.denominator = right.denominator;
			result.numerator = -right.numerator;
		}
		else if (right.denominator == 0)
		{
			result.denominator = left.denominator;
			result.numerator = left.numerator;
		}
		else
		{
			result.denominator = left.denominator * right.denominator;
			result.numerator = left.numerator * right.denominator - right.numerator * left.denominator;
		}
		return result;
	}

	public static FeetInches operator *(FeetInches left, FeetInches right)
	{
		FeetInches result = new FeetInches();
		result.numerator = left.numerator * right.numerator;
		result.denominator = left.denominator * right.denominator;
		return result;
	}

	public static FeetInches operator *(int factor, FeetInches value)
	{
		FeetInches result = new FeetInches();
		result.numerator = factor * value.numerator;
		result.denominator = value.denominator;
		return result;
	}

	public static FeetInches operator *(FeetInches value, int factor)
	{
		return factor * value;
	}

	public static FeetInches operator /(FeetInches left, FeetInches right)
	{
		FeetInches result = new FeetInches();
		result.numerator = left.numerator * right.denominator;
		// A right operand with a zero numerator produces a zero denominator, which marks the
		// result as unset.
		result.denominator = left.denominator * right.numerator;
		return result;
	}

	public override string ToString()
	{
		// Example 127/2: feet 63 / 12 = 5, inches 63 - 60 = 3 and fraction 1/2, printed as 5' 3
		// 1/2"; a value with no parts prints as an empty string.
		int feet = this.GetFeet();
		int inches = this.GetInches();
		int fractionNumerator = this.GetFractionNumerator();
		int fractionDenominator = this.GetAbsDenominator();
		string result;
		if (feet != 0)
		{
			if (inches != 0)
			{
				if (fractionNumerator != 0)
				{
					result = string.Format("{0}' {1} {2}/{3}\"", new object[]
					{
						feet,
						inches,
						fractionNumerator,
						fractionDenominator
					});
				}
				else
				{
					result = string.Format("{0}' {1}\"", feet, inches);
				}
			}
			else if (fractionNumerator != 0)
			{
				result = string.Format("{0}' {1}/{2}\"", feet, fractionNumerator, fractionDenominator);
			}
			else
			{
				result = string.Format("{0}'", feet);
			}
		}
		else if (inches != 0)
		{
			if (fractionNumerator != 0)
			{
				result = string.Format("{0} {1}/{2}\"", inches, fractionNumerator, fractionDenominator);
			}
			else
			{
				result = string.Format("{0}\"", inches);
			}
		}
		else if (fractionNumerator != 0)
		{
			result = string.Format("{0}/{1}\"", fractionNumerator, fractionDenominator);
		}
		else
		{
			result = string.Empty;
		}
		return result;
	}

	public override bool Equals(object obj)
	{
		bool result;
		try
		{
			// A null argument, another type or a failing cast makes this throw, and the catch
			// turns that into false.
			result = (this == (FeetInches)obj);
		}
		catch
		{
			result = false;
		}
		return result;
	}

	public int CompareTo(object target)
	{
		if (!(target is FeetInches))
		{
			throw new ArgumentException("obj must be of type 'FeetInches'");
		}
		FeetInches other = (FeetInches)target;
		int result;
		if (this == other || this.ToDouble() == other.ToDouble())
		{
			result = 0;
		}
		else if (this > other)
		{
			result = 1;
		}
		else
		{
			result = -1;
		}
		return result;
	}

	public void Reduce()
	{
		// Equal numerator and denominator collapse straight to 1/1; otherwise both are divided by
		// MathUtil.GreatestCommonDivisor.
		if (this.denominator != this.numerator)
		{
			int divisor = MathUtil.GreatestCommonDivisor(this.denominator, this.numerator);
			this.denominator /= divisor;
			this.numerator /= divisor;
		}
		else
		{
			this.denominator = 1;
			this.numerator = 1;
		}
	}

	public override int GetHashCode()
	{
		// Built from the same two fields that == compares, so values equal under == hash alike.
		return this.denominator.GetHashCode() ^ this.numerator.GetHashCode();
	}

	public void SetZero()
	{
		this.numerator = 0;
		this.denominator = 0;
	}

	public string ToFractionString()
	{
		return string.Format("{0}/{1}\"", this.numerator, this.denominator);
	}

	public void ParseFraction(string text)
	{
		int slash = text.IndexOf('/');
		this.numerator = int.Parse(text.Substring(0, slash));
		// Reverses ToFractionString: the denominator drops the final inch mark, so "127/2\"" gives
		// 127 and 2.
		this.denominator = int.Parse(text.Substring(slash + 1, text.Length - slash - 2));
	}

	public string ToText()
	{
		return this.ToString();
	}

	public void Parse(string text)
	{
		this.ParseText(text);
	}

	public int GetFeet()
	{
		int result;
		if (this.denominator != 0)
		{
			result = this.numerator / this.denominator / 12;
		}
		else
		{
			result = 0;
		}
		return result;
	}

	public int GetInches()
	{
		int result;
		if (this.denominator != 0)
		{
			result = this.numerator / this.denominator - this.GetFeet() * 12;
		}
		else
		{
			result = 0;
		}
		return result;
	}

	public int GetFractionNumerator()
	{
		int result;
		if (this.IsInvalid())
		{
			result = 0;
		}
		else if (this.numerator / this.denominator == 0)
		{
			result = this.numerator % this.denominator;
		}
		else
		{
			result = Math.Abs(this.numerator) % this.denominator;
		}
		return result;
	}

	public int GetAbsDenominator()
	{
		return Math.Abs(this.denominator);
	}

	public double ToDouble()
	{
		double result;
		if (!this.IsInvalid())
		{
			result = (double)this.numerator / (double)this.denominator;
		}
		else
		{
			result = 0.0;
		}
		return result;
	}

	public void SetValue(double value)
	{
		this.SetFromDouble(value);
	}

	public bool IsInvalid()
	{
		return this.denominator == 0;
	}

	public int GetNumerator()
	{
		return this.numerator;
	}

	public void SetNumerator(int value)
	{
		this.numerator = value;
	}

	public int GetDenominator()
	{
		return this.denominator;
	}

	public void SetDenominator(int value)
	{
		this.denominator = value;
	}

	public int GetMaxDenominator()
	{
		return this.maxDenominator;
	}

	public void SetMaxDenominator(int value)
	{
		this.maxDenominator = value;
	}

	public int GetDenominatorPrecision()
	{
		return this.denominatorPrecision;
	}

	public void SetDenominatorPrecision(int value)
	{
		this.denominatorPrecision = value;
		// Example: precision 2 gives a limit of 99, while precision 3 gives 999 and is capped to
		// 500.
		this.maxDenominator = (int)Math.Pow(10.0, (double)this.denominatorPrecision) - 1;
		if (this.maxDenominator > 500)
		{
			this.maxDenominator = 500;
		}
	}
}
