/*
 * Runs the first tutorial step as four coroutine phases in fixed order: it builds and starts a
 * tutorial dungeon, shows a swipe hint until the hero has moved twice, and waits for room changes
 * with dialogs in between. It then locks down the lobby and hooks the hero view's finish
 * callbacks. Those callbacks pick a dialog by the game outcome, then either return to the lobby or
 * log out. Every scheduled job sits in the shared `_executingJobs` list only while it is being
 * awaited. Main game input is switched off around each dialog.
 */
using System.Collections;
using System.Collections.Generic;
using FenriNo.AppLogic.Defence.Client.Ui;
using FenriNo.AppLogic.Mission.Client.Ui;
using FenriNo.AppLogic.Offer.Client.Ui;
using FenriNo.AppLogic.Pvp.Client;
using FenriNo.AppLogic.Upgrade.Client.Ui;
using FenriNo.Common.Jobs;
using FenriNo.Common.Managers;
using FenriNo.Common.Messaging;
using FenriNo.Gameplay.Common.Events;
using FenriNo.Gameplay.Common.Events.Hero;
using FenriNo.Gameplay.Job;
using FenriNo.Gameplay.View.Hero;
using FenriNo.Menu.Effects;
using FenriNo.Menu.Frames;
using FenriNo.Menu.Jobs;
using FenriNo.Menu.Popups.Tutorial;
using FenriNo.Menu.Screens;
using FenriNo.Menu.Widgets;
using FenriNo.Menu.Widgets.Lobby;
using FenriNo.Settings.Gameplay;
using JalriNor;
using JalriNor.Global;
using JalriNor.Input;
using JalriNor.Input.Enum;
using JalriNor.Skeleton;
using UnityEngine;
using FenriNo.AppLogic.Tutorial.Common.Profile;

namespace FenriNo.AppLogic.Tutorial.Client
{
    [ZAttTutorialStep(index = 1)]
    public class ZJobTutorialStep1 : ZJobBaseTutorialStep
    {

        /// <summary>
        /// Rooms passed to dungeon construction. The array length also sets how many room changes
        /// `CoChangeRooms` waits for: length minus one, so one wait with the two entries here.
        /// </summary>
        private readonly static KeyValuePair<int, int>[] _tutorialRooms = new KeyValuePair<int, int>[]
        {
            new KeyValuePair<int, int>(99998, 2),
            new KeyValuePair<int, int>(99999, 2)
        };

        /// <summary>
        /// These properties look the controller up again on every access; no instance is cached in
        /// the step.
        /// </summary>
        public ZUiLobbyScreenController lobbyScreenController => GetScreenController<ZUiLobbyScreenController>("lobby_screen");
        public ZUiLobbyHudFrameController lobbyHudFrameController => GetFrameController<ZUiLobbyHudFrameController>(ZUiFrameKey.lobbyHudFrame);
        public ZUiGameplayHudFrameController gameplayHudFrameController => GetFrameController<ZUiGameplayHudFrameController>(ZUiFrameKey.gameHudFrame);

        /// <summary>
        /// Each phase starts only after the previous coroutine has fully finished. Later phases
        /// rely on this, for example on the HUD state and the game started in `CoStartGame`.
        /// </summary>
        protected override IEnumerator CoExecute()
        {
            yield return CoStartGame();

            yield return CoWaitSwipe();

            yield return CoChangeRooms();

            yield return CoGoToLobbyScreen();
        }

        IEnumerator CoStartGame()
        {
            // The construction answer (`ans`) later supplies the gameplay mode settings for
            // `ZJobGameStart`, so this job must complete first.
            var jobSearchDungeon = new ZJobConstructDungeon(ZGameplayModeType.Tutorial, _tutorialRooms);
            // Pattern used for every job here: add to `_executingJobs`, await, remove. The job is
            // listed only while it is pending.
            _executingJobs.Add(jobSearchDungeon);
            yield return ScheduleAndWaitJob(jobSearchDungeon);
            _executingJobs.Remove(jobSearchDungeon);

            // The HUD is reconfigured before the game start job runs. The bottom and top panels
            // stay hidden until `CoGoToLobbyScreen` shows them again after the game finishes.
            gameplayHudFrameController.HideBottomPanel();
            gameplayHudFrameController.HideTopPanel();
            gameplayHudFrameController.ShowHealthWidget();
            gameplayHudFrameController.SetGameplayMode(ZGameplayModeType.TutorialColorSelected);
            gameplayHudFrameController.SetStarVisible(false);
            lobbyScreenController.GetWidget<ZUiHeroUpgradeLobbyWidget>().SetHeroVisibilty(false);

            ZJobGameStart jobGameStart = new ZJobGameStart(jobSearchDungeon.ans.gameplayModeSettings, 0);
            _executingJobs.Add(jobGameStart);
            yield return ScheduleAndWaitJob(jobGameStart);
            _executingJobs.Remove(jobGameStart);

            // Input is blocked for the dialog's lifetime and re-enabled only after the dialog job
            // completes. This stops gameplay input while the dialog is up.
            ZNewGlob<ZInputManager>.instance.DisableLayer(ZInputLayer.mainGame);
            var jobShowTutorialDialog = new ZJobShowDialog("tutorial_dialog_1");
            _executingJobs.Add(jobShowTutorialDialog);
            yield return ScheduleAndWaitJob(jobShowTutorialDialog);
            _executingJobs.Remove(jobShowTutorialDialog);
            ZNewGlob<ZInputManager>.instance.EnableLayer(ZInputLayer.mainGame);
        }

        IEnumerator CoWaitSwipe()
        {
            // A one-second pause comes before the swipe hint appears.
            yield return new WaitForSeconds(1);
            ZUiSwipeTooltip.instance.Show(new Vector3(-98.99f, 3.5f, 0), new Vector3(-98.99f, 0.5f, 0), 1);
            
            // Waits for two separate hero-moved events on the gameplay bus, each with its own wait
            // job. The tooltip stays up until both have arrived.
            for (int stepIt = 0; stepIt < 2; ++stepIt)
            {
                var job = new ZJobWaitEvent<ZGpEventHeroMoved>(ZEventBus.GetBus("gameplay"));
                _executingJobs.Add(job);
                yield return ScheduleAndWaitJob(job);
                _executingJobs.Remove(job);
            }

            ZUiSwipeTooltip.instance.Hide();
        }

        IEnumerator CoChangeRooms()
        {
            // With the two-entry room table, this loop body runs once, with `cIt` equal to 0.
            for (int cIt = 0; cIt < _tutorialRooms.Length -1; ++cIt)
            {
                bool heroTransfered = false;
                // The handler only flips this iteration's local flag. The `WaitWhile` below polls
                // that flag each frame until a `room_changed` event arrives.
                this.SubscribeEvent("room_changed", (context) =>
                {
                    heroTransfered = true;
                });
                yield return new WaitWhile(() => !heroTransfered);

                // The second tutorial dialog is shown only after the first room change.
                if (cIt == 0)
                {
                    ZNewGlob<ZInputManager>.instance.DisableLayer(ZInputLayer.mainGame);
                    var jobShowTutorialDialog = new ZJobShowDialog("tutorial_dialog_2");
                    _executingJobs.Add(jobShowTutorialDialog);
                    yield return ScheduleAndWaitJob(jobShowTutorialDialog);
                    _executingJobs.Remove(jobShowTutorialDialog);
                    ZNewGlob<ZInputManager>.instance.EnableLayer(ZInputLayer.mainGame);
                }
            }
        }

        /// <summary>
        /// Makes every lobby widget visible but non-interactable, then hides four specific widgets
        /// and disables the listed buttons and the gems widget. It waits one frame before running
        /// the lobby controller's `TakeThrone` coroutine.
        /// </summary>
        IEnumerator CoDisableWidgets()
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
            lobbyScreenController.GetWidget<ZUiMissionLobbyWidget>().isVisible = false;
            lobbyScreenController.GetWidget<ZUiDefenceLobbyWidget>().isVisible = false;
            lobbyScreenController.GetWidget<ZUiHeroUpgradeLobbyWidget>().isVisible = false;
            lobbyScreenController.chestMashineLobbyWidget.isInteractable = false;
            lobbyHudFrameController.gemsWidget.isInteractable = false;

            yield return null;
            yield return lobbyScreenController.TakeThrone();
        }

        IEnumerator CoGoToLobbyScreen()
        {
            yield return CoDisableWidgets();

            // The callbacks are assigned before waiting for the game-finished event, so they are
            // in place when the hero view finishes. `beforeFinishAction` shows the outcome dialog;
            // `finishAction` then navigates.
            ZHeroViewController.current.beforeFinishAction = CoShowUnsuccessfulResult;
            ZHeroViewController.current.finishAction = CoShowResult;

            var jobWaitGameFinish = new ZJobWaitEvent<ZGpEventGameFinished>(ZEventBus.GetBus("gameplay"));
            _executingJobs.Add(jobWaitGameFinish);
            yield return ScheduleAndWaitJob(jobWaitGameFinish);
            _executingJobs.Remove(jobWaitGameFinish);

            // Removes the blur from the lobby background frame. It then blocks until the lobby
            // screen is shown, which `CoShowResult` triggers on a successful game.
            ZNewGlob<ZBlurManager>.instance.DisableBlur(ZNewGlob<ZUiManager>.instance.GetFrame(ZUiFrameKey.lobbyBackgroundFrame));
            yield return new WaitWhile(() => !ZNewGlob<ZUiManager>.instance.IsScreenShown("lobby_screen"));

            // Restores the panels that were hidden in `CoStartGame`.
            gameplayHudFrameController.ShowBottomPanel();
            gameplayHudFrameController.ShowTopPanel();
        }

        /// <summary>
        /// Clears its own hook first, so the callback is not invoked again. On failure it logs out
        /// through the activity manager. On success it shows the lobby screen and waits until it is
        /// visible.
        /// </summary>
        IEnumerator CoShowResult(ZGpEventGameFinished message, ZGameplayModeSettings settings)
        {
            ZHeroViewController.current.finishAction = null;

            yield return null;

            if (message.isSuccessful == false)
            {
                ZNewGlob<ZActivityManager>.instance.Logout();
            }
            else
            {
                ZNewGlob<ZUiManager>.instance.ShowScreen("lobby_screen");
                yield return new WaitWhile(() => !ZNewGlob<ZUiManager>.instance.IsScreenShown("lobby_screen"));
            }
        }

        /// <summary>
        /// Despite its name, this handles both outcomes. On failure it disables the activity
        /// manager and shows the failure dialog. On success it shows the third tutorial dialog. It
        /// also clears its own hook before doing either.
        /// </summary>
        IEnumerator CoShowUnsuccessfulResult(ZGpEventGameFinished message)
        {
            ZHeroViewController.current.beforeFinishAction = null;

            if (message.isSuccessful == false)
            {
                ZNewGlob<ZActivityManager>.instance.Disable();
                var jobShowTutorialDialog = new ZJobShowDialog("dialog_failure");
                _executingJobs.Add(jobShowTutorialDialog);
                yield return ScheduleAndWaitJob(jobShowTutorialDialog);
                _executingJobs.Remove(jobShowTutorialDialog);
            }
            else
            {
                var jobShowTutorialDialog = new ZJobShowDialog("tutorial_dialog_3");
                _executingJobs.Add(jobShowTutorialDialog);
                yield return ScheduleAndWaitJob(jobShowTutorialDialog);
                _executingJobs.Remove(jobShowTutorialDialog);
            }
        }
    }
}
