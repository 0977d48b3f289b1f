/// <summary>
/// Holds three integer priorities: tutorial lobby visit is 10, first lobby visit is 1 and lobby
/// visit is 0.
/// </summary>
public static class ZStrategyPriority 
{
    public const int tutorialLobbyVisit = 10;
    public const int firstLobbyVisit = 1;
    public const int lobbyVisit = 0;
}
