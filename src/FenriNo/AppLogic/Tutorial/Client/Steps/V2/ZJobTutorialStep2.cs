/*
 * Plays tutorial step 2 in the lobby. It locks most lobby controls, makes sure the lobby screen is
 * up, fades in, shows the hero and dialog 3, then points at the hero upgrade widget. It waits for
 * a throne tap before playing the throne animation and fading down. CoExecute runs DisableWidgets
 * first and then the two coroutines in sequence, so the throne prompt always finds the lobby
 * shown. Controllers and the widget are looked up through properties on every read. The step
 * shares state with the lobby controller only through its throneClickHandler, which it sets and
 * later clears.
 */
using System.Collections;
using UnityEngine;
using FenriNo.Common.Jobs;
using FenriNo.Menu.Jobs;
using FenriNo.Menu.Screens;
using JalriNor.Skeleton;
using FenriNo.AppLogic.Tutorial.Common;
using FenriNo.AppLogic.Mission.Common;
using FenriNo.AppLogic.Mission.Client.Ui;
using FenriNo.AppLogic.Pve.Client.Ui;
using System.Collections.Generic;
using FenriNo.Common.Messaging;
using FenriNo.AppLogic.Profile.Client;
using FenriNo.Common.Events;
using FenriNo.AppLogic.Tutorial.Common.Logic;
using FenriNo.Menu.Widgets;
using FenriNo.AppLogic.Chest.Client.Ui;
using FenriNo.Menu.Popups.Tutorial;
using JalriNor.Global;
using FenriNo.Menu.Frames;
using FenriNo.AppLogic.Ritual.Common;
using FenriNo.AppLogic.Ritual.Client.Ui;
using FenriNo.AppLogic.Leaderboard.Common;
using FenriNo.AppLogic.Defence.Common;
using FenriNo.AppLogic.Defence.Client.Ui;
using FenriNo.AppLogic.Defence.Client;
using FenriNo.Menu;
using FenriNo.AppLogic.Leaderboard.Client;
using FenriNo.AppLogic.Upgrade.Client.Ui;
using FenriNo.Menu.Widgets.Lobby;
using FenriNo.AppLogic.Shop.Client.Ui;
using FenriNo.AppLogic.Dungeon.Client.Ui;
using FenriNo.AppLogic.Offer.Client.Ui;
using FenriNo.AppLogic.Offer.Client;
using FenriNo.AppLogic.Pvp.Client;
using FenriNo.AppLogic.Pve.Client;

namespace FenriNo.AppLogic.Tutorial.Client.Steps.V2
{
    [ZAttTutorialStep( index = 2 )]
    public class ZJobTutorialStep2 : ZJobBaseTutorialStep
    {
        /// <summary>
        /// Resolved by the "lobby_screen" key each time it is read, rather than stored in a field.
        /// </summary>
        public ZUiLobbyScreenController lobbyScreenController
        {
            get { return GetScreenController<ZUiLobbyScreenController>("lobby_screen"); }
        }

        public ZUiLobbyHudFrameController lobbyHudFrameController
        {
            get { return GetFrameController<ZUiLobbyHudFrameController>( ZUiFrameKey.lobbyHudFrame ); }
        }

        /// <summary>
        /// Each read goes through lobbyScreenController, so it costs two lookups, and CoTakeThrone
        /// reads it several times.
        /// </summary>
        public ZUiHeroUpgradeLobbyWidget heroUpgradeLobbyWidget
        {
            get { return lobbyScreenController.GetWidget<ZUiHeroUpgradeLobbyWidget>(); }
        }

        protected override IEnumerator CoExecute()
        {
            // The lobby is locked before the hero appears. In this step only the hero upgrade
            // widget is unlocked again, and only during the throne prompt.
            DisableWidgets();

            yield return CoAppearHero();

            yield return CoTakeThrone();
        }

        private void DisableWidgets()
        {
            // Every widget returned by GetWidgets ends up visible and untappable. The buttons and
            // the named widgets below are then set one by one.
            foreach ( var x in lobbyScreenController.GetWidgets() )
            {
                x.isVisible = true;
                x.isInteractable = false;
            }
            lobbyScreenController.raidButton.interactable = false;
            lobbyScreenController.helpButton.interactable = false;
            lobbyScreenController.leagueKingsButton.interactable = false;
            lobbyScreenController.leaguesButton.interactable = false;
            lobbyScreenController.GetWidget<ZUiOrbsGeneratorLobbyWidget>().isInteractable = false;
            // This must come after the loop, which makes every widget visible. The offer, mission
            // and defence widgets stay hidden for this step.
            lobbyScreenController.GetWidget<ZUiOfferLobbyWidget>().isVisible = false;
            lobbyScreenController.GetWidget<ZUiMissionLobbyWidget>().isVisible = false;
            lobbyScreenController.GetWidget<ZUiDefenceLobbyWidget>().isVisible = false;
            lobbyScreenController.chestMashineLobbyWidget.isInteractable = false;
            lobbyHudFrameController.gemsWidget.isInteractable = false;
        }

        private IEnumerator CoAppearHero()
        {
            // The lobby is shown only when it is not already up, and then one frame is yielded
            // before the popups are hidden. When it is already shown, no frame is skipped.
            if ( !ZNewGlob<ZUiManager>.instance.IsScreenShown( "lobby_screen" ) )
            {
                ZNewGlob<ZUiManager>.instance.ShowScreen( "lobby_screen" );
                yield return null;
            }
            // Both popups are hidden with the Try variant, so the step continues whether or not
            // they are open.
            ZNewGlob<ZUiManager>.instance.TryHidePopup( ZUiPopupKey.loadingPopup );
            ZNewGlob<ZUiManager>.instance.TryHidePopup( ZUiPopupKey.splashPopup );
            // The sequence is fixed: fade up, a half-second pause, the hero appears, then dialog
            // 3. The throne prompt starts only after that dialog closes.
            yield return lobbyScreenController.FadeUp();
            yield return new WaitForSeconds( 0.5f );
            yield return lobbyScreenController.AppearHero();
            // The dialog job is kept in _executingJobs only while it runs and is removed once it
            // has finished.
            var jobShowTutorialDialog = new ZJobShowDialog( "tutorial_v2_dialog_3" );
            _executingJobs.Add( jobShowTutorialDialog );
            yield return ScheduleAndWaitJob( jobShowTutorialDialog );
            _executingJobs.Remove( jobShowTutorialDialog );
        }

        private IEnumerator CoTakeThrone()
        {
            bool throneClicked = false;
            // The handler is set before the widget becomes tappable, so a tap cannot come before
            // there is something to record it. The lambda writes the local flag that the wait
            // below reads.
            lobbyScreenController.throneClickHandler = () => throneClicked = true;
            // While the arrow and tooltip point at it, the hero upgrade widget is the only lobby
            // widget made tappable.
            heroUpgradeLobbyWidget.isInteractable = true;
            var heroUpgradeRectTransform = heroUpgradeLobbyWidget.GetComponent<RectTransform>();
            ZNewGlob<ZUiTutorialArrow>.instance.Show( heroUpgradeRectTransform, 30 );
            ZNewGlob<ZUiManager>.instance.ShowPopup( ZUiPopupKey.tutorialTooltipPopup, "tooltip_1" );
            // Polled once per frame with no timeout, so the step stays here until the throne
            // handler runs.
            yield return new WaitWhile( () => !throneClicked );
            // This is locked again right after the tap, so the throne can't be tapped again while
            // TakeThrone plays.
            heroUpgradeLobbyWidget.isInteractable = false;
            heroUpgradeLobbyWidget.SetHeroVisibilty( true );
            ZNewGlob<ZUiManager>.instance.TryHidePopup( ZUiPopupKey.tutorialTooltipPopup );
            ZNewGlob<ZUiTutorialArrow>.instance.TryHide();
            yield return lobbyScreenController.TakeThrone();
            yield return lobbyScreenController.FadeDown();
            // Cleared only after TakeThrone and FadeDown finish, so later throne taps no longer
            // reach this step's flag.
            lobbyScreenController.throneClickHandler = null;
            heroUpgradeLobbyWidget.isInteractable = false;           
        }
    }
}
