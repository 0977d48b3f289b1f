/*
 * Turns ritual profile events from the "appLogic" bus into analytics events, holding them back
 * until the profile manager reports it is initialised. DoBegin builds the type-name-to-tracker
 * table, arranges a flush on "profile_set" or runs one at once, and registers the three Handle
 * overloads on the bus; DoEnd clears the buffer and table and undoes each subscription. Each
 * Handle call appends to the in-memory holder and flushes only if the profile is ready. A flush
 * sends every buffered event to its tracker by exact runtime type name and removes it, and each
 * tracker maps the event to a named analytics event with a small parameter dictionary.
 */
using System.Collections.Generic;
using System;

using JalriNor.Global;
using JalriNor.Skeleton;

using FenriNo.Profile;
using FenriNo.Skeleton.Messages;
using FenriNo.Skeleton.Events;
using FenriNo.Common.Messaging;
using FenriNo.AppLogic.Profile.Common;
using FenriNo.AppLogic.Ritual.Common.Profile;

namespace FenriNo {
    namespace AppLogic {
        namespace Ritual {
            namespace Client {
                namespace Analytics {
                    public class ZAnalyticsTrackerRitual : ZAnalyticsTrackerT<ZAnalyticsEventRitual>,
                        ZIEventHandler<ZProfileEventRitualMeltingStarted>,
                        ZIEventHandler<ZProfileEventRitualCompleted>,
                        ZIEventHandler<ZProfileEventRitualStateChanged> {
                        /// <summary>
                        /// Buffer of events received but not yet tracked; it fills while the
                        /// profile manager is not initialised and is emptied by TrackEvents.
                        /// </summary>
                        private ZIEventHolder<ZProfileEvent> _eventHolder;
                        /// <summary>
                        /// Keyed by the event's runtime type FullName, so lookup needs an exact
                        /// type match; a subclass of one of these events would not find an entry.
                        /// </summary>
                        private Dictionary<string, Action<ZProfileEvent>> _handlers;

                        protected override void DoBegin() {
                            _eventHolder = new ZMemoryEventStorage<ZProfileEvent>();
                            _handlers = new Dictionary<string, Action<ZProfileEvent>>() {
                                { typeof(ZProfileEventRitualMeltingStarted).FullName, TrackProfileEventRitualStarted },
                                { typeof(ZProfileEventRitualCompleted).FullName, TrackProfileEventRitualCompleted },
                                { typeof(ZProfileEventRitualStateChanged).FullName, TrackProfileEventRitualStateChanged }
                            };

                            // If the profile is already initialised, the flush runs straight away;
                            // the holder was just created, so it does nothing then. Otherwise
                            // buffered events wait for the "profile_set" event.
                            if (!ZNewGlob<ZProfileManager>.instance.isInited) {
                                this.SubscribeEvent("profile_set", OnProfileInited);
                            } else {
                                OnProfileInited(null);
                            }

                            // Registration comes after the holder and table exist, so a message
                            // arriving at once can be stored and dispatched.
                            ZEventBus.GetBus("appLogic").RegisterHandler<ZProfileEventRitualMeltingStarted>(this);
                            ZEventBus.GetBus("appLogic").RegisterHandler<ZProfileEventRitualCompleted>(this);
                            ZEventBus.GetBus("appLogic").RegisterHandler<ZProfileEventRitualStateChanged>(this);
                        }
                            
                        protected override void DoEnd() {
                            // Buffered events not yet tracked are dropped here rather than sent.
                            _eventHolder.Clear();
                            _handlers.Clear();

                            this.TryUnsubscribeEvent("profile_set", OnProfileInited);
                                
                            ZEventBus.GetBus("appLogic").UnRegisterHandler<ZProfileEventRitualMeltingStarted>(this);
                            ZEventBus.GetBus("appLogic").UnRegisterHandler<ZProfileEventRitualCompleted>(this);
                            ZEventBus.GetBus("appLogic").UnRegisterHandler<ZProfileEventRitualStateChanged>(this);
                        }

                        public void Handle(ZProfileEventRitualMeltingStarted message) {
                            _eventHolder.Add(message);
                            TryTrack();
                        }

                        public void Handle(ZProfileEventRitualStateChanged message) {
                            _eventHolder.Add(message);
                            TryTrack();
                        }

                        public void Handle(ZProfileEventRitualCompleted message) {
                            _eventHolder.Add(message);
                            TryTrack();
                        }

                        /// <summary>
                        /// The context argument is ignored, which is why DoBegin can pass null.
                        /// </summary>
                        private void OnProfileInited(ZEventContext context) {
                            TrackEvents();
                        }

                        /// <summary>
                        /// Gate for live events: while the profile manager is not initialised, the
                        /// message stays in the holder until OnProfileInited flushes it.
                        /// </summary>
                        private void TryTrack() {
                            if (!ZNewGlob<ZProfileManager>.instance.isInited) {
                                return;
                            }

                            TrackEvents();
                        }

                        private void TrackEvents() {
                            // Copied into a new list so that removing each event from the holder
                            // inside the loop does not change the sequence being walked.
                            List<ZProfileEvent> messages = new List<ZProfileEvent>(_eventHolder.Get<ZProfileEvent>());
                            for (int i = 0; i < messages.Count; i++) {
                                // Dispatch and removal happen one event at a time in arrival
                                // order. Each type registered in DoBegin has a table entry, so
                                // each handled message finds its tracker.
                                _handlers[messages[i].GetType().FullName](messages[i]);
                                _eventHolder.Remove(messages[i]);
                            }
                        }

                        /// <summary>
                        /// The message is not read. Total power is taken from the ritual manager's
                        /// two orb slots at tracking time, so an event buffered before profile init
                        /// reports the slot values at flush. Example: slots of 120 and 80 give
                        /// total_power 200.
                        /// </summary>
                        private void TrackProfileEventRitualStarted(ZProfileEvent message) {
                            Dictionary<string, object> dict = new Dictionary<string, object>() {
                                { "total_power", ZNewGlob<ZRitualManager>.instance.firstOrbSlot.orbValue + 
                                    ZNewGlob<ZRitualManager>.instance.secondOrbSlot.orbValue }
                            };
                            TrackEvent("merge_started", dict);
                        }

                        private void TrackProfileEventRitualStateChanged(ZProfileEvent message) {
                            // The table routes by type name, so this cast fails only if a
                            // different type with the same full name is passed; such a message is
                            // ignored.
                            ZProfileEventRitualStateChanged stateChangedMessage = message as ZProfileEventRitualStateChanged;
                            if (stateChangedMessage == null) {
                                return;
                            }

                            Dictionary<string, object> dict = new Dictionary<string, object>();

                            double timeFromBegin;
                            // Only three states produce an analytics event; any other new state
                            // adds nothing and sends nothing.
                            switch (stateChangedMessage.newState) {
                                case ZProfileDataRitual.State.Cancelled:
                                    // Seconds since the ritual started, measured from the current
                                    // UTC time and kept as a double. Example: start 10:00:00, now
                                    // 10:01:30 gives 90.0.
                                    timeFromBegin = ZNewGlob<ZTimeManager>.instance.nowUtc.Subtract(ZNewGlob<ZRitualManager>.instance.startTime).TotalSeconds;
                                    dict.Add("time_from_begin", timeFromBegin);
                                    TrackEvent("merge_cancelled", dict);
                                    break;
                                case ZProfileDataRitual.State.Interrupted:
                                    // For interruptions the end point is the manager's recorded
                                    // interruptedTime rather than the current time, so a delayed
                                    // flush does not make the value larger.
                                    timeFromBegin = ZNewGlob<ZRitualManager>.instance.interruptedTime.Subtract(ZNewGlob<ZRitualManager>.instance.startTime).TotalSeconds;
                                    dict.Add("time_from_begin", timeFromBegin);
                                    TrackEvent("merge_interrupted", dict);
                                    break;
                                case ZProfileDataRitual.State.ReadyToContinue:
                                    // Same sum of the two slot values as merge_started, read from
                                    // the manager at tracking time.
                                    dict.Add("total_power", ZNewGlob<ZRitualManager>.instance.firstOrbSlot.orbValue + 
                                        ZNewGlob<ZRitualManager>.instance.secondOrbSlot.orbValue);
                                    TrackEvent("merge_continued", dict);
                                    break;
                            }
                        }

                        private void TrackProfileEventRitualCompleted(ZProfileEvent message) {
                            ZProfileEventRitualCompleted completedMessage = message as ZProfileEventRitualCompleted;
                            if (completedMessage == null) {
                                return;
                            }

                            // Unlike the state-change events, the values come from the message
                            // itself. The duration is cut to whole seconds by the int cast, so
                            // 90.7 s is sent as 90.
                            Dictionary<string, object> dict = new Dictionary<string, object>() {
                                { "time_from_begin", (int)completedMessage.duration.TotalSeconds },
                                { "force", completedMessage.isForcedCompleted },
                                { "total_power", completedMessage.orbValue }
                            };
                            TrackEvent("merge_finished", dict);
                        }
                    }
                }
            }
        }
    }
}
