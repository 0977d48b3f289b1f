/// <summary>
/// Events flow
/// </summary>
public class ZAnalyticsEventGameplayResults
{
    /// <summary>
    /// Analytics event names tracked by the results tracker; spinner_result and stone_selected are
    /// also the names of the events it subscribes to.
    /// </summary>
    public const string eventGameFinished = "game_finished";

    public const string eventStoneSelected = "stone_selected";

    public const string eventSpinnerResult = "spinner_result";

    public const string eventPvpStoneWon = "pvp_stone_won";

    public const string eventPvpGoldWon = "pvp_gold_won";

    public const string eventDefenceRetriveResult = "defence_retrive_result";

}
