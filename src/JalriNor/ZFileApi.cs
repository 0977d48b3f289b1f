using System.IO;
using System.Text;

namespace JalriNor
{
    /// <summary>
    /// Whole-file text reads and writes on the device storage, in UTF-8 without a byte order mark.
    /// </summary>
    public class ZFileApi
    {
        private static readonly ZFileApi _instance = new ZFileApi();

        public static ZFileApi instance { get { return _instance; } }

        public bool FileExists(string path)
        {
            return File.Exists(path);
        }

        public string ReadFile(string path)
        {
            return File.ReadAllText(path, Encoding.UTF8);
        }

        /// <summary>
        /// Replaces the file's content, creating its folder when missing.
        /// </summary>
        public void WriteToFile(string path, string text)
        {
            var folder = Path.GetDirectoryName(path);
            if (!string.IsNullOrEmpty(folder) && !Directory.Exists(folder))
            {
                Directory.CreateDirectory(folder);
            }
            File.WriteAllText(path, text ?? string.Empty, new UTF8Encoding(false));
        }
    }
}
