/*
 * Lookup helpers over the item list of ZUpgradeTableSettings; each one scans the whole list in
 * order.
 */
using System.Linq;


namespace FenriNo.AppLogic.Upgrade.Common.Settings.Ext {
    public static class ZUpgradesTableSettingsExt {
        public static bool HasUpgrade(this ZUpgradeTableSettings upgradesTableSettings, string id) {
            // True only when some item's id equals this one under ordinal string comparison.
            return upgradesTableSettings.GetUpgrade(id) != null;
        }


        public static ZUpgradeSettings GetUpgrade(this ZUpgradeTableSettings upgradesTableSettings, string id) {
            // Returns the first match in list order, or null; later items with a duplicate id are
            // never returned.
            return upgradesTableSettings.items.Find(x => x.id == id);
        }


        public static TUpgrade GetUpgrade<TUpgrade>(this ZUpgradeTableSettings upgradesTableSettings, string id) 
        where TUpgrade : ZUpgradeSettings {
            // Matches the exact runtime type, so an item whose type derives from TUpgrade is not
            // found even when its id matches.
            return (TUpgrade) upgradesTableSettings.items.Find(x => x.GetType() == typeof(TUpgrade) && x.id == id);
        }


        public static TUpgrade[] GetUpgrades<TUpgrade>(this ZUpgradeTableSettings upgradesTableSettings) where TUpgrade : ZUpgradeSettings {
            // Also an exact type match; returns an empty array when nothing matches.
            return upgradesTableSettings.items.FindAll(x => x.GetType() == typeof(TUpgrade)).Cast<TUpgrade>().ToArray();
        }


        public static ZUpgradeSettings[] GetUpgrades(this ZUpgradeTableSettings upgradesTableSettings, ZUpgradeGroup group) {
            return upgradesTableSettings.items.FindAll(x => x.group == group).ToArray();
        }


        public static ZUpgradeSettings[] GetUpgradesByObjectKey(this ZUpgradeTableSettings upgradesTableSettings, string objectKey) {
            // A null objectKey matches the items whose targetObjectKey is null.
            return upgradesTableSettings.items.FindAll(x => x.targetObjectKey == objectKey).ToArray();
        }
    }
}
