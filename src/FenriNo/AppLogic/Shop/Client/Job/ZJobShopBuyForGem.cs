/*
 * Buys a shop item with gems. CoExecute parses the gem price from the discounted or normal price
 * string and looks up a spend destination and a spend context by the reward's runtime type. It
 * then runs a sequence that checks the gem balance, spends the gems, shows a success message and
 * enrolls the reward. The sequence's answer code becomes the job result.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using FenriNo.AppLogic.Chest.Common.Reward;
using FenriNo.AppLogic.Consumables.Client;
using FenriNo.AppLogic.Consumables.Common.Reward;
using FenriNo.AppLogic.Defence.Common.Reward;
using FenriNo.AppLogic.Reward.Common.Settings;
using FenriNo.AppLogic.Shield.Common.Reward;
using FenriNo.AppLogic.Shop.Common.Settings;
using FenriNo.AppLogic.Upgrade.Common.Reward;
using FenriNo.Menu.Common;
using FenriNo.Menu.Jobs;
using JalriNor;

namespace FenriNo.AppLogic.Shop.Client.Job
{
	public class ZJobShopBuyForGem : ZJobShopBuy
	{
		public ZJobShopBuyForGem(ZShopItemSettings settings, bool isDiscontActive)
			: base(settings, isDiscontActive)
		{
		}

		protected override IEnumerator CoExecute()
		{
			// The price is a decimal string here, so a normalPriceValue of "150" costs 150 gems;
			// int.Parse throws on a non-numeric or out-of-range value.
			int gemsCost = int.Parse(_isDiscontActive ? _settings.discontPriceValue : _settings.normalPriceValue);

			// Lookups use the exact runtime type, so a reward type absent from a table throws
			// KeyNotFoundException and subclasses are not matched.
			string destination = _getDestinationMethods[_settings.reward.GetType()](_settings.reward);
			Dictionary<string, string> context = _getContextMethods[_settings.reward.GetType()](_settings.reward);

			// Steps are given in order: the balance check comes before the spend, and the success
			// message comes before reward enrollment.
			ZJobSequenceBreakable jobSequence = new ZJobSequenceBreakable(
					new ZJobCheckEnoughGems(gemsCost),
					new ZJobTrySpentGems(gemsCost, destination, context),
					new ZJobShowMessageBox("shop_buy_success_text", "shop_buy_success_header", ZMessageBoxButtons.Ok),
					_getRewardEnrollJob[_settings.reward.GetType()](_settings)
					);
			yield return ScheduleAndWaitJob(jobSequence);
			_result = jobSequence.ans.code;
		}

		/// <summary>
		/// Maps each of the seven reward settings types to the destination label sent with the gem
		/// spend.
		/// </summary>
		protected static Dictionary<Type, Func<ZRewardBaseSettings, string>>
				_getDestinationMethods = new Dictionary<Type, Func<ZRewardBaseSettings, string>>()
				{
						{
								typeof(ZRewardGoldSettings),
								settings => "buy_gold"
						},
						{
								typeof(ZRewardKeySettings),
								settings => "buy_key"
						},
						{
								typeof(ZRewardChestSettings),
								settings => "buy_chest"
						},
						{
								typeof(ZRewardPowerUpSettings),
								settings => "buy_power_up"
						},
						{
								typeof(ZRewardChipSettings),
								settings => "buy_chip"
						},
						{
								typeof(ZRewardDefenceMapSettings),
								settings => "buy_defence_map"
						},
						{
								typeof(ZRewardShieldSettings),
								settings => "buy_shield"
						},
				};

		/// <summary>
		/// Maps the same seven types to extra spend context. Only chest rewards produce a chest
		/// entry holding the chest type; the others give null.
		/// </summary>
		protected static Dictionary<Type, Func<ZRewardBaseSettings, Dictionary<string, string>>>
				_getContextMethods = new Dictionary<Type, Func<ZRewardBaseSettings, Dictionary<string, string>>>()
				{
						{
								typeof(ZRewardGoldSettings),
								settings => null
						},
						{
								typeof(ZRewardKeySettings),
								settings => null
						},
						{
								typeof(ZRewardChestSettings),
								settings =>
								{
									Dictionary<string, string> res = null;
									ZRewardChestSettings chestSettings = settings as ZRewardChestSettings;
									if (chestSettings != null)
									{
										res = new Dictionary<string, string> { { "chest", chestSettings.type } };
									}
									return res;
								}
						},
						{
								typeof(ZRewardPowerUpSettings),
								settings => null
						},
						{
								typeof(ZRewardChipSettings),
								settings => null
						},
						{
								typeof(ZRewardDefenceMapSettings),
								settings => null
						},
						{
								typeof(ZRewardShieldSettings),
								settings => null
						},
				};
	}
}
