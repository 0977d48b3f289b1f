/*
 * Asks the app logic to mark a tutorial step complete and finishes once the profile confirms it.
 * On execution it registers for the completion event, publishes the command with the step index,
 * waits for the event and then fetches a successful answer. A forced fetch stops the coroutine and
 * unregisters the handler.
 */
using System.Collections;
using UnityEngine;
using FenriNo.AppLogic.Tutorial.Common.Profile;
using FenriNo.Common.Messaging;
using FenriNo.Skeleton.Events;
using FenriNo.Skeleton.Messages;
using JalriNor;

namespace FenriNo.AppLogic.Tutorial.Client
{
    public class ZJobTutorialStepComplete : ZJobSimple<ZAnsSimple>,
            ZIEventHandler<ZProfileEventTutorialStepCompleted>
    {
        /// <summary>
        /// Set by `Handle` when the completion event arrives; polled by `CoExecute`.
        /// </summary>
        bool _hasAnswer;
        int _stepIndex;

        public ZJobTutorialStepComplete(int stepIndex)
        {
            _stepIndex = stepIndex;
        }
        
        protected override void DoExecute()
        {
            StartCoroutine(CoExecute());
        }

        protected override ZAnsSimple CreateForceFetchAns(bool ansCode)
        {
            return new ZAnsSimple(ansCode);
        }

        /// <summary>
        /// Stops the pending wait and unregisters, so a later event cannot reach this job.
        /// </summary>
        protected override void DoForceFetch(ZAnsSimple ans, ref ZIJob restoringJob)
        {
            StopAllCoroutines();
            ZEventBus.GetBus("appLogic").UnRegisterHandler<ZProfileEventTutorialStepCompleted>(this);
        }

        public void Handle(ZProfileEventTutorialStepCompleted message)
        {
            _hasAnswer = true;
        }

        IEnumerator CoExecute()
        {
            // The handler is registered before the command is published, so a confirmation raised
            // in response is not missed.
            ZEventBus.GetBus("appLogic").RegisterHandler<ZProfileEventTutorialStepCompleted>(this);
            _hasAnswer = false;
            var command = new ZProfileCmdTutorialStepComplete
            {
                step = _stepIndex
            };
            ZCommandBus.GetBus("appLogic").Publish(command);
            yield return new WaitWhile(() => !_hasAnswer);
            ZEventBus.GetBus("appLogic").UnRegisterHandler<ZProfileEventTutorialStepCompleted>(this);
            // The successful answer is reported only after the handler has been unregistered.
            Fetch(new ZAnsSimple(true));
        }
    }
}
