/*
 * Runs the first tutorial step as a chain of coroutines. It locks the lobby widgets, plays a cut
 * scene and guides the player to tap the home node on the PvE map. It then builds and starts a
 * tutorial dungeon, waits for two hero moves after a swipe hint, and waits for the game to finish.
 * Each awaited job sits in _executingJobs while it runs and is removed once it completes. The hero
 * view's before-finish and finish hooks are pointed at this class's result coroutines, which go
 * back to the lobby on success or show a failure dialog and log out.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using FenriNo.AppLogic.Chest.Client.Ui;
using FenriNo.AppLogic.Mission.Client.Ui;
using FenriNo.AppLogic.Offer.Client.Ui;
using FenriNo.AppLogic.Pve.Client.Ui;
using FenriNo.AppLogic.Upgrade.Client.Ui;
using FenriNo.Gameplay.Common;
using FenriNo.Gameplay.Common.Events;
using FenriNo.Gameplay.Common.Events.Hero;
using FenriNo.Gameplay.Job;
using FenriNo.Gameplay.View.Hero;
using FenriNo.Common.Jobs;
using FenriNo.Common.Messaging;
using FenriNo.Menu.Effects;
using FenriNo.Menu.Popups.Tutorial;
using FenriNo.Menu.Screens;
using FenriNo.Menu.Utils;
using FenriNo.Menu.Widgets;
using FenriNo.Menu.Frames;
using FenriNo.AppLogic.Pve.Client;
using UnityEngine;
using FenriNo.Menu.Widgets.Lobby;
using FenriNo.AppLogic.Pvp.Client;
using FenriNo.Settings.Gameplay;
using JalriNor.Skeleton;
using JalriNor.Input;
using JalriNor.Global;
using JalriNor.Input.Enum;
using FenriNo.AppLogic.Tutorial.Client.Ui;
using FenriNo.Common.Managers;
using System.Linq;
using FenriNo.AppLogic.Dungeon.Client.Ui;
using FenriNo.Menu.Jobs;

namespace FenriNo.AppLogic.Tutorial.Client.Steps.V2 {
    [ZAttTutorialStep (index = 1)]
    public class ZJobTutorialStep1: ZJobBaseTutorialStep {
        /// <summary>
        /// Key/value pairs handed unchanged to ZJobConstructDungeon in CoStartGame; their meaning
        /// is defined by that job.
        /// </summary>
        private static readonly KeyValuePair<int, int>[] _tutorialRooms = new KeyValuePair<int, int>[] {
            new KeyValuePair<int, int>(99998, 2),
            new KeyValuePair<int, int>(99999, 2)
        };

        public ZUiLobbyScreenController lobbyScreenController {
            get { return GetScreenController<ZUiLobbyScreenController>("lobby_screen"); }
        }

        public ZUiLobbyHudFrameController lobbyHudFrameController {
            get { return GetFrameController<ZUiLobbyHudFrameController>(ZUiFrameKey.lobbyHudFrame); }
        }

        public ZUiGameplayHudFrameController gameplayHudFrameController {
            get { return GetFrameController<ZUiGameplayHudFrameController>(ZUiFrameKey.gameHudFrame); }
        }

        /// <summary>
        /// Each phase is yielded to completion before the next starts, so the dungeon is built only
        /// after the home widget is clicked, and the finish hooks are installed only after the two
        /// hero moves.
        /// </summary>
        protected override IEnumerator CoExecute() {
            DisableWidgets();
            yield return CoShowCutScene();
            yield return CoStartFight();
            yield return CoStartGame();
            yield return CoWaitSwipe();
            yield return CoGoToLobbyScreen();
        }

        private IEnumerator CoShowCutScene() {
            var cutSceneEnded = false;
            // The end callback is set before the screen is shown, so the flag is set even if the
            // cut scene ends right away.
            ZUiWidgetsUtility.GetScreenController<ZUiCutSceneScreenController>("cut_scene_screen").endCallback = () => {
                cutSceneEnded = true;
            };

            ZNewGlob<ZUiManager>.instance.TryHidePopup(ZUiPopupKey.loadingPopup);
            ZNewGlob<ZUiManager>.instance.TryHidePopup(ZUiPopupKey.splashPopup);
            ZNewGlob<ZUiManager>.instance.ShowScreen("cut_scene_screen");

            // Polls once per frame until the cut scene's end callback has fired.
            yield return new WaitWhile(() => { return !cutSceneEnded; });
        }

        private IEnumerator CoStartFight() {
            var pveScreenController = ZUiWidgetsUtility.GetScreenController<ZUiPveMapScreenController>("pve_screen");
            pveScreenController.autoScroll = false;
            ZNewGlob<ZUiManager>.instance.ShowScreen("pve_screen");
            // Home, back, raid and level widgets are all locked first, so nothing on the map
            // responds while the screen scrolls and the first dialog is open.
            pveScreenController.homeWidget.isInteractable = false;
            pveScreenController.backButton.interactable = false;
            pveScreenController.raidButton.isInteractable = false;

            // Only the levels that are interactable at this moment are captured, so the restore at
            // the end re-enables just these and leaves already locked levels locked.
            var levelWidgets = pveScreenController.GetLevelWidgets()
                .Where(x => x.isInteractable).ToArray();
            Array.ForEach(levelWidgets, levelWidget => { levelWidget.isInteractable = false; });

            // Pauses one second, scrolls to the home widget, then pauses half a second before the
            // dialog.
            yield return new WaitForSeconds(1f);
            yield return pveScreenController.CoScrollToHome();
            yield return new WaitForSeconds(0.5f);

            var jobShowTutorialDialog = new ZJobShowDialog("tutorial_v2_dialog_1");
            _executingJobs.Add(jobShowTutorialDialog);
            yield return ScheduleAndWaitJob(jobShowTutorialDialog);
            _executingJobs.Remove(jobShowTutorialDialog);

            var homeWidgetClicked = false;
            // The listener and the arrow are set up before the home widget is unlocked, so the
            // first click is caught. Until then the home widget is the only control the player can
            // use.
            pveScreenController.homeWidget.button.onClickEnd.AddListener(() => { homeWidgetClicked = true; });
            ZNewGlob<ZUiTutorialArrow>.instance.Show(
                pveScreenController.homeWidget.GetComponent<RectTransform>()
            );
            pveScreenController.homeWidget.isInteractable = true;

            yield return new WaitWhile(() => { return !homeWidgetClicked; });
            ZNewGlob<ZUiTutorialArrow>.instance.TryHide();

            // Restores the controls locked at the start of this phase now that the click has
            // happened.
            pveScreenController.homeWidget.isInteractable = true;
            pveScreenController.backButton.interactable = true;
            pveScreenController.raidButton.isInteractable = true;
            Array.ForEach(levelWidgets, levelWidget => { levelWidget.isInteractable = true; });
        }

        private IEnumerator CoStartGame() {
            // The dungeon job must finish first, because its answer supplies the gameplay mode
            // settings for the game start job below.
            var jobSearchDungeon = new ZJobConstructDungeon(ZGameplayModeType.Tutorial, _tutorialRooms);
            _executingJobs.Add(jobSearchDungeon);
            yield return ScheduleAndWaitJob(jobSearchDungeon);
            _executingJobs.Remove(jobSearchDungeon);

            // Trims the HUD to the health widget for the tutorial mode and hides the star and the
            // lobby hero. CoGoToLobbyScreen shows the bottom and top panels again.
            gameplayHudFrameController.HideBottomPanel();
            gameplayHudFrameController.HideTopPanel();
            gameplayHudFrameController.ShowHealthWidget();
            gameplayHudFrameController.SetGameplayMode(ZGameplayModeType.TutorialColorSelected);
            gameplayHudFrameController.SetStarVisible(false);
            lobbyScreenController.GetWidget<ZUiHeroUpgradeLobbyWidget>().SetHeroVisibilty(false);

            var jobGameStart = new ZJobGameStart(jobSearchDungeon.ans.gameplayModeSettings, 0);
            _executingJobs.Add(jobGameStart);
            yield return ScheduleAndWaitJob(jobGameStart);
            _executingJobs.Remove(jobGameStart);

            // The main game input layer stays disabled while the second dialog is open, so the
            // player cannot move the hero during it. It is enabled again once the dialog job
            // completes.
            ZNewGlob<ZInputManager>.instance.DisableLayer(ZInputLayer.mainGame);
            var jobShowTutorialDialog = new ZJobShowDialog("tutorial_v2_dialog_2");
            _executingJobs.Add(jobShowTutorialDialog);
            yield return ScheduleAndWaitJob(jobShowTutorialDialog);
            _executingJobs.Remove(jobShowTutorialDialog);

            ZNewGlob<ZInputManager>.instance.EnableLayer(ZInputLayer.mainGame);
        }

        private IEnumerator CoWaitSwipe() {
            yield return new WaitForSeconds(1f);
            ZUiSwipeTooltip.instance.Show(new Vector3(-98.99f, 3.5f, 0f), new Vector3(-98.99f, 0.5f, 0f), 1f);

            // Waits for two ZGpEventHeroMoved events on the gameplay bus, using a new wait job for
            // each move. The swipe tooltip is hidden only after the second move.
            var stepIt = 0;
            while (stepIt < 2) {
                var job = new ZJobWaitEvent<ZGpEventHeroMoved>(ZEventBus.GetBus("gameplay"));
                _executingJobs.Add(job);
                yield return ScheduleAndWaitJob(job);
                _executingJobs.Remove(job);

                stepIt++;
            }

            ZUiSwipeTooltip.instance.Hide();
        }

        /// <summary>
        /// Makes every lobby widget visible but non-interactable, then locks the named buttons,
        /// orbs generator, chest machine and gems widget. It also hides the offer, mission, defence
        /// and hero upgrade widgets. CoExecute calls it at the start and CoGoToLobbyScreen calls it
        /// again.
        /// </summary>
        private void DisableWidgets() {
            foreach (var widget in lobbyScreenController.GetWidgets()) {
                widget.isVisible = true;
                widget.isInteractable = false;
            }
            
            lobbyScreenController.raidButton.interactable = false;
            lobbyScreenController.helpButton.interactable = false;
            lobbyScreenController.leagueKingsButton.interactable = false;
            lobbyScreenController.leaguesButton.interactable = false;

            lobbyScreenController.GetWidget<ZUiOrbsGeneratorLobbyWidget>().isInteractable = false;
            lobbyScreenController.GetWidget<ZUiOfferLobbyWidget>().isVisible = false;
            lobbyScreenController.GetWidget<ZUiMissionLobbyWidget>().isVisible = false;
            lobbyScreenController.GetWidget<ZUiDefenceLobbyWidget>().isVisible = false;
            lobbyScreenController.GetWidget<ZUiHeroUpgradeLobbyWidget>().isVisible = false;

            lobbyScreenController.chestMashineLobbyWidget.isInteractable = false;

            lobbyHudFrameController.gemsWidget.isInteractable = false;
        }

        private IEnumerator CoGoToLobbyScreen() {
            DisableWidgets();

            // CoShowUnsuccessfulResult and CoShowResult each clear their own hook on entry, so
            // each runs at most once per installation.
            ZHeroViewController.current.beforeFinishAction = CoShowUnsuccessfulResult;
            ZHeroViewController.current.finishAction = CoShowResult;

            var jobWaitGameFinish = new ZJobWaitEvent<ZGpEventGameFinished>(ZEventBus.GetBus("gameplay"));
            _executingJobs.Add(jobWaitGameFinish);
            yield return ScheduleAndWaitJob(jobWaitGameFinish);
            _executingJobs.Remove(jobWaitGameFinish);

            // After the game-finished event, the lobby background blur is turned off. The step
            // then waits until the lobby screen is shown, which CoShowResult does on success,
            // before restoring the HUD panels hidden in CoStartGame.
            ZNewGlob<ZBlurManager>.instance.DisableBlur(ZNewGlob<ZUiManager>.instance.GetFrame(ZUiFrameKey.lobbyBackgroundFrame));

            yield return new WaitWhile(() => { return !ZNewGlob<ZUiManager>.instance.IsScreenShown("lobby_screen"); });

            gameplayHudFrameController.ShowBottomPanel();
            gameplayHudFrameController.ShowTopPanel();
        }

        private IEnumerator CoShowResult(ZGpEventGameFinished message, ZGameplayModeSettings settings) {
            ZHeroViewController.current.finishAction = null;
            // Waits one frame before acting on the result.
            yield return null;
            if (message.isSuccessful) {
                ZNewGlob<ZUiManager>.instance.ShowScreen("lobby_screen");
                yield return new WaitWhile(() => { return !ZNewGlob<ZUiManager>.instance.IsScreenShown("lobby_screen"); });
            } else {
                // On failure the player is logged out instead of being taken to the lobby.
                ZNewGlob<ZActivityManager>.instance.Logout();
            }
        }

        private IEnumerator CoShowUnsuccessfulResult(ZGpEventGameFinished message) {
            ZHeroViewController.current.beforeFinishAction = null;
            // On success nothing happens except clearing the hook. On failure the activity manager
            // is disabled and the failure dialog is awaited.
            if (!message.isSuccessful) {
                ZNewGlob<ZActivityManager>.instance.Disable();
                var jobShowTutorialDialog = new ZJobShowDialog("dialog_failure");
                _executingJobs.Add(jobShowTutorialDialog);
                yield return ScheduleAndWaitJob(jobShowTutorialDialog);
                _executingJobs.Remove(jobShowTutorialDialog);
            }
        }
    }
}
