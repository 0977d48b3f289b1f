/*
 * Locks down the lobby for a tutorial step about upgrading the slime room object and claiming a
 * mission, and holds a coroutine for each stage of that guided flow. CoExecute runs
 * DisableWidgets, which forces every lobby widget visible but non-interactable, disables several
 * lobby and HUD controls and hides the offer widget, then yields once. The stages take the player
 * from an opening dialog into the upgrade screen, then through starting and finishing the slime
 * upgrade. From there they lead back to the lobby and into the missions popup to claim the first
 * mission. Stages unlock the control the tutorial arrow points at, then wait for a screen or popup
 * change or for a profile event on the "appLogic" bus.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using FenriNo.AppLogic.Mission.Client.Ui;
using FenriNo.AppLogic.Mission.Common.Profile;
using FenriNo.AppLogic.Offer.Client.Ui;
using FenriNo.AppLogic.Upgrade.Client.Ui;
using FenriNo.AppLogic.Upgrade.Common.Profile;
using FenriNo.Common.Jobs;
using FenriNo.Common.Messaging;
using FenriNo.Menu.Jobs;
using FenriNo.Menu.Popups.Tutorial;
using FenriNo.Menu.Screens;
using FenriNo.Menu.Utils;
using FenriNo.Settings.Dungeon;
using JalriNor;
using JalriNor.Global;
using JalriNor.Skeleton;
using UnityEngine;

namespace FenriNo.AppLogic.Tutorial.Client
{
    public class ZJobTutorialStep13 : ZJobBaseTutorialStep
    {

        public ZUiLobbyScreenController lobbyScreenController
        {
            get { return GetScreenController<ZUiLobbyScreenController>("lobby_screen"); }
        }

        public ZUiUpgradesScreenController upgradeScreenController
        {
            get { return GetScreenController<ZUiUpgradesScreenController>("upgrade_room_objects_screen"); }
        }

		public Menu.Frames.ZUiLobbyHudFrameController lobbyHudFrameController
		{
			get { return GetFrameController<Menu.Frames.ZUiLobbyHudFrameController>(ZUiFrameKey.lobbyHudFrame); }
		}

		/// <summary>
		/// Scans every upgrade widget and keeps the last one whose type equals the full name of
		/// ZMonsterSlimeSettings. With two matches the later one wins, and it returns null when
		/// none match.
		/// </summary>
		public ZUiUpgradeRoomObjectWidget blubberWidget
        {
            get
            {
                ZUiUpgradeRoomObjectWidget slimeWidget = null;
                for (var i = 0; i < upgradeScreenController.upgradeRoomObjectWidgets.Count; i++)
                {
                    var widget = upgradeScreenController.upgradeRoomObjectWidgets[i];
                    if (widget.type != typeof(ZMonsterSlimeSettings).FullName) continue;
                    slimeWidget = widget;
                }

                return slimeWidget;
            }
        }

        /// <summary>
        /// Resolved from the lobby screen on each read, like the controller properties above.
        /// </summary>
        public ZUiMissionLobbyWidget missionLobbyWidget
        {
            get
            {
                return lobbyScreenController.GetWidget<ZUiMissionLobbyWidget>();
            }
        }

        public ZUiMissionsPopupController missionsPopupController
        {
            get { return GetPopupController<ZUiMissionsPopupController>("missions_popup"); }
        }

        protected override IEnumerator CoExecute()
        {
            DisableWidgets();

            yield return null;
        }

        private void DisableWidgets()
        {
			var widgetIter = lobbyScreenController.GetWidgets().GetEnumerator();
			while (widgetIter.MoveNext())
			{
				var widget = widgetIter.Current;
                // Unlike the chest step, every lobby widget is also forced visible here before
                // being disabled.
                widget.isVisible = true;
				widget.isInteractable = false;
			}

			lobbyScreenController.raidButton.interactable = false;
			lobbyScreenController.helpButton.interactable = false;
			lobbyScreenController.leagueKingsButton.interactable = false;
			lobbyScreenController.leaguesButton.interactable = false;

			var offerLobbyWidget = lobbyScreenController.GetWidget<ZUiOfferLobbyWidget>();
			offerLobbyWidget.isVisible = false;

			lobbyHudFrameController.gemsWidget.isInteractable = false;
		}

        private IEnumerator CoShowUpgradeDialog()
        {
			if (!ZNewGlob<ZUiManager>.instance.IsScreenShown("lobby_screen"))
			{
				ZNewGlob<ZUiManager>.instance.ShowScreen("lobby_screen", null);
				yield return null;
			}

			ZNewGlob<ZUiManager>.instance.TryHidePopup(ZUiPopupKey.loadingPopup);
			ZNewGlob<ZUiManager>.instance.TryHidePopup(ZUiPopupKey.splashPopup);

            // The keyless isPopupShown is polled until no popup is reported open; then half a
            // second passes before the first step-13 dialog is shown.
            yield return new WaitWhile(() => ZNewGlob<ZUiManager>.instance.isPopupShown);
            yield return new WaitForSeconds(0.5f);

            var jobShowTutorialDialog = new ZJobShowDialog("tutorial_step_13_dialog_1");
            _executingJobs.Add(jobShowTutorialDialog);
            yield return ScheduleAndWaitJob(jobShowTutorialDialog);
            _executingJobs.Remove(jobShowTutorialDialog);
		}

        private IEnumerator CoOpenUpgradeScreen()
        {
            // The objects-upgrade widget is made interactable and visible, and the arrow points at
            // it. The coroutine then waits until the upgrade screen is shown, which means the
            // player has opened it.
            var objectsUpgradeWidget = lobbyScreenController.GetWidget<ZUiObjectsUpgradeLobbyWidget>();
            objectsUpgradeWidget.isInteractable = true;
            lobbyScreenController.GetWidget<ZUiObjectsUpgradeLobbyWidget>().isVisible = true;
            ZNewGlob<ZUiTutorialArrow>.instance.Show(objectsUpgradeWidget.GetComponent<RectTransform>(), -120f);

            yield return new WaitWhile(() => !ZNewGlob<ZUiManager>.instance.IsScreenShown("upgrade_room_objects_screen"));

			// Once on the upgrade screen, the lobby widget is locked again and the back, test
			// dungeon and workshop buttons are disabled; CoExitUpgradeScreen re-enables them.
			objectsUpgradeWidget.isInteractable = false;
			ZNewGlob<ZUiTutorialArrow>.instance.TryHide();

            upgradeScreenController.backButton.interactable = false;
            upgradeScreenController.testDungeonButton.interactable = false;
            upgradeScreenController.workshopButton.interactable = false;
		}

        private IEnumerator CoStartUpgradeSlime()
        {
            yield return 0.50f;
            var shieldsUpgradeRoomObjectType = typeof(ZMonsterSlimeSettings).FullName;
            ZNewGlob<ZUiManager>.instance.ShowPopup(ZUiPopupKey.tutorialTooltipPopup, "tooltip_21");

            // Widgets whose type matches the slime settings name stay interactable; every other
            // upgrade widget is locked.
            for (var i = 0; i < upgradeScreenController.upgradeRoomObjectWidgets.Count; i++)
            {
                var widget = upgradeScreenController.upgradeRoomObjectWidgets[i];
                if (widget.type != shieldsUpgradeRoomObjectType)
                {
                    widget.isInteractable = false;
                    continue;
                }

                widget.isInteractable = true;
            }

            ZNewGlob<ZUiTutorialArrow>.instance.Show(blubberWidget.startUpgradeButton.GetComponent<RectTransform>(), -20f);

            // Both info popup buttons are locked before the popup opens. Start is unlocked 0.25 s
            // after the popup appears, while close stays locked until the upgrade-started event.
            var popupController = ZUiWidgetsUtility.GetPopupController<ZUiUpgradeInfoPopupController>("upgrade_info_popup");
            popupController.closeButton.interactable = false;
            popupController.startButton.interactable = false;

            yield return new WaitWhile(() => !ZNewGlob<ZUiManager>.instance.IsPopupShown("upgrade_info_popup"));
            ZNewGlob<ZUiTutorialArrow>.instance.TryHide();
            yield return new WaitForSeconds(0.25f);

            popupController.startButton.interactable = true;
            ZNewGlob<ZUiTutorialArrow>.instance.Show(popupController.startButton.GetComponent<RectTransform>(), -20f);

			// Despite the variable name, this job waits for ZProfileEventUpgradeStarted, the
			// moment the upgrade begins, not its completion.
			var jobWaitUpgradeCompleted = new ZJobWaitEvent<ZProfileEventUpgradeStarted>(ZEventBus.GetBus("appLogic"));
            _executingJobs.Add(jobWaitUpgradeCompleted);
			yield return ScheduleAndWaitJob(jobWaitUpgradeCompleted);
            _executingJobs.Remove(jobWaitUpgradeCompleted);

            // Both popup buttons are restored once the upgrade has started, undoing the locks set
            // before the popup opened.
            popupController.closeButton.interactable = true;
            popupController.startButton.interactable = true;
			ZNewGlob<ZUiTutorialArrow>.instance.TryHide();
			ZNewGlob<ZUiManager>.instance.TryHidePopup(ZUiPopupKey.tutorialTooltipPopup);
		}

        private IEnumerator CoFinishUpgradeSlime()
        {
			ZNewGlob<ZUiManager>.instance.ShowPopup(ZUiPopupKey.tutorialTooltipPopup, "tooltip_22");
			// The arrow now targets the complete button on the slime widget itself, not on the
			// info popup.
			ZNewGlob<ZUiTutorialArrow>.instance.Show(blubberWidget.completeUpgradeButton.GetComponent<RectTransform>(), -20f);

			var jobWaitUpgradeCompleted = new ZJobWaitEvent<ZProfileEventUpgradeCompleted>(ZEventBus.GetBus("appLogic"));
			_executingJobs.Add(jobWaitUpgradeCompleted);
			yield return ScheduleAndWaitJob(jobWaitUpgradeCompleted);
			_executingJobs.Remove(jobWaitUpgradeCompleted);

			ZNewGlob<ZUiTutorialArrow>.instance.TryHide();
			ZNewGlob<ZUiManager>.instance.TryHidePopup(ZUiPopupKey.tutorialTooltipPopup);

			// Waits for the upgrade popup to open and then to close, so the stage ends only after
			// the player dismisses it.
			yield return new WaitWhile(() => !ZNewGlob<ZUiManager>.instance.IsPopupShown(ZUiPopupKey.upgradePopup));
			yield return new WaitWhile(() => ZNewGlob<ZUiManager>.instance.IsPopupShown(ZUiPopupKey.upgradePopup));
        }

		private IEnumerator CoUpgradeFinishDialog()
		{
			// Every upgrade widget is locked while the third dialog plays.
			for (var i = 0; i < upgradeScreenController.upgradeRoomObjectWidgets.Count; i++)
			{
				var widget = upgradeScreenController.upgradeRoomObjectWidgets[i];
				widget.isInteractable = false;
			}

			yield return new WaitForSeconds(0.5f);
			var jobShowTutorialDialog = new ZJobShowDialog("tutorial_step_13_dialog_3");
			_executingJobs.Add(jobShowTutorialDialog);
			yield return ScheduleAndWaitJob(jobShowTutorialDialog);
			_executingJobs.Remove(jobShowTutorialDialog);
		}

        private IEnumerator CoExitUpgradeScreen()
        {
            // Only the back button is unlocked here; the test dungeon and workshop buttons stay
            // locked until the lobby is reached.
            ZNewGlob<ZUiTutorialArrow>.instance.Show(upgradeScreenController.backButton.GetComponent<RectTransform>(), 0.5f);
            upgradeScreenController.backButton.interactable = true;

			// After the lobby is shown, all upgrade widgets and the three upgrade screen buttons
			// are made interactable again, undoing the locks from earlier stages.
			yield return new WaitWhile(() => !ZNewGlob<ZUiManager>.instance.IsScreenShown("lobby_screen"));
			Array.ForEach(upgradeScreenController.upgradeRoomObjectWidgets.ToArray(), x => x.isInteractable = true);
            ZNewGlob<ZUiTutorialArrow>.instance.TryHide();
            upgradeScreenController.backButton.interactable = true;
            upgradeScreenController.testDungeonButton.interactable = true;
            upgradeScreenController.workshopButton.interactable = true;
		}

        private IEnumerator CoShowCompletedMission()
        {
            yield return new WaitForSeconds(0.5f);
            // The mission widget is shown and unlocked, and the arrow points at it until the
            // missions popup opens.
            ZNewGlob<ZUiTutorialArrow>.instance.Show(missionLobbyWidget.GetComponent<RectTransform>(), 120f);
			missionLobbyWidget.isVisible = true;
			missionLobbyWidget.isInteractable = true;

            yield return new WaitWhile(() => !ZNewGlob<ZUiManager>.instance.IsPopupShown("missions_popup"));
            ZNewGlob<ZUiTutorialArrow>.instance.TryHide();

			// The whole popup and all its mission widgets are locked, then the widget at index 0
			// is unlocked and its claim button gets the arrow.
			missionsPopupController.isInteractable = false;
			Array.ForEach(missionsPopupController.GetWidgets().ToArray(), x => x.isInteractable = false);

			var firstMissionWidget = missionsPopupController.GetWidget(0);
            firstMissionWidget.isInteractable = true;
            ZNewGlob<ZUiTutorialArrow>.instance.Show(firstMissionWidget.claimButton.GetComponent<RectTransform>(), 120f);

            // Loops because a completion event may concern another mission. Each pass waits for
            // one event and exits only when its missionId equals the first widget's settings id;
            // an event for any other id just starts a new wait job.
            while (true)
            {
                var jobWaitMissionCompleteEvent = new ZJobWaitEvent<ZProfileEventMissionCompleted>(ZEventBus.GetBus("appLogic"));
                _executingJobs.Add(jobWaitMissionCompleteEvent);
                yield return ScheduleAndWaitJob(jobWaitMissionCompleteEvent);
                _executingJobs.Remove(jobWaitMissionCompleteEvent);

                if (jobWaitMissionCompleteEvent.ans.message.missionId == firstMissionWidget.settings.id)
                    break;
            }

			ZNewGlob<ZUiTutorialArrow>.instance.TryHide();
			// Mission widgets are locked again while the closing dialog runs, then unlocked after
			// it finishes.
			Array.ForEach(missionsPopupController.GetWidgets().ToArray(), x => x.isInteractable = false);

            yield return new WaitForSeconds(1f);
			var jobShowTutorialDialog = new ZJobShowDialog("tutorial_step_13_dialog_4");
			_executingJobs.Add(jobShowTutorialDialog);
			yield return ScheduleAndWaitJob(jobShowTutorialDialog);
			_executingJobs.Remove(jobShowTutorialDialog);

			Array.ForEach(missionsPopupController.GetWidgets().ToArray(), x => x.isInteractable = true);
		}
    }
}
