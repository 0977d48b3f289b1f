/*
 * Draws an orb using one of several level-range content objects chosen by its value, and lets the
 * player drag the orb to another slot. Setting value or visibility calls ApplySettings, which
 * hides the old content and activates the one GetContent picks. During a drag, a separate
 * draggable ZUiOrbWidget copy follows the pointer through the UI camera while the orb's own
 * content is hidden. On release, a swap job is scheduled if a different, unlocked, interactable
 * slot is hovered; otherwise a set job back onto the same slot is scheduled. The hidden content is
 * re-shown if the job fails.
 */
using FenriNo.Menu.Common;
using FenriNo.Menu.Widgets;
using FenriNo.Common.View;
using JalriNor.Logic.Actions;
using UnityEngine;
using UnityEngine.EventSystems;
using FenriNo.Common.Managers;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections;
using JalriNor;
using JalriNor.Skeleton;

namespace FenriNo.AppLogic.Ritual.Client.Ui
{
    public class ZUiOrbWidget : ZUiInteractableWidget, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        /// <summary>
        /// Static, so subscribers hear about drags from every orb instance.
        /// </summary>
        public static event Action<ZUiOrbWidget> dragStarted;
        public static event Action<ZUiOrbWidget> dragEnded;
        
        [SerializeField]
        private Camera _uiCamera;
        /// <summary>
        /// A second orb widget that carries this orb's value and follows the pointer while a drag
        /// is in progress.
        /// </summary>
        [SerializeField]
        private ZUiOrbWidget _draggableObject;

        [SerializeField] 
        private List<ZLevelContentViewController> _contentLevels;
        /// <summary>
        /// The content object currently chosen for the value. ApplySettings replaces it, and
        /// dragging hides and restores it.
        /// </summary>
        private GameObject _content;
        
        [SerializeField] 
        private GameObject _goElectroEffect;
        
        [SerializeField] 
        private List<GameObject> _effectGameObjects;
        [SerializeField]
        private bool _shouldHideEffects = false;
        /// <summary>
        /// Set only when OnBeginDrag passes its checks. OnEndDrag acts only when it is set.
        /// </summary>
        private bool _dragInProgress;
        private int _value;
        public int value
        {
            get
            {
                return this._value;
            }
            set
            {
                // Every assignment redraws at once, even if the value has not changed.
                this._value = value;
                this.ApplySettings ();
            }
        }
        
        /// <summary>
        /// Assigned by ZUiOrbSlotWidget.UpdateSettings and used as the source slot in the jobs
        /// built by OnEndDrag.
        /// </summary>
        public ZUiOrbSlotWidget slot
        {
            get;
            set;
        }

        private void Awake()
        {
            // Sorting by minLevel lets the fallback in GetContent take the highest minLevel not
            // above the value.
            _contentLevels = new List<ZLevelContentViewController>(_contentLevels.OrderBy(x => x.minLevel));
        }

        protected override void DoWillShow(object context)
        {
            base.DoWillShow(context);

            // Effects are set again on every show, according to the serialized flag.
            if (_shouldHideEffects)
            {
                DisableEffects();
            }
            else
            {
                EnableEffects();
            }
        }
        
        protected override void DoSetVisibility (bool value)
        {
            // Re-selects the content so that it follows the new visibility.
            this.ApplySettings ();
        }

        public void OnBeginDrag (PointerEventData eventData)
        {
            // The end-drag handler checks only that this drag began, so content hidden here is
            // restored even if interaction is switched off before the drag ends.
            if (this._draggableObject != null
                && this._uiCamera != null
                && this.isInteractable)
            {
                this._dragInProgress = true;
                if (dragStarted != null)
                {
                    dragStarted(this);
                }

                ZNewGlob<ZSfxManager>.instance.Play("orb_taken");
                
                // The orb's own content is hidden while the 1.2x copy, placed at the same spot,
                // stands in for it.
                this._content.SetActive (false);
                this._draggableObject.transform.position = this._content.transform.position;
                this._draggableObject.transform.localScale = new Vector3(1.2f, 1.2f);
                this._draggableObject.value = this.value;
                this._draggableObject.isVisible = true;
            }
        }
        
        public void OnDrag (PointerEventData eventData)
        {
            if (this._draggableObject != null
                && this._uiCamera != null
                && this.isInteractable)
            {
                var screenPosition = this._uiCamera.ScreenToWorldPoint ((Vector3)eventData.position);
                // The copy keeps the content's z so it stays in the same plane while x and y
                // follow the pointer.
                this._draggableObject.transform.position = new Vector3(screenPosition.x, screenPosition.y, this._content.transform.position.z);
            }
        }
        
        public void OnEndDrag (PointerEventData eventData)
        {
            // Unlike the other two handlers, this one does not check isInteractable.
            if (this._draggableObject != null
                && this._uiCamera != null
                && this._dragInProgress)
            {
                this._dragInProgress = false;
                if (dragEnded != null)
                {
                    dragEnded(this);
                }

                ZUiOrbSlotWidget targetSlot = null;
                // The first hovered object carrying a slot component is the target. Any later
                // hovered slots are ignored.
                for (int i = 0; i < eventData.hovered.Count; i++)
                {
                    targetSlot = eventData.hovered[i].GetComponent<ZUiOrbSlotWidget>();
                    if (targetSlot != null)
                    {
                        break;
                    }
                }

                ZJobOrbAction orbJob;
                // Dropping onto the same slot, a locked slot, a non-interactable slot or no slot
                // at all falls through to a set job on the source slot.
                if (targetSlot != null && targetSlot != this.slot && !targetSlot.isLocked && targetSlot.isInteractable)
                {
                    orbJob = new ZJobOrbSwap (this.slot, targetSlot);
                }
                else
                {
                    orbJob = new ZJobOrbSet (this.slot, this.slot);
                    // For a drop that is not a swap, the content is shown again straight away
                    // instead of waiting for the job.
                    this._content.SetActive (true);
                }

                this._draggableObject.isVisible = false;
                this._draggableObject.transform.localScale = new Vector3(1f, 1f);
                // The job runs in a coroutine, so the drag handler returns at once.
                this.StartCoroutine(this.CoExecuteJob(orbJob));
            }
        }
        public void SwitchElectroEffect(bool switcher)
        {
            if (_goElectroEffect != null)
            {
                _goElectroEffect.gameObject.SetActive(switcher);
            }
        }

        public void DisableEffects()
        {
            foreach (var item in _effectGameObjects)
            {
                item.gameObject.SetActive(false);
            }
        }
        
        public void EnableEffects()
        {
            foreach (var item in _effectGameObjects)
            {
                item.gameObject.SetActive(true);
            }
        }

        private void ApplySettings ()
        {
            // The previous content is always hidden. If GetContent finds nothing, `_content` keeps
            // pointing at that now-hidden object.
            if (_content != null)
            {
                this._content.SetActive(false);
            }

            var contentMenu = this.GetContent (value);

            if (contentMenu != null)
            {
                this._content = contentMenu.gameObject;
                this._content.SetActive (this.isVisible);
            }
        }

        /// <summary>
        /// The last range with minLevel ≤ value &lt; maxLevel wins. If no range matches, the last
        /// sorted entry with minLevel ≤ value is used. For example, with ranges [1,5) and [5,10), a
        /// value of 12 falls back to [5,10), and a value of 0 returns null.
        /// </summary>
        private ZLevelContentViewController GetContent (int value)
        {
            ZLevelContentViewController target = null;
            for (var i = 0; i < this._contentLevels.Count; i++)
            {
                var content = this._contentLevels [i];
                if (value >= content.minLevel && value < content.maxLevel)
                {
                    target = content;
                }
            }

            if (target == null)
            {
                target = this._contentLevels.FindLast(x => x.minLevel <= value);
            }

            return target;
        }

        private IEnumerator CoExecuteJob (ZJobOrbAction orbJob)
        {
            yield return this.ScheduleAndWaitJob (orbJob, null);
            // Only a failed job brings the content back here.
            if (!orbJob.isSuccessful)
            {
                this._content.SetActive (true);
            }
        }
    }
}
