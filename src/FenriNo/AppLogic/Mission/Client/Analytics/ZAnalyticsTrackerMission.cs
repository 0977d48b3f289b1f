/*
 * Forwards mission activity to analytics. On begin it registers on the "appLogic" event bus for
 * mission-appeared and mission-completed events, and subscribes to the "mission_help_activated"
 * and "popup_did_show" object events. Each of these becomes a TrackEvent call, carrying the
 * mission id where there is one. DoEnd undoes all four registrations.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using FenriNo.AppLogic.Mission.Common.Profile;
using FenriNo.Common.Messaging;
using FenriNo.Skeleton.Events;
using FenriNo.Skeleton.Messages;
using JalriNor.Global;

namespace FenriNo.AppLogic.Mission.Client.Analytics
{
	public class ZAnalyticsTrackerMission : ZAnalyticsTrackerT<ZAnalyticsEventMission>
		, ZIEventHandler<ZProfileEventMissionAppeared>
		, ZIMessageHandler<ZProfileEventMissionAppeared>
		, ZIEventHandler<ZProfileEventMissionCompleted>
		, ZIMessageHandler<ZProfileEventMissionCompleted>
	{
		protected override void DoBegin()
		{
			ZEventBus.GetBus("appLogic").RegisterHandler<ZProfileEventMissionAppeared>(this);
			ZEventBus.GetBus("appLogic").RegisterHandler<ZProfileEventMissionCompleted>(this);

			ZObjectExtEvent.SubscribeEvent(this, "mission_help_activated", OnMissionHelpActivated);
			ZObjectExtEvent.SubscribeEvent(this, "popup_did_show", OnPopupDidShow);
		}

		protected override void DoEnd()
		{
			ZEventBus.GetBus("appLogic").UnRegisterHandler<ZProfileEventMissionAppeared>(this);
			ZEventBus.GetBus("appLogic").UnRegisterHandler<ZProfileEventMissionCompleted>(this);

			ZObjectExtEvent.TryUnsubscribeEvent(this, "mission_help_activated", OnMissionHelpActivated);
			ZObjectExtEvent.TryUnsubscribeEvent(this, "popup_did_show", OnPopupDidShow);
		}

		#region API Methods

		/// <summary>
		/// The mission id is taken straight from the bus message.
		/// </summary>
		public void Handle(ZProfileEventMissionAppeared message)
		{
			TrackEvent("mission_received", new Dictionary<string, object>() {
				{ "mission_id", message.missionId }
			});
		}

		public void Handle(ZProfileEventMissionCompleted message)
		{
			TrackEvent("mission_completed", new Dictionary<string, object>() {
				{ "mission_id", message.missionId }
			});
		}

		#endregion

		#region SubClass Methods

		private void OnMissionHelpActivated(ZEventContext eventContext)
		{
			// If the context lacks the key, the mission id is empty instead of being read from an
			// absent key, and the event is still tracked.
			string missionId = eventContext.keys.Any(x => x == "mission_id")
				? eventContext.GetValue<string>("mission_id")
				: string.Empty;

			TrackEvent("mission_help_activated", new Dictionary<string, object>() {
				{ "mission_id", missionId }
			});
		}

		private void OnPopupDidShow(ZEventContext eventContext)
		{
			// "popup_did_show" fires for any popup. Only "missions_popup" is tracked, and without
			// parameters.
			string popupName = eventContext.keys.Any(x => x == "popup_name")
				? eventContext.GetValue<string>("popup_name")
				: string.Empty;

			if (popupName == "missions_popup") {
				TrackEvent("missions_opened");
			}
		}

		#endregion
	}
}
