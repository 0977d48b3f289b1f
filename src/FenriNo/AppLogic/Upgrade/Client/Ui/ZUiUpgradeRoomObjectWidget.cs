/*
 * Fills an upgrade card for one room object type chosen in the inspector. The grade widget shows
 * the current grade's settings. When a next grade exists, the from and to texts show the damage
 * modifier of the current and next grade. The object key is derived from the type string through
 * ZRoomObjectTypes.
 */
namespace FenriNo.AppLogic.Upgrade.Client.Ui {
using UnityEngine;
using UnityEngine.UI;

using FenriNo.AppLogic.Settings.Common;
using FenriNo.AppLogic.Upgrade.Common.Settings;
using FenriNo.Common.Settings.Gameplay;
using FenriNo.Menu.Widgets;
using FenriNo.Settings.Gameplay.Dungeon;

using JalriNor;
using JalriNor.Skeleton;

public class ZUiUpgradeRoomObjectWidget : ZUiUpgradableObjectBaseWidget {
    [Header("Room object"), Space(2), ZAttStringEnum(typeof(ZRoomObjectTypes))]
    [SerializeField]
    private string _type;
    [SerializeField]
    protected Text _upgradeFromText;
    [SerializeField]
    private ZUiGradeRoomObjectWidget _currentGradeWidget;



    public string type{
        get{ return _type; }
    }

    public override string objectKey{
        get{ return ZRoomObjectTypes.GetKeyByType(type); }
    }

    protected override void DoApplySettings(ZUpgradeSettings upgrade){
        ZGradeRoomObjectTableSettings settings = ZSettingsManager.instance.GetSettings<ZGradeRoomObjectTableSettings>();

        // Items are matched on both the type string and the grade; List.Find yields null when
        // there is no match.
        ZGradeRoomObjectSettings currentGradeSettings = settings.items.Find(x => x.type == type && x.grade == _currentGrade);
        _currentGradeWidget.ApplySettings(currentGradeSettings);

        ZGradeRoomObjectSettings nextGradeSettings = settings.items.Find(x => x.type == type && x.grade == _currentGrade + 1);
        // Damage modifiers are only read when a next grade exists, so at the top grade both the
        // from and to texts keep their previous content.
        if(!(nextGradeSettings is null))
        {
            ZGradeDamageModifierSettings currentGradeDamageModifier = (ZGradeDamageModifierSettings)currentGradeSettings.modifiers.Find(x => x.GetType() == typeof(ZGradeDamageModifierSettings));
            ZGradeDamageModifierSettings nextGradelDamageModifierSettings = (ZGradeDamageModifierSettings)nextGradeSettings.modifiers.Find(x => x.GetType() == typeof(ZGradeDamageModifierSettings));
            _upgradeToText.text = string.Format("{0}", nextGradelDamageModifierSettings.value);
            _upgradeFromText.text = string.Format("{0}", currentGradeDamageModifier.value);
        }
    }
}
}
