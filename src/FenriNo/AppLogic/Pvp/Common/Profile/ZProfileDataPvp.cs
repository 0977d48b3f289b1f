/*
 * Holds a player's PvP profile counters and a per-mode play statistic, and deep-copies them for
 * the commands and events that pass them around. ZProfileEventPvpDataChanged carries the same
 * payload as the change command and copies it the same way, so each holder owns its own data
 * object.
 */
using System;
using System.Collections.Generic;
using FenriNo.AppLogic.Profile.Common;
using FenriNo.Settings.Core;
using FenriNo.Settings.Gameplay;

namespace FenriNo.AppLogic.Pvp.Common.Profile
{
    #region Profile data

    [Serializable]
    public class ZProfileDataPvp : ICloneable
    {
        #region Public data

        public int spinIndex;

        /// <summary>
        /// Maps each gameplay mode to an integer count; a new instance starts with Raide, Revenge
        /// and Retrive at zero.
        /// </summary>
        public Dictionary<ZGameplayModeType, int> modesPlayStatistic;

        public int stolenOrbsCount;

        public int lostOrbsCount;
        #endregion

        #region Constructors

        public ZProfileDataPvp()
        {
            // Seeding the three modes lets callers index them without checking for the key first.
            modesPlayStatistic = new Dictionary<ZGameplayModeType, int>
            {
                {ZGameplayModeType.Raide, 0},
                {ZGameplayModeType.Revenge, 0},
                {ZGameplayModeType.Retrive, 0}
            };
        }

        #endregion

        public object Clone()
        {
            // Building the clone through the constructor gives it the three seeded zero entries
            // before the source values are written over them.
            ZProfileDataPvp clone = new ZProfileDataPvp()
            {
                spinIndex = spinIndex,
                stolenOrbsCount = stolenOrbsCount,
                lostOrbsCount = lostOrbsCount
            };
            // Values are copied key by key into the clone's own dictionary, so the two
            // dictionaries are independent; a key outside the seeded three is added rather than
            // dropped.
            foreach (KeyValuePair<ZGameplayModeType, int> item in modesPlayStatistic)
            {
                clone.modesPlayStatistic[item.Key] = item.Value;
            }
            return clone;
        }

    }

    #endregion

    #region Events

    [Serializable]
    public class ZProfileEventPvpDataChanged : ZProfileEvent
    {
        public ZProfileDataPvp data;

        public string initiator;

        #region Public methods
        protected override void DoCloneMembers(ZProfileEvent toObject)
        {
            ZProfileEventPvpDataChanged eventObject = toObject as ZProfileEventPvpDataChanged;
            if (eventObject != null)
            {
                // An event's initiator is never null after cloning: a null or empty source becomes
                // string.Empty.
                eventObject.data = data != null ? data.Clone() as ZProfileDataPvp : null;
                eventObject.initiator = string.IsNullOrEmpty(initiator) ? string.Empty : string.Copy(initiator);
            }
        }
        #endregion
    }

    #endregion
}
