/*
 * Holds header and text string pairs for a confirm replace prompt and for failed login, Facebook
 * connect and logout popups.
 */
namespace FenriNo.AppLogic.Profile.Client.Localization
{
    public static class ZProfileTextKey
    {
        /// <summary>
        /// Only this pair carries the profile_ prefix in its values; the others do not.
        /// </summary>
        public const string confirmReplaceTitle = "profile_confirm_replace_title";
        public const string confirmReplaceText = "profile_confirm_replace_text";

        public const string loginFailedPopupHeader = "login_failed_header";
        public const string loginFailedPopupText = "login_failed_text";

        public const string fbConnectFailedHeader = "fb_connect_failed_header";
        public const string fbConnectFailedText = "fb_connect_failed_text";

        public const string logoutFailedPopupHeader = "logout_failed_header";
        public const string logoutFailedPopupText = "logout_failed_text";
    }
}
