public partial class StripNesting
{
	// The order in which the skyline is filled.
	public enum PackingStrategy
	{
		Default,
		Backward,
		Forward
	}
}
