/*
 * Popup for a single upgrade, in either an in-progress or a finished state. DoWillShow takes the
 * upgrade id as its context and resolves its settings. If that upgrade's group is still executing,
 * it switches to the id the group is actually running. ApplySettings then fills the texts and
 * spawns the icons. While the popup is visible and the upgrade runs, a coroutine refreshes the
 * time left and the gem cost. The complete button hides the popup and schedules a completion job.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;
using JalriNor.Global;
using JalriNor.Localization;
using JalriNor.Skeleton;
using FenriNo.AppLogic.Upgrade.Common.Settings;
using FenriNo.AppLogic.Upgrade.Common.Settings.Ext;
using FenriNo.AppLogic.Upgrade.Client.Localization;
using FenriNo.AppLogic.Settings.Common;
using FenriNo.Common.Managers;
using FenriNo.Menu.Utils;
using FenriNo.Common.View;

namespace FenriNo.AppLogic.Upgrade.Client.Ui
{
    public class ZUiUpgradePopupController : ZUiBaseWidget
    {
        [Header("Group")]

        [SerializeField]
        private GameObject _upgradeInProgressGroup;
        [SerializeField]
        private GameObject _upgradeFinishedGroup;

        [Space(2f)]
        [Header("Headers")]

        [SerializeField]
        private GameObject _dungeonUpgradeHeader;
        [SerializeField]
        private GameObject _objectsUpgradeHeader;
        [SerializeField]
        private Localize _titleLocalize;

        [Space(2f)]
        [Header("Text")]

        [SerializeField]
        private Text _gemsValueText;
        [SerializeField]
        private Text _timeText;
        [SerializeField]
        private Localize _messageLocalize;
        [SerializeField]
        private Text[] _upgradeNameTexts;
        [SerializeField]
        private Text[] _currentGradeTexts;
        [SerializeField]
        private Text[] _nextGradeTexts;

        [Space(2f)]
        [Header("Icons")]

        [SerializeField]
        private GameObject[] _upgradeIconParents;

        /// <summary>
        /// The id being shown; it can differ from the context id when its group is running another
        /// upgrade.
        /// </summary>
        private string _upgradeId;

        /// <summary>
        /// Set in DoDidShow and cleared in DoWillHide; it ends the update loop once the popup
        /// starts hiding.
        /// </summary>
        private bool _isActive;
        private bool _isExecuting;

        private ZUpgradeSettings _upgradeSettings;

        /// <summary>
        /// Icons spawned by ApplySettings. They are returned to the factory at the start of the
        /// next DoWillShow, using the previous settings' object key.
        /// </summary>
        private List<ZLevelViewController> _upgradableObjectIcons = new List<ZLevelViewController>();

        /// <summary>
        /// The despawn has to run before _upgradeSettings is replaced, because it needs the old
        /// object key. The context must be a string id, or the cast throws.
        /// </summary>
        protected override void DoWillShow(object context)
        {
            if (_upgradableObjectIcons.Count > 0 && _upgradeSettings != null)
            {
                foreach (var icon in _upgradableObjectIcons)
                {
                    ZNewGlob<ZUiUpgradableObjectIconFactory>.instance.Despawn(_upgradeSettings.targetObjectKey, ZUiObjectSize.Medium, icon);
                }

                _upgradableObjectIcons.Clear();
            }

            _upgradeId = (string) context;

            var upgradesTableSettings = ZSettingsManager.instance.GetSettings<ZUpgradeTableSettings>();
            _upgradeSettings = upgradesTableSettings.GetUpgrade(_upgradeId);

            _isExecuting = ZNewGlob<ZUpgradesManager>.instance.IsExecuting(_upgradeSettings.group);
            
            // When the group is running, its executing upgrade replaces the requested one. The
            // completion sound plays only in the finished state.
            if (_isExecuting)
            {
                _upgradeId = ZNewGlob<ZUpgradesManager>.instance.GetExecutingUpgradeId(_upgradeSettings.group);
                _upgradeSettings = upgradesTableSettings.GetUpgrade(_upgradeId);
            }
            else
            {
                ZNewGlob<ZSfxManager>.instance.Play("upgrade_in_completed");
            }
            
            _upgradeInProgressGroup.SetActive(_isExecuting);
            _upgradeFinishedGroup.SetActive(!_isExecuting);
            
            ApplySettings();
        }

        /// <summary>
        /// The refresh coroutine starts only for a running upgrade; a finished popup stays static.
        /// </summary>
        protected override void DoDidShow(object context)
        {
            _isActive = true;

            if (_isExecuting)
            {
                StartCoroutine(CoUpdate());
            }
        }

        protected override void DoWillHide()
        {
            _isActive = false;
        }

        public void OnOkButtonClicked()
        {
            Close();
        }

        public void OnCloseButtonClicked()
        {
            Close();
        }

        /// <summary>
        /// Stops the in-process sound, hides the popup and schedules ZJobUpgradeComplete for the
        /// upgrade id being shown.
        /// </summary>
        public void OnCompleteButtonClicked()
        {
            ZNewGlob<ZSfxManager>.instance.Stop("upgrade_in_process");
            
            ZNewGlob<ZUiManager>.instance.HidePopup(ZUiPopupKey.upgradePopup);
            
            var jobUpgradeComplete = new ZJobUpgradeComplete(_upgradeId);
            jobUpgradeComplete.Schedule();
        }

        /// <summary>
        /// Exactly one header is active for the Dungeon or Objects group, and neither for any other
        /// group. One icon is spawned under each parent, with its value set to the grade. While
        /// running, the current grade shows grade minus one and the next shows the grade: grade 3
        /// shows "2" to "3". When finished, both show the grade.
        /// </summary>
        private void ApplySettings()
        {
            _titleLocalize.Term = _isExecuting ? "upgrade_popup_in_progress_text" : "upgrade_popup_finished_text";
            _messageLocalize.Term = _isExecuting ? "upgrade_popup_already_achieve_text" : "upgrade_popup_congratulations_text";
            
            if (_upgradeSettings != null)
            {
                _objectsUpgradeHeader.SetActive(_upgradeSettings.group == ZUpgradeGroup.Objects);
                _dungeonUpgradeHeader.SetActive(_upgradeSettings.group == ZUpgradeGroup.Dungeon);
                
                for (int i = 0; i < _upgradeNameTexts.Length; i++)
                {
                    var key = ZUpgradeTextKeys.GetUpgradableObjectLocalizationKey(_upgradeSettings.targetObjectKey);
                    _upgradeNameTexts[i].text = ZLocalization.String(key);
                }
            
                for (int i = 0; i < _upgradeIconParents.Length; i++)
                {
                    var icon = ZNewGlob<ZUiUpgradableObjectIconFactory>.instance.Spawn(_upgradeSettings.targetObjectKey, ZUiObjectSize.Medium, Vector3.zero, Quaternion.identity, _upgradeIconParents[i].transform);
                    icon.value = _upgradeSettings.grade;
                    _upgradableObjectIcons.Add(icon);
                }
            
                for (int i = 0; i < _currentGradeTexts.Length; i++)
                {
                    _currentGradeTexts[i].text = _isExecuting ? (_upgradeSettings.grade - 1).ToString("D") : _upgradeSettings.grade.ToString("D");
                }
            
                for (int i = 0; i < _nextGradeTexts.Length; i++)
                {
                    _nextGradeTexts[i].text = _upgradeSettings.grade.ToString("D");
                }   
            }
        }

        private void Close()
        {
            ZNewGlob<ZUiManager>.instance.TryHidePopup(ZUiPopupKey.upgradePopup);
        }

        /// <summary>
        /// Runs four times a second. IsExecuting is refreshed on each pass, so once it turns false
        /// the loop still updates the texts one last time before it exits. The loop also stops when
        /// _isActive is cleared on hide.
        /// </summary>
        private IEnumerator CoUpdate()
        {
            while (_isActive && _isExecuting)
            {
                _isExecuting = ZNewGlob<ZUpgradesManager>.instance.IsExecuting(_upgradeId);
                var upgradeProgress = ZNewGlob<ZUpgradesManager>.instance.GetUpgradeProgress(_upgradeId);
                _timeText.text = ZMenuUtils.GetString(upgradeProgress.leftTime);
                _gemsValueText.text = ZMenuUtils.GetString(upgradeProgress.gemsToComplete);

                yield return new WaitForSeconds(0.25f);
            }
        }
    }
}
