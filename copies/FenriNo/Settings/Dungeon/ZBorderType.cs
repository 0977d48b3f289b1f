/*
 * The four sides of a border, each marked with ZLowerCaseEnumConverter. Top is value 0 and so is
 * the default.
 */
namespace FenriNo.Settings.Dungeon
{
	using Newtonsoft.Json;
	using JalriNor.Serialization.Converters;

	public enum ZBorderType
	{
		[JsonConverter(typeof(ZLowerCaseEnumConverter))]
		Top,
		[JsonConverter(typeof(ZLowerCaseEnumConverter))]
		Bottom,
		[JsonConverter(typeof(ZLowerCaseEnumConverter))]
		Left,
		[JsonConverter(typeof(ZLowerCaseEnumConverter))]
		Right
	}
}
