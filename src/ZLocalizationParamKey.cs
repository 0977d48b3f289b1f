/// <summary>
/// Holds four parameter names: user_name, shop_unlock_level, league_name and user_level.
/// </summary>
public static class ZLocalizationParamKey
{
    public const string userName = "user_name";
    public const string shopUnlockLevel = "shop_unlock_level";
    public const string leagueName = "league_name";
    public const string userLevel = "user_level";
}
