/*
 * String constants for upgradable object keys and ability names, used as keys and values by the
 * lookup tables in the settings extensions.
 */
namespace FenriNo.AppLogic.Upgrade.Common.Settings {
    public static class ZUpgradableObjectKey {
        public const string slime = "slime";
        public const string ork = "ork";
        public const string vader = "vader";
        public const string poisonSlime = "poison_slime";
        public const string octopus = "octopus";
        public const string heroHealth = "hero_health";
        /// <summary>
        /// Several constant names differ from their values: goldGenerator is gold_mine,
        /// baseOrbProbability is steal_chance, and orbBooster is steal_bonus. Lookups match on the
        /// values.
        /// </summary>
        public const string goldGenerator = "gold_mine";
        public const string orbsGenerator = "orb_generator";
        public const string baseOrbProbability = "steal_chance";
        public const string orbBooster = "steal_bonus";
    }


    public static class ZUpgradeAbilityName {
        public const string damage = "damage";
        public const string health = "health";
        public const string orb = "orb";
        public const string gold = "gold";
        public const string chance = "chance";
    }
}
