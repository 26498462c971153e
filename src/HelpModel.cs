namespace cyberio
{
	/// <summary>
	/// The help pages' shared state: the FAQ section they open on.
	/// </summary>
	public class HelpModel
	{
		private static HelpModel instance;

		public int faqSection;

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
