using System.Collections.Generic;

namespace cyberio
{
	/// <summary>
	/// Player roles and the tactical positions they suit. A position on the formation grid is
	/// {column 0..6, row 0..8}: row 0 is the goalkeeper, row 8 the forward line.
	/// </summary>
	public static class Tactics
	{
		public enum PlayerRoles
		{
			GOALKEEPER,
			MODERN_KEEPER,
			STOPPER,
			BALL_PLAYING_DEF,
			FULL_BACK,
			WING_BACK,
			BALL_WINNING_MID,
			DEEP_LYING_PLAYMAKER,
			BOX_TO_BOX,
			PLAYMAKER,
			WIDE_MID,
			ADV_PLAYMAKER,
			WIDE_FORWARD,
			TARGET_MAN,
			FINISHER,
			SUPPORT_STRIKER,
			DEEP_LYING_FORWARD
		}

		public enum TacticalPosition
		{
			GOALKEEPER,
			CENTRE_BACK,
			FULL_BACK,
			DEFENSIVE_MID,
			WING_BACK,
			CENTRE_MID,
			WIDE_MID,
			ATTACKING_MID,
			WINGER,
			STRIKER
		}

		public static Dictionary<TacticalPosition, PlayerRoles[]> AvailableRoles = new Dictionary<TacticalPosition, PlayerRoles[]>()
		{
			{ TacticalPosition.GOALKEEPER, new PlayerRoles[] { PlayerRoles.GOALKEEPER, PlayerRoles.MODERN_KEEPER } },
			{ TacticalPosition.CENTRE_BACK, new PlayerRoles[] { PlayerRoles.STOPPER, PlayerRoles.BALL_PLAYING_DEF } },
			{ TacticalPosition.FULL_BACK, new PlayerRoles[] { PlayerRoles.FULL_BACK, PlayerRoles.WING_BACK } },
			{ TacticalPosition.DEFENSIVE_MID, new PlayerRoles[] { PlayerRoles.BALL_WINNING_MID, PlayerRoles.DEEP_LYING_PLAYMAKER } },
			{ TacticalPosition.WING_BACK, new PlayerRoles[] { PlayerRoles.WING_BACK, PlayerRoles.FULL_BACK } },
			{ TacticalPosition.CENTRE_MID, new PlayerRoles[] { PlayerRoles.BOX_TO_BOX, PlayerRoles.PLAYMAKER, PlayerRoles.BALL_WINNING_MID, PlayerRoles.DEEP_LYING_PLAYMAKER } },
			{ TacticalPosition.WIDE_MID, new PlayerRoles[] { PlayerRoles.WIDE_MID, PlayerRoles.WIDE_FORWARD } },
			{ TacticalPosition.ATTACKING_MID, new PlayerRoles[] { PlayerRoles.ADV_PLAYMAKER, PlayerRoles.SUPPORT_STRIKER } },
			{ TacticalPosition.WINGER, new PlayerRoles[] { PlayerRoles.WIDE_FORWARD, PlayerRoles.WIDE_MID } },
			{ TacticalPosition.STRIKER, new PlayerRoles[] { PlayerRoles.TARGET_MAN, PlayerRoles.FINISHER, PlayerRoles.SUPPORT_STRIKER, PlayerRoles.DEEP_LYING_FORWARD } }
		};

		/// <summary>
		/// Rows 1-2 are the defence, 3-4 the holding midfield, 5 the midfield, 6-7 the attacking
		/// midfield and 8 the forwards. Columns 0 and 6 are the flanks (0, 1, 5, 6 above the
		/// defence).
		/// </summary>
		public static TacticalPosition GetTacticalPosFromPosition(int[] pos)
		{
			int col = pos[0];
			int row = pos[1];
			bool outerFlank = col == 0 || col == 6;
			bool flank = outerFlank || col == 1 || col == 5;

			if (row <= 0)
			{
				return TacticalPosition.GOALKEEPER;
			}
			if (row <= 2)
			{
				return outerFlank ? TacticalPosition.FULL_BACK : TacticalPosition.CENTRE_BACK;
			}
			if (row <= 4)
			{
				return flank ? TacticalPosition.WING_BACK : TacticalPosition.DEFENSIVE_MID;
			}
			if (row == 5)
			{
				return flank ? TacticalPosition.WIDE_MID : TacticalPosition.CENTRE_MID;
			}
			if (row <= 7)
			{
				return flank ? TacticalPosition.WINGER : TacticalPosition.ATTACKING_MID;
			}
			return TacticalPosition.STRIKER;
		}

		/// <summary>
		/// The translated name, under the key "role-" plus the role in lower case with dashes,
		/// e.g. "role-ball-winning-mid".
		/// </summary>
		public static string GetRoleName(PlayerRoles role)
		{
			return Translation.GetText("role-" + role.ToString().ToLower().Replace('_', '-'));
		}
	}
}
