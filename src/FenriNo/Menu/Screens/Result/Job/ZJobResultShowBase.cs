/*
 * Base for the jobs that play the result screen. The constructor keeps the finished-game event and
 * its mode settings, and looks up the "result_screen" controller. Executing subscribes to
 * "logout", calls the DoSetup hook, then starts the subclass coroutine CoExecute. A normal fetch
 * and a forced fetch both run Cleanup, which stops that coroutine, drops the logout subscription
 * and calls DoCleanup. A logout during the sequence force-fetches the job with a false answer, so
 * subclasses only supply setup, the coroutine body and teardown.
 */
using System.Collections;
using UnityEngine;
using FenriNo.Settings.Gameplay;
using FenriNo.Gameplay.Common.Events;
using FenriNo.Menu.Utils;
using JalriNor;
using JalriNor.Global;

namespace FenriNo.Menu.Screens.Result.Job {
    public abstract class ZJobResultShowBase : ZJobSimple<ZAnsSimple> {
        #region Member Fields
        protected ZGameplayModeSettings _gameplayModeSettings;
        protected ZGpEventGameFinished _gameFinishedEvent;
        protected ZUiResultScreenController _screenController;
        #endregion

        #region Member Fields
        private Coroutine _executeCoroutine;
        #endregion

        #region Constructors
        protected ZJobResultShowBase(Gameplay.Common.Events.ZGpEventGameFinished message) : base() {
            _gameFinishedEvent = message;
            _gameplayModeSettings = message.gameplayModeSettings;
            _screenController = ZUiWidgetsUtility.GetScreenController<ZUiResultScreenController>("result_screen");
        }
        #endregion

        #region ZJobSimple
        protected override void DoExecute() {
            Setup();

            // The handle is kept so Cleanup can stop the sequence when the job is fetched before
            // it ends, for example from OnLogout.
            _executeCoroutine = StartCoroutine(CoExecute());
        }

        protected override void DoFetch(ZAnsSimple ans) {
            Cleanup();
        }

        protected override void DoForceFetch(ZAnsSimple ans, ref ZIJob restoringJob) {
            Cleanup();
        }

        protected override ZAnsSimple CreateForceFetchAns(bool ansCode) {
            return new ZAnsSimple(ansCode);
        }
        #endregion

        #region Protected methods
        protected abstract IEnumerator CoExecute();

        protected virtual void DoSetup() {
        }

        protected virtual void DoCleanup() {
        }
        #endregion

        #region Private Methods
        private void Setup() {
            this.SubscribeEvent("logout", OnLogout);

            DoSetup();
        }

        private void Cleanup() {
            if (_executeCoroutine != null) {
                StopCoroutine(_executeCoroutine);
            }
            // Cleanup runs on both fetch paths, so it uses the Try form of unsubscribing.
            this.TryUnsubscribeEvent("logout", OnLogout);
            DoCleanup();
        }
        #endregion

        #region Event Handling
        private void OnLogout(ZEventContext eventContext) {
            ForceFetch(false);
        }
        #endregion
    }
}
