namespace cyberio
{
	/// <summary>
	/// Indexes of UI.screens.
	/// </summary>
	public enum ScreenNames
	{
		SHOP = 8
	}
}
