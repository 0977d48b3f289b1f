/*
 * Lets several coroutine handlers react to one named event in priority order, each running to
 * completion before the next starts. The dispatcher subscribes itself to the underlying event
 * system once per event name, when the first handler for that name arrives. It drops that
 * subscription when the last handler is removed. Per-name flags record whether a chain is running
 * or finished, so callers can poll IsEventProcessing and IsEventHandled.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using JalriNor;
using JalriNor.Global;
using JalriNor.Skeleton;

namespace FenriNo.Common.Managers
{
  public class ZEventChainDispatcher : ZNewGlob<ZEventChainDispatcher>
  {
    private Dictionary<string, List<Handler>> _handlers = new Dictionary<string, List<Handler>>();
    private Dictionary<string, bool> _processingEvents = new Dictionary<string, bool>();
    private Dictionary<string, bool> _handledEvents = new Dictionary<string, bool>();

    public void Subscribe(string eventName, Func<ZEventContext, IEnumerator> func, int priority = 0)
    {
      // First handler for a name: the dispatcher itself listens to the event, and later handlers
      // only join the list.
      if (!this._handlers.ContainsKey(eventName))
      {
        this.SubscribeEvent(eventName, new ZEventEntry.EventDelegate(this.OnEventHandle));
        this._handlers[eventName] = new List<Handler>();
      }
      this._handlers[eventName].Add(new Handler()
      {
        func = func,
        priority = priority
      });
    }

    public void Unsubscribe(string eventName, Func<ZEventContext, IEnumerator> func)
    {
      if (!this._handlers.ContainsKey(eventName))
        return;
      // Removes every entry with this delegate, including duplicates subscribed more than once.
      this._handlers[eventName].RemoveAll(x => x.func == func);
      if (this._handlers[eventName].Count != 0)
        return;
      this.UnsubscribeEvent(eventName, new ZEventEntry.EventDelegate(this.OnEventHandle));
      this._handlers.Remove(eventName);
    }

    public bool IsEventHandled(string eventName)
    {
      // A name that has never fired reports as handled, so callers waiting on it do not block.
      if (!this._handledEvents.ContainsKey(eventName))
        return true;
      if (this._handledEvents.ContainsKey(eventName))
        return this._handledEvents[eventName];
      return false;
    }

    public bool IsEventProcessing(string eventName)
    {
      if (this._processingEvents.ContainsKey(eventName))
        return this._processingEvents[eventName];
      return false;
    }

    private void OnEventHandle(ZEventContext eventContext)
    {
      this.StartCoroutine(this.CoExecute(eventContext));
    }

    private IEnumerator CoExecute(ZEventContext eventContext)
    {
      string key = eventContext.eventName;
      // Flags are set per name, so two events with the same name overlapping would share and
      // overwrite them.
      this._processingEvents[key] = true;
      this._handledEvents[key] = false;
      // OrderBy sorts ascending and is stable: priority 0 runs before 5, and equal priorities keep
      // subscription order. Each handler coroutine is awaited before the next starts.
      foreach (Handler handler in this._handlers[key].OrderBy(x => x.priority))
        yield return this.StartCoroutine(handler.func(eventContext));
      this._processingEvents[key] = false;
      this._handledEvents[key] = true;
    }

    private class Handler
    {
      public int priority;
      public Func<ZEventContext, IEnumerator> func;
    }
  }
}
