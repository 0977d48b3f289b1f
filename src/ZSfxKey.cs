/// <summary>
/// Sound lookup keys. Only the values reach the lookup, so renaming a constant is harmless, but a
/// changed value needs a matching sound entry. Several values differ from their names:
/// blizzardStarted is "blizard_started", upgradeCompleted is "upgrade_in_completed",
/// noEnoughResources is "no_resources".
/// </summary>
public static class ZSfxKey
{
    /// <summary>
    /// Each key is a const, so its string is copied into every call site at compile time; a changed
    /// value reaches only code compiled against it, and any code comparing keys sees the string,
    /// not the constant's name.
    /// </summary>
    public const string lobbyBackground = "lobby_background";
    public const string lobbyFireplace = "lobby_fireplace";
    public const string lobbyMine = "lobby_fireplace";
    public const string gameplayBackground = "gameplay_background";

    /// <summary>
    /// The four HUD counter keys share the hud_count_ prefix followed by the resource name, so
    /// crown, coins, gems and keys each need their own entry.
    /// </summary>
    public const string hudCountCrown = "hud_count_crown";
    public const string hudCountCoins = "hud_count_coins";
    public const string hudCountGems = "hud_count_gems";
    public const string hudCountKeys = "hud_count_keys";

    public const string doorOpened = "door_opened";
    public const string stoneGeneratorDoorClosed = "stone_generator_door_closed";
    public const string goldCollected = "gold_collected";
    public const string cannonShot = "cannon_shot";
    public const string hammerUsed = "hammer_used";

    /// <summary>
    /// blizzardFinished also uses the single-z spelling, "blizard_finished", so sound entries for
    /// both blizzard keys must be named with that form.
    /// </summary>
    public const string blizzardFinished = "blizard_finished";
    public const string blizzardStarted = "blizard_started";

    public const string leagueFinished = "league_finished";
    public const string newLevel = "new_level";
    public const string noEnoughResources = "no_resources";
    public const string ritualProcessScreen = "ritual_process_screen";
    public const string ritualProcessFire = "ritual_process_fire";
    public const string spinnerRotation = "spinner_rotation";

    /// <summary>
    /// Three separate star sounds, numbered 1 to 3.
    /// </summary>
    public const string star1 = "star_1";
    public const string star2 = "star_2";
    public const string star3 = "star_3";

    public const string chestMachineActivated = "chest_machine_activated";
    /// <summary>
    /// The orb keys share the orb_ prefix; orbSelectedInEye and orbStealFail further down use it
    /// too, each as its own entry.
    /// </summary>
    public const string orbDestroyed = "orb_destroyed";
    public const string orbPlaced = "orb_placed";
    public const string orbTaken = "orb_taken";
    public const string orbWon = "orb_won";
    public const string upgradeStarted = "upgrade_started";
    public const string upgradeInProcess = "upgrade_in_process";
    public const string upgradeCompleted = "upgrade_in_completed";
    public const string chipAppear = "chip_appear";
    public const string chestOpening = "chest_opening";
    public const string playerLoses = "player_loses";
    public const string defenseResultPopup = "defense_result_popup";
    public const string btnSkip = "btn_skip";
    /// <summary>
    /// btnBattle resolves to "btn_tap_battle", with a "tap" that is not in its name, while btnSkip
    /// and btnChestUnlock follow their names.
    /// </summary>
    public const string btnBattle = "btn_tap_battle";
    public const string btnChestUnlock = "btn_chest_unlock";
    public const string monsterDeath = "monster_death";
    public const string obstacleDestroy = "obstacle_destroy";
    /// <summary>
    /// buttonClickCommon uses the full "button_" prefix rather than the "btn_" prefix of the keys
    /// just above, so its entry is named differently.
    /// </summary>
    public const string buttonClickCommon = "button_click_common";
    public const string chestUnlockingAnim = "chest_unlocking_anim";
    /// <summary>
    /// fireworks resolves to "fireworks_on_result", not "fireworks".
    /// </summary>
    public const string fireworks = "fireworks_on_result";
    public const string orbSelectedInEye = "orb_selected_in_eye";
    public const string orbStealFail = "orb_steal_fail";
    public const string offerDealer = "offer_dealer";
    /// <summary>
    /// resultPlayerLoose ("result_player_loose") and playerLoses ("player_loses") are separate keys
    /// with different values.
    /// </summary>
    public const string resultPlayerLoose = "result_player_loose";
    /// <summary>
    /// workshopBackground ends in the same _background suffix as lobbyBackground and
    /// gameplayBackground, and each of the three names a separate entry.
    /// </summary>
    public const string workshopBackground = "workshop_background";
    public const string doorKnocking = "door_knocking";

    /// <summary>
    /// Voice clips, all sharing the voice_longbeard_ prefix.
    /// </summary>
    public const string voiceLongbeardDont = "voice_longbeard_dont";
    public const string voiceLongbeardHappy = "voice_longbeard_happy";
    public const string voiceLongbeardHey = "voice_longbeard_hey";
    public const string voiceLongbeardKnew = "voice_longbeard_knew";
    public const string voiceLongbeardLook = "voice_longbeard_look";
    public const string voiceLongbeardOpen = "voice_longbeard_open";
    public const string voiceLongbeardReady = "voice_longbeard_ready";
    public const string voiceLongbeardWelcome = "voice_longbeard_welcome";
    public const string voiceLongbeardWhile = "voice_longbeard_while";
    public const string voiceLongbeardYou = "voice_longbeard_you";

    /// <summary>
    /// The hero keys follow their names directly, with the hero_ prefix and words joined by
    /// underscores; for example heroUpdateDangerZone is the single entry "hero_update_danger_zone".
    /// </summary>
    public const string heroAttack = "hero_attack";
    public const string heroDamaged = "hero_damaged";
    public const string heroUpdateDangerZone = "hero_update_danger_zone";
    public const string heroMoved = "hero_moved";
}
