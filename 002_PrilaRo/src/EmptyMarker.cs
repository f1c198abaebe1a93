/*
 * Declares an empty sealed type with no members or behavior.
 */
using System.Runtime.InteropServices;

namespace PrilaRo
{
	[ComVisible(false)]
	public sealed class EmptyMarker
	{
	}
}
