/*
 * Converts enums and nullable enums for Json.NET. On write, an enum becomes its lower-case name.
 * On read, a name is matched ignoring case, and an integer is turned into the enum by
 * Enum.ToObject without checking that it is defined.
 */
using System;
using Newtonsoft.Json;

namespace JalriNor.Serialization.Converters
{
    /// <summary>
    /// Writes an enum as its lower-case name ("legendary") and reads a name in any case back.
    /// </summary>
    public class ZLowerCaseEnumConverter : JsonConverter
    {
        public override bool CanConvert(Type objectType)
        {
            // Unwraps Nullable<T>, so an enum field and its nullable form are both accepted.
            var type = Nullable.GetUnderlyingType(objectType) ?? objectType;
            return type.IsEnum;
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }
            writer.WriteValue(value.ToString().ToLowerInvariant());
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            var type = Nullable.GetUnderlyingType(objectType) ?? objectType;
            if (reader.TokenType == JsonToken.Null)
            {
                return null;
            }
            if (reader.TokenType == JsonToken.Integer)
            {
                // An integer such as 3 becomes the enum value 3 even if no member has it.
                return Enum.ToObject(type, Convert.ToInt64(reader.Value));
            }
            return Enum.Parse(type, reader.Value.ToString(), true);
        }
    }
}
