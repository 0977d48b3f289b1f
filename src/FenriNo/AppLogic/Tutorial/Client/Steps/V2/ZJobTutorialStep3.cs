/*
 * Tutorial step 3 leads the player from the lobby to the first PVE level that lacks three stars,
 * then waits for level 2 to unlock. Controls are locked first, then a tutorial arrow and dialogs
 * walk the player through the raid button and a level widget, unlocking each control as the arrow
 * points at it. The PVE map controls and the levels that were open are restored once a level is
 * entered. The brakeInDungeonScreenController back button stays locked until the unlock-event loop
 * ends. Controllers are looked up by key on every property access.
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
using FenriNo.AppLogic.Pve.Common.Profile;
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
    [ZAttTutorialStep( index = 3 )]
    public class ZJobTutorialStep3 : ZJobBaseTutorialStep
    {
        public ZUiLobbyScreenController lobbyScreenController
        {
            get { return GetScreenController<ZUiLobbyScreenController>("lobby_screen"); }
        }

        public ZUiPveMapScreenController pveMapScreenController
        {
            get { return GetScreenController<ZUiPveMapScreenController>("pve_screen"); }
        }

        public ZUiBrakeInDungeonScreenController brakeInDungeonScreenController
        {
            get { return GetScreenController<ZUiBrakeInDungeonScreenController>("brake_in_dungeon_screen"); }
        }

        public ZUiRitualScreenController ritualScreenController
        {
            get { return GetScreenController<ZUiRitualScreenController>( "ritual_screen" ); }
        }

        public ZUiLobbyHudFrameController lobbyHudFrameController
        {
            get { return GetFrameController<ZUiLobbyHudFrameController>( ZUiFrameKey.lobbyHudFrame ); }
        }

        private bool _chestGenerated;

        /// <summary>
        /// No unlock pass follows. CoShowPveLevel restores only the PVE and dungeon controls it
        /// changes, and the lobby widgets locked by DisableWidgets are left as they are.
        /// </summary>
        protected override IEnumerator CoExecute()
        {
            DisableWidgets();

            yield return CoShowPveLevel();
        }

        /// <summary>
        /// Locks every lobby widget while keeping it visible, then hides the offer, mission and
        /// defence widgets. Those hides must come after the loop, which would otherwise make them
        /// visible again.
        /// </summary>
        private void DisableWidgets()
        {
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
            lobbyScreenController.GetWidget<ZUiOfferLobbyWidget>().isVisible = false;
            lobbyScreenController.GetWidget<ZUiMissionLobbyWidget>().isVisible = false;
            lobbyScreenController.GetWidget<ZUiDefenceLobbyWidget>().isVisible = false;
            lobbyScreenController.chestMashineLobbyWidget.isInteractable = false;
            lobbyHudFrameController.gemsWidget.isInteractable = false;
            // On the ritual screen the back and leagues buttons are enabled while the first two
            // slots are locked.
            ritualScreenController.backButton.interactable = true;
            ritualScreenController.leaguesButton.interactable = true;
            ritualScreenController.GetSlotWidget( 0 ).isInteractable = false;
            ritualScreenController.GetSlotWidget( 1 ).isInteractable = false;
        }

        private IEnumerator CoShowPveLevel()
        {
            if ( !ZNewGlob<ZUiManager>.instance.IsScreenShown( "lobby_screen" ) )
            {
                ZNewGlob<ZUiManager>.instance.ShowScreen( "lobby_screen" );
                yield return null;
            }
            ZNewGlob<ZUiManager>.instance.TryHidePopup( ZUiPopupKey.loadingPopup );
            ZNewGlob<ZUiManager>.instance.TryHidePopup( ZUiPopupKey.splashPopup );
            yield return new WaitForSeconds( 0.5f );
            var jobShowTutorialDialog = new ZJobShowDialog( "tutorial_v2_dialog_4" );
            _executingJobs.Add( jobShowTutorialDialog );
            yield return ScheduleAndWaitJob( jobShowTutorialDialog );
            _executingJobs.Remove( jobShowTutorialDialog );
            // The arrow points at the raid button, which is unlocked right here, after the first
            // dialog closes.
            ZNewGlob<ZUiTutorialArrow>.instance.Show( lobbyScreenController.raidButton.GetComponent<RectTransform>() );
            lobbyScreenController.raidButton.interactable = true;
            // There are two waits: first until the lobby is no longer shown, which hides the
            // arrow, then until the PVE screen is shown, because the lobby can go away before the
            // PVE screen appears.
            yield return new WaitWhile( () => ZNewGlob<ZUiManager>.instance.IsScreenShown( "lobby_screen" ) );
            ZNewGlob<ZUiTutorialArrow>.instance.TryHide();
            yield return new WaitWhile( () => !ZNewGlob<ZUiManager>.instance.IsScreenShown( "pve_screen" ) );
            pveMapScreenController.raidButton.isInteractable = false;
            pveMapScreenController.backButton.interactable = false;
            pveMapScreenController.homeWidget.isInteractable = false;
            yield return new WaitForSeconds( 0.5f );
            jobShowTutorialDialog = new ZJobShowDialog( "tutorial_v2_dialog_5" );
            _executingJobs.Add( jobShowTutorialDialog );
            yield return ScheduleAndWaitJob( jobShowTutorialDialog );
            _executingJobs.Remove( jobShowTutorialDialog );
            // Remembers which levels were clickable before locking them, so only those are
            // re-enabled later; levels that were already locked stay locked.
            var levels = pveMapScreenController.GetLevelWidgets()
                    .Where( x => x.isInteractable )
                    .ToArray();
            Array.ForEach( levels, level => level.isInteractable = false );
            // Picks the first widget, in GetLevelWidgets order, whose starsCount is not 3; for
            // example, stars 3, 3, 1, 0 select the third. It is enabled even if it was not among
            // the saved levels, and it stays enabled afterwards.
            var levelWidget = pveMapScreenController.GetLevelWidgets()
                    .FirstOrDefault( x => x.starsCount != 3 );
            if ( levelWidget != null )
            {
                ZNewGlob<ZUiTutorialArrow>.instance.Show( levelWidget.GetComponent<RectTransform>() );
                levelWidget.isInteractable = true;
                // Ends as soon as a popup opens or the PVE screen is left, whichever comes first.
                yield return new WaitWhile( () => ZNewGlob<ZUiManager>.instance.IsScreenShown( "pve_screen" ) &&
                                                  !ZNewGlob<ZUiManager>.instance.isPopupShown );
                ZNewGlob<ZUiTutorialArrow>.instance.TryHide();
            }
            else
            {
                // Reached when there are no level widgets or all of them have exactly 3 stars; the
                // coroutine then ends with this exception.
                throw new ArgumentNullException( "levelWidget", "Cannot find first pve level" );
            }
            pveMapScreenController.raidButton.isInteractable = true;
            pveMapScreenController.backButton.interactable = true;
            pveMapScreenController.homeWidget.isInteractable = true;
            brakeInDungeonScreenController.backButton.interactable = false;
            Array.ForEach( levels, level => level.isInteractable = true );
            // Each pass waits for one ZProfileEventPveLevelUnlocked on the "appLogic" bus. Answers
            // without a message, or for any level other than 2, are ignored, and the loop waits
            // again while isExecuting stays true.
            while ( isExecuting )
            {
                var job = new ZJobWaitEvent<ZProfileEventPveLevelUnlocked>( ZEventBus.GetBus( "appLogic" ) );
                _executingJobs.Add( job );
                yield return ScheduleAndWaitJob( job );
                _executingJobs.Remove( job );
                if ( job.ans != null && job.ans.message != null )
                {
                    if ( job.ans.message.unlockdeLevel == 2 )
                    {
                        // After level 2 unlocks, the loop ends only once the lobby screen is shown
                        // again.
                        yield return new WaitWhile( () => !ZNewGlob<ZUiManager>.instance.IsScreenShown( "lobby_screen" ) );
                        break;
                    }
                }
            }
            // Runs after the loop ends either way, whether through the break or because
            // isExecuting turned false.
            brakeInDungeonScreenController.backButton.interactable = true;          
        }
    }
}
