using UnityEngine;

namespace JalriNor.Logic.Actions
{
	/// <summary>
	/// The clock of a playing action: time points some seconds ahead, on the game clock or the real
	/// one, that tell when they have been reached.
	/// </summary>
	public class ZActionTimer
	{
		public class TimePoint
		{
			private readonly float _at;
			private readonly ZTimeType _timeType;

			internal TimePoint(float at, ZTimeType timeType)
			{
				_at = at;
				_timeType = timeType;
			}

			public bool isPassed
			{
				get { return Now(_timeType) >= _at; }
			}
		}

		public TimePoint CreateTimePoint(float seconds, ZTimeType timeType)
		{
			return new TimePoint(Now(timeType) + seconds, timeType);
		}

		internal static float Now(ZTimeType timeType)
		{
			return timeType == ZTimeType.Real ? Time.realtimeSinceStartup : Time.time;
		}

		internal static float DeltaTime(ZTimeType timeType)
		{
			return timeType == ZTimeType.Real ? Time.unscaledDeltaTime : Time.deltaTime;
		}
	}
}
