/*
 * Gates the raid button behind a player level of 5: while the progress manager's current level is
 * below that, the button stays non-interactable and the unlock widget shows the locked state. The
 * lock is checked again on every read, and the view is refreshed on each show.
 */
using UnityEngine;
using FenriNo.AppLogic.Progress.Client;
using FenriNo.AppLogic.Settings.Common;
using FenriNo.Menu.Utils;
using FenriNo.Menu.Widgets;
using FenriNo.Menu.Widgets.Unlock;
using FenriNo.Settings.Core;
using FenriNo.Settings.UnlockConditions;
using JalriNor.Skeleton;

namespace FenriNo.AppLogic.Pve.Client.Ui
{
    public class ZUiPveRaidButtonWidget : ZUiInteractableWidget
    {
        #region Inspector

        [SerializeField] private ZButton _button;
        [SerializeField] private ZUiUnlockConditionBaseWidget _unlockWidget;

        #endregion

        #region Private fields

        /// <summary>
        /// The required level checked by isLocked and passed to the unlock widget.
        /// </summary>
        private ZReachLevelUnlockCondition _condition = new ZReachLevelUnlockCondition{value = 5 };

        private bool _isLocked;
        
        #endregion

        #region Properties

        public bool isLocked => ZNewGlob<ZProgressManager>.instance.currentLevel < _condition.value;

        #endregion
        
        #region Unity API

        protected override void DoInit()
        {
            // The unlock widget gets the lock state as it is at init time.
            _unlockWidget.Init(_condition, isLocked, null);
        }

        protected override void DoSetInteraction(bool value)
        {
            // While locked, interaction changes leave the button untouched, so enabling
            // interaction cannot make a locked button clickable.
            if (!isLocked)
            {
                _button.interactable = value;
            }
            
            _unlockWidget.isInteractable = value;
        }

        protected override void DoWillShow(object context)
        {
            UpdateSettings();
        }

        #endregion

        #region Private API

        private void UpdateSettings()
        {
            if (isLocked)
            {
                _unlockWidget.Lock();
                _button.interactable = false;
            }
            else
            {
                _unlockWidget.Unlock();
                // Once unlocked, the button takes its interactable state from the widget's current
                // interaction flag.
                _button.interactable = isInteractable;
            }
        }

        #endregion
    }
}
