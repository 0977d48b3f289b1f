/*
 * Power-up kinds, Hammer and Blizzard, each marked with ZLowerCaseEnumConverter.
 */
namespace FenriNo.Common.Settings.Gameplay.PowerUp
{
	using Newtonsoft.Json;
	using JalriNor.Serialization.Converters;
	
	public enum ZGpPowerUpType
	{
		[JsonConverter(typeof(ZLowerCaseEnumConverter))] Hammer,
		[JsonConverter(typeof(ZLowerCaseEnumConverter))] Blizzard
	}
}
