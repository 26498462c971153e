using System;
using System.Collections.Generic;

namespace cyberio
{
	/// <summary>
	/// Store prices sent by the server ("ShopPricesData"), used where the platform store gives none.
	/// The prices are by position: 0-2 bundles 1-3, 3-8 credit packs 1-6, 9 the credits offer, 10
	/// bundle 4, 11 VIP, 12-15 the bundle offers.
	/// </summary>
	[Serializable]
	public class ShopPricesData
	{
		public List<float> prices;
		public string currencyCode;
	}
}
