/*
 * CoExecute waits on CoEnd, which yields a single frame, so the step finishes one frame after it
 * starts. The class also holds CoShowDialog, a PvE map walkthrough. It shows the map, scrolls to
 * the jail, reveals the hero and plays a dialog. It then guides the player to the home widget and
 * waits for the lobby to appear before restoring the map's bottom panel.
 */
using System;
using System.Collections;
using System.Linq;
using UnityEngine;
using FenriNo.AppLogic.Pve.Client.Ui;
using FenriNo.AppLogic.Upgrade.Client.Ui;
using FenriNo.Menu.Frames;
using FenriNo.Menu.Popups.Tutorial;
using FenriNo.Menu.Screens;
using FenriNo.Menu.Jobs;
using JalriNor.Skeleton;
using JalriNor.Global;

namespace FenriNo.AppLogic.Tutorial.Client
{
    public class ZJobTutorialStep2 : ZJobBaseTutorialStep
    {
        public ZUiLobbyScreenController lobbyScreenController
        {
            get { return GetScreenController<ZUiLobbyScreenController>("lobby_screen"); }
        }

        public ZUiLobbyHudFrameController lobbyHudFrameController
        {
            get { return GetFrameController<ZUiLobbyHudFrameController>(ZUiFrameKey.lobbyHudFrame); }
        }

        public ZUiPveMapScreenController pveMapScreenController
        {
            get { return GetScreenController<ZUiPveMapScreenController>("pve_screen"); }
        }

        protected override IEnumerator CoExecute()
        {
            yield return CoEnd();
        }

        private IEnumerator CoShowDialog()
        {
            pveMapScreenController.HideBottomPanel();
            pveMapScreenController.autoScroll = false;

            // If the map isn't shown yet, the eventDidShow handler is attached before ShowScreen
            // so the event cannot be missed, and it is detached once it has fired. When the map is
            // already shown, a 0.25 second pause is used instead.
            if (!ZUiManager.instance.IsScreenShown("pve_screen"))
            {
                bool screenDidShow = false;
                ZUiBaseWidget.widgetEventHandler didShowEventHandler = (sender, o) =>
                {
                    screenDidShow = true;
                };
                pveMapScreenController.eventDidShow += didShowEventHandler;

                ZUiManager.instance.ShowScreen("pve_screen");
                yield return new WaitWhile(() => !screenDidShow);
                pveMapScreenController.eventDidShow -= didShowEventHandler;
            }
            else
            {
                yield return new WaitForSeconds(0.25f);
            }

            pveMapScreenController.ScrollToJail();
            ZUiManager.instance.TryHidePopup(ZUiPopupKey.loadingPopup); 
            ZUiManager.instance.TryHidePopup(ZUiPopupKey.splashPopup); 

            // Hides the hero in the lobby's upgrade widget and locks every map control, including
            // each level widget, before the hero appears on the map.
            lobbyScreenController.GetWidget<ZUiHeroUpgradeLobbyWidget>().SetHeroVisibilty(false);
            pveMapScreenController.raidButton.isInteractable = false;
            pveMapScreenController.backButton.interactable = false;
            pveMapScreenController.homeWidget.isInteractable = false;
            Array.ForEach(pveMapScreenController.GetLevelWidgets().ToArray(), x =>
            {
                x.isInteractable = false;
            });

            yield return new WaitForSeconds(1f);

            yield return pveMapScreenController.CoAppearHero();

            yield return new WaitForSeconds(1.5f);

            var jobShowTutorialDialog = new ZJobShowDialog("tutorial_step_2_dialog_2");
            _executingJobs.Add(jobShowTutorialDialog);
            yield return ScheduleAndWaitJob(jobShowTutorialDialog);
            _executingJobs.Remove(jobShowTutorialDialog);

            yield return pveMapScreenController.CoScrollToHome();
            pveMapScreenController.homeWidget.isInteractable = true;
            ZUiTutorialArrow.instance.Show(pveMapScreenController.homeWidget.GetComponent<RectTransform>(), -30f);

            // The lobby's eventDidShow handler is attached before the player leaves the map, so
            // the lobby's show event cannot be missed. The arrow is hidden once the map closes,
            // and the handler is removed only after the lobby reports it has shown.
            bool lobbyScreenDidShow = false;
            ZUiBaseWidget.widgetEventHandler lobbyScreenDidShowHandler = (sender, o) =>
            {
                lobbyScreenDidShow = true;
            };
            lobbyScreenController.eventDidShow += lobbyScreenDidShowHandler;

            yield return new WaitWhile(() => ZUiManager.instance.IsScreenShown("pve_screen"));

            ZUiTutorialArrow.instance.TryHide();

            yield return new WaitWhile(() => !lobbyScreenDidShow);

            lobbyScreenController.eventDidShow -= lobbyScreenDidShowHandler;

            // Shows again the bottom panel that was hidden at the start of this walkthrough.
            pveMapScreenController.ShowBottomPanel();
        }

        private IEnumerator CoEnd()
        {
            yield return null;
        }
    }
}
