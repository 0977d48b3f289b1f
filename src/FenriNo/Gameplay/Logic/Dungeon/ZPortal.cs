using FenriNo.Gameplay.Logic.Dungeon.Room.Object.Module;
using FenriNo.Settings.Core;

namespace FenriNo.Gameplay.Logic.Dungeon
{
    /// <summary>
    /// Built straight from a cell rather than from settings, and always faces Up.
    /// </summary>
    public class ZPortal : ZRoomObject
    {
        public ZPortal(ZRoomCellBase cell)
        {
            AddModule(new ZTransformModule(cell, ZDirection.Up));
        }
    }
}
