using FenriNo.Skeleton.Commands;

namespace FenriNo.Common.Messaging
{
  /// <summary>
  /// Command bus. GetBus() and ZNewGlob&lt;ZCommandBus&gt;.instance are the bus of the appLogic tag.
  /// </summary>
  public class ZCommandBus : ZMessageBus<ZICommandHandler<ZICommand>, ZICommand>
  {
    public static ZCommandBus GetBus(string tag = ZBusTag.appLogic)
    {
      return GetBus<ZCommandBus>(tag);
    }
  }
}
