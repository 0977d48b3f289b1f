/// <summary>
/// Holds one string constant, dungeonNameText, used as a shared text key.
/// </summary>
public static class ZDungeonTextKeys
{
    #region PUBLIC

    public const string dungeonNameText = "dungeon_name_text";
    #endregion // PUBLIC
}
