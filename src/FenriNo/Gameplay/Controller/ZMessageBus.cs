/*
 * Generic publish/subscribe dispatcher. Handlers register per message type, and Publish sends a
 * binary-serialized copy of each message to the handlers registered for its runtime type or for
 * any base class of it. Each registration becomes an item that holds the handler reference, which
 * UnRegisterHandler uses to find it, and a closure that casts the message back to the registered
 * type. Published messages must be serializable by BinaryFormatter, since every publish clones
 * them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using FenriNo.Skeleton.Commands;
using FenriNo.Skeleton.Events;
using FenriNo.Skeleton.Messages;

namespace FenriNo.Gameplay.Controller
{
    public abstract class
        ZMessageBus<THandler, TMessage> : JalriNor.Skeleton.ZNewGlob<ZMessageBus<THandler, TMessage>>,
            ZIMessageDispatcher<THandler, TMessage>
        where THandler : ZIMessageHandler<TMessage>
        where TMessage : ZIMessage
    {
        private class ZGpMessageBusHandlerItem
        {
            public object handler { get; set; }
            public Action<ZIMessage> action { get; set; }
        }

        /// <summary>
        /// Keyed by the exact type argument used at registration. Each list keeps its handlers in
        /// registration order, which is also their call order within that key.
        /// </summary>
        private Dictionary<Type, List<ZGpMessageBusHandlerItem>> _handlers =
            new Dictionary<Type, List<ZGpMessageBusHandlerItem>>();

        protected ZMessageBus()
        {
        }

        public void RegisterHandler<T>(ZIMessageHandler<T> handler) where T : TMessage
        {
            List<ZGpMessageBusHandlerItem> items = null;

            // A missing key throws KeyNotFoundException, which is caught to create and store a new
            // list. Registering the same handler twice adds two items, so it is called twice.
            try
            {
                items = _handlers[typeof(T)];
            }
            catch (Exception e)
            {
                items = new List<ZGpMessageBusHandlerItem>();
                _handlers[typeof(T)] = items;
            }
            finally
            {
                if (null == items)
                    items = new List<ZGpMessageBusHandlerItem>();
            }

            items.Add(CreateItem(handler));
        }

        public void UnRegisterHandler<T>(ZIMessageHandler<T> handler) where T : TMessage
        {
            if (null != handler && _handlers.ContainsKey(typeof(T)))
            {
                var items = _handlers[typeof(T)];

                // Removes only the first item for this handler, compared by reference, so a
                // handler registered twice needs two calls to go away.
                int idx = items.FindIndex(x => x.handler == handler);

                if (idx >= 0) items.RemoveAt(idx);
            }
        }

        public void Publish(TMessage message)
        {
            if (null != message)
            {
                // Handlers receive a copy, not the published object, and all handlers for one
                // publish share that same copy.
                var cloneMessage = Clone(message);
                var messageType = cloneMessage.GetType();

                // Example: publishing ZGpEventHeroDestroyed reaches handlers keyed on it and on
                // ZGpEventRoomObjectDestroyed. Across keys, order follows dictionary enumeration.
                // A key that is an interface never matches, because IsSubclassOf only follows the
                // class chain.
                var pairs = _handlers.Where(pair => pair.Key == messageType || messageType.IsSubclassOf(pair.Key)).ToList();

                foreach (var pair in pairs)
                {
                    // Takes a snapshot of the list, so a handler that registers or unregisters
                    // during dispatch does not change this loop.
                    var items = new List<ZGpMessageBusHandlerItem>(pair.Value);

                    for (var i = 0; i < items.Count; ++i)
                    {
                        var item = items[i];
                        item.action(cloneMessage);
                    }
                }
            }
        }

        private ZGpMessageBusHandlerItem CreateItem<T>(ZIMessageHandler<T> handler) where T : TMessage
        {
            var item = new ZGpMessageBusHandlerItem
            {
                action = x => { handler.Handle((T)x); },
                handler = handler
            };

            return item;
        }

        private TMessage Clone(TMessage origin)
        {
            var message = default(TMessage);

            using (var stream = new MemoryStream())
            {
                var formatter = new BinaryFormatter();
                formatter.Serialize(stream, origin);
                stream.Seek(0, SeekOrigin.Begin);
                message = (TMessage)formatter.Deserialize(stream);
            }

            return message;
        }
    }
}
