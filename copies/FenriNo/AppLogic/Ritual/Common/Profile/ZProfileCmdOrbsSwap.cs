namespace FenriNo.AppLogic.Ritual.Common.Profile
{
    using System;
    using FenriNo.AppLogic.Profile.Common;

    /// <summary>
    /// Profile command swap orbs
    /// </summary>
    [Serializable]
    public class ZProfileCmdOrbsSwap : ZProfileCmd
    {
        /// <summary>
        /// Source slot of the swap.
        /// </summary>
        public int fromSlotId;

        /// <summary>
        /// Destination slot of the swap.
        /// </summary>
        public int toSlotId;
    }
}
