using System;
using FenriNo.AppLogic.Profile.Common;

namespace FenriNo.AppLogic.Defence.Common.Profile {
    /// <summary>
    /// Генерируется при изменении параметров карты защитника ТОЛЬКО ЧЕРЕЗ СПЕЦИАЛЬНЫЕ МЕТОДЫ МЕНЕДЖЕРА.
    /// </summary>
    [Serializable]
    public class ZProfileEventDefenceMapDurabilityChanged : ZProfileEvent {
        #region FIELDS
        /// <summary>
        /// Предыдущая долговечность.
        /// </summary>
        public int from;
        /// <summary>
        /// Текущая долговечность.
        /// </summary>
        public int to;
        /// <summary>
        /// Индекс изменившейся карты.
        /// </summary>
        public int mapIndex;
        #endregion

        #region ZProfileEvent
        /// <summary>
        /// from and to hold absolute durability values, not a delta: from 10 to 7 means a loss of
        /// 3. All three fields are value types and are copied directly.
        /// </summary>
        protected override void DoCloneMembers(ZProfileEvent toObject) {
            var clone = toObject as ZProfileEventDefenceMapDurabilityChanged;
            if (clone != null) {
                clone.from = from;
                clone.to = to;
                clone.mapIndex = mapIndex;
            }
        }
        #endregion
    }
}
