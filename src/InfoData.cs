using System;

namespace cyberio
{
	/// <summary>
	/// One news-feed entry from the server's sync reply ("infoData"). BoxType 1 and 2 are video
	/// rows (1 with a play button), 3 a text row with a body and an image, 4 a text row. InfoDate is
	/// in Unix seconds.
	/// </summary>
	[Serializable]
	public class InfoData
	{
		public int BoxType;
		public string ImageURL;
		public string InfoTitle;
		public string LinkURL;
		public string VideoImageURL;
		public string Category;
		public string InfoMessage;
		public int InfoDate;
	}
}
