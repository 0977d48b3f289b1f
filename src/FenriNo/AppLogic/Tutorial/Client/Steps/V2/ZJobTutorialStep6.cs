/*
 * Runs tutorial step 6. Like step 5, it locks the lobby, shows the lobby screen, clears the
 * loading and splash popups and plays "tutorial_v2_dialog_8", then unlocks lobby, missions popup,
 * PvE map and ritual controls. CoWaitWin then polls each frame for PvE progress key 5. Once the
 * key is there, it subscribes to "ritual_screen_is_ready" and waits for the ritual screen to show
 * and for that event to set _ritualScreenIsReady. It then plays "tutorial_v2_dialog_10" and
 * finishes when the lobby is back. DoForceFetch drops the event subscription so an interrupted
 * step leaves no handler behind.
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
using FenriNo.AppLogic.Pve.Common;
using FenriNo.AppLogic.Pvp.Client.Ui;
using FenriNo.AppLogic.Ritual.Client.Ui;
using FenriNo.AppLogic.Tutorial.Client.Ui;
using FenriNo.Menu.Frames;
using FenriNo.Menu.Popups.Tutorial;
using FenriNo.Menu.Screens;



using JalriNor;
using JalriNor.Global;
using FenriNo.Menu.Widgets;
using FenriNo.Menu.Widgets.Lobby;

namespace FenriNo.AppLogic.Tutorial.Client.Steps.V2
{
    /// <summary>
    /// Marked with tutorial step index 6.
    /// </summary>
    [ZAttTutorialStep(index = 6)]
    public class ZJobTutorialStep6 : ZJobBaseTutorialStep
    {
        public ZUiLobbyScreenController lobbyScreenController
        {
            get { return GetScreenController<ZUiLobbyScreenController>("lobby_screen"); }
        }

        public ZUiPveMapScreenController pveMapScreenController
        {
            get { return GetScreenController<ZUiPveMapScreenController>("pve_screen"); }
        }

        public ZUiMissionsPopupController missionsPopupController
        {
            get { return GetPopupController<ZUiMissionsPopupController>("missions_popup"); }
        }

        public ZUiRitualScreenController ritualScreenController
        {
            get { return GetScreenController<ZUiRitualScreenController>("ritual_screen"); }
        }

        public ZUiLobbyHudFrameController lobbyHudFrameController
        {
            get { return GetFrameController<ZUiLobbyHudFrameController>(ZUiFrameKey.lobbyHudFrame); }
        }

        protected override IEnumerator CoExecute()
        {
            DisableWidgets();

            yield return CoStart();

            // CoWaitWin starts polling only after CoStart has closed the dialog and unlocked the
            // controls, because CoExecute yields them one after the other.
            yield return CoWaitWin();
        }

        protected override void DoForceFetch(ZAnsSimple ans, ref ZIJob restoringJob)
        {
            // The subscription is made only inside the key-5 branch of CoWaitWin, so a fetch
            // during that wait would otherwise leave the handler attached; the Try form covers the
            // case where no subscription exists.
            ZObjectExtEvent.TryUnsubscribeEvent(this, "ritual_screen_is_ready", OnRitualScreenIsReady);

            // The handler is removed before the base fetch runs.
            base.DoForceFetch(ans, ref restoringJob);
        }

        private void DisableWidgets()
        {
            // Blanket lock of every lobby widget, followed by per-control settings; this is the
            // same set as in step 5.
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

            // The chest machine stays locked and the offer, mission and defence widgets stay
            // hidden, replacing what the loop above set for them.
            lobbyScreenController.chestMashineLobbyWidget.isInteractable = false;
            lobbyScreenController.GetWidget<ZUiOfferLobbyWidget>().isVisible = false;
            lobbyScreenController.GetWidget<ZUiMissionLobbyWidget>().isVisible = false;
            lobbyScreenController.GetWidget<ZUiDefenceLobbyWidget>().isVisible = false;

            lobbyHudFrameController.gemsWidget.isInteractable = true;

            // The missions popup is made interactable here, which step 5 does not do.
            missionsPopupController.isInteractable = true;

            pveMapScreenController.raidButton.isInteractable = false;
            pveMapScreenController.backButton.interactable = true;

            Array.ForEach(pveMapScreenController.GetLevelWidgets().ToArray(),
                x =>
                {
                    // Same star rule as step 5: 0 to 2 stars are playable, and 3 or a negative
                    // count is locked.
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
            // Ritual slots 0 and 1 stay locked while the ritual back and leagues buttons work.
            ritualScreenController.GetSlotWidget(0).isInteractable = false;
            ritualScreenController.GetSlotWidget(1).isInteractable = false;
        }

        private IEnumerator CoStart()
        {
            if (!ZGlob.uiManager.IsScreenShown("lobby_screen"))
            {
                ZGlob.uiManager.ShowScreen("lobby_screen");
                // One frame passes so the newly shown lobby screen is up before the popups are
                // hidden.
                yield return null;
            }

            ZGlob.uiManager.TryHidePopup(ZUiPopupKey.loadingPopup);
            ZGlob.uiManager.TryHidePopup(ZUiPopupKey.splashPopup);

            yield return new WaitForSeconds(0.5f);

            var jobShowTutorialDialog = new global::FenriNo.Menu.Jobs.ZJobShowDialog("tutorial_v2_dialog_8");
            // The dialog job is listed in _executingJobs only while it is awaited.
            _executingJobs.Add(jobShowTutorialDialog);
            yield return ScheduleAndWaitJob(jobShowTutorialDialog);
            _executingJobs.Remove(jobShowTutorialDialog);

            // Controls unlock only after dialog 8 has closed.
            EnableWidgets();
        }

        private IEnumerator CoWaitWin()
        {
            // Ждем окончания уровня 
            while (isExecuting)
            {
                // Checked every frame; if isExecuting turns false first, the loop exits without
                // running the ritual sequence.
                if (ZPveManager.instance.profileData.levelsProgress.ContainsKey(5))
                {
                    // Подписываемся на событие отображения ритуального экрана 
                    ZObjectExtEvent.SubscribeEvent(this, "ritual_screen_is_ready", OnRitualScreenIsReady);
                    // Clearing the flag after subscribing means only a ready event received from
                    // here on ends the wait below.
                    _ritualScreenIsReady = false;
                    // Ждем открытия ритуального экрана 
                    yield return new WaitWhile(() => !ZGlob.uiManager.IsScreenShown("ritual_screen"));
                    // Ждем когда закончатся анимация появления сцены, перемещения Вождей и боя юнитов  
                    yield return new WaitWhile(() => !_ritualScreenIsReady);
                    // Отписываемся от события отображения ритуального экрана 
                    ZObjectExtEvent.TryUnsubscribeEvent(this, "ritual_screen_is_ready", OnRitualScreenIsReady);

                    // Half-second pause after the ritual screen reports ready and before dialog 10
                    // opens.
                    yield return new WaitForSeconds(0.5f);

                    var jobShowTutorialDialog = new global::FenriNo.Menu.Jobs.ZJobShowDialog("tutorial_v2_dialog_10");
                    // The dialog job is listed in _executingJobs only while it is awaited.
                    _executingJobs.Add(jobShowTutorialDialog);
                    yield return ScheduleAndWaitJob(jobShowTutorialDialog);
                    _executingJobs.Remove(jobShowTutorialDialog);

                    // The step ends only once the lobby screen is showing again.
                    yield return new WaitWhile(() => !ZGlob.uiManager.IsScreenShown("lobby_screen"));

                    // Leaving the loop here means the ritual sequence runs once.
                    break;
                }

                yield return null;
            }
        }

        /// <summary>
        /// Handler for the "ritual_screen_is_ready" event; it only sets the flag that CoWaitWin
        /// waits on.
        /// </summary>
        private void OnRitualScreenIsReady(ZEventContext eventContext)
        {
            _ritualScreenIsReady = true;
        }

        /// <summary>
        /// Written by OnRitualScreenIsReady and read by the WaitWhile lambda in CoWaitWin; it stays
        /// false until the ready event arrives.
        /// </summary>
        private bool _ritualScreenIsReady = false;
    }
}
