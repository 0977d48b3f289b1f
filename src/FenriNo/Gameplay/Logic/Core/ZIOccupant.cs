/*
 * Declares Occupy, which takes a room cell and a context of type T and returns a list of events.
 */
using System.Collections.Generic;
using FenriNo.Skeleton.Events;
using FenriNo.Gameplay.Logic.Dungeon;

namespace FenriNo.Gameplay.Logic.Core
{
    public interface ZIOccupant<T>
    {
        List<ZIEvent> Occupy(ZRoomCellBase targetCell, T context);
    }
}
