using System.Runtime.InteropServices;

// One part to cut: a rectangle that gets a sheet and a position, and may be turned by a quarter.
[ComVisible(false)]
public sealed class Piece : Widget {
  private string id = string.Empty;

  private int sheetIndex = -1;

  private bool placed;

  private bool rotatable = true;

  private bool rotated;

  private string cutLayout = string.Empty;

  public Piece(double width, double height) : base(0.0, 0.0, width, height) {
  }

  public override Widget CreateNew() {
    return new Piece(0.0, 0.0);
  }

  public override void CopyFrom(Widget source) {
    base.CopyFrom(source);
    Piece piece = (Piece)source;
    this.id = piece.id;
    this.sheetIndex = piece.sheetIndex;
    this.placed = piece.placed;
    this.rotatable = piece.rotatable;
    this.rotated = piece.rotated;
    this.cutLayout = piece.cutLayout;
  }

  public void ToggleRotation() {
    this.Rotate();
    this.rotated = !this.rotated;
  }

  public string GetId() {
    return this.id;
  }

  public void SetId(string value) {
    this.id = value;
  }

  public int GetSheetIndex() {
    return this.sheetIndex;
  }

  public void SetSheetIndex(int value) {
    this.sheetIndex = value;
  }

  public bool IsPlaced() {
    return this.placed;
  }

  public void SetPlaced(bool value) {
    this.placed = value;
  }

  public bool CanRotate() {
    return this.rotatable;
  }

  public void SetRotatable(bool value) {
    this.rotatable = value;
  }

  public bool IsRotated() {
    return this.rotated;
  }

  public void SetCutLayout(string value) {
    this.cutLayout = value;
  }
}
