/// <summary>
/// Holds the PvE level title string.
/// </summary>
public static class ZPveTextKeys
{
    public const string levelTitle = "pve_level_title";
}
