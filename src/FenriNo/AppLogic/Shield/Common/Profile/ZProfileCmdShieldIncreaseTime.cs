/*
 * Profile command carrying a time span, a source string and a string-to-string context map. Its
 * clone override copies these into the target only when the target is the same command type;
 * otherwise nothing is copied.
 */
using System;
using System.Collections.Generic;
using FenriNo.AppLogic.Profile.Common;

namespace FenriNo.AppLogic.Shield.Common.Profile
{
	[Serializable]
	public class ZProfileCmdShieldIncreaseTime : ZProfileCmd
	{
		public TimeSpan value;
		public string source;
		public Dictionary<string, string> context;

		public ZProfileCmdShieldIncreaseTime()
		{
			context = new Dictionary<string, string>();
		}

		protected override void DoCloneMembers(ZProfileCmd toObject)
		{
			if (toObject is ZProfileCmdShieldIncreaseTime tCmd)
			{
				tCmd.value = value;
				// A null or empty source becomes an empty string in the clone.
				tCmd.source = string.IsNullOrEmpty (source) ? string.Empty : string.Copy(source);
				// A null context stays null in the clone. Entries whose key is null or empty are
				// dropped, and null values become empty strings.
				tCmd.context = context != null ? new Dictionary<string, string> () : null;
				if (context != null) {
					foreach (var item in context) {
						if (string.IsNullOrEmpty (item.Key))
							continue;
						tCmd.context [string.Copy (item.Key)] = string.IsNullOrEmpty (item.Value) ? string.Empty : string.Copy (item.Value);
					}
				}
			}
		}
	}
}
