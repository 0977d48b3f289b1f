using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace JalriNor.Unity3d
{
	public static class ZEventTriggerExt
	{
		/// <summary>
		/// Adds call to the trigger's entry for eventType, making the entry when there is none.
		/// </summary>
		public static void AddListener(this EventTrigger eventTrigger, EventTriggerType eventType, UnityAction<BaseEventData> call)
		{
			EventTrigger.Entry entry = eventTrigger.triggers.Find(x => x.eventID == eventType);
			if (entry == null)
			{
				entry = new EventTrigger.Entry { eventID = eventType };
				eventTrigger.triggers.Add(entry);
			}

			entry.callback.AddListener(call);
		}

		/// <summary>
		/// Removes call from the trigger's entry for eventType; nothing happens when there is no such
		/// entry.
		/// </summary>
		public static void RemoveListner(this EventTrigger eventTrigger, EventTriggerType eventType, UnityAction<BaseEventData> call)
		{
			EventTrigger.Entry entry = eventTrigger.triggers.Find(x => x.eventID == eventType);
			if (entry != null)
			{
				entry.callback.RemoveListener(call);
			}
		}
	}
}
