/*
 * Turns message objects into password-protected zip bytes and back. Serialize runs the object
 * through a BinaryFormatter into a buffer, then writes that buffer as one named entry at maximum
 * compression. Deserialize walks the entries until it finds that name and runs the formatter over
 * its contents. Both directions use one formatter tied to the shared default binder, and
 * PrepareSerialization registers types with that binder.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using ICSharpCode.SharpZipLib.Core;
using ICSharpCode.SharpZipLib.Zip;

namespace JalriNor.Network.Common.Serialization.Binary
{
    public class ZBinaryMessageSerializer : ZIMessageSerializer
    {
        /// <summary>
        /// Built by Reset, which the constructor calls, so it is never null after construction.
        /// </summary>
        private BinaryFormatter _binaryFormatter;
        private const string _password = "ZIP_PASSWORD_PLACEHOLDER";
        private const string _entryName = "message";

        public ZBinaryMessageSerializer()
        {
            Reset();
        }

        public void Reset()
        {
            _binaryFormatter = new BinaryFormatter();
            _binaryFormatter.Binder = ZBinarySerializationBinder.defaultBinder;
        }

        public void PrepareSerialization(Type type)
        {
            ZBinarySerializationBinder.defaultBinder.AddAssemblies(new[] {type});
        }

        public byte[] Serialize(object message)
        {
            byte[] bytes = null;
            // Locks on the message itself, so only threads serializing the same instance wait for
            // each other.
            lock (message)
            {
                using (var stream = new MemoryStream())
                using (var zipStream = new ZipOutputStream(stream) {Password = _password})
                {
                    zipStream.SetLevel(9);
                    using (var tmpStream = new MemoryStream())
                    {
                        _binaryFormatter.Serialize(tmpStream, message);

                        // The formatter leaves the position at the end, and without this rewind
                        // Copy would write an empty entry.
                        tmpStream.Seek(0, SeekOrigin.Begin);

                        var zipEntry = new ZipEntry(_entryName);
                        zipEntry.DateTime = DateTime.Now;

                        zipStream.PutNextEntry(zipEntry);
                        StreamUtils.Copy(tmpStream, zipStream, new byte[4096]);
                        zipStream.CloseEntry();
                    }

                    // Closing writes the archive's central directory, so ToArray must come after
                    // it to get a complete archive.
                    zipStream.Close();

                    bytes = stream.ToArray();
                }
            }
            return bytes;
        }

        /// <summary>
        /// Only the first size bytes are read, so a larger receive buffer can be passed as is.
        /// Returns null if no entry has the expected name.
        /// </summary>
        public object Deserialize(byte[] bytes, int size)
        {
            object deserializedObject = null;
            lock (bytes)
            {
                using (var stream = new MemoryStream(bytes, 0, size))
                using (var zipStream = new ZipInputStream(stream) {Password = _password})
                {
                    // Entries with other names are skipped.
                    while (true)
                    {
                        ZipEntry zipEntry = zipStream.GetNextEntry();
                        if (zipEntry != null && zipEntry.Name == _entryName)
                        {
                            var buffer = new Byte[4096];

                            using (var tmpStream = new MemoryStream())
                            {
                                StreamUtils.Copy(zipStream, tmpStream, buffer);
                                tmpStream.Seek(0, SeekOrigin.Begin);

                                deserializedObject = _binaryFormatter.Deserialize(tmpStream);
                                break;
                            }
                        }

                        if (zipEntry == null)
                        {
                            break;
                        }
                    }
                }
            }
            return deserializedObject;
        }

        public object Deserialize(byte[] bytes)
        {
            return Deserialize(bytes, bytes.Length);
        }

    } //Class
} //Namespace
