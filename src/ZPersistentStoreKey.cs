/// <summary>
/// Holds two persistent store keys; the value of profileId has a dotted v2. prefix.
/// </summary>
public static class ZPersistentStoreKey
{
    public const string uniqueIdentifier = "unique_identifier";
    public const string profileId = "v2.profile_id";
}
