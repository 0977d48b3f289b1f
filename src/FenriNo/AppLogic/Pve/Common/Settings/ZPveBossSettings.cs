namespace FenriNo.AppLogic.Pve.Common.Settings
{
    using System;

    /// <summary>
    /// Класс настроек для босса PVE.
    /// </summary>
    [Serializable]
    public class ZPveBossSettings
    {
        /// <summary>
        /// Boss row from the "pve_boss" table. The dialog fields hold keys, not the text itself.
        /// </summary>
        public string id;
        public string bossId;
        public int power;
        public string dialogLoseKey;
        public string dialogWinKey;
    }
}
