// Stands in for Microsoft.VisualBasic.Strings (Format): Debian's Mono has no Microsoft.VisualBasic assembly.
using System;
using System.Globalization;

namespace Microsoft.VisualBasic
{
	public sealed class Strings
	{
		private Strings()
		{
		}

		/// <summary>Formats a value by a named format ("Fixed", "Percent", "Yes/No" ...) or by a format pattern, in the current culture.</summary>
		public static string Format(object Expression, string Style = "")
		{
			if (Expression == null)
			{
				return string.Empty;
			}
			IFormattable formattable = Expression as IFormattable;
			if (string.IsNullOrEmpty(Style) || formattable == null)
			{
				return formattable == null ? Expression.ToString() : formattable.ToString(null, CultureInfo.CurrentCulture);
			}
			switch (Style.ToLowerInvariant())
			{
				case "general number":
					Style = "G";
					break;
				case "currency":
					Style = "C";
					break;
				case "fixed":
					Style = "0.00";
					break;
				case "standard":
					Style = "N2";
					break;
				case "percent":
					Style = "0.00%";
					break;
				case "scientific":
					Style = "0.00E+00";
					break;
				case "yes/no":
					return Convert.ToDouble(Expression) != 0 ? "Yes" : "No";
				case "true/false":
					return Convert.ToDouble(Expression) != 0 ? "True" : "False";
				case "on/off":
					return Convert.ToDouble(Expression) != 0 ? "On" : "Off";
			}
			return formattable.ToString(Style, CultureInfo.CurrentCulture);
		}
	}
}
