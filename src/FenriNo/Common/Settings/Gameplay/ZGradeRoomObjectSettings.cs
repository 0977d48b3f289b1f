using System;
using System.Collections.Generic;

namespace FenriNo.Common.Settings.Gameplay
{
	/// <summary>
	/// One grade of one kind of room object: type is the full name of the object's settings
	/// class (e.g. the slime's), grade its number.
	/// </summary>
	[Serializable]
	public class ZGradeRoomObjectSettings
	{
		public string type;
		public int grade;
		public List<ZGradeModifierSettings> modifiers;

		public ZGradeRoomObjectSettings()
		{
			modifiers = new List<ZGradeModifierSettings>();
		}
	}
}
