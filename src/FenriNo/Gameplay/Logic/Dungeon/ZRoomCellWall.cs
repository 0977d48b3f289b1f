namespace FenriNo.Gameplay.Logic.Dungeon
{
    /// <summary>
    /// Blocking cell: walls and towers. Nothing steps onto it and a fire ball stops at it.
    /// </summary>
    public class ZRoomCellWall : ZRoomCellBase
    {
    }
}
