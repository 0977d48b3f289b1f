namespace FenriNo.AppLogic.Ritual.Common.Profile
{
    using System;

    /// <summary>
    /// Profile data orb slot
    /// </summary>
    [Serializable]
    public class ZProfileDataOrbSlot
    {
        public int id;

        /// <summary>
        /// Zero or below counts as empty in GetEmptySlots.
        /// </summary>
        public int orbValue;

        /// <summary>
        /// Locked slots are skipped when looking for empty or minimum slots.
        /// </summary>
        public bool locked;
    }
}
