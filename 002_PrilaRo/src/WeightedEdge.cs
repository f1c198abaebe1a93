using System.Runtime.InteropServices;

// A pair of indexes: a run of sheets (first, count) or a segment of chains.
[ComVisible(false)]
public sealed class WeightedEdge {
  public int From;

  public int To;

  public WeightedEdge(int from, int to) {
    this.From = from;
    this.To = to;
  }
}
