/*
 * Runs tutorial step 4. It locks the lobby controls, makes sure the lobby screen is shown and
 * plays dialog 6, then unlocks most controls so the player can move between the lobby, PvE map,
 * missions popup and ritual screen. The step ends once the PvE profile progress holds an entry for
 * key 3 and the lobby is shown again. DisableWidgets runs before anything yields and EnableWidgets
 * only after the dialog, so the lobby stays locked for the whole dialog. EnableWidgets also
 * reaches into the other screens through properties that look up their controllers by key on each
 * read.
 */
using System;
using System.Collections;
using System.Linq;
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
    [ZAttTutorialStep( index = 4 )]
    public class ZJobTutorialStep4 : ZJobBaseTutorialStep
    {
        public ZUiLobbyScreenController lobbyScreenController
        {
            // Looked up by the "lobby_screen" key on every read. The other controller properties
            // below work the same way with their own keys.
            get { return GetScreenController<ZUiLobbyScreenController>("lobby_screen"); }
        }

        public ZUiPveMapScreenController pveMapScreenController
        {
            get { return GetScreenController<ZUiPveMapScreenController>("pve_screen"); }
        }

        public ZUiMissionsPopupController missionsPopupController
        {
            // The missions popup controller comes from GetPopupController, not
            // GetScreenController, and only EnableWidgets uses it.
            get { return GetPopupController<ZUiMissionsPopupController>( "missions_popup" ); }
        }

        public ZUiRitualScreenController ritualScreenController
        {
            get { return GetScreenController<ZUiRitualScreenController>( "ritual_screen" ); }
        }

        public ZUiLobbyHudFrameController lobbyHudFrameController
        {
            get { return GetFrameController<ZUiLobbyHudFrameController>( ZUiFrameKey.lobbyHudFrame ); }
        }

        protected override IEnumerator CoExecute()
        {
            // Runs before the first yield, so the lobby is already locked in the same frame the
            // step starts.
            DisableWidgets();

            yield return CoWaitPveLevel();
        }

        private void DisableWidgets()
        {
            // Unlike the other steps, this loop leaves visibility unchanged and only blocks taps.
            foreach ( var x in lobbyScreenController.GetWidgets() )
            {
                x.isInteractable = false;
            }

            lobbyScreenController.raidButton.interactable = false;
            lobbyScreenController.helpButton.interactable = false;
            lobbyScreenController.leagueKingsButton.interactable = false;
            lobbyScreenController.leaguesButton.interactable = false;
            lobbyScreenController.chestMashineLobbyWidget.isInteractable = false;
            lobbyScreenController.GetWidget<ZUiOrbsGeneratorLobbyWidget>().isInteractable = false;
            // The offer, mission and defence widgets are hidden here, and EnableWidgets keeps them
            // hidden.
            lobbyScreenController.GetWidget<ZUiOfferLobbyWidget>().isVisible = false;
            lobbyScreenController.GetWidget<ZUiMissionLobbyWidget>().isVisible = false;
            lobbyScreenController.GetWidget<ZUiDefenceLobbyWidget>().isVisible = false;
            lobbyHudFrameController.gemsWidget.isInteractable = false;
        }

        /// <summary>
        /// Reverses the lock for the lobby widgets and the four lobby buttons, unlocks the gems
        /// widget and the missions popup, and sets the map and ritual controls. It runs once, after
        /// dialog 6 closes.
        /// </summary>
        private void EnableWidgets()
        {
            foreach ( var x in lobbyScreenController.GetWidgets() )
            {
                // Every widget from GetWidgets becomes tappable here, including those that the
                // lines below lock again.
                x.isInteractable = true;
            }

            lobbyScreenController.raidButton.interactable = true;
            lobbyScreenController.helpButton.interactable = true;
            lobbyScreenController.leagueKingsButton.interactable = true;
            lobbyScreenController.leaguesButton.interactable = true;
            // Not everything unlocks here. The chest machine and orbs generator stay locked, and
            // the offer, mission and defence widgets stay hidden. The map's raid button stays off,
            // and ritual slots 0 and 1 stay locked.
            lobbyScreenController.chestMashineLobbyWidget.isInteractable = false;
            lobbyScreenController.GetWidget<ZUiOrbsGeneratorLobbyWidget>().isInteractable = false;
            lobbyScreenController.GetWidget<ZUiOfferLobbyWidget>().isVisible = false;
            lobbyScreenController.GetWidget<ZUiMissionLobbyWidget>().isVisible = false;
            lobbyScreenController.GetWidget<ZUiDefenceLobbyWidget>().isVisible = false;
            // The gems widget, locked in DisableWidgets, is tappable again.
            lobbyHudFrameController.gemsWidget.isInteractable = true;
            missionsPopupController.isInteractable = true;
            // On the map, the raid button is turned off while the back button is turned on.
            pveMapScreenController.raidButton.isInteractable = false;
            pveMapScreenController.backButton.interactable = true;
            // Only levels with 0 to 2 stars can be tapped. Levels with 3 stars or a negative count
            // stay locked: 2 stars unlocks, 3 stars locks.
            Array.ForEach( pveMapScreenController.GetLevelWidgets().ToArray(), x => {
                if ( x.starsCount >= 0 && x.starsCount < 3 )
                {
                    x.isInteractable = true;
                }
                else
                {
                    x.isInteractable = false;
                }
            } );
            // The ritual screen's back and leagues buttons are made usable, so the player can
            // leave that screen.
            ritualScreenController.backButton.interactable = true;
            ritualScreenController.leaguesButton.interactable = true;
            ritualScreenController.GetSlotWidget( 0 ).isInteractable = false;
            ritualScreenController.GetSlotWidget( 1 ).isInteractable = false;
        }

        private IEnumerator CoWaitPveLevel()
        {
            // The lobby is shown only if it is not already up, followed by a one-frame yield
            // before the loading and splash popups are hidden.
            if ( !ZNewGlob<ZUiManager>.instance.IsScreenShown( "lobby_screen" ) )
            {
                ZNewGlob<ZUiManager>.instance.ShowScreen( "lobby_screen" );
                yield return null;
            }
            ZNewGlob<ZUiManager>.instance.TryHidePopup( ZUiPopupKey.loadingPopup );
            ZNewGlob<ZUiManager>.instance.TryHidePopup( ZUiPopupKey.splashPopup );
            yield return new WaitForSeconds( 0.5f );
            // The dialog job sits in _executingJobs only while it runs.
            var jobShowTutorialDialog = new ZJobShowDialog( "tutorial_v2_dialog_6" );
            _executingJobs.Add( jobShowTutorialDialog );
            yield return ScheduleAndWaitJob( jobShowTutorialDialog );
            _executingJobs.Remove( jobShowTutorialDialog );
            // Controls unlock only after dialog 6 closes. After that the player plays freely until
            // the progress check below passes.
            EnableWidgets();
            while ( isExecuting )
            {
                // This polls once per frame until the PvE progress has an entry for key 3, then
                // waits until the lobby screen is shown. The loop also stops once the step is no
                // longer executing.
                if ( ZNewGlob<ZPveManager>.instance.profileData.levelsProgress.ContainsKey( 3 ) )
                {
                    // This wait has no timeout, so if the lobby never shows, the step stays here.
                    yield return new WaitWhile( () => !ZNewGlob<ZUiManager>.instance.IsScreenShown( "lobby_screen" ) );
                    break;
                }
                yield return null;
            }
        }

    }
}
