/*
 * Serializable row for one league participant, human or bot, in a standings list.
 */
using System;

namespace FenriNo.AppLogic.League.Common.Settings
{
	[Serializable]
	public class ZLeagueUserSettings
	{
		public int position;
		public int level;
		public string name;
		public int rating;
		public bool isOnline;
		public bool isBot;
	}
}
