/*
 * Plays the result sequence for a game with an opponent. The constructor collects the orb values
 * for the totem, setup fills every result widget, and the coroutine plays the kings' intro before
 * branching to success or failure. On success a spin decides whether the player's king wins. A
 * lost spin can be retried by paying gems for a respin, and each successful respin doubles the
 * cost, until a spin wins or OK is clicked. After the final OK the job opens the ritual or lobby
 * screen, sends the claim event and fetches itself.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using FenriNo.Menu.Widgets.Result;
using FenriNo.Menu.Common;
using FenriNo.Gameplay.Job;
using FenriNo.AppLogic.Ritual.Client;
using FenriNo.AppLogic.Ritual.Common.Settings;
using FenriNo.AppLogic.Ritual.Common.Profile;
using FenriNo.AppLogic.Ritual.Common.Profile.Ext;
using FenriNo.Gameplay.Common.Settings.Ext;
using JalriNor;
using JalriNor.Global;
using JalriNor.Skeleton;
using FenriNo.Settings.Gameplay;
using FenriNo.Gameplay.Common.Events;
using FenriNo.AppLogic.Settings.Common;
using FenriNo.AppLogic.Pve.Common.Settings;
using FenriNo.AppLogic.Pvp.Client;
using FenriNo.Profile;
using FenriNo.Menu.Utils;
using FenriNo.Common.Jobs;

namespace FenriNo.Menu.Screens.Result.Job {
    public class ZJobResultShowFight : ZJobResultShowBase {
        public ZJobResultShowFight(Gameplay.Common.Events.ZGpEventGameFinished message) : base(message) {
            // Filled once per job; DoSetup hands it to the totem widget and uses its count to pick
            // the background.
            _orbs = new List<int>();

            // Defence modes list one entry per room that holds orbs; for example, rooms with 0, 3
            // and 2 orbs give [3, 2]. Duel, PvE and the retrieve of a stolen orb list the game's
            // single orb value if it is positive. Other modes leave the list empty.
            if (_gameplayModeSettings.type == ZGameplayModeType.DEFENCE_DEFAULT ||
                _gameplayModeSettings.type == ZGameplayModeType.DEFENCE_HERO) {

                foreach (var settings in _gameplayModeSettings.dungeonSettings.roomsExplorationSettings) {
                    if (settings.orbs > 0) {
                        _orbs.Add(settings.orbs);
                    }
                }

            } else if (_gameplayModeSettings.type == ZGameplayModeType.DUEL_REGULAR ||
                _gameplayModeSettings.type == ZGameplayModeType.PVE_LEVEL ||
                _gameplayModeSettings.type == ZGameplayModeType.Retrive) {

                var orbsCount = _gameFinishedEvent.GetOrbValue();

                if (orbsCount > 0) {
                    _orbs.Add(orbsCount);
                }
            }
        }

        #region Member Fields
        /// <summary>
        /// Set only by the OK listener and never reset while the sequence runs. A click during the
        /// respin offer therefore also lets CoExecute's final OK wait pass at once.
        /// </summary>
        private bool _okButtonClicked = false;
        private List<int> _orbs;
        /// <summary>
        /// Answer of the latest spin or respin job; it stays null after a failed game because only
        /// CoSuccess assigns it.
        /// </summary>
        private ZJobSpin.Ans _spinAns = null;
        #endregion

        #region ZJobResultShowBase
        protected override void DoSetup() {
            _screenController.okButton.gameObject.SetActive(false);
            _screenController.okButton.onClickEnd.RemoveAllListeners();
            _screenController.okButton.onClickEnd.AddListener(OnOkButtonClicked);

            _okButtonClicked = false;
            _screenController.resultTotemWidget.Setup(_orbs);
            _screenController.resultSafeWidget.Setup(_gameFinishedEvent.GetGold(), _gameFinishedEvent.GetXp(), !_gameFinishedEvent.isSuccessful);
            // Example: a PvE level with orb value 2 hides the safe, the same level with no orb
            // shows it, and duels and league always hide it.
            _screenController.resultSafeWidget.isVisible = IsShowRewardWidget();
            _screenController.resultSafeWidget.isInteractable = IsShowRewardWidget();

            _screenController.resultRewardsWidget.Setup(_gameFinishedEvent.rewards);
            _screenController.resultRewardsWidget.isVisible = true;
            _screenController.resultRewardsWidget.isInteractable = true;

            _screenController.titleWidget.isVisible = _gameFinishedEvent.isSuccessful;

            // First flag is true for both defence modes, regular duel and league; second is true
            // when exactly one orb entry was collected.
            _screenController.backgroundWidget.SetView(
                _gameplayModeSettings.type == ZGameplayModeType.DEFENCE_DEFAULT ||
                _gameplayModeSettings.type == ZGameplayModeType.DUEL_REGULAR ||
                _gameplayModeSettings.type == ZGameplayModeType.DEFENCE_HERO ||
                _gameplayModeSettings.type == ZGameplayModeType.LEAGUE,
                _orbs.Count == 1);

            // opponent is non-null here, because the screen controller builds this job only when
            // the game has an opponent.
            _screenController.playerKingWidget.SetSword(ZNewGlob<ZRitualManager>.instance.profileData.GetPower());
            _screenController.opponentKingWidget.SetSword(_gameFinishedEvent.gameplayModeSettings.opponent.power);

            _spinAns = null;
        }

        protected override IEnumerator CoExecute() {
            yield return jobScript.StartAndWaitAll(_screenController.playerKingWidget.Show(), _screenController.opponentKingWidget.Show());
            yield return jobScript.StartAndWaitAll(_screenController.playerKingWidget.Idle(), _screenController.opponentKingWidget.Idle());

            if (_gameFinishedEvent.isSuccessful) {
                yield return CoSuccess();
            } else {
                yield return CoFail();
            }

            // Called before the OK wait, and possibly with a null answer after a failed game.
            TrySetLobbyDialog(_spinAns);

            _screenController.okButton.gameObject.SetActive(true);

            yield return new WaitWhile(() => { return !_okButtonClicked; });

            // Only a won spin in a game with a positive orb value leads to the ritual screen;
            // every other outcome goes to the lobby. Neither screen is shown again if already up.
            if (_spinAns != null &&
                _spinAns.isWon &&
                _gameFinishedEvent.GetOrbValue() > 0) {

                if (!ZNewGlob<ZUiManager>.instance.IsScreenShown("ritual_screen")) {
                    ZNewGlob<ZUiManager>.instance.ShowScreen("ritual_screen");
                }
            } else {
                if (!ZNewGlob<ZUiManager>.instance.IsScreenShown("lobby_screen")) {
                    ZNewGlob<ZUiManager>.instance.ShowScreen("lobby_screen");
                }
            }

            this.SendEvent("geme_result_reward_claim");

            Fetch(new ZAnsSimple(true));
        }

        protected override void DoCleanup() {
            _screenController.okButton.onClickEnd.RemoveListener(OnOkButtonClicked);
            _okButtonClicked = false;
            _screenController.okButton.gameObject.SetActive(false);

            _screenController.resultSpinWidget.gameObject.SetActive(false);
            _screenController.resultSpinWidget.HideRespinContent();

            _screenController.resultTotemWidget.Cleanup();
            _screenController.resultRewardsWidget.Cleanup();
            _screenController.resultRewardsWidget.isVisible = false;
            _screenController.resultRewardsWidget.isInteractable = false;

            _screenController.resultSafeWidget.isVisible = false;
            _screenController.resultSafeWidget.isInteractable = false;

            _spinAns = null;
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Hidden for regular duels and league, and for PvE levels with a positive orb value; shown
        /// in every other mode.
        /// </summary>
        private bool IsShowRewardWidget() {
            bool result = true;

            if (_gameplayModeSettings.type == ZGameplayModeType.DUEL_REGULAR ||
                _gameplayModeSettings.type == ZGameplayModeType.LEAGUE) {
                result = false;
            } else if (_gameplayModeSettings.type == ZGameplayModeType.PVE_LEVEL &&
                _gameFinishedEvent.GetOrbValue() > 0) {
                result = false;
            }

            return result;
        }

        /// <summary>
        /// A dismissed loss makes this return early, so the win animation, orb take and reward
        /// reveal run only after a won spin.
        /// </summary>
        private IEnumerator CoSuccess() {
            int orbValue = _gameFinishedEvent.GetOrbValue();

            // The spin job is stored on the screen controller, so an unfetched one is awaited
            // again instead of requesting a new spin; a new job uses the next spin index.
            if (_screenController.jobSpin == null ||
                _screenController.jobSpin.isFetched) {

                _screenController.jobSpin = new ZJobSpin(
                    _gameFinishedEvent.gameplayModeSettings.type,
                    _gameFinishedEvent.orbProbability, _gameFinishedEvent.rewards,
                    ZNewGlob<ZPvpManager>.instance.profileData.spinIndex + 1);
            }

            if (orbValue > 0) {
                yield return _screenController.resultTotemWidget.HighlightOrb(orbValue);
            }

            _screenController.resultSpinWidget.gameObject.SetActive(true);
            _screenController.resultSpinWidget.Setup(
                ZNewGlob<Profile.ZProfileManager>.instance.profileData.user.name,
                ZNewGlob<ZRitualManager>.instance.profileData.GetPower(),
                _gameFinishedEvent.gameplayModeSettings.opponent.name,
                _gameFinishedEvent.gameplayModeSettings.opponent.power,
                _gameFinishedEvent.orbProbability);

            yield return _screenController.resultSpinWidget.Show();

            yield return ScheduleAndWaitJob(_screenController.jobSpin);

            _spinAns = _screenController.jobSpin.ans;
            // Starting cost is the gems of an unfetched respin job already on the controller,
            // otherwise 5; successful respins double it: 5, 10, 20.
            int gemsToRespin = (_screenController.jobRespin != null && !_screenController.jobRespin.isFetched) ? _screenController.jobRespin.gems : 5;
            bool isWon = false;

            // Each pass animates the current answer. A win exits, while a loss plays miss, lose
            // and idle, then offers a respin next to OK. A successful respin repeats the pass with
            // the new answer, and OK ends the loop.
            do {
                yield return jobScript.StartAndWaitAll(_screenController.playerKingWidget.Prepare(), _screenController.opponentKingWidget.Prepare(), _screenController.resultSpinWidget.Spin(_spinAns));

                if (_spinAns.isWon) {
                    isWon = true;
                    break;
                }
                yield return jobScript.StartAndWaitAll(_screenController.playerKingWidget.Miss(), _screenController.opponentKingWidget.Dodge());
                yield return jobScript.StartAndWaitAll(_screenController.playerKingWidget.Lose(), _screenController.opponentKingWidget.Win());
                yield return jobScript.StartAndWaitAll(_screenController.playerKingWidget.Idle(), _screenController.opponentKingWidget.Idle());

                bool isRespinSuccessful = false;

                while (true) {
                    bool respinClicked = false;

                    // OK is shown beside the respin offer so the player can decline it, which
                    // exits both loops.
                    _screenController.okButton.gameObject.SetActive(true);
                    _screenController.resultSpinWidget.spinCost = gemsToRespin;
                    _screenController.resultSpinWidget.ShowRespinContent();
                    _screenController.resultSpinWidget.respinButton.onClickEnd.AddListener(delegate () { respinClicked = true; });

                    yield return new WaitWhile(() => { return !(respinClicked || _okButtonClicked); });

                    if (respinClicked) {
                        _screenController.resultSpinWidget.HideRespinContent();
                        _screenController.okButton.gameObject.SetActive(false);

                        // Same reuse rule as the spin job; a new respin job is built with the
                        // current gem cost.
                        if (_screenController.jobRespin == null ||
                            _screenController.jobRespin.isFetched) {

                            _screenController.jobRespin = new ZJobRespin(
                                _gameFinishedEvent.gameplayModeSettings.type,
                                _gameFinishedEvent.orbProbability, _gameFinishedEvent.rewards,
                                gemsToRespin, ZNewGlob<ZPvpManager>.instance.profileData.spinIndex + 1);
                        }

                        yield return ScheduleAndWaitJob(_screenController.jobRespin);

                        _spinAns = _screenController.jobRespin.ans;

                        // An unsuccessful respin stays in the inner loop and offers another respin
                        // at the same cost.
                        if (_spinAns.isSuccessful) {
                            gemsToRespin *= 2;
                            isRespinSuccessful = true;
                            break;
                        }
                    } else if (_okButtonClicked) {
                        break;
                    }
                }

                // Reached only after OK, so the kings and spin widget hide before the outer loop
                // ends.
                if (!isRespinSuccessful) {
                    _screenController.okButton.gameObject.SetActive(false);
                    _screenController.resultSpinWidget.HideRespinContent();

                    yield return jobScript.StartAndWaitAll(_screenController.playerKingWidget.Hide(), _screenController.opponentKingWidget.Hide(), _screenController.resultSpinWidget.Hide());
                }

            } while (!_okButtonClicked);

            if (!isWon) {
                yield break;
            }

            yield return jobScript.StartAndWaitAll(_screenController.playerKingWidget.Attack(), _screenController.opponentKingWidget.Damage());
            yield return jobScript.StartAndWaitAll(_screenController.playerKingWidget.Win(), _screenController.opponentKingWidget.Lose());
            yield return jobScript.StartAndWaitAll(_screenController.playerKingWidget.Hide(), _screenController.opponentKingWidget.Hide());

            yield return _screenController.resultSpinWidget.Hide();

            _screenController.resultSpinWidget.gameObject.SetActive(false);

            if (orbValue > 0) {
                yield return _screenController.resultTotemWidget.TakeOrb(orbValue);
            }

            _screenController.resultSafeWidget.Open();
            yield return _screenController.resultRewardsWidget.Show();
        }

        /// <summary>
        /// Failure plays only the kings' lose/win and hide animations; no spin, orb or reward
        /// reveal.
        /// </summary>
        private IEnumerator CoFail() {
            yield return jobScript.StartAndWaitAll(_screenController.playerKingWidget.Lose(), _screenController.opponentKingWidget.Win());
            yield return jobScript.StartAndWaitAll(_screenController.playerKingWidget.Hide(), _screenController.opponentKingWidget.Hide());
        }
        #endregion

        #region Event Handling
        private void OnOkButtonClicked() {
            _okButtonClicked = true;
        }
        #endregion

        #region Helper Methods.
        /// <summary>
        /// For a PvE boss level, the played level number is read from the mode context and matched
        /// to level settings. The boss row is then found by the settings' context id, and one of
        /// its dialog keys is queued on the lobby screen.
        /// </summary>
        private void TrySetLobbyDialog(ZJobSpin.Ans spinAns) {
            if (_gameplayModeSettings.type == ZGameplayModeType.PVE_LEVEL &&
                        _gameplayModeSettings.opponent != null) {

                var pveLevel = int.Parse(_gameplayModeSettings.context["pve_level_played"]);

                var settings = ZSettingsManager.instance.GetSettings<ZPveLevelSettingsHolder>().pveLevelSettingsList.Find(x => x.levelNo == pveLevel);

                if (settings.type == ZPveLevelSettings.Type.Boss) {
                    var bossId = settings.context;
                    var bossSettings = ZSettingsManager.instance.GetSettings<ZPveBossTableSettings>().items.Find(x=> x.id == bossId);

                    if (bossSettings != null) {
                        // spinAns is read only when the game succeeded, and on that path CoSuccess
                        // has assigned it before returning, so it is non-null.
                        var dialogId = _gameFinishedEvent.isSuccessful && spinAns.isWon ? bossSettings.dialogWinKey : bossSettings.dialogLoseKey;

                        if (!string.IsNullOrEmpty(dialogId)) {
                            var lobbyScreen = ZUiWidgetsUtility.GetScreenController<ZUiLobbyScreenController>("lobby_screen");

                            if (!lobbyScreen.HasDialog(dialogId)) {
                                lobbyScreen.AddDialog(dialogId);
                            }
                        }
                    }
                }
            }
        }
        #endregion
    }
}
