/*
 * Runs tutorial step 10. It unlocks almost the whole lobby, keeping the orbs generator locked and
 * the offer and defence widgets hidden. It then makes sure the lobby is shown and closes the
 * loading and splash popups. Finally it polls once per frame until PvE progress records level 12
 * and the lobby is on screen, or until the step stops executing.
 */
using System;
using System.Collections;
using System.Linq;
using FenriNo.AppLogic.Chest.Client.Ui;
using FenriNo.AppLogic.Dungeon.Client.Ui;
using FenriNo.AppLogic.Offer.Client.Ui;
using FenriNo.AppLogic.Pve.Client;
using FenriNo.Common.Managers;
using FenriNo.Menu.Frames;
using FenriNo.Menu.Screens;
using FenriNo.Menu.Widgets.Lobby;
using JalriNor.Global;
using JalriNor.Skeleton;

namespace FenriNo.AppLogic.Tutorial.Client.Steps.V2 {
    [ZAttTutorialStep (index = 10)]
    public class ZJobTutorialStep10 : ZJobBaseTutorialStep {
        public ZUiLobbyScreenController lobbyScreenController {
            get { return GetScreenController<ZUiLobbyScreenController>("lobby_screen"); }
        }

        public ZUiLobbyHudFrameController lobbyHudFrameController {
            get { return GetFrameController<ZUiLobbyHudFrameController>(ZUiFrameKey.lobbyHudFrame); }
        }

        protected override IEnumerator CoExecute() {
            DisableWidgets();
            yield return CoWaitPveLevel();
        }

        /// <summary>
        /// Despite the name, this mostly enables: every widget and button becomes interactable,
        /// except the orbs generator, which is locked. The chest machine and each of its slot
        /// widgets are also made interactable.
        /// </summary>
        private void DisableWidgets() {
            foreach (var widget in lobbyScreenController.GetWidgets()) {
                widget.isVisible = true;
                widget.isInteractable = true;
            }

            lobbyScreenController.raidButton.interactable = true;
            lobbyScreenController.helpButton.interactable = true;
            lobbyScreenController.leagueKingsButton.interactable = true;
            lobbyScreenController.leaguesButton.interactable = true;

            lobbyScreenController.GetWidget<ZUiOrbsGeneratorLobbyWidget>().isInteractable = false;
            lobbyScreenController.GetWidget<ZUiOfferLobbyWidget>().isVisible = false;
            lobbyScreenController.GetWidget<ZUiDefenceLobbyWidget>().isVisible = false;

            lobbyHudFrameController.gemsWidget.isInteractable = true;

            var chestMachineLobbyWidget = lobbyScreenController.chestMashineLobbyWidget;
            chestMachineLobbyWidget.isInteractable = true;
            Array.ForEach(chestMachineLobbyWidget.GetSlotWidgets().ToArray(), slot => {
                slot.isInteractable = true;
            });
        }

        private IEnumerator CoWaitPveLevel() {
            // If the lobby is not shown yet, it is shown and one frame is yielded before the
            // popups are hidden.
            if (!ZNewGlob<ZUiManager>.instance.IsScreenShown("lobby_screen")) {
                ZNewGlob<ZUiManager>.instance.ShowScreen("lobby_screen");
                yield return null;
            }

            ZNewGlob<ZUiManager>.instance.TryHidePopup(ZUiPopupKey.loadingPopup);
            ZNewGlob<ZUiManager>.instance.TryHidePopup(ZUiPopupKey.splashPopup);

            // The loop ends when isExecuting turns false or when levelsProgress gains key 12. In
            // the second case the step waits until the lobby screen is shown before breaking, so
            // if key 12 already exists on the first pass, no extra frame is spent.
            while (isExecuting) {
                if (ZNewGlob<ZPveManager>.instance.profileData.levelsProgress.ContainsKey(12)) {
                    yield return new UnityEngine.WaitWhile(() => { return !ZNewGlob<ZUiManager>.instance.IsScreenShown("lobby_screen"); });
                    break;
                }

                yield return null;
            }
        }
    }
}
