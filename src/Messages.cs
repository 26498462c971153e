using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace cyberio
{
	/// <summary>
	/// The managed club's inbox. A message is a type number with its parameters; the text is
	/// the translation "message-TYPE" with the parameters filled in.
	/// </summary>
	public static class Messages
	{
		// Types sent by this group's own processing (the others are sent by the game flow).
		public const int TRAINING_INJURY = 107;
		public const int INJURY_RECOVERED = 108;
		public const int SCOUT_REPORT_READY = 301;
		public const int YOUTH_PLAYER_PROMOTED = 401;
		public const int MEDIA_QUESTION = 601;

		const int KEEP_DAYS = 90;
		const int MAX_MESSAGES = 100;

		public static void Add(int type, params object[] args)
		{
			ManagedClub club = Game.GetCurrentUserClub(Game.instance.g_currUser);
			if (club == null)
			{
				return;
			}
			Message msg = new Message();
			msg.Type = type;
			msg.Date = Game.instance.CurrentDate;
			msg.Params = (args != null) ? args : new object[0];
			msg.Text = BuildText(msg.Type, msg.Params);
			club.messages.Add(msg);
		}

		public static void DeleteAllMessages()
		{
			ManagedClub club = Game.GetCurrentUserClub(Game.instance.g_currUser);
			if (club != null)
			{
				club.messages.Clear();
			}
		}

		/// <summary>
		/// Monthly: drops messages older than KEEP_DAYS days and keeps at most MAX_MESSAGES, the newest.
		/// </summary>
		public static void CleanupInbox()
		{
			ManagedClub club = Game.GetCurrentUserClub(Game.instance.g_currUser);
			if (club == null)
			{
				return;
			}
			List<Message> messages = club.messages;
			DateTime oldest = Game.instance.CurrentDate.AddDays(-KEEP_DAYS);
			messages.RemoveAll(m => m.Date < oldest);
			if (messages.Count > MAX_MESSAGES)
			{
				messages.RemoveRange(0, messages.Count - MAX_MESSAGES);
			}
		}

		/// <summary>
		/// Builds every message's text again, e.g. after the currency or the language changed.
		/// </summary>
		public static void RefreshMessageContent()
		{
			ManagedClub club = Game.GetCurrentUserClub(Game.instance.g_currUser);
			if (club == null)
			{
				return;
			}
			foreach (Message msg in club.messages)
			{
				msg.Text = BuildText(msg.Type, msg.Params);
			}
		}

		static string BuildText(int type, object[] args)
		{
			string key = "message-" + type;
			Dictionary<string, string> values = new Dictionary<string, string>();
			switch (type)
			{
				case 3:
					values.Add("Club", ClubName(Arg(args, 0)));
					break;
				case 6:
					// Two wordings of the reaction to the manager leaving, picked at random by the sender.
					key = "message-6-" + Convert.ToInt32(Arg(args, 1) ?? 0);
					values.Add("Club", ClubName(Arg(args, 0)));
					break;
				case 21:
					// The sender passes the finished text.
					return ArgText(Arg(args, 0));
				case 105:
					values.Add("Player", PlayerName(Arg(args, 0)));
					values.Add("Club", ClubName(Arg(args, 1)));
					values.Add("Days", ArgText(Arg(args, 2)));
					values.Add("Date", ArgText(Arg(args, 3)));
					break;
				case 106:
					values.Add("Player", PlayerName(Arg(args, 0)));
					values.Add("Club", ClubName(Arg(args, 1)));
					values.Add("Matches", ArgText(Arg(args, 2)));
					break;
				case TRAINING_INJURY:
					values.Add("Player", PlayerName(Arg(args, 0)));
					values.Add("Days", ArgText(Arg(args, 1)));
					values.Add("Date", ArgText(Arg(args, 2)));
					break;
				case 220:
				case INJURY_RECOVERED:
				case YOUTH_PLAYER_PROMOTED:
					values.Add("Player", PlayerName(Arg(args, 0)));
					break;
				case 1009:
					values.Add("Home", ClubName(Arg(args, 0)));
					values.Add("Away", ClubName(Arg(args, 1)));
					// A domestic cup is found by the home club's association.
					values.Add("Competition", Helpers.getCompetitionName(Convert.ToInt32(Arg(args, 2) ?? 0), Convert.ToInt32(Arg(args, 3) ?? -1), Club.GetAssociationID(Convert.ToInt16(Arg(args, 0) ?? 0))));
					break;
				case 1011:
				case Player.MESSAGE_CONTRACT_EXPIRY_WARNING:
				case Transfers.MESSAGE_RETIREMENT_WARNING:
					values.Add("Players", PlayerNames(Arg(args, 0)));
					break;
				case Transfers.MESSAGE_OFFER_ACCEPTED:
				case Transfers.MESSAGE_OFFER_REJECTED:
					values.Add("Player", PlayerName(Arg(args, 0)));
					values.Add("Club", ClubName(Arg(args, 1)));
					break;
				case Transfers.MESSAGE_TRANSFER_WINDOW_OPEN:
				case Transfers.MESSAGE_TRANSFER_DEADLINE_DAY:
					values.Add("Country", Arg(args, 0) == null ? string.Empty : CountryData.GetName(Convert.ToInt32(Arg(args, 0))));
					values.Add("Date", ArgText(Arg(args, 1)));
					break;
				case MEDIA_QUESTION:
					key = "message-601-" + ((RandomEvent.QuestionType)Convert.ToInt32(Arg(args, 0) ?? 0)).ToString().ToLower();
					break;
				case 707:
				case 904:
				case 905:
				case 1004:
				case 1012:
				case SCOUT_REPORT_READY:
					// The text has no values; the screens read the awards or the report from Params.
					break;
				default:
					for (int i = 0; i < args.Length; i++)
					{
						values.Add(i.ToString(), ArgText(args[i]));
					}
					break;
			}
			return Translation.TemplateReplace(Translation.GetText(key), values);
		}

		static object Arg(object[] args, int index)
		{
			return (args != null && index < args.Length) ? args[index] : null;
		}

		static string ArgText(object arg)
		{
			if (arg == null)
			{
				return string.Empty;
			}
			if (arg is DateTime)
			{
				return ((DateTime)arg).ToString("dd MMM yyyy");
			}
			return arg.ToString();
		}

		static string ClubName(object arg)
		{
			return (arg == null) ? string.Empty : Club.GetName(Convert.ToInt16(arg));
		}

		static string PlayerName(object arg)
		{
			return (arg == null) ? string.Empty : Player.GetName(Convert.ToInt32(arg), false);
		}

		static string PlayerNames(object arg)
		{
			IEnumerable pids = arg as IEnumerable;
			if (pids == null)
			{
				return string.Empty;
			}
			List<string> names = new List<string>();
			foreach (object pid in pids)
			{
				names.Add(PlayerName(pid));
			}
			return string.Join(", ", names.ToArray());
		}
	}
}
