namespace cyberio
{
	/// <summary>
	/// Uploads save files to the server. InitGame makes a fresh one on each pass; nothing in the
	/// game uploads through it yet.
	/// </summary>
	public class SaveFileUpload
	{
	}
}
