/*
 * Tests the tagged command and event buses by registering small handlers and publishing messages
 * through them. A command published on the default bus reaches its handler, and the event that
 * handler raises reaches an event handler on the same appLogic bus. Other tests cover a message
 * published during dispatch, handlers that unregister during dispatch, and a handler that throws.
 * The tests register on the shared instances returned by GetBus, so EngineLoop.Reset runs in both
 * the constructor and Dispose to keep registrations from carrying over between tests.
 */
using System;
using System.Collections.Generic;
using FenriNo.Common.Messaging;
using FenriNo.Skeleton.Commands;
using FenriNo.Skeleton.Events;
using UnityEngine;
using Xunit;

namespace FenriNo.Tests.Core
{
    /// <summary>
    /// The EngineLoop collection turns off parallel runs, so these tests never interleave with
    /// other tests that use the same static loop and buses.
    /// </summary>
    [Collection("EngineLoop")]
    public class ZBusTests : IDisposable
    {
        public ZBusTests()
        {
            EngineLoop.Reset();
        }

        public void Dispose()
        {
            EngineLoop.Reset();
        }

        /// <summary>
        /// Command carrying the amount to add; Clone returns a separate instance holding the same
        /// value.
        /// </summary>
        [Serializable]
        private class CmdAdd : ZICommand
        {
            public int value;

            public object Clone()
            {
                return new CmdAdd { value = value };
            }
        }

        /// <summary>
        /// Event carrying the running total after an addition.
        /// </summary>
        [Serializable]
        private class EventAdded : ZIEvent
        {
            public int total;

            public object Clone()
            {
                return new EventAdded { total = total };
            }
        }

        /// <summary>
        /// Stands for a profile system: handles the command and answers with an event.
        /// </summary>
        private class Adder : ZICommandHandler<CmdAdd>
        {
            /// <summary>
            /// Accumulates across every command handled, so it holds the sum of all values
            /// received.
            /// </summary>
            public int total;

            public void Handle(CmdAdd message)
            {
                total += message.value;
                // Publishes on the appLogic event bus, which is why the first test registers its
                // event recorder on that bus.
                ZEventBus.GetBus(ZBusTag.appLogic).Publish(new EventAdded { total = total });
            }
        }

        /// <summary>
        /// Implements both handler interfaces so one type can record commands or events. It stores
        /// each message in arrival order before running the optional hook, so a message is recorded
        /// even when the hook throws. Tests use the hook to publish, unregister or throw from
        /// inside dispatch.
        /// </summary>
        private class Recorder<T> : ZIEventHandler<T>, ZICommandHandler<T>
        {
            public readonly List<T> received = new List<T>();
            public Action<T> onHandle;

            public void Handle(T message)
            {
                received.Add(message);
                onHandle?.Invoke(message);
            }
        }

        [Fact]
        public void CommandOnAppLogicBusReachesItsHandlerAndItsEventReachesTheEventHandler()
        {
            var adder = new Adder();
            var events = new Recorder<EventAdded>();
            ZCommandBus.GetBus(ZBusTag.appLogic).RegisterHandler<CmdAdd>(adder);
            ZEventBus.GetBus(ZBusTag.appLogic).RegisterHandler<EventAdded>(events);

            var command = new CmdAdd { value = 5 };
            // GetBus is called with no tag; the handler was registered on appLogic and still
            // receives the command, which shows the default bus is appLogic.
            ZCommandBus.GetBus().Publish(command);
            // The value is changed only after Publish returns, and the test still expects 5, so
            // the handler must already have consumed the command during Publish.
            command.value = 100;

            Assert.Equal(5, adder.total);
            // Exactly one event is expected, carrying the total 5.
            Assert.Equal(5, Assert.Single(events.received).total);
            // The default bus is the appLogic one; the gameplay bus is another.
            Assert.Same(ZCommandBus.GetBus(ZBusTag.appLogic), JalriNor.Skeleton.ZNewGlob<ZCommandBus>.instance);
            Assert.NotSame(ZCommandBus.GetBus(ZBusTag.appLogic), ZCommandBus.GetBus(ZBusTag.gameplay));
        }

        [Fact]
        public void MessagePublishedByAHandlerIsDeliveredAfterTheCurrentOne()
        {
            var bus = ZEventBus.GetBus(ZBusTag.gameplay);
            var order = new List<string>();
            var first = new Recorder<EventAdded>();
            var second = new Recorder<EventAdded>();
            first.onHandle = e =>
            {
                order.Add("first " + e.total);
                // Only the first message triggers a nested publish, so two messages are delivered
                // in all and dispatch does not recurse.
                if (e.total == 1)
                    bus.Publish(new EventAdded { total = 2 });
            };
            second.onHandle = e => order.Add("second " + e.total);
            // second is registered before first, so first runs ahead of it for each message.
            bus.RegisterHandler<EventAdded>(second);
            bus.RegisterHandler<EventAdded>(first);

            bus.Publish(new EventAdded { total = 1 });

            // The latest registered handler runs first; the nested message waits for both.
            Assert.Equal(new[] { "first 1", "second 1", "first 2", "second 2" }, order);
        }

        [Fact]
        public void UnregisteredHandlerGetsNothingAndSelfRemovalSkipsNoOther()
        {
            var bus = ZEventBus.GetBus(ZBusTag.appLogic);
            var leaving = new Recorder<EventAdded>();
            var staying = new Recorder<EventAdded>();
            var gone = new Recorder<EventAdded>();
            // leaving removes itself from inside its own call.
            leaving.onHandle = e => bus.UnRegisterHandler<EventAdded>(leaving);
            bus.RegisterHandler<EventAdded>(staying);
            // leaving is registered after staying, so it runs before staying. Removing itself
            // during message 1 must not cause staying to be skipped.
            bus.RegisterHandler<EventAdded>(leaving);
            bus.RegisterHandler<EventAdded>(gone);
            // gone is removed before anything is published, so it never receives a message.
            bus.UnRegisterHandler<EventAdded>(gone);

            // Trace: message 1 reaches leaving, which removes itself, and then staying. Message 2
            // reaches only staying. That gives one message for leaving and two for staying.
            bus.Publish(new EventAdded { total = 1 });
            bus.Publish(new EventAdded { total = 2 });

            Assert.Empty(gone.received);
            Assert.Single(leaving.received);
            Assert.Equal(2, staying.received.Count);
        }

        [Fact]
        public void AHandlerThatThrowsLeavesTheBusDeliveringLaterMessages()
        {
            var bus = ZEventBus.GetBus(ZBusTag.gameplay);
            var later = new Recorder<EventAdded>();
            var failing = new Recorder<EventAdded>();
            failing.onHandle = e =>
            {
                if (e.total == 1)
                    throw new InvalidOperationException();
            };
            bus.RegisterHandler<EventAdded>(later);
            // failing is registered last, so it runs first and throws before later is called for
            // message 1.
            bus.RegisterHandler<EventAdded>(failing);

            // The exception reaches the caller of Publish, and later never receives message 1.
            Assert.Throws<InvalidOperationException>(() => bus.Publish(new EventAdded { total = 1 }));
            bus.Publish(new EventAdded { total = 2 });

            // Only message 2 is expected, which shows the exception did not leave the bus stuck.
            Assert.Equal(new[] { 2 }, later.received.ConvertAll(x => x.total));
        }
    }
}
