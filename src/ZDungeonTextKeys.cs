/// <summary>
/// Holds the single string key for the dungeon name text.
/// </summary>
public static class ZDungeonTextKeys
{
	public const string dungeonNameText = "dungeon_name_text";
}
