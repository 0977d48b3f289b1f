/*
 * Unlock widget for reaching a level: on show it sets the user_level localization parameter from
 * the condition's value and sets it again on each language change until the widget has hidden.
 */
using UnityEngine;
using UnityEngine.UI;
using FenriNo.Settings.UnlockConditions;
using JalriNor.Localization;

namespace FenriNo.Menu.Widgets.Unlock
{
    public class ZUiUnlockByReachLevelWidget : ZUiUnlockConditionBaseWidget<ZReachLevelUnlockCondition>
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
                // The level goes in as the int's ToString text; nothing happens if no condition is
                // set.
                _localizationParams.SetValue("user_level", condition.value.ToString());
            }
        }
    }
}
