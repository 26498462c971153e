namespace cyberio
{
	/// <summary>
	/// Where a continental competition stands in its season. Continue moves it on at hour 20.
	/// </summary>
	public enum ContinentalCompStatus
	{
		NotInitialised,
		GroupStage,
		GroupStageComplete,
		AwaitingPlayoffDraw,
		AwaitingCupDraw,
		CupStage,
		Complete
	}
}
