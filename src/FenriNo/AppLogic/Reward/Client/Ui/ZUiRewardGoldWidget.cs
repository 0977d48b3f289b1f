/*
 * Shows a gold reward's value as formatted text when the text field is assigned.
 */
namespace FenriNo.AppLogic.Reward.Client.Ui 
{
    using UnityEngine;
    using UnityEngine.UI;
    using FenriNo.AppLogic.Consumables.Common.Reward;
    using FenriNo.Menu.Utils;

    public class ZUiRewardGoldWidget : ZUiRewardWidget<ZRewardGoldSettings>
    {
        [SerializeField]
        private Text _textValue;

        protected override void DoSetup(ZRewardGoldSettings reward, object context = null)
        {
            if (_textValue != null)
            {
                _textValue.text = ZMenuUtils.GetString(reward.value);
            }
        }
    }
}
