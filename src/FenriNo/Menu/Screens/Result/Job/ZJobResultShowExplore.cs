/*
 * Plays the result sequence for a game without an opponent. Setup fills the safe widget with gold
 * and xp and the rewards widget with the event's rewards, gives the totem an empty orb list, and
 * shows the title only on success. The coroutine waits one second; on success it opens the safe
 * and waits for the rewards to show. It then shows OK and waits for a click. After that it
 * switches to "lobby_screen", sends "geme_result_reward_claim" and fetches itself with a true
 * answer, which runs DoCleanup through the base class.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using FenriNo.Gameplay.Common.Events;
using JalriNor;
using JalriNor.Global;
using JalriNor.Skeleton;
using FenriNo.Gameplay.Common.Settings.Ext;

namespace FenriNo.Menu.Screens.Result.Job {
    public class ZJobResultShowExplore : ZJobResultShowBase {
        public ZJobResultShowExplore(Gameplay.Common.Events.ZGpEventGameFinished message) : base(message) {
        }

        #region Member Fields
        private bool _okButtonClicked = false;
        #endregion

        #region ZJobResultShowBase
        protected override void DoSetup() {
            _screenController.okButton.gameObject.SetActive(false);
            // Clearing every listener first keeps a handler left on the shared button from firing
            // alongside this one.
            _screenController.okButton.onClickEnd.RemoveAllListeners();
            _screenController.okButton.onClickEnd.AddListener(OnOkButtonClicked);

            _okButtonClicked = false;

            _screenController.resultTotemWidget.Setup(new List<int>());

            _screenController.resultSafeWidget.Setup(_gameFinishedEvent.GetGold(), _gameFinishedEvent.GetXp(), !_gameFinishedEvent.isSuccessful);
            _screenController.resultSafeWidget.isVisible = true;
            _screenController.resultSafeWidget.isInteractable = true;

            _screenController.resultRewardsWidget.Setup(_gameFinishedEvent.rewards);
            _screenController.resultRewardsWidget.isVisible = true;
            _screenController.resultRewardsWidget.isInteractable = true;

            _screenController.titleWidget.isVisible = _gameFinishedEvent.isSuccessful;

            _screenController.backgroundWidget.SetView(false, false);
        }

        protected override IEnumerator CoExecute() {
            yield return new WaitForSeconds(1f);

            // On failure the safe stays closed and the rewards are not revealed; the sequence goes
            // straight to the OK button.
            if (_gameFinishedEvent.isSuccessful) {
                _screenController.resultSafeWidget.Open();
                yield return _screenController.resultRewardsWidget.Show();
            }

            _screenController.okButton.gameObject.SetActive(true);

            // WaitWhile checks the lambda once per frame, and only OnOkButtonClicked sets the
            // flag.
            yield return new WaitWhile(() => { return !_okButtonClicked; });

            ZNewGlob<ZUiManager>.instance.ShowScreen("lobby_screen");

            this.SendEvent("geme_result_reward_claim");

            Fetch(new ZAnsSimple(true));
        }

        protected override void DoCleanup() {
            _screenController.okButton.onClickEnd.RemoveListener(OnOkButtonClicked);
            _okButtonClicked = false;
            _screenController.okButton.gameObject.SetActive(false);

            _screenController.resultTotemWidget.Cleanup();

            _screenController.resultSafeWidget.isVisible = false;
            _screenController.resultSafeWidget.isInteractable = false;

            _screenController.resultRewardsWidget.Cleanup();
            _screenController.resultRewardsWidget.isVisible = false;
            _screenController.resultRewardsWidget.isInteractable = false;
        }
        #endregion

        #region Event Handling
        private void OnOkButtonClicked() {
            _okButtonClicked = true;
        }
        #endregion
    }
}
