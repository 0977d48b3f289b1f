/*
 * Serializable profile command that adds no fields beyond its base.
 */
using System;
using FenriNo.AppLogic.Profile.Common;

namespace FenriNo.AppLogic.Shield.Common.Profile
{
    [Serializable]
	public class ZProfileCmdShieldRemove : ZProfileCmd
	{
	}
}
