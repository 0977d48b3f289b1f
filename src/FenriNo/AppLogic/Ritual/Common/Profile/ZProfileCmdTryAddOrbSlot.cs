/*
 * Command with no members of its own, so cloning relies only on the ZProfileCmd base.
 */
using System;
using FenriNo.AppLogic.Profile.Common;

namespace FenriNo.AppLogic.Ritual.Common.Profile
{
    [System.Serializable]
    public class ZProfileCmdTryAddOrbSlot : ZProfileCmd
    {
    }
}
