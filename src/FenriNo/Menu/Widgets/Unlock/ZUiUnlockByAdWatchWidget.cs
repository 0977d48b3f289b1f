/*
 * Unlock widget for an ad-watch condition; its button schedules the job supplied to Init, which
 * must not be null, and interaction toggles only that button.
 */
using UnityEngine;
using JalriNor.Logic;
using FenriNo.Settings.UnlockConditions;
using FenriNo.Menu.Utils;

namespace FenriNo.Menu.Widgets.Unlock
{
    public class ZUiUnlockByAdWatchWidget : ZUiUnlockConditionBaseWidget<ZWatchAdUnlockCondition>
    {
        [SerializeField]
        private ZButton _watchAdButton;

        public void OnWatchAdButtonClicked()
        {
            _getJobToUnlock().Schedule();
        }

        protected override void DoSetInteraction(bool value)
        {
            _watchAdButton.interactable = value;
        }
    }
}
