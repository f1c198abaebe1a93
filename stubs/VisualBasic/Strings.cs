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

		/// <summary>Formats a value by a format pattern ("##0.00"), in the current culture.</summary>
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
			return formattable.ToString(Style, CultureInfo.CurrentCulture);
		}
	}
}
