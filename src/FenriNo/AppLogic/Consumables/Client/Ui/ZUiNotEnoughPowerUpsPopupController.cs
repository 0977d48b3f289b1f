/*
 * Runs a popup that offers to buy more of one power-up for gems. DoWillShow reads the power-up
 * type, count and price from the context dictionary, fills in the texts and icon, and blurs the
 * game screen and HUD frame; DoWillHide removes the blur. CoBuy chains three jobs in order: check
 * the gems, spend the gems, then grant the power-ups. The popup closes only when all three have
 * run. The buttons stay disabled while the purchase is in progress.
 */
using FenriNo.Common.Managers;
using FenriNo.Menu.Effects;
using FenriNo.Menu.Utils;
using JalriNor;
using JalriNor.Global;
using JalriNor.Global.Dhud;
using JalriNor.Localization;

namespace FenriNo.AppLogic.Consumables.Client.Ui
{
    using System.Collections;
    using System.Collections.Generic;
    using UnityEngine;
    using UnityEngine.UI;
    using FenriNo.AppLogic.Consumables.Common.Settings;
    using FenriNo.AppLogic.Reward.Client;
    using FenriNo.AppLogic.Consumables.Common.Reward;

    public class ZUiNotEnoughPowerUpsPopupController : ZUiBaseWidget
    {
        #region Serialized
        [SerializeField]
        private ZButton _closeButton;
        [SerializeField]
        private ZButton _buyButton;

        [SerializeField]
        private Text _countText;
        [SerializeField]
        private Text _gemsText;

        [SerializeField]
        private GameObject _blizzardIcon;
        [SerializeField]
        private GameObject _hammerIcon;

        [SerializeField]
        private Text _headerText;
        [SerializeField]
        private Text _contentText;
        #endregion

        /// <summary>
        /// These are set from the show context and read later by CoBuy, so a purchase always uses
        /// the values of the latest showing.
        /// </summary>
        private ZGpPowerUpType _powerUpType;
        private int _count;
        private int _gemsValue;

        public ZButton buyButton
        {
            get { return _buyButton; }
        }

        #region ZIWidget

        /// <summary>
        /// The context must be a Dictionary&lt;string, int&gt; with the keys "powerUp", "count" and
        /// "price". Any other object makes dic null, and indexing it then throws. The buttons are
        /// re-enabled first, in case a previous purchase left them disabled.
        /// </summary>
        protected override void DoWillShow(object context)
        {
            _closeButton.interactable = true;
            _buyButton.interactable = true;

            var dic = context as Dictionary<string, int>;
            _powerUpType = (ZGpPowerUpType)dic["powerUp"];
            _count = dic["count"];
            _gemsValue = dic["price"];
            _countText.text = ZMenuUtils.GetString(_count);
            _gemsText.text = ZMenuUtils.GetString(_gemsValue);
            // Power-up types other than Blizzard and Hammer leave both icons as they were.
            if (_powerUpType == ZGpPowerUpType.Blizzard)
            {
                _blizzardIcon.SetActive(true);
                _hammerIcon.SetActive(false);
            }
            else if (_powerUpType == ZGpPowerUpType.Hammer)
            {
                _blizzardIcon.SetActive(false);
                _hammerIcon.SetActive(true);
            }
            _headerText.text = ZLocalization.String("not_enought_powerup_popup_header");
            _contentText.text = ZLocalization.String("not_enought_powerup_popup_text");
            // Blur goes on two targets here and comes off the same two in DoWillHide.
            ZBlurManager.instance.EnableBlur(ZUiManager.instance.GetScreen("game_screen"));
            ZBlurManager.instance.EnableBlur(ZUiManager.instance.GetFrame(ZUiFrameKey.gameHudFrame));
        }

        protected override void DoDidShow(object context)
        {
            ZSfxManager.instance.Play("no_resources");
        }

        protected override void DoWillHide()
        {
            ZBlurManager.instance.DisableBlur(ZUiManager.instance.GetFrame(ZUiFrameKey.gameHudFrame));
            ZBlurManager.instance.DisableBlur(ZUiManager.instance.GetScreen("game_screen"));
        }

        #endregion

        #region Events

        public void OnBuyButtonClicked()
        {
            StartCoroutine(CoBuy());
        }

        public void OnCloseButtonClicked()
        {
            ZUiManager.instance.HidePopup("not_enough_power_ups_popup", null);
        }

        #endregion

        #region Buy

        /// <summary>
        /// Both buttons are disabled until the job chain ends, which prevents a second purchase or
        /// a close partway through. If the gem check or the spend fails, the popup stays open with
        /// its buttons re-enabled and nothing is granted.
        /// </summary>
        private IEnumerator CoBuy()
        {
            _closeButton.interactable = false;
            _buyButton.interactable = false;

            var jobCheckEnoughGems = new ZJobCheckEnoughGems(_gemsValue);
            yield return this.ScheduleAndWaitJob(jobCheckEnoughGems);
            if (jobCheckEnoughGems.ans.isSuccessful)
            {
                // The power-up name is passed as analytics context with the spend, tagged
                // "buy_power_up".
                var analyticsContext = new Dictionary<string, string> { { "power_up", _powerUpType.ToString() } };
                var jobTrySpentGems = new ZJobTrySpentGems(_gemsValue, "buy_power_up", analyticsContext);
                yield return this.ScheduleAndWaitJob(jobTrySpentGems);
                if (jobTrySpentGems.ans.isSuccessful)
                {
                    var args = new Dictionary<string, object> { { "gems_price", _gemsValue } };
                    // "bought_boost_by_gems" is sent only after the gems have actually been spent,
                    // before the reward job runs.
                    this.SendEvent("bought_boost_by_gems", args);

                    var rewards = new[]
                    {
                        new ZRewardPowerUpSettings
                        {
                            type = _powerUpType,
                            count = _count
                        }
                    };
                    // The reward is granted only after a successful spend, with "buy_for_gems" as
                    // its source.
                    var jobReward = new ZJobRewardEnroll(rewards, "buy_for_gems");
                    yield return this.ScheduleAndWaitJob(jobReward);
                    // Hiding runs after the reward job has finished. The buttons are then
                    // re-enabled below on this path as well.
                    OnCloseButtonClicked();
                }
            }
            _closeButton.interactable = true;
            _buyButton.interactable = true;
        }

        #endregion
    }
}
