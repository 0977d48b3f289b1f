/*
 * Makes one reward icon per reward through the shared reward factory, each hidden at first, then
 * reveals them. Setup first gives back any icons from an earlier call, so a second Setup replaces
 * the icons rather than adding to them. Show is a coroutine that yields each icon's reveal in list
 * order.
 */
using System.Collections;
using System.Collections.Generic;
using FenriNo.AppLogic.Reward.Client.Ui;
using FenriNo.AppLogic.Reward.Common.Settings;
using JalriNor.Logic.Actions;
using JalriNor.Skeleton;
using UnityEngine;

namespace FenriNo.Menu.Widgets.Result
{
	/// <summary>
	/// The rewards of the game, one icon each in their order. They are made hidden by Setup and
	/// revealed one after another by Show.
	/// </summary>
	public class ZUiResultRewardsWidget : ZUiInteractableWidget
	{
		[SerializeField]
		private Transform _rewardsParent;

		[SerializeField]
		private ZAspectAction _aspectAction;

		private readonly List<ZUiRewardWidget> _rewardWidgets = new List<ZUiRewardWidget>();

		public void Setup(List<ZRewardBaseSettings> rewards)
		{
			Cleanup();

			foreach (var reward in rewards)
			{
				// The same Medium size is passed to Despawn in Cleanup.
				var rewardWidget = ZNewGlob<ZUiRewardFactory>.instance.Spawn(reward, ZUiObjectSize.Medium,
					Vector3.zero, Quaternion.identity, _rewardsParent);
				rewardWidget.Setup(reward);
				rewardWidget.isVisible = false;
				_rewardWidgets.Add(rewardWidget);
			}
		}

		/// <summary>
		/// `new` hides the base Show, so a call through the base type runs the base method instead.
		/// </summary>
		public new IEnumerator Show()
		{
			foreach (var rewardWidget in _rewardWidgets)
			{
				yield return rewardWidget.Show(_aspectAction);
			}
		}

		public void Cleanup()
		{
			foreach (var rewardWidget in _rewardWidgets)
			{
				ZNewGlob<ZUiRewardFactory>.instance.Despawn(rewardWidget, ZUiObjectSize.Medium);
				rewardWidget.Cleanup();
			}

			_rewardWidgets.Clear();
		}
	}
}
