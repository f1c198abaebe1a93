using System.Runtime.InteropServices;

/*
 * Sorted multiset of int keys
 */
[ComVisibleAttribute (false)]
public sealed class BucketQueue : SortedMultiSet<int>
{

} // end class BucketQueue : SortedMultiSet<int>
