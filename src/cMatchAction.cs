namespace cyberio
{
	// Match actions (match.action, prevAction, cPlayResult.action) and shot types.
	// 0 is no action (CONST.NONE). getShotAim turns SHOT and SHOT_VOLLEY into the strike types
	// 2 (placed) and 3 (driven); a header keeps SHOT_HEADER_3 = 4.
	public static class cMatchAction
	{
		public const int SHOT = 1;
		public const int SHOT_HEADER_3 = 4;
		public const int SHOT_VOLLEY = 5;
		public const int CROSS = 6;
		public const int DRIBBLE = 7;
		public const int DROP = 8;
		public const int PENALTY = 9;
		public const int FREEKICK = 10;
		public const int PASS = 11;			// a pass, long ball, throw or clearance
	}
}
