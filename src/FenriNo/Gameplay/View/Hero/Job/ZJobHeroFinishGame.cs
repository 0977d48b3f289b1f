/*
 * Hero job that ends a game session. DoExecute starts a coroutine that first locks the main input
 * layer, the HUD back button and the power-up widgets. It then waits for the given jobs, hides the
 * hero, runs the optional before-finish coroutine, and deactivates and hides the active dungeon
 * room. Finally it schedules a ZJobGameFinish carrying the message, mode settings and finish
 * action, and fetches itself with a true answer. Nothing here re-enables the input or the HUD.
 */
using System;
using System.Collections;
using System.Linq;
using UnityEngine;
using FenriNo.Gameplay.Common.Events;
using FenriNo.Gameplay.Job;
using FenriNo.Gameplay.View.Dungeon;
using FenriNo.Menu.Frames;
using FenriNo.Menu.Utils;
using FenriNo.Menu.Widgets;
using FenriNo.Settings.Gameplay;
using JalriNor;
using JalriNor.Input;
using JalriNor.Input.Enum;
using JalriNor.Logic.Actions;
using JalriNor.Skeleton;

namespace FenriNo.Gameplay.View.Hero.Job
{
    public class ZJobHeroFinishGame : ZJobSimple<ZAnsSimple>
    {
        #region Fields

        private ZHeroViewController                                                                                                          _heroViewController;
        private ZGpEventGameFinished                                                                                                         _message;
        private ZGameplayModeSettings                                                                                                        _gameplayModeSettings;
        /// <summary>
        /// Optional coroutine run with the message after the hero is hidden; null skips it.
        /// </summary>
        private Func<ZGpEventGameFinished, IEnumerator>                                                                                      _beforeFinishAction;
        /// <summary>
        /// Not invoked here; it is only handed to the scheduled ZJobGameFinish.
        /// </summary>
        private Func<ZGpEventGameFinished, ZGameplayModeSettings, IEnumerator>                                                               _finishAction;
        /// <summary>
        /// Jobs that must all be fetched before the hero is hidden; may be null or empty, and null
        /// entries are skipped.
        /// </summary>
        private ZIJob[]                                                                                                                      _jobsToWait;

        #endregion

        #region Constructors

        public ZJobHeroFinishGame(ZHeroViewController heroViewController, ZGameplayModeSettings gameplayModeSettings, ZGpEventGameFinished message, 
            Func<ZGpEventGameFinished, IEnumerator> beforeFinishAction, Func<ZGpEventGameFinished, ZGameplayModeSettings, IEnumerator> finishAction, params ZIJob[] jobsToWait)
        {
            _heroViewController = heroViewController;
            _gameplayModeSettings = gameplayModeSettings;
            _message = message;
            _beforeFinishAction = beforeFinishAction;
            _finishAction = finishAction;
            _jobsToWait = jobsToWait;
        }

        #endregion

        #region Override methods

        protected override void DoExecute()
        {
            StartCoroutine(CoExecute());
        }

        /// <summary>
        /// Stopping the coroutine skips every step not yet reached. If it stops before the end, no
        /// ZJobGameFinish is scheduled and the input and HUD stay in whatever state they had
        /// reached.
        /// </summary>
        protected override void DoForceFetch(ZAnsSimple ans, ref ZIJob restoringJob)
        {
            StopAllCoroutines();
        }

        #endregion

        #region Create methods

        protected override ZAnsSimple CreateForceFetchAns(bool ansCode)
        {
            return new ZAnsSimple(ansCode);
        }

        #endregion

        #region CoRoutines methods

        private IEnumerator CoExecute()
        {
            // Locking happens before any waiting, so input and HUD stay blocked through every
            // later step.
            ZNewGlob<ZInputManager>.instance.DisableLayer(ZInputLayer.mainGame);
            ZUiWidgetsUtility.GetFrameController<ZUiGameplayHudFrameController>(ZUiFrameKey.gameHudFrame).backButton.interactable = false;

            // The widget collection is turned into an array because Array.ForEach takes an array.
            Array.ForEach(ZUiWidgetsUtility.GetFrameController<ZUiGameplayHudFrameController>(ZUiFrameKey.gameHudFrame).powerUpWidgets.ToArray(), (powerUpWidget) =>
            {
                powerUpWidget.isInteractable = false;
            });

            if (_jobsToWait != null && _jobsToWait.Length > 0)
            {
                foreach (ZIJob job in _jobsToWait)
                {
                    // The jobs are waited on one after another, yielding a frame per check. A job
                    // already fetched costs no frame, and the loop ends only once every non-null
                    // job is fetched.
                    while (job != null && !job.isFetched)
                    {
                        yield return null;
                    }
                }
            }

            yield return _heroViewController.SetVisible(false);

            if (_beforeFinishAction != null)
            {
                yield return _beforeFinishAction.Invoke(_message);
            }

            // The same active room is first deactivated and then hidden, each step awaited before
            // the next.
            yield return ZNewGlob<ZDungeonViewFactory>.instance.current.activeRoom.SetActive(false);
            yield return ZNewGlob<ZDungeonViewFactory>.instance.current.activeRoom.SetVisible(false);

            // The finish job is scheduled before this job reports its own completion.
            ZJobGameFinish job2 = new ZJobGameFinish(_message, _gameplayModeSettings, _finishAction);

            job2.Schedule();

            Fetch(new ZAnsSimple(true));
        }

        #endregion
    }
}
