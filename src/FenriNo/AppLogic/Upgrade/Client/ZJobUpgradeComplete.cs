/*
 * Finishes an upgrade early by paying gems. It checks the current gem price against the player's
 * gems, publishes a try-complete command on the appLogic command bus, and waits for the profile's
 * completed or failed event. It then sends an analytics event and fetches a success flag. Handlers
 * for both events are registered in DoExecute and removed in DoFetch.
 */
using UnityEngine;
using System.Collections;
using JalriNor;
using FenriNo.AppLogic.Consumables.Client;
using FenriNo.AppLogic.Upgrade.Common.Profile;
using FenriNo.Common.Messaging;
using FenriNo.Skeleton.Events;
using JalriNor.Global;
using JalriNor.Skeleton;

namespace FenriNo.AppLogic.Upgrade.Client {
	public class ZJobUpgradeComplete : ZJob<ZAnsSimple>
		, ZIEventHandler<ZProfileEventUpgradeCompleted>
		, ZIEventHandler<ZProfileEventUpgradeCompleteFailed> {

		private bool _hasAnswer;
		private string _error;
		private string _upgradeId;

		public ZJobUpgradeComplete(string upgradeId) {
			_upgradeId = upgradeId;
		}

		protected override void DoExecute() {
			ZEventBus.GetBus("appLogic").RegisterHandler<ZProfileEventUpgradeCompleted>(this);
			ZEventBus.GetBus("appLogic").RegisterHandler<ZProfileEventUpgradeCompleteFailed>(this);
			StartCoroutine(CoExecute());
		}

		protected override void DoFetch(ZAnsSimple ans) {
			ZEventBus.GetBus("appLogic").UnRegisterHandler<ZProfileEventUpgradeCompleted>(this);
			ZEventBus.GetBus("appLogic").UnRegisterHandler<ZProfileEventUpgradeCompleteFailed>(this);
		}

		public void Handle(ZProfileEventUpgradeCompleted message) {
			_hasAnswer = true;
		}

		/// <summary>
		/// Either event ends the wait in CoExecute. Only this one sets _error, which makes the
		/// fetched answer a failure.
		/// </summary>
		public void Handle(ZProfileEventUpgradeCompleteFailed message) {
			_hasAnswer = true;
			_error = message.error;
		}

		private IEnumerator CoExecute() {
			// The gem price is read once, before the command is sent. That same value is checked
			// here and reported in the analytics event.
			var progress = ZNewGlob<ZUpgradesManager>.instance.GetUpgradeProgress(_upgradeId);
			var jobCheckEnoughGems = new ZJobCheckEnoughGems(progress.gemsToComplete);
			yield return ScheduleAndWaitJob(jobCheckEnoughGems);
			if(jobCheckEnoughGems.ans.isSuccessful) {
				var cmdUpgradeCompleteSpeedUp = new ZProfileCmdUpgradeTryComplete {
					upgradeId = _upgradeId
				};
				ZCommandBus.GetBus("appLogic").Publish(cmdUpgradeCompleteSpeedUp);
				// Suspends until one of the Handle methods sets _hasAnswer. There is no timeout.
				yield return new WaitWhile(()=> !_hasAnswer);

				var eventParams = new System.Collections.Generic.Dictionary<string, object>() {
					{"gems_price", progress.gemsToComplete},
					{"upgrade_id", _upgradeId}
				};
				ZObjectExtEvent.SendEvent(this, "upgrade_unlocking_speed_up", eventParams);
				
				// The analytics event goes out on both the completed and the failed answer.
				// Success is decided only by whether an error text arrived.
				Fetch(new ZAnsSimple(string.IsNullOrEmpty(_error)));
			} else {
				// Not enough gems, so no command is sent and no analytics event is reported.
				Fetch(new ZAnsSimple(false));
			}
		}
	}
}
