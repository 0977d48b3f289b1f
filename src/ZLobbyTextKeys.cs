/// <summary>
/// String keys for lobby screen button texts: league and find match.
/// </summary>
public static class ZLobbyTextKeys
{
	public const string leagueButtonLobbyScreenText = "league_button_lobby_screen_text";
	public const string findMatchButtonLobbyScreenText = "find_match_button_lobby_screen_text";
}
