/// <summary>
/// Holds league strings for the league name, the promotion and demotion popups, the league screen
/// header and table, and the league timer. It also holds five numbered phrases each for ranking up
/// and ranking down. As const fields, their values are compiled into callers.
/// </summary>
public static class ZLeaguesTextKeys
{
    public const string leagueNameText = "league_name_text";

    public const string leagueDemotionPopupHeader = "league_demotion_popup_header";
    public const string leaguePromotionPopupHeader = "league_promotion_popup_header";

    public const string leaguePromotionPopupText = "league_promotion_popup_text";
    public const string leagueDemotionPopupText = "league_demotion_popup_text";

    public const string leagueScreenHeader = "league_screen_header";

    public const string leagueTimeText = "league_time_text";
    /// <summary>
    /// The value is league_screen_name_text, without the table word found in the field name.
    /// </summary>
    public const string leagueScreenTableNameText = "league_screen_name_text";

    /// <summary>
    /// Each direction has five separate numbered fields, 1 to 5, so adding a phrase means adding a
    /// new constant.
    /// </summary>
    public const string leaguePhraseRankUp1 = "league_phrase_rank_up_1";
    public const string leaguePhraseRankUp2 = "league_phrase_rank_up_2";
    public const string leaguePhraseRankUp3 = "league_phrase_rank_up_3";
    public const string leaguePhraseRankUp4 = "league_phrase_rank_up_4";
    public const string leaguePhraseRankUp5 = "league_phrase_rank_up_5";

    public const string leaguePhraseRankDown1 = "league_phrase_rank_down_1";
    public const string leaguePhraseRankDown2 = "league_phrase_rank_down_2";
    public const string leaguePhraseRankDown3 = "league_phrase_rank_down_3";
    public const string leaguePhraseRankDown4 = "league_phrase_rank_down_4";
    public const string leaguePhraseRankDown5 = "league_phrase_rank_down_5";
}
