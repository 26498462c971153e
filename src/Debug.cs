namespace cyberio
{
	/// <summary>
	/// The game's log calls, handed on to the engine's log.
	/// </summary>
	public static class Debug
	{
		public static bool isDebugBuild
		{
			get { return UnityEngine.Debug.isDebugBuild; }
		}

		public static void Log(object message)
		{
			UnityEngine.Debug.Log(message);
		}

		public static void LogError(object message)
		{
			UnityEngine.Debug.LogError(message);
		}
	}
}
