/*
 * Decoration that stores one of four WallType values; DoClone carries that choice over, and the
 * base Clone then copies id, position, rotation and components.
 */
using System;


namespace FenriNo.Settings.Dungeon
{
	[Serializable]
	public class ZDecorationWallSettings : ZDecorationBaseSettings
	{
		#region Inner types
		public enum WallType
		{
			Skull,
			Chain,
			DestroyedSkull,
			DestroyedChain
		}
		#endregion


		#region exposed fields
		public WallType wallType;
		#endregion
		#region overrides
		protected override ZRoomObjectBaseSettings DoClone ()
		{
			return new ZDecorationWallSettings { wallType = this.wallType};
		}
		#endregion
	}
}
