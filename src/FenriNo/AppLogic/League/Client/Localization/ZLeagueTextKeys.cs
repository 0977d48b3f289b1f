/*
 * Holds league text keys and turns a league type into its localized display name.
 */
using FenriNo.AppLogic.League.Common.Settings;
using JalriNor.Localization;
using static FenriNo.AppLogic.League.Common.Settings.ZLeagueSettings;

namespace FenriNo.AppLogic.League.Client.Localization
{
    public static class ZLeagueTextKeys
    {
        public const string onlineText = "league_screen_online_text";

        public const string leagueNameKeyPattern = "league_{0}_name_text";
        /// <summary>
        /// The key uses the type's lowercased name, so a value named Abc looks up
        /// "league_abc_name_text".
        /// </summary>
        public static string GetLeagueName(Type leagueType) => ZLocalization.String(string.Format(leagueNameKeyPattern, leagueType.ToString().ToLower()));
    }
}
