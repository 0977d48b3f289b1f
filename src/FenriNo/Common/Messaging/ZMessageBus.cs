/*
 * Dispatches messages to handlers registered by message type, including handlers registered for a
 * base class of the message's runtime type. Publish puts a clone of each message on a queue.
 * Processing starts only when the queue was empty, so a message published from inside a handler
 * runs after the current message finishes rather than nested inside it. Each message is removed
 * from the queue only after all its handlers return. A handler exception clears the queue and is
 * rethrown to the publisher.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FenriNo.Skeleton.Messages;

namespace FenriNo.Common.Messaging
{
  public partial class ZMessageBus<THandler, TMessage> : ZIMessageDispatcher<THandler, TMessage>
    where THandler : ZIMessageHandler<TMessage>
    where TMessage : class, ZIMessage
  {
    private Dictionary<Type, List<ZMessageBusHandlerItem>> _handlers = new Dictionary<Type, List<ZMessageBusHandlerItem>>();
    private Queue<TMessage> _publishQueue = new Queue<TMessage>();

    public void RegisterHandler<T>(ZIMessageHandler<T> handler) where T : TMessage
    {
      List<ZMessageBusHandlerItem> busHandlerItem = null;
      try
      {
        // The dictionary indexer throws when no list exists for T; the catch creates and stores
        // one.
        busHandlerItem = this._handlers[typeof (T)];
      }
      catch (Exception)
      {
        busHandlerItem = new List<ZMessageBusHandlerItem>();
        this._handlers[typeof (T)] = busHandlerItem;
      }
      if (busHandlerItem == null)
        busHandlerItem = new List<ZMessageBusHandlerItem>();
      busHandlerItem.Add(this.CreateItem<T>(handler));
    }

    public void UnRegisterHandler<T>(ZIMessageHandler<T> handler) where T : TMessage
    {
      if (handler == null || !this._handlers.ContainsKey(typeof (T)))
        return;
      List<ZMessageBusHandlerItem> source = this._handlers[typeof (T)];
      // Only the first matching registration is removed, so a handler registered twice stays
      // registered once.
      int index = source.FindIndex(x => x.handler == handler);
      if (index < 0)
        return;
      source.RemoveAt(index);
    }

    public void Publish(TMessage message)
    {
      if (message == null)
        return;
      // The cast means TMessage must implement ICloneable; handlers receive the clone, not the
      // caller's object.
      this._publishQueue.Enqueue(((ICloneable) message).Clone() as TMessage);
      // Count above one means a Process call is already running further up the stack and will
      // reach this message.
      if (this._publishQueue.Count != 1)
        return;
      this.Process();
    }

    private ZMessageBusHandlerItem CreateItem<T>(ZIMessageHandler<T> handler) where T : TMessage
    {
      return new ZMessageBusHandlerItem()
      {
        action = x => handler.Handle((T) x),
        handler = handler
      };
    }

    private void Process()
    {
      if (this._publishQueue.Count > 0)
      {
        TMessage message = this._publishQueue.Peek();
        Type messageType = message.GetType();
        try
        {
          // Matches the exact type or any base class, but not interfaces, because IsSubclassOf
          // ignores them. ToList snapshots the keys so handlers may register new types during
          // dispatch.
          foreach (Type key in this._handlers.Where(pair =>
          {
            if (pair.Key != messageType)
              return messageType.IsSubclassOf(pair.Key);
            return true;
          }).Select(y => y.Key).ToList())
          {
            List<ZMessageBusHandlerItem> busHandlerItemList = this._handlers[key];
            if (busHandlerItemList != null && busHandlerItemList.Count > 0)
            {
              // Walks from the last registered handler to the first, so a handler that unregisters
              // itself does not shift the ones still to run.
              for (int index = busHandlerItemList.Count - 1; index >= 0; --index)
              {
                ZMessageBusHandlerItem busHandlerItem = busHandlerItemList[index];
                if (busHandlerItem != null)
                  busHandlerItem.action(message);
              }
            }
          }
        }
        catch
        {
          // Dropping every queued message keeps a failed message from blocking later publishes.
          this._publishQueue.Clear();
          throw;
        }
        this._publishQueue.Dequeue();
      }
      if (this._publishQueue.Count <= 0)
        return;
      // Recursion handles messages queued during dispatch; a long run of handler-published
      // messages deepens the stack by one call each.
      this.Process();
    }

    private class ZMessageBusHandlerItem
    {
      public object handler { get; set; }

      public Action<ZIMessage> action { get; set; }
    }
  }
}
