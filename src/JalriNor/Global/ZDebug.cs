namespace JalriNor.Global
{
	/// <summary>
	/// The game's log, written through the engine's.
	/// </summary>
	public static class ZDebug
	{
		public static void Log(object message)
		{
			UnityEngine.Debug.Log(message);
		}

		public static void LogWarning(object message)
		{
			UnityEngine.Debug.LogWarning(message);
		}

		public static void LogError(object message)
		{
			UnityEngine.Debug.LogError(message);
		}
	}
}
