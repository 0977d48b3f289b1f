/*
 * Tests the job framework on the shared engine loop. A breakable sequence stops at its first
 * unsuccessful job, while an unbreakable one runs every job and still reports failure. The
 * time-task reduce job sends its command on the app-logic bus only after its payment job succeeds,
 * and only while the timer task is live. JobAnswer yields a chosen answer and counts its runs, and
 * Recorder collects the commands the bus delivers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using FenriNo.AppLogic.Time.Client;
using FenriNo.Common.Messaging;
using FenriNo.Skeleton.Commands;
using JalriNor;
using UnityEngine;
using Xunit;

namespace FenriNo.Tests.Ui
{
    /// <summary>
    /// The shared collection keeps xUnit from running these tests in parallel with the others that
    /// drive the static EngineLoop.
    /// </summary>
    [Collection("EngineLoop")]
    public class ZUiJobTests : IDisposable
    {
        public ZUiJobTests()
        {
            // Reset first so jobs left scheduled by an earlier test don't run in this test's
            // frames.
            EngineLoop.Reset();
            EngineLoop.paced = false;
        }

        public void Dispose()
        {
            // Reset again so the jobs this test scheduled end with it.
            EngineLoop.Reset();
        }

        /// <summary>
        /// Answers after a frame with the answer it was given, and counts its runs.
        /// </summary>
        private class JobAnswer : ZJob<ZAnsSimple>
        {
            private readonly bool _answer;
            public int runs;

            public JobAnswer(bool answer)
            {
                _answer = answer;
            }

            protected override IEnumerator CoExecute()
            {
                // Counted before the yield, so runs shows whether the job was started at all, even
                // before it answers.
                runs++;
                // The answer comes one loop step later, not within Schedule.
                yield return null;
                Fetch(new ZAnsSimple(_answer));
            }
        }

        [Serializable]
        private class CmdReduce : ZICommand
        {
            public object Clone()
            {
                return new CmdReduce();
            }
        }

        private class Recorder : ZICommandHandler<CmdReduce>
        {
            public readonly List<CmdReduce> received = new List<CmdReduce>();

            public void Handle(CmdReduce message)
            {
                // Keeps every handled command so a test can count how many the bus delivered.
                received.Add(message);
            }
        }

        [Fact]
        public void BreakableSequenceStopsAtTheFirstFailureAndUnbreakableRunsOn()
        {
            var check = new JobAnswer(false);
            var pay = new JobAnswer(true);
            var breakable = new ZJobSequenceBreakable(check, pay);
            var refresh = new JobAnswer(true);
            var unbreakable = new ZJobSequenceUnbreakable(breakable, refresh);

            unbreakable.Schedule();

            // check answers false, so the breakable sequence fails and never starts pay (runs 0).
            // The unbreakable sequence still runs refresh (runs 1) but reports failure because one
            // of its jobs failed.
            Assert.True(EngineLoop.RunUntil(() => unbreakable.isFetched, 20));
            Assert.False(breakable.isSuccessful);
            Assert.Equal(0, pay.runs);
            Assert.Equal(1, refresh.runs);
            Assert.False(unbreakable.isSuccessful);
        }

        [Fact]
        public void TimeReductionSendsItsCommandOnlyAfterThePaymentSucceeded()
        {
            var profile = new Recorder();
            // Registered on the shared app-logic bus so the reduce job's command reaches the
            // recorder; it is unregistered at the end.
            ZCommandBus.GetBus(ZBusTag.appLogic).RegisterHandler<CmdReduce>(profile);
            // A one-hour timer task started now, which every reduction below acts on.
            var timer = new ZJobTimeTask(DateTime.UtcNow, TimeSpan.FromHours(1));
            timer.Schedule();

            var declined = new ZJobTimeTaskReduceDuration(timer, new JobAnswer(false), new CmdReduce());
            declined.Schedule();
            // Declined payment: the job fails and no command reaches the recorder.
            Assert.True(EngineLoop.RunUntil(() => declined.isFetched, 20));
            Assert.False(declined.isSuccessful);
            Assert.Empty(profile.received);

            var paid = new ZJobTimeTaskReduceDuration(timer, new JobAnswer(true), new CmdReduce());
            paid.Schedule();
            Assert.True(EngineLoop.RunUntil(() => paid.isFetched, 20));
            Assert.True(paid.isSuccessful);
            // Successful payment: exactly one command is delivered.
            Assert.Single(profile.received);

            // Once the timer is cancelled, the reduce job fails without starting its payment job,
            // so payment.runs stays 0.
            timer.Cancel();
            var payment = new JobAnswer(true);
            var late = new ZJobTimeTaskReduceDuration(timer, payment, new CmdReduce());
            late.Schedule();
            Assert.True(EngineLoop.RunUntil(() => late.isFetched, 20));
            Assert.False(late.isSuccessful);
            Assert.Equal(0, payment.runs);
            ZCommandBus.GetBus(ZBusTag.appLogic).UnRegisterHandler<CmdReduce>(profile);
        }
    }
}
