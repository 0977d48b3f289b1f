/*
 * Displays gold and animates changes to it. Each gold-changed message or UpdateValue call adds a
 * coroutine to a ZEnumeratorQueue on the same GameObject. Each coroutine plays the configured
 * change action from the old amount to the new one and waits for it to finish. The queue is
 * enabled after the widget is shown and disabled before it hides, and at that point the running
 * action is ended.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using FenriNo.Gameplay.Common.Events;
using FenriNo.Menu.Common;
using FenriNo.Menu.Utils;
using FenriNo.Skeleton.Events;
using JalriNor.Global;
using JalriNor.Logic.Actions;
using JalriNor.Skeleton;

namespace FenriNo.Menu.Widgets.Hud
{
    public class ZUiGoldWidget : ZUiInteractableWidget, 
        ZIEventHandler<ZGpEventGoldChanged>,
        FenriNo.Skeleton.Messages.ZIMessageHandler<ZGpEventGoldChanged>,
        ZIValuable
    {
        public float value
        {
            get { return _value; }
            set
            {
                _value = value;
                _valueText.text = ZMenuUtils.GetString((int)value);
            }
        }

        /// <summary>
        /// Finds an existing ZEnumeratorQueue on this GameObject on first use, or adds one, and
        /// caches it so later accesses reuse the same component.
        /// </summary>
        private ZEnumeratorQueue enumeratorQueue
        {
            get
            {
                if (_enumeratorQueue == null)
                {
                    _enumeratorQueue = gameObject.GetComponent<ZEnumeratorQueue>();
                    if (_enumeratorQueue == null)
                    {
                        _enumeratorQueue = gameObject.AddComponent<ZEnumeratorQueue>();
                    }
                }
                return _enumeratorQueue;
            }
        }

        [SerializeField]
        private bool _subscribeOnEvents = true;
        
        [SerializeField]
        private Text _valueText;
        [SerializeField]
        private ZAspectAction _aspectAction;
        [SerializeField]
        private ZAction _changeValueAction;

        private float _value;
        private ZEnumeratorQueue _enumeratorQueue;
        private ZAction _playedAction;

        protected override void DoDidShow(object context)
        {
            enumeratorQueue.Enable();
        }

        protected override void DoWillHide()
        {
            enumeratorQueue.Disable();
            // Only the handle of the last started action is kept, so this ends the animation most
            // recently begun.
            if(_playedAction != null)
            {
                _playedAction.End();
            }
        }

        public void UpdateValue(int from, int to)
        {
            enumeratorQueue.Add(CoUpdateValue(from, to));
        }

        public void Handle(ZGpEventGoldChanged message)
        {
            UpdateValue(message.oldValue, message.newValue);
        }

        private IEnumerator CoUpdateValue(float oldValue, float newValue)
        {
            // The action receives this GameObject as target plus the from and to amounts, and the
            // coroutine does not finish until the action completes.
            _playedAction = _aspectAction.PlayAction(_changeValueAction, 
                "target", gameObject,
                ZActionKey.from, oldValue, 
                ZActionKey.to, newValue);
            yield return ZMonoBehaviourExtAction.WaitAction(this, _playedAction);
        }
    }
}
