using System.Collections.Generic;
using FenriNo.AppLogic.Defence.Common.Settings;
using FenriNo.AppLogic.Ritual.Common.Profile;
using FenriNo.AppLogic.Ritual.Common.Profile.Ext;
using FenriNo.Gameplay.Controller;
using FenriNo.Settings.Gameplay;

namespace FenriNo.Gameplay.Logic.Manager
{
    /// <summary>
    /// Builds the gameplay mode of a run: its type, the opponent and the dungeon (made by
    /// ZDungeonSettingsFactory). The single instance is created in the static constructor.
    /// </summary>
    public partial class ZGameplayModeFactory
    {
        private static ZGameplayModeFactory _instance;
        public static ZGameplayModeFactory instance
        {
            get
            {
                return _instance;
            }
        }

        static ZGameplayModeFactory()
        {
            _instance = new ZGameplayModeFactory();
        }

        private ZGameplayModeFactory()
        {

        }

        #region Test of the own dungeon

        /// <summary>
        /// The player's own dungeon built from the given defence maps and room object grades, to
        /// be played as a test run. The player stands as the opponent, with the power of the
        /// sword slots of the ritual.
        /// </summary>
        public ZGameplayModeSettings Create(string profileId, string userName, int level, ZProfileDataRitual ritual,
                                            Dictionary<string, int> grades, params ZDefenceMapUnsealedSettings[] maps)
        {
            return new ZGameplayModeSettings()
            {
                type = ZGameplayModeType.Test,
                opponent = new ZOpponentSettings()
                {
                    id = profileId,
                    name = userName,
                    level = level,
                    power = ritual.GetPower(),
                },
                dungeonSettings = ZDungeonSettingsFactory.instance.ConstructDungeonSettings(userName, grades, maps),
            };
        }

        #endregion
    }
}
