/*
 * Runs a tutorial step that locks most of the lobby and makes sure the lobby screen is up with the
 * loading and splash popups hidden. It then plays the opponent's arrival and the orb theft on the
 * lobby screen, schedules a dungeon-attack job and waits for it. CoExecute calls DisableWidgets
 * before starting CoShowSteal, so the controls are locked before any animation runs.
 */
using System.Collections;
using UnityEngine;
using FenriNo.Common.Jobs;
using FenriNo.Menu.Frames;
using FenriNo.Menu.Screens;
using JalriNor.Global;
using JalriNor.Skeleton;

namespace FenriNo.AppLogic.Tutorial.Client
{
    [ZAttTutorialStep(index = 5)]
    public class ZJobTutorialStep6 : ZJobBaseTutorialStep
    {
        /// <summary>
        /// Expression-bodied, so GetScreenController is called on every access; the class keeps no
        /// field for the controller.
        /// </summary>
        public ZUiLobbyScreenController lobbyScreenController =>
            GetScreenController<ZUiLobbyScreenController>("lobby_screen");

        public ZUiLobbyHudFrameController lobbyHudFrameController =>
            GetFrameController<ZUiLobbyHudFrameController>(ZUiFrameKey.lobbyHudFrame);

        protected override IEnumerator CoExecute()
        {
            DisableWidgets();
            yield return CoShowSteal();
        }

        private void DisableWidgets()
        {
            // Every widget is first made visible and non-interactive. The specific hides below
            // must come after this loop, or the loop would make those widgets visible again.
            foreach (var widget in lobbyScreenController.GetWidgets())
            {
                widget.isVisible = true;
                widget.isInteractable = false;
            }

            lobbyScreenController.raidButton.interactable = false;
            lobbyScreenController.helpButton.interactable = false;
            lobbyScreenController.leagueKingsButton.interactable = false;
            lobbyScreenController.leaguesButton.interactable = false;

            lobbyScreenController.GetWidget<AppLogic.Offer.Client.Ui.ZUiOfferLobbyWidget>().isVisible = false;
            lobbyScreenController.GetWidget<ZUiMissionLobbyWidget>().isVisible = false;
            lobbyScreenController.GetWidget<Menu.Widgets.Lobby.ZUiDefenceLobbyWidget>().isVisible = false;
            lobbyScreenController.chestMashineLobbyWidget.isInteractable = false;
            lobbyHudFrameController.gemsWidget.isInteractable = false;
        }

        private IEnumerator CoShowSteal()
        {

            if (!ZNewGlob<ZUiManager>.instance.IsScreenShown("lobby_screen"))
            {
                ZNewGlob<ZUiManager>.instance.ShowScreen("lobby_screen");
                // When the screen had to be shown, one frame passes before the popups are hidden
                // and the animations start.
                yield return null;
            }

            ZNewGlob<ZUiManager>.instance.TryHidePopup(ZUiPopupKey.loadingPopup);
            ZNewGlob<ZUiManager>.instance.TryHidePopup(ZUiPopupKey.splashPopup);


            yield return new WaitForSeconds(0.5f);

            yield return lobbyScreenController.AppearOpponent();

            yield return lobbyScreenController.StealOrb();

            ZJobTutorialAttackDungeon jobTutorialAttackDungeon = new ZJobTutorialAttackDungeon(2);

            // The step finishes only when the attack job has finished.
            yield return ScheduleAndWaitJob(jobTutorialAttackDungeon);
        }
    }
}
