/*
 * Resets the tutorial to a given step by publishing ZProfileCmdTutorialReset with that step. It
 * waits until ZProfileEventTutorialReset arrives at Handle, then fetches a successful answer.
 */
using System.Collections;
using FenriNo.AppLogic.Tutorial.Common.Profile;
using FenriNo.Common.Messaging;
using FenriNo.Skeleton.Events;
using JalriNor;

namespace FenriNo.AppLogic.Tutorial.Client
{
    public class ZJobTutorialReset : ZJob<ZAnsSimple>, ZIEventHandler<ZProfileEventTutorialReset>
    {
        private int _stepIndex;
        private bool _hasAnswer = false;
        /// <summary>
        /// The step defaults to 1 and is copied unchanged into the command's step field.
        /// </summary>
        public ZJobTutorialReset(int stepIndex = 1)
        {
            _stepIndex = stepIndex;
        }
        
        protected override void DoExecute()
        {
            StartCoroutine(CoExecute());
        }

        public void Handle(ZProfileEventTutorialReset message)
        {
            _hasAnswer = true;
        }
        
        private IEnumerator CoExecute()
        {
            ZEventBus.GetBus(ZBusTag.appLogic).RegisterHandler<ZProfileEventTutorialReset>(this);
            // The flag is cleared before publishing, so only a reset event received after this
            // point ends the wait.
            _hasAnswer = false;
            var command = new ZProfileCmdTutorialReset{step = _stepIndex};
            ZCommandBus.GetBus(ZBusTag.appLogic).Publish(command);
            yield return new UnityEngine.WaitWhile(() => !_hasAnswer);
            Fetch(new ZAnsSimple(true));
            ZEventBus.GetBus(ZBusTag.appLogic).UnRegisterHandler<ZProfileEventTutorialReset>(this);
        }
    }
}
