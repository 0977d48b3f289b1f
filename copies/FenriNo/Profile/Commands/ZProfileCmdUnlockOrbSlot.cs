namespace FenriNo.Profile.Commands
{
    using System;
    using FenriNo.AppLogic.Profile.Common;

    /// <summary>
    /// Unlock orb slot profile command
    /// </summary>
    [Serializable]
    public class ZProfileCmdUnlockOrbSlot : ZProfileCmd
    {
        /// <summary>
        /// Slot whose locked flag is targeted.
        /// </summary>
        public int slotId;
    }
}
