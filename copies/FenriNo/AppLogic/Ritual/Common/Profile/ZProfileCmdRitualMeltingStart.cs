namespace FenriNo.AppLogic.Ritual.Common.Profile
{
    using System;
    using FenriNo.AppLogic.Profile.Common;

    /// <summary>
    /// Start melting profile command
    /// </summary>
    [Serializable]
    public class ZProfileCmdRitualMeltingStart : ZProfileCmd
    {
        /// <summary>
        /// Becomes the ritual's start time used in the progress math.
        /// </summary>
        public DateTime startTime;
    }
}
