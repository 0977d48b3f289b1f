/*
 * Shows one defence map slot in which a sealed map is unsealed over time, and later the unsealed
 * map that results. The slot is drawn in a locked, empty, ready-to-start or unsealing state. State
 * arrives through Init or through profile events on the "appLogic" bus, which are received only
 * while the widget is shown. Each handler writes the shared fields (_unsealingMap, _unsealedMap,
 * isUnsealing, _isLocked, _watchedAd) and calls ApplySettings, which redraws the whole slot from
 * them. Button handlers start coroutines that build job sequences for gold, gems or an ad and wait
 * for them. DoInit must spawn the two child map widgets before ApplySettings runs, because
 * ApplySettings uses them without null checks.
 */
using System;
using System.Collections;
using System.Linq;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;
using FenriNo.AppLogic.Ad.Client;
using FenriNo.AppLogic.Consumables.Client;
using FenriNo.AppLogic.Defence.Common.Profile;
using FenriNo.AppLogic.Defence.Common.Settings;
using FenriNo.AppLogic.Profile.Common;
using FenriNo.AppLogic.Time.Client;
using FenriNo.AppLogic.Time.Common.Profile;
using FenriNo.Common.Messaging;
using FenriNo.Common.Utils;
using FenriNo.Menu.Common;
using FenriNo.Menu.Jobs;
using FenriNo.Menu.Utils;
using FenriNo.Skeleton.Events;
using FenriNo.Skeleton.Messages;
using JalriNor;
using JalriNor.Global;
using JalriNor.Localization;
using JalriNor.Logic.Actions;
using JalriNor.Skeleton;

using ZButton = FenriNo.Menu.Utils.ZButton;

namespace FenriNo.AppLogic.Defence.Client.Ui
{
    /// <summary>
    /// Slot widget that accepts a dragged sealed map, runs its timed unsealing and plays an
    /// animation when it completes; it handles five profile event types.
    /// </summary>
    public class ZUiDefenceMapSlotUnsealingWidget : ZUiDefenceMapSlotBaseWidget,
        ZIEventHandler<ZProfileEventDefenceMapUnsealingSlotUpdated>,
        ZIEventHandler<ZProfileEventDefenceUnsealingStarted>,
        ZIEventHandler<ZProfileEventDefenceUnsealingCancelled>,
        ZIEventHandler<ZProfileEventDefenceUnsealingCompleted>,
        ZIEventHandler<ZProfileEventDefenceUnsealingTimeReduced>
    {
        [SerializeField, Space, Header("Unlocking slot variables")]
        private GameObject _timeContent = default;
        [SerializeField]
        private Text _timeValueText = default;

        [SerializeField]
        private GameObject _sealedMapParent = default;

        /// <summary>
        /// Spawned from the pool by DoInit under _sealedMapParent; it shows the map currently in
        /// the slot.
        /// </summary>
        private ZUiDefenceMapSealedWidget _sealedMapWidget = default;
        
        [SerializeField]
        private GameObject _unsealedMapParent = default;
        
        /// <summary>
        /// Spawned from the pool by DoInit under _unsealedMapParent; it shows the finished map
        /// until it is taken out of the slot.
        /// </summary>
        private ZUiDefenceMapUnsealedWidget _unsealedMapWidget = default;

        [SerializeField, Space, Header("Disable")]
        private GameObject _disabledStateContent = default;
        [SerializeField]
        private Text _disableText = default;
        
        [SerializeField, Space, Header("Empty")]
        private GameObject _emptyStateContent = default;
        
        [SerializeField, Space, Header("Ready to start")]
        private GameObject _readyToStartStateContent = default;
        [SerializeField]
        private FenriNo.Menu.Utils.ZButton _startUnsealingButton = default;
        [SerializeField]
        private Text _goldValueText = default;
        
        [SerializeField, Space, Header("Unsealing")]
        private GameObject _unsealingStateContent = default;
        [SerializeField]
        private FenriNo.Menu.Utils.ZButton _compeleteUnsealingButton = default;
        [SerializeField]
        private Text _gemsValueText = default;
        [SerializeField]
        private FenriNo.Menu.Utils.ZButton _adsButton = default;
        [SerializeField]
        private Text _adsValueText = default;

        [SerializeField, Space, Header("Actions")]
        private ZAspectAction _aspectAction = default;

        [SerializeField]
        private ZAction _completeUnsealingAction = default;

        /// <summary>
        /// Raised with the sealed map widget before the completion animation starts.
        /// </summary>
        public event Action<ZUiDefenceMapBaseWidget> unsealingAnimationBegin;

        /// <summary>
        /// Raised with the unsealed map widget after the animation has finished and the slot has
        /// been redrawn.
        /// </summary>
        public event Action<ZUiDefenceMapBaseWidget> unsealingAnimationEnd;
        
        /// <summary>
        /// True while the unsealing timer runs; ApplySettings uses it to choose between the
        /// ready-to-start and unsealing states.
        /// </summary>
        public bool isUnsealing { get; private set; }

        public ZUiDefenceMapSealedWidget sealedMapWidget => _sealedMapWidget;
        public ZUiDefenceMapUnsealedWidget unsealedMapWidget => _unsealedMapWidget;

        public ZButton startButton => _startUnsealingButton;

        public ZButton completeButton => _compeleteUnsealingButton;

        public ZButton adsButton => _adsButton;

        public GameObject sealedMapParent => _sealedMapParent;

        /// <summary>
        /// The sealed map in the slot, whether it is waiting to start or unsealing; null when the
        /// slot has no sealed map.
        /// </summary>
        private ZDefenceMapSealedSettings _unsealingMap = default;

        /// <summary>
        /// The unsealed result of a finished unsealing; while it is non-null CanSet refuses any new
        /// map.
        /// </summary>
        private ZDefenceMapUnsealedSettings _unsealedMap = default;

        /// <summary>
        /// Number of ad-based time reductions in the current unsealing. It is reset to 0 on start,
        /// cancel and completion, and compared against watchAdLimit to hide the ads button.
        /// </summary>
        private int _watchedAd = default;

        private bool _isLocked = default;

        /// <summary>
        /// Handle of the running CoUpdate loop, kept so ApplySettings starts only one loop; the
        /// loop is started on the defence manager instance, not on this component.
        /// </summary>
        private Coroutine _updateCoroutine = default;
        
        /// <summary>
        /// Copies the profile's unsealing data and redraws the slot. _watchedAd is rebuilt from the
        /// reduce history: a list with two Ads entries and one Gems entry gives 2.
        /// </summary>
        public void Init(ZProfileDataDefenceUnsealing data, bool isLocked)
        {
            _unsealingMap = data.unsealingMap;
            isUnsealing = data.isExecuting;
            _unsealedMap = data.unsealedMap;
            _watchedAd = data.reduceList.Count(x => x.reason == ZTimeReduceReasonType.Ads);
            _isLocked = isLocked;
            
            ApplySettings();
        }

        /// <summary>
        /// A new unsealing starts with no ads watched, so the count is reset before the map is
        /// stored and the slot is redrawn.
        /// </summary>
        public void ApplyEvent(ZProfileEventDefenceUnsealingStarted message)
        {
            _watchedAd = 0;
            
            isUnsealing = true;
            _unsealingMap = message.map;

            ApplySettings();
        }

        /// <summary>
        /// Cancelling keeps the returned map in the slot but leaves the ready-to-start state; the
        /// ad count starts over.
        /// </summary>
        public void ApplyEvent(ZProfileEventDefenceUnsealingCancelled message)
        {
            _watchedAd = 0;
            
            isUnsealing = false;
            _unsealingMap = message.map;
            
            ApplySettings();
        }

        /// <summary>
        /// Plays completion without the popup; the bus handler below passes true to show it.
        /// </summary>
        public void ApplyEvent(ZProfileEventDefenceUnsealingCompleted message)
        {
            StartCoroutine(CoCompleteUnsealing(message));
        }
        
        public void OnUnsealingStart()
        {
            StartCoroutine(CoStartUnsealing());
        }

        public void OnUnsealingSpeedUpByAds()
        {
            StartCoroutine(CoSpeedUpByAds());
        }

        public void OnUnsealingSpeedUpByGems()
        {
            StartCoroutine(CoSpeedUpByGems());
        }

        /// <summary>
        /// Any slot update unlocks the slot and replaces both maps and the running flag from the
        /// event. The ad count is left as it was.
        /// </summary>
        public void Handle(ZProfileEventDefenceMapUnsealingSlotUpdated message)
        {
            _isLocked = false;
            
            isUnsealing = message.unsealingData.isExecuting;
            _unsealingMap = message.unsealingData.unsealingMap;
            _unsealedMap = message.unsealingData.unsealedMap;

            ApplySettings();
        }

        public void Handle(ZProfileEventDefenceUnsealingStarted message)
        {
            ApplyEvent(message);
        }

        public void Handle(ZProfileEventDefenceUnsealingCancelled message)
        {
            ApplyEvent(message);
        }

        /// <summary>
        /// Unlike ApplyEvent, this path shows the completion popup and waits for it to close before
        /// the animation plays.
        /// </summary>
        public void Handle(ZProfileEventDefenceUnsealingCompleted message)
        {
            StartCoroutine(CoCompleteUnsealing(message, true));
        }

        /// <summary>
        /// Only ad reductions count toward the limit. With watchAdLimit 3, the third ad makes
        /// _watchedAd 3; 3 &lt; 3 is false, so ApplySettings hides the ads button.
        /// </summary>
        public void Handle(ZProfileEventDefenceUnsealingTimeReduced message)
        {
            if (message.reason == ZTimeReduceReasonType.Ads)
            {
                _watchedAd++;
            }

            ApplySettings();
        }

        /// <summary>
        /// The child map widgets exist only after DoInit has spawned them, hence the null checks;
        /// the three buttons are serialized references.
        /// </summary>
        protected override void DoSetInteraction(bool value)
        {
            if (_sealedMapWidget != null)
            {
                _sealedMapWidget.isInteractable = value;
            }
            
            if (_unsealedMapWidget != null)
            {
                _unsealedMapWidget.isInteractable = value;
            }

            _startUnsealingButton.interactable = value;
            _compeleteUnsealingButton.interactable = value;
            _adsButton.interactable = value;
        }

        /// <summary>
        /// Each child widget is spawned once and reused on later calls. Each is linked to the
        /// defence screen's matching draggable proxy and UI camera, so dragging renders in that
        /// screen.
        /// </summary>
        protected override void DoInit()
        {
            {
                if (_sealedMapWidget == null)
                {
                    var go = ZNewGlob<ZPoolContainer>.instance.GetPool<ZUiDefenceMapSealedWidget>()
                        .Spawn(Vector3.zero, Quaternion.identity, _sealedMapParent.transform);

                    _sealedMapWidget = go.GetComponent<ZUiDefenceMapSealedWidget>();
                    _sealedMapWidget.isDraggingEnabled = true;
                    
                    var screen = ZNewGlob<ZUiManager>.instance.GetScreen("defence_screen").GetComponent<ZUiDefenceScreenController>();
                    _sealedMapWidget.draggableObject = screen.draggableSealedMapWidget.gameObject;
                    _sealedMapWidget.uiCamera = screen.uiCamera;
                }
            }

            {
                if (_unsealedMapWidget == null)
                {
                    var go = ZNewGlob<ZPoolContainer>.instance.GetPool<ZUiDefenceMapUnsealedWidget>()
                        .Spawn(Vector3.zero, Quaternion.identity, _unsealedMapParent.transform);

                    _unsealedMapWidget = go.GetComponent<ZUiDefenceMapUnsealedWidget>();
                    _unsealedMapWidget.isDraggingEnabled = true;
                    
                    var screen = ZNewGlob<ZUiManager>.instance.GetScreen("defence_screen").GetComponent<ZUiDefenceScreenController>();
                    _unsealedMapWidget.draggableObject = screen.draggableUnsealedMapWidget.gameObject;
                    _unsealedMapWidget.uiCamera = screen.uiCamera;
                }
            }
        }

        /// <summary>
        /// Handlers are registered only while the widget is shown; events raised while it is hidden
        /// do not reach it.
        /// </summary>
        protected override void DoWillShow(object context)
        {
            ZEventBus.GetBus("appLogic").RegisterHandler<ZProfileEventDefenceMapUnsealingSlotUpdated>(this);
            ZEventBus.GetBus("appLogic").RegisterHandler<ZProfileEventDefenceUnsealingStarted>(this);
            ZEventBus.GetBus("appLogic").RegisterHandler<ZProfileEventDefenceUnsealingCancelled>(this);
            ZEventBus.GetBus("appLogic").RegisterHandler<ZProfileEventDefenceUnsealingCompleted>(this);
            ZEventBus.GetBus("appLogic").RegisterHandler<ZProfileEventDefenceUnsealingTimeReduced>(this);
        }

        protected override void DoWillHide()
        {
            ZEventBus.GetBus("appLogic").UnRegisterHandler<ZProfileEventDefenceMapUnsealingSlotUpdated>(this);
            ZEventBus.GetBus("appLogic").UnRegisterHandler<ZProfileEventDefenceUnsealingStarted>(this);
            ZEventBus.GetBus("appLogic").UnRegisterHandler<ZProfileEventDefenceUnsealingCancelled>(this);
            ZEventBus.GetBus("appLogic").UnRegisterHandler<ZProfileEventDefenceUnsealingCompleted>(this);
            ZEventBus.GetBus("appLogic").UnRegisterHandler<ZProfileEventDefenceUnsealingTimeReduced>(this);

            // Clearing the handle lets the next ApplySettings call during an unsealing start a
            // fresh CoUpdate.
            _updateCoroutine = null;
        }

        /// <summary>
        /// Accepts only a sealed map widget, and only when the slot is interactive, unlocked and
        /// holds no unsealed map waiting to be collected.
        /// </summary>
        public override bool CanSet(ZUiDefenceMapBaseWidget widget)
        {
            return isInteractable && !_isLocked && widget != null && widget is ZUiDefenceMapSealedWidget && _unsealedMap == null;
        }

        /// <summary>
        /// Builds the job chain for dropping a sealed map here. A running unsealing first needs a
        /// Yes confirmation and a cancel; the inner sequence is breakable, so answering No skips
        /// the swap. The dropped map is then removed from the sealed list.
        /// </summary>
        public override ZIJob GetSetJob(ZUiDefenceMapBaseWidget widget)
        {
            var jobSequence = new System.Collections.Generic.List<ZIJob>();

            if (isUnsealing)
            {
                jobSequence.Add(new ZJobConfirmAction("defence_unsealing_cancel_message_text", "defence_unsealing_cancel_title_text", ZMessageBoxButtons.YesNo, ZDialogResult.Yes));
                jobSequence.Add(new ZJobDefenceUnsealingCancel());
            }
            
            jobSequence.Add(new ZJobDefenceDataUpdate<ZProfileEventDefenceMapsSealedUpdated>(new ZProfileCmdDefenceMapSealedUnset
            {
                map = widget.defenceMap as ZDefenceMapSealedSettings
            }));
            
            // A map already in the slot goes back to the sealed list and is unset from the slot
            // before the dropped map is placed.
            if (_unsealingMap != null)
            {
                jobSequence.Add(new ZJobDefenceDataUpdate<ZProfileEventDefenceMapsSealedUpdated>(new ZProfileCmdDefenceMapSealedSet
                {
                    map = _unsealingMap
                }));
                jobSequence.Add(new ZJobDefenceDataUpdate<ZProfileEventDefenceMapUnsealingSlotUpdated>(new ZProfileCmdDefenceMapUnsetFromUnsealing
                {
                    map = _unsealingMap
                }));
            }
            
            // The dropped map becomes the slot's map to unseal.
            jobSequence.Add(new ZJobDefenceDataUpdate<ZProfileEventDefenceMapUnsealingSlotUpdated>(new ZProfileCmdDefenceMapSealedSetToUnseal 
            {
                map = widget.defenceMap as ZDefenceMapSealedSettings
            }));

            // The breakable swap is placed in an unbreakable sequence followed by refresh commands
            // for the unsealing slot and the sealed list.
            var breakableSequence = new ZJobSequenceBreakable(jobSequence);
            var unsealingSlotUpdateJob = new ZJobDefenceDataUpdate<ZProfileEventDefenceMapUnsealingSlotUpdated>(new ZProfileCmdDefenceUnsealingSlotUpdate());
            var sealedSlotsUpdateJob = new ZJobDefenceDataUpdate<ZProfileEventDefenceMapsSealedUpdated>(new ZProfileCmdDefenceMapsSealedUpdate());
            return new ZJobSequenceUnbreakable(breakableSequence, unsealingSlotUpdateJob, sealedSlotsUpdateJob);
        }

        /// <summary>
        /// Builds the job chain for emptying the slot: the same confirm-and-cancel step when an
        /// unsealing runs, then a slot update, with one more slot update appended in the outer
        /// sequence.
        /// </summary>
        public override ZIJob GetResetJob()
        {
            var jobSequence = new System.Collections.Generic.List<ZIJob>();

            if (isUnsealing)
            {
                jobSequence.Add(new ZJobConfirmAction("defence_unsealing_cancel_message_text", "defence_unsealing_cancel_title_text", ZMessageBoxButtons.YesNo, ZDialogResult.Yes));
                jobSequence.Add(new ZJobDefenceUnsealingCancel());
            }
            
            jobSequence.Add(new ZJobDefenceDataUpdate<ZProfileEventDefenceMapUnsealingSlotUpdated>(new ZProfileCmdDefenceUnsealingSlotUpdate()));

            var unsealingSlotUpdateJob = new ZJobDefenceDataUpdate<ZProfileEventDefenceMapUnsealingSlotUpdated>(new ZProfileCmdDefenceUnsealingSlotUpdate());
            var breakableSequence = new ZJobSequenceBreakable(jobSequence);
            return new ZJobSequenceUnbreakable(breakableSequence, unsealingSlotUpdateJob);
        }

        /// <summary>
        /// Redraws every state from the fields. Locked shows only the disabled content. Unlocked
        /// with a map and no timer shows ready-to-start plus time. Unlocked and unsealing with a
        /// map shows the unsealing controls plus time.
        /// </summary>
        private void ApplySettings()
        {
            _disabledStateContent.SetActive(_isLocked);
            _disableText.text = "Cannot start unlocking";
            
            _readyToStartStateContent.SetActive(!_isLocked && !isUnsealing && _unsealingMap != null);
            _timeContent.SetActive(!_isLocked && (isUnsealing || _unsealingMap != null));
            
            _unsealingStateContent.SetActive(!_isLocked && isUnsealing && _unsealingMap != null);

            if (_unsealingMap != null)
            {
                var raritySettings = ZNewGlob<ZDefenceManager>.instance.GetRaritySettings(_unsealingMap.rarity);
                if (raritySettings != null)
                {
                    // Static prices and the full duration are written only before the timer
                    // starts; while unsealing, CoUpdate overwrites the time and gem texts.
                    if (!isUnsealing)
                    {
                        _timeValueText.text = raritySettings.unsealingDuration.GetFormatedString();
                        _goldValueText.text = raritySettings.priceToStartUnsealing.GetString();
                        // A gem price of 0 or less is shown as the localized free label instead of
                        // a number.
                        _gemsValueText.text = ZNewGlob<ZDefenceManager>.instance.priceToCompleteUnsealing > 0
                            ? ZNewGlob<ZDefenceManager>.instance.priceToCompleteUnsealing.GetString()
                            : ZLocalization.String("free_cost");
                    }

                    _adsValueText.text = $"-{raritySettings.unsealingDurationReduceValueByAds.GetFormatedString()}";
                    // The ads button stays visible only while fewer ads have been watched than the
                    // rarity's limit.
                    _adsButton.gameObject.SetActive(_watchedAd < raritySettings.watchAdLimit);
                }
                
                _sealedMapWidget.Init(_unsealingMap);
                _sealedMapWidget.slot = this;
            }

            // The sealed widget is shown and can be dragged only when the slot holds a sealed map.
            _sealedMapWidget.isVisible = _unsealingMap != null;
            _sealedMapWidget.isInteractable = _unsealingMap != null;
            
            if (_unsealedMap != null)
            {
                _unsealedMapWidget.Init(_unsealedMap);
                _unsealedMapWidget.slot = this;
            }
            
            // The unsealed widget is shown and can be dragged only when a finished map is waiting
            // in the slot.
            _unsealedMapWidget.isVisible = _unsealedMap != null;
            _unsealedMapWidget.isInteractable = _unsealedMap != null;

            // Starts one refresh loop when unsealing begins and stops it when unsealing ends, so
            // repeated redraws never stack loops.
            if (isUnsealing && _updateCoroutine == null)
            {
                _updateCoroutine = ZNewGlob<ZDefenceManager>.instance.StartCoroutine(CoUpdate());
            }

            if (!isUnsealing && _updateCoroutine != null)
            {
                StopCoroutine(_updateCoroutine);
                _updateCoroutine = null;
            }
        }

        /// <summary>
        /// Refreshes the remaining time and gem price every 0.25 seconds. The do-while body runs
        /// once even if unsealing has already ended, and the loop exits at the first check after
        /// isUnsealing becomes false.
        /// </summary>
        private IEnumerator CoUpdate()
        {
            do
            {
                _timeValueText.text = ZNewGlob<ZDefenceManager>.instance.leftTime.GetString(0, false);
                _gemsValueText.text = ZNewGlob<ZDefenceManager>.instance.priceToCompleteUnsealing > 0 ? ZNewGlob<ZDefenceManager>.instance.priceToCompleteUnsealing.GetString() : ZLocalization.String("free_cost");
                
                yield return new WaitForSeconds(.25f);
            } while (isUnsealing);
        }
        
        /// <summary>
        /// The start button is disabled for the whole attempt and is always re-enabled at the end,
        /// even when there is no map or rarity settings.
        /// </summary>
        private IEnumerator CoStartUnsealing()
        {
            _startUnsealingButton.interactable = false;

            if (_unsealingMap != null)
            {
                var raritySettings = ZNewGlob<ZDefenceManager>.instance.GetRaritySettings(_unsealingMap.rarity);
                if (raritySettings != null)
                {
                    var job = new ZJobDefenceUnsealingStart();
                    // Breakable order: the gold check runs first, so lacking gold stops the chain
                    // before any spend. The start job runs only after the spend, which carries the
                    // map rarity as a parameter.
                    var jobSequence = new ZJobSequenceBreakable(
                        new ZJobCheckEnoughGold(raritySettings.priceToStartUnsealing),
                        new ZJobTrySpentGold(raritySettings.priceToStartUnsealing, "defence_map_unsealing", new System.Collections.Generic.Dictionary<string, string> { { "map_rarity", _unsealingMap.rarity.ToString() } }),
                        job
                    );
                    
                    yield return this.ScheduleAndWaitJob(jobSequence);
                }
            }
            
            _startUnsealingButton.interactable = true;
        }

        /// <summary>
        /// Reads _unsealingMap.rarity without a null check, so it expects a sealed map in the slot,
        /// as there is whenever the unsealing controls are shown.
        /// </summary>
        private IEnumerator CoSpeedUpByAds()
        {
            _adsButton.interactable = false;
            _compeleteUnsealingButton.interactable = false;

            var raritySettings = ZNewGlob<ZDefenceManager>.instance.GetRaritySettings(_unsealingMap.rarity);
            if (raritySettings != null)
            {
                // The reduction command is applied to the manager's unsealing job through
                // ZJobTimeTaskReduceDuration, which is given the ad-show sequence as its first
                // step; the reduce amount comes from the rarity settings.
                var jobSequence = new ZJobSequenceBreakable(new ZJobAdShow("speed_up_defence_map_unsealing"));
                var job = new ZJobTimeTaskReduceDuration(ZNewGlob<ZDefenceManager>.instance.unsealingJob,
                    jobSequence, new ZProfileCmdDefenceUnsealingTimeReduce {value = raritySettings.unsealingDurationReduceValueByAds, reason = ZTimeReduceReasonType.Ads});
                
                yield return this.ScheduleAndWaitJob(job);
            }

            _adsButton.interactable = true;
            _compeleteUnsealingButton.interactable = true;
        }

        /// <summary>
        /// Both speed-up buttons are disabled during the attempt and re-enabled afterwards whatever
        /// the outcome.
        /// </summary>
        private IEnumerator CoSpeedUpByGems()
        {
            _adsButton.interactable = false;
            _compeleteUnsealingButton.interactable = false;
            
            var raritySettings = ZNewGlob<ZDefenceManager>.instance.GetRaritySettings(_unsealingMap.rarity);
            if (raritySettings != null)
            {
                // The price is read once here, so the check and the spend use the same amount even
                // if the displayed price changes while the jobs run.
                var priceToCompleteUnsealing = ZNewGlob<ZDefenceManager>.instance.priceToCompleteUnsealing;
                
                var jobSequence = new ZJobSequenceBreakable(
                    new ZJobCheckEnoughGems(priceToCompleteUnsealing),
                    new ZJobTrySpentGems(priceToCompleteUnsealing, "speed_up_defence_map_unsealing"));
                // Reducing by the rarity's full unsealing duration is what completes the unsealing
                // for gems.
                var job = new ZJobTimeTaskReduceDuration(ZNewGlob<ZDefenceManager>.instance.unsealingJob, 
                    jobSequence, new ZProfileCmdDefenceUnsealingTimeReduce {value = raritySettings.unsealingDuration, reason = ZTimeReduceReasonType.Gems});
                
                yield return this.ScheduleAndWaitJob(job);
            }
            
            _adsButton.interactable = true;
            _compeleteUnsealingButton.interactable = true;
        }
        
        /// <summary>
        /// Completion sequence: raise the begin event, move the state to "finished", optionally
        /// wait for the popup, play the reveal action with the unsealed widget hidden, then redraw
        /// and raise the end event.
        /// </summary>
        private IEnumerator CoCompleteUnsealing(ZProfileEventDefenceUnsealingCompleted message, bool needShowPopup = false)
        {
            if (unsealingAnimationBegin != null)
            {
                unsealingAnimationBegin(sealedMapWidget);
            }
            
            // State is cleared before any waiting, so a redraw during the popup already sees no
            // sealed map and an unsealed result.
            _watchedAd = 0;
            isUnsealing = false;
            _unsealingMap = null;
            _unsealedMap = message.mapUnsealed;
            
            // The speed-up buttons are hidden and the sealed widget is locked until the animation
            // ends, so no speed-up can start while it runs.
            _sealedMapWidget.isInteractable = false;
            _adsButton.gameObject.SetActive(false);
            _compeleteUnsealingButton.gameObject.SetActive(false);

            if (needShowPopup)
            {
                ZNewGlob<ZUiManager>.instance.ShowPopup("unsealing_complete_popup", message.mapSealed, null, false);
                yield return new WaitWhile(() => ZNewGlob<ZUiManager>.instance.IsPopupShown("unsealing_complete_popup"));
            
                // The completion event is removed from the manager's event holder only after the
                // popup has closed.
                ZNewGlob<ZDefenceManager>.instance.eventHolder.Remove(message);
            }
            
            // The slot is non-interactive during the reveal, so it cannot be dragged onto or out
            // of.
            isInteractable = false;
            
            // The unsealed widget is prepared hidden so the action can reveal it; it becomes
            // visible and draggable only after WaitAction returns.
            _unsealedMapWidget.Init(_unsealedMap);
            _unsealedMapWidget.isInteractable = false;
            _unsealedMapWidget.isVisible = false;
            var action = _aspectAction.PlayAction(_completeUnsealingAction);
            yield return this.WaitAction(action);
            _unsealedMapWidget.isInteractable = true;
            _unsealedMapWidget.isVisible = true;
            
            _adsButton.gameObject.SetActive(true);
            _compeleteUnsealingButton.gameObject.SetActive(true);

            _sealedMapWidget.isInteractable = true;
            
            // Redraws from the cleared state: with no sealed map, the sealed widget is hidden and
            // the unsealed result is shown.
            ApplySettings();
            
            isInteractable = true;
            
            if (unsealingAnimationEnd != null)
            {
                unsealingAnimationEnd(unsealedMapWidget);
            }

            // Sends the completion event only after interaction is restored and the end event has
            // been raised.
            this.SendEvent("defence_map_unsealing_completed");
        }
    }
}
