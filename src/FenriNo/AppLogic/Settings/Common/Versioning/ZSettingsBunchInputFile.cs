using FenriNo.AppLogic.Settings.Common.Serialization;
using FenriNo.SettingsExtraction.Common.Util;

namespace FenriNo.AppLogic.Settings.Common.Versioning
{
    /// <summary>
    /// A downloaded bundle file (a serialized ZSettingsBunch) read from the local storage.
    /// </summary>
    public class ZSettingsBunchInputFile
    {
        private readonly ZISerializer _serializer;
        private readonly ZSettingsBunchFileLocalStorage _storage;
        private readonly string _key;

        public ZSettingsBunchInputFile(ZISerializer serializer, ZSettingsBunchFileLocalStorage storage, string key)
        {
            _serializer = serializer;
            _storage = storage;
            _key = key;
        }

        /// <summary>
        /// Writes the bundle's envelopes and version into the repository. Throws when the file is
        /// missing or unreadable, so the caller can report it.
        /// </summary>
        public void ExtractTo(ZISettingsRepository repository, ZSettingsProgressHandler progressHandler)
        {
            var bunch = _serializer.Deserialize<ZSettingsBunch>(_storage.ReadFile(_key));
            if (bunch == null)
            {
                throw new System.IO.InvalidDataException(string.Format("Settings bundle {0} is empty", _key));
            }
            repository.Set(bunch.version, bunch.envelopes, progressHandler);
            if (progressHandler != null)
            {
                progressHandler(1f);
            }
        }
    }
}
