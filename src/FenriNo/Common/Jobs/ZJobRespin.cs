/*
 * Runs a paid respin by checking the gem balance, spending the gems and then scheduling a spin job
 * whose answer it passes on. Both constructors fill the same fields. When a reward list is
 * present, the spin is built from it and the index. Otherwise it is built from the orb value and
 * the expected result. Each failed check or spend fetches an unsuccessful answer without spinning.
 */
using System.Collections;
using System.Collections.Generic;
using FenriNo.AppLogic.Consumables.Client;
using FenriNo.AppLogic.Reward.Common.Settings;
using FenriNo.Settings.Gameplay;
using JalriNor.Global;

namespace FenriNo.Common.Jobs
{
    public class ZJobRespin : JalriNor.ZJob<ZJobSpin.Ans>
    {
        private int _gems;
        private float _probability;
        private int _orbValue;
        /// <summary>
        /// Only the orb-value constructor can set this; the reward-list path never forwards it to
        /// the spin.
        /// </summary>
        private bool? _expeсtedResult;
        private ZGameplayModeType _gameplayModeType;
        /// <summary>
        /// When null, the spin is built from the orb value instead of a reward list.
        /// </summary>
        private List<ZRewardBaseSettings> _rewards;
        private int _index;

        public int gems
        {
            get { return _gems; }
        }

        public ZJobRespin(ZGameplayModeType gameplayModeType, float probability, int orbValue, int gems, bool? expeсtedResult = null)
        {
            _gameplayModeType = gameplayModeType;
            _gems = gems;
            _orbValue = orbValue;
            _probability = probability;
            _expeсtedResult = expeсtedResult;
        }

        /// <summary>
        /// Chains with orb value 0 and no expected result; neither is used once a reward list is
        /// set.
        /// </summary>
        public ZJobRespin(ZGameplayModeType gameplayModeType, float probability, List<ZRewardBaseSettings> rewards, int gems, int index)
            : this(gameplayModeType, probability, 0, gems)
        {
            _rewards = rewards;
            _index = index;
        }

        protected override void DoExecute()
        {
            StartCoroutine(CoExecute());
        }

        /// <summary>
        /// Gems are checked and spent before spinning, so a failed spend never triggers a spin.
        /// </summary>
        private IEnumerator CoExecute()
        {
            var jobCheckEnoughGems = new ZJobCheckEnoughGems(_gems);
            yield return ScheduleAndWaitJob(jobCheckEnoughGems);
            if (jobCheckEnoughGems.ans.isSuccessful)
            {
                var jobTrySpentGems = new ZJobTrySpentGems(_gems, "respin");
                yield return ScheduleAndWaitJob(jobTrySpentGems);
                if (jobTrySpentGems.ans.isSuccessful)
                {
                    var eventParams = new Dictionary<string, object>()
                    {
                        {"gems_price", _gems},
                    };
                    // Reported only after the gems were actually spent.
                    ZObjectExtEvent.SendEvent(this, "respin_started", eventParams);
                    var jobSpin = _rewards == null ? new ZJobSpin(_gameplayModeType, _probability, _orbValue, _expeсtedResult) : new ZJobSpin(_gameplayModeType, _probability, _rewards, _index);
                    yield return ScheduleAndWaitJob(jobSpin);
                    // The spin's answer is passed through unchanged, so a lost spin still reports
                    // success with isWon false.
                    Fetch(jobSpin.ans);
                }
                else
                {
                    // Failure answers carry result 0 and not won, the same shape as a lost spin.
                    Fetch(new ZJobSpin.Ans(false, 0f, false));
                }
            }
            else
            {
                // No spend is attempted when the balance check fails.
                Fetch(new ZJobSpin.Ans(false, 0f, false));
            }
        }
    }
}
