using System.IO;
using ICSharpCode.SharpZipLib.Core;
using ICSharpCode.SharpZipLib.Zip;

namespace FenriNo.AppLogic.Settings.Common.Serialization
{
    /// <summary>
    /// Packs what the inner serializer makes into a zip archive of one entry, and reads the first
    /// entry of such an archive back through the inner serializer.
    /// </summary>
    public class ZZipJsonSerializer : ZISerializer
    {
        private const string _entryName = "data.json";

        private readonly ZISerializer _inner;

        public ZZipJsonSerializer(ZISerializer inner)
        {
            _inner = inner;
        }

        public byte[] Serialize(object value)
        {
            var data = _inner.Serialize(value);
            using (var output = new MemoryStream())
            {
                using (var zip = new ZipOutputStream(output))
                {
                    zip.IsStreamOwner = false;
                    zip.PutNextEntry(new ZipEntry(_entryName) { Size = data.Length });
                    zip.Write(data, 0, data.Length);
                    zip.CloseEntry();
                    zip.Finish();
                }
                return output.ToArray();
            }
        }

        /// <summary>
        /// An archive without entries gives the type's default.
        /// </summary>
        public T Deserialize<T>(byte[] data)
        {
            using (var input = new MemoryStream(data))
            using (var zip = new ZipInputStream(input))
            {
                if (zip.GetNextEntry() == null)
                {
                    return default(T);
                }
                using (var output = new MemoryStream())
                {
                    StreamUtils.Copy(zip, output, new byte[4096]);
                    return _inner.Deserialize<T>(output.ToArray());
                }
            }
        }
    }
}
