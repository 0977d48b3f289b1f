/*
 * Serializable command holding one flag, forceFinishLeague; Clone returns a new command with that
 * flag copied.
 */
using System;
using FenriNo.Skeleton.Commands;
using FenriNo.AppLogic.Profile.Common;

namespace FenriNo.AppLogic.League.Common.Profile {
	[Serializable]
	public class ZCmdLeagueUpdate : ZICommand, ICloneable {
		public bool forceFinishLeague;

		public object Clone() {
			return new ZCmdLeagueUpdate {
				forceFinishLeague = this.forceFinishLeague,
			};
		}
	}
}
