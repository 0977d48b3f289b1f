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
    private Dictionary<Type, List<ZMessageBus<THandler, TMessage>.ZMessageBusHandlerItem>> _handlers = new Dictionary<Type, List<ZMessageBus<THandler, TMessage>.ZMessageBusHandlerItem>>();
    private Queue<TMessage> _publishQueue = new Queue<TMessage>();

    public void RegisterHandler<T>(ZIMessageHandler<T> handler) where T : TMessage
    {
      List<ZMessageBus<THandler, TMessage>.ZMessageBusHandlerItem> busHandlerItem = (List<ZMessageBus<THandler, TMessage>.ZMessageBusHandlerItem>) null;
      try
      {
        // A missing key throws, and the catch creates and stores the list. Registering the same
        // handler twice adds it twice.
        busHandlerItem = this._handlers[typeof (T)];
      }
      catch (Exception ex)
      {
        busHandlerItem = new List<ZMessageBus<THandler, TMessage>.ZMessageBusHandlerItem>();
        this._handlers[typeof (T)] = busHandlerItem;
      }
      if (busHandlerItem == null)
        busHandlerItem = new List<ZMessageBus<THandler, TMessage>.ZMessageBusHandlerItem>();
      busHandlerItem.Add(this.CreateItem<T>(handler));
    }

    public void UnRegisterHandler<T>(ZIMessageHandler<T> handler) where T : TMessage
    {
      if (handler == null || !this._handlers.ContainsKey(typeof (T)))
        return;
      List<ZMessageBus<THandler, TMessage>.ZMessageBusHandlerItem> source = this._handlers[typeof (T)];
      // Matches by reference and removes only the first match.
      int index = source.FindIndex((Predicate<ZMessageBus<THandler, TMessage>.ZMessageBusHandlerItem>) (x => x.handler == (object) handler));
      if (index < 0)
        return;
      source.RemoveAt(index);
    }

    public void Publish(TMessage message)
    {
      if ((object) message == null)
        return;
      // Handlers receive a clone, so later changes by the caller do not reach them. The message
      // must implement ICloneable.
      this._publishQueue.Enqueue(((ICloneable) message).Clone() as TMessage);
      // A count above one means Process is already running further up the stack, for example when
      // a handler publishes. That message is handled after the current one, which keeps delivery
      // in FIFO order.
      if (this._publishQueue.Count != 1)
        return;
      this.Process();
    }

    private ZMessageBus<THandler, TMessage>.ZMessageBusHandlerItem CreateItem<T>(ZIMessageHandler<T> handler) where T : TMessage
    {
      return new ZMessageBus<THandler, TMessage>.ZMessageBusHandlerItem()
      {
        action = (Action<ZIMessage>) (x => handler.Handle((T) x)),
        handler = (object) handler
      };
    }

    private void Process()
    {
      if (this._publishQueue.Count > 0)
      {
        TMessage message = this._publishQueue.Peek();
        Type messageType = message.GetType();
        // Matches the exact type and its base classes, not interfaces. ToList snapshots the keys
        // so handlers may register new types during delivery.
        try
        {
        foreach (Type key in this._handlers.Where<KeyValuePair<Type, List<ZMessageBus<THandler, TMessage>.ZMessageBusHandlerItem>>>((Func<KeyValuePair<Type, List<ZMessageBus<THandler, TMessage>.ZMessageBusHandlerItem>>, bool>) (pair =>
        {
          if (pair.Key != messageType)
            return messageType.IsSubclassOf(pair.Key);
          return true;
        })).Select<KeyValuePair<Type, List<ZMessageBus<THandler, TMessage>.ZMessageBusHandlerItem>>, Type>((Func<KeyValuePair<Type, List<ZMessageBus<THandler, TMessage>.ZMessageBusHandlerItem>>, Type>) (y => y.Key)).ToList<Type>())
        {
          List<ZMessageBus<THandler, TMessage>.ZMessageBusHandlerItem> busHandlerItemList = this._handlers[key];
          if (busHandlerItemList != null && busHandlerItemList.Count > 0)
          {
            // Runs the most recently registered handler first. Going backwards lets a handler
            // remove itself without skipping the next one.
            for (int index = busHandlerItemList.Count - 1; index >= 0; --index)
            {
              ZMessageBus<THandler, TMessage>.ZMessageBusHandlerItem busHandlerItem = busHandlerItemList[index];
              if (busHandlerItem != null)
                busHandlerItem.action((ZIMessage) message);
            }
          }
        }
        }
        catch
        {
          this._publishQueue.Clear();
          throw;
        }
        // Dequeued only after all handlers have run, so a nested Publish sees a count above one.
        this._publishQueue.Dequeue();
      }
      if (this._publishQueue.Count <= 0)
        return;
      this.Process();
    }

    private class ZMessageBusHandlerItem
    {
      public object handler { get; set; }

      public Action<ZIMessage> action { get; set; }
    }
  }
}
