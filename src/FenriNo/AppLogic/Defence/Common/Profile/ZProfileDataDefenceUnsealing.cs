using System;
using System.Collections.Generic;
using FenriNo.AppLogic.Defence.Common.Settings;

namespace FenriNo.AppLogic.Defence.Common.Profile {
    /// <summary>
    /// Подклассы используются для кеширования данных во время активации
    /// PVE-события.
    /// </summary>
    [Serializable]
    public class ZProfileDataDefenceUnsealing : ICloneable {
        #region FIELDS
        /// <summary>
        /// Карта, которая разблокируется.
        /// </summary>
        public ZDefenceMapSealedSettings unsealingMap;
        /// <summary>
        /// Новая карта.
        /// </summary>
        public ZDefenceMapUnsealedSettings unsealedMap;
        /// <summary>
        /// Сохраненное значение <see cref="ZProfileDefenceManager"/>.
        /// </summary>
        public bool isExecuting;
        /// <summary>
        /// Сохраненное значение <see cref="ZProfileDefenceManager"/>.
        /// </summary>
        public string pveLocation;
        /// <summary>
        /// Время старта разблокировки.
        /// </summary>
        public DateTime startTime;
        /// <summary>
        /// Сокращения разблокировки.
        /// </summary>
        public List<ZProfileEventDefenceUnsealingTimeReduced> reduceList;
        #endregion
        
        #region CTOR
        /// <summary>
        /// The constructor gives reduceList an empty list. Clone iterates the source's reduceList
        /// directly and adds to the list the clone's own constructor made.
        /// </summary>
        public ZProfileDataDefenceUnsealing() {
            reduceList = new List<ZProfileEventDefenceUnsealingTimeReduced>();
        }
        #endregion
        
        #region ICloneable
        /// <summary>
        /// Deep copy: both map settings and every reduction go through their own Clone. A null or
        /// empty pveLocation becomes string.Empty in the copy.
        /// </summary>
        public object Clone() {
            var clone = new ZProfileDataDefenceUnsealing() {
                isExecuting = isExecuting,
                pveLocation = string.IsNullOrEmpty(pveLocation) ? string.Empty : string.Copy(pveLocation),
                startTime = startTime,
                unsealingMap = (unsealingMap != null) ? unsealingMap.Clone() as ZDefenceMapSealedSettings : null,
                unsealedMap = (unsealedMap != null) ? unsealedMap.Clone() as ZDefenceMapUnsealedSettings : null
            };
            // Null entries are kept as null, so the copy has the same count and order of
            // reductions.
            foreach (var reduce in reduceList) {
                clone.reduceList.Add((reduce != null) ? reduce.Clone() as ZProfileEventDefenceUnsealingTimeReduced : null);
            }
            return clone;
        }
        #endregion
    }
}
