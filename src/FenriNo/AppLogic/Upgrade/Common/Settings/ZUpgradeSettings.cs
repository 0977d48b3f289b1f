/*
 * Upgrade groups and the per-upgrade settings filled from the upgrade JSON section; Dungeon, with
 * value 0, is the group used for unknown input.
 */
using System;


namespace FenriNo.AppLogic.Upgrade.Common.Settings {
    public enum ZUpgradeGroup {
        Dungeon,
        Objects
    }


    [Serializable]
    public class ZUpgradeSettings {
        public string id;
        public ZUpgradeGroup group;
        public int goldToStart;
        public int gemsToComplete;
        /// <summary>
        /// Filled from a count of whole minutes in the settings JSON.
        /// </summary>
        public TimeSpan duration;
        public int grade;
        public string targetObjectKey;
        public int chipsCount;
    }
}
