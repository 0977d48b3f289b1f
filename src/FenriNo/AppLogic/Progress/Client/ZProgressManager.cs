/*
 * Caches the client's level and XP for the current profile and records level-up events in a
 * file-backed holder. DoLoad subscribes to profile_set and logout, and runs the profile_set path
 * at once if the profile manager is already inited. That path copies level and XP from the profile
 * and starts handling ZProfileEventLevelChanged on the "appLogic" bus; logout stops this handling.
 * ApplyEvent lets callers advance the cached values from XP change events.
 */
using System;
using System.Linq;
using UnityEngine;
using FenriNo.AppLogic.Profile.Common;
using FenriNo.AppLogic.Settings.Common;
using FenriNo.Common.Messaging;
using FenriNo.Common.Settings.Profile;
using FenriNo.Profile;
using FenriNo.Profile.Events;
using FenriNo.Skeleton.Events;
using FenriNo.Skeleton.Messages;
using JalriNor.Global;
using JalriNor.Skeleton;

namespace FenriNo.AppLogic.Progress.Client
{
    public class ZProgressManager : ZNewGlob<ZProgressManager>,
        ZIEventHandler<ZProfileEventLevelChanged>, ZIMessageHandler<ZProfileEventLevelChanged>
    {
        private ZIEventHolder<ZProfileEvent> _eventHolder;

        private int _currentLevel;
        private int _currentXp;

        public int currentLevel => _currentLevel;
        public int currentXp => _currentXp;
        /// <summary>
        /// Returns the threshold stored on the entry for the level after the current one. When no
        /// such entry exists, as at max level, it falls back to the current XP, so
        /// nextLevelProgress reads 1 whenever XP is nonzero.
        /// </summary>
        public int nextLevelXp
        {
            get
            {
                var result = _currentXp;
                var level = ZSettingsManager.instance.GetSettings<ZProgressSettings>().levels.Find(x =>
                    x.value == _currentLevel + 1);
                if (level != null)
                {
                    result = level.xp;
                }

                return result;
            }
        }
        /// <summary>
        /// Gives the fraction of the way to the next level, capped at 1. For example, 30 XP toward
        /// a threshold of 120 gives 0.25.
        /// </summary>
        public float nextLevelProgress => Mathf.Min(Mathf.Abs(_currentXp / (float) nextLevelXp), 1);
        public ZIEventHolder<ZProfileEvent> eventHolder => _eventHolder;
        
        protected override void DoLoad()
        {
            _eventHolder = new ZFileEventStorage<ZProfileEvent>(typeof(ZProgressManager).FullName);
            
            this.SubscribeEvent("profile_set", OnProfileSet);
            this.SubscribeEvent("logout", OnProfileLogout);

            if (ZNewGlob<ZProfileManager>.instance.isInited)
            {
                OnProfileSet(null);
            }
        }

        protected override void DoUnload()
        {
            eventHolder.Dispose();
            this.TryUnsubscribeEvent("profile_set", OnProfileSet);
            this.TryUnsubscribeEvent("logout", OnProfileLogout);
        }

        public void Handle(ZProfileEventLevelChanged message)
        {
            // Each level change received while a profile is set is appended to the event holder.
            _eventHolder.Add(message);
        }

        public bool IsMaxLevel(int level)
        {
            return !ZSettingsManager.instance.GetSettings<ZProgressSettings>().levels.Any(x => x.value == level + 1);
        }

        /// <summary>
        /// The threshold lives on the level + 1 entry, and there is no fallback. Pair this with
        /// IsMaxLevel, because at max level there is no entry to read.
        /// </summary>
        public int GetXpForLevel(int level)
        {
            return ZSettingsManager.instance.GetSettings<ZProgressSettings>().levels.Find(x =>
                x.value == level + 1).xp;
        }
        
        public void ApplyEvent(ZProfileEventXpChanged message)
        {
            // XP accumulates by delta, while the level is replaced outright. A server level-up
            // therefore has to be applied as its sequence of up, reset and overflow events, in
            // order, to arrive at the right total.
            _currentXp += message.delta;
            _currentLevel = message.currentLevel;
        }

        private void OnProfileSet(ZEventContext eventContext)
        {
            _currentLevel = ZNewGlob<ZProfileManager>.instance.profile.progress.level;
            _currentXp = ZNewGlob<ZProfileManager>.instance.profile.progress.xp;

            ZEventBus.GetBus("appLogic").RegisterHandler<ZProfileEventLevelChanged>(this);
        }

        private void OnProfileLogout(ZEventContext eventContext)
        {
            ZEventBus.GetBus("appLogic").UnRegisterHandler<ZProfileEventLevelChanged>(this);
        }
    }
}
