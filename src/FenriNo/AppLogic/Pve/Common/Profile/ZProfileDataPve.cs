/*
 * Holds the player's PVE progress: last played level, current location, per-location and per-level
 * progress, levels opened by keys, the init dialog flag and per-mode play counts. The constructor
 * seeds defaults. Clone builds a fresh instance through that constructor and then copies each
 * collection entry by entry, so the copy shares no dictionary or list with the source.
 */
namespace FenriNo.AppLogic.Pve.Common.Profile
{
    using System;
    using System.Collections.Generic;
    using FenriNo.AppLogic.Pve.Common.Settings;
    using FenriNo.Settings.Gameplay;

    /// <summary>
    /// Класс описывающий профиль игрока.
    /// </summary>
    [Serializable]
    public class ZProfileDataPve : ICloneable
    {
        #region Fields
        public int                                      lastPlayedLevel = 1;
        public string                                   currentLocationId = string.Empty;
        public Dictionary<string, bool>                 locationsProgress;
        /// <summary>
        /// Ключ - Номер уровня. Значение - кол-во звезд.
        /// </summary>
        public Dictionary<int, int>                     levelsProgress;
        public List<int>                                levelsOpenedByKeys;

        /// <summary>
        /// Показано ли диалоговое окно в начале игры (сюжет)
        /// </summary>
        public bool isInitDialogShowed;

        /// <summary>
        /// Количество запусков разных режимов.
        /// </summary>
        public Dictionary<ZGameplayModeType, int>       modesPlayStatistic;
        #endregion // Fields


        #region API methods

        public ZProfileDataPve()
        {
            locationsProgress       = new Dictionary<string, bool>();
            // Level 1 is present from the start with value -1; Clone keeps this entry even when
            // the source has no key 1, because it only adds or overwrites keys.
            levelsProgress          = new Dictionary<int, int>(){ { 1, -1 }};
            currentLocationId       = ZPveLocationId.garden;
            levelsOpenedByKeys      = new List<int>();
            isInitDialogShowed      = false;

            // Seeded with a zero count for the Pve mode; like the level entry, it stays in every
            // clone.
            modesPlayStatistic      = new Dictionary<ZGameplayModeType, int>()
            {
                {ZGameplayModeType.Pve, 0},
            };
        }
        #endregion // API methods
        #region ICloneable implementation

        public object Clone()
        {
            // The object initializer runs after the constructor, so the garden default is replaced
            // by the source location id, and a null source id becomes string.Empty.
            var retval = new ZProfileDataPve()
            {
                lastPlayedLevel     = this.lastPlayedLevel,
                isInitDialogShowed  = this.isInitDialogShowed,
                currentLocationId   = string.IsNullOrEmpty(this.currentLocationId) ? string.Empty : string.Copy(this.currentLocationId),
            };

            //************************* statistic ********************************
            foreach (var item in modesPlayStatistic)
            {
                retval.modesPlayStatistic[item.Key] = item.Value;
            }
            //********************************************************************


            foreach (var item in this.locationsProgress)
            {
                // Entries with an empty key are dropped from the copy.
                if(!string.IsNullOrEmpty(item.Key))
                {
                    retval.locationsProgress[string.Copy(item.Key)] = item.Value;
                }
            }

            foreach (var item in this.levelsProgress)
            {
                retval.levelsProgress[item.Key] = item.Value;
            }

            // Items are appended in source order, duplicates included; a null list or dictionary
            // in the source makes its copy loop throw.
            foreach (var item in this.levelsOpenedByKeys)
            {
                retval.levelsOpenedByKeys.Add(item);
            }

            return retval;
        }

        #endregion // ICloneable implementation
    }
}
