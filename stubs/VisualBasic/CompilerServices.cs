// Stands in for Microsoft.VisualBasic.CompilerServices (Operators.CompareString, Utils.CopyArray,
// ProjectData.SetProjectError/ClearProjectError, NewLateBinding.LateGet): Debian's Mono has no Microsoft.VisualBasic assembly.
using System;
using System.Globalization;
using System.Reflection;

namespace Microsoft.VisualBasic.CompilerServices
{
	public sealed class Operators
	{
		private Operators()
		{
		}

		/// <summary>VB's string comparison: Nothing equals ""; binary (ordinal) or, with TextCompare, by the current
		/// culture ignoring case, kana and width. Returns -1, 0 or 1.</summary>
		public static int CompareString(string Left, string Right, bool TextCompare)
		{
			Left = Left ?? string.Empty;
			Right = Right ?? string.Empty;
			int result = TextCompare
				? CultureInfo.CurrentCulture.CompareInfo.Compare(Left, Right, CompareOptions.IgnoreCase | CompareOptions.IgnoreKanaType | CompareOptions.IgnoreWidth)
				: string.CompareOrdinal(Left, Right);
			return Math.Sign(result);
		}
	}

	public sealed class Utils
	{
		private Utils()
		{
		}

		/// <summary>ReDim Preserve: copies what fits of arySrc into aryDest (only the last dimension may differ) and returns aryDest.</summary>
		public static Array CopyArray(Array arySrc, Array aryDest)
		{
			if (arySrc == null)
			{
				return aryDest;
			}
			if (arySrc.Rank != aryDest.Rank)
			{
				throw new InvalidCastException("'ReDim' cannot change the number of dimensions of an array.");
			}
			for (int d = 0; d < arySrc.Rank - 1; d++)
			{
				if (arySrc.GetLength(d) != aryDest.GetLength(d))
				{
					throw new ArrayTypeMismatchException("'ReDim' can only change the rightmost dimension.");
				}
			}
			int srcLast = arySrc.GetLength(arySrc.Rank - 1);
			int destLast = aryDest.GetLength(aryDest.Rank - 1);
			int count = Math.Min(srcLast, destLast);
			if (count == 0)
			{
				return aryDest;
			}
			int rows = arySrc.Length / srcLast;
			for (int r = 0; r < rows; r++)
			{
				Array.Copy(arySrc, r * srcLast, aryDest, r * destLast, count);
			}
			return aryDest;
		}
	}

	public sealed class ProjectData
	{
		[ThreadStatic]
		private static Exception projectError;

		private ProjectData()
		{
		}

		/// <summary>Keeps the exception a Catch block caught, as VB's Err object does.</summary>
		public static void SetProjectError(Exception ex)
		{
			ProjectData.projectError = ex;
		}

		public static void ClearProjectError()
		{
			ProjectData.projectError = null;
		}
	}

	public sealed class NewLateBinding
	{
		private NewLateBinding()
		{
		}

		/// <summary>Late-bound get: reads the public property or field, or calls the public method, named MemberName
		/// (any case) on Instance, or on Type when Instance is Nothing.</summary>
		public static object LateGet(object Instance, Type Type, string MemberName, object[] Arguments, string[] ArgumentNames, Type[] TypeArguments, bool[] CopyBack)
		{
			if (Instance == null && Type == null)
			{
				throw new NullReferenceException("Object variable or With block variable not set.");
			}
			Type type = Instance == null ? Type : Instance.GetType();
			BindingFlags flags = BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static | BindingFlags.IgnoreCase
				| BindingFlags.GetProperty | BindingFlags.GetField | BindingFlags.InvokeMethod | BindingFlags.OptionalParamBinding;
			try
			{
				return type.InvokeMember(MemberName, flags, null, Instance, Arguments ?? new object[0], null, null, ArgumentNames);
			}
			catch (MissingMemberException)
			{
				throw new MissingMemberException(string.Format("Public member '{0}' on type '{1}' not found.", MemberName, type.Name));
			}
			catch (TargetInvocationException ex)
			{
				throw ex.InnerException;
			}
		}
	}
}
