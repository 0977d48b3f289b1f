/// <summary>
/// Holds the max level text string.
/// </summary>
public static class ZProgressTextKeys
{
    public const string maxLevelText = "max_level_text";
}
