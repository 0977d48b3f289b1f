/*
 * Holds the title and message strings for a prompt that an application update is required.
 */
namespace FenriNo.AppLogic.VersionControl.Client.Localization
{
    public static class ZVersionTextKey
    {
        public const string updateRequiredTitle = "application_update_required_title";
        public const string updateRequiredMessage = "application_update_required_message";
    }
}
