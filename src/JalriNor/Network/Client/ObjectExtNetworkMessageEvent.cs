/*
 * Lets any object subscribe to, unsubscribe from and send network-message events through the
 * general event calls. Each message type is turned into an event name by
 * ZNetworkUtility.MessageTypeToEventName. Subscribers name the type as a generic argument, while
 * senders pass a message instance whose runtime type is mapped the same way.
 */
namespace JalriNor.Network.Client {
  using System;
  using Global;

  /// <summary>
  /// Extension for Object for using network messages in ZEventDispatcher
  /// </summary>
  public static class ObjectExtNetworkMessageEvent {
    public static void SubscribeNetworkMessage<TMessage>(this object obj, ZEventEntry.EventDelegate eventDelegate) {
      obj.SubscribeEvent(GetEventName(typeof(TMessage)), eventDelegate);
    }

    public static void UnsubscribeNetworkMessage<TMessage>(this object obj, ZEventEntry.EventDelegate eventDelegate) {
      obj.UnsubscribeEvent(GetEventName(typeof(TMessage)), eventDelegate);
    }

    public static void TryUnsubscribeNetworkMessage<TMessage>(this object obj, ZEventEntry.EventDelegate eventDelegate) {
      obj.TryUnsubscribeEvent(GetEventName(typeof(TMessage)), eventDelegate);
    }

    /// <summary>
    /// networkMessage must be non-null, since its GetType is called; the parameter keys and values
    /// go to SendEvent unchanged.
    /// </summary>
    public static void SendNetworkMessageEvent(this object sender, object networkMessage, string paramKey1, object paramValue1, params object[] otherParams) {
      string eventName = GetEventName(networkMessage.GetType());
      sender.SendEvent(eventName, paramKey1, paramValue1, otherParams);
    }

    private static string GetEventName(Type messageType) {
      return ZNetworkUtility.MessageTypeToEventName(messageType);
    }
  }
}
