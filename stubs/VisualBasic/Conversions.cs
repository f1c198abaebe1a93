// Stands in for Microsoft.VisualBasic.CompilerServices.Conversions (ToString, ToDouble, ToSingle, ToBoolean):
// Debian's Mono has no Microsoft.VisualBasic assembly.
using System;
using System.Globalization;

namespace Microsoft.VisualBasic.CompilerServices
{
	public sealed class Conversions
	{
		private Conversions()
		{
		}

		public static string ToString(bool Value)
		{
			return Value ? "True" : "False";
		}

		public static string ToString(int Value)
		{
			return Value.ToString(null, CultureInfo.CurrentCulture);
		}

		public static string ToString(float Value)
		{
			return Value.ToString(null, CultureInfo.CurrentCulture);
		}

		public static string ToString(double Value)
		{
			return Value.ToString("G", CultureInfo.CurrentCulture);
		}

		/// <summary>Text as is (Nothing stays Nothing), a bool as True/False, a number or date in the current culture;
		/// any other value throws InvalidCastException.</summary>
		public static string ToString(object Value)
		{
			if (Value == null || Value is string)
			{
				return (string)Value;
			}
			if (Value is bool)
			{
				return ToString((bool)Value);
			}
			if (Value is IConvertible && !(Value is DBNull))
			{
				return ((IConvertible)Value).ToString(CultureInfo.CurrentCulture);
			}
			throw new InvalidCastException(string.Format("Conversion from type '{0}' to type 'String' is not valid.", Value.GetType().Name));
		}

		/// <summary>Reads a number in the current culture; null is 0, any other text that is no number
		/// (the empty one too) throws InvalidCastException.</summary>
		public static double ToDouble(string Value)
		{
			if (Value == null)
			{
				return 0;
			}
			double result;
			if (Conversions.TryParseDouble(Value, out result))
			{
				return result;
			}
			throw new InvalidCastException(string.Format("Conversion from string \"{0}\" to type 'Double' is not valid.", Value));
		}

		public static float ToSingle(string Value)
		{
			if (Value == null)
			{
				return 0;
			}
			double result;
			if (!Conversions.TryParseDouble(Value, out result))
			{
				throw new InvalidCastException(string.Format("Conversion from string \"{0}\" to type 'Single' is not valid.", Value));
			}
			if (result < float.MinValue || result > float.MaxValue)
			{
				throw new OverflowException("Arithmetic operation resulted in an overflow.");
			}
			return (float)result;
		}

		/// <summary>Nothing is False, a bool is itself; any other value throws InvalidCastException.</summary>
		public static bool ToBoolean(object Value)
		{
			if (Value == null)
			{
				return false;
			}
			if (Value is bool)
			{
				return (bool)Value;
			}
			throw new InvalidCastException(string.Format("Conversion from type '{0}' to type 'Boolean' is not valid.", Value.GetType().Name));
		}

		private static bool TryParseDouble(string text, out double result)
		{
			string trimmed = text.Trim();
			return double.TryParse(trimmed, NumberStyles.Any, CultureInfo.CurrentCulture, out result);
		}
	}
}
