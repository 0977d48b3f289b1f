/*
 * Runs the tutorial stage that introduces the league screen, as a coroutine with three phases run
 * in order. It first points the player at the leagues button, then shows dialogs once the league
 * list reports it has scrolled, then points at the back button to return to the lobby. Progress
 * between phases comes from polling which screen ZUiManager reports as shown, and from a flag set
 * by the "league_position_scrolled" event. DisableWidgets locks the lobby synchronously, before
 * the first frame is yielded. On the league screen the help and back buttons start locked and are
 * unlocked one at a time as the stage needs them.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using JalriNor.Global;
using JalriNor.Skeleton;
using FenriNo.AppLogic.Offer.Common.Logic;
using FenriNo.Common.Jobs;
using FenriNo.Common.Messaging;
using FenriNo.Menu;
using FenriNo.Menu.Frames;
using FenriNo.Menu.Jobs;
using FenriNo.Menu.Popups.Tutorial;
using FenriNo.Menu.Screens;
using FenriNo.Menu.Widgets;
using FenriNo.Menu.Widgets.Lobby;
using FenriNo.AppLogic.League.Client.Ui;
using FenriNo.AppLogic.Mission.Client.Ui;
using FenriNo.AppLogic.Offer.Client.Ui;
using FenriNo.AppLogic.Ritual.Client;
using FenriNo.AppLogic.Ritual.Client.Ui;
using FenriNo.AppLogic.Ritual.Common.Profile;
using FenriNo.AppLogic.Upgrade.Client.Ui;
using FenriNo.AppLogic.Pvp.Common;

namespace FenriNo.AppLogic.Tutorial.Client
{
    [ZAttTutorialStep(index = 2)]
    public class ZJobTutorialStep4 : ZJobBaseTutorialStep
    {
        public ZUiLobbyScreenController lobbyScreenController => GetScreenController<ZUiLobbyScreenController>("lobby_screen");
        public ZUiLeagueScreenController leagueScreenController => GetScreenController<ZUiLeagueScreenController>("league_screen");
        public ZUiLobbyHudFrameController lobbyHudFrameController => GetFrameController<ZUiLobbyHudFrameController>(ZUiFrameKey.lobbyHudFrame);
        
        protected override IEnumerator CoExecute()
        {
            DisableWidgets();
            yield return CoShowLeaguesButton();
            yield return CoShowLeaguesDialog();
            yield return CoHideLeaguesScreen();
        }

        private void DisableWidgets()
        {
            // The loop makes every widget visible and inert first; the lines after it then hide or
            // lock particular ones, so it has to stay ahead of them.
            foreach (ZUiInteractableWidget widget in lobbyScreenController.GetWidgets())
            {
                widget.isVisible = true;
                widget.isInteractable = false;
            }

            lobbyScreenController.raidButton.interactable = false;
            lobbyScreenController.helpButton.interactable = false;
            lobbyScreenController.leagueKingsButton.interactable = false;
            lobbyScreenController.leaguesButton.interactable = false;
            lobbyScreenController.GetWidget<ZUiOfferLobbyWidget>().isVisible = false;
            lobbyScreenController.GetWidget<ZUiMissionLobbyWidget>().isVisible = false;
            lobbyScreenController.GetWidget<ZUiDefenceLobbyWidget>().isVisible = false;
            lobbyScreenController.chestMashineLobbyWidget.isInteractable = false;
            lobbyHudFrameController.gemsWidget.isInteractable = false;
        }

        private IEnumerator CoShowLeaguesButton()
        {
            // The lobby is shown only if it is not already up, with one frame yielded before the
            // loading and splash popups are removed.
            if (!ZUiManager.instance.IsScreenShown("lobby_screen"))
            {
                ZUiManager.instance.ShowScreen("lobby_screen");
                yield return null;
            }
            
            ZUiManager.instance.TryHidePopup(ZUiPopupKey.loadingPopup);
            ZUiManager.instance.TryHidePopup(ZUiPopupKey.splashPopup);
            // The half-second pause comes after the popups are gone, so the lobby is on view for
            // that time before the first dialog opens.
            yield return new WaitForSeconds(0.5f);
            
            ZJobShowDialog jobShowTutorialDialog = new ZJobShowDialog("tutorial_dialog_4");
            _executingJobs.Add(jobShowTutorialDialog);
            yield return ScheduleAndWaitJob(jobShowTutorialDialog);
            _executingJobs.Remove(jobShowTutorialDialog);
            
            // The leagues button is the only one of the locked lobby buttons turned back on here,
            // so it is the one lobby control that takes input.
            lobbyScreenController.leaguesButton.interactable = true;
            RectTransform leaguesButtonRTransform = lobbyScreenController.leaguesButton.GetComponent<RectTransform>();
            ZUiTutorialArrow.instance.Show(leaguesButtonRTransform, 30f);
            // Both league screen buttons are locked before that screen opens, and they stay locked
            // while the league dialogs play.
            leagueScreenController.helpButton.interactable = false;
            leagueScreenController.backButton.interactable = false;
            // Resumes only once the league screen is reported shown, which is when the arrow is
            // hidden.
            yield return new WaitWhile(() => !ZUiManager.instance.IsScreenShown("league_screen"));
            ZUiTutorialArrow.instance.TryHide();
        }
        
        private IEnumerator CoShowLeaguesDialog()
        {
            // The event handler sets this flag, and the per-frame poll waits on it, followed by a
            // further 0.8 seconds before the first dialog.
            bool leaguesShown = false;
            
            this.SubscribeEvent("league_position_scrolled", _ => { leaguesShown = true; });
            yield return new WaitWhile(() => !leaguesShown);
            yield return new WaitForSeconds(0.8f);
            
            // Three dialogs play back to back, each waited on until it closes, with the same
            // variable reused for each new job.
            ZJobShowDialog jobShowTutorialDialog = new ZJobShowDialog("tutorial_dialog_5");
            _executingJobs.Add(jobShowTutorialDialog);
            yield return ScheduleAndWaitJob(jobShowTutorialDialog);
            _executingJobs.Remove(jobShowTutorialDialog);
            
            jobShowTutorialDialog = new ZJobShowDialog("tutorial_dialog_6");
            _executingJobs.Add(jobShowTutorialDialog);
            yield return ScheduleAndWaitJob(jobShowTutorialDialog);
            _executingJobs.Remove(jobShowTutorialDialog);
            
            jobShowTutorialDialog = new ZJobShowDialog("tutorial_dialog_7");
            _executingJobs.Add(jobShowTutorialDialog);
            yield return ScheduleAndWaitJob(jobShowTutorialDialog);
            _executingJobs.Remove(jobShowTutorialDialog);
        }
        
        private IEnumerator CoHideLeaguesScreen()
        {
            // Unlocking back and pointing the arrow at it lets the player leave. The step ends
            // when the lobby is reported shown again, not on the tap itself.
            leagueScreenController.backButton.interactable = true;
            RectTransform backButtonRTransform = leagueScreenController.backButton.GetComponent<RectTransform>();
            // The arrow offset here is -30, the opposite sign to the leagues button arrow.
            ZUiTutorialArrow.instance.Show(backButtonRTransform, -30f);
            yield return new WaitWhile(() => !ZUiManager.instance.IsScreenShown("lobby_screen"));
            // Help is restored only after the player is back in the lobby, so it stays locked for
            // the whole tutorial visit to the league screen.
            leagueScreenController.helpButton.interactable = true;
            ZUiTutorialArrow.instance.TryHide();
        }
    }
}
