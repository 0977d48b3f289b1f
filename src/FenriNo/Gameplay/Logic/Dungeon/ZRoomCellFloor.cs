namespace FenriNo.Gameplay.Logic.Dungeon
{
    /// <summary>
    /// Walkable cell: room objects stand, move and attack only on floor cells.
    /// </summary>
    public class ZRoomCellFloor : ZRoomCellBase
    {
    }
}
