// Stand-in for UnityEngine.Time: read from EngineLoop's clock.
namespace UnityEngine
{
	public static class Time
	{
		public static float time { get { return (float)EngineLoop._time; } }
		public static float deltaTime { get { return EngineLoop._deltaTime; } }
		public static float unscaledDeltaTime { get { return EngineLoop._unscaledDeltaTime; } }
		public static float realtimeSinceStartup { get { return (float)EngineLoop.Realtime; } }
		public static int frameCount { get { return EngineLoop._frameCount; } }
		public static float maximumDeltaTime { get; set; } = 1f / 3f;
		public static float fixedDeltaTime { get; set; } = 0.02f;

		public static float timeScale
		{
			get { return EngineLoop._timeScale; }
			set { EngineLoop._timeScale = value < 0f ? 0f : value; }
		}
	}
}
