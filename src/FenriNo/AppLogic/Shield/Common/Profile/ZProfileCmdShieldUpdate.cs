/*
 * Serializable profile command that adds no fields or behaviour to its base.
 */
using System;
using FenriNo.AppLogic.Profile.Common;

namespace FenriNo.AppLogic.Shield.Common.Profile
{
	[Serializable]
	public class ZProfileCmdShieldUpdate : ZProfileCmd
	{
	}
}
