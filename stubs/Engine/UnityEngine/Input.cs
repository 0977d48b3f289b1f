// Stand-in for UnityEngine.Input: plain values that a host sets. The host gives the touches of the coming frames with
// SetTouches (a swipe is a Began touch, Moved touches along the way and an Ended one, one per frame).
using System.Collections.Generic;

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
		static readonly List<Touch> _touches = new List<Touch>();

		public static bool multiTouchEnabled { get; set; } = true;

		// Whether a key or mouse button is held, as the host sets it.
		public static bool anyKey { get; set; }

		public static int touchCount
		{
			get { return _touches.Count; }
		}

		public static Touch GetTouch(int index)
		{
			return _touches[index];
		}

		public static void SetTouches(params Touch[] touches)
		{
			_touches.Clear();
			_touches.AddRange(touches);
		}

		internal static void ResetState()
		{
			_touches.Clear();
			multiTouchEnabled = true;
			anyKey = false;
		}
	}
}
