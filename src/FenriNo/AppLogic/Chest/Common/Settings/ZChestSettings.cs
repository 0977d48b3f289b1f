/*
 * Serializable list of slot names for one chest, each naming a rewards table to draw from.
 */
using System.Collections.Generic;

namespace FenriNo.AppLogic.Chest.Common.Settings
{
    [System.Serializable]
    public class ZChestSettings 
    {
        public List<string> slots;

        public ZChestSettings()
        {
            slots = new List<string>();
        }
    }
}
