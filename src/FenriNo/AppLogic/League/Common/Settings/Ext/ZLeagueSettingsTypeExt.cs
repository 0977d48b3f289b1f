/*
 * Extension helpers that map league settings to an index and a league type to the next one.
 */
namespace FenriNo.AppLogic.League.Common.Settings.Ext
{
	public static class ZLeagueSettingsTypeExt
	{
		public static int LeagueIndex(this ZLeagueSettings currentLeagueSettings)
		{
			return currentLeagueSettings.id;
		}

		public static ZLeagueSettings.Type NextLeague(this ZLeagueSettings.Type currentLeagueSettings)
		{
			int current = (int) currentLeagueSettings;
			// Caps at 4 (Diamond): Gold (3) becomes Diamond, while Diamond and every later type
			// stay unchanged.
			if (current < 4) current++;
			
			return (ZLeagueSettings.Type)current;
		}
	}
}
