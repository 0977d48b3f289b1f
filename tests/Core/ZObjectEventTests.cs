/*
 * Tests two string-keyed event mechanisms. ZEventChainDispatcher runs coroutine handlers one after
 * another in priority order, across frames, and reports the event handled after the last one
 * finishes. SubscribeEvent and SendEvent call plain delegates synchronously and pass the sender in
 * the context. _sender is a separate object, so handlers can check that context.sender is the
 * object that sent the event.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using FenriNo.Common.Managers;
using JalriNor.Global;
using JalriNor.Skeleton;
using UnityEngine;
using Xunit;

namespace FenriNo.Tests.Core
{
    [Collection("EngineLoop")]
    public class ZObjectEventTests : IDisposable
    {
        private readonly object _sender = new object();

        public ZObjectEventTests()
        {
            EngineLoop.Reset();
            EngineLoop.paced = false;
        }

        public void Dispose()
        {
            EngineLoop.Reset();
        }

        [Fact]
        public void ChainRunsHandlersOfAnEventByPriorityAndReportsItHandledAfterTheLast()
        {
            var order = new List<string>();
            // late has priority 5 and takes 2 frames; early has priority 1 and takes 3 frames.
            // early is still expected first, so the lower number runs first and late waits for it;
            // run in parallel, late would finish first.
            Func<ZEventContext, IEnumerator> late = context => CoStep(order, "late " + context.GetValue<int>("step"), 2);
            Func<ZEventContext, IEnumerator> early = context => CoStep(order, "early " + context.GetValue<int>("step"), 3);
            var dispatcher = ZNewGlob<ZEventChainDispatcher>.instance;
            dispatcher.Subscribe("application_inited", late, 5);
            dispatcher.Subscribe("application_inited", early, 1);

            // The "step" value of 7 is placed in the context, and each handler reads it back with
            // GetValue.
            _sender.SendEvent("application_inited", "step", 7);

            // Right after the send the chain has not finished, because its handlers only advance
            // as frames run.
            Assert.False(dispatcher.IsEventHandled("application_inited"));
            Assert.True(EngineLoop.RunUntil(() => dispatcher.IsEventHandled("application_inited"), 20));
            Assert.Equal(new[] { "early 7", "late 7" }, order);
        }

        [Fact]
        public void AChainHandlerSubscribedAfterTheLastOneLeftRuns()
        {
            var order = new List<string>();
            Func<ZEventContext, IEnumerator> first = context => CoStep(order, "first", 1);
            Func<ZEventContext, IEnumerator> second = context => CoStep(order, "second", 1);
            var dispatcher = ZNewGlob<ZEventChainDispatcher>.instance;
            dispatcher.Subscribe("application_inited", first);
            dispatcher.Unsubscribe("application_inited", first);
            // first is subscribed and then removed, leaving the event with no handlers. second is
            // subscribed afterwards and must still run.
            dispatcher.Subscribe("application_inited", second);

            _sender.SendEvent("application_inited");
            EngineLoop.Run(5);

            Assert.Equal(new[] { "second" }, order);
        }

        [Fact]
        public void UnsubscribedHandlerIsNotCalledAndAHandlerMayRemoveItselfWhileCalled()
        {
            var calls = new List<string>();
            ZEventEntry.EventDelegate once = null;
            // once removes itself during its own call, so the second send reaches only always.
            once = context =>
            {
                calls.Add("once");
                this.UnsubscribeEvent("logout", once);
            };
            ZEventEntry.EventDelegate gone = context => calls.Add("gone");
            ZEventEntry.EventDelegate always = context => calls.Add("always " + (context.sender == _sender));
            this.SubscribeEvent("logout", once);
            this.SubscribeEvent("logout", gone);
            this.SubscribeEvent("logout", always);
            // TryUnsubscribeEvent returns true only while the delegate is subscribed, and false on
            // the repeated call.
            Assert.True(this.TryUnsubscribeEvent("logout", gone));
            Assert.False(this.TryUnsubscribeEvent("logout", gone));

            _sender.SendEvent("logout");
            _sender.SendEvent("logout");

            // always is the only subscription still active here; removing it leaves nothing from
            // this test on "logout".
            this.TryUnsubscribeEvent("logout", always);
            Assert.Equal(new[] { "once", "always True", "always True" }, calls);
        }

        /// <summary>
        /// Yields the given number of frames and then records the name, so a handler finishes after
        /// exactly that many frames.
        /// </summary>
        private static IEnumerator CoStep(List<string> order, string name, int frames)
        {
            for (int i = 0; i < frames; i++)
            {
                yield return null;
            }

            order.Add(name);
        }
    }
}
