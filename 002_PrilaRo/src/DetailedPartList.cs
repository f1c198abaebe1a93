[System.Runtime.InteropServices.ComVisible(false)]
    public sealed class DetailedPartList : PartList
    {
      protected override PlaceableItem CreatePart()
      {
        return (PlaceableItem) new PrioritizedItem();
      }
    }
