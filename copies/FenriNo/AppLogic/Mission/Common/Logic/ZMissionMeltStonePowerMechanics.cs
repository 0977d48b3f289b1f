/*
 * Completes once a ritual yields an orb value at or above the "stone_power" threshold. The target
 * is fixed at one, and each qualifying ritual-completed event adds one to current.
 */
using System;
using System.Collections.Generic;
using FenriNo.AppLogic.Ritual.Common.Profile;
using FenriNo.AppLogic.Profile.Common;
using FenriNo.Skeleton.Events;
using FenriNo.Skeleton.Messages;

namespace FenriNo.AppLogic.Mission.Common.Logic
{
    public class ZMissionMeltStonePowerMechanics :
        ZMissionBaseMechanics,
        ZIEventHandler<ZProfileEventRitualCompleted>
    {
        // --- Fields ---
        // -------------

        private int _stonePower;

        // --- Constructor ---
        // -------------------

        public ZMissionMeltStonePowerMechanics(
            Func<ZProfileData> getProfileFunc,
            ZIMessageDispatcher<ZIEventHandler<ZIEvent>, ZIEvent> eventDispatcher,
            Dictionary<string, object> parameters,
            int current) : base(getProfileFunc, eventDispatcher, parameters, current)
        {
            // A missing "stone_power" gives a threshold of zero, so any ritual with a non-negative
            // orbValue qualifies.
            _stonePower = parameters.ContainsKey("stone_power") ? Convert.ToInt32(parameters["stone_power"]) : 0;
            // Both branches keep the passed-in progress.
            this.current = current == 0 ? 0 : current;
        }

        // --- Properties ---
        // ------------------

        public override int target
        {
            // The target ignores the parameters, so a single qualifying ritual is enough.
            get { return 1; }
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
            // The comparison is inclusive. With stone_power 50, an orbValue of 50 counts and 49
            // does not.
            if (message.orbValue >= _stonePower)
            {
                // Later qualifying rituals keep adding one, so current can go above the target of
                // one.
                current += 1;
            }
        }
    }
}
