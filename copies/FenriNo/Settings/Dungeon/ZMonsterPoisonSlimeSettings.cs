/*
 * Monster that adds slimeAttack, starting at -1; DoClone copies it, so a cloned instance keeps the
 * same value rather than the default.
 */
using System;


namespace FenriNo.Settings.Dungeon
{
	[Serializable]
	public class ZMonsterPoisonSlimeSettings : ZMonsterBaseSettings
	{
		#region exposed fields
		public Int32 slimeAttack = -1;
		#endregion

		#region overrides
		protected override ZRoomObjectBaseSettings DoClone ()
		{
			return new ZMonsterPoisonSlimeSettings { slimeAttack = this.slimeAttack};
		}
		#endregion
	}
}
