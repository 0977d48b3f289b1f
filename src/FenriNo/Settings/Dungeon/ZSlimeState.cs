/*
 * Lists two slime states: Normal 0 and ReadyForAttack 1.
 */
namespace FenriNo.Settings.Dungeon
{
    public enum ZSlimeState
    {
        Normal = 0,
        ReadyForAttack
    }
}
