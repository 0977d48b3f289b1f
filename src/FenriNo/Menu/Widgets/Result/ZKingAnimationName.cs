/*
 * Animation names for the king on the result screen. Undefined is value 0 and, unlike the other
 * members, carries no converter attribute.
 */
namespace FenriNo.Menu.Widgets.Result
{
	using JalriNor.Serialization.Converters;
	using Newtonsoft.Json;
	using JalriNor.Localization;

	public enum ZKingAnimationName
	{
		Undefined,
		[JsonConverter(typeof(ZLowerCaseEnumConverter))]
		Idle,
		[JsonConverter(typeof(ZLowerCaseEnumConverter))]
		Look,
		[JsonConverter(typeof(ZLowerCaseEnumConverter))]
		Lose,
		[JsonConverter(typeof(ZLowerCaseEnumConverter))]
		Win
	}
}
