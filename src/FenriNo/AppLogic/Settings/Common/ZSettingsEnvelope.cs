using System;

namespace FenriNo.AppLogic.Settings.Common
{
    /// <summary>
    /// One settings object as it is stored and shipped: the key it is looked up by and its value.
    /// </summary>
    [Serializable]
    public class ZSettingsEnvelope
    {
        public string key;

        public object value;
    }
}
