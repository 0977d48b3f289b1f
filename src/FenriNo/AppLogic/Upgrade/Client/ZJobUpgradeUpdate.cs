/*
 * Asks the profile layer to refresh upgrade state and reports the upgrade event it answers with.
 * CoExecute clears _message, registers for the completed and updated events, publishes the update
 * command and waits for either event. It then unregisters and fetches an answer that wraps that
 * event with an empty error text.
 */
using System.Collections;
using System.Collections.Generic;
using JalriNor;
using FenriNo.Common.Messaging;
using FenriNo.AppLogic.Upgrade.Common.Profile;
using UnityEngine;
using FenriNo.Skeleton.Messages;
using FenriNo.Profile.Client;
using FenriNo.Skeleton.Events;
using FenriNo.AppLogic.Profile.Common;

namespace FenriNo.AppLogic.Upgrade.Client
{
	public class ZJobUpgradeUpdate : ZJob<ZAnsProfileEvent>,

        ZIEventHandler<FenriNo.AppLogic.Upgrade.Common.Profile.ZProfileEventUpgradeCompleted>,
        ZIEventHandler<FenriNo.AppLogic.Upgrade.Common.Profile.ZProfileEventUpgradeUpdated>
	{
        /// <summary>
        /// Holds the event that arrived last before the wait ended. Null means no answer yet.
        /// </summary>
        ZProfileEvent _message;

        private string _upgradeId;

        public ZJobUpgradeUpdate(string upgradeId)
        {
            _upgradeId = upgradeId;
        }


        // PUBLIC METHODS: 

        // Interface ZJob <ZAnsProfileEvent>:
        protected override void DoExecute()
        {
            base.StartCoroutine(this.CoExecute());
        }

        // Interface ZIEventHandler<ZProfileEventUpgradeCompleted>:
        public void Handle(FenriNo.AppLogic.Upgrade.Common.Profile.ZProfileEventUpgradeCompleted message)
        {
            this._message = message;
        }

        // Interface ZIEventHandler<ZProfileEventUpgradeUpdated>:
        public void Handle(FenriNo.AppLogic.Upgrade.Common.Profile.ZProfileEventUpgradeUpdated message)
        {
            this._message = message;
        }

        // PRIVATE METHODS:

        private IEnumerator CoExecute()
        {
            // Cleared before registering, so a value from an earlier run of this job cannot end
            // the wait at once.
            _message = null;
            ZEventBus.GetBus ("appLogic").RegisterHandler<FenriNo.AppLogic.Upgrade.Common.Profile.ZProfileEventUpgradeCompleted>(this);
            ZEventBus.GetBus ("appLogic").RegisterHandler<FenriNo.AppLogic.Upgrade.Common.Profile.ZProfileEventUpgradeUpdated>(this);
            var updateProfileUpgrade = new FenriNo.AppLogic.Upgrade.Common.Profile.ZProfileCmdUpgradesUpdate();
            ZCommandBus.GetBus ("appLogic").Publish(updateProfileUpgrade);
            // The condition is checked once per frame, so if both events arrive before a check,
            // the later one overwrites the earlier.
            yield return new WaitWhile(() => { return _message == null; });
            ZEventBus.GetBus ("appLogic").UnRegisterHandler<FenriNo.AppLogic.Upgrade.Common.Profile.ZProfileEventUpgradeCompleted>(this);
            ZEventBus.GetBus ("appLogic").UnRegisterHandler<FenriNo.AppLogic.Upgrade.Common.Profile.ZProfileEventUpgradeUpdated>(this);
            this.Fetch(new ZAnsProfileEvent(_message, ""));
        }
    }
}
