/*
 * Keeps analytics events and user properties in memory and writes the whole record as JSON to a
 * file under the app's persistent data path. Initialize must run first: it names the file with a
 * fresh GUID and creates the record that TrackEvent and TrackUserProperties lock on. Each tracking
 * call appends or merges under that lock and then calls TrySave. TrySave starts a background
 * thread only if none is alive, and that thread serializes a snapshot under the same record lock
 * and overwrites the file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using UnityEngine;
using JalriNor.Global;
using JalriNor.Skeleton;

namespace FenriNo.AppLogic.Analytics.Service {
public class ZAnalyticsServiceDebug : MonoBehaviour, ZIAnalyticsServiceInitialize, ZIAnalyticsServiceEventSender, ZIAnalyticsServiceUserProperties {
	[Serializable]
	class EventItem {
		public DateTime dateTime;
		public string name;
		public Dictionary<string, object> parameters;

		public EventItem () {
			parameters = new Dictionary<string, object> ();
		}
	}

	[Serializable]
	class Record {
		public Dictionary<string, object> userProperties;
		public List<EventItem> events;

		public Record () {
			userProperties = new Dictionary<string, object> ();
			events = new List<EventItem> ();
		}
	}

	public string serviceKey { get { return "debug"; } }

	/// <summary>
	/// TypeNameHandling.Auto makes Json.NET write type names for values whose runtime type differs
	/// from the declared one, such as the object values in parameter dictionaries.
	/// </summary>
	readonly static JsonSerializerSettings _jsonSerializerSettings = new JsonSerializerSettings {
		TypeNameHandling = TypeNameHandling.Auto
	};
	readonly static object _lockObject = new object ();
	string _filePath;
	Record _record;
	Thread _saveThread;

	#region ZIAnalyticsServiceInitialize impl

	public void Initialize () {
		string fileName = string.Format ("analytics_log_{0:N}.json", System.Guid.NewGuid ());
		_filePath = Path.Combine (Application.persistentDataPath, fileName);
		_record = new Record ();
	}

	#endregion


	#region ZIAnalyticsServiceEventSender impl

	public void TrackEvent (string eventName, Dictionary<string, object> eventParams) {
		lock (_record) {
			_record.events.Add (new EventItem {
				dateTime = ZNewGlob<ZTimeManager>.instance.nowUtc,
				name = eventName,
				parameters = eventParams
			});
			TrySave ();
		}
	}

	#endregion


	#region ZIAnalyticsServiceUserProperties implementation

	public void TrackUserId (string userId) {
	}

	public void TrackUserProperties (Dictionary<string, object> userProperties) {
		lock (_record) {
			// Existing keys are overwritten, so the record keeps only the latest value per
			// property.
			foreach (var pair in userProperties) {
				if (_record.userProperties.ContainsKey (pair.Key) == false) {
					_record.userProperties.Add (pair.Key, pair.Value);
				} else {
					_record.userProperties [pair.Key] = pair.Value;
				}
			}
			TrySave ();
		}
	}

	#endregion


	void TrySave () {
		// A call made while a save thread is still alive starts no new save, so its data reaches
		// the file only with a later save.
		if ((_saveThread == null) || (_saveThread.IsAlive == false)) {
			_saveThread = new Thread (SaveHandler);
			_saveThread.Start ();
		}
	}

	void SaveHandler () {
		lock (_lockObject) {
			// FileMode.Create truncates an existing file, so the file always holds one complete
			// snapshot rather than appended fragments.
			using (FileStream stream = new FileStream (_filePath, FileMode.Create)) {
				string json = string.Empty;
				lock (_record) {
					json = JsonConvert.SerializeObject (_record, _jsonSerializerSettings);
				}
				byte[] bytes = Encoding.UTF8.GetBytes (json);
				stream.Write (bytes, 0, bytes.Length);
			}
			// Sleeping while still inside the thread keeps it alive for 100 ms after the write, so
			// TrySave calls in that window start no new thread, which limits how often the file is
			// rewritten.
			Thread.Sleep (100);
		}
	}
}
}
