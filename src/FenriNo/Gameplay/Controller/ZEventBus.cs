/*
 * Binds the generic message bus to event handlers and ZIEvent messages.
 */
using FenriNo.Skeleton.Events;

namespace FenriNo.Gameplay.Controller
{
    public class ZEventBus : ZMessageBus<ZIEventHandler<ZIEvent>, ZIEvent>
    {
    }
}
