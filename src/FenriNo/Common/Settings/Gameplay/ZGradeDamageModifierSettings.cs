using System;

namespace FenriNo.Common.Settings.Gameplay
{
	/// <summary>
	/// The attack value a graded object has.
	/// </summary>
	[Serializable]
	public class ZGradeDamageModifierSettings : ZGradeModifierSettings
	{
	}
}
