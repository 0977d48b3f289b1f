/*
 * Fills the gold mine upgrade card with the generator value of the current grade and, when the
 * table has a next grade, the value it would upgrade to.
 */
namespace FenriNo.AppLogic.Upgrade.Client.Ui {

using UnityEngine;
using UnityEngine.UI;

using FenriNo.AppLogic.Dungeon.Common.Settings;
using FenriNo.AppLogic.Settings.Common;
using FenriNo.AppLogic.Upgrade.Common.Settings;
using FenriNo.Menu.Widgets;
using FenriNo.Settings.Hero;

using JalriNor;
using JalriNor.Skeleton;

public class ZUiUpgradeGoldGeneratorWidget : ZUiUpgradableObjectBaseWidget {
    [Header("Gold generator"), Space(2)]
    [SerializeField]
    private Text _currentValueText;



    public override string objectKey{
        get{ return "gold_mine"; }
    }

    protected override void DoApplySettings(ZUpgradeSettings upgrade){
        ZGoldGeneratorTableSettings settings = ZSettingsManager.instance.GetSettings<ZGoldGeneratorTableSettings>();
        ZGoldGeneratorSettings currentGradeSettings = settings.grades[_currentGrade];
        _currentValueText.text = currentGradeSettings.value.ToString("D");
        // At the top grade there is no next entry, so the upgrade-to text is left as it was.
        if(settings.grades.ContainsKey(_currentGrade + 1)){
            ZGoldGeneratorSettings nextGradeSettings = settings.grades[_currentGrade + 1];
            _upgradeToText.text = string.Format("{0:D}", nextGradeSettings.value);
        }
    }
}
}
