/*
 * Shows an experience reward's value as formatted text when the text field is assigned.
 */
namespace FenriNo.AppLogic.Reward.Client.Ui
{
    using UnityEngine;
    using UnityEngine.UI;
    using JalriNor.Logic.Actions;

    using FenriNo.Menu.Utils;
    using FenriNo.AppLogic.Progress.Common.Reward;

    public class ZUiRewardXpWidget : ZUiRewardWidget<ZRewardXpSettings>
    {
        [SerializeField]
        private Text _textValue;

        protected override void DoSetup(ZRewardXpSettings reward, object context = null)
        {
            if (_textValue != null)
            {
                _textValue.text = ZMenuUtils.GetString(reward.value);
            }
        }
    }
}
