/*
 * A serializable command that bundles a profile id, gameplay mode settings, hero settings and two
 * orb values, and can clone itself field by field.
 */
using System;
using FenriNo.Settings.Gameplay;
using FenriNo.Settings.Hero;
using FenriNo.Skeleton.Commands;

namespace FenriNo.Gameplay.Common.Commands
{
    [Serializable]
    public class ZGpCmdGameStart : ZICommand, ICloneable
    {
        #region MEMBERS

        public string profileId;
        public ZGameplayModeSettings gameplayModeSettings;
        public ZHeroSettings heroSettings;
        public float orbProbability;
        public int orbBooster;
        #endregion // MEMBERS

        #region ICloneable

        public object Clone()
        {
            // The value fields are copied directly, and each settings object goes through its own
            // Clone, with null kept as null. A null or empty profileId becomes string.Empty in the
            // copy, so a clone never has a null profileId.
            return new ZGpCmdGameStart
            {
                profileId = (string.IsNullOrEmpty(profileId) ? string.Empty : string.Copy(profileId)),
                orbProbability = this.orbProbability,
                orbBooster = this.orbBooster,
                gameplayModeSettings = (gameplayModeSettings != null ? gameplayModeSettings.Clone() as ZGameplayModeSettings : null),
                heroSettings = (heroSettings != null ? heroSettings.Clone() as ZHeroSettings : null)
            };
        }
        #endregion // ICloneable
    }
}
