/*
 * A job that ends a gameplay run inside a coroutine. It publishes the game-end command with the
 * dungeon id on the gameplay bus and clears the dungeon views. It then either runs the given
 * finish action to its end, or shows the result screen with the mode settings and the finish
 * message and waits until that screen is shown. Only after that does it fetch a successful answer,
 * so anything waiting on the job resumes once the result is up or the finish action is done.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using FenriNo.Common.Messaging;
using FenriNo.Gameplay.Common.Commands;
using FenriNo.Gameplay.Common.Events;
using FenriNo.Gameplay.View.Dungeon;
using FenriNo.Settings.Gameplay;
using JalriNor;
using JalriNor.Global;
using JalriNor.Skeleton;
using UnityEngine;

namespace FenriNo.Gameplay.Job
{
    /// <summary>
    /// Last step of a run: ends the gameplay session, removes the dungeon's views and shows the
    /// result. A finish action (the tutorial's) replaces the result screen.
    /// </summary>
    public class ZJobGameFinish : ZJobSimple<ZAnsSimple>
    {
        public const string resultScreen = "result_screen";

        private ZGpEventGameFinished _message;
        private ZGameplayModeSettings _gameplayModeSettings;
        private Func<ZGpEventGameFinished, ZGameplayModeSettings, IEnumerator> _finishAction;

        public ZJobGameFinish(ZGpEventGameFinished message, ZGameplayModeSettings gameplayModeSettings,
            Func<ZGpEventGameFinished, ZGameplayModeSettings, IEnumerator> finishAction)
        {
            _message = message;
            _gameplayModeSettings = gameplayModeSettings;
            _finishAction = finishAction;
        }

        protected override void DoExecute()
        {
            StartCoroutine(CoExecute());
        }

        /// <summary>
        /// The answer used when the job is fetched by force, carrying the given code.
        /// </summary>
        protected override ZAnsSimple CreateForceFetchAns(bool ansCode)
        {
            return new ZAnsSimple(ansCode);
        }

        private IEnumerator CoExecute()
        {
            // The end command and the clearing of views both happen before any result is shown.
            ZCommandBus.GetBus("gameplay").Publish(new ZGpCmdGameEnd { dungeonId = _gameplayModeSettings.dungeonSettings.id });
            ZNewGlob<ZDungeonViewFactory>.instance.Clear();

            if (_finishAction != null)
            {
                // Yielding the finish action's enumerator makes the job wait until that action
                // completes.
                yield return _finishAction.Invoke(_message, _gameplayModeSettings);
            }
            else
            {
                var context = new Dictionary<string, object>
                {
                    {"mode", _gameplayModeSettings},
                    {"result", _message},
                };
                ZNewGlob<ZUiManager>.instance.ShowScreen(resultScreen, context);
                // This waits until the screen is shown, not until it closes, so the job completes
                // while the result screen stays up.
                yield return new WaitWhile(() => !ZNewGlob<ZUiManager>.instance.IsScreenShown(resultScreen));
            }

            Fetch(new ZAnsSimple(true));
        }
    }
}
