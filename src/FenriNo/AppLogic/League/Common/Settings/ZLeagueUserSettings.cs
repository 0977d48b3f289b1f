/*
 * Serializable row of a league table holding position, level, name, rating and the online and bot
 * flags; Clone copies every field and turns a null name into an empty string.
 */
using System;

namespace FenriNo.AppLogic.League.Common.Settings {
	[Serializable]
	public class ZLeagueUserSettings : ICloneable {
		public int position;
		public int level;
        public string name;
		public int rating;
		public bool isOnline;
		public bool isBot;

		public object Clone() {
			return new ZLeagueUserSettings {
				name = string.IsNullOrEmpty(this.name) ? string.Empty : string.Copy(this.name),
				level = this.level,
				position = this.position,
				rating = this.rating,
				isOnline = this.isOnline,
				isBot = this.isBot,
			};
		}
	}
}
