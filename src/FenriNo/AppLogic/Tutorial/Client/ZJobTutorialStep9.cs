/*
 * Runs one tutorial step as a coroutine. It walks the player from the lobby into the upgrade
 * screen, then onto the defence screen to unseal and place two maps, then back to the upgrade
 * screen to start and finish a slime upgrade, and finally back to the lobby. CoExecute first locks
 * most lobby, upgrade and defence controls. It then runs the sub-coroutines in a fixed order; each
 * one unlocks only the control it points an arrow or swipe tooltip at, and waits for a screen
 * change or an "appLogic" bus event before going on. Dialogs and event waits run as jobs held in
 * the inherited _executingJobs list while they are awaited. The _unsealingComplete flag is shared
 * between CoUnsealMap and an object event handler, which CoUnseal subscribes and which CoUnseal or
 * DoForceFetch unsubscribes.
 */
using System;
using System.Collections;
using System.Linq;
using UnityEngine;
using FenriNo.Settings.Dungeon;
using JalriNor;
using JalriNor.Global;
using JalriNor.Skeleton;
using FenriNo.AppLogic.Upgrade.Client;
using FenriNo.AppLogic.Defence.Client;
using FenriNo.AppLogic.Defence.Client.Ui;
using FenriNo.Common.Jobs;
using FenriNo.AppLogic.Upgrade.Common.Profile;
using FenriNo.AppLogic.Mission.Client.Ui;
using FenriNo.AppLogic.Upgrade.Client.Ui;
using FenriNo.AppLogic.Mission.Common.Profile;
using FenriNo.AppLogic.Offer.Client.Ui;
using FenriNo.Common.Messaging;
using FenriNo.Menu.Jobs;
using FenriNo.Menu.Popups.Tutorial;
using FenriNo.Menu.Screens;
using FenriNo.AppLogic.Defence.Common.Profile;
using FenriNo.Menu.Widgets;
using FenriNo.AppLogic.Mission.Client;
using FenriNo.AppLogic.Defence.Common;
using FenriNo.Menu.Frames;
using FenriNo.Menu.Utils;

namespace FenriNo.AppLogic.Tutorial.Client
{
    [ZAttTutorialStep(index = 8)]
    public class ZJobTutorialStep9 : ZJobBaseTutorialStep
    {
        /// <summary>
        /// Set by OnUnsealingCompete when the "defence_map_unsealing_completed" object event fires.
        /// CoUnsealMap clears it before waiting on it, so a value left over from the first map's
        /// pass cannot let the second pass through early.
        /// </summary>
        bool _unsealingComplete;

        /// <summary>
        /// The controller properties below call their lookup again on every access, each by its own
        /// screen, frame or popup key, rather than keeping a reference.
        /// </summary>
        public ZUiLobbyScreenController lobbyScreenController => GetScreenController<ZUiLobbyScreenController>("lobby_screen");

        public ZUiLobbyHudFrameController lobbyHudFrameController => GetFrameController<ZUiLobbyHudFrameController>(ZUiFrameKey.lobbyHudFrame);

        public ZUiMissionLobbyWidget missionLobbyWidget => lobbyScreenController.GetWidget<ZUiMissionLobbyWidget>();

        public ZUiObjectsUpgradeLobbyWidget upgradeObjectsLobbyWidget => lobbyScreenController.GetWidget<ZUiObjectsUpgradeLobbyWidget>();

        public ZUiMissionsPopupController missionsPopupController => GetPopupController<ZUiMissionsPopupController>("missions_popup");

        public ZUiUpgradesScreenController upgradeScreenController => GetScreenController<ZUiUpgradesScreenController>("upgrade_room_objects_screen");

        public ZUiDefenceScreenController defenceScreenController => GetScreenController<ZUiDefenceScreenController>("defence_screen");

        /// <summary>
        /// Scans every upgrade room object widget and keeps the last one whose type string equals
        /// the full name of ZMonsterSlimeSettings. The loop does not stop at the first match, and
        /// the result is null when nothing matches.
        /// </summary>
        public ZUiUpgradeRoomObjectWidget blubberWidget
        {
            get
            {
                ZUiUpgradeRoomObjectWidget widget = null;
                for (int i = 0; i < upgradeScreenController.upgradeRoomObjectWidgets.Count; i++)
                {
                    var it = upgradeScreenController.upgradeRoomObjectWidgets[i];
                    if (it.type == typeof(ZMonsterSlimeSettings).FullName)
                    {
                        widget = it;
                    }
                }
                return widget;
            }
        }

        protected override IEnumerator CoExecute()
        {
            // Locks the UI before any screen change, so the player can touch only what each later
            // stage unlocks.
            DisableWidgets();

            // When the lobby is not already up, it is shown and one frame is yielded before the
            // popups are hidden and the half-second pause starts.
            if (!ZNewGlob<ZUiManager>.instance.IsScreenShown("lobby_screen"))
            {
                ZNewGlob<ZUiManager>.instance.ShowScreen("lobby_screen", null);
                yield return null;
            }

            ZNewGlob<ZUiManager>.instance.TryHidePopup(ZUiPopupKey.loadingPopup, null);
            ZNewGlob<ZUiManager>.instance.TryHidePopup(ZUiPopupKey.splashPopup, null);

            yield return new WaitForSeconds(0.5f);

            // Order matters here. CoShowWorkshop returns once the defence screen is shown, and
            // CoUnseal works on that screen. CoBackToUpgradeScreen returns only after the defence
            // screen is gone, which is where the three upgrade stages expect the player to be.
            yield return CoShowWorkshop();
            yield return CoUnseal();
            yield return CoBackToUpgradeScreen();

            yield return CoStartUpgradeSlime();
            yield return CoFinishUpgradeSlime();
            yield return CoUpgradeFinishDialog();

            // CoExitUpgradeScreen returns once the lobby is shown again, and only then is the lock
            // from DisableWidgets lifted.
            yield return CoExitUpgradeScreen();

            EnableWidgets();
        }

        /// <summary>
        /// Removes the same subscription that CoUnseal adds and normally removes at its end, so
        /// after a forced fetch OnUnsealingCompete no longer sets _unsealingComplete.
        /// </summary>
        protected override void DoForceFetch(ZAnsSimple ans, ref ZIJob restoringJob)
        {
            base.DoForceFetch(ans, ref restoringJob);

            ZObjectExtEvent.TryUnsubscribeEvent(this, "defence_map_unsealing_completed", OnUnsealingCompete);
        }

        /// <summary>
        /// Every lobby widget is forced visible but non-interactable first. The mission and offer
        /// lobby widgets are hidden afterwards, so reversing these steps would make them visible
        /// again.
        /// </summary>
        private void DisableWidgets()
        {
            foreach (ZUiInteractableWidget widget in lobbyScreenController.GetWidgets())
            {
                widget.isVisible = true;
                widget.isInteractable = false;
            }

            missionLobbyWidget.isVisible = false;

            lobbyScreenController.raidButton.interactable = false;
            lobbyScreenController.helpButton.interactable = false;
            lobbyScreenController.leagueKingsButton.interactable = false;
            lobbyScreenController.leaguesButton.interactable = false;
            lobbyScreenController.GetWidget<ZUiOfferLobbyWidget>().isVisible = false;

            lobbyHudFrameController.gemsWidget.isInteractable = false;

            upgradeScreenController.backButton.interactable = false;
            upgradeScreenController.workshopButton.interactable = false;
            upgradeScreenController.testDungeonButton.interactable = false;
            // ToArray copies the widget collection into an array so that Array.ForEach can apply
            // the setter to each element; the same pattern is used for every slot and popup widget
            // set below.
            Array.ForEach(upgradeScreenController.upgradeRoomObjectWidgets.ToArray(), x => x.isInteractable = false);

            DisableDefenceWidgets();
        }

        /// <summary>
        /// Locks the defence screen: its back and test buttons, the unsealing and bucket widgets,
        /// and every sealed, unsealed and defence slot widget. CoUnseal calls it again at the start
        /// of each map pass to undo what the previous pass unlocked.
        /// </summary>
        private void DisableDefenceWidgets()
        {
            defenceScreenController.backButton.interactable = false;
            defenceScreenController.testButton.interactable = false;
            defenceScreenController.unsealingWidget.isInteractable = false;
            defenceScreenController.bucketWidget.isInteractable = false;
            Array.ForEach(defenceScreenController.GetSealedSlotWidgets().ToArray(), x => x.isInteractable = false);
            Array.ForEach(defenceScreenController.GetUnsealedSlotWidgets().ToArray(), x => x.isInteractable = false);
            Array.ForEach(defenceScreenController.GetDefenceSlotWidgets().ToArray(), x => x.isInteractable = false);
        }

        /// <summary>
        /// Mirrors DisableWidgets for interactability only. No visibility is set here, so the
        /// mission and offer lobby widgets hidden there stay as they are, and the other lobby
        /// widgets stay visible.
        /// </summary>
        private void EnableWidgets()
        {
            foreach (ZUiInteractableWidget widget in lobbyScreenController.GetWidgets())
            {
                widget.isInteractable = true;
            }

            lobbyScreenController.raidButton.interactable = true;
            lobbyScreenController.helpButton.interactable = true;
            lobbyScreenController.leagueKingsButton.interactable = true;
            lobbyScreenController.leaguesButton.interactable = true;

            lobbyHudFrameController.gemsWidget.isInteractable = true;

            upgradeScreenController.backButton.interactable = true;
            upgradeScreenController.workshopButton.interactable = true;
            upgradeScreenController.testDungeonButton.interactable = true;
            Array.ForEach(upgradeScreenController.upgradeRoomObjectWidgets.ToArray(), x => x.isInteractable = true);

            EnableDefenceWidgets();
        }

        /// <summary>
        /// Reverses DisableDefenceWidgets for exactly the same set of defence controls.
        /// </summary>
        private void EnableDefenceWidgets()
        {
            defenceScreenController.backButton.interactable = true;
            defenceScreenController.testButton.interactable = true;
            defenceScreenController.unsealingWidget.isInteractable = true;
            defenceScreenController.bucketWidget.isInteractable = true;
            Array.ForEach(defenceScreenController.GetSealedSlotWidgets().ToArray(), x => x.isInteractable = true);
            Array.ForEach(defenceScreenController.GetUnsealedSlotWidgets().ToArray(), x => x.isInteractable = true);
            Array.ForEach(defenceScreenController.GetDefenceSlotWidgets().ToArray(), x => x.isInteractable = true);
        }

        private IEnumerator CoShowCompletedFirstMission()
        {
            // The id is read from the first active mission before any claim, so the completion
            // events below can be matched against it.
            var firstMissionId = ZNewGlob<ZMissionManager>.instance.GetActiveMissionsIds()[0];

            ZNewGlob<ZUiTutorialArrow>.instance.Show(missionLobbyWidget.GetComponent<RectTransform>(), 120f);

            missionLobbyWidget.isVisible = true;
            missionLobbyWidget.isInteractable = true;
            // WaitWhile with a negated check means "wait until"; here it waits until the missions
            // popup is shown. The same pattern is used throughout for reaching a screen or popup.
            yield return new WaitWhile(() => !ZNewGlob<ZUiManager>.instance.IsPopupShown("missions_popup"));

            ZNewGlob<ZUiTutorialArrow>.instance.TryHide();

            // The whole popup is locked, and then only its first widget is unlocked, the one whose
            // claim button gets the arrow.
            missionsPopupController.isInteractable = false;
            var content = missionsPopupController.GetWidget(0);
            content.isInteractable = true;

            ZNewGlob<ZUiTutorialArrow>.instance.Show(content.claimButton.GetComponent<RectTransform>(), 120f);

            // Each pass waits for a fresh mission-completed event on the "appLogic" bus. Events
            // for other missions are ignored, and the loop ends only when the event's missionId
            // equals the id captured above.
            while (true)
            {
                var waitCompletedMission = new ZJobWaitEvent<ZProfileEventMissionCompleted>(ZEventBus.GetBus("appLogic"));
                _executingJobs.Add(waitCompletedMission);
                yield return ScheduleAndWaitJob(waitCompletedMission);
                _executingJobs.Remove(waitCompletedMission);

                if (waitCompletedMission.ans.message.missionId == firstMissionId)
                    break;
            }

            ZNewGlob<ZUiTutorialArrow>.instance.TryHide();

            missionsPopupController.isInteractable = false;
            // After the claim, the popup and every one of its widgets are locked, followed by a
            // one-second pause.
            Array.ForEach(missionsPopupController.GetWidgets().ToArray(), x => x.isInteractable = false);

            yield return new WaitForSeconds(1f);
        }

        /// <summary>
        /// Points at the help button of the first missions popup widget and waits until the
        /// missions popup is no longer shown. It then unlocks the popup and all its widgets again.
        /// </summary>
        private IEnumerator CoShowNextMission()
        {
            var content = missionsPopupController.GetWidget(0);
            content.isInteractable = true;

            ZNewGlob<ZUiTutorialArrow>.instance.Show(content.helpButton.GetComponent<RectTransform>(), 120f);

            yield return new WaitWhile(() => ZNewGlob<ZUiManager>.instance.IsPopupShown("missions_popup"));

            ZNewGlob<ZUiTutorialArrow>.instance.TryHide();

            missionsPopupController.isInteractable = true;
            Array.ForEach(missionsPopupController.GetWidgets().ToArray(), x => x.isInteractable = true);
        }

        private IEnumerator CoShowWorkshop()
        {
            upgradeObjectsLobbyWidget.isInteractable = true;
            ZNewGlob<ZUiTutorialArrow>.instance.Show(upgradeObjectsLobbyWidget.GetComponent<RectTransform>(), -120f);

            // The first wait ends as soon as the lobby is hidden, which removes the arrow. The
            // second waits for the upgrade screen to actually appear before its workshop button is
            // unlocked and targeted, and the method returns once the defence screen is shown.
            yield return new WaitWhile(() => ZNewGlob<ZUiManager>.instance.IsScreenShown("lobby_screen"));

            ZNewGlob<ZUiTutorialArrow>.instance.TryHide();

            yield return new WaitWhile(() => !ZNewGlob<ZUiManager>.instance.IsScreenShown("upgrade_room_objects_screen"));

            upgradeScreenController.workshopButton.interactable = true;
            ZNewGlob<ZUiTutorialArrow>.instance.Show(upgradeScreenController.workshopButton.GetComponent<RectTransform>(), 0f);

            yield return new WaitWhile(() => !ZNewGlob<ZUiManager>.instance.IsScreenShown("defence_screen"));

            ZNewGlob<ZUiTutorialArrow>.instance.TryHide();
        }

        private IEnumerator CoUnseal()
        {
            // Subscribes before the dialog and both passes, so the completion event raised during
            // either unsealing sets _unsealingComplete.
            ZObjectExtEvent.SubscribeEvent(this, "defence_map_unsealing_completed", OnUnsealingCompete);

            yield return new WaitForSeconds(1f);

            var jobShowTutorialDialog = new ZJobShowDialog("tutorial_dialog_17");
            _executingJobs.Add(jobShowTutorialDialog);
            yield return ScheduleAndWaitJob(jobShowTutorialDialog);
            _executingJobs.Remove(jobShowTutorialDialog);

            // Two passes run. Pass 0 unseals a map and places it in defence slot 0, and pass 1
            // does the same for slot 1; each pass starts with the defence screen fully locked
            // again.
            for (int i = 0; i < 2; i++)
            {
                DisableDefenceWidgets();

                yield return CoUnsealMap(i);
                yield return CoSetMapToDefence(i);
            }

            ZObjectExtEvent.TryUnsubscribeEvent(this, "defence_map_unsealing_completed", OnUnsealingCompete);
        }

        private IEnumerator CoUnsealMap(int mapIndex)
        {
            ZNewGlob<ZUiManager>.instance.ShowPopup(ZUiPopupKey.tutorialTooltipPopup, "tooltip_drag_to_unseal", anchorWidget: null, ignoreAnimation: false);

            // First throws InvalidOperationException when no sealed slot has maps, so each pass
            // needs at least one sealed slot with a map count above zero.
            var sealedSlotWidget = defenceScreenController.GetSealedSlotWidgets().First(x => x.mapsCount > 0);
            sealedSlotWidget.isInteractable = true;

            defenceScreenController.unsealingWidget.isInteractable = true;
            // The unsealing widget is unlocked so a map can be dropped on it, but its start button
            // stays disabled until a map is actually in place.
            defenceScreenController.unsealingWidget.startButton.interactable = false;

            // The swipe hint starts at the first slot holding a Light-rarity map, which is picked
            // separately from the slot unlocked above, and ends at the unsealing widget's sealed
            // map parent.
            var selectedSealedSlotWidget = defenceScreenController.GetSealedSlotWidgets().First(x => x.HasRarity(ZUiDefenceRarity.Light));
            ZUiSwipeTooltip.instance.Show(selectedSealedSlotWidget.GetComponent<RectTransform>().position, defenceScreenController.unsealingWidget.sealedMapParent.GetComponent<RectTransform>().position, 2f);

            // Slot updates whose unsealingMap is null are skipped; the loop ends only once a map
            // has been placed into unsealing.
            while (true)
            {
                var jobWaitSetToUnseal = new ZJobWaitEvent<ZProfileEventDefenceMapUnsealingSlotUpdated>(ZEventBus.GetBus("appLogic"));
                _executingJobs.Add(jobWaitSetToUnseal);
                yield return ScheduleAndWaitJob(jobWaitSetToUnseal);

                if (jobWaitSetToUnseal.ans.message.unsealingData.unsealingMap != null)
                    break;
            }

            sealedSlotWidget.isInteractable = false;
            ZUiSwipeTooltip.instance.Hide();
            ZNewGlob<ZUiManager>.instance.TryHidePopup(ZUiPopupKey.tutorialTooltipPopup, null);

            ZNewGlob<ZUiManager>.instance.ShowPopup(ZUiPopupKey.tutorialTooltipPopup, "tooltip_start_unesaling", anchorWidget: null, ignoreAnimation: false);

            defenceScreenController.unsealingWidget.startButton.interactable = true;
            ZNewGlob<ZUiTutorialArrow>.instance.Show(defenceScreenController.unsealingWidget.startButton.GetComponent<RectTransform>(), -30f);

            var waitStartUnsealing = new ZJobWaitEvent<ZProfileEventDefenceUnsealingStarted>(ZEventBus.GetBus("appLogic"));
            _executingJobs.Add(waitStartUnsealing);
            yield return ScheduleAndWaitJob(waitStartUnsealing);

            ZNewGlob<ZUiTutorialArrow>.instance.TryHide();
            ZNewGlob<ZUiManager>.instance.TryHidePopup(ZUiPopupKey.tutorialTooltipPopup, null);

            ZNewGlob<ZUiManager>.instance.ShowPopup(ZUiPopupKey.tutorialTooltipPopup, "tooltip_finish_unsealing", anchorWidget: null, ignoreAnimation: false);

            // The unsealing widget as a whole is locked, then its complete button is unlocked and
            // its ads button locked, which leaves completing as the only choice.
            defenceScreenController.unsealingWidget.isInteractable = false;

            defenceScreenController.unsealingWidget.completeButton.interactable = true;
            defenceScreenController.unsealingWidget.adsButton.interactable = false;
            ZNewGlob<ZUiTutorialArrow>.instance.Show(defenceScreenController.unsealingWidget.completeButton.GetComponent<RectTransform>(), -30f);

            // Cleared just before waiting, so a flag set during the previous map's pass cannot
            // satisfy the wait below.
            _unsealingComplete = false;
            var waitUnsealingComplete = new ZJobWaitEvent<ZProfileEventDefenceUnsealingCompleted>(ZEventBus.GetBus("appLogic"));
            _executingJobs.Add(waitUnsealingComplete);
            yield return ScheduleAndWaitJob(waitUnsealingComplete);

            ZNewGlob<ZUiTutorialArrow>.instance.TryHide();
            ZNewGlob<ZUiManager>.instance.TryHidePopup(ZUiPopupKey.tutorialTooltipPopup, null);
            // Two signals are required: the completed profile event awaited above and the object
            // event that sets _unsealingComplete. Dialog 18 shows only after both have arrived.
            yield return new WaitWhile(() => !_unsealingComplete);

            var jobShowTutorialDialog = new ZJobShowDialog("tutorial_dialog_18");
            _executingJobs.Add(jobShowTutorialDialog);
            yield return ScheduleAndWaitJob(jobShowTutorialDialog);
            _executingJobs.Remove(jobShowTutorialDialog);
        }

        private void OnUnsealingCompete(ZEventContext eventContext)
        {
            _unsealingComplete = true;
        }

        /// <summary>
        /// With mapIndex 1, the defence slot widget whose index is 1 is unlocked and is the swipe
        /// target. MapUnsealedSet events naming any other slot index are ignored until one names
        /// slot 1, and then the slot is locked again.
        /// </summary>
        private IEnumerator CoSetMapToDefence(int mapIndex)
        {
            ZNewGlob<ZUiManager>.instance.ShowPopup(ZUiPopupKey.tutorialTooltipPopup, "tooltip_drag_to_defence", anchorWidget: null, ignoreAnimation: false);

            var defenceSlotWidget = defenceScreenController.GetDefenceSlotWidgets().First(x => x.index == mapIndex);

            ZUiSwipeTooltip.instance.Show(defenceScreenController.unsealingWidget.sealedMapParent.GetComponent<RectTransform>().position, defenceSlotWidget.GetComponent<RectTransform>().position, 2f);

            defenceSlotWidget.isInteractable = true;

            while (true)
            {
                var jobWaitUnsealingComplete = new ZJobWaitEvent<ZProfileEventDefenceMapUnsealedSet>(ZEventBus.GetBus("appLogic"));
                _executingJobs.Add(jobWaitUnsealingComplete);
                yield return ScheduleAndWaitJob(jobWaitUnsealingComplete);

                if (jobWaitUnsealingComplete.ans.message.slotIndex == defenceSlotWidget.index)
                    break;
            }

            ZNewGlob<ZUiManager>.instance.TryHidePopup(ZUiPopupKey.tutorialTooltipPopup, null);
            ZUiSwipeTooltip.instance.Hide();

            defenceSlotWidget.isInteractable = false;
        }

        /// <summary>
        /// Unlocks only the defence back button and returns once the defence screen is no longer
        /// shown.
        /// </summary>
        private IEnumerator CoBackToUpgradeScreen()
        {
            defenceScreenController.backButton.interactable = true;
            ZNewGlob<ZUiTutorialArrow>.instance.Show(defenceScreenController.backButton.GetComponent<RectTransform>(), -30f);
            yield return new WaitWhile(() => ZNewGlob<ZUiManager>.instance.IsScreenShown("defence_screen"));

            ZNewGlob<ZUiTutorialArrow>.instance.TryHide();
        }

        private IEnumerator CoStartUpgradeSlime()
        {
            // The upgrade screen's navigation buttons are locked again before dialog 19, so the
            // player cannot leave during the upgrade stages.
            upgradeScreenController.workshopButton.interactable = false;
            upgradeScreenController.backButton.interactable = false;
            upgradeScreenController.testDungeonButton.interactable = false;

            yield return new WaitForSeconds(0.5f);

            var jobShowTutorialDialog = new ZJobShowDialog("tutorial_dialog_19");
            _executingJobs.Add(jobShowTutorialDialog);
            yield return ScheduleAndWaitJob(jobShowTutorialDialog);
            _executingJobs.Remove(jobShowTutorialDialog);

            ZNewGlob<ZUiManager>.instance.ShowPopup(ZUiPopupKey.tutorialTooltipPopup, "tooltip_21", anchorWidget: null, ignoreAnimation: false);

            // Only the widget whose type matches the ZMonsterSlimeSettings full name stays
            // interactable; every other upgrade room object widget is locked.
            for (int i = 0; i < upgradeScreenController.upgradeRoomObjectWidgets.Count; i++)
            {
                var it = upgradeScreenController.upgradeRoomObjectWidgets[i];
                if (it.type != typeof(ZMonsterSlimeSettings).FullName)
                    it.isInteractable = false;
                else
                    it.isInteractable = true;
            }

            ZNewGlob<ZUiTutorialArrow>.instance.Show(blubberWidget.startUpgradeButton.GetComponent<RectTransform>(), -20f);

            // The popup's close and start buttons are disabled before it opens, so the player can
            // neither dismiss it nor start the upgrade early. Start is unlocked 0.25 seconds after
            // the popup is shown, and both buttons are re-enabled once the upgrade-started event
            // arrives.
            var popupController = ZUiWidgetsUtility.GetPopupController<ZUiUpgradeInfoPopupController>("upgrade_info_popup");

            popupController.closeButton.interactable = false;
            popupController.startButton.interactable = false;

            yield return new WaitWhile(() => !ZNewGlob<ZUiManager>.instance.IsPopupShown("upgrade_info_popup"));

            ZNewGlob<ZUiTutorialArrow>.instance.TryHide();

            yield return new WaitForSeconds(0.25f);

            popupController.startButton.interactable = true;
            ZNewGlob<ZUiTutorialArrow>.instance.Show(popupController.startButton.GetComponent<RectTransform>(), -20f);

            var jobWaitEvent = new ZJobWaitEvent<ZProfileEventUpgradeStarted>(ZEventBus.GetBus("appLogic"));
            _executingJobs.Add(jobWaitEvent);
            yield return ScheduleAndWaitJob(jobWaitEvent);
            _executingJobs.Remove(jobWaitEvent);

            popupController.closeButton.interactable = true;
            popupController.startButton.interactable = true;

            ZNewGlob<ZUiTutorialArrow>.instance.TryHide();
            ZNewGlob<ZUiManager>.instance.TryHidePopup(ZUiPopupKey.tutorialTooltipPopup, null);
        }

        private IEnumerator CoFinishUpgradeSlime()
        {
            ZNewGlob<ZUiManager>.instance.ShowPopup(ZUiPopupKey.tutorialTooltipPopup, "tooltip_22", anchorWidget: null, ignoreAnimation: false);
            // The arrow targets the complete button of the same slime widget found by
            // blubberWidget.
            ZNewGlob<ZUiTutorialArrow>.instance.Show(blubberWidget.completeUpgradeButton.GetComponent<RectTransform>(), -20f);

            var jobWaitEvent = new ZJobWaitEvent<ZProfileEventUpgradeCompleted>(ZEventBus.GetBus("appLogic"));
            _executingJobs.Add(jobWaitEvent);
            yield return ScheduleAndWaitJob(jobWaitEvent);
            _executingJobs.Remove(jobWaitEvent);

            ZNewGlob<ZUiTutorialArrow>.instance.TryHide();
            ZNewGlob<ZUiManager>.instance.TryHidePopup(ZUiPopupKey.tutorialTooltipPopup, null);

            // The first wait lets the upgrade popup appear, and the second waits for it to be
            // closed. Without the first wait, the second could pass at once, before the popup had
            // ever shown.
            yield return new WaitWhile(() => !ZNewGlob<ZUiManager>.instance.IsPopupShown(ZUiPopupKey.upgradePopup));
            yield return new WaitWhile(() => ZNewGlob<ZUiManager>.instance.IsPopupShown(ZUiPopupKey.upgradePopup));
        }

        /// <summary>
        /// Locks every upgrade room object widget, including the slime one, before the pause and
        /// dialog 20, so no second upgrade can be started during the dialog.
        /// </summary>
        private IEnumerator CoUpgradeFinishDialog()
        {
            for (int i = 0; i < upgradeScreenController.upgradeRoomObjectWidgets.Count; i++)
            {
                upgradeScreenController.upgradeRoomObjectWidgets[i].isInteractable = false;
            }

            yield return new WaitForSeconds(0.5f);

            var jobShowTutorialDialog = new ZJobShowDialog("tutorial_dialog_20");
            _executingJobs.Add(jobShowTutorialDialog);
            yield return ScheduleAndWaitJob(jobShowTutorialDialog);
            _executingJobs.Remove(jobShowTutorialDialog);
        }

        /// <summary>
        /// Points at the upgrade screen's back button, unlocks it, and returns once the lobby
        /// screen is shown, after which CoExecute calls EnableWidgets.
        /// </summary>
        private IEnumerator CoExitUpgradeScreen()
        {
            ZNewGlob<ZUiTutorialArrow>.instance.Show(upgradeScreenController.backButton.GetComponent<RectTransform>(), -30f);
            upgradeScreenController.backButton.interactable = true;
            yield return new WaitWhile(() => !ZNewGlob<ZUiManager>.instance.IsScreenShown("lobby_screen"));

            ZNewGlob<ZUiTutorialArrow>.instance.TryHide();
        }
    }
}
