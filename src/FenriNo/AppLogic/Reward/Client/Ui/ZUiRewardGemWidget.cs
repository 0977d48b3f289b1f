/*
 * Shows a gem reward's value as formatted text when the text field is assigned.
 */
namespace FenriNo.AppLogic.Reward.Client.Ui
{
    using UnityEngine;
    using UnityEngine.UI;
    using FenriNo.AppLogic.Consumables.Common.Reward;
    using FenriNo.Menu.Utils;

    public class ZUiRewardGemWidget : ZUiRewardWidget<ZRewardGemSettings>
    {
        [SerializeField]
        private Text _textValue;

        protected override void DoSetup(ZRewardGemSettings reward, object context = null)
        {
            if (_textValue != null)
            {
                _textValue.text = ZMenuUtils.GetString(reward.value);
            }
        }
    }
}
