namespace FenriNo
{
	/// <summary>
	/// Keys of the frames of the view list.
	/// </summary>
	public static class ZUiFrameKey
	{
		public const string gameHudFrame = "game_hud_frame";
		public const string lobbyBackgroundFrame = "lobby_background_frame";
		public const string lobbyHudFrame = "lobby_hud_frame";
	}
}
