namespace cyberio
{
	/// <summary>
	/// A tactics change asked for by the AI manager, in the form the match engine copies into its
	/// instructions. plyix maps line-up index to squad index.
	/// </summary>
	public class TacticAction
	{
		public const int MAX_PLAYERS = 24;
		public const int NUM_STARTING = 11;

		public int formationid;
		public byte attackingstyle;
		public byte passingstyleid;
		public byte pressingid;
		public byte tempoid;
		public byte mentality;
		public byte width;
		public byte backline;
		public byte creativity;
		public byte counterattack;
		public byte menbehindball;
		public byte tacklingstyle;
		public byte tightmarking;
		public byte useplaymaker;
		public byte usetargetman;
		public byte attforwards;
		public byte attmidfielders;
		public byte attwingers;
		public bool playoffside;

		public byte captain;
		public byte cornertakerleft;
		public byte cornertakerright;
		public byte deadballtakerleft;
		public byte deadballtakerright;
		public byte penaltytaker;

		public int[] plyix = new int[MAX_PLAYERS];
		public int[] plyrinst = new int[NUM_STARTING];
		public int[] playerRoles = new int[NUM_STARTING];

		public TacticAction()
		{
			for (int i = 0; i < plyix.Length; i++)
			{
				plyix[i] = i;
			}
		}
	}
}
