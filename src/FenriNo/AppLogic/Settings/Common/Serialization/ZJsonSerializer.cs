using System.Text;
using Newtonsoft.Json;

namespace FenriNo.AppLogic.Settings.Common.Serialization
{
    /// <summary>
    /// UTF-8 JSON that names the type of every object ("$type"), so settings held as object
    /// (an envelope's value, lists of base settings) come back as their own classes.
    /// </summary>
    public class ZJsonSerializer : ZISerializer
    {
        private static readonly JsonSerializerSettings _settings = new JsonSerializerSettings
        {
            TypeNameHandling = TypeNameHandling.All,
        };

        public byte[] Serialize(object value)
        {
            return Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(value, _settings));
        }

        public T Deserialize<T>(byte[] data)
        {
            return JsonConvert.DeserializeObject<T>(Encoding.UTF8.GetString(data), _settings);
        }
    }
}
