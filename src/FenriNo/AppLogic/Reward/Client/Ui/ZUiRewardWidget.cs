/*
 * Defines the base for reward widgets. Callers use Setup and Cleanup to bind a reward, and Show
 * and Hide to animate it. Subclasses override the protected Do* hooks. The generic subclass casts
 * the reward to its concrete settings type and passes it to a typed DoSetup.
 */
namespace FenriNo.AppLogic.Reward.Client.Ui
{
    using System.Collections;
    using System.Collections.Generic;
    using UnityEngine;
    using JalriNor;
    using JalriNor.Logic.Actions;
    using FenriNo.Menu.Widgets;
    using FenriNo.AppLogic.Reward.Common.Settings;

    public abstract class ZUiRewardWidget : ZUiInteractableWidget
    {
        [ZAttStringEnum(typeof(ZRewardName), false)]
        [SerializeField]
        private string _rewardName;

        [SerializeField]
        protected ZUiObjectSize _size;
        [SerializeField]
        protected GameObject _content;
        [SerializeField]
        protected ZAction _showAction;
        [SerializeField]
        protected ZAction _hideAction;

        protected ZRewardBaseSettings _settings;
        protected object _context;

        public string rewardName
        {
            get 
            {
                return _rewardName;
            }
        }

        public virtual ZRewardBaseSettings settings
        {
            get 
            {
                return _settings;
            }
        }

        /// <summary>
        /// Stores the reward and context before DoSetup runs, so the settings property already
        /// returns the new reward while subclasses set up.
        /// </summary>
        public void Setup(ZRewardBaseSettings reward, object context = null)
        {
            _settings = reward;
            _context = context;
            DoSetup(reward, context);
        }

        /// <summary>
        /// DoCleanup runs while _settings is still set; only _settings is cleared, and _context is
        /// kept.
        /// </summary>
        public void Cleanup()
        {
            DoCleanup();
            _settings = null;
        }

        /// <summary>
        /// The widget becomes visible before its show animation, so the animation plays on shown
        /// content.
        /// </summary>
        public IEnumerator Show(ZAspectAction aspectAction)
        {
            isVisible = true;
            yield return DoShow(aspectAction);
        }

        /// <summary>
        /// Visibility is turned off only after the hide animation completes.
        /// </summary>
        public IEnumerator Hide(ZAspectAction aspectAction)
        {
            yield return DoHide(aspectAction);
            isVisible = false;
        }

        protected virtual void DoSetup(ZRewardBaseSettings reward, object context = null)
        {
        }

        protected virtual void DoCleanup()
        {
        }

        /// <summary>
        /// Without an assigned show action, showing finishes at once.
        /// </summary>
        protected virtual IEnumerator DoShow(ZAspectAction aspectAction)
        {
            if (_showAction != null)
            {
                ZAction playingAction = aspectAction.PlayAction(_showAction, new object[] {ZActionKey.target, _content});
                yield return aspectAction.WaitAction(playingAction);
            }
        }

        protected virtual IEnumerator DoHide(ZAspectAction aspectAction)
        {
            if (_hideAction != null)
            {
                ZAction playingAction = aspectAction.PlayAction(_hideAction, new object[] {ZActionKey.target, _content});
                yield return aspectAction.WaitAction(playingAction);
            }
        }
    }

    /// <summary>
    /// Base for widgets bound to one reward settings type.
    /// </summary>
    public abstract class ZUiRewardWidget<TReward> :ZUiRewardWidget where TReward :ZRewardBaseSettings
    {
        protected TReward _reward;

        protected override void DoSetup(ZRewardBaseSettings reward, object context = null)
        {
            // The direct cast throws InvalidCastException if a reward of another settings type is
            // passed to this widget.
            _reward = (TReward)reward;
            _context = context;
            DoSetup(_reward, _context);
        }

        protected virtual void DoSetup(TReward reward, object context = null)
        {
        }
    }
}
