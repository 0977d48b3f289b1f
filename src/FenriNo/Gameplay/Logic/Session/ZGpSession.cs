/*
 * Runs one gameplay session on top of the inherited pipeline. Init stores the mode settings, adds
 * the power-up, turn and stars modules, builds a dungeon and a hero that hold each other,
 * publishes the game-started and first-room-entered events, and only then registers the session
 * for five command types. Each Handle overload wraps its command in a fresh context carrying the
 * session and hero, hands it to the inherited Process, and clears the context afterwards.
 * DoDispose reverses the registrations and releases hero and dungeon. Init must run before any
 * command arrives or gameplayModeType is read, since the settings, hero and dungeon are unset
 * until then.
 */
using System.Collections.Generic;
using FenriNo.Common.Settings.Gameplay;
using FenriNo.Gameplay.Common.Commands;
using FenriNo.Gameplay.Common.Events;
using FenriNo.Gameplay.Common.Events.Hero;
using FenriNo.Gameplay.Logic.Dungeon;
using FenriNo.Gameplay.Logic.Pipiline.Module;
using FenriNo.Settings.Dungeon;
using FenriNo.Settings.Gameplay;
using FenriNo.Settings.Hero;
using FenriNo.Settings.Store;
using FenriNo.Skeleton.Commands;
using FenriNo.Skeleton.Events;
using FenriNo.Skeleton.Messages;

namespace FenriNo.Gameplay.Logic.Session
{
    public class ZGpSession : ZGpPipiline,
        ZICommandHandler<ZGpCmdGameInterrupt>,
        ZICommandHandler<ZGpCmdSwipe>,
        ZICommandHandler<ZGpCmdGpPowerUpHammerUse>,
        ZICommandHandler<ZGpCmdGpPowerUpBlizzardUse>,
        ZICommandHandler<ZGpCmdGpPowerUpGetAvailableTargets>
    {
        /// <summary>
        /// Set only in Init and read through both properties below.
        /// </summary>
        private ZGameplayModeSettings _gameplayModeSettings;

        public ZGpSession(ZIMessageDispatcher<ZICommandHandler<ZICommand>, ZICommand> commandDispatcher,
            ZIMessageDispatcher<ZIEventHandler<ZIEvent>, ZIEvent> eventDispatcher) :
            base(commandDispatcher, eventDispatcher)
        {
        }

        public ZDungeon dungeon { get; private set; }

        public ZHero hero { get; private set; }

        public ZGameplayModeType gameplayModeType
        {
            get { return _gameplayModeSettings.type; }
        }

        public ZGameplayModeSettings gameplayModeSettings
        {
            get { return _gameplayModeSettings; }
        }

        public void Init(ZGameplayModeSettings gameplayModeSettings, 
            ZHeroSettings heroSettings, ZProfile profile, int spentKeys)
        {
            _gameplayModeSettings = gameplayModeSettings;
            
            AddModule(new ZGpPipilineModulePowerUp());
            AddModule(new ZGpPipilineModuleTurn());
            // Needs profile.dungeon to be set, because the stars module takes its base orb
            // probability from there, together with the keys already spent.
            AddModule(new ZGpPipilineModuleStars(gameplayModeSettings, heroSettings, profile.dungeon.baseOrbProbability.probability, spentKeys));
            
            ZISettingsRepository roomSettingsRepository = 
                ZSettingsManager.instance.GetRepository<ZRoomSettings>();
            ZGradeRoomObjectTableSettings gradeRoomObjectTableSettings = 
                ZSettingsManager.instance.GetSettings<ZGradeRoomObjectTableSettings>();

            // Both objects are created before either Init runs, because dungeon.Init takes the
            // hero and hero.Init takes the dungeon.
            dungeon = new ZDungeon();
            hero = new ZHero();
                
            dungeon.Init(hero, gameplayModeSettings.dungeonSettings, roomSettingsRepository, gradeRoomObjectTableSettings);
            hero.Init(dungeon, heroSettings, profile.heroGrade, gradeRoomObjectTableSettings);

            // The events are gathered and then published in list order, so listeners get
            // game-started before the first room entry.
            List<ZIEvent> eventsInit = new List<ZIEvent>();
            
            ZGpEventGameStarted gpEventGameStarted = new ZGpEventGameStarted();
            // The position is read only after hero.Init has run.
            gpEventGameStarted.startHeroPosition = hero.transform.positionInRoom;
            eventsInit.Add(gpEventGameStarted);
            
            ZGpEventHeroRoomEntered eventHeroRoomEnered =
                new ZGpEventHeroRoomEntered();
            eventHeroRoomEnered.roomPositionStart = hero.transform.positionInRoom;
            // The first room entered is always the dungeon's firstRoom.
            eventHeroRoomEnered.roomIndex = dungeon.firstRoom.index;
            eventsInit.Add(eventHeroRoomEnered);
            
            foreach (ZIEvent eventInit in eventsInit)
            {
                _eventDispatcher.Publish(eventInit);
            }

            // Registration comes last, so no command can reach the session before hero, dungeon
            // and the start events exist.
            _commandDispatcher.RegisterHandler<ZGpCmdGameInterrupt>(this);
            _commandDispatcher.RegisterHandler<ZGpCmdSwipe>(this);
            _commandDispatcher.RegisterHandler<ZGpCmdGpPowerUpHammerUse>(this);
            _commandDispatcher.RegisterHandler<ZGpCmdGpPowerUpBlizzardUse>(this);
            _commandDispatcher.RegisterHandler<ZGpCmdGpPowerUpGetAvailableTargets>(this);
        }

        /// <summary>
        /// Handlers are unregistered before hero and dungeon are disposed and set to null, so no
        /// later command reaches a handler that would use the null hero.
        /// </summary>
        protected override void DoDispose()
        {
            _commandDispatcher.UnRegisterHandler<ZGpCmdGameInterrupt>(this);
            _commandDispatcher.UnRegisterHandler<ZGpCmdSwipe>(this);
            _commandDispatcher.UnRegisterHandler<ZGpCmdGpPowerUpHammerUse>(this);
            _commandDispatcher.UnRegisterHandler<ZGpCmdGpPowerUpBlizzardUse>(this);
            _commandDispatcher.UnRegisterHandler<ZGpCmdGpPowerUpGetAvailableTargets>(this);
            
            hero.Dispose();
            dungeon.Dispose();

            hero = null;
            dungeon = null;
        }

        /// <summary>
        /// Every handler follows the same pattern: a new context per command, and Clear after
        /// Process so the context keeps no session or hero reference.
        /// </summary>
        public void Handle(ZGpCmdGameInterrupt message)
        {
            ZHandleContext handleContext = new ZHandleContext();
            handleContext.SetSession(this);
            handleContext.SetHero(hero);

            Process(message, handleContext);
            handleContext.Clear();
        }

        public void Handle(ZGpCmdSwipe message)
        {
            ZHandleContext handleContext = new ZHandleContext();
            handleContext.SetSession(this);
            handleContext.SetHero(hero);

            Process(message, handleContext);
            handleContext.Clear();
        }

        public void Handle(ZGpCmdGpPowerUpHammerUse message)
        {
            ZHandleContext handleContext = new ZHandleContext();
            handleContext.SetSession(this);
            handleContext.SetHero(hero);
            
            Process(message, handleContext);
            handleContext.Clear();
        }
        
        public void Handle(ZGpCmdGpPowerUpBlizzardUse message)
        {
            ZHandleContext handleContext = new ZHandleContext();
            handleContext.SetSession(this);
            handleContext.SetHero(hero);
            
            Process(message, handleContext);
            handleContext.Clear();
        }

        public void Handle(ZGpCmdGpPowerUpGetAvailableTargets message)
        {
            ZHandleContext handleContext = new ZHandleContext();
            handleContext.SetSession(this);
            handleContext.SetHero(hero);
            
            Process(message, handleContext);
            handleContext.Clear();
        }
    }
}
