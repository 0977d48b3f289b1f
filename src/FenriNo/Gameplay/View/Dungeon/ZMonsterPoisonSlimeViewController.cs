/*
 * Poison slime view that also tracks a facing direction. The direction starts from the settings
 * and is replaced by rotation events for this slime's id. While the slime is active, a coroutine
 * copies the direction into the Animator's "direction" integer every frame, and only when it has
 * changed. Activity changes start or stop both the rotation subscription and that coroutine.
 */
using System.Collections;
using FenriNo.Common.Messaging;
using FenriNo.Gameplay.Common.Events.Room.Monster;
using FenriNo.Gameplay.Common.Events.Room.Object;
using FenriNo.Settings.Core;
using FenriNo.Settings.Dungeon;
using FenriNo.Skeleton.Events;
using FenriNo.Skeleton.Messages;

namespace FenriNo.Gameplay.View.Dungeon
{
    public class ZMonsterPoisonSlimeViewController : ZMonsterBaseViewController<ZMonsterPoisonSlimeSettings>, 
        ZIEventHandler<ZGpEventMonsterRotated>
    {
        #region Fields

        /// <summary>
        /// Latest known facing. It is read each frame by CoUpdate.
        /// </summary>
        private ZDirection _direction;
        
        #endregion
        
        #region Protected API

        protected override void DoInit(ZMonsterPoisonSlimeSettings settings)
        {
            gameObject.name = string.Format("poison_slime_{0}", settings.positionInRoom);

            _direction = settings.rotation;
        }
        
        protected override void DoSetActivity()
        {
            base.DoSetActivity();

            if (isActive)
            {
                ZEventBus.GetBus("gameplay").RegisterHandler<ZGpEventMonsterRotated>(this);
                
                // every frame
                StartCoroutine(CoUpdate());
            }
            else
            {
                // Stops CoUpdate along with any event coroutines the base class started, before
                // the rotation handler is removed.
                StopAllCoroutines();
                ZEventBus.GetBus("gameplay").UnRegisterHandler<ZGpEventMonsterRotated>(this);
            }
        }
       
        protected override void DoDispose()
        {
            // Coroutines are stopped before the base unregisters its handlers.
            StopAllCoroutines();
            base.DoDispose();
            
            ZEventBus.GetBus("gameplay").UnRegisterHandler<ZGpEventMonsterRotated>(this);
        }
        
        public void Handle(ZGpEventMonsterRotated message)
        {
            // Matches on object id only, with no room index check.
            if (message.objectId == settings.id)
            {
                _direction = message.to;
            }
        }
        
        private IEnumerator CoUpdate()
        {
            while (isActive)
            {
                // Relies on _animator having been set by SetGrade. The parameter is written only
                // when it differs from the current facing, so an unchanged direction costs one
                // read per frame.
                if (_animator.isInitialized && (int)_direction != _animator.GetInteger("direction"))
                {
                    _animator.SetInteger("direction", (int)_direction);
                }
                
                yield return null;
            }
        }

        #endregion Protected API
    }
}
