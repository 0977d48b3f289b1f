/*
 * Shows one reward as an icon and a value text, chosen by the reward's settings type.
 */
using I2.Loc;


#region ns

using UnityEngine;
using UnityEngine.UI;
using FenriNo.AppLogic.Chest.Common.Reward;
using FenriNo.AppLogic.Consumables.Common.Reward;
using FenriNo.AppLogic.League.Client.Localization;
using FenriNo.AppLogic.League.Common.Settings;
using FenriNo.AppLogic.Reward.Common.Settings;
using FenriNo.Menu.Common;
using FenriNo.Menu.Effects;
using JalriNor.Global;
#endregion
namespace FenriNo.AppLogic.League.Client.Ui
{
    public class ZUiLeagueRewardWidget : ZUiBaseWidget
    {
        [SerializeField]
        private Sprite _spriteGold;
        [SerializeField]
        private Sprite _spriteGem;
        [SerializeField]
        private Sprite _spriteChest;
        [SerializeField]
        private Image _imageReward;
        [SerializeField]
        private Text _textRewardValue;
        /// <summary>
        /// Gold and gem rewards show their value. A chest reward shows its count after "x ", so a
        /// count of 2 gives "x 2". Any other reward type leaves the previous sprite and text as
        /// they were.
        /// </summary>
        public void Setup(ZRewardBaseSettings reward)
        {
            if(reward is ZRewardGoldSettings)
            {
                _imageReward.sprite = _spriteGold;
                _textRewardValue.text = ((ZRewardGoldSettings)reward).value.ToString();
            }
            if(reward is ZRewardGemSettings)
            {
                _imageReward.sprite = _spriteGem;
                _textRewardValue.text = ((ZRewardGemSettings)reward).value.ToString();
            }
            if(reward is ZRewardChestSettings)
            {
                ZRewardChestSettings chestReward = (ZRewardChestSettings)reward;

                _imageReward.sprite = _spriteChest;
                _textRewardValue.text = string.Format("x {0}", chestReward.count);
            }
        }
    }
}
