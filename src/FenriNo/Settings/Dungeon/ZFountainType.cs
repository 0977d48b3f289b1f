/*
 * Lists three fountain kinds: Small 0, Lion 1 and Fire 2.
 */
namespace FenriNo.Settings.Dungeon
{
    public enum ZFountainType
    {
        Small = 0,
        Lion,
        Fire
    }
}
