/*
 * States of a fire trap, in declared order Off, Prepare, On. Off is value 0 and therefore the
 * default.
 */
namespace FenriNo.Settings.Dungeon
{
    using Newtonsoft.Json;
    using JalriNor.Serialization.Converters;
	using JalriNor.Localization;

    public enum ZFireTrapState
    {
        [JsonConverter(typeof(ZLowerCaseEnumConverter))]
        Off,
        [JsonConverter(typeof(ZLowerCaseEnumConverter))]
        Prepare,
        [JsonConverter(typeof(ZLowerCaseEnumConverter))]
        On
    }
}
