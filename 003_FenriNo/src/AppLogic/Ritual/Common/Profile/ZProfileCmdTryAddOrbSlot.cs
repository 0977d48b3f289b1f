namespace FenriNo.AppLogic.Ritual.Common.Profile
{
    using System;
    using FenriNo.Profile.Core.Commands;

    /// <summary>
    /// Add orb slot profile command
    /// </summary>
    [Serializable]
    public class ZProfileCmdTryAddOrbSlot : ZProfileCmd
    {
    }
}
