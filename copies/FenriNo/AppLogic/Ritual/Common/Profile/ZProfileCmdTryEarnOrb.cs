namespace FenriNo.AppLogic.Ritual.Common.Profile
{
    using System;
    using FenriNo.AppLogic.Profile.Common;

    /// <summary>
    /// Earn orb profile command
    /// </summary>
    [Serializable]
    public class ZProfileCmdTryEarnOrb : ZProfileCmd
    {
        /// <summary>
        /// Orb value the player tries to earn.
        /// </summary>
        public int value;
    }
}
