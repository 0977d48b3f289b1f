/*
 * Profile event for a finished unsealing: the sealed map consumed, the unsealed map produced, a
 * force-unsealed flag, the start time and the reductions applied. Cloning deep-copies both maps
 * and each reduction event, and copies the flag and time by value.
 */
using System;
using System.Collections.Generic;
using FenriNo.AppLogic.Defence.Common.Settings;
using FenriNo.AppLogic.Profile.Common;

namespace FenriNo.AppLogic.Defence.Common.Profile {
    [Serializable]
    public class ZProfileEventDefenceUnsealingCompleted : ZProfileEvent {
        #region FIELDS
        /// <summary>
        /// Запечатанная карта, которую завершили.
        /// </summary>
        public ZDefenceMapSealedSettings mapSealed;
        /// <summary>
        /// Новая карта.
        /// </summary>
        public ZDefenceMapUnsealedSettings mapUnsealed;
        /// <summary>
        /// Показывает, была ли игрокам предложена
        /// карта в рублях, дающая полную долговечность.
        /// </summary>
        public bool isForceUnsealed;
        /// <summary>
        /// Время начала процесса разблокирования, для
        /// передачи события аналитике retentions во избежания рассинхронизации.
        /// </summary>
        public DateTime startTime;
        /// <summary>
        /// Список сокращений.
        /// </summary>
        public List<ZProfileEventDefenceUnsealingTimeReduced> reduceList;
        #endregion

        #region CTOR
        /// <summary>
        /// The reduction list starts empty, never null, on a newly built event.
        /// </summary>
        public ZProfileEventDefenceUnsealingCompleted() {
            reduceList = new List<ZProfileEventDefenceUnsealingTimeReduced>();
        }
        #endregion
        
        #region ZProfileEvent
        protected override void DoCloneMembers(ZProfileEvent toObject) {
            var clone = toObject as ZProfileEventDefenceUnsealingCompleted;
            if (clone != null) {
                // Both maps are cloned separately; a null map stays null.
                clone.mapSealed = (mapSealed != null) ? mapSealed.Clone() as ZDefenceMapSealedSettings : null;
                clone.mapUnsealed = (mapUnsealed != null) ? mapUnsealed.Clone() as ZDefenceMapUnsealedSettings : null;
                clone.isForceUnsealed = isForceUnsealed;
                clone.startTime = startTime;
                // A null reduction list stays null in the clone instead of becoming empty.
                clone.reduceList = (reduceList != null) ? new List<ZProfileEventDefenceUnsealingTimeReduced>() : null;

                if (reduceList != null) {
                    foreach (var reduce in reduceList) {
                        // Each reduction is cloned through its own Clone, keeping order; null
                        // entries stay null, e.g. [r1, null] gives [copy of r1, null].
                        clone.reduceList.Add((reduce != null) ? reduce.Clone() as ZProfileEventDefenceUnsealingTimeReduced : null);
                    }
                }
            }
        }
        #endregion
    }
}
