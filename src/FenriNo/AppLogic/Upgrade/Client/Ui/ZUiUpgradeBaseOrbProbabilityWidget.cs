/*
 * Upgrade panel for the "steal_chance" object that shows the current base orb probability and the
 * value the next grade would give.
 */
using UnityEngine;
using UnityEngine.UI;
using JalriNor;
using FenriNo.AppLogic.Dungeon.Common.Settings;
using FenriNo.AppLogic.Settings.Common;
using FenriNo.Menu.Utils;
using FenriNo.AppLogic.Upgrade.Common.Settings;

namespace FenriNo.AppLogic.Upgrade.Client.Ui {
    public class ZUiUpgradeBaseOrbProbabilityWidget : ZUiUpgradableObjectBaseWidget {

        [Header("Base orb probability")]
        [Space(2)]
        [SerializeField]
        private Text _currentValueText;

        public override string objectKey { get { return "steal_chance"; } }

        protected override void DoApplySettings(ZUpgradeSettings upgrade) {
            ZBaseOrbProbabilitySettings settings = ZSettingsManager.instance.GetSettings<ZBaseOrbProbabilitySettings>();
            // The indexer requires the current grade to be a key in grades; it is not checked as
            // the next grade is.
            float currentProbability = settings.grades[_currentGrade];
            _currentValueText.text = ZMenuUtils.GetProbabilityString(currentProbability);

            // At the last grade there is no next entry, so _upgradeToText keeps whatever text it
            // had before.
            if (settings.grades.ContainsKey(_currentGrade + 1)) {
                float nextProbability = settings.grades[_currentGrade + 1];
                _upgradeToText.text = ZMenuUtils.GetProbabilityString(nextProbability);
            }
        }
    }

}
