public partial class StripNesting
{
	// The order in which the skyline is filled. Backward and Forward are the side
	// PlaceInGap takes: towards the lower (-1) or the higher (1) neighbour of the gap.
	public enum PackingStrategy
	{
		Default = 0,
		Backward = -1,
		Forward = 1
	}
}
