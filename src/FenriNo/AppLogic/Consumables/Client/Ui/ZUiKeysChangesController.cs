/*
 * Drives keys-change animations for the lobby HUD by filling in the hooks of the generic
 * consumables changes controller for ZProfileEventKeysChanged. It reads the event source and the
 * current value from the ZConsumablesManager singleton, and hands applied events to that same
 * manager. For each event the sign of delta sets the direction. A gain flies from a GameObject
 * looked up by the message initiator to the HUD keys widget. A spend flies from that widget to a
 * GameObject looked up the same way. Initiators missing from the lookup tables give a null
 * endpoint, and three initiators are reported to the base class as postponed.
 */
using System.Collections.Generic;

using UnityEngine;

using FenriNo.Skeleton.Events;
using FenriNo.AppLogic.Profile.Common;
using FenriNo.AppLogic.Consumables.Common.Profile;
using FenriNo.Menu.Frames;
using FenriNo.Menu.Screens;
using FenriNo.Menu.Popups;
using FenriNo.Menu.Utils;
using FenriNo.Menu.Widgets.Hud;
using FenriNo.AppLogic.League.Client.Ui;
using FenriNo.AppLogic.Mission.Client.Ui;
using FenriNo.AppLogic.Offer.Client.Ui;
using FenriNo.AppLogic.Mission.Common.Profile;
using FenriNo.AppLogic.Shop.Client.Ui;

namespace FenriNo.AppLogic.Consumables.Client.Ui
{
    /// <summary>
    /// Represents a UI component that handles keys changes notifications event and animates the keys bar widget
    /// in hud.
    /// </summary>
    public class ZUiKeysChangesController : ZUiConsumablesChangesController<ZProfileEventKeysChanged>
    {
        /// <summary>
        /// Gets keys widget.
        /// </summary>
        private ZUiKeysWidget _hudKeysWidget;
        /// <summary>
        /// Resolved lazily from the lobby HUD frame on first use and then cached. Unity's
        /// overloaded null check makes a destroyed widget compare equal to null, so it is looked up
        /// again on the next access.
        /// </summary>
        public ZUiKeysWidget hudKeysWidget
        {
            get
            {
                if (_hudKeysWidget == null)
                {
                    ZUiLobbyHudFrameController hudFrame = ZUiWidgetsUtility.GetFrameController<ZUiLobbyHudFrameController>(ZUiFrameKey.lobbyHudFrame);

                    _hudKeysWidget = hudFrame.keysWidget;
                }

                return _hudKeysWidget;
            }
        }

        /// <summary>
        /// Gets the allow indirect positions to change animation positions.
        /// </summary>
        private Dictionary<string, System.Func<Dictionary<string, string>, GameObject>> _getSourcePositionMethods = new Dictionary<string, System.Func<Dictionary<string, string>, GameObject>>()
        {
            { "dhud", (context) => { return JalriNor.Skeleton.ZNewGlob<ZUiConsumablesChangesController<ZProfileEventKeysChanged>>.instance.gameObject; } },
            { "mission", (context) => {
                // Each entry maps an initiator to a lookup that receives the message context. This
                // one needs a "mission_index" entry; a missing key makes the dictionary indexer
                // throw, and non-integer text makes int.Parse throw.
                int missionIndex = int.Parse(context["mission_index"]);
                // Lookups run when the lambda is invoked for an event, not when the table is
                // built, so the popup or screen is resolved at that moment.
                return ZUiWidgetsUtility.GetPopupController<ZUiMissionsPopupController>("missions_popup").GetWidget(missionIndex).claimButton.gameObject;
            }},
            { "offer", (context) => { return ZUiWidgetsUtility.GetPopupController<ZUiOfferPopupController>(ZUiPopupKey.offerPopup).acceptButton.button.gameObject; } },
            { "chest", (context) => { return ZUiWidgetsUtility.GetScreenController<ZUiLobbyScreenController>("lobby_screen").chestMashineLobbyWidget.content.gameObject; } },
            { "league", (context) => { return ZUiWidgetsUtility.GetPopupController<ZUiLeagueFinishPopupController>(ZUiPopupKey.leagueFinishPopup).claimButton.gameObject; } },
            { "level_up", (context) => { return ZUiWidgetsUtility.GetPopupController<ZUiLevelUpPopupController>(ZUiPopupKey.levelUpPopup).claimButton.gameObject; } },
            { "shop", (context) => {
                // Shop gains start at the first shop item widget whose discount price value or
                // normal price value equals the "product_alias" context entry; the match is on
                // those price fields.
                string productAlias = context["product_alias"];
                return ZUiWidgetsUtility.GetPopupController<ZUiShopPopupController>(ZUiPopupKey.shopPopup).GetShopItemWidget(widget =>
                        widget.settings.discontPriceValue == productAlias ||
                        widget.settings.normalPriceValue == productAlias)
                        .content;
             }},

            { "pvp", (context) => { return ZUiWidgetsUtility.GetScreenController<ZUiLobbyScreenController>("lobby_screen").raidButton.gameObject; } },
            { "pve", (context) => { return ZUiWidgetsUtility.GetScreenController<ZUiLobbyScreenController>("lobby_screen").raidButton.gameObject; } },
            { "time", (context) => { return null; } },
            { "watch_ads", (context) => { return ZUiWidgetsUtility.GetPopupController<ZUiNotEnoughKeysPopupController>("not_enough_keys_popup").watchAdButton.gameObject; } },
            { "buy_for_gems", (context) => { return ZUiWidgetsUtility.GetPopupController<ZUiNotEnoughKeysPopupController>("not_enough_keys_popup").refillButton.gameObject; } },
        };

        /// <summary>
        /// Gets the posible positions to change animation positions.
        /// </summary>
        private Dictionary<string, System.Func<Dictionary<string, string>, GameObject>> _getDestinationPositionMethods = new Dictionary<string, System.Func<Dictionary<string, string>, GameObject>>()
        {
            { "dhud", (context) => { return JalriNor.Skeleton.ZNewGlob<ZUiConsumablesChangesController<ZProfileEventKeysChanged>>.instance.gameObject; } },

            { "pvp", (context) => {
                // Spends for pvp and pve both fly to the door widget chosen by "door_index" on the
                // dungeon screen, so both need that context key.
                int doorIndex = int.Parse(context["door_index"]);
                return ZUiWidgetsUtility.GetScreenController<ZUiBrakeInDungeonScreenController>("brake_in_dungeon_screen").GetDoorWidget(doorIndex).gameObject;
            }},
            { "pve", (context) => {
                int doorIndex = int.Parse(context["door_index"]);
                return ZUiWidgetsUtility.GetScreenController<ZUiBrakeInDungeonScreenController>("brake_in_dungeon_screen").GetDoorWidget(doorIndex).gameObject;
            }},
        };

        /// <summary>
        /// Gets the event holder.
        /// </summary>
        protected override ZIEventHolder<ZProfileEvent> GetEventHolder()
        {
            // The base class takes its events from the holder returned here, which belongs to the
            // consumables manager.
            ZConsumablesManager manager = JalriNor.Skeleton.ZNewGlob<ZConsumablesManager>.instance;
            return manager.eventHolder;
        }
        
        /// <summary>
        /// Gets the current keys value in player's profile.
        /// </summary>
        protected override int GetCurrentValue()
        {
            // Read fresh from the manager on each call; this controller keeps no count of its own.
            ZConsumablesManager manager = JalriNor.Skeleton.ZNewGlob<ZConsumablesManager>.instance;
            return manager.currentKeys;
        }
        
        /// <summary>
        /// Does applies events the profile.
        /// </summary>
        /// <param name="message">Event message.</param>
        protected override void DoApplyChange(ZProfileEventKeysChanged message)
        {
            // The manager applies the change to its keys state; this class only forwards the
            // event.
            ZConsumablesManager manager = JalriNor.Skeleton.ZNewGlob<ZConsumablesManager>.instance;
            manager.ApplyEvent(message);
        }
        
        /// <summary>
        /// Gets animation source transform.
        /// </summary>
        protected override GameObject GetSourceGameObject(ZProfileEventKeysChanged message)
        {
            GameObject obj = null;
            // Zero counts as a gain. For example, delta +3 with initiator "mission" and
            // mission_index "1" flies from that mission's claim button to the HUD. Delta -1 from
            // "pvp" flies from the HUD to the chosen door.
            if (message.delta >= 0)
            {
                // An empty, null or unknown initiator gives no source. "time" is a known key that
                // also returns null.
                obj = !string.IsNullOrEmpty(message.initiator) &&
                        _getSourcePositionMethods.ContainsKey(message.initiator)
                        ? _getSourcePositionMethods[message.initiator](message.context)
                        : null;
            }
            else
            {
                // For spends the HUD widget is the source whatever the initiator.
                obj = hudKeysWidget.gameObject;
            }

            return obj;
        }
        
        /// <summary>
        /// Gets animation destination transform.
        /// </summary>
        protected override GameObject GetDestinationGameObject(ZProfileEventKeysChanged message)
        {
            GameObject obj = null;
            if (message.delta >= 0)
            {
                obj = hudKeysWidget.gameObject;
            }
            else
            {
                // Only "dhud", "pvp" and "pve" have destinations, so spends from any other
                // initiator get a null destination.
                obj = !string.IsNullOrEmpty(message.initiator) &&
                        _getDestinationPositionMethods.ContainsKey(message.initiator)
                        ? _getDestinationPositionMethods[message.initiator](message.context)
                        : null;
            }

            return obj;
        }

        /// <summary>
        /// Gets postponed messages initiators.
        /// </summary>
        protected override IEnumerable<string> GetPostponedInitiatorNames()
        {
            // A new list is built on each call. These are the initiators whose events the base
            // class handles as postponed.
            return new List<string>() { "chest", "league", "level_up" };
        }
    }
}
