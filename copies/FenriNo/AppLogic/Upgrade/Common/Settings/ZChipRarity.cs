/*
 * Chip rarities, each marked with ZLowerCaseEnumConverter and a ZLocalization term key. Values run
 * 0 to 2 in declared order, so inserting a member shifts the numbers of the members after it.
 */
namespace FenriNo.AppLogic.Upgrade.Common.Settings
{
	using JalriNor.Serialization.Converters;
	using Newtonsoft.Json;
	using JalriNor.Localization;
	
	public enum ZChipRarity
	{
        [JsonConverter(typeof(ZLowerCaseEnumConverter))]
        [ZLocalization.Term("chip_rarity_common")]
        Common,
        [JsonConverter(typeof(ZLowerCaseEnumConverter))]
        [ZLocalization.Term("chip_rarity_rare")]
        Rare,
        [JsonConverter(typeof(ZLowerCaseEnumConverter))]
        [ZLocalization.Term("chip_rarity_epic")]
        Epic
	}
}
