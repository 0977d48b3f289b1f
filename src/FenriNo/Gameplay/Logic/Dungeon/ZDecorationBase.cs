using FenriNo.Gameplay.Logic.Dungeon.Room.Object.Module;
using FenriNo.Settings.Dungeon;

namespace FenriNo.Gameplay.Logic.Dungeon
{
    /// <summary>
    /// A decoration only takes up its cell: it blocks moves and stops fire balls.
    /// </summary>
    public class ZDecorationBase : ZRoomObject
    {
        public static ZDecorationBase Create(ZDecorationBaseSettings decorationSettings, ZRoomCellBase cell)
        {
            var result = new ZDecorationBase();
            result.AddModule(new ZTransformModule(cell, decorationSettings.rotation));
            return result;
        }
    }
}
