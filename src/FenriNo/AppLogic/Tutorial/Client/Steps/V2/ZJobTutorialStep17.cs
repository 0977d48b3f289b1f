/*
 * Runs a tutorial step as a coroutine that shows a dialog and leads the player from the lobby into
 * the upgrade screen. There the player starts and completes an upgrade on the "orb_generator"
 * widget, returns to the lobby, and the lobby is then unlocked. CoExecute runs DisableWidgets,
 * then four coroutines in sequence, then EnableWidgets, and each coroutine expects the screen the
 * previous one left open. Progress is gated by WaitWhile polling of screen and popup state and by
 * ZJobWaitEvent jobs on the "appLogic" bus for the upgrade started and completed events. Each job
 * is tracked in _executingJobs while it runs, and the tutorial arrow and tooltip are shown and
 * hidden around each gate.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using FenriNo.AppLogic.Chest.Client.Ui;
using FenriNo.AppLogic.Dungeon.Client;
using FenriNo.AppLogic.Dungeon.Client.Ui;
using FenriNo.AppLogic.Dungeon.Common;
using FenriNo.AppLogic.Mission.Client.Ui;
using FenriNo.AppLogic.Offer.Client.Ui;
using FenriNo.AppLogic.Offer.Common;
using FenriNo.AppLogic.Profile.Common;
using FenriNo.AppLogic.Pve.Client;
using FenriNo.AppLogic.Pve.Client.Ui;
using FenriNo.AppLogic.Pve.Common.Profile;
using FenriNo.AppLogic.Settings.Client;
using FenriNo.AppLogic.Settings.Common;
using FenriNo.AppLogic.Shield.Common;
using FenriNo.AppLogic.Tutorial.Client.Ui;
using FenriNo.AppLogic.Upgrade.Client.Ui;
using FenriNo.AppLogic.Upgrade.Common;
using FenriNo.AppLogic.Upgrade.Common.Profile;
using FenriNo.Common;
using FenriNo.Common.Jobs;
using FenriNo.Common.Messaging;
using FenriNo.Gameplay.Common;
using FenriNo.Menu.Frames;
using FenriNo.Menu.Jobs;
using FenriNo.Menu.Popups.Tutorial;
using FenriNo.Menu.Screens;
using FenriNo.Menu.Utils;
using FenriNo.Menu.Widgets;
using FenriNo.Skeleton.Messages;
using JalriNor;
using JalriNor.Global;
using JalriNor.Skeleton;

namespace FenriNo.AppLogic.Tutorial.Client.Steps.V2
{
    [ZAttTutorialStep(index = 17)]
    public class ZJobTutorialStep17 : ZJobBaseTutorialStep
    {
        /// <summary>
        /// Every controller property resolves its target anew on each access, so it always returns
        /// what is currently registered under that key.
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
            get
            {
                return GetFrameController<ZUiLobbyHudFrameController>(ZUiFrameKey.lobbyHudFrame);
            }
        }

        /// <summary>
        /// Found through the lobby screen controller, so it depends on lobbyScreenController
        /// resolving.
        /// </summary>
        public ZUiHeroUpgradeLobbyWidget heroUpgradeLobbyWidget
        {
            get { return lobbyScreenController.GetWidget<ZUiHeroUpgradeLobbyWidget>(); }
        }

        public ZUiPveMapScreenController pveMapScreenController
        {
            get { return GetScreenController<ZUiPveMapScreenController>("pve_screen"); }
        }

        public ZUiMissionsPopupController missionsPopupController
        {
            get { return GetPopupController<ZUiMissionsPopupController>("missions_popup"); }
        }

        /// <summary>
        /// EnableWidgets is reached only after CoFinishUpgrade has returned, which is once the
        /// lobby screen is shown again.
        /// </summary>
        protected override IEnumerator CoExecute()
        {
            DisableWidgets();
            yield return CoUpgradesRecievedDialog();
            yield return CoOpenUpgradeScreen();
            yield return CoStartUpgrade();
            yield return CoFinishUpgrade();
            EnableWidgets();
        }

        /// <summary>
        /// Locks the lobby and its chest slots the same way step 16 does, but leaves the PvE map
        /// screen and the missions popup alone.
        /// </summary>
        private void DisableWidgets()
        {            
            foreach (var w in lobbyScreenController.GetWidgets())
            {
                w.isVisible = true;
                w.isInteractable = false;
            }
            lobbyScreenController.raidButton.interactable = false;
            lobbyScreenController.helpButton.interactable = false;
            lobbyScreenController.leagueKingsButton.interactable = false;
            lobbyScreenController.leaguesButton.interactable = false;
            lobbyScreenController.GetWidget<ZUiOfferLobbyWidget>().isVisible = false;
            lobbyHudFrameController.gemsWidget.isInteractable = false;
            var sw = lobbyScreenController.chestMashineLobbyWidget;
            sw.isInteractable = false;
            sw.GetSlotWidgets().ToList().ForEach(slot =>
            {
                slot.isInteractable = false;
            });
        }

        /// <summary>
        /// Unlocks all lobby widgets and buttons, the gems widget, the missions popup with each of
        /// its widgets, the PvE map controls and every chest slot.
        /// </summary>
        private void EnableWidgets()
        {
            foreach (var w in lobbyScreenController.GetWidgets())
            {
                w.isInteractable = true;
            }
            lobbyScreenController.raidButton.interactable = true;
            lobbyScreenController.helpButton.interactable = true;
            lobbyScreenController.leagueKingsButton.interactable = true;
            lobbyScreenController.leaguesButton.interactable = true;
            lobbyScreenController.chestMashineLobbyWidget.isInteractable = true;
            lobbyHudFrameController.gemsWidget.isInteractable = true;

            missionsPopupController.isInteractable = true;
            missionsPopupController.GetWidgets().ToList().ForEach(x => x.isInteractable = true);

            pveMapScreenController.raidButton.isInteractable = true;
            pveMapScreenController.backButton.interactable = true;
            // The same star rule as in DisableWidgets applies after the tutorial: starsCount 0 to
            // 2 is playable, and 3 or more, or a negative count, stays locked.
            pveMapScreenController.GetLevelWidgets().ToList().ForEach(x =>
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

            var sw = lobbyScreenController.chestMashineLobbyWidget;
            sw.isInteractable = true;
            sw.GetSlotWidgets().ToList().ForEach(slot =>
            {
                slot.isInteractable = true;
            });
        }

        /// <summary>
        /// Shows the lobby if needed and waits one frame, then hides the loading and splash popups.
        /// </summary>
        private IEnumerator CoUpgradesRecievedDialog()
        {
            if (!ZNewGlob<ZUiManager>.instance.IsScreenShown("lobby_screen"))
            {
                ZNewGlob<ZUiManager>.instance.ShowScreen("lobby_screen");
                yield return null;
            }
            ZNewGlob<ZUiManager>.instance.TryHidePopup(ZUiPopupKey.loadingPopup);
            ZNewGlob<ZUiManager>.instance.TryHidePopup(ZUiPopupKey.splashPopup);
            // Holds the dialog back until isPopupShown reports no popup open, then waits a further
            // half second.
            yield return new WaitWhile(() => ZNewGlob<ZUiManager>.instance.isPopupShown == true);
            yield return new WaitForSeconds(0.5f);

            // The dialog runs as a scheduled job and is tracked in _executingJobs until it
            // finishes.
            var jobShowTutorialDialog = new ZJobShowDialog("tutorial_v2_dialog_30");
            _executingJobs.Add(jobShowTutorialDialog);
            yield return ScheduleAndWaitJob(jobShowTutorialDialog);
            _executingJobs.Remove(jobShowTutorialDialog);

        }

        private IEnumerator CoOpenUpgradeScreen()
        {

            // Only the hero upgrade widget is unlocked, since DisableWidgets locked every other
            // lobby widget. The player's tap on it is what opens "upgrade_dungeon_screen".
            heroUpgradeLobbyWidget.isInteractable = true;
            ZNewGlob<ZUiTutorialArrow>.instance.Show(lobbyScreenController.GetWidget<ZUiHeroUpgradeLobbyWidget>().GetComponent<RectTransform>(), 20);
            yield return new WaitWhile(() => ZNewGlob<ZUiManager>.instance.IsScreenShown("upgrade_dungeon_screen") == false);
            ZNewGlob<ZUiTutorialArrow>.instance.TryHide();
        }

        /// <summary>
        /// Locks every upgrade widget and the back button, then after half a second unlocks only
        /// the orb generator and points at its start button.
        /// </summary>
        private IEnumerator CoStartUpgrade()
        {
            upgradeScreenController.upgradeWidgets.ToList().ForEach(x => x.isInteractable = false);
            upgradeScreenController.backButton.interactable = false;

            yield return new WaitForSeconds(0.5f);
            var orbsGeneratorWidget = upgradeScreenController.GetWidget("orb_generator");
            orbsGeneratorWidget.isInteractable = true;

            ZNewGlob<ZUiManager>.instance.ShowPopup(ZUiPopupKey.tutorialTooltipPopup, "tooltip_26");
            ZNewGlob<ZUiTutorialArrow>.instance.Show(orbsGeneratorWidget.startUpgradeButton.GetComponent<RectTransform>(), -20);
            // The popup controller is fetched before the popup opens, so its close and start
            // buttons are already locked when the player opens it.
            var popupController = ZUiWidgetsUtility.GetPopupController<ZUiUpgradeInfoPopupController>("upgrade_info_popup");
            popupController.closeButton.interactable = false;
            popupController.startButton.interactable = false;
            yield return new WaitWhile(() => ZNewGlob<ZUiManager>.instance.IsPopupShown("upgrade_info_popup") == false);
            ZNewGlob<ZUiTutorialArrow>.instance.TryHide();
            yield return new WaitForSeconds(0.25f);
            // The start button is unlocked only after the popup is up and a quarter second has
            // passed, and then the arrow moves onto it.
            popupController.startButton.interactable = true;
            ZNewGlob<ZUiTutorialArrow>.instance.Show(popupController.startButton.GetComponent<RectTransform>(), -20);

            // Waits until the profile reports that the upgrade has started, then restores both
            // popup buttons and clears the arrow and tooltip.
            var jobWaitEventUpgradeStarted = new ZJobWaitEvent<ZProfileEventUpgradeStarted>(ZEventBus.GetBus("appLogic"));
            _executingJobs.Add(jobWaitEventUpgradeStarted);
            yield return ScheduleAndWaitJob(jobWaitEventUpgradeStarted);
            _executingJobs.Remove(jobWaitEventUpgradeStarted);

            popupController.closeButton.interactable = true;
            popupController.startButton.interactable = true;
            ZNewGlob<ZUiTutorialArrow>.instance.TryHide();
            ZNewGlob<ZUiManager>.instance.TryHidePopup(ZUiPopupKey.tutorialTooltipPopup);
        }

        /// <summary>
        /// Points at the orb generator's complete button and waits for the upgrade completed event.
        /// It then waits for the upgrade popup to open and close, shows dialog 31, and guides the
        /// player back out through the back button.
        /// </summary>
        private IEnumerator CoFinishUpgrade()
        {
            ZNewGlob<ZUiManager>.instance.ShowPopup(ZUiPopupKey.tutorialTooltipPopup, "tooltip_27");
            var orbsGeneratorWidget = upgradeScreenController.GetWidget("orb_generator");
            ZNewGlob<ZUiTutorialArrow>.instance.Show(orbsGeneratorWidget.completeUpgradeButton.GetComponent<RectTransform>(), -20);

            var jobWaitEventUpgradeCompleted = new ZJobWaitEvent<ZProfileEventUpgradeCompleted>(ZEventBus.GetBus("appLogic"));
            _executingJobs.Add(jobWaitEventUpgradeCompleted);
            yield return ScheduleAndWaitJob(jobWaitEventUpgradeCompleted);
            _executingJobs.Remove(jobWaitEventUpgradeCompleted);

            ZNewGlob<ZUiTutorialArrow>.instance.TryHide();
            ZNewGlob<ZUiManager>.instance.TryHidePopup(ZUiPopupKey.tutorialTooltipPopup);

            // The first wait lasts until the upgrade popup appears and the second until the player
            // closes it, and only then is the orb generator locked.
            yield return new WaitWhile(() => ZNewGlob<ZUiManager>.instance.IsPopupShown(ZUiPopupKey.upgradePopup) == false);
            yield return new WaitWhile(() => ZNewGlob<ZUiManager>.instance.IsPopupShown(ZUiPopupKey.upgradePopup) == true);
            orbsGeneratorWidget.isInteractable = false;
            yield return new WaitForSeconds(0.25f);

            var jobShowTutorialDialog = new ZJobShowDialog("tutorial_v2_dialog_31");
            _executingJobs.Add(jobShowTutorialDialog);
            yield return ScheduleAndWaitJob(jobShowTutorialDialog);
            _executingJobs.Remove(jobShowTutorialDialog);

            // The back button stays locked until this point, so the screen can only be left after
            // the closing dialog.
            ZNewGlob<ZUiTutorialArrow>.instance.Show(upgradeScreenController.backButton.GetComponent<RectTransform>(), -20);
            upgradeScreenController.backButton.interactable = true;

            // Once the upgrade screen is gone, the upgrade widgets and back button are unlocked
            // again. The step then waits for the lobby to be shown before CoExecute calls
            // EnableWidgets on it.
            yield return new WaitWhile(() => ZNewGlob<ZUiManager>.instance.IsScreenShown("upgrade_dungeon_screen") == true);
            ZNewGlob<ZUiTutorialArrow>.instance.TryHide();
            upgradeScreenController.upgradeWidgets.ToList().ForEach(x => x.isInteractable = true);
            upgradeScreenController.backButton.interactable = true;

            yield return new WaitWhile(() => ZNewGlob<ZUiManager>.instance.IsScreenShown("lobby_screen") == false);
        }
    }
}
