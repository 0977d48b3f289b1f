using System.Collections.Generic;
using FenriNo.SettingsExtraction.Common.Util;

namespace FenriNo.AppLogic.Settings.Common
{
    /// <summary>
    /// Store of settings envelopes by key, with the version of the settings set it holds.
    /// </summary>
    public interface ZISettingsRepository
    {
        long GetVersion();

        IEnumerable<string> GetKeys();

        ZSettingsEnvelope Get(string key);

        IEnumerable<ZSettingsEnvelope> Get(IEnumerable<string> keys);

        bool TryGet(string key, out ZSettingsEnvelope envelope);

        void Set(long version, IEnumerable<ZSettingsEnvelope> envelopes, ZSettingsProgressHandler progressHandlerHandler);

        void Delete(params string[] keys);
    }
}
