/*
 * Sends tutorial analytics events for a player whose profile tutorial status is NOT_STARTED.
 * DoBegin subscribes to three named events. Once the profile is ready, OnProfileInited registers
 * this object on the appLogic and gameplay buses for tutorial progress, room objects, hero damage
 * and swipes. The gameplay handlers track only while the status stays NOT_STARTED, and the damage
 * and swipe handlers also require that the last started game mode is Tutorial; otherwise each
 * handler removes itself from its bus. The step-started and step-completed handlers share a start
 * time so that time spent on a step can be reported.
 */
using System;
using System.Collections.Generic;
using FenriNo.AppLogic.Analytics.Ext;
using FenriNo.AppLogic.Tutorial.Common.Profile;
using FenriNo.Common.Messaging;
using FenriNo.Gameplay.Common.Events.Hero;
using FenriNo.Gameplay.Common.Events.Room.Object;
using FenriNo.Profile;
using FenriNo.Settings;
using FenriNo.Settings.Dungeon;
using FenriNo.Settings.Gameplay;
using JalriNor;
using JalriNor.Global;
using JalriNor.Skeleton;
using UnityEngine;
using FenriNo.Skeleton.Commands;
using FenriNo.Skeleton.Events;
using FenriNo.Skeleton.Messages;
using FenriNo.Gameplay.Common.Commands;

namespace FenriNo.AppLogic.Tutorial.Client.Analytics
{
	public class ZAnalyticsTrackerTutorial : ZAnalyticsTrackerT<ZAnalyticsEventTutorial>,
	                                         ZIEventHandler<ZGpEventRoomObjectGenerated>,
	                                         ZIEventHandler<ZProfileEventTutorialStarted>,
	                                         ZIEventHandler<ZProfileEventTutorialStepStarted>,
	                                         ZIEventHandler<ZProfileEventTutorialStepCompleted>,
	                                         ZIEventHandler<ZProfileEventTutorialCompleted>,
	                                         ZIEventHandler<ZGpEventHeroDamageGot>,
	                                         FenriNo.Skeleton.Commands.ZICommandHandler<ZGpCmdSwipe>
	{
		/// <summary>
		/// Set when a step starts and read when it completes. It stays default(DateTime) until the
		/// first step start arrives, so a completion before any start measures from that value.
		/// </summary>
		private DateTime _stepStartTime;

		protected override void DoBegin()
		{
			this.SubscribeEvent("tutorial_character_appears", OnTutorialCharacterAppears);
			this.SubscribeEvent("profile_set", OnProfileInited);
			this.SubscribeEvent("game_started", OnGameStarted);
			
			// The profile may already be set before this subscription, and then profile_set will
			// not fire for it, so the registration runs directly. OnProfileInited does not read
			// its context, so null is passed.
			if (ZNewGlob<ZProfileManager>.instance.isInited)
			{
				OnProfileInited(null);
			}
		}

		protected override void DoEnd()
		{
			this.TryUnsubscribeEvent("tutorial_character_appears", OnTutorialCharacterAppears);
			this.TryUnsubscribeEvent("profile_set", OnProfileInited);
			this.TryUnsubscribeEvent("game_started", OnGameStarted);
		}

		public void Handle(ZGpEventRoomObjectGenerated message)
		{
			// Portal and exit spawns are tracked only before the tutorial has started. After the
			// status changes, the next generated object removes this handler, so later objects are
			// not delivered here.
			if (ZNewGlob<ZProfileManager>.instance.profile.tutorial.status == ZProfileDataTutorial.Status.NOT_STARTED)
			{
				if (message.settings is ZPortalSettings)
				{
					TrackEvent("portal_appears");	

				}
				else if (message.settings is ZObstacleExitSettings)
				{
					TrackEvent("exit_appears");
				}
			}
			else
			{
				ZEventBus.GetBus("gameplay").UnRegisterHandler<ZGpEventRoomObjectGenerated>(this);
			}
		}
		
		public void Handle(ZProfileEventTutorialStarted message)
		{
			TrackEvent("tutorial_start");	
		}

		public void Handle(ZProfileEventTutorialStepStarted message)
		{
			var customParams = new Dictionary<string, object>
			{
				{ "tutorial_step_number", message.step },
			};
            TrackEvent("tutorial_step_start", customParams);
            
			_stepStartTime = ZNewGlob<ZTimeManager>.instance.nowUtc;
		}

		public void Handle(ZProfileEventTutorialStepCompleted message)
		{
			// Elapsed seconds since the matching step start, rounded to a whole number with halves
			// rounded up: 12.5 s gives 13 and 12.4 s gives 12.
			var timeSpent = Math.Round((ZNewGlob<ZTimeManager>.instance.nowUtc - _stepStartTime).TotalSeconds, MidpointRounding.AwayFromZero);
			var customParams = new Dictionary<string, object>
			{
				{ "tutorial_step_number", message.step },
				{ "tutorial_time_spent", timeSpent }
			};
			TrackEvent("tutorial_step_finish", customParams);
		}

		public void Handle(ZProfileEventTutorialCompleted message)
		{
			TrackEvent("tutorial_finish");
			
			// Only this handler is removed here; the step handlers stay registered.
			ZEventBus.GetBus("appLogic").UnRegisterHandler<ZProfileEventTutorialCompleted>(this);
		}

		public void Handle(ZGpEventHeroDamageGot message)
		{
			// _gameType starts as Tutorial, so hits before any game_started event count as
			// tutorial hits.
			if (ZNewGlob<ZProfileManager>.instance.profile.tutorial.status == ZProfileDataTutorial.Status.NOT_STARTED &&
			    _gameType == ZGameplayModeType.Tutorial)
			{
				TrackEvent("tutorial_hit_received");	
			}
			else
			{
				ZEventBus.GetBus("gameplay").UnRegisterHandler<ZGpEventHeroDamageGot>(this);
			}
		}

		public void Handle(ZGpCmdSwipe message)
		{
			if (ZNewGlob<ZProfileManager>.instance.profile.tutorial.status == ZProfileDataTutorial.Status.NOT_STARTED &&
			    _gameType == ZGameplayModeType.Tutorial)
			{
				var customParams = new Dictionary<string, object>();
				customParams.Add("direction", message.direction.ToString());
				TrackEvent("tutorial_swipe_made", customParams);	
			}
			else
			{
				ZCommandBus.GetBus("gameplay").UnRegisterHandler<ZGpCmdSwipe>(this);
			}
		}

		private void OnGameStarted(ZEventContext context)
		{
			// Records the mode of the game just started; the damage and swipe handlers read it.
			_gameType = context.GetValue<ZGameplayModeSettings>("gameplay_mode_settings").type;
		}

		private void OnProfileInited(ZEventContext context)
		{
			// Handlers are registered only for a profile that has not started the tutorial, so a
			// profile with any other status sends none of these events.
			if (ZNewGlob<ZProfileManager>.instance.profile.tutorial.status == ZProfileDataTutorial.Status.NOT_STARTED)
			{
				ZEventBus.GetBus("appLogic").RegisterHandler<ZProfileEventTutorialStarted>(this);
				ZEventBus.GetBus("appLogic").RegisterHandler<ZProfileEventTutorialStepStarted>(this);
				ZEventBus.GetBus("appLogic").RegisterHandler<ZProfileEventTutorialStepCompleted>(this);
				ZEventBus.GetBus("appLogic").RegisterHandler<ZProfileEventTutorialCompleted>(this);
				
				ZEventBus.GetBus("gameplay").RegisterHandler<ZGpEventRoomObjectGenerated>(this);
				ZEventBus.GetBus("gameplay").RegisterHandler<ZGpEventHeroDamageGot>(this);
				ZCommandBus.GetBus("gameplay").RegisterHandler<ZGpCmdSwipe>(this);
			}

			// Unsubscribing after the first run means later profile_set events do not register the
			// handlers a second time.
			this.TryUnsubscribeEvent("profile_set", OnProfileInited);
		}
		
		private void OnTutorialCharacterAppears(ZEventContext context)
		{
			// The character-appears event is forwarded with whatever parameters
			// TryGetContextParams takes from its context.
			if (ZNewGlob<ZProfileManager>.instance.profile.tutorial.status == ZProfileDataTutorial.Status.NOT_STARTED)
			{
				TrackEvent("tutorial_character_appears", this.TryGetContextParams(context));
			}
		}
		
		/// <summary>
		/// Defaults to Tutorial until OnGameStarted reports another mode.
		/// </summary>
		private ZGameplayModeType _gameType = ZGameplayModeType.Tutorial;

	}
}
