/*
 * Shows a key reward's count as formatted text when the text field is assigned.
 */
namespace FenriNo.AppLogic.Reward.Client.Ui
{
    using UnityEngine;
    using UnityEngine.UI;
    
    using FenriNo.Menu.Utils;
    using FenriNo.AppLogic.Consumables.Common.Reward;

    public class ZUiRewardKeyWidget : ZUiRewardWidget<ZRewardKeySettings>
    {
        [SerializeField]
        private Text _textCount;

        protected override void DoSetup(ZRewardKeySettings reward, object context = null)
        {
            if (_textCount != null)
            {
                _textCount.text = ZMenuUtils.GetString(reward.count);
            }
        }
    }
}
