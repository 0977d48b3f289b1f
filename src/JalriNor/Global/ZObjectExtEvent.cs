using System.Collections.Generic;
using UnityEngine;

namespace JalriNor.Global
{
	/// <summary>
	/// Events by name between any objects: a sender sends a name with key/value pairs, and every
	/// handler subscribed to that name is called at once, in the order they subscribed. Handlers
	/// subscribed or removed while an event is being sent take effect from the next send, except
	/// that a removed handler is not called any more. A transport sends from its own thread, so the
	/// subscriptions are guarded by a lock; handlers run on the sender's thread, outside it.
	/// </summary>
	public static class ZObjectExtEvent
	{
		private static Dictionary<string, List<ZEventEntry>> _entries = new Dictionary<string, List<ZEventEntry>>();

		public static void SubscribeEvent(this object subscriber, string eventName, ZEventEntry.EventDelegate handler)
		{
			lock (_entries)
			{
				List<ZEventEntry> entries;
				if (!_entries.TryGetValue(eventName, out entries))
				{
					entries = new List<ZEventEntry>();
					_entries[eventName] = entries;
				}

				entries.Add(new ZEventEntry(subscriber, handler));
			}
		}

		/// <summary>
		/// Removing a subscription that does not exist is reported as an error.
		/// </summary>
		public static void UnsubscribeEvent(this object subscriber, string eventName, ZEventEntry.EventDelegate handler)
		{
			if (!TryUnsubscribeEvent(subscriber, eventName, handler))
			{
				Debug.LogError(string.Format("{0} is not subscribed to \"{1}\"", subscriber, eventName));
			}
		}

		/// <summary>
		/// Removes the first matching subscription; returns whether there was one.
		/// </summary>
		public static bool TryUnsubscribeEvent(this object subscriber, string eventName, ZEventEntry.EventDelegate handler)
		{
			lock (_entries)
			{
				List<ZEventEntry> entries;
				if (!_entries.TryGetValue(eventName, out entries))
				{
					return false;
				}

				int index = entries.FindIndex(x => x.Matches(subscriber, handler));
				if (index < 0)
				{
					return false;
				}

				entries.RemoveAt(index);
				return true;
			}
		}

		public static void SendEvent(this object sender, string eventName)
		{
			Send(new ZEventContext(sender, eventName));
		}

		public static void SendEvent(this object sender, string eventName, Dictionary<string, object> parameters)
		{
			var context = new ZEventContext(sender, eventName);
			if (parameters != null)
			{
				foreach (KeyValuePair<string, object> pair in parameters)
				{
					context.SetValue(pair.Key, pair.Value);
				}
			}

			Send(context);
		}

		/// <summary>
		/// otherParams continue the pairs: key, value, key, value. For example SendEvent(this,
		/// "ad_shown", "ad_target", target, "ad_ans_code", code).
		/// </summary>
		public static void SendEvent(this object sender, string eventName, string paramKey1, object paramValue1, params object[] otherParams)
		{
			var context = new ZEventContext(sender, eventName);
			context.SetValue(paramKey1, paramValue1);
			if (otherParams != null)
			{
				for (int i = 0; i + 1 < otherParams.Length; i += 2)
				{
					context.SetValue((string) otherParams[i], otherParams[i + 1]);
				}
			}

			Send(context);
		}

		private static void Send(ZEventContext context)
		{
			List<ZEventEntry> entries;
			ZEventEntry[] snapshot;
			lock (_entries)
			{
				if (!_entries.TryGetValue(context.eventName, out entries))
				{
					return;
				}

				// Subscriptions whose subscriber was destroyed are dropped here.
				entries.RemoveAll(x => !x.isSubscriberAlive);
				snapshot = entries.ToArray();
			}

			foreach (ZEventEntry entry in snapshot)
			{
				bool isSubscribed;
				lock (_entries)
				{
					isSubscribed = entries.Contains(entry);
				}

				if (isSubscribed)
				{
					entry.handler(context);
				}
			}
		}
	}
}
