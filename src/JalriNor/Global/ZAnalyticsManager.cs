using System;
using System.Collections.Generic;
using System.Linq;
using JalriNor.Skeleton;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace JalriNor.Global
{
	/// <summary>
	/// Holds the analytics services, trackers and user-properties providers and passes each tracked
	/// event to every service. They are the components the analytics list in the resources names
	/// (it stands in for the scene's analytics object): the manager adds them to its own object when
	/// it loads and initialises each service at once. Once the user id is known, every event first
	/// refreshes the user properties the providers report.
	/// </summary>
	public class ZAnalyticsManager : ZNewGlob<ZAnalyticsManager>
	{
		public const string analyticsListPath = "analytics/analytics";

		private List<ZIAnalyticsServiceEventSender> _eventSenders = new List<ZIAnalyticsServiceEventSender>();
		private List<ZIAnalyticsServiceUserProperties> _userPropertiesServices = new List<ZIAnalyticsServiceUserProperties>();
		private List<ZIAnalyticsUserPropertiesProvider> _providers = new List<ZIAnalyticsUserPropertiesProvider>();

		public string userId { get; private set; }

		protected override void DoLoad()
		{
			TextAsset asset = Resources.Load<TextAsset>(analyticsListPath);
			if (asset == null)
			{
				throw new InvalidOperationException("The analytics list " + analyticsListPath + " is missing from the resources.");
			}

			JObject list = JObject.Parse(asset.text);
			foreach (Component service in AddComponents(list, "services"))
			{
				var initialize = service as ZIAnalyticsServiceInitialize;
				if (initialize != null)
				{
					initialize.Initialize();
					Debug.Log("Analytics service " + initialize.serviceKey + " initialised");
				}
				if (service is ZIAnalyticsServiceEventSender)
				{
					_eventSenders.Add((ZIAnalyticsServiceEventSender) service);
				}
				if (service is ZIAnalyticsServiceUserProperties)
				{
					_userPropertiesServices.Add((ZIAnalyticsServiceUserProperties) service);
				}
			}

			_providers.AddRange(AddComponents(list, "providers").OfType<ZIAnalyticsUserPropertiesProvider>());
			AddComponents(list, "trackers").ToList();
		}

		/// <summary>
		/// Names the player to the services and sends the user properties at once.
		/// </summary>
		public void SetUserId(string userId)
		{
			this.userId = userId;
			foreach (ZIAnalyticsServiceUserProperties service in _userPropertiesServices)
			{
				service.TrackUserId(userId);
			}

			UpdateUserProperties();
		}

		public void TrackEvent(string eventName, Dictionary<string, object> eventParams)
		{
			if (!string.IsNullOrEmpty(userId))
			{
				UpdateUserProperties();
			}

			foreach (ZIAnalyticsServiceEventSender service in _eventSenders)
			{
				service.TrackEvent(eventName, eventParams);
			}
		}

		/// <summary>
		/// Asks every provider for its properties; a later provider's key overrides an earlier
		/// one's.
		/// </summary>
		public void UpdateUserProperties()
		{
			var properties = new Dictionary<string, object>();
			foreach (ZIAnalyticsUserPropertiesProvider provider in _providers)
			{
				provider.UpdateUserProperties();
				Dictionary<string, object> values = provider.GetUserProperties();
				if (values == null)
				{
					continue;
				}
				foreach (KeyValuePair<string, object> pair in values)
				{
					properties[pair.Key] = pair.Value;
				}
			}

			foreach (ZIAnalyticsServiceUserProperties service in _userPropertiesServices)
			{
				service.TrackUserProperties(properties);
			}
		}

		/// <summary>
		/// Adds the components of one part of the list, named by full type name. A name no type
		/// has is skipped with a warning, like a missing script on a prefab.
		/// </summary>
		private IEnumerable<Component> AddComponents(JObject list, string part)
		{
			JArray names = list[part] as JArray;
			if (names == null)
			{
				yield break;
			}

			foreach (string typeName in names.Select(x => (string) x))
			{
				Type type = typeof(ZAnalyticsManager).Assembly.GetType(typeName);
				if (type == null || !typeof(Component).IsAssignableFrom(type))
				{
					Debug.LogWarning("Analytics: the component " + typeName + " is missing");
					continue;
				}

				yield return gameObject.AddComponent(type);
			}
		}
	}
}
