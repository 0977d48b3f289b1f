/*
 * Decides when the rate-us prompt may be offered by keeping one ready flag that profile events set
 * and that postponing or rating clears. Once the profile is available, it registers for league,
 * level and app-rated events on the "appLogic" bus, unless the user has already rated. Reaching a
 * listed level, or a league result whose change equals 1, sets the flag. A confirmed rating clears
 * the flag and removes the handlers.
 */
using System;
using System.Collections.Generic;
using FenriNo.AppLogic.Analytics.Common.Profile;
using FenriNo.AppLogic.League.Common.Profile;
using FenriNo.Common.Messaging;
using FenriNo.Profile;
using FenriNo.Profile.Events;
using JalriNor.Global;
using JalriNor.Skeleton;
using FenriNo.Skeleton.Events;
using FenriNo.Skeleton.Messages;

namespace FenriNo.AppLogic.Rateus.Client
{
    public class ZRateUsTracker : ZNewGlob<ZRateUsTracker>,
        ZIEventHandler<ZProfileEventLeagueRewardsConsumed>,
        ZIMessageHandler<ZProfileEventLeagueRewardsConsumed>,
        ZIEventHandler<ZProfileEventLevelChanged>,
        ZIMessageHandler<ZProfileEventLevelChanged>,
        ZIEventHandler<ZProfileEventAppRated>,
        ZIMessageHandler<ZProfileEventAppRated>
    {
        /// <summary>
        /// Callers poll this value; the tracker does not push any notification when it changes.
        /// </summary>
        public bool isReadyToRate => _isReadyToRate;

        /// <summary>
        /// Only these exact levels set the flag. For example, moving to level 6 does nothing, while
        /// moving to level 7 sets it.
        /// </summary>
        private List<int> _levelsToTrigger = new List<int>()
        {
            5,
            7,
            9,
            11,
            13,
            15,
            17
        };

        private bool _isReadyToRate;

        private Dictionary<Type, Func<FenriNo.Settings.UnlockConditions.ZIUnlockCondition, bool>> _rateUsCheckMethods;

        protected override void DoLoad()
        {
            base.DoLoad();

            // If the profile isn't ready, setup waits for "profile_set"; otherwise it runs
            // immediately.
            if (!ZProfileManager.instance.isInited)
            {
                ZObjectExtEvent.SubscribeEvent(this, "profile_set", OnProfileInited);
            }
            else
            {
                OnProfileInited(null);
            }

            ZObjectExtEvent.SubscribeEvent(this, "app_rate_postponed", OnAppRatePostponed);
        }

        protected override void DoUnload()
        {
            // Drops the bus handlers and both named subscriptions, so no callback reaches an
            // unloaded tracker.
            StopListenEvents();
            ZObjectExtEvent.TryUnsubscribeEvent(this, "profile_set", OnProfileInited);
            ZObjectExtEvent.TryUnsubscribeEvent(this, "app_rate_postponed", OnAppRatePostponed);
        }

        public void Handle(ZProfileEventLeagueRewardsConsumed message)
        {
            // Only a leagueChanges value of exactly 1 counts; any other value leaves the flag as
            // it was.
            if (message.leagueChanges == 1)
            {
                _isReadyToRate = true;
            }
        }

        public void Handle(ZProfileEventAppRated message)
        {
            if (message.isAppRated)
            {
                // Removing all three handlers means later level or league events can no longer set
                // the flag again.
                _isReadyToRate = false;
                StopListenEvents();
            }
        }

        public void Handle(ZProfileEventLevelChanged message)
        {
            if (_levelsToTrigger.Contains(message.newValue))
            {
                _isReadyToRate = true;
            }
        }

        private void OnProfileInited(ZEventContext eventContext)
        {
            // An already-rated user never gets handlers, so the flag can never become true for
            // that user.
            if (!ZProfileManager.instance.profile.user.isAppRated)
            {
                ZEventBus.GetBus("appLogic").RegisterHandler<ZProfileEventLeagueRewardsConsumed>(this);
                ZEventBus.GetBus("appLogic").RegisterHandler<ZProfileEventLevelChanged>(this);
                ZEventBus.GetBus("appLogic").RegisterHandler<ZProfileEventAppRated>(this);
            }
            else
            {
                _isReadyToRate = false;
            }
        }

        private void OnAppRatePostponed(ZEventContext context)
        {
            // Postponing only clears the flag and leaves the handlers registered, so the next
            // listed level or qualifying league event can set it again.
            _isReadyToRate = false;
        }

        private void StopListenEvents()
        {
            ZEventBus.GetBus("appLogic").UnRegisterHandler<ZProfileEventLeagueRewardsConsumed>(this);
            ZEventBus.GetBus("appLogic").UnRegisterHandler<ZProfileEventLevelChanged>(this);
            ZEventBus.GetBus("appLogic").UnRegisterHandler<ZProfileEventAppRated>(this);
        }
    }
}
