namespace cyberio
{
	/// <summary>
	/// The help pages' shared state: the FAQ section they open on.
	/// </summary>
	public class HelpModel
	{
		private static HelpModel instance;

		// help.json's FAQ opens on its first section.
		public int faqSection = 1;

		private HelpModel()
		{
		}

		public static HelpModel GetInstance()
		{
			if (instance == null)
			{
				instance = new HelpModel();
			}
			return instance;
		}
	}
}
