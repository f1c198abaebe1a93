using System.Runtime.InteropServices;

/*
 * Sorted multiset of long keys
 */
[ComVisibleAttribute (false)]
public sealed class LongSortedMultiSet : SortedMultiSet<long>
{

} // end class LongSortedMultiSet : SortedMultiSet<long>
