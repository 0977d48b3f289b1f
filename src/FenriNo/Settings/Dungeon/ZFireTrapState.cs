/*
 * Lists three fire trap states: Off 0, Prepare 1 and On 2.
 */
namespace FenriNo.Settings.Dungeon
{
    public enum ZFireTrapState
    {
        Off = 0,
        Prepare,
        On
    }
}
