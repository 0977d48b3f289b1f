/*
 * Lists two thorn trap states: Off 0 and On 1.
 */
namespace FenriNo.Settings.Dungeon
{
    public enum ZThornTrapState
    {
        Off = 0,
        On
    }
}
