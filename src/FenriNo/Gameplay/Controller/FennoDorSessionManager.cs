/*
 * Connects the "gameplay" command bus to the session component. Once loaded, it registers for
 * game-start and game-end commands. On game start it starts the session with that command's
 * settings and the gameplay command and event buses; on game end it clears the session. The
 * session reference is looked up among child objects the first time it is needed, then cached.
 */
using UnityEngine;
using FenriNo.Common.Messaging;
using FenriNo.Gameplay.Common.Commands;
using FenriNo.Gameplay.Logic.Session;
using FenriNo.Skeleton.Commands;
using FenriNo.Skeleton.Messages;

namespace FenriNo.Gameplay.Controller
{
    public class FennoDorSessionManager :
        JalriNor.Skeleton.ZNewGlob<FennoDorSessionManager>,
        ZICommandHandler<ZGpCmdGameStart>,
        ZICommandHandler<ZGpCmdGameEnd>
    {
        [SerializeField] private FennoDorSession _session;
        public FennoDorSession currentSession
        {
            get
            {
                // Falls back to the first session found in children when the serialized field is
                // unset; the result is cached, but a failed lookup leaves it null and is repeated
                // on the next access.
                if (_session == null)
                {
                    _session = GetComponentInChildren<FennoDorSession>();
                }
                
                return _session;
            }
        }
        
        protected override void DoLoad()
        {
            Init();
        }

        public void Init()
        {
            ZCommandBus.GetBus("gameplay").RegisterHandler<ZGpCmdGameStart>(this);
            ZCommandBus.GetBus("gameplay").RegisterHandler<ZGpCmdGameEnd>(this);
        }

        /// <summary>
        /// Does the same as the game-end handler, for callers that end the session outside the
        /// command bus.
        /// </summary>
        public void DestroySession()
        {
            if (currentSession != null)
            {
                currentSession.Clear();
            }
        }

        public void Handle(ZGpCmdGameStart cmdGameStart)
        {
            // Passes the same "gameplay" buses this manager listens on, so the session's own
            // command handlers receive later gameplay commands sent on that bus.
            currentSession.Init(
                ZCommandBus.GetBus("gameplay"),
                ZEventBus.GetBus("gameplay"),
                cmdGameStart.gameplayModeSettings,
                cmdGameStart.heroSettings,
                cmdGameStart.orbProbability,
                cmdGameStart.orbBooster);
        }

        public void Handle(ZGpCmdGameEnd cmdGameEnd)
        {
            if (currentSession != null)
            {
                currentSession.Clear();
            }
        }
    }
}
