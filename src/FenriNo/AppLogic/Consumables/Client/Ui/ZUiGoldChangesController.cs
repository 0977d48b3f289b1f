/*
 * Picks the on-screen objects that a gold-change animation flies between. It also gives the base
 * ZUiConsumablesChangesController the gold count, the event holder and the apply step, all taken
 * from ZConsumablesManager.instance. When delta is zero or positive, the ZProfileEventGoldChanged
 * initiator picks a function in the source table and the HUD gold widget is the destination. When
 * delta is negative, the HUD widget is the source and the initiator picks a function in the
 * destination table. Each function receives the event's context, and an empty or unknown initiator
 * leaves that end null.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using FenriNo.AppLogic.Analytics.Common;
using FenriNo.AppLogic.Consumables.Common.Profile;
using FenriNo.AppLogic.Profile.Client.Ui;
using FenriNo.AppLogic.Profile.Common;
using FenriNo.AppLogic.Shop.Client.Ui;
using FenriNo.AppLogic.Shop.Common.Settings;
using FenriNo.AppLogic.VersionControl.Client;
using FenriNo.AppLogic.VersionControl.Common;
using FenriNo.Menu.Frames;
using FenriNo.Menu.Popups;
using FenriNo.Menu.Screens;
using FenriNo.Menu.Widgets;
using FenriNo.Menu.Widgets.Hud;
using FenriNo.Menu.Widgets.Lobby;
using JalriNor.Skeleton;
using FenriNo.Skeleton.Events;
using FenriNo.Menu.Utils;
using FenriNo.AppLogic.Dungeon.Client.Ui;
using FenriNo.AppLogic.Mission.Client.Ui;
using FenriNo.AppLogic.Offer.Client.Ui;
using FenriNo.AppLogic.Chest.Client.Ui;
using FenriNo.AppLogic.League.Client.Ui;
using FenriNo.AppLogic.Defence.Client.Ui;
using FenriNo.AppLogic.Upgrade.Client;
using FenriNo.AppLogic.Upgrade.Client.Ui;
using FenriNo.AppLogic.Upgrade.Common.Settings;
using FenriNo.AppLogic.Upgrade.Common.Settings.Ext;
using Glob = JalriNor.Skeleton.ZNewGlob<FenriNo.AppLogic.Consumables.Client.Ui.ZUiConsumablesChangesController<FenriNo.AppLogic.Consumables.Common.Profile.ZProfileEventGoldChanged>>;

namespace FenriNo.AppLogic.Consumables.Client.Ui
{
	public class ZUiGoldChangesController : ZUiConsumablesChangesController<ZProfileEventGoldChanged>
	{
		private ZUiGoldWidget _hudGoldWidget;
		/// <summary>
		/// The first read while the backing field is null fetches the widget from the lobby HUD
		/// frame controller, and later reads return the stored field. Both endpoint methods use it
		/// for the HUD end of the flight.
		/// </summary>
		public ZUiGoldWidget hudGoldWidget
		{
			get
			{
				if (_hudGoldWidget == null)
				{
					ZUiLobbyHudFrameController hudFrameController = ZUiWidgetsUtility.GetFrameController<ZUiLobbyHudFrameController>(ZUiFrameKey.lobbyHudFrame);
					_hudGoldWidget = hudFrameController.goldWidget;
				}
				return _hudGoldWidget;
			}
		}

		/// <summary>
		/// Maps an initiator to a function that returns the starting object for gold gains,
		/// including zero-delta events. Keys must match the initiator exactly under ordinal
		/// comparison.
		/// </summary>
		private Dictionary<string, Func<Dictionary<string, string>, GameObject>> _getSourcePositionMethods = new Dictionary<string, Func<Dictionary<string, string>, GameObject>>()
		{
			// Animation was triggered directly from widget
			{
				"dhud",
				(Dictionary<string, string> context) =>
				{

					return Glob.instance.gameObject;
				}
			},
			// Animation was triggered directly from Missions
			{
				"mission",
				(Dictionary<string, string> context) =>
				{
					// The Glob instance's object is the fallback. It is kept when context is null,
					// when context lacks mission_index, or when the popup returns no widget for
					// that index. A present mission_index must still parse as an int.
					GameObject back = Glob.instance.gameObject;
					if (context != null && context.ContainsKey("mission_index"))
					{
						int missionIndex = int.Parse(context["mission_index"]);
						ZUiMissionWidget missionWidget = ZUiWidgetsUtility.GetPopupController<ZUiMissionsPopupController>("missions_popup").GetWidget(missionIndex);
						back = (missionWidget != null) ? missionWidget.claimButton.gameObject : back;
					}
					return back;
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
			// animation was triggered directly from LevelUpPopup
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
					// Keeps the Glob instance's object unless context names a non-empty shop item
					// id that the shop popup can match to a widget.
					GameObject back = Glob.instance.gameObject;
					if (context != null && context.ContainsKey("shop_item"))
					{
						string shopItemId = context["shop_item"];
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
			},

			// Animation was triggered directly from ResultScreen
			{
				"pvp",
				(Dictionary<string, string> context) =>
				{
					// Both "pvp" and "pve" start from the result screen controller's own object
					// rather than from a button on it.
					return ZUiWidgetsUtility.GetScreenController<ZUiResultScreenController>("result_screen").gameObject;
				}
			},

			// Animation was triggered directly from ResultScreen
			{
				"pve",
				(Dictionary<string, string> context) =>
				{
					return ZUiWidgetsUtility.GetScreenController<ZUiResultScreenController>("result_screen").gameObject;
				}
			},

			// Animation was triggered directly from ZUiGoldGeneratorLobbyWidget
			{
				"gold_generator",
				(Dictionary<string, string> context) =>
				{
					// The gold generator widget is looked up by its type on the lobby screen, and
					// its content is the start point.
					return ZUiWidgetsUtility.GetScreenController<ZUiLobbyScreenController>("lobby_screen").GetWidget<ZUiGoldGeneratorLobbyWidget>().content;
				}
			}
		};

		/// <summary>
		/// Maps an initiator to a function that returns where a gold spend's flight ends. It is
		/// consulted only when delta is negative.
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
			{
				"defence_result",
				(Dictionary<string, string> context) =>
				{

					// "defence_result" ends at the content of the lobby screen's defence widget.
					return ZUiWidgetsUtility.GetScreenController<ZUiLobbyScreenController>("lobby_screen").GetWidget<ZUiDefenceLobbyWidget>().content;
				}
			},
			// Animation was triggered directly from ZUiDefenceUnsealingWidget
			{
				"defence_map_unsealing",
				(Dictionary<string, string> context) =>
				{
					return ZUiWidgetsUtility.GetScreenController<ZUiDefenceScreenController>("defence_screen").unsealingWidget.startButton.gameObject;
				}
			},
			// Animation was triggered from SearchOpponentScreenController
			{
				"skip_opponent",
				(Dictionary<string, string> context) =>
				{
					return ZUiWidgetsUtility.GetScreenController<ZUiSearchOpponentScreenController>("search_opponent_screen").skipButton.gameObject;
				}
			},
			// Animation was triggered directly from ZUpgradesManager
			{
				"upgrade",
				(Dictionary<string, string> context) =>
				{
					// context must hold an "upgrade" entry naming an upgrade in the upgrades
					// table.
					string key = context["upgrade"];
					ZUpgradesManager manager = ZUpgradesManager.instance;
					ZUpgradeSettings upgradeSettings = manager.upgradesTable.GetUpgrade(key);
					// Dungeon-group upgrades use "upgrade_dungeon_screen" and every other group
					// uses "upgrade_room_objects_screen". The target object's widget supplies its
					// start-upgrade button.
					return (upgradeSettings.group == ZUpgradeGroup.Dungeon ?
					ZUiWidgetsUtility.GetScreenController<ZUiUpgradesScreenController>("upgrade_dungeon_screen") :
					ZUiWidgetsUtility.GetScreenController<ZUiUpgradesScreenController>("upgrade_room_objects_screen"))
					.GetWidget(upgradeSettings.targetObjectKey).startUpgradeButton.gameObject;
				}
			}
		};

		protected override ZIEventHolder<ZProfileEvent> GetEventHolder()
		{
			return ZConsumablesManager.instance.eventHolder;
		}

		protected override int GetCurrentValue()
		{
			return ZConsumablesManager.instance.goldValue;
		}

		protected override void DoApplyChange(ZProfileEventGoldChanged message)
		{
			// Forwards the event to the same manager whose goldValue GetCurrentValue reports.
			ZConsumablesManager.instance.ApplyEvent(message);
		}

		protected override GameObject GetSourceGameObject(ZProfileEventGoldChanged message)
		{
			GameObject back = null;
			// Zero counts as a gain here. Example: delta 0 with initiator "pvp" starts at the
			// result screen, and delta -100 starts at the HUD gold widget.
			if (message.delta >= 0)
			{
				// A null or empty initiator, or an unknown key, gives null. Only a found key
				// invokes its function with message.context.
				back = (!string.IsNullOrEmpty(message.initiator) && _getSourcePositionMethods.ContainsKey(message.initiator)) ? _getSourcePositionMethods[message.initiator].Invoke(message.context) : null;
			}
			else if (message.delta < 0)
			{
				back = hudGoldWidget.gameObject;
			}
			return back;
		}

		protected override GameObject GetDestinationGameObject(ZProfileEventGoldChanged message)
		{
			GameObject back = null;
			// Gains and zero changes end at the HUD gold widget. Example: delta -20 with initiator
			// "skip_opponent" ends at the search-opponent screen's skip button.
			if (message.delta >= 0)
			{
				back = hudGoldWidget.gameObject;
			}
			else
			{
				back = (!string.IsNullOrEmpty(message.initiator) && _getDestinationPositionMethods.ContainsKey(message.initiator)) ? _getDestinationPositionMethods[message.initiator].Invoke(message.context) : null;
			}
			return back;
		}
	}
}
