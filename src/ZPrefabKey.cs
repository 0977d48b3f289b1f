/// <summary>
/// Holds prefab keys for league list parts (header, item, new-rank item, delimiter) and for a
/// reward background image.
/// </summary>
public static class ZPrefabKey
{
    public const string leagueListHeader = "league_list_header";
    public const string leagueListItem = "league_list_item";
    public const string leagueListItemNewRank = "league_list_item_new_rank";
    public const string leagueListDelimeter = "league_list_delimeter";
    public const string rewardsBack = "image_square_background_for_reward";
}
