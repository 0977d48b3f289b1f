using System;

namespace FenriNo.AppLogic.Settings.Common
{
    /// <summary>
    /// Gives every settings class from the one repository set at start-up, by the key that
    /// ZSettingsKey finds for its type.
    /// </summary>
    public class ZSettingsManager
    {
        private static readonly ZSettingsManager _instance = new ZSettingsManager();

        private ZISettingsRepository _repository;

        public static ZSettingsManager instance { get { return _instance; } }

        /// <summary>
        /// Forgets the repository, so a new one can be set.
        /// </summary>
        public void Reset()
        {
            _repository = null;
        }

        public void SetRepository(ZISettingsRepository repository)
        {
            _repository = repository;
        }

        /// <summary>
        /// Throws when no repository is set, since nothing could be read.
        /// </summary>
        public ZISettingsRepository GetRepository()
        {
            if (_repository == null)
            {
                throw new InvalidOperationException("Settings manager has no repository");
            }
            return _repository;
        }

        public TSettings GetSettings<TSettings>() where TSettings : class
        {
            return GetSettings<TSettings>(ZSettingsKey.For<TSettings>());
        }

        /// <summary>
        /// The arguments go to the type's key method, e.g. the offer type of an offers holder.
        /// </summary>
        public TSettings GetSettings<TSettings>(params object[] args) where TSettings : class
        {
            return GetSettings<TSettings>(ZSettingsKey.For<TSettings>(args));
        }

        /// <summary>
        /// Null when the repository holds nothing under the key; throws when it holds another
        /// type there.
        /// </summary>
        public TSettings GetSettings<TSettings>(string key) where TSettings : class
        {
            var envelope = GetRepository().Get(key);
            if (envelope == null || envelope.value == null)
            {
                return null;
            }
            var settings = envelope.value as TSettings;
            if (settings == null)
            {
                throw new InvalidCastException(string.Format("Settings {0} hold {1}, not {2}", key, envelope.value.GetType().FullName, typeof(TSettings).FullName));
            }
            return settings;
        }
    }
}
