/*
 * One help sequence step, read from the object and rotation fields.
 */
using System;


namespace FenriNo.AppLogic.Mission.Common.Settings
{
	[Serializable]
	public class ZMissionMechanicsHelpItemSettings
	{
		public string objectName;
		public float arrowRotation;
	}
}
