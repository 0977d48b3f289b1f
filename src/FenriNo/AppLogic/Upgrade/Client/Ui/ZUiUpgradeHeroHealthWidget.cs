/*
 * Fills the hero health upgrade card from the room object grade table. It reads the health
 * modifier of the hero's entry at the current grade and, if present, at the next grade.
 */
namespace FenriNo.AppLogic.Upgrade.Client.Ui {
using UnityEngine;
using UnityEngine.UI;

using FenriNo.AppLogic.Dungeon.Common.Settings;
using FenriNo.AppLogic.Settings.Common;
using FenriNo.AppLogic.Upgrade.Common.Settings;
using FenriNo.Common.Settings.Gameplay;
using FenriNo.Menu.Widgets;
using FenriNo.Settings.Hero;

using JalriNor;
using JalriNor.Skeleton;

public class ZUiUpgradeHeroHealthWidget : ZUiUpgradableObjectBaseWidget {
    [Header("Health"), Space(2)]
    [SerializeField]
    private Text _currentValueText;



    public override string objectKey{
        get{ return "hero_health"; }
    }

    protected override void DoApplySettings(ZUpgradeSettings upgrade){
        ZGradeRoomObjectTableSettings settings = ZSettingsManager.instance.GetSettings<ZGradeRoomObjectTableSettings>();

        // Items are matched on this full type name and the grade number. The current grade must
        // have an item holding a health modifier for the lookup below to succeed.
        string type = typeof(ZHeroSettings).FullName;
        ZGradeHealthModifierSettings currentGradeHPModifierSettings = (ZGradeHealthModifierSettings)settings.items.Find(x => x.type == type && x.grade == _currentGrade).modifiers.Find(x => x.GetType() == typeof(ZGradeHealthModifierSettings));
        _currentValueText.text = currentGradeHPModifierSettings.value.ToString("D");

        ZGradeRoomObjectSettings nextGradeSettings = settings.items.Find(x => x.type == type && x.grade == _currentGrade + 1);
        // List.Find returns null when no item has the next grade, which is the top-grade case; the
        // upgrade-to text is then left unchanged.
        if(!(nextGradeSettings is null))
        {
            ZGradeHealthModifierSettings nextGradeHPModifierSettings = (ZGradeHealthModifierSettings)nextGradeSettings.modifiers.Find(x => x.GetType() == typeof(ZGradeHealthModifierSettings));
            _upgradeToText.text = string.Format("{0}", nextGradeHPModifierSettings.value);
        }
    }
}
}
