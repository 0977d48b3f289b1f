/*
 * Runs the tutorial stage that introduces the ritual screen. It locks the lobby widgets, sends the
 * player to the ritual screen through the ritual lobby widget, and after a dialog sends them back
 * with the back button. CoExecute runs DisableWidgets synchronously, then the two coroutines in
 * order. Each coroutine waits on ZUiManager's shown-screen state rather than on button clicks. On
 * the ritual screen the back, start, complete and leagues buttons and every inventory and totem
 * slot widget are locked; of these, only back is unlocked again. CoPutFirstStone holds a separate
 * routine that loops on orb-swap events until one lands in a totem slot.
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
    [ZAttTutorialStep(index = 3)]
    public class ZJobTutorialStep5_0 : ZJobBaseTutorialStep
    {
        public ZUiLobbyScreenController lobbyScreenController => GetScreenController<ZUiLobbyScreenController>("lobby_screen");
        public ZUiRitualScreenController ritualScreenController => GetScreenController<ZUiRitualScreenController>("ritual_screen");

        public ZUiLobbyHudFrameController lobbyHudFrameController => GetFrameController<ZUiLobbyHudFrameController>(ZUiFrameKey.lobbyHudFrame);
        
        private static readonly KeyValuePair<int, int>[] _tutorialRooms =
        {
            new KeyValuePair<int, int>(1, 0),
            new KeyValuePair<int, int>(2, 0),
        };

        protected override IEnumerator CoExecute()
        {
            DisableWidgets();
            yield return CoShowRitualWidget();
            yield return CoBackToLobby();
        }
        
        private void DisableWidgets()
        {
            // Making every widget visible and inert comes first; the later lines then hide the
            // offer, mission and defence widgets and lock individual controls.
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

        private IEnumerator CoShowRitualWidget()
        {
            // The lobby is shown only if needed, with one frame yielded before the loading and
            // splash popups are hidden.
            if (!ZUiManager.instance.IsScreenShown("lobby_screen"))
            {
                ZUiManager.instance.ShowScreen("lobby_screen");
                yield return null;
            }
            
            ZUiManager.instance.TryHidePopup(ZUiPopupKey.loadingPopup);
            ZUiManager.instance.TryHidePopup(ZUiPopupKey.splashPopup);
            
            yield return new WaitForSeconds(0.5f);
            
            ZJobShowDialog jobShowTutorialDialog = new ZJobShowDialog("tutorial_dialog_8");
            _executingJobs.Add(jobShowTutorialDialog);
            yield return ScheduleAndWaitJob(jobShowTutorialDialog);
            _executingJobs.Remove(jobShowTutorialDialog);

            // The ritual widget is the single lobby widget unlocked, with the arrow and the
            // tooltip popup both pointing the player at it.
            ZUiRitualLobbyWidget ritualWidget = lobbyScreenController.GetWidget<ZUiRitualLobbyWidget>();
            ritualWidget.isInteractable = true;

            RectTransform ritualWidgetRTransform = ritualWidget.GetComponent<RectTransform>();
            
            ZUiTutorialArrow.instance.Show(ritualWidgetRTransform, 30f);
            ZUiManager.instance.ShowPopup(ZUiPopupKey.tutorialTooltipPopup, "tooltip_2");
            // Resumes once the lobby is no longer reported shown, and the ritual controls are
            // locked only after that point.
            yield return new WaitWhile(()=>ZUiManager.instance.IsScreenShown("lobby_screen"));
            
            ritualScreenController.backButton.interactable = false;
            ritualScreenController.startButton.interactable = false;
            ritualScreenController.completeButton.interactable = false;
            ritualScreenController.leaguesButton.interactable = false;
            
            // Both slot id lists from ZRitualManager are walked, so every listed inventory and
            // totem slot widget is locked, however many ids each list holds.
            foreach (int slot in ZRitualManager.instance.inventorySlotIds)
            {
                ritualScreenController.GetSlotWidget(slot).isInteractable = false;
            }
            
            foreach (int slot in ZRitualManager.instance.totemSlotIds)
            {
                ritualScreenController.GetSlotWidget(slot).isInteractable = false;
            }

            // The arrow and tooltip are removed only after the ritual controls are locked.
            ZUiTutorialArrow.instance.TryHide();
            ZUiManager.instance.TryHidePopup(ZUiPopupKey.tutorialTooltipPopup);
        }

        /// <summary>
        /// After a 1.5 second wait and a dialog, this unlocks the widget for the first inventory
        /// slot id and the widget fetched with id 0. A swipe hint then runs from the position of
        /// the widget with id 2 to that of id 0, before the coroutine waits for an orb swap.
        /// </summary>
        private IEnumerator CoPutFirstStone()
        {
            yield return new WaitForSeconds(1.5f);
            
            ZJobShowDialog jobShowTutorialDialog = new ZJobShowDialog("tutorial_step_5_0_dialog_3");
            _executingJobs.Add(jobShowTutorialDialog);
            yield return ScheduleAndWaitJob(jobShowTutorialDialog);
            _executingJobs.Remove(jobShowTutorialDialog);
            ZUiManager.instance.ShowPopup(ZUiPopupKey.tutorialTooltipPopup, "tooltip_3");

            ritualScreenController.GetSlotWidget(ZRitualManager.instance.inventorySlotIds[0]).isInteractable = true;

            ZUiOrbSlotWidget firstTotemSlotWidget = ritualScreenController.GetSlotWidget(2);
            ZUiOrbSlotWidget firstInventorySlotWidget = ritualScreenController.GetSlotWidget(0);
            firstInventorySlotWidget.isInteractable = true;
            ZUiSwipeTooltip.instance.Show(firstTotemSlotWidget.GetComponent<RectTransform>().position, firstInventorySlotWidget.GetComponent<RectTransform>().position, 2f);

            // Holds the same list that later membership checks test each event's target slot
            // against.
            List<int> totemSlots = ZRitualManager.instance.totemSlotIds;

            bool orbWasSet = false;

            // Each swap event is awaited in a fresh ZJobWaitEvent on the "appLogic" bus. The loop
            // ends only when the event's toSlotIndex is in totemSlotIds. For example, a swap whose
            // toSlotIndex is not in that list leaves orbWasSet false, and a new wait job is
            // created.
            while (!orbWasSet)
            {
                ZJobWaitEvent<ZProfileEventOrbsSwapped> jobWaitEvent = new ZJobWaitEvent<ZProfileEventOrbsSwapped>(ZEventBus.GetBus("appLogic"));
                _executingJobs.Add(jobWaitEvent);
                yield return ScheduleAndWaitJob(jobWaitEvent);
                _executingJobs.Remove(jobWaitEvent);

                if (totemSlots.Contains(jobWaitEvent.ans.message.toSlotIndex))
                {
                    orbWasSet = true;
                }
            }
            
            // The cleanup undoes the setup above: the swipe hint and tooltip are hidden, and both
            // unlocked slot widgets are locked again.
            ZUiSwipeTooltip.instance.Hide();
            ZUiManager.instance.TryHidePopup(ZUiPopupKey.tutorialTooltipPopup);
            ritualScreenController.GetSlotWidget(ZRitualManager.instance.inventorySlotIds[0]).isInteractable = false;
            firstInventorySlotWidget.isInteractable = false;
        }
        
        private IEnumerator CoBackToLobby()
        {
            // Waits one second after the ritual screen phase ends before the closing dialog.
            yield return new WaitForSeconds(1f);
            
            ZJobShowDialog jobShowTutorialDialog = new ZJobShowDialog("tutorial_dialog_9");
            _executingJobs.Add(jobShowTutorialDialog);
            yield return ScheduleAndWaitJob(jobShowTutorialDialog);
            _executingJobs.Remove(jobShowTutorialDialog);
            
            // Back is the only ritual control turned back on. The lobby's ritual widget is locked
            // first, so it is inert when the player returns to the lobby.
            ritualScreenController.backButton.interactable = true;
            lobbyScreenController.GetWidget<ZUiRitualLobbyWidget>().isInteractable = false;
            RectTransform backButtonRTransform = ritualScreenController.backButton.GetComponent<RectTransform>();
            ZUiTutorialArrow.instance.Show(backButtonRTransform, -30f);
            // Resumes once the ritual screen is no longer reported shown, and only then hides the
            // arrow.
            yield return new WaitWhile(() => ZUiManager.instance.IsScreenShown("ritual_screen"));
            ZUiTutorialArrow.instance.TryHide();
        }
    }
}
