/*
 * Profile command carrying a league type and an isLeagueBegin flag; DoCloneMembers copies both
 * fields onto the target only when the target is this same class, and otherwise leaves it
 * untouched.
 */
using System;

using FenriNo.AppLogic.League.Common.Settings;
using FenriNo.AppLogic.Profile.Common;

namespace FenriNo.AppLogic.League.Common.Profile {
	[Serializable]
	public class ZProfileCmdLeagueDialogShow : ZProfileCmd {
		public ZLeagueSettings.Type leagueType;
		public bool isLeagueBegin;

		protected override void DoCloneMembers(ZProfileCmd toObject) {
			ZProfileCmdLeagueDialogShow tmp = toObject as ZProfileCmdLeagueDialogShow;
			if(tmp != null) {
				tmp.leagueType = this.leagueType;
				tmp.isLeagueBegin = this.isLeagueBegin;
			}
		}
	}
}
