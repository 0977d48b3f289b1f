/*
 * Network job that asks the profile to earn chips for an upgradable object and waits for the
 * outcome. It registers for the chips-changed and change-failed events on the appLogic event bus
 * and then publishes the command on the appLogic command bus. It waits until either handler stores
 * an event, unregisters both handlers, and passes the event and any error to Fetch.
 */
using System.Collections;
using UnityEngine;
using FenriNo.AppLogic.Consumables.Common.Profile;
using FenriNo.Gameplay.Controller;
using FenriNo.Jobs;
using FenriNo.Profile.Client;
using FenriNo.AppLogic.Profile.Common;
using FenriNo.Skeleton.Commands;
using FenriNo.Skeleton.Events;
using JalriNor.Skeleton;

namespace FenriNo.AppLogic.Consumables.Client
{
    public class ZJobTryEarnChips : ZNetworkJob<ZAnsProfileEvent>,
        ZIEventHandler<ZProfileEventChipsChanged>,
        ZIEventHandler<ZProfileEventChipsChangeFailed>
    {
        private string _upgradableObjectType;
        private int _count;
        private ZProfileEvent _message;
        private string _error;

        public ZJobTryEarnChips(string upgradableObjectType, int count)
        {
            _upgradableObjectType = upgradableObjectType;
            _count = count;
            // The base job's popup and internet-check flags are turned off for this job.
            _needShowPopup = false;
            _needCheckInternet = false;
        }

        protected override IEnumerator CoExecute()
        {
            // Handlers are registered before the command is published, so an event raised during
            // Publish is still caught.
            FenriNo.Common.Messaging.ZEventBus.GetBus("appLogic")
                .RegisterHandler<ZProfileEventChipsChanged>(this);
            FenriNo.Common.Messaging.ZEventBus.GetBus("appLogic")
                .RegisterHandler<ZProfileEventChipsChangeFailed>(this);

            // Both fields are reset on each run, so a reused job does not finish at once on the
            // previous result.
            _message = null;
            _error = string.Empty;

            var command = new ZProfileCmdTryEarnChips
            {
                upgradableObjectKey = _upgradableObjectType,
                count = _count
            };

            FenriNo.Common.Messaging.ZCommandBus.GetBus("appLogic").Publish(command);

            // Checked every frame. If neither event arrives, the job keeps waiting and both
            // handlers stay registered.
            yield return new WaitWhile(() => _message == null);

            FenriNo.Common.Messaging.ZEventBus.GetBus("appLogic")
                .UnRegisterHandler<ZProfileEventChipsChanged>(this);
            FenriNo.Common.Messaging.ZEventBus.GetBus("appLogic")
                .UnRegisterHandler<ZProfileEventChipsChangeFailed>(this);

            Fetch(new ZAnsProfileEvent(_message, _error));
        }

        public void Handle(ZProfileEventChipsChanged message)
        {
            _message = message;
        }

        public void Handle(ZProfileEventChipsChangeFailed message)
        {
            // Only a failure sets _error, so on success it stays the empty string set before
            // publishing.
            _message = message;
            _error = message.error;
        }
    }
}
