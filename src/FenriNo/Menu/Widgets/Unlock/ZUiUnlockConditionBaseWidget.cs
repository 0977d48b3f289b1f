/*
 * Base for widgets that describe one unlock condition. Init stores the condition, the locked state
 * and an optional job factory, calls the DoInit hook, then applies Lock or Unlock. A locked widget
 * is visible and interactable; an unlocked one is hidden and not interactable. The generic
 * subclass casts the stored condition to its concrete type for both the property and the DoInit
 * hook.
 */
using System;
using FenriNo.Settings.UnlockConditions;
using JalriNor;

namespace FenriNo.Menu.Widgets.Unlock
{
    
    public abstract class ZUiUnlockConditionBaseWidget : ZUiInteractableWidget
    {
        public bool isLocked { get { return _isLocked; } }
        public ZIUnlockCondition condition { get { return _condition; } }

        /// <summary>
        /// Subclasses invoke this directly on click, so widgets with unlock buttons need a non-null
        /// factory from Init.
        /// </summary>
        protected Func<ZIJob> _getJobToUnlock;
        protected ZIUnlockCondition _condition;
        protected bool _isLocked;

        public void Init(ZIUnlockCondition condition, bool isLocked, Func<ZIJob> getJobToUnlock = null)
        {
            _condition = condition;
            _isLocked = isLocked;
            _getJobToUnlock = getJobToUnlock;
            
            DoInit(_condition, _isLocked);

            if (_isLocked)
            {
                Lock();
            }
            else
            {
                Unlock();
            }
        }

        public void Lock()
        {
            _isLocked = true;
            DoLock();
        }

        public void Unlock()
        {
            _isLocked = false;
            DoUnlock();
        }
        
        protected virtual void DoInit(ZIUnlockCondition condition, bool isLocked){}

        protected virtual void DoLock()
        {
            isVisible = true;
            isInteractable = true;
        }

        protected virtual void DoUnlock()
        {
            isVisible = false;
            isInteractable = false;
        }
    }
    
    
    public abstract class ZUiUnlockConditionBaseWidget<TCondition> : ZUiUnlockConditionBaseWidget
        where TCondition : ZIUnlockCondition
    {
        /// <summary>
        /// Hides the base property; the cast throws InvalidCastException if Init received a
        /// different condition type.
        /// </summary>
        public new TCondition condition { get { return (TCondition)base.condition; } }
        
        protected override void DoInit(ZIUnlockCondition condition, bool isLocked)
        {
            DoInit((TCondition)condition, isLocked);
        }
        
        protected virtual void DoInit(TCondition condition, bool isLocked){}
    }
}
