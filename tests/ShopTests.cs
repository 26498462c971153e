using cyberio;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

[Collection("started game")]
public class ShopTests
{
	// The credits a purchase of the first credit pack adds, the store answering paid or unpaid.
	static int Buy(bool paid)
	{
		var before = Game.instance.SMCredits;
		UnityPurchasing.approveNextPurchaseForTest = paid;
		Shop.PurchaseInAppProduct("sm19_credits_1", new GameObject("BuyNowButton"));
		PlayerLoop.Run(5);
		return Game.instance.SMCredits - before;
	}

	[Fact]
	public void ACreditPackIsGivenOnlyForAPaidPurchase()
	{
		Assert.Equal(0, Buy(false));
		Assert.True(Buy(true) > 0);
	}
}
