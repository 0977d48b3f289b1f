/*
 * Slime states. Normal is value 0, so a default slime state is Normal, not ReadyForAttack.
 */
namespace FenriNo.Settings.Dungeon
{
    using Newtonsoft.Json;
    using JalriNor.Serialization.Converters;
	using JalriNor.Localization;

    public enum ZSlimeState
    {
        [JsonConverter(typeof(ZLowerCaseEnumConverter))]
        Normal,
        [JsonConverter(typeof(ZLowerCaseEnumConverter))]
        ReadyForAttack
    }

}
