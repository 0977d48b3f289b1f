/*
 * Routes typed queries to registered handlers and hands back a result. Handlers are kept in lists
 * under a string key built from the full names of the query and result types. Each handler is
 * wrapped in an item whose delegate casts the query, calls the handler and returns its out value
 * as an object. GetResult looks up the key for its type pair and runs that list in registration
 * order, so a handler must be registered before a query for its pair is sent.
 */
using System;
using System.Collections.Generic;
using FenriNo.Skeleton.Queries;

namespace FenriNo.Gameplay.Controller
{
    /// <summary>
    /// Singleton query bus keyed by the query and result type pair.
    /// </summary>
    public class ZQueryBus : JalriNor.Skeleton.ZNewGlob<ZQueryBus>, ZIQueryDispatcher
    {
        /// <summary>
        /// Pairs a handler with a delegate typed only on ZIQuery and object, so handlers for
        /// different generic pairs can share one list type.
        /// </summary>
        private class ZGpMessageBusHandlerItem
        {
            public string handlerFullName { get; set; }
            public object handlerInstance { get; set; }
            public Func<ZIQuery, object> action { get; set; }
        }

        private Dictionary<string, List<ZGpMessageBusHandlerItem>> _handlers =
            new Dictionary<string, List<ZGpMessageBusHandlerItem>>();

        public void RegisterHandler<TQuery, TResult>(ZIQueryHandler<TQuery, TResult> handler) where TQuery : ZIQuery
        {
            List<ZGpMessageBusHandlerItem> items = null;

            // Key combines full type names, e.g. "A.Query_System.Int32".
            var handlerName = GetHandlerName(typeof(TQuery), typeof(TResult));

            // A missing key makes the indexer throw, and the catch then creates the list and
            // stores it under that key.
            try
            {
                items = _handlers[handlerName];
            }
            catch (Exception e)
            {
                items = new List<ZGpMessageBusHandlerItem>();
                _handlers[handlerName] = items;
            }
            finally
            {
                if (null == items)
                    items = new List<ZGpMessageBusHandlerItem>();
            }

            // Duplicates are not checked, so registering the same handler twice makes it run twice
            // for each query.
            items.Add(CreateItem(handler));
        }

        public void UnRegisterHandler<TQuery, TResult>(ZIQueryHandler<TQuery, TResult> handler) where TQuery : ZIQuery
        {
            var handlerName = GetHandlerName(typeof(TQuery), typeof(TResult));

            if (null != handler && _handlers.ContainsKey(handlerName))
            {
                var items = _handlers[handlerName];

                // Matches by instance, so it removes the handler that was passed for this pair.
                int idx = items.FindIndex(x => ReferenceEquals(x.handlerInstance, handler));

                // Only the first matching entry is removed, and a list left empty stays in the
                // dictionary.
                if (idx >= 0) items.RemoveAt(idx);
            }
        }

        public TResult GetResult<TQuery, TResult>(TQuery query) where TQuery : ZIQuery
        {
            var handlerName = GetHandlerName(typeof(TQuery), typeof(TResult));
            TResult result = default(TResult);

            if (null != query && _handlers.ContainsKey(handlerName))
            {
                var items = _handlers[handlerName];

                // Every handler runs, but the last one's result is returned.
                for (var i = 0; i < items.Count; ++i)
                {
                    var item = items[i];

                    // The delegate returns object, so a value-type result is boxed in the item and
                    // unboxed by this cast.
                    result = (TResult)item.action(query);
                }
            }

            // With no handler or a null query the default of TResult is returned.
            return result;
        }

        private string GetHandlerName(Type queryType, Type resultType)
        {
            return string.Format("{0}_{1}", queryType.FullName, resultType.FullName);
        }

        private ZGpMessageBusHandlerItem CreateItem<TQuery, TResult>(ZIQueryHandler<TQuery, TResult> handler)
            where TQuery : ZIQuery
        {
            var handlerName = GetHandlerName(typeof(TQuery), typeof(TResult));

            var item = new ZGpMessageBusHandlerItem
            {
                action = (ZIQuery query) =>
                {
                    TResult result = default(TResult);
                    // Items are found only under the key built from TQuery, so this cast targets
                    // the type GetResult was called with.
                    handler.Handle((TQuery)query, out result);
                    return result;
                },
                handlerFullName = handlerName,
                handlerInstance = handler
            };

            return item;
        }
    }
}
