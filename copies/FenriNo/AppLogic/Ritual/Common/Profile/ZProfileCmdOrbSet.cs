namespace FenriNo.AppLogic.Ritual.Common.Profile
{
    using System;
    using FenriNo.AppLogic.Profile.Common;

    /// <summary>
    /// Set orb profile command
    /// </summary>
    [Serializable]
    public class ZProfileCmdOrbSet : ZProfileCmd
    {
        /// <summary>
        /// Target slot to receive the value.
        /// </summary>
        public int slotId;

        /// <summary>
        /// Orb value written into the slot.
        /// </summary>
        public int value;
    }
}
