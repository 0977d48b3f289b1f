/*
 * Asks the profile on the appLogic bus to update the shield, waits for the shield-updated event
 * and answers with the end time it carries. The handler is registered before the command goes out
 * and removed once the reply is in. Handle and the coroutine share state through _hasAnswer and
 * _endTime.
 */
using System;
using System.Collections;
using UnityEngine;
using FenriNo.Gameplay.Controller;
using FenriNo.Profile.Commands;
using FenriNo.Profile.Events;
using FenriNo.AppLogic.Shield.Common.Profile;
using FenriNo.Skeleton.Commands;
using FenriNo.Skeleton.Events;
using JalriNor.Skeleton;

namespace FenriNo.Jobs.Shield
{
    public class ZJobShieldUpdate : ZNetworkJob<ZShieldAns>,
        ZIEventHandler<ZProfileEventShieldUpdated>
    {
        private bool _hasAnswer;
        private DateTime _endTime;

        public ZJobShieldUpdate()
        {
            _needCheckInternet = false;
            _needShowPopup = false;
        }

        //  ZIEventHandler
        public void Handle(ZProfileEventShieldUpdated message)
        {
            _hasAnswer = true;
            _endTime = message.endTime;
        }

        //  ZJobShieldUpdate
        protected override IEnumerator CoExecute()
        {
            FenriNo.Common.Messaging.ZEventBus.GetBus("appLogic").RegisterHandler<
                ZProfileEventShieldUpdated>(this);
            // Reset so that a rerun waits for a fresh reply rather than one left from before.
            _hasAnswer = false;
            var cmdShieldUpdate = new ZProfileCmdShieldUpdate();
            FenriNo.Common.Messaging.ZCommandBus.GetBus("appLogic").Publish(
                cmdShieldUpdate);
            // Checked every frame with no timeout.
            yield return new WaitWhile(
                () => { return _hasAnswer == false; }
            );
            FenriNo.Common.Messaging.ZEventBus.GetBus("appLogic")
                .UnRegisterHandler<ZProfileEventShieldUpdated>(this);
            Fetch(new ZShieldAns(true, _endTime));
        }
    }
}
