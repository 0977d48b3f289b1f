/*
 * Decoration with no fields of its own; DoClone returns a blank instance that the base Clone fills
 * in.
 */
using System;


namespace FenriNo.Settings.Dungeon
{
	[Serializable]
	public class ZDecorationMonumentSettings : ZDecorationBaseSettings
	{
		#region overrides
		protected override ZRoomObjectBaseSettings DoClone ()
		{
			return new ZDecorationMonumentSettings ();
		}
		#endregion
	}
}
