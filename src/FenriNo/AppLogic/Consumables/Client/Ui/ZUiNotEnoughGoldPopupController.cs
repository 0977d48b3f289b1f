/*
 * Offers gold in exchange for gems when the player lacks gold. DoWillShow reads the gold amount
 * and gem price from the context and shows them under localized texts; DoDidShow plays a sound.
 * Buying runs a coroutine that checks the gem balance, spends the gems, reports the purchase,
 * enrolls the gold reward and hides the popup. Both buttons stay disabled while the coroutine
 * runs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using FenriNo.Common.Managers;
using FenriNo.AppLogic.Reward.Common.Settings;
using FenriNo.AppLogic.Consumables.Common.Reward;
using FenriNo.AppLogic.Reward.Client;
using FenriNo.Menu.Utils;
using JalriNor;
using JalriNor.Global;
using JalriNor.Localization;

namespace FenriNo.AppLogic.Consumables.Client.Ui
{
    /// <summary>
    /// Represents the not enough gold popup window component.
    /// </summary>
    public class ZUiNotEnoughGoldPopupController : ZUiBaseWidget
    {
        #region Serialize fields

        [SerializeField]
        private ZButton _closeButton;

        [SerializeField]
        private ZButton _buyButton;

        /// <summary>
        /// Gets the buy button.
        /// </summary>
        public ZButton buyButton { get { return _buyButton; } }

        [SerializeField]
        private Text _goldText;

        [SerializeField]
        private Text _gemsText;

        private int _goldValue;
        private int _gemsValue;

        [SerializeField]
        private Text _headerText;

        [SerializeField]
        private Text _contentText;

        #endregion

        #region Protected Methods

        protected override void DoWillShow(object context)
        {
            _buyButton.interactable = true;
            _closeButton.interactable = true;

            // The context must be a Dictionary<string, int> with "gold" and "price" keys. Any
            // other type leaves parameters null, and a missing key makes the indexer throw.
            Dictionary<string, int> parameters = context as Dictionary<string, int>;
            _goldValue = parameters["gold"];
            _gemsValue = parameters["price"];

            _goldText.text = ZMenuUtils.GetString(_goldValue);
            _gemsText.text = ZMenuUtils.GetString(_gemsValue);

            _headerText.text = ZLocalization.String("not_enought_coins_popup_header");
            _contentText.text = ZLocalization.String("not_enought_coins_popup_text");
        }

        protected override void DoDidShow(object context)
        {
            JalriNor.Skeleton.ZNewGlob<ZSfxManager>.instance.Play("no_resources");
        }

        #endregion

        #region Public Methods

        public void OnBuyButtonClicked()
        {
            StartCoroutine(CoBuyGold());
        }

        public void OnCloseButtonClicked()
        {
            JalriNor.Skeleton.ZNewGlob<ZUiManager>.instance.HidePopup("not_enough_gold_popup");
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Example: gold 1000 and price 50 checks for 50 gems, spends 50 gems tagged "buy_gold"
        /// with gold "1000" in the spend context, and then enrolls 1000 gold.
        /// </summary>
        private IEnumerator CoBuyGold()
        {
            _buyButton.interactable = false;
            _closeButton.interactable = false;

            ZJobCheckEnoughGems jobCheckEnoughGems = new ZJobCheckEnoughGems(_gemsValue);
            yield return this.ScheduleAndWaitJob(jobCheckEnoughGems);
            // If either the check or the spend fails, no further step runs and the popup stays
            // open with its buttons re-enabled.
            if (jobCheckEnoughGems.ans.isSuccessful)
            {
                ZJobTrySpentGems jobTrySpentGems = new ZJobTrySpentGems(_gemsValue, "buy_gold",
                    new Dictionary<string, string>()
                    {
                        { "gold", _goldValue.ToString() }
                    });

                yield return this.ScheduleAndWaitJob(jobTrySpentGems);
                if (jobTrySpentGems.ans.isSuccessful)
                {
                    Dictionary<string, object> purchaseGemsParameters = new Dictionary<string, object>()
                    {
                        { "gems_price", _gemsValue}
                    };

                    // Sent only after the gems were actually spent.
                    this.SendEvent("bought_gold_by_gems", purchaseGemsParameters);

                    ZRewardBaseSettings[] rewards = new ZRewardBaseSettings[]
                    {
                        new ZRewardGoldSettings() {
                            value = _goldValue
                        }
                    };
                    
                    // Enrolled with the initiator "buy_for_gems" and a null context. The popup
                    // hides once this job finishes.
                    ZJobRewardEnroll jobRewardEnroll = new ZJobRewardEnroll(rewards, "buy_for_gems", null);
                    yield return this.ScheduleAndWaitJob(jobRewardEnroll);

                    OnCloseButtonClicked();
                }
            }

            // Reached on every path, so a failed purchase leaves the popup usable again.
            _buyButton.interactable = true;
            _closeButton.interactable = true;
        }

        #endregion
    }
}
