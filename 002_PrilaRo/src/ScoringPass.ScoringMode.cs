public sealed partial class ScoringPass
{
	// What a candidate pattern is scored by.
	public enum ScoringMode
	{
		FillRatio,
		FillRatioAndCost,
		LogAverage,
		LogAverageAndCost,
		FillRatioAndLogAverage,
		Combined
	}
}
