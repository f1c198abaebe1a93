// Stands in for Microsoft.VisualBasic.Conversion (Int, Val): Debian's Mono has no Microsoft.VisualBasic assembly.
using System;
using System.Globalization;
using System.Text;

namespace Microsoft.VisualBasic
{
	public sealed class Conversion
	{
		private Conversion()
		{
		}

		/// <summary>The integer part, rounded down (Int(-2.5) = -3).</summary>
		public static double Int(double Number)
		{
			return Math.Floor(Number);
		}

		public static float Int(float Number)
		{
			return (float)Math.Floor(Number);
		}

		/// <summary>The number at the start of a text, read with '.' as the decimal point; blanks are skipped,
		/// the first other character ends it ("12abc" = 12, "" = 0); "&amp;H" and "&amp;O" start hexadecimal and octal.</summary>
		public static double Val(string InputStr)
		{
			if (InputStr == null)
			{
				return 0;
			}
			int i = 0;
			Conversion.SkipBlanks(InputStr, ref i);
			if (i + 1 < InputStr.Length && InputStr[i] == '&')
			{
				char radix = char.ToUpperInvariant(InputStr[i + 1]);
				if (radix == 'H' || radix == 'O')
				{
					return Conversion.ValRadix(InputStr, i + 2, radix == 'H' ? 16 : 8);
				}
			}
			StringBuilder number = new StringBuilder();
			if (i < InputStr.Length && (InputStr[i] == '-' || InputStr[i] == '+'))
			{
				number.Append(InputStr[i++]);
			}
			bool point = false;
			bool digits = false;
			for (; i < InputStr.Length; i++)
			{
				char c = InputStr[i];
				if (c >= '0' && c <= '9')
				{
					number.Append(c);
					digits = true;
				}
				else if (c == '.' && !point)
				{
					number.Append(c);
					point = true;
				}
				else if (!Conversion.IsBlank(c))
				{
					break;
				}
			}
			if (!digits)
			{
				return 0;
			}
			if (i < InputStr.Length && "EeDd".IndexOf(InputStr[i]) >= 0)
			{
				int j = i + 1;
				Conversion.SkipBlanks(InputStr, ref j);
				StringBuilder exponent = new StringBuilder("E");
				if (j < InputStr.Length && (InputStr[j] == '-' || InputStr[j] == '+'))
				{
					exponent.Append(InputStr[j++]);
				}
				for (; j < InputStr.Length && (char.IsDigit(InputStr[j]) || Conversion.IsBlank(InputStr[j])); j++)
				{
					if (!Conversion.IsBlank(InputStr[j]))
					{
						exponent.Append(InputStr[j]);
					}
				}
				if (char.IsDigit(exponent[exponent.Length - 1]))
				{
					number.Append(exponent);
				}
			}
			return double.Parse(number.ToString(), NumberStyles.Float, CultureInfo.InvariantCulture);
		}

		private static double ValRadix(string text, int i, int radix)
		{
			long value = 0;
			for (; i < text.Length; i++)
			{
				char c = text[i];
				if (Conversion.IsBlank(c))
				{
					continue;
				}
				int digit = c >= '0' && c <= '9' ? c - '0' : (c >= 'A' && c <= 'F') || (c >= 'a' && c <= 'f') ? char.ToUpperInvariant(c) - 'A' + 10 : radix;
				if (digit >= radix)
				{
					break;
				}
				value = unchecked(value * radix + digit);
			}
			// As VB: a value that fits 16 or 32 bits is read as a signed Short or Integer ("&HFFFF" = -1).
			if (value >= 0 && value <= ushort.MaxValue)
			{
				return unchecked((short)value);
			}
			if (value >= 0 && value <= uint.MaxValue)
			{
				return unchecked((int)value);
			}
			return value;
		}

		private static void SkipBlanks(string text, ref int i)
		{
			while (i < text.Length && Conversion.IsBlank(text[i]))
			{
				i++;
			}
		}

		private static bool IsBlank(char c)
		{
			return c == ' ' || c == '\t' || c == '\n' || c == '\r' || c == '\u3000';
		}
	}
}
