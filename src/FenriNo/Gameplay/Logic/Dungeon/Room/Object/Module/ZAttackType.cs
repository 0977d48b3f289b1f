namespace FenriNo.Gameplay.Logic.Dungeon.Room.Object.Module
{
    /// <summary>
    /// Shape of the cells a room object can attack, read by ZAttackableAreaModule. A cross is the
    /// four orthogonal neighbours (the ork "attacks only along rows and columns").
    /// </summary>
    public enum ZAttackType
    {
        OrtogonalEveryCell,
        CrossAnyCell = OrtogonalEveryCell,
        DiagonalAnyCell,
        Straight,
        CurrentPosition
    }
}
