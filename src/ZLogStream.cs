/// <summary>
/// Holds eleven log stream name strings for areas such as consumables, offers, PvE, settings and
/// messaging. The rateus field's value is rate_us.
/// </summary>
public static class ZLogStream
{
    public const string consumables = "consumables";
    public const string mission = "mission";
    public const string offer =  "offer";
    public const string pveManager = "pve_manager";
    public const string pveProfile = "pve_profile";
    public const string rateus = "rate_us";
    public const string settings = "settings";
    public const string upgrades = "upgrades";
    public const string profileUser = "profile_user";
    public const string messaging = "messaging";
    public const string prefabric = "prefabric";
}
