namespace cyberio
{
	/// <summary>
	/// A club's transfer profile in its newer form (Game.g_clubdata_transferprofilenew); no
	/// member is read yet.
	/// </summary>
	public class TransferProfileNew
	{
	}
}
