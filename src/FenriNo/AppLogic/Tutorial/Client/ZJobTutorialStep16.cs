/*
 * Locks most lobby controls and makes sure the lobby screen is shown with the loading and splash
 * popups hidden. It then restores interactivity across the lobby, the HUD gems widget, the
 * missions popup and the PvE map. CoExecute calls DisableWidgets, waits on CoEnd, then calls
 * EnableWidgets, so the locked state lasts only until CoEnd finishes. The class also holds
 * CoShowCompletedMission, a walkthrough that steers the player through the missions popup to claim
 * its first mission.
 */
using System;
using System.Collections;
using System.Linq;
using UnityEngine;
using FenriNo.AppLogic.Chest.Client;
using FenriNo.AppLogic.Chest.Common.Settings;
using FenriNo.AppLogic.Mission.Client.Ui;
using FenriNo.AppLogic.Offer.Client.Ui;
using FenriNo.AppLogic.Pve.Client.Ui;
using FenriNo.AppLogic.Settings.Common;
using FenriNo.AppLogic.Upgrade.Client.Ui;
using FenriNo.Menu.Frames;
using FenriNo.Menu.Popups.Tutorial;
using FenriNo.Menu.Screens;
using FenriNo.Menu.Utils;
using FenriNo.Menu.Widgets;
using FenriNo.Menu.Jobs;
using FenriNo.Common.Jobs;
using FenriNo.AppLogic.Profile.Common;
using FenriNo.Common.Messaging;
using FenriNo.AppLogic.Upgrade.Common.Profile;
using JalriNor.Skeleton;
using FenriNo.AppLogic.Mission.Common.Profile;
using JalriNor.Global;

namespace FenriNo.AppLogic.Tutorial.Client
{
    public class ZJobTutorialStep16 : ZJobBaseTutorialStep
    {
        /// <summary>
        /// Each property looks up its controller or widget again on every read, with no caching.
        /// </summary>
        public ZUiLobbyScreenController lobbyScreenController
        {
            get { return GetScreenController<ZUiLobbyScreenController>("lobby_screen"); }
        }

        public ZUiPveMapScreenController pveMapScreenController
        {
            get { return GetScreenController<ZUiPveMapScreenController>("pve_screen"); }
        }

        public ZUiLobbyHudFrameController lobbyHudFrameController
        {
            get { return GetFrameController<ZUiLobbyHudFrameController>(ZUiFrameKey.lobbyHudFrame); }
        }

        public ZUiMissionLobbyWidget missionLobbyWidget
        {
            get { return lobbyScreenController.GetWidget<ZUiMissionLobbyWidget>(); }
        }

        public ZUiMissionsPopupController missionsPopupController
        {
            get { return GetPopupController<ZUiMissionsPopupController>("missions_popup"); }
        }

        protected override IEnumerator CoExecute()
        {
            DisableWidgets();

            yield return CoEnd();

            EnableWidgets();
        }

        /// <summary>
        /// Makes every lobby widget visible but inert and locks the lobby buttons and gems widget.
        /// The offer widget is hidden after the loop so the loop does not show it again.
        /// </summary>
        private void DisableWidgets()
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
            lobbyScreenController.chestMashineLobbyWidget.isInteractable = true;

            lobbyHudFrameController.gemsWidget.isInteractable = true;

            missionsPopupController.isInteractable = true;
            Array.ForEach(missionsPopupController.GetWidgets().ToArray(), x => {x.isInteractable = true;});

            pveMapScreenController.raidButton.isInteractable = true;
            pveMapScreenController.backButton.interactable = true;
            // Level widgets with 0 to 2 stars are unlocked, while 3 or more stars, or a negative
            // count, are locked. For example, starsCount 1 gives true and starsCount 3 gives
            // false.
            Array.ForEach(pveMapScreenController.GetLevelWidgets().ToArray(), x =>
            {
                if (x.starsCount >= 0 && x.starsCount < 3)
                {
                    x.isInteractable = true;
                }
                else
                {
                    x.isInteractable = false;
                }
            });
        }

        private IEnumerator CoShowCompletedMission()
        {
            // Opens the lobby if needed, yielding one frame before the loading and splash popups
            // are hidden. It then waits half a second before pointing at the mission widget.
            if (!ZUiManager.instance.IsScreenShown("lobby_screen"))
            {
                ZUiManager.instance.ShowScreen("lobby_screen");
                yield return null;
            }
            ZUiManager.instance.TryHidePopup(ZUiPopupKey.loadingPopup);
            ZUiManager.instance.TryHidePopup(ZUiPopupKey.splashPopup);

            yield return new WaitForSeconds(0.5f);

            ZUiTutorialArrow.instance.Show(missionLobbyWidget.GetComponent<RectTransform>(), 120f);
            missionLobbyWidget.isVisible = true;
            missionLobbyWidget.isInteractable = true;

            // The mission widget is the only lobby widget made interactable here. The wait ends
            // once the missions popup is shown.
            yield return new WaitWhile(() => !ZUiManager.instance.IsPopupShown("missions_popup"));
            ZUiTutorialArrow.instance.TryHide();

            // Locks the popup and all of its mission widgets, then unlocks only the widget at
            // index 0 and points at its claim button.
            missionsPopupController.isInteractable = false;
            Array.ForEach(missionsPopupController.GetWidgets().ToArray(), x => {x.isInteractable = false;});

            var firstMissionWidget = missionsPopupController.GetWidget(0);
            firstMissionWidget.isInteractable = true;

            ZUiTutorialArrow.instance.Show(firstMissionWidget.claimButton.GetComponent<RectTransform>(), 120f);
            
            bool competedMissionReceived = false;
            // Each pass creates a fresh wait job for one ZProfileEventMissionCompleted on the
            // appLogic bus and compares its missionId with the first widget's settings id. Events
            // for other missions are ignored, so the loop ends only when that mission completes.
            while (!competedMissionReceived)
            {
                var jobWaitMissionCompleteEvent = new ZJobWaitEvent<ZProfileEventMissionCompleted>(ZEventBus.GetBus("appLogic"));
                _executingJobs.Add(jobWaitMissionCompleteEvent);
                yield return ScheduleAndWaitJob(jobWaitMissionCompleteEvent);
                _executingJobs.Remove(jobWaitMissionCompleteEvent);

                if (jobWaitMissionCompleteEvent.ans.message.missionId == firstMissionWidget.settings.id)
                {
                    competedMissionReceived = true;
                }
            }

            ZUiTutorialArrow.instance.TryHide();

            // Locks all mission widgets again after the claim, then pauses one second before
            // returning.
            Array.ForEach(missionsPopupController.GetWidgets().ToArray(), x => {x.isInteractable = false;});
            
            yield return new WaitForSeconds(1f);
        }

        private IEnumerator CoEnd()
        {
            // If the lobby is already shown, nothing happens and the coroutine ends at once.
            // Otherwise it shows the lobby, yields one frame, then hides the loading and splash
            // popups.
            if (!ZUiManager.instance.IsScreenShown("lobby_screen"))
            {
                ZUiManager.instance.ShowScreen("lobby_screen");
                yield return null;
                ZUiManager.instance.TryHidePopup(ZUiPopupKey.loadingPopup);
                ZUiManager.instance.TryHidePopup(ZUiPopupKey.splashPopup);
            }
        }
    }
}
