namespace cyberio
{
	/// <summary>
	/// A club's transfer profile (Game.g_clubdata_transferprofile); no member is read yet.
	/// </summary>
	public class TransferProfile
	{
	}
}
