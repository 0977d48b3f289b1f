/*
 * Controller of the result screen. It exposes its serialized widgets and OK button to the result
 * jobs and keeps the current spin and respin jobs, which outlive any single result job. Before
 * showing, it blurs the lobby background frame and reads "mode" and "result" from a dictionary
 * context. With no result it uses a failed default-defence game with zero rewards. It then
 * respawns the opponent king and picks the explore job when there is no opponent, the fight job
 * otherwise. The job is scheduled once the screen has shown, and the blur is removed when hiding
 * starts.
 */
using System.Collections.Generic;
using UnityEngine;
using FenriNo.Gameplay.Job;
using FenriNo.Menu.Utils;
using FenriNo.Menu.Widgets.Result;
using JalriNor.Global;
using JalriNor.Skeleton;
using FenriNo.Common.Jobs;

namespace FenriNo.Menu.Screens {
    public class ZUiResultScreenController : ZUiBaseWidget {

        #region JobSpin
        /// <summary>
        /// Kept on the controller so ZJobResultShowFight can reuse a spin job that is not yet
        /// fetched instead of creating one.
        /// </summary>
        public ZJobSpin jobSpin { get; set; }
        #endregion

        #region JobRespin
        /// <summary>
        /// An unfetched respin job here also sets the starting respin cost in ZJobResultShowFight.
        /// </summary>
        public ZJobRespin jobRespin { get; set; }
        #endregion

        #region Serialized Fields
        [SerializeField]
        private ZUiResultTitleWidget _titleWidget;

        [SerializeField]
        private ZUiResultBackgroundWidget _backgroundWidget;

        [SerializeField]
        private ZUiResultSpinWidget _resultSpinWidget;

        [SerializeField]
        private ZUiResultSafeWidget _resultSafeWidget;

        [SerializeField]
        private ZUiResultTotemWidget _resultTotemWidget;

        [SerializeField]
        private ZUiResultKingWidget _playerKingWidget;

        /// <summary>
        /// Parent transform under which the opponent king widget is spawned.
        /// </summary>
        [SerializeField]
        private GameObject _opponentKingParent;

        [SerializeField]
        private ZUiResultKingWidget _opponentKingWidget;

        [SerializeField]
        private ZUiResultRewardsWidget _resultRewardsWidget;

        [SerializeField]
        private ZButton _okButton;
        #endregion

        #region Properties
        public ZButton okButton {
            get {
                return _okButton;
            }
        }

        public ZUiResultTitleWidget titleWidget {
            get {
                return _titleWidget;
            }
        }

        public ZUiResultBackgroundWidget backgroundWidget {
            get {
                return _backgroundWidget;
            }
        }

        public ZUiResultSpinWidget resultSpinWidget {
            get {
                return _resultSpinWidget;
            }
        }

        public ZUiResultSafeWidget resultSafeWidget {
            get {
                return _resultSafeWidget;
            }
        }

        public ZUiResultTotemWidget resultTotemWidget {
            get {
                return _resultTotemWidget;
            }
        }

        public ZUiResultKingWidget playerKingWidget {
            get {
                return _playerKingWidget;
            }
        }

        public ZUiResultKingWidget opponentKingWidget {
            get {
                return _opponentKingWidget;
            }
        }

        public ZUiResultRewardsWidget resultRewardsWidget {
            get {
                return _resultRewardsWidget;
            }
        }
        #endregion

        #region Member Fields
        private Result.Job.ZJobResultShowBase _job;
        #endregion

        #region UIWidget
        protected override void DoWillShow(object context) {
            ZNewGlob<Effects.ZBlurManager>.instance.EnableBlur(ZNewGlob<ZUiManager>.instance.GetFrame(ZUiFrameKey.lobbyBackgroundFrame));

            Gameplay.Common.Events.ZGpEventGameFinished eventGameFinished = null;
            Settings.Gameplay.ZGameplayModeSettings modeSettings = null;

            Dictionary<string, object> param = context as Dictionary<string, object>;
            if (param != null) {
                // A dictionary context must hold both keys, since the Dictionary indexer throws on
                // a missing key.
                modeSettings = param["mode"] as Settings.Gameplay.ZGameplayModeSettings;
                eventGameFinished = param["result"] as Gameplay.Common.Events.ZGpEventGameFinished;
            }

            // Fallback result: the given mode, or default defence when none, with zero gold, xp
            // and orb, not successful, probability 0.
            if (eventGameFinished == null) {
                eventGameFinished = new Gameplay.Common.Events.ZGpEventGameFinished() {
                    gameplayModeSettings = modeSettings == null ? new Settings.Gameplay.ZGameplayModeSettings() {
                        type = Settings.Gameplay.ZGameplayModeType.DEFENCE_DEFAULT
                    } : modeSettings,
                    rewards = new List<AppLogic.Reward.Common.Settings.ZRewardBaseSettings>() {
                        new AppLogic.Consumables.Common.Reward.ZRewardGoldSettings() {value = 0 },
                        new AppLogic.Progress.Common.Reward.ZRewardXpSettings() { value = 0 },
                        new AppLogic.Ritual.Common.Reward.ZRewardOrbSettings() { value = 0 }
                    },
                    isSuccessful = false,
                    orbProbability = 0f
                };
            }

            // The widget spawned for an earlier showing goes back to the factory before a new one
            // is spawned.
            if (_opponentKingWidget != null) {
                ZNewGlob<Widgets.Result.ZUiResultKingWidgetFactory>.instance.DeSpawn(_opponentKingWidget);
            }
            if (eventGameFinished.gameplayModeSettings.opponent != null) {
                _opponentKingWidget = ZNewGlob<Widgets.Result.ZUiResultKingWidgetFactory>.instance.Spawn(eventGameFinished.gameplayModeSettings.opponent.id, Vector3.zero, Quaternion.identity, _opponentKingParent.transform);
            }

            _job = GetJob(eventGameFinished);
        }

        protected override void DoDidShow(object context) {
            // The job is built in DoWillShow but scheduled here, so its setup and sequence start
            // only after the screen has shown.
            _job.Schedule();
        }

        protected override void DoWillHide() {
            ZNewGlob<Effects.ZBlurManager>.instance.DisableBlur(ZNewGlob<ZUiManager>.instance.GetFrame(ZUiFrameKey.lobbyBackgroundFrame));
        }
        #endregion

        #region Private Methods
        private Result.Job.ZJobResultShowBase GetJob(Gameplay.Common.Events.ZGpEventGameFinished eventGameFinished) {
            Result.Job.ZJobResultShowBase result = null;

            // The opponent decides the job type; ZJobResultShowFight reads opponent data and
            // relies on it being set.
            if (eventGameFinished.gameplayModeSettings.opponent == null) {
                result = new Result.Job.ZJobResultShowExplore(eventGameFinished);
            } else {
                result = new Result.Job.ZJobResultShowFight(eventGameFinished);
            }

            return result;
        }
        #endregion
    }
}
