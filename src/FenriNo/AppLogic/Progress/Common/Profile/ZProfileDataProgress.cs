/*
 * Holds a profile's level and xp as plain serializable integers, and Clone returns an independent
 * copy of both values.
 */
using System;

namespace FenriNo.AppLogic.Progress.Common.Profile
{
	[System.Serializable()]
	public class ZProfileDataProgress : System.ICloneable
	{
		public int level;

		public int xp;

		public object Clone()
		{
			return new ZProfileDataProgress() {
				level = this.level,
				xp = this.xp,
			};
		}
	}// ZProfileDataProgress
}// namespace FenriNo.AppLogic.Progress.Common.Profile
