namespace cyberio
{
	/// <summary>
	/// Where a name pack cup record goes: a domestic cup slot (country code and slot) or a
	/// continental competition (its id as text, slot unused).
	/// </summary>
	public class CupTypeData
	{
		public string id;
		public int rating;
		public CupTypeID typeId;
	}
}
