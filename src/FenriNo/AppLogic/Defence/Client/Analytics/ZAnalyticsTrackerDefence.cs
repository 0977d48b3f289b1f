/*
 * Turns defence profile events and screen or popup show notifications into analytics events sent
 * through TrackEvent. DoBegin subscribes to named UI events and registers this object on the
 * "appLogic" bus for seven profile event types. DoEnd removes the same set, so the two methods
 * must change together. The only state, _mapSetInUnsealingSlot, is seeded from the profile and
 * then updated by slot events, so that each map placement is reported once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FenriNo.AppLogic;
using FenriNo.AppLogic.Defence.Common.Profile;
using FenriNo.AppLogic.Defence.Common.Settings;
using FenriNo.AppLogic.Defence.Common.Settings.Ext;
using FenriNo.AppLogic.Mission.Common.Logic;
using FenriNo.AppLogic.Profile.Common;
using FenriNo.AppLogic.Pve.Common.Settings;
using FenriNo.Common.Messaging;
using FenriNo.Profile;
using FenriNo.Skeleton.Events;
using FenriNo.Skeleton.Messages;
using JalriNor.Global;
using JalriNor.Skeleton;

namespace FenriNo.AppLogic.Defence.Client.Analytics
{
	/// <summary>
	/// Отправщик событий, которые генерит <see cref="ZDefenceManager"/>.
	/// </summary>
	public class ZAnalyticsTrackerDefence : ZAnalyticsTrackerT<ZAnalyticsEventDefence>, ZIEventHandler<ZProfileEventDefenceDungeonWasAttacked>, 
		ZIEventHandler<ZProfileEventDefenceMapAdded>, ZIEventHandler<ZProfileEventDefenceMapUnsealingSlotUpdated>, ZIEventHandler<ZProfileEventDefenceMapUnsealedSet>, 
		ZIEventHandler<ZProfileEventDefenceMapSold>, ZIEventHandler<ZProfileEventDefenceUnsealingStarted>, ZIEventHandler<ZProfileEventDefenceUnsealingCompleted>
	{
		private const string _resourceName = "defence_map";
		/// <summary>
		/// True while the unsealing slot holds a map, so the slot handler can tell a new placement
		/// from a repeated update.
		/// </summary>
		private bool _mapSetInUnsealingSlot;

		protected override void DoBegin()
		{
			this.SubscribeEvent("screen_did_show", OnScreenDidShow);
			this.SubscribeEvent("popup_did_show", OnPopupDidShow);
			
			ZEventBus.GetBus("appLogic").RegisterHandler<ZProfileEventDefenceDungeonWasAttacked>(this);
			ZEventBus.GetBus("appLogic").RegisterHandler<ZProfileEventDefenceMapAdded>(this);
			// This also subscribes to profile_set and may read the profile straight away, so the
			// slot flag matches the current profile from the start.
			RegisterMovementsHandlers();
			RegisterUnsealingHandlers();
		}

		protected override void DoEnd()
		{
			this.TryUnsubscribeEvent("screen_did_show", OnScreenDidShow);
			this.TryUnsubscribeEvent("popup_did_show", OnPopupDidShow);

			ZEventBus.GetBus("appLogic").UnRegisterHandler<ZProfileEventDefenceDungeonWasAttacked>(this);
			ZEventBus.GetBus("appLogic").UnRegisterHandler<ZProfileEventDefenceMapAdded>(this);
			UnRegisterMovementsHandlers();
			UnRegisterUnsealingHandlers();
		}

		public void Handle(ZProfileEventDefenceDungeonWasAttacked message)
		{
			// stone_stolen is sent as a flag that is true for any positive stolenOrb count.
			var properties = new Dictionary<string, object>
			{
				{"user_level", message.result.userLevel},
				{"gold_stole", message.result.stolenGold},
				{"stone_stolen", message.result.stolenOrb > 0}
			};
			TrackEvent("rival_attacked", properties);
		}

		public void Handle(ZProfileEventDefenceMapAdded message)
		{
			// Only sealed maps are counted, and a message with no sealed maps sends nothing. For
			// example, two sealed maps and one unsealed map give resource_value 2.
			var sealedMapsCount = message.maps.Count((x) => x is ZDefenceMapSealedSettings);
			if (sealedMapsCount > 0)
			{
				// The initiators offer, shop and dhud count as purchases. Any other initiator,
				// including null, is reported as game.
				var sourceType = message.initiator == "offer" || message.initiator == "shop" || message.initiator == "dhud" ? "purchase" : "game";
				TrackEvent("resource_earn", "resource_name", _resourceName, "resource_value", sealedMapsCount, "resource_source", message.initiator, "resource_source_type", sourceType);
			}
		}

		private void OnScreenDidShow(ZEventContext eventcontext)
		{
			string screenName = eventcontext.GetValue<string>("screen_name");
			if (screenName == "defence_screen")
			{
				TrackEvent("screen_workshop_opened");
			}
		}

		private void OnPopupDidShow(ZEventContext eventcontext)
		{
			string popupName = eventcontext.GetValue<string>("popup_name");
			if (popupName == "defence_result_simple_popup")
			{
				// Any context that is not a result array leaves the counts at zero and false, and
				// the event is still sent.
				var defenceResults = eventcontext.GetValue<object>("ui_show_context") as ZProfileDataDefenceDungeonResult[];
				int attackCount = 0;
				int stolenGold = 0;
				bool isStoneStolen = false;
				if (defenceResults != null)
				{
					attackCount = defenceResults.Length;
					// For example, results with 30 and 20 gold and orb counts of 0 and 1 give gold
					// 50 and stone_stolen true.
					Array.ForEach(defenceResults, (result) =>
					{
						stolenGold += result.stolenGold;
						if (!isStoneStolen && result.stolenOrb > 0)
						{
							isStoneStolen = true;
						}
					});
				}
				
				// A map counts as destroyed if any stored active-map-changed event holds a
				// MapDestroyed event. The match is on the exact type, so subclasses do not count.
				bool isMapDestroyed = JalriNor.Skeleton.ZNewGlob<ZDefenceManager>.instance
					.eventHolder
					.Get<ZProfileEventDefenceActiveMapChanged>()
					.Any((x) => x.events.Any((y) => y.GetType() == typeof(ZProfileEventDefenceMapDestroyed)));

				var properties = new Dictionary<string, object>
				{
					{"attacks_count", attackCount},
					{"gold_stole", stolenGold},
					{"stone_stolen", isStoneStolen},
					{"map_destroyed", isMapDestroyed}
				};
				TrackEvent("offline_results", properties);
			}
			else if (popupName == "defence_results_popup")
			{
				TrackEvent("defence_popup_opened");
			}
		}

		/// <summary>
		/// Skin indexes 0 to 3 map to names, and any other value gives Unknown.
		/// </summary>
		private static string GetSkinName(int skin)
		{
			string skinName = "Unknown";
			switch (skin)
			{
				case 0:
					skinName = "garden"; 
					break;
				case 1:
					skinName = "castle";
					break;
				case 2:
					skinName = "jail";
					break;
				case 3:
					skinName = "lab";
					break;
			}
			return skinName;
		}

		public void Handle(ZProfileEventDefenceMapUnsealingSlotUpdated message)
		{
			// получена реализация через bool, т.к. событие вызывается для старта разбора и после завершения
			if (message.unsealingData.unsealingMap != null && !_mapSetInUnsealingSlot)
			{
				// A placement is reported only when the flag from the previous update shows that
				// the slot was empty.
				TrackEvent("map_placed_in_unsealing_slot", "map_rarity", message.unsealingData.unsealingMap.rarity.GetRarityName());
			}
			// The flag is set on every message, so an update with no map clears it and lets the
			// next placement be reported.
			_mapSetInUnsealingSlot = message.unsealingData.unsealingMap != null;
		}

		public void Handle(ZProfileEventDefenceMapUnsealedSet message)
		{
			// Only slot indexes 0 and 1 are tracked.
			if (message.slotIndex == 0 || message.slotIndex == 1)
			{
				// It counts as a replacement only when there was a previous map outside the base
				// room. A previous map in the base room counts as a fresh placement.
				string type = message.previousMap != null && message.previousMap.roomId.value != ZNewGlob<ZDefenceManager>.instance.generalSettings.baseRoomId ? "map_is_replaced" : "map_placed";
				TrackEvent("defence_is_changed", "map_rarity", message.currentMap.rarity.GetRarityName(), "skin", GetSkinName(message.currentMap.skin), "place_type", type);
			}
		}

		public void Handle(ZProfileEventDefenceMapSold message)
		{
			string type = message.map is ZDefenceMapSealedSettings ? "sealed" : "unsealed";
			TrackEvent("map_sold", "map_rarity", message.map.rarity.GetRarityName(), "map_type", type);
			// Selling a sealed map also reports one map resource spent, which matches the
			// resource_earn sent when sealed maps are added.
			if (message.map is ZDefenceMapSealedSettings)
			{
				TrackEvent("resource_spent", "resource_name", _resourceName, "resource_value", 1, "resource_destination", "sell");
			}
		}

		private void RegisterMovementsHandlers()
		{
			ZEventBus.GetBus("appLogic").RegisterHandler<ZProfileEventDefenceMapUnsealingSlotUpdated>(this);
			ZEventBus.GetBus("appLogic").RegisterHandler<ZProfileEventDefenceMapUnsealedSet>(this);
			ZEventBus.GetBus("appLogic").RegisterHandler<ZProfileEventDefenceMapSold>(this);
			
			// это на случай если карта была set до вызова SubscribeEvents
			this.SubscribeEvent("profile_set", OnProfileInited);
			// When the profile is already initialised, the flag is seeded here at once. Otherwise
			// the profile_set subscription seeds it.
			if (JalriNor.Skeleton.ZNewGlob<ZProfileManager>.instance.isInited)
			{
				OnProfileInited(null);
			}
		}

		private void UnRegisterMovementsHandlers()
		{
			ZEventBus.GetBus("appLogic").UnRegisterHandler<ZProfileEventDefenceMapUnsealingSlotUpdated>(this);
			ZEventBus.GetBus("appLogic").UnRegisterHandler<ZProfileEventDefenceMapUnsealedSet>(this);
			ZEventBus.GetBus("appLogic").UnRegisterHandler<ZProfileEventDefenceMapSold>(this);

			this.TryUnsubscribeEvent("profile_set", OnProfileInited);
		}

		private void OnProfileInited(ZEventContext eventContext)
		{
			// The slot is read from profile data and the context is ignored, which is why null can
			// be passed.
			_mapSetInUnsealingSlot = JalriNor.Skeleton.ZNewGlob<ZProfileManager>.instance.profileData.defence.unsealing.unsealingMap != null;
		}

		public void Handle(ZProfileEventDefenceUnsealingStarted message)
		{
			TrackEvent("map_unseal_start", "map_rarity", message.map.rarity.GetRarityName());
		}

		public void Handle(ZProfileEventDefenceUnsealingCompleted message)
		{
			// Finishing an unsealing uses up one map resource, and this is reported before the
			// finish event.
			TrackEvent("resource_spent", "resource_name", _resourceName, "resource_value", 1, "resource_destination", "unsealing");
			TrackEvent("map_unseal_finish", "map_rarity", message.mapUnsealed.rarity.GetRarityName(), "skin", GetSkinName(message.mapUnsealed.skin), "durability", message.mapUnsealed.initialDurability);
		}

		private void RegisterUnsealingHandlers()
		{
			ZEventBus.GetBus("appLogic").RegisterHandler<ZProfileEventDefenceUnsealingStarted>(this);
			ZEventBus.GetBus("appLogic").RegisterHandler<ZProfileEventDefenceUnsealingCompleted>(this);
		}

		private void UnRegisterUnsealingHandlers()
		{
			ZEventBus.GetBus("appLogic").UnRegisterHandler<ZProfileEventDefenceUnsealingStarted>(this);
			ZEventBus.GetBus("appLogic").UnRegisterHandler<ZProfileEventDefenceUnsealingCompleted>(this);
		}
	}
}
