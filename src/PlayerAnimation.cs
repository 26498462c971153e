namespace cyberio
{
	/// <summary>
	/// One-off player animations the engine asks the scene to play.
	/// </summary>
	public enum PlayerAnimation
	{
		SHOOT,
		STANDING_HEADER,
		HEADER,
		SLIDE_TACKLE,
		PASS,
		CONTROL,
		CHEST,
		TACKLE,
		THROW_IN,
		DIVE_HIGH,
		DIVE_MID,
		DIVE_LOW,
		STANDING_SAVE,
		CATCH_HIGH,
		CATCH_MID,
		CATCH_LOW,
		KEEPER_KICK,
		OVER_BAR,
		GET_UP,
		GET_UP_INJURED,
		SENT_OFF
	}
}
