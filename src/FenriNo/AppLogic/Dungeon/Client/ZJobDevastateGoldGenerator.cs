/*
 * Job that asks the profile to devastate the gold generator and completes once the matching event
 * arrives. DoExecute registers the event handler and then starts a coroutine that publishes
 * ZProfileCmdDevastateGoldGenerator on the "appLogic" command bus. The coroutine waits until
 * Handle sets _hasAnswer, then fetches a successful ZAnsSimple, and DoFetch unregisters the
 * handler. No failure event is handled.
 */
using System;
using System.Collections;
using FenriNo.AppLogic.Dungeon.Common.Profile;
using FenriNo.Common.Managers;
using FenriNo.Common.Messaging;
using FenriNo.Skeleton.Events;
using FenriNo.Skeleton.Messages;
using JalriNor;
using Object = UnityEngine.Object;

namespace FenriNo.AppLogic.Dungeon.Client
{
    public class ZJobDevastateGoldGenerator : ZJob<ZAnsSimple>,
        ZIEventHandler<ZProfileEventGoldGeneratorDevasted>
    {
        #region Implement ZJob<ZAnsSimple>

        protected override void DoExecute()
        {
            // Registration comes before the command is published, so an event raised during
            // Publish is still caught.
            ZEventBus.GetBus("appLogic").
                RegisterHandler<ZProfileEventGoldGeneratorDevasted>(this);

            StartCoroutine(CoExecute());
        }

        protected override void DoFetch(ZAnsSimple ans)
        {
            ZEventBus.GetBus("appLogic").
                UnRegisterHandler<ZProfileEventGoldGeneratorDevasted>(this);
        }

        #endregion

        #region Implement ZIMessageHandler

        public void Handle(ZProfileEventGoldGeneratorDevasted message)
        {
            _hasAnswer = true;
        }

        #endregion

        private bool _hasAnswer;

        private IEnumerator CoExecute()
        {
            _hasAnswer = false;

            ZProfileCmdDevastateGoldGenerator cmdDevastateGoldGenerator = new ZProfileCmdDevastateGoldGenerator();
            ZCommandBus.GetBus("appLogic").Publish(cmdDevastateGoldGenerator);

            // Polls every frame; if no devastated event arrives, the job never fetches.
            yield return new UnityEngine.WaitWhile(() => _hasAnswer == false);

            Fetch(new ZAnsSimple(true));
        }
    }
}
