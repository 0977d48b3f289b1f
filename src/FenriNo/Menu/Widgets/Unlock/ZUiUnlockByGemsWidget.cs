/*
 * Unlock widget for a gem purchase: clicking buy schedules the job from Init, interaction toggles
 * only the buy button, and each show writes the condition's price into the price label.
 */
using UnityEngine;
using UnityEngine.UI;
using FenriNo.Menu.Utils;
using FenriNo.Settings.UnlockConditions;
using JalriNor.Logic;

namespace FenriNo.Menu.Widgets.Unlock
{
    public class ZUiUnlockByGemsWidget : ZUiUnlockConditionBaseWidget<ZBuyForGemsUnlockCondition>
    {
        [SerializeField]
        private ZButton _buyButton;
        [SerializeField]
        private Text _priceText;

        public void OnBuyButtonClicked()
        {
            _getJobToUnlock().Schedule();
        }

        protected override void DoSetInteraction(bool value)
        {
            _buyButton.interactable = value;
        }

        protected override void DoWillShow(object context)
        {
            UpdateText();
        }

        private void UpdateText()
        {
            // With no condition set, the label keeps whatever text it had before.
            if (condition != null)
            {
                _priceText.text = ZMenuUtils.GetString(condition.price);
            }
        }
    }
}
