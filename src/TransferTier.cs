namespace cyberio
{
	/// <summary>
	/// A rating tier of the transfer market (Game.g_transfertiers); no member is read yet.
	/// </summary>
	public class TransferTier
	{
	}
}
