namespace cyberio
{
	/// <summary>
	/// A player in the training programme: the drill slot (key of Game.g_SelectedDrills) he
	/// trains in and his progress towards the next improvement (0-99).
	/// </summary>
	public class TrainingPlayer
	{
		public int DrillSlot;
		public int Progress;
	}
}
