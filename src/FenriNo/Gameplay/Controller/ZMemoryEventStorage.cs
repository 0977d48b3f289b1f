/*
 * Keeps events in a plain list and offers the same holder operations as the file-backed storage,
 * but with no persistence. Its contents last only as long as the instance does.
 */
using System.Collections.Generic;
using FenriNo.Skeleton.Events;

namespace FenriNo.Gameplay.Controller
{
    public class ZMemoryEventStorage<TEvent> : ZIEventHolder<TEvent>
        where TEvent : ZIEvent
    {
        private List<TEvent> _events;

        public ZMemoryEventStorage()
        {
            _events = new List<TEvent>();
        }

        public List<TEvent> GetAll()
        {
            // Returns the live list, so changes made to it show up in later calls.
            return _events;
        }

        public List<T> Get<T>() where T : TEvent
        {
            var results = new List<T>();

            foreach (var message in _events)
            {
                // The type test also keeps subclasses of T.
                if (message is T)
                {
                    results.Add((T)message);
                }
            }

            return results;
        }

        public void Clear()
        {
            _events.Clear();
        }

        public void Add(TEvent message)
        {
            _events.Add(message);
        }

        public bool Contains(TEvent message)
        {
            return _events.Contains(message);
        }

        public void Remove(TEvent message)
        {
            _events.Remove(message);
        }

        public void RemoveAll<T>() where T : TEvent
        {
            // Matches are gathered first so the list is not modified while it is being iterated.
            var results = Get<T>();

            foreach (var result in results)
            {
                _events.Remove(result);
            }
        }
    }
}
