/*
 * Current and target counters for one mission; Clone returns a new instance with both values
 * copied.
 */
using System;


namespace FenriNo.AppLogic.Mission.Common.Settings
{
	[Serializable]
	public class ZMissionProgress : ICloneable
	{
		public int current;
		public int target;


		#region ICloneable implementation
		public object Clone()
		{
			return new ZMissionProgress {
				current = current,
				target = target
			};
		}
		#endregion
	}
}
