/*
 * Ritual settings paired with total-orb ranges and kept in list order.
 */
using System;
using System.Collections.Generic;

using FenriNo.Settings.Core;

namespace FenriNo.AppLogic.Ritual.Common.Settings
{
    [System.Serializable]
    public class ZRitualTotalOrbTableSettings
    {
        [System.Serializable]
        public class Item
        {
            /// <summary>
            /// Used as min inclusive and max exclusive by the lookup extension.
            /// </summary>
            public ZRange<int> range;
            public ZRitualSettings settings;
        }

        public List<Item> items;

        public ZRitualTotalOrbTableSettings()
        {
            this.items = new List<Item>();
        }
    }
}
