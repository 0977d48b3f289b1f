namespace FenriNo.AppLogic.Ritual.Common.Profile
{
    using System;
    using FenriNo.AppLogic.Profile.Common;

    /// <summary>
    /// Destroy orb profile command
    /// </summary>
    [Serializable]
    public class ZProfileCmdOrbDestroy : ZProfileCmd
    {
        /// <summary>
        /// Slot whose orb is destroyed.
        /// </summary>
        public int slotId;

        /// <summary>
        /// Orb value carried with the destroy command.
        /// </summary>
        public int orbValue;
    }
}
