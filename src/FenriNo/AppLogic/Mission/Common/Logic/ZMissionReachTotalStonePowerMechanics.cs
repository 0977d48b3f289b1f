/*
 * Tracks the total power of the profile's stored orbs against the "to" target. Current starts as
 * the sum of the ritual orbs container and then copies the newValue of each orbs-sum-changed
 * event, so it can fall as well as rise.
 */
using FenriNo.AppLogic.Ritual.Common.Profile;
using FenriNo.AppLogic.Ritual.Common.Profile.Ext;
using FenriNo.AppLogic.Profile.Common;
using FenriNo.Skeleton.Events;
using FenriNo.Skeleton.Messages;
using System;
using System.Collections.Generic;

namespace FenriNo.AppLogic.Mission.Common.Logic
{
    public class ZMissionReachTotalStonePowerMechanics :
        ZMissionBaseMechanics,
        ZIEventHandler<ZProfileEventOrbsSumChanged>
    {
        // --- Fields ---
        // -------------

        private int _to;

        // --- Constructor ---
        // -------------------

        public ZMissionReachTotalStonePowerMechanics(
            Func<ZProfileData> getProfileFunc,
            ZIMessageDispatcher<ZIEventHandler<ZIEvent>, ZIEvent> eventDispatcher,
            Dictionary<string, object> parameters,
            int current) : base(getProfileFunc, eventDispatcher, parameters, current)
        {
            // A missing "to" key gives a target of zero.
            _to = parameters.ContainsKey("to") ? Convert.ToInt32(parameters["to"]) : 0;

            var profile = getProfileFunc();

            // The constructor's current argument is ignored. Starting progress is this sum read
            // from the profile.
            this.current = profile.ritual.orbsContainer.Sum();
        }

        // --- Properties ---
        // ------------------

        public override int target
        {
            get { return _to; }
        }

        // --- Methods ---
        // ---------------

        protected override void DoAttach()
        {
            _eventDispatcher.RegisterHandler<ZProfileEventOrbsSumChanged>(this);
        }

        protected override void DoDetach()
        {
            _eventDispatcher.UnRegisterHandler<ZProfileEventOrbsSumChanged>(this);
        }

        public void Handle(ZProfileEventOrbsSumChanged message)
        {
            // This assigns rather than adds. If the sum drops from 120 to 80, current drops to 80
            // as well.
            current = message.newValue;
        }
    }
}
