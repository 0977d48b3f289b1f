/*
 * Asks the profile to advance the unlocking of one slot's chest and answers with whichever reply
 * comes back, either an update or a completion. Both handlers store into one field typed as the
 * common ZProfileEvent. The caller tells the two outcomes apart by the event's runtime type. The
 * job subscribes to both events before publishing the command and removes both subscriptions after
 * the wait.
 */
using System.Collections;
using UnityEngine;
using FenriNo.AppLogic.Chest.Client.Ui;
using FenriNo.AppLogic.Chest.Common;
using FenriNo.AppLogic.Chest.Common.Profile;
using FenriNo.AppLogic.Profile.Common;
using FenriNo.Common.Messaging;
using FenriNo.Profile.Client;
using FenriNo.Skeleton.Events;
using FenriNo.Skeleton.Messages;
using JalriNor;
using JalriNor.Global;
using JalriNor.Skeleton;

namespace FenriNo.AppLogic.Chest.Client
{
    public class ZJobChestUnlockingUpdate : ZJob<ZAnsProfileEvent>, ZIEventHandler<ZProfileEventChestUnlockingUpdated>,
        ZIEventHandler<ZProfileEventChestUnlockingCompleted>
    {
        private int _slotIndex;
        /// <summary>
        /// Holds either reply event. If both arrive before the next per-frame check, the later one
        /// is the one returned.
        /// </summary>
        private ZProfileEvent _message;

        public ZJobChestUnlockingUpdate(int slotIndex)
        {
            _slotIndex = slotIndex;
        }

        protected override void DoExecute()
        {
            StartCoroutine(CoExecute());
        }

        public void Handle(ZProfileEventChestUnlockingUpdated message)
        {
            _message = message;
        }

        public void Handle(ZProfileEventChestUnlockingCompleted message)
        {
            _message = message;
        }

        private IEnumerator CoExecute()
        {
            ZEventBus.GetBus("appLogic").RegisterHandler<ZProfileEventChestUnlockingUpdated>(this);
            ZEventBus.GetBus("appLogic").RegisterHandler<ZProfileEventChestUnlockingCompleted>(this);

            // Reset after subscribing, so an event stored by an earlier run of this job cannot end
            // the wait at once.
            _message = null;

            var cmd = new ZProfileCmdChestUnlockingUpdate {slotIndex = _slotIndex};
            ZCommandBus.GetBus("appLogic").Publish(cmd);

            // Any update or completion event ends the wait; neither handler checks that the event
            // concerns _slotIndex.
            yield return new WaitWhile(() => _message == null);

            ZEventBus.GetBus("appLogic").UnRegisterHandler<ZProfileEventChestUnlockingUpdated>(this);
            ZEventBus.GetBus("appLogic").UnRegisterHandler<ZProfileEventChestUnlockingCompleted>(this);

            Fetch(new ZAnsProfileEvent(_message));
        }
    }
}
