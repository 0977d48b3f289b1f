/*
 * Shows a power-up reward's count and turns on the content object that matches its type.
 */
namespace FenriNo.AppLogic.Reward.Client.Ui
{
    using UnityEngine;
    using UnityEngine.UI;
    using FenriNo.AppLogic.Consumables.Common.Reward;
    using FenriNo.Menu.Utils;

    public class ZUiRewardPowerUpWidget : ZUiRewardWidget<ZRewardPowerUpSettings>
    {
        [SerializeField]
        private Text _textCount;
        [SerializeField]
        private GameObject _hammerContent;
        [SerializeField]
        private GameObject _blizzardContent;

        protected override void DoSetup(ZRewardPowerUpSettings reward, object context = null)
        {
            if (_textCount != null)
            {
                _textCount.text = ZMenuUtils.GetString(reward.count);
            }

            // Hammer and Blizzard each enable only their own object; any other type leaves both
            // hidden. Both objects must be assigned, since they are used without a null check.
            _hammerContent.SetActive(reward.type == FenriNo.AppLogic.Consumables.Common.Settings.ZGpPowerUpType.Hammer);
            _blizzardContent.SetActive(reward.type == FenriNo.AppLogic.Consumables.Common.Settings.ZGpPowerUpType.Blizzard);
        }
    }
}
