using System;

namespace cyberio
{
	/// <summary>
	/// Saving the career to a save slot.
	/// </summary>
	public static class Save
	{
		// The slot of the career being played; -1 before one is chosen.
		public static int currentSlot = -1;

		public static void SaveData(int slot, bool showSaving)
		{
			throw new NotImplementedException();
		}
	}
}
