/// <summary>
/// Holds eleven UI screen key strings: main screens, two upgrade screens, and the search opponent,
/// break-in, game, result and league screens. Each value is its field name written in snake case.
/// </summary>
public static class ZUiScreenKey
{
    public const string defenceScreen = "defence_screen";
    public const string pveScreen = "pve_screen";
    public const string ritualScreen = "ritual_screen";
    public const string cutSceneScreen = "cut_scene_screen";
    public const string lobbyScreen = "lobby_screen";

    public const string upgradeRoomObjectsScreen = "upgrade_room_objects_screen";
    public const string upgradeDungeonScreen = "upgrade_dungeon_screen";

    public const string searchOpponentScreen = "search_opponent_screen";
    public const string brakeInDungeonScreen = "brake_in_dungeon_screen";
    public const string gameScreen = "game_screen";
    public const string resultScreen = "result_screen";
    public const string leagueScreen = "league_screen";
}
