/*
 * Runs one game session on its own worker thread. Init stores the settings and buses, registers
 * handlers for six command types and starts the thread. Each handler only queues its command and
 * signals the wait handle. The worker builds the pipeline, dungeon and hero, then repeatedly
 * drains the command queue through the pipeline and queues the events each command produces.
 * FixedUpdate, on Unity's main thread, drains those event lists and publishes them, so gameplay
 * logic runs off the main thread while subscribers are called on it. Init must run before Clear,
 * which stops the worker, unregisters the handlers and disposes the session objects.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading;
using UnityEngine;
using FenriNo.AppLogic.Settings.Common;
using FenriNo.Common.Messaging;
using FenriNo.Common.Settings.Gameplay;
using FenriNo.Gameplay.Common.Commands;
using FenriNo.Gameplay.Common.Events;
using FenriNo.Gameplay.Logic.Dungeon;
using FenriNo.Gameplay.Logic.Pipeline.Core;
using FenriNo.Gameplay.Logic.Pipeline.Ext;
using FenriNo.Gameplay.Logic.Pipeline.Module;
using FenriNo.Settings.Gameplay;
using FenriNo.Settings.Hero;
using FenriNo.Skeleton.Commands;
using FenriNo.Skeleton.Events;
using FenriNo.Skeleton.Messages;

namespace FenriNo.Gameplay.Logic.Session
{
    public class FennoDorSession :
        MonoBehaviour,
        ZICommandHandler<ZGpCmdGameInterrupt>,
        ZICommandHandler<ZGpCmdSwipe>,
        ZICommandHandler<ZGpCmdUpdateDangerZone>,
        ZICommandHandler<ZGpCmdGpPowerUpHammerUse>,
        ZICommandHandler<ZGpCmdGpPowerUpBlizzardUse>,
        ZICommandHandler<ZGpCmdGpPowerUpGetAvailableTargets>
    {
        /// <summary>
        /// Loop condition of the worker and gate for FixedUpdate; it is set true before the thread
        /// starts so the worker's loop and event publishing are live from the first frame.
        /// </summary>
        public bool isActive { get; private set; }
        
        /// <summary>
        /// Both are assigned on the worker thread inside Process, so they stay null until the
        /// worker has built them and are set back to null by Clear.
        /// </summary>
        public ZDungeon dungeon { get; private set; }
        public ZHero hero { get; private set; }
        public ZGameplayModeType gameplayModeType => _gameplayModeSettings.type;
        public ZGameplayModeSettings gameplayModeSettings => _gameplayModeSettings;
        
        private ZGameplayModeSettings _gameplayModeSettings;
        private ZHeroSettings _heroSettings;
        private float _orbProbability;
        private int _orbBooster;

        /// <summary>
        /// Built on the worker thread in Process, not in Init.
        /// </summary>
        private ZGpPipeline _gpPipeline;
        
        private ZIMessageDispatcher<ZICommandHandler<ZICommand>, ZICommand> _commandDispatcher;
        private ZIMessageDispatcher<ZIEventHandler<ZIEvent>, ZIEvent> _eventDispatcher;
        
        /// <summary>
        /// Written by the command handlers and read by the worker, which is why a concurrent queue
        /// is used; the handlers always queue one-command lists.
        /// </summary>
        private readonly ConcurrentQueue<List<ZICommand>> _commandsQueue = new ConcurrentQueue<List<ZICommand>>();
        /// <summary>
        /// Written by the worker, one list per processed command plus the game-started list, and
        /// drained by FixedUpdate on the main thread.
        /// </summary>
        private readonly ConcurrentQueue<List<ZIEvent>> _eventsQueue = new ConcurrentQueue<List<ZIEvent>>();

        private Thread _processThread;
        /// <summary>
        /// Wakes the worker after commands are queued. It starts signaled, but the worker resets it
        /// before its first drain.
        /// </summary>
        private ManualResetEvent _commandsResetEvent;
        
        /// <summary>
        /// Holds the most recently dequeued event list; it is used only inside FixedUpdate.
        /// </summary>
        private List<ZIEvent> _events;
        
        public void Init(ZIMessageDispatcher<ZICommandHandler<ZICommand>, ZICommand> commandDispatcher, 
                         ZIMessageDispatcher<ZIEventHandler<ZIEvent>, ZIEvent> eventDispatcher, 
                         ZGameplayModeSettings gameplayModeSettings, 
                         ZHeroSettings heroSettings, 
                         float orbProbability,
                         int orbBooster)
        {
            _commandDispatcher = commandDispatcher;
            _eventDispatcher = eventDispatcher;
            _gameplayModeSettings = gameplayModeSettings;
            _heroSettings = heroSettings;
            _orbProbability = orbProbability;
            _orbBooster = orbBooster;
            
            // With no dispatcher the session still starts its worker but receives no commands from
            // a bus.
            if (_commandDispatcher != null)
            {
                _commandDispatcher.RegisterHandler<ZGpCmdGameInterrupt>(this);
                _commandDispatcher.RegisterHandler<ZGpCmdSwipe>(this);
                _commandDispatcher.RegisterHandler<ZGpCmdUpdateDangerZone>(this);
                _commandDispatcher.RegisterHandler<ZGpCmdGpPowerUpHammerUse>(this);
                _commandDispatcher.RegisterHandler<ZGpCmdGpPowerUpBlizzardUse>(this);
                _commandDispatcher.RegisterHandler<ZGpCmdGpPowerUpGetAvailableTargets>(this);
            }
            
            isActive = true;

            _commandsResetEvent = new ManualResetEvent(true);
            _processThread = new Thread(Process) { Name = "gameplay_thread" };
            _processThread.Start();
        }

        //@formatter:off
        public void Clear()
        {
            // Cleared first so the worker leaves its loop once its wait returns, and FixedUpdate
            // stops publishing.
            isActive = false;
            
            if (_processThread != null && _processThread.IsAlive)
            {
                // Interrupting also ends a worker that is blocked in WaitOne. Process catches the
                // interrupt exception; a worker still on a command ends at its next wait.
                _processThread.Interrupt();
                // Blocks the caller until the worker has exited, so the objects disposed below are
                // no longer being used by it.
                _processThread.Join();
                _processThread = null;
            }
            // Relies on Init having created the wait handle.
            _commandsResetEvent.Dispose();
            
            if (_commandDispatcher != null)
            {
                _commandDispatcher.UnRegisterHandler<ZGpCmdGameInterrupt>(this);
                _commandDispatcher.UnRegisterHandler<ZGpCmdSwipe>(this);
                _commandDispatcher.UnRegisterHandler<ZGpCmdUpdateDangerZone>(this);
                _commandDispatcher.UnRegisterHandler<ZGpCmdGpPowerUpHammerUse>(this);
                _commandDispatcher.UnRegisterHandler<ZGpCmdGpPowerUpBlizzardUse>(this);
                _commandDispatcher.UnRegisterHandler<ZGpCmdGpPowerUpGetAvailableTargets>(this);
            }

            // The pipeline, hero and dungeon were created by the worker in Process; after the Join
            // above, only this thread touches them.
            _gpPipeline.Dispose();
            
            hero.Dispose();
            dungeon.Dispose();
            
            hero = null;
            dungeon = null;
        }
        
        public void Handle(ZGpCmdGameInterrupt message)
        {
            // Queues the command before signaling, so the woken worker finds it; the same pattern
            // is used by every handler below.
            _commandsQueue.Enqueue(new List<ZICommand>(){message});
            _commandsResetEvent.Set();
        }
        
        public void Handle(ZGpCmdSwipe message)
        {
            _commandsQueue.Enqueue(new List<ZICommand>(){message});
            _commandsResetEvent.Set();
        }

        public void Handle(ZGpCmdUpdateDangerZone message)
        {
            _commandsQueue.Enqueue(new List<ZICommand>(){message});
            _commandsResetEvent.Set();
        }

        public void Handle(ZGpCmdGpPowerUpHammerUse message)
        {
            _commandsQueue.Enqueue(new List<ZICommand>(){message});
            _commandsResetEvent.Set();
        }
        
        public void Handle(ZGpCmdGpPowerUpBlizzardUse message)
        {
            _commandsQueue.Enqueue(new List<ZICommand>(){message});
            _commandsResetEvent.Set();
        }


        public void Handle(ZGpCmdGpPowerUpGetAvailableTargets message)
        {
            _commandsQueue.Enqueue(new List<ZICommand>(){message});
            _commandsResetEvent.Set();
        }
        //@formatter:on
        
        private void FixedUpdate()
        {
            if(!isActive)
                return;
            
            // Publishes every list available at this fixed step, in the order the worker queued
            // them.
            if (_eventsQueue.Count > 0)
            {
                while (_eventsQueue.Count > 0)
                {
                    if (_eventsQueue.TryDequeue(out _events))
                    {
                        if (_events != null)
                            PublishEvents(_events);
                    }
                }
            }
        }
        
        private void Process()
        {
            try
            {
                // The three pipeline modules are added in this order, and the stars module
                // receives the orb probability and booster values passed to Init.
                _gpPipeline = new ZGpPipeline();
                _gpPipeline.AddModule(new ZGpPipelineModulePowerUp());
                _gpPipeline.AddModule(new ZGpPipelineModuleTurn());
                _gpPipeline.AddModule(new ZGpPipelineModuleStars(_gameplayModeSettings, _heroSettings, _orbProbability, _orbBooster));
                
                // Settings are read from the shared settings manager on the worker thread.
                var settingsRepo = ZSettingsManager.instance.GetRepository();
                var gradeRoomObjectSettings = ZSettingsManager.instance.GetSettings<ZGradeRoomObjectTableSettings>();
                
                dungeon = new ZDungeon();
                hero = new ZHero();
                
                // The dungeon and hero each take the other in Init, so both are constructed before
                // either is initialised.
                dungeon.Init(hero, _gameplayModeSettings.dungeonSettings, settingsRepo, gradeRoomObjectSettings);
                hero.Init(dungeon, _heroSettings);
                
                var gameStartedEvent = new ZGpEventGameStarted
                {
                    startHeroPosition = hero.transform.positionInRoom
                };
                // Queued ahead of any command's events, so listeners receive the game start first.
                _eventsQueue.Enqueue(new List<ZIEvent>(){gameStartedEvent});

                List<ZICommand> commands = null;
                do
                {
                    // Reset before the queue is drained, so a signal given after the drain still
                    // wakes the worker.
                    _commandsResetEvent.Reset();
                    while (_commandsQueue.Count > 0)
                    {
                        if (_commandsQueue.TryDequeue(out commands))
                        {
                            if (commands != null)
                            {
                                foreach (var command in commands)
                                {
                                    // Each command gets a fresh context bound to this session and
                                    // hero, and all events it gathers are queued together as one
                                    // list.
                                    var context = new ZHandleContext();
                                    context.SetSession(this);
                                    context.SetHero(hero);
                                        
                                    _gpPipeline.Process(command, context);
                                    _eventsQueue.Enqueue(context.GetEvents());
                                    context.Clear();
                                }
                            }
                        }
                    }

                    // Sleeps until a handler signals or Clear interrupts; when woken with isActive
                    // still true, the loop drains the queue again.
                    _commandsResetEvent.WaitOne();
                }
                while (isActive);
            }
            catch (ThreadAbortException)
            {
            }
            catch (ThreadInterruptedException)
            {
            }
            catch (Exception ex)
            {
                // Any other failure is logged and ends the worker, leaving queued and later
                // commands unprocessed.
                Debug.LogException(ex);
            }
        }
        
        /// <summary>
        /// Null or empty lists are skipped; other lists go to the array overload in their original
        /// order.
        /// </summary>
        private void PublishEvents(List<ZIEvent> events)
        {
            if (events != null && events.Count > 0)
            {
                PublishEvents(events.ToArray());
            }
        }

        private void PublishEvents(params ZIEvent[] events)
        {
            foreach (var gpEvent in events)
            {
               if(gpEvent == null)
                   continue;
                
               // With no event dispatcher the events are dropped; null entries are skipped either
               // way.
               if (_eventDispatcher != null)
                    _eventDispatcher.Publish(gpEvent);
            }
        }
    }
}
