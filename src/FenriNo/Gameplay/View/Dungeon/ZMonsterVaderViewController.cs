/*
 * Keeps a vader's animator facing the direction held by the gameplay state. The direction starts
 * from the settings rotation and is replaced whenever a rotation event for this object arrives. A
 * per-frame coroutine copies it into the animator's "direction" integer, and both the subscription
 * and the coroutine run only while the view is active.
 */
using System.Collections;
using UnityEngine;
using JalriNor.Skeleton;
using FenriNo.Skeleton.Events;
using FenriNo.Common.Messaging;
using FenriNo.Gameplay.Common.Events.Room.Monster;
using FenriNo.Settings.Dungeon;
using FenriNo.Settings.Core;

namespace FenriNo.Gameplay.View.Dungeon {
    public class ZMonsterVaderViewController : ZMonsterBaseViewController<ZMonsterVaderSettings>,
    ZIEventHandler<ZGpEventMonsterRotated>
    {
        /// <summary>
        /// Latest known facing: written by DoInit and Handle, and read each frame by CoUpdate.
        /// </summary>
        private ZDirection _direction;

        protected override void DoInit (ZMonsterVaderSettings settings) {
            name = string.Format("vader_{0}", settings.positionInRoom);
            _direction = settings.rotation;
        }

        protected override void DoSetActivity () {
            base.DoSetActivity();
            if (isActive) {
                ZEventBus.GetBus("gameplay").RegisterHandler<ZGpEventMonsterRotated>(this);
                StartCoroutine(CoUpdate());
            }
            else {
                StopAllCoroutines();
                ZEventBus.GetBus("gameplay").UnRegisterHandler<ZGpEventMonsterRotated>(this);
            }
        }

        protected override void DoDispose () {
            // Stops CoUpdate before the base disposal runs.
            StopAllCoroutines();
            base.DoDispose();

            ZEventBus.GetBus("gameplay").UnRegisterHandler<ZGpEventMonsterRotated>(this);
        }

        #region ZIMessageHandler<ZGpEventMonsterRotated> implementation

        public void Handle (ZGpEventMonsterRotated message) {
            if (message.objectId == settings.id) {
                // Only the stored value changes here; the animator picks it up on CoUpdate's next
                // frame.
                _direction = message.to;
            }
        }

        #endregion

        #region Corutines

        private IEnumerator CoUpdate () {
            while (isActive) {
                // Skips frames while the animator is not initialized, and writes only when the
                // cast direction differs from the animator's current value.
                if (_animator.isInitialized && (int)_direction != _animator.GetInteger("direction")) {
                    _animator.SetInteger("direction", (int)_direction);
                }
                yield return null;
            }
        }

        #endregion
    }
}
