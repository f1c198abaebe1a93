// placeholder
public sealed class PieceStore : NetworkTotals
{
	public ChainList BuildChains(KeyedGroupSet groups, int key) { return null; }
	public void PlaceColony(Colony colony) { }
}
