/*
 * Runs the app-rating flow as one asynchronous job that finishes with a simple answer. It starts
 * listening for the profile's app-rated event and calls the global rate-us manager's rater. It
 * then publishes a command that records the rated flag given to the constructor. It waits until
 * that event arrives, stops listening, and completes with the same flag.
 */
using System.Collections;
using UnityEngine;

using JalriNor;
using JalriNor.Skeleton;
using JalriNor.Global;

using FenriNo.Common.Messaging;

using FenriNo.Skeleton.Messages;
using FenriNo.Skeleton.Events;
using FenriNo.AppLogic.Analytics.Common.Profile;

namespace FenriNo.AppLogic.Rateus.Client 
{
    public class ZJobRateApp: ZJob<ZAnsSimple>
        , ZIEventHandler<ZProfileEventAppRated>
        , ZIMessageHandler<ZProfileEventAppRated>
    {
        public ZJobRateApp(bool isAppRated)
        {
            _isAppRated = isAppRated;
        }

        protected override void DoExecute()
        {
            StartCoroutine(CoExecute());
        }

        private bool _isAppRated;
        private bool _hasAnswer;

        /// <summary>
        /// Called when the app-rated event is delivered, and only sets the flag that ends the wait
        /// in CoExecute.
        /// </summary>
        public void Handle(ZProfileEventAppRated message)
        {
            _hasAnswer = true;
        }

        private IEnumerator CoExecute()
        {
            // The handler is registered and the flag is reset before the command is published, so
            // an event raised while the command is handled sets _hasAnswer rather than being lost.
            ZEventBus.GetBus(ZBusTag.appLogic).RegisterHandler<ZProfileEventAppRated>(this);
            _hasAnswer = false;

            var rater = ZNewGlob<ZRateUsManager>.instance.rater;
            rater.Rate();

            var command = new ZProfileCmdSetAppRated
            {
                isAppRated = _isAppRated
            };

            ZCommandBus.GetBus(ZBusTag.appLogic).Publish(command);

            // The job completes only after Handle has run, so nothing is fetched until the event
            // arrives.
            yield return new WaitWhile(() =>
            {
                return _hasAnswer == false;
            });

            ZEventBus.GetBus(ZBusTag.appLogic).UnRegisterHandler<ZProfileEventAppRated>(this);

            // The answer carries the constructor's flag, not any value read from the event.
            base.Fetch(new ZAnsSimple(_isAppRated));
        }
    }
}
