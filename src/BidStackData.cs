using System;

namespace cyberio
{
	/// <summary>
	/// One advert of an ad exchange session: its id, reported back with its views at match end,
	/// and the address of its image.
	/// </summary>
	[Serializable]
	public class BidStackData
	{
		public string id;
		public string ad_url;
	}
}
