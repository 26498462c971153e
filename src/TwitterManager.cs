namespace cyberio
{
	/// <summary>
	/// Twitter sharing. No service is reached; only the state is kept.
	/// </summary>
	public static class TwitterManager
	{
		private static bool initialised;

		public static void Initialise()
		{
			initialised = true;
		}
	}
}
