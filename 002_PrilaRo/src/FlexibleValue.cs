/*
 * Holds one measurement that is either null, a plain decimal, a fraction or a feet-and-inches
 * value, and tracks which of these it currently is. Assign and AssignRaw parse text and pick the
 * kind from its characters: quote marks mean feet-inches, a slash means fraction, anything else is
 * parsed as a double. SetFormat can also pick the kind and sets the denominator digit count on
 * both converters. GetDisplayText, GetFormattedText and GetNumericValue read from whichever store
 * matches the current kind, so the kind and the filled store must agree.
 */
using System;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Text;

[ComVisible(false)]
public sealed class FlexibleValue
{
	//=========
	// 字段
	//=========

	private FeetInches fractionConverter = new FeetInches();

	/// <summary>
	/// Separate converter used only for the FeetInches kind; fractionConverter serves the Fraction
	/// kind and is the one GetTable and SetTable expose.
	/// </summary>
	private FeetInches feetInches = new FeetInches();

	/// <summary>
	/// Trimmed text from SetFormat; when empty, GetFormattedText uses the default ToString for
	/// decimals.
	/// </summary>
	private string format = string.Empty;

	private double numericValue;

	private ValueKind kind = ValueKind.Decimal;

	/// <summary>
	/// Starts null; Assign, AssignRaw and a non-NaN SetNumericValue clear it, while Reset and a NaN
	/// set it.
	/// </summary>
	private bool isNull = true;

	/// <summary>
	/// When false, SetNumericValue leaves feetInches at its old value.
	/// </summary>
	private bool syncEnabled = true;

	public static bool HasQuoteChars(string text)
	{
		return text.IndexOf('"') != -1 || text.IndexOf('\'') != -1;
	}

	public static bool ContainsSlash(string text)
	{
		return text.IndexOf('/') != -1;
	}

	/// <summary>
	/// Counts the characters after the slash, up to a double quote or the end. For "1/16\"" that is
	/// 4 - 1 - 1 = 2; for "1/64" it is 4 - 1 - 1 = 2.
	/// </summary>
	private void ApplyDenominatorPrecision(string text)
	{
		int num = text.IndexOf('/');
		int num2 = text.IndexOf('"');
		if (num2 != -1)
		{
			num = num2 - num - 1;
		}
		else
		{
			num = text.Length - num - 1;
		}
		this.fractionConverter.SetDenominatorPrecision(num);
		this.feetInches.SetDenominatorPrecision(num);
	}

	private void Reset()
	{
		// The kind and feetInches are left as they were; only the null flag, the fraction store
		// and the decimal are cleared.
		this.isNull = true;
		this.fractionConverter.SetZero();
		this.numericValue = 0.0;
	}

	private string ExtractNumericChars(string text)
	{
		StringBuilder stringBuilder = new StringBuilder(text.Length);
		// Keeps digits, signs, exponent letters and the current culture's decimal separator, so
		// "12.5 mm" becomes "12.5" where the separator is ".".
		string str = "0123456789-+eE" + CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;
		for (int i = 0; i < text.Length; i++)
		{
			if (str.IndexOf(text[i]) != -1)
			{
				stringBuilder.Append(text[i]);
			}
		}
		return stringBuilder.ToString();
	}

	public string GetDisplayText()
	{
		string result;
		if (this.isNull)
		{
			result = "NULL";
		}
		else
		{
			ValueKind valueKind = this.kind;
			if (valueKind != ValueKind.FeetInches)
			{
				if (valueKind != ValueKind.Fraction)
				{
					result = this.numericValue.ToString();
				}
				else
				{
					result = this.fractionConverter.ToFractionString();
				}
			}
			else
			{
				result = this.feetInches.ToFractionString();
			}
		}
		return result;
	}

	public void Assign(string text)
	{
		// The literal "NULL" is accepted here so that text from GetDisplayText round-trips back to
		// a null value.
		if (text == "NULL" || text == string.Empty)
		{
			this.Reset();
		}
		else
		{
			this.isNull = false;
			// Quotes are checked before the slash, so "3/4\"" becomes FeetInches, not Fraction.
			if (FlexibleValue.HasQuoteChars(text))
			{
				this.SetKind(ValueKind.FeetInches);
				this.feetInches.ParseFraction(text);
			}
			else
			{
				if (FlexibleValue.ContainsSlash(text))
				{
					this.SetKind(ValueKind.Fraction);
					this.fractionConverter.ParseFraction(text);
				}
				else
				{
					this.SetKind(ValueKind.Decimal);
					// Parsed with the current culture; any stray character makes double.Parse
					// throw.
					this.numericValue = double.Parse(text);
				}
			}
		}
	}

	public string GetFormattedText()
	{
		string result;
		if (this.isNull)
		{
			result = string.Empty;
		}
		else
		{
			ValueKind valueKind = this.kind;
			if (valueKind != ValueKind.FeetInches)
			{
				if (valueKind != ValueKind.Fraction)
				{
					if (this.format != string.Empty)
					{
						string text = string.Empty;
						// A custom format with no placeholders returns its own text unchanged,
						// which is caught by the comparison below; a format string that throws
						// falls back to the default text.
						try
						{
							text = this.numericValue.ToString(this.format);
							if (text.Equals(this.format, StringComparison.OrdinalIgnoreCase))
							{
								text = this.numericValue.ToString();
							}
							result = text;
						}
						catch
						{
							result = this.numericValue.ToString();
						}
					}
					else
					{
						result = this.numericValue.ToString();
					}
				}
				else
				{
					result = this.fractionConverter.ToText();
				}
			}
			else
			{
				result = this.feetInches.ToText();
			}
		}
		return result;
	}

	public void AssignRaw(string text)
	{
		// Unlike Assign, the text "NULL" is not treated as null here.
		if (text == string.Empty)
		{
			this.Reset();
		}
		else
		{
			this.isNull = false;
			if (FlexibleValue.HasQuoteChars(text))
			{
				this.SetKind(ValueKind.FeetInches);
				this.feetInches.Parse(text);
			}
			else
			{
				if (FlexibleValue.ContainsSlash(text))
				{
					this.SetKind(ValueKind.Fraction);
					this.fractionConverter.Parse(text);
				}
				else
				{
					this.SetKind(ValueKind.Decimal);
					// Non-numeric characters are dropped first, so units or labels around the
					// number do not reach double.Parse.
					this.numericValue = double.Parse(this.ExtractNumericChars(text));
				}
			}
		}
	}

	public FeetInches GetTable()
	{
		return this.fractionConverter;
	}

	public void SetTable(FeetInches converter)
	{
		// The decimal copy is refreshed from the new converter, but the kind and null flag are
		// left unchanged.
		this.fractionConverter = converter;
		this.numericValue = this.fractionConverter.ToDouble();
	}

	public double GetNumericValue()
	{
		double result;
		if (this.IsNull())
		{
			result = 0.0;
		}
		else
		{
			ValueKind valueKind = this.kind;
			if (valueKind != ValueKind.Fraction)
			{
				if (valueKind != ValueKind.FeetInches)
				{
					result = this.numericValue;
				}
				else
				{
					result = this.feetInches.ToDouble();
				}
			}
			else
			{
				result = this.fractionConverter.ToDouble();
			}
		}
		return result;
	}

	public void SetNumericValue(double value)
	{
		// NaN marks the value null and leaves the stored numbers untouched.
		this.isNull = double.IsNaN(value);
		if (!this.isNull)
		{
			this.numericValue = value;
			this.fractionConverter.SetValue(value);
			if (this.syncEnabled)
			{
				this.feetInches.SetValue(value);
			}
		}
	}

	public ValueKind GetKind()
	{
		return this.kind;
	}

	public void SetKind(ValueKind valueKind)
	{
		this.kind = valueKind;
	}

	public bool IsNull()
	{
		return this.isNull;
	}

	public bool IsSyncEnabled()
	{
		return this.syncEnabled;
	}

	public void SetSyncEnabled(bool enabled)
	{
		this.syncEnabled = enabled;
	}

	public int GetPrecision()
	{
		// Read from fractionConverter only; SetPrecision writes the same maximum to both
		// converters.
		return this.fractionConverter.GetMaxDenominator();
	}

	public void SetPrecision(int precision)
	{
		this.fractionConverter.SetMaxDenominator(precision);
		this.feetInches.SetMaxDenominator(precision);
	}

	public string GetFormat()
	{
		return this.format;
	}

	public void SetFormat(string text)
	{
		this.format = text.Trim();
		if (!FlexibleValue.ContainsSlash(this.format))
		{
			this.SetKind(ValueKind.Decimal);
		}
		else
		{
			// The denominator digit count is set only for formats that contain a slash.
			this.ApplyDenominatorPrecision(this.format);
			if (FlexibleValue.HasQuoteChars(this.format))
			{
				this.SetKind(ValueKind.FeetInches);
			}
			else
			{
				this.SetKind(ValueKind.Fraction);
			}
		}
	}

	public int GetDigitCount()
	{
		int result;
		// Chooses the converter by kind, since the two converters can hold different precisions.
		if (this.GetKind() == ValueKind.FeetInches)
		{
			result = this.feetInches.GetDenominatorPrecision();
		}
		else
		{
			result = this.fractionConverter.GetDenominatorPrecision();
		}
		return result;
	}
}
