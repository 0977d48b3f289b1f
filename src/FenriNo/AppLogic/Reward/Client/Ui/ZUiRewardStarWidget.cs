/*
 * Shows a star reward's count as formatted text when the text field is assigned.
 */
namespace FenriNo.AppLogic.Reward.Client.Ui
{
    using UnityEngine;
    using UnityEngine.UI;
    using FenriNo.AppLogic.Chest.Common.Reward;
    using FenriNo.Menu.Utils;

    public class ZUiRewardStarWidget : ZUiRewardWidget<ZRewardStarSettings>
    {
        [SerializeField]
        private Text _textCount;

        protected override void DoSetup(ZRewardStarSettings reward, object context = null)
        {
            if (_textCount != null)
            {
                _textCount.text = ZMenuUtils.GetString(reward.count);
            }
        }
    }
}
