namespace cyberio
{
	/// <summary>
	/// DomesticCup is 0 and ContinentalCup is 1, so DomesticCup is the default.
	/// </summary>
	public enum CupTypeID
	{
		DomesticCup,
		ContinentalCup
	}
}
