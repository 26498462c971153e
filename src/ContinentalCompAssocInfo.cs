namespace cyberio
{
	/// <summary>
	/// An association taking part in a continental competition and the number of its clubs that
	/// enter.
	/// </summary>
	public class ContinentalCompAssocInfo
	{
		public int associd;
		public int minteams;
	}
}
