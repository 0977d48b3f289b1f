/*
 * Holds a shield end time, defaulting to DateTime.MinValue, which Clone copies.
 */
using System;

namespace FenriNo.AppLogic.Shield.Common.Profile
{
	[Serializable]
	public class ZProfileDataShield : ICloneable
	{
		public DateTime endTime = DateTime.MinValue;
		
		public object Clone()
		{
			return new ZProfileDataShield { endTime = endTime };
		}
	}
}
