namespace FenriNo.AppLogic.Ritual.Common.Profile
{
    using System;
    using FenriNo.AppLogic.Profile.Common;

    /// <summary>
    /// Add orb slot profile command
    /// </summary>
    [Serializable]
    public class ZProfileCmdTryAddOrbSlot : ZProfileCmd
    {
    }
}
