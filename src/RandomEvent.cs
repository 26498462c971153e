using System;
using System.Collections.Generic;
using System.Linq;

namespace cyberio
{
	/// <summary>
	/// Random happenings around the managed club: the media's questions to the manager. An open
	/// question waits in Game.g_futureRespQueue for the answer.
	/// </summary>
	public static class RandomEvent
	{
		public enum QuestionType
		{
			LowBalance,
			Discipline
		}

		// A question left unanswered this long is dropped with its message.
		const int QUESTION_DAYS = 7;
		// One chance in this many on each day the cause holds.
		const int QUESTION_CHANCE = 10;

		public static void SendMediaQuestion(QuestionType type)
		{
			Game game = Game.instance;
			ManagedClub club = Game.GetCurrentUserClub(game.g_currUser);
			if (club == null || club.ClubID == 0)
			{
				return;
			}
			if (game.g_futureRespQueue.Any(r => r.Type == type))
			{
				return;
			}
			bool cause = false;
			switch (type)
			{
				case QuestionType.LowBalance:
					cause = club.Balance < 0;
					break;
				case QuestionType.Discipline:
					// A player of the club was banned in the last fixture posted.
					if (game.g_recentbans != null && game.g_recentbans.Count > 0)
					{
						List<int> players = Club.GetPlayers(club.ClubID);
						cause = game.g_recentbans.Any(pid => players.Contains(pid));
					}
					break;
			}
			if (!cause || game.Random.GetRand(QUESTION_CHANCE) != 0)
			{
				return;
			}
			RandEvReaction reaction = new RandEvReaction();
			reaction.Type = type;
			reaction.Date = game.CurrentDate;
			game.g_futureRespQueue.Add(reaction);
			Messages.Add(Messages.MEDIA_QUESTION, new object[] { (int)type });
		}

		/// <summary>
		/// After the managed club's match: questions older than QUESTION_DAYS days lapse, and
		/// their messages go from the inbox.
		/// </summary>
		public static void ClearOldMessages()
		{
			Game game = Game.instance;
			DateTime oldest = game.CurrentDate.AddDays(-QUESTION_DAYS);
			game.g_futureRespQueue.RemoveAll(r => r.Date < oldest);
			ManagedClub club = Game.GetCurrentUserClub(game.g_currUser);
			if (club != null)
			{
				club.messages.RemoveAll(m => m.Type == Messages.MEDIA_QUESTION && m.Date < oldest);
			}
		}
	}
}
