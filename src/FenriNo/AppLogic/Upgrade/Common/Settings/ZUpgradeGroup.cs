/*
 * Upgrade groups, Dungeon and Objects. Dungeon is value 0 and so is the default.
 */
namespace FenriNo.AppLogic.Upgrade.Common.Settings
{
	using JalriNor.Serialization.Converters;
	using Newtonsoft.Json;

	public enum ZUpgradeGroup
	{
		[JsonConverter(typeof(ZLowerCaseEnumConverter))]
		Dungeon,
		[JsonConverter(typeof(ZLowerCaseEnumConverter))]
		Objects
	}
}
