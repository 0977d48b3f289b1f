using System.Collections.Generic;
using UnityEngine;
using FenriNo.Skeleton.Messages;
using JalriNor.Skeleton;

namespace FenriNo.Common.Messaging
{
  /// <summary>
  /// One bus per tag. The bus of the appLogic tag is the singleton that ZNewGlob hands out for the
  /// bus type; the bus of any other tag lives on a child object of it, so destroying the singleton
  /// takes every tag's bus with it.
  /// </summary>
  public partial class ZMessageBus<THandler, TMessage> : MonoBehaviour
  {
    private static Dictionary<string, ZMessageBus<THandler, TMessage>> _tagBuses = new Dictionary<string, ZMessageBus<THandler, TMessage>>();

    public string busTag { get; private set; }

    protected static TBus GetBus<TBus>(string tag) where TBus : ZMessageBus<THandler, TMessage>
    {
      TBus defaultBus = ZNewGlob<TBus>.instance;
      if (defaultBus.busTag == null)
        defaultBus.busTag = ZBusTag.appLogic;
      if (tag == null || tag == defaultBus.busTag)
        return defaultBus;
      ZMessageBus<THandler, TMessage> bus;
      // A bus destroyed with an earlier singleton compares equal to null and is made again.
      if (!_tagBuses.TryGetValue(tag, out bus) || bus == null)
      {
        GameObject holder = new GameObject(string.Format("{0}_{1}", typeof (TBus).Name, tag));
        holder.transform.SetParent(defaultBus.transform, false);
        bus = holder.AddComponent<TBus>();
        bus.busTag = tag;
        _tagBuses[tag] = bus;
      }
      return (TBus) bus;
    }
  }
}
