/*
 * Base for shop purchase jobs: it runs a derived class's purchase coroutine and then reports the
 * outcome as a simple answer. DoExecute starts CoDoExecute. That coroutine clears _result, waits
 * for CoExecute to finish, raises an "item_purchased" event with the item settings only on
 * success, and then calls Fetch with the result. The static table maps a reward settings type to a
 * factory that builds the follow-up job granting that reward.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using FenriNo.AppLogic.Chest.Client;
using FenriNo.AppLogic.Chest.Common.Reward;
using FenriNo.AppLogic.Consumables.Common.Reward;
using FenriNo.AppLogic.Defence.Common.Reward;
using FenriNo.AppLogic.Progress.Common.Reward;
using FenriNo.AppLogic.Reward.Client;
using FenriNo.AppLogic.Reward.Common.Settings;
using FenriNo.AppLogic.Shield.Common.Reward;
using FenriNo.AppLogic.Shop.Common.Settings;
using FenriNo.AppLogic.Upgrade.Common.Reward;
using JalriNor;
using JalriNor.Global;

namespace FenriNo.AppLogic.Shop.Client.Job
{
	public abstract class ZJobShopBuy : ZJob<ZAnsSimple>
	{
		#region Static members

		/// <summary>
		/// Most entries wrap the item's single reward in a ZJobRewardEnroll with source "shop" and
		/// the item id under "shop_item". Chest rewards are handled differently.
		/// </summary>
		protected static Dictionary<Type, Func<ZShopItemSettings, ZIJob>> _getRewardEnrollJob =
			new Dictionary<Type, Func<ZShopItemSettings, ZIJob>>
			{
				{
					typeof (ZRewardGemSettings), (settings) =>
					{
						return new ZJobRewardEnroll(new ZRewardBaseSettings[] { settings.reward }, "shop",
							new Dictionary<string, string> {{"shop_item", settings.id}});
					}
				},

				{
					typeof (ZRewardGoldSettings), (settings) =>
					{
						return new ZJobRewardEnroll(new ZRewardBaseSettings[] { settings.reward }, "shop",
							new Dictionary<string, string> {{"shop_item", settings.id}});
					}
				},

				{
					typeof (ZRewardKeySettings), (settings) =>
					{
						return new ZJobRewardEnroll(new ZRewardBaseSettings[] { settings.reward }, "shop",
							new Dictionary<string, string> {{"shop_item", settings.id}});
					}
				},

				{
					typeof (ZRewardChestSettings), (settings) =>
					{
						// Chest rewards go to ZJobChestOpenMany with one list entry per chest, so
						// a count of 3 gives a list holding the chest type three times. A reward
						// that is not chest settings yields null, and a negative count makes
						// Enumerable.Repeat throw.
						var rewardChestSettings = settings.reward as ZRewardChestSettings;
						if (rewardChestSettings == null) return null;
						return new ZJobChestOpenMany(Enumerable.Repeat(rewardChestSettings.type, rewardChestSettings.count).ToList());
					}
				},

				{
					typeof (ZRewardPowerUpSettings), (settings) =>
					{
						return new ZJobRewardEnroll(new ZRewardBaseSettings[] { settings.reward }, "shop",
							new Dictionary<string, string> { { "shop_item", settings.id } });
					}
				},

				{
					typeof (ZRewardChipSettings), (settings) =>
					{
						return new ZJobRewardEnroll(new ZRewardBaseSettings[] { settings.reward }, "shop",
							new Dictionary<string, string> { { "shop_item", settings.id } });
					}
				},

				{
					typeof (ZRewardDefenceMapSettings), (settings) =>
					{
						return new ZJobRewardEnroll(new ZRewardBaseSettings[] { settings.reward }, "shop",
							new Dictionary<string, string> {{"shop_item", settings.id}});
					}
				},

				{
					typeof (ZRewardShieldSettings), (settings) =>
					{
						return new ZJobRewardEnroll(new ZRewardBaseSettings[] { settings.reward }, "shop",
							new Dictionary<string, string> { { "shop_item", settings.id } });
                    }
				}
			};
		#endregion

		#region Fields

		protected ZShopItemSettings _settings;
		protected bool _isDiscontActive;
		/// <summary>
		/// Outcome set by the derived CoExecute; it stays false unless that coroutine sets it to
		/// true.
		/// </summary>
		protected bool _result;
		#endregion

		#region Constructors

		protected ZJobShopBuy(ZShopItemSettings settings, bool isDiscontActive)
		{
			_settings = settings;
			_isDiscontActive = isDiscontActive;
		}
		#endregion

		#region Methods

		protected override void DoExecute()
		{
			StartCoroutine(CoDoExecute());
		}

		/// <summary>
		/// Override point for the purchase itself. This default waits one frame and leaves _result
		/// false, so the job answers failure.
		/// </summary>
		protected virtual IEnumerator CoExecute()
		{
			yield return null;
		}

		private IEnumerator CoDoExecute()
		{
			// Reset before each run so a true left over from an earlier run cannot leak into this
			// answer.
			_result = false;

			yield return CoExecute();

			if (_result)
			{
				this.SendEvent("item_purchased", "shop_item_settings", _settings);
			}

			Fetch(new ZAnsSimple(_result));
		}
		#endregion
	}
}
