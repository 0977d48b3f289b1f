/*
 * Turns messages into UTF-16 JSON bytes that carry full .NET type names, optionally packed into a
 * password-protected zip with one entry, and reverses that on receipt. Before deserializing, every
 * $type name in the text must resolve to a type assignable to a known type. The known set starts
 * from the ZProtocolsUtility catalogue plus PrepareSerialization calls and grows through every
 * reachable type. _knownTypes is both that set and the lock that guards it. Both ends must use the
 * same compress flag, because the bytes do not record it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using JalriNor.Network.Common.Protocol;
using Newtonsoft.Json;
using ICSharpCode.SharpZipLib.Zip;
using ICSharpCode.SharpZipLib.Core;

namespace JalriNor.Network.Common.Serialization.Json
{
    public class ZJsonMessageSerializer : ZIMessageSerializer
    {
        const string _password = "<zip-password>";
        const string _entryName = "message";

        private Encoding _encoding;
        private bool _compress;
        private readonly HashSet<Type> _knownTypes = new HashSet<Type>();
        private bool _messageTypesAdded;

        /// <summary>
        /// Determines if the messages need to be compressed (in case of big messages)
        /// </summary>
        public ZJsonMessageSerializer(bool compress = false)
        {
            ZipConstants.DefaultCodePage = 0;
            _compress = compress;
            // Encoding.Unicode is UTF-16 little-endian, so a 10-character JSON string becomes 20
            // bytes before any compression.
            _encoding = Encoding.Unicode;
        }

        /// <summary>
        /// TypeNameHandling.All writes a $type property on every object and collection, and
        /// CheckTypeNames reads those. ReadAhead lets Json.NET find $type even when it is not the
        /// first property of an object.
        /// </summary>
        static JsonSerializerSettings _jsonSerializerSettings = new JsonSerializerSettings
                                                               {
                                                                   TypeNameHandling = TypeNameHandling.All,
                                                                   Formatting = Formatting.None,
                                                                   TypeNameAssemblyFormatHandling = TypeNameAssemblyFormatHandling.Full,
                                                                   MetadataPropertyHandling = MetadataPropertyHandling.ReadAhead
                                                               };

        public void Reset()
        {
        }

        /// <summary>
        /// Lets a caller allow types that are not tagged as protocol messages; the walk runs under
        /// the same lock as CheckTypeNames.
        /// </summary>
        public void PrepareSerialization(System.Type type)
        {
            lock (_knownTypes)
            {
                AddKnownType(type);
            }
        }

        /// <summary>
        /// Recursively adds a type and everything reachable from it. When HashSet.Add returns false
        /// the walk stops, which handles repeats and cycles, and null ends it past object's missing
        /// base type. Because every base chain reaches object, object itself lands in the set, so
        /// CheckTypeNames has to skip it.
        /// </summary>
        private void AddKnownType(Type type)
        {
            if (type == null || !_knownTypes.Add(type))
            {
                return;
            }
            if (type.HasElementType)
            {
                AddKnownType(type.GetElementType());
            }
            if (type.IsGenericType)
            {
                foreach (var argument in type.GetGenericArguments())
                {
                    AddKnownType(argument);
                }
            }
            AddKnownType(type.BaseType);
            foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public))
            {
                AddKnownType(field.FieldType);
            }
            foreach (var property in type.GetProperties(BindingFlags.Instance | BindingFlags.Public))
            {
                AddKnownType(property.PropertyType);
            }
        }

        /// <summary>
        /// Resolves an assembly-qualified name by matching only the simple assembly name against
        /// assemblies already loaded, so version and key parts are ignored and nothing new is
        /// loaded. A name that cannot be resolved yields null.
        /// </summary>
        private static Type ResolveTypeName(string typeName)
        {
            return Type.GetType(typeName,
                name => AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(a => a.GetName().Name == name.Name),
                (assembly, name, ignoreCase) => assembly != null ? assembly.GetType(name, false, ignoreCase) : null,
                false);
        }

        private void CheckTypeNames(string text)
        {
            lock (_knownTypes)
            {
                if (!_messageTypesAdded)
                {
                    foreach (var messageType in ZProtocolsUtility.GetMessageTypes())
                    {
                        AddKnownType(messageType);
                    }
                    _messageTypesAdded = true;
                }

                using (var reader = new JsonTextReader(new StringReader(text)))
                {
                    while (reader.Read())
                    {
                        // Each $type name is followed by one Read to reach its string. A name
                        // passes only if the resolved type is assignable to some known type other
                        // than object; excluding object keeps the automatically added root from
                        // admitting every type. For example, a subclass of ZProtocolMessage passes
                        // because that base is known.
                        if (reader.TokenType == JsonToken.PropertyName && (string) reader.Value == "$type" && reader.Read())
                        {
                            var typeName = reader.Value as string;
                            var type = typeName != null ? ResolveTypeName(typeName) : null;
                            if (type == null || !_knownTypes.Any(known => known != typeof(object) && known.IsAssignableFrom(type)))
                            {
                                throw new JsonSerializationException(string.Format("Type {0} is not a known message type", typeName));
                            }
                            // A type that passes is added, so its own members and generic
                            // arguments are accepted later in the same text and in later messages.
                            AddKnownType(type);
                        }
                    }
                }
            }
        }

        public byte[] Serialize(object message)
        {
            byte[] bytes = null;

            string textString = JsonConvert.SerializeObject(message, _jsonSerializerSettings);
            bytes = _encoding.GetBytes(textString);
            
            if (_compress)
            {
                bytes = Compress(bytes);
            }

            return bytes;
        }

        public object Deserialize(byte[] buffer, int size)
        {
            object result = null;

            using (var inputStream = new MemoryStream(buffer, 0, size))
            {
                var dataBytes = _compress ? Decompress(inputStream) : inputStream.ToArray();
                var textString = _encoding.GetString(dataBytes);
                // The name check runs over the whole text before Json.NET creates any object, so
                // an unknown type aborts with JsonSerializationException and no instance is built.
                CheckTypeNames(textString);
                result = JsonConvert.DeserializeObject(textString, _jsonSerializerSettings);
            }

            return result;
        }

        public object Deserialize(byte[] bytes)
        {
            return Deserialize(bytes, bytes.Length);
        }

        /// <summary>
        /// Writes one entry named message at compression level 9 under the fixed password. The zip
        /// container is returned even when it is larger than the input.
        /// </summary>
        private byte[] Compress(byte[] data)
        {
            byte[] compressedData = data;
            using(MemoryStream memory = new MemoryStream())
            using (ZipOutputStream zipWriteStream = new ZipOutputStream(memory) {Password = _password })
            {
                zipWriteStream.SetLevel(9);
                using (MemoryStream fileStream = new MemoryStream(data))
                {
                    var entry = new ZipEntry(_entryName) {DateTime = System.DateTime.Now};
                    zipWriteStream.PutNextEntry(entry);
                    StreamUtils.Copy(fileStream, zipWriteStream, new byte[4096]);
                    zipWriteStream.CloseEntry();
                }
                zipWriteStream.Close();

                compressedData = memory.ToArray();
            }

            return compressedData;
        }

        /// <summary>
        /// Reads entries until it finds the one named message and returns its bytes, skipping all
        /// others. If no entry matches, the result is null, and the GetString call that follows
        /// then throws.
        /// </summary>
        private byte[] Decompress(Stream inputStream)
        {
            byte[] uncompressedData = null;
            using (var zipReadStream = new ZipInputStream(inputStream) {Password = _password})
            {
                while (true)
                {
                    var theEntry = zipReadStream.GetNextEntry();
                    if (theEntry != null)
                    {
                        if (theEntry.Name == _entryName)
                        { 
                            byte[] data = new byte[4096];
                            using (MemoryStream outputStream = new MemoryStream())
                            {
                                StreamUtils.Copy(zipReadStream, outputStream, data);
                                outputStream.Seek(0, SeekOrigin.Begin);
                                uncompressedData = outputStream.ToArray();
                                break;
                            }
                        }
                        continue;
                    }
                    break;
                }
            }
            return uncompressedData;
        }
    }
}
