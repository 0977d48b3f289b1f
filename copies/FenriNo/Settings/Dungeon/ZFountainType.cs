/*
 * Fountain kinds for a dungeon, each marked with ZLowerCaseEnumConverter. Small is value 0 and so
 * is the default.
 */
namespace FenriNo.Settings.Dungeon
{
    using Newtonsoft.Json;
    using JalriNor.Serialization.Converters;

    public enum ZFountainType
    {
        [JsonConverter(typeof(ZLowerCaseEnumConverter))]
        Small,
        [JsonConverter(typeof(ZLowerCaseEnumConverter))]
        Lion,
        [JsonConverter(typeof(ZLowerCaseEnumConverter))]
        Fire
    }
}
