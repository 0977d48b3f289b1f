using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace FenriNo.AppLogic.Settings.Common
{
    /// <summary>
    /// Base of the convertors that turn a section of the settings sheets (JSON) into a settings
    /// object. A subclass lists its parsers by section name in parseMethods.
    /// </summary>
    public abstract class ZJsonBaseSettingsConvertor
    {
        /// <summary>
        /// A parsed settings object and the key it is stored under.
        /// </summary>
        public class SettingsInfo
        {
            public string key;

            public object settings;
        }

        protected virtual Dictionary<string, Func<JObject, SettingsInfo>> parseMethods
        {
            get { return new Dictionary<string, Func<JObject, SettingsInfo>>(); }
        }

        /// <summary>
        /// Whether this convertor has a parser for the section name.
        /// </summary>
        public virtual bool CanConvertSettings(string settingsKey)
        {
            return parseMethods.ContainsKey(settingsKey);
        }

        /// <summary>
        /// The JSON is one section: {"name": section name, …section fields}. False when no parser
        /// takes the name, or the parser gave nothing.
        /// </summary>
        public virtual bool TryConvert(string json, out ZSettingsEnvelope result)
        {
            result = null;
            var section = JObject.Parse(json);
            var name = section.Value<string>("name");
            Func<JObject, SettingsInfo> parse;
            if (string.IsNullOrEmpty(name) || !parseMethods.TryGetValue(name, out parse))
            {
                return false;
            }
            var info = parse(section);
            if (info == null)
            {
                return false;
            }
            result = new ZSettingsEnvelope { key = info.key, value = info.settings };
            return true;
        }
    }
}
