/*
 * Binds the generic message bus to command handlers and ZICommand messages.
 */
using FenriNo.Skeleton.Commands;

namespace FenriNo.Gameplay.Controller
{
    public class ZCommandBus : ZMessageBus<ZICommandHandler<ZICommand>, ZICommand>
    {
    }
}
