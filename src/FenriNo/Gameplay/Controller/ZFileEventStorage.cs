/*
 * Keeps a list of events in memory and mirrors it to a JSON file named after the path given to the
 * constructor. The constructor loads the file once, and reads are then served from the cached
 * list. Add, Remove, RemoveAll and Clear change the list first and then save it. The JSON embeds
 * .NET type names so subtypes of TEvent come back as themselves, and a nested binder limits which
 * types those names may resolve to.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using FenriNo.Skeleton.Events;
using JalriNor;

namespace FenriNo.Gameplay.Controller
{
    /// <summary>
    /// Event holder persisted as a JSON file under persistentDataPath; every mutating call
    /// rewrites the whole file.
    /// </summary>
    public class ZFileEventStorage<TEvent> : ZIEventHolder<TEvent>
        where TEvent : ZIEvent
    {
        /// <summary>
        /// Resolves the type names found in the JSON and rejects any type outside the allow-list
        /// below, so loading a file can only create the types that list accepts.
        /// </summary>
        private class ZEventTypeBinder : DefaultSerializationBinder
        {
            /// <summary>
            /// First segment of this class's namespace. For FenriNo.Gameplay.Controller it is
            /// FenriNo, so types in FenriNo or in any FenriNo.* namespace pass.
            /// </summary>
            private static readonly string RootNamespace =
                typeof(ZFileEventStorage<TEvent>).Namespace.Split('.')[0];

            /// <summary>
            /// The default binder looks the type up first. If IsAllowed then rejects it, the thrown
            /// JsonSerializationException aborts the whole deserialization.
            /// </summary>
            public override Type BindToType(string assemblyName, string typeName)
            {
                var type = base.BindToType(assemblyName, typeName);

                if (!IsAllowed(type))
                {
                    throw new JsonSerializationException(String.Format("Type '{0}' is not allowed in event storage.", typeName));
                }

                return type;
            }

            /// <summary>
            /// Recursive check: arrays by their element type, generics by their definition and
            /// every argument, then built-in scalar types, then namespace. Example:
            /// List&lt;ZGameplayId&gt;[] passes through its element List&lt;&gt;, which is in
            /// System.Collections.Generic, and then through its argument, provided ZGameplayId
            /// lives under FenriNo.
            /// </summary>
            private static bool IsAllowed(Type type)
            {
                if (type.IsArray)
                {
                    return IsAllowed(type.GetElementType());
                }

                if (type.IsGenericType)
                {
                    var definition = type.GetGenericTypeDefinition();

                    // Only Nullable<> and System.Collections.Generic definitions are accepted. Any
                    // other generic type is rejected here, even one from the root namespace.
                    if (definition != typeof(Nullable<>) && definition.Namespace != "System.Collections.Generic")
                    {
                        return false;
                    }

                    foreach (var argument in type.GetGenericArguments())
                    {
                        if (!IsAllowed(argument))
                        {
                            return false;
                        }
                    }

                    return true;
                }

                // Non-generic built-ins are accepted by name. Other System types such as object
                // fall through to the namespace test and fail it.
                if (type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(decimal) ||
                    type == typeof(DateTime) || type == typeof(TimeSpan) || type == typeof(Guid))
                {
                    return true;
                }

                var ns = type.Namespace;
                // A type with no namespace is rejected. A prefix such as FenriNoX also fails,
                // because the test requires the exact root or the root followed by a dot.
                return ns != null && (ns == RootNamespace || ns.StartsWith(RootNamespace + "."));
            }
        }

        /// <summary>
        /// TypeNameHandling.All writes $type for every object and collection, which lets runtime
        /// subtypes survive inside a List&lt;TEvent&gt;.
        /// </summary>
        protected JsonSerializerSettings _jsonSerializerSettings = new JsonSerializerSettings
        {
            TypeNameHandling = TypeNameHandling.All,
            Binder = new ZEventTypeBinder()
        };

        private string _pathName;
        /// <summary>
        /// The single in-memory copy. Every public method works on it, and each mutating method
        /// saves it right after changing it.
        /// </summary>
        private List<TEvent> _cachedEvents;

        public ZFileEventStorage(string filePath)
        {
            _pathName = filePath;
            _cachedEvents = Load(_pathName);
        }

        public List<TEvent> GetAll()
        {
            // Returns the live cached list, so changes made through it bypass Save and reach the
            // file only on the next mutating call.
            return _cachedEvents;
        }

        /// <summary>
        /// Linear filter over the cache. Because it uses a type test, results include subclasses of
        /// T, kept in stored order.
        /// </summary>
        public List<T> Get<T>() where T : TEvent
        {
            var results = new List<T>();

            foreach (var message in _cachedEvents)
            {
                if (message is T)
                {
                    results.Add((T)message);
                }
            }

            return results;
        }

        public void Clear()
        {
            _cachedEvents = new List<TEvent>();
            // Writes an empty list instead of deleting the file, so a later Load reads it back as
            // empty.
            Save(_pathName, _cachedEvents);
        }

        public void Add(TEvent message)
        {
            _cachedEvents.Add(message);
            Save(_pathName, _cachedEvents);
        }
        
        public bool Contains(TEvent message)
        {
            // List.Contains compares with the event type's Equals, which is reference equality
            // unless that type overrides it.
            return _cachedEvents.Contains(message);
        }

        public void Remove(TEvent message)
        {
            // Removes only the first match, and the file is saved even when nothing was removed.
            _cachedEvents.Remove(message);
            Save(_pathName, _cachedEvents);
        }

        public void RemoveAll<T>() where T : TEvent
        {
            // Matches are collected first because removing from _cachedEvents while iterating over
            // it would throw.
            var results = Get<T>();

            foreach (var result in results)
            {
                // Removals are persisted once after the loop.
                _cachedEvents.Remove(result);
            }

            Save(_pathName, _cachedEvents);
        }

        private List<TEvent> Load(string destPath)
        {
            List<TEvent> events;

            // Save builds the same path: persistentDataPath combined with the name plus .json. For
            // example, events becomes persistentDataPath/events.json.
            var path = Path.Combine(UnityEngine.Application.persistentDataPath, String.Format("{0}.json", destPath));

            if (!ZFileApi.instance.FileExists(path))
            {
                events = new List<TEvent>();
            }
            else
            {
                var json = ZFileApi.instance.ReadFile(path);
                // Type names in the file pass through ZEventTypeBinder. A rejected type throws,
                // and that exception propagates out of the constructor.
                events = JsonConvert.DeserializeObject<List<TEvent>>(json, _jsonSerializerSettings);
            }

            return events;
        }

        private void Save(string destPath, List<TEvent> events)
        {
            var json = JsonConvert.SerializeObject(events, _jsonSerializerSettings);
            var path = Path.Combine(UnityEngine.Application.persistentDataPath, String.Format("{0}.json", destPath));

            // FileMode.Create truncates an existing file, so the file holds only the latest list.
            // Reads go through ZFileApi, while writes use FileStream directly.
            using (var file = new FileStream(path, FileMode.Create))
            using (TextWriter writer = new StreamWriter(file))
            {
                writer.Write(json);
            }
        }
    }
}
