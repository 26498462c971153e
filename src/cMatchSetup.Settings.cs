using System.Collections.Generic;

namespace cyberio
{
	/// <summary>
	/// The engine half of the set-up: pitch geometry, kick speeds, stoppage timings, the corner
	/// layouts and the AI tuning values.
	/// </summary>
	public partial class cMatchSetup
	{
		public class cDimensions
		{
			// x depth, y width, z height of a goal mouth
			public v3d goal = new v3d(2f, 7.32f, 2.44f);
			// x depth from the goal line, y width
			public v2d penaltyarea = new v2d(16.5f, 40.32f);
			public v2d goalarea = new v2d(5.5f, 18.32f);
			// distance of the penalty spot from the goal line
			public float penaltyspot = 11f;
			// distance the defenders keep from a free kick, a corner and at a kick-off
			public float wall = 9.15f;
			public float cornerwall = 9.15f;
			public float penwall = 9.15f;
			public float cornerarc = 1f;
			public v3d tunnel = new v3d(0f, -44f, 0f);
		}

		// ball speeds in m/s
		public class cKick
		{
			public cRange strike = new cRange(18f, 32f);
			public cRange drive = new cRange(18f, 30f);
			public cRange head = new cRange(6f, 14f);
			public cRange place = new cRange(8f, 24f);
		}

		// seconds added to the period's stoppage time
		public class cTimings
		{
			public float goalStoppageTime = 30f;
			public float subStoppageTime = 30f;
		}

		/// <summary>
		/// A spot relative to the penalty spot (rel 1), the near post (2) or the far post (3):
		/// x away from the goal line, y away from the ball's side (plusYDir -1 or 1), towards it
		/// (3), or a fixed side (0, 2).
		/// </summary>
		public class cCornerPos
		{
			public float x;
			public float y;
			public int rel;
			public int plusYDir;

			public cCornerPos(float x, float y, int rel, int plusYDir = -1)
			{
				this.x = x;
				this.y = y;
				this.rel = rel;
				this.plusYDir = plusYDir;
			}
		}

		// one attacker's spot for each corner phase (0 ball fetched, 1 approach, 2 kick)
		public class cCornerPlayer
		{
			public cCornerPos[] pos;

			public cCornerPlayer(cCornerPos[] pos)
			{
				this.pos = pos;
			}
		}

		// the attacking layout: players[teamPos - 2]
		public class cCorner
		{
			public List<cCornerPlayer> players = new List<cCornerPlayer>();
		}

		public cDimensions dimensions = new cDimensions();
		public cKick kick = new cKick();
		public cTimings timings = new cTimings();
		public List<cCorner> corners = buildCorners();
		public List<List<cCornerPos>> cornerDefencePos = buildCornerDefence();

		public static Dictionary<string, float> movements = new Dictionary<string, float>
		{
			{ "walk", 1.5f },
			{ "jog", 4f },
			{ "sprint", 7f }
		};

		public static Dictionary<string, float> aiDefines = new Dictionary<string, float>
		{
			{ "maxHeightKick", 0.7f },
			{ "maxHeightVolley", 1.5f },
			{ "maxDistTapIn", 6f },
			{ "outPostTapIn", 1f },
			{ "inPostAimTapIn", 0.6f },
			{ "maxDistPlaced", 16f },
			{ "maxShotErrH", 0.15f },
			{ "maxShotErrV", 0.06f },
			{ "maxHeadedShotErrV", 0.03f }
		};

		// spot for the kick (phase 2); the earlier phases wait further out
		private static cCornerPlayer cornerPlayer(float x, float y, int rel, int plusYDir = -1)
		{
			return new cCornerPlayer(new cCornerPos[]
			{
				new cCornerPos(x + 5f, y, rel, plusYDir),
				new cCornerPos(x + 2.5f, y, rel, plusYDir),
				new cCornerPos(x, y, rel, plusYDir)
			});
		}

		private static List<cCorner> buildCorners()
		{
			List<cCorner> list = new List<cCorner>();

			// 0: big men on the posts and the spot, full backs stay back
			cCorner c = new cCorner();
			c.players.Add(cornerPlayer(30f, 10f, 1));		// 2
			c.players.Add(cornerPlayer(4f, 1f, 2));			// 3
			c.players.Add(cornerPlayer(5f, 0f, 3));			// 4
			c.players.Add(cornerPlayer(28f, -12f, 1));		// 5
			c.players.Add(cornerPlayer(8f, 4f, 1));			// 6
			c.players.Add(cornerPlayer(6f, -10f, 1));		// 7
			c.players.Add(cornerPlayer(12f, -2f, 1));		// 8
			c.players.Add(cornerPlayer(0f, 2f, 1));			// 9
			c.players.Add(cornerPlayer(2f, 0f, 2));			// 10
			c.players.Add(cornerPlayer(-5f, 0f, 1));		// 11
			list.Add(c);

			// 1: crowd the six-yard box, one at the far edge of the area
			c = new cCorner();
			c.players.Add(cornerPlayer(32f, 0f, 1));		// 2
			c.players.Add(cornerPlayer(-4f, -2f, 1));		// 3
			c.players.Add(cornerPlayer(1f, -0.5f, 3));		// 4
			c.players.Add(cornerPlayer(26f, -14f, 1));		// 5
			c.players.Add(cornerPlayer(7f, 8f, 1));			// 6
			c.players.Add(cornerPlayer(5f, -14f, 1));		// 7
			c.players.Add(cornerPlayer(10f, 3f, 1));		// 8
			c.players.Add(cornerPlayer(-2f, 3f, 1));		// 9
			c.players.Add(cornerPlayer(1f, 0.5f, 2));		// 10
			c.players.Add(cornerPlayer(-5f, -4f, 1));		// 11
			list.Add(c);

			return list;
		}

		private static List<List<cCornerPos>> buildCornerDefence()
		{
			float[][] spots = new float[][]
			{
				new float[] { 0.5f, 0.5f, 2 },		// near post
				new float[] { 0.5f, -0.5f, 3 },		// far post
				new float[] { 5.5f, -1f, 2 },		// near edge of the six-yard box
				new float[] { -5f, 0f, 1 },			// middle of the six-yard box
				new float[] { 0f, 0f, 1 },			// penalty spot
				new float[] { 6f, 0f, 1 },			// edge of the area
				new float[] { 6f, -8f, 1 },			// edge, ball side
				new float[] { 3f, 8f, 1 },			// far side
				new float[] { 25f, 0f, 1 },			// outlet
				new float[] { 30f, -10f, 1 }		// outlet, ball side
			};
			List<List<cCornerPos>> list = new List<List<cCornerPos>>();
			for (int i = 0; i < spots.Length; i++)
			{
				float[] s = spots[i];
				list.Add(new List<cCornerPos>
				{
					new cCornerPos(s[0] + 1f, s[1], (int)s[2]),
					new cCornerPos(s[0] + 0.5f, s[1], (int)s[2]),
					new cCornerPos(s[0], s[1], (int)s[2])
				});
			}
			return list;
		}
	}
}
