/*
 * Finds, by quickselect-style partitioning of an index permutation, the short segment where the
 * running sum of primary keys passes a threshold. Callers set both key vectors and the threshold,
 * then call Sort. Reset builds the identity permutation, and Partition reorders it with a
 * comparator built on MathUtil.IntegerDeterminant. Each step stores the side it drops as a left
 * range, whose weight is carried on, or as a right range. The getters then read back the final
 * segment, the weight before it and the stored ranges.
 */
using System.Runtime.InteropServices;

[ComVisible(false)]
public sealed class IndexSorter {
  private IntVector primaryKeys;

  private IntVector secondaryKeys;

  private int threshold;

  private int resultStart;

  private int resultEnd;

  /// <summary>
  /// For a sorted input with more than one element, the sum of primary keys of every position
  /// placed before resultStart; for a single element, that element's own key.
  /// </summary>
  private int lastWeight;

  /// <summary>
  /// Flat (start, end) pairs of order positions that fell wholly before the threshold point; their
  /// weight is already counted.
  /// </summary>
  private IntVector leftRanges = new IntVector();

  private IntVector rightRanges = new IntVector();

  /// <summary>
  /// Permutation of key indices; partitioning swaps these entries and never reorders the key
  /// vectors.
  /// </summary>
  private IntVector order = new IntVector();

  /// <summary>
  /// The sign of the determinant of the two (secondary, primary) pairs decides the order; when it
  /// is zero, the difference of the primary keys decides.
  /// </summary>
  private int CompareOrderAt(int first, int second) {
    int num = this.order.Get(first);
    int num2 = this.order.Get(second);
    long num3 = MathUtil.IntegerDeterminant(this.secondaryKeys.Get(num), this.primaryKeys.Get(num), this.secondaryKeys.Get(num2), this.primaryKeys.Get(num2));
    int result;
    if (num3 < 0L) {
      result = -1;
    } else if (num3 > 0L) {
      result = 1;
    } else {
      result = this.primaryKeys.Get(num) - this.primaryKeys.Get(num2);
    }
    return result;
  }

  private int CompareWithPivot(int position, int pivotSecondary, int pivotPrimary) {
    int num = this.order.Get(position);
    long num2 = MathUtil.IntegerDeterminant(this.secondaryKeys.Get(num), this.primaryKeys.Get(num), pivotSecondary, pivotPrimary);
    int result;
    if (num2 < 0L) {
      result = -1;
    } else if (num2 > 0L) {
      result = 1;
    } else {
      result = this.primaryKeys.Get(num) - pivotPrimary;
    }
    return result;
  }

  private void PushLeftRange(int start, int end) {
    this.leftRanges.Add(start);
    this.leftRanges.Add(end);
  }

  private void PushRightRange(int start, int end) {
    this.rightRanges.Add(start);
    this.rightRanges.Add(end);
  }

  /// <summary>
  /// Sizes both range vectors to the key count and empties them, then sets order to 0, 1, ..., n-1;
  /// the secondary vector must have at least as many entries.
  /// </summary>
  private void Reset() {
    this.leftRanges.SetCapacity(this.primaryKeys.GetCount());
    this.leftRanges.SetCount(0);
    this.rightRanges.SetCapacity(this.primaryKeys.GetCount());
    this.rightRanges.SetCount(0);
    this.order.SetCount(this.primaryKeys.GetCount());
    for (int i = 0; i < this.order.GetCount(); i++) {
      this.order.Set(i, i);
    }
  }

  private void Swap(int first, int second) {
    this.order.SwapElements(first, second);
  }

  private void Partition(int low, int high, int weight) {
    int num = low + high >> 1;
    // Median of three: these swaps leave low, mid and high in non-increasing comparator order, so
    // the pivot at mid is the middle of the three.
    if (this.CompareOrderAt(low, high) < 0) {
      this.Swap(low, high);
    }
    if (this.CompareOrderAt(low, num) < 0) {
      this.Swap(low, num);
    }
    if (this.CompareOrderAt(num, high) < 0) {
      this.Swap(num, high);
    }
    // Four or fewer positions end the recursion and become the result, with the weight carried in
    // as everything placed before them.
    if (high - low < 3) {
      this.resultStart = low;
      this.resultEnd = high;
      this.lastWeight = weight;
      return;
    }
    int total = weight;
    int pivotSecondary = this.secondaryKeys.Get(this.order.Get(num));
    int pivotPrimary = this.primaryKeys.Get(this.order.Get(num));
    int i = low;
    int j = high;
    while (true) {
      total += this.primaryKeys.Get(this.order.Get(i));
      i++;
      // i moves past elements ranked above the pivot; j then walks down past elements below it,
      // and the pair is exchanged until the scans cross.
      if (this.CompareWithPivot(i, pivotSecondary, pivotPrimary) <= 0) {
        do {
          j--;
        } while (this.CompareWithPivot(j, pivotSecondary, pivotPrimary) < 0);
        if (i < j) {
          this.Swap(i, j);
        }
        if (i > j) {
          break;
        }
      }
    }
    // If the left part alone passes the threshold, the crossing lies there, so the right part is
    // stored and the search continues left with the same weight; otherwise the left part is stored
    // and its sum carried right.
    if (total > this.threshold) {
      this.PushRightRange(i, high);
      this.Partition(low, i - 1, weight);
      return;
    }
    this.PushLeftRange(low, i - 1);
    this.Partition(i, high, total);
  }

  public void Sort() {
    this.Reset();
    this.lastWeight = 0;
    this.resultStart = 0;
    this.resultEnd = 0;
    if (this.order.GetCount() > 1) {
      this.Partition(0, this.order.GetCount() - 1, 0);
      return;
    }
    // A single element has no partition step: the result stays 0..0 and the weight is its own key.
    if (this.order.GetCount() == 1) {
      this.lastWeight = this.primaryKeys.Get(0);
    }
  }

  /// <summary>
  /// Skips Reset, so it partitions whatever order a previous Sort left behind, and it appends new
  /// ranges to those already stored.
  /// </summary>
  public void SortSegment(int low, int high, int weight) {
    this.lastWeight = 0;
    this.Partition(low, high, weight);
  }

  public IntVector GetPrimaryKeys() {
    return this.primaryKeys;
  }

  public void SetPrimaryKeys(IntVector value) {
    this.primaryKeys = value;
  }

  public IntVector GetSecondaryKeys() {
    return this.secondaryKeys;
  }

  public void SetSecondaryKeys(IntVector value) {
    this.secondaryKeys = value;
  }

  public int GetThreshold() {
    return this.threshold;
  }

  public void SetThreshold(int value) {
    this.threshold = value;
  }

  public int GetLastWeight() {
    return this.lastWeight;
  }

  public int GetResultStart() {
    return this.resultStart;
  }

  public int GetResultEnd() {
    return this.resultEnd;
  }

  public int GetLeftRangeCount() {
    return this.leftRanges.GetCount() / 2;
  }

  /// <summary>
  /// Pair k is stored flat, its start at slot 2k and its end at slot 2k+1.
  /// </summary>
  public void GetLeftRange(int index, ref int start, ref int end) {
    index *= 2;
    start = this.leftRanges.Get(index);
    end = this.leftRanges.Get(index + 1);
  }

  public void RemoveLeftRange(int index) {
    index *= 2;
    this.leftRanges.RemoveAt(index);
    this.leftRanges.RemoveAt(index);
  }

  public int GetRightRangeCount() {
    return this.rightRanges.GetCount() / 2;
  }

  public void GetRightRange(int index, ref int start, ref int end) {
    index *= 2;
    start = this.rightRanges.Get(index);
    end = this.rightRanges.Get(index + 1);
  }

  public void RemoveRightRange(int index) {
    index *= 2;
    this.rightRanges.RemoveAt(index);
    this.rightRanges.RemoveAt(index);
  }

  public IntVector GetOrder() {
    return this.order;
  }
}
