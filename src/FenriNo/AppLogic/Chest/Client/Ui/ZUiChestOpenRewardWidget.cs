/*
 * Shows one reward while a chest opens: a header and a footer styled by rarity, with the reward
 * itself spawned from ZUiRewardFactory between them. Setup must be called before Show. It stores
 * the settings, fills the header, spawns the reward widget and fills the footer. GetRewardRarity
 * maps chip, defence map and chest rewards onto four tiers, and the tier selects which header and
 * footer objects are active. Show and Hide play the panel action alongside the reward widget's own
 * animation, and Cleanup returns the spawned widget to the factory.
 */
using FenriNo.AppLogic.Chest.Client.Localization;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using FenriNo.AppLogic.Chest.Common.Reward;
using FenriNo.AppLogic.Reward.Client.Ui;
using FenriNo.AppLogic.Reward.Common.Settings;
using FenriNo.AppLogic.Upgrade.Client.Localization;
using FenriNo.AppLogic.Upgrade.Common.Reward;
using FenriNo.AppLogic.Upgrade.Common.Settings;
using JalriNor.Global;
using JalriNor.Localization;
using FenriNo.AppLogic.Defence.Common.Reward;
using FenriNo.AppLogic.Reward.Client.Localization;
using FenriNo.Menu.Widgets;
using JalriNor.Logic.Actions;

namespace FenriNo.AppLogic.Chest.Client.Ui
{
    public class ZUiChestOpenRewardWidget : ZUiInteractableWidget
    {
        /// <summary>
        /// Set by Setup and read by every header, footer and rarity helper; when it is null the
        /// styling is Common and both texts read "Reward is unknown".
        /// </summary>
        private ZRewardBaseSettings _rewardSettings;
		/// <summary>
		/// Spawned at Big size by SetupReward and despawned at the same size, either there or in
		/// Cleanup.
		/// </summary>
		private ZUiRewardWidget _rewardWidget;

        /// <summary>
        /// Display tiers only; each tier activates its matching header and footer GameObject.
        /// </summary>
        private enum RewardRarity
        {
            Common,
            Mystic,
            Rare,
            Epic
        }
        
        [Header("Headers")]
        [SerializeField]
        private GameObject _commonHeader;
        [SerializeField]
        private GameObject _mysticHeader;
        [SerializeField]
        private GameObject _rareHeader;
        [SerializeField]
        private GameObject _epicHeader;
        /// <summary>
        /// Every text in the array receives the same message, so several styled copies stay in
        /// sync.
        /// </summary>
        [SerializeField]
        private Text[] _headerTexts;
        
        [Header("Footers")]
        [SerializeField]
        private GameObject _commonFooter;
        [SerializeField]
        private GameObject _mysticFooter;
        [SerializeField]
        private GameObject _rareFooter;
        [SerializeField]
        private GameObject _epicFooter;
        [SerializeField]
        private Text[] _footerTexts;
        
        [Header("Reward")]
        [SerializeField]
        private GameObject _rewardParent;
        
        [Header("Actions")]
        [SerializeField]
        private ZAspectAction _aspectAction;
        [SerializeField]
        private ZAction _showAction;
        [SerializeField]
        private ZAction _hideAction;

        public void Setup(ZRewardBaseSettings rewardBaseSettings, object context)
        {
            _rewardSettings = rewardBaseSettings;
            
            // The three steps all read _rewardSettings, which is why it is assigned first; the
            // header and the footer each compute the rarity on their own.
            SetupHeader();
            SetupReward(context);
            SetupFooter();
        }

        public void Cleanup()
		{
			if (_rewardWidget != null)
			{
				ZUiRewardFactory.instance.Despawn(_rewardWidget, ZUiObjectSize.Big);
				_rewardWidget = null;
			}
        }

        public IEnumerator Show()
        {
            // Marked visible before the animation so that the animation can be seen; Hide clears
            // the flag only after its animation ends.
            isVisible = true;
            yield return StartCoroutine(CoShow());
        }

        public IEnumerator Hide()
        {
            yield return StartCoroutine(CoHide());
            isVisible = false;
        }
        

        private void SetupHeader()
        {
            RewardRarity rewardRarity = GetRewardRarity();
            _commonHeader.SetActive(rewardRarity == RewardRarity.Common);
            _mysticHeader.SetActive(rewardRarity == RewardRarity.Mystic);
            _rareHeader.SetActive(rewardRarity == RewardRarity.Rare);
            _epicHeader.SetActive(rewardRarity == RewardRarity.Epic);
            
            string message = GetHeaderMessage();
            foreach (Text text in _headerTexts)
            {
                text.text = message;
            }
        }

        private void SetupReward(object context)
        {
			// Despawns a widget left from an earlier Setup, so calling Setup again without Cleanup
			// does not leave two rewards in place.
			if (_rewardWidget != null)
			{
				ZUiRewardFactory.instance.Despawn(_rewardWidget, ZUiObjectSize.Big);
				_rewardWidget = null;
			}

            // With null settings no widget is spawned and _rewardWidget stays null, which CoShow
            // and CoHide check for.
            if (this._rewardSettings != null)
			{
				_rewardWidget = ZUiRewardFactory.instance
					.Spawn(_rewardSettings, ZUiObjectSize.Big, Vector3.zero, Quaternion.identity, _rewardParent.transform);
				_rewardWidget.Setup(_rewardSettings, context);
			}
        }

        private void SetupFooter()
        {
            RewardRarity rewardRarity = GetRewardRarity();
            _commonFooter.SetActive(rewardRarity == RewardRarity.Common);
            _mysticFooter.SetActive(rewardRarity == RewardRarity.Mystic);
            _rareFooter.SetActive(rewardRarity == RewardRarity.Rare);
            _epicFooter.SetActive(rewardRarity == RewardRarity.Epic);
            
            string message = GetFooterMessage();
            foreach (Text text in _footerTexts)
            {
                text.text = message;
            }
        }

		/// <summary>
		/// Starts at Common, so any unmapped value falls back to Common; each cast that succeeds
		/// overwrites the tier.
		/// </summary>
		private RewardRarity GetRewardRarity()
		{
			RewardRarity rarity = RewardRarity.Common;

            if (this._rewardSettings != null)
			{
				ZRewardChipSettings chipReward = _rewardSettings as ZRewardChipSettings; 
				if (chipReward != null)
				{
					switch (chipReward.upgradeChip.rarity)
					{
					case ZChipRarity.Common:
						rarity = RewardRarity.Common;
						break;

					case ZChipRarity.Rare:
						rarity = RewardRarity.Rare;
						break;

					case ZChipRarity.Epic:
						rarity = RewardRarity.Epic;
						break;
					}
				}

				ZRewardDefenceMapSettings cardReward = this._rewardSettings as ZRewardDefenceMapSettings;
				if (cardReward != null)
				{
					switch (cardReward.rarity)
					{
						// Defence map rarity values 0 and 1 show as Common and 2 as Mystic; any
						// other value keeps Common.
						case 0:
						case 1:
							rarity = RewardRarity.Common;
							break;

						case 2:
							rarity = RewardRarity.Mystic;
							break;
					}
				}

				ZRewardChestSettings chestReward = this._rewardSettings as ZRewardChestSettings;
				if (chestReward != null)
				{
					// Example: a "gold" chest gets the Mystic header and footer, a "legendary"
					// chest gets Epic, and an unlisted type stays Common.
					if (chestReward.type == "wooden" || chestReward.type == "tutorial1" || chestReward.type == "tutorial2")
					{
						rarity = RewardRarity.Common;
					}
					else if (chestReward.type == "gold" || chestReward.type == "tutorial3" || chestReward.type == "tutorial4")
					{
						rarity = RewardRarity.Mystic;
					}
					else if (chestReward.type == "mystic")
					{
						rarity = RewardRarity.Rare;
					}
					else if (chestReward.type == "legendary")
					{
						rarity = RewardRarity.Epic;
					}
				}
			}
			return rarity;
		}
        
        private string GetHeaderMessage()
        {
            string message = string.Empty;
            if (this._rewardSettings != null)
            {
                ZRewardChestSettings chestReward = this._rewardSettings as ZRewardChestSettings; 
                if (chestReward != null)
                {
                    // A chip reward, checked below, replaces this name with its localized rarity.
                    message = ZChestTextKeys.GetChestTypeName(chestReward.type);
                }

                ZRewardChipSettings chipReward = this._rewardSettings as ZRewardChipSettings; 
                if (chipReward != null)
                {
                    message = ZLocalization.String(ZUpgradeTextKeys.GetChipRarityLocalizationKey(chipReward.upgradeChip.rarity));
                }
                // Falls back to the generic localized reward type name when neither specific
                // branch produced text.
                if (string.IsNullOrEmpty(message))
                {
                    message = ZRewardsTextKeys.GetRewardTypeLocalizedName(this._rewardSettings);
                }
            }
            if (string.IsNullOrEmpty(message))
            {
                message = "Reward is unknown";
            }
            return message;
        }

        private string GetFooterMessage()
        {
            string message = "Reward is unknown";
            if (this._rewardSettings != null)
            {
                // Chests get a prompt text instead of a name; every other reward shows its
                // localized name.
                if (this._rewardSettings is ZRewardChestSettings)
                {
                    message = ZLocalization.String("chest_unlock_popup_tap_it_text");
                }
                else
                {
                    message = ZRewardsTextKeys.GetRewardLocalizedName(this._rewardSettings);
                }
            }
            return message;
        }
        
        private IEnumerator CoShow()
        {
            // The panel action is started first and waited on last, so it plays at the same time
            // as the reward widget's Show.
            ZAction playingAction = _aspectAction.PlayAction(_showAction);
            if (this._rewardWidget != null)
            {
                yield return this._rewardWidget.Show(_aspectAction);
            }

            yield return this.WaitAction(playingAction);
        }
        
        private IEnumerator CoHide()
        {
            // Mirrors CoShow: the hide action and the reward widget's Hide play together, and the
            // coroutine waits for both.
            ZAction playingAction = _aspectAction.PlayAction(_hideAction);
            if (this._rewardWidget != null)
            {
                yield return this._rewardWidget.Hide(_aspectAction);
            }

            yield return this.WaitAction(playingAction);
        }
    }
}
