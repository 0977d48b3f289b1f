using System.IO;

namespace FenriNo.AppLogic.Settings.Common.Versioning
{
    /// <summary>
    /// Folder where downloaded settings bundles wait to be extracted, one file per bundle key.
    /// </summary>
    public class ZSettingsBunchFileLocalStorage
    {
        private readonly string _folder;

        public ZSettingsBunchFileLocalStorage(string folder)
        {
            _folder = folder;
        }

        /// <summary>
        /// Path of the bundle's file; the folder is created when missing, so a download can be
        /// written there.
        /// </summary>
        public string GetFilePath(string key)
        {
            if (!Directory.Exists(_folder))
            {
                Directory.CreateDirectory(_folder);
            }
            return Path.Combine(_folder, string.Format("{0}.bunch", key));
        }

        public byte[] ReadFile(string key)
        {
            return File.ReadAllBytes(GetFilePath(key));
        }

        public void RemoveFile(string key)
        {
            var path = GetFilePath(key);
            if (File.Exists(path))
            {
                File.Delete(path);
            }
        }
    }
}
