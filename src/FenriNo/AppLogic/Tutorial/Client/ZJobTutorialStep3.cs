/*
 * Runs one tutorial stage on the lobby screen as a coroutine. It locks the lobby's widgets and
 * buttons, brings the lobby up and reveals the hero with a dialog. It then waits for the player to
 * tap the throne widget before playing the throne and fade-down animations. CoExecute yields each
 * of its three coroutines to completion before starting the next, so the stage runs strictly in
 * order. The controller properties call GetScreenController or GetFrameController on every access
 * rather than holding a reference. The throne tap reaches this job through a closure stored in the
 * lobby controller's throneClickHandler, which is cleared at the end.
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
using FenriNo.AppLogic.Mission.Client.Ui;
using FenriNo.AppLogic.Offer.Client.Ui;
using FenriNo.AppLogic.Ritual.Client;
using FenriNo.AppLogic.Ritual.Client.Ui;
using FenriNo.AppLogic.Ritual.Common.Profile;
using FenriNo.AppLogic.Upgrade.Client.Ui;
using FenriNo.AppLogic.Pvp.Common;

namespace FenriNo.AppLogic.Tutorial.Client
{
    public class ZJobTutorialStep3 : ZJobBaseTutorialStep
    {
        public ZUiLobbyScreenController lobbyScreenController => GetScreenController<ZUiLobbyScreenController>("lobby_screen");
        public ZUiLobbyHudFrameController lobbyHudFrameController => GetFrameController<ZUiLobbyHudFrameController>(ZUiFrameKey.lobbyHudFrame);
        public ZUiHeroUpgradeLobbyWidget heroUpgradeLobbyWidget => lobbyScreenController.GetWidget<ZUiHeroUpgradeLobbyWidget>();

        protected override IEnumerator CoExecute()
        {
            yield return CoDisableWidgets();
            yield return CoAppearHero();
            yield return CoTakeThrone();
        }

        private IEnumerator CoDisableWidgets()
        {
            // Every lobby widget is first made visible but inert; the lines below then hide or
            // lock specific ones, so moving this loop after them would show the offer, mission and
            // defence widgets again.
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
            
            // The lobby is shown only when it is not already up, and one frame is yielded after
            // ShowScreen before the loading and splash popups are removed and FadeUp runs.
            if (!ZUiManager.instance.IsScreenShown("lobby_screen"))
            {
                ZUiManager.instance.ShowScreen("lobby_screen");
                yield return null;
            }
            
            ZUiManager.instance.TryHidePopup(ZUiPopupKey.loadingPopup);
            ZUiManager.instance.TryHidePopup(ZUiPopupKey.splashPopup);

            yield return lobbyScreenController.FadeUp();
        }
        
        private IEnumerator CoAppearHero()
        {
            yield return new WaitForSeconds(0.5f);

            yield return lobbyScreenController.AppearHero();
            
            // The dialog job sits in _executingJobs only while ScheduleAndWaitJob is running it,
            // and is removed as soon as it finishes.
            ZJobShowDialog jobShowTutorialDialog = new ZJobShowDialog("tutorial_step_3_dialog_1");
            _executingJobs.Add(jobShowTutorialDialog);
            yield return ScheduleAndWaitJob(jobShowTutorialDialog);
            _executingJobs.Remove(jobShowTutorialDialog);
        }

        private IEnumerator CoTakeThrone()
        {
            // The closure captures this local, so the tap sets it and WaitWhile, polling once per
            // frame, resumes on the frame after.
            bool throneClicked = false;
            lobbyScreenController.throneClickHandler = () => { throneClicked = true; };
            // The hero upgrade widget is the only lobby widget turned back on here, while the
            // arrow and tooltip point at it.
            heroUpgradeLobbyWidget.isInteractable = true;

            RectTransform throneButtonRTransform = heroUpgradeLobbyWidget.GetComponent<RectTransform>();
            
            ZUiTutorialArrow.instance.Show(throneButtonRTransform, 30f);
            ZUiManager.instance.ShowPopup(ZUiPopupKey.tutorialTooltipPopup, "tooltip_1");
            
            yield return new WaitWhile(() => !throneClicked);

            // Input is locked again before TakeThrone and FadeDown run, so the widget takes no
            // taps during the animations.
            heroUpgradeLobbyWidget.isInteractable = false;
            heroUpgradeLobbyWidget.SetHeroVisibilty(true);
            ZUiManager.instance.TryHidePopup(ZUiPopupKey.tutorialTooltipPopup);
            ZUiTutorialArrow.instance.TryHide();
            yield return lobbyScreenController.TakeThrone();
            yield return lobbyScreenController.FadeDown();

            // Clearing the handler stops later throne taps from setting the captured flag of this
            // finished job.
            lobbyScreenController.throneClickHandler = null;
            heroUpgradeLobbyWidget.isInteractable = false;
        }
    }
}
