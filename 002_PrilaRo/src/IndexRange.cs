using System.Runtime.InteropServices;

// A pair of indexes: a run of sheets (first, count) or a segment of chains.
[ComVisible(false)]
public sealed class IndexRange {
  public int From;

  public int To;

  public IndexRange(int from, int to) {
    this.From = from;
    this.To = to;
  }
}
