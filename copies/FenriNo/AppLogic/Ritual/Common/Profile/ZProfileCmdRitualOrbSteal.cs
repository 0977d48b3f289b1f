namespace FenriNo.AppLogic.Ritual.Common.Profile
{
    using System;
    using FenriNo.AppLogic.Profile.Common;

    /// <summary>
    /// Steal orb profile command
    /// </summary>
    [Serializable]
    public class ZProfileCmdRitualOrbSteal : ZProfileCmd
    {
        /// <summary>
        /// Slot the orb is stolen from.
        /// </summary>
        public int slotId;

        /// <summary>
        /// Moment of the steal, carried with the command.
        /// </summary>
        public DateTime time;
    }
}
