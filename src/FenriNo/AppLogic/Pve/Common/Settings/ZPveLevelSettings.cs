namespace FenriNo.AppLogic.Pve.Common.Settings
{
    using System.Collections.Generic;

    using FenriNo.AppLogic.Reward.Common.Settings;

    /// <summary>
    /// One campaign level as read from the "pve_levels" table. Each level becomes one entry of this
    /// type.
    /// </summary>
    [System.Serializable]
    public class ZPveLevelSettings
    {
        /// <summary>
        /// Номер уровня в рамках локации игры.
        /// </summary>
        public int levelNo;
        /// <summary>
        /// Идентификаторы набора комнат.
        /// </summary>
        public List<int> rooms;
        /// <summary>
        /// Location index. ZPveSettingsUtil maps 0 to garden, 1 to castle, 2 to jail, 3 to lab and
        /// 4 to forge.
        /// </summary>
        public int skin;
        /// <summary>
        /// Уровни противников.
        /// </summary>
        public Dictionary<string, int> guardianLevels;
        public string startDialog;
        /// <summary>
        /// Награды игроку
        /// </summary>
        public List<ZRewardBaseSettings> rewards;
        public Type type;
        public string context;

        /// <summary>
        /// Creates the collections up front, so a settings object that is never filled in still has
        /// empty lists and a dictionary rather than nulls.
        /// </summary>
        public ZPveLevelSettings()
        {
            guardianLevels = new Dictionary<string, int>();
            rooms = new List<int>();
            rewards = new List<ZRewardBaseSettings>();
        }

        /// <summary>
        /// The parser gives Boss only when the table says "boss" in any letter case. Every other
        /// value, including an empty one, gives Normal.
        /// </summary>
        public enum Type
        {
            Normal,
            Boss,
        }
    }
}
