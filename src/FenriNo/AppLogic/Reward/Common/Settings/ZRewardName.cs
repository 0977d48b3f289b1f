/*
 * Defines the reward names used as the first token of reward strings. It pairs each name with the
 * full name of its settings type, so code can go from a name to a type name and back. Both lookups
 * return an empty string for null, empty or unlisted input.
 */
namespace FenriNo.AppLogic.Reward.Common.Settings
{
    using JalriNor.Collections;

    /// <summary>
    /// Reward types list
    /// </summary>
    public static class ZRewardName
    {
        public const string gold = "gold";
        public const string gem = "gem";
        public const string key = "key";
        public const string chip = "chip";
        public const string defenceMap = "defence_map";
        public const string powerUp = "powerup";
        public const string chest = "chest";
        public const string shield = "shield";
        public const string xp = "xp";
        public const string orb = "orb";

        /// <summary>
        /// Right-hand values are namespace-qualified names; for example, gold pairs with
        /// "FenriNo.AppLogic.Reward.Common.Settings.ZRewardGoldSettings".
        /// </summary>
        private static ZBiDictionary<string, string> _nameToTypeAccordance =
            new ZBiDictionary<string, string>()
            {
                {gold, typeof(ZRewardGoldSettings).FullName},
                {gem, typeof(ZRewardGemSettings).FullName},
                {key, typeof(ZRewardKeySettings).FullName},
                {chip, typeof(ZRewardChipSettings).FullName},
                {defenceMap, typeof(ZRewardDefenceMapSettings).FullName},
                {powerUp, typeof(ZRewardPowerUpSettings).FullName},
                {chest, typeof(ZRewardChestSettings).FullName},
                {shield, typeof(ZRewardShieldSettings).FullName},
                {xp, typeof(ZRewardXpSettings).FullName},
                {orb, typeof(ZRewardOrbSettings).FullName},
            };

        /// <summary>
        /// The contains check guards the lookup, so rewardType stays empty for an unlisted name.
        /// </summary>
        public static string GetRewardTypeByName(string name)
        {
            string rewardType = string.Empty;
            if (false == string.IsNullOrEmpty(name) &&
                _nameToTypeAccordance.ContainsLeft(name))
            {
                _nameToTypeAccordance.TryGetRight(name, out rewardType);
            }

            return rewardType;
        }

        /// <summary>
        /// Matches against the FullName strings stored above, so pass Type.FullName rather than a
        /// short class name.
        /// </summary>
        public static string GetRewardNameByType(string type)
        {
            string rewardName = string.Empty;
            if (false == string.IsNullOrEmpty(type) &&
                _nameToTypeAccordance.ContainsRight(type))
            {
                _nameToTypeAccordance.TryGetLeft(type, out rewardName);
            }

            return rewardName;
        }
    }
}
