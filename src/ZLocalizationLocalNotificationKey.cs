/// <summary>
/// Holds eight title and text string pairs for local notifications: chest unlocking, an attempted
/// dungeon attack, unsealing complete, gold mine full, stone stove ready, ritual complete, tutorial
/// not complete and upgrade complete.
/// </summary>
public static class ZLocalizationLocalNotificationKey
{
    /// <summary>
    /// The two values in each pair share one suffix and differ only in the notification_title_ or
    /// notification_text_ prefix.
    /// </summary>
    public const string notificationTitleChestUnlocking = "notification_title_chest_unlocking";
    public const string notificationTextChestUnlocking = "notification_text_chest_unlocking";

    /// <summary>
    /// These values drop the Defence part of the field names: the suffix is try_attack_dungeon here
    /// and unsealing_complete below.
    /// </summary>
    public const string notificationTitleDefenceTryAttackDungeon = "notification_title_try_attack_dungeon";
    public const string notificationTextDefenceTryAttackDungeon = "notification_text_try_attack_dungeon";

    public const string notificationTitleDefenceUnsealing = "notification_title_unsealing_complete";
    public const string notificationTextDefenceUnsealing = "notification_text_unsealing_complete";

    public const string notificationTitleGoldMineFull = "notification_title_gold_mine_full";
    public const string notificationTextGoldMineFull = "notification_text_gold_mine_full";

    public const string notificationTitleStoneStoveReady = "notification_title_stone_stove_ready";
    public const string notificationTextStoneStoveReady = "notification_text_stone_stove_ready";

    public const string notificationTitleRitualComplete = "notification_title_ritual_complete";
    public const string notificationTextRitualComplete = "notification_text_ritual_complete";

    public const string notificationTitleTutorialNotComplete = "notification_title_tutorial_not_complete";
    public const string notificationTextTutorialNotComplete = "notification_text_tutorial_not_complete";

    public const string notificationTitleUpgradeComplete = "notification_title_upgrade_complete";
    public const string notificationTextUpgradeComplete = "notification_text_upgrade_complete";
}
