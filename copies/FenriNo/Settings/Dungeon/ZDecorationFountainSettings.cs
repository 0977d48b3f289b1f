/*
 * Decoration that adds a ZFountainType; DoClone copies it into the new instance, and the base
 * Clone then copies id, position, rotation and components.
 */
using System;

using FenriNo.Settings;


namespace FenriNo.Settings.Dungeon
{
	[Serializable]
	public class ZDecorationFountainSettings : ZDecorationBaseSettings
	{
		#region exposed fields
		public ZFountainType fountainType;
		#endregion

		#region overrides
		protected override ZRoomObjectBaseSettings DoClone ()
		{
			return new ZDecorationFountainSettings { fountainType = this.fountainType };
		}
		#endregion
	}
}
