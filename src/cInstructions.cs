/*
 * Holds one side's tactical settings as byte codes plus the offside flag, the set-piece takers,
 * the captain and two per-player arrays. copy overwrites every field of this object from another
 * one, cloning both arrays so that later edits to one side's arrays do not show in the other.
 */
namespace cyberio
{
	/// <summary>
	/// A side's match instructions as the match engine reads them. Taker and captain fields are
	/// 0-based line-up slots; plyrinst is 1-based (index 0 unused), playerRoles 0-based.
	/// </summary>
	public class cInstructions
	{
		/// <summary>
		/// Each setting is a small code the match engine interprets; the class itself checks no
		/// ranges.
		/// </summary>
		public byte formationid;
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
		/// <summary>
		/// The only flag; every other setting is a byte.
		/// </summary>
		public bool playoffside;

		/// <summary>
		/// These six are line-up slots counted from 0.
		/// </summary>
		public byte captain;
		public byte cornertakerleft;
		public byte cornertakerright;
		public byte deadballtakerleft;
		public byte deadballtakerright;
		public byte penaltytaker;

		/// <summary>
		/// Twelve entries so that slots 1 to 11 can be used directly; entry 0 is left unused.
		/// </summary>
		public int[] plyrinst = new int[12];
		/// <summary>
		/// Eleven entries, one per line-up slot from 0.
		/// </summary>
		public int[] playerRoles = new int[11];

		/// <summary>
		/// Plain field-by-field assignment; the arrays are the only members cloned.
		/// </summary>
		public void copy(cInstructions other)
		{
			formationid = other.formationid;
			attackingstyle = other.attackingstyle;
			passingstyleid = other.passingstyleid;
			pressingid = other.pressingid;
			tempoid = other.tempoid;
			mentality = other.mentality;
			width = other.width;
			backline = other.backline;
			creativity = other.creativity;
			counterattack = other.counterattack;
			menbehindball = other.menbehindball;
			tacklingstyle = other.tacklingstyle;
			tightmarking = other.tightmarking;
			useplaymaker = other.useplaymaker;
			usetargetman = other.usetargetman;
			attforwards = other.attforwards;
			attmidfielders = other.attmidfielders;
			attwingers = other.attwingers;
			playoffside = other.playoffside;
			captain = other.captain;
			cornertakerleft = other.cornertakerleft;
			cornertakerright = other.cornertakerright;
			deadballtakerleft = other.deadballtakerleft;
			deadballtakerright = other.deadballtakerright;
			penaltytaker = other.penaltytaker;
			// A null array in the source stays null here rather than being replaced with an empty
			// one.
			plyrinst = other.plyrinst == null ? null : (int[])other.plyrinst.Clone();
			playerRoles = other.playerRoles == null ? null : (int[])other.playerRoles.Clone();
		}
	}
}
