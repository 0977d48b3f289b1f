/// <summary>
/// Holds key names for wave data: level and timeline entries, per-wave difficulty, duration, count,
/// patterns and end delay, mob data, and level pack settings.
/// </summary>
public static class ZWaveKey
{
    public const string levels = "levels";
    public const string timeline = "timeline";

    public const string difficulty = "difficulty";
    public const string duration = "duration";
    public const string count = "count";
    public const string patterns = "patterns";
    public const string endDelay = "end_delay";

    public const string mobs = "mobs";
    public const string data = "data";
    public const string name = "name";
    public const string chains = "chains";

    public const string levelPack = "level_pack";
    public const string isEndless = "is_endless";
    /// <summary>
    /// This value is plural, global_patterns, while levelPattern maps to the singular
    /// level_pattern.
    /// </summary>
    public const string globalPattern = "global_patterns";
    public const string levelPattern = "level_pattern";
}
