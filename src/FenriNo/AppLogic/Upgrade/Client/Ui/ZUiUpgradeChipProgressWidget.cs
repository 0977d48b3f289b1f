/*
 * Shows how many chips the player has against how many the upgrade needs, as a progress bar and
 * "have/need" texts.
 */
using UnityEngine;
using UnityEngine.UI;
using JalriNor.Global;
using FenriNo.Menu.Widgets;
using FenriNo.AppLogic.Upgrade.Common.Settings;
using System;

namespace FenriNo.AppLogic.Upgrade.Client.Ui {
    public class ZUiUpgradeChipProgressWidget : ZUiBaseWidget {

        [SerializeField]
        private ZUiProgressBarWidget _notEnoughProgressBar;
        [SerializeField]
        private ZUiProgressBarWidget _fullProgressBar;
        [SerializeField]
        private Text[] _chipsProgressTexts;

        public void ApplySettings(ZUpgradeSettings upgrade, int chipsCount) {
            // Needing 10 and having 4 gives 0.4; having 15 gives 1.5, which is capped at 1; a need
            // of zero or less counts as full.
            float value = upgrade.chipsCount <= 0 ? 1f : (float)chipsCount / (float)upgrade.chipsCount;
            if (value > 1f) {
                value = 1f;
            }

            _notEnoughProgressBar.value = _fullProgressBar.value = value;
            // Exactly one bar is visible: the not-enough bar below the requirement, the full bar
            // once it is met.
            _notEnoughProgressBar.gameObject.SetActive(chipsCount < upgrade.chipsCount);
            _fullProgressBar.gameObject.SetActive(chipsCount >= upgrade.chipsCount);

            Array.ForEach(_chipsProgressTexts, text => {
                text.text = string.Format("{0}/{1}", chipsCount, upgrade.chipsCount);
                // The texts are hidden only when both the count and the requirement are zero.
                text.gameObject.SetActive(chipsCount != 0 || upgrade.chipsCount != 0);
            });
        }
    }
}
