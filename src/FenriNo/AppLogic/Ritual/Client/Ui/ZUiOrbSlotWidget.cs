/*
 * Displays one orb slot and keeps it in step with profile events. Bind copies the slot's lock
 * state and orb value from profile data and looks up the slot's unlock condition in
 * `ZOrbSlotsUnlockSettings`. UpdateSettings then redraws everything: it sets orb visibility and
 * the value text, toggles the locked or unlocked objects, and initialises the lock widget that
 * matches the condition's type. That lock widget gets a callback that builds an unlock job from
 * the static `_unlockJobs` table. While shown, the slot listens on the "appLogic" bus for swaps
 * and unlocks. Swaps are queued on `_enumeratorQueue` so their animations play one after another,
 * and every redraw raises `updated`.
 */
using JalriNor.Global;
using FenriNo.Menu.Widgets;
using FenriNo.Menu.Common;
using JalriNor.Logic.Actions;
using UnityEngine.UI;
using UnityEngine;
using FenriNo.AppLogic.Ritual.Common.Profile;
using FenriNo.AppLogic.Ritual.Common.Settings;
using FenriNo.AppLogic.Settings.Common;
using FenriNo.Common.Messaging;
using FenriNo.Common.Managers;
using FenriNo.Menu.Utils;
using FenriNo.Settings.UnlockConditions;
using FenriNo.Skeleton.Events;
using JalriNor;
using FenriNo.Menu.Widgets.Unlock;
using System;
using System.Collections.Generic;
using System.Collections;
using JalriNor.Skeleton;

namespace FenriNo.AppLogic.Ritual.Client.Ui
{
    public class ZUiOrbSlotWidget : ZUiInteractableWidget, 
                                    ZIEventHandler<ZProfileEventOrbsSwapped>,
                                    ZIEventHandler<ZProfileEventOrbSlotUnlocked>
    {
        /// <summary>
        /// Index matched against event slot ids and the settings' `slotsConditions`. The value
        /// int.MinValue makes isEmpty true whatever the orb holds.
        /// </summary>
        [SerializeField]
        private int _slotId;
        [SerializeField]
        private ZUiOrbWidget _orbWidget;
        [SerializeField]
        private Text _valueText;
        [SerializeField]
        private GameObject _orbValueGameObject;
        [SerializeField]
        private GameObject _content;

        /// <summary>
        /// The slot's content object, where the gems an unlock costs fly to.
        /// </summary>
        public GameObject content { get { return _content; } }

        /// <summary>
        /// Each lock widget is indexed in DoInit by the generic argument of its base class. That
        /// argument is the unlock-condition type the widget presents.
        /// </summary>
        [SerializeField]
        private List<ZUiUnlockConditionBaseWidget> _lockWidgets;
        private Dictionary<Type, ZUiUnlockConditionBaseWidget> _lockWidgetsByType = null;
        /// <summary>
        /// Chosen during a locked redraw and kept so that an unlocked redraw can call Unlock on the
        /// same widget. It stays null if no locked redraw with a matching widget happened first.
        /// </summary>
        private ZUiUnlockConditionBaseWidget _currentLockWidget;

        [Space]
        [Header("States")]
        [SerializeField]
        private GameObject _unlocked;
        [SerializeField]
        private GameObject _eyeEffect;

        [Space(2.0f)]
        [Header("Actions")]
        [SerializeField]
        private ZEnumeratorQueue _enumeratorQueue;
        [SerializeField]
        private ZAspectAction _aspectAction;
        [SerializeField]
        private ZAction _setAction;
        [SerializeField]
        private ZAction _increaseOrbSumAction;
        [SerializeField]
        private ZAction _destroyAction;
        /// <summary>
        /// The set or destroy action a coroutine is waiting on. DoWillHide ends it if it is still
        /// running.
        /// </summary>
        private ZAction _playingAction;
        
        /// <summary>
        /// Starts locked until Bind reads the profile or a `ZProfileEventOrbSlotUnlocked` for this
        /// slot arrives.
        /// </summary>
        private bool _isLocked = true;
        private ZIUnlockCondition _unlockCondition;
        private int _price;
        private Dictionary<Type, Action> _lockMethods;

        /// <summary>
        /// Maps an unlock-condition type to a factory that builds the unlock job for a slot index.
        /// Each factory returns null when the condition cannot be cast to its type.
        /// </summary>
        private static Dictionary<Type, Func<ZIUnlockCondition, int, ZIJob>> _unlockJobs =
            new Dictionary<Type, Func<ZIUnlockCondition, int, ZIJob>>()
        {
            { typeof(ZBuyForGemsUnlockCondition), (condition, slotIndex) => {
                ZIJob job = null;
                var gemsCondition = condition as ZBuyForGemsUnlockCondition;
                if (gemsCondition != null)
                {
                    var checkEnoughGemsJob = new Consumables.Client.ZJobCheckEnoughGems(gemsCondition.price);
                    var gemsJob = new Consumables.Client.ZJobTrySpentGems(gemsCondition.price, "unlock_orb_slot", new Dictionary<string, string> () { { "slot", slotIndex.ToString() } });
                    var slotJob = new ZJobUnlockSlot(slotIndex);
                    // The jobs run in this order: check the gem balance, spend the gems (the spend
                    // is tagged with the slot index), then unlock the slot.
                    job = new ZJobSequenceBreakable(checkEnoughGemsJob, gemsJob, slotJob);
                }

                return job;
            }},
            { typeof(ZWatchAdUnlockCondition), (condition, slotIndex) => {
                ZIJob job = null;
                var adCondition = condition as ZWatchAdUnlockCondition;
                if (adCondition != null)
                {
                    var adJob = new Ad.Client.ZJobAdShow("unlock_defence_map_slot");
                    var slotJob = new ZJobUnlockSlot(slotIndex);

                    // The ad is shown first, and the slot unlock job follows it in the sequence.
                    job = new ZJobSequenceBreakable(adJob, slotJob);
                }

                return job;
            }},
        };

        /// <summary>
        /// Raised at the end of every UpdateSettings call, including the calls made from swap and
        /// destroy coroutines.
        /// </summary>
        public event Action<ZUiOrbSlotWidget> updated;
        
        public ZUiOrbWidget orbWidget
        {
            get
            {
                return _orbWidget;
            }
        }
        public int orbValue
        {
            get
            {
                // Reports 0 for an empty slot, so a negative orb value never leaks out.
                return !isEmpty ? _orbWidget.value : 0;
            }
        }
        public int slotId
        {
            get
            {
                return _slotId;
            }
        }

        public bool isEmpty
        {
            get
            {
                // Empty when the id is int.MinValue or the value is not positive. For example, an
                // orb value of 0 or -3 counts as empty, and 4 does not.
                return _slotId == int.MinValue || !(_orbWidget.value > 0);
            }
        }

        public bool isLocked => _isLocked;

        public void ResetState()
        {
            // Turns off the electro effect and snaps the orb back to the slot's origin, for
            // example after it has been moved elsewhere.
            this.orbWidget.SwitchElectroEffect(false);
            this.orbWidget.transform.localPosition = Vector3.zero;
        }
        
        /// <summary>
        /// A message can name this slot as target, as source, or both. If both, two coroutines are
        /// queued. The target starts at fromOrbValue and ends at toOrbValue; the source starts at
        /// toOrbValue and ends at fromOrbValue.
        /// </summary>
        public void Handle(ZProfileEventOrbsSwapped message)
        {
            if (message.toSlotIndex == this.slotId)
            {
                this._enumeratorQueue.Add(this.CoSetOrb(message.fromOrbValue, message.toOrbValue));
            }
            if (message.fromSlotIndex == this.slotId)
            {
                this._enumeratorQueue.Add(this.CoSetOrb(message.toOrbValue, message.fromOrbValue));
            }
        }

        public void Handle(ZProfileEventOrbSlotUnlocked message)
        {
            // Only the matching slot reacts. Clearing the flag lets UpdateSettings take the
            // unlocked branch and call Unlock on the current lock widget.
            if (message.slotId == _slotId)
            {
                this._isLocked = false;
                this.UpdateSettings();
            }
        }
        
        protected override void DoInit()
        {
            // The map is built only once per instance. Widgets whose direct base type is not
            // generic are skipped. If two widgets share a condition type, the later one in the
            // list replaces the earlier.
            if (_lockWidgetsByType == null)
            {
                _lockWidgetsByType = new Dictionary<Type, ZUiUnlockConditionBaseWidget>();
                foreach (var widget in _lockWidgets)
                {
                    var type = widget.GetType().BaseType;
                    if (type != null && type.IsGenericType)
                    {
                        var genericType = type.GetGenericArguments()[0];
                        _lockWidgetsByType[genericType] = widget;
                    }
                }
            }
        }

        protected override void DoWillShow (object context)
        {
            // Handlers are registered only while the slot is shown. Events that arrive while it is
            // hidden are not applied to this widget.
            ZEventBus.GetBus("appLogic").RegisterHandler<ZProfileEventOrbsSwapped> (this);
            ZEventBus.GetBus("appLogic").RegisterHandler<ZProfileEventOrbSlotUnlocked>(this);
            this._enumeratorQueue.Enable ();
        }

        protected override void DoWillHide ()
        {
            ZEventBus.GetBus("appLogic").UnRegisterHandler<ZProfileEventOrbsSwapped> (this);
            ZEventBus.GetBus("appLogic").UnRegisterHandler<ZProfileEventOrbSlotUnlocked>(this);
            // Disabling the queue and ending a begun action stops a half-played animation from
            // staying active once the slot is hidden.
            this._enumeratorQueue.Disable ();
            if (this._playingAction != null && this._playingAction.isBegun)
            {
                this._playingAction.End ();
                this._playingAction = null;
            }
        }
        
        protected override void DoSetInteraction (bool value)
        {
            // Interaction is passed on to every lock widget as well as the orb, so neither unlock
            // buttons nor dragging respond while it is off.
            Array.ForEach(_lockWidgets.ToArray(), lockWidget => lockWidget.isInteractable = value);
            this._orbWidget.isInteractable = value;
        }

        /// <summary>
        /// When needUpdateSettings is false, nothing at all is read or redrawn.
        /// </summary>
        public void Bind (ZProfileDataOrbSlot profileDataOrbSlot, bool needUpdateSettings = true)
        {
            if (needUpdateSettings)
            {
                this._isLocked = profileDataOrbSlot.locked;
                this._orbWidget.value = profileDataOrbSlot.orbValue;

                var unlockConditionsSettings = ZSettingsManager.instance.GetSettings<ZOrbSlotsUnlockSettings>();

                // A slot with no entry in the settings gets a null condition. A locked slot with a
                // null condition shows no lock widget.
                this._unlockCondition = unlockConditionsSettings.slotsConditions.ContainsKey(_slotId)
                    ? unlockConditionsSettings.slotsConditions[_slotId]
                    : null;

                this.UpdateSettings();
            }
        }
        
        public void ShowEyeEffect()
        {
            _eyeEffect.SetActive(true);
        }

        public void HideEyeEffect()
        {
            _eyeEffect.SetActive(false);
        }
        
        /// <summary>
        /// The slot first shows oldValue. Only a positive new value plays the sound and the set
        /// action, and waits for them to finish, before the final value is applied. A value of 0 or
        /// less is applied at once, with no animation.
        /// </summary>
        public IEnumerator CoSetOrb (int oldValue, int value, int diff = 0)
        {
            this._orbWidget.value = oldValue;
            this.UpdateSettings ();
            if (value > 0)
            {
                ZNewGlob<ZSfxManager>.instance.Play("orb_placed");

                this._playingAction = this._aspectAction.PlayAction(this._setAction, new object[]
                {
                    "orb_widget", this.orbWidget.gameObject,
                    "orb_particle_position", this.GetComponent<RectTransform>().position
                });
                yield return ZMonoBehaviourExtAction.WaitAction (this, this._playingAction);
                this._playingAction = null;
            }

            this._orbWidget.value = value;
            this.UpdateSettings ();
        }

        /// <summary>
        /// Shows oldValue during the destroy action, then clears the slot to 0, which makes it
        /// empty.
        /// </summary>
        public IEnumerator CoDestroyOrb (int oldValue)
        {
            this._orbWidget.value = oldValue;
            this.UpdateSettings();

            ZNewGlob<ZSfxManager>.instance.Play("orb_destroyed");
            this._playingAction = this._aspectAction.PlayAction(this._destroyAction, new object[]
            {
                "orb_widget", this.orbWidget.gameObject,
                "orb_particle_position", this.GetComponent<RectTransform>().position
            });
            yield return ZMonoBehaviourExtAction.WaitAction (this, this._playingAction);
            this._playingAction = null;

            this._orbWidget.value = 0;
            this.UpdateSettings();
        }
        
        private void UpdateSettings ()
        {
            // Sets the back-reference that ZUiOrbWidget uses as the source slot when a drag ends.
            _orbWidget.slot = this;
            this._orbWidget.isVisible = !this.isEmpty;

            if (_valueText != null)
            {
                _valueText.text = ZMenuUtils.GetString(_orbWidget.value);
                var unlockedObj = _valueText.gameObject;
                // If `_orbValueGameObject` is assigned, it is the object toggled instead of the
                // text's own game object.
                if (_orbValueGameObject != null)
                {
                    unlockedObj = _orbValueGameObject;
                }
                unlockedObj.SetActive(!this.isEmpty);
            }
            
            if (this._isLocked)
            {
                if (_unlocked != null)
                {
                    _unlocked.SetActive(false);
                }

                if (_unlockCondition != null)
                {
                    // The lookup uses the condition's exact runtime type. A subclass of a mapped
                    // condition type finds no widget.
                    _currentLockWidget = _lockWidgetsByType.ContainsKey(_unlockCondition.GetType()) ? _lockWidgetsByType[_unlockCondition.GetType()] : null;
   
                    if (_currentLockWidget != null)
                    {
                        _currentLockWidget.Init(_unlockCondition, _isLocked, () =>
                        {
                            // If the table has no factory for this condition type, the callback
                            // returns null instead of a job.
                            if (!_unlockJobs.ContainsKey(_unlockCondition.GetType()))
                            {
                                return null;
                            }

                            return _unlockJobs[_unlockCondition.GetType()](_unlockCondition, _slotId);
                        });
                    }
                }
            }
            else
            {
                // Done on the unlocked branch of the redraw.
                if (_currentLockWidget != null)
                {
                    _currentLockWidget.Unlock();
                }
                
                if (_unlocked != null)
                {
                    _unlocked.SetActive(true);
                }
            }


            // Subscribers see the state after the redraw has finished.
            if(this.updated != null)
            {
                this.updated (this);
            }
        }
    }
}
