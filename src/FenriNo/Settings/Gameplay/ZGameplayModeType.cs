namespace FenriNo.Settings.Gameplay
{
    /// <summary>
    /// Raide is 0, so it is the default. The names are used as they stand.
    /// </summary>
    public enum ZGameplayModeType
    {
        Raide = 0,
        Revenge,
        Retrive,
        Escape,
        Explore,
        Test,
        // The modes the profile data, the profile systems and the settings keys name.
        Campaign,
        Normal,
        Pve,
        PVE,
        PVE25,
        Pvp,
        Tournament,
        DefenceMap,
        DungeonDefault,
        Defence,
        Tutorial,
        Stars,
        // The modes the mission mechanics name.
        DUNGEON_SIM,
        HERO_SIM,
        PVP_BASE_ATTACK,
        DEFENCE,
        PVP,
        // The modes the run's HUD and the result screen name.
        TutorialColorSelected,
        TutorialColorSelectedMeteo,
        DungeonSimple,
        DungeonHell,
        DUEL_REGULAR,
        LEAGUE,
        PVE_LEVEL,
        DEFENCE_DEFAULT,
        DEFENCE_HERO,
        // The modes the UI tracker names.
        None,
        PvpDefence,
        PveDefence
    }
}
