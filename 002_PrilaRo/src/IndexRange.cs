using System.Runtime.InteropServices;

// A range of indexes, its first index and how many: a run of sheets or a segment of chains.
[ComVisible(false)]
public sealed class IndexRange {
  public int First;

  public int Count;

  public IndexRange(int first, int count) {
    this.First = first;
    this.Count = count;
  }
}
