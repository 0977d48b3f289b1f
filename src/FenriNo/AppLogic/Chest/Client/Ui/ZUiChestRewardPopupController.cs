/*
 * Shows the rewards from an opened chest one at a time, then as a grouped grid with a claim
 * button. Setup stores the consumed-rewards event, builds the reward list with the chest first,
 * and precomputes a grouped copy. DoWillShow blurs the lobby frames, the current screen and the
 * other popups. DoDidShow then starts a coroutine that shows each reward in the single open-reward
 * widget, waits for OnClick, hides the reward, and finally fills the grid from the grouped list.
 * OnClaimButtonClick hides the grid and the popup, and DoWillHide removes the blur and drops the
 * stored event.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using JalriNor.Global;
using JalriNor.Logic.Actions;
using FenriNo.Menu.Utils;
using FenriNo.Skeleton.Events;
using FenriNo.AppLogic.Chest.Common.Profile;
using FenriNo.AppLogic.Reward.Client.Ui;
using FenriNo.AppLogic.Reward.Common.Settings;
using FenriNo.AppLogic.Defence.Common.Reward;
using FenriNo.AppLogic.Consumables.Common.Reward;
using FenriNo.AppLogic.Upgrade.Common.Reward;
using FenriNo.AppLogic.Chest.Common.Reward;
using FenriNo.Menu.Effects;

namespace FenriNo.AppLogic.Chest.Client.Ui
{
	public class ZUiChestRewardPopupController : ZUiBaseWidget
	{
		[SerializeField] private ZButton _claimButton;
		[SerializeField] private GridLayoutGroup _gridLayout;
		[SerializeField] private ZUiChestOpenRewardWidget _openRewardWidget;

		[Space]
		[Header("Actions")]
		[SerializeField] private ZAspectAction _aspectAction;

		/// <summary>
		/// Widgets spawned into the grid; Setup despawns and clears them before a new chest is
		/// shown.
		/// </summary>
		private List<ZUiRewardWidget> _rewardWidgets = new List<ZUiRewardWidget>();
		private List<ZRewardBaseSettings> _rewards = new List<ZRewardBaseSettings>();
		/// <summary>
		/// Holds one entry per merge key from GroupRewards; only the final grid reads it.
		/// </summary>
		private List<ZRewardBaseSettings> _groupedRewards;
		/// <summary>
		/// Set by OnClick; the sequence coroutine resets it after each reward finishes showing,
		/// then waits for it to become true.
		/// </summary>
		private bool _clicked = false;
		private ZProfileEventChestRewardsConsumed _message;

		#region IZUiWidget

		protected override void DoWillShow(object context)
		{
			ZBlurManager.instance.EnableBlur(ZUiManager.instance.GetFrame(ZUiFrameKey.lobbyBackgroundFrame));
			ZBlurManager.instance.EnableBlur(ZUiManager.instance.GetFrame(ZUiFrameKey.lobbyHudFrame));
			ZBlurManager.instance.EnableBlur(ZUiManager.instance.shownScreen);
			// Every other shown popup is blurred as well; this popup is filtered out by its key so
			// it stays sharp.
			ZBlurManager.instance.EnableBlur(ZUiManager.instance.shownPopups.Where(x => x.uiName != ZUiPopupKey.chestRewardPopup).Cast<ZUiBaseWidget>());
		}

		protected override void DoDidShow(object context)
		{
			StartCoroutine(CoStartRewardsSequence());
		}

		protected override void DoWillHide()
		{
			_openRewardWidget.Cleanup();
			// Removes the event handed to Setup from the chest manager's event holder and forgets
			// it.
			ZChestManager.instance.eventHolder.Remove(_message);
			_message = null;
			ZBlurManager.instance.DisableBlur(ZUiManager.instance.GetFrame(ZUiFrameKey.lobbyBackgroundFrame));
			ZBlurManager.instance.DisableBlur(ZUiManager.instance.GetFrame(ZUiFrameKey.lobbyHudFrame));
			ZBlurManager.instance.DisableBlur(ZUiManager.instance.shownScreen);
			ZBlurManager.instance.DisableBlur(ZUiManager.instance.shownPopups.Where(x => x.uiName != ZUiPopupKey.chestRewardPopup).Cast<ZUiBaseWidget>());
		}

		#endregion

		/// <summary>
		/// Must run before the popup is shown, since DoDidShow starts the sequence from _rewards
		/// and _groupedRewards. The chest itself goes first with count 1, followed by the consumed
		/// rewards in their given order.
		/// </summary>
		public void Setup(ZProfileEventChestRewardsConsumed message)
		{
			_message = message;
			_rewards.Clear();
			_rewards.Add(new ZRewardChestSettings { type = message.chestType, count = 1 });
			_rewards.AddRange(message.consumedRewards);
			// Merging adds counts into copies, so the rewards in _rewards keep their own counts.
			_groupedRewards = GroupRewards(_rewards);
			foreach (var rewardWidget in _rewardWidgets) { ZUiRewardFactory.instance.Despawn(rewardWidget, ZUiObjectSize.Medium); }
			_rewardWidgets.Clear();
		}

		public void OnClick()
		{
			_clicked = true;
		}

		public void OnClaimButtonClick()
		{
			FinishRewardSequence();
		}

		private IEnumerator CoStartRewardsSequence()
		{
			_claimButton.gameObject.SetActive(false);

			// Sums chip counts per upgradable object key; for example, two chip rewards for the
			// same key with counts 3 and 2 give 5.
			var chipsDictionary = new Dictionary<string, int>();
			foreach (var reward in _rewards)
			{
				var chipReward = reward as ZRewardChipSettings;
				if (chipReward == null) continue;
				if (!chipsDictionary.ContainsKey(chipReward.upgradeChip.upgradableObjectKey))
					chipsDictionary[chipReward.upgradeChip.upgradableObjectKey] = 0;
				chipsDictionary[chipReward.upgradeChip.upgradableObjectKey] += chipReward.count;
			}
			foreach (var reward in _rewards)
			{
				int? totalChipCount = null;
				var chipReward = reward as ZRewardChipSettings;
				if (chipReward != null)
				{
					totalChipCount = chipsDictionary[chipReward.upgradeChip.upgradableObjectKey];
				}

				// A chip reward gets the remaining total for its key as context: with the 3 and 2
				// above, the first shows 5, then 3 is subtracted and the second shows 2. Other
				// rewards get null.
				yield return ShowReward(reward, totalChipCount);
				// Reset only after the show finishes, so clicks made while the reward animates in
				// do not skip it.
				_clicked = false;
				yield return new WaitUntil(() => _clicked);
				yield return HideReward();
				if (chipReward != null)
				chipsDictionary[chipReward.upgradeChip.upgradableObjectKey] -= chipReward.count;
			}
			chipsDictionary.Clear();
			// The claim button appears only after every reward has been shown and dismissed.
			SwitchRewardGridView(true);
			_claimButton.gameObject.SetActive(true);
		}

		private void FinishRewardSequence()
		{
			SwitchRewardGridView(false);
			ZUiManager.instance.HidePopup(ZUiPopupKey.chestRewardPopup);
			this.SendEvent("chest_reward_claim");
		}

		private IEnumerator ShowReward(ZRewardBaseSettings reward, object context)
		{
			_openRewardWidget.Setup(reward, context);
			yield return _openRewardWidget.Show();
		}

		private IEnumerator HideReward()
		{
			yield return _openRewardWidget.Hide();
			_openRewardWidget.Cleanup();
		}

		private void SwitchRewardGridView(bool switcher)
		{
			if (switcher)
			{
				_gridLayout.gameObject.SetActive(true);
				StartCoroutine(CoShowGridItems());
			}
			else
			{
				_gridLayout.gameObject.SetActive(false);
			}
		}

		private IEnumerator CoShowGridItems()
		{
			// Removes any widgets left in the grid, counting down from the last child.
			var i = _gridLayout.transform.childCount;
			while (i-->0) Destroy(_gridLayout.transform.GetChild(i).gameObject);
			_gridLayout.gameObject.SetActive(true);
			// Unity's Destroy takes effect at the end of the frame, so waiting one frame lets the
			// old children leave the layout before new ones are spawned.
			yield return null;
			foreach (var r in _groupedRewards)
			{
				var rewardWidget = ZUiRewardFactory.instance.Spawn(r, ZUiObjectSize.Medium, Vector3.zero, Quaternion.identity, _gridLayout.transform);
				rewardWidget.Setup(r, null);
				_rewardWidgets.Add(rewardWidget);
				// Each widget's show animation runs as a coroutine on _aspectAction, which is also
				// passed to it.
				_aspectAction.StartCoroutine(rewardWidget.Show(_aspectAction));
			}
		}

		/// <summary>
		/// Merges rewards into clones, adding count or value: chips by upgradable object key,
		/// defence maps by rarity, power-ups by type, and all gold and all gems into one entry
		/// each. For example, chips A×3, gold 100, chips A×2, gold 50 give [chips A×5, gold 150]. A
		/// reward matching none of these five types is not added, and first-seen order is kept.
		/// </summary>
		private List<ZRewardBaseSettings> GroupRewards(IEnumerable<ZRewardBaseSettings> rewards)
		{
			var list = new List<ZRewardBaseSettings>();
			foreach (var reward in rewards)
			{
				var chipsReward = reward as ZRewardChipSettings;
				if (chipsReward != null)
				{
					var index = list.FindIndex(x => x is ZRewardChipSettings && ((ZRewardChipSettings)x).upgradeChip.upgradableObjectKey == chipsReward.upgradeChip.upgradableObjectKey);
					if (index < 0)
					{
						list.Add((ZRewardBaseSettings)chipsReward.Clone());
					}
					else
					{
						var item = list[index] as ZRewardChipSettings;
						if (item != null)
							item.count += chipsReward.count;
					}
				}

				var defenceMapReward = reward as ZRewardDefenceMapSettings;
				if (defenceMapReward != null)
				{
					var index = list.FindIndex(x => x is ZRewardDefenceMapSettings && ((ZRewardDefenceMapSettings)x).rarity == defenceMapReward.rarity);
					if (index < 0)
					{
						list.Add((ZRewardBaseSettings)defenceMapReward.Clone());
					}
					else
					{
						var item = list[index] as ZRewardDefenceMapSettings;
						if (item != null)
							item.count += defenceMapReward.count;
					}
				}

				var powerupReward = reward as ZRewardPowerUpSettings;
				if (powerupReward != null)
				{
					var index = list.FindIndex(x => x is ZRewardPowerUpSettings && ((ZRewardPowerUpSettings)x).type == powerupReward.type);
					if (index < 0)
					{
						list.Add((ZRewardBaseSettings)powerupReward.Clone());
					}
					else
					{
						var item = list[index] as ZRewardPowerUpSettings;
						if (item != null)
							item.count += powerupReward.count;
					}
				}

				var goldReward = reward as ZRewardGoldSettings;
				if (goldReward != null)
				{
					var index = list.FindIndex(x => x is ZRewardGoldSettings);
					if (index < 0)
					{
						list.Add((ZRewardBaseSettings)goldReward.Clone());
					}
					else
					{
						var item = list[index] as ZRewardGoldSettings;
						if (item != null)
							item.value += goldReward.value;
					}
				}

				var gemsReward = reward as ZRewardGemSettings;
				if (gemsReward != null)
				{
					var index = list.FindIndex(x => x is ZRewardGemSettings);
					if (index < 0)
					{
						list.Add((ZRewardBaseSettings)gemsReward.Clone());
					}
					else
					{
						var item = list[index] as ZRewardGemSettings;
						if (item != null)
							item.value += gemsReward.value;
					}
				}
			}
			return list;
		}
	}
}
