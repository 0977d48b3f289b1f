/*
 * Floor kinds for a dungeon. General is value 0 and so is the default.
 */
namespace FenriNo.Settings.Dungeon
{
    using Newtonsoft.Json;
    using JalriNor.Serialization.Converters;

    public enum ZFloorType
    {
        [JsonConverter(typeof(ZLowerCaseEnumConverter))]
        General,
        [JsonConverter(typeof(ZLowerCaseEnumConverter))]
        Grill
    }
}
