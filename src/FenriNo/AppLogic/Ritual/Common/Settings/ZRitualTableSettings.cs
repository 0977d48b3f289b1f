/*
 * Ritual settings keyed by ritual number.
 */
using System;
using System.Collections.Generic;

namespace FenriNo.AppLogic.Ritual.Common.Settings
{
    [System.Serializable]
    public class ZRitualTableSettings
    {
        public Dictionary<int, ZRitualSettings> numbers;

        public ZRitualTableSettings()
        {
            // The map starts empty; the lookup extension throws on an empty map when no exact key
            // matches.
            this.numbers = new Dictionary<int, ZRitualSettings>();
        }
    }
}
