using System;
using System.Collections.Generic;

namespace FenriNo.AppLogic.Settings.Common.Versioning
{
    /// <summary>
    /// Content of a settings bundle file: the settings version it brings and its envelopes.
    /// </summary>
    [Serializable]
    public class ZSettingsBunch
    {
        public long version;

        public List<ZSettingsEnvelope> envelopes = new List<ZSettingsEnvelope>();
    }
}
