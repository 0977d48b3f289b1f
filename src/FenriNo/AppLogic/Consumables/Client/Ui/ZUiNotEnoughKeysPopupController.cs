/*
 * Lets the player refill keys either by watching an ad or by paying gems. DoWillShow reads the ad
 * key amount and the gem price from ZConsumablesGeneralSettings. Each refill button builds a chain
 * of jobs and hands it to CoWaitJob, which runs the jobs in order with all buttons disabled. It
 * reports the purchase and hides the popup only when the whole chain succeeds. The keys changes
 * controller resolves the "watch_ads" and "buy_for_gems" initiators to this popup's ad and refill
 * buttons.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using JalriNor;
using JalriNor.Global;
using JalriNor.Localization;
using FenriNo.Common.Managers;
using FenriNo.AppLogic.Settings.Common;
using FenriNo.AppLogic.Consumables.Common.Settings;
using FenriNo.AppLogic.Reward.Common.Settings;
using FenriNo.AppLogic.Consumables.Common.Reward;
using FenriNo.AppLogic.Reward.Client;
using FenriNo.Menu.Utils;
using FenriNo.AppLogic.Ad.Client;

namespace FenriNo.AppLogic.Consumables.Client.Ui
{
    public class ZUiNotEnoughKeysPopupController : ZUiBaseWidget
    {
        #region Serialize fields

        [SerializeField]
        private ZButton _closeButton;

        [SerializeField]
        private ZButton _watchAdButton;

        /// <summary>
        /// Gets the ads widget.
        /// </summary>
        public ZButton watchAdButton { get { return _watchAdButton; } }

        [SerializeField]
        private ZButton _refillButton;

        /// <summary>
        /// Gets the refill widget.
        /// </summary>
        public ZButton refillButton { get { return _refillButton; } }

        #endregion

        #region Serialize fields

        [SerializeField]
        private Text _freeKeysValueText;

        [SerializeField]
        private Text _refillPriceValueText;

        #endregion

        #region Fields

        /// <summary>
        /// Both hold -1 until DoWillShow copies the real values from settings.
        /// </summary>
        private int _freeKeys = -1;
        private int _gemsPrice = -1;

        #endregion

        #region Private Types

        private enum ZPurchasedKeysType
        {
            AdsKeys,
            GemsKeys,
        }

        #endregion

        #region Protected Methods

        protected override void DoWillShow(object context)
        {
            ZConsumablesGeneralSettings generalSettings = ZSettingsManager.instance.GetSettings<ZConsumablesGeneralSettings>();
            _freeKeys = generalSettings.keysByAd;
            _gemsPrice = generalSettings.priceToRestoreKeys;

            _closeButton.interactable = true;
            _watchAdButton.interactable = true;
            _refillButton.interactable = true;

            _freeKeysValueText.text = ZMenuUtils.GetString(_freeKeys);
            _refillPriceValueText.text = ZMenuUtils.GetString(_gemsPrice);
        }

        protected override void DoDidShow(object context)
        {
            JalriNor.Skeleton.ZNewGlob<ZSfxManager>.instance.Play("no_resources");
        }

        #endregion

        #region Public Methods

        public void OnFreeButtonClicked()
        {
            // The ad job runs first, and the keys are enrolled only if it succeeds. The key count
            // is the keysByAd value read when the popup was shown.
            ZRewardBaseSettings[] rewards = new ZRewardBaseSettings[]
            {
                new ZRewardKeySettings() {
                    count = _freeKeys
                }
            };

            ZJobRewardEnroll jobRewardEnroll = new ZJobRewardEnroll(rewards, "watch_ads", null);
            ZJobAdShow jobAdShow = new ZJobAdShow("replenish_keys");
            StartCoroutine(CoWaitJob(ZPurchasedKeysType.AdsKeys, jobAdShow, jobRewardEnroll));
        }

        public void OnGemsButtonClicked()
        {
            // The gem refill tops keys up to the maximum, computed at click time: with max 5 and
            // current 2, it enrolls 3 keys for the fixed priceToRestoreKeys price.
            int keysDelta = JalriNor.Skeleton.ZNewGlob<ZConsumablesManager>.instance.maxKeys - JalriNor.Skeleton.ZNewGlob<ZConsumablesManager>.instance.currentKeys;
            ZRewardBaseSettings[] rewards = new ZRewardBaseSettings[]
            {
                new ZRewardKeySettings() {
                    count = keysDelta
                }
            };
            ZJobRewardEnroll jobRewardEnroll = new ZJobRewardEnroll(rewards, "buy_for_gems", null);
            ZJobCheckEnoughGems jobCheckEnoughGems = new ZJobCheckEnoughGems(_gemsPrice);
            ZJobTrySpentGems jobTrySpentGems = new ZJobTrySpentGems(_gemsPrice, "buy_key");
            // The order matters: check the gem balance, spend the gems, then enroll the keys, so
            // no keys are granted unless the spend succeeded.
            StartCoroutine(CoWaitJob(ZPurchasedKeysType.GemsKeys, jobCheckEnoughGems, jobTrySpentGems, jobRewardEnroll));
        }

        public void OnCloseButtonClicked()
        {
            JalriNor.Skeleton.ZNewGlob<ZUiManager>.instance.HidePopup("not_enough_keys_popup");
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Waits job execution and handle fail cases.
        /// </summary>
        /// <param name="jobs">Jobs.</param>
        private IEnumerator CoWaitJob(ZPurchasedKeysType type, params JalriNor.ZIJob[] jobs)
        {
            _closeButton.interactable = false;
            _watchAdButton.interactable = false;
            _refillButton.interactable = false;

            // Ends up holding the job that failed, or the final job if none failed. With no jobs
            // it stays null and nothing is reported.
            JalriNor.ZIJob lastJob = null;
            foreach (JalriNor.ZIJob job in jobs)
            {
                lastJob = job;
                yield return this.ScheduleAndWaitJob(job);
                // A failure stops the chain, so later jobs are never scheduled.
                if (!job.isSuccessful)
                {
                    break;
                }
            }
            // Waits one more frame before the outcome is read.
            yield return null;

            // Because the loop stops at the first failure, this holds only when every job in the
            // chain succeeded.
            if (lastJob != null && lastJob.isSuccessful)
            {
                if (type == ZPurchasedKeysType.AdsKeys)
                {
                    this.SendEvent("purchased_keys_by_ads");
                }
                else if (type == ZPurchasedKeysType.GemsKeys)
                {
                    Dictionary<string, object> purchaseGemsParameters = new Dictionary<string, object>()
                    {
                        { "gems_price", _gemsPrice}
                    };

                    this.SendEvent("purchased_keys_by_gems", purchaseGemsParameters);
                }

                // The popup hides only after the purchase event has been sent.
                OnCloseButtonClicked();
            }
            // The buttons come back on every path, including after a failure.
            _closeButton.interactable = true;
            _watchAdButton.interactable = true;
            _refillButton.interactable = true;
        }

        #endregion
    }
}
