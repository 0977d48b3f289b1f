/*
 * Shows the totem's orb slots and, once every slot is filled, a summary orb with the sum of their
 * values. DoWillShow binds each slot widget to the ritual manager's totem slot with the same index
 * and subscribes to its updates; DoWillHide unsubscribes the same count. Each slot update
 * recomputes the summary and raises stateChanged only when the "has empty slots" status changes,
 * and readyToStart reflects that status.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using JalriNor.Global;
using JalriNor.Skeleton;

using FenriNo;
using FenriNo.AppLogic.Ritual.Common.Profile;

namespace FenriNo {
    namespace AppLogic {
        namespace Ritual {
            namespace Client {
                namespace Ui {
                    public class ZUiRitualTotemWidget : ZUiBaseWidget {
                        #region inspector
                        [SerializeField] private ZUiOrbWidget _summaryOrb;
                        [SerializeField] private Text _summaryOrbValueText;
                        /// <summary>
                        /// Must hold at least as many widgets as the manager has totem slot ids,
                        /// because both loops use the same index for both.
                        /// </summary>
                        [SerializeField] private ZUiOrbSlotWidget[] _slots;

                        #endregion

                        /// <summary>
                        /// Starts false, so before any show readyToStart is true, and a first show
                        /// that finds an empty slot raises stateChanged.
                        /// </summary>
                        private bool _hasEmptySlots = false;

                        /// <summary>
                        /// Raised only when the "has empty slots" status flips, not on every slot
                        /// update.
                        /// </summary>
                        public Action<ZUiRitualTotemWidget> stateChanged;

                        public ZUiOrbSlotWidget[] orbSlots { get { return _slots; } }
                        public bool readyToStart { get { return !_hasEmptySlots; } }

                        protected override void DoWillShow(object context) {
                            List<int> slotIds = ZNewGlob<ZRitualManager>.instance.totemSlotIds;

                            for (int i = 0; i < slotIds.Count; i++) {
                                ZProfileDataOrbSlot slot = ZNewGlob<ZRitualManager>.instance.GetSlot(slotIds[i]);
                                _slots[i].Bind(slot, true);
                                _slots[i].updated += OnSlotUpdated;
                            }

                            UpdateSettings();
                        }

                        protected override void DoWillHide() {
                            List<int> slotIds = ZNewGlob<ZRitualManager>.instance.totemSlotIds;

                            // Loops over the slot id count, not _slots.Length, to match exactly
                            // the widgets that DoWillShow subscribed.
                            for (int i = 0; i < slotIds.Count; i++) {
                                _slots[i].updated -= OnSlotUpdated;
                            }
                        }

                        private void OnSlotUpdated(ZUiOrbSlotWidget orbSlotWidget) {
                            UpdateSettings();
                        }

                        private void UpdateSettings() {
                            bool hasEmptySlots = false;
                            // Checks every widget in _slots, including any beyond the totem slot
                            // ids that were not bound on this show.
                            for (int i = 0; i < _slots.Length; i++) {
                                if (_slots[i].isEmpty) {
                                    hasEmptySlots = true;
                                    break;
                                }
                            }

                            if (!hasEmptySlots) {
                                int summaryOrbValue = GetSummaryOrbValue();
                                // The custom format groups the last three digits after a space,
                                // e.g. 1500 becomes "1 500" and 12345 becomes "12 345".
                                _summaryOrbValueText.text = summaryOrbValue.ToString("## ###");
                                _summaryOrb.value = summaryOrbValue;
                            } else {
                                _summaryOrbValueText.text = "";
                            }

                            // The summary orb and its text appear only when no slot is empty, and
                            // the text is cleared otherwise.
                            _summaryOrb.isVisible = !hasEmptySlots;

                            if (hasEmptySlots != _hasEmptySlots) {
                                _hasEmptySlots = hasEmptySlots;

                                if (stateChanged != null) {
                                    stateChanged(this);
                                }
                            }
                        }

                        private int GetSummaryOrbValue() {
                            int summaryOrbValue = 0;
                            for (int i = 0; i < _slots.Length; i++) {
                                summaryOrbValue += _slots[i].orbValue;
                            }

                            return summaryOrbValue;
                        }
                    }
                }
            }
        }
    }
}
