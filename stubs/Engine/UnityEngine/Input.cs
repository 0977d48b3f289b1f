// Stand-in for UnityEngine.Input: plain values that a host sets (the touches on the screen, whether a key is held).
namespace UnityEngine
{
	public enum TouchPhase
	{
		Began,
		Moved,
		Stationary,
		Ended,
		Canceled,
	}

	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public TouchPhase phase { get; set; }
	}

	public static class Input
	{
		static Touch[] _touches = new Touch[0];

		public static bool multiTouchEnabled { get; set; } = true;
		public static bool anyKey { get; set; }
		public static int touchCount { get; set; }

		public static Touch GetTouch(int index)
		{
			return _touches[index];
		}

		// For a host: the touches of the coming frames (touchCount follows them).
		public static void SetTouches(params Touch[] touches)
		{
			_touches = touches;
			touchCount = touches.Length;
		}

		internal static void ResetState()
		{
			multiTouchEnabled = true;
			anyKey = false;
			SetTouches();
		}
	}
}
