/*
 * Store of per-turn objects keyed by string; reading an absent key gives null, and writing to an
 * existing key overwrites it.
 */
using System.Collections.Generic;

namespace FenriNo.Gameplay.Logic.Core
{
    public class ZTurnContext
    {
        public Dictionary<string, object> data { get; private set; }

        public ZTurnContext()
        {
            data = new Dictionary<string, object>();
        }
        
        public object GetValue(string key)
        {
            object result = null;
            if (data.ContainsKey(key))
            {
                result = data[key];
            }

            return result;
        }
        
        /// <summary>
        /// A missing key yields null cast to T. That is null for reference types but throws when T
        /// is a non-nullable value type such as int, and a stored value of another type throws
        /// InvalidCastException.
        /// </summary>
        public T GetValue<T>(string key)
        {
            object result = null;
            if (data.ContainsKey(key))
            {
                result = data[key];
            }

            return (T) result;
        }

        public void SetValue(string key, object value)
        {
            data[key] = value;
        }
        
        public bool HasValue(string key)
        {
            return data.ContainsKey(key);
        }
    }
}
