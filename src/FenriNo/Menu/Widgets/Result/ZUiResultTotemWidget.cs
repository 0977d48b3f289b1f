/*
 * Shows up to three orb values on a totem and animates highlighting or taking one of them. Setup
 * picks the layout from the number of orbs: a single orb goes in the middle with the fire off, two
 * fill the left and right slots with the fire playing, and any other count empties all slots.
 * HighlightOrb and TakeOrb find the first slot holding the given value and play an action on it
 * through the aspect action, doing nothing when no slot matches.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

using FenriNo.AppLogic.Ritual.Client.Ui;
using JalriNor.Global;
using JalriNor.Logic.Actions;

namespace FenriNo.Menu.Widgets.Result
{
    public class ZUiResultTotemWidget : ZUiInteractableWidget
    {
        [Header("Orbs")]
        [SerializeField]
        private ZUiOrbWidget _leftOrb = null;
        [SerializeField]
        private ZUiOrbWidget _rightOrb = null;
        [SerializeField]
        private ZUiOrbWidget _middleOrb = null;

        [Header("Particles")]
        [Space]
        [SerializeField]
        private ParticleSystem _totemFireParticleSystem = null;

        [Header("Actions")]
        [Space]
        [SerializeField]
        private ZAspectAction _aspectAction = null;
        [SerializeField]
        private ZAction _highlightAction = null;
        [SerializeField]
        private ZAction _takeOrbAction = null;

        private List<int> _orbs = null;
        private List<ZUiOrbWidget> _orbWidgets = null;

        /// <summary>
        /// Built on first use in left, right, middle order; Find returns the first match in that
        /// order, so with equal values the left slot wins, and a value of 0 matches an emptied
        /// slot.
        /// </summary>
        private List<ZUiOrbWidget> orbWidgets
        {
            get
            {
                if (_orbWidgets == null)
                {
                    _orbWidgets = new List<ZUiOrbWidget>() { _leftOrb, _rightOrb, _middleOrb };
                }
                return _orbWidgets;
            }
        }

        public void Setup(List<int> orbs)
        {
            // A null list counts as empty, which sets all three slots to 0 and turns the fire off.
            _orbs = orbs ?? new List<int>();
            ApplySettings();
        }

        public void Cleanup()
        {
            // Only the slot values are zeroed; the fire particle system stays as it is.
            System.Array.ForEach(orbWidgets.ToArray(), (orbWidget) => { orbWidget.value = 0; });
        }

        public IEnumerator HighlightOrb(int orbValue)
        {
            var orbWidget = orbWidgets.Find(x => x.value == orbValue);
            if (orbWidget != null)
            {
                // The highlight action receives the orb's object as its target and the orb's
                // current position under the to key.
                var action = _aspectAction.PlayAction(_highlightAction, new object[] { "target", orbWidget.gameObject, ZActionKey.to, orbWidget.transform.position });
                yield return this.WaitAction(action);
            }
        }

        public IEnumerator TakeOrb(int orbValue)
        {
            var orbWidget = orbWidgets.Find(x => x.value == orbValue);
            if (orbWidget != null)
            {
                var action = _aspectAction.PlayAction(_takeOrbAction, new object[] { "target", orbWidget.gameObject });
                yield return this.WaitAction(action);

                // The event is sent only after the take action finishes, and not at all when no
                // slot holds the value.
                this.SendEvent("stolen_effect_finished");
            }
        }

        private void ApplySettings()
        {
            // Orbs [5] put 5 in the middle; [3, 7] put 3 on the left and 7 on the right; [1, 2, 3]
            // set every slot to 0, because the last branch covers every count other than one or
            // two.
            if (_orbs.Count == 1)
            {
                _leftOrb.value = 0;
                _rightOrb.value = 0;
                _middleOrb.value = _orbs[0];

                _totemFireParticleSystem.Stop(true);
                _totemFireParticleSystem.gameObject.SetActive(false);
            }
            else if (_orbs.Count == 2)
            {
                _leftOrb.value = _orbs[0];
                _rightOrb.value = _orbs[1];
                _middleOrb.value = 0;

                _totemFireParticleSystem.gameObject.SetActive(true);
                _totemFireParticleSystem.Play(true);
            }
            else
            {
                _leftOrb.value = _rightOrb.value = _middleOrb.value = 0;

                _totemFireParticleSystem.Stop(true);
                _totemFireParticleSystem.gameObject.SetActive(false);
            }
        }
    }
}
