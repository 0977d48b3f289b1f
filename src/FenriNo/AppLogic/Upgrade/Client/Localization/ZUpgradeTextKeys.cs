/*
 * Builds localization keys for upgradable objects, chip rarities and upgrade abilities by putting
 * the given value into a fixed "prefix_{0}" pattern. It also holds fixed keys for the upgrade
 * popup. The name and description lookups come in pairs: one method builds the key, and the other
 * passes that key to ZLocalization.String.
 */
using JalriNor.Localization;
using FenriNo.AppLogic.Upgrade.Common.Settings;

namespace FenriNo.AppLogic.Upgrade.Client.Localization
{
    public static class ZUpgradeTextKeys
    {
        public const string yourCharacterNameText = "upgade_popup_your_character_name_text";
        public const string descriptionText = "upgade_popup_description_text";
        public const string nextText = "upgade_popup_next_text";
        
        public const string upgradePopupHeader = "upgrade_popup_header";
        public const string upgradePopupText = "upgrade_popup_text";
        public const string upgradePopupGradeNameText = "upgrade_popup_grade_name_text";
        public const string upgradePopupQuestionText = "upgrade_popup_question_text";
        public const string upgradePopupInProgressText = "upgrade_popup_in_progress_text";
        public const string upgradePopupFinishedText = "upgrade_popup_finished_text";
        public const string upgradePopupAlreadyAchieveText = "upgrade_popup_already_achieve_text";
        public const string upgradePopupCongratulationsText = "upgrade_popup_congratulations_text";
        
        /// <summary>
        /// Localized name. For example, a key of "tower" is looked up as "upgrade_name_tower".
        /// </summary>
        public static string GetUpgradableObjectName(string upgradableObjectKey)
        {
            return ZLocalization.String(GetUpgradableObjectLocalizationKey(upgradableObjectKey));
        }
        
        /// <summary>
        /// Returns the key alone; the upgrade popup uses it directly when it fills its name texts.
        /// </summary>
        public static string GetUpgradableObjectLocalizationKey(string upgradableObjectKey)
        {
            return string.Format("upgrade_name_{0}", upgradableObjectKey);
        }
        
        /// <summary>
        /// Uses the enum name in lowercase, so a value named Rare gives "chip_rarity_name_rare".
        /// Only the key is returned; there is no localized variant here.
        /// </summary>
        public static string GetChipRarityLocalizationKey(ZChipRarity chipRarity)
        {
            return string.Format("chip_rarity_name_{0}", chipRarity.ToString().ToLower());
        }

        /// <summary>
        /// Localized description, looked up through the "upgrade_desc_" key built below.
        /// </summary>
        public static string GetUpgradableObjectDescription(string upgradableObjectKey)
        {
            return ZLocalization.String(GetUpgradableObjectDescriptionLocalizationKey(upgradableObjectKey));
        }

        public static string GetUpgradableObjectDescriptionLocalizationKey(string upgradableObjectKey)
        {
            return string.Format("upgrade_desc_{0}", upgradableObjectKey);
        }

        /// <summary>
        /// Localized ability name, looked up through the "upgrade_ability_" key built below.
        /// </summary>
        public static string GetUpgradeAbilityName(string abilityName)
        {
            return ZLocalization.String(GetUpgradeAbilityNameLocalizationKey(abilityName));
        }

        public static string GetUpgradeAbilityNameLocalizationKey(string abilityName)
        {
            return string.Format("upgrade_ability_{0}", abilityName);
        }
    }
}
