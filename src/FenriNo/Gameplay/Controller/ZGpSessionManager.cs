/*
 * Owns the current gameplay session. It creates the session when a game-start command arrives on
 * the "gameplay" command bus and disposes it on a game-end command. Init, run from DoLoad,
 * registers both handlers. A new session receives that command bus, the "gameplay" event bus and
 * the player profile.
 */
using UnityEngine;
using FenriNo.Gameplay.Common.Commands;
using FenriNo.Gameplay.Logic.Session;
using FenriNo.Skeleton.Commands;

namespace FenriNo.Gameplay.Controller
{
    public class ZGpSessionManager : JalriNor.Skeleton.ZNewGlob<ZGpSessionManager>,
        ZICommandHandler<ZGpCmdGameStart>, ZICommandHandler<ZGpCmdGameEnd>
    {
        /// <summary>
        /// Null until a start command is handled, and null again after a game-end command or
        /// DestroySession.
        /// </summary>
        public ZGpSession currentSession { get; private set; }

        protected override void DoLoad()
        {
            Init();
        }

        public void Init()
        {
            FenriNo.Common.Messaging.ZCommandBus.GetBus("gameplay").RegisterHandler<ZGpCmdGameStart>(this);
            FenriNo.Common.Messaging.ZCommandBus.GetBus("gameplay").RegisterHandler<ZGpCmdGameEnd>(this);
        }

        /// <summary>
        /// Performs the same teardown as the game-end handler, and does nothing when no session is
        /// active.
        /// </summary>
        public void DestroySession()
        {
            if (currentSession != null)
            {
                currentSession.Dispose();
                currentSession = null;
            }
        }

        public void Handle(ZGpCmdGameStart cmdGameStart)
        {
            var profile = JalriNor.Skeleton.ZNewGlob<Profile.ZProfileManager>.instance.profile;
            currentSession = new ZGpSession(FenriNo.Common.Messaging.ZCommandBus.GetBus("gameplay"), FenriNo.Common.Messaging.ZEventBus.GetBus("gameplay"));
            currentSession.Init(cmdGameStart.gameplayModeSettings, cmdGameStart.heroSettings, profile, cmdGameStart.keys);
        }

        public void Handle(ZGpCmdGameEnd cmdGameEnd)
        {
            if (currentSession != null)
            {
                currentSession.Dispose();
                currentSession = null;
            }
        }
    }
}
