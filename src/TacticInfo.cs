/*
 * Holds the match state that Team.ChangeTactics and GetBestSub read and copy into a TacticAction.
 * Team reads only the first numinj entries of injinfo and the first numreds of redinfo; later
 * entries are blank records.
 */
namespace cyberio
{
	/// <summary>
	/// The match state handed to the AI manager: current instructions, line-up map, fitness and
	/// the subs, injuries and red cards so far (0-based player indices, times in minutes).
	/// </summary>
	public class TacticInfo
	{
		public const int MAX_PLAYERS = 24;
		public const int NUM_STARTING = 11;
		public const int MAX_SUBS = 3;

		public class PlayerEvent
		{
			/// <summary>
			/// 0-based squad index, used directly as an index into plyix.
			/// </summary>
			public int plyoff;
			public int time;
		}

		public int formationid;
		public int attackingstyle;
		public int passingstyleid;
		public int pressingid;
		public int tempoid;
		public int mentality;
		public int width;
		public int backline;
		public int creativity;
		public int counterattack;
		public int menbehindball;
		public int tacklingstyle;
		public int tightmarking;
		public int useplaymaker;
		public int usetargetman;
		public int attforwards;
		public int attmidfielders;
		public int attwingers;
		public bool playoffside;

		public int captain;
		public int cornertakerleft;
		/// <summary>
		/// One taker per kind; CopyTacticInfo gives the right side the same player.
		/// </summary>
		public int deadballtakerleft;
		public int penaltytaker;

		public int[] plyix = new int[MAX_PLAYERS];
		public int[] fitness = new int[MAX_PLAYERS];
		public int[] plyrinst = new int[NUM_STARTING];
		public int[] playerRoles = new int[NUM_STARTING];

		public int numsubsmade;
		public int numinj;
		public int numreds;
		public int numreds_opp;
		/// <summary>
		/// Every entry is created up front, so readers index without null checks.
		/// </summary>
		public PlayerEvent[] subsmade = NewEvents(MAX_SUBS);
		public PlayerEvent[] injinfo = NewEvents(MAX_PLAYERS);
		public PlayerEvent[] redinfo = NewEvents(MAX_PLAYERS);

		public TacticInfo()
		{
			// Squad index i starts in line-up slot i, e.g. plyix[12] = 12, a bench slot for
			// PickSub.
			for (int i = 0; i < plyix.Length; i++)
			{
				plyix[i] = i;
			}
		}

		static PlayerEvent[] NewEvents(int count)
		{
			PlayerEvent[] events = new PlayerEvent[count];
			for (int i = 0; i < count; i++)
			{
				events[i] = new PlayerEvent();
			}
			return events;
		}
	}
}
