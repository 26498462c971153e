using System;
using System.Linq;
using cyberio;
using UnityEngine;
using Xunit;

// The transfer market of a new career's first window (August): the clubs' own moves, and an offer
// made from a player's profile.
[Collection("started game")]
public class TransferTests
{
	const string Modal = "OverlayCanvas/ModalPanel(Clone)/";

	static short[] OtherClubs()
	{
		var managed = Game.GetCurrentUserClubID();
		return Game.instance.g_ClubData.Keys.Where(c => c != managed && Club.GetAssociationID(c) == Club.GetAssociationID(managed)).ToArray();
	}

	[Fact]
	public void AClubAboveItsSquadSizeListsItsWeakestAndAnotherClubBuysHimAtHisValue()
	{
		MatchDayTests.PlayFirstMatchDay();
		// The club whose weakest player is the best, so that another club wants him.
		var seller = OtherClubs().OrderByDescending(c => Club.GetPlayers(c).Min(p => (int)Player.GetRating(p))).First();
		var weakest = Club.GetPlayers(seller).OrderBy(p => (int)Player.GetRating(p)).First();
		Transfers.giveRespawnToClub(seller, 2, Club.GetAverageRating(seller));
		var value = Player.GetValue(weakest, false, Game.instance.CurrentDate);

		// Two days of the market: the seller lists him, a club buys him (on the same day if it
		// comes later in the round).
		Transfers.Process();
		Transfers.Process();

		var buyer = Player.GetClubID(weakest);
		Assert.NotEqual(seller, buyer);
		var transfer = Game.instance.g_transferhistory.Last(t => t.PlayersIn.Contains(weakest));
		Assert.Equal(value, transfer.Fee);
		Assert.False(Transfers.IsPlayerOnTransferList(weakest, true));
	}

	[Fact]
	public void AnOfferFromAPlayersProfileIsAnsweredTheNextDayAndAcceptedBringsHimToTheClub()
	{
		MatchDayTests.PlayFirstMatchDay();
		var game = Game.instance;
		var club = game.ManagedClub[game.g_currUser];
		var player = OtherClubs().SelectMany(c => Club.GetPlayers(c)).OrderBy(p => Player.GetValue(p, false, game.CurrentDate)).First();
		var fee = Math.Round(Player.GetValue(player, false, game.CurrentDate) * 1.1);

		UI.GetInstance().ShowPlayerPage(player);
		PlayerLoop.Run(30);
		const string offer = Modal + "PlayerProfileModal(Clone)/BottomPanel/ContractOffer/";
		TestScreen.Type(offer + "TransferBid/InputField", fee.ToString());
		// The wage budget makes room for his wage, as the budget modal's Auto Adjust does.
		ManagedClub.AdjustWageBudget(club, Player.CalcWages(player, club.ClubID, game.CurrentDate), null);
		var budget = club.TransferBudget;
		TestScreen.Tap(offer + "OfferBtn");
		PlayerLoop.Run(30);
		Assert.NotNull(Transfers.GetOffer(player));

		// The next day's market answers it.
		var today = game.CurrentDate;
		game.CurrentDate = today.AddDays(1);
		Transfers.Process();
		game.CurrentDate = today;

		Assert.Equal(Game.GetCurrentUserClubID(), Player.GetClubID(player));
		Assert.Equal(budget - fee, club.TransferBudget);
		Assert.Contains(club.messages, m => m.Type == Transfers.MESSAGE_OFFER_ACCEPTED);
	}
}
