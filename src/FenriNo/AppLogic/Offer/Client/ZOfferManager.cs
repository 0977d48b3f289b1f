/*
 * Client-side mirror of the player's current offers: it caches the active offer per type, the
 * offer start times and the active trigger ids, and turns game events into trigger jobs. DoLoad
 * hooks profile set and logout, and the tutorial-completed event. Once a profile is set and the
 * tutorial is not in progress, or when the tutorial completes, Activate registers the offer event
 * handlers and trigger subscriptions and publishes an update-offers command. UI code reads offers
 * and remaining time through TryGetCurrentOffer and GetCurrentOfferLeftTime. DeActivate, run on
 * logout or unload, removes those hooks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using FenriNo.Common.Messaging;
using FenriNo.Profile;
using FenriNo.Skeleton.Events;
using FenriNo.AppLogic.Offer.Common.Profile;
using FenriNo.AppLogic.Offer.Common.Settings;
using FenriNo.AppLogic.Settings.Common;
using FenriNo.AppLogic.Tutorial.Common.Profile;
using JalriNor;
using JalriNor.Global;
using JalriNor.Skeleton;

namespace FenriNo.AppLogic.Offer.Client {
	public class ZOfferManager : ZNewGlob<ZOfferManager>, ZIEventHandler<ZProfileEventTutorialCompleted>, ZIEventHandler<ZProfileEventOfferFoundSuitable>, ZIEventHandler<ZProfileEventOffersUpdated>, ZIEventHandler<ZProfileEventOfferActiveTriggersUpdated> {
		
		[SerializeField] private string _urlFacebook = "https://www.facebook.com/ExampleGamePage/";
		[SerializeField] private string _urlYoutube = "https://www.youtube.com/channel/CHANNEL_ID_PLACEHOLDER/featured";

		/// <summary>
		/// Trigger ids per offer type, replaced wholesale by profile data and by offer events.
		/// </summary>
		private Dictionary<ZOfferType, List<string>> _activeTriggersId = new Dictionary<ZOfferType, List<string>>();
		
		/// <summary>
		/// Null until the first offer event arrives, so readers check it before use.
		/// </summary>
		private Dictionary<ZOfferType, ZOfferSettings> _currentActiveOffers;
		/// <summary>
		/// Start time per offer id; an id missing here counts as starting now in GetOfferStartTime.
		/// </summary>
		private Dictionary<string, DateTime> _offerStartedTime = new Dictionary<string, DateTime>();

		
		private ZIEventHolder<ZIEvent> _eventHolder;
		public ZIEventHolder<ZIEvent> eventHolder { get { return _eventHolder; } }
		
		
		public Dictionary<ZOfferType, List<string>> activeTriggersId { get { return _activeTriggersId; } }
		public string urlFacebook { get { return _urlFacebook; } }
		public string urlYouTube { get { return _urlYoutube; } }

		protected override void DoLoad() {
			// File-backed event storage named after this type's full name; each found-suitable
			// message is appended to it.
			_eventHolder = new ZFileEventStorage<ZIEvent>(typeof(ZOfferManager).FullName);
			this.SubscribeEvent("profile_set", OnProfileSet);
			this.SubscribeEvent("logout", OnProfileLogout);
			// Covers a profile already initialized before this subscription: the handler runs at
			// once with a null context, which OnProfileSet never reads.
			if (ZProfileManager.instance.isInited) {
				OnProfileSet(null);
			}
			// Tutorial completion is watched for the whole load lifetime, while the offer events
			// are registered only by Activate.
			ZEventBus.GetBus("appLogic").RegisterHandler<ZProfileEventTutorialCompleted>(this);
		}

		protected override void DoUnload() {
			eventHolder.Dispose();
			DeActivate();
			this.TryUnsubscribeEvent("profile_set", OnProfileSet);
			this.TryUnsubscribeEvent("logout", OnProfileLogout);
			ZEventBus.GetBus("appLogic").UnRegisterHandler<ZProfileEventTutorialCompleted>(this);
		}

		/// <summary>
		/// Completing the tutorial starts the offer flow that OnProfileSet holds back while the
		/// tutorial is in progress.
		/// </summary>
		public void Handle(ZProfileEventTutorialCompleted message) {
			Activate();
		}
		
		/// <summary>
		/// Replaces all three cached collections with the dictionaries the message carries and
		/// records the message in eventHolder.
		/// </summary>
		public void Handle(ZProfileEventOfferFoundSuitable message) {
			_offerStartedTime = message.offersStartedTime;
			eventHolder.Add(message);
			_currentActiveOffers = message.currentActiveOffers;
			_activeTriggersId = message.activeTriggersId;

		}

		/// <summary>
		/// Refreshes offers and trigger ids but keeps the recorded start times.
		/// </summary>
		public void Handle(ZProfileEventOffersUpdated message) {
			_currentActiveOffers = message.currentActiveOffers;
			_activeTriggersId = message.activeTriggersId;
		}

		public ZOfferSettingsHolder GetOfferSettingsHolder(ZOfferType offerType) {
			return ZSettingsManager.instance.GetSettings<ZOfferSettingsHolder>(offerType);
		}

		/// <summary>
		/// Falls back to the current UTC time for unknown ids, so an offer with no recorded start
		/// reports its full duration as remaining.
		/// </summary>
		public DateTime GetOfferStartTime(string offerId) {
			DateTime startTime = ZTimeManager.instance.nowUtc;
			if (_offerStartedTime.ContainsKey(offerId)) {
				startTime = _offerStartedTime[offerId];
			}
			return startTime;
		}

		/// <summary>
		/// Returns null when nothing is cached, the type is absent or its entry is null; otherwise
		/// it stamps the requested type onto the settings object before returning it.
		/// </summary>
		public ZOfferSettings TryGetCurrentOffer(ZOfferType offerType) {
			ZOfferSettings offer = null;
			if (_currentActiveOffers != null && _currentActiveOffers.ContainsKey(offerType)) {
				offer = _currentActiveOffers[offerType];
				if (offer != null) {
					offer.type = offerType;
				}
			}
			return offer;
		}

		/// <summary>
		/// Returns the key of the first non-null offer with a matching id. With no match,
		/// FirstOrDefault yields the enum's default value; with no cache, the result is Undefined.
		/// </summary>
		public ZOfferType GetOfferType(string id) {
			if (_currentActiveOffers == null)
				return ZOfferType.Undefined;
			return _currentActiveOffers.FirstOrDefault(x => x.Value != null && x.Value.id == id).Key;
		}

		/// <summary>
		/// Searches the OneTime holder, then TimeLimited; returns null if neither has the id, and
		/// other offer types are never searched.
		/// </summary>
		public ZOfferSettings GetOfferSettings(string id) {
			ZOfferSettings result = GetOfferSettingsHolder(ZOfferType.OneTime).items.Find(x => x.id == id);
			if (result == null) {
				result = GetOfferSettingsHolder(ZOfferType.TimeLimited).items.Find(x => x.id == id);
			}
			
			return result;
		}

		/// <summary>
		/// Remaining time is the duration in minutes minus the minutes since start: a duration of
		/// 120 with 30.5 minutes elapsed gives 89.5 minutes. The result goes negative after expiry
		/// and is zero when there is no current offer.
		/// </summary>
		public TimeSpan GetCurrentOfferLeftTime(ZOfferType offerType) {
			TimeSpan result = new TimeSpan(0);
			var offer = TryGetCurrentOffer(offerType);
			if (offer != null) {
				var startTime = GetOfferStartTime(offer.id);
				var startTimeOffset = ZTimeManager.instance.nowUtc.Subtract(startTime);

				result = TimeSpan.FromMinutes(offer.duration - startTimeOffset.TotalMinutes);		
			}
			return result;
		}

		private void ProcessSingleTimeLimitedOffer() {
			if (_currentActiveOffers.ContainsKey(ZOfferType.SingleTimeLimited)) {
				ZJobOfferShow jobInit = new ZJobOfferShow(_currentActiveOffers[ZOfferType.SingleTimeLimited].id);
				this.ScheduleAndWaitJob(jobInit, null);
			}
		}

		/// <summary>
		/// Reloads trigger ids and start times from the profile before publishing the update
		/// command, then activates unless the tutorial is in progress; the tutorial-completed
		/// handler covers that case later.
		/// </summary>
		private void OnProfileSet(ZEventContext context) {
			_activeTriggersId = ZProfileManager.instance.profile.offer.activeTriggersId;
			_offerStartedTime = ZProfileManager.instance.profile.offer.offerStartedTime;

			var command = new ZProfileCmdUpdateOffersInfo();
			ZCommandBus.GetBus("appLogic").Publish(command);

			if (ZProfileManager.instance.profile.tutorial.status != ZProfileDataTutorial.Status.InProgress)
				Activate();
		}

		private void OnProfileLogout(ZEventContext eventContext) {
			DeActivate();
		}

		/// <summary>
		/// Handlers are registered before the command is published so that offer events sent in
		/// answer to it are received.
		/// </summary>
		private void Activate() {
			ZEventBus.GetBus("appLogic").RegisterHandler<ZProfileEventOfferFoundSuitable>(this);
			ZEventBus.GetBus("appLogic").RegisterHandler<ZProfileEventOffersUpdated>(this);

			RegisterTriggers();

			var command = new ZProfileCmdUpdateOffersInfo();
			ZCommandBus.GetBus("appLogic").Publish(command);
		}

		/// <summary>
		/// Undoes Activate's registrations; the cached offers and start times stay as they are.
		/// </summary>
		private void DeActivate() {
			ZEventBus.GetBus("appLogic").UnRegisterHandler<ZProfileEventOfferFoundSuitable>(this);
			ZEventBus.GetBus("appLogic").UnRegisterHandler<ZProfileEventOffersUpdated>(this);
			UnRegisterTriggers();
		}

		string DictToString<TKey, TValue>(IDictionary<TKey, TValue> dictionary) {
			return "{" + string.Join(",", dictionary.Select(kv => kv.Key + "=" + kv.Value).ToArray()) + "}";
		}

		void LogOffers(Dictionary<string, ZOfferSettings> offersDict) {
			StringBuilder sb = new StringBuilder();
			foreach (var dictEntry in offersDict) {
				sb.AppendFormat("\noffer_id [{0}]\n\tprice [{1}]\n\tdiscount [{2}]\n\tduration [{3}]", dictEntry.Key, dictEntry.Value.priceOffer, dictEntry.Value.discount, dictEntry.Value.duration);
				sb.Append("\n\trewards\n");
				foreach (var reward in dictEntry.Value.rewards) {
					if (reward != null) {
						sb.AppendFormat("\t\t[{0}]\n", reward.GetType().FullName);
					}
				}
			}
		}

		/// <summary>
		/// Replaces the flat trigger list with the message's triggers; this handler is registered
		/// only between RegisterTriggers and UnRegisterTriggers.
		/// </summary>
		public void Handle(ZProfileEventOfferActiveTriggersUpdated message) {
			_activeTriggers.Clear();
			_activeTriggers.AddRange(message.triggers);
		}

		/// <summary>
		/// Flat list of trigger ids across all offer types; OnTriggerFired checks membership here.
		/// </summary>
		List<string> _activeTriggers = new List<string>();
		/// <summary>
		/// Maps a game event name to the trigger id it fires. A mapper may read the event context,
		/// and an empty result means no trigger; for example, key_spent_on_door yields empty when
		/// the context's has_entrance flag is true.
		/// </summary>
		private static Dictionary<string, Func<ZEventContext, string>> _eventToTriggerAccordance =
			new Dictionary<string, Func<ZEventContext, string>>() {
				{"out_of_powerup", context => "no_available_powerup_activated"},
				{"league_screen_opened", context => "league_screen"},
				{"ritual_started", context => "ritual_start"},
				{"lobby_screen_opened", context => {
					string result = "lobby_opened";
					// The previous screen refines the lobby trigger; any other screen value keeps
					// lobby_opened.
					switch (context.GetValue<string>("previous_screen")) {
						case "league_screen":
							result = "lobby_screen_after_leagues_screen";
							break;
						case "upgrade_room_objects_screen":
							result = "lobby_screen_after_defence_upgrade_screen";
							break;
						case "upgrade_dungeon_screen":
							result = "lobby_screen_after_hero_upgrade_screen";
							break;
					}
					return result;
				}},
				{"defence_map_destroyed", context => "defence_map_destroyed"},
				{"bought_boost_by_gems", context => "bought_any_powerup"},
				{"key_spent_on_door", context => context.GetValue<bool>("has_entrance") ? string.Empty : "door_keys_spent"},
				{"not_enough_gems", context => "out_of_gems"},
				{"ritual_screen_opened", context => "ritual_screen"},
				{"pve_screen_opened", context => "pve_map_screen"},
				{"defense_screen_opened", context => "defence_screen_opened"},
				{"level_up_reward_claim", context => "level_up_showed"},
			};
			
		/// <summary>
		/// Seeds _activeTriggers from every offer type's list in the profile, then subscribes
		/// OnTriggerFired to each mapped event name. A new event needs a map entry plus matching
		/// lines here and in UnRegisterTriggers.
		/// </summary>
		private void RegisterTriggers() {
			_activeTriggers.Clear();
			foreach (var pair in ZProfileManager.instance.profile.offer.activeTriggersId) {
				_activeTriggers.AddRange(pair.Value);
			}

			ZEventBus.GetBus("appLogic").RegisterHandler<ZProfileEventOfferActiveTriggersUpdated>(this);
			
			this.SubscribeEvent("out_of_powerup", OnTriggerFired);
			this.SubscribeEvent("league_screen_opened", OnTriggerFired);
			this.SubscribeEvent("ritual_started", OnTriggerFired);
			this.SubscribeEvent("lobby_screen_opened", OnTriggerFired);
			this.SubscribeEvent("defence_map_destroyed", OnTriggerFired);
			this.SubscribeEvent("bought_boost_by_gems", OnTriggerFired);
			this.SubscribeEvent("key_spent_on_door", OnTriggerFired);
			this.SubscribeEvent("not_enough_gems", OnTriggerFired);
			this.SubscribeEvent("ritual_screen_opened", OnTriggerFired);
			this.SubscribeEvent("pve_screen_opened", OnTriggerFired);
			this.SubscribeEvent("defense_screen_opened", OnTriggerFired);
			this.SubscribeEvent("level_up_reward_claim", OnTriggerFired);
		}

		/// <summary>
		/// Clears the list and removes the handler and every subscription that RegisterTriggers
		/// added.
		/// </summary>
		private void UnRegisterTriggers() {
			_activeTriggers.Clear();
			ZEventBus.GetBus("appLogic").UnRegisterHandler<ZProfileEventOfferActiveTriggersUpdated>(this);
			
			this.TryUnsubscribeEvent("out_of_powerup", OnTriggerFired);
			this.TryUnsubscribeEvent("league_screen_opened", OnTriggerFired);
			this.TryUnsubscribeEvent("ritual_started", OnTriggerFired);
			this.TryUnsubscribeEvent("lobby_screen_opened", OnTriggerFired);
			this.TryUnsubscribeEvent("defence_map_destroyed", OnTriggerFired);
			this.TryUnsubscribeEvent("bought_boost_by_gems", OnTriggerFired);
			this.TryUnsubscribeEvent("key_spent_on_door", OnTriggerFired);
			this.TryUnsubscribeEvent("not_enough_gems", OnTriggerFired);
			this.TryUnsubscribeEvent("ritual_screen_opened", OnTriggerFired);
			this.TryUnsubscribeEvent("pve_screen_opened", OnTriggerFired);
			this.TryUnsubscribeEvent("defense_screen_opened", OnTriggerFired);
			this.TryUnsubscribeEvent("level_up_reward_claim", OnTriggerFired);
			
		}

		/// <summary>
		/// Schedules a job only when the event is mapped, its mapper returns a non-empty id and
		/// that id is active; for example, league_screen_opened gives league_screen, which fires
		/// only if that id is in _activeTriggers.
		/// </summary>
		private void OnTriggerFired(ZEventContext context) {
			if (_eventToTriggerAccordance.ContainsKey(context.eventName)) {
				string triggerId = _eventToTriggerAccordance[context.eventName](context);
				if (!string.IsNullOrEmpty(triggerId) && _activeTriggers.Contains(triggerId)) {
					ZJobOfferFireTrigger jobOfferFireTrigger = new ZJobOfferFireTrigger(triggerId);
					jobOfferFireTrigger.Schedule(null);
				}
			}
		}

	}
}
