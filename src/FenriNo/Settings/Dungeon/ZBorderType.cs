/*
 * Lists four border sides, numbered Top 0, Bottom 1, Left 2 and Right 3.
 */
namespace FenriNo.Settings.Dungeon
{
    public enum ZBorderType
    {
        Top = 0,
        Bottom,
        Left,
        Right
    }
}
