/*
 * Counts completed rituals toward a target read from the "count" parameter. Progress starts from
 * the current value passed to the constructor. Once attached, each ritual-completed event adds
 * one, whatever the event contains.
 */
using System;
using System.Collections.Generic;
using FenriNo.AppLogic.Ritual.Common.Profile;
using FenriNo.AppLogic.Profile.Common;
using FenriNo.Skeleton.Events;
using FenriNo.Skeleton.Messages;

namespace FenriNo.AppLogic.Mission.Common.Logic
{
    public class ZMissionFinishRitualMechanics :
        ZMissionBaseMechanics,
        ZIEventHandler<ZProfileEventRitualCompleted>
    {
        // --- Fields ---
        // -------------

        private int _count;

        // --- Constructor ---
        // -------------------

        public ZMissionFinishRitualMechanics(
            Func<ZProfileData> getProfileFunc,
            ZIMessageDispatcher<ZIEventHandler<ZIEvent>, ZIEvent> eventDispatcher,
            Dictionary<string, object> parameters,
            int current) : base(getProfileFunc, eventDispatcher, parameters, current)
        {
            // A missing "count" key gives a target of zero. The value may be a boxed number or a
            // numeric string that Convert.ToInt32 accepts.
            _count = parameters.ContainsKey("count") ? Convert.ToInt32(parameters["count"]) : 0;
            // Both branches of the conditional yield the passed-in current, so the progress given
            // to the constructor becomes the starting value.
            this.current = current == 0 ? 0 : current;
        }

        // --- Properties ---
        // ------------------

        public override int target
        {
            get { return _count; }
        }

        // --- Methods ---
        // ---------------

        protected override void DoAttach()
        {
            _eventDispatcher.RegisterHandler<ZProfileEventRitualCompleted>(this);
        }

        protected override void DoDetach()
        {
            _eventDispatcher.UnRegisterHandler<ZProfileEventRitualCompleted>(this);
        }

        public void Handle(ZProfileEventRitualCompleted message)
        {
            // The event's fields are not read. Each occurrence adds exactly one, and nothing here
            // caps current at target.
            current += 1;
        }
    }
}
