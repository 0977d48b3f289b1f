using System;
using System.Collections.Generic;
using FenriNo.Gameplay.Logic.Core;
using FenriNo.Gameplay.Logic.Dungeon.Room.Object.Module;
using FenriNo.Settings.Dungeon;

namespace FenriNo.Gameplay.Logic.Dungeon
{
    /// <summary>
    /// A monster takes part in every turn of the hero's room. It is alive while its health is
    /// above zero; the health module disposes it at zero.
    /// </summary>
    public abstract class ZMonsterBase : ZRoomObject, ZITurnable
    {
        /// <summary>
        /// Keyed by the settings type's full name, like the obstacles.
        /// </summary>
        private static Dictionary<string, Func<ZMonsterBase>> _monstersCreators =
            new Dictionary<string, Func<ZMonsterBase>>()
            {
                {typeof(ZMonsterOrkSettings).FullName, () => new ZMonsterOrk() },
                {typeof(ZMonsterSlimeSettings).FullName, () => new ZMonsterSlime() },
                {typeof(ZMonsterVaderSettings).FullName, () => new ZMonsterVader() },
                {typeof(ZMonsterOctopusSettings).FullName, () => new ZMonsterOctopus() },
                {typeof(ZMonsterPoisonSlimeSettings).FullName, () => new ZMonsterPoisonSlime() },
            };

        public int turnInitiative
        {
            get { return ZTurnInitiativeValue.monstersInitiative; }
        }

        public int postTurnInitiative
        {
            get { return ZPostTurnInitiativeValue.monstersInitiative; }
        }

        public bool isAlive
        {
            get
            {
                var health = GetComponent<ZHealthModule>();
                return health != null && health.currentHp > 0;
            }
        }

        public abstract void Turn(ref ZTurnContext turnContext);

        public abstract void PostTurn(ref ZTurnContext turnContext);

        protected abstract void Init(ZMonsterBaseSettings settings, ZRoomCellBase cell);

        /// <summary>
        /// Returns null for a settings type without a creator.
        /// </summary>
        public static ZMonsterBase Create(ZMonsterBaseSettings monsterSettings, ZRoomCellBase cell)
        {
            ZMonsterBase result = null;
            var key = monsterSettings.GetType().FullName;

            if (_monstersCreators.ContainsKey(key))
            {
                result = _monstersCreators[key]();
                result.Init(monsterSettings, cell);
            }

            return result;
        }
    }

    public abstract class ZMonsterBase<TSettings> : ZMonsterBase where TSettings : ZMonsterBaseSettings
    {
        protected TSettings _settings;

        protected override void Init(ZMonsterBaseSettings settings, ZRoomCellBase cell)
        {
            _settings = (TSettings)settings;

            DoInit(cell);
        }

        /// <summary>
        /// Overrides call base first, so transform, health and sight exist before their own
        /// modules.
        /// </summary>
        protected virtual void DoInit(ZRoomCellBase cell)
        {
            AddModule(new ZTransformModule(cell, _settings.rotation));
            AddModule(new ZHealthModule(_settings.health.value));
            AddModule(new ZFieldOfViewCheckerModule());
        }
    }
}
