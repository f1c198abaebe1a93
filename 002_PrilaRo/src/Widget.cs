/*
 * Models a rectangle with a world position, a size, a serial number and cached area and perimeter,
 * and projects it onto integer screen bounds. Size changes go through UpdateMetrics, so the cached
 * values follow Width and Height. UpdateBounds scales into ScreenBounds and marks the widget
 * dirty, MarkDirtyIfOverlaps recomputes that flag against a screen region, and NeedsRefresh
 * reports it unless frozen. Clone builds copies through the virtual CreateNew and CopyFrom, so
 * subclasses choose the copy's type and fields.
 */
using System;
using System.Runtime.InteropServices;

[ComVisible(false)]
public class Widget {
  private bool selected;

  private double x;

  private double y;

  private int serialNumber;

  private double area;

  private double perimeter;

  private bool frozen;

  private object tag;

  /// <summary>
  /// Every construction increments this through the four-argument constructor, so the first widget
  /// gets serial 1.
  /// </summary>
  protected static int InstanceCount;

  protected double Width;

  protected double Height;

  protected GridRect ScreenBounds = new GridRect(0, 0, 0, 0);

  protected bool Visible = true;

  protected bool Dirty = true;

  public Widget(double x, double y, double width, double height) {
    this.x = x;
    this.y = y;
    this.Width = width;
    this.Height = height;
    Widget.InstanceCount++;
    this.serialNumber = Widget.InstanceCount;
    this.UpdateMetrics();
  }

  public Widget(double x, double y) : this(x, y, 0.0, 0.0) {
  }

  public Widget() : this(0.0, 0.0, 0.0, 0.0) {
  }

  /// <summary>
  /// Scales by 10 to the power decimals, and Math.Round rounds midpoints to even, so decimals 2 and
  /// a height of 1.234 give 123.
  /// </summary>
  public void GetScaledSize(int decimals, ref int scaledHeight, ref int scaledWidth) {
    double num = Math.Pow(10.0, decimals);
    scaledHeight = (int)Math.Round(this.GetHeight() * num);
    scaledWidth = (int)Math.Round(this.GetWidth() * num);
  }

  /// <summary>
  /// Selection, frozen state, visibility, serial number and screen bounds keep the target's values,
  /// and the tag is shared by reference.
  /// </summary>
  public virtual void CopyFrom(Widget source) {
    this.x = source.x;
    this.y = source.y;
    this.Width = source.Width;
    this.Height = source.Height;
    this.tag = source.GetTag();
    this.UpdateMetrics();
  }

  public virtual Widget CreateNew() {
    return new Widget();
  }

  /// <summary>
  /// The copy keeps the fresh serial number from its own constructor.
  /// </summary>
  public Widget Clone() {
    Widget copy = this.CreateNew();
    copy.CopyFrom(this);
    return copy;
  }

  public virtual void UpdateBounds(double scale) {
    this.ScreenBounds.X = (int)Math.Round(this.GetX() * scale);
    this.ScreenBounds.Y = (int)Math.Round(this.GetY() * scale);
    this.ScreenBounds.Width = (int)Math.Round(this.GetWidth() * scale);
    this.ScreenBounds.Height = (int)Math.Round(this.GetHeight() * scale);
    this.Dirty = true;
  }

  /// <summary>
  /// Comparisons are strict, so touching edges don't overlap: X 0 and width 10 against left 10
  /// gives 10 &gt; 10, false. A miss clears Dirty too.
  /// </summary>
  public virtual void MarkDirtyIfOverlaps(int left, int top, int width, int height) {
    int num = this.ScreenBounds.X + this.ScreenBounds.Width;
    int num2 = this.ScreenBounds.Y + this.ScreenBounds.Height;
    this.Dirty = (this.ScreenBounds.X < left + width && num > left && this.ScreenBounds.Y < top + height && num2 > top);
  }

  public virtual void UpdateMetrics() {
    this.area = this.Width * this.Height;
    this.perimeter = (this.Width + this.Height) * 2.0;
  }

  /// <summary>
  /// Edges are inclusive, and world coordinates are tested rather than ScreenBounds.
  /// </summary>
  public virtual bool ContainsPoint(double px, double py) {
    return px >= this.GetX() && px <= this.GetX() + this.Width && py >= this.GetY() && py <= this.GetY() + this.Height;
  }

  public virtual void Rotate() {
    double v = this.GetHeight();
    this.SetHeight(this.GetWidth());
    this.SetWidth(v);
  }

  public bool IsSelected() {
    return this.selected;
  }

  public void SetSelected(bool value) {
    this.selected = value;
  }

  public double GetX() {
    return this.x;
  }

  public void SetX(double value) {
    this.x = value;
  }

  public double GetY() {
    return this.y;
  }

  public void SetY(double value) {
    this.y = value;
  }

  public int GetSerialNumber() {
    return this.serialNumber;
  }

  public void SetSerialNumber(int value) {
    this.serialNumber = value;
  }

  public double GetHeight() {
    return this.Height;
  }

  public void SetHeight(double value) {
    this.Height = value;
    this.UpdateMetrics();
  }

  public double GetWidth() {
    return this.Width;
  }

  public void SetWidth(double value) {
    this.Width = value;
    this.UpdateMetrics();
  }

  public double GetRight() {
    return this.x + this.Width;
  }

  protected virtual double ComputeBottom() {
    return this.y + this.Height;
  }

  public double GetBottom() {
    return this.ComputeBottom();
  }

  public double GetArea() {
    return this.area;
  }

  public double GetPerimeter() {
    return this.perimeter;
  }

  public GridRect GetBounds() {
    return this.ScreenBounds;
  }

  public bool IsVisible() {
    return this.Visible;
  }

  public void SetVisible(bool value) {
    this.Visible = value;
  }

  /// <summary>
  /// Freezing hides a pending refresh without clearing Dirty.
  /// </summary>
  public bool NeedsRefresh() {
    return this.Dirty && !this.IsFrozen();
  }

  public bool IsFrozen() {
    return this.frozen;
  }

  public void SetFrozen(bool value) {
    this.frozen = value;
  }

  public object GetTag() {
    return this.tag;
  }

  public void SetTag(object value) {
    this.tag = value;
  }
}
