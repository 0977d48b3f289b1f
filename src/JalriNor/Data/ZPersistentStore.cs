using UnityEngine;

namespace JalriNor.Data
{
    /// <summary>
    /// Small values that outlive the session on this device (such as the logged-in profile id),
    /// kept in the player prefs under their key.
    /// </summary>
    public class ZPersistentStore
    {
        private static readonly ZPersistentStore _instance = new ZPersistentStore();

        public static ZPersistentStore instance { get { return _instance; } }

        /// <summary>
        /// Stores the value under the key and writes the prefs out at once.
        /// </summary>
        public void SetupValue(string value, string key)
        {
            PlayerPrefs.SetString(key, value ?? string.Empty);
            PlayerPrefs.Save();
        }

        /// <summary>
        /// The stored value, or defaultValue when the key was never set.
        /// </summary>
        public string TryGetValue(string defaultValue, string key)
        {
            return PlayerPrefs.HasKey(key) ? PlayerPrefs.GetString(key, defaultValue) : defaultValue;
        }
    }
}
