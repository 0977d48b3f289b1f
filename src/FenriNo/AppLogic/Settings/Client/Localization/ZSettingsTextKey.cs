/*
 * Holds settings screen strings for an error title and message, a profile id label and two
 * Facebook button states.
 */
namespace FenriNo.AppLogic.Settings.Client.Localization
{
    public static class ZSettingsTextKey
    {
        public const string errorTitle = "settings_error_title";
        public const string errorMessage = "settings_error_message";

        public const string profileId = "profile_id_text";

        public const string fbButtonConnect = "fb_button_connect_message";
        public const string fbButtonConnected = "fb_button_connected_message";
    }
}
