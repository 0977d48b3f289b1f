using System.Collections.Generic;
using System.Globalization;
using FenriNo.AppLogic.Defence.Common.Profile;
using FenriNo.AppLogic.Defence.Common.Settings;
using FenriNo.AppLogic.Pve.Common.Settings;
using FenriNo.AppLogic.Pve.Common.Settings.Ext;
using FenriNo.AppLogic.Pvp.Common.Settings;
using FenriNo.AppLogic.Pvp.Logic;
using FenriNo.AppLogic.Pvp.Settings.Ext;
using FenriNo.AppLogic.Ritual.Common.Profile;
using FenriNo.AppLogic.Ritual.Common.Profile.Ext;
using FenriNo.AppLogic.Settings.Common;
using FenriNo.Gameplay.Controller;
using FenriNo.Settings.Gameplay;
using JalriNor.User;

namespace FenriNo.Gameplay.Logic.Manager
{
    /// <summary>
    /// Builds the gameplay mode of a run: its type, its opponent, its dungeon (through
    /// ZDungeonSettingsFactory) and the context the profile systems read when the run ends
    /// ("pve_level_played", "stolen_orb").
    /// </summary>
    public class ZGameplayModeFactory
    {
        private static readonly ZGameplayModeFactory _instance = new ZGameplayModeFactory();

        public static ZGameplayModeFactory instance
        {
            get { return _instance; }
        }

        private ZGameplayModeFactory()
        {
        }

        #region PvP

        /// <summary>
        /// A raid on a bot found for the user level: its level is drawn from the matchmaking
        /// table, its power from the opponent table, and its dungeon is built for that level.
        /// </summary>
        public ZGameplayModeSettings Create(int userLevel)
        {
            var matchmakingSettings = ZSettingsManager.instance.GetSettings<ZPvpMatchmakingSettings>();
            var bot = new ZBotOpponent(ZNameRandomGenerator.GetNickname(), matchmakingSettings.GetLevel(userLevel));

            return new ZGameplayModeSettings
            {
                type = ZGameplayModeType.Raide,
                opponent = new ZOpponentSettings
                {
                    id = string.Empty,
                    name = bot.name,
                    level = bot.level,
                    power = bot.power
                },
                dungeonSettings = ZDungeonSettingsFactory.instance.ConstructDungeonSettings(bot.level, bot.name, ZGameplayModeType.Normal)
            };
        }

        /// <summary>
        /// A run on the dungeon of the one who attacked the player: the retrieve of the stolen orb
        /// when an orb was taken, else a revenge.
        /// </summary>
        public ZGameplayModeSettings Create(ZProfileDataDefenceDungeonResult defenceDungeonResult)
        {
            var settings = new ZGameplayModeSettings
            {
                type = defenceDungeonResult.stolenOrb > 0 ? ZGameplayModeType.Retrive : ZGameplayModeType.Revenge,
                opponent = new ZOpponentSettings
                {
                    id = defenceDungeonResult.userId,
                    name = defenceDungeonResult.userName,
                    level = defenceDungeonResult.userLevel,
                    power = defenceDungeonResult.userPower
                },
                dungeonSettings = ZDungeonSettingsFactory.instance.ConstructDungeonSettings(
                    defenceDungeonResult.userLevel, defenceDungeonResult.userName, ZGameplayModeType.Normal)
            };
            settings.context["stolen_orb"] = defenceDungeonResult.stolenOrb.ToString(CultureInfo.InvariantCulture);
            settings.context["defence_result"] = defenceDungeonResult.index.ToString(CultureInfo.InvariantCulture);

            return settings;
        }

        /// <summary>
        /// A dungeon of the given rooms (room key and skin), played in the given mode.
        /// </summary>
        public ZGameplayModeSettings Create(List<KeyValuePair<int, int>> rooms, ZGameplayModeType gameplayType)
        {
            return new ZGameplayModeSettings
            {
                type = gameplayType,
                dungeonSettings = ZDungeonSettingsFactory.instance.ConstructDungeonSettings(rooms, gameplayType)
            };
        }

        /// <summary>
        /// A test run of the player's own dungeon, made of the given defence maps with the
        /// player's grades.
        /// </summary>
        public ZGameplayModeSettings Create(string userId, string userName, int userLevel, ZProfileDataRitual ritual,
            Dictionary<string, int> grades, params ZDefenceMapUnsealedSettings[] maps)
        {
            return new ZGameplayModeSettings
            {
                type = ZGameplayModeType.Test,
                opponent = new ZOpponentSettings
                {
                    id = userId,
                    name = userName,
                    level = userLevel,
                    power = ritual.GetPower()
                },
                dungeonSettings = ZDungeonSettingsFactory.instance.ConstructDungeonSettings(userName, grades, maps)
            };
        }

        #endregion

        #region PvE

        /// <summary>
        /// The PvE level of that number; a boss level faces the boss its context names.
        /// </summary>
        public ZGameplayModeSettings CreatePve(int pveLevelNo, int previousStars, ZIPveBossNameProvider nameProvider)
        {
            var levelSettings = ZSettingsManager.instance.GetSettings<ZPveLevelSettingsHolder>()
                .pveLevelSettingsList.Find(x => x.levelNo == pveLevelNo);
            if (levelSettings == null)
            {
                return null;
            }

            var settings = new ZGameplayModeSettings
            {
                type = ZGameplayModeType.Pve,
                dungeonSettings = ZDungeonSettingsFactory.instance.ConstructPveDungeonSettings(levelSettings, ZGameplayModeType.Pve)
            };

            if (levelSettings.type == ZPveLevelSettings.Type.Boss)
            {
                var bossSettings = ZSettingsManager.instance.GetSettings<ZPveBossTableSettings>().items.Find(x => x.id == levelSettings.context);
                if (bossSettings != null)
                {
                    settings.opponent = new ZOpponentSettings
                    {
                        id = bossSettings.bossId,
                        name = nameProvider != null ? nameProvider.GetName(bossSettings.bossId) : bossSettings.bossId,
                        power = bossSettings.power
                    };
                }
            }

            settings.context["pve_level_played"] = pveLevelNo.ToString(CultureInfo.InvariantCulture);
            settings.context["pve_level_progress"] = previousStars.ToString(CultureInfo.InvariantCulture);

            return settings;
        }

        #endregion
    }
}
