/*
 * Picks the on-screen objects that a gem-change animation flies from and to. It also gives the
 * base ZUiConsumablesChangesController the gem count, the event holder and the apply step, all
 * taken from ZConsumablesManager.instance. Each ZProfileEventGemsChanged carries an initiator key,
 * a context dictionary and a signed delta. For a gain, the initiator picks a function in the
 * source table and the HUD gems widget is the destination. For a spend or a zero delta, the HUD
 * widget is the source and the initiator picks a function in the destination table. An initiator
 * that is not in the table being used leaves that end null.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using FenriNo.AppLogic.Analytics.Common;
using FenriNo.AppLogic.Consumables.Common.Profile;
using FenriNo.AppLogic.Profile.Client.Ui;
using FenriNo.AppLogic.Profile.Common;
using FenriNo.AppLogic.Shop.Client.Ui;
using FenriNo.AppLogic.VersionControl.Client;
using FenriNo.AppLogic.VersionControl.Common;
using FenriNo.Menu.Frames;
using FenriNo.Menu.Widgets;
using FenriNo.Menu.Widgets.Hud;
using FenriNo.Menu.Widgets.Lobby;
using JalriNor.Skeleton;
using FenriNo.Skeleton.Events;
using FenriNo.Menu.Popups;
using FenriNo.Menu.Screens;
using FenriNo.Menu.Utils;
using FenriNo.AppLogic.Defence.Client.Ui;
using FenriNo.AppLogic.Mission.Client.Ui;
using FenriNo.AppLogic.Offer.Client.Ui;
using FenriNo.AppLogic.Chest.Client.Ui;
using FenriNo.AppLogic.Chest.Common.Reward;
using FenriNo.AppLogic.League.Client.Ui;
using FenriNo.AppLogic.Ritual.Client.Ui;
using FenriNo.AppLogic.Upgrade.Common.Settings;
using FenriNo.AppLogic.Upgrade.Common.Settings.Ext;
using FenriNo.AppLogic.Upgrade.Client.Ui;
using FenriNo.AppLogic.Upgrade.Client;
using Glob = JalriNor.Skeleton.ZNewGlob<FenriNo.AppLogic.Consumables.Client.Ui.ZUiConsumablesChangesController<FenriNo.AppLogic.Consumables.Common.Profile.ZProfileEventGemsChanged>>;

namespace FenriNo.AppLogic.Consumables.Client.Ui
{
	public class ZUiGemsChangesController : ZUiConsumablesChangesController<ZProfileEventGemsChanged>
	{
		private ZUiGemsWidget _hudGemsWidget;
		/// <summary>
		/// The first read while the backing field is null fetches the widget from the lobby HUD
		/// frame controller, and later reads return the stored field. Both endpoint methods use
		/// this widget for the HUD end of the flight.
		/// </summary>
		public ZUiGemsWidget hudGemsWidget
		{
			get
			{
				if (_hudGemsWidget == null)
				{
					ZUiLobbyHudFrameController hudFrameController = ZUiWidgetsUtility.GetFrameController<ZUiLobbyHudFrameController>(ZUiFrameKey.lobbyHudFrame);
					_hudGemsWidget = hudFrameController.gemsWidget;
				}
				return _hudGemsWidget;
			}
		}

		/// <summary>
		/// Maps an initiator to a function that takes the event's context and returns the object
		/// where a gem gain starts. It is consulted only when delta is positive. Keys use the
		/// default ordinal, case-sensitive string comparison, so an initiator must match a key
		/// exactly.
		/// </summary>
		private Dictionary<string, Func<Dictionary<string, string>, GameObject>> _getSourcePositionMethods = new Dictionary<string, Func<Dictionary<string, string>, GameObject>>()
		{
			// Animation was triggered directly from widget
			{
				"dhud",
				(Dictionary<string, string> context) =>
				{

					// Returns the object of the ZUiConsumablesChangesController instance exposed
					// through the Glob alias, not a specific widget.
					return Glob.instance.gameObject;
				}
			},
			// Animation was triggered directly from Missions
			{
				"mission",
				(Dictionary<string, string> context) =>
				{
					// context must be non-null and must hold a mission_index entry that parses as
					// an int, because neither is checked here. For example, "2" selects widget 2
					// of the missions popup and its claim button.
					int missionIndex = int.Parse(context["mission_index"]);
					return ZUiWidgetsUtility.GetPopupController<ZUiMissionsPopupController>("missions_popup").GetWidget(missionIndex).claimButton.gameObject;
				}
			},
			// Animation was triggered directly from Offer
			{
				"offer",
				(Dictionary<string, string> context) =>
				{
					return ZUiWidgetsUtility.GetPopupController<ZUiOfferPopupController>(ZUiPopupKey.offerPopup).acceptButton.button.gameObject;
				}
			},
			// Animation was triggered directly from LobbyScreen
			{
				"chest",
				(Dictionary<string, string> context) =>
				{
					return ZUiWidgetsUtility.GetScreenController<ZUiLobbyScreenController>("lobby_screen").chestMashineLobbyWidget.content.gameObject;
				}
			},
			// Animation was triggered directly from LeagueFinishPopup
			{
				"league",
				(Dictionary<string, string> context) =>
				{
					return ZUiWidgetsUtility.GetPopupController<ZUiLeagueFinishPopupController>(ZUiPopupKey.leagueFinishPopup).claimButton.gameObject;
				}
			},
			// Animation was triggered directly from LevelUpPopup
			{
				"level_up",
				(Dictionary<string, string> context) =>
				{
					return ZUiWidgetsUtility.GetPopupController<ZUiLevelUpPopupController>(ZUiPopupKey.levelUpPopup).claimButton.gameObject;
				}
			},

			// Animation was triggered directly from ShopPopup
			{
				"shop",
				(Dictionary<string, string> context) =>
				{
					// The Glob instance's object is the fallback. It is replaced only when context
					// names a shop item whose widget the shop popup can find.
					GameObject back = Glob.instance.gameObject;
					if (context != null && context.ContainsKey("shop_item"))
					{
						string shopItemId = context["shop_item"];
						// An empty id skips the popup search entirely. Otherwise the popup is
						// asked for a widget whose settings id equals the given id, and a null
						// result keeps the fallback.
						ZUiShopItemWidget itemWidget = string.IsNullOrEmpty(shopItemId) ? null : ZUiWidgetsUtility.GetPopupController<ZUiShopPopupController>(ZUiPopupKey.shopPopup).GetShopItemWidget((ZUiShopItemWidget widget) => widget.settings.id == shopItemId);
						back = itemWidget != null ? itemWidget.content : back;
					}
					return back;
				}
			},

			// Animation was triggered directly from BucketWidget
			{
				"defence_map_bucket",
				(Dictionary<string, string> context) =>
				{
					return ZUiWidgetsUtility.GetScreenController<ZUiDefenceScreenController>("defence_screen").bucketWidget.content;
				}
			}

		};

		/// <summary>
		/// Maps an initiator to a function that returns the object where a gem spend's flight ends.
		/// It is consulted when delta is zero or negative.
		/// </summary>
		private Dictionary<string, Func<Dictionary<string, string>, GameObject>> _getDestinationPositionMethods = new Dictionary<string, Func<Dictionary<string, string>, GameObject>>()
		{
			// Animation was triggered directly from widget
			{
				"dhud",
				(Dictionary<string, string> context) =>
				{

					return Glob.instance.gameObject;
				}
			},

			// Animation was triggered directly from ShopPopup
			{
				"buy_chest",
				(Dictionary<string, string> context) =>
				{
					// context must hold a "chest" entry. Its value is compared with the chest type
					// of each candidate widget's reward.
					string chestType = context["chest"];
					ZUiShopPopupController popup = ZUiWidgetsUtility.GetPopupController<ZUiShopPopupController>(ZUiPopupKey.shopPopup);

					ZUiShopItemWidget itemWidget = popup.GetShopItemWidget(
						(ZUiShopItemWidget widget) =>
						{
							bool found = false;

							// A widget whose reward is not a ZRewardChestSettings fails the cast,
							// leaves found false and never matches.
							ZRewardChestSettings rewardChestSettings = widget.settings.reward as ZRewardChestSettings;
							if (rewardChestSettings != null)
							{
								found = rewardChestSettings.type == chestType;
							}

							return found;
						});

					// When no widget matches, the flight ends at the popup's content instead.
					return itemWidget != null ? itemWidget.gameObject : popup.content;
				}
			},

			// Animation was triggered from NotEnoughGoldWindow
			{
				"buy_gold",
				(Dictionary<string, string> context) =>
				{
					return ZUiWidgetsUtility.GetPopupController<ZUiNotEnoughGoldPopupController>("not_enough_gold_popup").buyButton.gameObject;
				}
			},

			// Animation was triggered from NotEnoughKeysPopup
			{
				"buy_key",
				(Dictionary<string, string> context) =>
				{
					return ZUiWidgetsUtility.GetPopupController<ZUiNotEnoughKeysPopupController>("not_enough_keys_popup").refillButton.gameObject;
				}
			},

			// Animation was triggered from NotEnoughPowerUpsPopup
			{
				"buy_power_up",
				(Dictionary<string, string> context) =>
				{
					return ZUiWidgetsUtility.GetPopupController<ZUiNotEnoughPowerUpsPopupController>("not_enough_power_ups_popup").buyButton.gameObject;
				}
			},

			// Animation was triggered directly from ResultSpinWidget
			{
				"respin",
				(Dictionary<string, string> context) =>
				{
					return ZUiWidgetsUtility.GetScreenController<ZUiResultScreenController>("result_screen").resultSpinWidget.respinButton.gameObject;
				}
			},

			// Animation was triggered directly from ChestActionPopup
			{
				"speed_up_chest_unlocking",
				(Dictionary<string, string> context) =>
				{
					return ZUiWidgetsUtility.GetPopupController<ZUiChestActionPopupController>(ZUiPopupKey.chestActionPopup).completeUnlockButton.gameObject;
				}
			},

			// Animation was triggered directly from ZUiDefenceUnsealingWidget
			{
				"speed_up_defence_map_unsealing",
				(Dictionary<string, string> context) =>
				{
					return ZUiWidgetsUtility.GetScreenController<ZUiDefenceScreenController>("defence_screen").unsealingWidget.completeButton.gameObject;
				}
			},

			// Animation was triggered directly from ZUiRitualScreenController
			{
				"speed_up_ritual",
				(Dictionary<string, string> context) =>
				{
					return ZUiWidgetsUtility.GetScreenController<ZUiRitualScreenController>("ritual_screen").completeButton.gameObject;
				}
			},

			// Animation was triggered directly from ZUpgradesManager
			{
				"speed_up_upgrade",
				(Dictionary<string, string> context) =>
				{
					// context must hold an "upgrade" entry naming an upgrade in the upgrades
					// table.
					string key = context["upgrade"];
					ZUpgradesManager manager = ZUpgradesManager.instance;
					ZUpgradeSettings upgradeSettings = manager.upgradesTable.GetUpgrade(key);
					// Dungeon-group upgrades are looked up on "upgrade_dungeon_screen" and every
					// other group on "upgrade_room_objects_screen". The widget for the upgrade's
					// target object then supplies its complete-upgrade button.
					return (upgradeSettings.group == ZUpgradeGroup.Dungeon ?
					ZUiWidgetsUtility.GetScreenController<ZUiUpgradesScreenController>("upgrade_dungeon_screen") :
					ZUiWidgetsUtility.GetScreenController<ZUiUpgradesScreenController>("upgrade_room_objects_screen"))
					.GetWidget(upgradeSettings.targetObjectKey).completeUpgradeButton.gameObject;
				}
			},
			// Animation was triggered directly from ZUnsealedSlotWidget
			{
				"unlock_defence_slot",
				(Dictionary<string, string> context) =>
				{
					// The slot index is context's "slot" string parsed as an int. For example, "1"
					// gives unsealed slot widget 1 on the defence screen.
					int slot = int.Parse(context["slot"]);
					return ZUiWidgetsUtility.GetScreenController<ZUiDefenceScreenController>("defence_screen").GetUnsealedSlotWidget(slot).content;
				}
			},
			// Animation was triggered directly from ZUnsealedOrbSlotWidget
			{
				"unlock_orb_slot",
				(Dictionary<string, string> context) =>
				{
					// Uses the same "slot" parsing, but the index selects a slot widget on the
					// ritual screen.
					int slot = int.Parse(context["slot"]);
					return ZUiWidgetsUtility.GetScreenController<ZUiRitualScreenController>("ritual_screen").GetSlotWidget(slot).content;
				}
			}
		};

		protected override ZIEventHolder<ZProfileEvent> GetEventHolder()
		{
			return ZConsumablesManager.instance.eventHolder;
		}

		protected override int GetCurrentValue()
		{
			return ZConsumablesManager.instance.gemsValue;
		}

		/// <summary>
		/// Forwards the event to the same manager whose gemsValue GetCurrentValue reports.
		/// </summary>
		protected override void DoApplyChange(ZProfileEventGemsChanged message)
		{
			ZConsumablesManager.instance.ApplyEvent(message);
		}

		protected override GameObject GetSourceGameObject(ZProfileEventGemsChanged message)
		{
			GameObject back = null;
			// Example: delta +50 with initiator "mission" starts at a mission claim button. Delta
			// -30 or 0 starts at the HUD gems widget, whatever the initiator is.
			if (message.delta > 0)
			{
				// A null or empty initiator, or an unknown key, gives null without throwing. Only
				// a found key invokes its function, passing message.context.
				back = (!string.IsNullOrEmpty(message.initiator) && _getSourcePositionMethods.ContainsKey(message.initiator)) ? _getSourcePositionMethods[message.initiator].Invoke(message.context) : null;
			}
			else
			{
				back = hudGemsWidget.gameObject;
			}
			return back;
		}

		protected override GameObject GetDestinationGameObject(ZProfileEventGemsChanged message)
		{
			GameObject back = null;
			// Mirrors the source rule, with zero also counting as a spend here. Example: delta -30
			// with initiator "respin" ends at the result screen's respin button, while delta +50
			// ends at the HUD gems widget.
			if (message.delta > 0)
			{
				back = hudGemsWidget.gameObject;
			}
			else
			{
				back = (!string.IsNullOrEmpty(message.initiator) && _getDestinationPositionMethods.ContainsKey(message.initiator)) ? _getDestinationPositionMethods[message.initiator].Invoke(message.context) : null;
			}
			return back;
		}

	}
}
