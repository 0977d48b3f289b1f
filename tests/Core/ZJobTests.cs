/*
 * Tests the job lifecycle while EngineLoop steps frames. JobWaitDoor schedules a nested
 * ZJobWaitEvent and fetches its own answer once an event is published on the gameplay bus. Other
 * tests cover a forced fetch, a wait job given no bus, and ZJobTimeTask, which prices the
 * remaining time in gems and can be cancelled.
 */
using System;
using System.Collections;
using FenriNo.Common.Jobs;
using FenriNo.Common.Messaging;
using FenriNo.Skeleton.Events;
using JalriNor;
using UnityEngine;
using Xunit;

namespace FenriNo.Tests.Core
{
    [Collection("EngineLoop")]
    public class ZJobTests : IDisposable
    {
        public ZJobTests()
        {
            EngineLoop.Reset();
            EngineLoop.paced = false;
        }

        public void Dispose()
        {
            EngineLoop.Reset();
        }

        [Serializable]
        private class EventDoorOpened : ZIEvent
        {
            public int door;

            public object Clone()
            {
                return new EventDoorOpened { door = door };
            }
        }

        /// <summary>
        /// Waits, through the first commit's ZJobWaitEvent, for a door on the gameplay bus and
        /// answers whether it was the door it wants.
        /// </summary>
        private class JobWaitDoor : ZJobSimple<ZAnsSimple>
        {
            private readonly int _door;

            public JobWaitDoor(int door)
            {
                _door = door;
            }

            /// <summary>
            /// Schedules the wait job, yields until it finishes, then fetches a single answer. The
            /// answer is successful only if the wait succeeded and the door matches. The &amp;&amp;
            /// short-circuit keeps a failed wait, whose message can be null, from being read.
            /// </summary>
            protected override IEnumerator CoExecute()
            {
                var wait = new ZJobWaitEvent<EventDoorOpened>(ZEventBus.GetBus(ZBusTag.gameplay));
                yield return ScheduleAndWaitJob(wait);
                Fetch(new ZAnsSimple(wait.ans.isSuccessful && wait.ans.message.door == _door));
            }
        }

        [Fact]
        public void JobScheduledFromAJobRunsToItsAnswerThroughTheFrameLoop()
        {
            var job = new JobWaitDoor(3);
            job.Schedule();
            // After three frames the job is expected to still be executing, which means it is
            // blocked on the event.
            EngineLoop.Run(3);
            Assert.True(job.isExecuting);

            ZEventBus.GetBus(ZBusTag.gameplay).Publish(new EventDoorOpened { door = 3 });

            // Runs at most 10 frames, stopping early once the job is fetched.
            Assert.True(EngineLoop.RunUntil(() => job.isFetched, 10));
            Assert.True(job.ans.isSuccessful);
        }

        [Fact]
        public void ForcedFetchEndsTheJobWithAFailureAnswerThatALateFetchKeeps()
        {
            var job = new JobWaitDoor(3);
            ZIJob fetched = null;
            job.eventFetch += x => fetched = x;
            job.Schedule();
            EngineLoop.Run(2);

            // Ends the job with a failure answer before the door event arrives. The matching door
            // published next must not replace that answer, and the eventFetch handler receives the
            // job itself.
            job.ForceFetch(false);
            ZEventBus.GetBus(ZBusTag.gameplay).Publish(new EventDoorOpened { door = 3 });
            EngineLoop.Run(3);

            Assert.Same(job, fetched);
            Assert.False(job.ans.isSuccessful);
            Assert.False(job.isSuccessful);
        }

        [Fact]
        public void WaitEventWithoutABusFailsAtOnce()
        {
            // With a null bus the wait job is fetched during Schedule itself, with no frames run,
            // and answers failure with a null message.
            var wait = new ZJobWaitEvent<EventDoorOpened>(null);
            wait.Schedule();

            Assert.True(wait.isFetched);
            Assert.False(wait.ans.isSuccessful);
            Assert.Null(wait.ans.message);
        }

        [Fact]
        public void TimeTaskPriceShrinksWithTheTimeLeftAndCancelAnswersFailure()
        {
            // Started 30 minutes into a 60-minute task priced 10: half the time is left, so 5 gems
            // are expected and about 30 minutes remain.
            var task = new ZJobTimeTask(DateTime.UtcNow - TimeSpan.FromMinutes(30), TimeSpan.FromMinutes(60), 10);
            task.Schedule();
            EngineLoop.Run(2);

            Assert.True(task.isExecuting);
            Assert.Equal(5, task.gemsToComplete);
            Assert.InRange(task.leftTime.TotalMinutes, 29.0, 30.0);

            // Cancel fetches the task at once, with no frame run, and answers failure.
            task.Cancel();

            Assert.True(task.isFetched);
            Assert.False(task.ans.isSuccessful);
        }

        [Fact]
        public void TimeTaskThatHasRunOutAnswersSuccess()
        {
            // Started 61 minutes ago on a 60-minute task, so the time has run out: success is
            // expected within 5 frames, at a price of 0.
            var task = new ZJobTimeTask(DateTime.UtcNow - TimeSpan.FromMinutes(61), TimeSpan.FromMinutes(60), 10);
            task.Schedule();

            Assert.True(EngineLoop.RunUntil(() => task.isFetched, 5));
            Assert.True(task.ans.isSuccessful);
            Assert.Equal(0, task.gemsToComplete);
        }
    }
}
