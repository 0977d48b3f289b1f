/*
 * Lists two floor kinds: General 0 and Grill 1.
 */
namespace FenriNo.Settings.Dungeon
{
    public enum ZFloorType
    {
        General = 0,
        Grill
    }
}
