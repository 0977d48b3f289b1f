/*
 * Fills the orbs generator upgrade card with the upper end of the generated orb range for the
 * current grade and, when a next grade exists, for that grade.
 */
namespace FenriNo.AppLogic.Upgrade.Client.Ui {

using UnityEngine;
using UnityEngine.UI;

using FenriNo.AppLogic.Dungeon.Common.Settings;
using FenriNo.AppLogic.Settings.Common;
using FenriNo.AppLogic.Upgrade.Common.Settings;
using FenriNo.Menu.Widgets;

using JalriNor;
using JalriNor.Skeleton;

public class ZUiUpgradeOrbsGeneratorWidget : ZUiUpgradableObjectBaseWidget {
    [Header("Orbs generator"), Space(2)]
    [SerializeField]
    private Text _currentValueText;



    public override string objectKey{
        get{ return "orb_generator"; }
    }

    protected override void DoApplySettings(ZUpgradeSettings upgrade){
        ZOrbsGeneratorTableSettings settings = ZSettingsManager.instance.GetSettings<ZOrbsGeneratorTableSettings>();
        ZOrbsGeneratorSettings currentGradeSettings = settings.grades[_currentGrade];
        // Only valuesRange.max is shown; the lower bound does not appear on the card.
        _currentValueText.text = currentGradeSettings.valuesRange.max.ToString("D");
        // The top grade has no next entry, so the upgrade-to text is left unchanged.
        if(settings.grades.ContainsKey(_currentGrade + 1)){
            ZOrbsGeneratorSettings nextGradeSettings = settings.grades[_currentGrade + 1];
            _upgradeToText.text = string.Format("{0}", nextGradeSettings.valuesRange.max);
        }
    }
}
}
