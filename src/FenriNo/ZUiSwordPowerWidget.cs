/*
 * Shows the combined power of a set of orb slot widgets as a level on the sword background and as
 * text. The value is computed once before showing, and the widget listens to each target's updated
 * event from after the show until it starts hiding, recomputing on each update. The slot widgets
 * themselves are set from the inspector and are not bound here.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

using JalriNor.Global;
using JalriNor.Skeleton;

using FenriNo;
using FenriNo.AppLogic.Ritual.Common.Profile;
using FenriNo.Common.View;
using FenriNo.Menu.Utils;

namespace FenriNo {
    namespace AppLogic {
        namespace Ritual {
            namespace Client {
                namespace Ui {
                    public class ZUiSwordPowerWidget : ZUiBaseWidget {
                        #region inspector
                        [SerializeField] private ZLevelViewController _swordBackground;
                        [SerializeField] private Text _powerText;
                        [SerializeField] private ZUiOrbSlotWidget[] _targets;
                        #endregion

                        protected override void DoWillShow(object context) {
                            UpdateSettings();
                        }

                        protected override void DoDidShow(object context) {
                            // Subscription starts only after the show completes, so slot updates
                            // between DoWillShow and DoDidShow do not refresh the display.
                            Array.ForEach(_targets, 
                                delegate(ZUiOrbSlotWidget target) {
                                    target.updated += OnSlotUpdated;
                                });
                        }

                        protected override void DoWillHide() {
                            Array.ForEach(_targets, 
                                delegate(ZUiOrbSlotWidget target) {
                                    target.updated -= OnSlotUpdated;
                                });
                        }

                        private void OnSlotUpdated(ZUiOrbSlotWidget target) {
                            UpdateSettings();
                        }

                        private void UpdateSettings() {
                            int sum = 0;
                            // The anonymous delegate adds into the captured local sum. Example:
                            // targets holding 50, 70 and 0 give 120, and no targets give 0.
                            Array.ForEach(_targets,
                                delegate(ZUiOrbSlotWidget slot) {
                                    sum += slot.orbValue;
                                });

                            _swordBackground.value = sum;
                            // The text comes from ZMenuUtils.GetString, so its format may differ
                            // from the number passed to the background.
                            _powerText.text = ZMenuUtils.GetString(sum);
                        }
                    }
                }
            }
        }
    }
}
