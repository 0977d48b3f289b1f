/*
 * Runs tutorial step 10 in the lobby. Widgets are locked first, and the lobby screen is made
 * visible with the loading and splash popups removed. After a dialog, it plays the
 * opponent-appearing and orb-steal sequences and runs a tutorial attack on a dungeon built from
 * the player's profile and both defence maps. It then shows the defence results popup, waits for
 * the player to close it, and ends with a second dialog.
 */
using System.Collections;
using FenriNo.AppLogic.Defence.Client.Ui;
using FenriNo.AppLogic.Mission.Client.Ui;
using FenriNo.AppLogic.Offer.Client.Ui;
using FenriNo.AppLogic.Upgrade.Client.Ui;
using FenriNo.Gameplay.Controller;
using FenriNo.Gameplay.View.Hero;
using FenriNo.Menu.Frames;
using FenriNo.Menu.Jobs;
using FenriNo.Menu.Screens;
using FenriNo.Menu.Widgets;
using JalriNor;
using JalriNor.Global;
using JalriNor.Skeleton;
using UnityEngine;
using FenriNo.AppLogic.Defence.Client;
using FenriNo.AppLogic.Dungeon.Client;
using FenriNo.AppLogic.Tutorial.Common.Profile;
using FenriNo.Profile;

namespace FenriNo.AppLogic.Tutorial.Client
{
    public class ZJobTutorialStep10 : ZJobBaseTutorialStep
    {

        public ZUiLobbyScreenController lobbyScreenController => GetScreenController<ZUiLobbyScreenController>("lobby_screen");
        public ZUiLobbyHudFrameController lobbyHudFrameController => GetFrameController<ZUiLobbyHudFrameController>(ZUiFrameKey.lobbyHudFrame);
        public ZUiObjectsUpgradeLobbyWidget upgradeObjectsLobbyWidget => lobbyScreenController.GetWidget<ZUiObjectsUpgradeLobbyWidget>();
        public ZUiDefencePopupController defencePopupController => GetPopupController<ZUiDefencePopupController>("defence_results_popup");

        protected override IEnumerator CoExecute()
        {
            // Runs synchronously, before the first yield of the step.
            DisableWidgets();

            yield return CoShowStealOrbFail();
        }

        /// <summary>
        /// Locks all lobby widgets and buttons. Of the widgets, only the offer widget is hidden,
        /// unlike the lobby lockdown in step 1.
        /// </summary>
        void DisableWidgets()
        {
            foreach (var widget in lobbyScreenController.GetWidgets())
            {
                widget.isVisible = true;
                widget.isInteractable = false;
            }
           
            lobbyScreenController.raidButton.interactable = false;
            lobbyScreenController.helpButton.interactable = false;
            lobbyScreenController.leagueKingsButton.interactable = false;
            lobbyScreenController.leaguesButton.interactable = false;
            lobbyScreenController.GetWidget<ZUiOfferLobbyWidget>().isVisible = false;
            lobbyHudFrameController.gemsWidget.isInteractable = false;
        }                

        IEnumerator CoShowStealOrbFail()
        {
            // If the lobby is not yet on screen, it is shown and one frame is yielded before the
            // popups are hidden.
            if (!ZNewGlob<ZUiManager>.instance.IsScreenShown("lobby_screen"))
            {
                ZNewGlob<ZUiManager>.instance.ShowScreen("lobby_screen");
                yield return null;
            }

            ZNewGlob<ZUiManager>.instance.TryHidePopup(ZUiPopupKey.loadingPopup);
            ZNewGlob<ZUiManager>.instance.TryHidePopup(ZUiPopupKey.splashPopup);

            yield return new WaitForSeconds(0.5f);

            // Half a second after the popups are cleared, the object upgrade widget is shown but
            // kept non-interactable.
            upgradeObjectsLobbyWidget.isInteractable = false;
            upgradeObjectsLobbyWidget.isVisible = true;

            yield return new WaitForSeconds(0.5f);

            var jobTutorialMessage = new ZJobShowDialog("tutorial_step_10_dialog_1");
            _executingJobs.Add(jobTutorialMessage);
            yield return ScheduleAndWaitJob(jobTutorialMessage);
            _executingJobs.Remove(jobTutorialMessage);

            yield return lobbyScreenController.AppearOpponent();

            // The dungeon is assembled from the profile user name, the dungeon object grades and
            // the first and second defence maps. It is built before the orb-steal sequence and
            // used by the attack job afterwards.
            var dungeonSettings = ZDungeonSettingsFactory.instance.ConstructDungeonSettings(ZNewGlob<ZProfileManager>.instance.profile.user.name,
                                                                                                    ZNewGlob<ZDungeonManager>.instance.profileDataDungeon.objectsGrades,
                                                                                                    new[] 
                                                                                                    {
                                                                                                        ZNewGlob<ZDefenceManager>.instance.firstDefenceMap,
                                                                                                        ZNewGlob<ZDefenceManager>.instance.secondDefenceMap
                                                                                                    });
            yield return lobbyScreenController.StealOrbFail();

            // Unlike the dialog jobs, this job is awaited without being recorded in
            // `_executingJobs`.
            var attackJob = new ZJobTutorialAttackDungeon(1, dungeonSettings, false);
            yield return ScheduleAndWaitJob(attackJob);

            // The close button is enabled before the popup opens. The following `WaitWhile` ends
            // only once the player hides the popup.
            defencePopupController.closeButton.interactable = true;

            ZNewGlob<ZUiManager>.instance.ShowPopup("defence_results_popup");

            yield return new WaitWhile(() => ZNewGlob<ZUiManager>.instance.IsPopupShown("defence_results_popup"));

            // After the popup closes there is a half-second pause, then the closing dialog.
            yield return new WaitForSeconds(0.5f);
            jobTutorialMessage = new ZJobShowDialog("tutorial_step_10_dialog_2");
            _executingJobs.Add(jobTutorialMessage);
            yield return ScheduleAndWaitJob(jobTutorialMessage);
            _executingJobs.Remove(jobTutorialMessage);
        }
    }
}
