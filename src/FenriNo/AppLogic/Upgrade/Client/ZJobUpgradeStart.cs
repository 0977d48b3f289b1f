/*
 * Starts an upgrade as a job whose answer holds either the upgrade's duration and gem cost or an
 * error text. DoExecute registers this job for the started and failed profile events, then
 * launches CoExecute. If the group is busy, CoExecute first waits for the upgrade popup to close.
 * It then checks chips and gold through nested jobs and publishes the start command. The event
 * handlers fill the fields that the coroutine waits on, and DoFetch removes both registrations.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using JalriNor;
using JalriNor.Skeleton;
using FenriNo.Common.Messaging;
using FenriNo.AppLogic.Upgrade.Common.Profile;
using FenriNo.Skeleton.Messages;
using FenriNo.Skeleton.Events;
using FenriNo.AppLogic.Profile.Common;
using FenriNo.AppLogic.Consumables.Client;
using FenriNo.AppLogic.Upgrade.Common.Settings;
using FenriNo.AppLogic.Upgrade.Common.Settings.Ext;
using FenriNo.AppLogic.Time.Client;
using FenriNo.Skeleton;
using FenriNo.Profile;
using FenriNo.Common.Managers;
using JalriNor.Global;
using FenriNo.AppLogic.Analytics.Common;
using FenriNo.AppLogic.Time.Common;
using FenriNo.AppLogic.Settings.Common;
using FenriNo.Profile.Client;

namespace FenriNo.AppLogic.Upgrade.Client
{
	public class ZJobUpgradeStart : ZJob<ZAnsUpgrade>,

        ZIEventHandler<FenriNo.AppLogic.Upgrade.Common.Profile.ZProfileEventUpgradeStarted>,
        ZIEventHandler<FenriNo.AppLogic.Upgrade.Common.Profile.ZProfileEventUpgradeStartFailed>
	{
        /// <summary>
        /// Either event handler sets this. CoExecute clears it just before publishing the start
        /// command and waits until it becomes true.
        /// </summary>
        bool _hasAnswer;
        TimeSpan _duration;
        int _gemsToComplete;
        /// <summary>
        /// Failure reason taken from the failed event. It stays null on success, which is how
        /// CoExecute tells the two outcomes apart.
        /// </summary>
        string _error;

        string _upgradeId;
        ZUpgradeGroup _group;

		// PUBLIC METHODS: 

		public ZJobUpgradeStart (string upgradeId, ZUpgradeGroup group)
		{
            this._upgradeId = upgradeId;
            this._group = group;
		}

		// Interface ZJob<ZAnsUpgrade>:

        protected override void DoExecute ()
		{
			// Handlers are registered before the coroutine starts, so an event published during
			// the run is not missed.
			ZEventBus.GetBus ("appLogic").RegisterHandler<FenriNo.AppLogic.Upgrade.Common.Profile.ZProfileEventUpgradeStarted>(this);
            ZEventBus.GetBus ("appLogic").RegisterHandler<FenriNo.AppLogic.Upgrade.Common.Profile.ZProfileEventUpgradeStartFailed>(this);

            base.StartCoroutine(this.CoExecute ());
		}
		protected override void DoFetch (ZAnsUpgrade ans)
		{
			ZEventBus.GetBus ("appLogic").UnRegisterHandler<FenriNo.AppLogic.Upgrade.Common.Profile.ZProfileEventUpgradeStarted>(this);
            ZEventBus.GetBus ("appLogic").UnRegisterHandler<FenriNo.AppLogic.Upgrade.Common.Profile.ZProfileEventUpgradeStartFailed>(this);
        }


		// Interface ZIEventHandler<ZProfileEventUpgradeStarted>:
		public void Handle(FenriNo.AppLogic.Upgrade.Common.Profile.ZProfileEventUpgradeStarted message)
		{
            // The message's upgrade id is not compared, so any started event seen while registered
            // answers this job.
            this._hasAnswer = true;
            this._duration = message.duration;
            this._gemsToComplete = message.gemsToComplete;
		}

        public void Handle(FenriNo.AppLogic.Upgrade.Common.Profile.ZProfileEventUpgradeStartFailed message)
        {
            this._hasAnswer = true;
            this._error = message.reason;
        }


        // PRIVATE METHODS:

        private IEnumerator CoExecute()
        {
            // When the group already has a running upgrade, the popup for this upgrade id is shown
            // and the coroutine waits until it is no longer shown.
            if (ZNewGlob<FenriNo.AppLogic.Upgrade.Client.ZUpgradesManager>.instance.IsExecuting(_group))
            {
                var popup = ZNewGlob<ZUiManager>.instance.ShowPopup(ZUiPopupKey.upgradePopup, _upgradeId);
                yield return new WaitWhile(() => { return popup.isShown; });
            }
            // The group is checked again after the popup closes, because the running upgrade may
            // have ended in the meantime. If the group is still busy, the answer is "User has
            // active upgrade".
            if (!ZNewGlob<FenriNo.AppLogic.Upgrade.Client.ZUpgradesManager>.instance.IsExecuting(_group))
            {
                var upgradesTableSettings = ZSettingsManager.instance.GetSettings<ZUpgradeTableSettings>();
                var upgradeBaseSettings = upgradesTableSettings.GetUpgrade(_upgradeId);
                // Chips are checked against the upgrade's target object key. Gold is checked
                // against goldToStart only after chips pass, so a player short of both gets "Not
                // enough chips".
                var checkChipsConsumable = new FenriNo.AppLogic.Consumables.Client.ZJobCheckEnoughChips(upgradeBaseSettings.targetObjectKey);
                yield return ScheduleAndWaitJob(checkChipsConsumable);
                if (checkChipsConsumable.ans.isSuccessful)
                {
                    var checkGoldConsumable = new FenriNo.AppLogic.Consumables.Client.ZJobCheckEnoughGold(upgradeBaseSettings.goldToStart);
                    yield return ScheduleAndWaitJob(checkGoldConsumable);
                    if (checkGoldConsumable.ans.isSuccessful)
                    {
                        _hasAnswer = false;
                        var profileCmd = new FenriNo.AppLogic.Upgrade.Common.Profile.ZProfileCmdUpgradeStart() { upgradeId = _upgradeId, group = this._group };
                        ZCommandBus.GetBus ("appLogic").Publish (profileCmd);
                        // Resumes on the first frame after either handler has run. The command's
                        // outcome arrives only through these events.
                        yield return new WaitWhile(() => { return !_hasAnswer; });
                        // Success means no failure reason was recorded. The answer then carries
                        // the duration and gem cost from the started event, and the two sounds are
                        // played after the answer is fetched.
                        if (string.IsNullOrEmpty(_error))
                        {
                            Fetch(new ZAnsUpgrade(this._upgradeId, this._duration, this._gemsToComplete));
                            ZNewGlob<ZSfxManager>.instance.Play("upgrade_started");
                            ZNewGlob<ZSfxManager>.instance.Play("upgrade_in_process", true, 1, 0, 0);
                        }
                        else
                        {
                            Fetch(new ZAnsUpgrade(this._upgradeId, _error));
                        }
                    }
                    else
                    {
                        Fetch(new ZAnsUpgrade(this._upgradeId, "Not enough gold"));
                    }
                }
                else
                {
                    Fetch(new ZAnsUpgrade(this._upgradeId, "Not enough chips"));
                }
            }
            else
            {
                Fetch(new ZAnsUpgrade(this._upgradeId, "User has active upgrade"));
            }
        }
	}
}
