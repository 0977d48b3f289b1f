using System;
using System.Collections;
using JalriNor.Global;
using JalriNor.Skeleton;

namespace JalriNor
{
	/// <summary>
	/// A timer on the game clock (ZTimeManager.nowUtc): it ends successfully once startTime plus
	/// duration, less the time taken off and plus the time spent paused, has passed. Cancel ends it
	/// unsuccessfully. The price to finish at once shrinks with the time left: gems for the whole
	/// duration, rounded up.
	/// </summary>
	public class ZJobTimeTask : ZJobSimple<ZAnsSimple>
	{
		private TimeSpan _duration;
		private int _gems;
		private TimeSpan _reducedTime;
		private TimeSpan _pauseTime;

		public DateTime startTime { get; private set; }

		public ZJobTimeTask(DateTime startTime, TimeSpan duration, int gems = 0, TimeSpan reducedTime = default(TimeSpan), TimeSpan pauseTime = default(TimeSpan))
		{
			this.startTime = startTime;
			_duration = duration;
			_gems = gems;
			_reducedTime = reducedTime;
			_pauseTime = pauseTime;
		}

		public TimeSpan leftTime
		{
			get
			{
				TimeSpan left = startTime + _duration - _reducedTime + _pauseTime - ZNewGlob<ZTimeManager>.instance.nowUtc;
				return left > TimeSpan.Zero ? left : TimeSpan.Zero;
			}
		}

		/// <summary>
		/// From 0 at the start to 1 when no time is left.
		/// </summary>
		public float progress
		{
			get
			{
				if (_duration <= TimeSpan.Zero)
				{
					return 1f;
				}

				float value = 1f - (float) (leftTime.Ticks / (double) _duration.Ticks);
				return value < 0f ? 0f : value;
			}
		}

		public int gemsToComplete
		{
			get
			{
				if (_gems <= 0 || _duration <= TimeSpan.Zero)
				{
					return 0;
				}

				return (int) Math.Ceiling((1f - progress) * _gems);
			}
		}

		/// <summary>
		/// Takes time off the timer (a speed-up): it ends that much earlier.
		/// </summary>
		public void ReduceDuration(TimeSpan value)
		{
			_reducedTime += value;
		}

		/// <summary>
		/// Ends an executing timer successfully now, as when it was finished early.
		/// </summary>
		public void Complete()
		{
			if (isExecuting)
			{
				StopAllCoroutines();
				Fetch(new ZAnsSimple(true));
			}
		}

		/// <summary>
		/// Ends an executing timer unsuccessfully.
		/// </summary>
		public void Cancel()
		{
			ForceFetch(false);
		}

		protected override IEnumerator CoExecute()
		{
			while (leftTime > TimeSpan.Zero)
			{
				yield return null;
			}

			Fetch(new ZAnsSimple(true));
		}

		protected override void DoForceFetch(ZAnsSimple forcedAns, ref ZIJob restoringJob)
		{
			StopAllCoroutines();
		}
	}
}
