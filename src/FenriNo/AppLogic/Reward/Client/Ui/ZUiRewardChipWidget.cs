/*
 * Shows a chip reward. It spawns a pooled chip widget under a parent object and fills in the count
 * and current grade texts. It then drives a progress bar toward the next grade. The context may
 * hold how many of the player's chips are newly granted. Setup shows the bar without those chips,
 * and the show animation later moves it to the total including the reward's count.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

using JalriNor;
using JalriNor.Logic.Actions;

using FenriNo.AppLogic.Upgrade.Common.Settings;
using FenriNo.AppLogic.Upgrade.Common.Reward;
using FenriNo.AppLogic.Upgrade.Client;
using FenriNo.AppLogic.Upgrade.Client.Ui;
using FenriNo.Menu.Utils;

namespace FenriNo.AppLogic.Reward.Client.Ui
{
    public class ZUiRewardChipWidget : ZUiRewardWidget<ZRewardChipSettings>
    {
        [SerializeField]
        private Text _textCount;

        [SerializeField]
        private ZUiUpgradeChipProgressWidget _chipProgressWidget;

        [SerializeField]
        private Text _nextGradeText;

        [SerializeField]
        private GameObject _chipWidgetParent;

        private ZUiUpgradeChipWidget _chipWidget;
        private ZUpgradeSettings _upgradeSettings;
        private int _chipsToShow;

        protected override void DoSetup(ZRewardChipSettings reward, object context = null)
        {
            // The spawned chip widget is kept across repeated setups and is returned to the
            // factory only in DoCleanup.
            if (_chipWidget == null)
            {
                _chipWidget = ZUiUpgradeChipWidgetFactory.instance.Spawn(_size, Vector3.zero, Quaternion.identity, _chipWidgetParent.transform);
            }

            _chipWidget.Init(reward.upgradeChip);
            _chipWidget.isVisible = true;

            if (_textCount != null)
            {
                _textCount.text = ZMenuUtils.GetString(reward.count);
            }

            string targetObjectKey = reward.upgradeChip.upgradableObjectKey;
            int currentGrade = ZUpgradesManager.instance.GetCurrentGrade(targetObjectKey);
            if (_nextGradeText != null)
            {
                _nextGradeText.text = currentGrade.ToString();
            }

            if (_chipProgressWidget != null)
            {
                _chipsToShow = 0;
                // Any non-int context leaves _chipsToShow at zero, so the bar starts from the full
                // available count.
                if (context != null && context is int)
                {
                    _chipsToShow = (int)context;
                }

                // Looks up the settings for the grade after the current one. List.Find returns
                // null if no such grade exists, and that null goes straight to the progress
                // widget.
                _upgradeSettings = ZUpgradesManager.instance.upgradesTable.items.Find(x => x.targetObjectKey == targetObjectKey && x.grade == currentGrade + 1);
                // Example: 10 available chips with a context of 5 gives a starting bar of 5. The
                // clamp keeps a context larger than the available count from producing a negative
                // bar.
                int startCount = ZUpgradesManager.instance.GetUpgradeChipProgress(targetObjectKey).availableChips - _chipsToShow;
                startCount = Mathf.Clamp(startCount, 0, int.MaxValue);
                _chipProgressWidget.ApplySettings(_upgradeSettings, startCount);
            }
        }

        /// <summary>
        /// Despawns with the same size used in DoSetup and clears the field, so the next setup
        /// spawns a fresh widget.
        /// </summary>
        protected override void DoCleanup()
        {
            if (_chipWidget != null)
            {
                ZUiUpgradeChipWidgetFactory.instance.Despawn(_size, _chipWidget.gameObject);
                _chipWidget = null;
            }
        }

        protected override IEnumerator DoShow(ZAspectAction aspectAction)
        {
            yield return CoShow(aspectAction);
        }

        private IEnumerator CoShow(ZAspectAction aspectAction)
        {
            ZAction playingAction = null;
            if (_showAction != null)
            {
                // The show action is only started here, so it runs while the chip widget's own
                // show plays, and it is awaited afterward.
                playingAction = aspectAction.PlayAction(_showAction, new object[] { ZActionKey.target, _content });
            }

            yield return _chipWidget.Show(aspectAction);

            if (playingAction != null)
            {
                yield return aspectAction.WaitAction(playingAction);
            }

            if (_chipProgressWidget != null)
            {
                // Example: 10 available, 5 to show and a reward count of 5 give 10 − 5 + 5 = 10.
                // The bar moves from the setup value of 5 to 10 only after both animations end.
                int startCount = ZUpgradesManager.instance.GetUpgradeChipProgress(_reward.upgradeChip.upgradableObjectKey).availableChips - _chipsToShow;
                startCount += _reward.count;
                startCount = Mathf.Clamp(startCount, 0, int.MaxValue);
                _chipProgressWidget.ApplySettings(_upgradeSettings, startCount);
            }
        }
    }
}
