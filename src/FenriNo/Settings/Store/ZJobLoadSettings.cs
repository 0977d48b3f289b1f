/*
 * Loads one settings envelope as a job. CoExecute reads <dataPath>/Settings/<key>.json if it
 * exists, otherwise fetches the same name from Unity streaming assets. It then deserializes the
 * text with Newtonsoft.Json and passes the result to Fetch as a ZLoadSettingsAns. The repository
 * builds this job by reflection and reads the answer back through the job's ans property. A
 * missing or unreadable source gives an answer with a null envelope, which isSuccessful reports as
 * false.
 */
using System;
using System.Collections;
using System.IO;
using Newtonsoft.Json;
using UnityEngine;
using Object = System.Object;
using FenriNo.Common.Utils;
using JalriNor;

namespace FenriNo.Settings.Store
{
    /// <summary>
    /// Carries a key, a version and a payload. The generic subclass declares its own value field
    /// that hides this one, so code reading through ZSettingsEnvelope&lt;T&gt; sees the generic
    /// field.
    /// </summary>
    public abstract class ZSettingsEnvelope
    {
        public String key;
        public String version;

        public Object value;
    }

    public class ZSettingsEnvelope<TSettings>: ZSettingsEnvelope where TSettings : class
    {
        public TSettings value;
    }

    public class ZLoadSettingsAns : ZAns
    {
        public ZLoadSettingsAns(ZSettingsEnvelope<Object> settingsEnvelope)
        {
            this.settingsEnvelope = settingsEnvelope;
        }

        public ZSettingsEnvelope<Object> settingsEnvelope { get; private set; }

        /// <summary>
        /// Success means only that a non-null envelope was produced; the envelope's value may still
        /// be null.
        /// </summary>
        public override Boolean isSuccessful { get { return this.settingsEnvelope != null; } }
    }

    public class ZJobLoadSettings<TSettings>: ZJob<ZLoadSettingsAns> where TSettings: class
    {
        /// <summary>
        /// TypeNameHandling.All makes the serializer use $type entries in the JSON to decide which
        /// concrete types to create.
        /// </summary>
        private static readonly JsonSerializerSettings _jsonSerializerSettings = new JsonSerializerSettings {
            TypeNameHandling = TypeNameHandling.All
        };

        private String _settingsKey;

        public ZJobLoadSettings(String key)
        {
            this._settingsKey = key;
        }

        protected override void DoExecute()
        {
            this.StartCoroutine(CoExecute());
        }

        /// <summary>
        /// The local file takes precedence, so a file in the data path overrides the
        /// streaming-assets copy with the same key.
        /// </summary>
        private IEnumerator CoExecute()
        {
            ZSettingsEnvelope<TSettings> settingsEnvelope = null;
            String json = string.Empty;
            var filePath = this.GetFilePath(_settingsKey);
            if (File.Exists(filePath))
            {
                using (var fileStream = File.OpenRead(filePath))
                {
                    using (TextReader reader = new StreamReader(fileStream))
                    {
                        json = reader.ReadToEnd();
                    }
                }
                // In a Unity coroutine, yielding null resumes on the next frame; the WWW branch
                // waits for the download instead.
                yield return null;
            }
            else
            {
                filePath = this.GetStreamingAssetsFilePath(_settingsKey);
                Stream settingStream = null;
                var www = new WWW(filePath);
                yield return www;
                // On a download error settingStream stays null and json stays empty, so the job
                // answers with a null envelope.
                if (string.IsNullOrEmpty(www.error))
                {
                    settingStream = new MemoryStream(www.bytes);
                }
                if (settingStream != null)
                {
                    using (TextReader reader = new StreamReader(settingStream))
                    {
                        json = reader.ReadToEnd();
                    }
                    settingStream.Close();
                }
            }

            if (!String.IsNullOrEmpty(json))
            {
                // Malformed JSON throws here from JsonConvert, so Fetch is not reached in that
                // case.
                settingsEnvelope = JsonConvert.DeserializeObject<ZSettingsEnvelope<TSettings>>(json, _jsonSerializerSettings);
            }

            // Rewraps the typed envelope as ZSettingsEnvelope<Object> so the non-generic answer
            // type can carry any settings type. Key, version and the payload reference are carried
            // over.
            var settingsJsonObject = settingsEnvelope == null ? null : new ZSettingsEnvelope<Object> { key = settingsEnvelope.key, value = settingsEnvelope.value, version = settingsEnvelope.version };
            this.Fetch(new ZLoadSettingsAns(settingsJsonObject));
        }

        private String GetFileName(String key)
        {
            return string.Format("{0}.json", key);
        }

        /// <summary>
        /// Uses the same &lt;dataPath&gt;/Settings/&lt;key&gt;.json layout as the repository's
        /// GetFilePath. The two must stay in step so Create and Delete touch the file loaded here.
        /// </summary>
        private String GetFilePath(String key)
        {
            var dataPath = ZDataPathUtil.dataPath;
            var parentFolder = Path.Combine(dataPath, "Settings");

            var filePath = Path.Combine(parentFolder, this.GetFileName(key));

            return filePath;
        }

        private String GetStreamingAssetsFilePath(String key)
        {
            var dataPath = Application.streamingAssetsPath;
            var parentFolder = Path.Combine(dataPath, "Settings");

            var filePath = Path.Combine(parentFolder, this.GetFileName(key));

            return filePath;
        }
    }
}
