/*
 * Holds string constants for ritual popups (start, interrupt, continue), ritual screen labels and
 * buttons, unlock hints, and a start melting popup.
 */
namespace FenriNo.AppLogic.Ritual.Client.Localization
{
    public static class ZRitualTextKeys
    {
        /// <summary>
        /// Unlike the interrupt and continue groups, this header has no matching text value.
        /// </summary>
        public const string ritualPopupHeader = "ritual_popup_header";

        public const string ritualInteruptPopupHeader = "ritual_interupt_header";
        public const string ritualInteruptPopupText = "ritual_interupt_text";

        public const string ritualContinuePopupHeader = "ritual_continue_header";
        public const string ritualContinuePopupText = "ritual_continue_text";

        public const string ritualScreenRewardsText = "ritual_screen_rewards_text";
        public const string ritualScreenContinueButtonText = "ritual_screen_continue_button_text";

        public const string ritualScreenPauseText = "ritual_screen_pause_text";
        /// <summary>
        /// The field name ends in Txt, but the value ends in _text, as the neighbouring values do.
        /// </summary>
        public const string ritualScreenBeforeStartUpgradeTxt = "ritual_screen_before_start_upgrade_text";
        public const string ritualScreenStartUpgradeButtonText = "ritual_screen_start_upgrade_button_text";

        public const string ritualScreenOrbDestroyText = "ritual_screen_orb_destroy_text";
        public const string adWatchUnlockText = "ritual_screen_ad_watch_unlock_text";
        public const string reachLevelText = "ritual_screen_reach_level_text";
        public const string reachLeagueText = "ritual_screen_reach_league_text";

        /// <summary>
        /// These two values have no ritual_ prefix, unlike every other value in this class.
        /// </summary>
        public const string startMeltingPopupTitle = "start_melting_popup_title";
        public const string startMeltingPopupMessage = "start_melting_popup_message";
    }
}
