using System.Collections.Generic;
using System.Runtime.InteropServices;

// A list of rectangles: the parts to cut, the sheets of a model, the holes of a sheet.
[ComVisible(false)]
public sealed class PartCollection {
  [ComVisible(false)]
  private sealed class SizeComparer : IComparer<Widget> {
    private int direction;

    private bool byArea;

    public SizeComparer(bool ascending, bool byArea) {
      this.direction = ascending ? 1 : -1;
      this.byArea = byArea;
    }

    public int Compare(Widget first, Widget second) {
      if (this.byArea) {
        return System.Math.Sign(first.GetArea() - second.GetArea()) * this.direction;
      }
      int num = System.Math.Sign(first.GetHeight() - second.GetHeight());
      if (num == 0) {
        num = System.Math.Sign(first.GetWidth() - second.GetWidth());
      }
      return num * this.direction;
    }
  }

  private List<Widget> items = new List<Widget>();

  private bool sortByArea;

  public int GetCount() {
    return this.items.Count;
  }

  public Widget GetItem(int index) {
    return this.items[index];
  }

  public int Add(Widget item) {
    this.items.Add(item);
    return this.items.Count - 1;
  }

  public void RemoveAt(int index) {
    this.items.RemoveAt(index);
  }

  public void Clear() {
    this.items.Clear();
  }

  // Copies the items' values: items already here keep their identity, the rest are made new.
  public void CopyFrom(PartCollection source) {
    if (this.items.Count > source.GetCount()) {
      this.items.RemoveRange(source.GetCount(), this.items.Count - source.GetCount());
    }
    for (int i = 0; i < source.GetCount(); i++) {
      if (i == this.items.Count) {
        this.items.Add(source.GetItem(i).CreateNew());
      }
      this.items[i].CopyFrom(source.GetItem(i));
    }
  }

  // A stable sort: items that compare equal keep their order.
  public void Sort(IComparer<Widget> comparer) {
    List<Widget> sorted = new List<Widget>(this.items);
    int[] order = new int[sorted.Count];
    for (int i = 0; i < order.Length; i++) {
      order[i] = i;
    }
    System.Array.Sort(order, delegate(int first, int second) {
      int num = comparer.Compare(sorted[first], sorted[second]);
      return num != 0 ? num : first - second;
    });
    for (int i = 0; i < order.Length; i++) {
      this.items[i] = sorted[order[i]];
    }
  }

  // Sorts by height, then width, or by area once the sorting flag is set.
  public void SortBySize(bool ascending) {
    this.Sort(new PartCollection.SizeComparer(ascending, this.sortByArea));
  }

  public void SetSortingFlag(bool value) {
    this.sortByArea = value;
  }
}
