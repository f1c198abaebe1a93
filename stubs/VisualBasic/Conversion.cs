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
		/// the first other character ends it ("12abc" = 12, "" = 0).</summary>
		public static double Val(string InputStr)
		{
			if (InputStr == null)
			{
				return 0;
			}
			int i = 0;
			Conversion.SkipBlanks(InputStr, ref i);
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
			return double.Parse(number.ToString(), NumberStyles.Float, CultureInfo.InvariantCulture);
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
