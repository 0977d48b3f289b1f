/*
 * Starts unlocking the chest in one slot and finishes once the profile confirms that unlocking has
 * started. Unlike the other chest jobs, it subscribes in DoExecute and unsubscribes in DoFetch,
 * not inside the coroutine. The reply is kept as a flag rather than as the event, so the answer
 * carries no data.
 */
using System.Collections;
using UnityEngine;
using FenriNo.AppLogic.Chest.Client.Ui;
using FenriNo.AppLogic.Chest.Common;
using FenriNo.AppLogic.Chest.Common.Profile;
using FenriNo.Common.Messaging;
using FenriNo.Profile.Client;
using FenriNo.Skeleton.Events;
using FenriNo.Skeleton.Messages;
using JalriNor;
using JalriNor.Global;
using JalriNor.Skeleton;

namespace FenriNo.AppLogic.Chest.Client
{
    public class ZJobChestUnlockingStart : ZJob<ZAnsSimple>, ZIEventHandler<ZProfileEventChestUnlockingStarted>
    {
        private int _slotIndexToUpdate;
        /// <summary>
        /// Set by Handle and polled by CoExecute; nothing in this class sets it back to false.
        /// </summary>
        private bool _unlockingStarted;

        public ZJobChestUnlockingStart(int slotIndex)
        {
            _slotIndexToUpdate = slotIndex;
        }

        protected override void DoExecute()
        {
            ZEventBus.GetBus("appLogic").RegisterHandler<ZProfileEventChestUnlockingStarted>(this);
            StartCoroutine(CoExecute());
        }

        /// <summary>
        /// Removes the subscription taken in DoExecute; this override is where the job stops
        /// listening.
        /// </summary>
        protected override void DoFetch(ZAnsSimple ans)
        {
            ZEventBus.GetBus("appLogic").UnRegisterHandler<ZProfileEventChestUnlockingStarted>(this);
        }

        public void Handle(ZProfileEventChestUnlockingStarted eventUnlockingStarted)
        {
            _unlockingStarted = true;
        }

        private IEnumerator CoExecute()
        {
            ZProfileCmdChestUnlockingStart cmd = new ZProfileCmdChestUnlockingStart() {slotIndex = _slotIndexToUpdate};
            ZCommandBus.GetBus("appLogic").Publish(cmd);

            // WaitUntil resumes once the flag is true; an event for any slot counts, since Handle
            // ignores its content.
            yield return new WaitUntil(() => _unlockingStarted);
            Fetch(new ZAnsSimple());
        }
    }
}
