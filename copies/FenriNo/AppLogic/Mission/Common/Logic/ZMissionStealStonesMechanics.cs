/*
 * Counts successful spins of any gameplay mode as mission progress toward the "count" parameter.
 * The constructor restores saved progress. DoAttach registers this object for spin-done events and
 * DoDetach unregisters it. While registered, every successful spin adds one.
 */
using FenriNo.Common.Events;
using FenriNo.Gameplay.Common.Events;
using FenriNo.AppLogic.Profile.Common;
using FenriNo.Skeleton.Events;
using FenriNo.Skeleton.Messages;
using System;
using System.Collections.Generic;

namespace FenriNo.AppLogic.Mission.Common.Logic
{
    /// <summary>
    /// Counts successful spins of any mode toward "count".
    /// </summary>
    public class ZMissionStealStonesMechanics :
        ZMissionBaseMechanics,
        ZIEventHandler<ZGpEventSpinDone>
    {
        // --- Fields ---
        // -------------

        private int _count;

        // --- Constructor ---
        // -------------------

        public ZMissionStealStonesMechanics(
            Func<ZProfileData> getProfileFunc,
            ZIMessageDispatcher<ZIEventHandler<ZIEvent>, ZIEvent> eventDispatcher,
            Dictionary<string, object> parameters,
            int current) : base(getProfileFunc, eventDispatcher, parameters, current)
        {
            // Missing "count" gives a target of zero.
            _count = parameters.ContainsKey("count") ? Convert.ToInt32(parameters["count"]) : 0;
            // Both branches yield the passed value, so saved progress is restored unchanged. For
            // example, 5 stays 5.
            this.current = current == 0 ? 0 : current;
        }

        // --- Properties ---
        // ------------------

        public override int target
        {
            // The target is fixed once the constructor has read "count".
            get { return _count; }
        }

        // --- Methods ---
        // ---------------

        protected override void DoAttach()
        {
            // Subscribes to the same spin-done event as the Retrive tracker, but filters it
            // differently.
            _eventDispatcher.RegisterHandler<ZGpEventSpinDone>(this);
        }

        protected override void DoDetach()
        {
            // Unregisters the same event type that DoAttach registered.
            _eventDispatcher.UnRegisterHandler<ZGpEventSpinDone>(this);
        }

        public void Handle(ZGpEventSpinDone message)
        {
            // Unlike the Retrive tracker, the gameplay mode is not checked here.
            if (message.isSuccessful)
            {
                // Adds one per successful spin. With count 20 and saved progress 18, two more
                // successful spins in any mode bring progress to 20.
                current += 1;
            }
        }
    }
}
