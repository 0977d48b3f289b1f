using System;
using System.Collections.Generic;
using FenriNo.AppLogic.Defence.Common.Settings;
using FenriNo.AppLogic.Profile.Common;

namespace FenriNo.AppLogic.Defence.Common.Profile {
    /// <summary>
    /// Генерируется при изменениии состояния разблокировки карты (старт/обновление/вырубание).
    /// </summary>
    [Serializable]
    public class ZProfileEventDefenceUnsealingUpdated : ZProfileEvent {
        #region FIELDS
        /// <summary>
        /// Показывает, идет ли разблокировка.
        /// </summary>
        public bool unsealingInProgress;
        /// <summary>
        /// Время старта разблокировки.
        /// </summary>
        public DateTime startTime;
        /// <summary>
        /// Карта, которую разблокировали.
        /// </summary>
        public ZDefenceMapSealedSettings unsealingMap;
        /// <summary>
        /// Накопленные для карты сокращения.
        /// </summary>
        public List<TimeSpan> reduceList;
        /// <summary>
        /// Процент прогресса разблокировки.
        /// </summary>
        public float progress;
        #endregion

        #region ZProfileEvent
        /// <summary>
        /// The cast gives null when toObject is another type, and then nothing is copied.
        /// </summary>
        protected override void DoCloneMembers(ZProfileEvent toObject) {
            var clone = toObject as ZProfileEventDefenceUnsealingUpdated;
            if (clone != null) {
                clone.unsealingInProgress = unsealingInProgress;
                clone.startTime = startTime;
                clone.unsealingMap = (unsealingMap != null) ? unsealingMap.Clone() as ZDefenceMapSealedSettings : null;
                // Reductions here are plain TimeSpan values rather than events, so each is copied
                // by value with no per-item clone. A null list stays null.
                clone.reduceList = (reduceList != null) ? new List<TimeSpan>() : null;
                clone.progress = progress;
                if (reduceList != null) {
                    foreach (var timeReduced in reduceList) {
                        clone.reduceList.Add(timeReduced);
                    }
                }
            }
        }
        #endregion
    }
}
