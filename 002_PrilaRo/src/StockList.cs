/// <summary>
/// A part list whose CreatePart yields PrioritizedItem objects.
/// </summary>
[System.Runtime.InteropServices.ComVisible(false)]
    public sealed class StockList : PartList
    {
      protected override PlaceableItem CreatePart()
      {
        return (PlaceableItem) new PrioritizedItem();
      }
    }
