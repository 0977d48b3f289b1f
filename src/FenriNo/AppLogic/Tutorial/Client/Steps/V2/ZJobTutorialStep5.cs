/*
 * Runs tutorial step 5 as a coroutine. It locks the lobby controls, makes sure the lobby screen is
 * up, hides the loading and splash popups and plays dialog "tutorial_v2_dialog_7". Only after that
 * does it unlock a chosen set of lobby, PvE map and ritual controls. It then polls every frame
 * until the PvE profile progress holds key 4 and the lobby screen is showing again, which ends the
 * step. The controllers are fetched through the base lookup on every property access.
 */
using System;
using System.Collections;
using System.Linq;
using UnityEngine;
using FenriNo.AppLogic.Chest.Client.Ui;
using FenriNo.AppLogic.Dungeon.Client.Ui;
using FenriNo.AppLogic.League.Client.Ui;
using FenriNo.AppLogic.Mission.Client.Ui;
using FenriNo.AppLogic.Offer.Client.Ui;
using FenriNo.AppLogic.Pve.Client;
using FenriNo.AppLogic.Pve.Client.Ui;
using FenriNo.AppLogic.Pvp.Client.Ui;
using FenriNo.AppLogic.Ritual.Client.Ui;
using FenriNo.Menu.Frames;
using FenriNo.Menu.Popups.Tutorial;
using FenriNo.Menu.Screens;



using JalriNor.Global;
using FenriNo.Menu.Widgets;
using FenriNo.Menu.Widgets.Lobby;

namespace FenriNo.AppLogic.Tutorial.Client.Steps.V2
{
    /// <summary>
    /// Marked with tutorial step index 5, matching the class name.
    /// </summary>
    [ZAttTutorialStep(index = 5)]
    public class ZJobTutorialStep5 : ZJobBaseTutorialStep
    {
        public ZUiLobbyScreenController lobbyScreenController
        {
            get { return GetScreenController<ZUiLobbyScreenController>("lobby_screen"); }
        }

        public ZUiRitualScreenController ritualScreenController
        {
            get { return GetScreenController<ZUiRitualScreenController>("ritual_screen"); }
        }

        public ZUiLobbyHudFrameController lobbyHudFrameController
        {
            get { return GetFrameController<ZUiLobbyHudFrameController>(ZUiFrameKey.lobbyHudFrame); }
        }

        public ZUiPveMapScreenController pveMapScreenController
        {
            get { return GetScreenController<ZUiPveMapScreenController>("pve_screen"); }
        }

        protected override IEnumerator CoExecute()
        {
            // Locking happens before the first yield, so the lobby is already unusable on the
            // first frame the step runs.
            DisableWidgets();

            yield return CoWaitPveLevel();
        }

        private void DisableWidgets()
        {
            // Starts from a blanket lock on every lobby widget, then the lines below set
            // individual buttons and widgets.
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
            // The offer, mission and defence widgets are hidden outright rather than only made
            // non-interactable.
            lobbyScreenController.GetWidget<ZUiOfferLobbyWidget>().isVisible = false;
            lobbyScreenController.GetWidget<ZUiMissionLobbyWidget>().isVisible = false;
            lobbyScreenController.GetWidget<ZUiDefenceLobbyWidget>().isVisible = false;

            lobbyHudFrameController.gemsWidget.isInteractable = false;
        }

        private void EnableWidgets()
        {
            foreach (var widget in lobbyScreenController.GetWidgets())
            {
                widget.isInteractable = true;
            }

            lobbyScreenController.raidButton.interactable = true;
            lobbyScreenController.helpButton.interactable = true;
            lobbyScreenController.leagueKingsButton.interactable = true;
            lobbyScreenController.leaguesButton.interactable = true;

            // Even while unlocking, the chest machine and orbs generator are set non-interactable
            // and the offer, mission and defence widgets stay hidden, so for these the state set
            // by the loop above is replaced.
            lobbyScreenController.chestMashineLobbyWidget.isInteractable = false;
            lobbyScreenController.GetWidget<ZUiOrbsGeneratorLobbyWidget>().isInteractable = false;
            lobbyScreenController.GetWidget<ZUiOfferLobbyWidget>().isVisible = false;
            lobbyScreenController.GetWidget<ZUiMissionLobbyWidget>().isVisible = false;
            lobbyScreenController.GetWidget<ZUiDefenceLobbyWidget>().isVisible = false;

            lobbyHudFrameController.gemsWidget.isInteractable = true;

            // On the PvE map the raid button stays locked, while the back button and some level
            // widgets become usable.
            pveMapScreenController.raidButton.isInteractable = false;
            pveMapScreenController.backButton.interactable = true;

            Array.ForEach(pveMapScreenController.GetLevelWidgets().ToArray(),
                x =>
                {
                    // Levels with 0, 1 or 2 stars become playable, and any other count is locked;
                    // for example starsCount 3 or -1 gives isInteractable false.
                    if (x.starsCount >= 0 && x.starsCount < 3)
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
            // Ritual slots 0 and 1 stay locked while its back and leagues buttons work.
            ritualScreenController.GetSlotWidget(0).isInteractable = false;
            ritualScreenController.GetSlotWidget(1).isInteractable = false;
        }

        private IEnumerator CoWaitPveLevel()
        {
            if (!ZGlob.uiManager.IsScreenShown("lobby_screen"))
            {
                // The one-frame yield lets the newly shown lobby screen come up before the popups
                // are hidden.
                ZGlob.uiManager.ShowScreen("lobby_screen");
                yield return null;
            }

            ZGlob.uiManager.TryHidePopup(ZUiPopupKey.loadingPopup);
            ZGlob.uiManager.TryHidePopup(ZUiPopupKey.splashPopup);

            // Half-second pause after the overlays are hidden and before the dialog opens.
            yield return new WaitForSeconds(0.5f);

            var jobShowTutorialDialog = new global::FenriNo.Menu.Jobs.ZJobShowDialog("tutorial_v2_dialog_7");
            // The dialog job is listed in _executingJobs only for as long as it is being awaited.
            _executingJobs.Add(jobShowTutorialDialog);
            yield return ScheduleAndWaitJob(jobShowTutorialDialog);
            _executingJobs.Remove(jobShowTutorialDialog);

            // Controls unlock only after the dialog job completes, so nothing can be pressed while
            // it plays.
            EnableWidgets();

            // Ждем окончания уровня 
            while (isExecuting)
            {
                // Progress is checked once per frame, and the loop also ends if isExecuting turns
                // false before key 4 appears.
                if (ZPveManager.instance.profileData.levelsProgress.ContainsKey(4))
                {
                    // After key 4 appears, the step still waits until the lobby screen is shown
                    // again before it finishes.
                    yield return new WaitWhile(() => !ZGlob.uiManager.IsScreenShown("lobby_screen"));
                    break;
                }

                yield return null;
            }
        }
    }
}
