using System;
using System.Collections.Generic;
using System.Linq;

namespace cyberio
{
	/// <summary>
	/// The transfer market: the windows, the clubs' transfer lists (Game.g_clubdata_transferlist),
	/// the loan list, loans in progress, open bids and the transfer history
	/// (Game.g_transferhistory). The market state kept here is static, so it outlives a scene
	/// load: ResetTransferData clears it.
	/// Windows follow each association's season: the summer window runs from the first of the
	/// month two months before the season starts to the last day of the month it starts in, the
	/// mid-season window through the fifth month after that (a season starting in August has
	/// June-August and January).
	/// </summary>
	public class Transfers
	{
		// Message types sent by the market (the Messages catalogue must know them).
		public const short MESSAGE_TRANSFER_WINDOW_OPEN = 1014;
		public const short MESSAGE_TRANSFER_DEADLINE_DAY = 1015;
		public const short MESSAGE_RETIREMENT_WARNING = 1016;
		public const short MESSAGE_OFFER_ACCEPTED = 1017;
		public const short MESSAGE_OFFER_REJECTED = 1018;

		public const int BIG_PLAYERS = 100;
		public const int TRANSFER_BAN_DAYS = 90;
		// Squads hold 20 to 23 players: a club lists one for each player above 19, and buys while it
		// has fewer than 21.
		public const int MIN_SQUAD = 21;
		public const int MAX_SQUAD = 19;
		public const int LOAN_AGE = 23;
		// A listed player is sold for this share of his value.
		const double LISTED_PRICE = 0.8;

		private static List<int> bigPlayers;
		private static List<int> loanList = new List<int>();
		private static Dictionary<int, short> loans = new Dictionary<int, short>();
		private static Dictionary<int, DateTime> loanEnds = new Dictionary<int, DateTime>();
		private static List<TransferBid> bids = new List<TransferBid>();

		/// <summary>
		/// The best-rated players with a club, best first (at most 100), rebuilt by each round of
		/// the market.
		/// </summary>
		public static List<int> g_bigPlayersList
		{
			get
			{
				if (bigPlayers == null)
				{
					BuildBigPlayersList();
				}
				return bigPlayers;
			}
		}

		private static void BuildBigPlayersList()
		{
			bigPlayers = Game.instance.g_playerclub.Keys
				.Where(pid => Player.GetClubID(pid) != 0 && PlayerData.PlayerExists(pid))
				.OrderByDescending(pid => (int)Player.GetRating(pid))
				.Take(BIG_PLAYERS)
				.ToList();
		}

		/// <summary>
		/// The market state kept here (the best-players list is rebuilt, so it is not part of it),
		/// as a save holds it.
		/// </summary>
		[Serializable]
		public class MarketState
		{
			public List<int> LoanList = new List<int>();
			public Dictionary<int, short> Loans = new Dictionary<int, short>();
			public Dictionary<int, DateTime> LoanEnds = new Dictionary<int, DateTime>();
			public List<TransferBid> Bids = new List<TransferBid>();
		}

		public static MarketState GetMarketState()
		{
			MarketState state = new MarketState();
			state.LoanList = new List<int>(loanList);
			state.Loans = new Dictionary<int, short>(loans);
			state.LoanEnds = new Dictionary<int, DateTime>(loanEnds);
			state.Bids = new List<TransferBid>(bids);
			return state;
		}

		/// <summary>
		/// The market as a loaded career left it; none gives an empty market.
		/// </summary>
		public static void SetMarketState(MarketState state)
		{
			ResetTransferData();
			if (state == null)
			{
				return;
			}
			loanList.AddRange(state.LoanList);
			foreach (KeyValuePair<int, short> loan in state.Loans)
			{
				loans[loan.Key] = loan.Value;
			}
			foreach (KeyValuePair<int, DateTime> loanEnd in state.LoanEnds)
			{
				loanEnds[loanEnd.Key] = loanEnd.Value;
			}
			bids.AddRange(state.Bids);
		}

		public static void ResetTransferData()
		{
			bigPlayers = null;
			loanList.Clear();
			loans.Clear();
			loanEnds.Clear();
			bids.Clear();
		}

		#region history

		public static void addTransferToHistory(int playerID, short fromClubID, short toClubID, double fee, DateTime date)
		{
			Transfer transfer = new Transfer();
			transfer.PlayersIn.Add(playerID);
			transfer.ClubIDOld = fromClubID;
			transfer.ClubIDNew = toClubID;
			transfer.Fee = fee;
			transfer.Date = date;
			Game.instance.g_transferhistory.Add(transfer);
		}

		/// <summary>
		/// A player out on loan, or one who moved for a fee (or free) in the last 90 days, cannot
		/// move again yet. Moves from the database (fee -1) do not count.
		/// </summary>
		public static bool playerIsTransferBanned(int playerID)
		{
			if (loans.ContainsKey(playerID))
			{
				return true;
			}
			DateTime since = Game.instance.CurrentDate.AddDays(-TRANSFER_BAN_DAYS);
			foreach (Transfer transfer in Game.instance.g_transferhistory)
			{
				if (transfer.Fee >= 0 && transfer.Date > since && transfer.PlayersIn.Contains(playerID))
				{
					return true;
				}
			}
			return false;
		}

		#endregion

		#region transfer and loan lists

		/// <summary>
		/// Whether the player is on his club's transfer list or, with anyClub, on any club's.
		/// </summary>
		public static bool IsPlayerOnTransferList(int playerID, bool anyClub)
		{
			Dictionary<int, ListInt> lists = Game.instance.g_clubdata_transferlist;
			short clubID = Player.GetClubID(playerID);
			if (clubID != 0 && lists.ContainsKey(clubID) && lists[clubID].List.Contains(playerID))
			{
				return true;
			}
			if (!anyClub)
			{
				return false;
			}
			foreach (ListInt list in lists.Values)
			{
				if (list.List.Contains(playerID))
				{
					return true;
				}
			}
			return false;
		}

		public static void RemoveFromTransferList(int playerID)
		{
			foreach (ListInt list in Game.instance.g_clubdata_transferlist.Values)
			{
				list.List.Remove(playerID);
			}
		}

		private static void AddToTransferList(int playerID, short clubID)
		{
			Dictionary<int, ListInt> lists = Game.instance.g_clubdata_transferlist;
			if (!lists.ContainsKey(clubID))
			{
				lists.Add(clubID, new ListInt());
			}
			if (!lists[clubID].List.Contains(playerID))
			{
				lists[clubID].Add(playerID);
			}
		}

		public static bool isPlayerOnLoanList(int playerID)
		{
			return loanList.Contains(playerID);
		}

		public static void removePlayerFromLoanList(int playerID)
		{
			loanList.Remove(playerID);
		}

		#endregion

		#region bids

		/// <summary>
		/// Drops the open bids for the player, by the given club or, with 0, by any club.
		/// </summary>
		public static void removeUnprocessedTransferBids(int playerID, int clubID)
		{
			bids.RemoveAll(bid => !bid.processed && bid.playerID == playerID && (clubID == 0 || bid.clubID == clubID));
		}

		/// <summary>
		/// Drops the open bids made by the club or for its players; with clearLists its transfer
		/// and loan listings go too.
		/// </summary>
		public static void RemovePendingTransfersForClub(short clubID, bool clearLists)
		{
			bids.RemoveAll(bid => !bid.processed && (bid.clubID == clubID || Player.GetClubID(bid.playerID) == clubID));
			if (clearLists)
			{
				if (Game.instance.g_clubdata_transferlist.ContainsKey(clubID))
				{
					Game.instance.g_clubdata_transferlist[clubID].List.Clear();
				}
				loanList.RemoveAll(pid => Player.GetClubID(pid) == clubID);
			}
		}

		#endregion

		#region loans

		/// <summary>
		/// Records the loans of the database: a player whose registered club (Game.g_playerclub)
		/// differs from the club he plays for (Game.g_playerclub_int) is on loan there until the
		/// end of the season (30 June).
		/// </summary>
		public static void SetupPreGameLoans()
		{
			loans.Clear();
			loanEnds.Clear();
			DateTime today = Game.instance.CurrentDate;
			DateTime end = new DateTime(today.Year, 6, 30);
			if (today.Date > end)
			{
				end = end.AddYears(1);
			}
			foreach (KeyValuePair<int, short> kvp in Game.instance.g_playerclub)
			{
				short playingFor;
				if (!Game.instance.g_playerclub_int.TryGetValue(kvp.Key, out playingFor))
				{
					continue;
				}
				if (playingFor != 0 && playingFor != kvp.Value && Club.Exists(playingFor))
				{
					loans[kvp.Key] = playingFor;
					loanEnds[kvp.Key] = end;
				}
			}
		}

		/// <summary>
		/// The players the club can field: its own, less those out on loan, plus those on loan
		/// to it.
		/// </summary>
		public static List<int> GetSquadForMatches(short clubID)
		{
			List<int> squad = Club.GetPlayers(clubID).Where(pid => !loans.ContainsKey(pid) || loans[pid] == clubID).ToList();
			foreach (KeyValuePair<int, short> loan in loans)
			{
				if (loan.Value == clubID && !squad.Contains(loan.Key))
				{
					squad.Add(loan.Key);
				}
			}
			return squad;
		}

		private static void EndLoans(DateTime today)
		{
			foreach (int playerID in loanEnds.Where(kvp => kvp.Value <= today).Select(kvp => kvp.Key).ToList())
			{
				loans.Remove(playerID);
				loanEnds.Remove(playerID);
				short clubID = Player.GetClubID(playerID);
				if (clubID != 0)
				{
					Game.instance.g_playerclub_int[playerID] = clubID;
				}
			}
		}

		#endregion

		#region windows

		/// <summary>
		/// The window dates of the association's seasons around the date: [season][0 summer open,
		/// 1 summer close, 2 mid-season open, 3 mid-season close] for the previous, current and
		/// next season. Null when the association has no season.
		/// </summary>
		private static DateTime[][] GetWindows(int associationID)
		{
			if (!Game.instance.g_association.ContainsKey(associationID))
			{
				return null;
			}
			DateTime start = Association.GetSeasonStartDate(associationID, Association.GetCurrentSeasonID(associationID));
			if (start == DateTime.MinValue)
			{
				return null;
			}
			DateTime[][] windows = new DateTime[3][];
			for (int i = 0; i < 3; i++)
			{
				DateTime seasonStart = new DateTime(start.Year, start.Month, 1).AddYears(i - 1);
				DateTime midSeasonOpen = seasonStart.AddMonths(5);
				windows[i] = new DateTime[]
				{
					seasonStart.AddMonths(-2),
					seasonStart.AddMonths(1).AddDays(-1),
					midSeasonOpen,
					midSeasonOpen.AddMonths(1).AddDays(-1)
				};
			}
			return windows;
		}

		public static bool IsTransferWindowOpen(int associationID, DateTime date)
		{
			DateTime[][] windows = GetWindows(associationID);
			if (windows == null)
			{
				return false;
			}
			DateTime day = date.Date;
			foreach (DateTime[] season in windows)
			{
				if ((day >= season[0] && day <= season[1]) || (day >= season[2] && day <= season[3]))
				{
					return true;
				}
			}
			return false;
		}

		public static bool isLastDayOfTransferWindow(short associationID, DateTime date)
		{
			DateTime[][] windows = GetWindows(associationID);
			if (windows == null)
			{
				return false;
			}
			DateTime day = date.Date;
			foreach (DateTime[] season in windows)
			{
				if (day == season[1] || day == season[3])
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// The day the mid-season window of the association's current season opens, or
		/// DateTime.MinValue when it has no season.
		/// </summary>
		public static DateTime GetMidSeasonTransferWindowDate(DateTime date, short associationID)
		{
			DateTime[][] windows = GetWindows(associationID);
			if (windows == null)
			{
				return DateTime.MinValue;
			}
			return windows[1][2];
		}

		/// <summary>
		/// Tells the managed club of the association's windows over the coming year: a message
		/// now if one is open, and messages scheduled for each opening and deadline day ahead.
		/// A window already told of, or whose message waits, is not told again, so this runs at
		/// every new season too.
		/// </summary>
		public static void SendTransferWindowInfoMessages(int associationID)
		{
			DateTime[][] windows = GetWindows(associationID);
			if (windows == null)
			{
				return;
			}
			DateTime today = Game.instance.CurrentDate.Date;
			DateTime horizon = today.AddYears(1);
			foreach (DateTime[] season in windows)
			{
				for (int w = 0; w < 2; w++)
				{
					DateTime open = season[w * 2];
					DateTime close = season[w * 2 + 1];
					if (close < today || open > horizon)
					{
						continue;
					}
					bool told = Told(MESSAGE_TRANSFER_WINDOW_OPEN, associationID, close);
					if (open <= today && !told)
					{
						Messages.Add(MESSAGE_TRANSFER_WINDOW_OPEN, new object[] { associationID, close });
					}
					else if (!told)
					{
						Game.instance.ScheduleMessage(new object[] { MESSAGE_TRANSFER_WINDOW_OPEN, associationID, close }, open);
					}
					if (close > today && !Told(MESSAGE_TRANSFER_DEADLINE_DAY, associationID, close))
					{
						Game.instance.ScheduleMessage(new object[] { MESSAGE_TRANSFER_DEADLINE_DAY, associationID, close }, close);
					}
				}
			}
		}

		static bool Told(short type, int associationID, DateTime close)
		{
			string told = type + "|" + associationID + "|" + close;
			return Game.instance.g_scheduledMessages.Any(m => string.Join("|", m.typeAndParams) == told)
				|| Game.GetCurrentUserClub(Game.instance.g_currUser).messages.Any(m => m.Type + "|" + string.Join("|", m.Params) == told);
		}

		/// <summary>
		/// Tells the managed club which of its players are old enough to retire this year.
		/// </summary>
		public static void SendPlayerRetirementWarningMessages()
		{
			short clubID = Game.GetCurrentUserClubID();
			if (clubID == 0)
			{
				return;
			}
			ListInt retiring = new ListInt();
			int count = 0;
			foreach (int playerID in Club.GetPlayers(clubID))
			{
				if (Player.GetAge(playerID) >= Player.RETIREMENT_AGE)
				{
					retiring.Add(playerID);
					count++;
				}
			}
			if (count > 0)
			{
				Messages.Add(MESSAGE_RETIREMENT_WARNING, new object[] { retiring });
			}
		}

		#endregion

		#region the market

		/// <summary>
		/// One round of the market: loans that have run their course end, the best-players list
		/// is rebuilt, the managed club's offers of earlier days are answered, and while its
		/// association's window is open each club other than the managed one moves: with more
		/// than MAX_SQUAD players it lists its lowest-rated one (one for each player above
		/// MAX_SQUAD), and its youngest player under LOAN_AGE for loan; with fewer than MIN_SQUAD
		/// it buys the best transfer-listed player of another club (not the managed club, not
		/// banned) rated above its lowest-rated player and no more than 3 above its average, at
		/// his value.
		/// True when the managed club must be told of something: an answer to an offer.
		/// </summary>
		public static bool Process()
		{
			DateTime today = Game.instance.CurrentDate;
			EndLoans(today);
			BuildBigPlayersList();
			bool answered = AnswerOffers(today);

			short managedClubID = Game.GetCurrentUserClubID();
			foreach (short clubID in Game.instance.g_ClubData.Keys.ToList())
			{
				if (clubID == managedClubID)
				{
					continue;
				}
				int associationID = (int)Club.GetAssociationID(clubID);
				if (!Game.instance.ChosenCountries.Contains(associationID) || !IsTransferWindowOpen(associationID, today))
				{
					continue;
				}
				List<int> squad = Club.GetPlayers(clubID);
				if (squad.Count > MAX_SQUAD)
				{
					// One listed for each player above MAX_SQUAD, and one for loan.
					int surplus = squad.Where(pid => !IsPlayerOnTransferList(pid, false)).OrderBy(pid => (int)Player.GetRating(pid)).FirstOrDefault();
					if (surplus != 0 && squad.Count(pid => IsPlayerOnTransferList(pid, false)) < squad.Count - MAX_SQUAD)
					{
						AddToTransferList(surplus, clubID);
					}
					int young = squad.Where(pid => !IsPlayerOnTransferList(pid, false) && !loans.ContainsKey(pid) && Player.GetAge(pid) < LOAN_AGE).OrderBy(pid => Player.GetAge(pid)).FirstOrDefault();
					if (young != 0 && !squad.Any(pid => loanList.Contains(pid)))
					{
						loanList.Add(young);
					}
				}
				if (squad.Count < MIN_SQUAD)
				{
					BuyListedPlayer(clubID, managedClubID, today);
				}
			}
			return answered;
		}

		/// <summary>
		/// The managed club's offer for another club's player: a fee to his club, a weekly wage
		/// and a signing-on fee to him. His club answers on a later day.
		/// </summary>
		public static void MakeOffer(int playerID, double fee, int wage, double signingFee)
		{
			short managedClubID = Game.GetCurrentUserClubID();
			removeUnprocessedTransferBids(playerID, managedClubID);
			bids.Add(new TransferBid { playerID = playerID, clubID = managedClubID, fee = fee, wage = wage, signingFee = signingFee, date = Game.instance.CurrentDate.Date });
		}

		public static TransferBid GetOffer(int playerID)
		{
			return bids.FirstOrDefault(bid => !bid.processed && bid.playerID == playerID && bid.clubID == Game.GetCurrentUserClubID());
		}

		/// <summary>
		/// The managed club's offers made before today: his club takes a fee of his value (of
		/// LISTED_PRICE of it once listed), and he a wage that with a year's share of the signing
		/// fee meets his demand; then he joins, the fee and signing fee leave the budgets, and
		/// his wage is the one offered. Either way the managed club is told.
		/// </summary>
		static bool AnswerOffers(DateTime today)
		{
			ManagedClub managedClub = Game.GetCurrentUserClub(Game.instance.g_currUser);
			List<TransferBid> due = bids.Where(bid => !bid.processed && managedClub != null && bid.clubID == managedClub.ClubID && bid.date < today.Date).ToList();
			foreach (TransferBid bid in due)
			{
				bids.Remove(bid);
				short seller = Player.GetClubID(bid.playerID);
				double asking = Player.GetValue(bid.playerID, false, today) * (IsPlayerOnTransferList(bid.playerID, false) ? LISTED_PRICE : 1);
				bool accepted = seller != 0 && seller != bid.clubID && !playerIsTransferBanned(bid.playerID)
					&& bid.fee >= asking && bid.wage + bid.signingFee / 52 >= Player.CalcWages(bid.playerID, bid.clubID, today);
				if (accepted)
				{
					Player.MovePlayer(bid.playerID, seller, bid.clubID, bid.fee);
					Player.GiveContract(bid.playerID, bid.clubID);
					PlayerStatusInfo status = Player.GetStatus(bid.playerID);
					status.wage = bid.wage;
					status.firstTeam = true;
					managedClub.TransferBudget -= bid.fee + bid.signingFee;
					managedClub.Balance -= bid.fee + bid.signingFee;
				}
				Messages.Add(accepted ? MESSAGE_OFFER_ACCEPTED : MESSAGE_OFFER_REJECTED, new object[] { bid.playerID, seller });
			}
			return due.Count > 0;
		}

		private static void BuyListedPlayer(short clubID, short managedClubID, DateTime today)
		{
			int ceiling = Club.GetAverageRating(clubID) + 3;
			int floor = Club.GetPlayers(clubID).Select(pid => (int)Player.GetRating(pid)).DefaultIfEmpty(0).Min();
			int best = 0;
			short seller = 0;
			foreach (KeyValuePair<int, ListInt> kvp in Game.instance.g_clubdata_transferlist)
			{
				if (kvp.Key == clubID || kvp.Key == managedClubID)
				{
					continue;
				}
				foreach (int pid in kvp.Value.List)
				{
					if (Player.GetRating(pid) > ceiling || Player.GetRating(pid) <= floor || playerIsTransferBanned(pid))
					{
						continue;
					}
					if (best == 0 || Player.GetRating(pid) > Player.GetRating(best))
					{
						best = pid;
						seller = (short)kvp.Key;
					}
				}
			}
			if (best == 0)
			{
				return;
			}
			Player.MovePlayer(best, seller, clubID, Player.GetValue(best, false, today));
			Player.GiveContract(best, clubID);
		}

		#endregion

		#region generated players

		/// <summary>
		/// A new player for the managed club, generated to play the given position (bitmask),
		/// rated 5 below the club's average (at least 50). Returns his id.
		/// </summary>
		public static int giveRespawnToManagedClub(short clubID, int position)
		{
			int rating = Math.Max(50, Club.GetAverageRating(clubID) - 5);
			return giveRespawnToClub(clubID, position, rating);
		}

		/// <summary>
		/// A new player for the club, aged 18 to 24, of the club's country where one can serve
		/// as a model, generated to play the given position (bitmask) at the given rating. He joins
		/// as a reserve. Returns his id, 0 when no player plays that position.
		/// </summary>
		public static int giveRespawnToClub(short clubID, int position, int rating)
		{
			int nationality = (int)Club.GetCountryDataID(clubID);
			int model = FindModelPlayer(position, nationality);
			if (model == 0)
			{
				return 0;
			}
			if (nationality <= 0)
			{
				nationality = (int)PlayerData.GetCountryDataID(model);
			}
			int age = 18 + (int)Game.instance.Random.GetRand(7);
			int playerID = Generator.RespawnPlayer(model, Game.instance.CurrentDate, age, nationality, -1);
			if (playerID <= 0)
			{
				return 0;
			}
			rating = Math.Max(1, Math.Min(99, rating));
			PlayerData data = Game.instance.g_PlayerData[playerID];
			data.Rating = (byte)rating;
			data.CacheRating = (byte)rating;
			if ((int)data.GeneratedPotential < rating)
			{
				data.GeneratedPotential = (byte)rating;
			}
			Player.MovePlayer(playerID, 0, clubID, 0);
			Player.GiveContract(playerID, clubID);
			Player.SetReserveTeam(playerID, true);
			return playerID;
		}

		/// <summary>
		/// A database player who plays the position, of the nationality when there is one.
		/// </summary>
		private static int FindModelPlayer(int position, int nationality)
		{
			int fallback = 0;
			foreach (KeyValuePair<int, PlayerData> kvp in Game.instance.g_PlayerData)
			{
				if (kvp.Value == null || (int)kvp.Value.Status != 0 || !PlayerData.PlayerExists(kvp.Key))
				{
					continue;
				}
				if ((PlayerData.GetPosition(kvp.Key) & position) == 0)
				{
					continue;
				}
				if ((int)kvp.Value.CountryDataID == nationality)
				{
					return kvp.Key;
				}
				if (fallback == 0)
				{
					fallback = kvp.Key;
				}
			}
			return fallback;
		}

		#endregion
	}
}
