/*
 * Unity UI cell that shows one reward from an opened chest together with its count. Setup writes
 * the count label and returns any previous reward widget to the shared reward factory. It then
 * spawns a fresh widget under the icon parent, configures it and starts its show animation on a
 * separate coroutine.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using FenriNo.AppLogic.Reward.Client.Ui;
using FenriNo.AppLogic.Reward.Common.Settings;
using FenriNo.Menu.Widgets;
using JalriNor.Logic.Actions;
using JalriNor.Skeleton;

namespace FenriNo.AppLogic.Chest.Client.Ui
{
    public class ZUiChestOpenRewardGridWidget : ZUiInteractableWidget
    {
        [SerializeField] private Text _textRewardCount;
        [SerializeField] private GameObject _iconParent;

        private ZUiRewardWidget _rewardWidget;

        [Space]
        [Header("Actions")]
        [SerializeField] private ZAspectAction _aspectAction;

        public IEnumerator Setup(ZRewardBaseSettings reward, int count)
        {
            // A count of 1 or less shows no label, and a count of 3 shows "x3".
            _textRewardCount.text = count > 1
                ? string.Format("x{0}", count)
                : string.Empty;

            // Despawning first lets the same cell be set up again for another reward without
            // leaving the old widget under the icon parent.
            if (_rewardWidget != null)
            {
                ZNewGlob<ZUiRewardFactory>.instance.Despawn(_rewardWidget, ZUiObjectSize.Medium);
                _rewardWidget = null;
            }

            _rewardWidget = ZNewGlob<ZUiRewardFactory>.instance.Spawn(
                reward,
                ZUiObjectSize.Medium,
                Vector3.zero,
                Quaternion.identity,
                _iconParent.transform);

            _rewardWidget.Setup(reward);


            // Running CoShow on its own coroutine lets Setup finish after one frame instead of
            // waiting for the show animation.
            StartCoroutine(CoShow());

            yield return null;
        }

        private IEnumerator CoShow()
        {
            yield return _rewardWidget.Show(_aspectAction);
        }

    }
}
