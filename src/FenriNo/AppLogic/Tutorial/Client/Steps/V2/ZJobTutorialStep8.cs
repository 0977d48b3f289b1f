/*
 * Runs tutorial step 8. It first locks the lobby, then shows a dialog and opens the lobby, PvE map
 * and ritual screens for play until levelsProgress contains level 9. CoExecute chains
 * DisableWidgets, CoStart and CoWaitWin in that order, so controls stay locked until the dialog
 * closes. The controller properties look up their screen, popup or frame on every access and do
 * not cache it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using FenriNo.AppLogic.Dungeon.Client.Ui;
using FenriNo.AppLogic.Mission.Client.Ui;
using FenriNo.AppLogic.Pve.Client;
using FenriNo.AppLogic.Pve.Client.Ui;
using FenriNo.AppLogic.Ritual.Client.Ui;
using FenriNo.Menu.Frames;
using FenriNo.Menu.Jobs;
using FenriNo.Menu.Popups.Tutorial;
using FenriNo.Menu.Screens;
using UnityEngine;
using FenriNo.AppLogic.Offer.Client.Ui;
using FenriNo.AppLogic.Chest.Client.Ui;
using FenriNo.Menu.Widgets.Lobby;
using JalriNor;
using JalriNor.Global;
using JalriNor.Skeleton;
using FenriNo.Menu.Widgets;

namespace FenriNo.AppLogic.Tutorial.Client.Steps.V2
{
    [ZAttTutorialStep(index = 8)]
    public class ZJobTutorialStep8 : ZJobBaseTutorialStep
    {
        public ZUiLobbyScreenController lobbyScreenController => GetScreenController<ZUiLobbyScreenController>("lobby_screen");
        public ZUiPveMapScreenController pveMapScreenController => GetScreenController<ZUiPveMapScreenController>("pve_screen");
        public ZUiMissionsPopupController missionsPopupController => GetPopupController<ZUiMissionsPopupController>("missions_popup");
        public ZUiRitualScreenController ritualScreenController => GetScreenController<ZUiRitualScreenController>("ritual_screen");
        public ZUiLobbyHudFrameController lobbyHudFrameController => GetFrameController<ZUiLobbyHudFrameController>(ZUiFrameKey.lobbyHudFrame);

        protected override IEnumerator CoExecute()
        {
            DisableWidgets();
            yield return CoStart();
            yield return CoWaitWin();
        }

        private void DisableWidgets()
        {
            // Widgets keep their visibility here; only interaction is turned off.
            foreach (var widget in lobbyScreenController.GetWidgets())
            {
                widget.isInteractable = false;
            }
            
            lobbyScreenController.raidButton.interactable = false;
            lobbyScreenController.helpButton.interactable = false;
            lobbyScreenController.leagueKingsButton.interactable = false;
            lobbyScreenController.leaguesButton.interactable = false;
            
            lobbyScreenController.chestMashineLobbyWidget.isInteractable = false;
            lobbyScreenController.GetWidget<ZUiOrbsGeneratorLobbyWidget>().isInteractable = false;
            // The offer, mission and defence widgets are hidden, not just locked.
            lobbyScreenController.GetWidget<ZUiOfferLobbyWidget>().isVisible = false;
            lobbyScreenController.GetWidget<ZUiMissionLobbyWidget>().isVisible = false;
            lobbyScreenController.GetWidget<ZUiDefenceLobbyWidget>().isVisible = false;
            
            lobbyHudFrameController.gemsWidget.isInteractable = false;
        }
        
        private void EnableWidgets()
        {
            // Every lobby widget is first made visible and usable, and the lines below are
            // exceptions applied on top of that.
            foreach (var widget in lobbyScreenController.GetWidgets())
            {
                widget.isVisible = true;
                widget.isInteractable = true;
            }
            
            lobbyScreenController.raidButton.interactable = true;
            lobbyScreenController.helpButton.interactable = true;
            lobbyScreenController.leagueKingsButton.interactable = true;
            lobbyScreenController.leaguesButton.interactable = true;
            
            lobbyScreenController.chestMashineLobbyWidget.isInteractable = false;
            lobbyScreenController.GetWidget<ZUiOrbsGeneratorLobbyWidget>().isInteractable = false;
            // These three widgets are hidden again after the loop above made them visible.
            lobbyScreenController.GetWidget<ZUiOfferLobbyWidget>().isVisible = false;
            lobbyScreenController.GetWidget<ZUiMissionLobbyWidget>().isVisible = false;
            lobbyScreenController.GetWidget<ZUiDefenceLobbyWidget>().isVisible = false;
            
            lobbyHudFrameController.gemsWidget.isInteractable = true;
            missionsPopupController.isInteractable = true;

            pveMapScreenController.raidButton.isInteractable = false;
            pveMapScreenController.backButton.interactable = true;
            
            // Only levels with 0, 1 or 2 stars can be opened. A level with 3 stars, or with a
            // negative star count, stays locked.
            Array.ForEach(pveMapScreenController.GetLevelWidgets().ToArray(), x => 
            {
                if (x.starsCount>=0 && x.starsCount < 3)
                {
                    x.isInteractable = true;
                }
                else
                {
                    x.isInteractable = false;
                }
            });
            
            ritualScreenController.backButton.interactable = true;
            ritualScreenController.leaguesButton.interactable = true;
            // Both ritual slots stay locked while the screen's back and leagues buttons are open.
            ritualScreenController.GetSlotWidget(0).isInteractable = false;
            ritualScreenController.GetSlotWidget(1).isInteractable = false;
            
            // This runs last, so the chest widget ends up interactable together with all its
            // slots, whatever this method set for it earlier.
            var chestMashineLobbyWidget = lobbyScreenController.chestMashineLobbyWidget;
            chestMashineLobbyWidget.isInteractable = true;
            Array.ForEach(chestMashineLobbyWidget.GetSlotWidgets().ToArray(), slot => slot.isInteractable = true);
        }

        private IEnumerator CoStart()
        {
            // The lobby is shown only if needed, and the coroutine waits one frame before the
            // popups are hidden.
            if (!ZNewGlob<ZUiManager>.instance.IsScreenShown("lobby_screen"))
            {
                ZNewGlob<ZUiManager>.instance.ShowScreen("lobby_screen");
                yield return null;
            }
            
            ZNewGlob<ZUiManager>.instance.TryHidePopup(ZUiPopupKey.loadingPopup);
            ZNewGlob<ZUiManager>.instance.TryHidePopup(ZUiPopupKey.splashPopup);
            
            yield return new WaitForSeconds(0.5f);
            
            // The dialog job is kept in _executingJobs only while it runs. Widgets are enabled
            // once it has finished.
            var jobShowTutorialDialog = new ZJobShowDialog("tutorial_v2_dialog_12");
            _executingJobs.Add(jobShowTutorialDialog);
            yield return ScheduleAndWaitJob(jobShowTutorialDialog);
            _executingJobs.Remove(jobShowTutorialDialog);

            EnableWidgets();
        }

        private IEnumerator CoWaitWin()
        {
            // Polls once per frame and ends without waiting further if the step stops executing.
            while (isExecuting)
            {
                // Progress on level 9 ends the step, but only after the lobby screen is shown
                // again.
                if (ZNewGlob<ZPveManager>.instance.profileData.levelsProgress.ContainsKey(9))
                {
                    yield return new WaitWhile(() => !ZNewGlob<ZUiManager>.instance.IsScreenShown("lobby_screen"));
                    yield break;
                }

                yield return null;
            }
        }
    }
}
