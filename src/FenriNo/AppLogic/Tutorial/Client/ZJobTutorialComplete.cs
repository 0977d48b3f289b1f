/*
 * Completes the tutorial by publishing ZProfileCmdTutorialComplete on the app-logic command bus.
 * The job then polls each frame until a ZProfileEventTutorialCompleted reaches Handle, and fetches
 * a successful answer.
 */
using System.Collections;
using FenriNo.AppLogic.Tutorial.Common.Profile;
using FenriNo.Common.Messaging;
using FenriNo.Skeleton.Events;
using JalriNor;

namespace FenriNo.AppLogic.Tutorial.Client
{
    public class ZJobTutorialComplete : ZJob<ZAnsSimple>, ZIEventHandler<ZProfileEventTutorialCompleted>
    {
        private bool _hasAnswer = false;

        protected override void DoExecute()
        {
            StartCoroutine(CoExecute());
        }

        public void Handle(ZProfileEventTutorialCompleted message)
        {
            _hasAnswer = true;
        }
        
        private IEnumerator CoExecute()
        {
            // The handler is registered before the command is published, so an event raised during
            // Publish is not missed. It is unregistered only after Fetch.
            ZEventBus.GetBus(ZBusTag.appLogic).RegisterHandler<ZProfileEventTutorialCompleted>(this);
            _hasAnswer = false;
            var command = new ZProfileCmdTutorialComplete();
            ZCommandBus.GetBus(ZBusTag.appLogic).Publish(command);
            yield return new UnityEngine.WaitWhile(() => !_hasAnswer);
            Fetch(new ZAnsSimple(true));
            ZEventBus.GetBus(ZBusTag.appLogic).UnRegisterHandler<ZProfileEventTutorialCompleted>(this);
        }
    }
}
