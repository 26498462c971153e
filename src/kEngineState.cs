namespace cyberio
{
	// The open-play engine states (the ones processPlayerInControl runs).
	public static class kEngineState
	{
		public const int POSSESSION = 1;		// a player has the ball
		public const int RESTART_KICK = 13;		// the ball is in play from a restart
		public const int SAVE_COMP = 62;		// the keeper is making a save (processKeeperMakingSave)
	}
}
