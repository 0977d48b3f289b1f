/*
 * Asks the profile to add a chest of a given type and star count, and finishes once the profile
 * reports a chest put into a slot. The job publishes a command on the "appLogic" command bus and
 * listens on the event bus of the same name. It answers only after the reply event has arrived.
 */
using System.Collections;
using UnityEngine;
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
    public class ZJobChestAdd : ZJob<ZAnsSimple>, ZIEventHandler<ZProfileEventChestPutToSlot>
    {
        private string _chestType;
        private int _stars;
        /// <summary>
        /// Holds the reply event; null means no reply yet, and the coroutine polls this field.
        /// </summary>
        private ZProfileEventChestPutToSlot _message;

        public ZJobChestAdd(string chestType, int stars = 0)
        {
            _chestType = chestType;
            _stars = stars;
        }

        protected override void DoExecute()
        {
            StartCoroutine(CoExecute());
        }

        public void Handle(ZProfileEventChestPutToSlot message)
        {
            _message = message;
        }

        private IEnumerator CoExecute()
        {
            // Cleared before subscribing, so a reply kept from an earlier run of this job cannot
            // end the wait early.
            _message = null;

            ZEventBus.GetBus("appLogic").RegisterHandler<ZProfileEventChestPutToSlot>(this);

            var cmd = new ZProfileCmdChestAdd {stars = _stars, chestType = _chestType};
            ZCommandBus.GetBus("appLogic").Publish(cmd);

            // WaitWhile checks once per frame. Any ZProfileEventChestPutToSlot on the bus ends the
            // wait, because Handle does not compare the event with the requested type or stars.
            yield return new WaitWhile(() => _message == null);

            ZEventBus.GetBus("appLogic").UnRegisterHandler<ZProfileEventChestPutToSlot>(this);


            ZAnsSimple ans = new ZAnsSimple(_message != null);
            Fetch(ans);
        }
    }
}
