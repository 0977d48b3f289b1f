/// <summary>
/// Holds the profile file location and key names for saved profiles, trophies and purchase records.
/// The second class in this file names two profile subsections.
/// </summary>
public static class ZProfileKey
{
	/// <summary>
	/// This relative path, Profile/profiles.json, sits under profileParentPath and uses a forward
	/// slash.
	/// </summary>
	public const string mutableProfilesPath = "Profile/profiles.json";
	public const string profileParentPath = "Profile";
	public const string version = "version";
	public const string profilesArray = "profiles_array";
	public const string lastUsedProfile = "last_used_profile";
	public const string protectedData = "protectedData";

	public const string trophyName = "name";
	public const string trophyIsAchieved = "is_achieved";
	public const string trophyIsRewardClaimed = "is_reward_claimed";
	public const string trophySubtrophies = "subtrophies";
	/// <summary>
	/// Three distinct values are close in spelling: is_achieved, is_complete and is_completed, so
	/// keep them apart.
	/// </summary>
	public const string trophyComplete = "is_complete";
	public const string trophyConditionState = "condition_state";
	public const string trophyConditionIsCompleted = "is_completed";

	public const string purchaseDelayedValidation = "purchase_delayed_validation"; 
	public const string purchaseReceipt = "purchase_receipt"; 
	public const string purchaseProductAlias = "purchase_product_alias";
	public const string purchaseTransactionId = "purchase_transaction_id"; 
}

/// <summary>
/// Holds two subsection names, core_section and trophy_section.
/// </summary>
public static class ZProfileSubsectionName
{
	public const string core = "core_section";
    public const string trophy = "trophy_section";
}
