/*
 * Drives the upgrade panel for one upgradable object, which subclasses identify through objectKey.
 * On showing, it reads the current grade, finds the settings row for the next grade and switches
 * between the start, complete and no-upgrades layouts. While the panel is visible, it listens on
 * the "appLogic" event bus and polls every half second, which keeps the timer, the gem price, the
 * glow and the looping sound up to date. Handlers and polling start in DoDidShow and stop in
 * DoWillHide, so they run only between those two calls.
 */
using System.Collections;
using System.Collections.Generic;
using FenriNo.AppLogic.Upgrade.Common.Settings;
using FenriNo.AppLogic.Upgrade.Common.Settings.Ext;
using FenriNo.AppLogic.Upgrade.Common.Profile;
using FenriNo.Menu.Widgets;
using FenriNo.Menu.Utils;
using UnityEngine;
using UnityEngine.UI;
using JalriNor;
using JalriNor.Global;
using JalriNor.Skeleton;
using FenriNo.Common.Messaging;
using FenriNo.AppLogic.Settings.Common;
using FenriNo.AppLogic.Consumables.Client;
using FenriNo.Skeleton.Events;
using FenriNo.AppLogic.Consumables.Common.Profile;
using JalriNor.Localization;
using FenriNo.Skeleton.Messages;
using FenriNo.Common.Managers;

namespace FenriNo.AppLogic.Upgrade.Client.Ui {
    public abstract class ZUiUpgradableObjectBaseWidget : ZUiInteractableWidget,
        ZIEventHandler<ZProfileEventUpgradeStarted>, ZIEventHandler<ZProfileEventUpgradeCompleted>, ZIEventHandler<ZProfileEventChipsChanged> {

        /// <summary>
        /// One static slot shared by every instance, which lets the editor context menus copy
        /// references from one component and paste them into another.
        /// </summary>
        private static ZUiUpgradableObjectBaseWidget _copiedObject;
        [Header("Upgrades")]
        [Space(2)]
        [SerializeField]
        private GameObject _progressGroup;
        [SerializeField]
        private GameObject _noUpgradesContent;

        [Header("Chips")]
        [Space(2)]
        [SerializeField]
        private ZUiUpgradeChipProgressWidget _chipProgressWidget;
        [SerializeField]
        private Text _nextGradeText;

        [Header("Start upgrade")]
        [Space(2)]
        [SerializeField]
        private GameObject _startUpgradeContent;
        [SerializeField]
        private ZButton _startUpgradeButton;
        [SerializeField]
        protected Text _upgradeToText;
        [SerializeField]
        private Text _durationText;
        [SerializeField]
        private Text _priceText;
        [SerializeField]
        private GameObject _goParticleUpgradeGlow;

        [Header("Complete upgrade")]
        [Space(2)]
        [SerializeField]
        private GameObject _completeUpgradeContent;
        [SerializeField]
        private ZButton _completeUpgradeButton;
        [SerializeField]
        private Text _timeText;
        [SerializeField]
        private Text _gemsText;

        /// <summary>
        /// Keeps the CoUpdate loop running; it is set after the handlers are registered and cleared
        /// in DoWillHide.
        /// </summary>
        private bool _isActive;
        /// <summary>
        /// The grade already reached; _upgrade holds the settings row for the grade after it, or
        /// null when no further upgrade exists.
        /// </summary>
        protected int _currentGrade;

        protected ZUpgradeSettings _upgrade;

        public abstract string objectKey { get; }

        public ZButton startUpgradeButton { get { return _startUpgradeButton; } }

        public ZButton completeUpgradeButton { get { return _completeUpgradeButton; } }

        /// <summary>
        /// Looks one grade ahead, so with current grade 3 it fetches the grade 4 row; GetUpgrade
        /// returns null and 0 chips when that row is missing.
        /// </summary>
        protected override void DoWillShow(object context) {
            int currentGrade = ZNewGlob<ZUpgradesManager>.instance.GetCurrentGrade(objectKey);
            ZUpgradeSettings upgrade;
            int chipsCount;
            GetUpgrade(currentGrade + 1, out upgrade, out chipsCount);
            ApplySettings(upgrade, currentGrade, chipsCount);
        }

        /// <summary>
        /// Handlers are registered only while the panel is visible, so events that arrive while it
        /// is hidden never reach this widget.
        /// </summary>
        protected override void DoDidShow(object context) {
            ZEventBus.GetBus("appLogic").RegisterHandler<ZProfileEventUpgradeStarted>(this);
            ZEventBus.GetBus("appLogic").RegisterHandler<ZProfileEventUpgradeCompleted>(this);
            ZEventBus.GetBus("appLogic").RegisterHandler<ZProfileEventChipsChanged>(this);
            _isActive = true;
            StartCoroutine(CoUpdate());
        }

        /// <summary>
        /// StopAllCoroutines also ends any CoCompleteUpgrade that is still waiting for its job, so
        /// the complete button may stay non-interactable until ApplySettings runs again.
        /// </summary>
        protected override void DoWillHide() {
            ZEventBus.GetBus("appLogic").UnRegisterHandler<ZProfileEventUpgradeStarted>(this);
            ZEventBus.GetBus("appLogic").UnRegisterHandler<ZProfileEventUpgradeCompleted>(this);
            ZEventBus.GetBus("appLogic").UnRegisterHandler<ZProfileEventChipsChanged>(this);
            ZNewGlob<ZSfxManager>.instance.Stop("upgrade_in_process", 0f);
            _isActive = false;
            StopAllCoroutines();
        }

        protected override void DoSetInteraction(bool value) {
            _startUpgradeButton.interactable = value;
            _completeUpgradeButton.interactable = value;
        }

        public void OnUpgradeClick() {
            // Passes the current next-grade row as the popup context, which is null when no
            // upgrade exists.
            ZNewGlob<ZUiManager>.instance.ShowPopup("upgrade_info_popup", _upgrade);
        }

        public void OnCompleteClick() {
            StartCoroutine(CoCompleteUpgrade());
        }

        /// <summary>
        /// Decides the layout from IsExecuting: an upgrade in progress shows the complete controls,
        /// otherwise the start controls are shown; a null upgrade hides both and shows the
        /// no-upgrades content.
        /// </summary>
        public void ApplySettings(ZUpgradeSettings upgrade, int grade, int chipsCount) {
            _upgrade = upgrade;
            _currentGrade = grade;
            // Always shows grade + 1, even when no further upgrade exists; "D" formats the number
            // as plain digits.
            _nextGradeText.text = (grade + 1).ToString("D");
            if (_upgrade != null) {
                _chipProgressWidget.ApplySettings(upgrade, chipsCount);

                bool isActive = ZNewGlob<ZUpgradesManager>.instance.IsExecuting(_upgrade.id);
                _completeUpgradeButton.gameObject.SetActive(isActive);
                _completeUpgradeButton.interactable = isActive;
                _completeUpgradeContent.SetActive(isActive);
                _startUpgradeContent.SetActive(!isActive);
                _startUpgradeButton.gameObject.SetActive(!isActive);

                _durationText.text = ZMenuUtils.GetFormatedString(_upgrade.duration);
                _priceText.text = ZMenuUtils.GetString(_upgrade.goldToStart);

                // Fills the timer and gem texts immediately, so they are correct before CoUpdate's
                // first tick.
                if (isActive) {
                    UpdateUpgradeProgress();
                }
            } else {
                _noUpgradesContent.SetActive(true);

                _completeUpgradeContent.SetActive(false);
                _completeUpgradeButton.gameObject.SetActive(false);
                _completeUpgradeButton.interactable = false;
                _startUpgradeContent.SetActive(false);
                _startUpgradeButton.gameObject.SetActive(false);
                _progressGroup.SetActive(false);
            }

            // Runs in both branches, so overrides must handle a null upgrade.
            DoApplySettings(upgrade);
        }

        /// <summary>
        /// Ignores events for other upgrades; the timer shows the full duration from the event
        /// until the next poll replaces it with the time left.
        /// </summary>
        public void Handle(ZProfileEventUpgradeStarted message) {
            if (_upgrade != null && message.upgradeId == _upgrade.id) {
                _timeText.text = ZMenuUtils.GetString(message.duration);
                // A gem cost of zero or below is shown as the localized free label.
                _gemsText.text = message.gemsToComplete > 0 ? ZMenuUtils.GetString(message.gemsToComplete) : ZLocalization.String("free_cost");

                _completeUpgradeContent.SetActive(true);
                _completeUpgradeButton.gameObject.SetActive(true);
                _completeUpgradeButton.interactable = true;
                _startUpgradeContent.SetActive(false);
                _startUpgradeButton.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// The event carries the new grade, so the panel moves to the row after it, exactly as
        /// DoWillShow does.
        /// </summary>
        public void Handle(ZProfileEventUpgradeCompleted message) {
            if (_upgrade != null && message.upgradeId == _upgrade.id) {
                int grade = message.grade;
                ZUpgradeSettings upgrade;
                int chipsCount;
                GetUpgrade(grade + 1, out upgrade, out chipsCount);
                ApplySettings(upgrade, grade, chipsCount);
            }
        }

        /// <summary>
        /// Matches on the target object key, not the upgrade id, and uses the new chip total
        /// directly as the count.
        /// </summary>
        public void Handle(ZProfileEventChipsChanged message) {
            if (_upgrade != null && message.targetObjectType == _upgrade.targetObjectKey) {
                _chipProgressWidget.ApplySettings(_upgrade, message.newValue);
            }
        }

        /// <summary>
        /// Copies the table's rows for this key into a list; Find returns the first row with the
        /// requested grade, or null, in which case chipsCount is 0.
        /// </summary>
        protected void GetUpgrade(int grade, out ZUpgradeSettings upgrade, out int chipsCount) {
            List<ZUpgradeSettings> upgrades = new List<ZUpgradeSettings>(ZSettingsManager.instance.GetSettings<ZUpgradeTableSettings>().GetUpgradesByObjectKey(objectKey));
            upgrade = upgrades.Find(x => x.grade == grade);
            chipsCount = upgrade != null ? ZNewGlob<ZConsumablesManager>.instance.GetChipsCount(upgrade.targetObjectKey) : 0;
        }

        protected virtual void DoApplySettings(ZUpgradeSettings upgrade) { }

        /// <summary>
        /// The button stays disabled while the complete job runs, which blocks a second request,
        /// and is enabled again once the job finishes.
        /// </summary>
        private IEnumerator CoCompleteUpgrade() {
            ZNewGlob<ZSfxManager>.instance.Stop("upgrade_in_process", 0f);
            _completeUpgradeButton.interactable = false;
            ZJobUpgradeComplete job = new ZJobUpgradeComplete(_upgrade.id);
            yield return this.ScheduleAndWaitJob(job, null, null);
            _completeUpgradeButton.interactable = true;
        }

        /// <summary>
        /// Polls every 0.5 seconds while _isActive; the glow follows IsExecuting on every tick.
        /// </summary>
        private IEnumerator CoUpdate() {
            bool isSfxStarted = false;

            while (_isActive) {
                bool isActive = _upgrade != null && ZNewGlob<ZUpgradesManager>.instance.IsExecuting(_upgrade.id);
                _goParticleUpgradeGlow.SetActive(isActive);

                if (isActive) {

                    // The looped sound is started at most once per coroutine run; DoWillHide and
                    // CoCompleteUpgrade stop it.
                    if (!isSfxStarted) {
                        isSfxStarted = true;
                        ZNewGlob<ZSfxManager>.instance.Play("upgrade_in_process", true, 1f, 0f, 0f);
                    }
                   
                    
                    UpdateUpgradeProgress();
                }
                yield return new WaitForSeconds(0.5f);
            }
        }

        private void UpdateUpgradeProgress() {
            // With no upgrade the empty progress value is used, so the texts still get valid
            // values.
            ZUpgradesManager.ZUpgradeProgress progress = _upgrade != null ? ZNewGlob<ZUpgradesManager>.instance.GetUpgradeProgress(_upgrade.id) : ZUpgradesManager.ZUpgradeProgress.empty;
            _timeText.text = ZMenuUtils.GetString(progress.leftTime);
            _gemsText.text = progress.gemsToComplete > 0 ? ZMenuUtils.GetString(progress.gemsToComplete) : ZLocalization.String("free_cost");
        }

        /// <summary>
        /// Editor-only helper: it remembers this component as the source for a later paste.
        /// </summary>
        [ContextMenu("Copy upgrade component values")]
        private void CopyComponentValues() {
            _copiedObject = this;
        }

        /// <summary>
        /// Copies every serialized reference from the remembered component, then clears the slot,
        /// so each copy can be pasted only once.
        /// </summary>
        [ContextMenu("Paste upgrade component values")]
        private void PasteComponentValues() {
            if (_copiedObject != null) {
                _progressGroup = _copiedObject._progressGroup;
                _noUpgradesContent = _copiedObject._noUpgradesContent;
                _chipProgressWidget = _copiedObject._chipProgressWidget;
                _nextGradeText = _copiedObject._nextGradeText;
                _startUpgradeContent = _copiedObject._startUpgradeContent;
                _startUpgradeButton = _copiedObject.startUpgradeButton;
                _upgradeToText = _copiedObject._upgradeToText;
                _durationText = _copiedObject._durationText;
                _priceText = _copiedObject._priceText;
                _goParticleUpgradeGlow = _copiedObject._goParticleUpgradeGlow;
                _completeUpgradeContent = _copiedObject._completeUpgradeContent;
                _completeUpgradeButton = _copiedObject._completeUpgradeButton;
                _timeText = _copiedObject._timeText;
                _gemsText = _copiedObject._gemsText;
                _copiedObject = null;
            }
        }
    }
}
