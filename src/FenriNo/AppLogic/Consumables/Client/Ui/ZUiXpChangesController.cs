/*
 * Drives XP-change animations by filling in the hooks of the generic consumables changes
 * controller for ZProfileEventXpChanged. ZProgressManager supplies the events and the current
 * value and applies each change. Unlike keys, XP has no spend direction: the animation always ends
 * at the xp widget inside the HUD level widget, and only the source depends on the message
 * initiator. Applying a change first updates the displayed level, then passes the event to the
 * manager.
 */
using FenriNo.Skeleton.Events;
using FenriNo.AppLogic.Profile.Common;
using FenriNo.AppLogic.Consumables.Common.Profile;
using FenriNo.Menu.Widgets.Hud;
using FenriNo.Menu.Frames;
using System.Collections.Generic;
using UnityEngine;
using FenriNo.Menu.Utils;
using FenriNo.AppLogic.League.Client.Ui;
using FenriNo.AppLogic.Mission.Client.Ui;
using FenriNo.AppLogic.Offer.Client.Ui;
using FenriNo.AppLogic.Progress.Client;
using FenriNo.AppLogic.Progress.Common;
using FenriNo.AppLogic.Shop.Client.Ui;
using FenriNo.Menu.Popups;
using FenriNo.Menu.Screens;
using FenriNo.Profile.Events;

namespace FenriNo.AppLogic.Consumables.Client.Ui
{
    /// <summary>
    /// Represents a UI component that handles xp changes notifications event and animates the level widget
    /// in hud.
    /// </summary>
    public class ZUiXpChangesController : ZUiConsumablesChangesController<ZProfileEventXpChanged>
    {
        /// <summary>
        /// Gets level widget.
        /// </summary>
        private ZUiLevelWidget _hudLevelWidget;
        /// <summary>
        /// Resolved lazily from the lobby HUD frame and cached. Under Unity's equality a destroyed
        /// widget compares equal to null, so it is fetched again on the next access.
        /// </summary>
        public ZUiLevelWidget hudLevelWidget
        {
            get
            {
                if (_hudLevelWidget == null)
                {
                    ZUiLobbyHudFrameController hudFrame = ZUiWidgetsUtility.GetFrameController<ZUiLobbyHudFrameController>(ZUiFrameKey.lobbyHudFrame);

                    _hudLevelWidget = hudFrame.levelWidget;
                }

                return _hudLevelWidget;
            }
        }

        /// <summary>
        /// Gets the allow indirect positions to change animation positions.
        /// </summary>
        private Dictionary<string, System.Func<Dictionary<string, string>, GameObject>> _getSourcePositionMethods = new Dictionary<string, System.Func<Dictionary<string, string>, GameObject>>()
        {
            { "dhud", (context) => { return JalriNor.Skeleton.ZNewGlob<ZUiConsumablesChangesController<ZProfileEventXpChanged>>.instance.gameObject; } },
            { "mission", (context) => {
                // Mission gains need an integer "mission_index" in the context; a missing key or
                // non-numeric text makes the lookup throw.
                int missionIndex = int.Parse(context["mission_index"]);
                return ZUiWidgetsUtility.GetPopupController<ZUiMissionsPopupController>("missions_popup").GetWidget(missionIndex).claimButton.gameObject;
            }},
            { "offer", (context) => { return ZUiWidgetsUtility.GetPopupController<ZUiOfferPopupController>(ZUiPopupKey.offerPopup).acceptButton.button.gameObject; } },
            { "chest", (context) => { return ZUiWidgetsUtility.GetScreenController<ZUiLobbyScreenController>("lobby_screen").chestMashineLobbyWidget.content.gameObject; } },
            { "league", (context) => { return ZUiWidgetsUtility.GetPopupController<ZUiLeagueFinishPopupController>(ZUiPopupKey.leagueFinishPopup).claimButton.gameObject; } },
            { "shop", (context) => {
                // Matches the first shop item whose discount price value or normal price value
                // equals "product_alias".
                string productAlias = context["product_alias"];
                return ZUiWidgetsUtility.GetPopupController<ZUiShopPopupController>(ZUiPopupKey.shopPopup).GetShopItemWidget(widget =>
                        widget.settings.discontPriceValue == productAlias ||
                        widget.settings.normalPriceValue == productAlias)
                        .content;
             }},

            { "pvp", (context) => { return ZUiWidgetsUtility.GetScreenController<ZUiResultScreenController>("result_screen").gameObject; } },
            { "pve", (context) => { return ZUiWidgetsUtility.GetScreenController<ZUiResultScreenController>("result_screen").gameObject; } },
        };

        protected override ZIEventHolder<ZProfileEvent> GetEventHolder()
        {
            // The base class reads its events from the progress manager's holder.
            ZProgressManager manager = JalriNor.Skeleton.ZNewGlob<ZProgressManager>.instance;
            return manager.eventHolder;
        }

        protected override int GetCurrentValue()
        {
            ZProgressManager manager = JalriNor.Skeleton.ZNewGlob<ZProgressManager>.instance;
            // Reports the current XP amount, not the level.
            return manager.currentXp;
        }

        protected override void DoApplyChange(ZProfileEventXpChanged message)
        {
            // Sets the HUD level number from the message before the manager applies the event.
            hudLevelWidget.value = message.currentLevel;

            ZProgressManager manager = JalriNor.Skeleton.ZNewGlob<ZProgressManager>.instance;
            manager.ApplyEvent(message);
        }

        protected override GameObject GetSourceGameObject(ZProfileEventXpChanged message)
        {
            // An empty, null or unknown initiator gives a null source. Both pvp and pve start at
            // the result screen object.
            return !string.IsNullOrEmpty(message.initiator) &&
                    _getSourcePositionMethods.ContainsKey(message.initiator)
                    ? _getSourcePositionMethods[message.initiator](message.context)
                    : null;
        }

        protected override GameObject GetDestinationGameObject(ZProfileEventXpChanged message)
        {
            // The destination does not depend on the message.
            return hudLevelWidget.xpWidget.gameObject;
        }
    }
}
