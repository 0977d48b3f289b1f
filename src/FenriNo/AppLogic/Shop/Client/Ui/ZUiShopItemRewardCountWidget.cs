/*
 * Shows the amount a shop item's reward grants, and hides itself when there is nothing to show.
 * ApplySettings looks up a formatter by the reward's exact runtime type and writes its text, and
 * an empty result makes the widget invisible. Amount-style rewards (gem, gold, orb, xp) print
 * their value. Count-style rewards print "x" and the count only when the count is above one, and
 * shield rewards print nothing.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using FenriNo.AppLogic.Chest.Common.Reward;
using FenriNo.AppLogic.Consumables.Common.Reward;
using FenriNo.AppLogic.Defence.Common.Reward;
using FenriNo.AppLogic.Progress.Common.Reward;
using FenriNo.AppLogic.Reward.Common.Settings;
using FenriNo.AppLogic.Ritual.Common.Reward;
using FenriNo.AppLogic.Shield.Common.Reward;
using FenriNo.AppLogic.Upgrade.Common.Reward;
using FenriNo.Menu.Utils;
using FenriNo.Menu.Widgets;

namespace FenriNo.AppLogic.Shop.Client.Ui
{
    public class ZUiShopItemRewardCountWidget : ZUiInteractableWidget
    {
        #region Static members

        /// <summary>
        /// Keyed by exact type, so a subclass of a listed settings type has no entry and gets the
        /// empty text in ApplySettings.
        /// </summary>
        private static Dictionary<Type, Func<ZRewardBaseSettings, string>> _getCountMethods =
            new Dictionary<Type, Func<ZRewardBaseSettings, string>>
            {
                {
                    typeof (ZRewardGemSettings), (settings) =>
                    {
                        var rewardGemSettings = settings as ZRewardGemSettings;
                        // The gem value goes through ZMenuUtils.GetString with no "x" prefix and
                        // no threshold, unlike the count-style rewards.
                        return rewardGemSettings == null ? string.Empty : ZMenuUtils.GetString(rewardGemSettings.value);
                    }
                },

                {
                    typeof (ZRewardGoldSettings), (settings) =>
                    {
                        var rewardGoldSettings = settings as ZRewardGoldSettings;
                        return rewardGoldSettings == null ? string.Empty : ZMenuUtils.GetString(rewardGoldSettings.value);
                    }
                },

                {
                    typeof (ZRewardKeySettings), (settings) =>
                    {
                        var rewardKeySettings = settings as ZRewardKeySettings;
                        // For count-style entries, a count of 3 gives "x3", while a count of 1 or
                        // less gives an empty string, so a single item shows no count.
                        return rewardKeySettings == null || rewardKeySettings.count <= 1 ? string.Empty : string.Format("x{0}", rewardKeySettings.count);
                    }
                },

                {
                    typeof (ZRewardShieldSettings), (settings) =>
                    {
                        // Shield rewards never show a count, so this widget is always hidden for
                        // them.
                        return string.Empty;
                    }
                },

                {
                    typeof (ZRewardDefenceMapSettings), (settings) =>
                    {
                        var rewardDefenceMapSettings = settings as ZRewardDefenceMapSettings;
                        return rewardDefenceMapSettings == null || rewardDefenceMapSettings.count <= 1 ? string.Empty : string.Format("x{0}", rewardDefenceMapSettings.count);
                    }
                },

                {
                    typeof (ZRewardChipSettings), (settings) =>
                    {
                        var rewardChipSettings = settings as ZRewardChipSettings;
                        return rewardChipSettings == null || rewardChipSettings.count <= 1 ? string.Empty : string.Format("x{0}", rewardChipSettings.count);
                    }
                },

                {
                    typeof (ZRewardChestSettings), (settings) =>
                    {
                        var rewardChestSettings = settings as ZRewardChestSettings;
                        return rewardChestSettings == null || rewardChestSettings.count <= 1 ? string.Empty : string.Format("x{0}", rewardChestSettings.count);
                    }
                },

                {
                    typeof (ZRewardPowerUpSettings), (settings) =>
                    {
                        var rewardPowerUpSettings = settings as ZRewardPowerUpSettings;
                        return rewardPowerUpSettings == null || rewardPowerUpSettings.count <= 1 ? string.Empty : string.Format("x{0}", rewardPowerUpSettings.count);
                    }
                },

                {
                    typeof (ZRewardOrbSettings), (settings) =>
                    {
                        var rewardOrbSettings = settings as ZRewardOrbSettings;
                        // Like gem and gold, orb rewards show their value formatted by ZMenuUtils
                        // with no multiplier prefix.
                        return rewardOrbSettings == null ? string.Empty : ZMenuUtils.GetString(rewardOrbSettings.value);
                    }
                },

                {
                    typeof (ZRewardXpSettings), (settings) =>
                    {
                        var rewardXpSettings = settings as ZRewardXpSettings;
                        return rewardXpSettings == null ? string.Empty : ZMenuUtils.GetString(rewardXpSettings.value);
                    }
                }
            };
        #endregion

        #region Fields

        [SerializeField] private Text _countText;
        #endregion

        #region Methods

        public void ApplySettings(ZRewardBaseSettings rewardBaseSettings)
        {
            // GetType on a null reward throws, so callers must pass a reward.
            var rewardSettingsType = rewardBaseSettings.GetType();
            // A type with no entry yields an empty string rather than an exception.
            var countText = _getCountMethods.ContainsKey(rewardSettingsType) ? _getCountMethods[rewardSettingsType](rewardBaseSettings) : string.Empty;
            _countText.text = countText;
            // Visibility follows the text: a key reward with count 1 hides the widget, and a key
            // reward with count 2 shows "x2".
            isVisible = !string.IsNullOrEmpty(countText);
        }

        #endregion
    }
}
