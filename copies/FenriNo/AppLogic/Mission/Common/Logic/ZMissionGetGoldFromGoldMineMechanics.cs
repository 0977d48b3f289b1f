/*
 * Accumulates gold mined from gold generators toward the "count" target. Unlike the per-event
 * counters, the handler adds each event's minedValue, so current measures an amount of gold rather
 * than a number of events. Starting progress is the current value passed to the constructor.
 */
using System;
using System.Collections.Generic;
using FenriNo.AppLogic.Dungeon.Common.Profile;
using FenriNo.AppLogic.Profile.Common;
using FenriNo.Skeleton.Events;
using FenriNo.Skeleton.Messages;

namespace FenriNo.AppLogic.Mission.Common.Logic
{
    public class ZMissionGetGoldFromGoldMineMechanics :
        ZMissionBaseMechanics,
        ZIEventHandler<ZProfileEventGoldGeneratorDevasted>
    {
        // --- Fields ---
        // -------------

        private int _count;

        // --- Constructor ---
        // -------------------

        public ZMissionGetGoldFromGoldMineMechanics(
            Func<ZProfileData> getProfileFunc,
            ZIMessageDispatcher<ZIEventHandler<ZIEvent>, ZIEvent> eventDispatcher,
            Dictionary<string, object> parameters,
            int current) : base(getProfileFunc, eventDispatcher, parameters, current)
        {
            // Here "count" is a gold total, not a number of events. A missing key gives a target
            // of zero.
            _count = parameters.ContainsKey("count") ? Convert.ToInt32(parameters["count"]) : 0;
            // Both branches keep the passed-in progress as the starting amount.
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
            _eventDispatcher.RegisterHandler<ZProfileEventGoldGeneratorDevasted>(this);
        }

        protected override void DoDetach()
        {
            _eventDispatcher.UnRegisterHandler<ZProfileEventGoldGeneratorDevasted>(this);
        }

        public void Handle(ZProfileEventGoldGeneratorDevasted message)
        {
            // For example, with a target of 500, events mining 120 and then 300 take current from
            // 0 to 420. Another 100 brings it to 520, past the target, because nothing clamps the
            // sum.
            current += message.minedValue;
        }
    }
}
