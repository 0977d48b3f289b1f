namespace FenriNo.Gameplay.Logic.Dungeon.Room.Object.Module
{
    /// <summary>
    /// Shape of the cells a room object can step to, read by ZMovableAreaModule. A cross is the
    /// four orthogonal neighbours; a straight mover steps only along its facing.
    /// </summary>
    public enum ZMoveType
    {
        OrtogonalEveryCell,
        CrossAnyCell = OrtogonalEveryCell,
        DiagonalAnyCell,
        Straight
    }
}
