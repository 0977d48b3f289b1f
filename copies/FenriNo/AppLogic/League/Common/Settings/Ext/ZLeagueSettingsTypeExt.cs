/*
 * Two extension helpers: LeagueIndex returns a league settings entry's id unchanged, and
 * NextLeague steps a league Type up by one value, capped at 4.
 */
namespace FenriNo.AppLogic.League.Common.Settings.Ext {
	public static class ZLeagueSettingsTypeExt {
		public static int LeagueIndex(this ZLeagueSettings currentLeagueSettings) {
			return currentLeagueSettings.id;
		}

		public static ZLeagueSettings.Type NextLeague(this ZLeagueSettings.Type currentLeagueSettings) {
			int state = (int)currentLeagueSettings;
			// For example, Gold (3) gives Diamond (4), while 4 or any higher value is returned
			// unchanged.
			if(state < 4) {
				state++;
			}
			return (ZLeagueSettings.Type)state;
		}
	}
}
