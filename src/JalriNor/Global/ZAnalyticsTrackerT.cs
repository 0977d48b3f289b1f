using System.Collections.Generic;
using JalriNor.Skeleton;
using UnityEngine;

namespace JalriNor.Global
{
	/// <summary>
	/// Base of the analytics trackers: a tracker listens to the game's events from DoBegin to DoEnd
	/// and turns them into analytics events, which TrackEvent hands to the analytics manager. T is
	/// the class that names the tracker's events. Tracking begins when the tracker starts and ends
	/// when it is destroyed.
	/// </summary>
	public abstract class ZAnalyticsTrackerT<T> : MonoBehaviour where T : class
	{
		private bool _isBegan;

		protected virtual void Start()
		{
			_isBegan = true;
			DoBegin();
		}

		protected virtual void OnDestroy()
		{
			if (_isBegan)
			{
				_isBegan = false;
				DoEnd();
			}
		}

		protected abstract void DoBegin();

		protected abstract void DoEnd();

		protected void TrackEvent(string eventName)
		{
			TrackEvent(eventName, (Dictionary<string, object>) null);
		}

		protected void TrackEvent(string eventName, Dictionary<string, object> eventParams)
		{
			ZNewGlob<ZAnalyticsManager>.instance.TrackEvent(eventName, eventParams);
		}

		/// <summary>
		/// otherParams continue the pairs: key, value, key, value.
		/// </summary>
		protected void TrackEvent(string eventName, string paramKey1, object paramValue1, params object[] otherParams)
		{
			var eventParams = new Dictionary<string, object>();
			eventParams[paramKey1] = paramValue1;
			if (otherParams != null)
			{
				for (int i = 0; i + 1 < otherParams.Length; i += 2)
				{
					eventParams[(string) otherParams[i]] = otherParams[i + 1];
				}
			}

			TrackEvent(eventName, eventParams);
		}
	}
}
