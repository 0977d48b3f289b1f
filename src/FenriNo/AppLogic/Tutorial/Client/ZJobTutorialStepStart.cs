/*
 * Asks the app logic to mark a tutorial step as started and finishes once the profile confirms it.
 * Execution registers for the step-started event, publishes the command carrying the step index,
 * waits until `Handle` sets the flag, unregisters and fetches a successful answer. A forced fetch
 * stops that coroutine and unregisters too.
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
    public class ZJobTutorialStepStart : ZJobSimple<ZAnsSimple>,
            ZIEventHandler<ZProfileEventTutorialStepStarted>
    {
        /// <summary>
        /// Flag set by `Handle` on the started event and polled every frame by `CoExecute`.
        /// </summary>
        bool _hasAnswer;
        int _stepIndex;

        public ZJobTutorialStepStart(int stepIndex)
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
        /// Stops the waiting coroutine and removes the handler from the bus.
        /// </summary>
        protected override void DoForceFetch(ZAnsSimple ans, ref ZIJob restoringJob)
        {
            StopAllCoroutines();
            ZEventBus.GetBus("appLogic").UnRegisterHandler<ZProfileEventTutorialStepStarted>(this);
        }

        public void Handle(ZProfileEventTutorialStepStarted message)
        {
            _hasAnswer = true;
        }

        IEnumerator CoExecute()
        {
            // Registration comes before publishing so a prompt confirmation cannot be lost.
            ZEventBus.GetBus("appLogic").RegisterHandler<ZProfileEventTutorialStepStarted>(this);
            _hasAnswer = false;
            var command = new ZProfileCmdTutorialStepStart
            {
                step = _stepIndex
            };
            ZCommandBus.GetBus("appLogic").Publish(command);
            yield return new WaitWhile(() => !_hasAnswer);
            ZEventBus.GetBus("appLogic").UnRegisterHandler<ZProfileEventTutorialStepStarted>(this);
            // Fetch happens only after unregistering, ending the job with a successful answer.
            Fetch(new ZAnsSimple(true));
        }
    }
}
