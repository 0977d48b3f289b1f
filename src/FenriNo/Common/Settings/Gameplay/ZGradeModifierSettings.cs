using System;

namespace FenriNo.Common.Settings.Gameplay
{
	/// <summary>
	/// One change a grade makes to a room object or the hero; the subclass says which value.
	/// </summary>
	[Serializable]
	public abstract class ZGradeModifierSettings
	{
		public int value;
	}
}
