/*
 * Adds a number of chest stars through the profile and answers with the event reporting the star
 * change. It follows the same cycle as the other chest jobs. It clears the stored reply,
 * subscribes on the "appLogic" event bus and publishes the command. It then waits a frame at a
 * time until Handle stores the reply, unsubscribes and fetches.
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
    public class ZJobChestStarsAdd : ZJob<ZAnsProfileEvent>, ZIEventHandler<ZProfileEventChestStarsSet>
    {
        private int _count;
        private ZProfileEventChestStarsSet _message;

        public ZJobChestStarsAdd(int count)
        {
            _count = count;
        }

        protected override void DoExecute()
        {
            StartCoroutine(CoExecute());
        }

        public void Handle(ZProfileEventChestStarsSet message)
        {
            _message = message;
        }

        private IEnumerator CoExecute()
        {
            _message = null;

            ZEventBus.GetBus("appLogic").RegisterHandler<ZProfileEventChestStarsSet>(this);

            var cmd = new ZProfileCmdChestStarsAdd {count = _count};
            ZCommandBus.GetBus("appLogic").Publish(cmd);

            // Handle accepts any ZProfileEventChestStarsSet, whatever caused it, so the first such
            // event ends this wait.
            yield return new WaitWhile(() => _message == null);

            ZEventBus.GetBus("appLogic").UnRegisterHandler<ZProfileEventChestStarsSet>(this);

            ZAnsProfileEvent ans = new ZAnsProfileEvent(_message);
            Fetch(ans);
        }
    }
}
