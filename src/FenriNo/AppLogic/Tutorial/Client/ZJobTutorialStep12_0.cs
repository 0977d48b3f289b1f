/*
 * Runs a tutorial step centred on the lobby chest machine. CoExecute applies DisableWidgets and
 * ends after one frame. That method re-enables nearly every lobby, missions-popup and PvE-map
 * control but keeps the chest-machine widget locked. CoWaitCompleteMission re-applies the layout
 * every time the lobby shows until a "tutorial2" chest is put into a slot. It then locks the lobby
 * and waits for the chest-receive animation flag. DoForceFetch detaches all three handlers that
 * method can attach before calling the base class.
 */
using System;
using System.Collections;
using System.Linq;
using UnityEngine;
using FenriNo.AppLogic.Chest.Client;
using FenriNo.AppLogic.Chest.Common.Profile;
using FenriNo.AppLogic.Mission.Client.Ui;
using FenriNo.AppLogic.Offer.Client.Ui;
using FenriNo.AppLogic.Pve.Client.Ui;
using FenriNo.Common.Jobs;
using FenriNo.Common.Messaging;
using FenriNo.Menu.Frames;
using FenriNo.Menu.Popups.Tutorial;
using FenriNo.Menu.Screens;
using JalriNor;
using JalriNor.Global;
using JalriNor.Skeleton;

namespace FenriNo.AppLogic.Tutorial.Client
{
    public class ZJobTutorialStep12_0 : ZJobBaseTutorialStep
    {
        #region Properties

        public ZUiLobbyScreenController lobbyScreenController =>
            GetScreenController<ZUiLobbyScreenController>("lobby_screen");

        public ZUiPveMapScreenController pveMapScreenController =>
            GetScreenController<ZUiPveMapScreenController>("pve_screen");

        public ZUiMissionsPopupController missionsPopupController =>
            GetPopupController<ZUiMissionsPopupController>("missions_popup");

        public ZUiLobbyHudFrameController lobbyHudFrameController =>
            GetFrameController<ZUiLobbyHudFrameController>(ZUiFrameKey.lobbyHudFrame);

        #endregion
        
        #region Fields

        /// <summary>
        /// Cleared just before the wait in CoWaitCompleteMission and set to true by
        /// OnChestGenerated when the chest-receive animation finishes.
        /// </summary>
        private bool _chestGenerated;

        #endregion

        #region Methods

        protected override IEnumerator CoExecute()
        {
            DisableWidgets();
            yield return null;
        }

        /// <summary>
        /// A forced restore can arrive while any of these three handlers is attached, so all three
        /// are removed before the base implementation runs.
        /// </summary>
        protected override void DoForceFetch(ZAnsSimple ans, ref ZIJob restoringJob)
        {
            lobbyScreenController.chestMashineLobbyWidget.chestReciveAnimationFinishHandler -= OnChestGenerated;
            lobbyScreenController.eventWillShow -= OnLobbyScreenWillShow;
            ZObjectExtEvent.TryUnsubscribeEvent(this, "interactable_object_click_event", OnAnyLobbyButtonClicked);
            base.DoForceFetch(ans, ref restoringJob);
        }

        /// <summary>
        /// Despite its name, this method turns most controls on: lobby widgets and buttons, gems,
        /// the missions popup and the PvE map. Only the chest-machine widget stays locked and the
        /// offer widget stays hidden.
        /// </summary>
        private void DisableWidgets()
        {
            foreach (var widget in lobbyScreenController.GetWidgets())
            {
                widget.isInteractable = true;
            }

            lobbyScreenController.raidButton.interactable = true;
            lobbyScreenController.helpButton.interactable = true;
            lobbyScreenController.leagueKingsButton.interactable = true;
            lobbyScreenController.leaguesButton.interactable = true;

            lobbyScreenController.chestMashineLobbyWidget.isInteractable = false;

            lobbyScreenController.GetWidget<ZUiOfferLobbyWidget>().isVisible = false;

            lobbyHudFrameController.gemsWidget.isInteractable = true;

            missionsPopupController.isInteractable = true;
            pveMapScreenController.raidButton.isInteractable = true;
            pveMapScreenController.backButton.interactable = true;
            
            // Only levels with 0 to 2 stars stay playable: starsCount 2 is interactable, while 3
            // or -1 are locked.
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

        private IEnumerator CoWaitCompleteMission()
        {
            if (!ZNewGlob<ZUiManager>.instance.IsScreenShown("lobby_screen"))
            {
                ZNewGlob<ZUiManager>.instance.ShowScreen("lobby_screen", null);
                yield return null;
            }

            // с этого момента экран точно должен быть открыт
            ZNewGlob<ZUiManager>.instance.TryHidePopup(ZUiPopupKey.loadingPopup);
            ZNewGlob<ZUiManager>.instance.TryHidePopup(ZUiPopupKey.splashPopup);
            
            // The handler is called directly once so the layout and arrow apply right now;
            // eventWillShow only covers later appearances of the lobby.
            OnLobbyScreenWillShow(lobbyScreenController , null);

            // FindIndex returns -1 when no non-null, non-Empty slot holds a "tutorial2" chest. In
            // that case the waiting below runs; otherwise the method finishes at once.
            if (ZNewGlob<ZChestManager>.instance.profileData.slots.ToList().FindIndex(x => x != null && x.state != ZProfileDataChestSlot.State.Empty && x.chestType == "tutorial2") < 0)
            {
                // While waiting, each time the lobby reappears the layout and arrow are
                // re-applied, and any interactable click hides the arrow.
                lobbyScreenController.eventWillShow += OnLobbyScreenWillShow;
                ZObjectExtEvent.SubscribeEvent(this, "interactable_object_click_event", OnAnyLobbyButtonClicked);

                ZJobWaitEvent<ZProfileEventChestPutToSlot> jobWaitChestEvent;

                // Chest events with any other chestType are ignored, and a new wait job is
                // scheduled on each pass.
                do
                {
                    jobWaitChestEvent = new ZJobWaitEvent<ZProfileEventChestPutToSlot>(ZEventBus.GetBus("appLogic"));
                    _executingJobs.Add(jobWaitChestEvent);
                    yield return ScheduleAndWaitJob(jobWaitChestEvent);
                    _executingJobs.Remove(jobWaitChestEvent);
                } while (jobWaitChestEvent.ans.message.chestType != "tutorial2");

                // Both handlers are detached first, so a later lobby show cannot undo the lock
                // that follows.
                lobbyScreenController.eventWillShow -= OnLobbyScreenWillShow;
                ZObjectExtEvent.TryUnsubscribeEvent(this, "interactable_object_click_event", OnAnyLobbyButtonClicked);

                foreach (var widget in lobbyScreenController.GetWidgets())
                {
                    widget.isInteractable = false;
                }

                lobbyScreenController.raidButton.interactable = false;
                lobbyScreenController.helpButton.interactable = false;
                lobbyScreenController.leagueKingsButton.interactable = false;
                lobbyScreenController.leaguesButton.interactable = false;
                lobbyScreenController.chestMashineLobbyWidget.isInteractable = false;

                lobbyScreenController.GetWidget<ZUiOfferLobbyWidget>().isVisible = false;

                lobbyHudFrameController.gemsWidget.isInteractable = false;

                // The handler is attached and the flag reset before the wait starts, so only an
                // animation that finishes after this point ends it.
                lobbyScreenController.chestMashineLobbyWidget.chestReciveAnimationFinishHandler += OnChestGenerated;
                _chestGenerated = false;

                yield return new WaitWhile(() => !_chestGenerated);

                lobbyScreenController.chestMashineLobbyWidget.chestReciveAnimationFinishHandler -= OnChestGenerated;
            }
        }

        private void OnChestGenerated()
        {
            _chestGenerated = true;
        }

        private void OnLobbyScreenWillShow(ZUiBaseWidget sender, object context)
        {
            DisableWidgets();

            // Any existing arrow is hidden before it may be shown again on the missions widget.
            if (ZNewGlob<ZUiTutorialArrow>.instance.IsShown())
            {
                ZNewGlob<ZUiTutorialArrow>.instance.TryHide();
            }

            // The arrow is shown only when no popup is open over the lobby.
            if (!ZNewGlob<ZUiManager>.instance.isPopupShown)
            {
                ZNewGlob<ZUiTutorialArrow>.instance.Show(
                    lobbyScreenController.GetWidget<ZUiMissionLobbyWidget>().GetComponent<RectTransform>(), 120);
            }
        }

        private void OnAnyLobbyButtonClicked(ZEventContext eventContext)
        {
            // Only hides the arrow; OnLobbyScreenWillShow shows it again the next time the lobby
            // appears with no popup open.
            if (ZNewGlob<ZUiTutorialArrow>.instance.IsShown())
            {
                ZNewGlob<ZUiTutorialArrow>.instance.TryHide();
            }
        }

        #endregion
    }
}
