/*
 * Shows a shield reward's duration as one short number in its largest whole unit.
 */
namespace FenriNo.AppLogic.Reward.Client.Ui
{
    using System;
    using UnityEngine;
    using UnityEngine.UI;
    using FenriNo.AppLogic.Shield.Common.Reward;

    public class ZUiRewardShieldWidget : ZUiRewardWidget<ZRewardShieldSettings>
    {
        [SerializeField]
        private Text _textTime;
        
        protected override void DoSetup(ZRewardShieldSettings reward, object context = null)
        {
            _textTime.text = GetString(reward.value);
        }

        /// <summary>
        /// Picks the largest unit with at least one whole part and truncates. 90 minutes gives
        /// "1h", 36 hours gives "1d", and 45 seconds gives "45s". A negative duration falls through
        /// to the seconds branch.
        /// </summary>
        static string GetString(TimeSpan duration)
        {
            string result = String.Empty;

            if (duration.TotalDays >= 1)
            {
                result = String.Format("{0}d", (int)duration.TotalDays);
            }
            else if (duration.TotalHours >= 1)
            {
                result = String.Format("{0}h", (int)duration.TotalHours);
            }
            else if (duration.TotalMinutes >= 1)
            {
                result = String.Format("{0}m", (int)duration.TotalMinutes);
            }
            else
            {
                result = String.Format("{0}s", (int)duration.TotalSeconds);
            }

            return result;
        }

    }
}
