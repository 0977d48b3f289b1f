/*
 * Tutorial step 18 freezes most lobby controls, shows one tutorial dialog over the lobby, then
 * opens up controls across the lobby, the HUD gems widget, the missions popup and the PVE map.
 * CoExecute runs these three parts in that fixed order, so nothing is unlocked until the dialog
 * job has finished. Each controller is fetched through a property that looks it up by key on every
 * access, so the methods act on whatever controller the lookup returns at that moment. The dialog
 * first waits for the lobby screen to be up and for all popups to close.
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
    [ZAttTutorialStep(index = 18)]
    public class ZJobTutorialStep18 : ZJobBaseTutorialStep
    {
        /// <summary>
        /// Not cached: each read calls GetScreenController with the "lobby_screen" key again.
        /// </summary>
        public ZUiLobbyScreenController lobbyScreenController
        {
            get { return GetScreenController<ZUiLobbyScreenController>( "lobby_screen" ); }
        }

        public ZUiLobbyHudFrameController lobbyHudFrameController
        {
            get { return GetFrameController<ZUiLobbyHudFrameController>( ZUiFrameKey.lobbyHudFrame ); }
        }

        public ZUiPveMapScreenController pveMapScreenController
        {
            get { return GetScreenController<ZUiPveMapScreenController>( "pve_screen" ); }
        }

        public ZUiMissionsPopupController missionsPopupController
        {
            get { return GetPopupController<ZUiMissionsPopupController>( "missions_popup" ); }
        }

        protected override IEnumerator CoExecute()
        {
            DisableWidgets();

            yield return CoShowDialog();

            EnableWidgets();
        }

        /// <summary>
        /// The loop first forces every lobby widget visible but inert. The offer widget is hidden
        /// only afterwards, so moving that line above the loop would let the loop make it visible
        /// again.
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
            lobbyScreenController.GetWidget<ZUiOfferLobbyWidget>().isVisible = false;
            lobbyHudFrameController.gemsWidget.isInteractable = false;
            var chestLobbyController = lobbyScreenController.chestMashineLobbyWidget;
            chestLobbyController.isInteractable = false;
            // The slots are copied to an array and each one is locked, in addition to the chest
            // widget itself.
            Array.ForEach( chestLobbyController.GetSlotWidgets().ToArray(), slot => slot.isInteractable = false );
        }

        /// <summary>
        /// Only interactability is changed here, so the offer widget hidden by DisableWidgets stays
        /// hidden. The missions popup and PVE map controls are set even though DisableWidgets never
        /// locked them.
        /// </summary>
        private void EnableWidgets()
        {
            foreach ( var x in lobbyScreenController.GetWidgets() )
            {
                x.isInteractable = true;
            }

            lobbyScreenController.raidButton.interactable = true;
            lobbyScreenController.helpButton.interactable = true;
            lobbyScreenController.leagueKingsButton.interactable = true;
            lobbyScreenController.leaguesButton.interactable = true;
            lobbyScreenController.chestMashineLobbyWidget.isInteractable = true;
            lobbyHudFrameController.gemsWidget.isInteractable = true;
            missionsPopupController.isInteractable = true;
            Array.ForEach( missionsPopupController.GetWidgets().ToArray(), x => x.isInteractable = true );
            pveMapScreenController.raidButton.isInteractable = true;
            pveMapScreenController.backButton.interactable = true;
            Array.ForEach( pveMapScreenController.GetLevelWidgets().ToArray(), x => {
                      // Levels with 0 to 2 stars become clickable, and a level with 3 stars or a
                      // negative count is locked; for example, stars 3, 1, 0 give locked, open,
                      // open.
                      if ( x.starsCount >= 0 && x.starsCount < 3 )
                      {
                          x.isInteractable = true;
                      }
                      else
                      {
                          x.isInteractable = false;
                      }
                  } );
            var chestLobbyController = lobbyScreenController.chestMashineLobbyWidget;
            chestLobbyController.isInteractable = true;
            Array.ForEach( chestLobbyController.GetSlotWidgets().ToArray(), slot => slot.isInteractable = true );
        }

        private IEnumerator CoShowDialog()
        {
            if ( !ZNewGlob<ZUiManager>.instance.IsScreenShown( "lobby_screen" ) )
            {
                ZNewGlob<ZUiManager>.instance.ShowScreen( "lobby_screen" );
                // Yields one frame after ShowScreen before the popups are touched; this is skipped
                // when the lobby is already shown.
                yield return null;
            }
            ZNewGlob<ZUiManager>.instance.TryHidePopup( ZUiPopupKey.loadingPopup );
            ZNewGlob<ZUiManager>.instance.TryHidePopup( ZUiPopupKey.splashPopup );
            // Waits until no popup of any kind is shown, not just the two hidden above, then
            // pauses half a second before the dialog.
            yield return new WaitWhile( () => ZNewGlob<ZUiManager>.instance.isPopupShown );
            yield return new WaitForSeconds( 0.5f );
            var jobShowTutorialDialog = new ZJobShowDialog( "tutorial_v2_dialog_32" );
            // The dialog job stays in _executingJobs only while it is awaited and is removed once
            // it completes.
            _executingJobs.Add( jobShowTutorialDialog );
            yield return ScheduleAndWaitJob( jobShowTutorialDialog );
            _executingJobs.Remove( jobShowTutorialDialog );
        }
    }
}
