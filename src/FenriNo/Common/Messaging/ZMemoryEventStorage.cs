/*
 * Keeps events in a plain in-memory list with the same holder interface as the file-backed
 * storage, with no persistence.
 */
using System;
using System.Collections.Generic;
using FenriNo.Skeleton.Events;
using FenriNo.Skeleton.Messages;

namespace FenriNo.Common.Messaging
{
  public class ZMemoryEventStorage<TEvent> : ZIEventHolder<TEvent>, IDisposable, ZIMessageHolder<TEvent>
    where TEvent : ZIEvent
  {
    private List<TEvent> _events;

    public ZMemoryEventStorage()
    {
      this._events = new List<TEvent>();
    }

    public void Dispose()
    {
      this._events.Clear();
    }

    public List<TEvent> GetAll()
    {
      // Returns the live list, so changes by the caller act on the storage directly.
      return this._events;
    }

    public List<T> Get<T>() where T : TEvent
    {
      List<T> objList = new List<T>();
      foreach (TEvent event1 in this._events)
      {
        if (event1 is T)
          objList.Add((T) (object) event1);
      }
      return objList;
    }

    public void Clear()
    {
      this._events.Clear();
    }

    public void Add(TEvent message)
    {
      this._events.Add(message);
    }

    public bool Contains(TEvent message)
    {
      return this._events.Contains(message);
    }

    public void Remove(TEvent message)
    {
      // Removes every entry equal to the message, not just the first; null entries are never
      // matched.
      this._events.RemoveAll(x =>
      {
        if (x != null)
          return x.Equals(message);
        return false;
      });
    }

    public void RemoveAll<T>() where T : TEvent
    {
      // Get returns a new list, so removing from _events while looping over it is allowed.
      foreach (TEvent message in this.Get<T>())
        this._events.Remove(message);
    }
  }
}
