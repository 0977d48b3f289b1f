/*
 * Runs the upgrade info popup. When shown with an upgrade's settings, it fills the title, grade,
 * chip progress, the description widget for the upgrade group, an ability icon, the current and
 * next values, the price and the duration. The settings are kept in a field so the start button
 * can schedule a ZJobUpgradeStart for that upgrade and then hide the popup. Current and next
 * values come from a table of per-key formatters keyed by the upgrade's target object key.
 */
namespace FenriNo.AppLogic.Upgrade.Client.Ui {

using System;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;
using UnityEngine.UI;

using FenriNo.AppLogic.Dungeon.Common.Settings;
using FenriNo.AppLogic.Settings.Common;
using FenriNo.AppLogic.Upgrade.Client.Localization;
using FenriNo.AppLogic.Upgrade.Common.Settings;
using FenriNo.AppLogic.Upgrade.Common.Settings.Ext;
using FenriNo.Common.Settings.Gameplay;
using FenriNo.Menu.Utils;
using FenriNo.Settings.Dungeon;
using FenriNo.Settings.Gameplay.Dungeon;

using JalriNor;
using JalriNor.Global;
using JalriNor.Localization;
using JalriNor.Skeleton;

public class ZUiUpgradeInfoPopupController : ZUiBaseWidget {
    [SerializeField]
    private Text _titleText;
    [SerializeField]
    private ZButton _closeButton;



    [Space, Header("Current grade"), SerializeField]
    private Text _gradeNameText;
    [SerializeField]
    private Text _gradeValueText;
    [SerializeField]
    private ZUiUpgradeChipProgressWidget _chipProgressWidget;


    [Space, Header("Description group"), SerializeField]
    private ZUiUpgradeDescriptionWidget[] _descriptionWidgets;


    [Space, Header("Ability group"), SerializeField]
    private Text _upgradeMessageText;
    [SerializeField]
    private GameObject _abilityIconParent;
    [SerializeField]
    private Text _abilityNameText;
    [SerializeField]
    private Text _currentValueText;
    [SerializeField]
    private Text _nextValueText;


    [Space, Header("Start button"), SerializeField]
    private ZButton _startButton;
    [SerializeField]
    private Text _priceText;
    [SerializeField]
    private Text _durationText;



    /// <summary>
    /// Keys are upgrade target object keys, and each entry formats the value shown for a given
    /// grade. A key missing here makes the dictionary indexer in ApplySettings throw
    /// KeyNotFoundException. Monster entries show their damage modifier; the others read their own
    /// settings tables.
    /// </summary>
    private readonly Dictionary<string, Func<int, string>> _getGradeStringMethods = new Dictionary<string, Func<int, string>>(){
        {"ork", GetUpgradeValueForRoomObject<ZMonsterOrkSettings>},
        {"slime",GetUpgradeValueForRoomObject<ZMonsterSlimeSettings>},
        {"vader", GetUpgradeValueForRoomObject<ZMonsterVaderSettings>},
        {"octopus",GetUpgradeValueForRoomObject<ZMonsterOctopusSettings>},
        {"poison_slime",GetUpgradeValueForRoomObject<ZMonsterPoisonSlimeSettings>},
        {"gold_mine",(grade) => ZSettingsManager.instance.GetSettings<ZGoldGeneratorTableSettings>().grades[grade].value.ToString("D")},
        {"hero_health",(grade) => ((ZGradeHealthModifierSettings)ZSettingsManager.instance.GetSettings<ZGradeRoomObjectTableSettings>().items.Find(x => x.type == "FenriNo.Settings.Hero.ZHeroSettings" && x.grade == grade).modifiers.Find(x => x.GetType() == typeof(ZGradeHealthModifierSettings))).value.ToString("D")},
        {"steal_chance",(grade) => ZMenuUtils.GetProbabilityString(ZSettingsManager.instance.GetSettings<ZBaseOrbProbabilitySettings>().grades[grade])},
        {"steal_bonus",(grade) => ZSettingsManager.instance.GetSettings<ZOrbBoosterSettings>().grades[grade].ToString("D")},
        {"orb_generator",(grade) => ZSettingsManager.instance.GetSettings<ZOrbsGeneratorTableSettings>().grades[grade].valuesRange.max.ToString("D")}
    };

    public ZButton closeButton{
        get{ return _closeButton; }
    }

    public ZButton startButton{
        get{ return _startButton; }
    }


    /// <summary>
    /// Holds the icon spawned by ApplySettings so it can be returned to the factory before the next
    /// one is spawned.
    /// </summary>
    private GameObject _abilityIcon;

    private ZUpgradeSettings _settings;

    protected override void DoWillShow(object context){
        ZUpgradeSettings settings = context as ZUpgradeSettings;
        // A context that is not a ZUpgradeSettings leaves the popup showing whatever it showed
        // before.
        if(settings is object){
            ApplySettings(settings);
        }
    }



    public void OnCloseButtonClicked(){
        ZUiManager.instance.TryHidePopup("upgrade_info_popup", null);
    }

    public void OnStartButtonClicked(){
        // Uses the settings from the last ApplySettings, so the popup must have been shown with
        // settings before this is clicked.
        var job = new ZJobUpgradeStart(_settings.id, _settings.group);
        job.Schedule();
        OnCloseButtonClicked();
    }



    private void ApplySettings(ZUpgradeSettings settings){
        // The old icon is despawned before _settings is replaced, because its ability name comes
        // from the previous settings' key.
        if(_abilityIcon){
            ZUiUpgradeAbilityIconFactory.instance.Despawn(_settings.targetObjectKey.GetAbilityName(), _abilityIcon);
            _abilityIcon = null;
        }

        _settings = settings;

        _titleText.text = ZUpgradeTextKeys.GetUpgradableObjectName(_settings.targetObjectKey);

        ZChipProgress chipProgress = ZUpgradesManager.instance.GetUpgradeChipProgress(settings.targetObjectKey);
        _chipProgressWidget.ApplySettings(settings, chipProgress.availableChips);

        _gradeNameText.text = ZLocalization.String("upgrade_popup_grade_name_text");
        // The shown grade is settings.grade minus one. For grade 3, the popup shows 2 here, 3 in
        // the question text, and the values of grades 2 and 3 below.
        _gradeValueText.text = (settings.grade - 1).ToString();


        Array.ForEach(_descriptionWidgets, widget => widget.gameObject.SetActive(false));
        // Only the first description widget whose target group equals this upgrade's group is
        // shown; if none match, all stay hidden.
        var descriptionWidget = _descriptionWidgets.FirstOrDefault((x) => x.targetGroup == _settings.group);
        if(descriptionWidget != null){
            descriptionWidget.Setup(_settings.targetObjectKey);
            descriptionWidget.gameObject.SetActive(true);
        }

        _upgradeMessageText.text = string.Format(ZLocalization.String("upgrade_popup_question_text"), _settings.grade.ToString());

        _abilityIcon = ZUiUpgradeAbilityIconFactory.instance.Spawn(_settings.targetObjectKey.GetAbilityName(), Vector3.zero, Quaternion.identity, _abilityIconParent.transform);

        _abilityNameText.text = ZUpgradeTextKeys.GetUpgradeAbilityName(_settings.targetObjectKey.GetAbilityName());

        _currentValueText.text = _getGradeStringMethods[_settings.targetObjectKey](_settings.grade - 1);
        _nextValueText.text = _getGradeStringMethods[_settings.targetObjectKey](_settings.grade);

        _priceText.text = _settings.goldToStart.GetString();
        _durationText.text = _settings.duration.GetFormatedString(0);
    }

    /// <summary>
    /// Finds the room object table item for type T at the given grade and formats its damage
    /// modifier. Both the item and the modifier must exist.
    /// </summary>
    private static string GetUpgradeValueForRoomObject<T>(int grade){
        ZGradeDamageModifierSettings damageModifierSettings = (ZGradeDamageModifierSettings)ZSettingsManager.instance.GetSettings<ZGradeRoomObjectTableSettings>().items.Find(x => x.type == typeof(T).FullName && x.grade == grade).modifiers.Find(x => x.GetType() == typeof(ZGradeDamageModifierSettings));

        return string.Format("{0}", damageModifierSettings.value);
    }
}

}
