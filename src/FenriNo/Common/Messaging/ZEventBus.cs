using FenriNo.Skeleton.Events;

namespace FenriNo.Common.Messaging
{
  /// <summary>
  /// Event bus. GetBus() and ZNewGlob&lt;ZEventBus&gt;.instance are the bus of the appLogic tag.
  /// </summary>
  public class ZEventBus : ZMessageBus<ZIEventHandler<ZIEvent>, ZIEvent>
  {
    public static ZEventBus GetBus(string tag = ZBusTag.appLogic)
    {
      return GetBus<ZEventBus>(tag);
    }
  }
}
