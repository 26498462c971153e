using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

namespace cyberio
{
	/// <summary>
	/// Shared helpers: money and text formatting, image addresses, dates, table sorting.
	/// </summary>
	public static class Helpers
	{
		const string DEFAULT_PLAYER_IMAGE_URL = "https://images.example/images/players/";
		const string DEFAULT_CLUB_IMAGE_URL = "https://images.example/images/logos/clubs/";
		const string DEFAULT_LEAGUE_IMAGE_URL = "https://images.example/images/logos/leagues/";
		const string DEFAULT_CUP_IMAGE_URL = "https://images.example/images/logos/cups/";


		#region Messages

		/// <summary>
		/// Shows a short message on the scene's "Toast", hidden again after a few seconds.
		/// </summary>
		public static void ShowToast(string message)
		{
			Debug.Log("Toast: " + message);
			GameObject.Find("Toast").GetComponent<Toast>().ShowToast(message);
		}

		public static bool HasInternetConnection()
		{
			return Application.internetReachability != NetworkReachability.NotReachable;
		}

		public static bool WebRequestSuccessful(WWW www)
		{
			return www != null && www.isDone && string.IsNullOrEmpty(www.error);
		}

		#endregion

		#region Money

		/// <summary>
		/// Sets the currency that money is shown in, and keeps it as the player's choice.
		/// </summary>
		public static void SetCurrency(short currencyId)
		{
			if (!Constants.CONST_CURRENCY_CONVERSION.ContainsKey(currencyId) || !Constants.CONST_CURRENCY_SYMBOLS.ContainsKey(currencyId))
			{
				return;
			}
			Game.CurrencyConversionRate = Constants.CONST_CURRENCY_CONVERSION[currencyId];
			Game.CurrencySymbol = Constants.CONST_CURRENCY_SYMBOLS[currencyId];
			PlayerPrefs.SetInt("prefcurrency", currencyId);
			PlayerPrefs.Save();
		}

		/// <summary>
		/// Shows money in the currency of a country (two-letter code) until the player picks one.
		/// </summary>
		public static void SetCurrency(string countryCode)
		{
			short currencyId = GetCurrencyForCountry(countryCode);
			Game.CurrencyConversionRate = Constants.CONST_CURRENCY_CONVERSION[currencyId];
			Game.CurrencySymbol = Constants.CONST_CURRENCY_SYMBOLS[currencyId];
		}

		static short GetCurrencyForCountry(string countryCode)
		{
			switch ((countryCode ?? string.Empty).Trim().ToUpperInvariant())
			{
				case "AT":
				case "BE":
				case "CY":
				case "DE":
				case "EE":
				case "ES":
				case "FI":
				case "FR":
				case "GR":
				case "IE":
				case "IT":
				case "LT":
				case "LU":
				case "LV":
				case "MT":
				case "NL":
				case "PT":
				case "SI":
				case "SK":
					return 2;
				case "US":
					return 3;
				default:
					return 1;
			}
		}

		/// <summary>
		/// Money in short form, e.g. "£1.5M", "£250K", "£950"; converted to the chosen currency and
		/// with its symbol when withCurrency is set.
		/// </summary>
		public static string GetValueText(double value, bool withCurrency)
		{
			double amount = withCurrency ? value * Game.CurrencyConversionRate : value;
			string sign = amount < 0 ? "-" : string.Empty;
			string symbol = withCurrency ? Game.CurrencySymbol : string.Empty;
			double size = Math.Abs(amount);
			string number;
			if (size >= 1000000000)
			{
				number = (size / 1000000000).ToString("0.##", CultureInfo.InvariantCulture) + "B";
			}
			else if (size >= 1000000)
			{
				number = (size / 1000000).ToString("0.##", CultureInfo.InvariantCulture) + "M";
			}
			else if (size >= 1000)
			{
				number = (size / 1000).ToString("0.#", CultureInfo.InvariantCulture) + "K";
			}
			else
			{
				number = Math.Round(size).ToString("0", CultureInfo.InvariantCulture);
			}
			return sign + symbol + number;
		}

		/// <summary>
		/// Money in full, e.g. "£1,234,567".
		/// </summary>
		public static string GetLongValueText(double value, bool withCurrency)
		{
			double amount = withCurrency ? value * Game.CurrencyConversionRate : value;
			string sign = amount < 0 ? "-" : string.Empty;
			string symbol = withCurrency ? Game.CurrencySymbol : string.Empty;
			return sign + symbol + Math.Round(Math.Abs(amount)).ToString("#,0", CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// The income on the season's weekly balance sheets; transfer fees are left out when
		/// excludeTransfers is set.
		/// </summary>
		public static Dictionary<BalanceType, double> GetManagedClubIncome(List<BalanceSheet> balanceSheets, bool excludeTransfers)
		{
			double season = 0;
			if (balanceSheets != null)
			{
				foreach (BalanceSheet sheet in balanceSheets)
				{
					season += sheet.GateReceipts
						+ sheet.SeasonTicketReceipts
						+ sheet.TVRevenue
						+ sheet.Sponsor
						+ sheet.Merchandise
						+ sheet.PrizeMoney
						+ sheet.OtherIncome
						+ (excludeTransfers ? 0 : sheet.TransfersIn);
				}
			}
			return new Dictionary<BalanceType, double> { { BalanceType.Season, season } };
		}

		/// <summary>
		/// The costs on the season's weekly balance sheets (there are no transfer costs on them).
		/// </summary>
		public static Dictionary<BalanceType, double> GetManagedClubOutgoings(List<BalanceSheet> balanceSheets, bool excludeTransfers)
		{
			double season = 0;
			if (balanceSheets != null)
			{
				foreach (BalanceSheet sheet in balanceSheets)
				{
					season += sheet.PlayerWages
						+ sheet.StaffWages
						+ sheet.TrainingGround
						+ sheet.YouthAcademy
						+ sheet.Administration
						+ sheet.Overheads
						+ sheet.GroundMaintenance;
				}
			}
			return new Dictionary<BalanceType, double> { { BalanceType.Season, season } };
		}

		/// <summary>
		/// Cash given to the managed club (bought or won) goes to its balance and is shared
		/// between the wage and the transfer budget as the chosen split shares them (as the
		/// budgets stand when none is chosen).
		/// </summary>
		public static void AddToBudgets(float cash)
		{
			ManagedClub mc = Game.GetCurrentUserClub(Game.instance.g_currUser);
			if (mc == null)
			{
				return;
			}
			mc.Balance += cash;

			double total = mc.WageBudget + mc.TransferBudget;
			double wageShare = mc.BudgetSplit > 0 ? mc.BudgetSplit : (total > 0 ? mc.WageBudget / total : 0);
			mc.WageBudget += cash * wageShare;
			mc.TransferBudget += cash * (1 - wageShare);
		}

		/// <summary>
		/// The cash a manager level is worth: it grows with the level and with the square of the
		/// league's reputation (0 to 100), e.g. level 2 in a league of reputation 60 gives
		/// 180,000. Rounded to the thousand.
		/// </summary>
		public static int GetManagerLevelCashReward(int managerLevel, int leagueReputation)
		{
			double cash = (double)managerLevel * leagueReputation * leagueReputation * 25;
			return (int)(Math.Round(cash / 1000) * 1000);
		}

		#endregion

		#region Text

		public static Color HexToColour(string hex)
		{
			hex = (hex ?? string.Empty).TrimStart('#');
			byte r = HexByte(hex, 0);
			byte g = HexByte(hex, 2);
			byte b = HexByte(hex, 4);
			byte a = hex.Length >= 8 ? HexByte(hex, 6) : (byte)255;
			return new Color32(r, g, b, a);
		}

		static byte HexByte(string hex, int index)
		{
			if (hex.Length < index + 2)
			{
				return 0;
			}
			return byte.Parse(hex.Substring(index, 2), NumberStyles.HexNumber);
		}

		public static string TemplateReplace(string text, Dictionary<string, string> replacements)
		{
			return Translation.TemplateReplace(text, replacements);
		}

		public static string RemoveDiacritics(string text)
		{
			if (string.IsNullOrEmpty(text))
			{
				return string.Empty;
			}
			string decomposed = text.Normalize(NormalizationForm.FormD);
			StringBuilder result = new StringBuilder(decomposed.Length);
			foreach (char c in decomposed)
			{
				if (CharUnicodeInfo.GetUnicodeCategory(c) != UnicodeCategory.NonSpacingMark)
				{
					result.Append(c);
				}
			}
			return result.ToString().Normalize(NormalizationForm.FormC);
		}

		/// <summary>
		/// The culture name for dates in the chosen language, e.g. "en-GB".
		/// </summary>
		public static string GetLocale()
		{
			string language = Translation.GetSavedLanguage();
			switch (language)
			{
				case "en_EN":
					return "en-GB";
				case "zh_ZH":
					return "zh-CN";
				default:
					return language.Replace('_', '-');
			}
		}

		public static string FormatShortDateForVersion(DateTime date)
		{
			return date.ToString("dd/MM/yyyy", CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// A position bitmask as text, e.g. "GK", "D (LC)", "M (C), AM (C)".
		/// </summary>
		public static string GetPlayerPositionString(int position)
		{
			List<string> parts = new List<string>();
			if ((position & 1) != 0)
			{
				parts.Add("GK");
			}
			string[] lines = new string[] { "D", "DM", "M", "AM", "F" };
			string[] sides = new string[] { "L", "C", "R" };
			for (int line = 0; line < lines.Length; line++)
			{
				string lineSides = string.Empty;
				for (int side = 0; side < sides.Length; side++)
				{
					if ((position & (1 << (1 + line * 3 + side))) != 0)
					{
						lineSides += sides[side];
					}
				}
				if (lineSides.Length > 0)
				{
					parts.Add(lines[line] + " (" + lineSides + ")");
				}
			}
			return string.Join(", ", parts.ToArray());
		}

		/// <summary>
		/// The name of a player's preferred role (PlayerData.GetDescription).
		/// </summary>
		public static string GetPlayerDescriptionString(int description)
		{
			return Tactics.GetRoleName((Tactics.PlayerRoles)description);
		}

		/// <summary>
		/// The name of a competition; without an id, a general name for its type.
		/// </summary>
		public static string getCompetitionName(int competitionType, int competitionId = -1, int countryId = -1)
		{
			switch (competitionType)
			{
				case Constants.COMPETITION_TYPE_CUP:
					if (competitionId >= 0 && Game.instance.g_season != null)
					{
						Cup cup = Game.instance.g_season.GetCup((short)countryId, (short)competitionId);
						if (cup != null)
						{
							return cup.Name;
						}
					}
					return Translation.GetText("cup");
				case Constants.COMPETITION_TYPE_CONTINENTAL:
					ContinentalComp continentalComp;
					if (competitionId >= 0 && Game.instance.g_continentalCompetitions.TryGetValue(competitionId, out continentalComp))
					{
						return continentalComp.name;
					}
					return Translation.GetText("continental");
				case Constants.COMPETITION_TYPE_RANDOM_MATCH:
					return Translation.GetText("friendly");
				case 2:
				case Constants.COMPETITION_TYPE_PROMOTION_PLAYOFF:
				case Constants.COMPETITION_TYPE_RELEGATION_PLAYOFF:
					if (competitionId >= 0)
					{
						return LeagueData.GetName((short)competitionId);
					}
					return Translation.GetText("league");
				default:
					return Translation.GetText("string-Unknown");
			}
		}

		public static string ObjectStringify(object value)
		{
			if (value == null)
			{
				return "null";
			}
			if (value is string)
			{
				return "\"" + value + "\"";
			}
			IEnumerable items = value as IEnumerable;
			if (items != null)
			{
				List<string> parts = new List<string>();
				foreach (object item in items)
				{
					parts.Add(ObjectStringify(item));
				}
				return "[" + string.Join(", ", parts.ToArray()) + "]";
			}
			return value.ToString();
		}

		public static string MATCHDAY_debug_getFlowPosName(int flowPos)
		{
			return "MATCHDAY_FLOWPOS_" + flowPos;
		}

		/// <summary>
		/// Logs that the calling method is not fully ported.
		/// </summary>
		public static void NotFullyPorted()
		{
			Debug.Log("Not fully ported: " + CallerName());
		}

		/// <summary>
		/// Logs that a deprecated method was called.
		/// </summary>
		public static void Deprecated()
		{
			Debug.Log("Deprecated method called: " + CallerName());
		}

		static string CallerName()
		{
			StackFrame frame = new StackFrame(2);
			System.Reflection.MethodBase method = frame.GetMethod();
			return method == null ? "unknown" : method.DeclaringType.Name + "." + method.Name;
		}

		#endregion

		#region Rows

		/// <summary>
		/// Drops the rows of a screen's last draw, all but the template row; Destroy waits for the
		/// frame's end, so they are hidden at once.
		/// </summary>
		public static void ClearRows(Transform rows, GameObject template)
		{
			foreach (Transform child in rows)
			{
				if (child.gameObject != template)
				{
					child.gameObject.SetActive(false);
					UnityEngine.Object.Destroy(child.gameObject);
				}
			}
		}

		#endregion

		#region Images

		public static string GetPlayerImageUrl(string filename)
		{
			return ImageBaseUrl(Game.instance.NamePackPlayerImageURL, DEFAULT_PLAYER_IMAGE_URL) + filename;
		}

		public static string GetClubImageUrl(string filename)
		{
			return ImageBaseUrl(Game.instance.NamePackClubImageURL, DEFAULT_CLUB_IMAGE_URL) + filename;
		}

		public static string GetLeagueImageUrl(string filename)
		{
			return ImageBaseUrl(Game.instance.NamePackLeagueImageURL, DEFAULT_LEAGUE_IMAGE_URL) + filename;
		}

		public static string GetCupImageUrl(string filename)
		{
			return ImageBaseUrl(Game.instance.NamePackCupImageURL, DEFAULT_CUP_IMAGE_URL) + filename;
		}

		// The name pack in use may name its own image server.
		static string ImageBaseUrl(string namePackUrl, string defaultUrl)
		{
			return string.IsNullOrEmpty(namePackUrl) ? defaultUrl : namePackUrl;
		}

		#endregion

		#region Dates

		public static DateTime TruncateDate(DateTime date)
		{
			return date.Date;
		}

		/// <summary>
		/// The nth (1-based) given weekday of a month.
		/// </summary>
		public static DateTime GetNthDayOfMonth(int n, DayOfWeek dayOfWeek, int month, int year)
		{
			DateTime date = new DateTime(year, month, 1);
			while (date.DayOfWeek != dayOfWeek)
			{
				date = date.AddDays(1);
			}
			return date.AddDays(7 * (n - 1));
		}

		#endregion

		#region Game data

		/// <summary>
		/// 0, 1 ... count - 1.
		/// </summary>
		public static List<byte> CreateRangedList(int count)
		{
			List<byte> list = new List<byte>(count);
			for (int i = 0; i < count; i++)
			{
				list.Add((byte)i);
			}
			return list;
		}

		/// <summary>
		/// True when the club at table slot a ranks above the club at slot b: more points, then
		/// better goal difference, then more goals scored.
		/// </summary>
		public static bool SortLeagueTables(League league, int a, int b)
		{
			int clubA = league.ClubIX[a];
			int clubB = league.ClubIX[b];
			int pointsA = league.GamesWon[clubA] * 3 + league.GamesDrawn[clubA];
			int pointsB = league.GamesWon[clubB] * 3 + league.GamesDrawn[clubB];
			if (pointsA != pointsB)
			{
				return pointsA > pointsB;
			}
			int goalDifferenceA = league.GoalsFor[clubA] - league.GoalsAgainst[clubA];
			int goalDifferenceB = league.GoalsFor[clubB] - league.GoalsAgainst[clubB];
			if (goalDifferenceA != goalDifferenceB)
			{
				return goalDifferenceA > goalDifferenceB;
			}
			return league.GoalsFor[clubA] > league.GoalsFor[clubB];
		}

		/// <summary>
		/// This season's table of a league (by its LeagueData id), or null.
		/// </summary>
		public static League GetLeagueFromSeason(int leagueDataId)
		{
			foreach (League league in Game.instance.g_season.Leagues)
			{
				if (league.LeagueDataID == leagueDataId)
				{
					return league;
				}
			}
			return null;
		}

		/// <summary>
		/// The average rating of a club's players.
		/// </summary>
		public static int getClubPlayersRating(short clubId)
		{
			List<int> players = Club.GetPlayers(clubId);
			if (players == null || players.Count == 0)
			{
				return 0;
			}
			int total = 0;
			foreach (int playerId in players)
			{
				total += Player.GetRating(playerId);
			}
			return (int)Math.Round((double)total / players.Count);
		}

		/// <summary>
		/// A new career: the association is made and its season running at the start date (or,
		/// before its first season opens, the first one) is set up with the clubs of the static
		/// data.
		/// </summary>
		public static void CreateAndInitAssociation(int associationId)
		{
			Game game = Game.instance;
			if (!game.g_association.ContainsKey(associationId))
			{
				game.g_association.Add(associationId, new Association(associationId));
			}

			List<string> seasonIDs = Association.GetAllSeasonIDsForDate(associationId, game.StartDate);
			string seasonID = seasonIDs.Count > 0 ? seasonIDs[seasonIDs.Count - 1] : Association.GetFirstSeasonDetails(associationId).SeasonID;
			Season.Init(seasonID, game.g_season, associationId, Association.GetSeasonStartDate(associationId, seasonID), true);
		}

		/// <summary>
		/// Builds every league table of the season again from its played league fixtures, in the
		/// order they were played, and sorts it.
		/// </summary>
		public static void calculateTableEntries()
		{
			Season season = Game.instance.g_season;
			foreach (League league in season.Leagues)
			{
				for (int i = 0; i < league.NumClubs; i++)
				{
					league.GamesPld[i] = 0;
					league.GamesWon[i] = 0;
					league.GamesDrawn[i] = 0;
					league.GoalsFor[i] = 0;
					league.GoalsAgainst[i] = 0;
					league.Form[i] = string.Empty;
				}
			}

			foreach (FixtureSet set in season.Schedule.schedule)
			{
				foreach (Fixture fixture in set.Fixtures)
				{
					if (fixture.competitiontype != (int)Fixture.CompetitionTypes.LeagueFixture || fixture.possession[0] == 0)
					{
						continue;
					}
					League league = GetLeagueFromSeason(fixture.competitionid);
					if (league != null)
					{
						AddFixtureToTable(league, fixture);
					}
				}
			}

			foreach (League league in season.Leagues)
			{
				League.SortLeagueTables(league);
			}
		}

		/// <summary>
		/// Adds a played league fixture to the table of its league (not sorted). Form keeps the
		/// last five results, newest last.
		/// </summary>
		public static void AddFixtureToTable(League league, Fixture fixture)
		{
			for (int side = 0; side < 2; side++)
			{
				int slot = Array.IndexOf(league.ClubID, fixture.clubid[side], 0, league.NumClubs);
				if (slot < 0)
				{
					continue;
				}
				int scored = fixture.score[side];
				int conceded = fixture.score[1 - side];
				league.GamesPld[slot]++;
				league.GoalsFor[slot] += (short)scored;
				league.GoalsAgainst[slot] += (short)conceded;
				string result = "D";
				if (scored > conceded)
				{
					league.GamesWon[slot]++;
					result = "W";
				}
				else if (scored == conceded)
				{
					league.GamesDrawn[slot]++;
				}
				else
				{
					result = "L";
				}
				string form = (league.Form[slot] ?? string.Empty) + result;
				league.Form[slot] = form.Length > 5 ? form.Substring(form.Length - 5) : form;
			}
		}

		#endregion
	}
}
