/*
 * Chip rarity levels; Common has value 0 and is also the rarity returned for unknown object keys.
 */
namespace FenriNo.AppLogic.Upgrade.Common.Settings {
    public enum ZChipRarity {
        Common,
        Rare,
        Epic
    }
}
