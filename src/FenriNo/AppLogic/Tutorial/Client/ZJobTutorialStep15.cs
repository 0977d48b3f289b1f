/*
 * Runs a guided hero-upgrade walkthrough. It locks most lobby controls and plays a dialog, then
 * points the player at the hero upgrade widget. On the upgrade screen only the hero_health upgrade
 * can be started and completed, with each stage driven by profile events on the appLogic bus.
 * After that it leads the player back to the lobby, adds a chest and opens the league screen.
 * CoExecute runs the stages strictly in sequence between DisableWidgets and EnableWidgets. The
 * dialog and event-wait jobs sit in the shared _executingJobs list while they run.
 */
using System;
using System.Collections;
using System.Linq;
using UnityEngine;
using FenriNo.AppLogic.Chest.Client;
using FenriNo.AppLogic.Chest.Common.Settings;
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
using FenriNo.AppLogic.Mission.Client.Ui;
using JalriNor.Skeleton;
using JalriNor.Global;

namespace FenriNo.AppLogic.Tutorial.Client
{
    [ZAttTutorialStep(index = 12)]
    public class ZJobTutorialStep15 : ZJobBaseTutorialStep
    {
        /// <summary>
        /// Each controller and widget property looks up its target again on every read, with no
        /// caching. The two widget properties first resolve the lobby screen controller and then
        /// look the widget up on it.
        /// </summary>
        public ZUiLobbyScreenController lobbyScreenController
        {
            get { return GetScreenController<ZUiLobbyScreenController>("lobby_screen"); }
        }

        public ZUiUpgradesScreenController upgradeScreenController
        {
            get { return GetScreenController<ZUiUpgradesScreenController>("upgrade_dungeon_screen"); }
        }

        public ZUiLobbyHudFrameController lobbyHudFrameController
        {
            get { return GetFrameController<ZUiLobbyHudFrameController>(ZUiFrameKey.lobbyHudFrame); }
        }

        public ZUiHeroUpgradeLobbyWidget heroUpgradeLobbyWidget
        {
            get { return lobbyScreenController.GetWidget<ZUiHeroUpgradeLobbyWidget>(); }
        }

        public ZUiPveMapScreenController pveMapScreenController
        {
            get { return GetScreenController<ZUiPveMapScreenController>("pve_screen"); }
        }

        public ZUiMissionLobbyWidget missionLobbyWidget
        {
            get { return lobbyScreenController.GetWidget<ZUiMissionLobbyWidget>(); }
        }

        public ZUiMissionsPopupController missionsPopupController
        {
            get { return GetPopupController<ZUiMissionsPopupController>("missions_popup"); }
        }

        /// <summary>
        /// Each stage starts only after the previous one's waits on screens, popups or events have
        /// finished. Lobby controls stay locked from DisableWidgets until EnableWidgets runs at the
        /// very end.
        /// </summary>
        protected override IEnumerator CoExecute()
        {
            DisableWidgets();

            yield return CoUpgradesRecievedDialog();
            yield return CoOpenUpgradeScreen();
            yield return CoUpgradeHealth();
            yield return CoFinishUpgradeHealth();
            yield return CoBackToLobby();

            EnableWidgets();
        }

        /// <summary>
        /// Makes every lobby widget visible but inert, and locks the lobby buttons and the HUD gems
        /// widget. The offer widget is hidden after the loop, so the loop's isVisible = true does
        /// not show it again.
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

        /// <summary>
        /// Restores interactivity on the lobby, the HUD gems widget, the missions popup and the PvE
        /// map. It changes no visibility, so the offer widget hidden by DisableWidgets stays
        /// hidden.
        /// </summary>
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
            // Only level widgets with 0 to 2 stars become interactable. For example, starsCount 2
            // gives true, while starsCount 3, or any negative count, gives false.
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

        private IEnumerator CoUpgradesRecievedDialog()
        {
            // When the lobby has to be opened here, one frame is yielded before the loading and
            // splash popups are hidden.
            if (!ZUiManager.instance.IsScreenShown("lobby_screen"))
            {
                ZUiManager.instance.ShowScreen("lobby_screen");
                yield return null;
            }
            ZUiManager.instance.TryHidePopup(ZUiPopupKey.loadingPopup);
            ZUiManager.instance.TryHidePopup(ZUiPopupKey.splashPopup);

            // Waits until no popup at all is shown, then half a second more, so the dialog does
            // not open while another popup is up.
            yield return new WaitWhile(() => ZUiManager.instance.isPopupShown);
            yield return new WaitForSeconds(0.5f);

            var jobShowTutorialDialog = new ZJobShowDialog("tutorial_dialog_26");
            // The dialog job stays in _executingJobs only while it runs and is removed once
            // ScheduleAndWaitJob returns. The same add, wait and remove pattern wraps the later
            // dialog and event jobs.
            _executingJobs.Add(jobShowTutorialDialog);
            yield return ScheduleAndWaitJob(jobShowTutorialDialog);
            _executingJobs.Remove(jobShowTutorialDialog);
        }

        private IEnumerator CoOpenUpgradeScreen()
        {
            // DisableWidgets left every lobby widget inert, so only the hero upgrade widget is
            // unlocked here, with the arrow pointing at it.
            heroUpgradeLobbyWidget.isInteractable = true;
            ZUiTutorialArrow.instance.Show(lobbyScreenController.GetWidget<ZUiHeroUpgradeLobbyWidget>().GetComponent<RectTransform>(), 20f);

            // Waiting for user to open 'upgrade_dungoen_screen'.
            yield return new WaitWhile(() => !ZUiManager.instance.IsScreenShown("upgrade_dungeon_screen"));
            ZUiTutorialArrow.instance.TryHide();
        }

        private IEnumerator CoUpgradeHealth()
        {
            // Locks all upgrade widgets and the back button first. After half a second only the
            // hero_health widget is unlocked, so that upgrade is the only way forward.
            Array.ForEach(upgradeScreenController.upgradeWidgets.ToArray(), x => x.isInteractable = false);
            upgradeScreenController.backButton.interactable = false;
            yield return new WaitForSeconds(0.5f);

            var heroHealthWidget = upgradeScreenController.GetWidget("hero_health");
            heroHealthWidget.isInteractable = true;

            ZUiManager.instance.ShowPopup(ZUiPopupKey.tutorialTooltipPopup, "tooltip_26");
            ZUiTutorialArrow.instance.Show(heroHealthWidget.startUpgradeButton.GetComponent<RectTransform>(), -20f);

            // The upgrade info popup's close and start buttons are locked before the popup opens.
            // The player therefore cannot dismiss it or start the upgrade until, after a 0.25
            // second pause, start is unlocked and the arrow moves onto it.
            var popupController = ZUiWidgetsUtility.GetPopupController<ZUiUpgradeInfoPopupController>("upgrade_info_popup");
            popupController.closeButton.interactable = false;
            popupController.startButton.interactable = false;

            yield return new WaitWhile(() => !ZUiManager.instance.IsPopupShown("upgrade_info_popup"));
            ZUiTutorialArrow.instance.TryHide();

            yield return new WaitForSeconds(0.25f);
            popupController.startButton.interactable = true;
            ZUiTutorialArrow.instance.Show(popupController.startButton.GetComponent<RectTransform>(), -20f);

            // Resumes on the first ZProfileEventUpgradeStarted on the appLogic bus. The event's
            // content is not checked, so any started upgrade ends the wait.
            var jobWaitUpgradeStarted = new ZJobWaitEvent<ZProfileEventUpgradeStarted>(ZEventBus.GetBus("appLogic"));
            _executingJobs.Add(jobWaitUpgradeStarted);
            yield return ScheduleAndWaitJob(jobWaitUpgradeStarted);
            _executingJobs.Remove(jobWaitUpgradeStarted);

            // Once the upgrade has started, both popup buttons are unlocked again and the arrow
            // and tooltip are removed.
            popupController.closeButton.interactable = true;
            popupController.startButton.interactable = true;
            ZUiTutorialArrow.instance.TryHide();
            ZUiManager.instance.TryHidePopup(ZUiPopupKey.tutorialTooltipPopup);
        }

        private IEnumerator CoFinishUpgradeHealth()
        {
            // Points at the hero_health complete button and waits for
            // ZProfileEventUpgradeCompleted, again without checking which upgrade completed.
            ZUiManager.instance.ShowPopup(ZUiPopupKey.tutorialTooltipPopup, "tooltip_27");
            var heroHealthWidget = upgradeScreenController.GetWidget("hero_health");
            ZUiTutorialArrow.instance.Show(heroHealthWidget.completeUpgradeButton.GetComponent<RectTransform>(), -20f);

            var jobWaitUpgradeCompleted = new ZJobWaitEvent<ZProfileEventUpgradeCompleted>(ZEventBus.GetBus("appLogic"));
            _executingJobs.Add(jobWaitUpgradeCompleted);
            yield return ScheduleAndWaitJob(jobWaitUpgradeCompleted);
            _executingJobs.Remove(jobWaitUpgradeCompleted);

            ZUiTutorialArrow.instance.TryHide();
            ZUiManager.instance.TryHidePopup(ZUiPopupKey.tutorialTooltipPopup);

            // The two waits run in order: first until the upgrade popup appears, then until it is
            // closed. The step stays here until that popup has been both shown and hidden.
            yield return new WaitWhile(() => !ZUiManager.instance.IsPopupShown(ZUiPopupKey.upgradePopup));
            yield return new WaitWhile(() => ZUiManager.instance.IsPopupShown(ZUiPopupKey.upgradePopup));

            // Locks the hero_health widget again, then waits 0.25 seconds before the next dialog.
            heroHealthWidget.isInteractable = false;
            
            yield return new WaitForSeconds(0.25f);

            var jobShowTutorialDialog = new ZJobShowDialog("tutorial_dialog_27");
            _executingJobs.Add(jobShowTutorialDialog);
            yield return ScheduleAndWaitJob(jobShowTutorialDialog);
            _executingJobs.Remove(jobShowTutorialDialog);

            // Showing TutorialArrow before 'upgrade_dungeon_screen' back button.
            ZUiTutorialArrow.instance.Show(upgradeScreenController.backButton.GetComponent<RectTransform>(), -20f);
            // Unlocks the back button with the arrow on it. The wait ends when the upgrade screen
            // is no longer shown, after which all upgrade widgets and the back button are unlocked
            // again.
            upgradeScreenController.backButton.interactable = true;
            yield return new WaitWhile(() => ZUiManager.instance.IsScreenShown("upgrade_dungeon_screen"));
            ZUiTutorialArrow.instance.TryHide();
            
            Array.ForEach(upgradeScreenController.upgradeWidgets.ToArray(), x => x.isInteractable = true);
            upgradeScreenController.backButton.interactable = true;
        }

        private IEnumerator CoBackToLobby()
        {
            // Waits for the lobby to be back on screen, then half a second before the dialog.
            yield return new WaitWhile(() => !ZUiManager.instance.IsScreenShown("lobby_screen"));
            yield return new WaitForSeconds(0.5f);

            var jobShowTutorialDialog = new ZJobShowDialog("tutorial_dialog_28");
            _executingJobs.Add(jobShowTutorialDialog);
            yield return ScheduleAndWaitJob(jobShowTutorialDialog);
            _executingJobs.Remove(jobShowTutorialDialog);

            var chestSettings = ZSettingsManager.instance.GetSettings<ZChestGeneralSettings>();
            // Passes the chest job the setting starsToNewChest minus 3; for example,
            // starsToNewChest = 10 gives 7. The step resumes only after the job finishes, and then
            // opens the league screen.
            var jobChestAdd = new ZJobChestAdd("tutorial4", chestSettings.starsToNewChest-3);
            yield return ScheduleAndWaitJob(jobChestAdd);

            ZUiManager.instance.ShowScreen("league_screen");
        }
    }
}
