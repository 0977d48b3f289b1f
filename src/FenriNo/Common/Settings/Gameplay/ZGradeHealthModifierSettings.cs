using System;

namespace FenriNo.Common.Settings.Gameplay
{
	/// <summary>
	/// The health value a graded object (or the hero) has.
	/// </summary>
	[Serializable]
	public class ZGradeHealthModifierSettings : ZGradeModifierSettings
	{
	}
}
