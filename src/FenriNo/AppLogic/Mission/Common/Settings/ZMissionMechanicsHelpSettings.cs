/*
 * Ordered list of help steps for one mechanics id; it starts empty so the converter can append to
 * it.
 */
using System;
using System.Collections.Generic;


namespace FenriNo.AppLogic.Mission.Common.Settings
{
	[Serializable]
	public class ZMissionMechanicsHelpSettings
	{
		public List<ZMissionMechanicsHelpItemSettings> sequence;


		public ZMissionMechanicsHelpSettings()
		{
			sequence = new List<ZMissionMechanicsHelpItemSettings>();
		}
	}
}
