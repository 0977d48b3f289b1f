/*
 * Routes each message to the module methods registered for its type and gathers the events they
 * produce. AddModule attaches a module and reflects its handler interfaces into a map keyed by
 * message type full name. Process looks up the message's runtime type, runs the matching handlers
 * in descending priority against one shared context, then publishes whatever the context holds
 * under its events entry. RemoveModule, Clear and Dispose detach modules and drop their entries.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using FenriNo.Skeleton.Messages;
using FenriNo.Gameplay.Logic.Pipeline.Ext;

namespace FenriNo.Gameplay.Logic.Pipeline.Core
{
    /// <summary>
    /// Base for a command pipeline: modules register Handle methods by message type, and Process
    /// runs them in priority order, then publishes the events they left in the context when it has
    /// an event dispatcher.
    /// </summary>
    public class ZGpPipeline : IDisposable
    {
        /// <summary>
        /// When null, PublishEvents skips every event, so Process only leaves its events in the
        /// context.
        /// </summary>
        protected ZIMessageDispatcher<FenriNo.Skeleton.Events.ZIEventHandler<FenriNo.Skeleton.Events.ZIEvent>, FenriNo.Skeleton.Events.ZIEvent> _eventDispatcher;
        protected ZIMessageDispatcher<FenriNo.Skeleton.Commands.ZICommandHandler<FenriNo.Skeleton.Commands.ZICommand>, FenriNo.Skeleton.Commands.ZICommand> _commandDispatcher;
        
        private List<ZGpPipelineModule> _modules;
        /// <summary>
        /// Maps a message type's full name to its handlers in registration order; GetHandlers sorts
        /// by priority on each lookup.
        /// </summary>
        private Dictionary<string, List<ZGpPipileHandlerInfo>> _handlers;

        /// <summary>
        /// Without dispatchers the events stay in the context for the caller to publish.
        /// </summary>
        public ZGpPipeline() : this(null, null)
        {
        }

        protected ZGpPipeline(ZIMessageDispatcher<FenriNo.Skeleton.Commands.ZICommandHandler<FenriNo.Skeleton.Commands.ZICommand>, FenriNo.Skeleton.Commands.ZICommand> commandDispatcher, ZIMessageDispatcher<FenriNo.Skeleton.Events.ZIEventHandler<FenriNo.Skeleton.Events.ZIEvent>, FenriNo.Skeleton.Events.ZIEvent> eventDispatcher)
        {
            _commandDispatcher = commandDispatcher;
            _eventDispatcher = eventDispatcher;

            _modules = new List<ZGpPipelineModule>();
            _handlers = new Dictionary<string, List<ZGpPipileHandlerInfo>>();
        }

        public void Dispose()
        {
            // The subclass hook runs before Clear, so modules are still attached and registered
            // while it runs.
            DoDispose();
            Clear();
        }

        public void AddModule(ZGpPipelineModule module)
        {
            if (module != null)
            {
                // Attach runs before the module is stored or its handlers are registered, so its
                // handlers are not yet in the map during its DoAttach.
                module.Attach(this);

                // Adding the same instance twice stores it twice and registers its handlers twice,
                // so each runs twice per message.
                _modules.Add(module);

                {
                    // Registration reflects over every closed ZIGpPipelineHandler<T> the module
                    // implements, so one module can serve several message types.
                    var type = module.GetType();
                    var interfaces = type.GetInterfaces();
                    foreach (var it in interfaces)
                    {
                        if (it.IsGenericType && it.GetGenericTypeDefinition() == typeof(ZIGpPipelineHandler<>))
                        {
                            var messageType = it.GetGenericArguments()[0];
                            var mapping = type.GetInterfaceMap(it);
                            var method = mapping.TargetMethods.First(x => x.Name == "Handle");
                            // Because the key is the full name, GetHandlers matches only messages
                            // whose runtime type is exactly this type, not its subclasses.
                            var key = messageType.FullName;

                            if (method != null && !string.IsNullOrEmpty(key))
                            {
                                if (!_handlers.ContainsKey(key))
                                {
                                    _handlers[key] = new List<ZGpPipileHandlerInfo>();
                                }

                                // Handlers without ZGpAttPipelinePriority get 0; higher values run
                                // first.
                                var priority = 0;
                                // Read from the implementing method rather than the interface
                                // method, with inherited attributes ignored.
                                var attributes = method.GetCustomAttributes(typeof(ZGpAttPipelinePriority), false);
                                if (attributes.Length > 0)
                                {
                                    var pr = (ZGpAttPipelinePriority) attributes[0];
                                    priority = pr.value;
                                }

                                // Entries are appended here; RemoveModule and Clear drop them
                                // again, so a removed module's handlers no longer run.
                                _handlers[key].Add(new ZGpPipileHandlerInfo
                                {
                                    module = module,
                                    command = key,
                                    handleDelegate = (command, getter) => method.Invoke(module, new object[] {command, getter}),
                                    priority = priority
                                });
                            }
                        }
                    }
                }
            }
        }

        public void RemoveModule(ZGpPipelineModule module)
        {
            if (_modules.Contains(module))
            {
                module.Detach();
                // RemoveAll clears every copy of a module that was added more than once.
                _modules.RemoveAll(x => x == module);
                foreach (var list in _handlers.Values)
                {
                    list.RemoveAll(x => x.module == module);
                }
            }
        }

        public void Clear()
        {
            foreach (var module in _modules)
            {
                module.Detach();
            }

            _modules.Clear();
            _handlers.Clear();
        }

        protected virtual void DoDispose()
        {
        }

        #region MessageHandler

        public void Process(object message, ZHandleContext context)
        {
            var handlers = GetHandlers(message);

            foreach (var it in handlers)
            {
                // Every handler receives the same context through a getter, so values or events
                // stored by one handler are visible to the lower-priority handlers after it.
                // Invoke wraps a handler's exception in TargetInvocationException, which stops the
                // loop before any event is published.
                it.handleDelegate(message, () => context);
            }

            // Events stay in the context after publishing, so a context reused for another Process
            // call publishes its earlier events again unless the caller clears it.
            PublishEvents(context.GetEvents());
        }

        private delegate void HandleDelegate(object command, Func<ZHandleContext> contextGetter);

        private class ZGpPipileHandlerInfo
        {
            public ZGpPipelineModule module { get; set; }
            public string command { get; set; }
            public HandleDelegate handleDelegate { get; set; }
            public int priority { get; set; }
        }

        /// <summary>
        /// Returns a new empty list for a null message or an unregistered type, the stored list
        /// itself when it holds one entry, and a sorted copy otherwise. OrderByDescending is
        /// stable, so equal priorities keep registration order: priorities 0, 2, 0 from modules A,
        /// B, C run as B, A, C.
        /// </summary>
        private List<ZGpPipileHandlerInfo> GetHandlers(object message)
        {
            var handlers = new List<ZGpPipileHandlerInfo>();

            if (message != null)
            {
                var type = message.GetType();
                var key = type.FullName;
                if (!string.IsNullOrEmpty(key))
                {
                    if (_handlers.ContainsKey(key))
                    {
                        handlers = _handlers[key];
                    }
                }
            }

            if (handlers.Count > 1)
            {
                handlers = handlers.OrderByDescending(x => x.priority).ToList();
            }

            return handlers;
        }

        private void PublishEvents(List<FenriNo.Skeleton.Events.ZIEvent> events)
        {
            if (events != null && events.Count > 0)
            {
                PublishEvents(events.ToArray());
            }
        }

        private void PublishEvents(params FenriNo.Skeleton.Events.ZIEvent[] events)
        {
            foreach (var evt in events)
            {
                // Null entries are skipped one at a time, so the rest of the array is still
                // published.
                if (evt != null && _eventDispatcher != null)
                {
                    _eventDispatcher.Publish(evt);
                }
            }
        }

        #endregion
    }
}
