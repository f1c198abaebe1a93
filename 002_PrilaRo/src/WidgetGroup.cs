/*
 * Keeps a group widget that owns a list of plain child widgets, along with a title, weight,
 * priority, name and selected index. Children are added by coordinates and sorted by position
 * through a nested comparer that orders by Y, then X. They rotate together with the group and are
 * rebuilt from coordinates when another group is copied in.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

[ComVisible(false)]
public sealed class WidgetGroup : Widget {
  [ComVisible(false)]
  private sealed class PositionComparer : IComparer<Widget> {
    private sbyte direction = 1;

    public PositionComparer(bool ascending) {
      if (!ascending) {
        this.direction = -1;
      }
    }

    public int Compare(Widget first, Widget second) {
      int num = Math.Sign(first.GetY() - second.GetY()) * this.direction;
      if (num == 0) {
        num = Math.Sign(first.GetX() - second.GetX()) * this.direction;
      }
      return num;
    }
  }

  private double weight;

  private int priority;

  private PartCollection children = new PartCollection();

  private string title = string.Empty;

  private int selectedIndex = -1;

  private string name = string.Empty;

  /// <summary>
  /// The group always starts at the origin; only its size comes from the arguments.
  /// </summary>
  public WidgetGroup(double width, double height, int priority, string name) : base(0.0, 0.0, width, height) {
    this.SetPriority(priority);
    this.name = name;
  }

  public override Widget CreateNew() {
    return new WidgetGroup(0.0, 0.0, 0, string.Empty);
  }

  /// <summary>
  /// The source must be a WidgetGroup, or the cast throws. Each child is recreated as a new Widget
  /// with only position, size and visibility, so a subclass type of a source child is lost; name
  /// and selected index are not copied.
  /// </summary>
  public override void CopyFrom(Widget source) {
    // Clearing first keeps copied children from being appended to the existing ones.
    this.Clear();
    base.CopyFrom(source);
    this.SetVisible(source.IsVisible());
    WidgetGroup group = (WidgetGroup)source;
    this.SetTitle(group.GetTitle());
    this.SetWeight(group.GetWeight());
    this.SetPriority(group.GetPriority());
    for (int i = 0; i < group.GetChildCount(); i++) {
      Widget child = group.GetChild(i);
      this.AddChildWithVisibility(child.GetX(), child.GetY(), child.GetWidth(), child.GetHeight(), child.IsVisible());
    }
  }

  /// <summary>
  /// Title, weight, name and selected index are left unchanged here.
  /// </summary>
  public void Clear() {
    this.children.Clear();
    this.SetWidth(0.0);
    this.SetHeight(0.0);
    this.SetPriority(0);
  }

  public void AddChild(double x, double y, double width, double height) {
    this.AddChildWithVisibility(x, y, width, height, true);
  }

  public void AddChildWithVisibility(double x, double y, double width, double height, bool visible) {
    Widget child = new Widget(x, y, width, height);
    child.SetVisible(visible);
    this.children.Add(child);
  }

  public void SortChildren(bool ascending) {
    this.children.Sort(new WidgetGroup.PositionComparer(ascending));
  }

  /// <summary>
  /// The group rotates first, then each child rotates in place.
  /// </summary>
  public override void Rotate() {
    base.Rotate();
    for (int i = 0; i < this.GetChildCount(); i++) {
      this.GetChild(i).Rotate();
    }
  }

  public Widget GetChild(int index) {
    return this.children.GetItem(index);
  }

  public int GetChildCount() {
    return this.children.GetCount();
  }

  public string GetTitle() {
    return this.title;
  }

  public void SetTitle(string value) {
    this.title = value;
  }

  public double GetWeight() {
    return this.weight;
  }

  public void SetWeight(double value) {
    this.weight = value;
  }

  public int GetSelectedIndex() {
    return this.selectedIndex;
  }

  public void SetSelectedIndex(int value) {
    this.selectedIndex = value;
  }

  public int GetPriority() {
    return this.priority;
  }

  public void SetPriority(int value) {
    this.priority = value;
  }

  public string GetName() {
    return this.name;
  }

  public void SetName(string value) {
    this.name = value;
  }
}
