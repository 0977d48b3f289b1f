/*
 * Settings of one PVE location: its id, its combined unlock condition and its map-unlock flag.
 */
namespace FenriNo.AppLogic.Pve.Common.Settings
{
    using FenriNo.Settings.UnlockConditions;

    [System.Serializable]
    public class ZPveLocationSettings
    {
        public string idLocation;
        public ZPveComboUnlockCondition condition;
        public bool isContainsNewMap;
    }
}
