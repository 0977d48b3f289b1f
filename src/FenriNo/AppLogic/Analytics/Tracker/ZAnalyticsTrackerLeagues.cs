/*
 * Turns league events from the "appLogic" event bus into analytics events. Promotions, demotions
 * and place changes are reported as soon as they arrive. Rewards-consumed events are first stored
 * in an in-memory holder and reported only once the profile manager is inited, either right away
 * or when "profile_set" fires. A table keyed by the event type's full name picks the method that
 * reports each stored event. DoBegin creates the holder and the table before any handler can use
 * them, and DoEnd clears both and undoes every registration.
 */
using System.Collections.Generic;
using System.Linq;
using FenriNo.AppLogic.League.Common.Profile;
using FenriNo.AppLogic.League.Server;
using FenriNo.AppLogic.League.Server.Profile;
using FenriNo.Common.Messaging;
using FenriNo.Profile;
using FenriNo.AppLogic.Profile.Common;
using FenriNo.Skeleton.Events;
using FenriNo.Skeleton.Messages;
using JalriNor.DotNet;
using JalriNor.Global;
using JalriNor.Skeleton;
using FenriNo.AppLogic.League.Common.Settings;

namespace FenriNo.AppLogic.Analytics.Tracker
{
    public class ZAnalyticsTrackerLeagues : ZAnalyticsTrackerT<ZAnalyticsEventLeagues>, ZIEventHandler<ZProfileEventLeagueUpdated>,
        ZIEventHandler<ZProfileEventLeaguePositionChanged>, ZIEventHandler<ZProfileEventLeagueRewardsConsumed>
    {
        /// <summary>
        /// Pending profile events: Handle for rewards-consumed adds to it, and TrackEvents drains
        /// it.
        /// </summary>
        ZIEventHolder<ZProfileEvent> _eventHolder;

        /// <summary>
        /// Maps an event's runtime type full name to the method that reports it; stored events
        /// whose type has no entry stay in the holder.
        /// </summary>
        Dictionary<string, System.Action<ZProfileEvent>> _handlers;

        protected override void DoBegin()
        {
            _eventHolder = new ZMemoryEventStorage<ZProfileEvent>();

            _handlers = new Dictionary<string, System.Action<ZProfileEvent>>
            {
                { typeof(ZProfileEventLeagueRewardsConsumed).FullName, TrackProfileEventLeagueRewardsConsumed }
            };

            FenriNo.Common.Messaging.ZEventBus.GetBus("appLogic").RegisterHandler<ZProfileEventLeagueUpdated>(this);
            FenriNo.Common.Messaging.ZEventBus.GetBus("appLogic").RegisterHandler<ZProfileEventLeaguePositionChanged>(this);
            FenriNo.Common.Messaging.ZEventBus.GetBus("appLogic").RegisterHandler<ZProfileEventLeagueRewardsConsumed>(this);

            this.SubscribeEvent("profile_set", this.OnProfileInited);

            this.SubscribeEvent("logout", this.OnProfileLogout);

            // Runs the "profile_set" path directly when the profile is already inited at begin;
            // null is passed because OnProfileInited ignores its context.
            if (ZNewGlob<ZProfileManager>.instance.isInited)
            {
                OnProfileInited(null);
            }
        }

        protected override void DoEnd()
        {
            _eventHolder.Clear();
            _handlers.Clear();

            FenriNo.Common.Messaging.ZEventBus.GetBus("appLogic").UnRegisterHandler<ZProfileEventLeagueUpdated>(this);
            FenriNo.Common.Messaging.ZEventBus.GetBus("appLogic").UnRegisterHandler<ZProfileEventLeaguePositionChanged>(this);
            FenriNo.Common.Messaging.ZEventBus.GetBus("appLogic").UnRegisterHandler<ZProfileEventLeagueRewardsConsumed>(this);

            this.TryUnsubscribeEvent("profile_set", this.OnProfileInited);
            this.TryUnsubscribeEvent("logout", this.OnProfileLogout);
        }

        public void Handle(ZProfileEventLeagueUpdated message)
        {
            // Only -1 and 1 are reported; 0 or any other value tracks nothing.
            if (message.leagueChanges == -1)
            {
                TrackEvent("league_demotion");
            }
            else if (message.leagueChanges == 1)
            {
                TrackEvent("league_promotion");
            }
        }

        public void Handle(ZProfileEventLeaguePositionChanged message)
        {
            var properties = new Dictionary<string, object>
            {
                { "league_old_place", message.previousPosition },
                { "league_new_place", message.newPosition }
            };

            TrackEvent("league_place_changed", properties);
        }

        public void Handle(ZProfileEventLeagueRewardsConsumed message)
        {
            // The event is stored before anything else, so if the profile is not inited yet it
            // stays queued until "profile_set" flushes it.
            _eventHolder.Add(message);
            TryTrack();
        }

        void OnProfileInited(ZEventContext context)
        {
            TrackEvents();
        }

        void OnProfileLogout(ZEventContext eventContext)
        {
        }

        void TryTrack()
        {
            if (ZNewGlob<ZProfileManager>.instance.isInited)
            {
                TrackEvents();
            }
        }

        void TrackEvents()
        {
            var events = _eventHolder.Get<ZProfileEvent>();
            for (int i = 0; i < _eventHolder.Get<ZProfileEvent>().Count; ++i)
            {
                // The lookup uses the exact runtime type, so a subclass of a mapped event type
                // finds no handler.
                string eventName = events[i].GetType().FullName;
                if (!string.IsNullOrEmpty(eventName) && _handlers.ContainsKey(eventName))
                {
                    _handlers[eventName].Invoke(events[i]);
                    // Only events that had a handler are removed; the others remain for a later
                    // flush.
                    _eventHolder.Remove(events[i]);
                }
            }
        }

        void TrackProfileEventLeagueRewardsConsumed(ZProfileEvent message)
        {
            var rewardMessage = message as ZProfileEventLeagueRewardsConsumed;
            if (rewardMessage != null)
            {
                ZLeagueUserSettings projectingToMaxRating = null;
                ZLeagueUserSettings projectingToMinRating = null;

                // If this player holds the top rating, the "top" bound is taken from the place
                // just below (rank + 1). Otherwise it is the highest rating in the finished
                // league. When no such position exists, the highest rating itself is used.
                if (rewardMessage.leagueUserSettingsFinished
                    .MaxBy(x => x.rating).position == rewardMessage.rank)
                {
                    // Example: positions 1, 2 and 3 with ratings 900, 700 and 500. At rank 1 the
                    // highest rating sits at the player's own place, so the top becomes position
                    // 2's 700; at rank 2 the else branch gives 900.
                    projectingToMaxRating = rewardMessage.leagueUserSettingsFinished
                        .Find(x => x.position == rewardMessage.rank + 1)
                        ?? rewardMessage.leagueUserSettingsFinished.MaxBy(x => x.rating);
                }
                else
                {
                    projectingToMaxRating = rewardMessage.leagueUserSettingsFinished
                        .MaxBy(x => x.rating);
                }

                int thisMaxPoints = projectingToMaxRating.rating;

                // The bottom bound depends on whether rank equals the entry count (last place),
                // not on where the lowest rating sits. With the three entries above, rank 3 takes
                // position 2's 700, and a missing position falls back to the lowest rating. Any
                // other rank takes the lowest rating, 500.
                if (rewardMessage.rank == rewardMessage.leagueUserSettingsFinished.Count)
                {
                    projectingToMinRating = rewardMessage.leagueUserSettingsFinished
                        .Find(x => x.position == rewardMessage.rank - 1)
                        ?? rewardMessage.leagueUserSettingsFinished.MinBy(x => x.rating);
                }
                else
                {
                    projectingToMinRating = rewardMessage.leagueUserSettingsFinished
                        .MinBy(x => x.rating);
                }

                int thisMinPoints = projectingToMinRating.rating;

                // The league type goes out as its enum name, and orbNumber is reported as
                // "stone_power".
                var properties = new Dictionary<string, object>
                {
                    { "league_name", rewardMessage.leagueType.ToString() },
                    { "league_place", rewardMessage.rank },
                    { "stone_power", rewardMessage.orbNumber },
                    { "updated_fire_power_top", thisMaxPoints },
                    { "updated_fire_power_bottom", thisMinPoints }
                };

                TrackEvent("league_finished", properties);
            }
        }
    }
}
