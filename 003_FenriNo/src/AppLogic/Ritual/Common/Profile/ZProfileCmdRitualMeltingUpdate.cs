namespace FenriNo.AppLogic.Ritual.Common.Profile
{
    using System;
    using FenriNo.Profile.Core.Commands;

    /// <summary>
    /// Update melting profile command
    /// </summary>
    [Serializable]
    public class ZProfileCmdRitualMeltingUpdate : ZProfileCmd
    {

    }
}
