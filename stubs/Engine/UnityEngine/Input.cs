// Stand-in for UnityEngine.Input: plain values that a host sets (how many touches are down, whether a key is held).
namespace UnityEngine
{
	public static class Input
	{
		public static bool multiTouchEnabled { get; set; } = true;
		public static bool anyKey { get; set; }
		public static int touchCount { get; set; }

		internal static void ResetState()
		{
			multiTouchEnabled = true;
			anyKey = false;
			touchCount = 0;
		}
	}
}
