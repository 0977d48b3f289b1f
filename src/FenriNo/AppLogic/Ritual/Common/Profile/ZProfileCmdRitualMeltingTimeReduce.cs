namespace FenriNo.AppLogic.Ritual.Common.Profile
{
    using System;
    using Time.Common.Profile;

    /// <summary>
    /// Time reduce profile command
    /// </summary>
    [Serializable]
    public class ZProfileCmdRitualMeltingTimeReduce : ZProfileCmdTimeReduce
    {
    }
}
