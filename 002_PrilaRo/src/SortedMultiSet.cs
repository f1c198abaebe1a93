/*
 * Keeps keys of a comparable type in sorted order in a 2-3 tree whose leaves each hold one
 * distinct key, with an optional ascending list of integer ids per key so that a key can be
 * present several times. Internal nodes have two or three children and store the smallest key of
 * their second and third subtrees, and every search uses these separators to pick a single path
 * down. Insertion and removal recurse from the root. Each level reports back a changed minimum, a
 * split-off sibling or an underflow, so the parent can repair its separators and child slots, and
 * the tree only grows or shrinks in height at the root. A per-type sentinel value, and
 * int.MinValue for ids, stand for "no value" in both arguments and results; any T other than the
 * listed numeric types and DateTime makes GetSentinel throw.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

/*
 * Sorted multiset kept in a 2-3 tree; each key may carry a sorted list of integer ids
 */
[ComVisibleAttribute(false)]
public class SortedMultiSet<T> where T : IComparable<T>
{
    /// <summary>
    /// Set by the first GetSentinel call so the type checks run once; static fields of a generic
    /// class are separate for each closed type T.
    /// </summary>
    private static bool sentinelInitialized = false;
    private static T sentinel = default(T);
    /// <summary>
    /// Picks the value that means "no key" for T: the minimum for the signed numbers and DateTime,
    /// and the maximum for uint and ulong. Any other T makes the first call throw.
    /// </summary>
    private static T GetSentinel()
    {
        if (!sentinelInitialized)
        {
            sentinelInitialized = true;
            if (typeof(T) == typeof(int))
            {
                sentinel = (T)(object)int.MinValue;
            }
            else if (typeof(T) == typeof(long))
            {
                sentinel = (T)(object)long.MinValue;
            }
            else if (typeof(T) == typeof(float))
            {
                sentinel = (T)(object)float.MinValue;
            }
            else if (typeof(T) == typeof(double))
            {
                sentinel = (T)(object)double.MinValue;
            }
            else if (typeof(T) == typeof(ulong))
            {
                sentinel = (T)(object)ulong.MaxValue;
            }
            else if (typeof(T) == typeof(uint))
            {
                sentinel = (T)(object)uint.MaxValue;
            }
            else if (typeof(T) == typeof(short))
            {
                sentinel = (T)(object)short.MinValue;
            }
            else if (typeof(T) == typeof(DateTime))
            {
                sentinel = (T)(object)DateTime.MinValue;
            }
            else
            {
                throw new Exception("Unsupported generic type: " + typeof(T).ToString());
            }
        }
        return sentinel;
    }

    /// <summary>
    /// Compares with Equals; the floor, ceiling and min/max methods return the sentinel to mean
    /// nothing was found, and callers test for it here.
    /// </summary>
    public static bool IsSentinel(T value)
    {
        return value.Equals(GetSentinel());
    }

    /// <summary>
    /// Ids use int.MinValue as their own "no id" marker, whatever T is.
    /// </summary>
    public static bool IsSentinelInt(int value)
    {
        return value == int.MinValue;
    }

    /// <summary>
    /// A single class serves as both leaf and internal node, and a node is a leaf exactly when
    /// first is null. Leaves hold a key and its ids. Internal nodes hold two or three children in
    /// ascending key order, with separators for the second and third child.
    /// </summary>
    private sealed class Node
    {
        /// <summary>
        /// Read only while the node is a leaf; internal nodes made by splits and new roots keep the
        /// sentinel here.
        /// </summary>
        public T key = GetSentinel();

        /// <summary>
        /// Smallest key anywhere under second, or the sentinel when there is no second child;
        /// values below it belong to first.
        /// </summary>
        public T lowSecond = GetSentinel();

        /// <summary>
        /// Smallest key anywhere under third, or the sentinel when there is no third child.
        /// </summary>
        public T lowThird = GetSentinel();

        public SortedMultiSet<T>.Node first;
        public SortedMultiSet<T>.Node second;
        public SortedMultiSet<T>.Node third;
        /// <summary>
        /// Ascending ids for a leaf's key, one entry per stored copy; null when the leaf was
        /// created without an id.
        /// </summary>
        private IntVector ids;

        public Node(T value)
        {
            this.key = value;
        }

        /// <summary>
        /// An id of int.MinValue leaves ids null, so the key is stored once and carries no ids.
        /// </summary>
        public Node(T value, int id)
        {
            this.key = value;
            if (id != int.MinValue)
            {
                this.ids = new IntVector();
                this.InsertId(id);
            }
        }

        /// <summary>
        /// A linear scan for the first id greater than the new one keeps the list ascending, and
        /// equal ids go after the existing ones. Example: [3, 7] plus 5 inserts at index 1, giving
        /// [3, 5, 7]; plus 9 finds no larger id and appends it.
        /// </summary>
        private void InsertId(int id)
        {
            for (int i = 0; i < this.ids.GetCount(); i++)
            {
                if (this.ids.Get(i) > id)
                {
                    this.ids.Insert(i, id);
                    return;
                }
            }
            this.ids.Add(id);
        }

        /// <summary>
        /// Returns the removed id or int.MinValue. With a real id, only the first matching entry
        /// goes, and a missing id removes nothing; with int.MinValue, the smallest id at index 0 is
        /// taken. becameEmpty tells the caller to drop the whole leaf, and a leaf without ids
        /// always reports it, so a key added without ids disappears on its first removal.
        /// </summary>
        public int RemoveId(int id, out bool becameEmpty)
        {
            int result = int.MinValue;
            if (this.ids != null && this.ids.GetCount() > 0)
            {
                if (id != int.MinValue)
                {
                    result = int.MinValue;
                    for (int i = 0; i < this.ids.GetCount(); i++)
                    {
                        if (this.ids.Get(i) == id)
                        {
                            result = id;
                            this.ids.RemoveAt(i);
                            break;
                        }
                    }
                }
                else
                {
                    result = this.ids.Get(0);
                    this.ids.RemoveAt(0);
                }
                // When the id was not found the count is unchanged, so the leaf survives.
                becameEmpty = (this.ids.GetCount() == 0);
            }
            else
            {
                becameEmpty = true;
            }
            return result;
        }

        public bool IsLeaf()
        {
            return this.first == null;
        }

        public bool IsFull()
        {
            return this.third != null;
        }

        /// <summary>
        /// Follows separators only: values below lowSecond go to first, values below lowThird (or
        /// any value when there is no third child) go to second, and the rest go to third, until a
        /// leaf compares its key for equality.
        /// </summary>
        private bool ContainsRecursive(T value)
        {
            if (this.IsLeaf())
            {
                return this.key.Equals(value);
            }
            if (value.CompareTo(this.lowSecond) < 0)
            {
                return this.first.ContainsRecursive(value);
            }
            if (this.third == null)
            {
                return this.second.ContainsRecursive(value);
            }
            if (value.CompareTo(this.lowSecond) >= 0 && value.CompareTo(this.lowThird) < 0)
            {
                return this.second.ContainsRecursive(value);
            }
            return this.third.ContainsRecursive(value);
        }

        /// <summary>
        /// Adds a new leaf to a node whose children are leaves and which has fewer than three of
        /// them. Children shift right to keep key order, and then both separators are recomputed
        /// from the children's keys. newLow is set only when the new leaf becomes the first child,
        /// since only then does this node's minimum change; splitLow stays the sentinel because
        /// nothing splits.
        /// </summary>
        private void AddChild(T value, int id, out T newLow, out T splitLow)
        {
            newLow = GetSentinel();
            splitLow = GetSentinel();
            SortedMultiSet<T>.Node leaf = new SortedMultiSet<T>.Node(value, id);
            if (this.first == null)
            {
                this.first = leaf;
                newLow = value;
                return;
            }
            // Example: with leaves 20 and 30, inserting 10 moves them to second and third, and
            // newLow becomes 10.
            if (this.first.key.CompareTo(value) > 0)
            {
                this.third = this.second;
                this.second = this.first;
                this.first = leaf;
                newLow = value;
            }
            else if (this.second != null)
            {
                if (this.second.key.CompareTo(value) > 0)
                {
                    this.third = this.second;
                    this.second = leaf;
                }
                else
                {
                    this.third = leaf;
                }
            }
            else
            {
                this.second = leaf;
            }
            if (this.second != null)
            {
                this.lowSecond = this.second.key;
            }
            else
            {
                this.lowSecond = GetSentinel();
            }
            if (this.third != null)
            {
                this.lowThird = this.third.key;
                return;
            }
            this.lowThird = GetSentinel();
        }

        /// <summary>
        /// Used when a leaf parent already holds three leaves. The four leaves, in sorted order,
        /// are shared two and two: the lower pair stays here and the upper pair goes to the
        /// returned sibling. Example: leaves 10, 20, 30 and value 25 keep 10 and 20 here and give
        /// 25 and 30 to the sibling, so splitLow is 25 and becomes the parent's separator for the
        /// sibling. Equal keys never reach this method, because InsertIntoLeafParent handles them
        /// first.
        /// </summary>
        private SortedMultiSet<T>.Node SplitAndAdd(T value, int id, out T newLow, out T splitLow)
        {
            SortedMultiSet<T>.Node sibling = new SortedMultiSet<T>.Node(GetSentinel());
            SortedMultiSet<T>.Node leaf = new SortedMultiSet<T>.Node(value, id);
            if (value.CompareTo(this.first.key) < 0)
            {
                sibling.first = this.second;
                sibling.second = this.third;
                this.second = this.first;
                this.first = leaf;
            }
            else if (value.CompareTo(this.first.key) > 0 && value.CompareTo(this.second.key) < 0)
            {
                sibling.first = this.second;
                sibling.second = this.third;
                this.second = leaf;
            }
            else if (value.CompareTo(this.second.key) > 0 && value.CompareTo(this.third.key) < 0)
            {
                sibling.first = leaf;
                sibling.second = this.third;
            }
            else
            {
                sibling.first = this.third;
                sibling.second = leaf;
            }
            // This node now has exactly two children, so the third slot and its separator are
            // cleared before lowSecond is rebuilt.
            this.third = null;
            this.lowThird = GetSentinel();
            this.lowSecond = this.second.key;
            sibling.lowSecond = sibling.second.key;
            newLow = this.first.key;
            splitLow = sibling.first.key;
            return sibling;
        }

        /// <summary>
        /// A key already present as one of the leaves only gains the id (or nothing when the id is
        /// int.MinValue), which keeps one leaf per distinct key. Otherwise the leaf is added in
        /// place, or by splitting when all three slots are used. A non-null result is the new
        /// sibling, which the caller must link in.
        /// </summary>
        private SortedMultiSet<T>.Node InsertIntoLeafParent(T value, int id, out T newLow, out T splitLow)
        {
            newLow = GetSentinel();
            splitLow = GetSentinel();
            if (this.first != null && this.first.key.Equals(value))
            {
                if (id != int.MinValue)
                {
                    this.first.InsertId(id);
                }
                return null;
            }
            // At this level lowSecond and lowThird equal the keys of the second and third leaves,
            // so comparing against them stands in for comparing those leaves.
            if (this.lowSecond.Equals(value))
            {
                if (id != int.MinValue)
                {
                    this.second.InsertId(id);
                }
                return null;
            }
            if (this.lowThird.Equals(value))
            {
                if (id != int.MinValue)
                {
                    this.third.InsertId(id);
                }
                return null;
            }
            if (this.IsFull())
            {
                return this.SplitAndAdd(value, id, out newLow, out splitLow);
            }
            this.AddChild(value, id, out newLow, out splitLow);
            return null;
        }

        /// <summary>
        /// Copies the key into a new node with a fresh ids vector filled by AssignFrom, but copies
        /// no children or separators; CloneNode adds those.
        /// </summary>
        public SortedMultiSet<T>.Node CloneLeaf()
        {
            SortedMultiSet<T>.Node copy = new SortedMultiSet<T>.Node(this.key);
            if (this.ids != null)
            {
                copy.ids = new IntVector();
                copy.ids.AssignFrom(this.ids);
            }
            return copy;
        }

        /// <summary>
        /// Recursive insert that returns the sibling when this node split, or null otherwise.
        /// newLow carries this subtree's new minimum upward when it changed, and splitLow carries
        /// the smallest key of the returned sibling.
        /// </summary>
        public SortedMultiSet<T>.Node Insert(T value, int id, out T newLow, out T splitLow)
        {
            // Only a single-leaf root reaches here, since recursion stops one level above the
            // leaves. For a new key, the node turns itself into an internal node whose first child
            // is a copy of itself, then adds the new leaf beside it. Having had one child before,
            // it cannot split, so the method returns null.
            if (this.IsLeaf())
            {
                if (!this.key.Equals(value))
                {
                    this.first = this.CloneLeaf();
                    this.InsertIntoLeafParent(value, id, out newLow, out splitLow);
                }
                else
                {
                    if (id != int.MinValue)
                    {
                        this.InsertId(id);
                    }
                    newLow = this.key;
                    splitLow = this.key;
                }
                return null;
            }
            // One level above the leaves, the new leaf is placed directly instead of recursing
            // further.
            if (this.first.IsLeaf())
            {
                return this.InsertIntoLeafParent(value, id, out newLow, out splitLow);
            }
            int num = this.ChildIndexFor(value);
            SortedMultiSet<T>.Node result;
            if (num == 1)
            {
                result = this.first.Insert(value, id, out newLow, out splitLow);
            }
            else if (num == 2)
            {
                result = this.second.Insert(value, id, out newLow, out splitLow);
                // A new minimum in child 2 or 3 only moves that child's separator and leaves this
                // node's own minimum unchanged, so newLow is cleared. A new minimum from child 1
                // passes through to the caller unchanged.
                if (!IsSentinel(newLow))
                {
                    this.lowSecond = newLow;
                    newLow = GetSentinel();
                }
            }
            else
            {
                result = this.third.Insert(value, id, out newLow, out splitLow);
                if (!IsSentinel(newLow))
                {
                    this.lowThird = newLow;
                    newLow = GetSentinel();
                }
            }
            if (result == null)
            {
                return null;
            }
            // With only two children, the split-off sibling is placed by its smallest key: before
            // the old second child if splitLow is below lowSecond, and as third otherwise.
            if (this.third == null)
            {
                if (this.lowSecond.CompareTo(splitLow) > 0)
                {
                    this.third = this.second;
                    this.lowThird = this.lowSecond;
                    this.second = result;
                    this.lowSecond = splitLow;
                }
                else
                {
                    this.third = result;
                    this.lowThird = splitLow;
                }
                return null;
            }
            // This node is full and gains a fourth child, so it splits too. The two lowest
            // children stay here, the two highest move to a new sibling, and splitLow is changed
            // to the sibling's smallest key for this node's parent.
            SortedMultiSet<T>.Node sibling = new SortedMultiSet<T>.Node(GetSentinel());
            newLow = GetSentinel();
            // The split came from child 1, giving the order first, result, second, third. The
            // sibling therefore starts at the old second, and the old lowSecond becomes the
            // reported separator.
            if (this.lowSecond.CompareTo(splitLow) > 0)
            {
                sibling.first = this.second;
                sibling.second = this.third;
                sibling.lowSecond = this.lowThird;
                this.second = result;
                T oldLow = this.lowSecond;
                this.lowSecond = splitLow;
                splitLow = oldLow;
            }
            else if (this.lowThird.CompareTo(splitLow) > 0)
            {
                sibling.first = result;
                sibling.second = this.third;
                sibling.lowSecond = this.lowThird;
            }
            else
            {
                sibling.first = this.third;
                sibling.second = result;
                sibling.lowSecond = splitLow;
                splitLow = this.lowThird;
            }
            this.third = null;
            this.lowThird = GetSentinel();
            return sibling;
        }

        /// <summary>
        /// Removes at leaf level from a parent of three leaves. If the leaf empties, the later
        /// children slide left and the node keeps two, so this path never reports underflow. newLow
        /// is this node's minimum after the change. A value that matches no leaf changes nothing
        /// and returns int.MinValue.
        /// </summary>
        private int RemoveFromFull(T value, int id, out T newLow)
        {
            newLow = this.first.key;
            bool flag = false;
            int result = int.MinValue;
            if (this.first.key.Equals(value))
            {
                result = this.first.RemoveId(id, out flag);
                if (flag)
                {
                    this.first = this.second;
                    this.second = this.third;
                }
            }
            else if (this.second.key.Equals(value))
            {
                result = this.second.RemoveId(id, out flag);
                if (flag)
                {
                    this.second = this.third;
                }
            }
            else if (this.third.key.Equals(value))
            {
                result = this.third.RemoveId(id, out flag);
            }
            if (flag)
            {
                this.third = null;
                this.lowThird = GetSentinel();
                this.lowSecond = this.second.key;
                newLow = this.first.key;
            }
            return result;
        }

        /// <summary>
        /// Works like RemoveFromFull for a parent of two leaves. It returns true when a leaf was
        /// dropped and only first is left, which the caller treats as underflow.
        /// </summary>
        private bool RemoveFromTwo(T value, int id, out T newLow, out int removedId)
        {
            newLow = this.first.key;
            bool flag = false;
            removedId = int.MinValue;
            if (this.first.key.Equals(value))
            {
                removedId = this.first.RemoveId(id, out flag);
                if (flag)
                {
                    this.first = this.second;
                }
            }
            else if (this.second.key.Equals(value))
            {
                removedId = this.second.RemoveId(id, out flag);
            }
            if (flag)
            {
                this.second = null;
                this.lowSecond = GetSentinel();
                newLow = this.first.key;
            }
            return flag;
        }

        private int RemoveChildLeaf(T value, int id, out T newLow, out bool underflow)
        {
            newLow = GetSentinel();
            underflow = false;
            int result = int.MinValue;
            if (!this.IsFull())
            {
                if (this.RemoveFromTwo(value, id, out newLow, out result))
                {
                    underflow = true;
                }
            }
            else
            {
                result = this.RemoveFromFull(value, id, out newLow);
            }
            return result;
        }

        /// <summary>
        /// Repairs a child that has underflowed to a single child by using its neighbour; separator
        /// is the parent's key for right and is updated in place. If the neighbour has two
        /// children, the two nodes merge into left and merged is set so the parent drops right; if
        /// it has three, one child moves across and the separator moves with it. Example: left
        /// holds A and right holds B and C, with separator 20 and right.lowSecond 30; merging gives
        /// left A, B, C with separators 20 and 30.
        /// </summary>
        private void MergeOrBorrow(SortedMultiSet<T>.Node left, SortedMultiSet<T>.Node right, ref T separator, out bool merged)
        {
            merged = false;
            // left has a single child, so left is the node that underflowed.
            if (left.second == null)
            {
                if (right.third == null)
                {
                    merged = true;
                    left.second = right.first;
                    left.lowSecond = separator;
                    left.third = right.second;
                    left.lowThird = right.lowSecond;
                    return;
                }
                // right has three children: its first child moves into left, and right's old
                // lowSecond becomes the new separator.
                left.second = right.first;
                left.lowSecond = separator;
                right.first = right.second;
                separator = right.lowSecond;
                right.second = right.third;
                right.lowSecond = right.lowThird;
                right.third = null;
                right.lowThird = GetSentinel();
                return;
            }
            else
            {
                if (left.third == null)
                {
                    merged = true;
                    left.third = right.first;
                    left.lowThird = separator;
                    return;
                }
                // left has three children: its third moves to the front of right, the old
                // separator becomes right's lowSecond, and left's lowThird becomes the new
                // separator.
                right.second = right.first;
                right.lowSecond = separator;
                right.first = left.third;
                separator = left.lowThird;
                left.third = null;
                left.lowThird = GetSentinel();
            }
        }

        /// <summary>
        /// Returns 1, 2 or 3 for the child whose key range holds value. Anything below lowSecond,
        /// including values below every key, goes to child 1.
        /// </summary>
        private int ChildIndexFor(T value)
        {
            int result = 1;
            if (this.third != null)
            {
                if (value.CompareTo(this.lowSecond) >= 0 && value.CompareTo(this.lowThird) < 0 && this.second != null)
                {
                    result = 2;
                }
                else if (value.CompareTo(this.lowThird) >= 0)
                {
                    result = 3;
                }
            }
            else if (this.second != null && value.CompareTo(this.lowSecond) >= 0)
            {
                result = 2;
            }
            return result;
        }

        /// <summary>
        /// Recursive removal that returns the removed id or int.MinValue. An underflowed child is
        /// repaired with a neighbour (the right one for child 1, the left one otherwise), and
        /// underflow is reported upward when this node itself is left with one child. It is called
        /// only on internal nodes; RemoveWithCount handles a leaf root.
        /// </summary>
        public int Remove(T value, int id, out T newLow, out bool underflow)
        {
            newLow = GetSentinel();
            underflow = false;
            if (this.first.IsLeaf())
            {
                return this.RemoveChildLeaf(value, id, out newLow, out underflow);
            }
            bool flag = false;
            int num = this.ChildIndexFor(value);
            int result;
            if (num == 1)
            {
                result = this.first.Remove(value, id, out newLow, out underflow);
                if (underflow)
                {
                    this.MergeOrBorrow(this.first, this.second, ref this.lowSecond, out flag);
                    if (flag)
                    {
                        // right was merged into first, so the third child and its separator shift
                        // down into the second slot; the third slot is cleared below.
                        this.second = this.third;
                        this.lowSecond = this.lowThird;
                    }
                }
            }
            else if (num == 2)
            {
                result = this.second.Remove(value, id, out newLow, out underflow);
                // The separator is refreshed before MergeOrBorrow, because that call copies it
                // into left.lowThird or right.lowSecond.
                if (!IsSentinel(newLow))
                {
                    this.lowSecond = newLow;
                }
                if (underflow)
                {
                    this.MergeOrBorrow(this.first, this.second, ref this.lowSecond, out flag);
                    if (flag)
                    {
                        this.second = this.third;
                        this.lowSecond = this.lowThird;
                    }
                }
                // A change below child 2 or 3 does not move this node's minimum.
                newLow = GetSentinel();
            }
            else
            {
                result = this.third.Remove(value, id, out newLow, out underflow);
                if (!IsSentinel(newLow))
                {
                    this.lowThird = newLow;
                }
                if (underflow)
                {
                    this.MergeOrBorrow(this.second, this.third, ref this.lowThird, out flag);
                }
                newLow = GetSentinel();
            }
            if (flag)
            {
                this.third = null;
                this.lowThird = GetSentinel();
            }
            underflow = (this.second == null);
            return result;
        }

        public bool Contains(T value)
        {
            return this.ContainsRecursive(value);
        }

        /// <summary>
        /// Each separator is the minimum of its subtree, so the single path chosen by the
        /// separators ends at the largest key not above value. Example: with leaves 10, 20, 30,
        /// value 25 goes to the second leaf and returns 20. A value below every key returns the
        /// sentinel.
        /// </summary>
        public T GetFloor(T value)
        {
            if (this.IsLeaf())
            {
                if (value.CompareTo(this.key) >= 0)
                {
                    return this.key;
                }
                return GetSentinel();
            }
            else
            {
                if (value.CompareTo(this.lowSecond) < 0)
                {
                    return this.first.GetFloor(value);
                }
                if (this.third == null)
                {
                    return this.second.GetFloor(value);
                }
                if (value.CompareTo(this.lowSecond) >= 0 && value.CompareTo(this.lowThird) < 0)
                {
                    return this.second.GetFloor(value);
                }
                return this.third.GetFloor(value);
            }
        }

        /// <summary>
        /// Takes the same path as GetFloor; id is the found leaf's smallest id, or int.MinValue
        /// when the leaf has no ids or nothing is found.
        /// </summary>
        public T GetFloorWithId(T value, out int id)
        {
            if (this.IsLeaf())
            {
                id = int.MinValue;
                if (value.CompareTo(this.key) >= 0)
                {
                    if (this.ids != null && this.ids.GetCount() > 0)
                    {
                        id = this.ids.Get(0);
                    }
                    return this.key;
                }
                return GetSentinel();
            }
            else
            {
                if (value.CompareTo(this.lowSecond) < 0)
                {
                    return this.first.GetFloorWithId(value, out id);
                }
                if (this.third == null)
                {
                    return this.second.GetFloorWithId(value, out id);
                }
                if (value.CompareTo(this.lowSecond) >= 0 && value.CompareTo(this.lowThird) < 0)
                {
                    return this.second.GetFloorWithId(value, out id);
                }
                return this.third.GetFloorWithId(value, out id);
            }
        }

        /// <summary>
        /// Unlike the floor search, the chosen subtree may hold only smaller keys, so a sentinel
        /// result falls back to the next child, whose keys are all larger. Example: with leaves 10,
        /// 20, 30, value 15 reaches leaf 10, gets the sentinel, and returns 20 from the second
        /// child. The third child has no fallback, so values above the maximum return the sentinel.
        /// </summary>
        public T GetCeiling(T value)
        {
            if (this.IsLeaf())
            {
                if (this.key.CompareTo(value) >= 0)
                {
                    return this.key;
                }
                return GetSentinel();
            }
            else
            {
                if (value.CompareTo(this.lowSecond) < 0)
                {
                    T t = this.first.GetCeiling(value);
                    if (SortedMultiSet<T>.IsSentinel(t))
                    {
                        return this.second.GetCeiling(value);
                    }
                    return t;
                }
                else
                {
                    if (this.third == null)
                    {
                        return this.second.GetCeiling(value);
                    }
                    if (value.CompareTo(this.lowSecond) >= 0 && value.CompareTo(this.lowThird) < 0)
                    {
                        T t2 = this.second.GetCeiling(value);
                        if (SortedMultiSet<T>.IsSentinel(t2))
                        {
                            return this.third.GetCeiling(value);
                        }
                        return t2;
                    }
                    else
                    {
                        return this.third.GetCeiling(value);
                    }
                }
            }
        }

        /// <summary>
        /// Does the same search as GetCeiling, and also reports the found leaf's smallest id, or
        /// int.MinValue.
        /// </summary>
        public T GetCeilingWithId(T value, out int id)
        {
            if (this.IsLeaf())
            {
                id = int.MinValue;
                if (this.key.CompareTo(value) >= 0)
                {
                    if (this.ids != null && this.ids.GetCount() > 0)
                    {
                        id = this.ids.Get(0);
                    }
                    return this.key;
                }
                return GetSentinel();
            }
            else
            {
                if (value.CompareTo(this.lowSecond) < 0)
                {
                    T t = this.first.GetCeilingWithId(value, out id);
                    if (SortedMultiSet<T>.IsSentinel(t))
                    {
                        return this.second.GetCeilingWithId(value, out id);
                    }
                    return t;
                }
                else
                {
                    if (this.third == null)
                    {
                        return this.second.GetCeilingWithId(value, out id);
                    }
                    if (value.CompareTo(this.lowSecond) >= 0 && value.CompareTo(this.lowThird) < 0)
                    {
                        T t2 = this.second.GetCeilingWithId(value, out id);
                        if (SortedMultiSet<T>.IsSentinel(t2))
                        {
                            return this.third.GetCeilingWithId(value, out id);
                        }
                        return t2;
                    }
                    else
                    {
                        return this.third.GetCeilingWithId(value, out id);
                    }
                }
            }
        }

        /// <summary>
        /// Follows the last child down to the rightmost leaf; id is that leaf's smallest id, or
        /// int.MinValue.
        /// </summary>
        public T GetMax(out int id)
        {
            if (this.IsLeaf())
            {
                if (this.ids != null && this.ids.GetCount() > 0)
                {
                    id = this.ids.Get(0);
                }
                else
                {
                    id = int.MinValue;
                }
                return this.key;
            }
            if (this.third != null)
            {
                return this.third.GetMax(out id);
            }
            return this.second.GetMax(out id);
        }

        public T GetMax()
        {
            int intValue;
            return this.GetMax(out intValue);
        }

        /// <summary>
        /// Follows first children down to the leftmost leaf, with id set in the same way as in
        /// GetMax.
        /// </summary>
        public T GetMin(out int id)
        {
            if (this.IsLeaf())
            {
                if (this.ids != null && this.ids.GetCount() > 0)
                {
                    id = this.ids.Get(0);
                }
                else
                {
                    id = int.MinValue;
                }
                return this.key;
            }
            return this.first.GetMin(out id);
        }

        public T GetMin()
        {
            int num;
            return this.GetMin(out num);
        }

        /// <summary>
        /// Adds the key once per stored id, or once when the leaf has no ids; a key added three
        /// times with ids therefore appears three times.
        /// </summary>
        public void AppendKeys(List<T> result)
        {
            if (this.ids != null)
            {
                for (int i = 0; i < this.ids.GetCount(); i++)
                {
                    result.Add(this.key);
                }
                return;
            }
            result.Add(this.key);
        }

        /// <summary>
        /// Returns the leaf's own ids vector rather than a copy, so changing it changes the set. It
        /// returns null when the key is absent or was added without ids.
        /// </summary>
        public IntVector FindIds(T value)
        {
            if (this.IsLeaf())
            {
                if (this.key.Equals(value))
                {
                    return this.ids;
                }
                return null;
            }
            else
            {
                if (value.CompareTo(this.lowSecond) < 0)
                {
                    return this.first.FindIds(value);
                }
                if (this.third == null)
                {
                    return this.second.FindIds(value);
                }
                if (value.CompareTo(this.lowSecond) >= 0 && value.CompareTo(this.lowThird) < 0)
                {
                    return this.second.FindIds(value);
                }
                return this.third.FindIds(value);
            }
        }
    }

    /// <summary>
    /// Null while the set is empty, a single leaf while it holds one key, and an internal node
    /// otherwise.
    /// </summary>
    private SortedMultiSet<T>.Node root;

    /// <summary>
    /// Adds key with id, or with no id when id is int.MinValue; a repeated key only gains the id.
    /// When the root splits, a new root is made over the old root and its sibling, which is the
    /// only place the tree gets taller.
    /// </summary>
    public void AddWithCount(T key, int id)
    {
        T newLow = GetSentinel();
        T splitLow = GetSentinel();
        if (this.root != null)
        {
            SortedMultiSet<T>.Node split = this.root.Insert(key, id, out newLow, out splitLow);
            if (split != null)
            {
                SortedMultiSet<T>.Node oldRoot = this.root;
                this.root = new SortedMultiSet<T>.Node(GetSentinel());
                this.root.first = oldRoot;
                this.root.second = split;
                this.root.lowSecond = splitLow;
                return;
            }
        }
        else
        {
            this.root = new SortedMultiSet<T>.Node(key, id);
        }
    }

    public void Add(T key)
    {
        this.AddWithCount(key, int.MinValue);
    }

    /// <summary>
    /// Passes int.MinValue as the id, so the key's smallest id is removed and returned; a key
    /// without ids is removed entirely.
    /// </summary>
    public int Remove(T key)
    {
        return this.RemoveWithCount(key, int.MinValue);
    }

    /// <summary>
    /// Returns the removed id, or int.MinValue if the key or id was not found or the key had no
    /// ids.
    /// </summary>
    public int RemoveWithCount(T key, int id)
    {
        int result = int.MinValue;
        if (this.root == null)
        {
            return result;
        }
        if (this.root.IsLeaf())
        {
            if (this.root.key.Equals(key))
            {
                bool flag;
                result = this.root.RemoveId(id, out flag);
                if (flag)
                {
                    this.root = null;
                }
            }
        }
        else
        {
            T t;
            bool flag2;
            result = this.root.Remove(key, id, out t, out flag2);
            // The root kept only one child, so that child becomes the root and the tree gets one
            // level shorter.
            if (flag2)
            {
                this.root = this.root.first;
            }
        }
        return result;
    }

    public bool Contains(T key)
    {
        return this.root != null && this.root.Contains(key);
    }

    public void Clear()
    {
        this.root = null;
    }

    public void CollectAscending(List<T> result)
    {
        this.CollectInto(result, true);
    }

    /// <summary>
    /// Visits children from left to right, so the leaves, and therefore the keys, come out in
    /// ascending order.
    /// </summary>
    private void CollectAscendingFrom(SortedMultiSet<T>.Node node, List<T> result)
    {
        if (!node.IsLeaf())
        {
            this.CollectAscendingFrom(node.first, result);
            if (node.second != null)
            {
                this.CollectAscendingFrom(node.second, result);
            }
            if (node.third != null)
            {
                this.CollectAscendingFrom(node.third, result);
                return;
            }
        }
        else
        {
            node.AppendKeys(result);
        }
    }

    /// <summary>
    /// Mirrors CollectAscendingFrom by visiting third, second and then first.
    /// </summary>
    private void CollectDescendingFrom(SortedMultiSet<T>.Node node, List<T> result)
    {
        if (!node.IsLeaf())
        {
            if (node.third != null)
            {
                this.CollectDescendingFrom(node.third, result);
            }
            if (node.second != null)
            {
                this.CollectDescendingFrom(node.second, result);
            }
            this.CollectDescendingFrom(node.first, result);
            return;
        }
        node.AppendKeys(result);
    }

    /// <summary>
    /// Clears the list first, so afterwards it holds only this set's keys, each repeated once per
    /// id, in the chosen order.
    /// </summary>
    public void CollectInto(List<T> result, bool ascending)
    {
        result.Clear();
        if (this.root == null)
        {
            return;
        }
        if (ascending)
        {
            this.CollectAscendingFrom(this.root, result);
            return;
        }
        this.CollectDescendingFrom(this.root, result);
    }

    /// <summary>
    /// Writes one line per node and indents two spaces per level. Internal nodes show their
    /// separators; leaves show their key but not their ids.
    /// </summary>
    private void DumpNode(string indent, SortedMultiSet<T>.Node node, List<string> lines)
    {
        if (node == null)
        {
            return;
        }
        string str;
        if (!node.IsLeaf())
        {
            str = string.Format("Node: Low Second {0};  ", node.lowSecond);
            if (node.third != null)
            {
                str += string.Format("Low Third: {0}", node.lowThird);
            }
            lines.Add(indent + str);
            this.DumpNode(indent + "  ", node.first, lines);
            this.DumpNode(indent + "  ", node.second, lines);
            this.DumpNode(indent + "  ", node.third, lines);
            return;
        }
        str = string.Format("Leaf Key: {0}", node.key);
        lines.Add(indent + str);
    }

    public void Dump(List<string> lines)
    {
        this.DumpNode(string.Empty, this.root, lines);
    }

    /// <summary>
    /// Returns the sentinel when the set is empty.
    /// </summary>
    public T GetFloor(T key)
    {
        if (this.root != null)
        {
            return this.root.GetFloor(key);
        }
        return GetSentinel();
    }

    public T GetFloorWithCount(T key, out int id)
    {
        if (this.root != null)
        {
            return this.root.GetFloorWithId(key, out id);
        }
        id = int.MinValue;
        return GetSentinel();
    }

    public T GetCeiling(T key)
    {
        if (this.root != null)
        {
            return this.root.GetCeiling(key);
        }
        return GetSentinel();
    }

    public T GetCeilingWithCount(T key, out int id)
    {
        if (this.root != null)
        {
            return this.root.GetCeilingWithId(key, out id);
        }
        id = int.MinValue;
        return GetSentinel();
    }

    /// <summary>
    /// Returns null for an empty set; otherwise it returns what Node.FindIds returns.
    /// </summary>
    public IntVector FindCounts(T key)
    {
        if (this.root != null)
        {
            return this.root.FindIds(key);
        }
        return null;
    }

    public T GetMax(out int id)
    {
        if (this.root != null)
        {
            return this.root.GetMax(out id);
        }
        id = int.MinValue;
        return GetSentinel();
    }

    public T GetMax()
    {
        int num;
        return this.GetMax(out num);
    }

    public T GetMin(out int id)
    {
        if (this.root != null)
        {
            return this.root.GetMin(out id);
        }
        id = int.MinValue;
        return GetSentinel();
    }

    public T GetMin()
    {
        int num;
        return this.GetMin(out num);
    }

    /// <summary>
    /// Copies the subtree recursively, giving each node a new object with its key, separators and
    /// ids vector copied. Internal nodes also go through CloneLeaf, which copies the key they
    /// carry.
    /// </summary>
    private SortedMultiSet<T>.Node CloneNode(SortedMultiSet<T>.Node node)
    {
        if (node == null)
        {
            return null;
        }
        SortedMultiSet<T>.Node copy = node.CloneLeaf();
        copy.lowSecond = node.lowSecond;
        copy.lowThird = node.lowThird;
        copy.first = this.CloneNode(node.first);
        copy.second = this.CloneNode(node.second);
        copy.third = this.CloneNode(node.third);
        return copy;
    }

    /// <summary>
    /// Replaces this tree with a copy of other's tree, sharing no nodes; an empty other makes this
    /// set empty.
    /// </summary>
    public void CopyFrom(SortedMultiSet<T> other)
    {
        this.root = this.CloneNode(other.root);
    }

    public bool IsEmpty()
    {
        return this.root == null;
    }
}
