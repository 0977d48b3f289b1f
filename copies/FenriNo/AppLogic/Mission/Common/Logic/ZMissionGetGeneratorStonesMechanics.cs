/*
 * Counts orbs-generator-devasted profile events toward the target in the "count" parameter.
 * Starting progress comes from the constructor's current argument. After attach, each such event
 * raises current by one.
 */
using System;
using System.Collections.Generic;
using FenriNo.AppLogic.Dungeon.Common.Profile;
using FenriNo.AppLogic.Profile.Common;
using FenriNo.Skeleton.Events;
using FenriNo.Skeleton.Messages;

namespace FenriNo.AppLogic.Mission.Common.Logic
{
    public class ZMissionGetGeneratorStonesMechanics :
        ZMissionBaseMechanics,
        ZIEventHandler<ZProfileEventOrbsGeneratorDevasted>
    {
        // --- Fields ---
        // -------------

        private int _count;

        // --- Constructor ---
        // -------------------

        public ZMissionGetGeneratorStonesMechanics(
            Func<ZProfileData> getProfileFunc,
            ZIMessageDispatcher<ZIEventHandler<ZIEvent>, ZIEvent> eventDispatcher,
            Dictionary<string, object> parameters,
            int current) : base(getProfileFunc, eventDispatcher, parameters, current)
        {
            // Without a "count" key the target is zero. Otherwise the value goes through
            // Convert.ToInt32, so a number or a numeric string both work.
            _count = parameters.ContainsKey("count") ? Convert.ToInt32(parameters["count"]) : 0;

            // Either branch gives the passed-in value, so earlier progress carries over unchanged.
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
            // This registers the instance for ZProfileEventOrbsGeneratorDevasted only, and
            // DoDetach removes that same registration.
            _eventDispatcher.RegisterHandler<ZProfileEventOrbsGeneratorDevasted>(this);
        }

        protected override void DoDetach()
        {
            _eventDispatcher.UnRegisterHandler<ZProfileEventOrbsGeneratorDevasted>(this);
        }

        public void Handle(ZProfileEventOrbsGeneratorDevasted message)
        {
            // The event payload is ignored, so every occurrence counts as one.
            current += 1;
        }
    }
}
