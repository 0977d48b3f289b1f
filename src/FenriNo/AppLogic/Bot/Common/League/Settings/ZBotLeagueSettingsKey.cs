/*
 * Supplies the "leagues_bot" settings key for ZLeaguesBotHolderSettings; args are ignored, so the
 * key never varies.
 */
using FenriNo.AppLogic.Bot.League.Common.Settings;
using FenriNo.AppLogic.Settings.Common;

namespace FenriNo.AppLogic.Bot.Common.League.Settings
{
    [ZAttSettingsKeyClass]
    public static class ZBotLeagueSettingsKey
    {
        [ZAttSettingsKeyMethod(typeof(ZLeaguesBotHolderSettings))]
        public static string GetKeyForLeaguesBotHolderSettings(object[] args = null)
        {
            return "leagues_bot";
        }
    }
}
