/*
 * Thorn trap states. Off is value 0 and so is the default.
 */
namespace FenriNo.Settings.Dungeon
{
    using Newtonsoft.Json;
    using JalriNor.Serialization.Converters;

    public enum ZThornTrapState
    {
        [JsonConverter(typeof(ZLowerCaseEnumConverter))]
        Off,
        [JsonConverter(typeof(ZLowerCaseEnumConverter))]
        On
    }
}
