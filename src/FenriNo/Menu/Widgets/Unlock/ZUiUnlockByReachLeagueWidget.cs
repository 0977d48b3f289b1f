/*
 * Unlock widget for reaching a league. On show it writes the league's localized name into the
 * league_name localization parameter and listens for language changes so the name is refreshed.
 * The listener is removed after the widget hides.
 */
using UnityEngine;
using FenriNo.AppLogic.League.Client.Localization;
using FenriNo.Settings.UnlockConditions;
using JalriNor.Localization;

namespace FenriNo.Menu.Widgets.Unlock
{
    public class ZUiUnlockByReachLeagueWidget : ZUiUnlockConditionBaseWidget<ZReachLeagueUnlockCondition>
    {
        [SerializeField]
        private ZLocalizationParams _localizationParams;

        protected override void DoWillShow(object context)
        {
            UpdateText();
            ZLocalization.eventLanguageChanged += OnLanguageChanged;
        }

        protected override void DoDidHide()
        {
            ZLocalization.eventLanguageChanged -= OnLanguageChanged;
        }

        private void OnLanguageChanged(string obj)
        {
            UpdateText();
        }

        private void UpdateText()
        {
            if (condition != null)
            {
                // Skipped when no condition is set, leaving the parameter unchanged.
                var leagueName = ZLeagueTextKeys.GetLeagueName(condition.leagueType);
                _localizationParams.SetValue("league_name", leagueName);
            }
        }
    }
}
