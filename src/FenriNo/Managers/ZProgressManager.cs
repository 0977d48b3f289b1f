/*
 * Tracks the player's level and XP, and queues profile change events instead of applying them at
 * once. When a profile is set, it copies level and XP from the profile and registers for level and
 * XP change events, which the handlers only store in a file-backed holder. On logout it
 * unregisters. A caller reads the held events and calls ApplyEvent to move the tracked XP and
 * level and drop the event. Level and progress queries read the level list from progress settings.
 */
using System.Linq;
using UnityEngine;
using FenriNo.Profile;
using FenriNo.Common.Settings.Profile;
using FenriNo.Common.Messaging;
using FenriNo.AppLogic.Profile.Common;
using FenriNo.Profile.Events;
using FenriNo.Settings.Store;
using FenriNo.Skeleton.Events;
using JalriNor.Global;
using JalriNor.Skeleton;

namespace FenriNo.Managers
{
    public class ZProgressManager : ZNewGlob<ZProgressManager>, 
        ZIEventHandler<ZProfileEventLevelChanged>,
        ZIEventHandler<ZProfileEventXpChanged>
    {
        private ZIEventHolder<ZProfileEvent> _eventHolder;
        private int _currentLevel;
        private int _currentXp;

        public int currentLevel
        {
            get { return _currentLevel; }
        }

        public int currentXp
        {
            get { return _currentXp; }
        }

        /// <summary>
        /// Returns the XP of the settings entry for the next level, or the current XP when there is
        /// no such entry; at level 3, with the level 4 entry at 400, it gives 400.
        /// </summary>
        public int nextLevelXp
        {
            get
            {
                var newLevelXp = _currentXp;
                var progressSettings = ZSettingsManager.instance.GetSettings<ZProgressSettings>();
                var nextLevelSettings = progressSettings.levels.Find(x => x.value == _currentLevel + 1);
                if (nextLevelSettings != null)
                {
                    newLevelXp = nextLevelSettings.xp;
                }
                return newLevelXp;
            }
        }

        public float nextLevelProgress
        {
            get
            {
                // With XP 250 and next-level XP 400 this is 0.625. At the last level the divisor
                // is the current XP itself, giving 1 for any nonzero XP, and Min caps anything
                // above 1.
                var nextLevelProgress = Mathf.Abs((float) _currentXp/(float) nextLevelXp);
                return Mathf.Min(nextLevelProgress, 1f);
            }
        }

        public ZIEventHolder<ZProfileEvent> eventHolder
        {
            get { return _eventHolder; }
        }

        //  ZNewGlob
        protected override void DoLoad()
        {
            _eventHolder = new ZFileEventStorage<ZProfileEvent>(typeof(ZProgressManager).FullName);
            ZObjectExtEvent.SubscribeEvent(this, "profile_set", OnProfileSet);
            ZObjectExtEvent.SubscribeEvent(this, "logout", OnProfileLogout);
            if (ZProfileManager.instance.isInited)
            {
                // The profile may be ready before this subscription exists, so its state is copied
                // now rather than waiting for profile_set.
                OnProfileSet(null);
            }
        }

        protected override void DoUnload()
        {
            ZObjectExtEvent.TryUnsubscribeEvent(this, "profile_set", OnProfileSet);
            ZObjectExtEvent.TryUnsubscribeEvent(this, "logout", OnProfileLogout);
        }

        //  ZIEventHandler
        public void Handle(ZProfileEventLevelChanged message)
        {
            _eventHolder.Add(message);
        }

        public void Handle(ZProfileEventXpChanged message)
        {
            _eventHolder.Add(message);
        }

        public bool IsMaxLevel(int level)
        {
            var progressSettings = ZSettingsManager.instance.GetSettings<ZProgressSettings>();
            return !progressSettings.levels.Any(x => x.value == level + 1);
        }

        public int GetXpForLevel(int level)
        {
            var progressSettings = ZSettingsManager.instance.GetSettings<ZProgressSettings>();
            // Reads the entry for level + 1. At the last level there is none, so Find gives null
            // and reading xp throws; check IsMaxLevel first.
            return progressSettings.levels.Find(x => x.value == level + 1).xp;
        }

        public void ApplyEvent(ZProfileEventXpChanged message)
        {
            // XP moves by the event's delta while the level is replaced, so XP 250 with a delta of
            // 50 becomes 300. An event that is not in the holder is still applied.
            _currentXp += message.delta;
            _currentLevel = message.currentLevel;
            if (_eventHolder.Contains(message))
            {
                _eventHolder.Remove(message);
            }
        }

        private void OnProfileSet(ZEventContext eventContext)
        {
            _currentLevel = ZProfileManager.instance.profile.progress.level;
            _currentXp = ZProfileManager.instance.profile.progress.xp;
            ZEventBus.GetBus(ZBusTag.appLogic).RegisterHandler<ZProfileEventLevelChanged>(this);
            ZEventBus.GetBus(ZBusTag.appLogic).RegisterHandler<ZProfileEventXpChanged>(this);
        }

        private void OnProfileLogout(ZEventContext eventContext)
        {
            ZEventBus.GetBus(ZBusTag.appLogic).UnRegisterHandler<ZProfileEventLevelChanged>(this);
            ZEventBus.GetBus(ZBusTag.appLogic).UnRegisterHandler<ZProfileEventXpChanged>(this);
        }
    }
}
