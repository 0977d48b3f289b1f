/*
 * Runs tutorial step 9, which introduces missions. It locks the lobby, shows two dialogs and
 * points an arrow first at the lobby mission widget and then at the first mission's help button.
 * CoShowMissions waits on UI state between stages and opens each control only after the previous
 * dialog closes. The popup's widgets are locked during the second dialog and all unlocked once the
 * popup has closed.
 */
using System;
using System.Collections;
using System.Linq;
using UnityEngine;
using FenriNo.AppLogic.Dungeon.Client.Ui;
using FenriNo.AppLogic.Mission.Client.Ui;
using FenriNo.AppLogic.Pve.Client;
using FenriNo.AppLogic.Pve.Client.Ui;
using FenriNo.AppLogic.Offer.Client.Ui;
using FenriNo.Menu.Frames;
using FenriNo.Menu.Jobs;
using FenriNo.Menu.Popups.Tutorial;
using FenriNo.Menu.Screens;
using FenriNo.Menu.Widgets;
using FenriNo.Menu.Widgets.Lobby;
using FenriNo.AppLogic.Chest.Client.Ui;
using JalriNor;
using JalriNor.Global;
using JalriNor.Skeleton;

namespace FenriNo.AppLogic.Tutorial.Client.Steps.V2
{
    [ZAttTutorialStep(index = 9)]
    public class ZJobTutorialStep9 : ZJobBaseTutorialStep
    {
        public ZUiLobbyScreenController lobbyScreenController => GetScreenController<ZUiLobbyScreenController>("lobby_screen");
        public ZUiMissionsPopupController missionsPopupController => GetPopupController<ZUiMissionsPopupController>("missions_popup");
        public ZUiLobbyHudFrameController lobbyHudFrameController => GetFrameController<ZUiLobbyHudFrameController>(ZUiFrameKey.lobbyHudFrame);
        
        public ZUiMissionLobbyWidget missionLobbyWidget => lobbyScreenController.GetWidget<ZUiMissionLobbyWidget>();
        
        protected override IEnumerator CoExecute()
        {
            DisableWidgets();
            yield return CoShowMissions();
        }
        
        private void DisableWidgets()
        {
            // Unlike step 8, every widget here is forced visible before being locked.
            foreach (var widget in lobbyScreenController.GetWidgets())
            {
                widget.isVisible = true;
                widget.isInteractable = false;
            }

            lobbyScreenController.raidButton.interactable = false;
            lobbyScreenController.helpButton.interactable = false;
            lobbyScreenController.leagueKingsButton.interactable = false;
            lobbyScreenController.leaguesButton.interactable = false;

            lobbyScreenController.chestMashineLobbyWidget.isInteractable = false;
            lobbyScreenController.GetWidget<ZUiOrbsGeneratorLobbyWidget>().isInteractable = false;
            lobbyScreenController.GetWidget<ZUiOfferLobbyWidget>().isVisible = false;
            lobbyScreenController.GetWidget<ZUiMissionLobbyWidget>().isVisible = false;
            lobbyScreenController.GetWidget<ZUiDefenceLobbyWidget>().isVisible = false;

            lobbyHudFrameController.gemsWidget.isInteractable = false;
            
            // The chest widget and each of its slots are locked as well.
            var chestMashineLobbyWidget = lobbyScreenController.chestMashineLobbyWidget;
            chestMashineLobbyWidget.isInteractable = false;
            Array.ForEach(chestMashineLobbyWidget.GetSlotWidgets().ToArray(), slot => slot.isInteractable = false);
        }

        private IEnumerator CoShowMissions()
        {
            // The lobby is shown only when needed, and it gets one frame before the popups are
            // hidden.
            if (!ZNewGlob<ZUiManager>.instance.IsScreenShown("lobby_screen"))
            {
                ZNewGlob<ZUiManager>.instance.ShowScreen("lobby_screen");
                yield return null;
            }

            ZNewGlob<ZUiManager>.instance.TryHidePopup(ZUiPopupKey.loadingPopup);
            ZNewGlob<ZUiManager>.instance.TryHidePopup(ZUiPopupKey.splashPopup);

            yield return new WaitForSeconds(.5f);

            var jobShowDialog = new ZJobShowDialog("tutorial_v2_dialog_15");
            _executingJobs.Add(jobShowDialog);
            yield return ScheduleAndWaitJob(jobShowDialog);
            _executingJobs.Remove(jobShowDialog);
            //enable missions
            ZNewGlob<ZUiTutorialArrow>.instance.Show(missionLobbyWidget.GetComponent<RectTransform>(), 120);
            missionLobbyWidget.isVisible = true;
            missionLobbyWidget.isInteractable = true;
            yield return new WaitWhile(() => !ZNewGlob<ZUiManager>.instance.IsPopupShown("missions_popup"));
            ZNewGlob<ZUiTutorialArrow>.instance.TryHide();
            
            // Locks the popup and every mission widget so nothing can be pressed while dialog 16
            // is open.
            missionsPopupController.isInteractable = false;
            Array.ForEach(missionsPopupController.GetWidgets().ToArray(), x => x.isInteractable = false);
            jobShowDialog = new ZJobShowDialog("tutorial_v2_dialog_16");
            _executingJobs.Add(jobShowDialog);
            yield return ScheduleAndWaitJob(jobShowDialog);
            _executingJobs.Remove(jobShowDialog);
            
            // Only the first mission widget is unlocked, and the arrow points at its help button.
            var missionWidget = missionsPopupController.GetWidget(0);
            missionWidget.isInteractable = true;
            ZNewGlob<ZUiTutorialArrow>.instance.Show(missionWidget.helpButton.GetComponent<RectTransform>(), 120);
            // Waits until the missions popup is no longer shown, then removes the arrow.
            yield return new WaitWhile(() => ZNewGlob<ZUiManager>.instance.IsPopupShown("missions_popup"));
            ZNewGlob<ZUiTutorialArrow>.instance.TryHide();
            
            // Unlocks the popup and all its widgets after the guided part ends.
            missionsPopupController.isInteractable = true;
            Array.ForEach(missionsPopupController.GetWidgets().ToArray(), x => x.isInteractable = true);

            // The step ends once the missions popup is not shown.
            yield return new WaitWhile(() => ZNewGlob<ZUiManager>.instance.IsPopupShown("missions_popup"));
        }
    }
}
