/*
 * Gameplay modes, each member marked with ZLowerCaseEnumConverter. Names are spelled exactly as
 * declared, Raide and Retrive included, and renaming one changes the name that any name-based
 * serialization reads or writes.
 */
namespace FenriNo.Settings.Gameplay
{
	using Newtonsoft.Json;
	using JalriNor.Serialization.Converters;

	public enum ZGameplayModeType
	{
		[JsonConverter(typeof(ZLowerCaseEnumConverter))]
		Raide,
		[JsonConverter(typeof(ZLowerCaseEnumConverter))]
		Revenge,
		[JsonConverter(typeof(ZLowerCaseEnumConverter))]
		Retrive,
		[JsonConverter(typeof(ZLowerCaseEnumConverter))]
		Escape,
		[JsonConverter(typeof(ZLowerCaseEnumConverter))]
		Explore,
		[JsonConverter(typeof(ZLowerCaseEnumConverter))]
		Test
	}
}
