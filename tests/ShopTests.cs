using cyberio;
using UnityEngine;
using UnityEngine.Networking;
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

[Collection("started game")]
public class FreePackTests
{
	// Opens the first free pack as the bonus pop-up does; true when the toast tells that it was refused.
	static bool Refused()
	{
		ModalController.Instance().openPack(1);
		PlayerLoop.Run(5);
		return TestScreen.Dump("OverlayCanvas/Toast").Contains(Translation.GetText("error-server"));
	}

	[Fact]
	public void AFreePackIsGivenOnceThenRefusedUntilItsCooldownHasPassed()
	{
		MatchDayTests.PlayFirstMatchDay();
		var customer = Host.Program.server.Find(c => c.CustomerID.ToString() == PlayerPrefs.GetString("prefservercid"));

		Assert.False(Refused());
		var given = Game.instance.freePackDate;
		Assert.Equal(customer.FreePackDate, given);
		Assert.True(Refused());
		Assert.Equal(given, Game.instance.freePackDate);

		customer.FreePackDate -= 4 * 3600;
		PlayerLoop.Run(90);
		Assert.False(Refused());
		Assert.True(Game.instance.freePackDate >= given);
	}

	// The reply to a pack opened with no pop-up open (as when the player closes it before the reply)
	// still pays the cash it holds into the club's accounts.
	[Fact]
	public void ACashPacksRewardIsPaidWhenNoPopUpIsOpen()
	{
		MatchDayTests.PlayFirstMatchDay();
		ModalController.Instance().CloseAllModals();
		var game = Game.instance;
		var club = game.ManagedClub[game.g_currUser];
		var income = club.BalanceSheet[club.CurrentBalanceSheet].OtherIncome;
		var now = (int)(System.DateTime.UtcNow - game.epochStart).TotalSeconds + game.serverTimeDifference;
		var reply = "{\"success\":true,\"Reward\":3,\"st\":\"" + now + "\",\"SessionID\":\"" + PlayerPrefs.GetString("prefssessionid")
			+ "\",\"CustomerSPData\":{\"FreePackDate\":\"" + game.freePackDate + "\",\"RewardVideoFreePackDate\":\"" + game.RewardVideoFreePackDate + "\"}}";
		var gameServer = Http.serverUrl;
		using (var server = new ReplyServer { body = reply })
		{
			Http.serverUrl = server.Url;
			try
			{
				ModalController.Instance().openPack(1);
				PlayerLoop.Run(5);
			}
			finally
			{
				Http.serverUrl = gameServer;
			}
		}

		Assert.True(club.BalanceSheet[club.CurrentBalanceSheet].OtherIncome > income);
	}

	[Fact]
	public void TheTopBarsFreeBonusGivesTheFreePackThenTheExtraOneThenTellsOfTheWait()
	{
		MatchDayTests.PlayFirstMatchDay();
		var customer = Host.Program.server.Find(c => c.CustomerID.ToString() == PlayerPrefs.GetString("prefservercid"));
		customer.FreePackDate = customer.RewardVideoFreePackDate = 0;
		Game.instance.GetInitialData();
		PlayerLoop.Run(5);
		Assert.Equal(Game.PackState.PackAvailable, Game.instance.freePackState);

		// Each pack's pop-up holds the requests back for about four seconds.
		TestScreen.Tap("OverlayCanvas/TopBar/FreePack");
		PlayerLoop.Run(150);
		Assert.True(customer.FreePackDate > 0);
		Assert.Equal(customer.FreePackDate, Game.instance.freePackDate);
		TestScreen.Tap("OverlayCanvas/TopBar/FreePack");
		PlayerLoop.Run(150);
		Assert.True(customer.RewardVideoFreePackDate > 0);
		TestScreen.Tap("OverlayCanvas/TopBar/FreePack");
		PlayerLoop.Run(5);
		Assert.Contains("ready in 4 hours", TestScreen.Dump("OverlayCanvas/Toast"));

		ModalController.Instance().CloseAllModals();
		customer.FreePackDate = customer.RewardVideoFreePackDate = 0;
	}
}
