namespace FenriNo.AppLogic.Ritual.Common.Profile
{
    using System;
    using FenriNo.AppLogic.Profile.Common;

    /// <summary>
    /// Update melting profile command
    /// </summary>
    [Serializable]
    public class ZProfileCmdRitualMeltingUpdate : ZProfileCmd
    {

    }
}
