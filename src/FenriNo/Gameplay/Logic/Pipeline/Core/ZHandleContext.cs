/*
 * Holds per-call values under string keys, and SetValue overwrites an existing key. Both GetValue
 * forms throw KeyNotFoundException on a missing key, the generic one also throws
 * InvalidCastException on a type mismatch, and ToDictionary returns a shallow copy.
 */
using System.Collections.Generic;

namespace FenriNo.Gameplay.Logic.Pipeline.Core
{
    public class ZHandleContext
    {
        private Dictionary<string, object> _dict = new Dictionary<string, object>();

        public ZHandleContext()
        {
        }

        public object GetValue(string key) { return _dict[key]; }
        public bool HasValue(string key) { return _dict.ContainsKey(key); }
        public TValue GetValue<TValue>(string key) { return (TValue) _dict[key]; }
        
        public void SetValue(string key, object value) { _dict[key] = value; }
        public void Clear() { _dict.Clear(); }
        public Dictionary<string, object> ToDictionary() { return new Dictionary<string, object>(_dict); }
    }
}
