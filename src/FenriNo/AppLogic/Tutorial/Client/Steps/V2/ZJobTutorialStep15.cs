/*
 * Runs tutorial step 15. It opens the lobby controls, shows one dialog, and then waits until a
 * chest of type "tutorial4" is put into a slot and the lobby is on screen. Despite its name,
 * DisableWidgets makes all lobby widgets, buttons, gems and chest slots interactive, hiding only
 * the offer widget. CoWaitChest repeatedly waits for the chest-put-to-slot event on the "appLogic"
 * bus and ignores chests of other types.
 */
using System;
using System.Collections;
using System.Linq;
using UnityEngine;
using FenriNo.AppLogic.Defence.Client.Ui;
using FenriNo.AppLogic.Defence.Common.Profile;
using FenriNo.AppLogic.Upgrade.Client.Ui;
using FenriNo.AppLogic.Mission.Client.Ui;
using FenriNo.Common.Jobs;
using FenriNo.Common.Messaging;
using FenriNo.Menu.Frames;
using FenriNo.Menu.Popups.Tutorial;
using FenriNo.Menu.Screens;
using FenriNo.Menu.Jobs;
using FenriNo.Menu.Widgets;
using JalriNor;
using JalriNor.Skeleton;
using JalriNor.Global;
using FenriNo.AppLogic.Pve.Client.Ui;
using FenriNo.AppLogic.Chest.Common.Profile;
using FenriNo.AppLogic.Offer.Client.Ui;
using FenriNo.AppLogic.Chest.Client.Ui;

namespace FenriNo.AppLogic.Tutorial.Client.Steps.V2
{
    [ZAttTutorialStep(index = 15)]
    public class ZJobTutorialStep15 : ZJobBaseTutorialStep
    {
        #region Public
        
        public ZUiLobbyScreenController lobbyScreenController { get { return GetScreenController<ZUiLobbyScreenController>("lobby_screen"); } }
        public ZUiLobbyHudFrameController lobbyHudFrameController { get { return GetFrameController<ZUiLobbyHudFrameController>(ZUiFrameKey.lobbyHudFrame); } }
        public ZUiPveMapScreenController pveMapScreenController { get { return GetScreenController<ZUiPveMapScreenController>("pve_screen"); } }
        public ZUiMissionsPopupController missionsPopupController { get { return GetPopupController<ZUiMissionsPopupController>("missions_popup"); } }
        #endregion

        /// <summary>
        /// The dialog always comes first; only after it closes does the step start watching for
        /// chest events.
        /// </summary>
        protected override IEnumerator CoExecute()
        {
            DisableWidgets();

            yield return CoShowDialog();

            yield return CoWaitChest();
        }

        /// <summary>
        /// Every lobby control is set interactive and kept visible; the only restriction is the
        /// hidden offer widget.
        /// </summary>
        private void DisableWidgets()
        {

            foreach (ZUiInteractableWidget widget in lobbyScreenController.GetWidgets())
            {
                widget.isVisible = true;
                widget.isInteractable = true;
            }

            lobbyScreenController.raidButton.interactable = true;
            lobbyScreenController.helpButton.interactable = true;
            lobbyScreenController.leagueKingsButton.interactable = true;
            lobbyScreenController.leaguesButton.interactable = true;
            lobbyScreenController.GetWidget<ZUiOfferLobbyWidget>().isVisible = false;
            lobbyHudFrameController.gemsWidget.isInteractable = true;

            ZUiChestMachineLobbyWidget machineWidget = lobbyScreenController.chestMashineLobbyWidget;
            machineWidget.isInteractable = true;
            
            Array.ForEach(machineWidget.GetSlotWidgets().ToArray(), (slot) =>
            {
                slot.isInteractable = true;
            });

            
        }

        private IEnumerator CoShowDialog()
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

            // Waits until no popup is shown, then another half second, so the tutorial dialog does
            // not appear over another popup.
            yield return new WaitWhile(() =>
            {
                return ZUiManager.instance.isPopupShown;
            });

            yield return new WaitForSeconds(0.5F);

            ZJobShowDialog jobShowTutorialDialog = new ZJobShowDialog("tutorial_v2_dialog_28");
            _executingJobs.Add(jobShowTutorialDialog);
            yield return ScheduleAndWaitJob(jobShowTutorialDialog);
            _executingJobs.Remove(jobShowTutorialDialog);
        }

        /// <summary>
        /// The loop runs only while the job is executing. Each pass schedules a new wait job and
        /// removes it from _executingJobs once it finishes.
        /// </summary>
        private IEnumerator CoWaitChest()
        {
            while (isExecuting)
            {

                ZJobWaitEvent<ZProfileEventChestPutToSlot> jobWaitEvent = new ZJobWaitEvent<ZProfileEventChestPutToSlot>(ZEventBus.GetBus("appLogic"));
                _executingJobs.Add(jobWaitEvent);
                yield return ScheduleAndWaitJob(jobWaitEvent);
                _executingJobs.Remove(jobWaitEvent);
                

                // A null answer or message, or a different chest type, just starts another pass.
                // For example, a chest typed "tutorial3" keeps the step waiting.
                if(jobWaitEvent.ans != null 
                    && jobWaitEvent.ans.message != null 
                    && jobWaitEvent.ans.message.chestType == "tutorial4")
                {
                    // After the matching chest, the step also waits until the lobby screen is
                    // shown before ending.
                    yield return new WaitWhile( () =>
                    {
                        return !ZUiManager.instance.IsScreenShown("lobby_screen");
                    });
                    break;
                }

            }
        }
    }
}
