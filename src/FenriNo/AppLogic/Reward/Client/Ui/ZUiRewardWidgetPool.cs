/*
 * Tags a sized widget pool with a reward name, which the reward factory matches together with size
 * to choose a pool.
 */
using Lean.Pool;
using UnityEngine;
using FenriNo.AppLogic.Reward.Common.Settings;
using FenriNo.Menu.Utils;
using JalriNor;

namespace FenriNo.AppLogic.Reward.Client.Ui
{
	public class ZUiRewardWidgetPool : ZUiSizedGameObjectPool
	{
		[ZAttStringEnum(typeof(ZRewardName), false)]
		[SerializeField]
		private string _rewardName;

		public string rewardName
		{
			get
			{
				return _rewardName;
			}
		}
	}
}
