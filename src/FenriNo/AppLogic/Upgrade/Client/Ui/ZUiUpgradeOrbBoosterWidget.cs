/*
 * Fills the orb booster upgrade card with the booster amount of the current grade and, when the
 * table has a next grade, the amount after upgrading.
 */
namespace FenriNo.AppLogic.Upgrade.Client.Ui {

using UnityEngine;
using UnityEngine.UI;

using FenriNo.AppLogic.Dungeon.Common.Settings;
using FenriNo.AppLogic.Settings.Common;
using FenriNo.AppLogic.Upgrade.Common.Settings;
using FenriNo.Menu.Widgets;
using FenriNo.Settings.Gameplay.Dungeon;

using JalriNor;
using JalriNor.Skeleton;

public class ZUiUpgradeOrbBoosterWidget : ZUiUpgradableObjectBaseWidget {
    [Header("Orb booster"), Space(2)]
    [SerializeField]
    private Text _currentValueText;



    public override string objectKey{
        get{ return "steal_bonus"; }
    }

    protected override void DoApplySettings(ZUpgradeSettings upgrade){
        ZOrbBoosterSettings settings = ZSettingsManager.instance.GetSettings<ZOrbBoosterSettings>();
        // Grades here map grade numbers to plain ints, so the value is formatted directly.
        int currentGradeSettings = settings.grades[_currentGrade];
        _currentValueText.text = currentGradeSettings.ToString("D");
        // Without a next grade entry, the upgrade-to text keeps its previous content.
        if(settings.grades.ContainsKey(_currentGrade + 1)){
            int nextGradeSettings = settings.grades[_currentGrade + 1];
            _upgradeToText.text = string.Format("{0:D}", nextGradeSettings);
        }
    }
}
}
